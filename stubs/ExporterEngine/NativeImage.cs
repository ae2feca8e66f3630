// Stand-in for the native image library used by MediaFileManager (not the real thing): TImage holds
// an image file's size, TExifFile its EXIF orientation, both read with System.Drawing.
using System;
using System.IO;
using System.Runtime.InteropServices;

internal unsafe struct TImage
{
    public int Width;
    public int Height;
    public int ByteSize;

    public static TImage* Load(string fileName)
    {
        TImage* p = (TImage*)Marshal.AllocHGlobal(sizeof(TImage));
        using (System.Drawing.Image image = System.Drawing.Image.FromFile(fileName))
        {
            p->Width = image.Width;
            p->Height = image.Height;
        }
        p->ByteSize = (int)new FileInfo(fileName).Length;
        return p;
    }

    public static void Delete(TImage* p)
    {
        Marshal.FreeHGlobal((IntPtr)p);
    }
}

internal unsafe struct TExifFile
{
    public int Orientation;

    /// <summary>
    /// Null when the file carries no EXIF orientation (tag 0x0112).
    /// </summary>
    public static TExifFile* Load(string fileName)
    {
        using (System.Drawing.Image image = System.Drawing.Image.FromFile(fileName))
        {
            if (Array.IndexOf(image.PropertyIdList, 0x0112) < 0)
            {
                return null;
            }
            TExifFile* p = (TExifFile*)Marshal.AllocHGlobal(sizeof(TExifFile));
            p->Orientation = BitConverter.ToUInt16(image.GetPropertyItem(0x0112).Value, 0);
            return p;
        }
    }

    public static void Delete(TExifFile* p)
    {
        Marshal.FreeHGlobal((IntPtr)p);
    }
}
