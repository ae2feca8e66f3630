/*
 * Declares the shell automation objects so that `new Shell()` creates the shell32 object through
 * its coclass. A folder can then be opened with NameSpace, its items listed with Items(), and each
 * item's Name and Path read. Calls go through each interface's vtable, so a member's position in
 * its declaration decides which COM method it reaches. Inserting or reordering members would shift
 * every later call.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;

namespace Shell32
{
    // COM interop of shell32's automation objects (type library "Microsoft Shell Controls and Automation"), with the
    // members FetchSpecialFolder uses. The interfaces are dual, so each one lists its members in vtable order up to the
    // last one used.

    [ComImport]
    [Guid("D8F015C0-C278-11CE-A49E-444553540000")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [CoClass(typeof(ShellClass))]
    public interface Shell
    {
        /// <summary>
        /// Application and Parent hold the two slots before NameSpace; without them NameSpace would
        /// call a different method.
        /// </summary>
        object Application { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// vDir is passed as a VARIANT, so it can carry either a path string or a numeric
        /// special-folder constant.
        /// </summary>
        Folder NameSpace([In, MarshalAs(UnmanagedType.Struct)] object vDir);
    }

    /// <summary>
    /// Implements Shell with no class interface of its own. Its extern members have no body, and
    /// the runtime forwards each call to the COM object.
    /// </summary>
    [ComImport]
    [Guid("13709620-C279-11CE-A49E-444553540000")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ShellClass : Shell
    {
        public virtual extern object Application
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        public virtual extern object Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern Folder NameSpace([In, MarshalAs(UnmanagedType.Struct)] object vDir);
    }

    [ComImport]
    [Guid("BBCBDE60-C3FF-11CE-8350-444553540000")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface Folder
    {
        string Title { [return: MarshalAs(UnmanagedType.BStr)] get; }
        object Application { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        Folder ParentFolder { get; }
        FolderItems Items();
    }

    [ComImport]
    [Guid("744129E0-CBE5-11CE-8350-444553540000")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface FolderItems
    {
        int Count { get; }
        object Application { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        FolderItem Item([In, MarshalAs(UnmanagedType.Struct)] object index);

        /// <summary>
        /// Dispatch id -4 marks the enumerator member. The custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, so a foreach can walk the items.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(EnumeratorToEnumVariantMarshaler))]
        IEnumerator GetEnumerator();
    }

    [ComImport]
    [Guid("FAC32C80-CBE4-11CE-8350-444553540000")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface FolderItem
    {
        object Application { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// The put accessor keeps its own vtable slot between get_Name and get_Path; without it,
        /// Path would reach the wrong method.
        /// </summary>
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        string Path { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
