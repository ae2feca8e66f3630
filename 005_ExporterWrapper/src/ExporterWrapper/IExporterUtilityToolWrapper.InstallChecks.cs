using System;
using System.IO;

namespace ExporterWrapper
{
    /// <summary>
    /// Installation probes for the separate programs the exporter hands work to, and message text.
    /// </summary>
    public partial class IExporterUtilityToolWrapper
    {
        public bool HasSetupClickToDVDBD()
        {
            return EXPORTERSONYPC.IsProgramInstalled("ClickToDVD");
        }

        public bool HasSetupDvgatePlus()
        {
            return EXPORTERSONYPC.IsProgramInstalled("DVgatePlus");
        }

        public static bool HasSetupTemujin()
        {
            return EXPORTERSONYPC.IsProgramInstalled("Temujin");
        }

        public static bool IsTemujin3Up()
        {
            return EXPORTERSONYPC.ProgramVersion("Temujin").Major >= 3;
        }

        public static String GetCtdTempPath()
        {
            return EXPORTERSONYPC.Folder("ClickToDVDTemp");
        }

        /// <summary>
        /// The system's text for a Windows error code (e.g. 39, disk full).
        /// </summary>
        public static String FormatMessage(uint errorCode)
        {
            return new System.ComponentModel.Win32Exception((int)errorCode).Message;
        }
    }
}
