/*
 * Part of the MainUI window class: it holds the fixed codes, registry value names, XML names,
 * file-dialog filters and path pieces the exporter uses, plus the state fields for every
 * per-format export window, the disc wrapper and disc-drive work. The properties mostly wrap those
 * fields one to one. VideoMode reads the registry on every get. LockForMidFileMgr and
 * UnLockMidFileMgr share m_Mutex and must be called as a pair around intermediate-file work. The
 * omit-disc-event timer handler clears OmitDiscEvent once and stops its timer, so each start of
 * the timer gives at most one reset.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using DiscDetailSettingDLL;
using ExporterWrapper;
using Exporter.MainUICollection;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using OnimushaUICommon;

namespace Exporter
{
    public partial class MainUI : System.Windows.Window, IMemoryStickMgrCallbackRef, IDeviceChangeNotifyRef, System.Windows.Forms.IWin32Window
    {
        #region Val

        //Convert Function Error definition in Vcwclib or vclib project.
        private const uint DISKISFULL = 39;

        //The max number of the picture in one time export.
        private const long PICMAX = 495;

        // The max number of video content
        private const long VIDEOMAX = 499;
        
        //The play time of video materail in PAL video.
        private const long VIDEOPALYTIME = 1034;
        
        //The module ctrl key, use to check PC has installed the module.
        private const string IMPORTER = "vcimporter.";
        /// <summary>
        /// Like IMPORTER, this value ends with a period, so it is not a complete name on its own.
        /// </summary>
        private const string EXPORTER = "VCExporter.";
        /// <summary>
        /// Carries its leading period, so it can be appended straight to a base file name.
        /// </summary>
        private const string CHMFILE = ".chm";
        private const string CULTURE_LANGUAGE_NAME = "en";
        
        /// <summary>
        /// This flag is kept as the string "1", so it must be compared with the text read back, not
        /// with an integer.
        /// </summary>
        private const string SHOW_MYLO_MENU = "1";
        private const string CULTURE_US = "en-US";
        private const string SHOW_MENU = "ShowMenu";

        private const uint WIDTH = 48;
        private const uint HEIGHT = 27;
        private const uint ALIGNEDWIDTHBYTES = 144;
        private const string EXPORTER_XML_HEADER = 
            "<?xml version='1.0' encoding='utf-8'?> <vcmxml xmlns=\"http://xmlns.sony.net/pelvovan/vcm\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://xmlns.sony.net/pelvovan/vcm VcmXmlIF.xsd\"> </vcmxml>";
        
        internal const string USE_NAMESPACE = "http://xmlns.sony.net/pelvovan/vcm";

        /// <summary>
        /// These selection indices run from 0 to 17 without gaps, with the last one declared below.
        /// A new entry needs 18 to stay distinct from every existing value.
        /// </summary>
        private const int MPEG1EXPORTISSELECTED = 0;
        private const int MPEG2EXPORTISSELECTED = 1;
        private const int MPEG4EXPORTISSELECTED = 2;
        private const int DVAVIEXPORTISSELECTED = 3;
        private const int MICROMVEXPORTISSELECTED = 4;
        private const int HDVEXPORTISSELECTED = 5;
        private const int AVCHDEXPORTISSELECTED = 6;
        private const int DVGATEEXPORTISSELECTED = 7;
        private const int MPEG2DEFAULTEXPORTISSELECTED = 8;
        private const int PSPEXPORTISSELECTED = 9;
        private const int MSDEXPORTISSELECTED = 10;
        private const int ClickTODVDUIEXPORTISSELECTED = 11;
        private const int BDMVEXPORTISSELECTED = 12;
        private const int BDAVEXPORTISSELECTED = 13;
        private const int VREXPORTISSELECTED = 14;
        private const int VIDEOEXPORTISSELECTED = 15;
        private const int BDJEXPORTISSELECTED = 16;

        // 2008/10/06
        private const int MYLOEXPORTISSELECTED = 17;

        /// <summary>
        /// These are action codes for the Win32 SystemParametersInfo call: the first reads the
        /// current setting and 0x2001 writes one.
        /// </summary>
        private const uint SPI_GETFOREGROUNDLOCKTIMEOUT = 0x2000; //ForegroundLockTimeout（前面窗口锁定时间）
        private const uint SPI_SETFOREGROUNDLOCKTIMEOUT = 0x2001;

        /// <summary>
        /// VideoMode returns "PAL" only when the stored value equals this string. Any other value,
        /// including a missing one, gives "NTSC".
        /// </summary>
        private const string VIDEO_MODE_PAL = "1";
        private const int PLAY_RATE_PAL = 25;
        private const int PLAY_RATE_NTSC = 30;
        private const int PLAY_ADJUST_QUOTIETY = 1000;

        private const string MID_FILE_SUFFIX = ".mpg";

        /// <summary>
        /// The output-kind codes are strings and do not follow declaration order: disc is "0", file
        /// "1" and device "2".
        /// </summary>
        private const string FILEOUTPUT = "1";
        private const string DISCOUTPUT = "0";
        private const string DEVICEOUTPUT = "2";

        /// <summary>
        /// These codes differ from the *EXPORTISSELECTED indices. For example, MPEG4 is "6" here
        /// but 2 there, and DV AVI is "0" here but 3 there, so one set cannot stand in for the
        /// other without a mapping. "-1" marks the not-a-file case.
        /// </summary>
        private const string FILETYPE_NOTFILE = "-1";
        private const string FILETYPE_MEPG1 = "1";
        private const string FILETYPE_MEPG2 = "2";
        private const string FILETYPE_MEPG4 = "6";
        private const string FILETYPE_DVCODEAVI = "0";
        private const string FILETYPE_MICROMV = "3";
        private const string FILETYPE_HDV108I = "4";
        private const string FILETYPE_AVCHD108I = "5";
        private const string FILETYPE_DVGATEPLUS = "7";

        /// <summary>
        /// Disc kinds use a "disc" prefix plus a digit. The matching registry codes further down
        /// are bare digits and stop at "5", so "disc6" has no registry counterpart.
        /// </summary>
        private const string DISCTYPE_DVDVIDEO = "disc0";
        private const string DISCTYPE_DVCVR = "disc1";
        private const string DISCTYPE_BDJAVA = "disc2";
        private const string DISCTYPE_BDMV = "disc3";
        private const string DISCTYPE_BDAV = "disc4";
        private const string DISCTYPE_CLICK2DVD = "disc5";
        private const string DISCTYPE_HDMV = "disc6";

        /// <summary>
        /// Device kinds follow the same prefix-plus-digit pattern as disc kinds. Note that the
        /// registry digit for a device is not always the same as this suffix.
        /// </summary>
        private const string DEVICETYPE_PSP = "device0";
        private const string DEVICETYPE_MEMORYSTICK = "device1";
        private const string DEVICETYPE_WALKMAN = "device2";

        // 2008/10/06
        private const string DEVICETYPE_MYLO = "device3";

        /// <summary>
        /// These keys name the progress and dialog windows and are plain lowercase strings.
        /// </summary>
        internal const string FILEEXPORTPROGRESSUI = "fileexportprogressui";
        internal const string MSEXPORTPROGRESSUI = "msexportprogressui";
        internal const string DISCBURNINGPROGRESSUI = "discburningprogressui";
        internal const string MIDFILECREATEDIALOGUI = "midfilecreatedialogui";

        // The Max time update the media information.
        private const uint MAX_TIME_UPDATE_MEDIA_INFORMATION = 80000;
        
        /// <summary>
        /// Codes for the last disc event seen. 0 is the unknown case and 1 to 4 are the concrete
        /// events.
        /// </summary>
        internal const uint LAST_DISC_EVENT_INSERT = 1;
        internal const uint LAST_DISC_EVENT_EJECT  = 2;
        internal const uint LAST_DISC_EVENT_ADD    = 3;
        internal const uint LAST_DISC_EVENT_REMOVE = 4;
        internal const uint LAST_DISC_EVENT_UNKNOWN = 0;


        /// <summary>
        /// Sort codes: 0 means by name and 1 means by date. XML_ATTR_SORT_BY_NAME and
        /// XML_ATTR_SORT_BY_DATE are their text forms for the project XML.
        /// </summary>
        private const int PHOTO_SORT_BYDATE = 1;
        private const int PHOTO_SORT_BYNAME = 0;

        /// <summary>
        /// Only read through the TimeLineExCount property. Nothing in this part of the class writes
        /// it.
        /// </summary>
        private uint m_TimeLineExCount;

        //Disc type registry
        private const string DISCTYPE = "DiscType";
        /// <summary>
        /// Registry codes for disc kinds are bare digit strings "0" to "5", unlike the "discN"
        /// strings above.
        /// </summary>
        private const string DISCTYPE_DVD_VIDEO_REG = "0";
        private const string DISCTYPE_DVD_VR_REG = "1";
        private const string DISCTYPE_BDJ_REG = "2";
        private const string DISCTYPE_BDMV_REG = "3";
        private const string DISCTYPE_BDAV_REG = "4";
        private const string DISCTYPE_CLICK_TO_DVD_REG = "5";

        //Device type registry
        private const string DEVICETYPE = "DeviceType";
        /// <summary>
        /// The device registry digits do not line up with the "deviceN" strings.
        /// DEVICETYPE_MYLO_REG is "2", while "device2" above is DEVICETYPE_WALKMAN.
        /// </summary>
        private const string DEVICETYPE_PSP_REG = "0";
        private const string DEVICETYPE_MEMORY_STICK_REG = "1";
        // 2008/10/06
        private const string DEVICETYPE_MYLO_REG = "2";

        // Key for look up if we have registered to  catch m_wndWaitHook event
        // to make sure we show our main window again after the event is finished.
        private const string MAINWINDOW_KEY = "Exporter_WndWatiHook_Key";
        private const string START_WHITOUT_CTDE = "2";


        // Handle ID for message box. dialog class
        // Look up this class in SPY++ / WIN++ tool to find out more.
        private const string MESSAGE_BOX_HANDLE_ID = "#32770";

        /// <summary>
        /// Registry key name for video mode.
	    // From Common.IF
        /// </summary>
        private const string REG_VIDEOMODE = "VideoMode";

        // Max wait times for update query from MediaUIManager after virtual authoring is finished.
        private const int MAX_WAIT_TIMES = 10;

        // The name of mutex for mid file management.
        private const string NAME_FOR_INTERMEDIATE_FILE_MGR_MUTEX = "The Mutex Name For The Management of Intermediate Files";

        private const ulong SIZE_OF_NOMEDIA = 4700000000;
        private const ulong SIZE_OF_NOMEDIA_BD = 24200000000;
        
        /// <summary>
        /// These are binary units, 1,073,741,824 bytes for a gigabyte, unlike the decimal ONE_GB
        /// below. Example: 2,000,000,000 bytes divided by ONE_GB gives 2, but divided by
        /// ONE_GB_FILE gives 1 in integer math. 1024*1024*1024 still fits in an int, so the
        /// constant expression does not overflow before it is widened to ulong.
        /// </summary>
        private const ulong ONE_GB_FILE = 1024 * 1024 * 1024;
        private const ulong ONE_MB_FILE = 1024 * 1024;
        private const ulong ONE_KB_FILE = 1024;

        /// <summary>
        /// These are decimal units, so results match sizes quoted in powers of ten rather than
        /// powers of 1024.
        /// </summary>
        private const ulong ONE_GB = 1000000000;
        private const ulong ONE_MB = 1000000;
        private const ulong ONE_KB = 1000;

        /// <summary>
        /// Three forms of the project extension: uppercase with the period for comparisons, bare
        /// lowercase without it, and a filter piece starting with "|" so it can follow a
        /// description text.
        /// </summary>
        private const string PROJECTFILETOUPPER = ".VCE";
        private const string PROJECTFILE = @"vce";
        private const string PROJECTFILEFILTER = "|*.vce";

        /// XML info
        private const string XML_ATTR_SORT_BY_DATE = "bydate";

        private const string XML_ATTR_SORT_BY_NAME = "byname";

        /// <summary>
        /// Element and attribute names for the project and content XML. They have no prefix, so
        /// lookups must use the namespace in USE_NAMESPACE.
        /// </summary>
        private const string XML_ELEMENT_APPLICATIONDEFINITION = "applicationDefinition";
        private const string XML_ELEMENT_VCEXML = "vcexml";
        private const string XML_ELEMENT_CONFIG = "config";
        private const string XML_ELEMENT_IMAGESORT = "imageSort";

        private const string XML_ATTR_APPLICATIONDEFINITON = "pelvovanContentExporterProject";
        private const string XML_ATTR_TYPE = "type";
        private const string XML_ATTR_TYPE_MOVIDE = "movie";
        private const string XML_ATTR_IMAGE = "image";
        private const string XML_ATTR_UNIT = "unit";
        private const string XML_ATTR_UNIT_MSEC = "msec";
        /// <summary>
        /// Text forms of the time units. The numeric codes MSEC_UNIT (1) and FRAME_UNIT (0) are
        /// declared near the end.
        /// </summary>
        private const string XML_ATTR_UNIT_FRAME = "frame";

        private const string XML_ELEMENT_SOURCELIST = "sceneList";
        private const string XML_ELEMENT_CONTENTS = "contents";
        private const string XML_ELEMENT_CONTENT = "content";
        private const string XML_ELEMENT_CONTENTINFO = "contentInfo";
        private const string XML_ELEMENT_TITLE = "title";
        private const string XML_ELEMENT_ORIGINALDATETIME = "originalDateTime";
        private const string XML_ELEMENT_MODIFIEDDATETIME = "modifiedDateTime";
        private const string XML_ELEMENT_FILEINFO = "fileInfo";
        private const string XML_ELEMENT_GENERAL = "general";
        private const string XML_ELEMENT_VIDEO = "video";
        private const string XML_ELEMENT_ITEM = "item";
        private const string XML_ELEMENT_SCENE = "scene";

        private const string XML_ATTR_SOURCEPATH = "sourcePath";
        private const string XML_ATTR_INPOINT = "inPoint";
        private const string XML_ATTR_OUTPOINT = "outPoint";
        private const string XML_ATTR_STATE = "state";
        private const string XML_ATTR_THUMBNAILPATH = "thumbnailPath";
        private const string XML_ATTR_DATETIME = "dateTime";
        private const string XML_ATTR_DURATION = "duration";
        private const string XML_ATTR_ASPECTRATIO = "aspectRatio";
        private const string XML_ATTR_ITEMGUID = @"vcmxml://vcmxml/contents/content[@guid=""{0}""]";
        private const string XML_ATTR_TYPE_MOVIEANDIMAGE = "movieAndImage";


        private const string XML_ATTR_NAME = "name";
        /// <summary>
        /// Example: string.Format with 3 gives "Playlist3".
        /// </summary>
        private const string XML_ATTR_VALUE_PLAYLIST = "Playlist{0}";
        private const string XML_ATTR_GUID = "guid";
        /// <summary>
        /// The tray path below embeds the same "application:clicktoDvd:{0}" text, so formatting
        /// both with one value, say 5, makes the tray query select the item whose guid was built
        /// here.
        /// </summary>
        private const string XML_ATTR_LIST_GUID = @"application:clicktoDvd:{0}";
        private const string XML_ATTR_TRAY_GUID = @"vcmxml:///vcmxml/sceneList[@type=""contentTray""]/item[@guid=""application:clicktoDvd:{0}""]";

        /// <summary>
        /// A request template whose default namespace is USE_NAMESPACE. Its empty discInformation
        /// and driveInformation elements are the nodes that XML_NODE_DISCINFO and
        /// XML_NODE_DISCDRIVER locate to fill in attributes such as type, mediaFormat, title,
        /// videoSystem, letter and adjustBitrate.
        /// </summary>
        private const string XML_ELEMENT_OPERATIONLIST =
            @"<operationList xmlns=""http://xmlns.sony.net/pelvovan/vcm"">" +
            @"<operation name=""DiscCreate"">" +
            @"<object sourcePath=""vcmxml:///vcmxml/sceneList""/>" +
            @"<parameters>" +
            @"<discInformation/>" +
            @"<driveInformation/>" +
            @"</parameters>" +
            @"</operation>" +
            @"</operationList>";
        
        /// <summary>
        /// The XPath strings below use the prefix "a". XPath cannot match a default namespace
        /// without a prefix, so "a" must be bound to USE_NAMESPACE before they are evaluated.
        /// </summary>
        private const string NAMESPACE_DEFAULT = "a";
        private const string XML_NODE_DISCINFO = "//a:discInformation";
        private const string XML_NODE_DISCDRIVER = "//a:driveInformation";
        private const string XML_ATTR_DISCTYPE = "type";
        private const string XML_ATTR_MODE = "mediaFormat";
        private const string XML_ATTR_TITLE = "title";
        private const string XML_ATTR_SYSMODE = "videoSystem";
        private const string XML_ATTR_DRIVERLETTER = "letter";
        private const string XML_ATTR_ADJUSTBIT = "adjustBitrate";

        private AuthoringServerResult m_GetDriverListResult;

        private const string TEMUJIN_CTD = "ctode-temp.ctde";
        private const string VCEFORUNITE = "common.vce";
        /// <summary>
        /// Each filter is "description|patterns", with {0} filled by the description. The default
        /// filter is the video and image pattern lists joined. Example: formatting
        /// OPENFILE_FILTER_STRING_ALL with "All" gives "All|*.*", and several filters are joined
        /// with FILE_FILTER_SPLITTOR.
        /// </summary>
        private const string OPENFILE_FILTER_STRING_DEFAULT = "{0}|*.m2t;*.m2ts;*.avi;*.mpg;*.mpeg;*.mp4;*.wmv;*.mmv;*.dvr-ms;*.jpg;*.jpeg;*.tif;*.tiff;*.bmp;*.png;*.gif";
        private const string OPENFILE_FILTER_STRING_VIDEO = "{0}|*.m2t;*.m2ts;*.avi;*.mpg;*.mpeg;*.mp4;*.wmv;*.mmv;*.dvr-ms";
        private const string OPENFILE_FILTER_STRING_IAMGE = "{0}|*.jpg;*.jpeg;*.tif;*.tiff;*.bmp;*.png;*.gif";
        private const string OPENFILE_FILTER_STRING_ALL = "{0}|*.*";
        private const string FILE_FILTER_SPLITTOR = "|";
        private const string CONVERTEDFILEFOLDERLIMITENABLED = "ConvertedFileFolderLimitEnabled";
        private const string CONVERTEDFILEFOLDERLIMITGBYTES = "ConvertedFileFolderLimitGBytes";

	private const string VOLUME    = "Volume" ;    
	private const string MUTING    = "Muting" ;    

        //Registry Name
        private const string OUTPUTTYPE = "OutputType"; 
        private const string PICTURE = "Picture"; 
        /// <summary>
        /// This is the same text as REG_VIDEOMODE, so either constant addresses the same registry
        /// value.
        /// </summary>
        private const string VIDEOMODE = "VideoMode"; 
        private const string FILETYPE = "FileType"; 
        private const string ASSEMBLEFILE = "AssembleFile";
        /// <summary>
        /// This is the same text as SHOW_MENU, so either constant addresses the same registry
        /// value.
        /// </summary>
        private const string SHOWMENU = "ShowMenu"; 
        private const string ASSEMBLEDFILENAME = "AssembledFileName"; 
        private const string FILENAMEENABLED = "FileNameEnabled"; 
        private const string FILENAMEPREFIX = "FileNamePrefix"; 
        private const string FILENAMESTARTNUMBER = "FileNameStartNumber"; 
        private const string AVIASPECTRATIO = "AVIAspectRatio"; 
        private const string AVIAUDIOTYPE = "AVIAudioType";    
        private const string MPEG1BITRATE = "MPEG1Bitrate";    
        private const string MPEG1ASPECTRATIO = "MPEG1AspectRatio"; 
        private const string MPEG1AUDIOTYPE = "MPEG1AudioType";   
        private const string MPEG2BITRATE = "MPEG2Bitrate";    
        private const string MPEG2ASPECTRATIO = "MPEG2AspectRatio";
        private const string MPEG2AUDIOTYPE = "MPEG2AudioType";   
        private const string MPEG2FIELDORDER = "MPEG2FieldOrder";  
        private const string MICROMVAUDIOTYPE = "MICROMVAudioType";
        private const string MICROMVASPECTRATIO = "MICROMVAspectRatio";
        private const string HDVAUDIOTYPE = "HDVAudioType";        
        private const string HDVASPECTRATIO = "HDVAspectRatio";       
        private const string AVCHDBITRATE = "AVCHDBitrate";      
        private const string AVCHDAUDIOTYPE = "AVCHDAudioType";      
        private const string AVCHDASPECTRATIO = "AVCHDAspectRatio";    
        private const string MP4BITRATE = "MP4Bitrate";         
        private const string MP4ASPECTRATIO = "MP4AspectRatio";      
        private const string MP4AUDIOTYPE = "MP4AudioType";       
        private const string DVPPROJECTFILETYPE = "DVPProjectFileType";
        private const string DVPPROJECTFILEOUTPUTFOLDER = "DVPProjectFileOutputFolder"; 
        private const string LAUNCHDVPAFTEREXPORT = "LaunchDVPAfterExport"; 
        private const string DRIVE = "Drive";   
        private const string TITLE = "Title";   
        private const string ADJUSTMENT = "Adjustment"; 
        private const string CTDPROJECTFILETYPE = "CtDProjectFileType"; 
        private const string CTDPROJECTFILEFOLDER = "CtDProjectFileFolder";
        private const string LAUNCHCTDAFTEREXPORT = "LaunchCtdAfterExport"; 
        private const string VIDEOTYPE = "VideoType";      
        private const string VIDEOASPECT = "VideoAspect";  

        private const string PHOTOTYPE = "PhotoType";
        
        /// <summary>
        /// Registry value names for the saved window placement and maximized state.
        /// </summary>
        private const string WINDOWXPOSITION = "WindowXPosition";
         private const string WINDOWYPOSITION = "WindowYPosition";
         private const string WINDOWXSIZE = "WindowXSize";
         private const string WINDOWYSIZE = "WindowYSize";
         private const string WINDOWMAXIMIZED = "WindowMaximized";

        /// <summary>
        /// Environment variable names for a shared profile folder: the first for older systems, the
        /// second for newer ones.
        /// </summary>
        private const string XP_ENVIROMENT_VARIALBLE_PUBLIC = "ALLUSERSPROFILE";
        private const string VISTA_ENVIROMENT_VARIALBLE_PUBLIC = "PUBLIC";
        /// <summary>
        /// Each of these path pieces starts with a backslash, so it can be appended directly to a
        /// folder path without adding a separator.
        /// </summary>
        private const string SONY_COROPRATION_INFOMATION = @"\Sony Corporation\PELVOVAN VP Common\ConvertedFiles";
        private const string SONYCONVERTFOLDER_ERROR = @"\Sony Corporation\PELVOVAN VP Common";
        private const string SONY = @"\Sony";
        private const string CONVERTERFILEFOLDER = @"\ConvertedFiles";
        private const string MANAGEFILENAME = @"\ConvertedFiles.xml";
        private const string CONVERTEDFILEFOLDER = "ConvertedFileFolder";
        private const string TEMPFOLDER = "Temp";
        private const string CONVERTEDFILEMANAGEMENTFILEPATH = "ConvertedFileManagementFilePath";
        private const string OUTPUTFOLDER = "OutputFolder";
        private const string COMBINESEGMENTS = "CombineSegments";

        private const int PIXELWIDTHTOFOUR = 72;
        private const int PIXELWIDTHTOSIXTEEN = 96;

        private const float DVRMS_FRAMERATE = 25;
        /// <summary>
        /// Unit codes: frame is 0, milliseconds 1 and other 3. No constant here takes the value 2.
        /// </summary>
        private const uint MSEC_UNIT = 1;
        private const uint FRAME_UNIT = 0;
        private const uint OTHER_UNIT = 3;

        private const uint ONESECOND = 1000;

        private const uint ONESECOND_NTSC = 1001;
        /// <summary>
        /// Defined from ONESECOND, so a change there carries over to the PAL value.
        /// </summary>
        private const uint ONESECOND_PAL = ONESECOND; 

        /// <summary>
        /// Ends with PROJECTFILETOUPPER, so it passes an uppercase extension check.
        /// </summary>
        private const string VCEXPORTER = "VCEXPORTER.VCE";
        #endregion

        #region Var
        private string[] m_fileArry;
        private int m_videoType;


        /// <summary>
        /// A public field rather than a property, so any holder of the window can replace the hook.
        /// </summary>
        public OnimushaUICommon.IWndWaitHook m_IWndWaitHook;
        private StringLoader stringLoader;
        #endregion

        /// <summary>
        /// A single static slot for the window, shared across all code in this class.
        /// </summary>
        private static MainUI m_MainUI;

        #region Public Property
        public bool IsShowInCheckWindow
        {
            get { return m_isShowInCheckWindow; }
            set { m_isShowInCheckWindow = value; }
        }

        /// <summary>
        /// Acquires the system-wide named mutex that guards intermediate-file management. It
        /// returns true when this window already holds it or has just taken it, and false when the
        /// name is already open elsewhere. Calls do not nest: one UnLockMidFileMgr releases the
        /// lock however many times this returned true.
        /// </summary>
        private bool LockForMidFileMgr()
        {
            // There can be only one instance for this method.
            if (null != m_Mutex)
            {
                // A non-null m_Mutex means this instance already owns the mutex, so it is not
                // requested again.
                return true;
            }

            // Create mutex, try to get its ownership.
            bool bGotOwner = false;
            // With initiallyOwned true, ownership is granted only when the name is newly created.
            // If a handle to the name is already open in any process, the out value is false and
            // the caller does not own it.
            m_Mutex = new Mutex(true, NAME_FOR_INTERMEDIATE_FILE_MGR_MUTEX, out bGotOwner);

            // Return true if owner, no exception occur.
            if (bGotOwner)
            {
                return true;
            }

            // Can not get owner, shoot this mutex and return false.
            m_Mutex = null;
            // Clearing the field keeps UnLockMidFileMgr from calling ReleaseMutex on a mutex it
            // does not own, which would throw.
            return false;
        }
        /// <summary>
        /// Releases only what LockForMidFileMgr acquired. It does nothing when no lock is held, so
        /// extra calls are harmless.
        /// </summary>
        private void UnLockMidFileMgr()
        {
            // There MAY NOT be an instance for this method.
            if (null != m_Mutex)
            {
                // ReleaseMutex must run on the same thread that created the mutex in
                // LockForMidFileMgr, or it throws.
                m_Mutex.ReleaseMutex();
                // Closing drops this handle. The named mutex goes away once no process holds a
                // handle to it.
                m_Mutex.Close();
                // Resetting to null lets the next LockForMidFileMgr create and own a fresh mutex.
                m_Mutex = null;
            }
        }

        public static bool GetIsUseHardEncode()
        {
            return s_IsUseHardEncode;
        }


        /// <summary>
        /// Implements IWin32Window, so this WPF window can be passed as the owner of Windows Forms
        /// dialogs through this handle.
        /// </summary>
        public IntPtr Handle
        {
            get { return myHandle; }
        }

        /// <summary>
        /// The per-format disc export windows are null until created; the first one is also null by
        /// default even without an initializer.
        /// </summary>
        private DiscExportClickToDVDUI m_DiscExportClickToDVDUI ;
        private DiscExportBDMVUI m_DiscExportBDMVUI = null;
        private DiscExportBDAVUI m_DiscExportBDAVUI = null;
        private DiscExportVRUI m_DiscExportVRUI = null;
        private DiscExportVideoUI m_DiscExportVideoUI = null;
        private DiscExportBDJUI m_DiscExportBDJUI = null;

        private CIDiscExporterWrapper m_DiscExporterWrapper;
        /// <summary>
        /// the dialogue window of burning disc and progress of burning disc.
        /// </summary>
        private DiscBurningProgressUI m_BurningWindow;

        /// <summary>
        /// The common disc space checking dialog.
        /// </summary>
        private DiscSpaceCheckingUI m_DiscSpaceCheckingWindow;

        /// <summary>
        /// The PSP export UI.
        /// </summary>
        private PSPExportUI m_MsExportUIPSP;

        // 2008/10/06
        /// <summary>
        /// The Mylo export UI.
        /// </summary>
        private PSPExportUI m_MsExportUIMYLO;
        /// <summary>
        /// The normal memory stick export UI.
        /// </summary>
        private MSExportUI m_MsExportUIMSD;

        /// <summary>
        /// FileExportUI for Mpeg1;
        /// </summary>
        private FileExportUI m_FileExportUIMPEG1 = null;


        /// <summary>
        /// FileExportUI for Mpeg2;
        /// </summary>
        private FileExportUI m_FileExportUIMPEG2 = null;

        /// <summary>
        /// FileExportUI for Mpeg4;
        /// </summary>
        private FileExportUI m_FileExportUIMPEG4 = null;

        /// <summary>
        /// FileExportUI for DVAVI;
        /// </summary>
        private FileExportUI m_FileExportUIDVAVI = null;

        /// <summary>
        /// FileExportUI for MicroMV;
        /// </summary>
        private FileExportUI m_FileExportUIMICROMV = null;

        /// <summary>
        /// FileExportUI for HDV;
        /// </summary>
        private FileExportUI m_FileExportUIHDV = null;

        /// <summary>
        /// FileExportUI for AVCHD;
        /// </summary>
        private FileExportUI m_FileExportUIAVCHD = null;

        /// <summary>
        /// FileExportUI for DVGATEPLUS;
        /// </summary>
        private FileExportDVdatePlusUI m_FileExportUIDVGATE = null;

        /// <summary>
        /// FileExportUI for Mpeg2 Default;
        /// </summary>
        private FileExportUI m_FileExportUIMPEG2Default = null;

        /// <summary>
        /// The disc export wrapper initial completed.
        /// </summary>
        private bool m_DiscWrapperInitialCompleted = false;


        /// <summary>
        /// The disc export wrapper initial failed.
        /// </summary>
        private bool m_DiscWrapperInitialFailed = false;

        /// <summary>
        /// Exposed through InitialFailedPosition so other code can record where disc wrapper
        /// start-up failed.
        /// </summary>
        private uint m_InitialFailedPosition;

        /// <summary>
        /// Identify whether dvgate plus installed, if dvgate plus is not installed，then can not export dvgate+ application;
        /// 
        /// </summary>
        private bool m_isInstalledDVgatePlus = false;

        /// <summary>
        /// Identify whether ctd bd installed；
        /// </summary>
        private bool m_isInstalledCTDBD = false;

        /// <summary>
        /// The install-check flags all start false until something sets them.
        /// </summary>
        private bool m_isInstalledCToD = false;

        private bool m_isInstallMetaDataVideo = false;
        private bool m_isInstallMetaDataBDHDMV = false;
        private bool m_isInstallMetaDataBDJ = false;

        /// <summary>
        /// Per-format flags that mark a disc wrapper set-up as in progress; they start false by
        /// default.
        /// </summary>
        private bool m_bInitializingBdj;
        private bool m_bInitializingDvdVR;
        private bool m_bInitializingBdav;
        /// <summary>
        /// The disc export wrapper is initialling.
        /// </summary>
        private bool m_DiscWrapperIsInitialling = false;

        /// <summary>
        /// Identify whether the DiscWrapperInitialize fonction (not initialize call back)is reply back.
        /// </summary>
        private bool m_UpdateDiscUIFinished = false;


        /// <summary>
        /// The output disc type is changed or not.
        /// </summary>
        internal bool m_isChange = false;


        /// <summary>
        /// the cancel button is canceled or not.
        /// </summary>
        private bool m_isCancel = false;

        /// <summary>
        /// the cancel button is canceled in save begin or not.
        /// </summary>
        private bool m_isCancelInSave = false;

        /// <summary>
        /// Starts true and is exposed read-only through MenuOutOutEnable.
        /// </summary>
        private bool m_menuOutOutEnable = true;

        private bool m_isPhotoListGotFocus = true;

        private bool isStartTemjin = false;

        /// <summary>
        /// A Windows Forms timer ticks on the UI thread's message loop, unlike the System.Timers
        /// timer used for disc events, which fires on a pool thread.
        /// </summary>
        private System.Windows.Forms.Timer m_AnimationTimer;
        private bool m_bAttachNotify;
        private bool m_bCTDVRAvailable;
        private bool m_bOmitDiscEvent;
        private bool m_bShouldExitGetDriveList;
        private bool m_bCanSetStart;
        private bool m_IsHaveImageContent;
        private ListViewDragDropManager dragMgr;
        private bool m_isShowInCheckWindow;
        private bool m_bMediaFileConverted;
        private bool m_bJavaMoudleNotInstalled;
        private AuthoringServerResult m_asInitResult;

        private MainUI.ExporterEventHandler m_exporterEventHandler;
        private MainUI.AspectRatioChangeEventHandler m_aspectRatioChangeHandler;
        private MainUI.ExproterMaterialHandler m_exporterMaterialHandler;
        private MainUI.ExportButtonEnableHandlder m_exportButtonEnableHandler;
        private MainUI.DriverChangeHandler m_driverChangeHandler;
        private System.Windows.Window child;
        private System.Windows.WindowState m_MainWindowState;
        private uint m_iShouldExitGetDriveList;
        private uint m_driverInfoCapability;
        private MainUI.delegateGetDriverList m_getDriverListDelegate;
        private uint m_capability;
        private uint m_index;
        private AuthoringServerResult m_updateMediaInforResult;
        private uint m_curDriveIndex;
        /// <summary>
        /// Disc capacity, used space and estimated space are ulong, so values above 4 GB fit
        /// without overflow.
        /// </summary>
        private ulong m_maxCapacity;
        private ulong m_usedSpace;
        private bool m_estimateVirtualAuthoringTimeResut;
        private discEstimateType m_estimateType;
        private uint m_disctime;
        private bool m_estimateVirtualImageSizeResut;
        private discEstimateType m_estimateImageSizeType;
        private ulong m_estimatedSpace;
        private bool m_bAdjust;
        private AuthoringServerResult m_DestroyAuthoringServerResult;
        private bool m_bCanAppendBdJava;
        private fileConvertType m_workType;
        private discExportType m_discExportType;
        private discExporterErrorCode m_discExportErrorCode;
        private DiscDetailSettingGenerator discGen;
        private int m_indexList;
        private int m_successNumber;
        #endregion

        #region Public Property
        public bool IsCTDVRAvailable
        {
            get { return m_bCTDVRAvailable; }
            set { m_bCTDVRAvailable = value; }
        }

        public bool MenuOutOutEnable
        {
            get { return m_menuOutOutEnable; }
        }

        public bool IsInstalledCTDBD
        {
            get { return m_isInstalledCTDBD; }
        }

        public bool IsInstalledDVgatePlus
        {
            get { return m_isInstalledDVgatePlus; }
        }

        public DiscExportVideoUI DVDVideoUI
        {
            get { return m_DiscExportVideoUI; }
        }

        public DiscExportVRUI DVDVRUI
        {
            get { return m_DiscExportVRUI; }
        }

        public DiscExportBDMVUI BDMVUI
        {
            get { return m_DiscExportBDMVUI; }
        }

        /// <summary>
        /// Unlike the other disc export windows, this one is exposed only inside the class.
        /// </summary>
        private DiscExportBDAVUI BDAVUI
        {
            get { return m_DiscExportBDAVUI; }
        }

        /// <summary>
        /// The setter swaps the whole collection instance instead of changing its items.
        /// </summary>
        public ObservableCollection<MainUIUitility.OutPutItem> OutPutItems
        {
            get { return m_outPutItems; }
            set { m_outPutItems = value; }
        }

        public CIDiscExporterWrapper DiscExporterWrapper
        {
            get { return m_DiscExporterWrapper; }
            set { m_DiscExporterWrapper = value; }
        }

        public DiscBurningProgressUI BurningWindow
        {
            get { return m_BurningWindow; }
            set { m_BurningWindow = value; }
        }

        public JALNOTIAVideoCollection VideoCollection
        {
            get { return m_videoCollection; }
            set { m_videoCollection = value; }
        }

        public JALNOTIAImageCollection ImageCollection
        {
            get { return m_imageCollection; }
            set { m_imageCollection = value; }
        }

        public uint InitialFailedPosition
        {
            get { return m_InitialFailedPosition; }
            set { m_InitialFailedPosition = value; }
        }

        public bool DiscWrapperInitialCompleted
        {
            get { return m_DiscWrapperInitialCompleted; }
            set { m_DiscWrapperInitialCompleted = value; }
        }

        public bool DiscWrapperInitialFailed
        {
            get { return m_DiscWrapperInitialFailed; }
            set { m_DiscWrapperInitialFailed = value; }
        }

        public bool IsStartTemjin
        {
            get { return isStartTemjin; }
            set { isStartTemjin = value; }
        }

        /// <summary>
        /// Reads the registry on every get and never caches the result, so a change to the stored
        /// mode shows up on the next read.
        /// </summary>
        public string VideoMode
        {
            get
            {
                // A missing or unreadable value does not match VIDEO_MODE_PAL, so it falls through
                // to "NTSC".
                string strMode = RegisterEditor.Read(OnimushaType.EXPORTER,
                    OnimushaModule.Common, MainUI.REG_VIDEOMODE);

                if (strMode == MainUI.VIDEO_MODE_PAL)
                {
                    return "PAL";
                }
                else
                {
                    return "NTSC";
                }
            }
        }
        #region TimeLineCount
        public uint TimeLineExCount
        {
            get { return m_TimeLineExCount; }
        }
        #endregion

        /// <summary>
        /// The common disc space checking dialog.
        /// </summary>
        public DiscSpaceCheckingUI DiscSpaceCheckingWindow
        {
            get { return m_DiscSpaceCheckingWindow; }
            set { m_DiscSpaceCheckingWindow = value; }
        }

        public bool CanEstimateForBdj
        {
            get { return m_bCanEstimateForBdj; }
            set { m_bCanEstimateForBdj = value; }
        }

        public bool JavaModuleNotInstalled
        {
            get { return m_bJavaMoudleNotInstalled; }
            set { m_bJavaMoudleNotInstalled = value; }
        }

        // result of first authorinf server's method called.
        public AuthoringServerResult AsInitResult
        {
            get { return m_asInitResult; }
            set { m_asInitResult = value; }
        }


        #endregion





        /// <summary>
        /// The thread used to query the drive list when initializing.
        /// </summary>
        private Thread opAsThread = null;

        /// <summary>
        /// This is null whenever this window does not own the intermediate-file mutex.
        /// LockForMidFileMgr and UnLockMidFileMgr depend on that.
        /// </summary>
        private Mutex m_Mutex = null;

        #region CTD initialize 2008/10/09
        /// <summary>
        /// Null until something creates it. OnOmitDiscEventTimer assumes it is set, because it
        /// calls Stop on it.
        /// </summary>
        private System.Timers.Timer m_OmitDiscEventTimer = null;
        #region Public Property
        public System.Timers.Timer OmitDiscEventTimer
        {
            get { return m_OmitDiscEventTimer; }
        }
        #endregion

        /// <summary>
        /// Runs when the timer elapses, on a thread-pool thread rather than the UI thread. It ends
        /// the period in which disc events are skipped.
        /// </summary>
        private void OnOmitDiscEventTimer(object obj, ElapsedEventArgs args)
        {
            OmitDiscEvent = false;
            // Stopping here makes the timer fire once per Start, even if it was created to repeat.
            m_OmitDiscEventTimer.Stop();
        }

        #endregion
        
    }
}
