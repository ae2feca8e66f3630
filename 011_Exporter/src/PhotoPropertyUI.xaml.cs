/*
 * Window that shows the properties of one image. The caller passes an image record through
 * GetPhotoProperty. When the window loads, the record's name, folder, format, dates, size and
 * dimensions are copied into its text boxes. CaculateFileSize turns the byte size into localized
 * text using the shared StringLoader from application resources.
 */
using System;
using System.Windows;

namespace Exporter
{
    /// <summary>
    /// Interaction logic for PhotoPropertyUI.xaml
    /// </summary>
    public partial class PhotoPropertyUI : Window
    {
        private StringLoader stringLoader;
        private string m_fileName = "";
        private string m_Location = "";
        private string m_fileType = "";
        private string m_created = "";
        private string m_modified = "";
        private string m_fileSize = "";
        private string m_width = "";
        private string m_height = "";

        private MainUICollection.JALNOTIAImage m_ImageInfo;

        public PhotoPropertyUI()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Takes the StringLoader that the application publishes through an ObjectDataProvider
            // under StringLoaderKey. Construction throws if that resource is missing or holds
            // another type.
            stringLoader = (StringLoader)(Application.Current.Resources["StringLoaderKey"] as System.Windows.Data.ObjectDataProvider).Data;
        }

        private void On_OkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Only stores the record, so it must be called before the window loads. On_Loaded reads
        /// the record once, and a null record leaves the text boxes untouched.
        /// </summary>
        public void GetPhotoProperty(MainUICollection.JALNOTIAImage imageInfo)
        {
            m_ImageInfo = imageInfo;
        }

        private void On_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_ImageInfo != null)
            {
                m_fileName = m_ImageInfo.Name;
                // The folder is FileName with the Name text removed; for example, C:\pics\a.jpg
                // with name a.jpg gives C:\pics\.
                m_Location = m_ImageInfo.FileName.Replace(m_ImageInfo.Name,"");
                m_fileType = m_ImageInfo.FileFormat;
                m_created = m_ImageInfo.CreateDate;
                m_modified = m_ImageInfo.ChangeDate;
                m_fileSize = CaculateFileSize(m_ImageInfo.FileSize);
                m_width = m_ImageInfo.Width.ToString();
                m_height = m_ImageInfo.Height.ToString();

                txtFileName.Text = m_fileName;
                txtLocation.Text = m_Location;
                txtFileType.Text = m_fileType;
                txtCreated.Text = m_created;
                txtModified.Text = m_modified;
                txtFileSize.Text = m_fileSize;
                txtWidth.Text = m_width;
                txtHeight.Text = m_height;
            }
        }

        /// <summary>
        /// Picks the largest binary unit the size reaches: 2^40, 2^30, 2^20 or 2^10 bytes. It
        /// converts the size with the matching JALNOTIADirectoryInfo helper and formats the value
        /// into that unit's localized pattern as the only argument. For example, 1536 bytes falls
        /// in the KB band. Sizes under 1024 bytes, zero included, match no band, so the pattern
        /// stays empty and the result is an empty string.
        /// </summary>
        private string CaculateFileSize(double fileSize)
        {
            double exactSize = 0;
            string retSize = "";

            if (fileSize >= 1099511627776d)
            {
                exactSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToTB(fileSize);
                retSize = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_TB");
            }
            else if (fileSize >= 1073741824d && fileSize < 1099511627776d)
            {
                exactSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToGB(fileSize);
                retSize = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
            }
            else if (fileSize >= 1048576d && fileSize < 1073741824d)
            {
                exactSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToMB(fileSize);
                retSize = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_MB");
            }
            else if (fileSize >= 1024d && fileSize < 1048576d)
            {
                exactSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToKB(fileSize);
                retSize = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_KB");
            }

            // The value is formatted with ToString() using the current culture and no rounding, so
            // the digits shown are whatever the converter returned.
            retSize = string.Format(retSize,exactSize.ToString());

            return retSize;
        }


    }
}
