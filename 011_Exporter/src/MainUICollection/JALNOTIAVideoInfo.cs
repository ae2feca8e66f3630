/*
 * Carries what the UI knows about one media file: file and stream details typed with the wrapper's
 * enumerations, display and selection flags, a thumbnail, and the list of cut segments. Most
 * string and numeric display properties raise PropertyChanged, while codec, stream-ID and bitrate
 * properties only store values. The segment list is created empty in the constructor. Segments
 * write CutSumDuration back into this object when their marks or times change. The constructor
 * needs a running WPF Application whose resources hold an ObjectDataProvider under
 * StringLoaderKey.
 */
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using ExporterWrapper;
using Exporter.MainUIUitility;
using System.Windows.Media.Imaging;

namespace Exporter.MainUICollection
{
    public class JALNOTIAVideoInfo : INotifyPropertyChanged
    {
        public JALNOTIAVideoInfo(string filename)
        {
            // If the resource is missing or is not an ObjectDataProvider, the as cast yields null
            // and reading Data throws, so the object cannot be built without that resource.
            stringLoader = (StringLoader)(System.Windows.Application.Current.Resources["StringLoaderKey"] as System.Windows.Data.ObjectDataProvider).Data; 
            // FileName has no setter, so the name given here is fixed for the object's life, and
            // another file needs a new instance.
            this.m_fileName = filename;
            this.m_divisionCollection = new JALNOTIADivisionCollection();
        }

        /// <summary>
        /// IsGeneral, PreviewSelected, the bitrate and frame-rate pair, TvRecorded and the codec,
        /// profile, level, packet-size and stream-ID properties below only store values. Changing
        /// them after binding does not refresh any view.
        /// </summary>
        public bool IsGeneral
        {
            get { return this.m_isGeneral; }
            set { this.m_isGeneral = value; }
        }

        /// <summary>
        /// IsMouseOver, IsShowUpper and IsShowLower notify on every assignment, even when the value
        /// is unchanged.
        /// </summary>
        public bool IsMouseOver
        {
            get { return this.m_isMouseOvered; }
            set
            {
                this.m_isMouseOvered = value;
                this.NotifyPropertyChanged("IsMouseOver");
            }
        }

        public bool IsShowUpper
        {
            get { return this.m_isShowUpper; }
            set
            {
                this.m_isShowUpper = value;
                this.NotifyPropertyChanged("IsShowUpper");
            }
        }

        public bool IsShowLower
        {
            get { return this.m_isShowLower; }
            set
            {
                this.m_isShowLower = value;
                this.NotifyPropertyChanged("IsShowLower");
            }
        }

        public bool PreviewSelected
        {
            get { return this.m_previewSelected; }
            set
            {
                this.m_previewSelected = value;
            }
        }

        public ulong Bitrate
        {
            get { return this.m_bitrate; }
            set { this.m_bitrate = value; }
        }

        public ulong VideoBitrate
        {
            get { return this.m_videoBitrate; }
            set { this.m_videoBitrate = value; }
        }

        /// <summary>
        /// FramerateEx and FramerateBase are two ulong values kept apart from the float Framerate,
        /// and nothing in this class keeps them consistent with it.
        /// </summary>
        public ulong FramerateEx
        {
            get { return this.m_framerateex; }
            set { this.m_framerateex = value; }
        }

        public ulong FramerateBase
        {
            get { return this.m_framerateBase; }
            set { this.m_framerateBase = value; }
        }

        public bool TvRecorded
        {
            get { return this.m_bTvRecorded; }
            set { this.m_bTvRecorded = value; }
        }

        /// <summary>
        /// BitrateType starts as VZBRTYPE_VBR through its field initializer. AvcProfile and
        /// AvcLevel start at their enums' default value.
        /// </summary>
        public ExDrpBitrateType BitrateType
        {
            get { return this.m_bitrateType; }
            set { this.m_bitrateType = value; }
        }

        public ExDrpAvcProfile AvcProfile
        {
            get { return this.m_avcProfile; }
            set { this.m_avcProfile = value; }
        }

        public ExDrpAvcLevel AvcLevel
        {
            get { return this.m_avcLevel; }
            set { this.m_avcLevel = value; }
        }

