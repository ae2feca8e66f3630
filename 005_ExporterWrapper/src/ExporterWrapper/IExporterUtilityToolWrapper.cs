/*
 * Exposes two engine queries about the TsubakiBoard, whether it is installed and whether it is
 * free, as static methods that pass the result straight through.
 */
using System.Runtime.InteropServices;


namespace ExporterWrapper
{
    unsafe public partial class IExporterUtilityToolWrapper
    {
        public IExporterUtilityToolWrapper()
        {
        }


        // The engine's exports, served by the stand-in (stubs/ExporterEngine).
        private static bool HasTsubakiBoardInstalledAPI() { return EXPORTERSONYPC.HasTsubakiBoardInstalledAPI(); }

        private static bool IsTsubakiBoardFreeAPI() { return EXPORTERSONYPC.IsTsubakiBoardFreeAPI(); }

        /// <summary>
        /// U1 marshals the bool as a single byte to native callers.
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
