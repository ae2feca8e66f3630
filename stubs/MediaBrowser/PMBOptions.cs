// Stand-in for the installed media browser's options (not the real thing): the real lookup reads the
// separate media browser program's installation. The stand-in counts it as installed when the folder
// <root>\Programs\MediaBrowser holds version.txt (its version, e.g. "3.0") and the program
// MediaBrowser.exe, <root> being the export engine stand-in's root (environment variable
// EXPORTER_ENGINE_ROOT, default <temp>\ExporterEngine). Compiled into 011 (VCExporter).
using System;
using System.IO;

namespace Exporter
{
    public static class PMBOptions
    {
        static string Folder
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("EXPORTER_ENGINE_ROOT");
                if (String.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Path.GetTempPath(), "ExporterEngine");
                }
                return Path.Combine(Path.Combine(root, "Programs"), "MediaBrowser");
            }
        }

        public static void GetVersion(ref string version)
        {
            string file = Path.Combine(Folder, "version.txt");
            version = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
        }

        public static void GetAppPath(ref string appPath)
        {
            appPath = Path.Combine(Folder, "MediaBrowser.exe");
        }
    }
}
