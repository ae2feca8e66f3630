/*
 * Tests for the menu template generator, the disc detail settings, the registry helper, disc
 * language, the size estimate and the intermediate folder. They share state through the real
 * current-user registry and a single output.xml in the temp folder. Most tests write registry
 * values and never remove them, so values persist across runs. A test that needs output.xml writes
 * or deletes it first and does not rely on what an earlier test left behind.
 */
using System.Globalization;
using System.IO;
using DiscDetailSettingDLL;
using MenuTemplateDll;
using Microsoft.Win32;
using OnimushaUICommon;
using UICommon;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// 003's read-back of the template select output and 004's settings read, through the registry
    /// (under Mono its own registry store).
    /// </summary>
    public class SharedUiTests
    {
        /// <summary>
        /// The trailing separator lets a menu-type subkey name such as "BD-J" be appended directly.
        /// </summary>
        private const string MENU_DATA = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Menu Data\";
        private const string COMMON_GENERAL = @"Software\Sony Corporation\PELVOVAN VP Common\General";
        private const string AUTHORING_SERVER = @"Software\Sony Corporation\PELVOVAN Disc Authoring Server";
        /// <summary>
        /// The test expects a successful parse to delete this file and a failed parse to leave it
        /// in place.
        /// </summary>
        private static readonly string OutputXml = Path.GetTempPath() + "output.xml";

        private static void WriteOutput(string type, bool withOpeningMovie)
        {
            File.WriteAllText(OutputXml,
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ctdeTemplateSelect version=\"1\">" +
                "<discInformation type=\"" + type + "\"/><categoryID ID=\"cat-7\"/><templateID ID=\"tpl-42\"/>" +
                "<templateName name=\"Seasons\"/><templateThumbnailPath path=\"C:\\t\\seasons.png\"/>" +
                (withOpeningMovie ? "<openningMovieInformation enable=\"TRUE\"/>" : "") +
                "</ctdeTemplateSelect>");
        }

        /// <summary>
        /// Returns null when the key is absent; the cast assumes the value, if present, is a
        /// string.
        /// </summary>
        private static string ReadCurrentUser(string path, string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
            {
                return key == null ? null : (string)key.GetValue(name);
            }
        }

        [Fact]
        public void ParseXmlFileSavesThePickedTemplateForItsMenuTypeAndDeletesTheOutput()
        {
            WriteOutput("BD-J", true);
            string id = null, name = null, thumbnail = null;

            // The ref arguments come back filled from the output file, and the same values are
            // expected under the menu type's registry subkey.
            MenuTemplateError result = MenuTemplateInfoGenerator.GetAnGeneratorInstance()
                .ParseXMLFile(ref id, ref name, ref thumbnail, MenuType.MeunType_BDJAVA);

            Assert.Equal(MenuTemplateError.MENUTEMPLATEERROR_SUCCESS, result);
            Assert.Equal("tpl-42", id);
            Assert.Equal("Seasons", name);
            Assert.Equal("C:\\t\\seasons.png", thumbnail);
            // MeunType_BDJAVA is expected to store under the subkey named "BD-J".
            Assert.Equal("tpl-42", ReadCurrentUser(MENU_DATA + "BD-J", "ThemeId"));
            Assert.Equal("cat-7", ReadCurrentUser(MENU_DATA + "BD-J", "CategoryID"));
            Assert.Equal("Seasons", ReadCurrentUser(MENU_DATA + "BD-J", "name"));
            Assert.Equal("C:\\t\\seasons.png", ReadCurrentUser(MENU_DATA + "BD-J", "ThumbnailFilePath"));
            // "TRUE" matches "true" ignoring case.
            Assert.Equal("true", ReadCurrentUser(MENU_DATA + "BD-J", "openningMovieInformation"));
            // A successful parse consumes the output file.
            Assert.False(File.Exists(OutputXml));
        }

        /// <summary>
        /// Seeds the saved DVD choice, then launches a picker path that does not exist. The
        /// input.xml checks pass only if the saved choice is written before the launch attempt
        /// fails.
        /// </summary>
        [Fact]
        public void LaunchWritesTheSavedMenuChoiceIntoInputXmlAndReportsAPickerThatCannotStart()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(MENU_DATA + "DVD-Video"))
            {
                key.SetValue("CategoryID", "cat-3");
                key.SetValue("ThemeId", "tpl-9");
                key.SetValue("name", "Classic");
                key.SetValue("ThumbnailFilePath", "C:\\t\\classic.png");
            }

            MenuTemplateError result = MenuTemplateInfoGenerator.GetAnGeneratorInstance()
                .InvokeMenuTemplateExcute(Path.Combine(Path.GetTempPath(), "no-such-picker.exe"), MenuType.MeunType_VIDEO);

            Assert.Equal(MenuTemplateError.MENUTEMPLATEERROR_CANNOTEXCUTEMENUTEMPLATE, result);
            System.Xml.XmlDocument input = new System.Xml.XmlDocument();
            input.Load(Path.GetTempPath() + "input.xml");
            // The type attribute is written as "DVD-VIDEO", even though the registry subkey is
            // spelled "DVD-Video".
            Assert.Equal("DVD-VIDEO", input.SelectSingleNode("ctdeTemplateSelect/discInformation/@type").Value);
            Assert.Equal("cat-3", input.SelectSingleNode("ctdeTemplateSelect/categoryID/@ID").Value);
            Assert.Equal("tpl-9", input.SelectSingleNode("ctdeTemplateSelect/templateID/@ID").Value);
            Assert.Equal("Classic", input.SelectSingleNode("ctdeTemplateSelect/templateName/@name").Value);
            Assert.Equal("C:\\t\\classic.png", input.SelectSingleNode("ctdeTemplateSelect/templateThumbnailPath/@path").Value);
        }

        [Fact]
        public void ParseXmlFileReportsAMissingOutputAsLost()
        {
            // File.Delete does not throw when the file is already absent, so this only guarantees
            // the missing-file case.
            File.Delete(OutputXml);
            string id = null, name = null, thumbnail = null;

            MenuTemplateError result = MenuTemplateInfoGenerator.GetAnGeneratorInstance()
                .ParseXMLFile(ref id, ref name, ref thumbnail, MenuType.MeunType_VIDEO);

            Assert.Equal(MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILELOST, result);
        }

        [Fact]
        public void BdjOutputWithoutOpeningMovieIsWrongAndLeavesTheSavedChoiceAndTheFile()
        {
            // Seeded so the test can show that a rejected file does not overwrite the saved
            // choice.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(MENU_DATA + "BD-J"))
            {
                key.SetValue("ThemeId", "kept");
            }
            // The file says HDMV and has no opening-movie element.
            WriteOutput("HDMV", false);
            string id = null, name = null, thumbnail = null;

            // Read as HDMV the same file is complete; read as BD-J it lacks openningMovieInformation.
            MenuTemplateError result = MenuTemplateInfoGenerator.GetAnGeneratorInstance()
                .ParseXMLFile(ref id, ref name, ref thumbnail, MenuType.MeunType_BDJAVA);

            Assert.Equal(MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILEWRONG, result);
            // The registry still holds the seeded value, so nothing is saved when the result is
            // PROJECTFILEWRONG.
            Assert.Equal("kept", ReadCurrentUser(MENU_DATA + "BD-J", "ThemeId"));
            Assert.True(File.Exists(OutputXml));
            // Removed here because the failed parse leaves the file behind for later tests.
            File.Delete(OutputXml);
        }

        /// <summary>
        /// VideoSystem and ChapterTime come from the common General key. FirstPlayForDvdVideo is
        /// read through the server's CurrentVersion: with "2.1" the value TopMenuStart is read from
        /// AUTHORING_SERVER\2.1\DVD-Video.
        /// </summary>
        [Fact]
        public void DiscDetailSettingsAreReadFromTheCommonKeyAndTheAuthoringServersCurrentVersion()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(COMMON_GENERAL))
            {
                key.SetValue("VideoMode", "1");
                key.SetValue("ChapterTime", "5");
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AUTHORING_SERVER))
            {
                key.SetValue("CurrentVersion", "2.1");
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AUTHORING_SERVER + @"\2.1\DVD-Video"))
            {
                // Written as a DWORD on purpose, to check that a non-string value is still
                // returned as text.
                key.SetValue("TopMenuStart", 1, RegistryValueKind.DWord);
            }

            Assert.Equal("1", DiscDetailSettingGenerator.VideoSystem);
            Assert.Equal("5", DiscDetailSettingGenerator.ChapterTime);
            // A DWORD reads back as its decimal text.
            Assert.Equal("1", DiscDetailSettingGenerator.FirstPlayForDvdVideo);
        }
        /// <summary>
        /// CurrentVersion "3.0" points the lookup at ctde\3.0\General, whose AutoAppPath must name
        /// a file that exists. The check turns false once that file is deleted.
        /// </summary>
        [Fact]
        public void CtdeIsInstalledWhenTheProgramItsCurrentVersionNamesExists()
        {
            const string ctde = @"Software\Sony Corporation\Click to DVD 2";
            // GetTempFileName creates an empty file, so the path exists when the check runs.
            string program = Path.GetTempFileName();
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ctde))
                {
                    key.SetValue("CurrentVersion", "3.0");
                }
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ctde + @"\3.0\General"))
                {
                    key.SetValue("AutoAppPath", program);
                }
                string path = string.Empty;

                Assert.True(TemujinGenerator.GetAnGeneratorInstance().IsCanInvokeCtDEApplication(ref path));
                Assert.Equal(program, path);
                File.Delete(program);
                // The same registry entries now name a deleted file, so the static check reports
                // false.
                Assert.False(TemujinGenerator.IsCanInvokeApplication());
            }
            finally
            {
                // With false, DeleteSubKeyTree does not throw if the key is already gone; the
                // repeated File.Delete is equally harmless when the file is gone.
                Registry.CurrentUser.DeleteSubKeyTree(ctde, false);
                File.Delete(program);
            }
        }

        [Fact]
        public void RegeditLooksUnderTheRootTheCallerNamesAndWritesForTheUser()
        {
            const string path = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Importer\iLINK";
            // Write stores under the current user, which is why the "hklm" lookup below finds
            // nothing.
            Assert.True(Regedit.Write(path, "ATCaptureFromHead", "0"));

            Assert.True(Regedit.IsRegisterItemExist("hkcu", path, "ATCaptureFromHead"));
            Assert.False(Regedit.IsRegisterItemExist("hklm", path, "ATCaptureFromHead"));
            // With a null root the value written for the user is still found.
            Assert.True(Regedit.IsRegisterItemExist(null, path, "ATCaptureFromHead"));
            Assert.Equal("0", Regedit.Read(path, "ATCaptureFromHead"));
            // A value that does not exist reads as null rather than an empty string.
            Assert.Null(Regedit.Read(path, "NoSuchValue"));
        }

        [Fact]
        public void DiscLanguageFollowsTheCulturesRegionWhereMenusDifferAndIsOpOtherwise()
        {
            // en-US and en-GB map to different types, as do fr-CA and es-MX, so the region decides
            // the type and not only the language.
            Assert.Equal(LanguageType.AMERICA, Localize.GetDiscLanguageType(new CultureInfo("en-US")));
            Assert.Equal(LanguageType.ENGLISH, Localize.GetDiscLanguageType(new CultureInfo("en-GB")));
            Assert.Equal(LanguageType.FR_CN, Localize.GetDiscLanguageType(new CultureInfo("fr-CA")));
            Assert.Equal(LanguageType.ES_Zone, Localize.GetDiscLanguageType(new CultureInfo("es-MX")));
            Assert.Equal(LanguageType.CHINESE_TRADITIONAL, Localize.GetDiscLanguageType(new CultureInfo("zh-TW")));
            // A culture with no special case maps to LanguageType.op.
            Assert.Equal(LanguageType.op, Localize.GetDiscLanguageType(new CultureInfo("pl-PL")));
        }

        [Fact]
        public void SizeEstimateCountsAConversionOnlyWhenTheVideoSystemChanges()
        {
            // The test name says the first ParameterInput argument marks a change of video system;
            // 3600 is one hour of footage, per the comment below.
            DiscSizeEstimate estimate = new DiscSizeEstimate(DiscSizeEstimate.ImportFrom.iLinkDV, DiscSizeEstimate.ConvertTo.DVD);
            ParameterInput same = new ParameterInput(false, 3600, 4000000000UL, 0);
            ParameterInput other = new ParameterInput(true, 3600, 4000000000UL, 0);

            // An hour of DV tape is about 13 GB; its DVD-rate conversion about 4.5 GB.
            Assert.Equal(12960000000UL, estimate.GetImportSize(ref same));
            Assert.Equal(0UL, estimate.GetConvertSize(ref same));
            // 4,500,000,000 / 3600 = 1,250,000 bytes per second once a conversion is counted; with
            // no system change the conversion size is 0.
            Assert.Equal(4500000000UL, estimate.GetConvertSize(ref other));
            // The estimate equals the third constructor argument, 4,000,000,000.
            Assert.Equal(4000000000UL, estimate.GetEstSize(ref other));
        }

        [Fact]
        public void DefaultIntermediateFolderIsMadeUnderThePublicFolderNotADriveRoot()
        {
            // A unique folder name keeps runs from colliding; PUBLIC is pointed at it so the path
            // is predictable.
            string publicFolder = Path.Combine(Path.GetTempPath(), "Public" + System.Guid.NewGuid().ToString("N"));
            System.Environment.SetEnvironmentVariable("PUBLIC", publicFolder);
            try
            {
                string path = string.Empty;
                DiskInfoManager.GetMiddleFilesFirstPath(ref path);

                // The expected path uses backslashes whatever the platform, and the folder must be
                // created, not only named.
                Assert.Equal(publicFolder + @"\Sony Corporation\PELVOVAN VP Common\ConvertedFiles", path);
                Assert.True(Directory.Exists(path));
            }
            finally
            {
                // Clearing PUBLIC and removing the tree keeps later tests from seeing this folder.
                System.Environment.SetEnvironmentVariable("PUBLIC", null);
                Directory.Delete(publicFolder, true);
            }
        }
    }
}
