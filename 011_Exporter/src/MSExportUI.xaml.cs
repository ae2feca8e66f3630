/*
 * Implements a WPF page for exporting the main window's video and image collections to a chosen
 * drive. It lists ready fixed and removable drives and fills the video, photo, aspect and
 * combine-segments controls from values stored through RegisterEditor under the MemoryStick
 * module, writing them back when they change. Each change flows through the same chain:
 * m_outfolder and the MPEG-4 quality fields are set first, then GetPreUseSize estimates the
 * planned size and free space, and CaulateDiskUseInfo and CaculateUint turn that into the
 * used/planned/free bar and text. ExportStart checks account, duration and space before opening
 * MSExportProgressUI modally. Main-window event handlers are attached in Active and detached when
 * the page unloads.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Animation;
using Exporter.MainUIUitility;
using Exporter.MainUICollection;
using OnimushaUICommon;
using System.Windows.Resources;
using ExporterWrapper;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Interop;

namespace Exporter
{
    public partial class MSExportUI : Page
    {
        /// <summary>
        /// Upper limit on the summed CutSumDuration of all videos; 86400000 ms is 24 hours, the
        /// figure ExportStart puts into its warning text.
        /// </summary>
        private const uint MAXTIME = 86400000; // In ms

        //全局变量
        private MainUICollection.JALNOTIAVideoCollection videoCollection = new JALNOTIAVideoCollection();
        /// <summary>
        /// Both collection fields are replaced in the constructor by the main window's own
        /// collections, so the page reads the same items the main window edits.
        /// </summary>
        private MainUICollection.JALNOTIAImageCollection imageCollection = new JALNOTIAImageCollection();
        /// <summary>
        /// Taken from the application's "StringLoaderKey" resource; every label, combo item and
        /// message text on this page is looked up through it by key.
        /// </summary>
        private StringLoader stringLoader;

        /// <summary>
        /// Drive of the selected combo item as letter plus colon, such as "E:". Empty until a drive
        /// has been selected, and while it is empty GetPreUseSize does nothing.
        /// </summary>
        private string m_outfolder = ""; //输出到的文件
        private ArrayList m_ArrayList = new ArrayList();
        /// <summary>
        /// Used only to turn a drive root such as "C:" into the display text added to cboDrive.
        /// </summary>
        private ExporterWrapper.CMemoryStickMgrWrapper m_cMemoryStickMgrWrapper = new CMemoryStickMgrWrapper();

        /// <summary>
        /// The three size fields hold raw drive figures after GetPreUseSize. CaculateUint then
        /// overwrites them in place with figures in the display unit.
        /// </summary>
        private double m_totalSize; //总容量
        private double m_usedSize;  //已经使用的容量
        private double m_freeSize;  //空闲容量

        /// <summary>
        /// Estimated output size: the converted video durations plus the image file sizes.
        /// CaulateDiskUseInfo later rescales it in place to the display unit.
        /// </summary>
        private double m_prepareUsedSize;
        /// <summary>
        /// Set by GetPreUseSize from the raw sizes; starts false, so an export started before any
        /// estimate asks for confirmation.
        /// </summary>
        private bool m_isEnough;

        //读取注册表中的Value信息
        private MPEG4Videoquality m_MPEG4Videoquality;
        /// <summary>
        /// Together with m_MPEG4Videoquality this selects the bitrate that GetPreUseSize passes to
        /// ConvertToMpeg4; both are set from the video format index before any size is computed.
        /// </summary>
        private MPEG4AudioFormat m_MPEG4AudioFormat;

        /// <summary>
        /// Source of the shared collections, the export and menu enable events, and SetMenuEnable.
        /// </summary>
        private MainUI m_MainWindow;

        /// <summary>
        /// Active runs last because it sets btnExport, which exists only after InitializeComponent
        /// has built the XAML tree.
        /// </summary>
        public MSExportUI(MainUI mainUI)
        {
            m_MainWindow = mainUI;
            // The cast assumes the resource is an ObjectDataProvider whose Data is a StringLoader;
            // otherwise the constructor throws.
            stringLoader = (StringLoader)(((ObjectDataProvider)(Application.Current.Resources["StringLoaderKey"])).Data);

            this.videoCollection = mainUI.VideoCollection;
            this.imageCollection = mainUI.ImageCollection;
            this.InitializeComponent();

            Active();
        }

        /// <summary>
        /// Attaches this page's handlers to the main window and sets the initial export button and
        /// menu state. The menu flag gates everything: while it is false the button stays disabled
        /// even if there are items.
        /// </summary>
        public void Active()
        {
            // Each handler is created with new here and again in MSExportUI_Unloaded; delegates
            // with the same target and method compare equal, so the later -= removes these
            // subscriptions.
            m_MainWindow.exporterMaterial += new MainUI.ExproterMaterialHandler(this.DiskSpaceChanged);
            m_MainWindow.driverChange += new MainUI.DriverChangeHandler(mainUI_driverChange);
            m_MainWindow.ExportButtonEnable += new MainUI.ExportButtonEnableHandlder(this.mainUI_ExportButtonEnable);
            m_MainWindow.AspectRatioChangeEvent += new MainUI.AspectRatioChangeEventHandler(AspectRatioChangeEvent);
            this.Unloaded += new RoutedEventHandler(MSExportUI_Unloaded);

            if (m_MainWindow.MenuOutOutEnable)
            {
                // Export is only possible when at least one video or image is present; both counts
                // at zero disables the button and the menu.
                if (videoCollection.Count == 0 && imageCollection.Count == 0)
                {
                    this.btnExport.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }
                else
                {
                    this.btnExport.IsEnabled = true;
                    m_MainWindow.SetMenuEnable(true);
                }
            }
            else
            {
                this.btnExport.IsEnabled = false;
                m_MainWindow.SetMenuEnable(false);
            }
        }

        /// <summary>
        /// The new aspect is stored even when the page is hidden, so it is in place the next time
        /// SetAspect reads it. Only a visible page updates its radio buttons.
        /// </summary>
        private void AspectRatioChangeEvent(Object sender, MainUI.AspectRatioChangeEventArgs e)
        {
            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "VideoAspect", e.m_AspectRatio);

            if (this.Visibility != Visibility.Visible)
            {
                return;
            }

            // Formats "5" and "6" lock the aspect to rdoAspect4; "0" to "4", a missing value and
            // any other value use the stored aspect, the same mapping InitMemoryStick uses.
            string strCheck = String.Empty;
            strCheck = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "VideoType");
            switch (strCheck)
            {
                case "0":
                    this.SetAspect(false);
                    break;
                case "1":
                    this.SetAspect(false);
                    break;
                case "2":
                    this.SetAspect(false);
                    break;
                case "3":
                    this.SetAspect(false);
                    break;
                case "4":
                    this.SetAspect(false);
                    break;
                case "5":
                    this.SetAspect(true);
                    break;
                case "6":
                    this.SetAspect(true);
                    break;
                default:
                    this.SetAspect(false);
                    break;
            }
        }

        /// <summary>
        /// The button is enabled only when the event asks for it and at least one video or image
        /// exists. Any exception is swallowed, leaving the button as it was.
        /// </summary>
        private void mainUI_ExportButtonEnable(object sender, MainUI.ExportButtonEnableEventArgs e)
        {
            try
            {
                if (e.isEnable)
                {
                    if (videoCollection.Count == 0 && imageCollection.Count == 0)
                    {
                        this.btnExport.IsEnabled = false;
                    }
                    else
                    {
                        this.btnExport.IsEnabled = true;
                    }
                }
                else
                {
                    this.btnExport.IsEnabled = false;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Reverses every subscription made in Active, including this handler itself, so a later
        /// Active call starts from a clean set of handlers.
        /// </summary>
        private void MSExportUI_Unloaded(object sender, RoutedEventArgs e)
        {
            m_MainWindow.exporterMaterial -= new MainUI.ExproterMaterialHandler(this.DiskSpaceChanged);
            m_MainWindow.driverChange -= new MainUI.DriverChangeHandler(mainUI_driverChange);
            m_MainWindow.ExportButtonEnable -= new MainUI.ExportButtonEnableHandlder(this.mainUI_ExportButtonEnable);
            m_MainWindow.AspectRatioChangeEvent -= new MainUI.AspectRatioChangeEventHandler(AspectRatioChangeEvent);

            this.Unloaded -= new RoutedEventHandler(MSExportUI_Unloaded);
        }

        /// <summary>
        /// Drives appeared or disappeared: the drive list is rebuilt, which also recomputes the
        /// sizes when a drive remains selected.
        /// </summary>
        void mainUI_driverChange(object sender, EventArgs e)
        {
            try
            {
                this.InitMemoryStickDriveInfo();
            }
            catch
            { }
        }

        /// <summary>
        /// Only disables when both collections are empty and never enables here; enabling is left
        /// to the ExportButtonEnable path. The size estimate is refreshed either way.
        /// </summary>
        private void DiskSpaceChanged(object sender, EventArgs e)
        {
            try
            {
                if (videoCollection.Count == 0 && imageCollection.Count == 0)
                {
                    btnExport.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }
                GetPreUseSize();
            }
            catch
            { }
		}

        /// <summary>
        /// The order matters. InitMemoryStickDriveInfo sets m_outfolder and already calls
        /// GetPreUseSize, but the quality fields are not yet set then. InitMemoryStick sets them
        /// from the stored video type, and the final GetPreUseSize recomputes with the right
        /// bitrate.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            //初始化各个UI上的控件的属性信息
            InitMemoryStickDriveInfo();
            InitMemoryStick();

            GetPreUseSize();
        }

        /// <summary>
        /// Export button click; all checks live in ExportStart so other callers get the same
        /// behaviour.
        /// </summary>
        private void On_OutputStart(object sender, RoutedEventArgs e)
        {
            ExportStart();
        }

        private void On_Confirm(object sender, RoutedEventArgs e)
        {
            // WaitOne(0) polls without blocking; if the event is not signalled, the click is
            // ignored.
            if (EventWaitHandleHelper.GetEventSignal.WaitOne(0) == false)
            {
                return;
            }

            // MSContentConfigUI is only opened when a drive exists; it receives the selected combo
            // text, not the bare drive letter.
            if (cboDrive.Items.Count != 0)
            {
                MSContentConfigUI contentConfig = new MSContentConfigUI(cboDrive.SelectedItem.ToString());
                contentConfig.Owner = ExporterAppMgr.CurrentApp.MainWindow;
                // The handle is reset before the modal dialog and set again only after it closes
                // and the sizes are recomputed, so it stays non-signalled for the whole time the
                // dialog is open.
                EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
                contentConfig.ShowDialog();
                //得到准备使用空间的大小
                GetPreUseSize();
                EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();
            }

        }

        /// <summary>
        /// Lets InitMemoryStickDriveInfo queue itself on the page's dispatcher when called from
        /// another thread.
        /// </summary>
        private delegate void InitMemoryStickDriveInfoDelegate();

        /// <summary>
        /// Rebuilds cboDrive on the UI thread. It collects ready fixed and removable drives in two
        /// passes, builds a display label for each, restores the stored drive choice, and then sets
        /// m_outfolder and the size figures. Exceptions are swallowed, which can leave the list
        /// only partly filled.
        /// </summary>
        private void InitMemoryStickDriveInfo()
        {
            try
            {
                 // WPF controls can only be touched on their dispatcher's thread; any other caller
                 // is redirected through BeginInvoke in the else branch.
                 if (cboDrive.Dispatcher.CheckAccess())
                {
                    cboDrive.Items.Clear();
                    string driveRoot = "";
                    string outputFloder = "";
                    int selectedDriveIndex = 0;

                    // The first pass only counts qualifying drives so the second pass can fill an
                    // array of exactly that size. A: and B: by name and CD-ROM drives are skipped,
                    // and of the rest only ready fixed or removable drives count.
                    DriveInfo[] myDrives = DriveInfo.GetDrives();
                    int count = 0;
                    for (int i = 0; i < myDrives.Length; i++)
                    {
                        if (myDrives[i].Name == "A:\\" || myDrives[i].Name == "B:\\" || myDrives[i].DriveType == DriveType.CDRom)
                        {
                            continue;
                        }
                        if (myDrives[i].DriveType == DriveType.Fixed || myDrives[i].DriveType == DriveType.Removable)
                        {
                            if (myDrives[i].IsReady)
                            {
                                count++;
                            }
                        }
                    }

                    // With no qualifying drive, cboDrive stays empty (it was cleared above) and
                    // m_outfolder and btnConfirm keep their previous values.
                    if (count != 0)
                    {
                        DriveInfo[] driverArray = new DriveInfo[count];
                        int j = 0;

                        // Second pass with the same filter, copying the qualifying drives in
                        // enumeration order; that order is the combo item order.
                        for (int i = 0; i < myDrives.Length; i++)
                        {
                            if (myDrives[i].Name == "A:\\" || myDrives[i].Name == "B:\\" || myDrives[i].DriveType == DriveType.CDRom || myDrives[i].Name == "A:\\" || myDrives[i].Name == "B:\\")
                            {
                                continue;
                            }

                            if (myDrives[i].DriveType == DriveType.Fixed || myDrives[i].DriveType == DriveType.Removable)
                            {
                                if (myDrives[i].IsReady)
                                {
                                    driverArray[j] = myDrives[i];
                                    j++;
                                }
                            }
                        }

                        for (int i = 0; i < driverArray.Length; i++)
                        {
                            driveRoot = "";
                            driveRoot = driverArray[i].Name;
                            // A root such as "C:\" becomes "C:"; Substring(0, 1) below then gives
                            // the bare letter "C".
                            driveRoot = driveRoot.Replace("\\", "").Trim();

                            // With no stored drive, the first listed drive's letter is written.
                            // Later iterations then find a value and compare against it, but only
                            // ones past the first can match, so selectedDriveIndex stays 0.
                            if ((RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "Drive") ?? "").Trim() == "")
                            {
                                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "Drive", driveRoot.Substring(0, 1));
                            }
                            else
                            {
                                outputFloder = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "Drive").Trim();
                                // Case-insensitive letter match. For example, with drives C: and
                                // E: and a stored "e", selectedDriveIndex becomes 1; a stored
                                // letter that is not listed leaves index 0.
                                if (driveRoot.Substring(0, 1).ToUpper() == outputFloder.ToUpper())
                                {
                                    selectedDriveIndex = i;
                                }
                            }
                            String DriveRootPath = driveRoot;
                            // The label call is repeated with the original root until it returns
                            // non-blank text, so no empty item is added.
                            driveRoot = m_cMemoryStickMgrWrapper.GetDriveLabelName(driveRoot);
                            while (driveRoot.Trim() == "")
                            {
                                driveRoot = m_cMemoryStickMgrWrapper.GetDriveLabelName(DriveRootPath);
                            }
                            cboDrive.Items.Add(driveRoot);
                        }

                        if (cboDrive.Items.Count != 0)
                        {
                            // m_outfolder is cut from the display text: the two characters before
                            // the last one. For an item ending in "(E:)", the last three
                            // characters are "E:)" and the result is "E:".
                            cboDrive.SelectedIndex = selectedDriveIndex;
                            m_outfolder = cboDrive.SelectedItem.ToString().Substring(cboDrive.SelectedItem.ToString().Length - 3, 2);
                            btnConfirm.IsEnabled = true;
                            // Refreshes the estimate for the newly chosen drive. When called from
                            // OnLoaded this runs before InitMemoryStick has set the quality
                            // fields.
                            GetPreUseSize();
                        }
                        else
                        {
                            btnConfirm.IsEnabled = false;
                        }
                    }
                }
                else
                {
                    // Send is the highest dispatcher priority; the call returns at once and the
                    // rebuild happens later on the UI thread.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new InitMemoryStickDriveInfoDelegate(InitMemoryStickDriveInfo));
                }
            }
            catch
            { }
        }

        /// <summary>
        /// After a drive is picked, the choice is stored and the sizes are recomputed for the new
        /// drive. This does nothing while the list is empty.
        /// </summary>
        private void On_DriveDropDownClosed(object sender, EventArgs e)
        {
            if (cboDrive.Items.Count != 0)
            {
                //写入注册表 记录选择的Drive
                SaveMemoryStickRegedit();
                //计算大小
                GetPreUseSize();
            }
        }

        /// <summary>
        /// Writes the current drive letter, video index and photo index to the registry, derives
        /// the quality fields from the video index, and stores the aspect when it is not locked.
        /// Any exception, for example when nothing is selected, skips the remaining steps silently.
        /// </summary>
        private void SaveMemoryStickRegedit()
        {
            string driveRoot = "";
            try
            {
                driveRoot = cboDrive.SelectedValue.ToString().Trim();
                // Takes the single character three from the end of the trimmed text: "Data (E:)"
                // gives "E". InitMemoryStickDriveInfo later matches this letter against drive
                // roots.
                driveRoot = driveRoot.Substring(driveRoot.Length - 3, 1);
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "Drive", driveRoot);
                // Indexes are stored as written; an index of -1 read back later as "-1" falls to
                // the default case, which means format 0.
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "VideoType", cboVideoFormat.SelectedIndex);
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "PhotoType", cboPhotoFormat.SelectedIndex);
                // Indexes 0 and 3 mean HIGHT quality, 1, 2 and 4 mean LOW, 5 is HIGHT and 6 is
                // LOW; audio is STANDER in every case. The same table appears in InitMemoryStick
                // and On_VideoDropDownClosed.
                switch (cboVideoFormat.SelectedIndex)
                {
                    case 0:
                        m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SaveAspect(false);
                        break;
                    case 1:
                        m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SaveAspect(false);
                        break;
                    case 2:
                        m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SaveAspect(false);
                        break;
                    case 3:
                        m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SaveAspect(false);
                        break;
                    case 4:
                        m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SaveAspect(false);
                        break;
                    case 5:
                        m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        // For the aspect-locked formats 5 and 6, SaveAspect writes nothing, so the
                        // stored aspect keeps the user's earlier choice rather than the forced
                        // rdoAspect4.
                        this.SaveAspect(true);
                        break;
                    case 6:
                        m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SaveAspect(true);
                        break;
                    default:
                        m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SaveAspect(false);
                        break;
                }
                // Recomputed with the same slicing as in InitMemoryStickDriveInfo, so m_outfolder
                // always follows the selected item.
                m_outfolder = cboDrive.SelectedItem.ToString().Substring(cboDrive.SelectedItem.ToString().Length - 3, 2);
            }
            catch
            { }
        }

        /// <summary>
        /// Fills the video and photo combos from string resources and selects the stored choices,
        /// sets the quality fields and aspect to match, and initialises the combine-segments
        /// checkbox. Any exception leaves the remaining controls unset.
        /// </summary>
        private void InitMemoryStick()
        {
            string orgValue = "";
            string outputFloder = "";

            try
            {
                // The seven items must stay in this order, because their positions are the indexes
                // stored as "VideoType" and mapped in every switch in this class.
                cboVideoFormat.Items.Clear();
                cboVideoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_7-3"));
                cboVideoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_7-4"));
                cboVideoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_7-5"));
                cboVideoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_7-6"));
                cboVideoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_7-7"));
                cboVideoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_7-8"));
                cboVideoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_7-9"));
                orgValue = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "VideoType");
                // A missing or unrecognised stored value selects index 0 with HIGHT quality, the
                // same result as "0".
                switch (orgValue)
                {
                    case "0":
                        cboVideoFormat.SelectedIndex = 0;
                        m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(false);
                        break;
                    case "1":
                        cboVideoFormat.SelectedIndex = 1;
                        m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(false);
                        break;
                    case "2":
                        cboVideoFormat.SelectedIndex = 2;
                        m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(false);
                        break;
                    case "3":
                        cboVideoFormat.SelectedIndex = 3;
                        m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(false);
                        break;
                    case "4":
                        cboVideoFormat.SelectedIndex = 4;
                        m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(false);
                        break;
                    case "5":
                        cboVideoFormat.SelectedIndex = 5;
                        m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        // Formats 5 and 6 lock the aspect, so SetAspect(true) forces rdoAspect4
                        // and disables rdoAspect16.
                        this.SetAspect(true);
                        break;

                    case "6":
                        cboVideoFormat.SelectedIndex = 6;
                        m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(true);
                        break;

                    default:
                        cboVideoFormat.SelectedIndex = 0;
                        m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(false);
                        break;
                }
                // The three photo items map to stored "PhotoType" values "0" to "2"; anything else
                // selects the first item.
                cboPhotoFormat.Items.Clear();
                cboPhotoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_12-1"));
                cboPhotoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_12-2"));
                cboPhotoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_12-3"));
                outputFloder = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "PhotoType");
                switch (outputFloder)
                {
                    case "0":
                        cboPhotoFormat.SelectedIndex = 0;
                        break;
                    case "1":
                        cboPhotoFormat.SelectedIndex = 1;
                        break;
                    case "2":
                        cboPhotoFormat.SelectedIndex = 2;
                        break;
                    default:
                        cboPhotoFormat.SelectedIndex = 0;
                        break;
                }

                // When no value is stored, 1 is written and the box is checked, so combining is on
                // by default. After that only "1" checks the box.
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "CombineSegments") == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "CombineSegments", 1);
                    ChkCombin.IsChecked = true;

                }
                else if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "CombineSegments") == "1")
                {
                    ChkCombin.IsChecked = true;

                }
                else
                {
                    ChkCombin.IsChecked = false;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// isMPEG4Simple true forces rdoAspect4 and disables rdoAspect16. Otherwise rdoAspect16 is
        /// re-enabled and the stored "VideoAspect" chooses: "0" checks rdoAspect4, while "1", null
        /// or any other value checks rdoAspect16.
        /// </summary>
        private void SetAspect(bool isMPEG4Simple)
        {
            try
            {
                if (isMPEG4Simple)
                {
                    this.rdoAspect4.IsChecked = true;
                    this.rdoAspect16.IsEnabled = false;
                }
                else
                {
                    this.rdoAspect16.IsEnabled = true;
                    string orgValue = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "VideoAspect");
                    if (orgValue == "0")
                    {
                        this.rdoAspect4.IsChecked = true;
                    }
                    else
                    {
                        this.rdoAspect16.IsChecked = true;
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Only the unlocked formats store the aspect: rdoAspect4 checked gives 0, anything else
        /// gives 1. This is the inverse of the mapping SetAspect reads.
        /// </summary>
        private void SaveAspect(bool isMPEG4Simple)
        {
            try
            {
                if (!isMPEG4Simple)
                {
                    int orgValue = 0;
                    if (this.rdoAspect4.IsChecked == true)
                    {
                        orgValue = 0;
                    }
                    else
                    {
                        orgValue = 1;
                    }
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "VideoAspect", orgValue);
                }
            }
            catch
            { }
        }


        /// <summary>
        /// Applies a new video format: sets the quality fields and aspect state, reloads the photo
        /// combo from the stored photo type, then saves everything and recomputes the sizes.
        /// Nothing happens while no drive is listed.
        /// </summary>
        private void On_VideoDropDownClosed(object sender, EventArgs e)
        {
            if (cboDrive.Items.Count != 0)
            {
                //Check the video format, if changing, the photo format should be changed too
                string orgValue = "";
                // Assigning SelectedIndex its own value changes nothing for cases 0 to 6; only the
                // default branch (for example -1, no selection) actually moves the selection to 0.
                switch (cboVideoFormat.SelectedIndex)
                {
                    case 0:
                        cboVideoFormat.SelectedIndex = 0;
                        m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(false);
                        break;
                    case 1:
                        cboVideoFormat.SelectedIndex = 1;
                        m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(false);
                        break;
                    case 2:
                        cboVideoFormat.SelectedIndex = 2;
                        m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(false);
                        break;
                    case 3:
                        cboVideoFormat.SelectedIndex = 3;
                        m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(false);
                        break;
                    case 4:
                        cboVideoFormat.SelectedIndex = 4;
                        m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(false);
                        break;
                    case 5:
                        cboVideoFormat.SelectedIndex = 5;
                        m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(true);
                        break;

                    case 6:
                        cboVideoFormat.SelectedIndex = 6;
                        m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(true);
                        break;

                    default:
                        cboVideoFormat.SelectedIndex = 0;
                        m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        this.SetAspect(false);
                        break;
                }

                //对Image部分的也作改变
                cboPhotoFormat.Items.Clear();
                // The photo list is rebuilt and reselected from the registry before
                // SaveMemoryStickRegedit runs, so the photo choice is the last stored one, and
                // that value is written back unchanged.
                cboPhotoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_12-1"));
                cboPhotoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_12-2"));
                cboPhotoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_12-3"));
                orgValue = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "PhotoType");
                switch (orgValue)
                {
                    case "0":
                        cboPhotoFormat.SelectedIndex = 0;
                        break;
                    case "1":
                        cboPhotoFormat.SelectedIndex = 1;
                        break;
                    case "2":
                        cboPhotoFormat.SelectedIndex = 2;
                        break;
                    default:
                        cboPhotoFormat.SelectedIndex = 0;
                        break;
                }
                // The save comes before GetPreUseSize so that m_outfolder and the quality fields
                // are current when the size is computed.
                SaveMemoryStickRegedit();

                //获得使用空间的大小
                GetPreUseSize();
            }
        }

        /// <summary>
        /// Storing the photo choice also rewrites drive, video type and quality fields; the
        /// estimate is then refreshed.
        /// </summary>
        private void On_ImageDropDownClosed(object sender, EventArgs e)
        {
            if (cboDrive.Items.Count != 0)
            {
                SaveMemoryStickRegedit();

                //获得使用空间的大小
                GetPreUseSize();
            }
        }

        /// <summary>
        /// Radio-button change: SaveMemoryStickRegedit stores the new aspect through SaveAspect,
        /// unless the format is one of the locked ones, and the sizes are recomputed.
        /// </summary>
        private void On_RaoAspectChanged(object sender, RoutedEventArgs e)
        {
            if (cboDrive.Items.Count != 0)
            {
                SaveMemoryStickRegedit();

                //获得使用空间的大小
                GetPreUseSize();
            }

        }

        private void On_CombinClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stores 1 or 0 for the checkbox state; the cast throws on a null IsChecked, and
                // that exception is swallowed, so nothing is written.
                if ((bool)ChkCombin.IsChecked)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "CombineSegments", 1);
                }
                else
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, "CombineSegments", 0);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Runs the pre-export checks in order (guest account, installed component when
        /// TimeLineExCount is non-zero, total duration, free space) and then shows
        /// MSExportProgressUI modally.
        /// </summary>
        public void ExportStart()
        {
            try
            {
                // Guest accounts stop here, before the wait handle is reset; the finally block
                // still runs and sets it.
                if (ExporterAppMgr.CheckIsGuestUser())
                {
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_LIMIT_OF_GUEST_ACCOUNT")
                                       , this.stringLoader.GetString("EXP_MW-EXP00_RES_1")
                                       , MessageBoxButton.OK
                                       , MessageBoxImage.Warning);
                    return;
                }

                // The handle stays reset for the whole export attempt, and the finally block sets
                // it again on every exit path, including early returns and swallowed exceptions.
                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Reset();

                // Stores the current control values and refreshes m_outfolder and the quality
                // fields before export.
                SaveMemoryStickRegedit();

                if (m_MainWindow.TimeLineExCount != 0 &&
                    !PoolBarDll.PoolBarGenerator.IsCanInvokeApplication())
                {
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CANNOT_EXPORT_MOVIESTORY_UNINSTALLED"),
                                    this.stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                    return;
                }
                
                // The unsigned sum is compared against MAXTIME, so total durations are taken to be
                // in milliseconds; the comparison is inclusive, so exactly 24 hours is accepted.
                uint totalDuration = 0;
                for (int i = 0; i < videoCollection.Count; i++)
                {
                    totalDuration += videoCollection[i].CutSumDuration;
                }

                if (totalDuration <= MAXTIME)
                {
                    // m_isEnough comes from the last GetPreUseSize call, not from a fresh check of
                    // the drive.
                    if (m_isEnough)
                    {
                        MSExportProgressUI msexportprogressUI = new MSExportProgressUI(videoCollection, imageCollection, 0);
                        msexportprogressUI.Owner = ExporterAppMgr.CurrentApp.MainWindow;
                        msexportprogressUI.ShowDialog();
                        // After the progress dialog closes the disk usage has changed, so the
                        // estimate and bar are refreshed.
                        GetPreUseSize();
                    }
                    else
                    {
                        string tmpText = (this.stringLoader).GetString("EXP_MES_CONFIRM_NOT_ENOUGH_MEMORY_FILE_OUTPUT");
                        // The message receives just the drive letter, the first character of
                        // m_outfolder.
                        tmpText = String.Format(tmpText, m_outfolder.Substring(0, 1));

                        // A Windows Forms box is used here because it offers Button2, No, as the
                        // default, so pressing Enter does not start an export that may not fit.
                        if (System.Windows.Forms.MessageBox.Show(tmpText
                                        , (this.stringLoader).GetString("EXP_MW-EXP00_RES_1")
                                        , System.Windows.Forms.MessageBoxButtons.YesNo
                                        , System.Windows.Forms.MessageBoxIcon.Warning
                                        , System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                        {
                            MSExportProgressUI msexportprogressUI = new MSExportProgressUI(videoCollection, imageCollection, 0);
                            msexportprogressUI.Owner = ExporterAppMgr.CurrentApp.MainWindow;
                            msexportprogressUI.ShowDialog();
                            GetPreUseSize();
                        }
                    }
                }
                else
                {
                    string tmpText = this.stringLoader.GetString("EXP_MES_CANT_EXPORT_SO_LONG_FILE");
                    // 86400000 / 3600000 gives 24; the integer hour count is inserted into the
                    // message.
                    tmpText = String.Format(tmpText, (int)(MAXTIME / (3600 * 1000)));
                    OnimushaUICommon.MessageBox.Show(tmpText
                                    , this.stringLoader.GetString("EXP_MW-EXP00_RES_1")
                                    , MessageBoxButton.OK
                                    , MessageBoxImage.Warning);
                }
            }
            catch
            { }
            finally
            {
                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Set();
            }
        }

        /// <summary>
        /// Estimates the planned output size and reads the drive's total and free space, sets
        /// m_isEnough, then refreshes the display. It must run after m_outfolder and the quality
        /// fields are set, and it is the only place the raw figures are reloaded before
        /// CaulateDiskUseInfo converts them.
        /// </summary>
        private void GetPreUseSize()
        {
            try
            {
                // With no drive selected, nothing is recomputed and the previous figures and bar
                // remain.
                if (m_outfolder != "")
                {
                    // DriveInfo is built from the letter alone, such as "E".
                    DriveInfo myDrive = new DriveInfo(m_outfolder.Substring(0, 1));

                    if (myDrive.IsReady)
                    {
                        double prepareUsedSize = 0;

                        // Video size is estimated from total duration through ConvertToMpeg4 at
                        // the current quality and audio settings, not from source file sizes.
                        for (int i = 0; i < videoCollection.Count; i++)
                        {
                            prepareUsedSize += videoCollection[i].CutSumDuration;
                        }

                        prepareUsedSize = CaculateFileSize.ConvertToMpeg4(m_MPEG4Videoquality, m_MPEG4AudioFormat, prepareUsedSize);

                        m_prepareUsedSize = prepareUsedSize;

                        // Image file sizes are added as they are, with no conversion.
                        prepareUsedSize = 0;
                        for (int i = 0; i < imageCollection.Count; i++)
                        {
                            prepareUsedSize += imageCollection[i].FileSize;
                        }
                        m_prepareUsedSize += prepareUsedSize;

                        m_totalSize = JALNOTIADirectoryInfo.MGetDiskTotalSize(m_outfolder);
                        m_freeSize = JALNOTIADirectoryInfo.MGetDiskAvailableFreeSpace(m_outfolder);
                        // Used space is derived as total minus free rather than read separately.
                        m_usedSize = m_totalSize - m_freeSize;

                        // The check uses the raw values before any unit conversion; a planned size
                        // equal to the free space already counts as not enough.
                        if (m_prepareUsedSize >= m_freeSize)
                        {
                            m_isEnough = false;
                        }
                        else
                        {
                            m_isEnough = true;
                        }

                    }
                    else
                    {
                        // With an unready drive all sizes become 0 and export is allowed. In
                        // CaculateUint, used plus planned is then at least the zero total, so the
                        // full red bar path is taken and no division by zero occurs.
                        this.m_totalSize = 0;
                        this.m_freeSize = 0;
                        this.m_usedSize = 0;
                        m_isEnough = true;
                    }
                    // Called on both branches so the bar and text always reflect the figures just
                    // set.
                    CaulateDiskUseInfo();

                }
            }
            catch
            { }

        }

        /// <summary>
        /// Picks the display unit from the raw byte total of the drive and converts only
        /// m_prepareUsedSize here. CaculateUint then converts used and total with the matching
        /// helper. For TB the used, total and planned figures all go through ConvertToTB, so these
        /// pairings have to stay in step with whatever those helpers return.
        /// </summary>
        private void CaulateDiskUseInfo()
        {
            string strUnint = "";

            try
            {
                // The thresholds are 2^40, 2^30, 2^20 and 2^10 bytes. For example, a 500 GB drive
                // of about 5.0e11 bytes is below 2^40 but at least 2^30, so GB is chosen.
                if (m_totalSize >= 1099511627776d)
                {
                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToTB(m_prepareUsedSize);
                    strUnint = "TB";
                }
                else if (m_totalSize >= 1073741824d && m_totalSize < 1099511627776d)
                {
                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToGB(m_prepareUsedSize);
                    strUnint = "GB";
                }
                else if (m_totalSize >= 1048576d && m_totalSize < 1073741824d)
                {
                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToMB(m_prepareUsedSize);
                    strUnint = "MB";
                }
                else if (m_totalSize >= 1024d && m_totalSize < 1048576d)
                {
                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToKB(m_prepareUsedSize);
                    strUnint = "KB";
                }
                else
                {
                    // Totals under 1024, including the zero total of an unready drive, fall
                    // through to GB.
                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToGB(m_prepareUsedSize);
                    strUnint = "GB";
                }
                // Used and total are converted in CaculateUint only after the planned size has
                // been converted here, so all three figures reach the text in the chosen unit.
                CaculateUint(strUnint);
            }
            catch
            { }
        }

        /// <summary>
        /// Converts used and total to the unit, writes the text from the three figures, then sizes
        /// the three bar columns in proportion to used, planned and remaining space.
        /// </summary>
        private void CaculateUint(string strUint)
        {
            string lableTextBlock1 = "";
            string lableTextBlock2 = "";

            // Unknown unit strings are handled like "GB".
            switch (strUint)
            {
                case "TB":
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToTB(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToTB(m_totalSize);
                    lableTextBlock1 = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_TB");
                    lableTextBlock2 = this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    lableTextBlock2 = string.Format(lableTextBlock2, m_usedSize, m_prepareUsedSize, m_totalSize);
                    txtBlkDiscSpace.Text = " " + string.Format(lableTextBlock1, lableTextBlock2);
                    break;
                case "GB":
                    // For GB, used and total go through ConvertToGBReduce, while the planned size
                    // above went through ConvertToGB.
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToGBReduce(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToGBReduce(m_totalSize);
                    lableTextBlock1 = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
                    lableTextBlock2 = this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    lableTextBlock2 = string.Format(lableTextBlock2, m_usedSize, m_prepareUsedSize, m_totalSize);
                    txtBlkDiscSpace.Text = " " + string.Format(lableTextBlock1, lableTextBlock2);
                    break;
                case "MB":
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToMB(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToMB(m_totalSize);
                    lableTextBlock1 = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_MB");
                    lableTextBlock2 = this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    lableTextBlock2 = string.Format(lableTextBlock2, m_usedSize, m_prepareUsedSize, m_totalSize);
                    txtBlkDiscSpace.Text = " " + string.Format(lableTextBlock1, lableTextBlock2);
                    break;
                case "KB":
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToKB(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToKB(m_totalSize);
                    lableTextBlock1 = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_KB");
                    lableTextBlock2 = this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    lableTextBlock2 = string.Format(lableTextBlock2, m_usedSize, m_prepareUsedSize, m_totalSize);
                    txtBlkDiscSpace.Text = " " + string.Format(lableTextBlock1, lableTextBlock2);
                    break;
                default:
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToGBReduce(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToGBReduce(m_totalSize);
                    lableTextBlock1 = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
                    lableTextBlock2 = this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    lableTextBlock2 = string.Format(lableTextBlock2, m_usedSize, m_prepareUsedSize, m_totalSize);
                    txtBlkDiscSpace.Text = " " + string.Format(lableTextBlock1, lableTextBlock2);
                    break;
            }

            // When used plus planned reaches the total, the bar switches to its overflow look:
            // column 0 takes all the width, and the red parts are shown instead of the normal and
            // orange ones.
            if (m_usedSize + m_prepareUsedSize >= m_totalSize)
            {
                GridLength barInsedeWidth = new GridLength(1, GridUnitType.Star);
                GridLength barFillRedWidth = new GridLength(0, GridUnitType.Pixel);
                GridLength barFillWidth = new GridLength(0, GridUnitType.Pixel);

                grdDiskSpace.ColumnDefinitions[0].Width = barInsedeWidth;
                grdDiskSpace.ColumnDefinitions[1].Width = barFillRedWidth;
                grdDiskSpace.ColumnDefinitions[2].Width = barFillWidth;

                Bar_Base_Inside1.Visibility = Visibility.Hidden;
                Bar_Base_Inside_Fill1.Visibility = Visibility.Hidden;
                Bar_Stroke1_red.Visibility = Visibility.Visible;
                Bar_Fill1_red.Visibility = Visibility.Visible;
                Bar_Stroke1.Visibility = Visibility.Hidden;
                Bar_Fill1.Visibility = Visibility.Hidden;
                Bar_Stroke_Orange.Visibility = Visibility.Hidden;
                Bar_Fill_Orange.Visibility = Visibility.Hidden;
            }
            else
            {
                // Star widths are fractions of the total. For a total of 100, used 40 and planned
                // 10, the columns get 0.4*, 0.1* and 0.5*, so the three always add up to 1.
                GridLength barInsedeWidth = new GridLength(m_usedSize / m_totalSize, GridUnitType.Star);
                GridLength barFillRedWidth = new GridLength(m_prepareUsedSize / m_totalSize, GridUnitType.Star);
                GridLength barFillWidth = new GridLength((m_totalSize - m_prepareUsedSize - m_usedSize) / m_totalSize, GridUnitType.Star);

                // Column 0 shows used space, column 1 the planned export and column 2 what would
                // remain free.
                grdDiskSpace.ColumnDefinitions[0].Width = barInsedeWidth;
                grdDiskSpace.ColumnDefinitions[1].Width = barFillRedWidth;
                grdDiskSpace.ColumnDefinitions[2].Width = barFillWidth;

                Bar_Base_Inside1.Visibility = Visibility.Visible;
                Bar_Base_Inside_Fill1.Visibility = Visibility.Visible;
                Bar_Stroke1_red.Visibility = Visibility.Hidden;
                Bar_Fill1_red.Visibility = Visibility.Hidden;
                Bar_Stroke1.Visibility = Visibility.Visible;
                Bar_Fill1.Visibility = Visibility.Visible;
                Bar_Stroke_Orange.Visibility = Visibility.Visible;
                Bar_Fill_Orange.Visibility = Visibility.Visible;
            }

        }

    }
}
