/*
 * Models files found on a device for data binding. DeviceCollection is an observable list of
 * DeviceFileInfo entries. Each entry reads its name, byte length and creation time from the file
 * system once, in its constructor. The other properties (Source, Duration, Title, FileSize) are
 * plain storage that callers fill in afterwards.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Collections.ObjectModel;

namespace Exporter.DeviceCollections
{
    /// <summary>
    /// Raises collection-change notifications on add and remove, so a bound list refreshes without
    /// extra code.
    /// </summary>
    public class DeviceCollection : ObservableCollection<DeviceFileInfo>
    {
        public DeviceCollection()
        {
        }
    }

    public class DeviceFileInfo
    {
        private string m_fileName = string.Empty;
        private string m_filePath = string.Empty;
        ///<summary>
        /// 文件大小（K）
        ///</summary>
        private string m_stringSize = string.Empty;

        private double m_fileSize;
        private string m_createTime = string.Empty;
        private string m_Title = string.Empty;
        private StringLoader stringLoader;

        private double m_fileLength;
        private uint m_duration;
        private BitmapSource m_source;

        public BitmapSource Source
        {
            get { return m_source; }
            set { m_source = value; }
        }

        public uint Duration
        {
            get { return m_duration; }
            set { m_duration = value; }
        }

        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        /// <summary>
        /// Returns the text in m_stringSize, which the constructor never sets, so it stays empty
        /// until a caller assigns it; the measured byte count is in FileLength.
        /// </summary>
        public string FileSize
        {
            get { return m_stringSize; }
            set { m_stringSize = value; }
        }

        public string FilePath
        {
            get { return m_filePath; }
            set { m_filePath = value; }
        }

        public double FileLength
        {
            get { return m_fileLength; }
            set { m_fileLength = value; }
        }

        public string CreateDate
        {
            get { return m_createTime; }
            set { m_createTime = value; }
        }

        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }
        /// <summary>
        /// Fills fields in this order: string loader, path, name, size, creation time. Any
        /// exception is swallowed, such as a missing file when Length is read, so the object is
        /// still built. Fields set before the failure keep their values and the rest keep their
        /// defaults.
        /// </summary>
        public DeviceFileInfo(String filePath)
        {
            try
            {
                stringLoader = (StringLoader)((ObjectDataProvider)Application.Current.Resources["StringLoaderKey"]).Data;
                this.m_filePath = filePath;
                FileInfo file = new FileInfo(m_filePath);
                this.m_fileName = file.Name;
                // m_fileSize and m_fileLength receive the same byte count, but only FileLength
                // exposes it.
                this.m_fileSize = file.Length;
                this.m_fileLength = file.Length;
                // Culture-dependent short date and short time, joined by a single space.
                this.m_createTime = file.CreationTime.ToShortDateString() + " " + file.CreationTime.ToShortTimeString();

            }
            catch
            {

            }
        }
    }
}
