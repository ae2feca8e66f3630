// Stand-in for the native export engine EXPORTERSONYPC.dll (not the real thing).
// It takes the place of the DLL's exported functions and of the native objects they hand out, so the
// wrapper's code runs without the engine. It does plain work on folders:
//   setting EXPORTER_ENGINE_ROOT (environment variable; default <temp>\ExporterEngine) is the root;
//   <root>\Drives\<letter>\        one folder per disc drive; <letter>\media.txt holds the inserted
//                                  medium (line 1 MediaType name, line 2 MediaStatus name, line 3
//                                  capacity in bytes); no media.txt = no medium (an eject deletes
//                                  it); what is burnt goes to <letter>\disc\ (DVD-VR into
//                                  disc\DVD_RTAV, BDAV into disc\BDAV\STREAM)
//   <root>\MemoryStick            the device a Memory Stick / PSP / Mylo export writes to when the page
//                                  stored no drive (else the drive itself; drives are the real ones)
//   <root>\Themes\DVD, BD, BDJ     installed disc menu themes (folders present = installed)
//   <root>\Output                  where file exports are written when the pages stored no folder
//                                  (the folder, format, naming and quality come from the registry:
//                                  ExportSettings.cs; so do the device drive and intermediate-file folder)
//   <root>\Work                    the engine's work folder (intermediate files when none is set)
//   <root>\Programs\<name>          a separate program counted as installed; version.txt holds its version
// A video file's properties come from "<file>.info" next to it (key=value lines: width, height,
// frames, rate, scale, duration, aspectNum, aspectDen, channels), since the stand-in decodes no video.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

internal static unsafe class EXPORTERSONYPC
{
    public const string ROOT_VARIABLE = "EXPORTER_ENGINE_ROOT";

    public static string Root
    {
        get
        {
            string root = Environment.GetEnvironmentVariable(ROOT_VARIABLE);
            return String.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "ExporterEngine") : root;
        }
    }

    public static string Folder(string name)
    {
        string folder = Path.Combine(Root, name);
        Directory.CreateDirectory(folder);
        return folder;
    }

    // The DLL's exported functions.

    public static IFileEditor* CreateEditor()
    {
        return (IFileEditor*)NativeObject.Create(new FileEditorEngine());
    }

    public static void ReleaseEditor(IFileEditor* p)
    {
        NativeObject.Delete((NativeObject*)p);
    }

    public static IMaterialAccessor* CreateDBAccessor()
    {
        return (IMaterialAccessor*)NativeObject.Create(new MaterialAccessorEngine());
    }

    public static bool ReleaseDBAccessor(IMaterialAccessor* p)
    {
        NativeObject.Delete((NativeObject*)p);
        return true;
    }

    /// <summary>
    /// The profile of the hardware encoder; the stand-in has none (0).
    /// </summary>
    public static uint GetVideoProfileAPI()
    {
        return 0;
    }

    /// <summary>
    /// Hardware transcoder board: the stand-in has none.
    /// </summary>
    public static bool HasTsubakiBoardInstalledAPI()
    {
        return false;
    }

    public static bool IsTsubakiBoardFreeAPI()
    {
        return false;
    }

    public static bool CreateFolderAPI(ushort* path)
    {
        if (path == null)
        {
            return false;
        }
        try
        {
            Directory.CreateDirectory(new String((char*)path));
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static bool IsProgramInstalled(string name)
    {
        return Directory.Exists(Path.Combine(Path.Combine(Root, "Programs"), name));
    }

    public static Version ProgramVersion(string name)
    {
        string file = Path.Combine(Path.Combine(Path.Combine(Root, "Programs"), name), "version.txt");
        Version version;
        return File.Exists(file) && Version.TryParse(File.ReadAllText(file).Trim(), out version) ? version : new Version(0, 0);
    }

    /// <summary>
    /// Reads "<file>.info" (key=value lines) next to a video file; empty when there is none.
    /// </summary>
    public static Dictionary<string, string> ReadVideoInfo(string fileName)
    {
        Dictionary<string, string> info = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        string infoFile = fileName + ".info";
        if (File.Exists(infoFile))
        {
            foreach (string line in File.ReadAllLines(infoFile))
            {
                int i = line.IndexOf('=');
                if (i > 0)
                {
                    info[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                }
            }
        }
        return info;
    }

    public static uint InfoValue(Dictionary<string, string> info, string key)
    {
        string value;
        uint result;
        return info.TryGetValue(key, out value) && UInt32.TryParse(value, out result) ? result : 0;
    }
}

/// <summary>
/// Layout shared by the stand-in native objects: a handle to the managed object doing the work.
/// </summary>
internal unsafe struct NativeObject
{
    IntPtr m_handle;

    public static NativeObject* Create(object engine)
    {
        NativeObject* p = (NativeObject*)Marshal.AllocHGlobal(sizeof(NativeObject));
        p->m_handle = GCHandle.ToIntPtr(GCHandle.Alloc(engine));
        return p;
    }

    public static void Delete(NativeObject* p)
    {
        if (p != null)
        {
            GCHandle.FromIntPtr(p->m_handle).Free();
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }

    public object Target
    {
        get { return GCHandle.FromIntPtr(m_handle).Target; }
    }
}

// Native objects named by the wrapper. Each has NativeObject's layout.

internal unsafe struct IFileEditor
{
    NativeObject m_object;
    public FileEditorEngine Engine { get { return (FileEditorEngine)m_object.Target; } }
}

internal unsafe struct IMaterialAccessor
{
    NativeObject m_object;
    public MaterialAccessorEngine Engine { get { return (MaterialAccessorEngine)m_object.Target; } }
}

/// <summary>
/// Native adapter that hands the engine's notifications to the managed CMidFileMgrWrapper.
/// </summary>
internal unsafe struct CMidFileMgrCallback
{
    NativeObject m_object;

    public static CMidFileMgrCallback* Create(ExporterWrapper.CMidFileMgrWrapper wrapper)
    {
        return (CMidFileMgrCallback*)NativeObject.Create(wrapper);
    }

    public static void Delete(CMidFileMgrCallback* p)
    {
        NativeObject.Delete((NativeObject*)p);
    }

    public ExporterWrapper.CMidFileMgrWrapper Target { get { return (ExporterWrapper.CMidFileMgrWrapper)m_object.Target; } }
}

// Native adapters the wrapper keeps pointers to but never calls (it hands the managed callback to
// the engine directly); only their layout is needed.
internal struct CFileExporterCallbackImpl { IntPtr m_handle; }
internal struct CIAuthoringServerCallbackImpl { IntPtr m_handle; }
internal struct CDiscExportConvertCallbackImpl { IntPtr m_handle; }
internal struct CDeviceChangeNotifyImpl { IntPtr m_handle; }
internal struct CExporterNotify { IntPtr m_handle; }
internal struct CMemoryStickMgrCallbackImpl { IntPtr m_handle; }
