using System;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.IO;
using Exporter.MainUIUitility;

namespace Exporter
{
    /// <summary>
    /// ConvertFileCollection
    /// </summary>
    public class ConvertFileCollection : ObservableCollection<ConvertFileInfo>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ConvertFileCollection()
            : base()
        {
        }
    }

    /// <summary>
    /// It's used to display the convert file's info in DiscConversionFileUI
    /// </summary>
    public class ConvertFileInfo
    {
        #region  member variables
        /// <summary>
        /// File Name (ONLY NAME) for display in detail
        /// </summary>
        private string m_fileName;
        /// <summary>
        /// Full path to the convert file, used to identify the ConvertFileInfo
        /// </summary>
        private string m_filePath;
        /// <summary>
        /// Size of the convert file
        /// </summary>
        private double m_fileSize;
        /// <summary>
        /// Size of the file using byte, KB, MB, GB, TB units for UI display
        /// </summary>
        private string m_stringSize;
        /// <summary>
        /// Last access time of the file
        /// </summary>
        private string m_accessTime;

        /// <summary>
        /// Resolved from the application resource "StringLoaderKey" in the constructor, so a
        /// ConvertFileInfo can only be built once Application.Current and its resources exist.
        /// </summary>
        private StringLoader stringLoader;

        /// <summary>
        /// The length of a file, corresponding to the value of Length in FileInfo.
        /// </summary>
        double m_fileLength;

        /// <summary>
        /// CreateTime
        /// </summary>
        DateTime m_createTime;
        #endregion

        /// <summary>
        /// [Property] FileName
        /// </summary>
        public string FileName
        {
            // Plain accessors: setting a value here does not re-read the file or recompute the
            // size string.
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        /// <summary>
        /// [Property] FileSize
        /// </summary>
        public string FileSize
        {
            // Holds the formatted text built in the constructor; a file under 1024 bytes matches
            // no size branch, so this stays null.
            get { return m_stringSize; }
            set { m_stringSize = value; }
        }

        /// <summary>
        /// [Property] FilePath
        /// </summary>
        public string FilePath
        {
            get { return m_filePath; }
            set { m_filePath = value; }
        }

        /// <summary>
        /// An internal property, used to fill ContentAccessInfo, not to display.
        /// </summary>
        public double FileLength
        {
            // The raw byte count, kept apart from m_fileSize because m_fileSize is overwritten
            // with the value scaled to its display unit.
            get { return m_fileLength; }
            set { m_fileLength = value; }
        }

        /// <summary>
        /// [Property] AccessDate
        /// </summary>
        public string AccessDate
        {
            get { return m_accessTime; }
            set { m_accessTime = value; }
        }

        /// <summary>
        /// An internal property, used to fill ContentAccessInfo, not to display.
        /// </summary>
        public DateTime CreateDate
        {
            // Kept as a DateTime rather than a string so callers can compare or reformat it.
            get { return m_createTime; }
            set { m_createTime = value; }
        }
        //Format of string-format
        private string m_strFormate = "";

        /// <summary>
        /// ConvertFileInfo constructor
        /// </summary>
        public ConvertFileInfo(string filePath)
        {
            // Reads the file system at once, so a missing or unreadable path fails while the
            // object is being built, not later.
            stringLoader = (StringLoader)((ObjectDataProvider)Application.Current.
                Resources["StringLoaderKey"]).Data;
            this.m_filePath = filePath;

            FileInfo fileInfo = new FileInfo(this.m_filePath);

            this.m_fileName = fileInfo.Name;

            //File Size
            this.m_fileSize = fileInfo.Length;
            //File Length
            this.m_fileLength = fileInfo.Length;

            //Create date
            m_createTime = fileInfo.CreationTime;

            //Last accesse date
            this.m_accessTime = fileInfo.LastAccessTime.ToShortDateString() + " " + fileInfo.LastAccessTime.ToShortTimeString();

            // Thresholds are powers of 1024: 1099511627776 is 1024^4 (TB), 1073741824 is 1024^3
            // (GB), 1048576 is 1024^2 (MB). For example, 1572864 bytes falls in the MB branch.
            if (this.m_fileSize >= 1099511627776)
            {
                // m_fileSize is replaced by the scaled value, so after this point it is no longer
                // in bytes; use m_fileLength for the byte count.
                this.m_fileSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToTB(this.m_fileSize);
                m_strFormate = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_TB");
                this.m_stringSize = string.Format(m_strFormate, this.m_fileSize);
            }
            else if (this.m_fileSize >= 1073741824 && this.m_fileSize < 1099511627776)
            {
                this.m_fileSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToGB(this.m_fileSize);
                m_strFormate = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
                this.m_stringSize = string.Format(m_strFormate, this.m_fileSize);
            }
            else if (this.m_fileSize >= 1048576 && this.m_fileSize < 1073741824)
            {
                this.m_fileSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToMB(this.m_fileSize);
                m_strFormate = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_MB");
                this.m_stringSize = string.Format(m_strFormate, this.m_fileSize);
            }
            else if (this.m_fileSize >= 1024 && this.m_fileSize < 1048576)
            {
                // Only sizes from 1024 up reach a branch; smaller files leave FileSize unset
                // rather than showing a byte count.
                this.m_fileSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToKB(this.m_fileSize);
                m_strFormate = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_KB");
                this.m_stringSize = string.Format(m_strFormate, this.m_fileSize);
            }
        }
    }
}
