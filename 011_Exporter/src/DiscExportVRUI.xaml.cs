/*
 * Runs the WPF page that sets up a video DVD export: it lists the disc drives, keeps a capacity
 * bar and the start button current, and opens the space check and burning dialogs. Changes
 * reported by the main window, such as new material, a new drive list or an export enable request,
 * and most UI actions end by setting InsertDataHandle, which wakes one background STA thread. That
 * thread copies the main window's video and image collections into m_VideoList and m_MapList,
 * hands them to the exporter wrapper, estimates the needed disc space and redraws the bar through
 * the dispatcher. The worker does nothing until UpdateUIWhenInitailEnd has taken the wrapper and
 * windows from the main window and set m_UIInitialCompleted, and until cboDrive has items.
 * OnLoaded resets the page and starts the worker, and OnUnloaded sets leavehandle to stop it.
 * ExportStart runs a chain of checks on the UI thread and rebuilds the lists once more before it
 * shows the burning window.
 */
using ExporterWrapper;
using Exporter.MainUIUitility;
using Exporter.MainUICollection;
using OnimushaUICommon;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Exporter
{
    public partial class DiscExportVRUI : Page
    {
        // The red bar brushes are keyed resources in the page markup, which makes no field for them.
        private System.Windows.Media.Brush Bar_Stroke_Red { get { return (System.Windows.Media.Brush)btnStart.FindResource("Bar_Stroke_Red"); } }
        private System.Windows.Media.Brush Bar_Fill_Red { get { return (System.Windows.Media.Brush)btnStart.FindResource("Bar_Fill_Red"); } }

        /// <summary>
        /// Delegate types that hand methods of this page to Dispatcher.Invoke or BeginInvoke. Each
        /// one matches the signature of the method it wraps, and the one-argument form carries the
        /// MediaStatus value across threads.
        /// </summary>
        private delegate void UpdateSetGridCover();

        private delegate void UpdatecboDriveItemsInitailCompleted();

        private delegate void UpdateComboxSelectChanged(MediaStatus MediaStatus);

        private delegate void UpdateRefreshSpaceShow();

        /// <summary>
        /// Name of a system-wide named event. Any other EventWaitHandle created with this same
        /// name, in this process or another, shares one signaled state with InsertDataHandle.
        /// </summary>
        private const string INSERTDATAHANDLE = "insertdatahandlevideovr";

        /// <summary>
        /// Name of the named event behind leavehandle. Like INSERTDATAHANDLE, it makes every handle
        /// opened under this name share one state.
        /// </summary>
        private const string LEAVEADDTHREADD = "VDleaveaddthreaddvideovr";

        /// <summary>
        /// Upper bound on still images. ExportStart refuses to burn when m_MapList holds more than
        /// this, so 495 stills pass and 496 are rejected.
        /// </summary>
        private const uint MAPMAXCOUNT = 495u;

        /// <summary>
        /// Binary (1024-based) units, used only by ChangeFileSpaceToString.
        /// </summary>
        private const ulong ONE_GB_FILE = 1073741824uL;

        private const ulong ONE_MB_FILE = 1048576uL;

        private const ulong ONE_KB_FILE = 1024uL;

        private const int SIXTY_MINS = 60;

        private const int BREAK_UP_MINS = 51;

        /// <summary>
        /// Decimal (1000-based) units used by ChangeSpaceToString, GetAddUnit and GetOtherUnit, so
        /// the bar text is in decimal units: 4,700,000,000 bytes shows as 4.7 GB.
        /// </summary>
        private const ulong ONE_GB = 1000000000uL;

        private const ulong ONE_MB = 1000000uL;

        private const ulong ONE_KB = 1000uL;

        /// <summary>
        /// Compared with FileDuration and division Duration in IsLowerThan2M. FileDuration is the
        /// value copied into ulDurationMilliSec, so this is 2000 milliseconds.
        /// </summary>
        private const uint TWOSECOND = 2000u;

        /// <summary>
        /// Same value as the capacity OnLoaded assumes before any drive has been read. The "4.7 GB"
        /// in its placeholder text is this value in decimal GB.
        /// </summary>
        private const ulong SIZE_OF_NOMEDIA = 4700000000uL;

        /// <summary>
        /// Appended to a drive letter character, so drive 'E' gives the path "E:\DVD_RTAV", which
        /// ComboxSelectChanged checks for.
        /// </summary>
        private const string FOLDER_DVDVR = ":\\DVD_RTAV";

        private const uint MEDIA_INFORMATION_UPDATE_TIME = 80000u;

        private const int HIGH_WIDTH_1920 = 1920;

        private const int HIGH_WIDTH_1440 = 1440;

        /// <summary>
        /// Multiplier that EstimateTSUBAKIDecodeTime applies to each qualifying duration. For
        /// example, 600,000 ms counts as 720,000 ms.
        /// </summary>
        private const float ESTIMATE_FACTOR = 1.2f;

        /// <summary>
        /// Wakes AddDataThread. It starts signaled and is manual-reset, and the worker resets it at
        /// the start of each pass. Several Set calls made before that reset lead to a single pass,
        /// while a Set made during a pass causes one more pass.
        /// </summary>
        private EventWaitHandle InsertDataHandle = new EventWaitHandle(true, EventResetMode.ManualReset, "insertdatahandlevideovr");

        /// <summary>
        /// Set only by UpdateUIWhenInitailEnd after the drive list was read successfully. Until
        /// then the worker skips all its work and m_MainWindow_ExportButtonEnable ignores its
        /// events.
        /// </summary>
        private bool m_UIInitialCompleted = false;

        /// <summary>
        /// Stop signal for AddDataThread, which checks it after every wake-up and between its
        /// steps. OnLoaded resets it before starting a worker, and OnUnloaded sets it.
        /// </summary>
        private EventWaitHandle leavehandle = new EventWaitHandle(false, EventResetMode.ManualReset, "VDleaveaddthreaddvideovr");

        /// <summary>
        /// At most one worker exists at a time: CreateThreadToAddData starts a thread only while
        /// this is null, and OnUnloaded clears it.
        /// </summary>
        private Thread m_ThreadAddData = null;

        /// <summary>
        /// One index shared by cboDrive, driverList and m_MainWindow.MediaStatusArryList, which are
        /// all in the same order. It stays -1 until On_SelectChanged sees a valid selection. While
        /// it is -1, the lookup in CalculateRequireSpace throws and its inner catch leaves the
        /// space fields as they were.
        /// </summary>
        private int m_SelectedIndexOfCombox = -1;

        /// <summary>
        /// Holds videoData items and is rebuilt from scratch on each AddDataForExport call under
        /// m_DataListLock. It is created in OnLoaded, so it is null before the page first loads.
        /// </summary>
        private ArrayList m_VideoList = null;

        /// <summary>
        /// Holds stillData items, one per image in the main window's ImageCollection, built
        /// together with m_VideoList.
        /// </summary>
        private ArrayList m_MapList = null;

        /// <summary>
        /// Serializes AddDataForExport, which runs on both the worker thread and the UI thread in
        /// ExportStart.
        /// </summary>
        private readonly object m_DataListLock = new object();

        /// <summary>
        /// Source of the video and image collections, the drive and media status lists, the wrapper
        /// and both dialog windows.
        /// </summary>
        private MainUI m_MainWindow = null;

        /// <summary>
        /// DriverInfoWrapper entries. UpdatecboDriveItems adds one combo item per entry in the same
        /// order, so a combo index is also an index into this list.
        /// </summary>
        private ArrayList driverList = null;

        /// <summary>
        /// Replaced with the main window's wrapper in UpdateUIWhenInitailEnd, so a value set
        /// through the property lasts only until then.
        /// </summary>
        private CIDiscExporterWrapper m_DiscExporterWrapper = null;

        private DiscBurningProgressUI m_BurningWindow = null;

        private DiscSpaceCheckingUI m_DiscSpaceCheckingWindow = null;

        private string m_ApplicationTitle = "";

        /// <summary>
        /// Localized prefix placed before the numbers in txtUsedSpace.
        /// </summary>
        private string m_UsingRang = "";

        /// <summary>
        /// Sizes in bytes. Capacity, scale and used space come from the selected drive's
        /// DiscDriverInfo, while m_MediaRequireSpace is the wrapper's estimate multiplied by
        /// m_Scale.
        /// </summary>
        private ulong m_MediaMaxCapacity = 0uL;

        private ulong m_MediaUsedSpace = 0uL;

        private ulong m_MediaRequireSpace = 0uL;

        /// <summary>
        /// Multiplier from DiscDriverInfo.Scale applied to the estimate. For example, 2,000,000,000
        /// bytes with a scale of 1.1 becomes 2,200,000,000.
        /// </summary>
        private double m_Scale = 1.0;

        /// <summary>
        /// Filled through ref by EstimateVirtualImageSize.
        /// </summary>
        private bool m_UseOneDisc = false;

        private StringLoader stringLoader = null;

        /// <summary>
        /// 0 means Format and 1 means Add. SetDiskInfoForWrapper maps any other value to BlankOnly,
        /// though the code here only ever assigns 0 or 1.
        /// </summary>
        private int m_WriteMode = 0;

        /// <summary>
        /// Copy of txtTitle's text. SetDiskInfoForWrapper turns an empty title into a single space
        /// before sending it to the wrapper.
        /// </summary>
        private string m_Title = "";

        private bool m_AuthoringServerIsCanBeAccessed = true;

        /// <summary>
        /// Lets the owner set the wrapper. UpdateUIWhenInitailEnd later replaces it with the main
        /// window's wrapper.
        /// </summary>
        public ExporterWrapper.CIDiscExporterWrapper DiscExporterWrapper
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
        /// Lets the owner set the burning window. UpdateUIWhenInitailEnd and CalculateRequireSpace
        /// both reload it from the main window.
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

        /// <summary>
        /// InitializeComponent must run first because Active and the handlers touch named controls.
        /// The string loader then supplies the message box title and the bar text prefix.
        /// </summary>
        public DiscExportVRUI(MainUI mainWindow)
        {
            this.InitializeComponent();
            this.m_MainWindow = mainWindow;
            this.Active();
            this.stringLoader = new StringLoader();
            this.m_ApplicationTitle = this.stringLoader.GetString("EXP_DI-EXP21_RES_1");
            this.m_UsingRang = this.stringLoader.GetString("EXP_DI-EXP00_DISC_RES_4");
        }

        /// <summary>
        /// Removes each handler before adding it again. Removing a delegate that is not subscribed
        /// does nothing, so repeated calls still leave exactly one subscription per event.
        /// </summary>
        public void Active()
        {
            this.m_MainWindow.exporterMaterial -= new MainUI.ExproterMaterialHandler(this.m_MainWindow_exporterMaterial);
            this.m_MainWindow.GetDriverListEvent -= new MainUI.delegateGetDriverList(this.m_MainWindow_GetDriverListEvent);
            this.m_MainWindow.ExportButtonEnable -= new MainUI.ExportButtonEnableHandlder(this.m_MainWindow_ExportButtonEnable);
            this.m_MainWindow.exporterMaterial += new MainUI.ExproterMaterialHandler(this.m_MainWindow_exporterMaterial);
            this.m_MainWindow.GetDriverListEvent += new MainUI.delegateGetDriverList(this.m_MainWindow_GetDriverListEvent);
            this.m_MainWindow.ExportButtonEnable += new MainUI.ExportButtonEnableHandlder(this.m_MainWindow_ExportButtonEnable);
        }

        /// <summary>
        /// Acts only while the page is visible and initialized. An enable request does not enable
        /// the button directly; it starts a recalculation pass, and RefreshSpaceShow decides the
        /// button's state from the result. A disable request takes effect at once.
        /// </summary>
        private void m_MainWindow_ExportButtonEnable(object sender, MainUI.ExportButtonEnableEventArgs e)
        {
            try
            {
                if (base.IsVisible && this.m_UIInitialCompleted)
                {
                    if (e.isEnable)
                    {
                        this.InsertDataHandle.Set();
                    }
                    else
                    {
                        this.btnStart.IsEnabled = false;
                        this.m_MainWindow.SetMenuEnable(false);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// May be raised off the UI thread, so the combo box is rebuilt through
        /// TryToUpdatecboDriveItems, which marshals to the dispatcher.
        /// </summary>
        private void m_MainWindow_GetDriverListEvent(object sender, EventArgs e)
        {
            try
            {
                this.driverList = this.m_MainWindow.DiscDriverList;
                this.TryToUpdatecboDriveItems();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resets the page to Format mode with empty lists and an all-free bar, finishes
        /// initialization if the wrapper is ready, then restarts the worker. Every exception is
        /// swallowed, so a failure part way leaves the rest of these steps undone.
        /// </summary>
        private void OnLoaded(object sender, EventArgs e)
        {
            try
            {
                if (this.m_BurningWindow != null)
                {
                    this.m_BurningWindow.WrittingMode = "Format";
                }
                this.gridCover.Background = this.m_MainWindow.Right_Grid.Background;
                this.btnStart.IsEnabled = false;
                this.m_MainWindow.SetMenuEnable(false);
                this.m_WriteMode = 0;
                this.rdoAdd.Visibility = Visibility.Collapsed;
                this.rdoFormat.Visibility = Visibility.Collapsed;
                this.m_VideoList = new ArrayList();
                this.m_MapList = new ArrayList();
                // Column 0 is used space, column 1 is required space and column 2 is free space.
                // Star widths of 0, 0 and 1 draw a completely free bar.
                this.grdUsedSpace.ColumnDefinitions[0].Width = new GridLength(0.0, GridUnitType.Star);
                this.grdUsedSpace.ColumnDefinitions[1].Width = new GridLength(0.0, GridUnitType.Star);
                this.grdUsedSpace.ColumnDefinitions[2].Width = new GridLength(1.0, GridUnitType.Star);
                this.txtUsedSpace.Text = this.m_UsingRang + " 0.0 / 4.7 GB";
                this.m_MediaMaxCapacity = 4700000000uL;
                this.m_MediaUsedSpace = 0uL;
                this.m_MediaRequireSpace = 0uL;
                this.txtTitle.Text = "";
                this.txtTitle.IsEnabled = false;
                this.m_Title = this.txtTitle.Text;
                // The cover hides the controls when the main window reports that wrapper
                // initialization failed.
                if (this.m_MainWindow.DiscWrapperInitialFailed)
                {
                    this.gridCover.Visibility = Visibility.Visible;
                    this.leavehandle.Set();
                }
                if (this.m_MainWindow.DiscWrapperInitialCompleted)
                {
                    // Runs initialization only once. A later reload with m_UIInitialCompleted
                    // already true keeps the wrapper and windows it took before.
                    if (!this.m_UIInitialCompleted)
                    {
                        this.UpdateUIWhenInitailEnd();
                    }
                }
                else
                {
                    this.UpdateShowByState();
                    this.btnStart.IsEnabled = false;
                    this.m_MainWindow.SetMenuEnable(false);
                }
                // On a reload the combo box still holds items, so it is rebuilt from driverList
                // and the saved drive is reselected.
                if (this.cboDrive.Items.Count != 0)
                {
                    this.UpdatecboDriveItems();
                }
                // leavehandle must be cleared before the thread starts, or the worker would exit
                // on its first wake-up. The Set makes sure it runs a first pass at once.
                this.leavehandle.Reset();
                this.InsertDataHandle.Set();
                this.CreateThreadToAddData();
                // When IsCTDVRAvailable is false, the whole DocumentRoot is disabled and its texts
                // are drawn in the system gray text color.
                if (!this.m_MainWindow.IsCTDVRAvailable)
                {
                    this.DocumentRoot.IsEnabled = false;
                    this.Title_tex.Foreground = SystemColors.GrayTextBrush;
                    this.TextBlock.Foreground = SystemColors.GrayTextBrush;
                    this.txtUsedSpace.Foreground = SystemColors.GrayTextBrush;
                    this.txtErrorMessage.Foreground = SystemColors.GrayTextBrush;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called once the wrapper has finished initializing. On success it takes the shared
        /// wrapper and windows, pushes the disc settings, marks the page ready and wakes the
        /// worker. Any other drive list result only shows the cover.
        /// </summary>
        public void UpdateUIWhenInitailEnd()
        {
            try
            {
                // With output allowed but no videos collected yet, the start button and menu stay
                // off.
                if (this.m_MainWindow.MenuOutOutEnable && this.m_VideoList.Count < 1)
                {
                    this.btnStart.IsEnabled = false;
                    this.m_MainWindow.SetMenuEnable(false);
                }
                if (this.m_MainWindow.GetDriverListResult == AuthoringServerResult.ResultSucess)
                {
                    this.m_BurningWindow = this.m_MainWindow.BurningWindow;
                    this.m_DiscSpaceCheckingWindow = this.m_MainWindow.DiscSpaceCheckingWindow;
                    this.m_DiscExporterWrapper = this.m_MainWindow.DiscExporterWrapper;
                    // Set here so the burning window has a work type even before
                    // SetDiskInfoForWrapper sets it again for the current mode.
                    this.m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_DVDRW;
                    this.driverList = this.m_MainWindow.DiscDriverList;
                    this.SetDiskInfoForWrapper();
                    this.m_UIInitialCompleted = true;
                    this.InsertDataHandle.Set();
                }
                else
                {
                    this.TryToSetGridCover();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the synchronous Invoke, so a caller off the UI thread blocks until the dispatcher
        /// reaches ApplicationIdle priority and has shown the cover.
        /// </summary>
        public void TryToSetGridCover()
        {
            if (base.Dispatcher.CheckAccess())
            {
                this.SetGridCover();
            }
            else
            {
                base.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new UpdateSetGridCover(this.SetGridCover));
            }
        }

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

        /// <summary>
        /// Invoke is synchronous, so the worker waits until the bar has been redrawn before it goes
        /// back to waiting on InsertDataHandle.
        /// </summary>
        public void TryToRefreshSpace()
        {
            try
            {
                if (this.cboDrive.Dispatcher.CheckAccess())
                {
                    this.UpdateShowByState();
                }
                else
                {
                    base.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new UpdateRefreshSpaceShow(this.UpdateShowByState));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Off the UI thread it posts itself with BeginInvoke and returns without waiting. The
        /// posted call then passes CheckAccess and rebuilds the items.
        /// </summary>
        public void TryToUpdatecboDriveItems()
        {
            try
            {
                if (base.Dispatcher.CheckAccess())
                {
                    this.UpdatecboDriveItems();
                }
                else
                {
                    base.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new UpdatecboDriveItemsInitailCompleted(this.TryToUpdatecboDriveItems));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rebuilds the drive combo box from driverList. It selects the drive letter saved in the
        /// registry, falls back to the first drive, and hides the cover. With no drives it shows
        /// the cover instead.
        /// </summary>
        public void UpdatecboDriveItems()
        {
            try
            {
                this.cboDrive.Items.Clear();
                if (this.driverList.Count < 1)
                {
                    // Shows the message only while the page is visible, the cover is not already
                    // up and no message box with this title is open, so repeated drive list events
                    // do not stack dialogs.
                    if (base.IsVisible && this.gridCover.Visibility != Visibility.Visible && !OnimushaUICommon.MessageBox.Existed(this.m_ApplicationTitle))
                    {
                        OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_SPECIFIED_DRIVE_NOT_FOUND"), this.m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    this.gridCover.Visibility = Visibility.Visible;
                }
                else
                {
                    string savedDrive = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, "Drive");
                    for (int i = 0; i < this.driverList.Count; i++)
                    {
                        string displayName = string.Empty;
                        this.m_MainWindow.GetDirveDisplayName(((DriverInfoWrapper)this.driverList[i]).driver, ref displayName);
                        this.cboDrive.Items.Add(displayName);
                        // The saved value is a single letter. A driver byte of 69 becomes (char)69
                        // + "", which is "E", and that string is compared with the saved one.
                        if (savedDrive == (char)((DriverInfoWrapper)this.driverList[i]).driver + "")
                        {
                            this.cboDrive.SelectedIndex = i;
                        }
                    }
                    // No drive matched the saved letter, or none was saved.
                    if (this.cboDrive.SelectedItem == null)
                    {
                        this.cboDrive.SelectedIndex = 0;
                    }
                    this.gridCover.Visibility = Visibility.Collapsed;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets leavehandle before InsertDataHandle, so a worker blocked in WaitOne wakes up and
        /// sees the stop signal. Any exception from the following steps is swallowed.
        /// </summary>
        private void OnUnloaded(object sender, EventArgs e)
        {
            try
            {
                if (this.m_ThreadAddData != null)
                {
                    this.leavehandle.Set();
                    this.InsertDataHandle.Set();
                }
                this.m_ThreadAddData.Abort();
                this.m_ThreadAddData = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gives a display string for each known media type. MT_UNKNOWN and any value not listed
        /// both give "Unknown".
        /// </summary>
        private string ChangMediaTypeToString(MediaType typeOfMedia)
        {
            switch (typeOfMedia)
            {
                case MediaType.MT_CDR:
                    return "CD-R";
                case MediaType.MT_CDROM:
                    return "CD-Rom";
                case MediaType.MT_CDRW:
                    return "CD-RW";
                case MediaType.MT_DVDR:
                    return "DVD-R";
                case MediaType.MT_DVDRW:
                    return "DVD-RW";
                case MediaType.MT_DVDPLUSR:
                    return "DVD+R";
                case MediaType.MT_DVDPLUSRW:
                    return "DVD+RW";
                case MediaType.MT_DVDRAM:
                    return "DVD-Ram";
                case MediaType.MT_DVDROM:
                    return "DVD-Rom";
                case MediaType.MT_UNKNOWN:
                    return "Unknown";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// When the material changes, the start button and menu are turned off until the next pass
        /// has rebuilt the lists and recomputed the space. Nothing happens while the page is
        /// hidden.
        /// </summary>
        private void m_MainWindow_exporterMaterial(object sender, EventArgs e)
        {
            if (base.IsVisible)
            {
                try
                {
                    this.btnStart.IsEnabled = false;
                    this.m_MainWindow.SetMenuEnable(false);
                    this.InsertDataHandle.Set();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// A background thread does not keep the process alive on exit. It is set to STA and
        /// created only when no worker exists.
        /// </summary>
        private void CreateThreadToAddData()
        {
            try
            {
                if (this.m_ThreadAddData == null)
                {
                    this.m_ThreadAddData = new Thread(new ThreadStart(this.AddDataThread));
                    this.m_ThreadAddData.IsBackground = true;
                    this.m_ThreadAddData.SetApartmentState(ApartmentState.STA);
                    this.m_ThreadAddData.Priority = ThreadPriority.Normal;
                    this.m_ThreadAddData.Start();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loop of the worker thread: wait for InsertDataHandle, stop if leavehandle is set,
        /// otherwise rebuild the lists, estimate the space and redraw. Any exception ends the loop
        /// and the thread silently.
        /// </summary>
        public void AddDataThread()
        {
            try
            {
                // The -1 timeout waits with no limit, so the loop only moves on when some handler
                // sets the event.
                while (this.InsertDataHandle.WaitOne(-1, exitContext: true))
                {
                    if (this.leavehandle.WaitOne(0, exitContext: true))
                    {
                        break;
                    }
                    // Reset comes before the work, so a Set made while this pass runs schedules
                    // one more pass instead of being lost.
                    this.InsertDataHandle.Reset();
                    // Before initialization, or with no drives listed, the wake-up is used up
                    // without any work.
                    if (this.m_UIInitialCompleted && this.cboDrive.Items.Count != 0)
                    {
                        this.AddDataForExport();
                        if (this.leavehandle.WaitOne(0, exitContext: true))
                        {
                            break;
                        }
                        this.CalculateRequireSpace();
                        if (this.leavehandle.WaitOne(0, exitContext: true))
                        {
                            break;
                        }
                        // This runs on the worker thread, so the bar is redrawn through
                        // TryToRefreshSpace, which marshals to the dispatcher.
                        this.TryToRefreshSpace();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds both lists from the main window's collections under m_DataListLock and passes
        /// them to the wrapper. SetVideoData and SetStillData are called only when their collection
        /// is non-empty, so an empty collection leaves the wrapper with whatever list it was given
        /// last.
        /// </summary>
        private void AddDataForExport()
        {
            lock (this.m_DataListLock)
            try
            {
                this.m_VideoList.Clear();
                this.m_MapList.Clear();
                if (this.m_MainWindow.VideoCollection.Count != 0)
                {
                    for (int i = 0; i < this.m_MainWindow.VideoCollection.Count; i++)
                    {
                        JALNOTIAVideoInfo videoInfo = this.m_MainWindow.VideoCollection[i];
                        videoData data = new videoData();
                        // An empty title falls back to Name, an empty recording time to
                        // ChangeDate, and an empty channel name to "".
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
                        // Set to true for every item built here.
                        data.bNeedConvert = true;
                        data.ulDurationMilliSec = videoInfo.FileDuration;
                        data.ulFrameNum = videoInfo.FrameNumber;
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
                        data.bitrateType = videoInfo.BitrateType;
                        data.audioType = videoInfo.AudioType;
                        data.dwAudioBitrate = (uint)videoInfo.AudioBitrate;
                        data.channels = videoInfo.Channels;
                        data.audioCodec = videoInfo.AudioCodec;
                        data.bHasClosedCaption = videoInfo.HasClosedCaption;
                        data.bDvrms = videoInfo.IsDvrms;
                        data.videoCodec = videoInfo.VideoCodec;
                        data.videoSubType = videoInfo.VideoSubType;
                        data.videoSystemType = videoInfo.VideoSystemType;
                        data.bTvRecorded = videoInfo.TvRecorded;
                        data.extendName = videoInfo.ExtendName;
                        data.videoFormat = videoInfo.OrientationVideoFormat;
                        data.avcProfile = videoInfo.AvcProfile;
                        data.avcLevel = videoInfo.AvcLevel;
                        data.pmtIDs = (uint)videoInfo.PmtIDs;
                        data.pcrIDs = (uint)videoInfo.PcrIDs;
                        data.videoIDs = (uint)videoInfo.VideoIDs;
                        data.audioIDs = (uint)videoInfo.AudioIDs;
                        data.packetSize = (uint)videoInfo.PacketSize;
                        // Only marked divisions become scenes, so an unmarked video has an empty
                        // sceneInfoList. CanFileConvertingUseTSUBAKI relies on that count.
                        data.sceneInfoList = new ArrayList();
                        ObservableCollection<JALNOTIADivision> divisionCellection = videoInfo.DivisionCellection;
                        for (int j = 0; j < divisionCellection.Count; j++)
                        {
                            if (divisionCellection[j].IsMarked)
                            {
                                sceneInfo scene = default(sceneInfo);
                                scene.inPoint = divisionCellection[j].IntPoint;
                                // The out point is lowered by one only when OutTime differs from
                                // OutPoint. With OutPoint 500 and OutTime 16683 the scene ends at
                                // 499; if both are 500 it stays 500. outFrameNo is always
                                // OutFrameNo minus one.
                                if (divisionCellection[j].OutTime != divisionCellection[j].OutPoint)
                                {
                                    scene.outPoint = divisionCellection[j].OutPoint - 1u;
                                }
                                else
                                {
                                    scene.outPoint = divisionCellection[j].OutPoint;
                                }
                                scene.inMsec = divisionCellection[j].InTime;
                                scene.outMsec = divisionCellection[j].OutTime;
                                // Every scene built here gets state 1.
                                scene.state = 1u;
                                scene.inFrameNo = divisionCellection[j].InFrameNo;
                                scene.outFrameNo = divisionCellection[j].OutFrameNo - 1u;
                                data.sceneInfoList.Add(scene);
                            }
                        }
                        this.m_VideoList.Add(data);
                    }
                    this.m_DiscExporterWrapper.SetVideoData(this.m_VideoList);
                }
                // Each image becomes one stillData whose caption title and photo time are both the
                // image's ChangeDate and whose source is its file name.
                if (this.m_MainWindow.ImageCollection.Count != 0)
                {
                    for (int k = 0; k < this.m_MainWindow.ImageCollection.Count; k++)
                    {
                        JALNOTIAImage image = this.m_MainWindow.ImageCollection[k];
                        stillData still;
                        still = default(stillData);
                        still.captionTitle = image.ChangeDate;
                        still.photoDateTime = image.ChangeDate;
                        still.source = image.FileName;
                        this.m_MapList.Add(still);
                    }
                    this.m_DiscExporterWrapper.SetStillData(this.m_MapList);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads capacity, scale and used space for the selected drive, then fills
        /// m_MediaRequireSpace. It is 0 when there are no videos or the wrapper is not ready. The
        /// last estimate is kept while the burning window is visible with BurnAnatherDisc set.
        /// </summary>
        private void CalculateRequireSpace()
        {
            try
            {
                try
                {
                    DiscDriverInfo discDriverInfo = (DiscDriverInfo)this.m_MainWindow.MediaStatusArryList[this.m_SelectedIndexOfCombox];
                    this.m_MediaMaxCapacity = discDriverInfo.MediaMaxCapacity;
                    this.m_Scale = discDriverInfo.Scale;
                    this.m_MediaUsedSpace = discDriverInfo.MediaUsedSpace;
                    if (this.m_VideoList.Count < 1 || !this.m_MainWindow.DiscWrapperInitialCompleted)
                    {
                        this.m_MediaRequireSpace = 0uL;
                    }
                    else
                    {
                        // Reloaded from the main window each time because the visibility check
                        // below reads this window's current state.
                        this.m_BurningWindow = this.m_MainWindow.BurningWindow;
                        if (!this.m_BurningWindow.IsVisible || !this.m_BurningWindow.BurnAnatherDisc)
                        {
                            // The wrapper must have the current mode and title before it
                            // estimates, which is why a change of write mode leads to a new
                            // estimate.
                            this.SetDiskInfoForWrapper();
                            // The shared GetDriverEventWaitHandle is waited on with no limit and
                            // then reset, so other code that waits on it is held off during the
                            // estimate. The outer finally sets it again on every exit, including
                            // exits that never waited.
                            Exporter.MainUIUitility.EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne(-1, exitContext: false);
                            Exporter.MainUIUitility.EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
                            // A failed estimate counts as 0, and the scaling below keeps it 0. A
                            // successful estimate of 3,000,000,000 bytes with a scale of 1.05
                            // becomes 3,150,000,000.
                            if (!this.m_DiscExporterWrapper.EstimateVirtualImageSize(discEstimateType.DVD_RW, ref this.m_MediaRequireSpace, ref this.m_UseOneDisc))
                            {
                                this.m_MediaRequireSpace = 0uL;
                            }
                            this.m_MediaRequireSpace = (ulong)((double)this.m_MediaRequireSpace * this.m_Scale);
                        }
                    }
                }
                catch
                {
                }
            }
            finally
            {
                Exporter.MainUIUitility.EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
            }
        }

        /// <summary>
        /// Draws nothing when used space exceeds capacity. Otherwise the add-mode layout is used
        /// only when rdoAdd is both visible and checked, and the format layout is used in every
        /// other case.
        /// </summary>
        private void UpdateShowByState()
        {
            try
            {
                if (this.m_MediaUsedSpace <= this.m_MediaMaxCapacity)
                {
                    if (this.rdoAdd.IsChecked.Value && this.rdoAdd.Visibility == Visibility.Visible)
                    {
                        this.RefreshSpaceShow();
                    }
                    else
                    {
                        this.RefreshSpaceShowNotAdd();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the discInfo for the wrapper from m_WriteMode, the registry video mode and the
        /// title, and sets the burning window's mode string and work type to match. ExportStart
        /// calls this before it sets "FormatIsChecked", so that later value wins.
        /// </summary>
        private void SetDiskInfoForWrapper()
        {
            try
            {
                discInfo info;
                info = default(discInfo);
                if (this.m_WriteMode == 1)
                {
                    info.mediaForat = "Add";
                    this.m_BurningWindow.WrittingMode = "Add";
                    this.m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_DVDRW;
                }
                else if (this.m_WriteMode == 0)
                {
                    info.mediaForat = "Format";
                    this.m_BurningWindow.WrittingMode = "Format";
                    this.m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_DVDRW;
                }
                else
                {
                    info.mediaForat = "BlankOnly";
                    this.m_BurningWindow.WrittingMode = "BlankOnly";
                    this.m_BurningWindow.WorkType = fileConvertType.FILECONVERT_TYPE_DISCVIDEO;
                }
                info.adjustBitrate = "CBR";
                string videoMode = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");
                // Only "1" selects PAL. Any other stored value, including a missing one, selects
                // NTSC.
                if (videoMode == "1")
                {
                    info.systemInformation = "PAL";
                }
                else
                {
                    info.systemInformation = "NTSC";
                }
                if (string.IsNullOrEmpty(this.m_Title))
                {
                    this.m_Title = " ";
                }
                info.title = this.m_Title;
                this.m_DiscExporterWrapper.SetDiscInfo(info);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the title to the registry under DVD/Title on every text change.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            this.m_Title = this.txtTitle.Text;
            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, "Title", this.m_Title);
        }

        /// <summary>
        /// Ignores changes before the wrapper is initialized or when nothing is selected. Otherwise
        /// it records the index, switches the main window's drive, saves the drive letter, updates
        /// the radio buttons from the new media status and starts a recalculation pass.
        /// </summary>
        private void On_SelectChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!this.m_MainWindow.DiscWrapperInitialCompleted)
                {
                    return;
                }
                if (this.cboDrive.SelectedIndex < 0)
                {
                    return;
                }
                this.m_SelectedIndexOfCombox = this.cboDrive.SelectedIndex;
                // The shared handle is tested with a zero timeout, so the drive switch is skipped,
                // not waited for, while CalculateRequireSpace holds the handle reset.
                if (this.m_MainWindow.DiscWrapperInitialCompleted && Exporter.MainUIUitility.EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne(0, exitContext: false))
                {
                    this.m_MainWindow.SelectDrive((uint)this.m_SelectedIndexOfCombox);
                }
                string driveLetter = (char)((DriverInfoWrapper)this.driverList[this.m_SelectedIndexOfCombox]).driver + "";
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, "Drive", driveLetter);
                MediaStatus newMediaStatus = MediaStatus.MS_UNKNOWN;
                // MediaStatusArryList is indexed with the same combo index as driverList.
                newMediaStatus = ((DiscDriverInfo)this.m_MainWindow.MediaStatusArryList[this.m_SelectedIndexOfCombox]).NewMediaStatus;
                this.TryToComboxSelectChanged(newMediaStatus);
                this.InsertDataHandle.Set();
            }
            catch
            {
            }
        }

        public void ComboxSelectChanged(MediaStatus MediaStatus)
        {
            try
            {
                // Append is offered only for recorded (complete) media that already has the drive-letter
                // DVD_RTAV folder. In every other case the mode goes back to Format (0) and both
                // radio buttons are hidden.
                if (MediaStatus == MediaStatus.MS_COMPLETE)
                {
                    string path = (char)((DriverInfoWrapper)this.driverList[this.m_SelectedIndexOfCombox]).driver + FOLDER_DVDVR;
                    DirectoryInfo directoryInfo = new DirectoryInfo(path);
                    if (directoryInfo.Exists)
                    {
                        this.rdoAdd.Visibility = Visibility.Visible;
                        this.rdoFormat.Visibility = Visibility.Visible;
                        // If both buttons are visible but neither is checked, m_WriteMode keeps
                        // its earlier value.
                        if (this.rdoFormat.IsChecked.Value)
                        {
                            this.m_WriteMode = 0;
                        }
                        else if (this.rdoAdd.IsChecked.Value)
                        {
                            this.m_WriteMode = 1;
                        }
                    }
                    else
                    {
                        this.m_WriteMode = 0;
                        this.rdoAdd.Visibility = Visibility.Collapsed;
                        this.rdoFormat.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    this.m_WriteMode = 0;
                    this.rdoAdd.Visibility = Visibility.Collapsed;
                    this.rdoFormat.Visibility = Visibility.Collapsed;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Off the UI thread the status is passed as the Invoke argument, and the call waits until
        /// the radio buttons have been updated.
        /// </summary>
        public void TryToComboxSelectChanged(MediaStatus MediaStatus)
        {
            if (base.Dispatcher.CheckAccess())
            {
                this.ComboxSelectChanged(MediaStatus);
            }
            else
            {
                base.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new UpdateComboxSelectChanged(this.ComboxSelectChanged), MediaStatus);
            }
        }

        /// <summary>
        /// Switching to Add starts a pass because CalculateRequireSpace sends the new mode to the
        /// wrapper before estimating, and UpdateShowByState then picks the add-mode bar.
        /// </summary>
        private void OnSelectAdd(object sender, RoutedEventArgs e)
        {
            try
            {
                this.m_WriteMode = 1;
                this.m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_DVDRW;
                this.InsertDataHandle.Set();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as OnSelectAdd but for Format, so the next pass estimates and draws the format-mode
        /// bar.
        /// </summary>
        private void OnSelectFormat(object sender, RoutedEventArgs e)
        {
            try
            {
                this.m_WriteMode = 0;
                this.m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_DVDRW;
                this.InsertDataHandle.Set();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Add-mode bar: existing content, required space and free space stacked against capacity.
        /// With capacity 4,700,000,000, used 1,000,000,000 and required 2,000,000,000, the ratios
        /// are about 0.213, 0.426 and 0.362, and the text reads "1.0 + 2.0 / 4.7 GB".
        /// </summary>
        private void RefreshSpaceShow()
        {
            try
            {
                double usedRatio = 0.0;
                double requireRatio = 0.0;
                double freeRatio = 0.0;
                if (this.m_MediaUsedSpace > this.m_MediaMaxCapacity)
                {
                    return;
                }
                // A full disc or a zero capacity fills the bar as used and turns it red. The zero
                // test also keeps the division below from dividing by 0.
                if (this.m_MediaUsedSpace >= this.m_MediaMaxCapacity || this.m_MediaMaxCapacity == 0L)
                {
                    usedRatio = 1.0;
                    this.Bar_Fill_Orange.Fill = this.Bar_Fill_Red;
                    this.Bar_Stroke_Orange.Fill = this.Bar_Stroke_Red;
                    this.Bar_Fill2.Fill = this.Bar_Fill_Red;
                    this.Bar_Stroke2.Fill = this.Bar_Stroke_Red;
                    this.btnStart.IsEnabled = false;
                    this.m_MainWindow.SetMenuEnable(false);
                }
                else
                {
                    usedRatio = (double)this.m_MediaUsedSpace / (double)this.m_MediaMaxCapacity;
                    // If the data does not fit, required takes the rest of the bar. With used
                    // 3,000,000,000 of 4,700,000,000, required gets about 0.362 and free gets 0,
                    // whatever the real estimate is.
                    if (this.m_MediaUsedSpace + this.m_MediaRequireSpace >= this.m_MediaMaxCapacity)
                    {
                        requireRatio = 1.0 - usedRatio;
                        this.Bar_Fill_Orange.Fill = this.Bar_Fill_Red;
                        this.Bar_Stroke_Orange.Fill = this.Bar_Stroke_Red;
                        this.Bar_Fill2.Fill = this.Bar_Fill_Red;
                        this.Bar_Stroke2.Fill = this.Bar_Stroke_Red;
                        this.btnStart.IsEnabled = false;
                        this.m_MainWindow.SetMenuEnable(false);
                    }
                    else
                    {
                        requireRatio = (double)this.m_MediaRequireSpace / (double)this.m_MediaMaxCapacity;
                        this.Bar_Fill_Orange.Fill = this.brushRequireFill;
                        this.Bar_Stroke_Orange.Fill = this.brushRequireStroke;
                        this.Bar_Fill2.Fill = this.brushUsedFill;
                        this.Bar_Stroke2.Fill = this.brushUsedStroke;
                        // Start can only come on when something has to be written;
                        // SetStartButtonTrue then applies its own checks.
                        if (this.m_MediaRequireSpace > 0)
                        {
                            this.SetStartButtonTrue();
                        }
                        else
                        {
                            this.btnStart.IsEnabled = false;
                            this.m_MainWindow.SetMenuEnable(false);
                        }
                    }
                }
                freeRatio = 1.0 - usedRatio - requireRatio;
                // One unit is chosen from all three values so the numbers in the text can be
                // compared directly.
                string addUnit = this.GetAddUnit();
                this.txtUsedSpace.Text = this.m_UsingRang + " " + this.ChangeSpaceToString(this.m_MediaUsedSpace, addUnit) + " + " + this.ChangeSpaceToString(this.m_MediaRequireSpace, addUnit) + " / " + this.ChangeSpaceToString(this.m_MediaMaxCapacity, addUnit) + " " + addUnit;
                this.grdUsedSpace.ColumnDefinitions[0].Width = new GridLength(usedRatio, GridUnitType.Star);
                this.grdUsedSpace.ColumnDefinitions[1].Width = new GridLength(requireRatio, GridUnitType.Star);
                this.grdUsedSpace.ColumnDefinitions[2].Width = new GridLength(freeRatio, GridUnitType.Star);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Format-mode bar: the existing content is ignored, so usedRatio stays 0 and only required
        /// space is drawn against capacity. Required 2,000,000,000 of 4,700,000,000 gives about
        /// 0.426 with the text "2.0 / 4.7 GB". Anything at or above capacity fills the bar red.
        /// </summary>
        private void RefreshSpaceShowNotAdd()
        {
            try
            {
                double usedRatio = 0.0;
                double requireRatio = 0.0;
                double freeRatio = 0.0;
                // This early return still looks at used space even though this layout never draws
                // it.
                if (this.m_MediaUsedSpace > this.m_MediaMaxCapacity)
                {
                    return;
                }
                if (this.m_MediaRequireSpace >= this.m_MediaMaxCapacity || this.m_MediaMaxCapacity == 0L)
                {
                    requireRatio = 1.0;
                    this.Bar_Fill_Orange.Fill = this.Bar_Fill_Red;
                    this.Bar_Stroke_Orange.Fill = this.Bar_Stroke_Red;
                    this.Bar_Fill2.Fill = this.Bar_Fill_Red;
                    this.Bar_Stroke2.Fill = this.Bar_Stroke_Red;
                    this.btnStart.IsEnabled = false;
                    this.m_MainWindow.SetMenuEnable(false);
                }
                else
                {
                    requireRatio = (double)this.m_MediaRequireSpace / (double)this.m_MediaMaxCapacity;
                    this.Bar_Fill_Orange.Fill = this.brushRequireFill;
                    this.Bar_Stroke_Orange.Fill = this.brushRequireStroke;
                    this.Bar_Fill2.Fill = this.brushUsedFill;
                    this.Bar_Stroke2.Fill = this.brushUsedStroke;
                    if (this.m_MediaRequireSpace > 0)
                    {
                        this.SetStartButtonTrue();
                    }
                    else
                    {
                        this.btnStart.IsEnabled = false;
                        this.m_MainWindow.SetMenuEnable(false);
                    }
                }
                freeRatio = 1.0 - usedRatio - requireRatio;
                string otherUnit = this.GetOtherUnit();
                this.txtUsedSpace.Text = this.m_UsingRang + " " + this.ChangeSpaceToString(this.m_MediaRequireSpace, otherUnit) + " / " + this.ChangeSpaceToString(this.m_MediaMaxCapacity, otherUnit) + " " + otherUnit;
                this.grdUsedSpace.ColumnDefinitions[0].Width = new GridLength(usedRatio, GridUnitType.Star);
                this.grdUsedSpace.ColumnDefinitions[1].Width = new GridLength(requireRatio, GridUnitType.Star);
                this.grdUsedSpace.ColumnDefinitions[2].Width = new GridLength(freeRatio, GridUnitType.Star);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Formats bytes in decimal units. GB and MB keep one decimal place. KB is a whole number
        /// from 1000 bytes upward, so 2,500 gives "2" because Math.Round rounds halves to even, and
        /// 500 gives "0.5". An unknown unit gives "", and any exception gives "1.0".
        /// </summary>
        private string ChangeSpaceToString(ulong mediaSpace, string unit)
        {
            try
            {
                string result = "";
                double size = 0.0;
                if (unit == "GB")
                {
                    size = (double)mediaSpace / ONE_GB;
                    size = Math.Round(size, 1);
                    result = $"{size:f1}";
                }
                else if (unit == "MB")
                {
                    size = (double)mediaSpace / ONE_MB;
                    size = Math.Round(size, 1);
                    result = $"{size:f1}";
                }
                else if (unit == "KB")
                {
                    if (mediaSpace >= ONE_KB)
                    {
                        size = (double)mediaSpace / ONE_KB;
                        size = Math.Round(size, 0);
                        result = $"{size:f0}";
                    }
                    else
                    {
                        size = (double)mediaSpace / ONE_KB;
                        size = Math.Round(size, 1);
                        result = $"{size:f1}";
                    }
                }
                return result;
            }
            catch
            {
                return "1.0";
            }
        }

        /// <summary>
        /// Formats bytes in binary units with integer arithmetic that rounds halves up: it
        /// multiplies by 10, divides, and adds one when twice the remainder reaches the divisor.
        /// 1,100,000,000 bytes in GB gives quotient 10 with remainder 262,581,760, which is too
        /// small to round up, so the result is "1.0".
        /// </summary>
        private string ChangeFileSpaceToString(ulong mediaSpace, string unit)
        {
            try
            {
                string result = "";
                ulong remainder = 0uL;
                ulong quotient = 0uL;
                if (unit == "GB")
                {
                    quotient = mediaSpace * 10 / ONE_GB_FILE;
                    remainder = mediaSpace * 10 % ONE_GB_FILE;
                    if (remainder * 2 >= ONE_GB_FILE)
                    {
                        quotient++;
                    }
                    result = $"{(double)quotient / 10.0:f1}";
                }
                else if (unit == "MB")
                {
                    quotient = mediaSpace * 10 / ONE_MB_FILE;
                    remainder = mediaSpace * 10 % ONE_MB_FILE;
                    if (remainder * 2 >= ONE_MB_FILE)
                    {
                        quotient++;
                    }
                    result = $"{(double)quotient / 10.0:f1}";
                }
                else if (unit == "KB")
                {
                    // From 1024 bytes upward KB is shown as a whole number with halves rounded up,
                    // so 1,536 bytes (quotient 1, remainder 512) gives "2".
                    if (mediaSpace >= ONE_KB_FILE)
                    {
                        quotient = mediaSpace / ONE_KB_FILE;
                        remainder = mediaSpace % ONE_KB_FILE;
                        if (remainder * 2 >= ONE_KB_FILE)
                        {
                            quotient++;
                        }
                        result = $"{quotient:D}";
                    }
                    else
                    {
                        quotient = mediaSpace * 10 / ONE_KB_FILE;
                        remainder = mediaSpace * 10 % ONE_KB_FILE;
                        if (remainder * 2 >= ONE_KB_FILE)
                        {
                            quotient++;
                        }
                        result = $"{(double)quotient / 10.0:f1}";
                    }
                }
                return result;
            }
            catch
            {
                return "1.0";
            }
        }

        /// <summary>
        /// Returns the largest unit that any of the three values reaches. Used 0, required
        /// 500,000,000 and capacity 700,000,000 give "MB".
        /// </summary>
        private string GetAddUnit()
        {
            try
            {
                if (this.m_MediaUsedSpace >= ONE_GB || this.m_MediaRequireSpace >= ONE_GB || this.m_MediaMaxCapacity >= ONE_GB)
                {
                    return "GB";
                }
                if (this.m_MediaUsedSpace >= ONE_MB || this.m_MediaRequireSpace >= ONE_MB || this.m_MediaMaxCapacity >= ONE_MB)
                {
                    return "MB";
                }
                return "KB";
            }
            catch
            {
                return "GB";
            }
        }

        /// <summary>
        /// Same rule as GetAddUnit without used space, matching the format-mode bar that leaves it
        /// out.
        /// </summary>
        private string GetOtherUnit()
        {
            try
            {
                if (this.m_MediaRequireSpace >= ONE_GB || this.m_MediaMaxCapacity >= ONE_GB)
                {
                    return "GB";
                }
                if (this.m_MediaRequireSpace >= ONE_MB || this.m_MediaMaxCapacity >= ONE_MB)
                {
                    return "MB";
                }
                return "KB";
            }
            catch
            {
                return "GB";
            }
        }

        /// <summary>
        /// Enables start and the menu only when the main window allows output, IsCTDVRAvailable is
        /// true, there is at least one video and both lists match their collections in size. A size
        /// mismatch means the collections changed after the last rebuild.
        /// </summary>
        private void SetStartButtonTrue()
        {
            if (this.m_MainWindow.MenuOutOutEnable && this.m_MainWindow.IsCTDVRAvailable)
            {
                if (this.m_VideoList.Count < 1)
                {
                    this.btnStart.IsEnabled = false;
                    this.m_MainWindow.SetMenuEnable(false);
                }
                else if (this.m_VideoList.Count == this.m_MainWindow.VideoCollection.Count && this.m_MapList.Count == this.m_MainWindow.ImageCollection.Count)
                {
                    this.btnStart.IsEnabled = true;
                    this.m_MainWindow.SetMenuEnable(true);
                }
                else
                {
                    this.btnStart.IsEnabled = false;
                    this.m_MainWindow.SetMenuEnable(false);
                }
            }
            else
            {
                this.btnStart.IsEnabled = false;
                this.m_MainWindow.SetMenuEnable(false);
            }
            // Keeps the menu in step with the button in every branch above.
            this.m_MainWindow.SetMenuEnable(this.btnStart.IsEnabled);
        }

        /// <summary>
        /// Asks a Yes/No question showing the estimated time and returns true only on Yes; any
        /// other answer returns false. Under 51 minutes the time is shown in minutes. Otherwise it
        /// is split into hours and minutes, so 125 becomes 2 h 5 min and 120 uses the hours-only
        /// message with 2.
        /// </summary>
        private bool IsContinueUseTSUBAKITranscode(long milliSeconds)
        {
            bool flag = true;
            // SecondsToMinutesRoundedUp takes whole seconds. The result is used as minutes for the prompt text
            // and compared against BREAK_UP_MINS (51).
            long minutes = OnimushaUICommon.DiskInfoManager.SecondsToMinutesRoundedUp(milliSeconds / 1000);
            long hours = 1L;
            string message = string.Empty;
            string messageBoxText;
            if (minutes < 51)
            {
                message = string.Format(this.stringLoader.GetString("EXP_MES_CONFIRM_USE__WITH_HARDWARE_ENCODE_MIN"), minutes);
                messageBoxText = message;
                MessageBoxResult messageBoxResult = OnimushaUICommon.MessageBox.Show(messageBoxText, this.m_ApplicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    return flag;
                }
            }
            else
            {
                hours = minutes / 60;
                minutes %= 60;
                if (minutes == 0L)
                {
                    message = string.Format(this.stringLoader.GetString("EXP_MES_CONFIRM_USE__WITH_HARDWARE_ENCODE_HOUR"), hours);
                    messageBoxText = message;
                    MessageBoxResult messageBoxResult = OnimushaUICommon.MessageBox.Show(messageBoxText, this.m_ApplicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        return flag;
                    }
                }
                else
                {
                    message = string.Format(this.stringLoader.GetString("EXP_MES_CONFIRM_USE__WITH_HARDWARE_ENCODE_HOUR_MIN"), hours, minutes);
                    messageBoxText = message;
                    MessageBoxResult messageBoxResult = OnimushaUICommon.MessageBox.Show(messageBoxText, this.m_ApplicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        return flag;
                    }
                }
            }
            flag = false;
            return flag;
        }

        /// <summary>
        /// Runs on the start button. It checks the guest account, the video count, the 2 MB
        /// minimum, the drive, the still count, the total time and the source files. It then sets
        /// the video system and encoder flags, may ask about hardware encoding, shows the space
        /// check, and, unless that is cancelled, rebuilds the lists and shows the burning window.
        /// </summary>
        public void ExportStart(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ExporterAppMgr.CheckIsGuestUser())
                {
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_LIMIT_OF_GUEST_ACCOUNT"), this.m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                // Held reset for the whole export. The finally sets it on every exit, including
                // the guest return, which happens before this reset.
                Exporter.MainUIUitility.EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Reset();
                if (this.m_VideoList.Count < 1)
                {
                    return;
                }
                if (this.IsLowerThan2M())
                {
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CANNOT_BURN_LESS_THAN_TWO_MB_DVD-DR"), this.m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                // Selects the drive by the combo index directly, not through
                // m_SelectedIndexOfCombox.
                AuthoringServerResult authoringServerResult = this.m_MainWindow.SelectDrive((uint)this.cboDrive.SelectedIndex);
                if (authoringServerResult == AuthoringServerResult.ResultErrorDriveNotFound)
                {
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_SPECIFIED_DRIVE_NOT_FOUND"), this.m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                if (this.m_MapList.Count > MAPMAXCOUNT)
                {
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CANT_BURN_SO_MANY_STILL_FILES"), this.m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                ulong durationMilliSec_sum = 0uL;
                // CheckTotalVideoTime fills durationMilliSec_sum, which becomes the argument of
                // the error message.
                if (!Exporter.MainUIUitility.DiscExporterHelper.CheckTotalVideoTime(this.m_VideoList, ref durationMilliSec_sum))
                {
                    string messageBoxText = string.Format(this.stringLoader.GetString("EXP_MES_CANT_EXPORT_SO_LONG_FILE"), durationMilliSec_sum);
                    OnimushaUICommon.MessageBox.Show(messageBoxText, this.m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                // VideoMode "1" passes false and any other value passes true, the same split
                // SetDiskInfoForWrapper uses for PAL and NTSC.
                string videoMode = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");
                if (videoMode == "1")
                {
                    this.m_DiscExporterWrapper.SetVideoSystem(false);
                }
                else
                {
                    this.m_DiscExporterWrapper.SetVideoSystem(true);
                }
                this.SetDiskInfoForWrapper();
                // Overrides the mode string that SetDiskInfoForWrapper has just written, but only
                // when the format radio button is shown and checked.
                if (this.rdoFormat.IsChecked.Value && this.rdoFormat.Visibility == Visibility.Visible)
                {
                    this.m_BurningWindow.WrittingMode = "FormatIsChecked";
                }
                if (!this.IsFileAllExist())
                {
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_ERROR_NOT_FIND_SOURCE_FILES"), this.m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                bool isBoardFree = false;
                // The board is queried only when hardware encoding is on, and the flags are turned
                // on only when both conditions hold.
                if (MainUI.GetIsUseHardEncode())
                {
                    isBoardFree = OnimushaOptions.IsTsubakiBoardFree();
                }
                if (MainUI.GetIsUseHardEncode() && isBoardFree)
                {
                    this.m_DiscExporterWrapper.SetTsubakiFlags(true, false);
                }
                else
                {
                    this.m_DiscExporterWrapper.SetTsubakiFlags(false, false);
                }
                if (MainUI.GetIsUseHardEncode())
                {
                    if (isBoardFree)
                    {
                        // A result of 0 means no video qualifies, so no question is asked.
                        long decodeTime = this.EstimateTSUBAKIDecodeTime();
                        if (decodeTime != 0L && !this.IsContinueUseTSUBAKITranscode(decodeTime))
                        {
                            return;
                        }
                    }
                }
                // Both dialogs are modal with the main window as owner, and the owner is cleared
                // again after each one closes.
                this.m_DiscSpaceCheckingWindow.DiscExportType = discExportType.DVD_RW;
                this.m_DiscSpaceCheckingWindow.Owner = this.m_MainWindow;
                this.m_DiscSpaceCheckingWindow.ShowDialog();
                this.m_DiscSpaceCheckingWindow.Owner = null;
                if (!this.m_DiscSpaceCheckingWindow.IsCancelled)
                {
                    this.m_DiscExporterWrapper.SetNeedDeleteDvrmsMidFile(this.m_DiscSpaceCheckingWindow.IsNeedDeleteDvrMsTempFile);
                    // This runs on the UI thread; AddDataForExport's lock keeps the worker thread
                    // from rebuilding the same lists at the same time.
                    this.AddDataForExport();
                    this.m_BurningWindow.Owner = this.m_MainWindow;
                    this.m_BurningWindow.ShowDialog();
                    this.m_BurningWindow.Owner = null;
                }
            }
            catch
            {
            }
            finally
            {
                Exporter.MainUIUitility.EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Set();
            }
        }

        /// <summary>
        /// A video qualifies when its format matches the output system (NTSC with EDVFNTSC,
        /// otherwise PAL with EDVFPAL), it has no marked scenes, its media type is high and its
        /// width is 1920 or 1440.
        /// </summary>
        private bool CanFileConvertingUseTSUBAKI(videoData vData)
        {
            if (((MainUI.IsOutputNTSC() && vData.videoFormat == ExDrpVideoFormatRef.EDVFNTSC) || (!MainUI.IsOutputNTSC() && vData.videoFormat == ExDrpVideoFormatRef.EDVFPAL)) && vData.sceneInfoList.Count == 0 && vData.mediaType == ExDrpMediaTypeRef.high && (vData.width == 1920 || vData.width == 1440))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds 1.2 times the duration of each qualifying video and truncates each product to long.
        /// Videos of 600,000 ms and 300,000 ms give 720,000 + 360,000 = 1,080,000 ms.
        /// </summary>
        private long EstimateTSUBAKIDecodeTime()
        {
            long total = 0L;
            foreach (videoData data in this.m_VideoList)
            {
                if (this.CanFileConvertingUseTSUBAKI(data))
                {
                    total += (long)(ESTIMATE_FACTOR * (float)data.ulDurationMilliSec);
                }
            }
            return total;
        }

        /// <summary>
        /// Reloads driverList and replaces the display name of the first entry whose driver
        /// matches, saving and reapplying SelectedIndex around the replacement. If no entry
        /// matches, nothing changes.
        /// </summary>
        public void DiskEject(sbyte driver)
        {
            try
            {
                this.driverList = this.m_MainWindow.DiscDriverList;
                for (int i = 0; i < this.driverList.Count; i++)
                {
                    if (((DriverInfoWrapper)this.driverList[i]).driver == driver)
                    {
                        int selectedIndex = this.cboDrive.SelectedIndex;
                        string displayName = string.Empty;
                        this.m_MainWindow.GetDirveDisplayName(driver, ref displayName);
                        this.cboDrive.Items[i] = displayName;
                        this.cboDrive.SelectedIndex = selectedIndex;
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Entries with bDrpTimelineEx set are not checked on disk. It returns false at the first
        /// missing file and true for an empty list.
        /// </summary>
        private bool IsFileAllExist()
        {
            for (int i = 0; i < this.m_VideoList.Count; i++)
            {
                if (!(this.m_VideoList[i] as videoData).bDrpTimelineEx && !File.Exists((this.m_VideoList[i] as videoData).fileName))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the main window's collection, not m_VideoList, and stops at the first part that
        /// is too small. The limit is 2,097,152 bytes, twice ONE_MB_FILE, or TWOSECOND for formats
        /// checked by duration.
        /// </summary>
        private bool IsLowerThan2M()
        {
            bool result = false;
            try
            {
                for (int i = 0; i < this.m_MainWindow.VideoCollection.Count; i++)
                {
                    // A video without divisions is tested as a whole: by file size for dvr-ms or
                    // ts, and by duration for every other format.
                    if (this.m_MainWindow.VideoCollection[i].DivisionCellection.Count == 0)
                    {
                        if (this.m_MainWindow.VideoCollection[i].IsDvrms)
                        {
                            if (this.m_MainWindow.VideoCollection[i].FileSize < 2097152)
                            {
                                result = true;
                                break;
                            }
                        }
                        else if (this.m_MainWindow.VideoCollection[i].VideoSystemType == ExDrpMpegSystemType.ts)
                        {
                            if (this.m_MainWindow.VideoCollection[i].FileSize < 2097152)
                            {
                                result = true;
                                break;
                            }
                        }
                        else if (this.m_MainWindow.VideoCollection[i].FileDuration < TWOSECOND)
                        {
                            result = true;
                            break;
                        }
                        continue;
                    }
                    if (this.m_MainWindow.VideoCollection[i].IsDvrms)
                    {
                        for (int j = 0; j < this.m_MainWindow.VideoCollection[i].DivisionCellection.Count; j++)
                        {
                            // Estimates a marked division's bytes as its share of the duration
                            // times the file size. With a 100,000,000-byte, 600,000 ms file, a
                            // 10,000 ms division comes to 1,666,666 bytes, which is below the
                            // limit.
                            if (this.m_MainWindow.VideoCollection[i].DivisionCellection[j].IsMarked && Math.Truncate((double)this.m_MainWindow.VideoCollection[i].DivisionCellection[j].Duration / (double)this.m_MainWindow.VideoCollection[i].FileDuration * (double)this.m_MainWindow.VideoCollection[i].FileSize) < 2097152.0)
                            {
                                result = true;
                                break;
                            }
                        }
                        if (!result)
                        {
                            continue;
                        }
                        break;
                    }
                    if (this.m_MainWindow.VideoCollection[i].VideoSystemType == ExDrpMpegSystemType.ts)
                    {
                        for (int k = 0; k < this.m_MainWindow.VideoCollection[i].DivisionCellection.Count; k++)
                        {
                            if (this.m_MainWindow.VideoCollection[i].DivisionCellection[k].IsMarked && Math.Truncate((double)this.m_MainWindow.VideoCollection[i].DivisionCellection[k].Duration / (double)this.m_MainWindow.VideoCollection[i].FileDuration * (double)this.m_MainWindow.VideoCollection[i].FileSize) < 2097152.0)
                            {
                                result = true;
                                break;
                            }
                        }
                        if (!result)
                        {
                            continue;
                        }
                        break;
                    }
                    // Other formats test each marked division's duration against 2000 ms. Unmarked
                    // divisions are never tested, so a video whose divisions are all unmarked
                    // always passes.
                    for (int l = 0; l < this.m_MainWindow.VideoCollection[i].DivisionCellection.Count; l++)
                    {
                        if (this.m_MainWindow.VideoCollection[i].DivisionCellection[l].IsMarked && this.m_MainWindow.VideoCollection[i].DivisionCellection[l].Duration < TWOSECOND)
                        {
                            result = true;
                            break;
                        }
                    }
                    if (result)
                    {
                        break;
                    }
                }
            }
            catch
            {
            }
            return result;
        }
    }
}
