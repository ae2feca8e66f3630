/*
 * Shows a read-only property sheet for one media file. The caller hands in a JALNOTIAVideoInfo
 * through GetVideoProperty before the window loads. On_Loaded then turns its values into display
 * strings held in the m_ fields and copies them into the text boxes. Sizes and durations go
 * through CaculateFileSize and DurationToDateTimeByMillSecond, and every label format comes from
 * the StringLoader in the application resources, so the wording follows the loaded language.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.IO;
using Exporter.MainUIUitility;
using Exporter.MainUICollection;

namespace Exporter
{
    /// <summary>
    /// VideoPropertyUI.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPropertyUI : Window
    {
        private StringLoader stringLoader;
        /// <summary>
        /// Null until GetVideoProperty runs; On_Loaded reads it without a check.
        /// </summary>
        private JALNOTIAVideoInfo m_VideoInfo;                   //动态的
        private string m_fileName = string.Empty;             //所有
        private string m_location = string.Empty;             //所有
        private string m_created = string.Empty;              //所有
        private string m_modified = string.Empty;             //所有
        private string m_fileSize = string.Empty;             //所有
        private string m_fileType = string.Empty;             //所有

        private string m_bitDepth = string.Empty;
        private string m_sampleRate = string.Empty;           //2个文件共有，视频和音频
        private string m_dimensions = string.Empty;           //视频和图片共有

        private string m_codec = string.Empty;                //视频音频共有***
        private string m_duration = string.Empty;             //只有视频有

        private string m_videoType = string.Empty;          //视频格式
        private string m_aspectRatio = string.Empty;          //为V3添加的新产品需求
        private string m_codecAudio = string.Empty;           //视频音频共有***

        public VideoPropertyUI()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Needs the StringLoaderKey ObjectDataProvider in the application resources at
            // construction time; all later formatting reads its formats from this loader.
            stringLoader = (StringLoader)((ObjectDataProvider)Application.Current.
                Resources["StringLoaderKey"]).Data;
        }

        /// <summary>
        /// Ok button click event
        /// </summary>
        /// <param name="sender">Event sender, actually is the button</param>
        /// <param name="e">Event ReadOnlyArgs</param>
        private void On_OkButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Property UI Loaded event
        /// </summary>
        /// <param name="sender">Event sender, actually is the window</param>
        /// <param name="e">Event ReadOnlyArgs</param>
        private void On_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception here, such as a null m_VideoInfo, is swallowed, and text boxes not yet
            // assigned stay blank.
            try
            {
                // For a TimeLineEX item only the created date and a fixed file-type label are
                // filled and the image tab is hidden; every other field keeps its empty default,
                // so the duration text is never set.
                if (m_VideoInfo.IsTimeLineEX)
                {
                    TabImage.Visibility = Visibility.Hidden;
                    m_created = m_VideoInfo.CreateDate;
                    m_fileType = stringLoader.GetString("EXP_DI-EXP01_RES_34-9");
                }
                else
                {
                    m_fileName = m_VideoInfo.Name;
                    // Removing Name from the full path leaves the folder, e.g. C:\clips\a.mp4 with
                    // Name a.mp4 gives C:\clips\.
                    m_location = m_VideoInfo.FileName.Replace(m_VideoInfo.Name, "");
                    m_created = m_VideoInfo.CreateDate;
                    m_modified = m_VideoInfo.ChangeDate;
                    m_fileSize = CaculateFileSize(m_VideoInfo.FileSize);
                    m_fileType = m_VideoInfo.FileType;
                    //audio 的内容
                    if (m_VideoInfo.BitsPerSample != 0)
                    {
                        // A zero bit depth leaves the field empty rather than formatting 0 into
                        // the label.
                        m_bitDepth = stringLoader.GetString("EXP_DI-EXP01_RES_30");
                        m_bitDepth = string.Format(m_bitDepth, m_VideoInfo.BitsPerSample.ToString());
                    }
                    else
                    {
                        m_bitDepth = string.Empty;
                    }

                    if (m_VideoInfo.SamplingRate != 0)
                    {
                        m_sampleRate = stringLoader.GetString("EXP_DI-EXP01_RES_32");
                        // The rate is divided by 1000 before formatting, so 48000 becomes 48.
                        m_sampleRate = string.Format(m_sampleRate, m_VideoInfo.SamplingRate / 1000);
                    }
                    else
                    {
                        m_sampleRate = string.Empty;
                    }

                    //视频共有
                    if (m_VideoInfo.WidthSize != 0 && m_VideoInfo.HeightSize != 0)
                    {
                        // Dimensions are filled only when both width and height are nonzero;
                        // otherwise the field keeps its empty initial value.
                        m_dimensions = stringLoader.GetString("EXP_DI-EXP01_RES_17");
                        m_dimensions = string.Format(m_dimensions, m_VideoInfo.WidthSize.ToString(), m_VideoInfo.HeightSize.ToString());
                    }

                    m_codec = m_VideoInfo.MediaType;

                    if (m_VideoInfo.FileDuration != 0)
                    {
                        // The duration is kept as text here and parsed back to uint below, where
                        // an empty string skips the duration box.
                        m_duration = m_VideoInfo.FileDuration.ToString();
                    }
                    else
                    {
                        m_duration = string.Empty;
                    }

                    //for v3
                    m_videoType = m_VideoInfo.VideoFormat;

                    if (m_VideoInfo.AspectDen != 0 && m_VideoInfo.AspectNum != 0)
                    {
                        // Filled only when both parts are nonzero, with AspectDen passed as the
                        // first format argument and AspectNum as the second.
                        m_aspectRatio = stringLoader.GetString("EXP_DI-EXP01_RES_25");
                        m_aspectRatio = string.Format(m_aspectRatio, m_VideoInfo.AspectDen.ToString(), m_VideoInfo.AspectNum.ToString());
                    }
                    else
                    {
                        m_aspectRatio = string.Empty;
                    }

                    m_codecAudio = m_VideoInfo.AudioFormat.ToString();
                }

                this.txtFileName.Text = m_fileName;
                this.txtLocation.Text = m_location;
                this.txtCreated.Text = m_created;
                this.txtModified.Text = m_modified;
                this.txtFileSize.Text = m_fileSize;
                this.txtFileType.Text = m_fileType;

                this.txtBitDepth.Text = m_bitDepth;
                this.txtSampleRate.Text = m_sampleRate;

                this.txtDimensions.Text = m_dimensions;

                this.txtCodec.Text = m_codec;
                if (!string.IsNullOrEmpty(m_duration))
                {
                    this.txtDuration.Text = DurationToDateTimeByMillSecond(uint.Parse(m_duration));
                }

                this.txtVideoFormat.Text = m_videoType;
                this.txtAspectRatio.Text = m_aspectRatio;

                this.txtCodecAudio.Text = m_codecAudio;

            }
            catch
            {
            }
        }

        /// <summary>
        /// Get video property item by video file
        /// </summary>
        /// <param name="videoInfo">Value of JALNOTIAVideoInfo</param>
        public void GetVideoProperty(JALNOTIAVideoInfo videoInfo)
        {
            // Must be called before the window is shown so On_Loaded has the info to read; it only
            // stores the reference.
            this.m_VideoInfo = videoInfo;
        }

        /// <summary>
        /// Get File Size By Byte, convert to GB/MB/KB
        /// </summary>
        /// <param name="fileSize">Size of JALNOTIAFileSize</param>
        private string CaculateFileSize(double fileSize)
        {
            double fileSizeBy = 0.00;
            string m_FormartNumber = "";

            // Thresholds are powers of 1024: 1099511627776 is 1024^4 (TB), 1073741824 is 1024^3
            // (GB), 1048576 is 1024^2 (MB) and 1024 is KB. Each band converts through the matching
            // JALNOTIADirectoryInfo helper and uses the matching localized format.
            if (fileSize >= 1099511627776)
            {
                fileSizeBy = JALNOTIADirectoryInfo.ConvertToTB(fileSize);
                m_FormartNumber = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_TB");
            }
            else if (fileSize >= 1073741824 && fileSize < 1099511627776)
            {
                fileSizeBy = JALNOTIADirectoryInfo.ConvertToGB(fileSize);
                m_FormartNumber = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
            }
            else if (fileSize >= 1048576 && fileSize < 1073741824)
            {
                fileSizeBy = JALNOTIADirectoryInfo.ConvertToMB(fileSize);
                m_FormartNumber = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_MB");
            }
            else if (fileSize >= 1024 && fileSize < 1048576)
            {
                fileSizeBy = JALNOTIADirectoryInfo.ConvertToKB(fileSize);
                m_FormartNumber = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_KB");
            }
            // Below 1024 bytes no branch runs, so the format stays empty and the method returns an
            // empty string; otherwise the converted value is passed in already turned to text by
            // ToString.
            m_FormartNumber = string.Format(m_FormartNumber, fileSizeBy.ToString());
            return m_FormartNumber;
        }

        /// <summary>
        /// Convert MillSecond to Time string
        /// </summary>
        /// <param name="durationPiont">MillSecond value</param>
        /// <returns>Duration time string</returns>
        private string DurationToDateTimeByMillSecond(uint durationPiont)
        {
            string durationDateTime = "";

            uint middle = durationPiont;
            // Hours take whole multiples of 3,600,000 ms and minutes take whole multiples of
            // 60,000 ms from what remains.
            uint hourByDurationPiont = middle / 3600000u;
            middle = middle - hourByDurationPiont * 3600000u;
            uint miniteByDurationPiont = middle / 60000u;
            middle = middle - miniteByDurationPiont * 60000u;
            uint secondsByDurationPiont = 0;
            // temSeconds is the fractional part of the remaining seconds; 0.5 or more rounds up,
            // so 59,600 ms gives 59.6 and then 60.
            double temSeconds = middle / 1000.0 - Math.Floor(middle / 1000.0);
            if (temSeconds >= 0.5)
            {
                secondsByDurationPiont = (uint)Math.Floor(middle / 1000.0) + 1;
            }
            else
            {
                secondsByDurationPiont = (uint)Math.Floor(middle / 1000.0);
            }

            //如果secondsByDurationPiont进位后等于60时置0分钟数分钟上进1。从而保证在1分59秒整时，
            //secondsByDurationPiont进位后能置0分钟上进1
            if (secondsByDurationPiont == 60)
            {
                // Rounding can reach 60 seconds; this carry turns 119,600 ms (1 min 59.6 s) into 2
                // min 0 s.
                secondsByDurationPiont = 0;
                miniteByDurationPiont = miniteByDurationPiont + 1;
            }

            if (miniteByDurationPiont == 60)
            {
                // The minute carry can reach 60 in turn: 3,599,700 ms is 59 min 59.7 s, rounds to
                // 60 min, and becomes 1 h 0 min.
                hourByDurationPiont = hourByDurationPiont + 1;
                miniteByDurationPiont = 0;
            }
            // Each part is padded to two digits, so 2 minutes shows 02, while hours past 99 show
            // all their digits; the three parts fill the localized EXP_DI-EXP01_RES_21 format.
            durationDateTime = string.Format(stringLoader.GetString("EXP_DI-EXP01_RES_21"),
                hourByDurationPiont.ToString("00"),
                miniteByDurationPiont.ToString("00"),
                secondsByDurationPiont.ToString("00"));

            return durationDateTime;
        }
    }
}
