/*
 * Drives the page sequence of a window that walks an automatic import-and-burn job through
 * numbered steps. Each status method records the screen in currentPage, sets progressStep, calls
 * UpdateAutoModeProgressStep, builds a fresh page object and navigates FrameConvert to it. Overall
 * progress is carried between the conversion and burning screens through totalProgress,
 * burnDiskAgainFileConvertTotalPro and isFileConvertTotalProAgain, so a repeated burn can show the
 * same total as the first pass. inputType decides which importer is detached once conversion
 * starts and which warnings appear on the finish screen. The window also implements the importer,
 * device and manager callback interfaces listed on the class, so it can be registered as their
 * observer.
 */
using System;
using System.Collections;
using System.Windows;

using ExporterWrapper;
using ImporterWrapper;
using CommonWrapper;

using OnimushaUICommon;
using System.Threading;
using MessageBox = OnimushaUICommon.MessageBox;

namespace AutoMode {
    public partial class AutoModelProgressUI : System.Windows.Window, ILinkCallbackRef, IAnalogCallbackRef, IManagerCallback, IPageExchangeCallback, DiscEventObserverRef, IDeviceObserverRef, IDCFCallback, System.Windows.Forms.IWin32Window {
        //define xml parameters  path.
        private const string xmlName = "CapturingParameter.xml";
        private const string xmlNodePath = "PELVOVAN_VPS/AutoMode";
        private const string xmlAttributeName = "type";
        //define input type.
        private const string Analog = "Analog";
        private const string Disc = "Disc";
        private const string HDD = "HDD";
        private const string Ilink = "iLINK";
        //define output type.
        private const string DVDVideo = "DVDVideo";
        private const string DVDVR = "DVDVR";
        private const string BDAV = "BDAV";
        private const string HDMV = "HDMV";
        private const string BDJ = "BDJ";
        //define backup type.
        private const string captureFromHead = "1";
        /// <summary>
        /// These values start with a drive separator, so they only form a root path once a drive
        /// letter is put in front of them, as in 'E' followed by ":\\BDAV" giving E:\BDAV.
        /// </summary>
        private const string FOLDER_BDAV = ":\\BDAV";
        private const string FOLDER_DVDVR = ":\\DVD_RTAV";
        private const string sonyTempFolderName = "PELVOVAN VP Utilities\\ClicktoDisc\\";
        private const string EXPORTER = "Exporter";
        private const string MEDIAFORMAT = "Format";
        private const string MEDIAADD = "Add";
        private const string ADJUSTBITRATE_NO = "No";
        private const string SYSTEM_INFORMATION_NTSC = "NTSC";
        private const string SYSTEM_INFORMATION_PAL = "PAL";
        private const string VIDEO = "\\Video";
        private const string PHOTO = "\\Photo";
        
        /// <summary>
        /// Named integer values for 0 and 1, kept as plain compile-time constants.
        /// </summary>
        const int zero = 0;
        const int one = 1;

        const uint hundred = 100;
        const uint leastBitrate = 4;    //2006.4.24 For limit bitrate
        const uint initBitrate = 9;
        const uint initAnalogBitrate = 8;
        const uint defaultBitrate = 12;
        const uint DEFAULT_DVD_BITRATE = 9;
        const uint DEFAULT_BD_BITRATE = 12;

        const uint DVAVI_BDAV_BITRATE = 13;  //M
        const uint HDV_BD_BITRATE = 27;

        const uint DRP_MPEG_AUDIO_STREAM_TYPE_AC3 = 5;
        const uint CHANNEL6 = 6;  /* 5.1ch */

        const uint MAX_VIDEO_CONTENTS_DVDVR = 99;
        const uint MAX_VIDEO_CONTENTS_BDAV = 200;
        const uint MIN_VIDEO_VALID_DURATION = 1034;
        const uint VIDEO_OVER_UPPER_LIMIT = 300;

        const int BURN_MAX_TIME = 24;
        const int anaOrIlinkProCeiling = 95;
        const uint MAXPATH = 256;

        const int WIDTH = 714;
        const int HEIGHT = 545;

        const int MIN_CAPTURE_TIME = 1;
        const int MAX_CAPTURE_TIME = 720;
        const int MIN_VOLUME_VALUE = 0;
        const int MAX_VOLUME_VALUE = 100;
        const int SLIDER_SMALL_CHANGE = 1;
        const int SLIDER_LARGE_CHANGE = 10;