        public ulong PacketSize
        {
            get { return this.m_packetSize; }
            set { this.m_packetSize = value; }
        }

        public ulong PmtIDs
        {
            get { return this.m_pmtIDs; }
            set { this.m_pmtIDs = value; }
        }

        public ulong PcrIDs
        {
            get { return this.m_pcrIDs; }
            set { this.m_pcrIDs = value; }
        }

        public ulong VideoIDs
        {
            get { return this.m_videoIDs; }
            set { this.m_videoIDs = value; }
        }

        public ulong AudioIDs
        {
            get { return this.m_audioIDs; }
            set { this.m_audioIDs = value; }
        }

        public bool IsDecodeSuccess
        {
            get { return m_bDecodeSuccess; }
            set { m_bDecodeSuccess = value; }
        }

        /// <summary>
        /// Unlike the other wrapper-typed properties, the two orientation properties raise a
        /// notification when assigned.
        /// </summary>
        public ExDrpMediaTypeRef OrientationType
        {
            get { return m_OrientationType; }
            set { m_OrientationType = value; this.NotifyPropertyChanged("OrientationType"); }
        }

        public ExDrpVideoFormatRef OrientationVideoFormat
        {
            get { return m_OrientationVideoFormat; }
            set { m_OrientationVideoFormat = value; this.NotifyPropertyChanged("OrientationVideoFormat"); }
        }

        /// <summary>
        /// Title, RecordingDateTime, ChannelName and ProgramInformation are initialized, so they
        /// read non-null until a caller assigns null.
        /// </summary>
        public string Title
        {
            get { return this.m_title; }
            set
            {
                this.m_title = value;
                this.NotifyPropertyChanged("Title");
            }
        }

        public string RecordingDateTime
        {
            get { return this.m_recordingDateTime; }
            set
            {
                this.m_recordingDateTime = value;
                this.NotifyPropertyChanged("RecordingDateTime");
            }
        }

        public string ChannelName
        {
            get { return this.m_channelName; }
            set
            {
                this.m_channelName = value;
                this.NotifyPropertyChanged("ChannelName");
            }
        }

        public string ProgramInformation
        {
            get { return this.m_programInformation; }
            set
            {
                this.m_programInformation = value;
                this.NotifyPropertyChanged("ProgramInformation");
            }
        }

        /// <summary>
        /// MenuItemHeader and IsMenuItemCanUse back a menu entry bound to this file and notify on
        /// every assignment.
        /// </summary>
        public string MenuItemHeader
        {
            get { return this.m_menuItemHeader; }
            set
            {
                this.m_menuItemHeader = value;
                this.NotifyPropertyChanged("MenuItemHeader");
            }
        }

        public bool IsMenuItemCanUse
        {
            get { return this.m_isMenuItemCanUse; }
            set
            {
                this.m_isMenuItemCanUse = value;
                this.NotifyPropertyChanged("IsMenuItemCanUse");
            }
        }

        public string FileType
        {
            get { return this.m_fileType; }
            set
            {
                this.m_fileType = value;
                this.NotifyPropertyChanged("FileType");
            }
        }

        public bool IsSelected
        {
            get { return this.m_IsSelected; }
            set
            {
                this.m_IsSelected = value;
                this.NotifyPropertyChanged("IsSelected");
            }
        }

        public bool IsExpand
        {
            get { return this.m_isExpand; }
            set
            {
                this.m_isExpand = value;
                this.NotifyPropertyChanged("IsExpand");
            }
        }

        /// <summary>
        /// CMCount is derived from the segment collection and has no backing field. The
        /// collection's inserts do not notify this object, so views learn a new count only when
        /// CutSumDuration is assigned, which also announces CMCount. A null DivisionCellection
        /// makes this getter throw.
        /// </summary>
        public int CMCount
        {
            get
            {
                return this.DivisionCellection.Count;
            }
        }

        /// <summary>
        /// IsAcitve starts true through its field initializer, so a new file counts as active until
        /// cleared.
        /// </summary>
        public bool IsAcitve
        {
            get { return this.m_isAcitve; }
            set
            {
                this.m_isAcitve = value;
                this.NotifyPropertyChanged("IsAcitve");
            }
        }

        public string Name
        {
            get { return this.m_name; }
            set
            {
                this.m_name = value;
                this.NotifyPropertyChanged("Name");
            }
        }

