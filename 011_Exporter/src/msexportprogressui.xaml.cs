/*
 * Runs a multi-file export and shows its progress in a window whose frame moves through
 * conversion, output, completion and error pages. On load it turns the video and image collections
 * into wrapper input objects and starts the exporter, which reports back through OnNotifyStatus
 * and OnNotifyDriveStatus; OnNotifyStatus moves calls from other threads onto the UI thread before
 * handling them. Flags record which page is shown and which stage has ended, and a one-second
 * timer delays the page switch after a finish status so the last progress values can still be
 * drawn. Failed files collect in m_FileExporterCollection, and that collection decides whether the
 * run ends on the error page or the completion page. The Stop button and the window's Closing
 * handler share one path that asks for confirmation, stops the exporter and disposes it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Threading;
using OnimushaUICommon;
using ExporterWrapper;
using Exporter.MainUICollection;
using Exporter.FileExportCollections;
using System.Timers;
using OniMessageBox = OnimushaUICommon.MessageBox;

namespace Exporter
{
    /// <summary>
    /// MSExportProgressUI.xaml 的交互逻辑
    /// </summary>
    public partial class MSExportProgressUI : Window, CExporterCallback
    {
        #region 成员变量

        // 错误码及其他常量
        /* 返回值的定义(参考DataDef.h) */
        private const uint MS_EXPORTER_STATUS_FINISHED = 0;
        /// <summary>
        /// Status values arrive in msNotifyArg.ulStatus, and OnNotifyStatus branches on them;
        /// CallShowStatusFinishedUI compares against the literal 8, which is the value of
        /// MS_EXPORTER_STATUS_TRANSFER_FINISHED_ALL.
        /// </summary>
        private const uint MS_EXPORTER_STATUS_CONVERTING = 1;
        private const uint MS_EXPORTER_STATUS_FAILED = 2;
        private const uint MS_EXPORTER_STATUS_CANCEL = 3;
        private const uint MS_EXPORTER_STATUSL_FINISHED_ALL = 4; /* 所有文件输出结束 */
        private const uint MS_EXPORTER_STATUS_POWER_MGR_STOP = 5; /* 按Stop按钮停止 */
        private const uint MS_EXPORTER_STATUS_POWER_MGR_STOP_ALL = 6; /* PowerMgr停止SDK后，需要打开PowerMgr */
        private const uint MS_EXPORTER_STATUS_TRANSFER_FINISHED = 7; /* 单个文件输出完成 */
        private const uint MS_EXPORTER_STATUS_TRANSFER_FINISHED_ALL = 8;/* 所有文件输出完成 */
        private const uint MS_EXPORTER_STATUS_STOP_OUTPUT = 9;/*停止文件的输出*/
        private const uint MS_EXPORTER_STATUS_TRANSFERING = 11;/* 开始输出 */

        /* 返回值的定义(参考UIDefine.h) */
        /* 基本结果 */
        private const uint ESUCCESS = 0;
        /// <summary>
        /// Error codes arrive in msNotifyArg.ulErrorCode; the STOP_OUTPUT and FAILED branches match
        /// only some of them, and any other code falls to their default case.
        /// </summary>
        private const uint EERR_INVALID_PARAM = 0x10000001;                     // INVALID PARAM
        private const uint EERR_POINTER_IS_NULL = 0x10000002;                   // NULL POINTER
        private const uint EERR_UNDEFINED = 0x10000003;                         // UNDEFINED
        private const uint EERR_INVALID_INDEX = 0x10000004;                     // INVALID INDEX
        private const uint EERR_XML = 0x10000005;                               // XML FILE READ ERROR
        private const uint EERR_REGISTRY = 0x10000006;                          // REGISTRY ERROR
        private const uint eERR_DEVICE_NOT_EXIST = 0x10000007;                  // 驱动器不存在   

        /* DirectoryFile_SelectSaveSetting  */
        private const uint eERR_FILE_ALREADY_EXIST = 0x10000008;				// 文件已存在（只产生警告消息）
        private const uint eERR_DISK_IS_FULL = 0x10000009;						// 磁盘满(已经不需要了)
        private const uint eERR_NO_FILE = 0x10000010;							// 没有文件输出（出力修订 ADD BY 2009/09/20 BEGIN）
        private const uint eERR_NO_FOLDER = 0x10000011;							// 出力目录不存在（出力修订 ADD BY 2009/09/20 END）
        private const uint eERR_NAME_RULE_NO_MORE_FILE_CAN_CREATE = 0x10000012; // 所有的文件名编号都已经被使用需求修订 ADD BY 2009/11/18 
        private const uint eERR_CREATE_FOLDER_FAILED = 0x10000013;				// 新建目录错误（需求修订 ADD BY 2009/12/09） 

        /* Converter  */
        private const uint EERR_DRP_TRANS_SUCCESS = 0x70000000;
        private const uint EERR_DRP_TRANS_UNKNOWN = 0x70000001;
        private const uint EERR_DRP_TRANS_INVALID_PARAM = 0x70000002;
        private const uint EERR_DRP_TRANS_TRANSCODER_NOT_EXIST = 0x70000003;
        private const uint EERR_DRP_TRANS_FILE_NOTEXIST = 0x70000004;
        private const uint EERR_DRP_TRANS_FILE_CANNOT_OPEN = 0x70000005;
        private const uint EERR_DRP_TRANS_OUT_OF_MEMORY = 0x70000006;
        private const uint EERR_DRP_TRANS_NOT_SUPPORT_FORMAT = 0x70000007;
        private const uint EERR_DRP_TRANS_NOT_IMPL = 0x70000008;
        private const uint EERR_DRP_TRANS_BAD_ENVIRONMENT = 0x70000009;
        private const uint EERR_DRP_TRANS_DECODER_NOT_EXIST = 0x70000010;
        private const uint EERR_DRP_TRANS_OPERATION_NOT_CONTINUE = 0x70000011;
        private const uint EERR_DRP_TRANS_INCORRECT_RIGHT = 0x70000012;
        private const uint EERR_DRP_TRANS_CANNOT_TRANSCODE = 0x70000013;
        private const uint EERR_DRP_TRANS_PARENTALLOCK_RATING_BLOCKED = 0x70000014;
        private const uint EERR_DRP_TRANS_PARENTALLOCK_CANNOT_EXIST_RATING = 0x70000015;

        /* Slow/Fast Motion Setting */
        private const uint EERR_DRP_TRANS_DYNAMIC_RATECONTROL_FAILURE = 0x70000016;
        /* Metadata Setting */
        private const uint EERR_DRP_TRANS_METADATA_SETTING_FAILURE = 0x70000017;
        /* Metadata Setting */
        private const uint EERR_DRP_TRANS_NO_CAPABIRITIES = 0x70000018;

        /*  DRP_Edit */
        private const uint EERR_DRP_EDIT_NOFILE = 0x80000000;
        private const uint EERR_DRP_EDIT_FILEOPEN = 0x80000001;
        private const uint EERR_DRP_EDIT_ALLOC = 0x80000002;
        private const uint EERR_DRP_EDIT_INVALIDPARAM = 0x80000003;
        private const uint EERR_DRP_EDIT_INVALIDSEQUENCE = 0x80000004;
        private const uint EERR_DRP_EDIT_UNSUPPORT_FILE = 0x80000005;
        private const uint EERR_DRP_EDIT_NOLICENSE = 0x80000006;
        private const uint EERR_DRP_EDIT_UNKNOWN = 0x80000010;

        private const uint EERR_DRP_EDIT_NOFRAME = 0x80001000;
        private const uint EERR_DRP_EDIT_NOSAMPLE = 0x80001001;
        private const uint EERR_DRP_EDIT_FILESEEK = 0x80001002;
        private const uint EERR_DRP_EDIT_FILEREAD = 0x80001003;
        private const uint EERR_DRP_EDIT_ALLOCSIZE = 0x80001004;
        private const uint EERR_DRP_EDIT_DECODE = 0x80001005;
        private const uint EERR_DRP_EDIT_RECORDING_NOW = 0x80001006;
        private const uint EERR_DRP_EDIT_PASSWORD_LOCK = 0x80001007;
        private const uint EERR_DRP_EDIT_INFOONLY = 0x80001008;
        private const uint EERR_DRP_EDIT_ERRORFILE = 0x80001009;

        private const uint EERR_DRP_EDIT_EXIST_OBJECT = 0x80002000;
        private const uint EERR_DRP_EDIT_NOGROUP = 0x80002001;
        private const uint EERR_DRP_EDIT_NOSOURCE = 0x80002002;
        private const uint EERR_DRP_EDIT_LISTMAX = 0x80002003;
        private const uint EERR_DRP_EDIT_CREATEFILE = 0x80002004;
        private const uint EERR_DRP_EDIT_RENDER = 0x80002005;
        private const uint EERR_DRP_EDIT_RENDERSTARTED = 0x80002006;
        private const uint EERR_DRP_EDIT_PREVIEWOPERATION = 0x80002007;

        /// <summary>
        /// Both codes are matched by value: the device-locked code in the STOP_OUTPUT branch, the
        /// too-long code in both the STOP_OUTPUT and FAILED branches.
        /// </summary>
        private const uint eERR_DEVICE_IS_LOCKED = 0x10000015;					// 需求修订 ADD BY 2009/12/21
        private const uint eERR_FILE_TIME_TOO_LONG = 0x10000014;				// 输出成的MXF文件大小超过了9G

        /// <summary>
        /// Set when a power-manager stop is handled, so a repeated POWER_MGR_STOP notification does
        /// not close the window again; cleared when the user answers No to the stop prompt.
        /// </summary>
        private bool m_isStop;
        private string m_errorstring = string.Empty;
        /// <summary>
        /// Taken from application resources in the constructor; labels and messages in this window
        /// are read through it by key.
        /// </summary>
        private StringLoader stringLoader;

        /// <summary>
        /// Created in ExcuteExport and disposed by whichever stop or close path runs; every method
        /// here that calls into it assumes On_Loaded has already run.
        /// </summary>
        private ExporterWrapper.CMSExporterWrapper m_msExporter;

        private Exporter.MainUICollection.JALNOTIAVideoCollection VideoCollection = new Exporter.MainUICollection.JALNOTIAVideoCollection();
        private Exporter.MainUICollection.JALNOTIAImageCollection ImageCollection = new Exporter.MainUICollection.JALNOTIAImageCollection();

        /// <summary>
        /// The pages shown in fraConvert are created again each time their Show method succeeds;
        /// the conversion page may still be referenced after the frame has moved on, for example to
        /// copy its remaining-time text.
        /// </summary>
        private MSExportFileConvert m_mSExportFileConvert;
        private MSExportOutPut m_mSExportOutPut;
        private MSErrorPage m_MSErrorPage;
        private MSExportDispose m_mSExportDispose;

        /// <summary>
        /// Set only after the conversion page was created and shown, so a failed attempt is retried
        /// on the next CONVERTING notification.
        /// </summary>
        private bool m_isMSExportConvertShow;
        /// <summary>
        /// True once the completion page is shown; On_Closing then lets the window close without
        /// prompting, and the timer callback stops showing that page again.
        /// </summary>
        private bool m_isMSExportDisposeShow;
        /// <summary>
        /// True once the error page has been requested, even if the window was not visible; this
        /// also keeps the error page from being built twice.
        /// </summary>
        private bool m_isMSError;
        /// <summary>
        /// While true, Stop asks whether to abort the export; once the error or completion page is
        /// reached it is false, and Stop only disposes the exporter and closes.
        /// </summary>
        private bool m_isCanCancel = true;
        /// <summary>
        /// Set as soon as Stop is pressed, so CONVERTING, TRANSFERING and TRANSFER_FINISHED
        /// notifications stop repainting while the confirmation box is open; cleared if the user
        /// answers No.
        /// </summary>
        private bool m_isPause;
        /// <summary>
        /// Passed unchanged to the exporter's Init before the sources are set.
        /// </summary>
        private uint m_initType;
        /// <summary>
        /// Routes On_Stop into the no-questions path that stops and disposes the exporter after a
        /// power-manager stop.
        /// </summary>
        private bool m_isPowerStop;
        /// <summary>
        /// Counts Stop presses so that a second press while the first is being handled returns at
        /// once; reset to zero when the user answers No.
        /// </summary>
        private uint m_ClickCloseNum;
        /// <summary>
        /// Records a No answer so that On_Closing keeps e.Cancel true and the window stays open.
        /// </summary>
        private bool m_isClickNo;

        /// <summary>
        /// Failed files and their messages, filled by the FAILED and STOP_OUTPUT branches. If it is
        /// empty when output ends, the completion page follows; if not, the error page does.
        /// </summary>
        private Exporter.FileExportCollections.FileExporterCollection m_FileExporterCollection = new FileExporterCollection();
        /// <summary>
        /// One-shot delay before a page switch; started by the finish branches of OnNotifyStatus
        /// and stopped again by its own callback.
        /// </summary>
        private System.Timers.Timer showMSExporterStatusFinishedUITimer;
        /// <summary>
        /// Latest notification, stored before thread marshalling, so the timer callback repaints
        /// with the values current when it fires and tests the most recent status rather than the
        /// one that started the timer.
        /// </summary>
        private ExporterWrapper.msNotifyArg progressArg;
        /// <summary>
        /// Both flags change only in ShowMSExportOutPutUI: the first is set and FINISHED_ALL is
        /// cleared there, so the output page is built once and later TRANSFERING updates are no
        /// longer ignored.
        /// </summary>
        private bool isExportOutPutUIShow = false;
        private bool isMSExporterStatusFinished = false;
        private bool isMSExporterStatusFinishedAll = false;
        private bool isMSExporterStatusTransferFinished = false;
        /// <summary>
        /// Last per-file percent shown on the conversion page, used to drop readings that go
        /// backwards; reset to 0 when a file finishes so the next file starts from zero.
        /// </summary>
        private double numberFlag = 0;
        /// <summary>
        /// Whole-run progress in tenths of a percent, as reported with FINISHED_ALL; the output
        /// page starts its total bar from it.
        /// </summary>
        private uint m_ConvertFinishedAllTotalPercent;
        /// <summary>
        /// Set at the start of every Closing event so On_Stop knows it is running inside Closing
        /// and must not call Close itself.
        /// </summary>
        private bool m_isOnClosing;

        /// <summary>
        /// True while a close should be intercepted and routed through the Stop confirmation; code
        /// paths that end the export on purpose set it to false before closing.
        /// </summary>
        private bool m_isSytemClose = true;
        /// <summary>
        /// Serializes page switches and exporter disposal between handlers; all of them run on the
        /// UI thread once marshalled.
        /// </summary>
        private object lockObject = new object();

        #endregion

        /// <summary>
        /// Only stores the inputs and loads strings; the export itself starts in On_Loaded, after
        /// the window and its controls exist.
        /// </summary>
        public MSExportProgressUI(Exporter.MainUICollection.JALNOTIAVideoCollection videoCollection, Exporter.MainUICollection.JALNOTIAImageCollection imageCollection, uint initType)
        {
            VideoCollection = videoCollection;
            ImageCollection = imageCollection;
            m_initType = initType;

            // Read before InitializeComponent because On_Loaded and every page switch fetch their
            // texts through this loader.
            this.stringLoader = (StringLoader)((ObjectDataProvider)Application.Current.Resources["StringLoaderKey"]).Data;
            InitializeComponent();

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        #region 事件

        /// <summary>
        /// Sets the localized labels, marks this window as the active one in MainUI.m_WhichUI and
        /// starts the export; each stop and close path clears that marker again.
        /// </summary>
        private void On_Loaded(object sender, RoutedEventArgs e)
        {
            this.btnStop.Content = this.stringLoader.GetString("EXP_DI-EXP05_RES_22_1");
            this.txtFileConvert.Text = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_5-1");
            this.txtFileOutPut.Text = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_6-1");

            MainUI.m_WhichUI = "msexportprogressui";

            // The exporter is created and started before the timer below is configured, so the
            // finish branches rely on this method having completed before they start the timer.
            this.ExcuteExport();

            //在状态为MS_EXPORTER_STATUS_FINISHED时进行定时器设置，延迟1秒再进行下一属性等待时间面切换，因为在崩溃问题发现，MS_EXPORTER_STATUS_TRANSFERING状态下面有的剩余时间没刷新就直接出现MS_EXPORTER_STATUS_FINISHED情况。为了解决此问题设计有问题，只能采用此方法。
            this.showMSExporterStatusFinishedUITimer = new System.Timers.Timer();
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler goes
            // through the dispatcher before touching controls; AutoReset keeps its default, which
            // is why the callback stops the timer itself.
            showMSExporterStatusFinishedUITimer.Elapsed += new ElapsedEventHandler(OnShowStatusFinishedUI);
            showMSExporterStatusFinishedUITimer.Interval = 1000; //设定间隔时间为1秒
        }

        /// <summary>
        /// Shared by the Stop button and On_Closing, which passes null arguments; what it does
        /// depends on the power-stop flag, on whether cancelling is still allowed, and on the
        /// user's answer to the abort prompt.
        /// </summary>
        private void On_Stop(object sender, RoutedEventArgs e)
        {
            // Only the first press gets through; later ones return until the No branch resets the
            // counter to zero.
            if (this.m_ClickCloseNum < 1)
            {
                m_ClickCloseNum = m_ClickCloseNum + 1;
            }
            else
            {
                return;
            }

            if (this.m_isCanCancel)
            {
                this.m_isPause = true;
                // After a power-manager stop the exporter is stopped and disposed without a
                // prompt, with a 2.5-second pause between StopOutput and Dispose; the method
                // returns without calling Close.
                if (this.m_isPowerStop)
                {
                    lock (lockObject)
                    {
                        m_msExporter.StopOutput();
                        System.Threading.Thread.Sleep(2500);
                        m_msExporter.Dispose();

                        MainUI.m_WhichUI = string.Empty;
                    }

                    return;
                }

                // No is the default button, so dismissing the dialog with Enter keeps the export
                // running.
                if (OniMessageBox.Show(stringLoader.GetString("EXP_MES_CONFIRM_ABORTING_FILE_OUTPUTTING"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == System.Windows.MessageBoxResult.Yes)
                {
                    this.m_isClickNo = false;
                    // StopOutput comes before Dispose, so the exporter is told to stop before it
                    // is released.
                    this.m_msExporter.StopOutput();
                    this.m_msExporter.Dispose();

                    MainUI.m_WhichUI = string.Empty;

                    // When On_Closing made this call, the window is already closing, and WPF does
                    // not allow Close from inside Closing, so only the flags are cleared here.
                    if (m_isOnClosing)
                    {
                        this.m_isOnClosing = false;
                        this.m_isSytemClose = false;
                    }
                    else
                    {
                        this.Close();
                    }
                }
                else
                {
                    // Undoes everything the press set up: repainting resumes, the power-stop guard
                    // is cleared and Stop can be pressed again.
                    this.m_isClickNo = true;
                    this.m_isOnClosing = false;
                    this.m_isPause = false;
                    this.m_isStop = false;
                    this.m_ClickCloseNum = 0;
                }
            }
            else
            {
                 // On the error or completion page the button just closes. Clearing m_isSytemClose
                 // first means On_Closing does not send the close back into On_Stop.
                 lock (lockObject)
                 {
                     MainUI.m_WhichUI = string.Empty;
                     this.m_msExporter.Dispose();
                     this.m_isSytemClose = false;
                     this.Close();
                 }
            }
        }

        /// <summary>
        /// A close is let through without a prompt once the error or completion page is shown.
        /// Otherwise, when the close was not started by this code, it is cancelled and handled by
        /// On_Stop.
        /// </summary>
        private void On_Closing(object sender, CancelEventArgs e)
        {
            this.m_isOnClosing = true;

            // On the error or completion page the exporter is disposed here and the close goes
            // ahead.
            if ((m_isMSExportDisposeShow || m_isMSError) )
            {
                lock (lockObject)
                {
                    MainUI.m_WhichUI = string.Empty;
                    this.m_msExporter.Dispose();
                    this.m_isSytemClose = false;
                }
            }
            else
            {
                // A false flag means the close was started by this code after the exporter was
                // already handled, so nothing is cancelled.
                if (m_isSytemClose)
                {
                    lock (lockObject)
                    {
                        // Cancel is set before On_Stop runs, so the window stays open unless the
                        // check below turns it back off.
                        e.Cancel = true;
                        this.On_Stop(null, null);

                        // The close is only let through here if the error or completion page is
                        // shown and the user did not answer No; in every other case e.Cancel stays
                        // true.
                        if (m_isMSExportDisposeShow || m_isMSError)
                        {
                            if (this.m_isClickNo)
                            {
                                e.Cancel = true;
                            }
                            else
                            {
                                e.Cancel = false;
                            }
                        }
                    }
                }
            }
        }

        #endregion 事件



        #region 方法

        public static void ShowErrorMessage(string MessageInfo, string title)
        {
            OniMessageBox.Show(MessageInfo, title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Builds one wrapper input per video and a list of image file names, then calls Init,
        /// SetVideoSource, SetImageSource and StartOutput in that order. AttachNotify comes first
        /// so that status callbacks from the run reach this window.
        /// </summary>
        private void ExcuteExport()
        {
            m_msExporter = new ExporterWrapper.CMSExporterWrapper();
            m_msExporter.AttachNotify(this);

            ArrayList videosource = new ArrayList();
            ArrayList imagesource = new ArrayList();

            for (int i = 0; i < VideoCollection.Count; i++)
            {
                Exporter.MainUICollection.JALNOTIAVideoInfo omiTemp = this.VideoCollection[i];
                ONI_INPUT_WRAPPER ONI_INPUT_WRAPPER_OBJECT = new ONI_INPUT_WRAPPER();

                ONI_INPUT_WRAPPER_OBJECT.sceneListPtr = new ArrayList();
                // Each division becomes one scene entry, kept in the same order as the divisions.
                for (int j = 0; j < omiTemp.DivisionCellection.Count; j++)
                {
                    Exporter.MainUICollection.JALNOTIADivision tempDivision = omiTemp.DivisionCellection[j];
                    SCENE_INFO_WRAPPER SCENE_INFO_WRAPPER_OBJECT = new SCENE_INFO_WRAPPER();

                    SCENE_INFO_WRAPPER_OBJECT.inPoint = tempDivision.IntPoint;
                    // A division whose OutPoint differs from OutTime gets OutPoint minus one:
                    // OutPoint 300 with OutTime 900 gives outPoint 299, while OutPoint 900 with
                    // OutTime 900 stays 900.
                    if (tempDivision.OutPoint != tempDivision.OutTime)
                    {
                        SCENE_INFO_WRAPPER_OBJECT.outPoint = tempDivision.OutPoint - 1;
                    }
                    else
                    {
                        SCENE_INFO_WRAPPER_OBJECT.outPoint = tempDivision.OutPoint;
                    }
                    if (tempDivision.IsMarked)
                    {
                        SCENE_INFO_WRAPPER_OBJECT.state = (uint)SCENE_STATE_WRAPPER.SCENE_MARKED;
                    }
                    else
                    {
                        SCENE_INFO_WRAPPER_OBJECT.state = (uint)SCENE_STATE_WRAPPER.SCENE_NORMAL;
                    }
                    ONI_INPUT_WRAPPER_OBJECT.sceneListPtr.Insert(j, SCENE_INFO_WRAPPER_OBJECT);
                }
                // bIsEdited is simply the inverse of IsGeneral.
                if (omiTemp.IsGeneral)
                {
                    ONI_INPUT_WRAPPER_OBJECT.bIsEdited = false;
                }
                else
                {
                    ONI_INPUT_WRAPPER_OBJECT.bIsEdited = true;
                }

                ONI_INPUT_WRAPPER_OBJECT.fileName = this.VideoCollection[i].FileName;
                ONI_INPUT_WRAPPER_OBJECT.duration = this.VideoCollection[i].FileDuration;
                ONI_INPUT_WRAPPER_OBJECT.frameNum = this.VideoCollection[i].FrameNumber;
                ONI_INPUT_WRAPPER_OBJECT.isDrpTimelineEx = this.VideoCollection[i].IsTimeLineEX;
                ONI_INPUT_WRAPPER_OBJECT.mediaGuid = this.VideoCollection[i].GUID;
                ONI_INPUT_WRAPPER_OBJECT.drpEditInfo = this.VideoCollection[i].DrpEditInfo;
                // The aspect value is cast to int first and then to uint.
                ONI_INPUT_WRAPPER_OBJECT.aspectRatio = (uint)(int)this.VideoCollection[i].AspectVal;
                ONI_INPUT_WRAPPER_OBJECT.ThumbnailPath = this.VideoCollection[i].ThumnailPath;
                videosource.Insert(i, ONI_INPUT_WRAPPER_OBJECT);
            }

            for (int i = 0; i < ImageCollection.Count; i++)
            {
                // Images are passed by file name only, in collection order.
                imagesource.Insert(i, ImageCollection[i].FileName);
            }

            m_msExporter.Init(m_initType);
            m_msExporter.SetVideoSource(videosource);
            m_msExporter.SetImageSource(imagesource);
            m_msExporter.StartOutput();
        }

        private delegate void UpdateOnNotifyStatus(msNotifyArg arg);
        /// <summary>
        /// Callback from the exporter. Off the UI thread it re-invokes itself synchronously through
        /// the dispatcher at Send priority, so the exporter's thread waits until the UI has handled
        /// the status. On the UI thread it updates the current page or sets finish flags and starts
        /// the timer, according to ulStatus.
        /// </summary>
        public void OnNotifyStatus(msNotifyArg arg)
        {
            /* 参考SDK的OutputFile.cpp */
            uint remainTime = 0;
            // Stored on both the original call and the marshalled call, so the timer callback
            // always sees the latest notification.
            this.progressArg = arg;
            if (this.fraConvert.Dispatcher.CheckAccess())
            {
                if (arg.ulStatus == MS_EXPORTER_STATUS_CONVERTING)
                {
                    // While the stop prompt is open, conversion updates are dropped entirely
                    // rather than queued.
                    if (!this.m_isPause)
                    {
                        #region  回复UI界面
                        if (!m_isMSExportConvertShow)
                        {
                            this.ShowMSExportConvertUI();
                        }

                        // Drops readings that would move the single-file display backwards: after
                        // 45 has been shown, a reading of 449 gives 44.9 or 44, which is below 45,
                        // so the update is skipped.
                        if (arg.ulSinglePercent / 10 < numberFlag)
                        {
                            return;
                        }

                        numberFlag = arg.ulSinglePercent / 10;
                        /* 显示每个文件和总文件的进度条 */
                        m_mSExportFileConvert.txtFileConvert.Text = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_5-1");
                        m_mSExportFileConvert.txtFileName.Text = this.stringLoader.GetString("EXP_DI-EXP11_STR_1-1");
                        m_mSExportFileConvert.txtSingleFilePercent.Text = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_2-1"), arg.ulSinglePercent / 10);
                        m_mSExportFileConvert.txtTotalPercent.Text = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_5-1"), arg.ulWholePercent / 10);
                        remainTime = arg.ulRemainTime;

                        // A zero remaining time clears the text instead of showing a zero time.
                        if (remainTime == 0)
                        {
                            m_mSExportFileConvert.txtLeftTime.Text = "";
                        }
                        else if (remainTime > 0 || arg.ulWholePercent > 0)
                        {
                            m_mSExportFileConvert.txtLeftTime.Text = this.GetRemainTime(remainTime);
                        }

                        // Percents arrive in tenths and the bars have a maximum of 100, so 537
                        // becomes 53.7 on the bar.
                        m_mSExportFileConvert.proSingle.Value = arg.ulSinglePercent / 10d;
                        m_mSExportFileConvert.proTotal.Value = arg.ulWholePercent / 10d;
                        #endregion
                    }
                }
                else if (arg.ulStatus == MS_EXPORTER_STATUS_FINISHED)
                {
                    #region 单文件转换完成
                    // Only the single-file bar is forced to 100; the page switch, if any, is left
                    // to the timer a second later.
                    numberFlag = 0;
                    this.isMSExporterStatusFinished = true;
       
                    if (m_isMSExportConvertShow)
                    {
                        m_mSExportFileConvert.txtSingleFilePercent.Text = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_2-1"), "100");
                        m_mSExportFileConvert.proSingle.Value = 100;
                    }

                    this.showMSExporterStatusFinishedUITimer.Start();
                    #endregion
                }
                else if (arg.ulStatus == MS_EXPORTER_STATUSL_FINISHED_ALL)
                {
                    #region 所有文件转换完成
                    // Recorded so the output page can start its total bar where conversion left
                    // off; the timer then opens the output page, or the error page if the run has
                    // already ended with failures.
                    this.m_ConvertFinishedAllTotalPercent = arg.ulWholePercent;
                    this.isMSExporterStatusFinishedAll = true;

                    if (m_isMSExportConvertShow)
                    {
                        m_mSExportFileConvert.txtSingleFilePercent.Text = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_2-1"), "100");
                        m_mSExportFileConvert.proSingle.Value = 100;
                    }

                    this.showMSExporterStatusFinishedUITimer.Start();
                    #endregion
                }

                else if (arg.ulStatus == MS_EXPORTER_STATUS_TRANSFERING)
                {
                    /* 在文件已经判断转换完成并且还未进入文件输出过程中收到此状态，不做处理 */
                    if(this.isMSExporterStatusFinishedAll)
                    {
                        return;
                    }

                    /* 开始输出 */
                    if (!m_isPause && this.isExportOutPutUIShow)
                    {
                        m_mSExportOutPut.txtFileOutPut.Text = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_6-1");
                        m_mSExportOutPut.txtFileName.Text = this.stringLoader.GetString("EXP_DI-EXP11_STR_8-1");
                        m_mSExportOutPut.txtSingleFilePercent.Text = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_9-1"), arg.ulSinglePercent / 10);
                        m_mSExportOutPut.txtTotalPercent.Text = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_5-1"), arg.ulWholePercent / 10);

                        remainTime = arg.ulRemainTime;
                        m_mSExportOutPut.txtLeftTime.Text = this.GetRemainTime(remainTime);
                        m_mSExportOutPut.proSingle.Value = arg.ulSinglePercent / 10d;
                        m_mSExportOutPut.proTotal.Value = arg.ulWholePercent / 10d;
                    }
                }

                else if (arg.ulStatus == MS_EXPORTER_STATUS_TRANSFER_FINISHED)
                {
                    #region 单个文件输出完成
                    // Output pages are only touched while no stop prompt is open; the timer later
                    // repaints the page from the next notification, unless that notification is
                    // the all-finished status.
                    if (!m_isPause)
                    {
                        // As in the file export dialog, the output page is shown first if the
                        // timer has not shown it yet.
                        if (!this.isExportOutPutUIShow)
                        {
                            this.ShowMSExportOutPutUI();
                        }
                        m_mSExportOutPut.txtSingleFilePercent.Text = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_9-1"), "100");
                        m_mSExportOutPut.proSingle.Value = 100;
                        this.isMSExporterStatusTransferFinished = true;
                        this.showMSExporterStatusFinishedUITimer.Start();
                    }
                    #endregion
                }

                else if (arg.ulStatus == MS_EXPORTER_STATUS_TRANSFER_FINISHED_ALL)
                {
                    #region 所有文件输出完成
                    // With no failed files the run ends normally: both bars are filled and the
                    // timer then shows the completion page. With failures recorded, the error page
                    // is shown at once instead.
                    if (m_FileExporterCollection.Count == 0)
                    {
                        if (!m_isMSExportDisposeShow)
                        {
                            if (!this.isExportOutPutUIShow)
                            {
                                this.ShowMSExportOutPutUI();
                            }
                            m_mSExportOutPut.txtSingleFilePercent.Text = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_9-1"), "100");
                            m_mSExportOutPut.txtTotalPercent.Text = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_5-1"), "100");
                            
                            // Formatting zero gives the seconds-only text with 00 rather than an
                            // empty string.
                            m_mSExportOutPut.txtLeftTime.Text = GetRemainTime(0);
                            m_mSExportOutPut.proSingle.Value = 100;
                            m_mSExportOutPut.proTotal.Value = 100;
                            this.showMSExporterStatusFinishedUITimer.Start();
                        }
                    }
                    else if (!m_isMSError)
                    {
                        this.ShowMSErrorPage();
                    }
                    #endregion
                }
                else if (arg.ulStatus == MS_EXPORTER_STATUS_POWER_MGR_STOP)
                {
                    #region SDK因为 电源不足而停止，需要关闭视图
                    // Closing here routes through On_Closing into On_Stop's power-stop path,
                    // because m_isSytemClose is still true.
                    if (!m_isStop)
                    {
                        this.m_isPowerStop = true;
                        this.m_isStop = true;
                        this.Close();
                    }
                    #endregion
                }
                else if (arg.ulStatus == MS_EXPORTER_STATUS_POWER_MGR_STOP_ALL)
                {
                    #region SDK 因为电源不足而停止。SDK在停止时会发送此状态，然后打开PowerMgr
                    // Shuts down the whole application, not just this window.
                    ExporterAppMgr.CurrentApp.Shutdown();
                    #endregion
                }
                else if (arg.ulStatus == MS_EXPORTER_STATUS_STOP_OUTPUT)
                {
                    #region 停止文件的输出
                    // The message is cleared first, so the codes without a case attach an empty
                    // message to their files.
                    m_errorstring = string.Empty;
                    uint errorCode = arg.ulErrorCode;
                    switch (errorCode)
                    {
                        // A missing drive shows a general error box at once and also attaches the
                        // drive-not-found message to each failed file.
                        case eERR_DEVICE_NOT_EXIST:
                            OniMessageBox.Show(this.stringLoader.GetString("EXP_MES_UNEXPECTED_ERROR"), this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            m_errorstring = this.stringLoader.GetString("EXP_MES_SPECIFIED_DRIVE_NOT_FOUND");
                            break;
                        case eERR_DISK_IS_FULL:
                            m_errorstring = this.stringLoader.GetString("EXP_MES_NOT_ENOUGH_FREE_DISK_SPACE_S");
                            break;
                        case eERR_NAME_RULE_NO_MORE_FILE_CAN_CREATE:
                            m_errorstring = this.stringLoader.GetString("EXP_MES_NO_MORE_FILE_CAN_CREATE");
                            break;
                        case eERR_CREATE_FOLDER_FAILED:
                            m_errorstring = this.stringLoader.GetString("EXP_MES_CANR_CREATE_AN_OUTPUT_FOLDER");
                            break;
                        case eERR_DEVICE_IS_LOCKED:
                            m_errorstring = this.stringLoader.GetString("EXP_MES_ERROR_ON_FILE_EXPORTING_S");
                            break;
                        case eERR_FILE_ALREADY_EXIST: //文件已存在和文件文件不能过于长时创建的文件不会删除
                        case eERR_FILE_TIME_TOO_LONG:
                        default:
                            break;
                    }


                    // The exporter fills the list with the names of the files that did not
                    // complete; each gets the message chosen above, and then the error page is
                    // shown.
                    ArrayList errFileName = new ArrayList();
                    this.m_msExporter.GetErrorFiles(errFileName);
                    for (int i = 0; i < errFileName.Count; i++)
                    {
                        FileExporterInfo fExporterInfo = new FileExporterInfo(errFileName[i] as string, this.m_errorstring);
                        this.m_FileExporterCollection.Add(fExporterInfo);
                    }

                    this.ShowMSErrorPage();
                    #endregion
                }
                else if (arg.ulStatus == MS_EXPORTER_STATUS_FAILED)
                {
                    #region 转换失败停止
                    // A conversion failure only records the file and its message; the page switch
                    // happens later, when output ends or the timer finds failures after
                    // FINISHED_ALL.
                    switch (arg.ulErrorCode)
                    {
                        case eERR_FILE_TIME_TOO_LONG:
                            m_errorstring = this.stringLoader.GetString("EXP_MES_CANT_EXPORT_SO_LONG_FILE");
                            break;
                        case eERR_NO_FILE:
                            m_errorstring = this.stringLoader.GetString("EXP_MES_SOURCE_FILE_NOT_FOUND_S");
                            break;
                        case EERR_DRP_TRANS_INCORRECT_RIGHT:
                            m_errorstring = this.stringLoader.GetString("EXP_MES_COPY_GUARD_SIGNAL_DETECTED_S");
                            break;
                        default:
                            m_errorstring = this.stringLoader.GetString("EXP_MES_UNEXPECTED_ERROR_S");
                            break;
                    }

                    FileExporterInfo fExporterInfo = new FileExporterInfo(arg.fileConverting, m_errorstring);
                    this.m_FileExporterCollection.Add(fExporterInfo);
                    #endregion
                }

                else if (arg.ulStatus == MS_EXPORTER_STATUS_CANCEL)
                {
                    #region 取消
                    // The exporter has already cancelled, so the close is marked as coming from
                    // this code and On_Closing does not prompt.
                    this.m_isSytemClose = false;
                    this.Close();
                    #endregion
                }
            }
            else
            {
                this.Dispatcher.Invoke(DispatcherPriority.Send, new UpdateOnNotifyStatus(this.OnNotifyStatus), arg);
            }
        }

        private delegate void UpdateOnNotifyDriveStatus(ArrayList driverInfoList);
        /// <summary>
        /// Stops output as soon as a drive change is reported and shows a general error box; this
        /// call is not marshalled to the UI thread the way OnNotifyStatus is.
        /// </summary>
        public void OnNotifyDriveStatus(ArrayList driverInfoList)
        {
            /* 与参考代码的处理 */
            this.m_msExporter.StopOutput();
            OniMessageBox.Show(this.stringLoader.GetString("EXP_MES_UNEXPECTED_ERROR"), this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Switches the frame to the error page listing m_FileExporterCollection and marks the step
        /// indicators as conversion and output done, final step active.
        /// </summary>
        private void ShowMSErrorPage()
        {
            // 启用uncompelte模式后输出进度超过100%
            this.m_isMSError = true;
            // Both flags are set before the visibility check, so Stop becomes a plain close even
            // if the page itself could not be shown.
            this.m_isCanCancel = false;
            if (this.Visibility != System.Windows.Visibility.Visible)
            {
                return;
            }

            lock (lockObject)
            {
                try
                {
                    // The page is built from the collection at this moment; the collection is
                    // shared rather than copied, so files added later belong to the same object.
                    this.m_MSErrorPage = new MSErrorPage(m_FileExporterCollection);
                    this.imageStart1.Visibility = Visibility.Hidden;
                    this.imageEnd1.Visibility = Visibility.Visible;

                    this.imageStart2.Visibility = Visibility.Hidden;
                    this.imageEnd2.Visibility = Visibility.Visible;

                    this.imageStart3.Visibility = Visibility.Visible;
                    this.txtFileConvert.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
                    this.txtFileOutPut.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);

                    this.txtFileFinish.Text = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_11-1");
                    this.btnStop.Content = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_13-1");
                    // Exceptions from building or showing the page are swallowed, which leaves the
                    // previous page in the frame.
                    this.fraConvert.Navigate(this.m_MSErrorPage);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Creates the conversion page with both bars scaled to 100 and puts it in the frame; it
        /// returns without doing anything while the window is not visible.
        /// </summary>
        private void ShowMSExportConvertUI()
        {
            if (this.Visibility != System.Windows.Visibility.Visible)
            {
                return;
            }

            lock (lockObject)
            {
                try
                {
                    this.m_mSExportFileConvert = new MSExportFileConvert();
                    this.m_mSExportFileConvert.txtLeftTime.Text = "";
                    this.fraConvert.Navigate(this.m_mSExportFileConvert);
                    this.m_mSExportFileConvert.proSingle.Maximum = 100;
                    this.m_mSExportFileConvert.proTotal.Maximum = 100;
                    this.m_isMSExportConvertShow = true;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Moves the step indicators from conversion to output and shows a fresh output page. It
        /// starts the single bar at 0 and the total bar at the converted total: a total of 500
        /// shows 50.0 on the bar and 50 in the text.
        /// </summary>
        private void ShowMSExportOutPutUI()
        {
            if (this.Visibility != System.Windows.Visibility.Visible)
            {
                return;
            }

            lock (lockObject)
            {
                try
                {
                    this.imageStart1.Visibility = Visibility.Hidden;
                    this.imageEnd1.Visibility = Visibility.Visible;
                    this.imageStart2.Visibility = Visibility.Visible;

                    this.txtFileConvert.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);

                    this.m_mSExportOutPut = new MSExportOutPut();
                    this.fraConvert.Navigate(this.m_mSExportOutPut);
                    this.m_mSExportOutPut.txtFileName.Text = this.stringLoader.GetString("EXP_DI-EXP11_STR_8-1");
                    this.m_mSExportOutPut.txtFileOutPut.Text = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_6-1");
                    
                    this.m_mSExportOutPut.txtSingleFilePercent.Text = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_9-1"), 0);
                    this.m_mSExportOutPut.txtTotalPercent.Text = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_5-1"), m_ConvertFinishedAllTotalPercent / 10);

                    this.m_mSExportOutPut.proSingle.Value = 0;
                    this.m_mSExportOutPut.proTotal.Value = m_ConvertFinishedAllTotalPercent / 10d;

                    // The remaining time is copied from the conversion page's text when that page
                    // exists, so it does not go blank before the first TRANSFERING update arrives.
                    if (this.m_mSExportFileConvert != null)
                    {
                        this.m_mSExportOutPut.txtLeftTime.Text = this.m_mSExportFileConvert.txtLeftTime.Text;
                    }
                    else
                    {
                        this.m_mSExportOutPut.txtLeftTime.Text = "";
                    }
                    this.m_mSExportOutPut.proSingle.Maximum = 100;
                    this.m_mSExportOutPut.proTotal.Maximum = 100;
                    this.isExportOutPutUIShow = true;
                    // Clearing this flag lets TRANSFERING updates reach the page and stops the
                    // timer callback from switching to this page again.
                    this.isMSExporterStatusFinishedAll = false;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Shows the completion page, marks output as done and changes the Stop button text;
        /// afterwards Stop and Closing only dispose the exporter and close the window.
        /// </summary>
        private void ShowMSExportDisposeUI()
        {
            // Set before the visibility check, so Stop stops offering to cancel even if the page
            // could not be shown.
            this.m_isCanCancel = false;
            if (this.Visibility != System.Windows.Visibility.Visible)
            {
                return;
            }

            lock (lockObject)
            {
                try
                {
                    this.imageStart2.Visibility = Visibility.Hidden;
                    this.imageEnd2.Visibility = Visibility.Visible;
                    this.imageStart3.Visibility = Visibility.Visible;

                    this.txtFileOutPut.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);

                    this.btnStop.Content = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_10-1");

                    this.m_mSExportDispose = new MSExportDispose();
                    this.fraConvert.Navigate(this.m_mSExportDispose);

                    this.m_isMSExportDisposeShow = true;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Turns a millisecond count into text, using the largest nonzero unit pair; seconds are
        /// truncated, not rounded.
        /// </summary>
        private string GetRemainTime(uint ulRemainTime)
        {
            string strRemainText = "";
            long time = ulRemainTime;

            // For example 3,725,000 ms gives 1 hour, 125,000 ms left, then 2 minutes, 5,000 ms
            // left, then 5 seconds.
            long ltHour = time / 3600 / 1000;
            time -= ltHour * 3600 * 1000;

            long ltMinute = time / 60 / 1000;
            time -= ltMinute * 60 * 1000;

            long ltSecond = time / 1000;

            // With hours the text shows hours and minutes (01, 02); with no hours but some minutes
            // it shows minutes and seconds (for 125,000 ms: 02, 05); otherwise only seconds, so 0
            // ms gives 00.
            if (ltHour != 0)
            {
                strRemainText = string.Format(
                                                this.stringLoader.GetString("EXP_DI-EXP11_STR_7-1"),
                                                ltHour.ToString("00"),
                                                ltMinute.ToString("00"));
            }
            else if (ltMinute != 0)
            {
                strRemainText = string.Format(
                                                this.stringLoader.GetString("EXP_DI-EXP11_STR_7-2"),
                                                ltMinute.ToString("00"),
                                                ltSecond.ToString("00"));
            }
            else
            {
                strRemainText = string.Format(
                                                this.stringLoader.GetString("EXP_DI-EXP11_STR_7-3"),
                                                ltSecond.ToString("00"));
            }

            return strRemainText;
        }
        #endregion

        /// <summary>
        /// Timer Elapsed handler; it runs on a thread-pool thread and only forwards to the
        /// dispatcher.
        /// </summary>
        private void OnShowStatusFinishedUI(object sender, EventArgs e)
        {
            this.ShowStatusFinishedUI();
        }

        private delegate void DlgtShowStatusFinishedUI();

        private void ShowStatusFinishedUI()
        {
           // Invoke blocks the timer thread until the UI thread has run the callback at Send
           // priority.
           this.Dispatcher.Invoke(DispatcherPriority.Send, new DlgtShowStatusFinishedUI(this.CallShowStatusFinishedUI));
        }

        /// <summary>
        /// Runs a second after a finish status. It repaints the output page from the latest
        /// notification, or moves to the output, error or completion page, depending on the flags
        /// and on whether the latest status is 8, the all-output-finished value. Exceptions are
        /// swallowed.
        /// </summary>
        private void CallShowStatusFinishedUI()
        {
            try
            {
                // Stopped first because the timer repeats by default; every finish branch starts
                // it again when needed.
                this.showMSExporterStatusFinishedUITimer.Stop();
  
                if (isMSExporterStatusFinished == true)
                {
                    isMSExporterStatusFinished = false;
                }

                // After a single file finishes output, the page is refreshed with whatever the
                // newest notification reports, but not when that notification already says all
                // output is finished.
                if (this.isMSExporterStatusTransferFinished == true && this.progressArg.ulStatus != 8)
                {
                    this.isMSExporterStatusTransferFinished = false;

                    m_mSExportOutPut.txtFileOutPut.Text = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_6-1");
                    m_mSExportOutPut.txtFileName.Text = this.stringLoader.GetString("EXP_DI-EXP11_STR_8-1");
                    m_mSExportOutPut.txtSingleFilePercent.Text = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_9-1"), progressArg.ulSinglePercent / 10);
                    m_mSExportOutPut.txtTotalPercent.Text = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_5-1"), progressArg.ulWholePercent / 10);
                    if (progressArg.ulRemainTime == 0)
                    {
                        m_mSExportOutPut.txtLeftTime.Text = "";
                    }
                    else
                    {
                        m_mSExportOutPut.txtLeftTime.Text = GetRemainTime(progressArg.ulRemainTime);
                    }
                    m_mSExportOutPut.proSingle.Value = progressArg.ulSinglePercent / 10d;
                    m_mSExportOutPut.proTotal.Value = progressArg.ulWholePercent / 10d;
                }

                // Conversion has ended but output has not been shown yet: failures plus the
                // all-output-finished status lead to the error page, otherwise the output page
                // opens.
                if (this.isExportOutPutUIShow == false && this.isMSExporterStatusFinishedAll == true)
                {
                    if (this.m_FileExporterCollection.Count != 0 && this.progressArg.ulStatus == 8 && !m_isMSError)
                    {
                        this.ShowMSErrorPage();
                    }
                    else if (!m_isMSError)
                    {
                        this.ShowMSExportOutPutUI();
                    }
                }
                else if (this.progressArg.ulStatus == 8 && this.m_FileExporterCollection.Count == 0 && m_isMSExportDisposeShow == false)
                {
                    // Output ended with no failed files and the completion page is not yet shown.
                    this.ShowMSExportDisposeUI();
                }
            }
            catch
            {
            }
        }

    }

}
