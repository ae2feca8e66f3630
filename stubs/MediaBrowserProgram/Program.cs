// Stand-in for the separate media browser program, not the real thing.
// The exporter (011) starts it after a file export as `MediaBrowser.exe /w "<import.xml>"`, the import file listing
// the exported files (ImportFiles/File elements, attribute Name). The stand-in imports them into its library: it adds
// each listed file that exists to library.txt beside itself (one path a line, no repeats) and prints it.
// It counts as installed when it sits in <root>\Programs\MediaBrowser with a version.txt (see stubs/MediaBrowser).
// Exit code 0 = imported, 1 = bad command line or import file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace MediaBrowser
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2 || args[0] != "/w" || !File.Exists(args[1]))
            {
                Console.Error.WriteLine("usage: MediaBrowser /w <import.xml>");
                return 1;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(args[1]);
            string library = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "library.txt");
            List<string> files = new List<string>(File.Exists(library) ? File.ReadAllLines(library) : new string[0]);
            foreach (XmlElement file in doc.DocumentElement.SelectNodes("File"))
            {
                string name = file.GetAttribute("Name");
                if (File.Exists(name) && !files.Contains(name))
                {
                    files.Add(name);
                    Console.WriteLine("Imported " + name);
                }
            }
            File.WriteAllLines(library, files.ToArray());
            return 0;
        }
    }
}
