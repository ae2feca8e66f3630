/*
 * Checks that every string key in five project folders exists in its compiled .resources table,
 * and that each program's own loader returns the expected texts. The first test scans .cs files
 * with a small lexer that skips comments and character literals, and scans .xaml files with a
 * regex. Each key is looked up in the tables TablesFor picks, using file-based ResourceManagers
 * cached by table name. The second test runs the loaders in a separate AppDomain and passes their
 * results back as one joined string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// The string tables built from StringTables/*.txt into StringTables/*.resources beside the
    /// programs (here: beside the tests) hold every key the code loads.
    /// </summary>
    public class StringTableTests
    {
        /// <summary>
        /// Both the compiled tables and the loaders' tables are expected under the test base
        /// directory.
        /// </summary>
        private static readonly string Tables = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StringTables");

        // A string-table key as the code spells them (EXP_…, IMP-…, OMK_…).
        private static readonly Regex KeyShape = new Regex(@"^(EXP|IMP|OMK)[-_][A-Za-z0-9_\-]+$");

        /// <summary>
        /// Walks up from the base directory until a folder holds VideoSuite.sln; if none is found,
        /// Assert.NotNull fails the test instead of returning null.
        /// </summary>
        private static string RepositoryRoot()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "VideoSuite.sln")))
            {
                dir = dir.Parent;
            }
            Assert.NotNull(dir);
            return dir.FullName;
        }

        /// <summary>
        /// String literals of C# source outside comments, each with the text just before it:
        /// a key is a literal passed to GetString, or a key-shaped literal (a constant, or an
        /// argument of MessageBoxMgr / FileExporterInfoFactory / CollectInsertErrorInfo …).
        /// </summary>
        private static IEnumerable<string> KeysIn(string source)
        {
            // A single left-to-right pass: each branch moves i past one comment, character literal
            // or string literal, and any other character advances by one.
            int i = 0;
            while (i < source.Length)
            {
                char c = source[i];
                if (c == '/' && i + 1 < source.Length && source[i + 1] == '/')
                {
                    int end = source.IndexOf('\n', i);
                    // i stops on the newline, which the final else then steps over; an
                    // unterminated line comment ends the scan.
                    i = end < 0 ? source.Length : end;
                }
                else if (c == '/' && i + 1 < source.Length && source[i + 1] == '*')
                {
                    int end = source.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? source.Length : end + 2;
                }
                else if (c == '\'')
                {
                    int j = i + 1;
                    while (j < source.Length && source[j] != '\'')
                    {
                        // Skips the character after a backslash, so '\'' does not end the literal
                        // early.
                        j += source[j] == '\\' ? 2 : 1;
                    }
                    i = j + 1;
                }
                else if (c == '"')
                {
                    // A string counts as verbatim only if the character just before its opening
                    // quote is '@'.
                    bool verbatim = i > 0 && source[i - 1] == '@';
                    StringBuilder text = new StringBuilder();
                    int j = i + 1;
                    while (j < source.Length)
                    {
                        // In a verbatim string a doubled quote is one quote character, not the end
                        // of the string.
                        if (source[j] == '"' && verbatim && j + 1 < source.Length && source[j + 1] == '"')
                        {
                            text.Append('"');
                            j += 2;
                        }
                        else if (source[j] == '"')
                        {
                            break;
                        }
                        else if (source[j] == '\\' && !verbatim)
                        {
                            // Escapes are copied as written, not decoded; key-shaped literals
                            // contain no backslashes, so this does not affect matching.
                            text.Append(source, j, 2);
                            j += 2;
                        }
                        else
                        {
                            text.Append(source[j++]);
                        }
                    }
                    // Up to 40 characters before the opening quote; at i = 10 this is Substring(0,
                    // 10).
                    string before = source.Substring(Math.Max(0, i - 40), i - Math.Max(0, i - 40));
                    string literal = text.ToString();
                    // The second test catches any literal passed directly to GetString( with only
                    // whitespace in between, whatever its shape.
                    if (KeyShape.IsMatch(literal) || Regex.IsMatch(before, @"GetString\(\s*$"))
                    {
                        yield return literal;
                    }
                    // j + 1 steps over the closing quote; for an unterminated string j is the
                    // length, so the loop ends.
                    i = j + 1;
                }
                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// The tables a file's loader reads, in order: 001 and 011 read Exporter; 009, 010 and
        /// PelrinixUICommon.StringLoader read Importer, then Exporter; 006's own loader reads
        /// folderselector.
        /// </summary>
        private static string[] TablesFor(string part, string source)
        {
            // These two projects read Exporter only, so a key that exists only in Importer is
            // reported missing for them.
            if (part == "001_EditorDll" || part == "011_Exporter")
            {
                return new[] { "Exporter" };
            }
            // A 006 file that uses the shared loader falls through to Importer then Exporter
            // instead.
            if (part == "006_FolderSelector" && !source.Contains("PelrinixUICommon.StringLoader"))
            {
                return new[] { "folderselector" };
            }
            return new[] { "Importer", "Exporter" };
        }

        [Fact]
        public void EveryKeyTheCodeLoadsIsInItsTable()
        {
            string root = RepositoryRoot();
            CultureInfo culture = UICommon.Localize.GetCultureInfo();
            // One ResourceManager per table name, created on first use and reused across files.
            Dictionary<string, ResourceManager> managers = new Dictionary<string, ResourceManager>();
            List<string> missing = new List<string>();
            int keys = 0;
            foreach (string part in new[] { "001_EditorDll", "006_FolderSelector", "009_AutoMode", "010_AutoModeEntrance", "011_Exporter" })
            {
                foreach (string file in Directory.GetFiles(Path.Combine(root, part), "*.*", SearchOption.AllDirectories))
                {
                    bool xaml = file.EndsWith(".xaml");
                    // Skips anything that is neither .cs nor .xaml, and skips files under obj so
                    // generated sources are not scanned.
                    if ((!xaml && !file.EndsWith(".cs")) || file.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar))
                    {
                        continue;
                    }
                    string source = File.ReadAllText(file);
                    string[] tables = TablesFor(part, source);
                    // XAML reads a key through StringLoaderConverter: ConverterParameter=KEY.
                    IEnumerable<string> keysInFile = xaml
                        ? Regex.Matches(source, @"ConverterParameter=([^,}\s]+)").Cast<Match>().Select(m => m.Groups[1].Value.Trim('\''))
                        : KeysIn(source);
                    // Duplicates are removed per file only, so a key used in two files is checked
                    // and counted twice.
                    foreach (string key in keysInFile.Distinct())
                    {
                        keys++;
                        bool found = false;
                        foreach (string table in tables)
                        {
                            if (!managers.ContainsKey(table))
                            {
                                // Looks for table.resources, and culture-specific variants, in the
                                // StringTables directory.
                                managers[table] = ResourceManager.CreateFileBasedResourceManager(table, Tables, null);
                            }
                            // A key counts as found if any of the file's tables returns non-empty
                            // text; once found, later tables are not queried.
                            found = found || !string.IsNullOrEmpty(managers[table].GetString(key, culture));
                        }
                        if (!found)
                        {
                            // Records the key, the tables tried and the file path relative to the
                            // repository root.
                            missing.Add(key + " (" + string.Join("/", tables) + ") " + file.Substring(root.Length + 1));
                        }
                    }
                }
            }
            // Guards against a scan that finds almost nothing and so passes trivially.
            Assert.True(keys > 600);
            // Compared with an empty array so that a failure prints every missing key.
            Assert.Equal(new string[0], missing.ToArray());
        }

        [Fact]
        public void ProgramsReadTheirTextsThroughTheirOwnStringLoaders()
        {
            // The loaders look in BaseDirectory + "StringTables"; a program's base directory ends
            // with a separator, the test runner's need not, so they run in a domain based like a
            // program's.
            AppDomainSetup setup = new AppDomainSetup();
            // Forces exactly one trailing separator whatever the runner's base directory looks
            // like.
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            AppDomain domain = AppDomain.CreateDomain("program", null, setup);
            try
            {
                // DoCallBack runs the static method inside the new domain; the result comes back
                // through domain data as a string.
                domain.DoCallBack(ReadThroughTheLoaders);
                Assert.Equal("Video Utilities|Log On to Network Folder|An unexpected error occurred.|Next|Import and Burn Assistant|Video Exporter|Edit Video",
                    domain.GetData("texts"));
            }
            finally
            {
                // Unloading releases the assemblies loaded inside the domain.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Runs inside the separate domain; each program's loader is found by assembly and type
        /// name, and GetType with true throws if the type is missing.
        /// </summary>
        private static void ReadThroughTheLoaders()
        {
            // 006's own loader reads folderselector.
            Type folderLoader = Assembly.Load("FolderSelector").GetType("FolderSelector.StringLoader", true);
            // The true argument allows a non-public constructor.
            object loader = Activator.CreateInstance(folderLoader, true);
            string folderText = (string)folderLoader.GetMethod("GetString").Invoke(loader, new object[] { "EXP_GENERAL_APP_SERIES_NAME" });

            // The shared loader reads Importer, then Exporter for a key only Exporter holds.
            PelrinixUICommon.StringLoader shared = new PelrinixUICommon.StringLoader();

            // The wizard (009) and the entrance (010) read Importer, then Exporter; the exporter
            // (011) reads Exporter.
            Type wizardLoader = Assembly.Load("VCAutoMode").GetType("AutoMode.StringLoader", true);
            object wizard = Activator.CreateInstance(wizardLoader, true);
            Type entranceLoader = Assembly.Load("VCAutoModeEntrance").GetType("AutoModeEntrance.StringLoader", true);
            object entrance = Activator.CreateInstance(entranceLoader, true);
            Type exporterLoader = Assembly.Load("VCExporter").GetType("Exporter.StringLoader", true);
            object exporter = Activator.CreateInstance(exporterLoader, true);

            // The order of texts here must match the expected joined string in the calling test.
            AppDomain.CurrentDomain.SetData("texts", string.Join("|", new[] {
                folderText,
                shared.GetString("IMP-Dialog-02_STR_11"),
                shared.GetString("EXP_MES_UNEXPECTED_ERROR_S"),
                (string)wizardLoader.GetMethod("GetString").Invoke(wizard, new object[] { "IMP-DP-COM_STR_12-1" }),
                (string)entranceLoader.GetMethod("GetString").Invoke(entrance, new object[] { "IMP-ENT-00_STR_1-1" }),
                (string)entranceLoader.GetMethod("GetString").Invoke(entrance, new object[] { "EXP_MW-EXP00_RES_1" }),
                (string)exporterLoader.GetMethod("GetString").Invoke(exporter, new object[] { "EXP_DI-EXP07_RES_1" }) }));
        }
    }
}
