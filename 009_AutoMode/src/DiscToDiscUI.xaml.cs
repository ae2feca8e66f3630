/*
 * Builds the window that picks a source drive (optical disc or hard disk/removable drive, chosen
 * by the constructor's module argument) for importing and exporting video. The constructor creates
 * the importer, exporter and message-window wrappers and registers the window as their observer.
 * DiscToDiscUI_StartupCheck locks the controls, OnRendered starts authoring-server initialisation,
 * and DiscToDiscUI_Loaded binds the lists, creates the timers and loads the drives. The drive scan
 * runs on a worker thread that filters drives by module type and posts the results back to the UI
 * thread. cloingEventWaitHandle is reset before each scan and set on every exit path of the
 * worker.
 */
using System;
using System.Threading;
using ExporterWrapper;
using ImporterWrapper;
using OnimushaUICommon;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Data;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using BDJDataCollection;
using System.ComponentModel;

namespace AutoMode
{
    public partial class DiscToDiscUI : Window, DiscEventObserverRef, IDeviceObserverRef, IVolumeCallback, IManagerCallback
    {
        private const string CATEGORYID = "categoryId";
        private const string DEFCATEGORYID = "DefaultCategoryId";
        private const string REGEDIT_ROOT_ONIMUSHA = "hkcu";
        private const string REGEDIT_ROOT_AUTHORING = "hklm";
        private const string REGEDIT_PATH_ONIMUSHA_CATEGORYID = "CategoryID";
        private const string REGEDIT_PATH = "Software\\Sony Corporation\\PELVOVAN VP Common\\General";
        private const string REGEDIT_PATH_ONIMUSHA_BDJ = "Software\\Sony Corporation\\PELVOVAN VP Utilities\\1.0\\Menu Data\\BD-J";
        private const string REGEDIT_PATH_ONIMUSHA_DVDVIDEO = "Software\\Sony Corporation\\PELVOVAN VP Utilities\\1.0\\Menu Data\\DVD-Video";
        private const string REGEDIT_PATH_ONIMUSHA_HDMV = "Software\\Sony Corporation\\PELVOVAN VP Utilities\\1.0\\Menu Data\\HDMV";
        public const string DEFAULT_REGEDIT_PATH_ONIMUSHA_DVDVIDEO = "Software\\Sony Corporation\\PELVOVAN Disc Authoring Server Menu Data\\1.0\\DVD-Video";
        public const string DEFAULT_REGEDIT_PATH_ONIMUSHA_HDMV = "Software\\Sony Corporation\\PELVOVAN Disc Authoring Server Menu Data\\1.0\\HDMV";
        public const string DEFAULT_REGEDIT_PATH_ONIMUSHA_BDJ = "Software\\Sony Corporation\\PELVOVAN Disc Authoring Server Menu Data\\1.0\\BD-J";
        private const string HELP_ID = "0140";
        private const string HELP_NAME = "VPConverter";
        private const string VCAutoModeEntrance = "VCAutoModeEntrance.exe";
        private const string SELECTED_FILE_SUM = "IMP_DI-01A_RES_6";
        private const string ALL_FILE_SIZE = "IMP_DI-01_RES_16";
        private const string DISC_SIZE_DVD = "IMP-DI-11_STR_3-1";
        private const string DISC_SIZE_BD = "IMP-DI-11_STR_3-2";
        private const string NO_BURN_DRIVE = "IMP-DI-11_STR_7-1";
        private const string NOT_FIND_BURN_DRIVE = "IMP-DI-11_STR_7-2";
        private const string BUTTON_PLAY_TOOLTIP = "IMP_DI-01_TOOLTIP_29-1";
        private const string BUTTON_PAUSE_TOOLTIP = "IMP_DI-01_TOOLTIP_29-2";
        private const string BUTTON_SOUND_TOOLTIP = "IMP_DI-01_TOOLTIP_33-1";
        private const string BUTTON_MUTING_TOOLTIP = "IMP_DI-01_TOOLTIP_33-2";
        private const string OTHER_SELECT_TEXT = "IMP_DCF-01_RES_23";
        private const string CANNOT_FIND_DRIVE = "IMP_DI-01_RES_7";
        private const string HARD_DISK_DRIVE = "IMP_DI-01_RES_8-1";
        private const string DVD_VIDEO = "IMP_DI-01_RES_8-2";
        private const string DVD_VR1 = "IMP_DI-01_RES_8-3";
        private const string DVD_VR2 = "IMP_DI-01_RES_8-4";
        private const string HD_DISC = "IMP_DI-01_RES_8-5";
        private const string AVCHD_FORMAT_DISC = "IMP_DI-01_RES_8-6";
        private const string BDAV_FORMAT = "IMP_DI-01_RES_8-7";
        private const string BDMV_FORMAT = "IMP_DI-01_RES_8-8";
        private const string BDJ_FORMAT = "IMP_DI-01_RES_8-9";
        private const string IMP_DI_01_RES_28 = "IMP_DI-01_RES_28";
        private const string IMP_DI_01_RES_40_1 = "IMP_DI-01_RES_40-1";
        private const string IMP_DI_01_RES_40_2 = "IMP_DI-01_RES_40-2";
        private const string IMP_DI_01_RES_40_3 = "IMP_DI-01_RES_40-3";
        private const string IMP_DI_01_RES_40_4 = "IMP_DI-01_RES_40-4";
        private const string IMP_DI_01A_RES_7_2 = "IMP_DI-01A_RES_7_2";
        private const string IMP_DI_11_STR_12_1 = "IMP-DI-11_STR_12-1";
        private const string DVDVideo = "DVDVideo";
        private const string DVDVR = "DVDVR";
        private const string BDJ = "BDJ";
        private const string HDMV = "HDMV";
        private const string BDAV = "BDAV";
        /// <summary>
        /// Capacities in bytes, written in decimal units: 9,000,000,000 for DVD and 50,000,000,000
        /// for BD.
        /// </summary>
        private const ulong DVDCapacity = 9000000000UL;
        private const ulong BDCapacity = 50000000000UL;
        private const uint DVDBitrate = 9u;
        private const uint BDBitrate = 12u;
        private const uint ToDVDVRSizeLimited = 2097152u;
        private const uint ToDVDVRDurationLimited = 1504u;
        private const uint FileDurationLimit = 1033u;
        private const int BURN_DVD_VIDEOES_LIMIT = 300;
        /// <summary>
        /// Name of a named synchronisation object used to signal that auto mode is exiting.
        /// </summary>
        private const string AUTOMODE_EXIT_SEMAPHORE = "mtAutoModeExit";
        private const int characterPage = 54936;
        private const uint MAXPATH = 256u;
        private const int WIDTH = 786;
        private const int HEIGHT = 534;
        private const int MIN_VOLUME_VALUE = 0;
        private const int MAX_VOLUME_VALUE = 100;
        private const int SLIDER_SMALL_CHANGE = 1;
        private const int SLIDER_LARGE_CHANGE = 10;
        private const int MOVIENAMEWIDTH = 270;
        private const int ObjectName = -3;
        private const int CreatedDateTime = 301;
        private const int FileName = 500;
        private const int Size = 400;
        private const int AudioCodec = 108;
        private const int VideoCodec = 109;
        private const int Duration = 401;
        private const int SubTitle = 211;
        private const int CoverArt = 504;
        private const int SIXTY_MINS = 60;
        private const int BREAK_UP_MINS = 51;
        private const int DvdVideoTitle = 11227;
        private const int DvdVideoChapter = 11228;
        private const float ESTIMATE_FACTOR = 1.2f;
        private const int HIGH_WIGH_1920 = 1920;
        private const int HIGH_WIDTH_1440 = 1440;