        const int MOVIENAMEWIDTH = 270;
        //define device state.
        const int DEVICE_STATE_ON = 257;
        const int DEVICE_STATE_OFF = 258;
        //define capturing state.
        const int CAPTURE_FAILED = 259;
        const int CAPTURE_SUCCESSED = 260;
        //define dv device capture mode.
        const int MMV_MODE = 66;    //defined in ccc_if.h
        const int HDV_MODE = 50;    //defined in ccc_if.h
        const int DV_MODE = 29;     //defined in ccc_if.h
        const int DV_MODE_COV_OFF = 21;     //defined in ccc_if.h , COV of DV capture is off
        //define error type.
        const int ERROR_COPY_PROTECTED = 261;
        const int ERROR_DEVICE_CHANGED = 262;
        const int ERROR_DEVICE_REMOVED = 263;
        const int ERROR_DISK_FULL = 264;
        const int ERROR_OLDDATE = 265;      //Ver.3.0
        const int ERROR_UNKNOWN = 272;
        const int ERROR_STREAM_STOPPED = 273;
        const int ERROR_USER_ABORTED = 274;
        const int ERROR_VIDEO_STREAM_STOPPED = 275;
        const int ERROR_STREAM_NOT_STARTED = 276;
        const int ERROR_FRAME_TOO_MANY_DROPPED = 277;
        const int ERROR_FILE_EXIST = 278;
        const int ERROR_FRAME_TOO_MANY_DROPPED_DASHVR = 279;
        const int ERROR_NTSC_AND_PAL_MIXED = 280;
        const int ERROR_TAPE_END = 281;
        //define camcorder work mode.
        const int CAMMODE_VTR = 288;
        const int CAMMODE_CAMERA = 289;
        const int CAMMODE_UNKNOWN = 290;
        //define tape state.
        const int TAPE_EXSIT = 291;
        const int TAPE_NOT_EXSIT = 292;
        const int TAPE_UNKNOWN = 293;
        const int TAPE_CLEANING = 294;
        //OnNotify type
        const int CAPTURE_FILE_CREATE = 295;
        const int AUTOSTATESTART = 296; //the state of service regard the initialize as one of statements, but control form think start stream process is the starting point.

        const int POWER_PLAY = 513;
        const int POWER_CAPTURE = 514;
        const int POWER_CURRENT = 515;
        const int POWER_PROGRAM = 516;
        const int NORMAL_SIZE = 517;
        const int WIDE_SIZE = 518;
        const int STREAM_START = 519;
        const int STREAM_STOP = 520;
        const int COPUTER_RESUME = 521;
        const int VIDEO_SYSTEM_NTSC = 769;
        const int VIDEO_SYSTEM_PAL = 770;
        const uint MAX_TIME_UPDATE_MEDIA_INFORMATION = 80000;

        private const string VCAutoModeEntrance = "VCAutoModeEntrance.exe";
        private const string STRING_LOADER_KEY = "StringLoaderKey";
        private const string REGEDIT_PATH = "Software\\Sony Corporation\\PELVOVAN VP Common\\General";
        private const string REGEDIT_PATH_EXPORTER = "Software\\Sony Corporation\\PELVOVAN VP Utilities\\1.0\\Exporter\\Common";
        private const string REGEDIT_PATH_LOG = "Software\\Sony Corporation\\PELVOVAN VP Utilities\\1.0\\AutoMode\\Common\\";
        private const string MENU_ID_PREFIX = "{";
        private const string MENU_ID_SUFFIX = "}";
        private const string LOG_NAME = "ClicktoDisc_UI_LOG.txt";
        private const string AUTOMODE_LOG_NAME = "AutoModeLog.txt";
        private const string HDD_FREE_SPACE_CHECK_LOG = "HDDFreeSpaceCheckLogging";
        const ulong DEFAULT_SLITE_SHOW_SIZE = 6000000;

        private const string AUTOMODE_EXIT_SEMAPHORE = "mtAutoModeExit";
        private const string AUTHORINGSERVER_PROCESS_NAME = "AuthoringServerExe";
        private const string BDJAUTHORINGSERVER_PROCESS_NAME = "BDJAuthoringServerExe";

