/*
 * Shares one Int32 between processes through a named 4-byte mapping backed by the paging file; its
 * readers treat the value as a window handle. All state is static, so every instance and call
 * works on the same mapping handle and view. IsFileMapExist must run first, opening an existing
 * mapping or creating one. SetFileMapContent and GetFileMapContent then map a view on first use
 * and write or read the value, and Release unmaps the view and closes the handle. A first process
 * thus creates the mapping and stores its value, and a later one finds it and reads that value.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using ExporterWrapper;

namespace ExporterWrapper
{
    unsafe public class CFileMapWrapper : IDisposable
    {
        /// <summary>
        /// Null until IsFileMapExist opens or creates the mapping, and null again after Release.
        /// </summary>
        static void* m_hFileMap = null;
        /// <summary>
        /// Mapped by the first Set or Get call and reused by later calls until Release.
        /// </summary>
        static HWND__** m_hViewMap = null;
        /// <summary>
        /// Processes share the mapping only through this exact name.
        /// </summary>
        const string FILE_MAP_NAME = "ExporterWrapperMainWindowMap";

        public CFileMapWrapper()
        {
        }

        [DllImport("kernel32.dll", EntryPoint = "MapViewOfFile")]
        unsafe extern private static void* MapViewOfFile([In] void* hFileMappingObject, [In] Int32 dwDesiredAccess, [In] Int32 dwFileOffsetHigh, [In] Int32 dwFileOffsetLow, [In] uint dwNumberOfBytesToMap);

        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        unsafe extern private static bool UnmapViewOfFile(void* hClose);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        unsafe extern private static void* OpenFileMapping(Int32 dwDesiredAccess, [MarshalAs(UnmanagedType.Bool)] bool bInheritHandle, String lpName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        unsafe extern private static void* CreateFileMapping(IntPtr hFile, void* lpAttributes, Int32 flProtect, Int32 dwMaximumSizeHigh, Int32 dwMaximumSizeLow, String lpName);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
        [return: MarshalAs(UnmanagedType.Bool)]
        unsafe extern private static bool CloseHandle(void* hClose);


        /// <summary>
        /// Only an explicit Dispose releases anything; because the state is static, disposing any
        /// instance closes the mapping for all instances.
        /// </summary>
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

        /// <summary>
        /// Opens the named mapping and returns true when another process created it; otherwise
        /// creates it (4 bytes, read/write) and returns false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public static Boolean IsFileMapExist()
        {
            // FILE_MAP_WRITE = 2, PAGE_READWRITE = 4, INVALID_HANDLE_VALUE = -1 (backed by the paging file).
            m_hFileMap = OpenFileMapping(2, false, FILE_MAP_NAME);
            if (m_hFileMap != null)
            {
                return true;
            }
            // If creation fails the handle stays null, so Set then writes nothing and Get returns
            // 0.
            m_hFileMap = CreateFileMapping(new IntPtr(-1), null, 4, 0, 4, FILE_MAP_NAME);
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public static Boolean SetFileMapContent(Int32 handle)
        {
            unsafe
            {
                if (m_hFileMap != null)
                {
                    // Access value 2 requests write access to the first 4 bytes, enough for one
                    // Int32 handle. The view is mapped once and unmapped in Release.
                    if (m_hViewMap == null)
                    {
                        m_hViewMap = (HWND__**)MapViewOfFile(m_hFileMap, 2, 0, 0, 4);
                    }
                    *(Int32*)m_hViewMap = handle;
                }
            }
            // Returns true whether or not a value was written.
            return true;
        }

        unsafe public static int GetFileMapContent()
        {
            Int32 hWnd = 0;
            if (m_hFileMap != null)
            {
                if (m_hViewMap == null)
                {
                    m_hViewMap = (HWND__**)MapViewOfFile(m_hFileMap, 2, 0, 0, 4);
                }
                hWnd = *(Int32*)m_hViewMap;
            }
            return hWnd;
        }

        unsafe public static void Release()
        {
            // The view is unmapped before its mapping handle is closed, and both fields are nulled
            // so Release can run again and IsFileMapExist can start over.
            if (0 != (int)m_hViewMap)
            {
                UnmapViewOfFile(m_hViewMap);
                m_hViewMap = null;
            }

            if (0 != (int)m_hFileMap)
            {
                CloseHandle(m_hFileMap);
                m_hFileMap = null;
            }
        }
    }
}
