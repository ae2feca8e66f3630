/*
 * Drives a WPF page that prepares a disc export of the "BD-J" type. It lists the drives the main
 * window reports, shows how much of the selected medium the chosen videos and stills would fill,
 * and starts the burn. A background STA thread waits on the named event InsertDataHandle. Handlers
 * that change material, drive, write mode or the one-disc option turn Start off and set that
 * event; the thread then rebuilds the export lists, asks the exporter wrapper for a size estimate,
 * and calls RefreshSpace, which moves to the UI thread and decides whether Start comes back on.
 * leavehandle stops that thread, and m_UIInitialCompleted keeps it idle until
 * UpdateUIWhenInitailEnd has taken the wrapper and windows from the main window. ExportStart runs
 * a chain of checks, an optional append confirmation and the space-check dialog before it hands
 * the data to the wrapper and shows the burning progress dialog.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DiscDetailSettingDLL;
using ExporterWrapper;
using Exporter.MainUIUitility;
using Exporter.MainUICollection;
using System.IO;
using System.Text;
using System.Threading;
using PoolBarDll;
using OnimushaUICommon;
using System.Collections.ObjectModel;
namespace Exporter
{
    /// <summary>
    /// DiscExportBDJUI.xaml 的交互逻辑
    /// </summary>
    public partial class DiscExportBDJUI : Page
    {
        // The red bar brushes are keyed resources in the page markup, which makes no field for them.
        private System.Windows.Media.Brush Bar_Stroke_Red { get { return (System.Windows.Media.Brush)btnStart.FindResource("Bar_Stroke_Red"); } }
        private System.Windows.Media.Brush Bar_Fill_Red { get { return (System.Windows.Media.Brush)btnStart.FindResource("Bar_Fill_Red"); } }

        /// <summary>
        /// Export type string passed to SaveXmlToFile when the selection is handed to
        /// TemujinGenerator.
        /// </summary>
        private const string TYPE_BDJ = "BD-J";
        private const string MEDIA_FORMAT = "Format";

        /// <summary>
        /// Binary byte units, used only by ChangeFileSpaceToString.
        /// </summary>
        private const ulong ONE_GB_FILE = 1073741824;
        private const ulong ONE_MB_FILE = 1048576;
        private const ulong ONE_KB_FILE = 1024;

        /// <summary>
        /// Decimal byte units, used by the unit choice and by the space text, so sizes read in
        /// thousands-based GB, MB and KB.
        /// </summary>
        private const ulong ONE_GB = 1000000000;
        private const ulong ONE_MB = 1000000;
        private const ulong ONE_KB = 1000;

        /// <summary >
        /// 常数定义无媒体时的容量
        /// </summary>
        private const ulong SIZE_OF_NOMEDIA = 24200000000;
        private const uint MEDIA_INFORMATION_UPDATE_TIME = 80000;

        /// <summary>
        /// Upper limit on stills checked by ExportStart; a count equal to it is still allowed.
        /// </summary>
        private const uint MAPMAXCOUNT = 495;

        /// <summary>
        /// Names of system-wide events. A named EventWaitHandle opened with the same name in the
        /// session is the same event, so the two names must stay distinct.
        /// </summary>
        private const string INSERTDATAHANDLE = "insertdatahandlebdjava";
        //--当此信号置位时，退出线程
        private const string LEAVEADDTHREADD = "VDleaveaddthreaddbjava";
        /// <summary>
        /// Manual-reset stop signal, initially clear. Once set it stays set until OnLoaded resets
        /// it, so the worker sees it at each of its checks.
        /// </summary>
        private EventWaitHandle leavehandle = new EventWaitHandle(false, EventResetMode.ManualReset, LEAVEADDTHREADD);
        /// <summary>
        /// Manual-reset wake signal, initially set. Handlers set it to ask the worker for one more
        /// pass, and the worker resets it before it starts working.
        /// </summary>
        private EventWaitHandle InsertDataHandle = new EventWaitHandle(true, EventResetMode.ManualReset, INSERTDATAHANDLE);
        private Thread m_ThreadAddData = null;
        /// <summary>
        /// Serializes AddDataForExport between the worker thread and the UI thread, which both call
        /// it.
        /// </summary>
        private readonly object m_AddDataLock = new object();
        /// <summary>
        /// Scale taken from the selected drive's cached info and applied to the required space in
        /// CalculateRequireSpace.
        /// </summary>
        private double m_Scale = 1;
        private ArrayList m_VideoList; 	//视频列表
        private ArrayList m_MapList;    //照片列表
        private MainUI m_MainWindow;
        /// <summary >
        /// 当前选定的驱动器号
        /// </summary>
        private ArrayList driverList = null;
        /// <summary>
        /// Index into driverList and into the main window's per-drive lists. It stays -1 until
        /// On_SelectChanged stores a selection.
        /// </summary>
        private int m_SelectedIndexOfCombox = -1;

        /// <summary>
        /// The exporter wrapper, the progress window and the space-check window are all taken from
        /// the main window in UpdateUIWhenInitailEnd.
        /// </summary>
        private CIDiscExporterWrapper m_DiscExporterWrapper = null;
        private DiscBurningProgressUI m_BurningWindow = null;
        private DiscSpaceCheckingUI m_DiscSpaceCheckingWindow = null;
        //光盘最大容量--刻录后的容量--需要的容量
        private ulong m_MediaMaxCapacity;
        /// <summary>
        /// All three values hold bytes. CalculateRequireSpace writes them on the worker thread, and
        /// the bar methods read them on the UI thread.
        /// </summary>
        private ulong m_MediaUsedSpace;
        private ulong m_MediaRequireSpace;

        private StringLoader stringLoader;
        /// <summary>
        /// Set by the wrapper's estimate. It matters only for the cap applied in one-disc mode.
        /// </summary>
        private bool m_RoomIsEnough = false;
        /// <summary>
        /// Mirrors the one-disc check box; CalculateRequireSpace reads it.
        /// </summary>
        private bool m_OnOneDiscIsSelected = false;

        /// <summary>
        /// False until UpdateUIWhenInitailEnd has wired the wrapper and windows. While it is false,
        /// the worker pass and the enable handler do nothing.
        /// </summary>
        private bool m_UIInitialCompleted = false;

        private string m_ApplicationTitle = "";
        private string m_UsingRang = "";
        private string m_Title = "";
        /// <summary>
        /// In SetDiscInfoForWrapper, 0 sends the Format value, 1 sends "Add", and any other value
        /// sends "BlankOnly".
        /// </summary>
        private int m_WriteMode = 0;
        /// <summary>
        /// True only for an appendable BD-R. There adding is the only option, and UpdateShowByState
        /// draws the add-style bar.
        /// </summary>
        private bool m_isMustAdd = false;

        /// <summary>
        /// Delegate types used to queue the matching methods onto the UI dispatcher.
        /// </summary>
        private delegate void UpdateComboxSelectChanged(MediaStatus MediaStatus);
        private delegate void UpdateRefreshSpaceShow();
        private delegate void UpdateSetGridCover();
        private delegate void UpdatecboDriveItemsInitailCompleted();

        /// <summary>
        /// Subscribes to the main window's events at once, before OnLoaded. Then loads the title
        /// and label strings used in messages and in the space text.
        /// </summary>
        public DiscExportBDJUI(MainUI mainWindow)
        {
            InitializeComponent();
            m_MainWindow = mainWindow;
            //激活所有事件
            this.Active();
            stringLoader = new StringLoader();
            m_ApplicationTitle = stringLoader.GetString("EXP_DI-EXP21_RES_1");
            m_UsingRang = stringLoader.GetString("EXP_DI-EXP00_DISC_RES_4");
        }

        #region 激活
        /// <summary>
        /// Removes each handler before adding it, so calling Active again does not add a second
        /// subscription. Removing a handler that is not subscribed has no effect.
        /// </summary>
        public void Active() //激活所有事件
        {
            // Activates our event handlers.
            m_MainWindow.exporterMaterial -= new MainUI.ExproterMaterialHandler(m_MainWindow_exporterMaterial);
            m_MainWindow.GetDriverListEvent -= new MainUI.delegateGetDriverList(m_MainWindow_GetDriverListEvent);
            m_MainWindow.ExportButtonEnable -= new MainUI.ExportButtonEnableHandlder(m_MainWindow_ExportButtonEnable);

            m_MainWindow.exporterMaterial += new MainUI.ExproterMaterialHandler(m_MainWindow_exporterMaterial);
            m_MainWindow.GetDriverListEvent += new MainUI.delegateGetDriverList(m_MainWindow_GetDriverListEvent);
            m_MainWindow.ExportButtonEnable += new MainUI.ExportButtonEnableHandlder(m_MainWindow_ExportButtonEnable);
        }
        #endregion

        #region UI事件响应
        /// <summary >
        /// 加载本页面时，做对驱动器列表的初始化工作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, EventArgs e)
        {
            // Resets the page each time it is shown: Start and menu off, Format mode, empty lists,
            // an empty bar, and the title and one-disc option cleared. It then connects to the
            // wrapper if the main window is ready and starts the worker.
            try
            {
                // m_BurningWindow is still null on the first load, because UpdateUIWhenInitailEnd
                // assigns it. On later loads the progress window's mode goes back to Format, to
                // match m_WriteMode being reset just below.
                if (m_BurningWindow != null)
                {
                    m_BurningWindow.WrittingMode = MEDIA_FORMAT;
                }
                btnStart.IsEnabled = false;
                m_MainWindow.SetMenuEnable(false);

                gridCover.Background = m_MainWindow.Right_Grid.Background;
                //writeMode = 0 初始化为MEDIA_FORMAT  1为 Add
                m_WriteMode = 0;
                NoMeaning.Visibility = Visibility.Hidden;
                rdoAdd.Visibility = Visibility.Collapsed;
                rdoFormat.Visibility = Visibility.Collapsed;

                // Fresh empty lists, so ExportStart returns at once until a worker pass has filled
                // them.
                m_VideoList = new ArrayList();
                m_MapList = new ArrayList();

                // Star widths 0, 0 and 1 give the used and required columns no share, so the bar
                // starts fully idle until a refresh sets the ratios.
                grdUsedSpace.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Star);
                grdUsedSpace.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
                grdUsedSpace.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);

                // Placeholder text shown until RefreshSpaceShow or RefreshSpaceShowAdd replaces
                // it.
                txtUsedSpace.Text = m_UsingRang + " " + "0.0" + " / " + "25" + " GB";
                m_MediaMaxCapacity = SIZE_OF_NOMEDIA;
                m_MediaUsedSpace = 0;
                m_MediaRequireSpace = 0;

                RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, "Adjustment");
                m_OnOneDiscIsSelected = false;
                ckbOnOneDisk.IsChecked = false;
                txtTitle.Text = "";
                m_Title = txtTitle.Text;
                //初始化失败显示错误提示
                if (m_MainWindow.DiscWrapperInitialFailed)
                {
                    gridCover.Visibility = Visibility.Visible;
                    leavehandle.Set();
                }
                // If the main window's disc setup is finished, the page connects now. Otherwise
                // UpdateShowByState draws from the zeroed values, Start stays off, and
                // UpdateUIWhenInitailEnd is expected to run later.
                if (m_MainWindow.DiscWrapperInitialCompleted)
                {
                    UpdateUIWhenInitailEnd();
                }
                else
                {
                    //驱动器初始化中
                    UpdateShowByState();
                    btnStart.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }
                // Clears the stop signal and sets the wake signal, so the worker makes a pass on
                // entry. That pass does no work until m_UIInitialCompleted is true.
                leavehandle.Reset();
                InsertDataHandle.Set();
                //从【启动】页面切换至【刻录】页面时 启动后台处理线程
                CreateThreadToAddData();

            }
            catch
            {

            }
        }

        /// <summary>
        /// 卸载本页面时，撤销对驱动器列表的监视
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUnloaded(object sender, EventArgs e)
        {
            // Stops the worker. leavehandle is set first and InsertDataHandle second, so the
            // thread wakes from its unlimited wait, finds leavehandle set and leaves its loop. The
            // thread is then aborted and the field cleared, so the next OnLoaded creates a new
            // one.
            try
            {
                if (m_ThreadAddData != null)
                {
                    leavehandle.Set();
                    InsertDataHandle.Set();
                }
                m_ThreadAddData.Abort();
                m_ThreadAddData = null;
            }
            catch (System.Exception)
            { }
        }

        /// <summary>
        /// Hands the current selection to the application that TemujinGenerator launches. The XML
        /// and VCE files are written while the main window is still open. The progress window is
        /// marked to close, and the main window closes before the launch call receives Preview_Msg
        /// and the two file names.
        /// </summary>
        private void On_StartTemjin(Object sender, RoutedEventArgs e)
        {
            try
            {
                TemujinGenerator tem = TemujinGenerator.GetAnGeneratorInstance();
                string Preview_Msg = String.Empty;

                if (tem.IsCanInvokeApplication(ref Preview_Msg))
                {
                    // Timeline material blocks this path outright. ExportStart, by contrast, only
                    // needs PoolBarGenerator to allow it.
                    if (m_MainWindow.TimeLineExCount != 0)
                    {
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANNOT_EXPORT_TIMELINE_FILES"),
                            m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    string driveName = DiscExporterHelper.GetDriverName(driverList, cboDrive.SelectedIndex);
                    // The drive name comes from the combo box index looked up in driverList. The
                    // title is m_Title as last set by OnTextChanged or by the disc-info methods.
                    string FileName = m_MainWindow.SaveXmlToFile(
                        TYPE_BDJ, m_Title, MEDIA_FORMAT, String.Empty, driveName, true);
                    string VCEFile = m_MainWindow.SaveVceForTemujin();

                    // DestroyAuthoringServer runs only when the page holds a wrapper.
                    if (m_DiscExporterWrapper != null)
                    {
                        m_MainWindow.DestroyAuthoringServer();
                    }
                    if (m_BurningWindow != null)
                    {
                        m_BurningWindow.NeedClose = true;
                    }
                    m_MainWindow.IsStartTemjin = true;
                    m_MainWindow.Close();

                    tem.InvokeTemujinExcuteForExporter(Preview_Msg, FileName, VCEFile);
                }
                else
                {
                    OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MW-EXP00_RES_19_1"),
                         m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                }
            }
            catch
            { }

        }

        private void OnClickOnOneDisk(Object sender, RoutedEventArgs e)
        {
            // Export waits until the worker has estimated again with the new choice.
            m_OnOneDiscIsSelected = (ckbOnOneDisk.IsChecked == true);
            btnStart.IsEnabled = false;
            m_MainWindow.SetMenuEnable(false);
            InsertDataHandle.Set();
        }

        /// <summary>
        /// Runs the export on the UI thread. Each failed check shows a message and returns. The
        /// finally block sets the outputting wait handle again, so that handle is reset only while
        /// this method runs.
        /// </summary>
        public void ExportStart(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (ExporterAppMgr.CheckIsGuestUser())
                {
                    OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_LIMIT_OF_GUEST_ACCOUNT"),
                        m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                //设置为没有退出【确认】界面
                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Reset();

                #region 判断没有执行导出操作的情况
                // Nothing to burn. The lists are the last snapshot from AddDataForExport, so this
                // returns without a message if no pass has filled them yet.
                if (m_VideoList.Count < 1 && m_MapList.Count < 1)
                {
                    return;
                }
                #endregion

                #region 判断【影片故事】没有安装，却要刻录Timeline制作的vce文件

                // Timeline items can be burned only when PoolBarGenerator reports that its
                // application can be invoked.
                if (m_MainWindow.TimeLineExCount != 0)
                {
                    if (!PoolBarGenerator.IsCanInvokeApplication())
                    {
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANNOT_EXPORT_MOVIESTORY_UNINSTALLED"),
                            m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                }
                #endregion
     
                // SelectDrive gets the combo index. Only the drive-not-found result stops the
                // export; any other result continues.
                if (m_MainWindow.SelectDrive((uint)cboDrive.SelectedIndex) == AuthoringServerResult.ResultErrorDriveNotFound)
                {
                    //无法找到导出驱动器
                    OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_SPECIFIED_DRIVE_NOT_FOUND"),
                        m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                #region 判断当前已经选择的照片是否有超过介质限制
                // More than MAPMAXCOUNT stills are refused: 496 fails and 495 passes.
                if (m_MapList.Count > MAPMAXCOUNT)
                {
                    OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANT_BURN_SO_MANY_STILL_FILES"),
                        m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                #endregion

                #region 判断是否超过PCE的限制
                // CheckTotalVideoTime fills TotalTime, which is formatted into the message when
                // the total is refused.
                ulong TotalTime = 0;
                if (!DiscExporterHelper.CheckTotalVideoTime(m_VideoList, ref TotalTime))
                {
                    String TotalTimeS = String.Format(stringLoader.GetString("EXP_MES_CANT_EXPORT_SO_LONG_FILE"), TotalTime);
                    OnimushaUICommon.MessageBox.Show(TotalTimeS, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                #endregion
                // The registry value "1" selects SetVideoSystem(false) and any other value selects
                // true. SetDiscInfoForWrapper maps the same value to "PAL" and "NTSC".
                string VideoMode = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");
                if (VideoMode == "1")
                {
                    m_DiscExporterWrapper.SetVideoSystem(false);
                }
                else
                {
                    m_DiscExporterWrapper.SetVideoSystem(true);
                }
                // Disc info is pushed before the append check below. If the check changes
                // m_WriteMode to 1, the new mode is sent again once the user confirms.
                SetDiscInfoForWrapper();
                // Only a visible, checked Format button switches the progress window to
                // "FormatIsChecked". The same test runs again after the space dialog, because the
                // append branch may have rewritten WrittingMode through SetDiscInfoForWrapper.
                Boolean isR = rdoFormat.IsChecked == true;
                if (isR && rdoFormat.Visibility == Visibility.Visible)
                {
                    //将鼠标初始化为结束光碟格式化时的状态，待格式化未结束时会显示沙漏状态
                    m_BurningWindow.WrittingMode = "FormatIsChecked";
                }

                #region 判断文件是否存在

                // IsFileAllExist checks video paths only; timeline entries and stills are not
                // tested.
                if (!IsFileAllExist())
                {
                    OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_NOT_FIND_SOURCE_FILES"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                #endregion


                //点【开始】发现是追加内容后，点【取消】则返回
                MediaType mtemp = MediaType.MT_CDROM;
                // For a BD-R the live media status is read again here rather than taken from the
                // combo selection. An appendable disc therefore forces write mode 1 and needs a
                // Yes before the export continues.
                m_MainWindow.GetMediaType(ref mtemp);
                if (MediaType.MT_BDR == mtemp)
                {
                    MediaStatus media = MediaStatus.MS_NOMEDIA;
                    uint capability = 0;
                    m_MainWindow.GetMediaStatus(ref media, ref capability);
                    if (MediaStatus.MS_APPENDABLE == media)
                    {
                        m_WriteMode = 1;
                        m_MainWindow.Activate();
                        if (OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CAUTION_TSUIKI"), m_ApplicationTitle, MessageBoxButton.YesNo,
                        MessageBoxImage.Exclamation, MessageBoxResult.No) == MessageBoxResult.No)
                        {
                            return;
                        }
                        else
                        {
                            // After Yes, the progress window is told not to ask about the BD-R
                            // again. Disc info is sent again so the wrapper gets "Add" instead of
                            // the mode sent earlier.
                            m_BurningWindow.IsNeedConfirmBDR = false;
                            SetDiscInfoForWrapper();
                        }
                    }
                }

                // The space-check dialog is modal, and its IsCancelled and
                // IsNeedDeleteDvrMsTempFile results steer the rest. Owner is set only while the
                // dialog is shown, because the same window object is shown again on later exports.
                m_DiscSpaceCheckingWindow.DiscExportType = discExportType.BDJ_ON_THE_FLY;
                m_DiscSpaceCheckingWindow.Owner = m_MainWindow;
                m_DiscSpaceCheckingWindow.ShowDialog();
                m_DiscSpaceCheckingWindow.Owner = null;

                if (m_DiscSpaceCheckingWindow.IsCancelled)
                {
                    return;
                }
                if (rdoFormat.IsChecked == true && rdoFormat.Visibility == Visibility.Visible)
                {
                    //将鼠标初始化为结束光碟格式化时的状态，待格式化未结束时会显示沙漏状态
                    m_BurningWindow.WrittingMode = "FormatIsChecked";
                }
                // Passes the dialog's IsNeedDeleteDvrMsTempFile choice on to the wrapper.
                m_DiscExporterWrapper.SetNeedDeleteDvrmsMidFile(m_DiscSpaceCheckingWindow.IsNeedDeleteDvrMsTempFile);

                //将数据加入DISCExporter
                AddDataForExport();

                //设置已选中光驱盘符
                m_BurningWindow.SelectedDisc = ((char)((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).driver).ToString();
                //刻录进度窗口
                m_BurningWindow.Owner = m_MainWindow;
                // AddDataForExport has just run under its lock, so the wrapper holds the current
                // lists. The drive letter given to the progress window comes from driverList at
                // the stored index, not from the combo box.
                m_BurningWindow.ShowDialog();
                m_BurningWindow.Owner = null;

            }
            catch
            {
            }
            finally
            {
                //设置为退出【确认】界面
                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Set();
            }

        }
        #endregion
        #region
        /// <summary >
        /// 文本框TITLE TEXTCHANGED时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTextChanged(Object sender, EventArgs e)
        {
            // Keeps m_Title in step with the box and saves the text under "Title" on each change.
            // The wrapper receives the title the next time SetDiscInfoForWrapper runs.
            m_Title = txtTitle.Text;
            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, "Title", txtTitle.Text);
        }


        /// <summary >
        /// 光驱选择变化时，刷新界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void On_SelectChanged(Object sender, RoutedEventArgs e)
        {
            // Handles a new drive choice. It remembers the index and saves the drive letter. When
            // allowed, it refreshes the main window's cached drive and media data for that index,
            // then updates the write-mode controls and wakes the worker.
            try
            {
                #region 如果MainUI还尚未初始化，忽略以下的操作
                //否则光驱初始化失败时会找不到DriverInfoWrapper引发异常
                if (m_MainWindow.DiscWrapperInitialCompleted == false) return ;
                #endregion

                #region 判断是否选择了光驱
                if(cboDrive.SelectedIndex < 0)
                {
                    return;
                }
                #endregion                
                
                //记录当前选择的光驱
                m_SelectedIndexOfCombox = cboDrive.SelectedIndex;

                // The driver code cast to char is the one-character value stored under "Drive".
                // UpdatecboDriveItems compares it the same way to preselect this drive later.
                string driver = ((char)((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).driver).ToString();
                RegisterEditor.Write(OnimushaType.EXPORTER,OnimushaModule.DVD ,"Drive", driver);

                btnStart.IsEnabled = false;
                txtTemujinComment.Visibility = Visibility.Collapsed;
                RavelPart.Visibility = Visibility.Collapsed;
                m_MainWindow.SetMenuEnable(false);

                #region 是否允许更新光驱信息
                // The driver wait handle is only polled, with timeout 0. If it is not signaled, or
                // estimation is not allowed, the cached entries stay as they are and the status
                // below comes from the existing cache.
                if (m_MainWindow.CanEstimateForBdj && this.IsVisible && m_MainWindow.DiscWrapperInitialCompleted
                    && EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne(0, false))
                {
                    // The omit-disc-event timer is stopped and OmitDiscEvent set around
                    // SelectDrive and UpdateMediaInformation. The timer starts again once both
                    // cache entries are replaced.
                    m_MainWindow.OmitDiscEventTimer.Stop();
                    m_MainWindow.OmitDiscEvent = true;

                    m_MainWindow.SelectDrive((uint)m_SelectedIndexOfCombox);
                    m_MainWindow.UpdateMediaInformation();

                    m_MainWindow.OmitDiscEventTimer.Stop();
                    m_MainWindow.OmitDiscEvent = true;

                    //获得光驱的属性
                    DriverInfoWrapper driverInfo = new DriverInfoWrapper();
                    uint capability = 0;
                    // A fresh DriverInfoWrapper copies the name and drive code from the old entry
                    // and takes the current media type. It replaces the entry at the same index,
                    // so DiscDriverList stays aligned with the combo box.
                    driverInfo.dispName = ((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).dispName;
                    driverInfo.driver = ((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).driver;
                    //获得光驱目前的介质信息
                    m_MainWindow.GetMediaType(ref driverInfo.mediaType);
                    //清空光驱的历史信息，再插入获得的属性信息
                    m_MainWindow.DiscDriverList.RemoveAt(m_SelectedIndexOfCombox);
                    m_MainWindow.DiscDriverList.Insert(m_SelectedIndexOfCombox, driverInfo);

                    //临时变量
                    DiscDriverInfo driverInfoForMe = new DiscDriverInfo();
                    // A scale of 1 leaves CalculateRequireSpace's final multiplication unchanged.
                    driverInfoForMe.Scale = 1;

                    #region 光驱介质的各种属性
                    MediaStatus mediaStatus = MediaStatus.MS_NOMEDIA;
                    //光驱的总容量
                    ulong SourceMaxScale = 0;
                    //光驱的已使用空间
                    ulong SourceUsedScale = 0;
                    m_MainWindow.GetMediaStatus(ref mediaStatus, ref capability);
                    m_MainWindow.GetMediaMaxCapacity(ref SourceMaxScale);
                    m_MainWindow.GetMediaUsedSpace(ref SourceUsedScale);

                    // With no medium or an unknown status, the capacity is SIZE_OF_NOMEDIA instead
                    // of the drive's report. The bar therefore still has a nonzero total to divide
                    // by.
                    if (mediaStatus == MediaStatus.MS_NOMEDIA || mediaStatus == MediaStatus.MS_UNKNOWN)
                    {
                        driverInfoForMe.MediaMaxCapacity = SIZE_OF_NOMEDIA;
                    }
                    else
                    {
                        driverInfoForMe.MediaMaxCapacity = SourceMaxScale;
                    }
                    driverInfoForMe.MediaUsedSpace = SourceUsedScale;
                    driverInfoForMe.NewMediaStatus = mediaStatus;
                    
                    #endregion

                    //清空光驱的历史信息，再插入获得的属性信息
                    m_MainWindow.MediaStatusArryList.RemoveAt(m_SelectedIndexOfCombox);
                    // MediaStatusArryList is kept index-aligned with DiscDriverList, and
                    // CalculateRequireSpace reads this entry back by the same index.
                    m_MainWindow.MediaStatusArryList.Insert(m_SelectedIndexOfCombox, driverInfoForMe);
                    m_MainWindow.OmitDiscEventTimer.Start();
                }
                #endregion
                // Read from the cache whether or not the cache was just refreshed above.
                MediaStatus realStatus = MediaStatus.MS_UNKNOWN;
                realStatus = ((DiscDriverInfo)m_MainWindow.MediaStatusArryList[m_SelectedIndexOfCombox]).NewMediaStatus;
                TryToComboxSelectChanged(realStatus);
                // Waking the worker recomputes the estimate for the new drive; Start stays off
                // until RefreshSpace decides.
                InsertDataHandle.Set();
            }
            catch
            {

            }
        }

        /// <summary >
        /// START按键是否允许
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_MainWindow_ExportButtonEnable(object sender, MainUI.ExportButtonEnableEventArgs e)
        {
            // Acts only on a visible, fully initialized page. An enable request does not turn
            // Start on directly; it triggers a new estimate whose refresh applies the size and
            // list checks. A disable request turns Start, the menu and the comment off at once.
            try
            {
                if (this.IsVisible && m_UIInitialCompleted)
                {
                    if (e.isEnable)
                    {
                        InsertDataHandle.Set();
                    }
                    else
                    {
                        btnStart.IsEnabled = false;
                        txtTemujinComment.Visibility = Visibility.Collapsed;
                        RavelPart.Visibility = Visibility.Collapsed;
                        m_MainWindow.SetMenuEnable(false);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary >
        /// 响应更新光驱列表事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_MainWindow_GetDriverListEvent(object sender, EventArgs e)
        {
            try
            {
                // Takes the main window's current list and rebuilds the combo box.
                // UpdatecboDriveItems posts itself to the UI thread when raised from another
                // thread.
                driverList = m_MainWindow.DiscDriverList;
                UpdatecboDriveItems();
            }
            catch
            { }
        }

        /// <summary >
        /// 响应新加素材事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_MainWindow_exporterMaterial(object sender, EventArgs e)
        {
            // New material makes the current estimate stale, so Start is turned off and the worker
            // woken. A hidden page ignores the event and estimates again from OnLoaded.
            if (this.IsVisible)
            {
                try
                {
                    btnStart.IsEnabled = false;
                    txtTemujinComment.Visibility = Visibility.Collapsed;
                    RavelPart.Visibility = Visibility.Collapsed;
                    m_MainWindow.SetMenuEnable(false);
                    InsertDataHandle.Set();
                }
                catch
                { }

            }

        }

        /// <summary>
        /// After a disc leaves a drive, updates the display name of the entry whose driver code
        /// matches. Only the first match is changed.
        /// </summary>
        public void DiskEject(sbyte driver)
        {
            try
            {
                driverList = m_MainWindow.DiscDriverList;

                for (int i = 0; i < driverList.Count; i++)
                {
                    if (((DriverInfoWrapper)driverList[i]).driver == driver)
                    {
                        // The selected index is put back after the item text is replaced, so the
                        // same row stays selected.
                        int temp = cboDrive.SelectedIndex;
                        string disPlay = "";
                        m_MainWindow.GetDirveDisplayName(driver, ref disPlay);
                        cboDrive.Items[i] = disPlay;
                        cboDrive.SelectedIndex = temp;
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as DiskEject, for a disc that arrives. Neither method wakes the worker itself.
        /// </summary>
        public void DiskInsert(sbyte driver)
        {
            try
            {
                driverList = m_MainWindow.DiscDriverList;

                for (int i = 0; i < driverList.Count; i++)
                {
                    if (((DriverInfoWrapper)driverList[i]).driver == driver)
                    {
                        int temp = cboDrive.SelectedIndex;
                        string disPlay = "";
                        m_MainWindow.GetDirveDisplayName(driver, ref disPlay);
                        cboDrive.Items[i] = disPlay;
                        cboDrive.SelectedIndex = temp;
                        break;
                    }
                }
            }
            catch
            {
            }
        }


        #endregion
        #region 线程体
        /// <summary >
        /// 数据加载线程体
        /// </summary>
        public void AddDataThread()
        {
            // Worker loop. It blocks until InsertDataHandle is set, then makes one pass: rebuild
            // the lists, estimate the size, refresh the bar. leavehandle is checked after the wake
            // and between the steps, so a stop request ends the loop before the next step starts.
            try
            {
                while (true)
                {
                    // A timeout of -1 waits without limit. The handle is manual-reset, so it stays
                    // signaled until the Reset below.
                    if (InsertDataHandle.WaitOne(-1, true))
                    {
                        //退出线程
                        if (leavehandle.WaitOne(0, true))
                        {
                            break;
                        }
                        // Resetting before the work, not after, means a Set from the UI during the
                        // pass leaves the handle signaled and causes one more pass. A change made
                        // mid-estimate is therefore not lost.
                        InsertDataHandle.Reset();
                        // Without initialization or without drives, the wake is used up with no
                        // work. UpdateUIWhenInitailEnd sets the handle again once the flag turns
                        // true.
                        if (m_UIInitialCompleted && cboDrive.Items.Count > 0)
                        {
                            AddDataForExport();
                            //退出线程
                            if (leavehandle.WaitOne(0, true))
                            {
                                break;
                            }
                            CalculateRequireSpace();
                            //退出线程
                            if (leavehandle.WaitOne(0, true))
                            {
                                break;
                            }
                            // RefreshSpace marshals itself onto the UI thread. This worker only
                            // touches UI state through it.
                            RefreshSpace();
                        }
                    }
                }
            }
            catch
            {

            }

        }
        /// <summary>
        /// Called when the main window's disc setup finishes. It connects the page to the main
        /// window's progress window, space-check window and exporter wrapper, sets Format mode,
        /// sends disc info, and only then lets the worker run.
        /// </summary>
        public void UpdateUIWhenInitailEnd()
        {
            try
            {

                // The flag stays false while the references below are assigned, so any worker pass
                // in that window is skipped.
                m_UIInitialCompleted = false;
                if (m_MainWindow.MenuOutOutEnable)
                {
                    //选中对象为空
                    if (m_VideoList.Count < 1 && m_MapList.Count < 1)
                    {
                        btnStart.IsEnabled = false;
                        txtTemujinComment.Visibility = Visibility.Collapsed;
                        RavelPart.Visibility = Visibility.Collapsed;
                        m_MainWindow.SetMenuEnable(false);
                    }
                }
                try
                {
                    // If the drive list could not be obtained, the cover is shown and the flag
                    // stays false, so the worker does no estimating until a later successful call.
                    if (m_MainWindow.GetDriverListResult != AuthoringServerResult.ResultSucess)
                    {
                        SetGridCover();
                        return;
                    }
                    m_BurningWindow = m_MainWindow.BurningWindow;
                    m_DiscSpaceCheckingWindow = m_MainWindow.DiscSpaceCheckingWindow;
                    m_DiscExporterWrapper = m_MainWindow.DiscExporterWrapper;

                    m_BurningWindow.WorkType = fileConvertType.FCT_PS_EXPORT_BDAV;
                    m_BurningWindow.WrittingMode = MEDIA_FORMAT;
                    SetDiscInfoForWrapper();
                    // Set only after SetDiscInfoForWrapper, so the first worker pass finds disc
                    // info already sent.
                    m_UIInitialCompleted = true;
                    InsertDataHandle.Set();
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
        /// Redraws the space bar from the fields the worker computed. Called from the worker, it
        /// re-enters itself through Dispatcher.Invoke, which blocks the worker until the UI thread
        /// is idle and has run it.
        /// </summary>
        public void RefreshSpace()
        {
            try
            {
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle,
                       new UpdateRefreshSpaceShow(RefreshSpace));

                    return;
                }
                UpdateShowByState();
                
                #region 对写入介质的情况
                // With MenuOutOutEnable off, Start goes off whatever the bar shows. With it on, an
                // empty selection also turns Start off; otherwise the bar method called through
                // UpdateShowByState has already decided.
                if (m_MainWindow.MenuOutOutEnable)
                {
                    if (m_VideoList.Count < 1 && m_MapList.Count < 1)
                    {
                        btnStart.IsEnabled = false;
                        txtTemujinComment.Visibility = Visibility.Collapsed;
                        RavelPart.Visibility = Visibility.Collapsed;
                        m_MainWindow.SetMenuEnable(false);
                    }
                }
                else
                {
                    btnStart.IsEnabled = false;
                    txtTemujinComment.Visibility = Visibility.Collapsed;
                    RavelPart.Visibility = Visibility.Collapsed;
                    m_MainWindow.SetMenuEnable(false);
                }
                #endregion

            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows the cover, moving to the UI thread with a blocking Invoke when called from another
        /// thread.
        /// </summary>
        public void SetGridCover()
        {
            try
            {
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle,
                        new UpdateSetGridCover(SetGridCover));

                    return;
                }

                gridCover.Visibility = Visibility.Visible;
            }
            catch
            {
            }
        }
        #endregion
        #region 工具
        /// <summary>
        /// Rebuilds the drive combo box from driverList. Unlike the other dispatcher-bound methods,
        /// it posts with BeginInvoke and returns at once.
        /// </summary>
        public void UpdatecboDriveItems()
        {
            try
            {
                #region 界面能够启动
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
                        new UpdatecboDriveItemsInitailCompleted(UpdatecboDriveItems));
                    return;
                }
                #endregion

                #region 没有找到光驱设备的提示
                cboDrive.Items.Clear();
                // With no drives, the message appears only if the page is visible, the cover is
                // not already up, and no message box with this title is open, so repeated list
                // events do not stack boxes. The cover then stays visible.
                if (driverList.Count == 0)
                {
                    if (this.IsVisible && gridCover.Visibility != Visibility.Visible 
                        && !OnimushaUICommon.MessageBox.Existed(m_ApplicationTitle))
                    {
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_SPECIFIED_DRIVE_NOT_FOUND"), 
                            m_ApplicationTitle,MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    gridCover.Visibility = Visibility.Visible;
                }
                #endregion
                else
                {
                    #region 更新光驱列表显示
                    // Example: the registry holds "E" and the drives are D and E; the loop adds
                    // both display names and selects index 1.
                    string d_driver = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, "Drive");
                    for (int i = 0; i < driverList.Count; i++)
                    {
                        string disPlay = "";
                        m_MainWindow.GetDirveDisplayName(((DriverInfoWrapper)driverList[i]).driver, ref disPlay);
                        cboDrive.Items.Add(disPlay);

                        //驱动器信息里有和注册表中记录的驱动器相同的，选中该驱动器
                        if (d_driver == ((char)((DriverInfoWrapper)driverList[i]).driver).ToString())
                        {
                            cboDrive.SelectedIndex = i;
                        }
                    }

                    // If nothing matched, the first drive is chosen.
                    if (cboDrive.SelectedItem == null)
                    {
                        //若注册表没有记录到正确的驱动器，则选择第一个驱动器
                        cboDrive.SelectedIndex = 0;
                    }
                    #endregion

                    #region 光驱检测完毕，关闭遮照图标
                    gridCover.Visibility = Visibility.Hidden;
                    #endregion
                }
            }
            catch
            {

            }
        }

        /// <summary >
        /// 计算所需空间大小
        /// </summary>
        private void CalculateRequireSpace()
        {
            // Worker step that fills m_MediaMaxCapacity, m_MediaUsedSpace, m_Scale and
            // m_MediaRequireSpace. m_SelectedIndexOfCombox must point into MediaStatusArryList;
            // with the initial -1 the lookup throws, and the catch leaves the fields as they were.
            try
            {
                //获得驱动器已用空间信息
                DiscDriverInfo ReceiveDriverInfo =(DiscDriverInfo) m_MainWindow.MediaStatusArryList[m_SelectedIndexOfCombox];
                
                //获得文件最大值
                m_MediaMaxCapacity = ReceiveDriverInfo.MediaMaxCapacity;
                m_Scale = ReceiveDriverInfo.Scale;

                
                //获得已用使用值
                m_MediaUsedSpace = ReceiveDriverInfo.MediaUsedSpace;

                // With no material the requirement is first set to 0; the estimate below can still
                // replace it when estimation is allowed.
                if (m_VideoList.Count < 1 && m_MapList.Count < 1)
                {
                    m_MediaRequireSpace = 0;
                }

                m_BurningWindow = m_MainWindow.BurningWindow;

                {
                    // Estimation runs only when the main window allows it and the progress window
                    // is hidden; otherwise m_MediaRequireSpace keeps its previous value.
                    // SetDiscInfoForWrapper runs first, so the estimate uses the current write
                    // mode and title.
                    if (m_MainWindow.CanEstimateForBdj && m_BurningWindow.IsVisible == false )
                    {
                        //需要评估的素材到DISCEXPORTER
                        SetDiscInfoForWrapper();
                        if (m_OnOneDiscIsSelected)
                        {
                            // In one-disc mode, an estimate above capacity is capped at capacity
                            // when the wrapper reports that room is enough. Example: estimate
                            // 26,000,000,000 with capacity 25,000,000,000 and m_RoomIsEnough true
                            // gives 25,000,000,000.
                            if (!m_DiscExporterWrapper.EstimateVirtualImageSize(
                             discEstimateType.BDJ_ON_THE_FLY, ref m_MediaRequireSpace, ref m_RoomIsEnough))
                            {
                                //重置为估算失败的状态
                                m_MediaRequireSpace = 0;
                            }
                            else if (m_MediaRequireSpace > m_MediaMaxCapacity && m_RoomIsEnough)
                            {
                                m_MediaRequireSpace = m_MediaMaxCapacity;
                            }
                        }
                        else
                        {
                            // Otherwise the estimate is used as returned. A failed estimate
                            // becomes 0, which the bar methods treat as nothing to burn, so Start
                            // stays off.
                            if (!m_DiscExporterWrapper.EstimateVirtualImageSize(discEstimateType.BDJ_ON_THE_FLY,
                                ref m_MediaRequireSpace, ref m_RoomIsEnough))
                            {
                                //重置为估算失败的状态
                                m_MediaRequireSpace = 0;
                            }
                        }
                    }
                }
                // Applies the drive's scale; with the Scale of 1 stored by On_SelectChanged,
                // 4,000,000,000 stays 4,000,000,000. The double product is truncated back to a
                // ulong.
                m_MediaRequireSpace = (ulong)(m_MediaRequireSpace * m_Scale);
            }
            catch
            {

            }

        }

        /// <summary >
        /// 光驱变化时刷新界面
        /// </summary>
        /// <param name="MediaStatus"></param>
        public void ComboxSelectChanged(MediaStatus MediaStatus)
        {
            // Sets m_WriteMode and m_isMustAdd from the media status and the cached media type of
            // the selected drive. It shows the Format and Add radio buttons only where both
            // choices apply.
            try
            {
                m_isMustAdd = false;
                // Format or add choices appear only for complete rewritable media. The outer test
                // can pass for pre-recorded media, but the inner test still requires a BD-RE, the
                // rewritable disc this page writes; the status never says complete and rewritable
                // at once.
                if ( MediaStatus == MediaStatus.MS_COMPLETE
                      || ((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).mediaType == MediaType.MT_DVDROM)
                {
                    if (((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).mediaType == MediaType.MT_BDRE)
                    {
                        NoMeaning.Visibility = Visibility.Collapsed;
                        rdoAdd.Visibility = Visibility.Visible;
                        rdoFormat.Visibility = Visibility.Visible;
                        //根据选择项目更改写入模式
                        if (rdoFormat.IsChecked == true)
                        {
                            m_WriteMode = 0;
                        }
                        else if (rdoAdd.IsChecked == true)
                        {
                            m_WriteMode = 1;
                        }
                    }
                    else
                    {
                        // Complete media of another type: Format is the only mode and the choice
                        // stays hidden.
                        m_WriteMode = 0;
                        NoMeaning.Visibility = Visibility.Hidden;
                        rdoAdd.Visibility = Visibility.Collapsed;
                        rdoFormat.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // A status other than complete on a non-DVD-ROM type: the choice is hidden and
                    // Format assumed, except in the appendable BD-R case below.
                    m_WriteMode = 0;
                    NoMeaning.Visibility = Visibility.Hidden;
                    rdoAdd.Visibility = Visibility.Collapsed;
                    rdoFormat.Visibility = Visibility.Collapsed;

                    //可追加的BD-R光碟只能追加写入
                    if (((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).mediaType == MediaType.MT_BDR
                     && MediaStatus == MediaStatus.MS_APPENDABLE)
                    {
                        // An appendable BD-R can only be appended to. m_isMustAdd makes
                        // UpdateShowByState draw the used-plus-required bar, and mode 1 makes
                        // SetDiscInfoForWrapper send "Add".
                        m_isMustAdd = true;
                        m_WriteMode = 1;
                    }
                }
            }

            catch
            {

            }
        }

        /// <summary>
        /// Calls ComboxSelectChanged directly on the UI thread; otherwise runs it through the
        /// dispatcher with a blocking Invoke, passing the status as the argument.
        /// </summary>
        public void TryToComboxSelectChanged(MediaStatus MediaStatus)
        {
            if (this.Dispatcher.CheckAccess())
            {
                ComboxSelectChanged(MediaStatus);
                return;
            }
            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle,
                new UpdateComboxSelectChanged(ComboxSelectChanged),
                MediaStatus);
        }

        /// <summary>
        /// Switches m_WriteMode and wakes the worker. The worker's SetDiscInfoForWrapper then gives
        /// the wrapper the new mode before it estimates again.
        /// </summary>
        private void OnSelectAdd(Object sender, RoutedEventArgs e)
        {
            try
            {
                m_WriteMode = 1;

                m_BurningWindow.WorkType = fileConvertType.FCT_PS_EXPORT_BDAV;
                InsertDataHandle.Set();
            }
            catch
            { }
        }

        /// <summary>
        /// Format counterpart of OnSelectAdd: mode 0, then a new estimate.
        /// </summary>
        private void OnSelectFormat(Object sender, RoutedEventArgs e)
        {
            try
            {
                m_WriteMode = 0;
                m_BurningWindow.WorkType = fileConvertType.FCT_PS_EXPORT_BDAV;
                InsertDataHandle.Set();
            }
            catch
            { }
        }

        /// <summary>
        /// Picks the bar style: the add view when appending is forced or the visible Add button is
        /// checked, the plain view otherwise. Nothing is redrawn when used space exceeds capacity.
        /// </summary>
        private void UpdateShowByState()
        {
            try
            {
                if (m_MediaUsedSpace <= m_MediaMaxCapacity)
                {
                    if (m_isMustAdd)
                    {
                        RefreshSpaceShowAdd();
                    }
                    else if (rdoAdd.IsChecked == true && rdoAdd.Visibility == Visibility.Visible)
                    {
                        //手动添加
                        RefreshSpaceShowAdd();
                    }
                    else
                    {
                        RefreshSpaceShow();
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Start comes on only with at least one video; stills alone keep it off here. With videos
        /// it also needs CanSetStart and the Java module. If those fail while MenuOutOutEnable is
        /// on, the current state is left unchanged.
        /// </summary>
        public void SetStartButtonTrue()
        {
            if (m_MainWindow.MenuOutOutEnable)
            {
                if (m_VideoList.Count < 1)
                {
                    btnStart.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                    return;
                }
                if (m_MainWindow.CanSetStart && !m_MainWindow.JavaModuleNotInstalled)
                {
                    btnStart.IsEnabled = true;
                    m_MainWindow.SetMenuEnable(true);
                } 
            }
            else
            {
                btnStart.IsEnabled = false;
                m_MainWindow.SetMenuEnable(false);
            }
        }

        /// <summary >
        /// 获取添加模式的大小单位
        /// </summary>
        /// <returns></returns>
        private string GetAddUnit()
        {
            // Picks one unit for all three numbers: GB if any of them reaches 1,000,000,000, else
            // MB if any reaches 1,000,000, else KB. Example: used 0, required 500,000,000 and
            // capacity 800,000,000 give MB.
            try
            {
                if (m_MediaUsedSpace >= ONE_GB || m_MediaRequireSpace >= ONE_GB || m_MediaMaxCapacity >= ONE_GB)
                {
                    return "GB";
                }
                else if (m_MediaUsedSpace >= ONE_MB || m_MediaRequireSpace >= ONE_MB || m_MediaMaxCapacity >= ONE_MB)
                {
                    return "MB";
                }
                else
                {
                    return "KB";
                }
            }
            catch
            {
            }
            return "GB";
        }

        /// <summary >
        /// 添加模式下的界面进度条显示
        /// </summary>
        private void RefreshSpaceShowAdd()
        {
            // Add-mode bar: three star-sized columns for space already used, space this export
            // needs, and what is left, plus the text "used + required / capacity".
            try
            {
                if (m_MediaUsedSpace <= m_MediaMaxCapacity)
                {
                    double MediaUsedRadio = 0;
                    double MediaRequireRadio = 0;
                    double MediaIdleRadio = 0;
                    // This branch needs free space and a nonzero capacity; a full disc or a zero
                    // capacity goes to the all-red branch below.
                    if (m_MediaUsedSpace < m_MediaMaxCapacity && m_MediaMaxCapacity != 0)
                    {
                        MediaUsedRadio = (double)m_MediaUsedSpace / (double)m_MediaMaxCapacity;
                        //若所需的值超过了磁盘的容量则将显示改为为红色
                        if ((m_MediaUsedSpace + m_MediaRequireSpace) >= m_MediaMaxCapacity)
                        {
                            // The export would not fit, so the required column takes the rest of
                            // the bar. Example: used 20,000,000,000 of 25,000,000,000 with
                            // 6,000,000,000 required gives 0.8 used, 0.2 required, 0 idle, all
                            // red, and Start off.
                            MediaRequireRadio = 1 - MediaUsedRadio;
                            Bar_Fill_Orange.Fill = Bar_Fill_Red;
                            Bar_Stroke_Orange.Fill = Bar_Stroke_Red;
                            Bar_Fill2.Fill = Bar_Fill_Red;
                            Bar_Stroke2.Fill = Bar_Stroke_Red;
                            btnStart.IsEnabled = false;
                            txtTemujinComment.Visibility = Visibility.Collapsed;
                            RavelPart.Visibility = Visibility.Collapsed;
                            m_MainWindow.SetMenuEnable(false);
                        }
                        else
                        {
                            // The export fits. Example: used 5,000,000,000, required 4,000,000,000
                            // and capacity 25,000,000,000 give 0.2 used, 0.16 required and 0.64
                            // idle, drawn with the normal brushes.
                            MediaRequireRadio = (double)m_MediaRequireSpace / (double)m_MediaMaxCapacity;
                            Bar_Fill_Orange.Fill = brushRequireFill;
                            Bar_Stroke_Orange.Fill = brushRequireStroke;
                            Bar_Fill2.Fill = brushUsedFill;
                            Bar_Stroke2.Fill = brushUsedStroke;
                            // A zero requirement keeps Start off, as after a failed estimate or an
                            // empty selection.
                            if (m_MediaRequireSpace==0)
                            {
                                btnStart.IsEnabled = false;
                                txtTemujinComment.Visibility = Visibility.Collapsed;
                                RavelPart.Visibility = Visibility.Collapsed;
                                m_MainWindow.SetMenuEnable(false);
                            }
                            else
                            {
                                // If the lists differ in length from the main window's
                                // collections, the estimate belongs to an older selection. Start
                                // stays off until a worker pass catches up.
                                if (m_VideoList.Count != m_MainWindow.VideoCollection.Count
                                    || m_MapList.Count != m_MainWindow.ImageCollection.Count)
                                {
                                    btnStart.IsEnabled = false;
                                    txtTemujinComment.Visibility = Visibility.Collapsed;
                                    RavelPart.Visibility = Visibility.Collapsed;
                                    m_MainWindow.SetMenuEnable(false);
                                }
                                else
                                {
                                    if (!DiscDetailSettingDLL.TemujinGenerator.IsCanInvokeApplication())
                                    {
                                        txtTemujinComment.Visibility = Visibility.Collapsed;
                                        RavelPart.Visibility = Visibility.Collapsed;
                                    }
                                    // Start and the menu come on only when CanSetStart is true and
                                    // the Java module is installed. The comment and RavelPart
                                    // follow CanSetStart.
                                    if (m_MainWindow.CanSetStart)
                                    {
                                        txtTemujinComment.Visibility = Visibility.Visible;
                                        RavelPart.Visibility = Visibility.Visible;
                                        if (!m_MainWindow.JavaModuleNotInstalled)
                                        {
                                            btnStart.IsEnabled = true;
                                            m_MainWindow.SetMenuEnable(true);
                                        }
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        // No free space or zero capacity: the used column fills the bar and Start
                        // is off.
                        MediaUsedRadio = 1;
                        Bar_Fill_Orange.Fill = Bar_Fill_Red;
                        Bar_Stroke_Orange.Fill = Bar_Stroke_Red;
                        Bar_Fill2.Fill = Bar_Fill_Red;
                        Bar_Stroke2.Fill = Bar_Stroke_Red;
                        btnStart.IsEnabled = false;
                        txtTemujinComment.Visibility = Visibility.Collapsed;
                        RavelPart.Visibility = Visibility.Collapsed;
                        m_MainWindow.SetMenuEnable(false);
                    }
                    // The idle share is what remains, so the three ratios add up to 1; in the red
                    // branches the idle share comes out 0.
                    MediaIdleRadio = 1 - MediaUsedRadio - MediaRequireRadio;
                    string unit = GetAddUnit();
                    // With the fitting example above, the text after the m_UsingRang prefix reads
                    // "5.0 + 4.0 / 25.0 GB".
                    txtUsedSpace.Text = m_UsingRang + " " + ChangeSpaceToString(m_MediaUsedSpace, unit) + " + " +
                        ChangeSpaceToString(m_MediaRequireSpace, unit) + " / " + ChangeSpaceToString(m_MediaMaxCapacity, unit) + " " + unit;
                    grdUsedSpace.ColumnDefinitions[0].Width = new GridLength(MediaUsedRadio, GridUnitType.Star);
                    grdUsedSpace.ColumnDefinitions[1].Width = new GridLength(MediaRequireRadio, GridUnitType.Star);
                    grdUsedSpace.ColumnDefinitions[2].Width = new GridLength(MediaIdleRadio, GridUnitType.Star);
                }
            }
            catch
            { }
        }

        /// <summary >
        /// 非添加模式下的界面进度条显示
        /// </summary>
        private void RefreshSpaceShow()
        {
            // Plain bar: the used column stays at zero and m_MediaUsedSpace is neither drawn nor
            // printed. Only the required share and the idle rest appear.
            try
            {
                if (m_MediaUsedSpace <= m_MediaMaxCapacity)
                {
                    double MediaUsedRadio = 0;
                    double MediaRequireRadio = 0;
                    double MediaIdleRadio = 0;

                    // Example: 12,000,000,000 required of 25,000,000,000 gives 0.48 required and
                    // 0.52 idle, with the text "12.0 / 25.0 GB". A requirement equal to or above
                    // capacity goes to the red branch.
                    if (m_MediaRequireSpace < m_MediaMaxCapacity && m_MediaMaxCapacity != 0)
                    {
                        MediaRequireRadio = (double)m_MediaRequireSpace / (double)m_MediaMaxCapacity;

                        Bar_Fill_Orange.Fill = brushRequireFill;
                        Bar_Stroke_Orange.Fill = brushRequireStroke;
                        Bar_Fill2.Fill = brushUsedFill;
                        Bar_Stroke2.Fill = brushUsedStroke;
                        if (m_MediaRequireSpace==0)
                        {
                            btnStart.IsEnabled = false;
                            txtTemujinComment.Visibility = Visibility.Collapsed;
                            RavelPart.Visibility = Visibility.Collapsed;
                            m_MainWindow.SetMenuEnable(false);
                        }
                        else
                        {
                            if (m_VideoList.Count != m_MainWindow.VideoCollection.Count
                                || m_MapList.Count != m_MainWindow.ImageCollection.Count)
                            {
                                btnStart.IsEnabled = false;
                                txtTemujinComment.Visibility = Visibility.Collapsed;
                                RavelPart.Visibility = Visibility.Collapsed;
                                m_MainWindow.SetMenuEnable(false);
                            }
                            else
                            {
                                if (!DiscDetailSettingDLL.TemujinGenerator.IsCanInvokeApplication())
                                {
                                    txtTemujinComment.Visibility = Visibility.Collapsed;
                                    RavelPart.Visibility = Visibility.Collapsed;
                                }
                                if (m_MainWindow.CanSetStart)
                                {
                                    txtTemujinComment.Visibility = Visibility.Visible;
                                    RavelPart.Visibility = Visibility.Visible;
                                    if (!m_MainWindow.JavaModuleNotInstalled)
                                    {
                                        btnStart.IsEnabled = true;
                                        m_MainWindow.SetMenuEnable(true);
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        // Red branch: the required column fills the bar and Start is off.
                        MediaRequireRadio = 1;
                        Bar_Fill_Orange.Fill = Bar_Fill_Red;
                        Bar_Stroke_Orange.Fill = Bar_Stroke_Red;
                        Bar_Fill2.Fill = Bar_Fill_Red;
                        Bar_Stroke2.Fill = Bar_Stroke_Red;
                        btnStart.IsEnabled = false;
                        txtTemujinComment.Visibility = Visibility.Collapsed;
                        RavelPart.Visibility = Visibility.Collapsed;
                        m_MainWindow.SetMenuEnable(false);
                    }
                    MediaIdleRadio = 1 - MediaUsedRadio - MediaRequireRadio;
                    // GetOtherUnit ignores used space, in line with the text, which shows only the
                    // required space and the capacity.
                    string unit = GetOtherUnit();
                    txtUsedSpace.Text = m_UsingRang + " " + ChangeSpaceToString(m_MediaRequireSpace, unit)
                        + " / " + ChangeSpaceToString(m_MediaMaxCapacity, unit) + " " + unit;
                    grdUsedSpace.ColumnDefinitions[0].Width = new GridLength(MediaUsedRadio, GridUnitType.Star);
                    grdUsedSpace.ColumnDefinitions[1].Width = new GridLength(MediaRequireRadio, GridUnitType.Star);
                    grdUsedSpace.ColumnDefinitions[2].Width = new GridLength(MediaIdleRadio, GridUnitType.Star);
                }
            }
            catch
            { }
        }

        /// <summary >
        /// 获取空间大小字符串
        /// </summary>
        /// <param name="mediaSpace"></param>
        /// <returns></returns>
        private string ChangeSpaceToString(ulong mediaSpace, string unit)
        {
            // Formats a byte count in decimal units (1 GB = 1,000,000,000). It keeps one decimal,
            // or a whole number for KB values from 1,000 up. Example: 4,560,000,000 with GB gives
            // "4.6". A unit other than the three returns an empty string.
            try
            {
                #region 计算显示值时采用四舍五入
                string mediaSpaceString = "";
                double spaceValue = 0.0;
                if (unit == "GB")
                {
                    spaceValue = mediaSpace / (double)ONE_GB;
                    // Math.Round without a mode sends a midpoint to the even digit, so
                    // 1,250,000,000 bytes shows "1.2".
                    spaceValue = Math.Round(spaceValue, 1);
                    mediaSpaceString = String.Format("{0:f1}", spaceValue);
                }
                else if (unit == "MB")
                {
                    spaceValue = mediaSpace / (double)ONE_MB;
                    spaceValue = Math.Round(spaceValue, 1);
                    mediaSpaceString = String.Format("{0:f1}", spaceValue);
                }
                else if (unit == "KB")
                {
                    // Example: 1,499 bytes gives "1", and 500 gives "0.5".
                    if (mediaSpace >= ONE_KB)
                    {
                        spaceValue = mediaSpace / (double)ONE_KB;
                        spaceValue = Math.Round(spaceValue, 0);
                        mediaSpaceString = String.Format("{0:f0}", spaceValue);
                    }
                    else
                    {
                        spaceValue = mediaSpace / (double)ONE_KB;
                        spaceValue = Math.Round(spaceValue, 1);
                        mediaSpaceString = String.Format("{0:f1}", spaceValue);

                    }
                }
                return mediaSpaceString;
                #endregion
            }
            catch
            { }
            return "1.0";
        }

        /// <summary >
        /// 获取空间大小字符串
        /// </summary>
        /// <param name="mediaSpace"></param>
        /// <returns></returns>
        private string ChangeFileSpaceToString(ulong mediaSpace, string unit)
        {
            // Same job in binary units (1 GB = 1,073,741,824) with integer arithmetic. The value
            // times ten is divided, and a doubled remainder at least equal to the divisor rounds
            // up. Example: 1,610,612,736 bytes gives 15 tenths, "1.5"; 1,100,000,000 gives 10 with
            // too small a remainder, "1.0". The result holds while mediaSpace * 10 fits in a
            // ulong.
            try
            {
                string mediaSpaceString = "";
                ulong sender = 0; ulong number = 0; ;
                if (unit == "GB")
                {
                    number = (mediaSpace * 10) / ONE_GB_FILE;
                    sender = (mediaSpace * 10) % ONE_GB_FILE;
                    if ((sender * 2) >= ONE_GB_FILE)
                    {
                        number = number + 1;
                    }
                    mediaSpaceString = String.Format("{0:f1}", (number / 10.0));
                }
                else if (unit == "MB")
                {
                    number = (mediaSpace * 10) / ONE_MB_FILE;
                    sender = (mediaSpace * 10) % ONE_MB_FILE;
                    if ((sender * 2) >= ONE_MB_FILE)
                    {
                        number = number + 1;
                    }
                    mediaSpaceString = String.Format("{0:f1}", (number / 10.0));
                }
                else if (unit == "KB")
                {
                    if (mediaSpace >= ONE_KB_FILE)
                    {
                        // KB values from 1,024 up are shown whole: 1,536 bytes leaves remainder
                        // 512, doubled 1,024, which rounds 1 up to "2".
                        number = (mediaSpace) / ONE_KB_FILE;
                        sender = mediaSpace % ONE_KB_FILE;
                        if ((sender * 2) >= ONE_KB_FILE)
                        {
                            number = number + 1;
                        }
                        mediaSpaceString = String.Format("{0:D}", number);
                    }
                    else
                    {
                        // Below 1,024 one decimal is kept: 512 bytes gives 5 tenths, "0.5".
                        number = (mediaSpace * 10) / ONE_KB_FILE;
                        sender = (mediaSpace * 10) % ONE_KB_FILE;
                        if ((sender * 2) >= ONE_KB_FILE)
                        {
                            number = number + 1;
                        }
                        mediaSpaceString = String.Format("{0:f1}", (number / 10.0));
                    }
                }
                return mediaSpaceString;
            }
            catch
            { }
            return "1.0";
        }

        /// <summary >
        /// 获取非添加模式大小单位
        /// </summary>
        /// <returns></returns>
        private string GetOtherUnit()
        {
            // Unit for the plain view: GB if the required space or the capacity reaches
            // 1,000,000,000, else MB at 1,000,000, else KB.
            if (m_MediaRequireSpace >= ONE_GB || m_MediaMaxCapacity >= ONE_GB)
            {
                return "GB";
            }
            else if (m_MediaRequireSpace >= ONE_MB || m_MediaMaxCapacity >= ONE_MB)
            {
                return "MB";
            }

            return "KB";
        }

        /// <summary >
        /// 判断是否所有文件都存在
        /// </summary>
        /// <returns></returns>
        private bool IsFileAllExist()
        {
            // Tests video paths only and skips timeline entries; stills are not tested. An empty
            // list returns true.
            for (int num = 0; num < m_VideoList.Count; num++)
            {
                if (!(m_VideoList[num] as videoData).bDrpTimelineEx &&
                    !File.Exists((m_VideoList[num] as videoData).fileName))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
        #region 数据加载
        /// <summary >
        /// 将数据加入DISCEXPORT
        /// </summary>
        private void AddDataForExport()
        {
            // Rebuilds m_VideoList and m_MapList from the main window's collections and pushes
            // them to the wrapper. The lock keeps the worker and ExportStart from rebuilding at
            // the same time.
            lock (m_AddDataLock)
            try
            {
                // While the progress window is showing, the lists and the wrapper's data are left
                // as they are.
                if (m_BurningWindow.IsVisible)
                {
                    return;
                }
                // The lists are rebuilt from scratch each call, so their counts match the
                // collections at that moment; the bar methods compare those counts.
                m_VideoList.Clear();
                m_MapList.Clear();
                //加载视频列表
                for (int i = 0; i < m_MainWindow.VideoCollection.Count; i++)
                {
                    JALNOTIAVideoInfo videoTempInfo = m_MainWindow.VideoCollection[i];
                    videoData vData = new videoData();
                    // Fallbacks: a missing title uses Name, a missing recording date uses
                    // ChangeDate, and a missing channel becomes an empty string.
                    if (string.IsNullOrEmpty(videoTempInfo.Title))
                    {
                        vData.title = videoTempInfo.Name;
                    }
                    else
                    {
                        vData.title = videoTempInfo.Title;
                    }
                    if (String.IsNullOrEmpty(videoTempInfo.RecordingDateTime))
                    {
                        vData.recordingDatetime = videoTempInfo.ChangeDate;
                    }
                    else
                    {
                        vData.recordingDatetime = videoTempInfo.RecordingDateTime;
                    }
                    if (string.IsNullOrEmpty(videoTempInfo.ChannelName))
                    {
                        vData.channelName = "";
                    }
                    else
                    {
                        vData.channelName = videoTempInfo.ChannelName;
                    }
                    vData.programInformation = videoTempInfo.ProgramInformation;
                    vData.fileName = videoTempInfo.FileName;
                    vData.bNeedConvert = true;        //由PCE做数据校验，是否需要保存转化
                    vData.ulFrameNum = videoTempInfo.FrameNumber;
                    vData.ulDurationMilliSec = videoTempInfo.FileDuration;
                    vData.Bitrate = (uint)videoTempInfo.Bitrate;
                    vData.Framerate = (uint)videoTempInfo.FramerateEx;
                    vData.FramerateBase = (uint)videoTempInfo.FramerateBase;
                    vData.videoBitrate = (uint)videoTempInfo.VideoBitrate;
                    vData.bDrpTimelineEx = videoTempInfo.IsTimeLineEX;
                    vData.strDrpEditInfo = videoTempInfo.DrpEditInfo;
                    vData.strMediaGuid = videoTempInfo.GUID;
                    vData.dwAspectRatio = DiscExporterHelper.GetAspectRatioFromPoolBar(videoTempInfo.AspectVal);
                    vData.bTvRecorded = videoTempInfo.TvRecorded;
                    vData.mediaType = videoTempInfo.OrientationType;
                    vData.height = videoTempInfo.HeightSize;
                    vData.width = videoTempInfo.WidthSize;
                    vData.bitrateType = videoTempInfo.BitrateType;
                    vData.audioType = videoTempInfo.AudioType;
                    vData.dwAudioBitrate = (uint)videoTempInfo.AudioBitrate;
                    vData.channels = videoTempInfo.Channels;
                    vData.audioCodec = videoTempInfo.AudioCodec;
                    vData.bHasClosedCaption = videoTempInfo.HasClosedCaption;
                    vData.bDvrms = videoTempInfo.IsDvrms;
                    vData.videoCodec = videoTempInfo.VideoCodec;
                    vData.videoSubType = videoTempInfo.VideoSubType;
                    vData.videoSystemType = videoTempInfo.VideoSystemType;
                    vData.bTvRecorded = videoTempInfo.TvRecorded;
                    vData.extendName = videoTempInfo.ExtendName;
                    vData.videoFormat = videoTempInfo.OrientationVideoFormat;
                    vData.sceneInfoList = new ArrayList();
                    //加载区间信息
                    ObservableCollection<JALNOTIADivision> sceneCollection = videoTempInfo.DivisionCellection;
                    for (int j = 0; j < sceneCollection.Count; j++)
                    {
                        //状态为YES的才是输出文件的内容
                        if (sceneCollection[j].IsMarked)
                        {
                            // Only marked divisions become scenes, in collection order.
                            sceneInfo sceenInfoTemp = new sceneInfo();
                            sceenInfoTemp.inPoint = sceneCollection[j].IntPoint;
                            // When OutTime and OutPoint differ, the out point moves back by one.
                            // outFrameNo below is always one less than OutFrameNo.
                            if (sceneCollection[j].OutTime != sceneCollection[j].OutPoint)
                            {
                                sceenInfoTemp.outPoint = sceneCollection[j].OutPoint - 1;
                            }
                            else
                            {
                                sceenInfoTemp.outPoint = sceneCollection[j].OutPoint;
                            }
                            sceenInfoTemp.inMsec = sceneCollection[j].InTime;
                            sceenInfoTemp.outMsec = sceneCollection[j].OutTime;
                            sceenInfoTemp.state = 1;
                            sceenInfoTemp.inFrameNo = sceneCollection[j].InFrameNo;
                            sceenInfoTemp.outFrameNo = sceneCollection[j].OutFrameNo - 1;
                            vData.sceneInfoList.Add(sceenInfoTemp);
                        }
                    }
                    // True as soon as one division is unmarked: 2 of 3 marked gives true. All
                    // marked, including zero divisions, gives false.
                    vData.bOmitNoUseCut = (vData.sceneInfoList.Count == sceneCollection.Count) ? false : true;
                    vData.avcProfile = videoTempInfo.AvcProfile;
                    vData.avcLevel = videoTempInfo.AvcLevel;
                    m_VideoList.Add(vData);
                }
                // Videos reach the wrapper before the stills are built.
                m_DiscExporterWrapper.SetVideoData(m_VideoList);
                
                //加载静态图片列表
                for (int i = 0; i < m_MainWindow.ImageCollection.Count; i++)
                {
                    JALNOTIAImage imageTempInfo = m_MainWindow.ImageCollection[i];
                    stillData sData = new stillData();
                    if (String.IsNullOrEmpty(imageTempInfo.RecordDateTime))
                    {
                        sData.photoDateTime = imageTempInfo.ChangeDate;
                    }
                    else
                    {
                        sData.photoDateTime = imageTempInfo.RecordDateTime;
                    }
                    // The caption is the same date text as photoDateTime, with ChangeDate as the
                    // fallback.
                    sData.captionTitle = sData.photoDateTime;
                    sData.source = imageTempInfo.FileName;

                    m_MapList.Add(sData);
                }
                m_DiscExporterWrapper.SetStillData(m_MapList);


            }
            catch
            {

            }
        }

        /// <summary>
        /// Sends disc info fixed to "Add" with "CBR" bitrate. SetDiscInfoForWrapper, by contrast,
        /// follows m_WriteMode, leaves adjustBitrate unset and also sends menu info.
        /// </summary>
        public void SetDiskInfoForWrapperBdr()
        {
            try
            {
                discInfo diskInfo = new discInfo();

                diskInfo.mediaForat = "Add";
                m_BurningWindow.WrittingMode = "Add";
                m_BurningWindow.WorkType = fileConvertType.FCT_PS_EXPORT_BDAV;

                diskInfo.adjustBitrate = "CBR";

                String VideoMode = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");
                if (VideoMode == "1")
                {
                    diskInfo.systemInformation = "PAL";
                }
                else
                {
                    diskInfo.systemInformation = "NTSC";
                }

                // An empty title becomes a single space, and m_Title keeps that space afterwards.
                if (string.IsNullOrEmpty(m_Title)) m_Title = " ";
                diskInfo.title = m_Title;
                m_DiscExporterWrapper.SetDiscInfo(diskInfo);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Sends disc and menu info that match the current m_WriteMode and sets the progress
        /// window's WrittingMode and WorkType to agree. m_BurningWindow must already be assigned;
        /// while it is null the catch skips the sending.
        /// </summary>
        private void SetDiscInfoForWrapper()
        {
            try
            {
                discInfo diskInfo = new discInfo();
               
                //光驱设定值与UI上的值相同
                diskInfo.mediaForat = MEDIA_FORMAT;
                // Mode 1 sends "Add" and 0 sends the Format value. Any other value sends
                // "BlankOnly" with a different work type.
                if (m_WriteMode == 1)
                {
                    diskInfo.mediaForat = "Add";
                    m_BurningWindow.WrittingMode = "Add";
                    m_BurningWindow.WorkType = fileConvertType.FCT_PS_EXPORT_BDAV;
                }
                else if (m_WriteMode == 0)
                {
                    diskInfo.mediaForat = MEDIA_FORMAT;
                    m_BurningWindow.WrittingMode = MEDIA_FORMAT;
                    m_BurningWindow.WorkType = fileConvertType.FCT_PS_EXPORT_BDAV;
                }
                else
                {
                    diskInfo.mediaForat = "BlankOnly";
                    m_BurningWindow.WrittingMode = "BlankOnly";
                    m_BurningWindow.WorkType = fileConvertType.FILE_CONVERT_SET_MENU_PARAMETER;
                }

                //获取视频模式 PAL  or NTSC
                String VideoMode = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");
                // "1" gives "PAL"; any other value gives "NTSC".
                if (VideoMode == "1")
                {
                    diskInfo.systemInformation = "PAL";
                }
                else
                {
                    diskInfo.systemInformation = "NTSC";
                }
                if (string.IsNullOrEmpty(m_Title)) m_Title = " ";
                diskInfo.title = m_Title;
                m_DiscExporterWrapper.SetDiscInfo(diskInfo);

                // Menu info carries an empty strBGM and strThemeID and the localized playlist
                // title.
                menuInfo mI = new menuInfo();
                mI.strBGM = "";
                mI.strThemeID = "";
                mI.strPlayListTitle = stringLoader.GetString("EXP_GENERAL_PLAY_LIST");
                m_DiscExporterWrapper.SetMenuInfo(mI);
            }
            catch
            {
            }
        }

        #endregion
        /// <summary >
        /// 创建后台数据加载线程
        /// </summary>
        private void CreateThreadToAddData()
        {
            // Starts the worker once; a call while the field is set does nothing. OnUnloaded
            // clears the field, so the next OnLoaded starts a new thread.
            try
            {
                if (m_ThreadAddData == null)
                {
                    m_ThreadAddData = new Thread(new ThreadStart(AddDataThread));
                    // A background thread does not keep the process alive after the UI closes. The
                    // STA apartment has to be set before Start, as it is here.
                    m_ThreadAddData.IsBackground = true;
                    m_ThreadAddData.SetApartmentState(ApartmentState.STA);
                    m_ThreadAddData.Priority = ThreadPriority.Normal;
                    m_ThreadAddData.Start();
                }
            }
            catch
            {
            }
        }
        #region 参数
        /// <summary>
        /// UpdateUIWhenInitailEnd overwrites both backing fields from the main window, and
        /// CalculateRequireSpace overwrites the progress window field, so values set through these
        /// properties last only until then.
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

        public DiscBurningProgressUI BurningWindow
        {
            get
            {
                return m_BurningWindow;
            }
            set
            {
                m_BurningWindow = value;
            }
        }

        private bool m_AuthoringServerIsCanBeAccessed = true;
        public bool AuthoringServerIsCanBeAccessed
        {
            get
            {
                return m_AuthoringServerIsCanBeAccessed;
            }
            set
            {
                m_AuthoringServerIsCanBeAccessed = value;
            }
        }
        #endregion
    }
}