        // Begin of String ID.
        private const string IMP_DP_02_STR_3_1 = "IMP-DP-02_STR_3-1";
        private const string IMP_DP_02_STR_3_2 = "IMP-DP-02_STR_3-2";
        private const string IMP_DP_02_STR_3_3 = "IMP-DP-02_STR_3-3";
        private const string IMP_DP_02_STR_3_4 = "IMP-DP-02_STR_3-4";
        private const string IMP_DP_02_STR_3_5 = "IMP-DP-02_STR_3-5";
        private const string IMP_DP_02_STR_3_6 = "IMP-DP-02_STR_3-6";
        private const string IMP_DP_02_STR_3_7 = "IMP-DP-02_STR_3-7";
        private const string IMP_DP_02_STR_3_8 = "IMP-DP-02_STR_3-8";
        private const string IMP_IC_01_RES_36_1 = "IMP_IC-01_RES_36-1";
        private const string IMP_IC_01_RES_36_2 = "IMP_IC-01_RES_36-2";
        private const string IMP_IC_01_RES_36_3 = "IMP_IC-01_RES_36-3";
        private const string IMP_IC_01_RES_36_4 = "IMP_IC-01_RES_36-4";
        private const string IMP_IC_01_RES_36_5 = "IMP_IC-01_RES_36-5";
        private const string IMP_DP_02_STR_3_9 = "IMP-DP-02_STR_3-9";
        /// <summary>
        /// Static, so one handler is shared by every instance of this window rather than held per
        /// window.
        /// </summary>
        private static DiscBruningEventHandler discBurningHandler;
        /// <summary>
        /// Holds the result of a media-information update, separate from the other
        /// AuthoringServerResult fields declared further down.
        /// </summary>
        private ExporterWrapper.AuthoringServerResult updateMediaInforResult;
        /// <summary>
        /// Every page field starts null and is replaced by a new instance each time its status
        /// method runs. For example, DiskIdentifyStatus assigns diskIdentifyPage, so a field only
        /// refers to the latest page of its kind.
        /// </summary>
        private FileConvertPage fileConvertPage = null;
        private DiskBurningPage diskBurningPage = null;
        private DiskDriveNonePage diskBurningErrorPage = null;
        private DiskIdentifyPage diskIdentifyPage = null;
        private ILinkTapeScanPage iLinkTapeScanPage = null;
        private DiskSpaceErrorPage diskSpaceErrorPage = null;
        private ILinkIdentifyPage iLinkIdentifyPage = null;
        private MediaImportingPage mediaImportingPage = null;
        private AutoModeFinishPage autoModeFinishPage = null;
        private AutoModeCancelPage autoModeCancelPage = null;
        private MultDriveDiskErrorPage multDriveDiskErrorPage = null;
        private SingleDriveDiskErrorPage singleDriveDiskErrorPage = null;
        private DeviceCheckWarningPage deviceCheckWarningPage = null;
        private MultDriveWaitDiskPage multDriveWaitDiskPage = null;
        private AnalogImportStartPage analogImportStartPage = null;
        private SingleDriveWaitDiskPage singleDriveWaitDiskPage = null;
        private MultDriveSelectAddOrFormatPage multDriveSelectAddOrFormatPage = null;
        private MultDriveDiskFormatIdentifyPage multDriveDiskFormatIdentifyPage = null;
        private SingleDriveSelectAddOrFormatPage singleDriveSelectAddOrFormatPage = null;
        private SingleDriveDiskFormatIdentifyPage singleDriveDiskFormatIdentifyPage = null;
        private SingleDiskSpaceErrorPage singleDiskSpaceErrorPage = null;
        private MultDriveDiskSpaceErrorPage multDriveDiskSpaceErrorPage = null;

        uint capability;
        uint capturingTimeSec;
        uint capturingTimeMillisecond;
        uint inputIndex;
        uint tapeLength;
        uint capturingProgressSecond;
        /// <summary>
        /// Read as a percentage by FileConvertStatus and DiskBurningStatus, which only show it when
        /// it lies between 0 and 100. For example, a value of 60 sets the total bar to 60 and the
        /// text to the TOTAL_PROGRESS format with "60".
        /// </summary>
        ulong totalProgress;
        /// <summary>
        /// Set by FileConvertStatus to totalProgress whenever the saved burn-again value is not
        /// used.
        /// </summary>
        ulong totalProgressConvertAgain;
        ulong remainsTime;
        ulong totalTime;
        ulong totalTimeForDisc;
        uint fileConvertTime;
        uint fileBrunTime;
        /// <summary>
        /// Snapshot of totalProgress taken when the conversion screen opens, provided it is within
        /// 0..100.
        /// </summary>
        ulong fileCaptureTotalPro;
        /// <summary>
        /// Snapshot of totalProgress taken when the burning screen opens, with no range check.
        /// </summary>
        ulong fileConvertTotalPro;
        /// <summary>
        /// Total percentage recorded when burning starts from totalProgress. While
        /// isFileConvertTotalProAgain is set, both the conversion and burning screens show this
        /// value instead of totalProgress.
        /// </summary>
        ulong burnDiskAgainFileConvertTotalPro;

        sbyte selectedDriverIndex;
        ulong mediaUsedSpace;
        ulong mediaTotalSpace;
        double mediaVisiableSpace;
        double mediaVisiableSpaceGB;
        ulong virtualImageSize;
        uint estimateVirtualImageSizeBitrate;
        int adjustBitrate;
        bool m_bShowTSUBAKI;
        int videoMode;
        uint useTranscodeOnCapture;
        /// <summary>
        /// Zero versus non-zero selects the second argument passed to
        /// iLinkImporterWrapper.SetCapturingFlag when tape scanning starts.
        /// </summary>
        uint recDateStop = 0;

        ulong appendableDuration = 0;
        ulong iLinkAllFileDuration;
        ulong iLinkShortFileDuration;
        ulong iLinkEffFileDuration;
        int iLinkFileCount = 0;
        int iLinkSplitFileCount = 0;
        int splitCount;
        uint videoNumExist;
        uint videoNumRest;

        bool discError = false;
        bool isCanGetDriverList = false;
        bool isInitVideoDeviceSuccess = false;
        bool isCaptureFromHead;
        bool isiLinkTapeScaning;
        bool isTapeExist;
        bool isRemoved;

        bool isWorkingForAnotherDisc = false;

