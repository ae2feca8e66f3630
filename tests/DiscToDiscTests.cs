/*
 * Each test gets its own temporary folder holding an empty BDMV\JAR, made by the constructor and
 * removed by Dispose; xUnit builds a new instance per test, so no test sees another's files.
 * WriteIndex puts a title index there, and ReadDisc drives BDJXmlParser in the fixed order
 * InitializeParser, CreatePlayUnits, SetInnerImageList, UpdatePlayUnits. The tests then check the
 * title rows, the order of marked contents, the unit and stream pairs handed to the importer, and
 * the rejection of a missing or broken index. The last two tests write values under
 * HKEY_CURRENT_USER through RegisterEditor or directly, and remove those values in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AutoMode;
using BDJDataCollection;
using Microsoft.Win32;
using OnimushaUICommon;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// The disc-to-disc window's (009 DiscToDiscUI) rules that live outside the window: the BD-J
    /// title index it reads from a source disc, and the menu theme it reads back per format.
    /// </summary>
    public class DiscToDiscTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, so each test instance gets a folder
        /// name no other run uses.
        /// </summary>
        private readonly string disc = Path.Combine(Path.GetTempPath(), "d2d-" + Guid.NewGuid().ToString("N"));

        public DiscToDiscTests()
        {
            // CreateDirectory also makes the folder itself and BDMV; with no index.xml yet, this
            // is the state the no-BDJ test starts from.
            Directory.CreateDirectory(Path.Combine(disc, "BDMV", "JAR"));
        }

        public void Dispose()
        {
            // Recursive, so any index.xml written during the test goes with the folders.
            Directory.Delete(disc, true);
        }

        private void WriteIndex(string xml)
        {
            // Overwrites any earlier index, so one test can try several in turn.
            File.WriteAllText(Path.Combine(disc, "BDMV", "JAR", "index.xml"), xml);
        }

        /// <summary>
        /// Unit 3 holds two contents of 100 and 200 (total 300) and unit 7 one content of 300;
        /// EssentialListIndex runs 0, 1, 2 across both units in document order.
        /// </summary>
        private const string TwoUnits =
            "<BDJData>" +
            "<PlayUnit ID=\"3\" Title=\"Holiday\" Size=\"5000\">" +
            "<Content ID=\"12\" Title=\"1\" Chapter=\"1\" Duration=\"100\" EssentialListIndex=\"0\"/>" +
            "<Content ID=\"13\" Title=\"1\" Chapter=\"2\" Duration=\"200\" EssentialListIndex=\"1\"/>" +
            "</PlayUnit>" +
            "<PlayUnit ID=\"7\" Title=\"Birthday\" Size=\"800\">" +
            "<Content ID=\"20\" Title=\"2\" Chapter=\"1\" Duration=\"300\" EssentialListIndex=\"2\"/>" +
            "</PlayUnit>" +
            "</BDJData>";

        private BDJXmlParser ReadDisc(ImageList titles)
        {
            BDJXmlParser parser = new BDJXmlParser();
            // A failed load stops the test here, before the later steps run on an empty parser.
            Assert.True(parser.InitializeParser(disc));
            parser.CreatePlayUnits();
            parser.SetInnerImageList(titles);
            parser.UpdatePlayUnits();
            return parser;
        }

        [Fact]
        public void BDJDiscListsOneCheckedTitlePerPlayUnit()
        {
            WriteIndex(TwoUnits);
            Assert.True(BDJXmlParser.IsExist(disc));
            ImageList titles = new ImageList();
            // A row already in the list, to show the parser replaces the rows rather than
            // appending to them.
            titles.Add(new ImageItem());

            ReadDisc(titles);

            // The earlier rows go; each unit's length is the sum of its contents'.
            Assert.Equal(2, titles.Count);
            // CurrentIndex is expected to carry the PlayUnit ID (3), not the row position (0).
            Assert.Equal(3, titles[0].CurrentIndex);
            Assert.Equal("Holiday", titles[0].Title);
            Assert.Equal("300", titles[0].Duration);
            Assert.Equal(5000, titles[0].Size);
            Assert.True(titles[0].Status);
            // Unit 7's single content gives 300 as well.
            Assert.Equal("300", titles[1].Duration);
        }

        [Fact]
        public void MarkedTitlesGiveTheirContentsInListOrderForTheCopy()
        {
            WriteIndex(TwoUnits);
            ImageList titles = new ImageList();
            BDJXmlParser parser = ReadDisc(titles);
            ImageList marked = new ImageList();
            // Marked in reverse: unit 7 first, then unit 3.
            marked.Add(titles[1]);
            marked.Add(titles[0]);

            List<Content> contents = parser.GetMarkedContents(marked);

            // Contents follow the marked list (unit 7's index 2), then each unit's own document
            // order (0, 1).
            Assert.Equal(new[] { 2, 0, 1 }, contents.ConvertAll(c => c.EssentialListIndex).ToArray());
            Assert.Equal(7, contents[0].Parent.ID);
            Assert.Equal(2, contents[0].Title);
            Assert.Equal(2, contents[2].Chapter);
            // An unknown unit ID must yield an empty list; Assert.Empty throws on null, so null
            // would also fail.
            Assert.Empty(parser.GetSelectedContentsByUnitID(99));
        }

        [Fact]
        public void ImporterGetsAUnitStreamPairPerContent()
        {
            WriteIndex(TwoUnits);
            BDJXmlParser parser = ReadDisc(new ImageList());
            List<KeyValuePair<int, int>> pairs = new List<KeyValuePair<int, int>>();

            // One pair per content: the unit ID with its EssentialListIndex, in document order.
            Assert.True(parser.GetPlayUnitKeyValue(ref pairs));
            Assert.Equal(new[] { new KeyValuePair<int, int>(3, 0), new KeyValuePair<int, int>(3, 1), new KeyValuePair<int, int>(7, 2) }, pairs.ToArray());
        }

        [Fact]
        public void DiscWithoutATitleIndexIsNoBDJSource()
        {
            // Nothing has been written yet, so there is no index.xml to find.
            Assert.False(BDJXmlParser.IsExist(disc));
            Assert.False(new BDJXmlParser().InitializeParser(disc));

            // A well-formed file with the wrong root element is rejected.
            WriteIndex("<Other/>");
            Assert.False(new BDJXmlParser().InitializeParser(disc));
            // An unclosed root element is rejected too, so a parse failure is expected to return
            // false rather than throw.
            WriteIndex("<BDJData>");
            Assert.False(new BDJXmlParser().InitializeParser(disc));
        }

        [Fact]
        public void MenuThemeIsReadBackUnderTheFormatsName()
        {
            // The menu picker keeps the user's HDMV theme here; the window asks by BurnFormat name.
            const string hdmvMenu = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Menu Data\HDMV";
            // CreateSubKey also creates the key when it is missing.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(hdmvMenu))
            {
                key.SetValue("ThemeId", "theme-42");
            }
            try
            {
                // BurnFormat.HDMV.ToString() gives "HDMV", the last segment of the key path
                // written above.
                Assert.Equal("theme-42", RegisterEditor.Read(OnimushaType.TEMUJIN, BurnFormat.HDMV.ToString(), "DefaultThemeId", "ThemeId"));
            }
            finally
            {
                // Only the value is removed; the key stays.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(hdmvMenu, true))
                {
                    key.DeleteValue("ThemeId");
                }
            }
        }

        [Fact]
        public void ASettingSavedForOneSourceIsReadBackForItOnly()
        {
            // On close the window saves its settings under the module it was opened for (HDD or
            // Disc) and reads them back from there the next time.
            string name = "AuditVolume" + Guid.NewGuid().ToString("N");
            // Written as the number 7, read back as the string "7".
            Assert.True(RegisterEditor.Write(OnimushaType.IMPORTER, OnimushaModule.HDD, name, 7));
            try
            {
                Assert.Equal("7", RegisterEditor.Read(OnimushaType.IMPORTER, OnimushaModule.HDD, name));
                Assert.Null(RegisterEditor.Read(OnimushaType.IMPORTER, OnimushaModule.Disc, name));
            }
            finally
            {
                // The subkey Write is expected to use for OnimushaModule.HDD.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Importer\HDD", true))
                {
                    key.DeleteValue(name);
                }
            }
        }
    }
}
