// Stand-in for the separate disc authoring editor CtDE (ctdEditor.exe), not the real thing.
// OnimushaUICommon.CtdeSetOptions finds it through Software\Sony Corporation\Click to DVD 2 "CurrentVersion" and
// <version>\General "AutoAppPath" (run "ctdEditor.exe /Register" once, as administrator, to write them under
// HKEY_LOCAL_MACHINE). 004's TemujinGenerator starts it as
//   ctdEditor.exe "/Open=\"<project>\"" "/Importer=\"<vci>\""                                  (from the entrance)
//   ctdEditor.exe "/Open=\"<project>\"" "/ReturnExecAppPath=\"<exporter>\"" "\"/ReturnFilePath=<vce>\""  (from the exporter)
// It reads the project (and importer) file and lists what it holds; with a return program it then starts that
// program with the return file, as the editor hands the work back. Exit 0 = done, 2 = a named file is missing or
// not XML.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;

namespace CtDE
{
    internal static class Program
    {
        private const string REGEDIT_PATH = @"Software\Sony Corporation\Click to DVD 2";
        private const string VERSION = "3.0";

        private static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "/Register")
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(REGEDIT_PATH))
                {
                    key.SetValue("CurrentVersion", VERSION);
                }
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(REGEDIT_PATH + "\\" + VERSION + "\\General"))
                {
                    key.SetValue("AutoAppPath", Assembly.GetEntryAssembly().Location);
                }
                return 0;
            }

            string project = Switch(args, "/Open=");
            string importer = Switch(args, "/Importer=");
            string returnApp = Switch(args, "/ReturnExecAppPath=");
            string returnFile = Switch(args, "/ReturnFilePath=");

            if (!List(project) || !List(importer))
            {
                return 2;
            }
            if (returnApp.Length > 0)
            {
                Process.Start(returnApp, "\"" + returnFile + "\"");
            }
            return 0;
        }

        /// <summary>
        /// Prints the elements of an XML file; true for no file named, false for a missing or broken one.
        /// </summary>
        private static bool List(string path)
        {
            if (path.Length == 0)
            {
                return true;
            }
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(path);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(path + ": " + e.Message);
                return false;
            }
            Console.WriteLine(path);
            foreach (XmlNode node in doc.SelectNodes("//*"))
            {
                string attributes = string.Empty;
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    attributes += " " + attribute.Name + "=\"" + attribute.Value + "\"";
                }
                Console.WriteLine("  " + node.Name + attributes);
            }
            return true;
        }

        /// <summary>
        /// Value of a "/Name=value" argument (anywhere in the argument, which the caller may quote), without quotes.
        /// </summary>
        private static string Switch(string[] args, string name)
        {
            foreach (string arg in args)
            {
                int start = arg.IndexOf(name, StringComparison.OrdinalIgnoreCase);
                if (start >= 0)
                {
                    return arg.Substring(start + name.Length).Trim('"', ' ');
                }
            }
            return string.Empty;
        }
    }
}
