/*
 * Creates a native callback bound to this object and passes drive-status notifications on to every
 * listener in m_List. An explicit Dispose calls ReleaseMidiaFileManager, while the finalizer calls
 * ReleaseMidiaFileManagerFinalizer.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace ExporterWrapper
{
    
    unsafe public partial class CMidFileMgrWrapper: IDisposable
    {
        /// <summary>
        /// Listeners; each item must be an IMidFileMgrCallbackWrapper, or the foreach cast throws
        /// InvalidCastException.
        /// </summary>
        ArrayList m_List = null;
        CMidFileMgrCallback* m_Callback = null;
        
        public CMidFileMgrWrapper()
        {
            m_Callback = CMidFileMgrCallback.Create(this);
            m_List = new ArrayList();
        }

        ~CMidFileMgrWrapper()
        {
            Dispose(false);
        }

        public void OnNotifyDriveStatus(ArrayList driverInfoList)
        {
            // An empty list does nothing; changing m_List during the loop makes the ArrayList
            // enumerator throw InvalidOperationException.
            foreach (IMidFileMgrCallbackWrapper item in m_List)
            {
                item.OnNotifyDriveStatus(driverInfoList);
            }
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
            if (disposing == true)
            {
                ReleaseMidiaFileManager();
            }
            else
            {
                ReleaseMidiaFileManagerFinalizer();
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