        public string FileName
        {
            get { return this.m_fileName; }
        }

        public string MediaType
        {
            get { return this.m_mediaType; }
            set
            {
                this.m_mediaType = value;
                this.NotifyPropertyChanged("MediaType");
            }
        }

        public string VideoFormat
        {
            get { return this.m_videoFormat; }
            set
            {
                this.m_videoFormat = value;
                this.NotifyPropertyChanged("VideoFormat");
            }
        }

        public string CreateDate
        {
            get { return this.m_createDate; }
            set
            {
                this.m_createDate = value;
                this.NotifyPropertyChanged("CreateDate");
            }
        }

        public string ChangeDate
        {
            get { return this.m_changeDate; }
            set
            {
                this.m_changeDate = value;
                this.NotifyPropertyChanged("ChangeDate");
            }
        }

        /// <summary>
        /// FileSize is a ulong, so sizes beyond the uint range fit. The dimensions, durations and
        /// audio values below are uint.
        /// </summary>
        public ulong FileSize
        {
            get { return this.m_fileSize; }
            set
            {
                this.m_fileSize = value;
                this.NotifyPropertyChanged("FileSize");
            }
        }

        public uint SamplingRate
        {
            get { return this.m_samplingRate; }
            set
            {
                this.m_samplingRate = value;
                this.NotifyPropertyChanged("SamplingRate");
            }
        }

        public uint WidthSize
        {
            get { return this.m_widthSize; }
            set
            {
                this.m_widthSize = value;
                this.NotifyPropertyChanged("WidthSize");
            }
        }

        public uint HeightSize
        {
            get { return this.m_heightSize; }
            set
            {
                this.m_heightSize = value;
                this.NotifyPropertyChanged("HeightSize");
            }
        }

        public uint FileDuration
        {
            get { return this.m_fileDuration; }
            set
            {
                this.m_fileDuration = value;
                this.NotifyPropertyChanged("FileDuration");
            }
        }

        /// <summary>
        /// AspectNum and AspectDen are stored separately. Nothing here divides them, so a zero
        /// denominator is accepted.
        /// </summary>
        public uint AspectDen
        {
            get { return this.m_aspectDen; }
            set
            {
                this.m_aspectDen = value;
                this.NotifyPropertyChanged("AspectDen");
            }
        }

        public uint AspectNum
        {
            get { return this.m_aspectNum; }
            set
            {
                this.m_aspectNum = value;
                this.NotifyPropertyChanged("AspectNum");
            }
        }

        public uint Channels
        {
            get { return this.m_channels; }
            set
            {
                this.m_channels = value;
                this.NotifyPropertyChanged("Channels");
            }
        }

        public uint BitsPerSample
        {
            get { return this.m_bitsPerSample; }
            set
            {
                this.m_bitsPerSample = value;
                this.NotifyPropertyChanged("BitsPerSample");
            }
        }

        /// <summary>
        /// Sum of the marked segments' durations, rewritten by JALNOTIADivision whenever a segment's
        /// mark is assigned. Each assignment raises two notifications.
        /// </summary>
        public uint CutSumDuration
        {
            get { return this.m_cutSumDuration; }
            set
            {
                this.m_cutSumDuration = value;
                this.NotifyPropertyChanged("CutSumDuration");
                // CMCount has no setter of its own, so this line is the only place in the class
                // that announces it.
                this.NotifyPropertyChanged("CMCount");
            }
        }

        /// <summary>
        /// Each new JALNOTIADivision copies this value in its constructor. Changing Framerate later
        /// does not reach segments that already exist.
        /// </summary>
        public float Framerate
        {
            get { return this.m_framerate; }
            set
            {
                this.m_framerate = value;
                this.NotifyPropertyChanged("Framerate");
            }
        }

        public uint FrameNumber
        {
            get { return this.m_frameNumber; }
            set
            {
                this.m_frameNumber = value;
                this.NotifyPropertyChanged("FrameNumber");
            }
        }

        public uint AudioType
        {
            get { return this.m_audioType; }
            set
            {
                this.m_audioType = value;
                this.NotifyPropertyChanged("AudioType");
            }
        }