        /// <summary>
        /// Maps a root path such as "C:\" to whether that drive was ready. It is created only in
        /// HDD mode and filled once, in the finally block of dlgtLoadedDrives. CD-ROM drives are
        /// always stored as true.
        /// </summary>
        private Dictionary<string, bool> localDrivesInfo;
        /// <summary>
        /// The timers are created in DiscToDiscUI_Loaded with 1000 ms and 2000 ms intervals. Only
        /// deviceDetectTimer is started here, once, in HDD mode after the drive snapshot succeeds.
        /// </summary>
        private System.Timers.Timer aTimer;
        private System.Timers.Timer deviceDetectTimer;
        private Binding DiskImageList;
        private StringLoader stringLoader;
        private SourceDrives sourceDrives;
        private SourceDrives destinationDrives;
        private OnimushaModule DiscHDDType;
        private IDiscImporterWrapper discImporter;
        private CIDiscExporterWrapper discExporter;
        private CVirtualWndWrapper virtualWnd;
        private CPreviewHwndHost host;
        private OutPutItemCollection formatCollection;
        private Thread threadSelectDiscDrive;
        private bool isPlay;
        private GridViewColumnHeader _lastHeaderClicked;
        private ListSortDirection _lastDirection;
        private bool isCancelClicked;
        private object m_lastParam;
        private bool m_isWorking;
        private bool isAutoPlay;
        private string deviceDisk;
        private WindowState m_windowState;
        private string m_strTitle;
        private string m_strSize;
        private string m_strDuration;
        private string m_strCreateDate;
        private string m_strImagePath;
        private string m_strVideoTitle;
        private string m_strVideoChapter;
        private bool m_isExistHardEncode;
        private int m_Muting;
        private int m_IsImportAllPictures;
        private int m_TotalItemsSum;
        private int m_SelectItemsSum;
        private int m_CurrentPreviewIndex;
        private int imgItemBDJIndex;
        /// <summary>
        /// Set to true by dlgtLoadedDrives after the source combo has been filled and a selection
        /// made, including when only the "cannot find drive" entry is present.
        /// </summary>
        private bool bGetDriveListFinished;
        private string DVDVideoThemeID;
        private string DVDVideoThumbnailPath;
        private string DVDVideoThemeName;
        private string BDMVThemeID;
        private string BDMVThumbnailPath;
        private string BDMVThemeName;
        private string BDJThemeID;
        private string BDJThumbnailPath;
        private string BDJThemeName;
        private MenuTemplateDll.MenuType strMenuType;
        private long m_PreviewPos;
        private long m_PreviewDuration;
        private long m_SelectItemsSize;
        private long m_TotalItemsSize;
        private ulong nAllSelectedItemDuration;
        private ulong nEstimateVideoSize;
        private ulong nTotalCapacity;
        private ulong nTotalSize;
        private bool isNoPicture;
        private bool isClosing;
        private bool BDJAuthoringServer;
        private bool bAuthoringSeverChanged;
        private bool isImportAllPictures;
        private bool isDontImportTwice;
        private bool isWaitingView;
        private bool isGetListComplete;
        private bool isInitSlider;
        private bool isInitHost;
        private bool IsChangedManually;
        private bool m_IsCopyProtection;
        private string strPreviewDuration;
        /// <summary>
        /// Drive path to reselect after a rescan. If no listed drive equals it, the first entry is
        /// selected instead.
        /// </summary>
        private string strSourceDrive;
        private string strPlayTimeSource;
        private bool m_IsLastFileTail;
        private bool bDeviceAdded;
        private bool bDeviceRomoved;
        private bool bDeviceChanged;
        private sbyte removedDriveLetter;
        private sbyte addedDriveLetter;
        private bool bAuthoringServerInitialFailed;
        private bool bAuthoringServerIsInitialling;
        /// <summary>
        /// Parallel lists filled by GetDiscDriveList. Entry i of driverLetterList and entry i of
        /// driverLable describe the same drive.
        /// </summary>
        private ArrayList driverList;
        private ArrayList driverLetterList;
        private ArrayList driverLable;
        private string discOutputType;
        private string strDVDCategoryID;
        private string strBDMVCategoryID;
        private string strBDJCategoryID;
        private bool bInitDialogCompleted;
        private AuthoringServerResult asInitResult;
        private bool m_bEstimating;
        private ArrayList ItemImportListID;
        private BDJXmlParser bdjparser;
        private IPlayDispatcher playDispatcher;

