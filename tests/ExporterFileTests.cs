/*
 * Checks three export jobs that run without the UI. The first classifies paths by extension. The
 * second builds the message pair for a file that could not be added; it runs inside a separate
 * AppDomain whose base directory is set up for the string tables, and its result comes back
 * through the domain's data slots. The third writes the media browser's import XML from the
 * process-wide ImportArray list. That test adds one entry to the list and clears it again
 * afterwards.
 */
using System;
using System.IO;
using System.Xml;
using Exporter;
using Exporter.FileExportCollections;
using ExporterWrapper;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// The exporter's (011) file, device and intermediate-file exports: the rules that live outside
    /// its WPF pages.
    /// </summary>
    public class ExporterFileTests
    {
        /// <summary>
        /// Case does not matter and the extension may contain a hyphen: "a.Jpeg" is a material file
        /// and "show.dvr-ms" is a video. A ".txt" file and an empty path both give Unknown.
        /// </summary>
        [Fact]
        public void PathsAreClassifiedByExtensionWhateverTheirCase()
        {
            Assert.Equal(FileCheckResult.PMBXML, FileExtensionChecker.CheckFile(@"C:\list\import.xml"));
            Assert.Equal(FileCheckResult.MaterialFile, FileExtensionChecker.CheckFile(@"C:\photos\a.Jpeg"));
            Assert.Equal(FileCheckResult.VideoFile, FileExtensionChecker.CheckFile(@"C:\videos\show.dvr-ms"));
            Assert.Equal(FileCheckResult.ProjectFile, FileExtensionChecker.CheckFile(@"C:\work\movie.vce"));
            Assert.Equal(FileCheckResult.Unknown, FileExtensionChecker.CheckFile(@"C:\notes\readme.txt"));
            Assert.Equal(FileCheckResult.Unknown, FileExtensionChecker.CheckFile(""));
        }

        [Fact]
        public void FileThatCannotBeAddedGetsTheMessageOfItsError()
        {
            // The exporter's StringLoader reads BaseDirectory + "StringTables"; a program's base
            // directory ends with a separator, the test runner's need not.
            AppDomainSetup setup = new AppDomainSetup();
            // Trimming the separator and then appending one leaves exactly one either way, so
            // "C:\bin" and "C:\bin\" both become "C:\bin\".
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            AppDomain domain = AppDomain.CreateDomain("exporter", null, setup);
            try
            {
                // The static method runs inside the new domain, and its result is read back with
                // GetData. Strings cross the domain boundary by value.
                domain.DoCallBack(BuildFailedFileEntries);
                // The four values come in the order content, value, content, value. For both
                // errors the file name is the content and the message is the value.
                Assert.Equal("clip.mpg|The file was not found.|clip.mpg|An unexpected error occurred.", domain.GetData("entries"));
            }
            finally
            {
                // The domain is unloaded even when the assertion throws, so its loaded assemblies
                // are released.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// The method is static so the cross-domain delegate has no test-class instance to carry
        /// into the other domain.
        /// </summary>
        private static void BuildFailedFileEntries()
        {
            FileExporterInfo notFound = FileExporterInfoFactory.GetFileInfo(materialAddFileError.MA_ERROR_FILE_NOT_FOUND, "clip.mpg");
            // An error without a message of its own falls back to the unexpected-error text.
            FileExporterInfo other = FileExporterInfoFactory.GetFileInfo(materialAddFileError.MA_ERROR_SHORT_DURATION, "clip.mpg");
            // The four strings are joined with "|" so they return as a single string in one data
            // slot.
            AppDomain.CurrentDomain.SetData("entries", string.Join("|", new[] {
                notFound.FileInfoContent, notFound.FileInfoValue, other.FileInfoContent, other.FileInfoValue }));
        }

        [Fact]
        public void ExportedFilesAreListedInTheMediaBrowsersImportFile()
        {
            string xmlPath = Path.Combine(Path.GetTempPath(), "ExporterFileTests-import.xml");
            DateTime created = new DateTime(2024, 5, 1, 10, 30, 0);
            ImportFileInfo info = new ImportFileInfo();
            info.Name = Path.Combine(Path.GetTempPath(), "clip.mpg");
            info.ImportDirPath = Path.GetTempPath();
            info.Tittle = "";
            info.DateTimeCreated = created;
            info.DateTimeModified = created;
            info.DateTimeOriginal = created;
            // The entry goes into the singleton's shared list, which WriteOutputFile then reads.
            ImportArray.GetInstance().AddItemList(info);
            try
            {
                // The first argument becomes the root element's Source attribute, which is checked
                // below.
                PMBXmlCreater.CreateInstance().WriteOutputFile("VCExporter", xmlPath);

                XmlDocument doc = new XmlDocument();
                doc.Load(xmlPath);
                Assert.Equal("VCExporter", doc.DocumentElement.GetAttribute("Source"));
                // SelectNodes("File") matches only direct children of the root, so a count of 1
                // means exactly the one listed entry was written.
                XmlNodeList files = doc.DocumentElement.SelectNodes("File");
                Assert.Equal(1, files.Count);
                Assert.Equal(info.Name, ((XmlElement)files[0]).GetAttribute("Name"));
                // Local mode reads the written text back as local time, so it compares equal to
                // the local DateTime that was stored.
                Assert.Equal(created, XmlConvert.ToDateTime(((XmlElement)files[0]).GetAttribute("DateTimeCreated"), XmlDateTimeSerializationMode.Local));
            }
            finally
            {
                // Clearing the shared list keeps the entry out of any later test that uses the
                // singleton.
                ImportArray.GetInstance().ItemList.Clear();
                File.Delete(xmlPath);
            }
        }
    }
}