        bool isAppendDisk;
        bool isBtnAbortEvent = false;
        bool isCanClose = false;
        bool isExceptionClose = false;
        bool isCancellingBurn = false;
        /// <summary>
        /// When true, the finish screen shows the disc-again checkbox but disables it.
        /// </summary>
        bool isAppendDiscLast = false;
        bool isContinueAuthoring = false;
        bool isEstimateVirtualImageSizeOk;
        bool isSetBitrate;
        bool isDiscImportStart = false;
        bool isFileConvertStart = false;
        bool isFileBrunDiscStart = false;
        bool isReleasedResource = false;
        /// <summary>
        /// Switches the conversion and burning screens to the saved
        /// burnDiskAgainFileConvertTotalPro, so their total bars continue from the recorded value
        /// rather than from totalProgress.
        /// </summary>
        bool isFileConvertTotalProAgain = false;
        bool isGetDriverList = false;
        bool isBurningStarted = false;
        bool isSourceDiscDeleted;
        bool isFileCaptureCompleted = false;
        bool isShowedFileCaptureCompleted;
        bool isShowedFileConvertCompleted = false;
        bool isShowedProFinish = false;
        /// <summary>
        /// When true, DiskBurningStatus returns at once and the burning screen is not shown.
        /// </summary>
        bool isAuthoringCompleted = false;
        /// <summary>
        /// Result of the last HddSizeCheck made by ILinkTapeScanStatus. False stops that method
        /// before any page change.
        /// </summary>
        bool isOKHddSizeCheck = false;
        /// <summary>
        /// Together with a DVD_VR target, this makes the finish screen warn about skipped small
        /// files for iLink input.
        /// </summary>
        bool hasIlinkSmallFile = false;
        bool isBDJGetDriveInfo = false;     // Used for BDJ only. See comments in TimerGetBDJDriveInfo() for explanation.
        /// <summary>
        /// Makes the finish screen check the Dolby Digital license and show the downmix notice when
        /// the check fails.
        /// </summary>
        bool hasDolby51File = false;
        /// <summary>
        /// Makes the finish screen show the dropped-packet notice for iLink input.
        /// </summary>
        bool isDroppedFrames = false;
        /// <summary>
        /// Enables the discontinuous-video warning on the finish screen for iLink input when more
        /// than one file was captured.
        /// </summary>
        bool isCaptureSplit = false;
        bool isMaterialAddFileError = false;
        bool isShortFileDuration = false;
        bool isDestroyAuthoring = false;
        bool isAnalogNotifyErrorInfo = false;
        bool isExportLogFile = false;
        bool isHddSizeChecked = false;     // for TR001089814

        bool isUpdateMediaInformationAsync = false;

        string opusName;
        string menuID;
        string categoryID;
        string sonyTempPath;
        string deviceCheckWarningInfo;
        string tempPath;//暂存文件
        /// <summary>
        /// Single drive letter, as opposed to the string paths held in the fields around it.
        /// </summary>
        char selectedDriver;
        char changedDriver;
        string VCAutoModeEntranceFullFile = null;

        ArrayList driverList;
        /// <summary>
        /// Selects the importer to detach in FileConvertStatus, the wait-disc text in
        /// SingleDriveWaitDiskStatus and the warnings in AutoModeFinishStatus.
        /// </summary>
        ImportType inputType;
        discExportType outputType;
        fileConvertType fileConvertWorkType;
        discEstimateType estimateType;

        AuthoringServerResult selectDriveResult;
        AuthoringServerResult getMediaStatusResult;
        AuthoringServerResult getMediaTypeResult;
        AuthoringServerResult getDriverListResult;
        AuthoringServerResult authoringServerInitResult;
        AuthoringServerManager authoringServerManager;

        videoDeviceHdvMode hdvMode;

        System.Timers.Timer capturingProgressTimer;
        System.Timers.Timer showProFinishTimer;
        System.Timers.Timer showFileConvertCompletedTimer;
        System.Timers.Timer showFileCaptureCompletedTimer;
        System.Timers.Timer getBDJDriveInfoTimer;   

        /// <summary>
        /// Records which screen is showing. Each status method sets it before navigating, and
        /// BDJFailed reuses the DiskDriveNone value.
        /// </summary>
        AutoModeCurrentPage currentPage;
        ErrorCode analogErrorCode;
        DiscSizeEstimate discSizeEstimate;
        DiscSizeEstimate.ConvertTo convertTo;
        ParameterInput parameterInput;
        videoSystem videoSystemModeFile;
        videoSystem videoSystemModeBurning;
        StringLoader stringLoader;
        CILinkImporterWrapper iLinkImporterWrapper;
        IDiscImporterWrapper discImporter;
        CVirtualWndWrapper virtualWnd;
        CAnalogDeviceImporterWrapper analogImporter;
        CIDCFImporterWrapper dcfImporter;
        DiscToDiscUI.DiscImportInitInfo discImportInfo;         // Save the DTD input device search result.
        System.Diagnostics.TextWriterTraceListener listener;
        System.Threading.Thread convertMediaFileThread;

        /// <summary>
        /// Collects conversion errors, kept separate from the progress fields above.
        /// </summary>
        FileConvertErrorCollection fileConvertErrorCollection;