        public string AudioFormat
        {
            get { return this.m_audioFormat; }
            set
            {
                this.m_audioFormat = value;
                this.NotifyPropertyChanged("AudioFormat");
            }
        }

        public uint Unit
        {
            get { return this.m_unit; }
            set
            {
                this.m_unit = value;
                this.NotifyPropertyChanged("Unit");
            }
        }

        public string ExtendName
        {
            get { return this.m_ExtendName; }
            set { this.m_ExtendName = value; }
        }

        /// <summary>
        /// AspectVal starts as VZASPECT_UNKNOWN and, like ExtendName, raises no notification.
        /// </summary>
        public AspectValue AspectVal
        {
            get { return this.m_AspectValue; }
            set { this.m_AspectValue = value; }
        }

        public uint AudioStreamType
        {
            get { return this.m_audioStreamType; }
            set
            {
                this.m_audioStreamType = value;
                this.NotifyPropertyChanged("AudioStreamType");
            }
        }

        /// <summary>
        /// IsCanVisible is the one setter here that skips the notification when the value is
        /// unchanged. It starts true.
        /// </summary>
        public bool IsCanVisible
        {
            get { return this.m_IsCanVisible; }
            set
            {
                if (this.m_IsCanVisible != value)
                {
                    this.m_IsCanVisible = value;
                    this.NotifyPropertyChanged("IsCanVisible");
                }
            }
        }

        /// <summary>
        /// Source holds the thumbnail image for binding, and ThumnailPath separately holds a path.
        /// Nothing here loads one from the other.
        /// </summary>
        public BitmapSource Source
        {
            get { return m_source; }
            set
            {
                m_source = value;
                this.NotifyPropertyChanged("Source");
            }
        }

        public string ThumnailPath
        {
            get { return this.m_thumnailPath; }
            set
            {
                this.m_thumnailPath = value;
                this.NotifyPropertyChanged("ThumnailPath");
            }
        }
       
        public bool IsTimeLineEX
        {
            get { return this.m_isTimeLineEx; }
            set { this.m_isTimeLineEx = value; }
        }

        /// <summary>
        /// GUID, DrpEditInfo and IsNeedConvert are plain stores. No format is checked on the GUID
        /// string.
        /// </summary>
        public string GUID
        {
            get { return this.m_guid; }
            set { this.m_guid = value; }
        }

        public string DrpEditInfo
        {
            get { return this.m_drpEditInfo; }
            set { m_drpEditInfo = value; }
        }

        public bool IsNeedConvert
        {
            get { return this.m_isNeedConvert; }
            set { this.m_isNeedConvert = value; }
        }
        public ulong AudioBitrate
        {
            get { return this.m_audioBitrate; }
            set { this.m_audioBitrate = value; }
        }
        public ExDrpMpegAudioStreamType AudioCodec
        {
            get { return this.m_audioCodec; }
            set { this.m_audioCodec = value; }
        }
        public bool HasClosedCaption
        {
            get { return this.m_bHasClosedCaption; }
            set { this.m_bHasClosedCaption = value; }
        }
        public bool IsDvrms
        {
            get { return this.m_bDvrms; }
            set { this.m_bDvrms = value; }
        }
        public ExDrpMpegVideoCodec VideoCodec
        {
            get { return this.m_videoCodec; }
            set { this.m_videoCodec = value; }
        }

        public ExDrpMpegSubType VideoSubType
        {
            get { return this.m_videoSubType; }
            set { this.m_videoSubType = value; }
        }

        public ExDrpMpegSystemType VideoSystemType
        {
            get { return this.m_videoSystemType; }
            set { this.m_videoSystemType = value; }
        }

        /// <summary>
        /// Replacing the collection notifies DivisionCellection. Existing segments still point at
        /// this object, so their mark counts and sums then run over the new collection rather than
        /// the one they came from.
        /// </summary>
        public JALNOTIADivisionCollection DivisionCellection
        {
            get { return this.m_divisionCollection; }
            set
            {
                this.m_divisionCollection = value;
                this.NotifyPropertyChanged("DivisionCellection");
            }
        }

