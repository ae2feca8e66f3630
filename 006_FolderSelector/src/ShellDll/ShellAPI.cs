/*
 * Declares the native calls and constants that the folder tree relies on. PIDLs returned by
 * SHGetSpecialFolderLocation, SHParseDisplayName, ILClone and ILCombine are new allocations that
 * the caller frees with ILFree. Change notification is registered for a window, arrives as
 * SHELLCHANGENOTIFY messages whose wParam points at an SHNOTIFYSTRUCT, and ends with
 * SHChangeNotifyDeregister.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ShellDll
{
    /// <summary>
    /// shell32 and shlwapi declarations used by the folder tree (PIDLs, IShellFolder names, shell change notification).
    /// </summary>
    public static class ShellAPI
    {
        public static readonly Guid IID_IShellFolder = new Guid("000214E6-0000-0000-C000-000000000046");

        #region shell change notification

        /// <summary>
        /// Imported by ordinal. It returns the id that SHChangeNotifyDeregister takes, or zero when
        /// registration fails.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "#2", CharSet = CharSet.Auto)]
        public static extern uint SHChangeNotifyRegister(IntPtr hWnd, SHCNRF fSources, SHCNE fEvents, WM wMsg, int cEntries,
            [MarshalAs(UnmanagedType.LPArray)] SHChangeNotifyEntry[] pFsne);

        [DllImport("shell32.dll", EntryPoint = "#4", CharSet = CharSet.Auto)]
        public static extern bool SHChangeNotifyDeregister(uint hNotify);

        [StructLayout(LayoutKind.Sequential)]
        public struct SHChangeNotifyEntry
        {
            /// <summary>
            /// Recursively is marshalled as a four-byte BOOL to match the native struct layout.
            /// </summary>
            public IntPtr pIdl;
            [MarshalAs(UnmanagedType.Bool)]
            public bool Recursively;
        }

        /// <summary>
        /// What wParam of a change notification points at: the event's two PIDLs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SHNOTIFYSTRUCT
        {
            /// <summary>
            /// For rename events, dwItem1 is the old PIDL and dwItem2 the new one.
            /// </summary>
            public IntPtr dwItem1;
            public IntPtr dwItem2;
        }

        [Flags]
        public enum SHCNE : uint
        {
            RENAMEITEM = 0x00000001,
            MKDIR = 0x00000008,
            RMDIR = 0x00000010,
            MEDIAINSERTED = 0x00000020,
            MEDIAREMOVED = 0x00000040,
            NETSHARE = 0x00000200,
            NETUNSHARE = 0x00000400,
            ATTRIBUTES = 0x00000800,
            UPDATEDIR = 0x00001000,
            UPDATEITEM = 0x00002000,
            UPDATEIMAGE = 0x00008000,
            DRIVEADDGUI = 0x00010000,
            RENAMEFOLDER = 0x00020000,
            ASSOCCHANGED = 0x08000000,
        }

        [Flags]
        public enum SHCNRF
        {
            InterruptLevel = 0x0001,
            ShellLevel = 0x0002,
        }

        /// <summary>
        /// Window messages; SHELLCHANGENOTIFY is the private message (WM_USER + 1) the notifications arrive with.
        /// </summary>
        public enum WM : uint
        {
            SHELLCHANGENOTIFY = 0x0401,
        }

        #endregion

        #region IShellFolder flags

        [Flags]
        public enum SFGAO : uint
        {
            /// <summary>
            /// The enum is uint so that the top bit fits. MDirectory passes this flag both as the
            /// mask and as the result of GetAttributesOf.
            /// </summary>
            HASSUBFOLDER = 0x80000000,
        }

        [Flags]
        public enum SHCONTF
        {
            /// <summary>
            /// Passed to EnumObjects so that only folders are enumerated.
            /// </summary>
            FOLDERS = 0x0020,
        }

        [Flags]
        public enum SHGNO
        {
            /// <summary>
            /// INFOLDER gives the name shown within the parent. FORPARSING alone gives the full
            /// parsing name, which GetChildByPathName matches against.
            /// </summary>
            INFOLDER = 0x0001,
            FORPARSING = 0x8000,
        }

        #endregion

        #region shell folders and PIDLs

        [DllImport("shell32.dll")]
        public static extern int SHGetDesktopFolder(out IntPtr ppshf);

        [DllImport("shell32.dll")]
        public static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out IntPtr ppidl);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern int SHParseDisplayName(string pszName, IntPtr pbc, out IntPtr ppidl, uint sfgaoIn, out uint psfgaoOut);

        /// <summary>
        /// The buffer must hold 260 characters. The call returns false for a folder with no file
        /// system path, which leaves MDirectory's Path empty.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern bool SHGetPathFromIDListW(IntPtr pidl, StringBuilder pszPath);

        /// <summary>
        /// Converts a STRRET to text and frees any string the STRRET owned. The pidl is needed when
        /// the STRRET holds an offset into it.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrRetToBuf(IntPtr pstr, IntPtr pidl, StringBuilder pszBuf, int cchBuf);

        [DllImport("shell32.dll")]
        public static extern IntPtr ILClone(IntPtr pidl);

        [DllImport("shell32.dll")]
        public static extern IntPtr ILCombine(IntPtr pidl1, IntPtr pidl2);

        /// <summary>
        /// Returns a pointer into pidl, not a copy, so it must not be freed on its own; SplitPidl
        /// clones it for that reason.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern IntPtr ILFindLastID(IntPtr pidl);

        [DllImport("shell32.dll")]
        public static extern bool ILRemoveLastID(IntPtr pidl);

        [DllImport("shell32.dll")]
        public static extern bool ILIsEqual(IntPtr pidl1, IntPtr pidl2);

        [DllImport("shell32.dll")]
        public static extern void ILFree(IntPtr pidl);

        #endregion
    }

    /// <summary>
    /// Enumerates the items of a shell folder (IShellFolder.EnumObjects); Next is its first vtable slot.
    /// </summary>
    [ComImport]
    [Guid("000214F2-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumIDList
    {
        /// <summary>
        /// The HRESULT is returned unchanged: 0 when an item was fetched, nonzero at the end. rgelt
        /// holds a single pointer, so celt must stay 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        int Next(int celt, out IntPtr rgelt, out int pceltFetched);
    }
}