        System.IO.FileInfo[] videoFileInfoList;
        bool bEstimatingAuthoringTime = false;
        uint videoCount;

        System.Windows.Thickness m_normalGrid5Magin;
        System.Windows.Thickness m_normalGrid6Magin;
        System.Windows.Thickness m_normalGrid7Magin;

        bool m_bCurrentCancel = false;

        /// <summary>
        /// Named layout elements of the window. Grid1 through Grid7 each pair a start image and an
        /// end image with a text label, one group per progress step.
        /// </summary>
        internal System.Windows.Controls.Grid LayoutRoot;
        internal System.Windows.Controls.Grid Very_Bottom;
        internal System.Windows.Controls.Border borderHide;
        internal System.Windows.Shapes.Rectangle Dark_Line1;
        internal System.Windows.Controls.Button btnAbort;
        internal System.Windows.Controls.Button btnNext;
        internal System.Windows.Controls.Grid Right_Pane;
        internal System.Windows.Controls.Frame FrameConvert;
        internal System.Windows.Controls.Grid Left_Pane;
        internal System.Windows.Controls.Border partline;
        internal System.Windows.Controls.Grid Grid7;
        internal System.Windows.Controls.Image imageStart7;
        internal System.Windows.Controls.Image imageEnd7;
        internal System.Windows.Controls.TextBlock txtStop;
        internal System.Windows.Controls.Grid Grid6;
        internal System.Windows.Controls.Image imageStart6;
        internal System.Windows.Controls.Image imageEnd6;
        internal System.Windows.Controls.TextBlock txtFinish;
        internal System.Windows.Controls.Grid Grid5;
        internal System.Windows.Controls.Image imageStart5;
        internal System.Windows.Controls.Image imageEnd5;
        internal System.Windows.Controls.TextBlock txtDiskDone;
        internal System.Windows.Controls.Grid Grid4;
        internal System.Windows.Controls.Image imageStart4;
        internal System.Windows.Controls.Image imageEnd4;
        internal System.Windows.Controls.TextBlock txtFileConvert;
        internal System.Windows.Controls.Grid Grid3;
        internal System.Windows.Controls.Image imageStart3;
        internal System.Windows.Controls.Image imageEnd3;
        internal System.Windows.Controls.TextBlock txtImageInput;
        internal System.Windows.Controls.Grid Grid2;
        internal System.Windows.Controls.Image imageStart2;
        internal System.Windows.Controls.Image imageEnd2;
        internal System.Windows.Controls.TextBlock txtInputReady;
        internal System.Windows.Controls.Grid Grid1;
        internal System.Windows.Controls.Image imageStart1;
        internal System.Windows.Controls.Image imageEnd1;
        internal System.Windows.Controls.TextBlock txtDiskReady;
        internal System.Windows.Controls.Border borderPlayerWindow;
        #region Method

        /// <summary>
        /// Shows the disc-identify screen at step 1 and clears the burn state by passing false,
        /// where DiskBurningStatus passes true. Any exception ends the method silently, so later
        /// steps are skipped.
        /// </summary>
        private void DiskIdentifyStatus()
        {
            try{
                SetDiscBrunStatus(false);
                currentPage = AutoModeCurrentPage.DiskIdentifyWindow; //Ver.4.3
                progressStep = AutoModeProStep.STEP1;
                UpdateAutoModeProgressStep();
                diskIdentifyPage = new DiskIdentifyPage();
                this.FrameConvert.Navigate(diskIdentifyPage);
            }catch{
            }

        }

        /// <summary>
        /// Shows the iLink identify screen at step 2 with a new ILinkIdentifyPage.
        /// </summary>
        private void ILinkIdentifyStatus()
        {
            try{
                currentPage = AutoModeCurrentPage.ILinkIdentifyWindow;
                progressStep = AutoModeProStep.STEP2;
                UpdateAutoModeProgressStep();
                iLinkIdentifyPage = new ILinkIdentifyPage();
                this.FrameConvert.Navigate(iLinkIdentifyPage);
            }catch{
            }
        }

        /// <summary>
        /// Shows the device-check warning at step 2. It copies deviceCheckWarningInfo into the page
        /// text before navigating, so the text is present when the page appears.
        /// </summary>
        private void DeviceCheckWarningStatus()	//Ver.4.0
        {
            try{
                currentPage = AutoModeCurrentPage.DeviceCheckWarningWindown;
                progressStep = AutoModeProStep.STEP2;
                UpdateAutoModeProgressStep();
                deviceCheckWarningPage = new DeviceCheckWarningPage();
                // Whatever string was last stored in deviceCheckWarningInfo is shown here; if it
                // is null, the text box gets null.
                deviceCheckWarningPage.txtComment.Text = deviceCheckWarningInfo;
                this.FrameConvert.Navigate(deviceCheckWarningPage);
            }catch{
            }
        }
 

