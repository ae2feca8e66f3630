/*
 * Bindable description of one source video file. It holds the path fixed at construction; metadata
 * such as title, dates, formats, sizes, audio details and frame rate; UI state for selection,
 * expansion and menus; a thumbnail; and the collection of its divisions. Most setters store the
 * value and raise PropertyChanged with the property's name on every set, even when the value is
 * unchanged. IsCanVisible raises it only on a real change, and ExtendName raises nothing. Setting
 * IsExpand also picks a localized menu header, and the divisions rewrite CutSumDuration whenever
 * one of them is marked or unmarked.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using ExporterWrapper;

namespace EditorDll.EditorUtility
{
    public class JALNOTIAVideoInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared string loader, used only by IsExpand to fetch the two menu header texts.
        /// </summary>
        private StringLoader stringLoader = StringLoaderCreator.GetStringLoader;

        private bool m_isMenuItemCanUse;
        /// <summary>
        /// String fields start empty rather than null, so bound text shows blank before any value
        /// is assigned.
        /// </summary>
        private string m_title = string.Empty;
        private string m_recordingDateTime = string.Empty;
        private string m_channelName = string.Empty;
        private string m_programInformation = string.Empty;
        private bool m_isExpand;
        /// <summary>
        /// Numeric and flag fields start at zero or false until the caller assigns them; nothing in
        /// this type reads them from the file.
        /// </summary>
        private uint m_fileSize;
        private uint m_widthSize;
        private uint m_heightSize;
        private uint m_aspectDen;
        private uint m_aspectNum;
        private uint m_channels;
        private uint m_bitsPerSample;
        private uint m_samplingRate;
        private uint m_frameNumber;
        private uint m_fileDuration;
        private uint m_cutSumDuration;
        private float m_framerate;
        private uint m_unit;
        private uint m_audioType;
        private uint m_audioStreamType;

        /// <summary>
        /// 当前素材是否是选中状态
        /// </summary>
        private bool m_IsSelected;

        /// <summary>
        /// 当前素材的缩略图
        /// </summary>
        private System.Windows.Media.Imaging.BitmapSource m_source;

        /// <summary>
        /// 当前素材的片段列
        /// </summary>
        private JALNOTIADivisionCollection m_divisionCollection;

        /// <summary>
        /// Orientation media type and video format wrappers, null until set, only stored and
        /// reported here.
        /// </summary>
        private ExporterWrapper.ExDrpMediaTypeRef m_OrientationType;

        private ExporterWrapper.ExDrpVideoFormatRef m_OrientationVideoFormat;

        private bool m_isAcitve = false;

        /// <summary>
        /// Only the file name and a fresh, empty division collection are set here; every other
        /// property keeps its default until assigned.
        /// </summary>
        public JALNOTIAVideoInfo(string filename)
        {
            m_fileName = filename;
            // Created here so DivisionCellection is never null on a new video, which
            // JALNOTIAVideoCollection.InsertItem relies on when it counts divisions.
            m_divisionCollection = new JALNOTIADivisionCollection();
        }

        public ExporterWrapper.ExDrpMediaTypeRef OrientationType
        {
            get { return m_OrientationType; }
            set
            {
                m_OrientationType = value;
                // Raises the change event on every set, including when the same reference is
                // reassigned.
                NotifyPropertyChanged("OrientationType");
            }
        }


        public ExporterWrapper.ExDrpVideoFormatRef OrientationVideoFormat
        {
            get { return m_OrientationVideoFormat; }
            set
            {
                m_OrientationVideoFormat = value;
                NotifyPropertyChanged("OrientationVideoFormat");
            }
        }

        /// <summary>
        /// Title, RecordingDateTime, ChannelName and ProgramInformation are plain text holders; a
        /// null assigned to them is stored as is.
        /// </summary>
        public string Title
        {
            get { return m_title; }
            set
            {
                m_title = value;
                NotifyPropertyChanged("Title");
            }
        }

        public string RecordingDateTime
        {
            get { return m_recordingDateTime; }
            set
            {
                m_recordingDateTime = value;
                NotifyPropertyChanged("RecordingDateTime");
            }
        }

        public string ChannelName
        {
            get { return m_channelName; }
            set
            {
                m_channelName = value;
                NotifyPropertyChanged("ChannelName");
            }
        }

        public string ProgramInformation
        {
            get { return m_programInformation; }
            set
            {
                m_programInformation = value;
                NotifyPropertyChanged("ProgramInformation");
            }
        }


        /// <summary>
        /// Header text for the item's menu entry; each IsExpand set overwrites it, so a value set
        /// directly lasts only until then.
        /// </summary>
        private string m_menuItemHeader = "";
    
        public string MenuItemHeader
        {
            get { return m_menuItemHeader; }
            set
            {
                m_menuItemHeader = value;
                NotifyPropertyChanged("MenuItemHeader");
            }
        }

        /// <summary>
        /// 菜单指令是否可以使用
        /// </summary>
        public bool IsMenuItemCanUse
        {
            // Stored and announced only; nothing in this type changes it.
            get
            {
                return m_isMenuItemCanUse;
            }
            set
            {
                m_isMenuItemCanUse = value;
                NotifyPropertyChanged("IsMenuItemCanUse");
            }
        }

        private string m_fileType = "";

        public string FileType
        {
            get { return m_fileType; }
            set
            {
                m_fileType = value;
                NotifyPropertyChanged("FileType");
            }
        }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        public bool IsExpand
        {
            get
            {
                return m_isExpand;
            }
            set
            {
                m_isExpand = value;
                // Chooses between two localized strings by the new value. MenuItemHeader raises
                // its own notification before IsExpand's, so listeners see the header change
                // first. Setting the same value again reloads the text and raises both
                // notifications again.
                if ((bool)m_isExpand)
                {
                    MenuItemHeader = stringLoader.GetString("EXP_MW-EXP00_LIST_MENU_5");
                }
                else
                {
                    MenuItemHeader = stringLoader.GetString("EXP_MW-EXP00_LIST_MENU_1");
                }
                NotifyPropertyChanged("IsExpand");
            }
        }

        public bool IsAcitve
        {
            // Separate from IsSelected; stored and announced only.
            get { return m_isAcitve; }
            set
            {
                m_isAcitve = value;
                NotifyPropertyChanged("IsAcitve");
            }
        }


        private string m_name = "";
        private string m_fileName = "";
        private string m_createDate = "";
        private string m_changeDate = "";
        private string m_mediaType = "";
        private string m_videoFormat = "";
        private string m_audioFormat = "";

        public string Name
        {
            get
            {
                return m_name;
            }
            set 
            {
                m_name = value;
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Read-only: the path given to the constructor cannot change later, and
        /// JALNOTIAVideoCollection takes its file part for error messages.
        /// </summary>
        public string FileName
        {
            get
            {
                return m_fileName;
            }
        }

        public string MediaType
        {
            get
            {
                return m_mediaType;
            }
            set
            {
                m_mediaType = value;
                NotifyPropertyChanged("MediaType");
            }
        }

        public string VideoFormat
        {
            get
            {
                return m_videoFormat;
            }
            set
            {
                m_videoFormat = value;
                NotifyPropertyChanged("VideoFormat");
            }
        }

        public string CreateDate
        {
            get
            {
                return m_createDate;
            }
            set
            {
                m_createDate = value;
                NotifyPropertyChanged("CreateDate");
            }
        }

        public string ChangeDate
        {
            get
            {
                return m_changeDate;
            }
            set
            {
                m_changeDate = value;
                NotifyPropertyChanged("ChangeDate");

            }
        }

        /// <summary>
        /// Sizes, durations and counts from here on are unsigned, so negative values cannot be
        /// stored.
        /// </summary>
        public uint FileSize
        {
            get
            {
                return m_fileSize;
            }
            set
            {
                m_fileSize = value;
                NotifyPropertyChanged("FileSize");
            }
        }

        public uint SamplingRate
        {
            get
            {
                return m_samplingRate;
            }
            set
            {
                m_samplingRate = value;
                NotifyPropertyChanged("SamplingRate");
            }
        }

        public uint WidthSize
        {
            get
            {
                return m_widthSize;
            }

            set
            {
                m_widthSize = value;
                NotifyPropertyChanged("WidthSize");
            }
        }

        public uint HeightSize
        {
            get
            {
                return m_heightSize;
            }
            set
            {
                m_heightSize = value;
                NotifyPropertyChanged("HeightSize");
            }
        }

        public uint FileDuration
        {
            get
            {
                return m_fileDuration;
            }
            set
            {
                m_fileDuration = value;
                NotifyPropertyChanged("FileDuration");
            }
        }

        /// <summary>
        /// The aspect ratio is held as a separate numerator and denominator, such as 16 and 9, and
        /// is never combined in this type.
        /// </summary>
        public uint AspectDen
        {
            get
            {
                return m_aspectDen;
            }
            set
            {
                m_aspectDen = value;
                NotifyPropertyChanged("AspectDen");
            }
        }

        public uint AspectNum
        {
            get
            {
                return m_aspectNum;
            }
            set
            {
                m_aspectNum = value;
                NotifyPropertyChanged("AspectNum");
            }
        }

        public uint Channels
        {
            get
            {
                return m_channels;
            }
            set
            {
                m_channels = value;
                NotifyPropertyChanged("Channels");
            }
        }

        public uint BitsPerSample
        {
            get
            {
                return m_bitsPerSample;
            }
            set
            {
                m_bitsPerSample = value;
                NotifyPropertyChanged("BitsPerSample");
            }
        }

        /// <summary>
        /// Sum of the Duration of the marked divisions, written by JALNOTIADivision whenever its
        /// IsMarked is set. It is reset to zero and then raised once per marked division, with one
        /// notification per write.
        /// </summary>
        public uint CutSumDuration
        {
            get
            {
                return m_cutSumDuration;
            }
            set
            {
                m_cutSumDuration = value;
                NotifyPropertyChanged("CutSumDuration");
            }
        }

        /// <summary>
        /// A division copies this value only when it is created, so changing it later leaves
        /// existing divisions at the old rate.
        /// </summary>
        public float Framerate
        {
            get
            {
                return m_framerate;
            }
            set
            {
                m_framerate = value;
                NotifyPropertyChanged("Framerate");
            }
        }

        public uint FrameNumber
        {
            get
            {
                return m_frameNumber;
            }
            set
            {
                m_frameNumber = value;
                NotifyPropertyChanged("FrameNumber");
            }
        }

        public uint AudioType
        {
            get
            {
                return m_audioType;
            }
            set
            {
                // Audio type codes are stored as raw numbers with no interpretation here;
                // AudioStreamType is handled the same way.
                m_audioType = value;
                NotifyPropertyChanged("AudioType");
            }
        }

        public string AudioFormat
        {
            get
            {
                return m_audioFormat;
            }
            set
            {
                m_audioFormat = value;
                NotifyPropertyChanged("AudioFormat");
            }
        }

        public uint Unit
        {
            get
            {
                return m_unit;
            }
            set
            {
                m_unit = value;
                NotifyPropertyChanged("Unit");
            }
        }

        private string m_ExtendName = string.Empty;

        /// <summary>
        /// Unlike the other properties, setting ExtendName raises no PropertyChanged, so bound
        /// views keep showing the old value.
        /// </summary>
        public string ExtendName
        {
            get { return m_ExtendName; }
            set { m_ExtendName = value; }
        }


        public uint AudioStreamType
        {
            get
            {
                return m_audioStreamType;
            }
            set
            {
                m_audioStreamType = value;
                NotifyPropertyChanged("AudioStreamType");
            }
        }


        #region Add that IsCanVisible for disenable
        /// <summary>
        /// Starts true, so a new item is visible until told otherwise.
        /// </summary>
        private bool m_IsCanVisible = true;

        /// <summary>
        /// 当前项是否可见，
        /// </summary>
        
        public bool IsCanVisible
        {
            get { return m_IsCanVisible; }
            set
            {
                // Notifies only when the value actually changes, so setting the same flag again
                // raises nothing.
                if(m_IsCanVisible!=value)
                {
                    m_IsCanVisible = value;
                    NotifyPropertyChanged("IsCanVisible");
                }
            }
        }
        #endregion




        public System.Windows.Media.Imaging.BitmapSource Source
        {
            get
            {
                return m_source;
            }
            set
            {
                // The thumbnail reference is stored as given.
                m_source = value;
                NotifyPropertyChanged("Source");
            }
        }

        /// <summary>
        /// Replacing this collection does not move event subscriptions that an JALNOTIAVideoCollection
        /// added to the old one, so its running total stops tracking.
        /// </summary>
        public JALNOTIADivisionCollection DivisionCellection
        {
            get
            {
                return m_divisionCollection;
            }
            set
            {
                m_divisionCollection = value;
                NotifyPropertyChanged("DivisionCellection");
            }
        }


        /// <summary>
        /// Raised with the name of the changed property, with this object as sender.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性改变通知
        /// </summary>
        /// <param name="info">属性名称</param>
        private void NotifyPropertyChanged(String info)
        {
            // With no subscribers, no event arguments are created and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
