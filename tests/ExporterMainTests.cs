using System;
using System.Collections;
using System.IO;
using System.Xml;
using Exporter;
using Exporter.MainUIUitility;
using Microsoft.Win32;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// Rules of the exporter's start-up and main-window jobs that live outside WPF classes.
    /// </summary>
    public class ExporterMainTests
    {
        /// <summary>The project file's XML namespace, as the reader holds it.</summary>
        private class ProjectNamespace : XMLProvider
        {
            public const string Uri = XML_FILELIST_URI;
        }

        private static string WriteTemp(string extension, string text)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            File.WriteAllText(path, text);
            return path;
        }

        // The host program hands over a play list; the first file of each entry is added.
        [Fact]
        public void PlayListGivesTheMainFileOfEachEntry()
        {
            string path = WriteTemp(".xml",
                "<plist><dict><key>contentsgrouplist</key><array>" +
                "<dict><key>contentslist</key><array>" +
                "<dict><key>files</key><array><string>C:\\a.mts</string><string>C:\\a.thm</string></array></dict>" +
                "<dict><key>files</key><array><string>C:\\b.mts</string></array></dict>" +
                "</array></dict>" +
                "</array></dict></plist>");
            try
            {
                IPlayList list = new PlayListBuilder(path).Build();
                ArrayList files = list.ReadFiles();
                Assert.Equal(new object[] { "C:\\a.mts", "C:\\b.mts" }, files.ToArray());
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PlayListOfAnotherKindOrMissingFileIsNull()
        {
            string path = WriteTemp(".xml", "<plist><dict><key>folderlist</key><array/></dict></plist>");
            try
            {
                Assert.Null(new PlayListBuilder(path).Build());
                Assert.Null(new PlayListBuilder(path + ".missing").Build());
            }
            finally
            {
                File.Delete(path);
            }
        }

        // An added or dropped file goes by its extension (any case) to the photo list, the
        // video list, the project reader or the play-list reader; anything else is refused.
        [Fact]
        public void AddedFilesAreSortedByTheirExtension()
        {
            Assert.Equal(FileCheckResult.MaterialFile, FileExtensionChecker.CheckFile("C:\\a\\photo.jpeg"));
            Assert.Equal(FileCheckResult.VideoFile, FileExtensionChecker.CheckFile("C:\\a\\clip.Dvr-Ms"));
            Assert.Equal(FileCheckResult.ProjectFile, FileExtensionChecker.CheckFile("C:\\a\\work.vce"));
            Assert.Equal(FileCheckResult.PMBXML, FileExtensionChecker.CheckFile("C:\\a\\list.xml"));
            Assert.Equal(FileCheckResult.Unknown, FileExtensionChecker.CheckFile("C:\\a\\song.mp3"));
            Assert.Equal(FileCheckResult.Unknown, FileExtensionChecker.CheckFile(""));
        }

        private static XmlDocument Project(string body)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<vcmxml xmlns=\"" + ProjectNamespace.Uri + "\">" + body + "</vcmxml>");
            return doc;
        }

        // A project file as the main window writes it is read back into its scene lists.
        [Fact]
        public void ProjectReadsVideoScenesAndPhotoSortOrder()
        {
            XmlDocument doc = Project(
                "<sceneList type=\"movie\" unit=\"msec\">" +
                "<item sourcePath=\"C:\\v.mpg\"><scene inPoint=\"0\" outPoint=\"1000\" state=\"1\"/>" +
                "<scene inPoint=\"1000\" outPoint=\"2500\" state=\"0\"/></item></sceneList>" +
                "<sceneList type=\"image\"><item sourcePath=\"C:\\p.jpg\"/></sceneList>" +
                "<config><imageSort>bydate</imageSort></config>");

            SceneListCollection lists = new XMLProvider().GetSceneListCollection(doc);

            Assert.Equal(2, lists.Count);
            Assert.True(lists[0].IsVideo);
            FileItem video = lists[0].MyFileItemCollection[0];
            Assert.Equal("C:\\v.mpg", video.SourcePath);
            Assert.Equal(2, video.MySceneCollection.Count);
            Assert.Equal(1000u, video.MySceneCollection[1].InPoint);
            Assert.True(video.MySceneCollection[0].State);
            Assert.False(video.MySceneCollection[1].State);
            Assert.False(lists[1].IsVideo);
            Assert.False(lists[1].IsSortByName);
        }

        [Fact]
        public void ProjectWithOverlappingScenesIsRejectedWhole()
        {
            XmlDocument doc = Project(
                "<sceneList type=\"image\"><item sourcePath=\"C:\\p.jpg\"/></sceneList>" +
                "<sceneList type=\"movie\" unit=\"msec\">" +
                "<item sourcePath=\"C:\\v.mpg\"><scene inPoint=\"100\" outPoint=\"200\" state=\"1\"/>" +
                "<scene inPoint=\"150\" outPoint=\"300\" state=\"1\"/></item></sceneList>");

            Assert.Empty(new XMLProvider().GetSceneListCollection(doc));
        }

        [Fact]
        public void ProjectItemOfTheWrongKindIsRejected()
        {
            XmlDocument doc = Project("<sceneList type=\"movie\"><item sourcePath=\"C:\\p.jpg\"/></sceneList>");

            Assert.Empty(new XMLProvider().GetSceneListCollection(doc));
        }

        [Fact]
        public void PointValuesDropFractionsAndMarkBadInput()
        {
            Assert.Equal(12u, XMLHelper.GetPointValue("12.9"));
            Assert.Equal(uint.MaxValue, XMLHelper.GetPointValue("-1"));
            Assert.Equal(uint.MaxValue, XMLHelper.GetPointValue("x"));
        }

        [Fact]
        public void FindNodeSearchesDepthFirstInDocumentOrder()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<r><a><b id=\"1\"/></a><b id=\"2\"/></r>");

            Assert.Equal("1", XMLHelper.GetAttrValue("id", XMLHelper.FindNode(doc.DocumentElement, "b")));
            Assert.Null(XMLHelper.FindNode(doc.DocumentElement, "c"));
        }

        // Output pages show the estimated size from the durations and the chosen quality.
        [Fact]
        public void EstimatedSizeAddsVideoAndAudioRatesPerSecond()
        {
            Assert.Equal(10320000d, CaculateFileSize.ConvertToMpeg1(MPEG1Videoquality.STANDER, MPEG1AudioFormat.STANDER, 60000));
            Assert.Equal(10085000d, CaculateFileSize.ConvertToMpeg2(MPEG2Videoquality.EIGHTMBPS, MPEG2AudioFormat.FIVEDOTONE, 10000));
            Assert.Equal(0d, CaculateFileSize.ConvertToMpeg2(MPEG2Videoquality.EIGHTMBPS, MPEG2AudioFormat.AUTO, 10000));
        }

        // The space bars: sizes in GB round up to a tenth (needed space) or down (free
        // space), and to whole numbers above 100.
        [Fact]
        public void GigabytesRoundUpForNeedAndDownForFreeSpace()
        {
            Assert.Equal(1.1, JALNOTIADirectoryInfo.ConvertToGB(1.01 * JALNOTIADirectoryInfo.GB), 6);
            Assert.Equal(101d, JALNOTIADirectoryInfo.ConvertToGB(100.01 * JALNOTIADirectoryInfo.GB), 6);
            Assert.Equal(4.3, JALNOTIADirectoryInfo.ConvertToGBReduce(4.37 * JALNOTIADirectoryInfo.GB), 6);
        }

        // A setting not stored yet reads as null (so its default gets written); a number
        // written for the video standard reads back as text.
        [Fact]
        public void SettingsReadBackAsTextAndMissingOnesAsNull()
        {
            string name = "Test" + Guid.NewGuid().ToString("N");
            Assert.Null(Exporter.RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, name));
            try
            {
                Assert.True(Exporter.RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, name, 1));
                Assert.Equal("1", Exporter.RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, name));
            }
            finally
            {
                DeleteValue(Registry.CurrentUser.OpenSubKey("Software", true), name);
            }
        }

        /// <summary>Removes the test's uniquely named value wherever under the key it was written.</summary>
        private static void DeleteValue(RegistryKey key, string name)
        {
            using (key)
            {
                key.DeleteValue(name, false);
                foreach (string sub in key.GetSubKeyNames())
                {
                    DeleteValue(key.OpenSubKey(sub, true), name);
                }
            }
        }
    }
}
