// Stand-in for the export engine's settings reading (not the real thing): the engine takes the output
// format, quality, folder and naming only from the registry values the exporter's pages write
// (HKCU, else HKLM, Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Exporter\<module>, the module
// being Common, File, MemoryStick, PSP or MYLO; Common values also under ...\PELVOVAN VP Common\1.0\Common).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

internal static class ExportSettings
{
    const string EXPORTER_KEY = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Exporter\";

    /// <summary>
    /// A value of the exporter's module, or null when it is not set.
    /// </summary>
    public static string Read(string module, string name)
    {
        foreach (RegistryKey root in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
        {
            using (RegistryKey key = root.OpenSubKey(EXPORTER_KEY + module))
            {
                object value = key == null ? null : key.GetValue(name);
                if (value != null)
                {
                    return value.ToString();
                }
            }
        }
        return null;
    }

    static bool IsSet(string module, string name)
    {
        return Read(module, name) == "1";
    }

    /// <summary>
    /// File\FileType (TFileType): the file extension of the clips it writes.
    /// </summary>
    public static string Extension(int fileType)
    {
        switch (fileType)
        {
            case 0: return ".avi";
            case 3: return ".mmw";
            case 4: return ".m2t";
            case 5: return ".m2ts";
            case 6: return ".mp4";
            case 7:
                // The DV project: its clips are HDV, DV or MicroMV after File\DVPProjectFileType.
                switch (Read("File", "DVPProjectFileType"))
                {
                    case "0": return ".m2t";
                    case "2": return ".mmw";
                    default: return ".avi";
                }
            default: return ".mpg";
        }
    }

    /// <summary>
    /// The registry name part of the format's own values (MPEG1Bitrate, AVIAudioType ...).
    /// </summary>
    static string FormatName(int fileType)
    {
        switch (fileType)
        {
            case 0: return "AVI";
            case 1: return "MPEG1";
            case 3: return "MICROMV";
            case 4: return "HDV";
            case 5: return "AVCHD";
            case 6: return "MP4";
            default: return "MPEG2";
        }
    }

    public static int FileType
    {
        get
        {
            int type;
            return Int32.TryParse(Read("File", "FileType"), out type) ? type : 2;
        }
    }

    /// <summary>
    /// The folder the files go to: File\OutputFolder, or for the DV project File\DVPProjectFileOutputFolder;
    /// the engine's Output folder when none is set.
    /// </summary>
    public static string OutputFolder(int fileType)
    {
        string folder = Read("File", fileType == 7 ? "DVPProjectFileOutputFolder" : "OutputFolder");
        if (String.IsNullOrEmpty(folder))
        {
            return EXPORTERSONYPC.Folder("Output");
        }
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>
    /// The base names (no extension) of the files written for the given sources, after the naming
    /// values: AssembleFile=1 joins all into one file named AssembledFileName; else FileNameEnabled=1
    /// names them FileNamePrefix followed by a number counting from FileNameStartNumber; else each
    /// file keeps its clip's name. An empty name stands for today's date (yyyy-MM-dd).
    /// </summary>
    public static List<string> Names(List<string> sources)
    {
        List<string> names = new List<string>();
        string today = DateTime.Today.ToString("yyyy-MM-dd");
        if (IsSet("File", "AssembleFile"))
        {
            string name = Read("File", "AssembledFileName");
            names.Add(String.IsNullOrEmpty(name) ? today : name);
        }
        else if (IsSet("File", "FileNameEnabled"))
        {
            string prefix = Read("File", "FileNamePrefix");
            int number;
            if (!Int32.TryParse(Read("File", "FileNameStartNumber"), out number))
            {
                number = 1;
            }
            foreach (string source in sources)
            {
                names.Add((String.IsNullOrEmpty(prefix) ? today : prefix) + "_" + (number++).ToString("000"));
            }
        }
        else
        {
            foreach (string source in sources)
            {
                names.Add(Path.GetFileNameWithoutExtension(source));
            }
        }
        return names;
    }

    /// <summary>
    /// The format's quality values as "<file>.info" lines: the bitrate choice, audio type, aspect
    /// ratio (and field order for MPEG-2) the pages stored.
    /// </summary>
    public static string[] QualityLines(int fileType)
    {
        string format = FormatName(fileType);
        return new string[]
        {
            "fileType=" + fileType,
            "bitrate=" + Read("File", format + "Bitrate"),
            "audioType=" + Read("File", format + "AudioType"),
            "aspectRatio=" + Read("File", format + "AspectRatio"),
            "fieldOrder=" + (fileType == 2 ? Read("File", "MPEG2FieldOrder") : ""),
        };
    }

    /// <summary>
    /// The device module of a Memory Stick export type (0 Memory Stick, 1 PSP, 2 Mylo).
    /// </summary>
    public static string DeviceModule(uint deviceType)
    {
        return deviceType == 1 ? "PSP" : deviceType == 2 ? "MYLO" : "MemoryStick";
    }

    /// <summary>
    /// The root of the device: the drive its module's Drive value names (a letter), or the engine's
    /// MemoryStick folder when none is set.
    /// </summary>
    public static string DeviceRoot(uint deviceType)
    {
        string drive = Read(DeviceModule(deviceType), "Drive");
        return String.IsNullOrEmpty(drive) ? EXPORTERSONYPC.Folder("MemoryStick") : drive.Trim().Substring(0, 1) + @":\";
    }

    /// <summary>
    /// The next free "<prefix><nnnn><extension>" in the folder, counting from 0001.
    /// </summary>
    public static string NextFree(string folder, string prefix, string extension)
    {
        Directory.CreateDirectory(folder);
        for (int i = 1; ; i++)
        {
            string path = Path.Combine(folder, prefix + i.ToString("0000") + extension);
            if (!File.Exists(path))
            {
                return path;
            }
        }
    }
}
