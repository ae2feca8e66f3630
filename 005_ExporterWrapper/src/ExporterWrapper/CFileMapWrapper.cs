using System;
using System.Linq;
using System.Runtime.InteropServices;
using ExporterWrapper;

namespace ExporterWrapper
{
    /// <summary>
    /// Static state: every instance shares one file mapping, which holds a single 4-byte window
    /// handle passed between processes.
    /// </summary>
    unsafe public class CFileMapWrapper : IDisposable
    {
        static void* m_hFileMap = null;
        static HWND__** m_hViewMap = null;

        public CFileMapWrapper()
        {
        }

        [DllImport("kernel32.dll", EntryPoint = "MapViewOfFile")]
        unsafe extern private static void* MapViewOfFile([In] void* hFileMappingObject, [In] Int32 dwDesiredAccess, [In] Int32 dwFileOffsetHigh, [In] Int32 dwFileOffsetLow, [In] uint dwNumberOfBytesToMap);

        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        unsafe extern private static bool UnmapViewOfFile(void* hClose);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
        [return: MarshalAs(UnmanagedType.Bool)]
        unsafe extern private static bool CloseHandle(void* hClose);


        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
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

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public static Boolean SetFileMapContent(Int32 handle)
        {
            unsafe
            {
                if (m_hFileMap != null)
                {
                    // Access value 2 requests write access to the first 4 bytes, enough for one
                    // Int32 handle. Each call maps a new view and overwrites m_hViewMap, so only
                    // the newest view is unmapped in Release.
                    m_hViewMap = (HWND__**)MapViewOfFile(m_hFileMap, 2, 0, 0, 4);
                    *(Int32*)m_hViewMap = handle;
                }
            }
            // Returns true even when no mapping exists and nothing was written.
            return true;
        }

        unsafe public static int GetFileMapContent()
        {
            // Returns 0 when no mapping is open.
            Int32 hWnd = 0;
            if (m_hFileMap != null)
            {
                m_hViewMap = (HWND__**)MapViewOfFile(m_hFileMap, 2, 0, 0, 4);
                hWnd = *(Int32*)m_hViewMap;
            }
            return hWnd;
        }

        unsafe public static void Release()
        {
            // Casting the pointer to int truncates it on 64-bit processes; the check only compares
            // it against zero.
            if (0 != (int)m_hViewMap)
            {
                UnmapViewOfFile(m_hViewMap);
                m_hViewMap = null;
            }

            // The view is unmapped before the mapping handle is closed.
            if (0 != (int)m_hFileMap)
            {
                CloseHandle(m_hFileMap);
                m_hFileMap = null;
            }
        }
    }
}