        /// <summary>
        /// Starts an iLink tape scan. It checks disk space first, then switches to the scan screen,
        /// sets the capture flags and asks the importer to begin scanning. Only a successful start
        /// marks isiLinkTapeScaning.
        /// </summary>
        private void ILinkTapeScanStatus()
        {
            try{
                // The space check comes first. If it fails, the method returns before the page,
                // step or capture flags change, and the previous screen stays visible.
                isOKHddSizeCheck = HddSizeCheck();
                if (!isOKHddSizeCheck)
                {
                    return;
                }
                //Ver.3.0
                estimateVirtualImageSizeBitrate = GetVirtualImageSizeBitrate();

                currentPage = AutoModeCurrentPage.TapeScanWindow;
                progressStep = AutoModeProStep.STEP2;
                UpdateAutoModeProgressStep();
                iLinkTapeScanPage = new ILinkTapeScanPage();
                this.FrameConvert.Navigate(iLinkTapeScanPage);
                
                //如果是磁带开始录制 设置 iLinkService 录制开始的标志
                if(isCaptureFromHead){
                    // The four branches map the flags directly. Capturing from the head with
                    // recDateStop 0 passes (true, false), and a non-zero recDateStop passes (true,
                    // true). Without head capture the same rule gives (false, false) or (false,
                    // true).
                    if (recDateStop == 0)
                        iLinkImporterWrapper.SetCapturingFlag(true, false);
                    else
                        iLinkImporterWrapper.SetCapturingFlag(true, true);
                } 
                else {
                    if (recDateStop == 0)
                        iLinkImporterWrapper.SetCapturingFlag(false, false);
                    else
                        iLinkImporterWrapper.SetCapturingFlag(false, true);
                }

                // The scan flag is set only when StartScanningTape returns true. On false the scan
                // page stays shown, but isiLinkTapeScaning keeps its previous value.
                bool result = iLinkImporterWrapper.StartScanningTape();
                if (result)
                {
                    isiLinkTapeScaning = true;
                }
                else
                {
                    return;
                }
            }catch{
            }

        }

