/*
 * Constants pulls a type's string constants out of a compiled assembly's metadata, so the real
 * words of the writer and the readers can be compared without creating the WPF types.
 * CreateHandOff and Add write the hand-off file with the entrance's words, while Read and the
 * literal NodePath use the words the wizard is known to read, so a test fails if the two programs
 * drift apart. XmlOperator.XMLPath is static and shared, so each test sets it before writing and
 * again before reading, and the collection attribute keeps these tests from running in parallel
 * with AutoModeTests. Each temporary file is deleted in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using AutoModeEntrance;
using OnimushaUICommon;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// The entrance (010) hands the user's choice to the wizard (009) in CapturingParameter.xml. These tests write the
    /// file with the calls and words of EntranceA.PassValueXMLforProgressandImporterEntrance (its string constants are
    /// read from VCAutoModeEntrance.exe's metadata, as EntranceA is a WPF window) and read it back with the calls and
    /// words of 009's SingleInstanceManager.OnStartup and AutoModelProgressUI.LoadCapturingParameter.
    /// </summary>
    [Collection("hand-off file")]
    public class EntranceTests
    {
        /// <summary>
        /// Read once for the whole class; a missing name throws KeyNotFoundException when indexed.
        /// </summary>
        private static readonly Dictionary<string, string> Entrance = Constants("VCAutoModeEntrance", "AutoModeEntrance.EntranceA");

        // 009's words (SingleInstanceManager.cs, AutoModeProgress.xaml.cs).
        private const string NodePath = "PELVOVAN_VPS/AutoMode";
        private const string TypeAttribute = "type";
        private const string ExportTypeNode = "ExportType";

        /// <summary>
        /// Returns field name to value for the type whose full name matches; an unknown type gives
        /// an empty dictionary. Also used by AutoModeTests.
        /// </summary>
        internal static Dictionary<string, string> Constants(string assemblyName, string typeName)
        {
            Dictionary<string, string> constants = new Dictionary<string, string>();
            // Assembly.Load only finds the file; the constants come from reading its PE metadata
            // directly.
            using (FileStream stream = File.OpenRead(Assembly.Load(assemblyName).Location))
            using (PEReader pe = new PEReader(stream))
            {
                MetadataReader md = pe.GetMetadataReader();
                foreach (TypeDefinitionHandle handle in md.TypeDefinitions)
                {
                    TypeDefinition type = md.GetTypeDefinition(handle);
                    // Built as namespace dot name, the same form as the typeName argument.
                    if (md.GetString(type.Namespace) + "." + md.GetString(type.Name) != typeName)
                    {
                        continue;
                    }
                    foreach (FieldDefinitionHandle fieldHandle in type.GetFields())
                    {
                        FieldDefinition field = md.GetFieldDefinition(fieldHandle);
                        ConstantHandle value = field.GetDefaultValue();
                        // Fields without a constant and non-string constants (numbers, enums) are
                        // skipped.
                        if (!value.IsNil && md.GetConstant(value).TypeCode == ConstantTypeCode.String)
                        {
                            BlobReader blob = md.GetBlobReader(md.GetConstant(value).Value);
                            // String constants are stored as UTF-16, and the blob length is in
                            // bytes, which is what ReadUTF16 takes.
                            constants[md.GetString(field.Name)] = blob.ReadUTF16(blob.Length);
                        }
                    }
                }
            }
            return constants;
        }

        // The head of every disc-target branch of EntranceA.
        private static string CreateHandOff(OnimushaModule source)
        {
            // GetTempFileName makes an empty file, which CreateXML then fills.
            string path = Path.GetTempFileName();
            XmlOperator.XMLPath = path;
            // The type attribute gets the enum name, e.g. "Disc", and the explanation text gets
            // the module name appended.
            XmlOperator.CreateXML(Entrance["xmlExplan"] + source, Entrance["XML_ROOT"], Entrance["XML_AUTOMODE"], Entrance["XML_TYPE"], source.ToString());
            return path;
        }

        private static void Add(XmlNodeName name, string text)
        {
            // The enum member's name is used as the node name.
            XmlOperator.AddNode(Entrance["XML_NODEPATH"], name.ToString(), text);
        }

        private static string Read(XmlNodeName name)
        {
            // Reads through the wizard's node path, not the entrance's.
            return XmlOperator.GetNodeText(NodePath, name.ToString());
        }

        [Fact]
        public void DiscDriveToHdmvOpensTheDiscWindowWithThatFormat()
        {
            string path = CreateHandOff(OnimushaModule.Disc);
            try
            {
                XmlOperator.AddNode(Entrance["XML_NODEPATH"], Entrance["XML_EXPORTTYPE"], Entrance["HDMV"]);
                Add(XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE, "0");

                // Set again, as the reading side does before it opens the file.
                XmlOperator.XMLPath = path;
                Assert.Equal("Disc", XmlOperator.GetAttrivuteValue(NodePath, TypeAttribute));
                Assert.Equal("HDMV", XmlOperator.GetNodeText(NodePath, ExportTypeNode));
            }
            finally
            {
                // Runs even when an assertion fails, so no temporary file is left.
                File.Delete(path);
            }
        }

        [Fact]
        public void ILinkCaptureToBdjCarriesTitleMenuCategoryAndCaptureFromHead()
        {
            string path = CreateHandOff(OnimushaModule.iLINK);
            try
            {
                // The entrance's BDJ constant is expected to be the plain text "BDJ".
                Add(XmlNodeName.RecordingMode, Entrance["BDJ"]);
                Add(XmlNodeName.CaptureFromHeader, "1");
                Add(XmlNodeName.OpusInfoTitle, "2026-12-14");
                Add(XmlNodeName.MenuThemeID, "theme-7");
                Add(XmlNodeName.CategoryInfoID, "cat-2");

                XmlOperator.XMLPath = path;
                Assert.Equal("iLINK", XmlOperator.GetAttrivuteValue(NodePath, TypeAttribute));
                Assert.Equal("BDJ", Read(XmlNodeName.RecordingMode));
                Assert.Equal("1", Read(XmlNodeName.CaptureFromHeader));
                Assert.Equal("2026-12-14", Read(XmlNodeName.OpusInfoTitle));
                Assert.Equal("theme-7", Read(XmlNodeName.MenuThemeID));
                Assert.Equal("cat-2", Read(XmlNodeName.CategoryInfoID));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AnalogCaptureToDvdVrCarriesMinutesAndInput()
        {
            string path = CreateHandOff(OnimushaModule.Analog);
            try
            {
                Add(XmlNodeName.RecordingMode, Entrance["DVDVR"]);
                // The duration is given in minutes and passes through as text.
                Add(XmlNodeName.RecordingDuration, "90");
                Add(XmlNodeName.InputIndex, "1");

                XmlOperator.XMLPath = path;
                Assert.Equal("Analog", XmlOperator.GetAttrivuteValue(NodePath, TypeAttribute));
                Assert.Equal("DVDVR", Read(XmlNodeName.RecordingMode));
                Assert.Equal("90", Read(XmlNodeName.RecordingDuration));
                Assert.Equal("1", Read(XmlNodeName.InputIndex));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
