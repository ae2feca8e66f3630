// Stand-in for the separate import program VCImporter.exe, not the real thing.
// The entrance (010) starts it as `VCImporter.exe /omakase <Photo|Drive|HDDCam|iLINKCam|Analog|DLNA> ClickToDisc`
// to import from that source to the PC. The stand-in's "device" of each type is a folder set in VCImporter.exe.config
// (appSettings "Source.<type>"); it copies every file found there into "Destination" (default: My Videos) under
// <type>\<date>, printing progress, then the completion. Exit code 0 = done, 1 = bad command line, 2 = no source.
// Started with no arguments (010 does so when an import is already running or the disc authoring editor is missing),
// it opens as the import program does with no job chosen: it shows the configured sources and destination, and exits 0.
using System;
using System.Configuration;
using System.IO;

namespace VCImporter
{
    internal static class Program
    {
        private static readonly string[] Types = { "Photo", "Drive", "HDDCam", "iLINKCam", "Analog", "DLNA" };

        private static int Main(string[] args)
        {
            string destination = ConfigurationManager.AppSettings["Destination"];
            if (string.IsNullOrEmpty(destination))
            {
                destination = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
            }
            if (args.Length == 0)
            {
                foreach (string each in Types)
                {
                    Console.WriteLine(each + ": " + ConfigurationManager.AppSettings["Source." + each]);
                }
                Console.WriteLine("Destination: " + destination);
                return 0;
            }
            if (args.Length < 2 || args[0] != "/omakase" || Array.IndexOf(Types, args[1]) < 0)
            {
                Console.Error.WriteLine("usage: VCImporter /omakase <" + string.Join("|", Types) + "> [ClickToDisc]");
                return 1;
            }

            string type = args[1];
            string source = ConfigurationManager.AppSettings["Source." + type];
            if (string.IsNullOrEmpty(source) || !Directory.Exists(source))
            {
                Console.Error.WriteLine("No " + type + " source: set appSettings \"Source." + type + "\" in VCImporter.exe.config to an existing folder.");
                return 2;
            }

            destination = Path.Combine(Path.Combine(destination, type), DateTime.Now.ToString("yyyy-MM-dd"));

            string[] files = Directory.GetFiles(source, "*", SearchOption.AllDirectories);
            string root = Path.GetFullPath(source).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            for (int i = 0; i < files.Length; i++)
            {
                string target = Path.Combine(destination, Path.GetFullPath(files[i]).Substring(root.Length));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(files[i], target, true);
                Console.WriteLine("[" + (i + 1) + "/" + files.Length + "] " + target);
            }

            Console.WriteLine("Import finished: " + files.Length + " file(s) from " + source + " to " + destination);
            return 0;
        }
    }
}