        /// <summary>
        /// Shows the conversion screen at step 4, starts the authoring-time estimate, fills the
        /// progress bars and then detaches this window from the importer that fed the earlier
        /// steps.
        /// </summary>
        private void FileConvertStatus()
        {
            try{
                currentPage = AutoModeCurrentPage.FileConvert;
                progressStep = AutoModeProStep.STEP4;
                UpdateAutoModeProgressStep();
                fileConvertPage = new FileConvertPage();
                this.FrameConvert.Navigate(fileConvertPage);
                // The page's controls are adjusted after Navigate, on the same page instance that
                // was just navigated to.
                fileConvertPage.useTSUBAKI.Visibility = System.Windows.Visibility.Collapsed;
                fileConvertPage.proFileConvert.Minimum = 0;
                fileConvertPage.proFileConvert.Maximum = 100;
                fileConvertPage.txtCurrentProp.Text = String.Format(StringLoaderManager.FILE_CONVERT_PROGRESS, 0);

                // Runs synchronously in this method despite its name, so the total bar is filled
                // only after it returns.
                EstimateVirtualAuthoringTimeThreadFun();
                fileConvertPage.proTotalFileConvert.Minimum = 0;
                fileConvertPage.proTotalFileConvert.Maximum = 100;
                // Records totalProgress as the capture total before deciding which value the total
                // bar shows.
                if( (totalProgress>=0) && (totalProgress<=100) )
                {
                    fileCaptureTotalPro = totalProgress;
                }
                // On a repeated burn, the saved burn-again percentage wins. Otherwise
                // totalProgress is shown and also copied into totalProgressConvertAgain. For
                // example, a saved value of 40 with the flag set shows 40 even when totalProgress
                // is 0.
                if (isFileConvertTotalProAgain && (burnDiskAgainFileConvertTotalPro >= 0) && (burnDiskAgainFileConvertTotalPro <= 100))
                {
                    fileConvertPage.proTotalFileConvert.Value = burnDiskAgainFileConvertTotalPro;
                    fileConvertPage.txtTotalProp.Text = String.Format(StringLoaderManager.TOTAL_PROGRESS, burnDiskAgainFileConvertTotalPro.ToString());
                }
                else if ((totalProgress >= 0) && (totalProgress <= 100))
                {
                    totalProgressConvertAgain = totalProgress;
                    fileConvertPage.proTotalFileConvert.Value = totalProgress;
                    fileConvertPage.txtTotalProp.Text = String.Format(StringLoaderManager.TOTAL_PROGRESS, totalProgress.ToString());
                }
                // Once conversion begins, the source importer no longer needs this window as an
                // observer. Analog input uninitializes its device, disc and HDD input detach the
                // disc observer, HDV files detach both the copy and power observers, and iLink
                // detaches notifications.
                switch (inputType)
                {
                    case ImportType.Analog://模拟
                        analogImporter.UninitializeAnalogDevice();
                        break;
                    case ImportType.HDD:
                    case ImportType.Disc:
                        discImporter.DetacheObserver(this);
                        break;
                    case ImportType.HDVFile:
                        dcfImporter.CopyDetatchObserver(this);
                        dcfImporter.DetachPowerObserver(this);
                        break;
                    case ImportType.iLink: //DV
                        // Only iLink input is null-checked here. The other importers are used
                        // directly for their input types.
                        if (iLinkImporterWrapper != null)
                        {
                            iLinkImporterWrapper.DetachNotify();
                        }
                        break;
                    default:
                        break;
                }
            }catch{
            }
        }
        /// <summary>
        /// Shows the finish screen at step 7. It resets the abort, cancel and continue flags, sets
        /// up the disc-again checkbox and then shows the notices that apply to the input type and
        /// to Dolby 5.1 content.
        /// </summary>
        private void AutoModeFinishStatus()
        {
            try{
                currentPage = AutoModeCurrentPage.AutoModeFinish;
                progressStep = AutoModeProStep.STEP7;
                UpdateAutoModeProgressStep();
                // These flags are cleared before the page is built, so a later run does not start
                // with a stale abort, cancel or continue state.
                isBtnAbortEvent = false;
                isCancellingBurn = false;
                isContinueAuthoring = false;
                autoModeFinishPage = new AutoModeFinishPage(this);
                // For the AVCHD and the two BD-from-HD targets, the disc-again checkbox is hidden.
                // For other targets it is visible and enabled unless isAppendDiscLast is set.
                if (selectedMediaType == ExportType.DVDAVCHD || selectedMediaType == ExportType.BD_CREATE_FROM_HD
                    || selectedMediaType == ExportType.BD_RE_CREATE_FROM_HD)
                {
                    autoModeFinishPage.chkDiscAgain.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    autoModeFinishPage.chkDiscAgain.Visibility = System.Windows.Visibility.Visible;
                    if (isAppendDiscLast)
                    {
                        autoModeFinishPage.chkDiscAgain.IsEnabled = false;
                    }
                    else
                    {
                        autoModeFinishPage.chkDiscAgain.IsEnabled = true;
                    }
                }
                // The page is shown before any message box, so the notices appear over the finish
                // screen.
                this.FrameConvert.Navigate(autoModeFinishPage);
                switch (inputType)
                {
                    case ImportType.iLink:
                        if (isDroppedFrames)
                        {
                            // The window is activated before each message box so the dialog comes
                            // up with this window in front.
                            this.Activate();
                            MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_FOR_DROP_PACKET, MessageBoxManager.MES_TITLE,
                                MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        // The discontinuous-video warning needs more than one captured file and a
                        // split capture. It then appears when splitCount exceeds 1, or else only
                        // when every file was split. For example, with 3 files and splitCount 1,
                        // an iLinkSplitFileCount of 3 shows the warning and 2 does not.
                        if (iLinkAllFileList.Count > 1 && isCaptureSplit)
                        {
                            if (splitCount > 1)
                            {
                                this.Activate();
                                MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_FOR_DISCONTINUOUS_VIDEO, MessageBoxManager.MES_TITLE,
                                   MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                            else
                            {
                                if (iLinkSplitFileCount == iLinkAllFileList.Count)
                                {
                                    this.Activate();
                                    MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_FOR_DISCONTINUOUS_VIDEO, MessageBoxManager.MES_TITLE,
                                       MessageBoxButton.OK, MessageBoxImage.Warning);
                                }
                            }
                        }
                        // This notice applies only to DVD_VR targets that had small iLink files.
                        if (selectedMediaType == ExportType.DVD_VR && hasIlinkSmallFile)
                        {
                            this.Activate();
                            MessageBox.Show(MessageBoxManager.OMK_SKIP_BURNING_LESS_THAN_TWO_MB, MessageBoxManager.MES_TITLE,
                               MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        break;
                    case ImportType.HDVFile:
                    case ImportType.HDD:
                    case ImportType.Disc:
                        // HDV file, HDD and disc inputs share one notice, driven by the flag saved
                        // in discImportInfo during the device search.
                        if (discImportInfo.isShowTwoMBMessage)
                        {
                            this.Activate();
                            MessageBox.Show(MessageBoxManager.EXP_MES_CANNOT_BURN_LESS_THAN_TWO_MB_DVD_DR, MessageBoxManager.MES_TITLE,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        break;
                    default:
                        break;

                }
                // The license is checked only when 5.1 content was found. An information notice is
                // shown only if the check reports no license.
                if (this.hasDolby51File)
                {
                    CDolbyDigitalLicenseWrapper dolbyLic = new CDolbyDigitalLicenseWrapper();
                    // A new license wrapper is created for each check and not kept afterwards.
                    if (!dolbyLic.IsLicenseOK())
                    {
                        this.Activate();
                        MessageBox.Show(MessageBoxManager.OMK_DOWNMIX_STEREO, MessageBoxManager.MES_TITLE,
                            MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }catch{
            }
        }

        /// <summary>
        /// Shows the burning screen at step 5, unless authoring has already completed. It sets the
        /// burn state, stops the disc watcher, resets the current bar to 0 and fills the total bar.
        /// </summary>
        private void DiskBurningStatus()
        {
            try{
                // Returning here leaves the current screen, step and burn state untouched.
                if(isAuthoringCompleted)
                {
                    return;
                }
                // The burn state is set before the disc watcher stops, and both happen before the
                // page is built.
                SetDiscBrunStatus(true);
                currentPage = AutoModeCurrentPage.DiskBurning;	//Ver.4.3
                // The watcher is stopped only after the early return, so a completed job leaves it
                // running.
                authoringServerManager.StopDiscWatcher();
                progressStep = AutoModeProStep.STEP5;
                UpdateAutoModeProgressStep();
                diskBurningPage = new DiskBurningPage();
                diskBurningPage.proDiskDone.Minimum = 0;
                diskBurningPage.proDiskDone.Maximum = 100;
                diskBurningPage.proDiskDone.Value = 0;
                diskBurningPage.txtCurrentProp.Text = String.Format(StringLoaderManager.DISK_BURNING_PROGRESS, (0).ToString());

                diskBurningPage.proTotalDiskDone.Minimum = 0;
                diskBurningPage.proTotalDiskDone.Maximum = 100;
                // Records totalProgress with no range check, unlike the display branches below.
                fileConvertTotalPro = totalProgress;
                // Mirrors FileConvertStatus. The saved value is used when the burn-again flag is
                // set; otherwise totalProgress is shown and stored as the burn-again value. For
                // example, a totalProgress of 70 here becomes the 70 shown again on a later burn.
                if (isFileConvertTotalProAgain && (burnDiskAgainFileConvertTotalPro >= 0) && (burnDiskAgainFileConvertTotalPro <= 100))
                {
                    diskBurningPage.proTotalDiskDone.Value = burnDiskAgainFileConvertTotalPro;
                    diskBurningPage.txtTotalProp.Text = String.Format(StringLoaderManager.TOTAL_PROGRESS, burnDiskAgainFileConvertTotalPro.ToString());
                }
                else if ((totalProgress >= 0) && (totalProgress <= 100))
                {
                    burnDiskAgainFileConvertTotalPro = totalProgress;
                    diskBurningPage.proTotalDiskDone.Value = totalProgress;
                    diskBurningPage.txtTotalProp.Text = String.Format(StringLoaderManager.TOTAL_PROGRESS, totalProgress.ToString());
                }
   
               // All bar values and texts are set before Navigate, so the page first appears
               // already filled.
               this.FrameConvert.Navigate(diskBurningPage);
            }catch{
            }

        }

        /// <summary>
        /// Shows the no-drive screen at step 1 and turns the abort button into a close button.
        /// </summary>
        private void DiskDriveNoneStatus()
        {
            try{
                currentPage = AutoModeCurrentPage.DiskDriveNone;
                progressStep = AutoModeProStep.STEP1;
                UpdateAutoModeProgressStep();
                // Replacing the button text changes only its label. What the click does is decided
                // elsewhere.
                btnAbort.Content = StringLoaderManager.BUTTON_TEXT_CLOSE;
                diskBurningErrorPage = new DiskDriveNonePage();
                this.FrameConvert.Navigate(diskBurningErrorPage);
            }catch{}
        }
        /// <summary>
        /// Same screen and step as DiskDriveNoneStatus, including the DiskDriveNone page value. The
        /// only differences are that the page is built with true and the result is still stored in
        /// diskBurningErrorPage.
        /// </summary>
        private void BDJFailed()
        {
            try
            {
                currentPage = AutoModeCurrentPage.DiskDriveNone;
                progressStep = AutoModeProStep.STEP1;
                UpdateAutoModeProgressStep();
                btnAbort.Content = StringLoaderManager.BUTTON_TEXT_CLOSE;
                diskBurningErrorPage = new DiskDriveNonePage(true);
                this.FrameConvert.Navigate(diskBurningErrorPage);
            }
            catch
            { }
        }
        /// <summary>
        /// Ejects the drive and shows the single-drive wait screen at step 1, with a prompt chosen
        /// by the input type.
        /// </summary>
        private void SingleDriveWaitDiskStatus()
        {
            try{
                // Ejection is requested before the page changes. If Eject throws, the catch ends
                // the method and the wait screen is not shown.
                authoringServerManager.Eject();
                currentPage = AutoModeCurrentPage.SingleDriveWaitDisk;
                progressStep = AutoModeProStep.STEP1;
                UpdateAutoModeProgressStep();
                singleDriveWaitDiskPage = new SingleDriveWaitDiskPage();
                // Analog input gets one prompt and every other input type gets the other. Both are
                // loaded by ID through stringLoader.
                if (inputType == ImportType.Analog)
                {
                    singleDriveWaitDiskPage.txtComment.Text = stringLoader.GetString("IMP-DP-01_STR_2-2");
                }
                else
                {
                    singleDriveWaitDiskPage.txtComment.Text = stringLoader.GetString("IMP-DP-01_STR_2-1");
                }
                this.FrameConvert.Navigate(singleDriveWaitDiskPage);
            }
            catch{
            }
        }
        
        #endregion


    }
}
