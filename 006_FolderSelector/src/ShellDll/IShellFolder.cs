/*
 * Declares a managed view of the Windows shell's IShellFolder COM interface, used to parse names
 * into item ID lists, enumerate a folder's children, bind to subfolders and read attributes and
 * display names. Each method keeps its native signature and returns the raw HRESULT, so callers
 * must check it themselves.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ShellDll
{
    /// <summary>
    /// The GUID and IUnknown base must match the native interface, and members must stay in vtable
    /// order, or calls land in the wrong slot.
    /// </summary>
    [Guid("000214E6-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IShellFolder
    {
        /// <summary>
        /// PreserveSig stops the runtime turning a failing HRESULT into an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ParseDisplayName(nint hwnd, nint pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, ref UInt32 pchEaten, out nint ppidl, ref ShellAPI.SFGAO pdwAttributes);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EnumObjects(nint hwnd, ShellAPI.SHCONTF grfFlags, out nint enumIDList);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int BindToObject(nint pidl, nint pbc, ref Guid riid, out nint ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int BindToStorage(nint pidl, nint pbc, ref Guid riid, out nint ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CompareIDs(nint lParam, nint pidl1, nint pidl2);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CreateViewObject(nint hwndOwner, Guid riid, out nint ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetAttributesOf(uint cidl, [MarshalAs(UnmanagedType.LPArray)] nint[] apidl, ref ShellAPI.SFGAO rgfInOut);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetUIObjectOf(nint hwndOwner, uint cidl, [MarshalAs(UnmanagedType.LPArray)] nint[] apidl, ref System.Guid riid, nint rgfReserved, out nint ppv);

        /// <summary>
        /// lpName points to caller-allocated STRRET memory that the shell fills.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDisplayNameOf(nint pidl, ShellAPI.SHGNO uFlags, nint lpName);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetNameOf(nint hwnd, nint pidl, [MarshalAs(UnmanagedType.LPWStr)] string pszName, ShellAPI.SHGNO uFlags, out nint ppidlOut);
    }
}
