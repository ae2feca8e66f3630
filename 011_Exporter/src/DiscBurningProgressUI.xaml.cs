/*
 * Drives a disc-export progress window through its steps: preparing, file conversion, image
 * creation, writing and completion. It reacts both to button clicks and to callbacks from the
 * conversion engine, the authoring server and the drive watcher. Callbacks that arrive off the UI
 * thread are re-posted through the Dispatcher, and m_WorkState records the current step so that
 * cancel, close, power and disc events know what to undo. Showing the window either starts a
 * conversion at once or defers ProcessUIVisibleChanged, which checks the inserted media and then
 * converts or resumes authoring. FileConvertCompleted then checks disc space and starts recording,
 * and the progress callbacks swap the pages in fraConvert. Many boolean fields carry state between
 * these steps and are reset when the window is shown or hidden.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Threading;
using Exporter.MainUIUitility;
using ExporterWrapper;
using OnimushaUICommon;
using System.IO;

namespace Exporter
{
    /// <summary>
    /// Interaction logic for DiscBurningProgressUI.xaml
    /// </summary>
    public partial class DiscBurningProgressUI : Window,
        IDiscExportConvertCallbackRef,
        IAuthoringServerCallbackRef,
        IDeviceChangeNotifyRef
    {
        /// <summary>
        /// Name of a system-wide wait handle that FileConvertCompleted opens with
        /// EventWaitHandle.OpenExisting. A handle with exactly this name must already exist, or the
        /// open throws and that method's catch ends it before any recording starts.
        /// </summary>
        const string GETDRIVEREVENTWAITHANDLE = "getdrivereventwaithandle"; 
        const uint MEDIA_INFORMATION_UPDATE_TIME = 80000;//update mideaInformation every 80 seconds;
        /// <summary>
        /// Appended to m_SelectedDisc, which holds only a drive letter: with "E" the path becomes
        /// "E:\BDAV". CheckDiskError and CheckBdavBdrAdd test whether that folder exists to decide
        /// whether a BD disc already carries BDAV content and is being appended to.
        /// </summary>
        const string FOLDER_BDAV = @":\BDAV";
        /// <summary>
        /// Written into both percent fields of the writing page when AuthoringCompleted reports a
        /// finished burn.
        /// </summary>
        const string MAX_PROGRESS_PERCENT = "100%";
        /// <summary>
        /// The three writing modes are compared with WrittingMode. Format and FormatIsChecked make
        /// CheckDiskSpace ignore used space and make EraseDiscQuickly erase a DVD-RW. Add makes a
        /// cancel set m_bShouldOmitInsert and makes CheckProgramNumber read the existing program
        /// count from the disc.
        /// </summary>
        const string WRITING_MODE_FORMAT = "Format";
        const string WRITING_MODE_FORMAT_IS_CHECKED = "FormatIsChecked";
        const string WRITING_MODE_ADD = "Add";
        /// <summary>
        /// Program limit CheckProgramNumber applies to a DVD-RW that is written fresh rather than
        /// appended to.
        /// </summary>
        const uint MAX_DVD_VR_CONTENT = 99;
        /// <summary>
        /// BDAV program limit. In Add mode, when the server count fails, the allowance becomes this
        /// minus the .m2ts files already on the disc: with 150 files, 50 remain.
        /// </summary>
        const uint MAX_BDAV_CONTENT = 200;
        /// <summary>
        /// Extra initialization attempts that AuthoringFailed makes before the main window's first
        /// setup completes. With 1, the first failure triggers one retry and later failures only
        /// return. The InitializeTimes setter resets the counter.
        /// </summary>
        const int MAX_INITIALIZE_TIME = 1;

        /// <summary>
        /// Index of the file last reported by FileConvertNotifyProcess; -1 means none yet. The
        /// comparison with the uint index is done in long, so -1 never matches and the first
        /// report, index 0, counts as a change of file.
        /// </summary>
        private int m_index = -1;
        /// <summary>
        /// Starts a new file's indicator check. It stays true until a report for the current file
        /// arrives with bUseTSUBAKI set; m_bShowTSUBAKI is then latched true until the index
        /// changes.
        /// </summary>
        bool m_bFileChanged = true;
        bool m_IsCancelling = false;
        /// <summary>
        /// Simulated single-file percentage that OnTimeToUpdate advances for the copy and
        /// video-making kinds, which get no per-file progress after conversion.
        /// </summary>
        int convertProgress;
        bool m_bShowTSUBAKI=false;
        /// <summary>
        /// Created anew in AuthoringCompleted for each finished burn; its Tick handler stops it, so
        /// it fires once.
        /// </summary>
        System.Windows.Forms.Timer m_showCompletedTimer;

        /// <summary>
        /// Set once the writing page or the conversion page has been navigated to for this run. The
        /// first progress report creates the page and later reports only update it.
        /// </summary>
        bool m_WritingUIIsShowed = false;
        bool m_FileConvertUIIsShowed = false;
        /// <summary>
        /// Started when OnClosingUI refuses a close. After 100 ms OnTimer runs OnClickStatus,
        /// outside the Closing event, so a window close goes through the same confirm-and-cancel
        /// path as the status button.
        /// </summary>
        System.Windows.Forms.Timer m_WaitTimer;
        /// <summary>
        /// Auto-reset and created signalled. TakeDiskEvent takes it without waiting, and each disc
        /// handler releases it in its finally block, so only one insert or eject handler works at a
        /// time.
        /// </summary>
        EventWaitHandle DiskEventHandle = new EventWaitHandle(true, EventResetMode.AutoReset);

        DiscBuringFileConvert m_FileConvertUI;
        DiscBuringDiskWritting m_DiskWrittingUI;
        DiscBuringImageCreate m_ImageCreateUI;
        DiscBuringInitConfig m_InitConfig;

        /// <summary>
        /// Taken from MainUI the first time the window is shown. AuthoringFailed sets it to null
        /// after certain errors so that the next show takes MainUI's wrapper again.
        /// </summary>
        private CIDiscExporterWrapper m_DiscExporterWrapper;
        private fileConvertType m_WorkType;
        private MainUI m_MainUI;
        /// <summary>
        /// Drive letter of the target disc, without colon; combined with FOLDER_BDAV to build paths
        /// on the disc.
        /// </summary>
        string m_SelectedDisc = "";
        string m_WrittingMode = "";
        StringLoader stringLoader;


        /// <summary>
        /// Current step of the export. Cancel, close, power and disc-event handlers switch on it to
        /// decide what to stop.
        /// </summary>
        WorkState m_WorkState = WorkState.Completed;
        bool m_NoPower = false;
        /// <summary>
        /// Set from outside the class. When the finished state is acknowledged, it makes
        /// OnClickStatus launch the follow-on tool or start another disc instead of closing.
        /// </summary>
        bool m_StartClickIsChecked = false;
        /// <summary>
        /// While false, OnClosingUI refuses a window close and routes it through OnClickStatus. The
        /// completion and cancel paths set it true.
        /// </summary>
        bool m_NeedClose = false;
        DiscBuringComplete m_DiscBuringCompleteUI;
        /// <summary>
        /// Media type from the latest media query. CheckDiskError uses it, and OnClickStatus uses
        /// it to choose the rewritable wording of the abort question.
        /// </summary>
        MediaType m_newMediaType;
        string m_ApplicationTitle = "";
        /// <summary>
        /// True while the window is hidden. The finally blocks of AuthoringCompleted and
        /// AuthoringFailed re-enable MainUI's hook window only then.
        /// </summary>
        bool m_isMainUIHandle = true;
        /// <summary>
        /// True after the user chose to burn another disc. The start paths then call
        /// ContinueAuthoring on the already converted output instead of converting again; for the
        /// PS BDAV kind they start the BDJ recording again.
        /// </summary>
        bool m_IsWorkingForAnotherDisc = false;
        /// <summary>
        /// Media status from the latest query. On hide it is compared with the stored drive entry
        /// to decide whether MainUI rebuilds its drive list.
        /// </summary>
        MediaStatus m_newMediaStatus = MediaStatus.MS_UNKNOWN;
        DiscFileConvertToDVD m_fileExportFileConvert;
        System.Windows.Forms.Timer m_ProgressTimer;
        /// <summary>
        /// Set when a finished disc is ejected without burning another. The next eject event then
        /// re-initializes the authoring wrapper, even while MainUI.OmitDiscEvent would otherwise
        /// suppress that event.
        /// </summary>
        bool m_IsPreparedToInitialAgain = false;

        /// <summary>
        /// Estimated authoring time from ProcessUIVisibleChanged, filled once per show; 0 means no
        /// estimate. FileConvertNotifyProcess multiplies it by 1000 before adding it to conversion
        /// remaining time.
        /// </summary>
        uint disctime = 0;
        uint fileConvertTotalTime = 0;//totalTime=fileConvertTime+DiskMixTime
        /// <summary>
        /// Remaining conversion time taken from the first conversion report, where progress is 0.
        /// It is the conversion's own part of fileConvertTotalTime.
        /// </summary>
        uint fileConvertMidTime = 0;
        /// <summary>
        /// Conversion's share of the overall bar on a 0 to 100 scale. WritingProgress starts from
        /// it, and OnClickStatus compares it with discWrittingTotalPro.
        /// </summary>
        uint fileConvertTotalPro = 0;
        /// <summary>
        /// Writing-phase counterparts of the conversion values. discWrittingTotalPro is the overall
        /// percentage once writing has begun, and is later compared against fileConvertTotalPro to
        /// decide whether a cancel can be sent at once.
        /// </summary>
        uint discWrittingTotalTime = 0;
        uint discWrittingMidTime = 0;
        uint discWrittingTotalPro = 0;

        /// <summary>
        /// True until the BD-R append question of CheckBdavBdrAdd has been answered once. A disc
        /// eject sets it back to true.
        /// </summary>
        private bool m_bNeedConfirmBDR = true;
        /// <summary>
        /// Cleared when the user declines appending to a BD-R. The following close then reaches
        /// OnClickStatus without a second confirmation for the BDAV kinds.
        /// </summary>
        private bool m_bNeedShowCloseDialog = true;
        /// <summary>
        /// Guards AttachNotify and DetachNotify so that this window is registered with the wrapper
        /// at most once.
        /// </summary>
        private bool m_bAttachNotify = false;
        /// <summary>
        /// True once writing progress has been reported in this run; read through IsDiscBurning.
        /// </summary>
        private bool m_bDiscBurning = false;
        /// <summary>
        /// Set when a run in Add mode is cancelled; exposed through IsShouldOmitInsert.
        /// </summary>
        private bool m_bShouldOmitInsert = false;
        /// <summary>
        /// Set from outside for a further disc. DiskInsertThread then also treats the
        /// FormatIsChecked mode as needing a format confirmation.
        /// </summary>
        private bool m_bBurnAnatherDisc = false;
        /// <summary>
        /// Makes ProcessUIVisibleChanged estimate authoring time once per show; it is cleared on
        /// hide.
        /// </summary>
        private bool m_bEstimateVirtualAuthoringTime = false;
        /// <summary>
        /// Set by ShowDiskErrorPage. With m_bDiskSpaceNotEnough and m_bBdJavePlayListOverLimit it
        /// marks an error page shown after conversion finished, so OnClickStart and
        /// DiskInsertThread resume with recording alone.
        /// </summary>
        private bool m_bUserEjectDisk = false;
        private bool m_bDiskSpaceNotEnough = false;
        /// <summary>
        /// Makes CheckDiskSpace estimate the image size once per show; estimatedSpace and bAdjust
        /// keep that result for later checks.
        /// </summary>
        private bool m_bEstimateVirtualImageSize = false;
        private ulong estimatedSpace = 0;
        private bool bAdjust = false;
        private bool m_bBdJavePlayListOverLimit = false;
        /// <summary>
        /// Extra media reads ProcessUIVisibleChanged makes while status or type stays unknown, so
        /// at most 6 reads of each.
        /// </summary>
        private int MAX_RETRY_TIMES = 5;
        /// <summary>
        /// When true, FileConvertCompleted asks the wrapper to delete the intermediate file for the
        /// disc kinds before recording.
        /// </summary>
        private bool m_bDeleteTempFile = false;
        /// <summary>
        /// Set while authoring time is estimated for BDMV, DVD or DVD-minus with timeline items
        /// present. While it is set, AuthoringFailed ignores the failure; the conversion callbacks
        /// clear it.
        /// </summary>
        private bool m_bEstimatingAuthoringTime = false;
        /// <summary>
        /// A cancel requested before any writing progress passed the conversion share.
        /// CancelAuthoring sends it on the next progress report with progress above 0.
        /// </summary>
        private bool m_bCancelButtonPushed = false;
        /// <summary>
        /// Retries already made by AuthoringFailed during initial setup, counted against
        /// MAX_INITIALIZE_TIME.
        /// </summary>
        private int m_initilizeTimes = 0;
        /// <summary>
        /// Stops a second click on the finished page from running the completion actions twice;
        /// reset when the window's visibility changes.
        /// </summary>
        private bool m_bClickedCompleted = false;
        /// <summary>
        /// Set by a cancel arriving between conversion and recording, in the Idle state. The start
        /// paths check it again after each step that can pump messages, so a cancel taken during a
        /// message box or a wait stops recording from starting.
        /// </summary>
        private bool m_cancelBeforeAuthoring = false;

        /// <summary>
        /// Signatures matching the handler methods, used to re-post callbacks onto this window's
        /// Dispatcher with their arguments.
        /// </summary>
        private delegate void UpdateAuthoringCompleted();
        private delegate void UpdateWritingProgress(uint progress, uint remainTime, AuthoringProgressInfo progressInfo);
        private delegate void UpdateConvertingProgress(uint progress, uint remainTime, AuthoringProgressInfo progressInfo);
        private delegate void UpdateFileConvertNotifyProcess(uint process, uint remainTie, uint index, uint totalCount, bool bFailed, bool bUseTSUBAKI);
        private delegate void UpdateFileConvertFailed(fileConvertErrorCode errorCode);
        private delegate void UpdateFileConvertCompleted();
        private delegate void UpdateChangStartEnableState(bool newstate);
        private delegate void UpdateAuthoringFailed(AuthoringServerResult result);
        private delegate void UpdateAuthoringAborted();
        private delegate void DelegateProcessUIVisibleChanged();
        private delegate void DelDiskInsert(sbyte driver);
        private delegate void DelDiskEject(sbyte driver);
        private delegate void DelegateReInitializeBDJAuthoringServer();
        private delegate void DelegateNotifyStopProgram(stopProgram method);
        private delegate void DelegateShowErrorNumPage();

        //Constructor
        public DiscBurningProgressUI(MainUI mainUI)
        {
            // Loads the XAML-defined controls; every named element used below exists only after
            // this call.
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            m_MainUI = mainUI;
            // The localized string source is the Data of the ObjectDataProvider stored under
            // "StringLoaderKey" in the application resources. All messages and captions in this
            // class come from it.
            this.stringLoader = (Application.Current.Resources["StringLoaderKey"] as System.Windows.Data.ObjectDataProvider).Data as StringLoader;
            m_ApplicationTitle = stringLoader.GetString("EXP_DI-EXP21_RES_1");
            // System.Windows.Forms.Timer raises Tick on the thread that created it, here the UI
            // thread, so OnTimer may touch controls without marshalling.
            m_WaitTimer = new System.Windows.Forms.Timer();
            m_WaitTimer.Interval = 100;
            m_WaitTimer.Tick += new System.EventHandler(OnTimer);
            //Create Progress Timer
            m_ProgressTimer = new System.Windows.Forms.Timer();
            // At 100 ms per tick, with 10 added per tick, the simulated bar of OnTimeToUpdate
            // reaches 100 after about ten ticks, roughly one second.
            m_ProgressTimer.Interval = 100;
            m_ProgressTimer.Tick += new System.EventHandler(OnTimeToUpdate);

        }


        //UIVisibleChanged
        private void OnUIVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Handles both real visibility changes and the direct call from OnClickStatus when
            // another disc is burned. Neither branch reads sender or e.
            try
            {
                // Per-run flags are cleared on every change, shown or hidden, so a new run never
                // inherits a completed click or a stale file index.
                m_bDiscBurning = false;
                m_bNeedShowCloseDialog = true;
                m_bClickedCompleted = false;
                m_index = -1;
                if (this.IsVisible)
                {
                    // While visible, the window claims the UI: MainUI.m_WhichUI names it, and
                    // m_isMainUIHandle stops the authoring callbacks from re-enabling MainUI's
                    // hook window.
                    m_isMainUIHandle = false;
                    MainUI.m_WhichUI = "discburningprogressui";
                    m_NeedClose = false;
                    m_WritingUIIsShowed = false;
                    m_FileConvertUIIsShowed = false;
                    m_IsCancelling = false;
                    m_NoPower = false;
                    m_cancelBeforeAuthoring = false;
                    // Step indicators: pathmark shows the active step, imageEnd shows a finished
                    // step, and a gray label marks a passed step. Only step 1 starts active.
                    pathmark1.Visibility = Visibility.Visible;
                    imageEnd1.Visibility = Visibility.Hidden;
                    txt1.Foreground = Brushes.Black;
                    pathmark2.Visibility = Visibility.Hidden;
                    imageEnd2.Visibility = Visibility.Hidden;
                    txt2.Foreground = Brushes.Black; 
                    pathmark4.Visibility = Visibility.Hidden;
                    imageEnd4.Visibility = Visibility.Hidden;
                    txt4.Foreground = Brushes.Black;
                    pathmark6.Visibility = Visibility.Hidden;
                    imageEnd6.Visibility = Visibility.Hidden;
                    // Start is hidden until a page needs confirmation; the format-confirmation
                    // path shows it again but disabled.
                    btnStart.Visibility = Visibility.Collapsed;
                    this.textStatus.Text = stringLoader.GetString("EXP_DI-EXP05_RES_22_1");
                    btnStatus.Focus();
                    // The wrapper is fetched and its disc watcher started only on first show, or
                    // after AuthoringFailed dropped the reference.
                    m_MainUI.MediaFileConverted = false;

                    if (m_DiscExporterWrapper == null)
                    {
                        m_DiscExporterWrapper = m_MainUI.DiscExporterWrapper;
                        m_DiscExporterWrapper.StartDiscWatcher();
                    }

                    // The copy and video-making kinds need no disc, so they skip media checks and
                    // go straight to conversion.
                    if (m_WorkType == fileConvertType.FCT_MGT_COPY_XML_CONVERT ||
                        m_WorkType == fileConvertType.FCT_MGT_COPY_XML_UPDATE ||
                        m_WorkType == fileConvertType.FCT_MGT_VIDEO_MK)
                    {
                        this.StartClickToDVD(m_WorkType);
                    }
                    else
                    {
                        // Disc kinds show the prepare page at once and queue the media checks at
                        // Background priority, which the Dispatcher runs after pending layout and
                        // rendering work, so the page appears before the checks block the thread.
                        Title = stringLoader.GetString("EXP_DI-EXP10-COM_STR_1-1");
                        this.fraConvert.Navigate(new Uri("DiscBuringPrepare.xaml", UriKind.RelativeOrAbsolute));
                        m_WorkState = WorkState.Prepare;
                        this.grdDiskWritting.Visibility = Visibility.Visible;
                        this.grdDiscPrepare.Visibility = Visibility.Visible;
                        this.grdImageCreate.Visibility = Visibility.Collapsed;

                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DelegateProcessUIVisibleChanged(ProcessUIVisibleChanged));
                    }

                }
                else
                {
                    // On hide, the window hands the UI back to MainUI and clears the error and
                    // estimation flags. The next show then estimates again and does not take the
                    // error-recovery path.
                    m_isMainUIHandle = true;
                    m_bBurnAnatherDisc = false;
                    m_bEstimateVirtualAuthoringTime = false;
                    m_bUserEjectDisk = false;
                    m_bDiskSpaceNotEnough = false;
                    m_bEstimateVirtualImageSize = false;
                    m_bBdJavePlayListOverLimit = false;
                    m_bDeleteTempFile = false;
                    // The copy and video-making kinds keep their temporary files when the window
                    // hides; disc kinds delete theirs.
                    if (m_WorkType != fileConvertType.FCT_MGT_VIDEO_MK && m_WorkType != fileConvertType.FCT_MGT_COPY_XML_CONVERT && m_WorkType != fileConvertType.FCT_MGT_COPY_XML_UPDATE)
                    {
                        this.DeleteTempFile();
                    }
                    m_bCancelButtonPushed = false;
                    m_MainUI.MediaFileConverted = false;
                    // Index of the current drive within MainUI's drive list; the bounds test keeps
                    // a stale index from reaching the list.
                    uint driver = 0;
                    m_MainUI.GetCurrentDrive(ref driver);
                    if (driver < m_MainUI.MediaStatusArryList.Count)
                    {
                        // The drive list is rebuilt only when the media status last read here
                        // differs from the one stored for that drive, for example after a disc was
                        // written or ejected.
                        if (((DiscDriverInfo)(m_MainUI.MediaStatusArryList[(int)driver])).NewMediaStatus != m_newMediaStatus)
                        {
                            m_MainUI.CreateThreadToAddDriverList();
                        }
                    }

                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// StartClickToDVD
        /// </summary>
        private void StartClickToDVD(fileConvertType typeOfWork)
        {
            // Path for the copy and video-making kinds: the image step (txt3) replaces the writing
            // step, and conversion starts without any media check.
            try
            {
                this.txt3.Text = stringLoader.GetString("EXP_DI-EXP11-COM_STR_6-1");
                pathmark3.Visibility = Visibility.Hidden;
                imageEnd3.Visibility = Visibility.Hidden;
                txt3.Foreground = Brushes.Black;

                // Only the image-creation grid is visible for these kinds; the prepare and writing
                // grids collapse.
                this.grdDiscPrepare.Visibility = Visibility.Collapsed;
                this.grdImageCreate.Visibility = Visibility.Visible;
                this.grdDiskWritting.Visibility = Visibility.Collapsed;
                pathmark1.Visibility = Visibility.Hidden;
                imageEnd1.Visibility = Visibility.Visible;
                txt1.Foreground = Brushes.Gray;
                pathmark2.Visibility = Visibility.Visible;
                pathmark3.Visibility = Visibility.Hidden;
                imageEnd3.Visibility = Visibility.Hidden;
                txt3.Foreground = Brushes.Black;

                // Set before conversion starts, so a cancel during conversion goes through the
                // FileConvert branch of OnClickStatus.
                m_WorkState = WorkState.FileConvert;

                // One conversion page is kept for the window's lifetime and reset here to 0%
                // before each run.
                if (m_fileExportFileConvert == null)
                {
                    m_fileExportFileConvert = new DiscFileConvertToDVD();
                } 
                m_fileExportFileConvert.txtFileConvert.Text = stringLoader.GetString("EXP_DI-EXP10-COM_STR_6-1");
                m_fileExportFileConvert.txtFileName.Text = stringLoader.GetString("EXP_DI-EXP11_STR_1-1");
                m_fileExportFileConvert.txtSingleFilePercent.Text = "0%";
                m_fileExportFileConvert.proSingle.Maximum = 100;
                m_fileExportFileConvert.proSingle.Minimum = 0;
                m_fileExportFileConvert.proSingle.Value = 0;
                m_fileExportFileConvert.proTotal.Maximum = 100;
                m_fileExportFileConvert.proTotal.Minimum = 0;
                m_fileExportFileConvert.proTotal.Value = 0;
                m_fileExportFileConvert.txtTotalPercent.Text = "0%";
                m_fileExportFileConvert.txtLeftTime.Text = "";
                fraConvert.Navigate(m_fileExportFileConvert);
                // Conversion starts only after the page is in the frame, because
                // FileConvertNotifyProcess writes straight into m_fileExportFileConvert's
                // controls.
                m_MainUI.ConvertMediaFile(typeOfWork);
                m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
            }
            catch
            {
            }
        }
        /// <summary>
        /// CountTime to string
        /// </summary>
        /// <param name="ulRemainTime"></param>
        /// <returns></returns>
        private String GetRemainTime(uint ulRemainTime)
        {
            // Splits a millisecond count into whole hours, minutes and seconds and shows only the
            // largest non-zero unit, except that hours come with minutes. For 3,725,000 ms: 1 hour
            // (3,600,000), then 2 minutes (120,000) from the remaining 125,000, so the hour format
            // gets "01" and "02". For 59,999 ms the seconds format gets "59", and 0 gives seconds
            // "00".
            try
            {
                string strRemainTime = "";

                uint ulRemainOfRemaint = ulRemainTime;
                uint ulHour = (ulRemainOfRemaint) / (uint)(60 * 60 * 1000);
                ulRemainOfRemaint -= ulHour * 3600 * 1000;
                uint ulMinute = (ulRemainOfRemaint) / (uint)(1000 * 60);
                ulRemainOfRemaint -= ulMinute * 60 * 1000;
                uint ulSecond = ulRemainOfRemaint / (uint)(1000);


                // Seconds are dropped once an hour or a minute is present; the truncating
                // divisions never round up.
                if (ulHour != 0)
                {
                    strRemainTime = string.Format(stringLoader.GetString("EXP_DI-EXP11_STR_7-1"), ulHour.ToString("00"), ulMinute.ToString("00"));
                }
                else
                {
                    if (ulMinute != 0)
                    {
                        strRemainTime = string.Format(stringLoader.GetString("EXP_DI-EXP11_STR_7-2"), ulMinute.ToString("00"));
                    }
                    else
                    {
                        strRemainTime = string.Format(stringLoader.GetString("EXP_DI-EXP11_STR_7-3"), ulSecond.ToString("00"));
                    }
                }
                return strRemainTime;
            }
            catch
            {
                // A failed format, for example a resource string with too few placeholders, leaves
                // the time field empty instead of ending the calling handler.
                return "";
            }
        }

        /// <summary>
        /// when user click  the status button
        /// </summary>
        private void OnClickStatus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Status button handler, also reached from OnTimer when a window close is refused.
                // Before completion it asks to abort and then undoes the current step. After
                // completion it closes, burns another disc, or launches the follow-on tool.
                string msg = "";
                MessageBoxResult yesOrNo = MessageBoxResult.None;
                // yesOrNo stays None when no question is shown; the later test then lets the
                // cancel go ahead without asking.
                if (this.m_WorkState != WorkState.Completed)
                {
                    if (m_WorkType == fileConvertType.FCT_MGT_COPY_XML_CONVERT ||
                        m_WorkType == fileConvertType.FCT_MGT_COPY_XML_UPDATE ||
                        m_WorkType == fileConvertType.FCT_MGT_VIDEO_MK)
                    {
                        msg = stringLoader.GetString("EXP_MES_CONFIRM_ABORTING_FILE_OUTPUTTING");
                        yesOrNo = OnimushaUICommon.MessageBox.Show(msg, m_ApplicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    }
                    else
                    {
                        // While writing, the abort question differs for rewritable media, the
                        // DVD-RW, DVD+RW, DVD-RAM and BD-RE types, and for write-once media.
                        if (this.m_WorkState == WorkState.Buring)
                        {
                            if (m_newMediaType == MediaType.MT_DVDRW || m_newMediaType == MediaType.MT_DVDPLUSRW ||
                                m_newMediaType == MediaType.MT_DVDRAM || m_newMediaType == MediaType.MT_BDRE)
                            {
                                msg = stringLoader.GetString("EXP_MES_CONFITM_ABORTING_REWITABLE_DISC_WRITING");
                            }
                            else
                            {
                                msg = stringLoader.GetString("EXP_MES_CONFITM_ABORTING_DISC_WRITING");
                            }
                            // For the two BDAV kinds the question is skipped once the user has
                            // declined appending to a BD-R; every other kind is always asked.
                            if ((m_WorkType != fileConvertType.FCT_TS_EXPORT_BDAV &&
                                m_WorkType != fileConvertType.FCT_PS_EXPORT_BDAV)||
                                ( m_WorkType == fileConvertType.FCT_TS_EXPORT_BDAV && m_bNeedShowCloseDialog) ||
                                (m_WorkType == fileConvertType.FCT_PS_EXPORT_BDAV && m_bNeedShowCloseDialog))
                            {
                                yesOrNo = OnimushaUICommon.MessageBox.Show(msg, m_ApplicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                            }
                        }
                        else
                        {
                            if ((m_WorkType != fileConvertType.FCT_TS_EXPORT_BDAV &&
                                m_WorkType != fileConvertType.FCT_PS_EXPORT_BDAV) ||
                                ( m_WorkType == fileConvertType.FCT_TS_EXPORT_BDAV && m_bNeedShowCloseDialog) ||
                                (m_WorkType == fileConvertType.FCT_PS_EXPORT_BDAV && m_bNeedShowCloseDialog))
                            {
                                msg = stringLoader.GetString("EXP_MES_CONFITM_ABORTING_REWITABLE_DISC_WRITING");
                                yesOrNo = OnimushaUICommon.MessageBox.Show(msg, m_ApplicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                            }
                        }
                    }

                    // Yes is also ignored when the state turned Completed while the dialog was
                    // open, because the dialog's message loop can deliver AuthoringCompleted
                    // first.
                    if (yesOrNo == MessageBoxResult.No ||
                        (yesOrNo == MessageBoxResult.Yes && m_WorkState == WorkState.Completed))
                        return;
                }
                else
                {
                    // Guards the completed state against a double click; OnUIVisibleChanged clears
                    // the flag.
                    if (m_bClickedCompleted)
                    {
                        return;
                    }
                    m_bClickedCompleted = true;
                    // With the finished page's option checked, the copy and video-making kinds
                    // launch the follow-on tool, and disc kinds eject and start over for another
                    // disc.
                    if (this.m_StartClickIsChecked)
                    {
                        if (m_WorkType == fileConvertType.FCT_MGT_COPY_XML_CONVERT ||
                            m_WorkType == fileConvertType.FCT_MGT_COPY_XML_UPDATE ||
                            m_WorkType == fileConvertType.FCT_MGT_VIDEO_MK)
                        {
                            // A non-zero return from StartClickToDvd counts as a failed launch;
                            // the window hides in either case.
                            long retValue = m_DiscExporterWrapper.StartClickToDvd();
                            if (retValue != 0)
                            {
                                msg = stringLoader.GetString("EXP_MES_CANT_LAUNCH_CTD");
                                OnimushaUICommon.MessageBox.Show(msg, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                            m_StartClickIsChecked = false;
                            m_WritingUIIsShowed = false;
                            m_FileConvertUIIsShowed = false;
                            m_IsWorkingForAnotherDisc = false;
                            m_NeedClose = true;
                            MainUI.m_WhichUI = string.Empty;
                            this.Hide();
                        }
                        else
                        {
                            // For another disc, the watcher restarts and the disc is ejected.
                            // Re-running the visible branch then shows the prepare page and queues
                            // ProcessUIVisibleChanged, which, with m_IsWorkingForAnotherDisc set,
                            // resumes authoring on the converted output instead of converting
                            // again.
                            m_DiscExporterWrapper.StartDiscWatcher();
                            m_MainUI.Eject();
                            this.m_WritingUIIsShowed = false;
                            this.m_StartClickIsChecked = false;
                            m_IsWorkingForAnotherDisc = true;
                            m_bDiscBurning = false;
                            this.OnUIVisibleChanged(null, new DependencyPropertyChangedEventArgs());
                        }

                        // Returns here so that the Completed case of the switch below does not
                        // hide the window just reset for another disc.
                        return;

                    }
                    else
                    {
                        // Finishing a disc without another one ends the authoring session and
                        // deletes the temporary files. m_IsPreparedToInitialAgain makes the eject
                        // event that follows re-initialize the wrapper. Control then falls through
                        // to the Completed case, which hides the window.
                        if (m_WorkType != fileConvertType.FCT_MGT_COPY_XML_CONVERT &&
                            m_WorkType != fileConvertType.FCT_MGT_COPY_XML_UPDATE &&
                            m_WorkType != fileConvertType.FCT_MGT_VIDEO_MK)
                        {
                            this.m_MainUI.BreakAuthoring();
                            if (m_WorkType != fileConvertType.FCT_MGT_VIDEO_MK && m_WorkType != fileConvertType.FCT_MGT_COPY_XML_CONVERT && m_WorkType != fileConvertType.FCT_MGT_COPY_XML_UPDATE)
                            {
                                this.DeleteTempFile();
                            }
                            m_IsPreparedToInitialAgain = true;
                            m_DiscExporterWrapper.StartDiscWatcher();
                            m_MainUI.Eject();
                        }
                    }
                }
                switch (this.m_WorkState)
                {
                    // During conversion the work is cancelled outright and the window hides at
                    // once; nothing of the run is kept.
                    case WorkState.FileConvert:
                        
                        m_DiscExporterWrapper.CancelConvert();
                        m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY | powerStatus.PM_DIRTY);
                        MainUI.m_WhichUI = string.Empty;
                        this.m_MainUI.SetDiscRefreshMark();
                        this.DeleteTempFile(); 
                        this.Hide();
                        break;
                    // The copy and video-making kinds cancel by hiding. Disc kinds in ImageCreate
                    // cancel authoring like the Buring case, and the window stays disabled until
                    // the server answers.
                    case WorkState.ImageCreate:
                        if (this.m_WorkType == fileConvertType.FCT_MGT_COPY_XML_CONVERT ||
                            this.m_WorkType == fileConvertType.FCT_MGT_COPY_XML_UPDATE ||
                            this.m_WorkType == fileConvertType.FCT_MGT_VIDEO_MK)
                        {
                            m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY | powerStatus.PM_DIRTY);
                            MainUI.m_WhichUI = string.Empty;
                            this.m_MainUI.SetDiscRefreshMark();
                            this.DeleteTempFile(); 
                            this.Hide();
                        }
                        else
                        {
                            if (this.WrittingMode == WRITING_MODE_ADD)
                            {
                                this.m_bShouldOmitInsert = true;
                            }
                            // A cancel is sent at once only after writing progress has passed the
                            // conversion share. With fileConvertTotalPro 20 and writing at 10%,
                            // discWrittingTotalPro is 80*10/100+20 = 28 > 20, so the cancel goes
                            // now.
                            if (discWrittingTotalPro > fileConvertTotalPro)
                            {
                                this.m_DiscExporterWrapper.CancelAuthoring();
                                this.m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY | powerStatus.PM_DIRTY);
                                this.m_DiscExporterWrapper.StartDiscWatcher();
                            }
                            else
                            {
                                // Otherwise the request is recorded and CancelAuthoring sends it
                                // on the next progress report above 0.
                                this.m_bCancelButtonPushed = true;
                            }

                            // m_IsCancelling makes OnClosingUI refuse closes, suppresses progress
                            // display, and silences the error message in AuthoringAborted.
                            this.m_IsCancelling = true;
                            this.IsEnabled = false;
                        }
                        break;
                    case WorkState.Buring:
                        if (this.WrittingMode == WRITING_MODE_ADD)
                        {
                            this.m_bShouldOmitInsert = true;
                        }
                        if (discWrittingTotalPro > fileConvertTotalPro)
                        {
                            this.m_DiscExporterWrapper.CancelAuthoring();
                            this.m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY | powerStatus.PM_DIRTY);
                            this.m_DiscExporterWrapper.StartDiscWatcher();
                        }
                        else
                        {
                            this.m_bCancelButtonPushed = true;
                        }
                        this.m_IsCancelling = true;
                        this.IsEnabled = false;
                        break;
                    // Before any work has started only the window hides; SetDiscRefreshMark lets
                    // MainUI refresh its view of the disc.
                    case WorkState.Prepare:
                    case WorkState.SureFormat:
                    case WorkState.DiskError:
                        MainUI.m_WhichUI = string.Empty;
                        this.m_MainUI.SetDiscRefreshMark();
                        this.Hide();
                        break;
                    case WorkState.Completed:
                        this.m_WritingUIIsShowed = false;
                        this.m_FileConvertUIIsShowed = false;
                        MainUI.m_WhichUI = string.Empty;
                        this.Hide();
                        break;
                    // Idle lies between conversion and recording. m_cancelBeforeAuthoring makes
                    // the steps still running in FileConvertCompleted stop before recording
                    // starts.
                    case WorkState.Idle:
                        m_cancelBeforeAuthoring = true;
                        MainUI.m_WhichUI = string.Empty;
                        this.Hide(); 
                        break;
                    default:
                        MainUI.m_WhichUI = string.Empty;
                        this.Hide();
                        break;
                }
                // Every path that reaches here has ended the run, so the next window close is
                // allowed.
                m_IsWorkingForAnotherDisc = false;
                m_NeedClose = true;

                // For disc kinds, when the server's status check returns ResultSucess, the
                // cancelling state just set is undone, the window hides and the wrapper is
                // re-initialized at once. Otherwise the window stays as the switch left it;
                // AuthoringAborted and AuthoringFailed both re-enable and hide it.
                if (m_WorkType != fileConvertType.FCT_MGT_COPY_XML_CONVERT &&
                    m_WorkType != fileConvertType.FCT_MGT_COPY_XML_UPDATE &&
                    m_WorkType != fileConvertType.FCT_MGT_VIDEO_MK &&
                    this.m_DiscExporterWrapper.CheckAuthoringServerStatus() == AuthoringServerResult.ResultSucess)
                {
                    this.m_WritingUIIsShowed = false;
                    this.m_FileConvertUIIsShowed = false;
                    MainUI.m_WhichUI = string.Empty;
                    m_IsCancelling = false;
                    m_cancelBeforeAuthoring = false;
                    this.m_DiscExporterWrapper.StartDiscWatcher();
                    this.m_MainUI.SetDiscRefreshMark();
                    this.DeleteTempFile(); 
                    this.IsEnabled = true;
                    this.Hide();
                    m_MainUI.InitialDiscExporterWrapperAgain();
                }

            }
            catch
            {
            }
        }


        private void OnClosingUI(object sender, CancelEventArgs e)
        {
            try
            {
                // While a cancel is waiting for the server, every close is refused, including one
                // started by the user.
                if (this.m_IsCancelling == true)
                {
                    e.Cancel = true;
                }
                else if (m_NeedClose == false)
                {
                    // The close is refused and retried through OnTimer, which runs OnClickStatus
                    // so the user is asked to abort first; once m_NeedClose is true a later close
                    // passes.
                    e.Cancel = true;
                    m_WaitTimer.Start();
                }
                else
                {
                    e.Cancel = false;
                }
            }
            catch
            {
            }
        }


        private void OnTimeToUpdate(object target, EventArgs args)
        {
            // Each 100 ms tick adds 10 to the simulated single-file bar. At 100 the timer stops,
            // the counter resets, and the finished page appears, so for the copy and video-making
            // kinds that page follows about one second after FileConvertCompleted started the
            // timer.
            try
            {
                //Update Progress
                this.convertProgress += 10;
                m_fileExportFileConvert.txtSingleFilePercent.Text = string.Format(stringLoader.GetString("EXP_DI-EXP05_RES_17"), convertProgress);
                m_fileExportFileConvert.proSingle.Value = convertProgress;
                if (convertProgress >= 100)
                {
                    m_ProgressTimer.Stop();
                    convertProgress = 0;
                    ShowCompleteUI();
                }
                
            }
            catch
            {
            }
        }


        private void OnTimer(object target, EventArgs args)
        {
            try
            {
                // The timer is stopped first so that one refused close produces one OnClickStatus
                // call.
                m_WaitTimer.Stop();
                this.OnClickStatus(null, null);
            }
            catch
            {
            }
        }

        private void OnClickStart(object sender, RoutedEventArgs e)
        {
            try
            {
                // Start button handler, used after the user confirmed a format or after an error
                // page. It repeats the start logic of ProcessUIVisibleChanged.
                m_index = -1;
                // The recovery path applies only when conversion has finished and an error page
                // interrupted recording. It clears one flag, in the order eject, playlist limit,
                // disc space, checks again and starts recording alone.
                if (m_IsWorkingForAnotherDisc == false)
                {
                    if (this.m_bUserEjectDisk || this.m_bDiskSpaceNotEnough || this.m_bBdJavePlayListOverLimit)
                    {
                        if (m_bUserEjectDisk)
                        {
                            m_bUserEjectDisk = false;
                        }
                        else if (m_bBdJavePlayListOverLimit)
                        {
                            m_bBdJavePlayListOverLimit = false;
                        }
                        else
                        {
                            m_bDiskSpaceNotEnough = false;
                        }

                        // m_cancelBeforeAuthoring is read again after each check because
                        // CheckDiskSpace and CheckBdavBdrAdd can pump messages, and a cancel taken
                        // meanwhile must stop recording from starting.
                        if (m_cancelBeforeAuthoring)
                        {
                            return;
                        }
                        if (!this.CheckDiskSpace())
                        {
                            return;
                        }

                        if (m_cancelBeforeAuthoring)
                        {
                            return;
                        }
                        // The BD-R append question is asked only once per inserted disc;
                        // m_bNeedConfirmBDR is cleared when it is answered.
                        if (this.m_bNeedConfirmBDR && !this.CheckBdavBdrAdd())
                        {
                            return;
                        }
                        if (m_cancelBeforeAuthoring)
                        {
                            return;
                        }
                        this.StartDVDRecord();
                        this.btnStart.Visibility = Visibility.Collapsed;
                        btnStatus.Focus();
                        return;
                    }
                }
                // For each disc kind: when burning another disc, check space, stop the watcher and
                // continue authoring on the converted output; otherwise start conversion. The
                // kinds differ only in the extra steps noted below.
                switch (m_WorkType)
                {
                    // When burning another disc the state goes straight to Buring, because
                    // conversion and image creation are already done.
                    case fileConvertType.FCT_TS_EXPORT_DVD:
                        if (m_IsWorkingForAnotherDisc)
                        {
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            // The disc watcher is stopped before authoring resumes so that disc
                            // events from the drive are not taken as user inserts or ejects.
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            // ContinueAuthoring resumes on the existing output; no new conversion
                            // is started.
                            m_DiscExporterWrapper.ContinueAuthoring();
                            m_WorkState = WorkState.Buring;
                        }
                        else
                        {
                            // A first disc starts conversion, and FileConvertCompleted takes over
                            // when it ends.
                            m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_DVD);
                            m_WorkState = WorkState.FileConvert;
                        }
                        // Every started run turns the power manager status off and sets the
                        // battery flag; FileConvertCompleted turns the status back on.
                        m_DiscExporterWrapper.SetPowerManagerStatus(false);
                        m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                        break;
                    // DVD-RW differs in erasing the disc first. EraseDiscQuickly does nothing
                    // unless a format mode is set.
                    case fileConvertType.FCT_TS_EXPORT_DVDRW:
                        if (m_IsWorkingForAnotherDisc)
                        {
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            EraseDiscQuickly();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            m_DiscExporterWrapper.ContinueAuthoring();
                            m_WorkState = WorkState.Buring;
                        }
                        else
                        {
                            m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_DVDRW);
                            m_WorkState = WorkState.FileConvert;
                        }
                        m_DiscExporterWrapper.SetPowerManagerStatus(false);
                        m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                        break;
                    case fileConvertType.FCT_TS_EXPORT_DVDMINUS:
                        if (m_IsWorkingForAnotherDisc)
                        {
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            m_DiscExporterWrapper.ContinueAuthoring();
                            m_WorkState = WorkState.Buring;
                        }
                        else
                        {
                            m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_DVDMINUS);
                            m_WorkState = WorkState.FileConvert;
                        }
                        m_DiscExporterWrapper.SetPowerManagerStatus(false);
                        m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                        break;
                    // BDAV asks the append question before converting, because CheckBdavBdrAdd can
                    // close the window when the user declines.
                    case fileConvertType.FCT_TS_EXPORT_BDAV:
                        if (m_IsWorkingForAnotherDisc)
                        {
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            m_DiscExporterWrapper.ContinueAuthoring();
                            m_WorkState = WorkState.Buring;
                        }
                        else
                        {
                            if (this.m_bNeedConfirmBDR && !this.CheckBdavBdrAdd())
                            {
                                return;
                            }
                            m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_BDAV);
                            m_WorkState = WorkState.FileConvert;
                        }
                        m_DiscExporterWrapper.SetPowerManagerStatus(false);
                        m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                        break;
                    case fileConvertType.FCT_TS_EXPORT_BDMV:
                        if (m_IsWorkingForAnotherDisc)
                        {
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            m_DiscExporterWrapper.ContinueAuthoring();
                            m_WorkState = WorkState.Buring;
                        }
                        else
                        {
                            m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_BDMV);
                            m_WorkState = WorkState.FileConvert;
                        }
                        m_DiscExporterWrapper.SetPowerManagerStatus(false);
                        m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                        break;
                    // The PS BDAV kind does not continue authoring. It refreshes media information
                    // and starts the BDJ recording again; on failure the watcher restarts and
                    // ProcessStartDVDRecordError has already shown its page.
                    case fileConvertType.FCT_PS_EXPORT_BDAV:
                        if (m_IsWorkingForAnotherDisc)
                        {
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            this.m_MainUI.UpdateMediaInformation();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (this.ProcessStartDVDRecordError(m_MainUI.StartDVDRecord(discExportType.BDJ_ON_THE_FLY)) == false)
                            { 
                                m_DiscExporterWrapper.StartDiscWatcher();
                                return;
                            }
                            m_WorkState = WorkState.Buring;
                        }
                        else
                        {
                            if (this.m_bNeedConfirmBDR && !this.CheckBdavBdrAdd())
                            {
                                return;
                            }
                            m_MainUI.ConvertMediaFile(fileConvertType.FCT_PS_EXPORT_BDAV);
                            m_WorkState = WorkState.FileConvert;
                        }
                        m_DiscExporterWrapper.SetPowerManagerStatus(false);
                        m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                        break;
                    default:
                        break;
                }

                // Reached after a kind has started; Start hides and focus returns to the status
                // button.
                this.btnStart.Visibility = Visibility.Collapsed;  
                btnStatus.Focus();
            }
            catch
            {
            }
        }

        #region UI Changing Methods
        /// <summary>
        /// ChangStartEnableState
        /// </summary>
        /// <param name="newstate"></param>
        public void ChangStartEnableState(bool newstate)
        {
            // May be called from any thread. Off the UI thread it re-enters itself through Invoke
            // at Send priority, so the caller waits until the button state has changed.
            if (this.btnStart.Dispatcher.CheckAccess())
            {
                this.btnStart.IsEnabled = newstate;
            }
            else
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new UpdateChangStartEnableState(ChangStartEnableState), newstate);
            }
        }

        /// <summary>
        /// Show FileConvert UI
        /// </summary>
        public void ShowFileConvertUI()
        {
            try
            {
                // A new conversion page is created each time; FileConvertNotifyProcess calls this
                // only while m_FileConvertUIIsShowed is false.
                m_FileConvertUI = new DiscBuringFileConvert();
                this.fraConvert.Navigate(m_FileConvertUI);

                // Step 1 is marked finished and step 2, conversion, active.
                pathmark1.Visibility = Visibility.Hidden;
                imageEnd1.Visibility = Visibility.Visible;
                pathmark2.Visibility = Visibility.Visible;
                txt1.Foreground = Brushes.Gray;
                // The indicator starts hidden and FileConvertNotifyProcess shows it per file.
                m_FileConvertUI.useTSUBAKI.Visibility = Visibility.Collapsed;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Show Disk Writting UI
        /// </summary>
        public void ShowDiskWrittingUI()
        {
            try
            {
                // Setting Buring here means a cancel after the first writing report uses the
                // writing branch of OnClickStatus.
                m_WorkState = WorkState.Buring;
                m_DiskWrittingUI = new DiscBuringDiskWritting();
                this.fraConvert.Navigate(m_DiskWrittingUI);
                pathmark1.Visibility = Visibility.Hidden;
                imageEnd1.Visibility = Visibility.Visible;
                txt1.Foreground = Brushes.Gray;
                pathmark2.Visibility = Visibility.Hidden;
                imageEnd2.Visibility = Visibility.Visible;
                txt2.Foreground = Brushes.Gray;
                // Steps 1 and 2 are marked finished and step 4, writing, active; step 6 stays
                // hidden until completion.
                this.pathmark4.Visibility = Visibility.Visible;
                this.imageEnd4.Visibility = Visibility.Hidden;
                this.txt4.Foreground = Brushes.Black;
                this.pathmark6.Visibility = Visibility.Hidden;
                this.imageEnd6.Visibility = Visibility.Hidden;
                this.textStatus.Text = stringLoader.GetString("EXP_DI-EXP05_RES_22_1");
            }
            catch
            {
            }
        }


        /// <summary>
        /// Show Dispose  UI
        /// </summary>
        public void ShowDisposeUI()
        {
            try
            {
                // Shown once a direct recording starts finalizing; see
                // DirectRecordingFinalizingProgress.
                this.fraConvert.Navigate(new Uri("DiscBuringDispose.xaml", UriKind.RelativeOrAbsolute));
            }
            catch
            {
            }
        }



        /// <summary>
        ///  Show DiscBuring Complete UI
        /// </summary>
        public void ShowCompleteUI()
        {
            try
            {
                // The finished page gets the wrapper and this window; a new page is built for each
                // completion.
                this.m_DiscBuringCompleteUI = new DiscBuringComplete(m_DiscExporterWrapper, this);
                this.fraConvert.Navigate(m_DiscBuringCompleteUI);
                // Only the copy and video-making kinds set Completed here. For disc kinds
                // AuthoringCompleted has set it before its timer fires.
                if (m_WorkType == fileConvertType.FCT_MGT_COPY_XML_CONVERT ||
                    m_WorkType == fileConvertType.FCT_MGT_COPY_XML_UPDATE ||
                    m_WorkType == fileConvertType.FCT_MGT_VIDEO_MK)
                {
                    m_WorkState = WorkState.Completed;
                }
                // Step 6 marks the end for every kind.
                pathmark6.Visibility = Visibility.Visible;
                textStatus.Text = stringLoader.GetString("EXP_DI-EXP05_RES_22_2");

                // The copy and video-making kinds finish step 3, hide the disc picture and offer
                // the follow-on tool through the same check box.
                if (m_WorkType == fileConvertType.FCT_MGT_COPY_XML_CONVERT ||
                    m_WorkType == fileConvertType.FCT_MGT_COPY_XML_UPDATE ||
                    m_WorkType == fileConvertType.FCT_MGT_VIDEO_MK)
                {
                    pathmark3.Visibility = Visibility.Hidden;
                    imageEnd3.Visibility = Visibility.Visible;
                    txt3.Foreground = Brushes.Gray;
                    // The check box is reset to unchecked on every completion, so one run's choice
                    // never carries into the next.
                    this.m_DiscBuringCompleteUI.DiscImage.Visibility = Visibility.Collapsed;
                    this.m_DiscBuringCompleteUI.txtBlkDiscrible1.Text = stringLoader.GetString("EXP_DI-EXP11_STR_11-1");
                    this.m_DiscBuringCompleteUI.ckbStartClickToDVD.Visibility = Visibility.Visible;
                    this.m_DiscBuringCompleteUI.ckbStartClickToDVD.Content = string.Format(stringLoader.GetString("EXP_DI-EXP11_STR_12-1"), stringLoader.GetString("EXP_DI-EXP11_STR_12-2"));
                    this.m_DiscBuringCompleteUI.ckbStartClickToDVD.IsChecked = false;

                }
                else
                {
                    pathmark4.Visibility = Visibility.Hidden;
                    imageEnd4.Visibility = Visibility.Visible;
                    txt4.Foreground = Brushes.Gray;
                    // Disc kinds use the check box to offer another disc.
                    this.m_DiscBuringCompleteUI.txtBlkDiscrible1.Text = stringLoader.GetString("EXP_DI-EXP10_STR_12-1");
                    this.m_DiscBuringCompleteUI.ckbStartClickToDVD.Visibility = Visibility.Visible;
                    this.m_DiscBuringCompleteUI.ckbStartClickToDVD.Content = stringLoader.GetString("EXP_DI-EXP10_STR_13-1");
                    this.m_DiscBuringCompleteUI.ckbStartClickToDVD.IsChecked = false;
                    // A DVD-RW written in Add mode cannot offer another disc, so the box is
                    // disabled.
                    if (m_WorkType == fileConvertType.FCT_TS_EXPORT_DVDRW)
                    {
                        if (this.WrittingMode == WRITING_MODE_ADD)
                        {
                            this.m_DiscBuringCompleteUI.ckbStartClickToDVD.IsEnabled = false;
                        }
                    }
                    else
                    {
                        // The BD kinds hide the option altogether.
                        if (m_WorkType == fileConvertType.FCT_TS_EXPORT_BDAV
                            || m_WorkType == fileConvertType.FCT_TS_EXPORT_BDMV
                            || m_WorkType == fileConvertType.FCT_PS_EXPORT_BDAV)
                        {
                            this.m_DiscBuringCompleteUI.ckbStartClickToDVD.Visibility = Visibility.Hidden;
                        }
                    }

                }

            }
            catch
            {

            }
        }
        #endregion

        /// <summary>
        /// show Error Message 
        /// </summary>
        /// <param name="MessageInfo"></param>
        /// <param name="title"></param>
        public static void ShowErrorMessage(string MessageInfo, string title)
        {
            // Shared helper for a single-button warning; being static it needs no window instance.
            OnimushaUICommon.MessageBox.Show(MessageInfo, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        #region IDiscExportConvertCallback Methods
        public void NotifyConvertAgain(UInt32 uiProgress)
        {
        }

        /// <summary>
        /// FileConvertCompleted
        /// </summary>
        public void FileConvertCompleted()
        {
            try
            {
                // Idle marks the gap between conversion and recording; a cancel arriving now sets
                // m_cancelBeforeAuthoring.
                m_WorkState = WorkState.Idle;
                // Conversion is over, so the power manager status set off at start is turned back
                // on.
                m_DiscExporterWrapper.SetPowerManagerStatus(true);
                m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                // Off the UI thread the method re-enters itself through Invoke, so the conversion
                // engine's thread waits until all of the following, including message boxes and
                // waits, has finished.
                if (this.fraConvert.Dispatcher.CheckAccess())
                {
                    m_bEstimatingAuthoringTime = false;
                    // Blocks the UI thread with no timeout until the handle opened by name is
                    // signalled. If no handle of that name exists, OpenExisting throws and the
                    // catch ends the method before recording.
                    EventWaitHandle getDriveEventWaitHandle = EventWaitHandle.OpenExisting(GETDRIVEREVENTWAITHANDLE);
                    getDriveEventWaitHandle.WaitOne(-1, false);
                    // The TS disc kinds can delete the intermediate file first, and then stop if
                    // the drive has no usable disc; CheckDriverNoMedia has then shown the eject
                    // page.
                    if (m_WorkType == fileConvertType.FCT_TS_EXPORT_DVD ||
                        m_WorkType == fileConvertType.FCT_TS_EXPORT_DVDRW ||
                        m_WorkType == fileConvertType.FCT_TS_EXPORT_DVDMINUS ||
                        m_WorkType == fileConvertType.FCT_TS_EXPORT_BDAV ||
                        m_WorkType == fileConvertType.FCT_TS_EXPORT_BDMV)
                    {
                        // The wrapper is only asked to delete the intermediate file when
                        // IsNeedDeleteTempFile was set from outside.
                        if (m_bDeleteTempFile)
                        {
                            if (m_DiscExporterWrapper != null)
                                this.m_DiscExporterWrapper.DeleteMidFile(m_WorkType);
                        }
                        if (this.CheckDriverNoMedia())
                        {
                            return;
                        }
                    }
                    // For each disc kind: stop on an early cancel, check space, stop the watcher,
                    // then start recording unless a cancel arrived meanwhile; the state becomes
                    // ImageCreate.
                    switch (m_WorkType)
                    {
                        // DVD and DVD-minus both record as the DVD export kind.
                        case fileConvertType.FCT_TS_EXPORT_DVD:
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            // The watcher is stopped before recording starts; the failure and
                            // cancel paths restart it.
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (!m_cancelBeforeAuthoring)
                            {
                                this.m_MainUI.StartDVDRecord(discExportType.DVD);
                                m_WorkState = WorkState.ImageCreate;
                            }
                            break;
                        case fileConvertType.FCT_TS_EXPORT_DVDMINUS:
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (!m_cancelBeforeAuthoring)
                            {
                                this.m_MainUI.StartDVDRecord(discExportType.DVD);
                                m_WorkState = WorkState.ImageCreate;
                            }
                            break;
                        // DVD-RW is erased first in the format modes, and the cancel flag is read
                        // again after erasing.
                        case fileConvertType.FCT_TS_EXPORT_DVDRW:
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }

                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (!m_cancelBeforeAuthoring)
                            {
                                EraseDiscQuickly();
                                if (!m_cancelBeforeAuthoring)
                                {
                                    this.m_MainUI.StartDVDRecord(discExportType.DVD_RW);
                                    m_WorkState = WorkState.ImageCreate;
                                }
                            }
                            break;
                        // TS BDAV reads the cancel flag again after the space check, because that
                        // check may have shown a page or pumped messages, and then asks the append
                        // question once.
                        case fileConvertType.FCT_TS_EXPORT_BDAV:
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
							if(m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            // A No to the append question closes the window inside
                            // CheckBdavBdrAdd, and nothing is recorded.
                            if (this.m_bNeedConfirmBDR && !CheckBdavBdrAdd())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (!m_cancelBeforeAuthoring)
                            {
                                this.m_MainUI.StartDVDRecord(discExportType.BDAV);
                                m_WorkState = WorkState.ImageCreate;
                            }
                            break;
                        case fileConvertType.FCT_TS_EXPORT_BDMV:
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (!m_cancelBeforeAuthoring)
                            {
                                this.m_MainUI.StartDVDRecord(discExportType.BDMV);
                                m_WorkState = WorkState.ImageCreate;
                            }
                            break;
                        // PS BDAV refreshes media information after stopping the watcher so that
                        // the BDJ recording sees the current disc.
                        case fileConvertType.FCT_PS_EXPORT_BDAV:
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
							if(m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (this.m_bNeedConfirmBDR && !CheckBdavBdrAdd())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            this.m_MainUI.UpdateMediaInformation();
                            if (!m_cancelBeforeAuthoring)
                            {
                                // On a start error the watcher restarts and the state is left
                                // unchanged, while ProcessStartDVDRecordError has shown the
                                // playlist page or marked the error.
                                if (this.ProcessStartDVDRecordError(m_MainUI.StartDVDRecord(discExportType.BDJ_ON_THE_FLY)) == false)
                                {
                                    m_DiscExporterWrapper.StartDiscWatcher();
                                    break;
                                }
                                m_WorkState = WorkState.ImageCreate;
                            }
                            break;
                        // The three copy and video-making kinds share this pattern. The total bar
                        // is set to 100 because conversion is done, the single bar restarts at 0,
                        // step 3 becomes active, and the simulated timer drives the single bar to
                        // the finished page.
                        case fileConvertType.FCT_MGT_COPY_XML_CONVERT:
                            this.m_fileExportFileConvert.txtFileConvert.Text = stringLoader.GetString("EXP_DI-EXP11-COM_STR_6-1");
                            this.m_fileExportFileConvert.txtFileName.Text = stringLoader.GetString("EXP_DI-EXP11_STR_8-1");
                            this.m_fileExportFileConvert.txtSingleFilePercent.Text = "0 %";
                            this.m_fileExportFileConvert.txtTotalPercent.Text = "100 %";
                            this.m_fileExportFileConvert.proSingle.Value = 0;
                            this.m_fileExportFileConvert.proTotal.Value = 100;
                            convertProgress = 0;
                            pathmark2.Visibility = Visibility.Hidden;
                            imageEnd2.Visibility = Visibility.Visible;
                            txt2.Foreground = Brushes.Gray;
                            this.pathmark3.Visibility = Visibility.Visible;
                            // The timer is started before StartDVDRecord. Ticks run only when the
                            // UI thread returns to its message loop, so recording is requested
                            // before the first tick.
                            m_ProgressTimer.Start();
                            // The copy and video-making kinds also stop on an early cancel, but
                            // only after the timer is already running.
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            // Unlike the disc kinds, these kinds also set the dirty flag at start.
                            this.m_MainUI.StartDVDRecord(discExportType.COPY_XML_CONVERT);
                            m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY | powerStatus.PM_DIRTY);
                            m_WorkState = WorkState.ImageCreate;
                            break;
                        case fileConvertType.FCT_MGT_COPY_XML_UPDATE:
                            this.m_fileExportFileConvert.txtFileConvert.Text = stringLoader.GetString("EXP_DI-EXP11-COM_STR_6-1");
                            this.m_fileExportFileConvert.txtFileName.Text = stringLoader.GetString("EXP_DI-EXP11_STR_8-1");
                            this.m_fileExportFileConvert.txtSingleFilePercent.Text = "0 %";
                            this.m_fileExportFileConvert.txtTotalPercent.Text = "100 %";
                            this.m_fileExportFileConvert.proSingle.Value = 0;
                            this.m_fileExportFileConvert.proTotal.Value = 100;
                            convertProgress = 0;
                            pathmark2.Visibility = Visibility.Hidden;
                            imageEnd2.Visibility = Visibility.Visible;
                            txt2.Foreground = Brushes.Gray;
                            this.pathmark3.Visibility = Visibility.Visible;
                            m_ProgressTimer.Start();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            this.m_MainUI.StartDVDRecord(discExportType.COPY_XML_UPDATE);
                            m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY | powerStatus.PM_DIRTY);
                            m_WorkState = WorkState.ImageCreate;
                            break;
                        case fileConvertType.FCT_MGT_VIDEO_MK:
                            this.m_fileExportFileConvert.txtFileConvert.Text = stringLoader.GetString("EXP_DI-EXP11-COM_STR_6-1");
                            this.m_fileExportFileConvert.txtFileName.Text = stringLoader.GetString("EXP_DI-EXP11_STR_8-1");
                            this.m_fileExportFileConvert.txtSingleFilePercent.Text = "0 %";
                            this.m_fileExportFileConvert.txtTotalPercent.Text = "100 %";
                            this.m_fileExportFileConvert.proSingle.Value = 0;
                            this.m_fileExportFileConvert.proTotal.Value = 100;
                            convertProgress = 0;
                            pathmark2.Visibility = Visibility.Hidden;
                            imageEnd2.Visibility = Visibility.Visible;
                            txt2.Foreground = Brushes.Gray;
                            this.pathmark3.Visibility = Visibility.Visible;
                            m_ProgressTimer.Start();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            this.m_MainUI.StartDVDRecord(discExportType.VIDEO_MK);
                            m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY | powerStatus.PM_DIRTY);
                            m_WorkState = WorkState.ImageCreate;
                             break;
                    }
                }
                else
                {
                    // Invoke, unlike the BeginInvoke used by the other callbacks, keeps the
                    // calling thread blocked until the completion work on the UI thread has
                    // finished.
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new UpdateFileConvertCompleted(FileConvertCompleted));
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// FileConvertFailed
        /// </summary>
        /// <param name="errorCode"></param>
        public void FileConvertFailed(fileConvertErrorCode errorCode)
        {
            try
            {
                // Handles both engine-reported failures and the failed-report path of
                // FileConvertNotifyProcess, which calls it directly on the UI thread.
                if (this.Dispatcher.CheckAccess())
                {
                    m_bEstimatingAuthoringTime = false;
                    // Missing sources, copy-protected files and unsupported video get specific
                    // messages; any other code gets the general conversion-failed text.
                    switch (errorCode)
                    {
                        case fileConvertErrorCode.FCEC_NOT_FIND_SOURCE_FILES:
                            OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_NOT_FIND_SOURCE_FILES"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                        case fileConvertErrorCode.FCEC_INCLUDE_COPYPROTECTED_FILES:
                            OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_INCLUDE_COPYPROTECTED_FILES"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                        case fileConvertErrorCode.FCEC_INCLUDE_UNSPORTED_VIDEO_FILES:
                            OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_INCLUDE_UNSUPPORED_FILES"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                        default:
                            OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_FILE_CONVERSION_FAILED_S"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                    }
                    // After the message, the window hides and the temporary files of the current
                    // kind are deleted, so a failed run leaves nothing for the next one.
                    MainUI.m_WhichUI = string.Empty;
                    Hide();
                    DeleteTempFile();
                }
                else
                {
                    // Off the UI thread the failure is queued with BeginInvoke, so the engine
                    // thread does not wait for the message box.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpdateFileConvertFailed(FileConvertFailed), errorCode);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// notify convert process
        /// </summary>
        /// <param name="process"></param>
        /// <param name="remainTime"></param>
        /// <param name="index"></param>
        /// <param name="totalCount"></param>
        /// <param name="bFailed"></param>
        public void FileConvertNotifyProcess(UInt32 process, UInt32 remainTime, UInt32 index, UInt32 totalCount, bool bFailed,bool bUseTSUBAKI)
        {
            try
            {
                // A new index starts a new file: the indicator is cleared and evaluation begins
                // again.
                if (m_index != index)
                {
                    m_index = (int)index;
                    m_bFileChanged = true;
                    m_bShowTSUBAKI = false;
                }
                // The first report for the current file with bUseTSUBAKI set latches the indicator
                // on; later reports for that file do not change it.
                if (m_bFileChanged)
                {
                    if (bUseTSUBAKI)
                    {
                        m_bFileChanged = false;
                        m_bShowTSUBAKI = true;
                    }
                }
                // This arithmetic runs before the thread check, so an off-thread call computes it
                // once here and again when re-posted. With the same arguments both runs give the
                // same values.
                uint midCountProgress = 0;
                // The copy and video-making kinds have no writing phase, so the reported values
                // are used as they stand.
                if (m_WorkType == fileConvertType.FCT_MGT_COPY_XML_CONVERT ||
                    m_WorkType == fileConvertType.FCT_MGT_COPY_XML_UPDATE ||
                    m_WorkType == fileConvertType.FCT_MGT_VIDEO_MK)
                {
                    fileConvertTotalTime = remainTime;
                    fileConvertTotalPro = process;
                }
                else
                {
                    // The first report, progress 0, fixes the time basis. fileConvertMidTime keeps
                    // that report's remaining time, and the total adds the estimated authoring
                    // time.
                    if (process == 0)
                    {
                        fileConvertMidTime = remainTime;
                        if (disctime == 0)
                        {
                            // Without an estimate, conversion is assumed to be one fifth of the
                            // whole. With 60,000 ms remaining the total is 300,000, so conversion
                            // at 100% becomes 60,000*100/300,000 = 20 on the overall bar.
                            fileConvertTotalTime = fileConvertMidTime * 5;
                        }
                        else
                        {
                            // With an estimate, disctime is scaled by 1000 and added. With 60,000
                            // ms and disctime 240 the total is 300,000, so process 50 gives
                            // 60,000*50/300,000 = 10.
                            fileConvertTotalTime = fileConvertMidTime + disctime * 1000;
                        }
                        fileConvertTotalPro = 0;
                    }
                    else
                    {
                        // Later reports scale the conversion percentage by its share of the total.
                        // A zero total would divide by zero, so the share becomes 1 instead.
                        midCountProgress = fileConvertMidTime;
                        if (fileConvertTotalTime == 0)
                        {
                            fileConvertTotalPro = 1;
                        }
                        else
                        {
                            fileConvertTotalPro = midCountProgress * process / fileConvertTotalTime;
                        }
                    }
                }
                // fraConvert shares the window's Dispatcher; off that thread the report is
                // re-posted with all six arguments.
                if (this.fraConvert.Dispatcher.CheckAccess())
                {
                    m_bEstimatingAuthoringTime = false;
                    if (bFailed == false)
                    {

                        
                        // The copy and video-making kinds show the same value in both bars,
                        // because conversion is their whole job.
                        if (m_WorkType == fileConvertType.FCT_MGT_COPY_XML_CONVERT ||
                            m_WorkType == fileConvertType.FCT_MGT_COPY_XML_UPDATE ||
                            m_WorkType == fileConvertType.FCT_MGT_VIDEO_MK)
                        {
                            this.m_fileExportFileConvert.txtSingleFilePercent.Text = string.Format(stringLoader.GetString("EXP_DI-EXP05_RES_17"), process);
                            this.m_fileExportFileConvert.proSingle.Value = process;
                            this.m_fileExportFileConvert.txtTotalPercent.Text = string.Format(stringLoader.GetString("EXP_DI-EXP05_RES_17"), process);
                            this.m_fileExportFileConvert.proTotal.Value = process;
                            // The remaining time is shown once either value is non-zero, so the
                            // first empty report leaves the field blank instead of showing "00"
                            // seconds.
                            if (process > 0 || remainTime > 0)
                            {
                                this.m_fileExportFileConvert.txtLeftTime.Text = GetRemainTime(remainTime);
                            }
                        }
                        else
                        {
                            // Disc kinds create the conversion page on the first report; later
                            // reports only update it.
                            if (this.m_FileConvertUIIsShowed == false)
                            {
                                ShowFileConvertUI();
                                this.m_FileConvertUIIsShowed = true;
                            }
                            if (m_bShowTSUBAKI)
                            {
                                this.m_FileConvertUI.useTSUBAKI.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                this.m_FileConvertUI.useTSUBAKI.Visibility = Visibility.Collapsed;
                            }


                            // The page gets the file's percentage, its remaining time and the
                            // overall share computed above.
                            m_FileConvertUI.UpdateProgress((int)process, remainTime, fileConvertTotalPro);
                        }
                    }
                    else
                    {
                        // A failed report for the copy and video-making kinds is ignored. Disc
                        // kinds show the last progress and then the general failure, which hides
                        // the window.
                        if (m_WorkType != fileConvertType.FCT_MGT_COPY_XML_CONVERT &&
                            m_WorkType != fileConvertType.FCT_MGT_COPY_XML_UPDATE &&
                            m_WorkType != fileConvertType.FCT_MGT_VIDEO_MK)
                        {
                            if (this.m_FileConvertUIIsShowed == false)
                            {
                                ShowFileConvertUI();
                                this.m_FileConvertUIIsShowed = true;
                            }
                            if (m_bShowTSUBAKI)
                            {
                                this.m_FileConvertUI.useTSUBAKI.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                this.m_FileConvertUI.useTSUBAKI.Visibility = Visibility.Collapsed;
                            }
                            m_FileConvertUI.UpdateProgress((int)process, remainTime, fileConvertTotalPro);
                            FileConvertFailed(fileConvertErrorCode.FCEC_GENERAL_ERROR);
                        }
                    }
                }
                else
                {
                    // Queued at Send priority so that progress reports run ahead of lower-priority
                    // UI work.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpdateFileConvertNotifyProcess(FileConvertNotifyProcess), process, remainTime, index, totalCount, bFailed,bUseTSUBAKI);
                }
            }
            catch
            {

            }
        }

        #endregion

        #region IAuthoringServerCallback Methods

        /// <summary>
        /// Authoring Aborted
        /// </summary>
        public void AuthoringAborted()
        {
            try
            {
                // The initialization handle is signalled before anything else, so code waiting for
                // the authoring server to finish initializing is released even when this callback
                // must be re-posted.
                Exporter.MainUIUitility.EventWaitHandleHelper.GetInitializeAuthoringServerCompletedHandle.Set();
                if (this.Dispatcher.CheckAccess())
                {
                    // The authoring session is ended, and a disc-writing error is shown only when
                    // the abort was not started by the user's cancel.
                    this.m_MainUI.BreakAuthoring();
                    // A user cancel also ends here, so without this test the user would see an
                    // error for their own cancel.
                    if (this.m_IsCancelling == false)
                    {
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_DISK_WRITING_ERROR"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    this.m_WritingUIIsShowed = false;
                    this.m_FileConvertUIIsShowed = false;
                    MainUI.m_WhichUI = string.Empty;
                    this.m_IsCancelling = false;
                    m_cancelBeforeAuthoring = false;
                    // The window, disabled by a cancel, is enabled again before hiding so it works
                    // on the next show.
                    this.IsEnabled = true;
                    this.m_DiscExporterWrapper.StartDiscWatcher();
                    this.m_MainUI.SetDiscRefreshMark();
                    this.DeleteTempFile();  
                    this.Hide();
                }
                else
                {
                    // The re-posted call signals the initialization handle a second time; a set
                    // handle stays set, so that changes nothing.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpdateAuthoringAborted(AuthoringAborted));
                }
            }
            catch
            {

            }
            finally
            {
                // The wait cursor is cleared even when the method fails or only re-posts itself.
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(false);
            }
        }

        public void BdjOnTheFlyRecordingReady()
        {
        }
        /// <summary>
        ///  Authoring Completed
        /// </summary>
        private void OnShowCompletedTimer(object target, EventArgs args)
        {
            try
            {
                // Stops the one-shot timer, shows the finished page two seconds after writing
                // reached 100%, and sets the dirty flag.
                m_showCompletedTimer.Stop();
                ShowCompleteUI();
                m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY | powerStatus.PM_DIRTY);
            }
            catch
            {
            }
        }

        public void AuthoringCompleted()
        {
            try
            {
                // These signals are raised on every completion, before the thread check, so code
                // waiting on MainUI's media update or on server initialization resumes even when
                // this call is re-posted.
                this.m_MainUI.UpdateMediaInforAsyncEvent.Set();
                this.m_MainUI.CanEstimateForBdj = true;
                Exporter.MainUIUitility.EventWaitHandleHelper.GetInitializeAuthoringServerCompletedHandle.Set();
                if (this.fraConvert.Dispatcher.CheckAccess())
                {

                    // The same callback reports a finished burn and a finished server
                    // initialization. Only when the writing page is up is it taken as a burn.
                    if (this.m_WritingUIIsShowed)
                    {

                        // A cancel may have disabled the window just before completion arrived; it
                        // is enabled again so the finished page can be used.
                        if (this.IsEnabled == false)
                        {
                            this.IsEnabled = true;
                        }
                        // Completed is set before the two-second delay, so a status click during
                        // the delay takes the completed path.
                        m_WorkState = WorkState.Completed;
                        this.m_DiskWrittingUI.txtFinishedPercent.Text = MAX_PROGRESS_PERCENT;
                        this.m_DiskWrittingUI.txtTotalPercent.Text = MAX_PROGRESS_PERCENT;
                        this.m_DiskWrittingUI.proMini.Value = 100;
                        this.m_DiskWrittingUI.proTotal.Value = 100;
                        // GetRemainTime(0) yields the seconds format with "00".
                        this.m_DiskWrittingUI.txtTimeRemain.Text = GetRemainTime(0);

						// The finished page appears two seconds after the bars reach 100%, through
						// a one-shot WinForms timer on this thread.
						m_showCompletedTimer = new System.Windows.Forms.Timer();
                        m_showCompletedTimer.Interval = 2000;
                        m_showCompletedTimer.Tick += new System.EventHandler(OnShowCompletedTimer);
                        m_showCompletedTimer.Start();
                        m_MainUI.SetMetadata();
                    }
                    else if(!m_MainUI.DiscWrapperInitialCompleted)
                    {
                        // Without the writing page, a completion before MainUI's first setup is
                        // complete is recorded as the end of that setup.
                        m_MainUI.SetInitialCompletedMark();
                    }
                }
                else
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpdateAuthoringCompleted(AuthoringCompleted));
                }
            }
            catch
            {
            }
            finally
            {
                // MainUI's hook window is re-enabled only while this window is hidden; the wait
                // cursor is always cleared.
                if (m_isMainUIHandle)
                {
                    this.m_MainUI.m_IWndWaitHook.EnableHookWindow(true);
                }
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(false);
            }
        }
        public void AuthoringFailed(AuthoringServerResult result)
        {
            try
            {
                // The initialization handle is signalled first, as in AuthoringAborted, so waiters
                // are released whatever the result.
                Exporter.MainUIUitility.EventWaitHandleHelper.GetInitializeAuthoringServerCompletedHandle.Set();
                if (this.Dispatcher.CheckAccess())
                {
                    // Failures reported during the authoring-time estimate are ignored; the
                    // estimate leaves disctime at 0 for the kinds that test its return value.
                    if (this.m_bEstimatingAuthoringTime)
                    {
                        return;
                    }
                    // Before MainUI's first setup completes, failures belong to server
                    // initialization and are handled without closing this window.
                    if (!this.m_MainUI.DiscWrapperInitialCompleted)
                    {
                        // A missing Java module is reported only when MainUI's own initialization
                        // succeeded.
                        if (result == AuthoringServerResult.RusultErrorJavaMoudleNotInstalled)
                        {
                            if (m_MainUI.AsInitResult == AuthoringServerResult.ResultSucess)
                            {
                                m_MainUI.ShowJavaRunTimeNotInstalledErrorMessage();
                            }
                            return;
                        }
                        else if (result == AuthoringServerResult.ResultSucess)
                        {
                            // Even a successful result is checked against the installed Java
                            // runtime.
                            if (!OnimushaUICommon.OnimushaOptions.IsJavaExists())
                            {
                                m_MainUI.ShowJavaRunTimeNotInstalledErrorMessage();
                            }
                            return;
                        }
                        else 
                        {
                            // Any other initialization failure is retried up to
                            // MAX_INITIALIZE_TIME times; with 1, the second failure only returns.
                            if (m_initilizeTimes < MAX_INITIALIZE_TIME)
                            {
                                m_initilizeTimes++;
                                m_MainUI.InitialDiscExporterWrapperAgain();
                            }
                            return;
                        }
                    }

                    // After setup, the two upper-limit results get their own messages and every
                    // other result gets the writing error.
                    switch (result)
                    {
                        case AuthoringServerResult.ResultErrorOverUpperLimit:
                            OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_DISC_BURNING_ERROR_OVER_UPPER_LIMIT"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                        case AuthoringServerResult.ResultErrorCapacityOverUpperLimit:
                            OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_DISC_BURNING_ERROR_CAPACITY_OVER_UPPER_LIMIT"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                        default:
                            OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_DISK_WRITING_ERROR"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                    }

                    // These four results need a new wrapper. MainUI re-initializes it, and the
                    // local reference is dropped so that the next show fetches the new one.
                    if ((int)AuthoringServerResult.ResultErrorMidUOperate == (int)result ||
                        (int)AuthoringServerResult.ResultErrorBdNeedAacs == (int)result ||
                        (int)AuthoringServerResult.ResultErrorUdf == (int)result ||
                        (int)AuthoringServerResult.ResultErrorBadInputLocation == (int)result)
                    {
                        m_WritingUIIsShowed = false;
                        DeleteTempFile();
                        m_MainUI.InitialDiscExporterWrapperAgain(); 
                        m_DiscExporterWrapper = null; 
                    }
						
                    MainUI.m_WhichUI = string.Empty;
					// The watcher restart and temp cleanup below need the wrapper, so they are
					// skipped when the reference was just dropped; DeleteTempFile has already run
					// in that case.
					if(null != m_DiscExporterWrapper)
 					{
						m_DiscExporterWrapper.StartDiscWatcher();
						this.DeleteTempFile(); 
					}
                    // The window is enabled again before hiding, undoing a cancel that may have
                    // disabled it.
                    this.m_MainUI.SetDiscRefreshMark();
                    this.IsEnabled = true;
                    this.Hide();
                }
                else
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpdateAuthoringFailed(AuthoringFailed), result);
                }
            }
            catch
            {

            }
            finally
            {
                // The hook window is re-enabled only while this window is hidden, and the wait
                // cursor always cleared, whether the call was handled or re-posted.
                if (m_isMainUIHandle)
                {
                    this.m_MainUI.m_IWndWaitHook.EnableHookWindow(true);
                }
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(false);
            }
        }

        public void ConvertingProgress(UInt32 progress, UInt32 remainTime, AuthoringProgressInfo progressInfo)
        {
            try
            {
                // The authoring server creates the disc image before it writes (WorkState.ImageCreate):
                // the image page shows that step from its first report until writing progress
                // replaces it with the writing page.
                if (this.fraConvert.Dispatcher.CheckAccess())
                {
                    // A report of 0, or the first report in this window's life, builds a fresh
                    // image page; later reports reuse it.
                    if (progress == 0 || m_ImageCreateUI == null)
                    {
                        m_ImageCreateUI = new DiscBuringImageCreate();
                        this.fraConvert.Navigate(m_ImageCreateUI);
                    }
                    // While cancelling, the bar is frozen so that it does not move after the user
                    // asked to stop.
                    if (!this.m_IsCancelling)
                    {
                        m_ImageCreateUI.UpdateProgress((int)progress, remainTime);
                    }
                    // Every report gives a recorded cancel the chance to go out once progress is
                    // above 0.
                    CancelAuthoring(progress);
                }
                else
                {
                    // Re-posted with all three arguments; progressInfo is carried along but not
                    // read.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpdateConvertingProgress(ConvertingProgress), progress, remainTime, progressInfo);
                }
            }
            catch
            {
            }
        }

        public void WritingProgress(UInt32 progress, UInt32 remainTime, AuthoringProgressInfo progressInfo)
        {
            try
            {
                // The first writing report records the remaining time and starts the overall bar
                // at the conversion's share.
                if (progress == 0)
                {
                    discWrittingTotalTime = remainTime;
                    discWrittingMidTime = remainTime;
                    discWrittingTotalPro = fileConvertTotalPro;
                }
                else if (progress == 100)
                {
                    // 100 is set directly, because the integer formula could fall short of it.
                    discWrittingTotalPro = 100;
                }
                else
                {
                    // Writing fills the part of the bar not used by conversion. With
                    // fileConvertTotalPro 20 and progress 50: (100-20)*50/100+20 = 60.
                    discWrittingTotalPro = (100 - fileConvertTotalPro) * progress / 100 + fileConvertTotalPro;
                }
                if (this.fraConvert.Dispatcher.CheckAccess())
                {
                    // Marks that the disc itself is being written; IsDiscBurning exposes it.
                    m_bDiscBurning = true;
                    if (!this.m_WritingUIIsShowed)
                    {
                        ShowDiskWrittingUI();
                        this.m_WritingUIIsShowed = true;
                    }
                    // The writing page gets the overall value computed above the thread check,
                    // frozen while a cancel is pending.
                    if(!this.m_IsCancelling)
                    {
                        m_DiskWrittingUI.UpdateProgress((int)progress, remainTime, discWrittingTotalPro);
                    }
					// A cancel recorded before writing passed the conversion share is sent from
					// here.
					CancelAuthoring(progress);
                }
                else
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpdateWritingProgress(WritingProgress), progress, remainTime, progressInfo);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// cancel writitng_cancel_data
        /// </summary>
        /// <param name="progress"></param>
		private void CancelAuthoring(UInt32 progress)
        {
            // Sends a cancel recorded by OnClickStatus on the first report with progress above 0.
            // The flag is cleared first, so the cancel goes out only once.
            if (this.m_bCancelButtonPushed && progress > 0)
            {
                this.m_bCancelButtonPushed = false;
                this.m_DiscExporterWrapper.CancelAuthoring();
                this.m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY | powerStatus.PM_DIRTY);
                this.m_DiscExporterWrapper.StartDiscWatcher();
            }
        }

        public void DirectRecordingWritingProgress(long writeSize)
        {
        }

        public void DirectRecordingFinalizingProgress(UInt32 progress, UInt32 remainTime)
        {
            // The disc is finalised after a direct recording: the finishing page shows that step
            // from its first report.
            if (progress == 0)
            {
                // Only the first finalizing report, progress 0, switches the page; later reports
                // change nothing.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(ShowDisposeUI));
            }
        }

        public void AuthoringStopped()
        {
        }

        /// <summary>
        /// Attach Notify
        /// </summary>
        public void AttachNotify()
        {
            // Registers this window for the wrapper's notifications once; a repeated call has no
            // effect until DetachNotify runs.
            if (!m_bAttachNotify)
            {
                this.m_DiscExporterWrapper.AttachNotify(this);
                this.m_bAttachNotify = true;
            }
        }

        /// <summary>
        /// Detach Notify
        /// </summary>
        public void DetachNotify()
        {
            // Unregisters only if registered, so an unmatched call does nothing.
            if (this.m_bAttachNotify)
            {
                this.m_DiscExporterWrapper.DetachNotify(this);
                this.m_bAttachNotify = false;
            }
        }

        /// <summary>
        /// DiskEject
        /// </summary>
        /// <param name="driver"></param>
        public void DiskEjectThread(sbyte driver)
        {
            // Disc events are ignored until MainUI's first setup is complete, and while MainUI
            // suppresses them, unless a re-initialization is pending after a finished disc.
            if (!m_MainUI.DiscWrapperInitialCompleted)
            {
                return;
            }
            if (m_MainUI.OmitDiscEvent && !m_IsPreparedToInitialAgain)
            {
                return;
            }
            // The handle must be taken before the try block: the finally block releases it, and an
            // early return above must not release what it never took.
            if (!TakeDiskEvent(DiskEject, driver))
            {
                return;
            }
            try
            {
                // An event from another drive throws into the empty catch; the finally block still
                // releases the handle.
                if (!m_MainUI.IsSelectedDrive(driver))
                {
                    throw new Exception();
                }
                // A new disc will come, so the BD-R append question may be asked again.
                m_bNeedConfirmBDR = true;
                // The eject that follows a finished disc re-initializes the authoring wrapper, so
                // the pending flag is consumed here.
                if (m_IsPreparedToInitialAgain)
                {
                    m_IsPreparedToInitialAgain = false;
					
					// All kinds except PS BDAV re-initialize at once. PS BDAV clears
					// CanEstimateForBdj, and AuthoringCompleted sets it again, then re-initializes
					// at Background priority through ReInitializeBDJAuthoringServer.
					if(m_WorkType != fileConvertType.FCT_PS_EXPORT_BDAV)
					{
						m_MainUI.SetDiscRefreshMark();
						m_MainUI.InitialDiscExporterWrapperAgain(); 
					}
					else
					{
						m_MainUI.CanEstimateForBdj = false;
						this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DelegateReInitializeBDJAuthoringServer(ReInitializeBDJAuthoringServer));
					}
                }
                // Removing a rejected disc, or one awaiting format confirmation, returns the
                // window to the prepare page to wait for a new disc.
                if (m_WorkState == WorkState.DiskError || m_WorkState == WorkState.SureFormat)
                {
                    fraConvert.Navigate(new Uri("DiscBuringPrepare.xaml", UriKind.RelativeOrAbsolute));
                    m_WorkState = WorkState.Prepare;
                    btnStart.Visibility = Visibility.Collapsed;  
                    btnStatus.Focus();
                }


            }
            catch
            {
            }
            finally
            {
                // Always released, so the next queued disc event can run.
                DiskEventHandle.Set();
            }
        }


        public void DiskEject(sbyte driver)
        {
            // The drive watcher's call is queued to the UI thread, and TakeDiskEvent then
            // serializes it with other disc events.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DelDiskEject(DiskEjectThread), driver);
        }

        /// <summary>
        /// DiskInsert
        /// </summary>
        /// <param name="driver"></param>
        public void DiskInsertThread(sbyte driver)
        {
            // Unlike eject, insert events are dropped whenever MainUI suppresses disc events.
            if (!m_MainUI.DiscWrapperInitialCompleted)
            {
                return;
            }
            if (m_MainUI.OmitDiscEvent)
            {
                return;
            }
            if (!TakeDiskEvent(DiskInsert, driver))
            {
                return;
            }
            try
            {
                // A hidden window ignores inserts; the return is inside the try block, so the
                // handle is still released.
                if (!this.IsVisible)
                {
                    return;
                }
                if (!m_MainUI.IsSelectedDrive(driver))
                {
                    throw new Exception();
                }
                // Inserts act only while the window waits for a disc: preparing, or showing one of
                // the disc error pages.
                if (m_WorkState == WorkState.Prepare || m_WorkState == WorkState.DiskError ||
                    m_WorkState == WorkState.UserEjectDisk ||
                    m_WorkState == WorkState.DiskSpaceNotEnough || m_WorkState == WorkState.BDJPlayListOverLimit)
                {
                    uint capability = 0;
                    bool bDiskIsOk = true;
                    // Fresh media information is read first; an unknown status leaves the window
                    // waiting.
                    this.m_MainUI.UpdateMediaInformation();
                    m_newMediaStatus = MediaStatus.MS_UNKNOWN;
                    this.m_MainUI.GetMediaStatus(ref m_newMediaStatus, ref capability);
                    this.m_MainUI.GetMediaType(ref m_newMediaType);

                    if (m_newMediaStatus == MediaStatus.MS_UNKNOWN)
                    {
                        return;
                    }
                    // CheckDiskError returns true when the media does not match what the kind
                    // accepts, and the window then shows the disc error page and waits for another
                    // insert.
                    bDiskIsOk = CheckDiskError();
                    if (bDiskIsOk == true)
                    {
                        fraConvert.Navigate(new Uri("DiscBuringError.xaml", UriKind.RelativeOrAbsolute));
                        m_WorkState = WorkState.DiskError;
                        return;
                    }
                    // Too many selected programs for this disc shows the count error page, queued
                    // by CheckProgramNumber.
                    if (!CheckProgramNumber())
                    {
                        return;
                    }

                    // A non-blank disc needs confirmation when formatting was chosen, and also in
                    // FormatIsChecked mode when another disc is being burned; the confirmation
                    // page waits with Start disabled.
                    if (m_newMediaStatus != MediaStatus.MS_BLANK)
                    {
                        if (WrittingMode == WRITING_MODE_FORMAT || (m_bBurnAnatherDisc && WrittingMode == WRITING_MODE_FORMAT_IS_CHECKED))
                        { 
                            m_InitConfig = new DiscBuringInitConfig(this);
                            fraConvert.Navigate(m_InitConfig);
                            m_WorkState = WorkState.SureFormat;
                            btnStart.Visibility = Visibility.Visible;
                            btnStart.IsEnabled = false;
                            btnStatus.Focus();  
                            return;
                        }
                    }
                    // The same recovery path as in OnClickStart: after an error page that followed
                    // conversion, the new disc is checked and recording alone is started.
                    if (m_IsWorkingForAnotherDisc == false)
                    {
                        if (this.m_bUserEjectDisk || this.m_bDiskSpaceNotEnough || this.m_bBdJavePlayListOverLimit)
                        {
                            if (m_bUserEjectDisk)
                            {
                                m_bUserEjectDisk = false;
                            }
                            else if (m_bBdJavePlayListOverLimit)
                            {
                                m_bBdJavePlayListOverLimit = false;
                            }
                            else
                            {
                                m_bDiskSpaceNotEnough = false;
                            }
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!this.CheckDiskSpace())
                            {
                                return;
                            }
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (this.m_bNeedConfirmBDR && !this.CheckBdavBdrAdd())
                            {
                                return;
                            }
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            // Conversion already finished, so only recording starts; the state
                            // becomes ImageCreate, or the BDJ error page when the PS BDAV start
                            // fails.
                            this.StartDVDRecord();
                            return;
                        }
                    }


                    // From here an insert runs the same per-kind start logic as OnClickStart and
                    // ProcessUIVisibleChanged.
                    switch (m_WorkType)
                    {
                        case fileConvertType.FCT_TS_EXPORT_DVD:
                            if (m_IsWorkingForAnotherDisc)
                            {
                                if (m_cancelBeforeAuthoring)
                                {
                                    return;
                                }
                                if (!CheckDiskSpace())
                                {
                                    return;
                                }
                                m_DiscExporterWrapper.StopDiscWatcher();
                                if (m_cancelBeforeAuthoring)
                                {
                                    return;
                                }
                                m_DiscExporterWrapper.ContinueAuthoring();
                                m_WorkState = WorkState.Buring;
                            }
                            else
                            {
                                m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_DVD);
                                m_WorkState = WorkState.FileConvert;
                            }
                            m_DiscExporterWrapper.SetPowerManagerStatus(false);
                            m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                            break;
                        case fileConvertType.FCT_TS_EXPORT_DVDRW:
                            if (m_IsWorkingForAnotherDisc)
                            {
                                if (m_cancelBeforeAuthoring)
                                {
                                    return;
                                }
                                if (!CheckDiskSpace())
                                {
                                    return;
                                }
                                // Here the DVD-RW erase follows the watcher stop without a cancel
                                // check in between, unlike the other two copies of this branch.
                                m_DiscExporterWrapper.StopDiscWatcher();
                                EraseDiscQuickly();
                                if (m_cancelBeforeAuthoring)
                                {
                                    return;
                                }
                                m_DiscExporterWrapper.ContinueAuthoring();
                                m_WorkState = WorkState.Buring;
                            }
                            else
                            {
                                m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_DVDRW);
                                m_WorkState = WorkState.FileConvert;
                            }
                            m_DiscExporterWrapper.SetPowerManagerStatus(false);
                            m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                            break;
                        case fileConvertType.FCT_TS_EXPORT_DVDMINUS:
                            if (m_IsWorkingForAnotherDisc)
                            {
                                if (m_cancelBeforeAuthoring)
                                {
                                    return;
                                }
                                if (!CheckDiskSpace())
                                {
                                    return;
                                }
                                m_DiscExporterWrapper.StopDiscWatcher();
                                if (m_cancelBeforeAuthoring)
                                {
                                    return;
                                }
                                m_DiscExporterWrapper.ContinueAuthoring();
                                m_WorkState = WorkState.Buring;
                            }
                            else
                            {
                                m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_DVDMINUS);
                                m_WorkState = WorkState.FileConvert;
                            }
                            m_DiscExporterWrapper.SetPowerManagerStatus(false);
                            m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                            break;
                        case fileConvertType.FCT_TS_EXPORT_BDAV:
                            if (m_IsWorkingForAnotherDisc)
                            {
                                if (m_cancelBeforeAuthoring)
                                {
                                    return;
                                }
                                if (!CheckDiskSpace())
                                {
                                    return;
                                }
                                m_DiscExporterWrapper.StopDiscWatcher();
                                if (m_cancelBeforeAuthoring)
                                {
                                    return;
                                }
                                m_DiscExporterWrapper.ContinueAuthoring();
                                m_WorkState = WorkState.Buring;
                            }
                            else
                            {
                                if (this.m_bNeedConfirmBDR && !this.CheckBdavBdrAdd())
                                {
                                    return;
                                }
                                m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_BDAV);
                                m_WorkState = WorkState.FileConvert;
                            }
                            m_DiscExporterWrapper.SetPowerManagerStatus(false);
                            m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                            break;
                        case fileConvertType.FCT_TS_EXPORT_BDMV:
                            if (m_IsWorkingForAnotherDisc)
                            {
                                if (m_cancelBeforeAuthoring)
                                {
                                    return;
                                }
                                if (!CheckDiskSpace())
                                {
                                    return;
                                }
                                m_DiscExporterWrapper.StopDiscWatcher();
                                if (m_cancelBeforeAuthoring)
                                {
                                    return;
                                }
                                m_DiscExporterWrapper.ContinueAuthoring();
                                m_WorkState = WorkState.Buring;
                            }
                            else
                            {
                                m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_BDMV);
                                m_WorkState = WorkState.FileConvert;
                            }
                            m_DiscExporterWrapper.SetPowerManagerStatus(false);
                            m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                            break;
                        case fileConvertType.FCT_PS_EXPORT_BDAV:
                            if (m_IsWorkingForAnotherDisc)
                            {
                                if (m_cancelBeforeAuthoring)
                                {
                                    return;
                                }
                                if (!CheckDiskSpace())
                                {
                                    return;
                                }
                                m_DiscExporterWrapper.StopDiscWatcher();
                                if (m_cancelBeforeAuthoring)
                                {
                                    return;
                                }
                                // PS BDAV refreshes media and starts the BDJ recording again
                                // instead of continuing authoring.
                                this.m_MainUI.UpdateMediaInformation();
                                if (m_cancelBeforeAuthoring)
                                {
                                    return;
                                }
                                // A failed start restarts the watcher and returns, leaving the
                                // state ProcessStartDVDRecordError chose.
                                if (this.ProcessStartDVDRecordError(m_MainUI.StartDVDRecord(discExportType.BDJ_ON_THE_FLY)) == false)
                                { 
                                    m_DiscExporterWrapper.StartDiscWatcher();
                                    return;
                                }
                                m_WorkState = WorkState.Buring;
                            }
                            else
                            {
                                if (this.m_bNeedConfirmBDR && !this.CheckBdavBdrAdd())
                                {
                                    return;
                                }
                                m_MainUI.ConvertMediaFile(fileConvertType.FCT_PS_EXPORT_BDAV);
                                m_WorkState = WorkState.FileConvert;
                            }
                            m_DiscExporterWrapper.SetPowerManagerStatus(false);
                            m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                            break;
                        default:
                            break;
                    }

                }
            }
            catch
            {
            }
            finally
            {
                // Released on every path through the try block, including the early returns inside
                // it.
                DiskEventHandle.Set();
            }
        }
        public void DiskInsert(sbyte driver)
        {
            // Queued at Send priority onto the UI thread, like DiskEject.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DelDiskInsert(DiskInsertThread), driver);
        }

        /// <summary>
        /// The auto-reset event starts signalled, so only one insert or eject handler runs at a
        /// time, and each handler's finally block signals it again. When another handler holds it
        /// (for example while a message box pumps messages), false is returned and the event is
        /// posted again through post once the event is free.
        /// </summary>
        private bool TakeDiskEvent(Action<sbyte> post, sbyte driver)
        {
            if (DiskEventHandle.WaitOne(0))
            {
                return true;
            }
            // The worker blocks on a pool thread, not the UI thread, until the handle is free. It
            // sets the handle again at once so the re-posted handler can take it, and then posts
            // the event back through the Dispatcher.
            ThreadPool.QueueUserWorkItem(delegate
            {
                DiskEventHandle.WaitOne();
                DiskEventHandle.Set();
                post(driver);
            });
            return false;
        }

        /// <summary>
        /// DeviceAdded
        /// </summary>
        /// <param name="driver"></param>
        public void DeviceAdded(sbyte driver)
        {
        }

        /// <summary>
        /// DeviceRemoved
        /// </summary>
        /// <param name="driver"></param>
        public void DeviceRemoved(sbyte driver)
        {
        }
        public void HDFileOverSize()
        {

        }
        #endregion

        private void NotifyStopProgramThread(stopProgram method)
        {
            try
            {
                // Waits on MainUI's working handle, which the finally block releases, so a stop
                // request does not overlap other work gated by that handle.
                m_MainUI.operateAsWorkingHandleAttribute.WaitOne();
                // On low power the current step is cancelled and the application keeps running;
                // any other stop method cancels the same way and then shuts the application down.
                if (method == stopProgram.STOP_PROGRAM_BY_POWER_LOW)
                {
                    switch (this.m_WorkState)
                    {
                        // Conversion is cancelled outright and the window hides.
                        case WorkState.FileConvert:

                            m_DiscExporterWrapper.CancelConvert();
                            MainUI.m_WhichUI = string.Empty;
                            this.Hide();
                            m_IsWorkingForAnotherDisc = false;
                            m_NeedClose = true;
                            break;
                        // Authoring is cancelled and the window stays visible with m_IsCancelling
                        // set, so closes are refused until the server reports the abort.
                        case WorkState.ImageCreate:
                        case WorkState.Buring:

                            this.m_DiscExporterWrapper.CancelAuthoring();
                            m_IsWorkingForAnotherDisc = false;
                            m_NeedClose = true;
                            m_IsCancelling = true;
                            break;
                        // Between conversion and recording, the early-cancel flag stops
                        // FileConvertCompleted from starting a recording.
                        case WorkState.Idle:
                            m_cancelBeforeAuthoring = true;
                            MainUI.m_WhichUI = string.Empty;
                            this.Hide();
                            m_IsWorkingForAnotherDisc = false;
                            m_NeedClose = true;
                            break;
                        default:
                            MainUI.m_WhichUI = string.Empty;
                            this.Hide();
                            m_IsWorkingForAnotherDisc = false;
                            m_NeedClose = true;
                            break;
                    }
                    m_NeedClose = true;

                }
                else
                {
                    // Same handling as the low-power branch, followed by shutdown.
                    switch (this.m_WorkState)
                    {
                        case WorkState.FileConvert:

                            m_DiscExporterWrapper.CancelConvert();
                            MainUI.m_WhichUI = string.Empty;
                            this.Hide();
                            m_IsWorkingForAnotherDisc = false;
                            m_NeedClose = true;
                            break;
                        case WorkState.ImageCreate:
                        case WorkState.Buring:

                            this.m_DiscExporterWrapper.CancelAuthoring();
                            m_IsWorkingForAnotherDisc = false;
                            m_NeedClose = true;
                            m_IsCancelling = true;
                            break;
                        case WorkState.Idle:
                            m_cancelBeforeAuthoring = true;
                            MainUI.m_WhichUI = string.Empty;
                            this.Hide();
                            m_IsWorkingForAnotherDisc = false;
                            m_NeedClose = true;
                            break;
                        default:
                            MainUI.m_WhichUI = string.Empty;
                            this.Hide();
                            m_IsWorkingForAnotherDisc = false;
                            m_NeedClose = true;
                            break;
                    }
                    m_NeedClose = true;
                    // Shutdown runs on the UI thread inside this dispatched call, after the
                    // current step was cancelled.
                    ExporterAppMgr.CurrentApp.Shutdown();
                }
            }
            catch
            {
            }
            finally
            {
                // Released even when cancelling fails, so other work waiting on the handle can
                // continue.
                m_MainUI.operateAsWorkingHandleAttribute.Set();
            }
        }
        public void NotifyStopProgram(stopProgram method)
        {
            // Queued at Send priority so the stop is handled on the UI thread ahead of
            // lower-priority work.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DelegateNotifyStopProgram(NotifyStopProgramThread), method);
        }
        #region properties

        /// <summary>
        /// Exposes the wrapper field; OnUIVisibleChanged still replaces a null value with MainUI's
        /// wrapper on the next show.
        /// </summary>
        public CIDiscExporterWrapper DiscExporterWrapper
        {
            get
            {
                return m_DiscExporterWrapper;
            }
            set
            {
                m_DiscExporterWrapper = value;
            }
        }
        /// <summary>
        /// The export kind chosen for the run; it is read at each step to choose between
        /// conversion, recording and temp-file handling, so it must be set before the window is
        /// shown.
        /// </summary>
        public fileConvertType WorkType
        {
            get
            {
                return m_WorkType;
            }
            set
            {
                m_WorkType = value;
            }
        }
        
        /// <summary>
        /// Read-only view of the current step.
        /// </summary>
        public WorkState DiscWorkState
        {
            get
            {
                return m_WorkState;
            }
        }
        public bool IsShouldOmitInsert
        {
            get
            {
                return m_bShouldOmitInsert;
            }
            set
            {
                m_bShouldOmitInsert = value;
            }
        }
        public bool IsDiscBurning
        {
            get
            {
                return m_bDiscBurning;
            }

        }
        /// <summary>
        /// Compared with the three mode constants; CheckDiskError can switch it to Add when it
        /// finds existing content on a BD-R.
        /// </summary>
        public string WrittingMode
        {
            get
            {
                return m_WrittingMode;
            }
            set
            {
                m_WrittingMode = value;
            }
        }
        public bool NoPower
        {
            get
            {
                return m_NoPower;
            }
            
        }
        /// <summary>
        /// Write-only; read by OnClickStatus when the finished state is acknowledged.
        /// </summary>
        public bool StartClickIsChecked
        {
            set
            {
                m_StartClickIsChecked = value;
            }
        }

        /// <summary>
        /// Write-only; lets outside code allow or refuse the next window close.
        /// </summary>
        public bool NeedClose
        {
            set
            {
                m_NeedClose = value;
            }
        }
        public string SelectedDisc
        {
            get
            {
                return m_SelectedDisc; 
            }
            set
            {
                m_SelectedDisc = value;
            }
        }

        /// <summary>
        /// Together with FormatIsChecked mode, makes DiskInsertThread ask for format confirmation
        /// on a non-blank disc.
        /// </summary>
        public bool BurnAnatherDisc
        {
            get
            {
                return m_bBurnAnatherDisc;
            }
            set
            {
                m_bBurnAnatherDisc = value;
            }
        }
        /// <summary>
        /// Setting this to false skips the BD-R append question.
        /// </summary>
        public bool IsNeedConfirmBDR
        {
            get
            {
                return m_bNeedConfirmBDR;
            }
            set
            {
                this.m_bNeedConfirmBDR = value;
            }
        }

        /// <summary>
        /// Returns true when the drive has no usable disc, after showing the eject error page, and
        /// false when the disc passes. An exception also counts as no media.
        /// </summary>
        private bool CheckDriverNoMedia()
        {
            try
            {
                // Shows the wait cursor during the blocking media queries; the finally block
                // clears it.
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(true);
                uint capability = 0;
                this.m_MainUI.UpdateMediaInformation();
                m_newMediaStatus = MediaStatus.MS_UNKNOWN;
                this.m_MainUI.GetMediaStatus(ref m_newMediaStatus, ref capability);
                
                // An unreadable status is treated as no disc: the eject page appears and
                // m_bUserEjectDisk is set.
                if (m_newMediaStatus == MediaStatus.MS_UNKNOWN)
                {
                    this.ShowDiskErrorPage();
                    return true;
                }
                // A readable status clears the eject flag before the type check.
                m_bUserEjectDisk = false;
                this.m_MainUI.GetMediaType(ref m_newMediaType); 
                // A disc that CheckDiskError rejects gets the same eject page as no disc at all.
                if (CheckDiskError())
                {
                    this.ShowDiskErrorPage();
                    return true;
                }
            }
            catch
            {
                return true;
            }
            finally
            {
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(false);
            }
            return false;
        }
        /// <summary>
        /// Set from outside; FileConvertCompleted reads it to delete the intermediate file.
        /// </summary>
        public bool IsNeedDeleteTempFile
        {
            get
            {
                return m_bDeleteTempFile;
            }
            set
            { 
                 m_bDeleteTempFile = value; 
            }
        }
        private void DeleteTempFile()
        {
            try
            {
                // Maps each export kind to the temp-file kind the wrapper expects; an unmapped
                // kind does nothing.
                switch (this.m_WorkType)
                {
                    case fileConvertType.FCT_MGT_COPY_XML_CONVERT:
                        this.m_DiscExporterWrapper.DeleteTempFile(discExportType.COPY_XML_CONVERT);
                        break;
                    case fileConvertType.FCT_MGT_COPY_XML_UPDATE:
                        this.m_DiscExporterWrapper.DeleteTempFile(discExportType.COPY_XML_UPDATE);
                        break;
                    case fileConvertType.FCT_MGT_VIDEO_MK:
                        this.m_DiscExporterWrapper.DeleteTempFile(discExportType.VIDEO_MK);
                        break;
                    case fileConvertType.FCT_TS_EXPORT_BDAV:
                        this.m_DiscExporterWrapper.DeleteTempFile(discExportType.BDAV);
                        break;
                    case fileConvertType.FCT_TS_EXPORT_BDMV:
                        this.m_DiscExporterWrapper.DeleteTempFile(discExportType.BDMV);
                        break;
                    case fileConvertType.FCT_PS_EXPORT_BDAV:
                        this.m_DiscExporterWrapper.DeleteTempFile(discExportType.BDJ_ON_THE_FLY);
                        break;
                    case fileConvertType.FCT_TS_EXPORT_DVD:
                        this.m_DiscExporterWrapper.DeleteTempFile(discExportType.DVD);
                        break;
                    // DVD-minus shares the DVD temp files.
                    case fileConvertType.FCT_TS_EXPORT_DVDMINUS:
                        this.m_DiscExporterWrapper.DeleteTempFile(discExportType.DVD);
                        break;
                     case fileConvertType.FCT_TS_EXPORT_DVDRW:
                        this.m_DiscExporterWrapper.DeleteTempFile(discExportType.DVD_RW);
                        break;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns true only for DER_NO_ERR. Any error sets m_bBdJavePlayListOverLimit, hides Start
        /// and marks step 2 finished with step 1 active, so the recovery path can restart recording
        /// alone.
        /// </summary>
        private bool ProcessStartDVDRecordError(discExporterErrorCode errorCode)
        {
            if (errorCode == discExporterErrorCode.DER_NO_ERR)
            {
                return true;
            }
            else
            {
                // Only the playlist-limit error gets its own page and state; other errors leave
                // the current page and state in place.
                if (errorCode == discExporterErrorCode.DER_PLAYLIST_LIMIT_EXCEED)
                {
                    DiscBuringError buringErrorUI = new DiscBuringError();
                    buringErrorUI.txtErrorMessage.Text = stringLoader.GetString("EXP_DI-EXP10_STR_16-2");
                    this.fraConvert.Navigate(buringErrorUI);
                    m_WorkState = WorkState.BDJPlayListOverLimit;
                }
                this.btnStart.Visibility = Visibility.Collapsed;  
                btnStatus.Focus();
                this.pathmark1.Visibility = Visibility.Visible;
                this.imageEnd1.Visibility = Visibility.Hidden;
                this.txt1.Foreground = Brushes.Black;
                this.pathmark2.Visibility = Visibility.Hidden;
                this.imageEnd2.Visibility = Visibility.Visible;
                this.txt2.Foreground = Brushes.Gray;
                this.m_bBdJavePlayListOverLimit = true;
            }
            // Reached only after an error, so every non-zero code returns false.
            return false;
        }
        /// <summary>
        /// Starts recording without conversion, for the recovery paths. The watcher is stopped
        /// first and the state becomes ImageCreate.
        /// </summary>
        private void StartDVDRecord()
        {
            switch (this.m_WorkType)
            {
                case fileConvertType.FCT_TS_EXPORT_DVD:
                    m_DiscExporterWrapper.StopDiscWatcher();
                    this.m_MainUI.StartDVDRecord(discExportType.DVD);
                    m_WorkState = WorkState.ImageCreate;
                    break;
                case fileConvertType.FCT_TS_EXPORT_DVDMINUS:
                    m_DiscExporterWrapper.StopDiscWatcher();
                    this.m_MainUI.StartDVDRecord(discExportType.DVD);
                    m_WorkState = WorkState.ImageCreate;
                    break;
                // DVD-RW erases first; EraseDiscQuickly acts only in the format modes.
                case fileConvertType.FCT_TS_EXPORT_DVDRW:
                    m_DiscExporterWrapper.StopDiscWatcher();
                    EraseDiscQuickly();
                    this.m_MainUI.StartDVDRecord(discExportType.DVD_RW);
                    m_WorkState = WorkState.ImageCreate;
                    break;
                case fileConvertType.FCT_TS_EXPORT_BDAV:
                    m_DiscExporterWrapper.StopDiscWatcher();
                    this.m_MainUI.StartDVDRecord(discExportType.BDAV);
                    m_WorkState = WorkState.ImageCreate;
                    break;
                case fileConvertType.FCT_TS_EXPORT_BDMV:
                    m_DiscExporterWrapper.StopDiscWatcher();
                    this.m_MainUI.StartDVDRecord(discExportType.BDMV);
                    m_WorkState = WorkState.ImageCreate;
                    break;
                // PS BDAV refreshes media and restarts the watcher when the BDJ start fails,
                // leaving the state ProcessStartDVDRecordError set.
                case fileConvertType.FCT_PS_EXPORT_BDAV:
                    m_DiscExporterWrapper.StopDiscWatcher();
                    this.m_MainUI.UpdateMediaInformation();
                    if (this.ProcessStartDVDRecordError(m_MainUI.StartDVDRecord(discExportType.BDJ_ON_THE_FLY)) == false)
                    { 
                        m_DiscExporterWrapper.StartDiscWatcher();
                        break;
                    }
                    m_WorkState = WorkState.ImageCreate;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Returns true when the estimated image fits on the disc. Otherwise it shows the
        /// disc-space page, sets m_bDiskSpaceNotEnough and returns false; missing media or an
        /// exception also return false.
        /// </summary>
        private bool CheckDiskSpace()
        {
            try
            {
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(true);
                // The copy and video-making kinds write no disc and always pass.
                if (m_WorkType == fileConvertType.FCT_MGT_COPY_XML_CONVERT ||
                    m_WorkType == fileConvertType.FCT_MGT_COPY_XML_UPDATE ||
                    m_WorkType == fileConvertType.FCT_MGT_VIDEO_MK)
                {
                    return true;
                }
                // A missing or rejected disc fails the check; CheckDriverNoMedia has already shown
                // the eject page.
                if (CheckDriverNoMedia())
                {
                    return false;
                }
                // The image size is estimated once per show; the hide branch of OnUIVisibleChanged
                // clears the flag, so the next run estimates again.
                if (m_bEstimateVirtualImageSize == false)
                {
                    m_bEstimateVirtualImageSize = true;
                    switch (this.m_WorkType)
                    {
                        case fileConvertType.FCT_TS_EXPORT_DVD:
                            this.m_MainUI.EstimateVirtualImageSize(discEstimateType.DVD, ref estimatedSpace, ref bAdjust);
                            break;
                        case fileConvertType.FCT_TS_EXPORT_DVDRW:
                            this.m_MainUI.EstimateVirtualImageSize(discEstimateType.DVD_RW, ref estimatedSpace, ref bAdjust);
                            break;
                        case fileConvertType.FCT_TS_EXPORT_DVDMINUS:
                            this.m_MainUI.EstimateVirtualImageSize(discEstimateType.DVD_MINUS_R, ref estimatedSpace, ref bAdjust);
                            break;
                        case fileConvertType.FCT_TS_EXPORT_BDAV:
                            this.m_MainUI.EstimateVirtualImageSize(discEstimateType.BDAV, ref estimatedSpace, ref bAdjust);
                            break;
                        case fileConvertType.FCT_TS_EXPORT_BDMV:
                            this.m_MainUI.EstimateVirtualImageSize(discEstimateType.BDMV, ref estimatedSpace, ref bAdjust);
                            break;
                        case fileConvertType.FCT_PS_EXPORT_BDAV:
                            this.m_MainUI.EstimateVirtualImageSize(discEstimateType.BDJ_ON_THE_FLY, ref estimatedSpace, ref bAdjust);
                            break;
                        default:
                            break;
                    }
                }
                // For DVD-minus the estimate's adjust flag ends the check early with success.
                if (this.m_WorkType == fileConvertType.FCT_TS_EXPORT_DVDMINUS)
                {
                    if (bAdjust)
                    {
                        return true;
                    }
                }

                ulong uitotalSpace = 0;
                ulong uiUsedSpace = 0;
                this.m_MainUI.GetMediaMaxCapacity(ref uitotalSpace);

                // The format modes overwrite the disc, so used space counts as 0.
                if (WrittingMode == WRITING_MODE_FORMAT || WrittingMode == WRITING_MODE_FORMAT_IS_CHECKED)
                {
                    uiUsedSpace = 0;
                }
                else
                {
                    this.m_MainUI.GetMediaUsedSpace(ref uiUsedSpace);
                }
                // Fails when used plus estimated space exceeds the capacity: with capacity 4,700,
                // used 1,000 and estimate 4,000, 5,000 > 4,700 fails, while with used 0 (format
                // modes) it fits.
                if (uiUsedSpace + estimatedSpace > uitotalSpace)
                {
                    DiscBuringError discBuringErrorUI = new DiscBuringError();
                    discBuringErrorUI.txtErrorMessage.Text = stringLoader.GetString("EXP_MES_NOT_ENOUGH_DISC_SPACE_AFTER_CONVERSION");
                    this.fraConvert.Navigate(discBuringErrorUI);
                    m_WorkState = WorkState.DiskSpaceNotEnough;
                    this.btnStart.Visibility = Visibility.Collapsed;  
                    btnStatus.Focus();
                    this.pathmark1.Visibility = Visibility.Visible;
                    this.imageEnd1.Visibility = Visibility.Hidden;
                    this.txt1.Foreground = Brushes.Black;
                    this.pathmark2.Visibility = Visibility.Hidden;
                    this.imageEnd2.Visibility = Visibility.Visible;
                    this.txt2.Foreground = Brushes.Gray;
                    m_bDiskSpaceNotEnough = true;
                    return false;
                }
                else
                {
                    // A passing check clears the space flag, ending a previous disc-space error.
                    m_bDiskSpaceNotEnough = false;
                    return true;
                }
            }
            catch
            {
                // A failed query also counts as not enough space, but no error page is shown.
                return false;
            }
            finally
            {
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(false);
            }
        }
        /// <summary>
        /// Returns true when the disc does not suit the work type and false when it does. Callers
        /// show the error page on true. Some BD cases also switch WrittingMode to Add when the disc
        /// holds content to append to.
        /// </summary>
        private bool CheckDiskError()
        {
            // Starts as rejected; only the accepted type and status combinations below set it to
            // false.
            bool bDiskIsOk = true;
            try
            {
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(true);

                // DVD-RW export accepts DVD-RW and DVD-RAM media in any status.
                if (this.m_WorkType == fileConvertType.FCT_TS_EXPORT_DVDRW)
                {
                    if (this.m_newMediaType == MediaType.MT_DVDRW || this.m_newMediaType == MediaType.MT_DVDRAM)
                    {
                        bDiskIsOk = false;
                    }
                }
                else if (this.m_WorkType == fileConvertType.FCT_TS_EXPORT_DVD || this.m_WorkType == fileConvertType.FCT_TS_EXPORT_DVDMINUS)
                {
                    // DVD and DVD-minus accept DVD-RW and DVD+RW in any status, and DVD-R and
                    // DVD+R only when blank.
                    if (this.m_newMediaType == MediaType.MT_DVDRW || 
                        (this.m_newMediaType == MediaType.MT_DVDR && m_newMediaStatus == MediaStatus.MS_BLANK) || 
                        ((this.m_newMediaType == MediaType.MT_DVDPLUSRW) || (this.m_newMediaType == MediaType.MT_DVDPLUSR && m_newMediaStatus == MediaStatus.MS_BLANK)))
                    {
                        bDiskIsOk = false;
                    }
                }
                else if (this.m_WorkType == fileConvertType.FCT_TS_EXPORT_BDAV)
                {
                    // TS BDAV on BD-RE: in Add mode the disc must already have the BDAV folder;
                    // any other mode accepts it.
                    if (this.m_newMediaType == MediaType.MT_BDRE)
                    {
                        
                        if (this.WrittingMode == WRITING_MODE_ADD)
                        {
                            string strFolder = this.m_SelectedDisc + FOLDER_BDAV;
                            DirectoryInfo directoryAdded = new DirectoryInfo(strFolder);
                            
                            if (directoryAdded.Exists)
                            {
                                bDiskIsOk = false;
                            }
                        }
                        else
                        {
                            bDiskIsOk = false;
                        }
                    }
                    else if (this.m_newMediaType == MediaType.MT_BDR)
                    {
                        // A blank BD-R is accepted only in Format mode.
                        if (m_newMediaStatus == MediaStatus.MS_BLANK)
                        {
                            if (this.WrittingMode == WRITING_MODE_FORMAT)
                            {
                                bDiskIsOk = false;
                            }
                        }
                        else
                        {
                            // A used BD-R is accepted only when it already has the BDAV folder,
                            // and the mode becomes Add.
                            string strFolder = this.m_SelectedDisc + FOLDER_BDAV;
                            DirectoryInfo directoryAdded = new DirectoryInfo(strFolder);

                            if (directoryAdded.Exists)
                            {
                                this.WrittingMode = WRITING_MODE_ADD;
                                bDiskIsOk = false;
                            }
                        }

                    }
                }
                else if (m_WorkType == fileConvertType.FCT_TS_EXPORT_BDMV)
                {
                    // BDMV accepts BD-RE in any status and BD-R only when blank.
                    if (m_newMediaType == MediaType.MT_BDRE ||
                        (m_newMediaType == MediaType.MT_BDR && m_newMediaStatus == MediaStatus.MS_BLANK))
                    {
                        bDiskIsOk = false;
                    }
                }
                else if (this.m_WorkType == fileConvertType.FCT_PS_EXPORT_BDAV)
                {
                    // PS BDAV on BD-RE: Add mode needs an appendable disc; other modes accept any
                    // status.
                    if (m_newMediaType == MediaType.MT_BDRE)
                    {
                        if (this.WrittingMode == WRITING_MODE_ADD)
                        {
                            if (m_newMediaStatus == MediaStatus.MS_APPENDABLE)
                            {
                                bDiskIsOk = false;
                            }
                        }
                        else
                        {
                            bDiskIsOk = false;
                        }
                    }
                    else if (m_newMediaType == MediaType.MT_BDR)
                    {
                        // On BD-R, a blank disc needs Format mode, and an incomplete disc is
                        // accepted as Add; any other status is rejected.
                        if (m_newMediaStatus == MediaStatus.MS_BLANK)
                        {
                            if (this.WrittingMode == WRITING_MODE_FORMAT)
                            {
                                bDiskIsOk = false;
                            }
                        }
                        else if (m_newMediaStatus == MediaStatus.MS_INCOMPLETE)
                        {
                            this.WrittingMode = WRITING_MODE_ADD;
                            bDiskIsOk = false;
                        }
                    }
                }
                else
                {
                    // Any other work type, including the copy and video-making kinds, is rejected
                    // here, though those kinds never reach this check.
                    bDiskIsOk = true;
                }
            }
            catch
            {
                // An exception rejects the disc.
                bDiskIsOk = true;
            }
            finally
            {
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(false);
            }
            return bDiskIsOk;
        }
        /// <summary>
        /// The eject page leaves the window in UserEjectDisk, which DiskInsertThread accepts, and
        /// sets m_bUserEjectDisk so the next insert or Start click resumes recording alone.
        /// </summary>
        private void ShowDiskErrorPage()
        {
            DiscBuringError buringErrorUI = new DiscBuringError();
            buringErrorUI.txtErrorMessage.Text = stringLoader.GetString("EXP_MES_NOT_FOUND_INSERTED_DISC");
            this.fraConvert.Navigate(buringErrorUI);
            m_WorkState = WorkState.UserEjectDisk;
            this.btnStart.Visibility = Visibility.Collapsed; 
            btnStatus.Focus();
            this.pathmark1.Visibility = Visibility.Visible;
            this.imageEnd1.Visibility = Visibility.Hidden;
            this.txt1.Foreground = Brushes.Black;
            this.pathmark2.Visibility = Visibility.Hidden;
            this.imageEnd2.Visibility = Visibility.Visible;
            this.txt2.Foreground = Brushes.Gray;
            m_bUserEjectDisk = true;
        }
        /// <summary>
        /// Asks once whether to append to a BD-R that already holds content, for the two BDAV kinds
        /// only. It returns false when the user declines or on an exception.
        /// </summary>
        private bool CheckBdavBdrAdd()
        {
            bool m_bAdded = true;
            
            try
            {
                // Other kinds, and the BDAV kinds on anything but BD-R, pass without a question.
                if (m_WorkType != fileConvertType.FCT_TS_EXPORT_BDAV &&
                    m_WorkType != fileConvertType.FCT_PS_EXPORT_BDAV)
                {
                    return m_bAdded;
                }
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(true);
                MediaType mediaType = MediaType.MT_DVDROM;
                this.m_MainUI.GetMediaType(ref mediaType);
                if (mediaType == MediaType.MT_BDR)
                {
                    bool bContinueAdd = false;
                    // TS BDAV counts a disc as holding content when the BDAV folder exists on it;
                    // PS BDAV when the media status is incomplete.
                    if (m_WorkType == fileConvertType.FCT_TS_EXPORT_BDAV)
                    {
                        string strFolder = this.m_SelectedDisc + FOLDER_BDAV;
                        DirectoryInfo directoryAdded = new DirectoryInfo(strFolder);
                        bContinueAdd = directoryAdded.Exists;
                    }
                    else
                    {
                        MediaStatus mediaStatus = MediaStatus.MS_COMPLETE;
                        uint capability = 0;
                        this.m_MainUI.GetMediaStatus(ref mediaStatus, ref capability);
                        bContinueAdd = (mediaStatus == MediaStatus.MS_INCOMPLETE);
                    }
                    if (bContinueAdd)
                    {
                        // The default button is No. Declining clears m_bNeedShowCloseDialog and
                        // closes the window; OnClosingUI then routes the close into OnClickStatus,
                        // which skips the abort question for the BDAV kinds.
                        if (OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CAUTION_TSUIKI"), m_ApplicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No) == MessageBoxResult.No)
                        {
                            this.m_bNeedShowCloseDialog = false;
                            this.Close();
                            m_bAdded = false;
                        }
                        else
                        {
                            // Accepting passes the disc details to the wrapper before recording.
                            m_MainUI.SetDiscInfoForWrapper();
                        }
                        // Answered either way, so the question is not asked again until a disc
                        // eject resets the flag.
                        m_bNeedConfirmBDR = false;
                    }
                }
                return m_bAdded;
            }
            catch
            {
                // An exception ends the start as if the user had declined, but without closing the
                // window.
                return false;
            }
            finally
            {
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(false);
            }
        }
        /// <summary>
        /// Erases the current DVD-RW before writing, only for the DVD-RW kind in the Format or
        /// FormatIsChecked mode. Returns 0, including when it does nothing, and -1 when a step
        /// throws.
        /// </summary>
        private int EraseDiscQuickly()
        {
            int retValue = 0;
            if (m_WorkType != fileConvertType.FCT_TS_EXPORT_DVDRW)
            {
                return retValue;
            }
            if (m_WrittingMode != WRITING_MODE_FORMAT && m_WrittingMode != WRITING_MODE_FORMAT_IS_CHECKED)
            {
                return retValue;
            }
            try
            {
                uint uiCurDrive = 0;
                ExporterWrapper.AuthoringDriveInfo driveInfo = new ExporterWrapper.AuthoringDriveInfo();
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(true);
                this.m_MainUI.GetCurrentDrive(ref uiCurDrive);
                // MainUI's disc-event suppression is switched on around the drive-info query, and
                // its timer is restarted afterwards.
                this.m_MainUI.OmitDiscEventTimer.Stop();
                this.m_MainUI.OmitDiscEvent = true;
                this.m_DiscExporterWrapper.GetDriveInfo(uiCurDrive, ref driveInfo);
                this.m_MainUI.OmitDiscEventTimer.Start();
                // The erase is addressed by the drive letter from the wrapper's drive info, not by
                // the drive index.
                m_MainUI.EraseMediaQuickly((int)driveInfo.dwDriveLetter);
            }
            catch
            {
                retValue = -1;
            }
            finally
            {
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(false);
            }
            return retValue;
        }

        /// <summary>
        /// Runs at Background priority after a disc kind's window is shown. It estimates authoring
        /// time once, reads media status and type with retries, checks the disc and program count,
        /// asks for format confirmation if needed, then starts conversion or continues authoring.
        /// </summary>
        private void ProcessUIVisibleChanged()
        {
            try
            {
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(true);
                // The estimate runs once per show; burning another disc keeps the flag set, so it
                // is not repeated then.
                if (m_bEstimateVirtualAuthoringTime == false)
                {
                    m_bEstimateVirtualAuthoringTime = true;
                    // With timeline items for BDMV, DVD or DVD-minus, authoring failures are
                    // ignored until the conversion callbacks clear m_bEstimatingAuthoringTime.
                    if (this.m_MainUI.TimeLineExCount > 0)
                    {
                        if (this.m_WorkType == fileConvertType.FCT_TS_EXPORT_BDMV ||
                            m_WorkType == fileConvertType.FCT_TS_EXPORT_DVD ||
                            m_WorkType == fileConvertType.FCT_TS_EXPORT_DVDMINUS)
                        {
                            m_bEstimatingAuthoringTime = true;
                        }
                    }
                    // DVD, DVD-minus and BDMV zero disctime when the estimate returns false, so
                    // FileConvertNotifyProcess falls back to its one-fifth rule.
                    switch (this.m_WorkType)
                    {
                        case fileConvertType.FCT_TS_EXPORT_DVD:
                        case fileConvertType.FCT_TS_EXPORT_DVDMINUS:
                            if (! this.m_MainUI.EstimateVirtualAuthoringTime(discEstimateType.DVD, ref disctime))
                            {
                                disctime = 0;
                            }
                            break;
                        case fileConvertType.FCT_TS_EXPORT_DVDRW:
                            this.m_MainUI.EstimateVirtualAuthoringTime(discEstimateType.DVD_RW, ref disctime);
                            break;
                        case fileConvertType.FCT_TS_EXPORT_BDAV:
                            this.m_MainUI.EstimateVirtualAuthoringTime(discEstimateType.BDAV, ref disctime);
                            break;
                        case fileConvertType.FCT_TS_EXPORT_BDMV:
                            if (! this.m_MainUI.EstimateVirtualAuthoringTime(discEstimateType.BDMV, ref disctime))
                            {
                                disctime = 0;
                            }
                            break;
                        case fileConvertType.FCT_PS_EXPORT_BDAV:
                            this.m_MainUI.EstimateVirtualAuthoringTime(discEstimateType.BDJ_ON_THE_FLY, ref disctime);
                            break;
                        default:
                            break;
                    }
                }
                // Both the status and the type are read once and then retried up to
                // MAX_RETRY_TIMES times while unknown, refreshing media information before each
                // read.
                uint capability = 0;
                bool bDiskIsOk = true;
                int nRetryTimes = 0;
                m_newMediaStatus = MediaStatus.MS_UNKNOWN;
                this.m_MainUI.UpdateMediaInformation();
                // A status call that does not return ResultSucess counts as unknown, whatever
                // value it wrote.
                if (this.m_MainUI.GetMediaStatus(ref m_newMediaStatus, ref capability) ==
                    AuthoringServerResult.ResultSucess)
                {
                }
                else
                {
                    m_newMediaStatus = MediaStatus.MS_UNKNOWN;
                } 
                while(m_newMediaStatus == MediaStatus.MS_UNKNOWN && nRetryTimes < this.MAX_RETRY_TIMES)
                {
                    this.m_MainUI.UpdateMediaInformation();
                    nRetryTimes++;
                    if (this.m_MainUI.GetMediaStatus(ref m_newMediaStatus, ref capability) != 
                        AuthoringServerResult.ResultSucess)
                    {
                        m_newMediaStatus = MediaStatus.MS_UNKNOWN;
                    }
                }
                this.m_MainUI.GetMediaType(ref m_newMediaType);
                nRetryTimes = 0;
                while (this.m_newMediaType == MediaType.MT_UNKNOWN && nRetryTimes < this.MAX_RETRY_TIMES)
                {
                        this.m_MainUI.UpdateMediaInformation();
                        this.m_MainUI.GetMediaType(ref m_newMediaType);
                        nRetryTimes++;
                }
                // After the retries, an unknown type or status leaves the prepare page up; a later
                // insert event runs the checks again.
                if (this.m_newMediaType == MediaType.MT_UNKNOWN)
                {
                    return;
                }

                if (m_newMediaStatus == MediaStatus.MS_UNKNOWN)
                {
                    return;
                }
                // A rejected disc shows the error page and waits in DiskError for an eject or
                // insert.
                bDiskIsOk = CheckDiskError();
                if (bDiskIsOk == true)
                {
                    fraConvert.Navigate(new Uri("DiscBuringError.xaml", UriKind.RelativeOrAbsolute));
                    m_WorkState = WorkState.DiskError;
                    return;
                }
                // Too many selected programs stops here; the count error page is queued.
                if (!CheckProgramNumber())
                {
                    return;
                }
                // Here only Format mode asks for confirmation on a non-blank disc; the page waits
                // with Start shown but disabled.
                if (m_newMediaStatus != MediaStatus.MS_BLANK && WrittingMode == WRITING_MODE_FORMAT)
                {
                    m_InitConfig = new DiscBuringInitConfig(this);
                    fraConvert.Navigate(m_InitConfig);
                    m_WorkState = WorkState.SureFormat;
                    btnStart.Visibility = Visibility.Visible;
                    btnStart.IsEnabled = false;
                    btnStatus.Focus();  
                    return;
                }

                // The per-kind start logic, shared in form with OnClickStart and DiskInsertThread.
                switch (m_WorkType)
                {
                    case fileConvertType.FCT_TS_EXPORT_DVD:
                        // A second disc goes straight to authoring on the converted output; a
                        // first disc converts, and FileConvertCompleted continues after that.
                        if (m_IsWorkingForAnotherDisc)
                        {
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            m_DiscExporterWrapper.ContinueAuthoring();
                            m_WorkState = WorkState.Buring;
                        }
                        else
                        {
                            m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_DVD);
                            m_WorkState = WorkState.FileConvert;
                        }
                        m_DiscExporterWrapper.SetPowerManagerStatus(false);
                        m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                        break;
                    case fileConvertType.FCT_TS_EXPORT_DVDRW:
                        if (m_IsWorkingForAnotherDisc)
                        {
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            // DVD-RW erases after stopping the watcher, reading the cancel flag
                            // both before and after.
                            EraseDiscQuickly();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            m_DiscExporterWrapper.ContinueAuthoring();
                            m_WorkState = WorkState.Buring;
                        }
                        else
                        {
                            m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_DVDRW);
                            m_WorkState = WorkState.FileConvert;
                        }
                        m_DiscExporterWrapper.SetPowerManagerStatus(false);
                        m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                        break;
                    case fileConvertType.FCT_TS_EXPORT_DVDMINUS:
                        if (m_IsWorkingForAnotherDisc)
                        {
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            m_DiscExporterWrapper.ContinueAuthoring();
                            m_WorkState = WorkState.Buring;
                        }
                        else
                        {
                            m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_DVDMINUS);
                            m_WorkState = WorkState.FileConvert;
                        }
                        m_DiscExporterWrapper.SetPowerManagerStatus(false);
                        m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                        break;
                    case fileConvertType.FCT_TS_EXPORT_BDAV:
                        if (m_IsWorkingForAnotherDisc)
                        {
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            m_DiscExporterWrapper.ContinueAuthoring();
                            m_WorkState = WorkState.Buring;
                        }
                        else
                        {
                            if (this.m_bNeedConfirmBDR && !this.CheckBdavBdrAdd())
                            {
                                return;
                            }
                            m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_BDAV);
                            m_WorkState = WorkState.FileConvert;
                        }
                        m_DiscExporterWrapper.SetPowerManagerStatus(false);
                        m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                        break;
                    case fileConvertType.FCT_TS_EXPORT_BDMV:
                        if (m_IsWorkingForAnotherDisc)
                        {
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            m_DiscExporterWrapper.ContinueAuthoring();
                            m_WorkState = WorkState.Buring;
                        }
                        else
                        {
                            m_MainUI.ConvertMediaFile(fileConvertType.FCT_TS_EXPORT_BDMV);
                            m_WorkState = WorkState.FileConvert;
                        }
                        m_DiscExporterWrapper.SetPowerManagerStatus(false);
                        m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                        break;
                    case fileConvertType.FCT_PS_EXPORT_BDAV:
                        if (m_IsWorkingForAnotherDisc)
                        {
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            if (!CheckDiskSpace())
                            {
                                return;
                            }
                            m_DiscExporterWrapper.StopDiscWatcher();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            this.m_MainUI.UpdateMediaInformation();
                            if (m_cancelBeforeAuthoring)
                            {
                                return;
                            }
                            // PS BDAV starts the BDJ recording again; on failure it restarts the
                            // watcher and leaves the page ProcessStartDVDRecordError showed.
                            if (this.ProcessStartDVDRecordError(m_MainUI.StartDVDRecord(discExportType.BDJ_ON_THE_FLY)) == false)
                            {
                                m_DiscExporterWrapper.StartDiscWatcher();
                                return;
                            }
                            m_WorkState = WorkState.Buring;
                        }
                        else
                        {
                            if (this.m_bNeedConfirmBDR && !this.CheckBdavBdrAdd())
                            {
                                return;
                            }
                            m_MainUI.ConvertMediaFile(fileConvertType.FCT_PS_EXPORT_BDAV);
                            m_WorkState = WorkState.FileConvert;
                        }
                        m_DiscExporterWrapper.SetPowerManagerStatus(false);
                        m_DiscExporterWrapper.SetFlags(powerStatus.PM_BATTERY);
                        break;
                    default:
                        break;
                }
                
            }
            catch
            {
            }
            finally
            { 
                this.m_MainUI.m_IWndWaitHook.ChangeWaitCursor(false);
            }
        }

        /// <summary>
        /// Called through the Dispatcher after a PS BDAV disc eject. It marks the disc for refresh,
        /// pauses the UI thread for two seconds, then re-initializes the wrapper.
        /// </summary>
        private void ReInitializeBDJAuthoringServer()
        {
            try
            {
                this.m_MainUI.SetDiscRefreshMark();
                // Thread.Sleep blocks the UI thread itself, so the window does not respond during
                // these two seconds.
                Thread.Sleep(2000);
                m_MainUI.InitialDiscExporterWrapperAgain();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Shows the program-count error and enters DiskError, so the next insert or eject runs the
        /// disc checks again.
        /// </summary>
        private void ShowErrorNumPage()
        {
            try
            {
                DiscBuringError buringErrorUI = new DiscBuringError();
                buringErrorUI.txtErrorMessage.Text = stringLoader.GetString("EXP_DI-EXP10_STR_16-3");
                this.fraConvert.Navigate(buringErrorUI);
                this.btnStart.Visibility = Visibility.Collapsed;  
                btnStatus.Focus();
                m_WorkState = WorkState.DiskError;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns false, after queuing the count error page, when more programs are selected than
        /// the disc can take. Only DVD-RW and TS BDAV are limited; other kinds, and any exception,
        /// pass.
        /// </summary>
        private bool CheckProgramNumber()
        {
            try
            {
                uint uiCurNum = 0;
                uint uiTotalNum = 0;
                if (m_WorkType == fileConvertType.FCT_TS_EXPORT_DVDRW)
                {
                    // Appending to a DVD-RW reads the limit from the wrapper after MainUI
                    // refreshes media information for the DVD-VR mode; a fresh DVD-RW allows 99.
                    if (m_WrittingMode == WRITING_MODE_ADD)
                    {
                        this.m_MainUI.UpdateMediaInformationAsync(DvdWritingMode.WritingModeDvdDashVr);
                        this.m_DiscExporterWrapper.GetNumberOfPrograms(ref uiCurNum, ref uiTotalNum);
                    }
                    else
                    {
                        uiTotalNum = MAX_DVD_VR_CONTENT;
                    }
                }
                else if (m_WorkType == fileConvertType.FCT_TS_EXPORT_BDAV)
                {
                    if (m_WrittingMode == WRITING_MODE_ADD)
                    {
                        this.m_MainUI.UpdateMediaInformationAsync(DvdWritingMode.WritingModeBdBdav);
                        // In BDAV Add mode, a failed server count falls back to counting .m2ts
                        // files under the BDAV\STREAM folder. When that folder is missing too, the
                        // limit stays 0 and any selection is refused.
                        if (m_DiscExporterWrapper.GetNumberOfPrograms(ref uiCurNum, ref uiTotalNum) != AuthoringServerResult.ResultSucess)
                        {
                            string strFolder = m_SelectedDisc + @":\BDAV\STREAM";
                            DirectoryInfo directoryAdded = new DirectoryInfo(strFolder);
                            if (directoryAdded.Exists)
                            {
                                uiCurNum = (uint)directoryAdded.GetFiles("*.m2ts").Length;
                                uiTotalNum = MAX_BDAV_CONTENT - uiCurNum;
                            }
                        }
                    }
                    else
                    {
                        uiTotalNum = MAX_BDAV_CONTENT;
                    }
                }
                else
                {
                    return true;
                }
                // Counts what will be written: each video with divisions adds its marked
                // divisions, and each video without divisions adds 1. Three videos, one with four
                // divisions of which two are marked, give 2+1+1 = 4.
                uint div_count = 0;
                for (int i = 0; i < m_MainUI.VideoCollection.Count; i++)
                {
                    Exporter.MainUICollection.JALNOTIAVideoInfo video = m_MainUI.VideoCollection[i];
                    ObservableCollection<Exporter.MainUICollection.JALNOTIADivision> divs = video.DivisionCellection;
                    if (divs.Count > 0)
                    {
                        for (int j = 0; j < divs.Count; j++)
                        {
                            if (divs[j].IsMarked)
                            {
                                div_count++;
                            }
                        }
                    }
                    else
                    {
                        div_count++;
                    }
                }
                // The error page is queued at Background priority, and false stops the caller's
                // start path at once.
                if (div_count > uiTotalNum)
                { 
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DelegateShowErrorNumPage(ShowErrorNumPage));
                    return false;
                }  
            }
            catch
            {
            }
            // Reached when the count fits, and also after an exception, which lets the start go
            // ahead.
            return true;
        }

        /// <summary>
        /// Write-only reset for the counter AuthoringFailed uses to limit initialization retries.
        /// </summary>
        public int InitializeTimes
        {
            set
            {
                m_initilizeTimes = value;
            }
        }
        #endregion
    }
}
