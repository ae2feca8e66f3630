/*
 * Each test writes a temporary config with defaults, one date-format mapping and the given region
 * list, then constructs RegionConfig while the thread culture is switched to the named culture.
 * Load restores the culture and deletes the file before the test inspects the result, so these
 * checks pass only if the constructor takes everything it needs at construction time.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using weltevia;
using Xunit;

namespace Suite.Tests
{
    public class RegionConfigTests
    {
        private static RegionConfig Load(string culture, string regions)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path,
                "<config><default><videoFormat>NTSC</videoFormat><dateFormat>dd.MM.yyyy</dateFormat>" +
                "<firstDayOfWeek>1</firstDayOfWeek></default>" +
                "<dateFormatList><item src=\"M/d/yyyy\" dest=\"MM/dd/yyyy\"/></dateFormatList>" +
                "<regionList>" + regions + "</regionList></config>");
            // Saved so the culture change stays inside Load and does not leak into other tests on
            // this thread.
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
                return new RegionConfig(path);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
                File.Delete(path);
            }
        }

        [Fact]
        public void CultureWithRegionEntryGetsItsFormats()
        {
            // LCID 1033 is en-US, so this entry applies to the culture set here.
            RegionConfig config = Load("en-US", "<region lcid=\"1033\" videoFormat=\"PAL\"/>");
            Assert.Equal(RegionConfig.VideoFormat.PAL, config.GetVideoFormat());
            // The expected value matches the list's dest for M/d/yyyy, which is the en-US short
            // date pattern.
            Assert.Equal(RegionConfig.DateFormat.MMDDYYYY_SLASH, config.GetDateFormat());
            Assert.Equal(DayOfWeek.Sunday, config.GetFirstDayOfWeek());
        }

        [Fact]
        public void CultureWithoutEntriesGetsTheDefaults()
        {
            // The only entry is for 1033, so de-DE must fall back to the default block.
            RegionConfig config = Load("de-DE", "<region lcid=\"1033\" videoFormat=\"PAL\"/>");
            Assert.Equal(RegionConfig.VideoFormat.NTSC, config.GetVideoFormat());
            Assert.Equal(RegionConfig.DateFormat.DDMMYYYY_POINT, config.GetDateFormat());
        }

        [Fact]
        public void UnknownVideoFormatIsRefused()
        {
            // Lowercase "pal" is expected to fail construction.
            Assert.ThrowsAny<Exception>(() => Load("en-US", "<region lcid=\"1033\" videoFormat=\"pal\"/>"));
        }
    }
}