        private ImageList imageItems = new ImageList();
        /// <summary>
        /// Manual-reset event that starts unsignalled, so anything waiting on it blocks until it is
        /// set.
        /// </summary>
        private EventWaitHandle WaitAuthoringServerInitFinish = new EventWaitHandle(false, EventResetMode.ManualReset);
        /// <summary>
        /// Starts signalled so that nothing waiting on it blocks while no scan is running.
        /// LoadedDrives resets it and LoadDrivesThreadFunc sets it again.
        /// </summary>
        private EventWaitHandle cloingEventWaitHandle = new EventWaitHandle(true, EventResetMode.ManualReset);
        private object lockUpdateSelectItemsInfo = new object();
        private string m_FileName = "";
        private int m_ProgressIndex = -1;
        private string GET_LIST_COMPLETE = "GetListComplete";
        private ArrayList m_FileNameList = new ArrayList();
        private Mutex m_LoadImageInfoMutex = new Mutex();
        private int m_IsUseHardEncode = 1;
        private int m_Volume = 100;
        private int nMaxImportPictureCount = 495;
        private int ColumnWidth = 405;
        private int ScrollBarWidth = 17;
        private int ItemHeight = 25;
        private int OtherControlsHeight = 403;
        /// <summary>
        /// Passed to the importer's drive-list and disc-type calls. The constructor clears it in
        /// HDD mode.
        /// </summary>
        private bool isDisk = true;
        /// <summary>
        /// One-shot flag. The first completed drive load takes the local-drive snapshot and starts
        /// the device timer, then clears this flag so later rescans skip that step.
        /// </summary>
        private bool bInitStartDeviceTimer = true;
        private double m_ReservedDiskSize = 512d;
        private int nWorkNameNumCount = 40;
        private BurnFormat curBurnFormat = BurnFormat.DVD_Video;
        private bool isAutomaticLast = true;
        private string m_StrSelectComboItem = "";
        private dvdDiscType discType = dvdDiscType.Unknown;
        private PlayStatus playStatus = PlayStatus.STOP;
        private SpecialFeatures imgMode = SpecialFeatures.Thumbnail;
        private bool isStartupCheck = true;
        private DiscType bdType = DiscType.Others;

