using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace ExporterWrapper
{
    /// <summary>
    /// Dispose does not free m_notify; its lifetime is handled elsewhere.
    /// </summary>
    unsafe public partial class CMSExporterWrapper : IDisposable
    {
        CExporterNotify* m_notify;

        public CMSExporterWrapper()
        {
        }

        // Managed string(UNICODE) to unmanaged string(UNICODE)
        unsafe private ushort* GetUnmanagedString(String s)
        {
            ushort* ptr = null;
            try
            {
                ptr = (ushort*)Marshal.StringToHGlobalAuto(s).ToPointer();
            }
            catch (ArgumentException)
            {
            }
            catch (OutOfMemoryException)
            {
            }
            return ptr;
        }

        protected virtual void Dispose(Boolean disposing)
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
