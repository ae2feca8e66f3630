using System;
using System.Linq;
using System.Runtime.InteropServices;
using CommonWrapper;


namespace ExporterWrapper
{
    unsafe public partial class CIDiscExporterWrapper : IDisposable
    {
        /// <summary>
        /// 260 matches the Windows MAX_PATH limit in characters.
        /// </summary>
        private static int MAX_COUNT = 260;

        CIAuthoringServerCallbackImpl* m_pCallback;
        CDiscExportConvertCallbackImpl* m_pDiscCallback;
        CDeviceChangeNotifyImpl* m_pDeviceCallback;
        
        public CIDiscExporterWrapper()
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

        // Destructor, clean up unmanaged resources here
        ~CIDiscExporterWrapper()
        {
            // The finalizer and both Dispose branches all call Release, so Release must tolerate
            // being called more than once.
            Release();
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing == true)
            {
                Release();
            }
            else
            {
                Release();
            }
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
