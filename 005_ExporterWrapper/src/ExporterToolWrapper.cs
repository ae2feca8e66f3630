/*
 * Creates a folder by copying a managed path into an unmanaged UTF-16 buffer and passing it to the
 * engine's CreateFolderAPI export.
 */
using System;
using System.Runtime.InteropServices;

class ExporterToolWrapper
{
    // The engine's export, served by the stand-in (stubs/ExporterEngine).
    unsafe private static bool CreateFolderAPI(ushort* path) { return EXPORTERSONYPC.CreateFolderAPI(path); }


    // Constructor
    public ExporterToolWrapper()
    {
    }


    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public static bool CreateFolder(String inPath)
    {
        ushort* inPath_ = GetUnmanagedString(inPath);

        bool result = CreateFolderAPI(inPath_);
        // The buffer is freed as soon as the call returns, so the native side may use the path
        // only during the call.
        Marshal.FreeHGlobal((IntPtr)inPath_);

        return result;
    }


    // Managed string(UNICODE) to unmanaged string(UNICODE)
    unsafe private static ushort* GetUnmanagedString(String s)
    {
        ushort* ptr = null;
        // On ArgumentException the pointer stays null and null is returned.
        try
        {
            ptr = (ushort*)Marshal.StringToHGlobalAuto(s).ToPointer();
        }
        catch (ArgumentException)
        {
        }
        return ptr;
    }
}
