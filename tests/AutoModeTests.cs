using System;
using AutoMode;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// The AutoMode wizard's (009) rules that live outside its WPF windows. (AuthoringServerManager
    /// is itself a WPF Window, so Mono cannot load it.)
    /// </summary>
    public class AutoModeTests
    {
        [Fact]
        public void DiscSpaceIsShownInGigabytesRoundedUpToATenth()
        {
            // 1.5 GB exactly stays 1.5; a byte count of 1.51 GB shows as 1.6, never less than it is.
            Assert.Equal(1.5, DiskInfoGetter.MDiskSpaceFormatConvert_Round(1610612736));
            Assert.Equal(1.6, DiskInfoGetter.MDiskSpaceFormatConvert_Round(1621350154));
        }

        [Fact]
        public void SizeFiguresDropTheirDecimalAboveOneHundredUnits()
        {
            // 150,000,000 bytes are 143.05 MB: over 100, so whole megabytes.
            Assert.Equal(143, DiskInfoGetter.MDiskSpaceFormatConvert(150000000));
            // 1,536,000 bytes are 1500 KB, past 1000 KB, so MB: 1.46 truncates to 1.4.
            Assert.Equal(1.4, DiskInfoGetter.MDiskSpaceFormatConvert(1536000));
        }

        [Fact]
        public void FreeSpaceOfAPathThatIsNoDriveIsZero()
        {
            Assert.Equal(0, DiskInfoGetter.GetDiskAvailableFreeByte("no drive here"));
        }
    }
}
