/*
 * Exports the main window's video and still-image material to a disc as BDMV. Main-window events,
 * drive selection, the title box and the one-disc checkbox disable the start button and signal
 * InsertDataHandle. A background worker wakes on that event, rebuilds the export lists and hands
 * them to the exporter wrapper (AddDataForExport), then estimates the required space
 * (CalculateRequireSpace). It then marshals RefreshSpace to the UI thread, which redraws the
 * capacity bar and decides whether export is allowed. The worker does real work only after
 * UpdateUIWhenInitailEnd has taken the wrapper and window references from the main window, and it
 * leaves its loop when leavehandle is set on unload. ExportStart checks the material and the
 * drive, shows the space-checking dialog, pushes the lists once more and opens the burning dialog.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Collections.ObjectModel;
using System.Threading;

using Exporter.MainUICollection;
using Exporter.MainUIUitility;
using ExporterWrapper;
using OnimushaUICommon;

namespace Exporter
{
    /// <summary>
    /// DiscExportBDMVUI.xaml 的互動邏輯
    /// </summary>
    public partial class DiscExportBDMVUI : Page
    {
        // The red bar brushes are keyed resources in the page markup, which makes no field for them.
        private System.Windows.Media.Brush Bar_Stroke_Red { get { return (System.Windows.Media.Brush)btnStart.FindResource("Bar_Stroke_Red"); } }
        /// <summary>
        /// FindResource searches from btnStart up through its ancestors and then the application
        /// resources, and throws when the key is missing. Inside RefreshSpaceShow such a throw ends
        /// in its catch, which returns false.
        /// </summary>
        private System.Windows.Media.Brush Bar_Fill_Red { get { return (System.Windows.Media.Brush)btnStart.FindResource("Bar_Fill_Red"); } }

        #region Define
        /// <summary>
        /// Name of a system-wide named event: any other EventWaitHandle opened with this name, even
        /// by another instance of this page, shares the same event state.
        /// </summary>
        private const string INSERTDATAHANDLE = "insertdatahandlebdmv";
        private const string LEAVEADDTHREADD = "VDleaveaddthreaddbdmv";
        /// <summary>
        /// Type string passed to SaveXmlToFile when the project is handed to the external generator
        /// in On_StartTemjin.
        /// </summary>
        private const string TYPE_HDMV = "HDMV";
        /// <summary>
        /// The same value serves as the burning window's WrittingMode, the disc info's mediaForat
        /// and an argument to SaveXmlToFile.
        /// </summary>
        private const string MEDIA_FORMAT = "Format";
        /// <summary>
        /// ExportStart refuses to burn when the still list holds more than this many images.
        /// </summary>
        private const uint MAPMAXCOUNT = 495;

        //Required values when calc the free-space
        private const ulong ONE_GB_FILE = 1024 * 1024 * 1024;
        /// <summary>
        /// These 1024-based units, like ONE_GB_FILE above (1,073,741,824 bytes), are used only by
        /// ChangeFileSpaceToString.
        /// </summary>
        private const ulong ONE_MB_FILE = 1024 * 1024;
        private const ulong ONE_KB_FILE = 1024;

        /// <summary>
        /// These 1000-based units are used by ChangeSpaceToString and GetOtherUnit for the capacity
        /// text.
        /// </summary>
        private const ulong ONE_GB = 1000 * 1000 * 1000;
        private const ulong ONE_MB = 1000 * 1000;
        private const ulong ONE_KB = 1000;

        /// <summary>
        /// Capacity assumed before any drive information is read: 24,200,000,000 bytes. The UL
        /// suffix makes the product ulong, because in int arithmetic this constant would overflow
        /// and not compile.
        /// </summary>
        private const ulong SIZE_OF_NOMEDIA = 24200UL * 1000 * 1000;

        /// <summary>
        /// Starts signaled, so the worker's first wait returns at once and computes an initial
        /// estimate. Because it is manual-reset, it stays set until the worker calls Reset, so
        /// several Set calls before the worker wakes collapse into one pass.
        /// </summary>
        private System.Threading.EventWaitHandle InsertDataHandle = new System.Threading.EventWaitHandle(true, 
            System.Threading.EventResetMode.ManualReset, INSERTDATAHANDLE);

        /// <summary>
        /// Exit signal for the worker, starting unsignaled. The worker tests it with a zero timeout
        /// on each wake-up and between its steps.
        /// </summary>
        private System.Threading.EventWaitHandle leavehandle = new System.Threading.EventWaitHandle(false, 
            System.Threading.EventResetMode.ManualReset, LEAVEADDTHREADD);

        private const uint MEDIA_INFORMATION_UPDATE_TIME = 80000;
        /// <summary>
        /// Set true only at the end of UpdateUIWhenInitailEnd, once the wrapper and window
        /// references are in place. The worker and the export-enable handler do nothing while it is
        /// false.
        /// </summary>
        private bool m_UIInitialCompleted = false;

        /// <summary>
        /// Index into driverList and into the main window's MediaStatusArryList. It stays -1 until
        /// On_SelectChanged stores a real selection, and a lookup with it that throws lands in
        /// CalculateRequireSpace's inner catch.
        /// </summary>
        private int m_SelectedIndexOfCombox = -1;
        private string m_ApplicationTitle = "";
        private string m_UsingRang = "";
        /// <summary>
        /// Multiplier read from the selected drive's info and applied to the estimated size in
        /// CalculateRequireSpace.
        /// </summary>
        private double m_Scale = 1.0;

        /// <summary>
        /// Mirror of txtTitle. SetDiscInfoForWrapper replaces an empty value with a single space
        /// before passing it on.
        /// </summary>
        private string m_Title = "";
        private Thread m_ThreadAddData = null;
        /// <summary>
        /// AddDataForExport runs on the worker and also from ExportStart on the UI thread. This
        /// lock keeps the two from clearing and filling the shared lists at the same time.
        /// </summary>
        private readonly object m_AddDataLock = new object();
        /// <summary>
        /// Set when a one-disc estimate exceeded the capacity while the wrapper reported enough
        /// room. RefreshSpaceShow then lets export go ahead even though the bar is full.
        /// </summary>
        private bool m_IsJustOneDisc = false;
        /// <summary>
        /// Mirror of ckbOnOneDisk. It selects "CBR" instead of "No" as adjustBitrate in
        /// SetDiscInfoForWrapper, and it selects the one-disc branch in CalculateRequireSpace.
        /// </summary>
        private bool m_OnOneDiscIsSelected = false;
        /// <summary>
        /// Rebuilt on every worker pass and in ExportStart, and passed as a whole to the wrapper.
        /// RefreshSpaceShow compares these counts with the main window's collections to tell
        /// whether the last rebuild finished.
        /// </summary>
        private ArrayList m_VideoList = null;
        private ArrayList m_MapList = null;
        private MainUI m_MainWindow = null;
        /// <summary>
        /// Taken from the main window; its indexes match the cboDrive items built in
        /// UpdatecboDriveItems.
        /// </summary>
        private ArrayList driverList = null;
        private CIDiscExporterWrapper m_DiscExporterWrapper = null;
        private DiscBurningProgressUI m_BurningWindow = null;
        private DiscSpaceCheckingUI m_DiscSpaceCheckingWindow = null;
        private bool m_AuthoringServerIsCanBeAccessed = true;

        /// <summary>
        /// Byte counts. Max capacity and used space come from the selected drive's status, and
        /// required space comes from the wrapper's estimate scaled by m_Scale.
        /// </summary>
        private ulong m_MediaMaxCapacity = 0;
        private ulong m_MediaUsedSpace = 0;
        private ulong m_MediaRequireSpace = 0;
        private bool m_RoomIsEnough = false;
        private StringLoader stringLoader = null;

        /// <summary>
        /// Delegate types used to marshal RefreshSpace and SetGridCover onto the dispatcher.
        /// </summary>
        private delegate void UpdateRefreshSpaceShow();
        private delegate void UpdateSetGridCover();
        #endregion

        #region constructor
        /// <summary>
        /// Takes the main window whose events, collections and exporter objects the page relies on;
        /// Active subscribes the handlers right away.
        /// </summary>
        public DiscExportBDMVUI(MainUI mainWindow)
        {
            InitializeComponent();

            this.m_MainWindow = mainWindow;
            this.Active();

            // Loads the application title and the prefix of the capacity text; the message boxes
            // and txtUsedSpace use both.
            this.stringLoader = new StringLoader();
            m_ApplicationTitle = stringLoader.GetString("EXP_DI-EXP21_RES_1");
            m_UsingRang = stringLoader.GetString("EXP_DI-EXP00_DISC_RES_4");
        }
        #endregion

        #region InitialUI
        /// <summary>
        /// 将消息处理函数和这个界面相关联
        /// </summary>
        public void Active()
        {
            // Removing before adding keeps each handler subscribed only once when Active is called
            // again. Removing a handler that is not attached does nothing.
            this.m_MainWindow.exporterMaterial -= new MainUI.ExproterMaterialHandler(m_MainWindow_exporterMaterial);
            this.m_MainWindow.GetDriverListEvent -= new MainUI.delegateGetDriverList(m_MainWindow_GetDriverListEvent);
            this.m_MainWindow.ExportButtonEnable -= new MainUI.ExportButtonEnableHandlder(m_MainWindow_ExportButtonEnable);

            this.m_MainWindow.exporterMaterial += new MainUI.ExproterMaterialHandler(m_MainWindow_exporterMaterial);
            this.m_MainWindow.GetDriverListEvent += new MainUI.delegateGetDriverList(m_MainWindow_GetDriverListEvent);
            this.m_MainWindow.ExportButtonEnable += new MainUI.ExportButtonEnableHandlder(m_MainWindow_ExportButtonEnable);
        }

        /// <summary>
        /// 响应可变的消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_MainWindow_ExportButtonEnable(object sender, MainUI.ExportButtonEnableEventArgs e)
        {
            try
            {
                // Events are ignored until the page is visible and initialisation is complete.
                // Enabling does not turn the button on directly; it triggers a recalculation, and
                // RefreshSpaceShow decides the state.
                if (IsVisible && this.m_UIInitialCompleted )
                {
                    if (e.isEnable)
                    {
                        // Only requests a new worker pass. RefreshSpaceShow turns the button on
                        // later if the estimate allows it.
                        this.InsertDataHandle.Set();
                    }
                    else
                    {
                        // This four-step disable (start button, the two Temujin parts, the main
                        // menu) recurs throughout the page whenever export must be blocked.
                        this.btnStart.IsEnabled = false;
                        this.txtTemujinComment.Visibility = Visibility.Collapsed;
                        this.RavelPart.Visibility = Visibility.Collapsed;
                        this.m_MainWindow.SetMenuEnable(false);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 响应获得Driver的消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_MainWindow_GetDriverListEvent(object sender, EventArgs e)
        {
            try
            {
                // Takes the new list reference before rebuilding the combo. The rebuild is
                // marshalled to the UI thread when the event arrives on another thread.
                driverList = this.m_MainWindow.DiscDriverList;
                this.TryToUpdatecboDriveItems();
            }
            catch
            {
        }
        }

        /// <summary>
        /// 响应素材变更的消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_MainWindow_exporterMaterial(object sender, EventArgs e)
        {
            // Material changes on a hidden page are ignored; OnLoaded requests a fresh pass of its
            // own when the page loads again.
            if (IsVisible)
            {
            try
            {
                this.btnStart.IsEnabled = false;
                    this.txtTemujinComment.Visibility = Visibility.Collapsed;
                    this.RavelPart.Visibility = Visibility.Collapsed;
                    this.m_MainWindow.SetMenuEnable(false);

                    // Requests a worker pass so the lists and the estimate follow the new
                    // material.
                    this.InsertDataHandle.Set();
                }
                catch
            {
                }
            }
        }

        /// <summary>
        /// (1) 界面被装入的事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, EventArgs e)
        {
            try
            {
                #region initialVariant
                // The burning window reference is null on the first load, since
                // UpdateUIWhenInitailEnd assigns it.
                if (null != this.m_BurningWindow)
                {
                    this.m_BurningWindow.WrittingMode = MEDIA_FORMAT;
                }

                // Export starts disabled and stays so until a completed estimate in
                // RefreshSpaceShow enables it.
                this.btnStart.IsEnabled = false;
                this.m_MainWindow.SetMenuEnable(false);

                //Copy background
                this.gridCover.Background = this.m_MainWindow.Right_Grid.Background;

                // Fresh lists are created on every load; the worker started at the end of this
                // method fills them.
                this.m_VideoList = new ArrayList(); ;  //Video data
                this.m_MapList = new ArrayList(); ;  //Still data

                //初始化进度条
                this.grdUsedSpace.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Star);
                // Column 0 is the filled part of the bar and column 1 the rest. Widths of 0 and 1
                // star draw an empty bar until the first estimate.
                this.grdUsedSpace.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                this.txtUsedSpace.Text = this.m_UsingRang + " 0.0 / 25 GB";

                //刻录机容量
                this.m_MediaMaxCapacity = SIZE_OF_NOMEDIA;
                // Placeholder capacity and zero sizes hold until CalculateRequireSpace reads the
                // selected drive.
                this.m_MediaUsedSpace = 0;      //刻录机容量
                this.m_MediaRequireSpace = 0;   //视频对象需求容量

                RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, "Adjustment");

                //Set all state
                this.m_OnOneDiscIsSelected = false;
                // The checkbox and title are reset on every load, so each visit starts without
                // one-disc mode and with an empty title.
                this.ckbOnOneDisk.IsChecked = false;
                this.txtTitle.Text = "";
                this.m_Title = this.txtTitle.Text;
                // When the main window's wrapper setup failed, the cover grid hides the controls.
                if (this.m_MainWindow.DiscWrapperInitialFailed)
                {
                    //set grid for error message
                    this.gridCover.Visibility = Visibility.Visible;
                    this.leavehandle.Set();
                }

                #endregion

                // If the wrapper is already ready, the completion step runs now. Otherwise the
                // page shows its empty state with export blocked, and the public
                // UpdateUIWhenInitailEnd can be run once setup ends.
                if (this.m_MainWindow.DiscWrapperInitialCompleted)
                {
                    this.UpdateUIWhenInitailEnd();
                }
                else
                {
                    this.RefreshSpaceShow();
                    this.btnStart.IsEnabled = false;
                    this.txtTemujinComment.Visibility = Visibility.Collapsed;
                    this.RavelPart.Visibility = Visibility.Collapsed;
                    this.m_MainWindow.SetMenuEnable(false);
                }

                // The combo is rebuilt from driverList only when it already holds items.
                if (this.cboDrive.Items.Count != 0)
                {
                    this.UpdatecboDriveItems();
        }

                // Clears any exit signal left by an earlier unload, requests a first pass and
                // starts the worker. CreateThreadToAddData does nothing if a worker already
                // exists.
                this.leavehandle.Reset();
                this.InsertDataHandle.Set();
                this.CreateThreadToAddData();
            }
            catch
        {
            }
        }

        /// <summary>
        /// 响应初始资源已经加载的消息
        /// </summary>
        public void UpdateUIWhenInitailEnd()
        {
            try
            {
                // Held false while the wrapper references are replaced, so the worker and
                // ExportButtonEnable skip their work meanwhile. It stays false when the drive list
                // result is not a success.
                this.m_UIInitialCompleted = false;
                if (this.m_MainWindow.MenuOutOutEnable)
                {
                    // With export output enabled but no video or still material, export is
                    // blocked.
                    if ((m_VideoList.Count < 1) && (m_MapList.Count < 1))
                    {
                        this.btnStart.IsEnabled = false;
                        this.txtTemujinComment.Visibility = Visibility.Collapsed;
                        this.RavelPart.Visibility = Visibility.Collapsed;
                        this.m_MainWindow.SetMenuEnable(false);
                }
            }
            try
            {
                    // A failed drive list fetch shows the cover, marshalled to the UI thread if
                    // needed, and leaves the page uninitialised, so worker passes do no work.
                    if (this.m_MainWindow.GetDriverListResult != ExporterWrapper.AuthoringServerResult.ResultSucess)
                    {
                        //Print error comment
                        this.TryToSetGridCover();
                        return;
                    }

                    // All three objects belong to the main window; the page only keeps references
                    // to them.
                    this.m_BurningWindow = this.m_MainWindow.BurningWindow;
                    this.m_DiscSpaceCheckingWindow = this.m_MainWindow.DiscSpaceCheckingWindow;
                    this.m_DiscExporterWrapper = this.m_MainWindow.DiscExporterWrapper;

                    this.m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_BDMV;
                this.m_BurningWindow.WrittingMode = MEDIA_FORMAT;
                    // Pushes disc and menu info before the first estimate, so the wrapper already
                    // holds a title, a video system and a bitrate mode.
                    this.SetDiscInfoForWrapper();

                    // Only from here on may the worker run AddDataForExport and
                    // CalculateRequireSpace; the Set requests that first pass.
                    this.m_UIInitialCompleted = true;
                    this.InsertDataHandle.Set();
                }
            catch
                {
                }
            }
            catch
                {
                }
            }

        /// <summary>
        /// (3)  刷新容量显示（异步操作）
        /// </summary>
        private void TryToRefreshSpace()
        {
            try
            {
                // Invoke is synchronous. A call from the worker waits until the UI thread reaches
                // idle priority and RefreshSpace has finished, so the worker's next pass cannot
                // overlap a redraw.
                if (this.Dispatcher.CheckAccess())
                {
                    this.RefreshSpace();
                }
                else
                {
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new UpdateRefreshSpaceShow(this.RefreshSpace));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// (4)刷新容量显示
        /// </summary>
        private void RefreshSpace()
        {
            try
            {
                this.RefreshSpaceShow();

                // RefreshSpaceShow may have enabled export, and these checks override it. With
                // MenuOutOutEnable false, export is always blocked; with it true, an empty video
                // and still list also blocks it.
                if (this.m_MainWindow.MenuOutOutEnable)
                {
                    if ((this.m_VideoList.Count < 1) && (this.m_MapList.Count < 1))
                    {
                        this.btnStart.IsEnabled = false;
                        this.txtTemujinComment.Visibility = Visibility.Collapsed;
                        this.RavelPart.Visibility = Visibility.Collapsed;
                        this.m_MainWindow.SetMenuEnable(false);
                    }
                }
                else
                {
                    this.btnStart.IsEnabled = false;
                    this.txtTemujinComment.Visibility = Visibility.Collapsed;
                    this.RavelPart.Visibility = Visibility.Collapsed;
                    this.m_MainWindow.SetMenuEnable(false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// (5) 显示封面（异步操作）
        /// </summary>
        public void TryToSetGridCover()
        {
            // SetGridCover touches a UI element, so calls from other threads are marshalled
            // synchronously.
            if (this.Dispatcher.CheckAccess())
            {
                this.SetGridCover();
            }
            else
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new UpdateSetGridCover(this.SetGridCover));
            }
        }
        /// <summary>
        /// (6) 显示封面
        /// </summary>
        public void SetGridCover()
        {
            try
            {
                this.gridCover.Visibility = Visibility.Visible;
            }
            catch
            {
            }
        }

        private delegate void UpdatecboDriveItemsInitailCompleted();
        /// <summary>
        /// (7)刷新设备状态
        /// </summary>
        public void TryToUpdatecboDriveItems()
        {
            try
            {
                if (this.Dispatcher.CheckAccess())
        {
                    this.UpdatecboDriveItems();
        }
                else
            {
                    // BeginInvoke queues the call and returns at once. The queued call re-enters
                    // this method on the UI thread, where CheckAccess passes and
                    // UpdatecboDriveItems runs.
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new UpdatecboDriveItemsInitailCompleted(this.TryToUpdatecboDriveItems));
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// (8) 刷新设备状态
        /// </summary>
        public void UpdatecboDriveItems()
        {
            try
            {
                // Clearing the items resets the selection; On_SelectChanged ignores the resulting
                // negative index.
                this.cboDrive.Items.Clear();
                // If driverList has never been assigned, Count throws and the catch leaves the
                // combo empty.
                if (0 == driverList.Count)
                {
                    // The warning shows only when the page is visible, the cover is not already
                    // up, and no message box with this title is open. This way repeated driver
                    // events do not stack warnings.
                    if (IsVisible)
                    {
                        if (gridCover.Visibility != Visibility.Visible)
                        {
                            if (!OnimushaUICommon.MessageBox.Existed(this.m_ApplicationTitle))
                            {
                                OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_SPECIFIED_DRIVE_NOT_FOUND"),
                                    this.m_ApplicationTitle,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Exclamation);
                            }
                        }
                    }
                    // The cover hides the controls whether or not a warning was shown.
                    this.gridCover.Visibility = Visibility.Visible;
                }
                else
                {
                    // Reads the drive saved by On_SelectChanged, which is stored as a
                    // one-character string.
                    string currentDevice = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, "Drive");
                    for (int n = 0; n < driverList.Count; n++)
                    {
                        string strDispName = "";
                        m_MainWindow.GetDirveDisplayName(((DriverInfoWrapper)driverList[n]).driver, ref strDispName);
                        this.cboDrive.Items.Add(strDispName);
                        // The driver value is cast to char and made a string. For example, a
                        // driver value of 69 gives "E", which matches a saved "E" and selects that
                        // row.
                        if (currentDevice == (char)((DriverInfoWrapper)driverList[n]).driver + "")
                        {
                            this.cboDrive.SelectedIndex = n;
                        }
                    }

                    // If the saved drive is not in the list, the first drive is selected.
                    if (null == this.cboDrive.SelectedItem)
                    {
                        this.cboDrive.SelectedIndex = 0;
        }

                    // With at least one drive listed, the cover is hidden.
                    this.gridCover.Visibility = Visibility.Hidden;
                }
        }
        catch
        {
        }
        }
        #endregion

        #region  UnloadUI
        /// <summary>
        /// (9)界面被删的事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUnloaded(object sender, EventArgs e)
        {
            try
            {
                // Setting leavehandle before InsertDataHandle wakes the waiting worker, so its
                // first check sees the exit signal and leaves the loop.
                if (null != this.m_ThreadAddData)
                {
                    this.leavehandle.Set();
                    this.InsertDataHandle.Set();
                }
                // The thread is then aborted and the field cleared, so the next OnLoaded creates a
                // new worker.
                this.m_ThreadAddData.Abort();
                this.m_ThreadAddData = null;

        }
            catch (Exception)
        {

        }
    }
        #endregion

        #region InsertInform
        /// <summary>
        /// (11)创建线程
        /// </summary>
        private void CreateThreadToAddData()
        {
            try
            {
                // Only one worker exists at a time; a call while one is running does nothing.
                if (null == m_ThreadAddData)
                {
                    m_ThreadAddData = new Thread(new ThreadStart(AddDataThread));
                    // A background thread does not keep the process alive at shutdown.
                    m_ThreadAddData.IsBackground = true;
                    // The apartment state can only be set before Start.
                    m_ThreadAddData.SetApartmentState(ApartmentState.STA);
                    m_ThreadAddData.Priority = ThreadPriority.Normal;
                    m_ThreadAddData.Start();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// (12)线程处理函数
        /// </summary>
        public void AddDataThread()
        {
            try
            {
                // Waits with no timeout for a recalculation request.
                while (InsertDataHandle.WaitOne(-1, true))
                {
                    // Exit is checked first, so the wake-up from OnUnloaded ends the loop without
                    // doing any work.
                    if (leavehandle.WaitOne(0, true))
                    {
                        break;
                    }
                    // Reset comes before the work. A Set that arrives during AddDataForExport or
                    // the estimate is therefore not lost and causes one more pass.
                    InsertDataHandle.Reset();

                    // Requests that arrive before initialisation or with no drives listed are
                    // consumed without work.
                    if ((this.m_UIInitialCompleted == true) && (this.cboDrive.Items.Count != 0))
                    {
                        AddDataForExport();
                        if (leavehandle.WaitOne(0, true))
                        {
                            break;
                        }

                        // The lists must be rebuilt first, since the estimate reads their counts
                        // and the wrapper estimates from the data just set.
                        CalculateRequireSpace();
                        if (leavehandle.WaitOne(0, true))
                        {
                            break;
                        }

                        // This runs on the worker thread. Every UI change goes through
                        // TryToRefreshSpace, which marshals the call to the dispatcher.
                        TryToRefreshSpace();
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// (13)导入数据
        /// </summary>
        private void AddDataForExport()
        {
            // The lock covers the whole body, including the wrapper calls, so a burn started from
            // ExportStart gets a complete set.
            lock (m_AddDataLock)
            try
            {
            #region Get Video Data
            // Both lists are rebuilt from scratch from the main window's collections. If an entry
            // throws, the catch leaves a partly filled list and skips the wrapper call;
            // RefreshSpaceShow then sees a count mismatch and blocks export.
            this.m_VideoList.Clear();
            this.m_MapList.Clear();
                //support bitrate
                for (int i = 0; i < this.m_MainWindow.VideoCollection.Count; i++)
            {
                    JALNOTIAVideoInfo videoInfo = this.m_MainWindow.VideoCollection[i];
                videoData data = new videoData();
                    // An empty title falls back to the item name, and an empty recording time
                    // falls back to the change date.
                    if (string.IsNullOrEmpty(videoInfo.Title))
                    {
                        data.title = videoInfo.Name;
                    }
                    else
                    {
                        data.title = videoInfo.Title;
                    }

                    if (string.IsNullOrEmpty(videoInfo.RecordingDateTime))
                    {
                        data.recordingDatetime = videoInfo.ChangeDate;
                    }
                    else
                    {
                        data.recordingDatetime = videoInfo.RecordingDateTime;
                    }

                    // A null or empty channel name is passed as an empty string.
                    if (string.IsNullOrEmpty(videoInfo.ChannelName))
                    {
                        data.channelName = "";
                    }
                    else
                    {
                        data.channelName = videoInfo.ChannelName;
                    }

                    data.programInformation = videoInfo.ProgramInformation;
                    data.fileName = videoInfo.FileName;
                    // Each video is marked as needing conversion.
                    data.bNeedConvert = true;
                    data.ulFrameNum = videoInfo.FrameNumber;
                    data.ulDurationMilliSec = videoInfo.FileDuration;
                    data.Bitrate = (uint)videoInfo.Bitrate;
                    data.Framerate = (uint)videoInfo.FramerateEx;
                    data.FramerateBase = (uint)videoInfo.FramerateBase;
                    data.videoBitrate = (uint)videoInfo.VideoBitrate;

                    data.bDrpTimelineEx = videoInfo.IsTimeLineEX;
                    data.strDrpEditInfo = videoInfo.DrpEditInfo;
                    data.strMediaGuid = videoInfo.GUID;
                    data.dwAspectRatio = DiscExporterHelper.GetAspectRatioFromPoolBar(videoInfo.AspectVal);
                    data.mediaType = videoInfo.OrientationType;
                    data.height = videoInfo.HeightSize;
                    data.width = videoInfo.WidthSize;

                    data.bitrateType = videoInfo.BitrateType;         //VBR: 1 , CBR: 0

                    data.audioType = videoInfo.AudioType;
                    data.dwAudioBitrate = (uint)videoInfo.AudioBitrate;   //support AC-3 type for 2sec OBI
                    data.channels = videoInfo.Channels;
                    data.audioCodec = videoInfo.AudioCodec;
                    data.bHasClosedCaption = videoInfo.HasClosedCaption;
                    data.bDvrms = videoInfo.IsDvrms;
                    data.videoCodec = videoInfo.VideoCodec;

                    data.videoSubType = videoInfo.VideoSubType;
                    data.videoSystemType = videoInfo.VideoSystemType;
                    data.bTvRecorded = videoInfo.TvRecorded;
                    data.extendName = videoInfo.ExtendName;
                    //for 6dan videoFormat
                    data.videoFormat = videoInfo.OrientationVideoFormat;
                    data.avcProfile = videoInfo.AvcProfile;     //バスタ
                    data.avcLevel = videoInfo.AvcLevel;         //バスタ

                // Only marked divisions become scenes; an item with none gets an empty scene list.
                data.sceneInfoList = new ArrayList();
                    ObservableCollection<JALNOTIADivision> divisionCellections = videoInfo.DivisionCellection;
                    for (int j = 0; j < divisionCellections.Count; j++)
                {
                    if (divisionCellections[j].IsMarked)
                    {
                            sceneInfo sceneInfoData = new sceneInfo();
                            sceneInfoData.inPoint = divisionCellections[j].IntPoint;
                            // The out point is lowered by one unless OutTime equals OutPoint. For
                            // example, OutPoint 300 with a different OutTime gives 299.
                            if (divisionCellections[j].OutTime != divisionCellections[j].OutPoint)
                        {
                            sceneInfoData.outPoint = divisionCellections[j].OutPoint - 1;
                        }
                        else
                        {
                            sceneInfoData.outPoint = divisionCellections[j].OutPoint;
                        }
                            sceneInfoData.inMsec = divisionCellections[j].InTime;
                            sceneInfoData.outMsec = divisionCellections[j].OutTime;
                            sceneInfoData.state = 1;
                            sceneInfoData.inFrameNo = divisionCellections[j].InFrameNo;
                            // The out frame number is always one less than the division's; for
                            // example, 300 becomes 299.
                            sceneInfoData.outFrameNo = divisionCellections[j].OutFrameNo - 1;
                            data.sceneInfoList.Add(sceneInfoData);
                    }
                }

                    // After the loop, the whole video list goes to the wrapper with SetVideoData.
                    this.m_VideoList.Add(data);
                }

            //Set videoData
                this.m_DiscExporterWrapper.SetVideoData(this.m_VideoList);
            #endregion
            #region Get Still Data

                // Still images follow the same pattern and go to the wrapper with SetStillData.
                for (int i = 0; i < m_MainWindow.ImageCollection.Count; i++)
                {
                    JALNOTIAImage imageInfo = m_MainWindow.ImageCollection[i];
                    stillData data = new stillData();

                    if (string.IsNullOrEmpty(imageInfo.RecordDateTime))
                    {
                        data.photoDateTime = imageInfo.ChangeDate;
                    }
                    else
                    {
                        data.photoDateTime = imageInfo.RecordDateTime;
                    }

                    // The caption is the photo's date string, taken from the recording time or
                    // else the change date.
                    data.captionTitle = data.photoDateTime;
                    data.source = imageInfo.FileName;

                    this.m_MapList.Add(data);
                }

                //Set stillData
                this.m_DiscExporterWrapper.SetStillData(this.m_MapList);
            #endregion
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the disc and menu descriptions from the current checkbox, registry value and
        /// title, and pushes them to the wrapper. CalculateRequireSpace calls it before each
        /// estimate, and ExportStart calls it before burning.
        /// </summary>
        private void SetDiscInfoForWrapper()
        {
            try
            {
                //Set dicInfo
                discInfo dicInfoData = new discInfo();

                dicInfoData.mediaForat = MEDIA_FORMAT;
                // Both branches set the same work type; the checkbox only changes the bitrate
                // adjustment.
                if (m_OnOneDiscIsSelected)
                {
                    dicInfoData.adjustBitrate = "CBR";
                    this.m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_BDMV;
                }
                else
                {
                    dicInfoData.adjustBitrate = "No";
                    this.m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_BDMV;
                }
                // A stored value of "1" means PAL; any other value, including a missing one, gives
                // NTSC.
                string type = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");
                if (type == "1")
                {
                    dicInfoData.systemInformation = "PAL";
                }
                else
                {
                    dicInfoData.systemInformation = "NTSC";
                }

                // An empty title is replaced by one space, and m_Title itself keeps that space.
                if (string.IsNullOrEmpty(this.m_Title))
                {
                    this.m_Title = " ";
                }
                dicInfoData.title = this.m_Title;
                this.m_DiscExporterWrapper.SetDiscInfo(dicInfoData);

                // Menu fields stay empty except for the two content list titles loaded from
                // resources.
                menuInfo menuInfoData = new menuInfo();

                menuInfoData.strBGM = "";           //主选单背景音乐路径
                menuInfoData.strThemeID = "";  //主选单背景讯息（图片）的ID
                menuInfoData.strPlayListTitle = "";  //播放列表画面的字幕(Lost editing picture)
                menuInfoData.strVideoContentListTitle = stringLoader.GetString("EXP_GENERAL_MOVIE");  //影片编辑画面的字幕名称
                menuInfoData.strStillContentListTitle = stringLoader.GetString("EXP_GENERAL_SLIDE_SHOW");  //短片编辑画面的字幕名称

                this.m_DiscExporterWrapper.SetMenuInfo(menuInfoData);
            }
            catch
            {
            }
        }
        #endregion

        #region PageAction
        /// <summary>
        /// (14)标题改变的事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTextChanged(object sender, EventArgs e)
        {
            // Stores the title for the next SetDiscInfoForWrapper and saves it in the registry on
            // each change. It does not request a new estimate.
            this.m_Title = this.txtTitle.Text;

            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, "Title", this.txtTitle.Text);
        }

        /// <summary>
        /// "Onto one disc" changed: export waits until the worker has estimated again with it.
        /// </summary>
        private void OnClickOnOneDisk(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, and only true turns one-disc mode on.
            this.m_OnOneDiscIsSelected = (this.ckbOnOneDisk.IsChecked == true);
            this.btnStart.IsEnabled = false;
            this.m_MainWindow.SetMenuEnable(false);
            this.InsertDataHandle.Set();
        }

        /// <summary>
        /// (15)驱动器状态改变的事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_SelectChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selection changes before the wrapper is ready, or caused by clearing the combo,
                // are ignored.
                if (!this.m_MainWindow.DiscWrapperInitialCompleted)
                {
                    return;
                }
                if (this.cboDrive.SelectedIndex < 0)
                {
                    return;
                }

                this.m_SelectedIndexOfCombox = this.cboDrive.SelectedIndex;

                // The zero-timeout wait only tests the driver event. The main window switches
                // drives when no estimate holds the event; otherwise the stored index is still
                // used by the pass requested below.
                if (m_MainWindow.DiscWrapperInitialCompleted && EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne(0, false))
                {
                    this.m_MainWindow.SelectDrive((uint)this.m_SelectedIndexOfCombox);
                }
                // Saves the drive letter in the same one-character form that UpdatecboDriveItems
                // compares against.
                string selectedDevice = (char)((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).driver + "";
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, "Drive", selectedDevice);

                this.btnStart.IsEnabled = false;
                this.txtTemujinComment.Visibility = Visibility.Collapsed;
                this.RavelPart.Visibility = Visibility.Collapsed;
                this.m_MainWindow.SetMenuEnable(false);
                this.InsertDataHandle.Set();
            }
        catch
            {
            }
        }

        /// <summary>
        /// (18) 计算出源素材文件大小
        /// </summary>
        private void CalculateRequireSpace()
        {
            try
            {
                #region Calculate File Space
                try
                {
                    // Reads the status entry for the selected drive. A failing lookup or cast ends
                    // in the inner catch and keeps the previous values.
                    DiscDriverInfo driverInfo = (DiscDriverInfo)this.m_MainWindow.MediaStatusArryList[this.m_SelectedIndexOfCombox];

                    this.m_MediaMaxCapacity = driverInfo.MediaMaxCapacity;
                    this.m_Scale = driverInfo.Scale;
                    this.m_MediaUsedSpace = driverInfo.MediaUsedSpace;
                    // With nothing selected, the requirement is zeroed. RefreshSpaceShow treats a
                    // zero requirement as not exportable.
                    if ((this.m_VideoList.Count < 1) && (m_MapList.Count < 1))
                {
                    this.m_MediaRequireSpace = 0;
                    }

                    // Re-read on every pass, so a value set through the BurningWindow property is
                    // replaced by the main window's.
                    this.m_BurningWindow = this.m_MainWindow.BurningWindow;
                    // The estimate runs only when the burning window is hidden or another disc is
                    // being burned. In every other case the required space keeps its previous
                    // value.
                    if ((!this.m_BurningWindow.IsVisible) || (true == this.m_BurningWindow.BurnAnatherDisc))
                {
                        // Disc info is pushed first, so the estimate uses the current one-disc
                        // mode and title.
                        this.SetDiscInfoForWrapper();

                        // Waits indefinitely for the shared driver event and resets it, taking it
                        // for the estimate. The outer finally sets it again on every exit path,
                        // including when the estimate throws or this branch is skipped.
                        EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne(-1, false);
                        EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();

                        // In one-disc mode, a failed estimate gives zero and clears
                        // m_IsJustOneDisc.
                        if (this.m_OnOneDiscIsSelected)
                    {
                            if (!this.m_DiscExporterWrapper.EstimateVirtualImageSize(discEstimateType.BDMV,
                                ref this.m_MediaRequireSpace,
                                ref this.m_RoomIsEnough))
                        {
                            this.m_MediaRequireSpace = 0;
                                this.m_IsJustOneDisc = false;
                            }
                            else
                            {
                                // Example: the estimate returns 30,000,000,000 bytes against a
                                // capacity of 25,000,000,000, with enough room reported. The
                                // requirement is clamped to 25,000,000,000 and m_IsJustOneDisc is
                                // set.
                                if ((this.m_MediaRequireSpace > this.m_MediaMaxCapacity) && (true == this.m_RoomIsEnough))
                                {
                                    this.m_MediaRequireSpace = this.m_MediaMaxCapacity;
                                    this.m_IsJustOneDisc = true;
                                }
                                else
                                {
                                    this.m_IsJustOneDisc = false;
                    }
                            }
                        }
                        else
                        {
                            // Without one-disc mode, a failed estimate gives zero, and
                            // m_IsJustOneDisc is always cleared.
                            if (!this.m_DiscExporterWrapper.EstimateVirtualImageSize(discEstimateType.BDMV,
                                ref this.m_MediaRequireSpace,
                                ref this.m_RoomIsEnough))
                            {
                            this.m_MediaRequireSpace = 0;
                        }
                            this.m_IsJustOneDisc = false;
                        }

                        // Scaling truncates to whole bytes; for example, 20,000,000,000 with a
                        // scale of 1.05 gives 21,000,000,000. A clamped value with a scale above 1
                        // exceeds the capacity again, and RefreshSpaceShow handles that case
                        // through m_IsJustOneDisc.
                        this.m_MediaRequireSpace = (ulong)(this.m_MediaRequireSpace * this.m_Scale);
                    }
                }
                catch
                {
                }
                #endregion
            }
            finally
            {
                // Released even when the estimate threw, so On_SelectChanged's test and the next
                // estimate can take the event again.
                EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
            }
        }
        /// <summary>
        /// (17) 显示容量使用状态
        /// </summary>
        /// <returns></returns>
        private bool RefreshSpaceShow()
        {
            try
            {
                #region Refresh Progress
                double width = 0.0;
                double widthOfRest = 0.0;

                //将源素材的大小转换为进度条的显示进度，同时进行GUI的操作
                //(1) 如果已使用的就超过了最大容量
                if (this.m_MediaUsedSpace > this.m_MediaMaxCapacity)
                {
                    return false;
                }

                //(2) 如果需要的大小已经大于最大或者最大值等于0，则显示全红色
                if ((this.m_MediaRequireSpace > this.m_MediaMaxCapacity) || (this.m_MediaMaxCapacity == 0))
                {
                        // A requirement over capacity, or a zero capacity, fills the whole bar. It
                        // stays yellow with export allowed only in the clamped one-disc case and
                        // when both lists match the main window's counts; otherwise it turns red
                        // and export is blocked.
                        width = 1.0;
                        if ((this.m_IsJustOneDisc) && (this.m_VideoList.Count == m_MainWindow.VideoCollection.Count) && (this.m_MapList.Count == m_MainWindow.ImageCollection.Count))
                        {
                            this.Bar_Fill.Fill = this.brushmainyellow;
                            this.Bar_Stroke.Fill = this.brushborderyellow;
                            // The Temujin text and RavelPart are shown only when the external
                            // application can be invoked; the same rule applies in the branch
                            // below.
                            this.btnStart.IsEnabled = true;
                            //根据是否可以运行指定Temujin，确定是否使Text与Button可见
                            //gridExportToDisc与NoButtons体系的不同点
                            if (!DiscDetailSettingDLL.TemujinGenerator.IsCanInvokeApplication())
                            {
                            this.txtTemujinComment.Visibility = Visibility.Collapsed;
                            this.RavelPart.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                this.txtTemujinComment.Visibility = Visibility.Visible;
                                this.RavelPart.Visibility = Visibility.Visible;
                            }
                            this.m_MainWindow.SetMenuEnable(true);
                        }
                        else
                        {
                            this.Bar_Fill.Fill = this.Bar_Fill_Red;
                            this.Bar_Stroke.Fill = this.Bar_Stroke_Red;
                            this.btnStart.IsEnabled = false;
                            this.txtTemujinComment.Visibility = Visibility.Collapsed;
                            this.RavelPart.Visibility = Visibility.Collapsed;
                            this.m_MainWindow.SetMenuEnable(false);
                        }
                }
                //使进度条进度达到比率量
                else
                {
                    // The bar shows required space over capacity. For example, 12,500,000,000 of
                    // 25,000,000,000 gives 0.5, so each column gets 0.5 star.
                    width = (double)this.m_MediaRequireSpace / this.m_MediaMaxCapacity;
                    this.Bar_Fill.Fill = this.brushmainyellow;
                    this.Bar_Stroke.Fill = this.brushborderyellow;

                    //在gridExportToDisc中，m_MediaRequireSpace = 0为非法
                    if ((this.m_MediaRequireSpace == 0) || (this.m_VideoList.Count != m_MainWindow.VideoCollection.Count) || (this.m_MapList.Count != m_MainWindow.ImageCollection.Count))
                    {
                    // A zero requirement (failed estimate or no material), or list counts that
                    // differ from the main window's collections, keep export blocked.
                    this.btnStart.IsEnabled = false;
                    this.txtTemujinComment.Visibility = Visibility.Collapsed;
                    this.RavelPart.Visibility = Visibility.Collapsed;
                    this.m_MainWindow.SetMenuEnable(false);
                }
                else
                    {
                    this.btnStart.IsEnabled = true;
                        //根据是否可以运行指定Temujin，确定是否使Text与Button可见
                        //gridExportToDisc与NoButtons体系的不同点
                        if (!DiscDetailSettingDLL.TemujinGenerator.IsCanInvokeApplication())
                    {
                        this.txtTemujinComment.Visibility = Visibility.Collapsed;
                        this.RavelPart.Visibility = Visibility.Collapsed;
                    }
                        else
                    {
                            this.txtTemujinComment.Visibility = Visibility.Visible;
                            this.RavelPart.Visibility = Visibility.Visible;
                        }
                        this.m_MainWindow.SetMenuEnable(true);
                    }
                        }

                // The two star widths always add up to 1.
                widthOfRest = 1.0 - width;
                this.grdUsedSpace.ColumnDefinitions[0].Width = new GridLength(width, GridUnitType.Star);
                this.grdUsedSpace.ColumnDefinitions[1].Width = new GridLength(widthOfRest, GridUnitType.Star);

                //Refresh
                string unit = this.GetOtherUnit();
                // Both numbers use one unit chosen by GetOtherUnit, so the sizes above read as the
                // prefix followed by "12.5 / 25.0 GB".
                this.txtUsedSpace.Text = this.m_UsingRang + " " + this.ChangeSpaceToString(this.m_MediaRequireSpace, unit)
                                                            + " / " + this.ChangeSpaceToString(this.m_MediaMaxCapacity, unit) + " " + unit;
                
                return true;
                #endregion
        }
        catch
        {
                // Any failure leaves the bar as it was and returns false.
                return false;
            }
        }
        /// <summary>
        /// (17) 变换容量值
        /// </summary>
        /// <param name="mediaSpace"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        private string ChangeSpaceToString(ulong mediaSpace, string unit)
        {
            // Converts a byte count to 1000-based text. GB and MB get one decimal place; KB is a
            // whole number from 1000 bytes up and otherwise has one decimal, so 512 bytes gives
            // "0.5". Math.Round rounds halves to even here, and an unknown unit gives an empty
            // string.
            try
        {
                string resultStr = "";
                double result = 0.0;

                if (unit == "GB")
        {
                    result = mediaSpace / (double)ONE_GB;
                    // For example, 24,200,000,000 bytes gives 24.2 and the text "24.2".
                    result = Math.Round(result, 1);
                    resultStr = string.Format("{0:f1}", result);
                }
                else if (unit == "MB")
                {
                    result = mediaSpace / (double)ONE_MB;
                    result = Math.Round(result, 1);
                    resultStr = string.Format("{0:f1}", result);
                    }
                else if (unit == "KB")
                        {
                    if (mediaSpace >= ONE_KB)
                        {
                        result = mediaSpace / (double)ONE_KB;
                        result = Math.Round(result, 0);
                        resultStr = string.Format("{0:f0}", result);
        }
                    else
                {
                        result = mediaSpace / (double)ONE_KB;
                        result = Math.Round(result, 1);
                        resultStr = string.Format("{0:f1}", result);
                    }
                }
                return resultStr;
            }
        catch
        {
                // A failure yields the text "1.0".
                return "1.0";
            }
        }
        /// <summary>
        /// (17) 变换尺寸大小
        /// </summary>
        /// <param name="mediaSpace"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        private string ChangeFileSpaceToString(ulong mediaSpace, string unit)
        {
            // Same idea in 1024-based units with integer half-up rounding: the size times 10 is
            // divided, and the quotient rises by one when twice the remainder reaches the divisor.
            // For 1,100,000,000 bytes as GB, 11,000,000,000 / 1,073,741,824 is 10 remainder
            // 262,581,760; the doubled remainder is below the divisor, so the text is "1.0".
            try
            {
                string resultStr = "";
                ulong quotient = 0;
                ulong reminder = 0;

                if (unit == "GB")
                {
                    quotient = mediaSpace * 10 / ONE_GB_FILE;
                    reminder = mediaSpace * 10 % ONE_GB_FILE;
                    if (reminder * 2 >= ONE_GB_FILE)
                {
                        quotient++;
                }
                    resultStr = string.Format("{0:f1}", (quotient / 10.0));
                }
                else if (unit == "MB")
                {
                    quotient = mediaSpace * 10 / ONE_MB_FILE;
                    reminder = mediaSpace * 10 % ONE_MB_FILE;
                    if (reminder * 2 >= ONE_MB_FILE)
                {
                        quotient++;
                }
                    resultStr = string.Format("{0:f1}", (quotient / 10.0));
                }
                else if (unit == "KB")
                {
                    // From 1024 bytes up, KB is a whole number rounded half up; below that, one
                    // decimal place is kept.
                    if (mediaSpace >= ONE_KB_FILE)
                {
                        quotient = mediaSpace / ONE_KB_FILE;
                        reminder = mediaSpace % ONE_KB_FILE;
                        if (reminder * 2 >= ONE_KB_FILE)
                        {
                            quotient++;
                        }
                        resultStr = string.Format("{0:D}", quotient);
                    }
                    else
                {                        
                        quotient = mediaSpace * 10 / ONE_KB_FILE;
                        reminder = mediaSpace * 10 % ONE_KB_FILE;
                        if (reminder * 2 >= ONE_KB_FILE)
                        {
                            quotient++;
                        }
                        resultStr = string.Format("{0:f1}", (quotient / 10.0));
                    }
                }
                return resultStr;
            }
            catch
            {
                return "1.0";
            }
        }

        /// <summary>
        /// Returns GB when either size reaches 1,000,000,000 bytes, MB when either reaches
        /// 1,000,000, and KB otherwise. With the placeholder capacity of 24,200,000,000 bytes, the
        /// unit is GB.
        /// </summary>
        private string GetOtherUnit()
        {
            if (this.m_MediaRequireSpace >= ONE_GB || this.m_MediaMaxCapacity >= ONE_GB)
            {
                return "GB";
            }
            else if (this.m_MediaRequireSpace >= ONE_MB || this.m_MediaMaxCapacity >= ONE_MB)
            {
                return "MB";
            }
            else
            {
                return "KB";
            }
        }
        /// <summary>
        /// (22) 编辑代码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_StartTemjin(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hands the project over to an external application and shuts this one down.
                DiscDetailSettingDLL.TemujinGenerator generator = DiscDetailSettingDLL.TemujinGenerator.GetAnGeneratorInstance();
                string applicationPath = string.Empty;
                // The call also returns the application path used for the launch below.
                if (generator.IsCanInvokeApplication(ref applicationPath))
                {
                    //如果有timeline EX container则报错，不能跳出
                    if (this.m_MainWindow.TimeLineExCount != 0)
                    {
                        // Items with timeline EX content block the hand-over, and the page shows
                        // this warning instead.
                        OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CANNOT_EXPORT_TIMELINE_FILES"),
                                        this.m_ApplicationTitle,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Exclamation);
                        return;
                    }

                    string driverName = DiscExporterHelper.GetDriverName(this.driverList, this.cboDrive.SelectedIndex);
                    
                    // Writes the project description and a second file; both names are passed to
                    // the external application.
                    string filename = this.m_MainWindow.SaveXmlToFile(TYPE_HDMV, m_Title, MEDIA_FORMAT, string.Empty, driverName, false);
                    string dvdxmlfilename = this.m_MainWindow.SaveVceForTemujin();

                    // The authoring server is destroyed and the burning window is told to close
                    // before shutdown.
                    if (null != this.m_DiscExporterWrapper)
                {
                        this.m_MainWindow.DestroyAuthoringServer();
                }
                    if (null != this.m_BurningWindow)
                {
                        this.m_BurningWindow.NeedClose = true;
                }

                    // The flag is set and shutdown is requested, then the external application is
                    // launched with the two files written above.
                    this.m_MainWindow.IsStartTemjin = true;
                    //关闭Exporter进程
                    Application.Current.Shutdown();

                    //执行Temujin
                    generator.InvokeTemujinExcuteForExporter(applicationPath, filename, dvdxmlfilename);
                }
                else
                {
                    //Show a message box to indicate that the application file not exist
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MW-EXP00_RES_19_1"),
                                        this.m_ApplicationTitle,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Exclamation);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Button Clicked
        /// <summary>
        /// (19) 刻录开始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ExportStart(object sender, RoutedEventArgs e)
        {
            // The outer finally sets the output-waiting event on every exit, including the
            // guest-account return that comes before its Reset.
            try
            {
            //判断是否启动授权
            try
            {
                    // Checks run in this order, and each failure shows its message and returns:
                    // guest account, empty material, timeline EX items without the PoolBar
                    // application, drive not found, too many stills, too long total video time,
                    // missing source files.
                    if (ExporterAppMgr.CheckIsGuestUser())
            {
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_LIMIT_OF_GUEST_ACCOUNT"),
                                    this.m_ApplicationTitle,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Exclamation);
                    return;
                }

                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Reset();

                // Empty material returns without a message.
                if ((this.m_VideoList.Count < 1) && (this.m_MapList.Count < 1))
                {
                    return;
                }
                if ((this.m_MainWindow.TimeLineExCount != 0) && !PoolBarDll.PoolBarGenerator.IsCanInvokeApplication())
                {
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CANNOT_EXPORT_MOVIESTORY_UNINSTALLED"),
                                this.m_ApplicationTitle,
                                MessageBoxButton.OK,
                                MessageBoxImage.Exclamation);
                    return;
                }
                // SelectDrive also switches the main window to the selected drive; only the
                // drive-not-found result stops the export.
                if ((int)AuthoringServerResult.ResultErrorDriveNotFound == (int)this.m_MainWindow.SelectDrive((uint)this.cboDrive.SelectedIndex))
                {
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_SPECIFIED_DRIVE_NOT_FOUND"),
                                this.m_ApplicationTitle,
                                MessageBoxButton.OK,
                                MessageBoxImage.Exclamation);
                    return;
                }

                // For example, 496 still images stop here, while 495 pass.
                if (this.m_MapList.Count > MAPMAXCOUNT)
            {
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CANT_BURN_SO_MANY_STILL_FILES"),
                                this.m_ApplicationTitle,
                                MessageBoxButton.OK,
                                MessageBoxImage.Exclamation);
                    return;
                }
                ulong totalTime = 0;
                string warningMessage;

                // The helper fills totalTime, which the message format then shows.
                if (!DiscExporterHelper.CheckTotalVideoTime(this.m_VideoList, ref totalTime))
                    {
                    warningMessage = string.Format(this.stringLoader.GetString("EXP_MES_CANT_EXPORT_SO_LONG_FILE"), totalTime);
                    OnimushaUICommon.MessageBox.Show(warningMessage,
                        this.m_ApplicationTitle,
                        MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);
                    return;
                }

                // Same registry value as in SetDiscInfoForWrapper: "1" (PAL) passes false, and
                // anything else passes true.
                string VideoMode = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");
                if (VideoMode == "1")
                {
                    m_DiscExporterWrapper.SetVideoSystem(false);
                }
                else
                {
                    m_DiscExporterWrapper.SetVideoSystem(true);
                }

                // Disc info is pushed again, so the burn uses the title and mode as they are now.
                this.SetDiscInfoForWrapper();

                #region Warning and solution for undetecting source file
                if (!this.IsFileAllExist())
                {
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_ERROR_NOT_FIND_SOURCE_FILES"),
                                this.m_ApplicationTitle,
                                MessageBoxButton.OK,
                                MessageBoxImage.Exclamation);
                    return;
                }
                #endregion

                    // The space-checking dialog is modal and owned by the main window only while
                    // shown. Cancelling it ends the export.
                    this.m_DiscSpaceCheckingWindow.DiscExportType = discExportType.BDMV;
                    this.m_DiscSpaceCheckingWindow.Owner = m_MainWindow;
                    this.m_DiscSpaceCheckingWindow.ShowDialog();
                    this.m_DiscSpaceCheckingWindow.Owner = null;
                    if (this.m_DiscSpaceCheckingWindow.IsCancelled)
                {
                        return;
                    }

                    // The dialog's choice about deleting the temporary DVR-MS file is passed on,
                    // and the lists are rebuilt under the lock before burning.
                    this.m_DiscExporterWrapper.SetNeedDeleteDvrmsMidFile(this.m_DiscSpaceCheckingWindow.IsNeedDeleteDvrMsTempFile);
                    //在刻录界面弹出之前，必须把数据传给wrapper
                this.AddDataForExport();

                    // The burning dialog also runs modally, with the main window as owner only
                    // while shown.
                    this.m_BurningWindow.Owner = m_MainWindow;
                    this.m_BurningWindow.ShowDialog();
                    this.m_BurningWindow.Owner = null;
            }
            catch
            {
            }
            }
            finally
            {
                    EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Set();
                }
            }

        #endregion

        #region Driver State Changed
        /// <summary>
        /// (20)断开光驱的响应函数
        /// </summary>
        /// <param name="driver"></param>
        public void DiskEject(SByte driver)
        {
            try
            {
                // Re-reads the driver list, finds the entry for this driver and refreshes only its
                // display text.
                this.driverList = this.m_MainWindow.DiscDriverList;
                for (int n = 0; n < this.driverList.Count; n++)
                {
                    if (((DriverInfoWrapper)this.driverList[n]).driver == driver)
                    {
                        // Replacing the item text may change the selection, so the index is saved
                        // and restored. If the restore changes it, On_SelectChanged runs and
                        // requests a new estimate.
                        int nSelectItem = this.cboDrive.SelectedIndex;

                        //驱动器状态改变后，刷新进度条
                        string strDispName = "";
                        m_MainWindow.GetDirveDisplayName(driver, ref strDispName);
                        this.cboDrive.Items[n] = strDispName;

                        this.cboDrive.SelectedIndex = nSelectItem;
                        break;
                    }
            }
        }
        catch
        {
            }
        }

        /// <summary>
        /// (21)插入光驱的响应函数
        /// </summary>
        /// <param name="driver"></param>
        public void DiskInsert(SByte driver)
        {
            try
            {
                // Same steps as DiskEject: the changed drive's display name is refreshed and the
                // selection is kept.
                this.driverList = this.m_MainWindow.DiscDriverList;
                for (int n = 0; n < this.driverList.Count; n++)
                {
                    if (((DriverInfoWrapper)this.driverList[n]).driver == driver)
                    {
                        int nSelectItem = this.cboDrive.SelectedIndex;

                        //驱动器状态改变后，刷新进度条
                        string strDispName = "";
                        m_MainWindow.GetDirveDisplayName(driver, ref strDispName);
                        this.cboDrive.Items[n] = strDispName;

                        this.cboDrive.SelectedIndex = nSelectItem;
                        break;
                    }
            }
        }
        catch
        {
            }
        }
        #endregion

        #region Attribute
        /// <summary>
        /// Settable from outside, but UpdateUIWhenInitailEnd overwrites it with the main window's
        /// wrapper.
        /// </summary>
        public CIDiscExporterWrapper DiscExporterWrapper
        {
            get
            {
                return this.m_DiscExporterWrapper;
            }
            set
            {
                this.m_DiscExporterWrapper = value;
            }
        }

        /// <summary>
        /// CalculateRequireSpace replaces this with the main window's burning window on each
        /// estimate.
        /// </summary>
        public DiscBurningProgressUI BurningWindow
        {
            get
            {
                return this.m_BurningWindow;
            }
            set
            {
                this.m_BurningWindow = value;
            }
        }

        public bool AuthoringServerIsCanBeAccessed
        {
            get
            {
                return this.m_AuthoringServerIsCanBeAccessed;
            }
            set
            {
                this.m_AuthoringServerIsCanBeAccessed = value;
            }
        }
        #endregion

        #region private function
        /// <summary>
        /// 找出是否所有的ts.drpふらg都存在
        /// </summary>
        /// <returns></returns>
        private bool IsFileAllExist()
        {
            // Video entries with timeline EX content are not checked; every other entry's file
            // must exist.
            for (int i = 0; i < this.m_VideoList.Count; i++)
            {
                if (false == (this.m_VideoList[i] as videoData).bDrpTimelineEx)
                {
                    if (!File.Exists((this.m_VideoList[i] as ExporterWrapper.videoData).fileName))
                    {
                        return false;
                    }
                }
            }
            // An empty video list counts as all files present.
            return true;
        }
        #endregion
    }
}
