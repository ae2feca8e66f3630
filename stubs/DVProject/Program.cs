// Stand-in for the separate DV editing program, not the real thing.
// The exporter (011) starts it after a DV project export as `DVProject.exe "<name>.clf"`, the project file listing
// its clips (one path a line, in "<name>.files\"). The stand-in opens the project: it prints each clip with its size
// and records the project in recent.txt beside itself. It counts as installed when it sits in
// <root>\Programs\DVgatePlus (the export engine stand-in's root). Exit code 0 = opened, 1 = bad command line,
// 2 = a clip of the project is missing.
using System;
using System.IO;

namespace DVProject
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: DVProject <project.clf>");
                return 1;
            }
            int missing = 0;
            foreach (string clip in File.ReadAllLines(args[0]))
            {
                if (File.Exists(clip))
                {
                    Console.WriteLine(clip + " " + new FileInfo(clip).Length);
                }
                else
                {
                    Console.Error.WriteLine("Missing clip: " + clip);
                    missing++;
                }
            }
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "recent.txt"), args[0]);
            return missing == 0 ? 0 : 2;
        }
    }
}