        /// <summary>
        /// The constructor runs InitializeComponent first so the named controls exist. It then
        /// records the module type and output type before creating the wrappers. The message window
        /// is created and attached to this object, so device and disc events reach the observer
        /// interfaces this class implements.
        /// </summary>
        public DiscToDiscUI(OnimushaModule disctype, string outputType)
        {
            InitializeComponent();
            DiscHDDType = disctype;
            discOutputType = outputType;
            virtualWnd = new CVirtualWndWrapper();
            virtualWnd.CreateMyWindow();
            virtualWnd.AttachObserver(this);
            // HDD mode scans hard disks and removable drives instead of optical discs, and it
            // needs localDrivesInfo for the later snapshot of drive readiness.
            if (DiscHDDType == OnimushaModule.HDD)
            {
                isDisk = false;
                localDrivesInfo = new Dictionary<string, bool>();
            }
            discImporter = new IDiscImporterWrapper();
            discExporter = new CIDiscExporterWrapper();
            ItemImportListID = new ArrayList();
            this.Height = this.Height;
            this.Width = this.Width;
            // The shared string loader comes from the application resource "StringLoaderKey". It
            // resolves message IDs such as CANNOT_FIND_DRIVE into display text.
            stringLoader = (StringLoader)(Application.Current.Resources["StringLoaderKey"] as ObjectDataProvider).Data;
        }

