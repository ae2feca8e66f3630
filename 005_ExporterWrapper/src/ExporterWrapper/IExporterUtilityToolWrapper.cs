using System.Runtime.InteropServices;


namespace ExporterWrapper
{
    unsafe public class IExporterUtilityToolWrapper
    {
        public IExporterUtilityToolWrapper()
        {
        }


        [DllImport("EXPORTERSONYPC.dll", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern private static bool HasTsubakiBoardInstalledAPI();

        [DllImport("EXPORTERSONYPC.dll", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        extern private static bool IsTsubakiBoardFreeAPI();

        /// <summary>
        /// Static pass-throughs to the native engine, returning whatever boolean it reports.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public static bool HasTsubakiBoardInstalled()
        {
            return HasTsubakiBoardInstalledAPI();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public static bool IsTsubakiBoardFree()
        {
            return IsTsubakiBoardFreeAPI();
        }
    }
}
