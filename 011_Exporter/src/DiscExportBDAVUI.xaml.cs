/*
 * Drives a WPF page that exports the main window's video collection to a disc in BDAV form through
 * a native exporter wrapper. Main-window events for drive lists, material changes and button
 * enabling mostly just signal InsertDataHandle. That signal wakes a background thread, which
 * rebuilds m_VideoList from the collection, hands it to the wrapper, estimates the space needed
 * and then marshals a redraw of the used/required/free space bar to the UI thread. The write mode
 * (0 format, 1 add, anything else blank-only) comes from the radio buttons and the disc contents,
 * and SetDiskInfoForWrapper turns it into a discInfo before each estimate and before burning.
 * ExportStart runs its checks, a space-checking dialog and the modal burning window, keeping the
 * outputting wait handle reset until it returns.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO;
using OnimushaUICommon;
using System.Collections.ObjectModel;
using System.Collections;
using Exporter.MainUIUitility;
using ExporterWrapper;
using Exporter.MainUICollection;

namespace Exporter
{
    public partial class DiscExportBDAVUI : Page
    {
        // The red bar brushes are keyed resources in the page markup, which makes no field for them.
        private System.Windows.Media.Brush Bar_Stroke_Red { get { return (System.Windows.Media.Brush)btnStart.FindResource("Bar_Stroke_Red"); } }
        /// <summary>
        /// Looked up on every read, starting the resource search from btnStart so the lookup walks
        /// up through the page's resource scope.
        /// </summary>
        private System.Windows.Media.Brush Bar_Fill_Red { get { return (System.Windows.Media.Brush)btnStart.FindResource("Bar_Fill_Red"); } }

        /// <summary>
        /// Named events are shared by name: every EventWaitHandle created with the same name in the
        /// session refers to one kernel event, so two pages of this type share each signal.
        /// </summary>
        private const string INSERTDATAHANDLE = "insertdatahandlebdav";
        private const string LEAVEADDTHREADD = "VDleaveaddthreaddbdav";
        /// <summary>
        /// Upper bound on m_MapList.Count checked in ExportStart; a larger count stops the export
        /// with a warning.
        /// </summary>
        private const uint MAPMAXCOUNT = 495;
        /// <summary>
        /// Binary (1024-based) sizes, used only by ChangeFileSpaceToString.
        /// </summary>
        private const ulong ONE_GB_FILE = 1024UL * 1024UL * 1024UL;
        private const ulong ONE_MB_FILE = 1024UL * 1024UL;
        private const ulong ONE_KB_FILE = 1024UL;
        //mediaspace capacity
        private const ulong ONE_GB = 1000UL * 1000UL * 1000UL;
        private const ulong ONE_MB = 1000UL * 1000UL;
        private const ulong ONE_KB = 1000UL;
        /// <summary>
        /// Capacity assumed by OnLoaded before any drive has been read; CalculateRequireSpace
        /// replaces it with the selected drive's value.
        /// </summary>
        private const ulong SIZE_OF_NOMEDIA = 24200000000UL;

        /// <summary>
        /// Delegate shapes for Dispatcher.Invoke and BeginInvoke when the matching method is
        /// reached from a thread other than the UI thread.
        /// </summary>
        private delegate void UpdateComboxSelectChanged(MediaStatus MediaStatus);
        private delegate void UpdateRefreshSpaceShow();
        private delegate void UpdatecboDriveItemsInitailCompleted();
        private delegate void UpdateSetGridCover();

        /// <summary>
        /// Appended to a drive letter, so 'E' gives E:\BDAV; whether that folder exists on the disc
        /// decides if adding to the disc is offered or required.
        /// </summary>
        private const string FOLDER_DVDVR = ":\\BDAV";
        private const uint MEDIA_INFORMATION_UPDATE_TIME = 80000;
        /// <summary>
        /// Set only after UpdateUIWhenInitailEnd has cached the burning window, the space-check
        /// window and the wrapper; the worker thread and the ExportButtonEnable handler do nothing
        /// while it is false.
        /// </summary>
        private bool m_UIInitialCompleted = false;

        private Thread m_ThreadAddData;
        /// <summary>
        /// Manual-reset and created signalled, so the worker's first wait passes at once. Each Set
        /// requests one more rebuild pass, and because the worker resets it at the start of each
        /// pass, sets arriving during a pass coalesce into a single following pass.
        /// </summary>
        private EventWaitHandle InsertDataHandle = new EventWaitHandle(true, EventResetMode.ManualReset, INSERTDATAHANDLE);
        /// <summary>
        /// The worker tests this with a zero timeout between steps; once it is set, the worker loop
        /// exits at its next check.
        /// </summary>
        private EventWaitHandle leavehandle = new EventWaitHandle(false, EventResetMode.ManualReset, LEAVEADDTHREADD);
        /// <summary>
        /// True when a disc that is not complete, of BD-ROM type, already carries the BDAV folder;
        /// this forces the add-style space view and write mode 1 without showing the radio buttons.
        /// </summary>
        private bool m_isMustAdd = false;

        /// <summary>
        /// Snapshot of the collection converted to wrapper videoData, rebuilt by AddDataForExport
        /// on every pass and also used as the lock object for that rebuild.
        /// </summary>
        private ArrayList m_VideoList;
        private ArrayList m_MapList;

        bool m_AuthoringServerIsCanBeAccessed = true;
        private MainUI m_MainWindow;
        private ArrayList driverList;
        private ExporterWrapper.CIDiscExporterWrapper m_DiscExporterWrapper;
        private DiscBurningProgressUI m_BurningWindow;
        private DiscSpaceCheckingUI m_DiscSpaceCheckingWindow;
        /// <summary>
        /// Index into driverList and MediaStatusArryList, -1 until the first valid selection; while
        /// it is -1 the ArrayList indexer throws in CalculateRequireSpace and the estimate is
        /// skipped by its catch.
        /// </summary>
        private int m_SelectedIndexOfCombox = -1;
        private string m_ApplicationTitle = "";
        /// <summary>
        /// Disc capacity, space already used on the disc and space the export is estimated to need,
        /// shown in the bar with 1000-based units.
        /// </summary>
        private ulong m_MediaMaxCapacity;
        private ulong m_MediaUsedSpace;
        private ulong m_MediaRequireSpace;
        /// <summary>
        /// Receives the second output of the wrapper's EstimateVirtualImageSize.
        /// </summary>
        private bool m_UseOneDisc;
        private StringLoader stringLoader;
        /// <summary>
        /// Localized prefix of the space text, followed by the figures that RefreshSpaceShow or
        /// RefreshSpaceShowNotAdd build.
        /// </summary>
        private string m_UsingRang = "";
        /// <summary>
        /// Multiplier taken from the selected drive and applied to the wrapper's size estimate.
        /// </summary>
        private double m_Scale = 1.0;
        /// <summary>
        /// Disc title kept in step with txtTitle by OnTextChanged; a null or empty title is
        /// replaced by one space before it goes to the wrapper.
        /// </summary>
        private string m_Title = "";
        /// <summary>
        /// 0 writes after formatting, 1 adds to the existing disc contents, and any other value
        /// selects blank-only writing, as mapped in SetDiskInfoForWrapper.
        /// </summary>
        int m_WriteMode = 0;
        /// <summary>
        /// Subscriptions are made first through Active; the localized titles and the two lists are
        /// created afterwards.
        /// </summary>
        public DiscExportBDAVUI(MainUI mainWindow)
        {
            InitializeComponent();
            m_MainWindow = mainWindow;
            Active();
            stringLoader = new StringLoader();
            m_ApplicationTitle = stringLoader.GetString("EXP_DI-EXP21_RES_1");
            m_UsingRang = stringLoader.GetString("EXP_DI-EXP00_DISC_RES_4");
            m_VideoList = new ArrayList();
            m_MapList = new ArrayList();
        }

        /// <summary>
        /// Removes each handler and then adds it again, so repeated calls to Active do not stack
        /// duplicate subscriptions.
        /// </summary>
        public void Active()
        {
            m_MainWindow.GetDriverListEvent -= new MainUI.delegateGetDriverList(m_MainWindow_GetDriverListEvent);
            m_MainWindow.exporterMaterial -= new MainUI.ExproterMaterialHandler(m_MainWindow_exporterMaterial);
            m_MainWindow.ExportButtonEnable -= new MainUI.ExportButtonEnableHandlder(m_MainWindow_ExportButtonEnable);

            m_MainWindow.GetDriverListEvent += new MainUI.delegateGetDriverList(m_MainWindow_GetDriverListEvent);
            m_MainWindow.exporterMaterial += new MainUI.ExproterMaterialHandler(m_MainWindow_exporterMaterial);
            m_MainWindow.ExportButtonEnable += new MainUI.ExportButtonEnableHandlder(m_MainWindow_ExportButtonEnable);
        }

        /// <summary>
        /// Acts only while the page is visible and initialized. Enabling is not applied here: it
        /// requests a worker pass, whose redraw decides through SetStartButtonTrue. Disabling takes
        /// effect at once.
        /// </summary>
        void m_MainWindow_ExportButtonEnable(object sender, MainUI.ExportButtonEnableEventArgs e)
        {
            try
            {
                if (IsVisible)
                {
                    if (m_UIInitialCompleted)
                    {
                        if (e.isEnable)
                        {
                            InsertDataHandle.Set();
                        }
                        else
                        {
                            btnStart.IsEnabled = false;
                            m_MainWindow.SetMenuEnable(false);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Takes the main window's current drive list and refills the combo box, marshalling to the
        /// UI thread when the event is raised elsewhere.
        /// </summary>
        void m_MainWindow_GetDriverListEvent(object sender, EventArgs e)
        {
            try
            {
                driverList = m_MainWindow.DiscDriverList;
                TryToUpdatecboDriveItems();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Start stays disabled until the worker has rebuilt the data and re-evaluated the space,
        /// which the Set requests.
        /// </summary>
        void m_MainWindow_exporterMaterial(object sender, EventArgs e)
        {
            if (IsVisible)
            {
                try
                {
                    btnStart.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                    InsertDataHandle.Set();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Resets the page to its empty state on each load: format mode, hidden add/format choices,
        /// a bar whose free column takes the whole width, the default capacity and a cleared,
        /// disabled title.
        /// </summary>
        void OnLoaded(object sender, EventArgs e)
        {
            try
            {
                if (m_BurningWindow != null)
                {
                    m_BurningWindow.WrittingMode = "Format";
                }

                btnStart.IsEnabled = false;
                m_MainWindow.SetMenuEnable(false);
                // Covers the page with the main window's right-grid background until a drive list
                // is shown.
                gridCover.Background = m_MainWindow.Right_Grid.Background;

                btnStart.IsEnabled = false;
                m_MainWindow.SetMenuEnable(false);
                m_WriteMode = 0;
                rdoAdd.Visibility = Visibility.Collapsed;
                rdoFormat.Visibility = Visibility.Collapsed;
                // Star weights 0, 0 and 1 give the free column the whole bar.
                grdUsedSpace.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Star);
                grdUsedSpace.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
                grdUsedSpace.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
                txtUsedSpace.Text = m_UsingRang + " 0.0 / 25 GB";
                m_MediaMaxCapacity = SIZE_OF_NOMEDIA;
                m_MediaUsedSpace = 0;
                m_MediaRequireSpace = 0;
                txtTitle.Text = "";
                txtTitle.IsEnabled = false;
                m_Title = txtTitle.Text;
                // If the wrapper failed to start, the cover is shown over the page.
                if (m_MainWindow.DiscWrapperInitialFailed)
                {
                    gridCover.Visibility = Visibility.Visible;
                    leavehandle.Set();
                }
                // When the wrapper is already ready but this page has not taken its references,
                // take them now; otherwise only redraw and keep start disabled.
                if (m_MainWindow.DiscWrapperInitialCompleted)
                {
                    if (!m_UIInitialCompleted)
                    {
                        UpdateUIWhenInitailEnd();
                    }
                }
                else
                {
                    UpdateShowByState();
                    btnStart.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }

                // Items left from an earlier load are rebuilt, so the stored drive choice is
                // applied again.
                if (cboDrive.Items.Count != 0)
                {
                    UpdatecboDriveItems();
                }
                // Clears a leave request left by an earlier unload and signals one pass before
                // starting the worker, so its first wait returns at once; CreateThreadToAddData
                // makes a thread only when none is stored.
                leavehandle.Reset();
                InsertDataHandle.Set();
                CreateThreadToAddData();
                // Without the availability flag the whole page is disabled and its texts are
                // greyed.
                if (!m_MainWindow.IsCTDVRAvailable)
                {
                    DocumentRoot.IsEnabled = false;
                    Title_tex.Foreground = SystemColors.GrayTextBrush;
                    TextBlock.Foreground = SystemColors.GrayTextBrush;
                    txtUsedSpace.Foreground = SystemColors.GrayTextBrush;
                    txtErrorMessage.Foreground = SystemColors.GrayTextBrush;
                }
            }
            catch
            {
            }
            
        }

        /// <summary>
        /// Called once the disc wrapper is ready. The flag is cleared first so the worker skips
        /// passes while the references are replaced. It is set again only when the main window's
        /// drive-list query succeeded; otherwise the page is covered.
        /// </summary>
        public  void UpdateUIWhenInitailEnd()
        {
            try
            {
                m_UIInitialCompleted = false;

                // With output enabled but nothing converted yet, start stays off.
                if (m_MainWindow.MenuOutOutEnable && m_VideoList.Count < 1)
                {
                    btnStart.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }
                try
                {
                    if (m_MainWindow.GetDriverListResult != AuthoringServerResult.ResultSucess)
                    {
                        TryToSetGridCover();
                    }
                    else
                    {
                        // References are taken from the main window, not created here; all later
                        // wrapper and window calls on this page go through them.
                        m_BurningWindow = m_MainWindow.BurningWindow;
                        m_DiscSpaceCheckingWindow = m_MainWindow.DiscSpaceCheckingWindow;
                        m_DiscExporterWrapper = m_MainWindow.DiscExporterWrapper;
                        m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_BDAV;
                        // Pushes the current write mode and title before the first estimate, then
                        // wakes the worker.
                        SetDiskInfoForWrapper();
                        m_UIInitialCompleted = true;
                        InsertDataHandle.Set();
                    }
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
        /// Synchronous marshal: the caller waits until the UI thread, at idle priority, has shown
        /// the cover.
        /// </summary>
        public void TryToSetGridCover()
        {
            if (Dispatcher.CheckAccess())
            {
                SetGridCover();
            }
            else
            {
                Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new UpdateSetGridCover(SetGridCover));
            }
        }

        public void SetGridCover()
        {
            try
            {
                gridCover.Visibility = Visibility.Visible;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called by the worker; Invoke blocks it until the UI redraw has run, so the next pass
        /// cannot overlap the redraw.
        /// </summary>
        public void TryToRefreshSpace()
        {
            try
            {
                if (Dispatcher.CheckAccess())
                {
                    UpdateShowByState();
                }
                else
                {
                    Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new UpdateRefreshSpaceShow(UpdateShowByState));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Chooses the bar layout: the add view counts space already on the disc, the other view
        /// shows only the required space. Nothing is redrawn when the used space exceeds capacity.
        /// A null IsChecked makes .Value throw, which ends in the catch with no redraw.
        /// </summary>
        private void UpdateShowByState()
        {
            try
            {
                if (m_MediaUsedSpace <= m_MediaMaxCapacity)
                {
                    if (m_isMustAdd)
                    {
                        RefreshSpaceShow();
                    }
                    else
                    {
                        if (rdoAdd.IsChecked.Value && rdoAdd.Visibility == Visibility.Visible)
                        {
                            RefreshSpaceShow();
                        }
                        else
                        {
                            RefreshSpaceShowNotAdd();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Add view. Example: capacity 25,000,000,000, used 5,000,000,000 and required
        /// 10,000,000,000 give ranges 0.2, 0.4 and 0.4, and the text '5.0 + 10.0 / 25.0 GB' after
        /// the prefix. Red brushes and a disabled start appear when the disc is full or when used
        /// plus required reaches capacity.
        /// </summary>
        private void RefreshSpaceShow()
        {
            try
            {
                double usedRange = 0;
                double requireRange = 0;
                double freeRange = 0;
                if (m_MediaUsedSpace <= m_MediaMaxCapacity)
                {
                    // A zero capacity also lands here, so the division below never runs with a
                    // zero divisor.
                    if (m_MediaUsedSpace >= m_MediaMaxCapacity || m_MediaMaxCapacity == 0)
                    {
                        usedRange = 1;
                        Bar_Fill_Orange.Fill = Bar_Fill_Red;
                        Bar_Stroke_Orange.Fill = Bar_Stroke_Red;

                        Bar_Fill2.Fill = Bar_Fill_Red;
                        Bar_Stroke2.Fill = Bar_Stroke_Red;

                        btnStart.IsEnabled = false;
                        m_MainWindow.SetMenuEnable(false);
                    }
                    else
                    {
                        usedRange = ((double)m_MediaUsedSpace / (double)m_MediaMaxCapacity);
                        // Reaching exactly the capacity already counts as not fitting; the
                        // required column then fills the rest of the bar and the free column
                        // becomes 0.
                        if ((m_MediaUsedSpace + m_MediaRequireSpace) >= m_MediaMaxCapacity)
                        {
                            requireRange = 1.0 - usedRange;

                            Bar_Fill_Orange.Fill = Bar_Fill_Red;
                            Bar_Stroke_Orange.Fill = Bar_Stroke_Red;

                            Bar_Fill2.Fill = Bar_Fill_Red;
                            Bar_Stroke2.Fill = Bar_Stroke_Red;

                            btnStart.IsEnabled = false;
                            m_MainWindow.SetMenuEnable(false);
                        }
                        else
                        {
                            requireRange = ((double)m_MediaRequireSpace / (double)m_MediaMaxCapacity);
                            Bar_Fill_Orange.Fill = brushRequireFill;
                            Bar_Stroke_Orange.Fill = brushRequireStroke;

                            Bar_Fill2.Fill = brushUsedFill;
                            Bar_Stroke2.Fill = brushUsedStroke;

                            // A fitting but zero estimate keeps start off; CalculateRequireSpace
                            // sets 0 when the list is empty, the wrapper is not ready or the
                            // estimate failed. Otherwise SetStartButtonTrue applies its own
                            // checks.
                            if (m_MediaRequireSpace > 0)
                            {
                                SetStartButtonTrue();
                            }
                            else
                            {
                                btnStart.IsEnabled = false;
                                m_MainWindow.SetMenuEnable(false);
                            }
                        }
                    }
                    // The three ranges sum to 1.0 and serve as star weights, so only their ratio
                    // sets the column widths.
                    freeRange = 1.0 - usedRange - requireRange;
                    // One unit is used for all three figures, chosen by GetAddUnit from the
                    // largest of them.
                    string unit = GetAddUnit();

                    txtUsedSpace.Text = m_UsingRang + " " + ChangeSpaceToString(m_MediaUsedSpace, unit) + " + " + ChangeSpaceToString(m_MediaRequireSpace, unit) + " / " + ChangeSpaceToString(m_MediaMaxCapacity, unit) + " " + unit;
                    grdUsedSpace.ColumnDefinitions[0].Width = new GridLength(usedRange, GridUnitType.Star);
                    grdUsedSpace.ColumnDefinitions[1].Width = new GridLength(requireRange, GridUnitType.Star);
                    grdUsedSpace.ColumnDefinitions[2].Width = new GridLength(freeRange, GridUnitType.Star);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Format view: usedRange stays 0, so the used column has no width and the text shows only
        /// required / capacity. Example: 4,000,000,000 required of 25,000,000,000 gives weights
        /// 0.16 and 0.84 and '4.0 / 25.0 GB'. A required size at or above capacity fills the bar in
        /// red.
        /// </summary>
        private void RefreshSpaceShowNotAdd()
        {
            try
            {
                double usedRange = 0;
                double requireRange = 0;
                double freeRange = 0;
                if (m_MediaUsedSpace <= m_MediaMaxCapacity)
                {
                    if (m_MediaRequireSpace >= m_MediaMaxCapacity || m_MediaMaxCapacity == 0)
                    {
                        requireRange = 1;
                        Bar_Fill_Orange.Fill = Bar_Fill_Red;
                        Bar_Stroke_Orange.Fill = Bar_Stroke_Red;

                        Bar_Fill2.Fill = Bar_Fill_Red;
                        Bar_Stroke2.Fill = Bar_Stroke_Red;

                        btnStart.IsEnabled = false;
                        m_MainWindow.SetMenuEnable(false);
                    }
                    else
                    {
                        requireRange = ((double)m_MediaRequireSpace / (double)m_MediaMaxCapacity);
                        Bar_Fill_Orange.Fill = brushRequireFill;
                        Bar_Stroke_Orange.Fill = brushRequireStroke;

                        Bar_Fill2.Fill = brushUsedFill;
                        Bar_Stroke2.Fill = brushUsedStroke;

                        if (m_MediaRequireSpace > 0)
                        {
                            SetStartButtonTrue();
                        }
                        else
                        {
                            btnStart.IsEnabled = false;
                            m_MainWindow.SetMenuEnable(false);
                        }
                    }
                    freeRange = 1.0 - usedRange - requireRange;
                    // GetOtherUnit ignores the used space, because this view does not show it.
                    string unit = GetOtherUnit();

                    txtUsedSpace.Text = m_UsingRang + " " + ChangeSpaceToString(m_MediaRequireSpace, unit) + " / " + ChangeSpaceToString(m_MediaMaxCapacity, unit) + " " + unit;
                    grdUsedSpace.ColumnDefinitions[0].Width = new GridLength(usedRange, GridUnitType.Star);
                    grdUsedSpace.ColumnDefinitions[1].Width = new GridLength(requireRange, GridUnitType.Star);
                    grdUsedSpace.ColumnDefinitions[2].Width = new GridLength(freeRange, GridUnitType.Star);
                }
            }
            catch
            {
            }
        }

        
        /// <summary>
        /// From another thread this queues itself with BeginInvoke and returns at once; the queued
        /// call runs on the UI thread and takes the direct branch.
        /// </summary>
        public void TryToUpdatecboDriveItems()
        {
            try
            {
                if (Dispatcher.CheckAccess())
                {
                    UpdatecboDriveItems();
                }
                else
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new UpdatecboDriveItemsInitailCompleted(
                        TryToUpdatecboDriveItems));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rebuilds the combo box from driverList. With no drives it warns, but only when the page
        /// is visible, not yet covered and no box with this title is open, and then it covers the
        /// page. Otherwise it selects the drive matching the stored 'Drive' value, falls back to
        /// the first entry and uncovers the page.
        /// </summary>
        public void UpdatecboDriveItems()
        {
            try
            {
                cboDrive.Items.Clear();
                if (driverList.Count < 1)
                {
                    if (IsVisible && gridCover.Visibility != Visibility.Visible)
                    {
                        if (!OnimushaUICommon.MessageBox.Existed(m_ApplicationTitle))
                        {
                            OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_SPECIFIED_DRIVE_NOT_FOUND"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                    gridCover.Visibility = Visibility.Visible;
                }
                else
                {
                    string driveName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, "Drive");
                    for (int i = 0; i < driverList.Count; i++)
                    {
                        string driveDisplayName = "";
                        m_MainWindow.GetDirveDisplayName(((DriverInfoWrapper)driverList[i]).driver, ref driveDisplayName);
                        cboDrive.Items.Add(driveDisplayName);
                        // The driver value is a character code, so a value holding the code of 'E'
                        // compares as the string "E". When two entries match, the last one wins.
                        if (driveName == (char)((DriverInfoWrapper)driverList[i]).driver + "")
                        {
                            cboDrive.SelectedIndex = i;
                        }
                    }
                    if (cboDrive.SelectedItem == null)
                    {
                        cboDrive.SelectedIndex = 0;
                    }

                    gridCover.Visibility = Visibility.Hidden;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Both handles are set so a worker blocked in its wait wakes, sees the leave request and
        /// leaves its loop; the thread is then aborted and cleared, so the next load creates a new
        /// one.
        /// </summary>
        void OnUnloaded(object sender, EventArgs e)
        {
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
            {
            }
        }

        /// <summary>
        /// Creates at most one worker; as a background thread it does not keep the process alive
        /// after the windows close.
        /// </summary>
        private void CreateThreadToAddData()
        {
            try
            {
                if (m_ThreadAddData == null)
                {
                    m_ThreadAddData = new Thread(AddDataThread);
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

        /// <summary>
        /// Worker loop. It blocks until a pass is requested and resets the request before working,
        /// so requests made during a pass cause one more pass. Between converting, estimating and
        /// redrawing it rechecks the leave handle, so an unload stops it between steps. Passes are
        /// skipped until the page is initialized and has drives, and any exception ends the thread.
        /// </summary>
        public void AddDataThread()
        {
            try
            {
                while (InsertDataHandle.WaitOne(-1, true))
                {
                    if (leavehandle.WaitOne(0, true))
                    {
                        break;
                    }
                    InsertDataHandle.Reset();
                    if (m_UIInitialCompleted && cboDrive.Items.Count != 0)
                    {
                        AddDataForExport();
                        if (leavehandle.WaitOne(0, true))
                        {
                            break;
                        }
                        CalculateRequireSpace();
                        if (leavehandle.WaitOne(0, true))
                        {
                            break;
                        }
                        TryToRefreshSpace();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rebuilds m_VideoList from the main window's collection under that window's reader lock,
        /// which finally releases even if conversion throws, then hands the whole list to the
        /// wrapper. Each entry falls back from Title to Name, from RecordingDateTime to ChangeDate,
        /// and from an empty channel name to an empty string.
        /// </summary>
        private void AddDataForExport()
        {
            // ExportStart also calls this on the UI thread, so the lock keeps its rebuild and the
            // worker's rebuild from interleaving.
            lock (m_VideoList)
            {
            MainUI.rwlock.AcquireReaderLock(-1);
            try
            {
                try
                {
                    m_VideoList.Clear();
                    m_MapList.Clear();
                    for (int i = 0; i < m_MainWindow.VideoCollection.Count; i++)
                    {
                        JALNOTIAVideoInfo jalnotiaVideoInfo = m_MainWindow.VideoCollection[i];
                        ExporterWrapper.videoData vd = new ExporterWrapper.videoData();
                        if (string.IsNullOrEmpty(jalnotiaVideoInfo.Title))
                        {
                            vd.title = jalnotiaVideoInfo.Name;
                        }
                        else
                        {
                            vd.title = jalnotiaVideoInfo.Title;
                        }
                        if (string.IsNullOrEmpty(jalnotiaVideoInfo.RecordingDateTime))
                        {
                            vd.recordingDatetime = jalnotiaVideoInfo.ChangeDate;
                        }
                        else
                        {
                            vd.recordingDatetime = jalnotiaVideoInfo.RecordingDateTime;
                        }
                        if (string.IsNullOrEmpty(jalnotiaVideoInfo.ChannelName))
                        {
                            vd.channelName = "";
                        }
                        else
                        {
                            vd.channelName = jalnotiaVideoInfo.ChannelName;
                        }

                        vd.programInformation = jalnotiaVideoInfo.ProgramInformation;
                        vd.fileName = jalnotiaVideoInfo.FileName;
                        vd.bNeedConvert = true;
                        vd.ulDurationMilliSec = jalnotiaVideoInfo.FileDuration;
                        vd.ulFrameNum = jalnotiaVideoInfo.FrameNumber;
                        vd.Bitrate = (uint)jalnotiaVideoInfo.Bitrate;
                        vd.Framerate = (uint)jalnotiaVideoInfo.FramerateEx;
                        vd.FramerateBase = (uint)jalnotiaVideoInfo.FramerateBase;
                        vd.videoBitrate = (uint)jalnotiaVideoInfo.VideoBitrate;
                        vd.bDrpTimelineEx = jalnotiaVideoInfo.IsTimeLineEX;
                        vd.strDrpEditInfo = jalnotiaVideoInfo.DrpEditInfo;
                        vd.strMediaGuid = jalnotiaVideoInfo.GUID;
                        vd.dwAspectRatio = MainUIUitility.DiscExporterHelper.GetAspectRatioFromPoolBar(jalnotiaVideoInfo.AspectVal);
                        vd.mediaType = jalnotiaVideoInfo.OrientationType;
                        vd.height = jalnotiaVideoInfo.HeightSize;
                        vd.width = jalnotiaVideoInfo.WidthSize;
                        vd.bitrateType = jalnotiaVideoInfo.BitrateType;
                        vd.audioType = jalnotiaVideoInfo.AudioType;
                        vd.dwAudioBitrate = (uint)jalnotiaVideoInfo.AudioBitrate;
                        vd.channels = jalnotiaVideoInfo.Channels;
                        vd.audioCodec = jalnotiaVideoInfo.AudioCodec;
                        vd.bHasClosedCaption = jalnotiaVideoInfo.HasClosedCaption;
                        vd.bDvrms = jalnotiaVideoInfo.IsDvrms;
                        vd.videoCodec = jalnotiaVideoInfo.VideoCodec;
                        vd.videoSubType = jalnotiaVideoInfo.VideoSubType;
                        vd.videoSystemType = jalnotiaVideoInfo.VideoSystemType;
                        vd.bTvRecorded = jalnotiaVideoInfo.TvRecorded;
                        vd.extendName = jalnotiaVideoInfo.ExtendName;
                        vd.videoFormat = jalnotiaVideoInfo.OrientationVideoFormat;
                        vd.avcProfile = jalnotiaVideoInfo.AvcProfile;
                        vd.avcLevel = jalnotiaVideoInfo.AvcLevel;

                        // Only marked divisions become scenes, in collection order.
                        vd.sceneInfoList = new ArrayList();
                        ObservableCollection<Exporter.MainUICollection.JALNOTIADivision> divcollection = jalnotiaVideoInfo.DivisionCellection;
                        for (int j = 0; j < divcollection.Count; j++)
                        {
                            if (divcollection[j].IsMarked)
                            {
                                sceneInfo si = new sceneInfo();
                                si.inPoint = divcollection[j].IntPoint;
                                // The out point is stepped back by one only when OutTime differs
                                // from OutPoint: OutPoint 300 with a different OutTime gives 299,
                                // while equal values leave 300.
                                if (divcollection[j].OutTime != divcollection[j].OutPoint)
                                {
                                    si.outPoint = divcollection[j].OutPoint - 1;
                                }
                                else
                                {
                                    si.outPoint = divcollection[j].OutPoint;
                                }

                                si.inMsec = divcollection[j].InTime;
                                si.outMsec = divcollection[j].OutTime;
                                si.state = 1;
                                si.inFrameNo = divcollection[j].InFrameNo;
                                // The out frame number is always stepped back by one, so 450
                                // becomes 449.
                                si.outFrameNo = divcollection[j].OutFrameNo - 1;
                                
                                vd.sceneInfoList.Add(si);
                            }
                        }
                        m_VideoList.Add(vd);
                    }
                    // The list is sent even when empty, so the wrapper's list matches the
                    // collection after items are removed.
                    m_DiscExporterWrapper.SetVideoData(m_VideoList);
                }
                catch
                {
                }
            }
            finally
            {
                MainUI.rwlock.ReleaseReaderLock();
            }
            }
        }

        /// <summary>
        /// Reads the selected drive's capacity, used space and scale, then asks the wrapper for a
        /// BDAV size estimate. GetDriverEventWaitHandle is awaited and reset around the estimate
        /// and set again in finally on every exit, including the early returns and a throw from a
        /// -1 selection, so it serves as a gate shared with On_SelectChanged.
        /// </summary>
        private void CalculateRequireSpace()
        {
            try
            {
                DiscDriverInfo discDriverInfo = (DiscDriverInfo)m_MainWindow.MediaStatusArryList[m_SelectedIndexOfCombox];
                m_MediaMaxCapacity = discDriverInfo.MediaMaxCapacity;
                m_Scale = discDriverInfo.Scale;
                m_MediaUsedSpace = discDriverInfo.MediaUsedSpace;
                // With no videos, or while the wrapper is not ready, nothing is estimated:
                // required space becomes 0 and the bar shows no requirement.
                if (m_VideoList.Count < 1)
                {
                    m_MediaRequireSpace = 0;
                    return;
                }
                if (!m_MainWindow.DiscWrapperInitialCompleted)
                {
                    m_MediaRequireSpace = 0;
                    return;
                }
                m_BurningWindow = m_MainWindow.BurningWindow;
                // While the burning window is visible and burning another disc, the previous
                // estimate is kept.
                if (m_BurningWindow.IsVisible)
                {
                    if (m_BurningWindow.BurnAnatherDisc)
                    {
                        return;
                    }
                }
                // Disc info for the current write mode and title is pushed before every estimate.
                SetDiskInfoForWrapper();
                EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne(-1, false);
                EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
                // A failed estimate gives 0, which the redraw treats as nothing to write, keeping
                // start off.
                if (!m_DiscExporterWrapper.EstimateVirtualImageSize(ExporterWrapper.discEstimateType.BDAV, ref m_MediaRequireSpace, ref m_UseOneDisc))
                {
                    m_MediaRequireSpace = 0;
                }
                // Example: an estimate of 2,000,000,000 with scale 1.1 becomes 2,200,000,000; the
                // cast truncates any fraction.
                m_MediaRequireSpace = (ulong)(m_MediaRequireSpace * m_Scale);
            }
            catch
            {
            }
            finally
            {
                EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
            }
        }

        /// <summary>
        /// Maps a wrapper media type to display text; any value not listed falls to 'Unknown'.
        /// </summary>
        private string ChangMediaTypeToString(ExporterWrapper.MediaType typeOfMedia)
        {
            switch (typeOfMedia)
            {
                case ExporterWrapper.MediaType.MT_CDR:
                    return "CD-R";
                case ExporterWrapper.MediaType.MT_CDROM:
                    return "CD-Rom";
                case ExporterWrapper.MediaType.MT_CDRW:
                    return "CD-RW";
                case ExporterWrapper.MediaType.MT_DVDR:
                    return "DVD-R";
                case ExporterWrapper.MediaType.MT_DVDRW:
                    return "DVD-RW";
                case ExporterWrapper.MediaType.MT_DVDPLUSR:
                    return "DVD+R";
                case ExporterWrapper.MediaType.MT_DVDPLUSRW:
                    return "DVD+RW";
                case ExporterWrapper.MediaType.MT_DVDRAM:
                    return "DVD-Ram";
                case ExporterWrapper.MediaType.MT_DVDROM:
                    return "DVD-Rom";
                case ExporterWrapper.MediaType.MT_UNKNOWN:
                    return "Unknown";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Like SetDiskInfoForWrapper but always in add mode, whatever m_WriteMode holds. The
        /// registry video mode '1' gives PAL and any other value gives NTSC.
        /// </summary>
        public void SetDiskInfoForWrapperBdr()
        {
            try
            {
                discInfo discInfo = new discInfo();
                discInfo.mediaForat = "Add";
                m_BurningWindow.WrittingMode = "Add";
                m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_BDAV;
                discInfo.adjustBitrate = "CBR";
                string videoMode = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");
                if (videoMode == "1")
                {
                    discInfo.systemInformation = "PAL";
                }
                else
                {
                    discInfo.systemInformation = "NTSC";
                }

                // An empty title is stored back as one space, so m_Title itself changes too.
                if (string.IsNullOrEmpty(m_Title))
                {
                    m_Title = " ";
                }
                discInfo.title = m_Title;
                m_DiscExporterWrapper.SetDiscInfo(discInfo);
                return;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Turns m_WriteMode into the wrapper's media format string and into the burning window's
        /// mode and work type. Modes 0 and 1 export BDAV; any other value uses the data-capture
        /// work type with blank-only writing. Called before each estimate and before burning.
        /// </summary>
        private void SetDiskInfoForWrapper()
        {
            try
            {
                discInfo discInfo = new discInfo();
                if (m_WriteMode == 1)
                {
                    discInfo.mediaForat = "Add";
                    m_BurningWindow.WrittingMode = "Add";
                    m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_BDAV;
                }
                else if (m_WriteMode == 0)
                {
                    discInfo.mediaForat = "Format";
                    m_BurningWindow.WrittingMode = "Format";
                    m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_BDAV;
                }
                else
                {
                    discInfo.mediaForat = "BlankOnly";
                    m_BurningWindow.WrittingMode = "BlankOnly";
                    m_BurningWindow.WorkType = fileConvertType.fileConvertDataCap;
                }

                discInfo.adjustBitrate = "CBR";
                string videoMode = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");
                if (videoMode == "1")
                {
                    discInfo.systemInformation = "PAL";
                }
                else
                {
                    discInfo.systemInformation = "NTSC";
                }

                if (string.IsNullOrEmpty(m_Title))
                {
                    m_Title = " ";
                }
                discInfo.title = m_Title;
                m_DiscExporterWrapper.SetDiscInfo(discInfo);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each edit updates the title used for the next disc info and stores it in the registry;
        /// no new estimate is requested here.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            m_Title = txtTitle.Text;
            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, "Title", m_Title);
        }

        /// <summary>
        /// Ignored until the wrapper is ready, and while nothing is selected. The native drive is
        /// selected only if GetDriverEventWaitHandle is signalled at that moment, so a selection
        /// made during an estimate is not passed on here. Storing the drive, reading its media
        /// state and requesting a worker pass still follow.
        /// </summary>
        private void On_SelectChanged(object sender, RoutedEventArgs e)
        {
            if (!m_MainWindow.DiscWrapperInitialCompleted)
            {
                return;
            }
            if (cboDrive.SelectedIndex < 0)
            {
                return;
            }
            else
            {
                m_SelectedIndexOfCombox = cboDrive.SelectedIndex;
            }

            if (m_MainWindow.DiscWrapperInitialCompleted)
            {
                if (EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne(0, false))
                {
                    m_MainWindow.SelectDrive((uint)m_SelectedIndexOfCombox);
                }
            }
            // Stores the letter so UpdatecboDriveItems selects this drive again next time.
            string selectDriveLetter = (char)((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).driver + "";
            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, "Drive", selectDriveLetter);
            ExporterWrapper.MediaStatus discMediaStatus =  MediaStatus.MS_NOMEDIA;

            discMediaStatus = ((DiscDriverInfo)m_MainWindow.MediaStatusArryList[m_SelectedIndexOfCombox]).NewMediaStatus;
            TryToComboxSelectChanged(discMediaStatus);
            InsertDataHandle.Set();
        }

        /// <summary>
        /// Synchronous marshal to the UI thread, carrying the media status as the argument.
        /// </summary>
        public void TryToComboxSelectChanged(ExporterWrapper.MediaStatus MediaStatus)
        {
            if (Dispatcher.CheckAccess())
            {
                ComboxSelectChanged(MediaStatus);
            }
            else
            {
                Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new UpdateComboxSelectChanged(
                    ComboxSelectChanged),MediaStatus);
            }
        }

        /// <summary>
        /// Decides the write mode from the disc state. A complete disc with the BDAV folder shows
        /// the add/format choice and keeps whichever is checked, leaving the mode unchanged if
        /// neither is checked. A complete disc without the folder forces format. Any other state
        /// hides the choice and uses format, except a BD-ROM type disc with the folder, which must
        /// be added to.
        /// </summary>
        public void ComboxSelectChanged(ExporterWrapper.MediaStatus MediaStatus)
        {
            // Checks the radio button's own dispatcher and re-enters through Invoke when called
            // from another thread.
            if (rdoAdd.Dispatcher.CheckAccess())
            {
                m_isMustAdd = false;
                if (MediaStatus == MediaStatus.MS_COMPLETE)
                {
                    string folderpath = (char)((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).driver + FOLDER_DVDVR;
                    DirectoryInfo DvdVrDirectory = new DirectoryInfo(folderpath);
                    if (DvdVrDirectory.Exists)
                    {
                        rdoAdd.Visibility = Visibility.Visible;
                        rdoFormat.Visibility = Visibility.Visible;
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
                        m_WriteMode = 0;
                        rdoAdd.Visibility = Visibility.Collapsed;
                        rdoFormat.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    m_WriteMode = 0;
                    rdoAdd.Visibility = Visibility.Collapsed;
                    rdoFormat.Visibility = Visibility.Collapsed;
                    if (((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).mediaType == MediaType.MT_BDROM)
                    {
                        string folderpath = (char)((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).driver + FOLDER_DVDVR;
                        DirectoryInfo DvdVrDirectory = new DirectoryInfo(folderpath);
                        if (DvdVrDirectory.Exists)
                        {
                            m_isMustAdd = true;
                            m_WriteMode = 1;
                        }
                    }
                }
            }
            else
            {
                Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new UpdateComboxSelectChanged(
                ComboxSelectChanged), MediaStatus);
            }
        }

        /// <summary>
        /// The radio handlers only change the mode and request a worker pass, which pushes the new
        /// disc info and estimates again.
        /// </summary>
        private void OnSelectAdd(object sender, RoutedEventArgs e)
        {
            try
            {
                m_WriteMode = 1;
                m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_BDAV;
                InsertDataHandle.Set();
            }
            catch
            {
            }
        }

        private void OnSelectFormat(object sender, RoutedEventArgs e)
        {
            try
            {
                m_WriteMode = 0;
                m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_BDAV;
                InsertDataHandle.Set();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Formats a 1000-based size with one decimal: 4,700,000,000 in GB gives '4.7' and 640 in
        /// KB gives '0.6'. KB values from 1,000 up become whole numbers, so 1,234 gives '1'.
        /// Math.Round rounds half to even, so 2,500 in KB gives '2'. An unknown unit gives an empty
        /// string.
        /// </summary>
        private string ChangeSpaceToString(ulong mediaSpace, string unit)
        {
            try
            {
                string result = "";
                double result11 = 0;

                if (unit == "GB")
                {
                    result11 = mediaSpace / (double)ONE_GB;
                    result11 = Math.Round(result11, 1);
                    result = string.Format("{0:f1}", result11);
                }
                else if (unit == "MB")
                {
                    result11 = mediaSpace / (double)ONE_MB;
                    result11 = Math.Round(result11, 1);
                    result = string.Format("{0:f1}", result11);
                }
                else if (unit == "KB")
                {
                    if (mediaSpace >= ONE_KB)
                    {
                        result11 = mediaSpace / (double)ONE_KB;
                        result11 = Math.Round(result11, 0);
                        result = string.Format("{0:D}", (int)result11);
                    }
                    else
                    {
                        result11 = mediaSpace / (double)ONE_KB;
                        result11 = Math.Round(result11, 1);
                        result = string.Format("{0:f1}", result11);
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
        /// Same idea with 1024-based units and integer rounding, where a remainder of half a unit
        /// or more rounds up. In GB, 1,610,612,736 times 10 divided by 1,073,741,824 is 15 with
        /// remainder 0, giving '1.5'. For 1,100,000,000 the quotient is 10 with remainder
        /// 262,581,760, below half, so the result is '1.0'.
        /// </summary>
        private string ChangeFileSpaceToString(ulong mediaSpace, string unit)
        {
            try
            {
                string result = "";
                ulong temp = 0;
                ulong temp1 = 0;

                if (unit == "GB")
                {
                    temp1 = (mediaSpace * 10) / ONE_GB_FILE;
                    temp = (mediaSpace * 10)  % ONE_GB_FILE;

                    if (temp * 2 >= ONE_GB_FILE)
                    {
                        ++temp1;
                    }

                    result = string.Format("{0:f1}", (temp1 / 10.0));
                }
                else if (unit == "MB")
                {
                    temp1 = (mediaSpace * 10) / ONE_MB_FILE;
                    temp = (mediaSpace *10) % ONE_MB_FILE;
                    if (temp * 2 >= ONE_MB_FILE)
                    {
                        ++temp1;
                    }

                    result = string.Format("{0:f1}", (temp1 / 10.0));
                }
                else if (unit == "KB")
                {
                    if (mediaSpace >= ONE_KB_FILE)
                    {
                        temp1 = mediaSpace / ONE_KB_FILE;
                        temp = mediaSpace % ONE_KB_FILE;

                        if (temp * 2 >= ONE_KB_FILE)
                        {
                            ++temp1;
                        }

                        result = string.Format("{0:D}", temp1);
                    }
                    else
                    {

                        temp1 = (mediaSpace * 10) / ONE_KB_FILE;
                        temp = (mediaSpace *10)  % ONE_KB_FILE;

                        if (temp * 2 >= ONE_KB_FILE)
                        {
                            ++temp1;
                        }

                        result = string.Format("{0:f1}", (temp1 / 10.0));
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
        /// Picks the largest unit that any of the three figures reaches, so all of them share it;
        /// capacity 700,000,000 with used 0 and required 50,000 gives 'MB'.
        /// </summary>
        private string GetAddUnit()
        {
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
                return "GB";
            }
        }

        /// <summary>
        /// Same choice as GetAddUnit, leaving out the used space.
        /// </summary>
        private string GetOtherUnit()
        {
            try
            {
                if (m_MediaRequireSpace >= ONE_GB || m_MediaMaxCapacity >= ONE_GB)
                {
                    return "GB";
                }
                else if (m_MediaRequireSpace >= ONE_MB || m_MediaMaxCapacity >= ONE_MB)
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
                return "GB";
            }
        }

        /// <summary>
        /// Enables start and the main menu only when output is allowed, the feature is available,
        /// and m_VideoList holds as many entries as the main collection, meaning the last rebuild
        /// covered the current collection. Every other case disables both.
        /// </summary>
        private void SetStartButtonTrue()
        {
            if (!m_MainWindow.MenuOutOutEnable || !m_MainWindow.IsCTDVRAvailable)
            {
                btnStart.IsEnabled = false;
                m_MainWindow.SetMenuEnable(false);
                return;
            }

            if (m_VideoList.Count < 1)
            {
                btnStart.IsEnabled = false;
                m_MainWindow.SetMenuEnable(false);
            }
            else if (m_VideoList.Count == m_MainWindow.VideoCollection.Count)
            {
                btnStart.IsEnabled = true;
                m_MainWindow.SetMenuEnable(true);

            }
            else
            {
                btnStart.IsEnabled = false;
                m_MainWindow.SetMenuEnable(false);
            }
        }

        /// <summary>
        /// Runs the export: guest check, data and title checks, drive selection, still-file and
        /// total-duration limits, video system and disc info, source-file existence, the
        /// space-checking dialog, a final data rebuild, an add-to-disc confirmation for BD-ROM type
        /// media that already hold the BDAV folder, and then the modal burning window. The
        /// outputting wait handle stays reset for the whole run and is set again in finally on
        /// every path.
        /// </summary>
        public void ExportStart(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ExporterAppMgr.CheckIsGuestUser())
                {
                    OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_LIMIT_OF_GUEST_ACCOUNT"),m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Reset();
                if (m_VideoList.Count < 1)
                {
                    return;
                }
                // Any title character above code 255 rejects the export, so a title containing a
                // kanji character shows the title warning.
                for (int i = 0; i < m_Title.Length; ++i)
                {
                    if (m_Title[i] > 255 || m_Title[i] < 0)
                    {
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_BDAV_TITLE"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                    
                }
                // The drive is selected again by combo box index; only a drive-not-found result is
                // reported, and any other result continues.
                if ((int)AuthoringServerResult.ResultErrorDriveNotFound == (int)m_MainWindow.SelectDrive((uint)cboDrive.SelectedIndex))
                {
                    OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_SPECIFIED_DRIVE_NOT_FOUND"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    if (m_MapList.Count > MAPMAXCOUNT)
                    {
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANT_BURN_SO_MANY_STILL_FILES"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        ulong useTime = 0;
                        // The helper reports the measured time through useTime, which is formatted
                        // into the warning.
                        if (!DiscExporterHelper.CheckTotalVideoTime(m_VideoList, ref useTime))
                        {
                            string errorMessage = string.Format(stringLoader.GetString("EXP_MES_CANT_EXPORT_SO_LONG_FILE"), useTime);
                            OnimushaUICommon.MessageBox.Show(errorMessage, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        else
                        {
                            string videoMode = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");
                            if (videoMode == "1")//PAL
                            {
                                m_DiscExporterWrapper.SetVideoSystem(false);
                            }
                            else//NTSC
                            {
                                m_DiscExporterWrapper.SetVideoSystem(true);
                            }
                            // Disc info is refreshed first; the mode string set just below
                            // overrides the burning window's mode when the visible format choice
                            // is checked.
                            SetDiskInfoForWrapper();

                            if (rdoFormat.IsChecked == true && rdoFormat.Visibility == Visibility.Visible)
                            {
                                m_BurningWindow.WrittingMode = "FormatIsChecked";
                            }
                            m_BurningWindow.SelectedDisc = (char)((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).driver + "";

                            // Entries with bDrpTimelineEx set are not checked against the file
                            // system.
                            if (!IsFileAllExist())
                            {
                                OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_NOT_FIND_SOURCE_FILES"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                            else
                            {
                                //Disk容量チェック用の画面表示
                                m_DiscSpaceCheckingWindow.DiscExportType = discExportType.BDAV;
                                m_DiscSpaceCheckingWindow.Owner = m_MainWindow;
                                // ShowDialog blocks until the space check closes; Owner is cleared
                                // afterwards so the window is not left tied to the main window
                                // between exports.
                                m_DiscSpaceCheckingWindow.ShowDialog();
                                m_DiscSpaceCheckingWindow.Owner = null;
                                //Discの容量が足りない場合、キャンセルされた
                                if (m_DiscSpaceCheckingWindow.IsCancelled)
                                {
                                    return;
                                }
                                // The data is rebuilt after the dialog, so the burn uses the
                                // collection as it stands now.
                                m_DiscExporterWrapper.SetNeedDeleteDvrmsMidFile(m_DiscSpaceCheckingWindow.IsNeedDeleteDvrMsTempFile);
                                AddDataForExport();

                                // By default the burning window asks for confirmation; this is
                                // turned off only after the add warning below is accepted.
                                m_BurningWindow.IsNeedConfirmBDR = true;
                                MediaType mediaType = MediaType.MT_UNKNOWN;
                                m_MainWindow.GetMediaType(ref mediaType);
                                if (mediaType == MediaType.MT_BDROM)
                                {
                                    string folderpath = (char)((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).driver + FOLDER_DVDVR;
                                    DirectoryInfo DvdVrDirectory = new DirectoryInfo(folderpath);
                                    if (DvdVrDirectory.Exists)
                                    {
                                        m_WriteMode = 1;
                                        // No is the default button, and answering No ends the
                                        // export before burning.
                                        if (OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CAUTION_TSUIKI"), m_ApplicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.No)
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            m_BurningWindow.IsNeedConfirmBDR = false;
                                            // Pushes disc info again now that m_WriteMode is 1, so
                                            // the wrapper gets the add format.
                                            SetDiskInfoForWrapper();
                                        }
                                    }
                                }
                                m_BurningWindow.Owner = m_MainWindow;
                                m_BurningWindow.ShowDialog();
                                m_BurningWindow.Owner = null;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Set();
            }
        }

        /// <summary>
        /// Refreshes the display text of the matching drive entry after an eject. The selected
        /// index is saved and restored around the replacement so the selection stays at the same
        /// position, and a driver not in the list changes nothing.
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
                        int comboxIndex = cboDrive.SelectedIndex;
                        string driveDisplayName = "";
                        m_MainWindow.GetDirveDisplayName(driver, ref driveDisplayName);
                        cboDrive.Items[i] = driveDisplayName;
                        cboDrive.SelectedIndex = comboxIndex;
                        break;
                    }
                }
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Same refresh as DiskEject, run when a disc is inserted.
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
                        int comboxIndex = cboDrive.SelectedIndex;
                        string driveDisplayName = "";
                        m_MainWindow.GetDirveDisplayName(driver, ref driveDisplayName);
                        cboDrive.Items[i] = driveDisplayName;
                        cboDrive.SelectedIndex = comboxIndex;
                        break;
                    }
                }
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Exposes the wrapper reference, which UpdateUIWhenInitailEnd overwrites from the main
        /// window.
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
        /// Exposes the burning window reference, which UpdateUIWhenInitailEnd and
        /// CalculateRequireSpace overwrite from the main window.
        /// </summary>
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

        /// <summary>
        /// Returns false at the first missing source file; an empty list gives true.
        /// </summary>
        private bool IsFileAllExist()
        {
            for (int i = 0; i < m_VideoList.Count; ++i)
            {
                if (!(m_VideoList[i] as ExporterWrapper.videoData).bDrpTimelineEx)
                {
                    string fileName = (m_VideoList[i] as ExporterWrapper.videoData).fileName;
                    if (!File.Exists(fileName))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
