using System;
using System.Collections;
using System.IO;
using Exporter;
using Exporter.MainUIUitility;
using ExporterWrapper;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// Rules of the exporter's disc jobs that live outside WPF classes.
    /// </summary>
    public class ExporterDiscTests
    {
        private static IPlayList Build(string groups)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, "<plist><dict><key>contentsgrouplist</key><array>" + groups + "</array></dict></plist>");
            try
            {
                return new PlayListBuilder(path).Build();
            }
            finally
            {
                File.Delete(path);
            }
        }

        private static string Group(params string[] files)
        {
            string entries = "";
            foreach (string file in files)
            {
                entries += "<dict><key>files</key><array><string>" + file + "</string></array></dict>";
            }
            return "<dict><key>contentslist</key><array>" + entries + "</array></dict>";
        }

        // The files come from the first group that has entries; later groups are not read.
        [Fact]
        public void PlayListTakesTheFirstGroupWithFiles()
        {
            IPlayList list = Build(Group() + Group("C:\\b.mts", "C:\\c.mts") + Group("C:\\d.mts"));
            Assert.Equal(new object[] { "C:\\b.mts", "C:\\c.mts" }, list.ReadFiles().ToArray());
        }

        // A play list whose groups are all empty gives no file list (the start-up then keeps its own).
        [Fact]
        public void PlayListWithoutFilesGivesNoList()
        {
            Assert.Null(Build(Group() + Group()).ReadFiles());
        }

        private static videoData Video(ulong durationMs, params uint[] scenes)
        {
            videoData video = new videoData();
            video.ulDurationMilliSec = durationMs;
            video.sceneInfoList = new ArrayList();
            for (int i = 0; i < scenes.Length; i += 2)
            {
                sceneInfo scene = new sceneInfo();
                scene.inMsec = scenes[i];
                scene.outMsec = scenes[i + 1];
                video.sceneInfoList.Add(scene);
            }
            return video;
        }

        // A disc takes less than 24 hours; a file with scenes counts only its scenes.
        [Fact]
        public void TotalTimeCountsScenesAndStopsAtTwentyFourHours()
        {
            const ulong hour = 3600000;
            ulong limit = 0;
            ArrayList videos = new ArrayList { Video(23 * hour), Video(10 * hour, 0, 5000, 10000, 12000) };
            Assert.True(DiscExporterHelper.CheckTotalVideoTime(videos, ref limit));
            Assert.Equal(24UL, limit);

            videos.Add(Video(hour - 7000));
            Assert.False(DiscExporterHelper.CheckTotalVideoTime(videos, ref limit));
        }

        // Only a 16:9 source is sent to the engine as wide; every other aspect as 4:3.
        [Fact]
        public void AspectCodeIsWideOnlyForSixteenByNine()
        {
            Assert.Equal(1u, DiscExporterHelper.GetAspectRatioFromPoolBar(AspectValue.VZASPECT_16_9));
            Assert.Equal(0u, DiscExporterHelper.GetAspectRatioFromPoolBar(AspectValue.VZASPECT_4_3));
            Assert.Equal(0u, DiscExporterHelper.GetAspectRatioFromPoolBar(AspectValue.VZASPECT_UNKNOWN));
        }
    }
}