        /// <summary>
        /// Set from the application's resources in the constructor.
        /// </summary>
        private StringLoader stringLoader;
        #region Fields
        /// <summary>
        /// The string fields get initializers so that they are never null before the first
        /// assignment.
        /// </summary>
        private string m_title = string.Empty;
        private string m_recordingDateTime = string.Empty;
        private string m_channelName = string.Empty;
        private string m_programInformation = string.Empty;
        private bool m_isMenuItemCanUse;
        private string m_menuItemHeader = "";
        private bool m_isExpand;
        private string m_fileType = "";

        private ulong m_fileSize;
        private uint m_widthSize;
        private uint m_heightSize;
        private uint m_aspectDen;
        private uint m_aspectNum;
        private uint m_channels;
        private uint m_bitsPerSample;
        private uint m_samplingRate;
        private uint m_frameNumber;
        private uint m_fileDuration;
        /// <summary>
        /// Starts at 0 and changes only when CutSumDuration is assigned, which segments do when
        /// they recompute the sum of marked durations.
        /// </summary>
        private uint m_cutSumDuration;
        private float m_framerate;
        private uint m_unit;
        private uint m_audioType;
        string m_ExtendName = string.Empty;
        private uint m_audioStreamType;
        private ulong m_bitrate;
        private ulong m_framerateex;
        private ulong m_framerateBase;
        private ulong m_videoBitrate;
        private bool m_isTimeLineEx;
        private bool m_isNeedConvert;
        private bool m_isShowUpper;
        private ulong m_audioBitrate;
        #endregion
        private ExDrpMpegAudioStreamType m_audioCodec;
        private bool m_bHasClosedCaption;
        private bool m_bDvrms;
        private ExDrpMpegVideoCodec m_videoCodec;
        private ExDrpMpegSubType m_videoSubType;
        private ExDrpMpegSystemType m_videoSystemType;

        private bool m_isGeneral;
        private ExDrpAvcProfile m_avcProfile;
        private ExDrpAvcLevel m_avcLevel;
        private ulong m_packetSize;
        private ulong m_pmtIDs;
        private ulong m_pcrIDs;
        private ulong m_videoIDs;
        private ulong m_audioIDs;
        /// <summary>
        /// Backing delegate for PropertyChanged, shared by every notifying setter through
        /// NotifyPropertyChanged.
        /// </summary>
        private PropertyChangedEventHandler delegatePropertyChanged;
        private bool m_isMouseOvered;
        private bool m_isShowLower;
        private bool m_previewSelected;
        private bool m_bTvRecorded;
        /// <summary>
        /// The bitrate type defaults to variable bitrate until a caller assigns another value.
        /// </summary>
        private ExDrpBitrateType m_bitrateType = ExDrpBitrateType.VZBRTYPE_VBR;
        private bool m_IsSelected;
        private bool m_IsCanVisible = true;
        private bool m_isAcitve = true;
        private string m_name = "";
        private string m_fileName = "";
        private string m_createDate = "";
        private string m_changeDate = "";
        private string m_mediaType = "";
        private string m_videoFormat = "";
        private string m_audioFormat = "";
        private AspectValue m_AspectValue = AspectValue.VZASPECT_UNKNOWN;
        private BitmapSource m_source;
        private string m_thumnailPath = string.Empty;
        private string m_guid = string.Empty;
        private string m_drpEditInfo = string.Empty;

        /// <summary>
        /// Starts true, so a file counts as decoded until something sets it false.
        /// </summary>
        private bool m_bDecodeSuccess = true;

        private ExDrpMediaTypeRef m_OrientationType; 
        private ExDrpVideoFormatRef m_OrientationVideoFormat;
        /// <summary>
        /// Created in the constructor, so it is non-null unless DivisionCellection is assigned
        /// null.
        /// </summary>
        private JALNOTIADivisionCollection m_divisionCollection;
        #region PropertyChanged
        /// <summary>
        /// Raises PropertyChanged with the given name, and with no subscribers it does nothing. The
        /// names are string literals matching the property names, so renaming a property means
        /// updating its literal, or bindings stop refreshing.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (null != this.delegatePropertyChanged)
            {
                this.delegatePropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Explicit accessors route subscriptions into delegatePropertyChanged, so the event has no
        /// compiler-generated field of its own.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                this.delegatePropertyChanged += value;
            }
            remove
            {
                this.delegatePropertyChanged -= value;
            }
        } 
        #endregion
    }
}
