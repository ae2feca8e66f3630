using System;
using System.Linq;
using System.Runtime.InteropServices;


namespace ExporterWrapper
{
    /// <summary>
    /// Holds a native callback pointer, but Dispose frees nothing, so the caller owns any native
    /// state.
    /// </summary>
    unsafe public partial class CFileExporterWrapper : IDisposable
    {
        CFileExporterCallbackImpl* m_notify;

        public CFileExporterWrapper()
        {
        }

        public static uint GetVideoProfile()
        {
            // Returns whatever profile code the native engine reports, unchanged.
            return GetVideoProfileAPI();
        }

        // Managed string(UNICODE) to unmanaged string(UNICODE)
        unsafe private ushort* GetUnmanagedString(String s)
        {
            ushort* ptr = null;
            try
            {
                // The returned buffer belongs to the caller and must be freed with
                // Marshal.FreeHGlobal.
                ptr = (ushort*)Marshal.StringToHGlobalAuto(s).ToPointer();
            }
            catch (ArgumentException)
            {
            }
            return ptr;
        }

        // The engine's export, served by the stand-in (stubs/ExporterEngine).
        private static uint GetVideoProfileAPI() { return EXPORTERSONYPC.GetVideoProfileAPI(); }

        protected virtual void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {
            Dispose(true);
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }
    }
}
