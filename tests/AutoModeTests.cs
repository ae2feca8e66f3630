using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoMode;
using OnimushaUICommon;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// The AutoMode wizard's (009) rules that live outside its WPF windows. (AuthoringServerManager
    /// is itself a WPF Window, so Mono cannot load it.) The hand-off file is read in WPF classes
    /// (SingleInstanceManager holds the App, the wizard is a Window), so their words are read from
    /// VCAutoMode.exe's metadata.
    /// </summary>
    [Collection("hand-off file")]
    public class AutoModeTests
    {
        [Fact]
        public void TheStartAndTheWizardReadTheJobTheEntranceWrites()
        {
            Dictionary<string, string> start = EntranceTests.Constants("VCAutoMode", "AutoMode.SingleInstanceManager");
            Dictionary<string, string> wizard = EntranceTests.Constants("VCAutoMode", "AutoMode.AutoModelProgressUI");
            Dictionary<string, string> entrance = EntranceTests.Constants("VCAutoModeEntrance", "AutoModeEntrance.EntranceA");
            string path = Path.GetTempFileName();
            try
            {
                // Each job the entrance hands over names a window of 009: Disc and HDD the disc-copy
                // window, iLINK and Analog the wizard, which reads the same words.
                foreach (AutoModeEntrance.OnimushaModule job in new[] { AutoModeEntrance.OnimushaModule.Disc, AutoModeEntrance.OnimushaModule.HDD,
                    AutoModeEntrance.OnimushaModule.iLINK, AutoModeEntrance.OnimushaModule.Analog })
                {
                    XmlOperator.XMLPath = path;
                    XmlOperator.CreateXML("", entrance["XML_ROOT"], entrance["XML_AUTOMODE"], entrance["XML_TYPE"], job.ToString());
                    XmlOperator.AddNode(entrance["XML_NODEPATH"], entrance["XML_EXPORTTYPE"], entrance["HDMV"]);

                    XmlOperator.XMLPath = path;
                    string type = XmlOperator.GetAttrivuteValue(start["xmlNodePath"], start["xmlAttributeName"]);
                    Assert.Contains(type, new[] { start["Disc"], start["HDD"], start["Ilink"], start["Analog"] });
                    Assert.Equal(type, XmlOperator.GetAttrivuteValue(wizard["xmlNodePath"], wizard["xmlAttributeName"]));
                    Assert.Contains(type, new[] { wizard["Disc"], wizard["HDD"], wizard["Ilink"], wizard["Analog"] });
                    Assert.Equal("HDMV", XmlOperator.GetNodeText(start["xmlNodePath"], start["xmlAttributeOutput"]));
                }
            }
            finally
            {
                File.Delete(path);
            }
            // The start looks for the file in the temp folder under the wizard's name.
            Assert.Equal(start["xmlName"], wizard["xmlName"]);
            // Every recording mode the entrance writes is one the wizard knows.
            Assert.Equal(new[] { entrance["DVDVIDEO"], entrance["DVDVR"], entrance["BDAV"], entrance["HDMV"], entrance["BDJ"] },
                new[] { wizard["DVDVideo"], wizard["DVDVR"], wizard["BDAV"], wizard["HDMV"], wizard["BDJ"] });
        }

        [Fact]
        public void ATapeOrAnalogJobIsNotTakenForAnUnknownCamera()
        {
            // The wizard opened for iLINK/Analog holds an empty disc-copy info; its disc type must not
            // read as Unknown, which LoadCapturingParameter turns into the unknown-camera (card) job.
            Assert.NotEqual(ImporterWrapper.dvdDiscType.Unknown, default(ImporterWrapper.dvdDiscType));
        }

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