        /// <summary>
        /// Locks every input and playback control, hides the menu preview and the checkboxes, and
        /// shows the waiting label. DiscToDiscUI_Loaded later turns back on only the name box,
        /// drive and format combos, help button, list, volume button and slider. The import, menu
        /// and playback buttons are left disabled there.
        /// </summary>
        private void DiscToDiscUI_StartupCheck(object sender, EventArgs e)
        {
            btnMenuChanged.IsEnabled = false;
            btnBeginImport.IsEnabled = false;
            txtboxWorksName.IsEnabled = false;
            cboDestinationDrive.IsEnabled = false;
            cboSourceDrive.IsEnabled = false;
            cboDVDFormat.IsEnabled = false;
            btnDetailsView.IsEnabled = false;
            btnHelp.IsEnabled = false;
            btnListView.IsEnabled = false;
            btnNext.IsEnabled = false;
            btnPlay.IsEnabled = false;
            btnPrevious.IsEnabled = false;
            btnSelectAllContent.IsEnabled = false;
            btnSelectNoneContent.IsEnabled = false;
            btnStop.IsEnabled = false;
            btnThumbnailView.IsEnabled = false;
            btnTrumpet.IsEnabled = false;
            sliderVolume.IsEnabled = false;
            chkDontImportTwice.IsEnabled = false;
            chkImportAllPictures.IsEnabled = false;
            seekBarPlay.IsEnabled = false;
            lstImageView.IsEnabled = false;
            txtMenu.Visibility = Visibility.Collapsed;
            imgBorder.Visibility = Visibility.Collapsed;
            imgMenuImage.Visibility = Visibility.Collapsed;
            txtKids.Visibility = Visibility.Collapsed;
            btnMenuChanged.Visibility = Visibility.Collapsed;
            chkDontImportTwice.Visibility = Visibility.Collapsed;
            chkDontImportTwice.IsChecked = false;
            chkImportAllPictures.IsChecked = false;
            lblWaitingMode.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Sets the importer's power state to its init value before the authoring server is
        /// initialised.
        /// </summary>
        private void OnRendered(object sender, EventArgs e)
        {
            discImporter.SetFlags(ImporterWrapper.powerStatus.ePOWER_INIT);
            SystemDriveCheck();
        }

        /// <summary>
        /// Every exception is swallowed, so a throw during initialisation leaves the window open.
        /// </summary>
        private void SystemDriveCheck()
        {
            try
            {
                if (!InitAuthoringServer())
                {
                    // The wait handle is set before closing so that a close path waiting on it
                    // does not block when no scan will ever set it.
                    cloingEventWaitHandle.Set();
                    OnClosing(null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Publishes this window's native handle through WindowManager.ActiveHandle. It then binds
        /// the image list and both drive combos to fresh collections. The steps run in order:
        /// private state, saved settings, formats, selection totals, and finally the drive loading.
        /// </summary>
        private void DiscToDiscUI_Loaded()
        {
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(this);
            WindowManager.ActiveHandle = helper.Handle;

            DiskImageList = new Binding();
            DiskImageList.Source = ImageItems;
            BindingOperations.SetBinding(lstImageView, ItemsControl.ItemsSourceProperty, DiskImageList);

            sourceDrives = new SourceDrives();
            Binding sourceBinding = new Binding();
            sourceBinding.Source = sourceDrives;
            BindingOperations.SetBinding(cboSourceDrive, ItemsControl.ItemsSourceProperty, sourceBinding);

            destinationDrives = new SourceDrives();
            Binding destinationBinding = new Binding();
            destinationBinding.Source = destinationDrives;
            BindingOperations.SetBinding(cboDestinationDrive, ItemsControl.ItemsSourceProperty, destinationBinding);

            // On a repeat load the existing format collection is cleared and reused. Otherwise it
            // is fetched from the window's "OutFormatCollection" resource.
            if (formatCollection == null)
            {
                formatCollection = this.Resources["OutFormatCollection"] as OutPutItemCollection;
            }
            else
            {
                formatCollection.Clear();
            }

            // The timers are only created and wired here. The device timer is started later by
            // dlgtLoadedDrives.
            aTimer = new System.Timers.Timer();
            aTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            aTimer.Interval = 1000d;

            deviceDetectTimer = new System.Timers.Timer();
            deviceDetectTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnDeviceDetectedTimedEvent);
            deviceDetectTimer.Interval = 2000d;

            txtImageView.Visibility = Visibility.Collapsed;
            lstImageView.Visibility = Visibility.Visible;
            chkImportAllPictures.IsEnabled = false;
            chkDontImportTwice.IsEnabled = false;
            btnMenuChanged.IsEnabled = false;
            txtboxWorksName.IsEnabled = true;
            cboDestinationDrive.IsEnabled = true;
            cboSourceDrive.IsEnabled = true;
            cboDVDFormat.IsEnabled = true;
            btnHelp.IsEnabled = true;
            lstImageView.IsEnabled = true;
            btnTrumpet.IsEnabled = true;
            sliderVolume.IsEnabled = true;

            InitPrivateVariable();
            LoadInitInfo();
            DVDFormatLoader();
            UpdateSelectItemsInfo();
            DiscToDiscUI_ContentRendered();
        }

        /// <summary>
        /// LoadDestinationDrive runs before the source scan because IsInSourceDriveList checks the
        /// item count of cboDestinationDrive. Exceptions from either step are swallowed.
        /// </summary>
        private void DiscToDiscUI_ContentRendered()
        {
            try
            {
                LoadDestinationDrive();
                LoadedDrives();
            }
            catch
            {
            }
        }

        private void LoadedDrives()
        {
            // Scanning drives can be slow, so it runs on a separate thread to keep the window
            // responsive.
            // Closing waits on this handle until the scan has finished.
            cloingEventWaitHandle.Reset();
            Thread loadThread = new Thread(new ThreadStart(LoadDrivesThreadFunc));
            loadThread.Start();
        }

        /// <summary>
        /// Runs on the worker thread. The handle is set on every exit: when cancel was clicked,
        /// after a successful scan, and in the catch block.
        /// </summary>
        private void LoadDrivesThreadFunc()
        {
            if (isCancelClicked)
            {
                cloingEventWaitHandle.Set();
                return;
            }
            try
            {
                driverLetterList = new ArrayList();
                driverLable = new ArrayList();
                ArrayList foundLetters = new ArrayList();
                ArrayList foundLabels = new ArrayList();
                // Fills the two parallel lists with every drive the importer reports. The loop
                // below reads them by the same index.
                discImporter.GetDiscDriveList(driverLetterList, driverLable, isDisk);
                for (int i = 0; i < driverLetterList.Count; i++)
                {
                    string drive = driverLetterList[i].ToString();
                    // A:\ and B:\ are skipped without querying their disc type.
                    if (drive == "A:\\" || drive == "B:\\")
                    {
                        continue;
                    }
                    // Filtering by module type: HDD mode keeps drives of type HardDisk or
                    // RemovableDisk. Disc mode keeps every type except those two. For example, a
                    // RemovableDisk drive is listed in HDD mode and dropped in Disc mode.
                    dvdDiscType type = discImporter.GetDiscType(drive, isDisk);
                    if (type == dvdDiscType.HardDisk && DiscHDDType == OnimushaModule.HDD)
                    {
                        foundLetters.Add(driverLetterList[i]);
                        foundLabels.Add(driverLable[i]);
                    }
                    else if (type != dvdDiscType.HardDisk && type != dvdDiscType.RemovableDisk && DiscHDDType == OnimushaModule.Disc)
                    {
                        foundLetters.Add(driverLetterList[i]);
                        foundLabels.Add(driverLable[i]);
                    }
                    else if (type == dvdDiscType.RemovableDisk && DiscHDDType == OnimushaModule.HDD)
                    {
                        foundLetters.Add(driverLetterList[i]);
                        foundLabels.Add(driverLable[i]);
                    }
                }
                // The handle is set before posting, so a close that is waiting can continue even
                // while the UI update is still queued. The filtered lists are handed to
                // dlgtLoadedDrives on the UI thread with Send priority.
                cloingEventWaitHandle.Set();
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DlgtLoadedDrives(dlgtLoadedDrives), foundLetters, foundLabels);
            }
            catch
            {
                cloingEventWaitHandle.Set();
            }
        }

        /// <summary>
        /// Runs on the UI thread. It adds each scanned drive that is not already listed, then picks
        /// the selection and re-applies the view mode.
        /// </summary>
        private void dlgtLoadedDrives(ArrayList tlDriverLetter, ArrayList tlDriverLable)
        {
            try
            {
                int index = -1;
                for (int i = 0; i < tlDriverLetter.Count; i++)
                {
                    if (!IsInSourceDriveList(tlDriverLetter[i].ToString(), ref index))
                    {
                        SourceDrive drive = new SourceDrive();
                        drive.Drive = tlDriverLetter[i].ToString();
                        drive.DriveVolumn = tlDriverLable[i].ToString();
                        sourceDrives.Add(drive);
                    }
                }

                // If no drive was added, a single placeholder entry is added with the localized
                // "cannot find drive" text as both its drive and its label, and it is selected.
                // The early return still runs the finally block, so the first-load timer setup
                // happens anyway.
                if (cboSourceDrive.Items.Count < 1)
                {
                    SourceDrive noDrive = new SourceDrive();
                    noDrive.Drive = stringLoader.GetString(CANNOT_FIND_DRIVE);
                    noDrive.DriveVolumn = stringLoader.GetString(CANNOT_FIND_DRIVE);
                    sourceDrives.Add(noDrive);
                    cboSourceDrive.SelectedIndex = 0;
                    bGetDriveListFinished = true;
                    return;
                }

                // Reselects the previously chosen drive by comparing drive paths. For example,
                // with strSourceDrive "E:\" and items D:\ and E:\, index 1 is selected. If there
                // is no match, index 0 is selected.
                if (cboSourceDrive.Items.Count > 0)
                {
                    bool found = false;
                    for (int i = 0; i < cboSourceDrive.Items.Count; i++)
                    {
                        string drive = (cboSourceDrive.Items[i] as SourceDrive).Drive;
                        if (drive.Equals(strSourceDrive))
                        {
                            cboSourceDrive.SelectedIndex = i;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        cboSourceDrive.SelectedIndex = 0;
                    }
                }
                bGetDriveListFinished = true;
                isWaitingView = false;

                // The view mode is restored from the SpecialFeatures value of the first image
                // item. Nothing is changed when the list is empty.
                ObservableCollection<ImageItem> items = ImageItems;
                if (items.Count > 0)
                {
                    txtImageView.Visibility = Visibility.Collapsed;
                    lstImageView.Visibility = Visibility.Visible;
                    switch (items[0].SpecialFeatures)
                    {
                        case SpecialFeatures.List:
                            ListMode();
                            break;
                        case SpecialFeatures.Thumbnail:
                            ThumbnailMode();
                            break;
                        case SpecialFeatures.Detail:
                            DetailMode();
                            break;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // In HDD mode this records the readiness of each local drive, which the device
                // timer starts from. Dictionary.Add throws on a repeated name. Any exception skips
                // deviceDetectTimer.Start, and the one-shot flag is already cleared, so the timer
                // is not started by later loads.
                if (bInitStartDeviceTimer)
                {
                    bInitStartDeviceTimer = false;
                    if (DiscHDDType == OnimushaModule.HDD)
                    {
                        try
                        {
                            DriveInfo[] drives = DriveInfo.GetDrives();
                            foreach (DriveInfo drive in drives)
                            {
                                if (drive.DriveType == DriveType.CDRom)
                                {
                                    localDrivesInfo.Add(drive.Name, true);
                                }
                                else
                                {
                                    localDrivesInfo.Add(drive.Name, drive.IsReady);
                                }
                            }
                            deviceDetectTimer.Start();
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true and sets index when strDrive equals the Drive of a source entry. It returns
        /// false when the destination combo is empty, when the destination combo holds one item and
        /// the first source entry is the placeholder, or when an exception is thrown.
        /// </summary>
        private bool IsInSourceDriveList(string strDrive, ref int index)
        {
            try
            {
                if (cboDestinationDrive.Items.Count < 1)
                {
                    index = -1;
                    return false;
                }
                // When the destination combo holds exactly one item and the first source entry is
                // the "cannot find drive" placeholder, the lookup reports not found.
                if (cboDestinationDrive.Items.Count == 1 && sourceDrives[0].Drive.Equals(stringLoader.GetString(CANNOT_FIND_DRIVE)))
                {
                    index = -1;
                    return false;
                }
                bool found = false;
                for (int i = 0; i < sourceDrives.Count; i++)
                {
                    if (strDrive.Equals(sourceDrives[i].Drive))
                    {
                        found = true;
                        index = i;
                        break;
                    }
                }
                return found;
            }
            catch
            {
                return false;
            }
        }
    }
}
