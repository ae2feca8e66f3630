/*
 * Runs the file-export page. It keeps the chosen output format index and shows a quality list and
 * a settings list for that format, read from RegisterEditor. It also estimates the export size,
 * draws a disk-usage bar for the output folder and starts the export. Active subscribes the page
 * to four MainUI events (format chosen, material changed, export-button state, aspect ratio), and
 * Unloaded removes them. A format change clears fileExporterCollection and runs one Init method to
 * refill cboVideoQuality, the m_ quality and audio fields and the bound list. GetPreUseSize then
 * turns those fields and videoCollection into a byte estimate and the free-space flags that
 * ExportStart checks before IsCanExportStart builds m_list and the exporter.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using OnimushaUICommon;

namespace Exporter
{
    /// <summary>
    /// Output the file page 
    /// </summary>
    public partial class FileExportUI : System.Windows.Controls.Page
    {
        #region Const
        /// <summary>
        /// Time 
        /// </summary>
        private const uint MAXTIME = 24 * 60 * 60 * 1000;

        /// <summary>
        /// disk remaining 
        /// </summary>
        private const double LEFTSPACE = 512 * 1024 * 1024;

        /// <summary>
        /// MP4 Index
        /// </summary>
        private const int MP4INDEX = 3;

        /// <summary>
        /// other MP4 Index
        /// </summary>
        private const int MP4INDEXOTHER = 4;

        /// <summary>
        /// like \\
        /// </summary>
        private const string NETPATH_MARK = @"\\";

        /// <summary>
        /// 2 channels
        /// </summary>
        private const int CHANNEL_2 = 2;

        /// <summary>
        /// 6 channels
        /// </summary>
        private const int CHANNEL_6 = 6;

        /// <summary>
        /// The file size of a estimated parameter
        /// </summary>
        private const double ESTIMATED_PARAMETER = 1.1;

        /// <summary>
        /// 60 minutes
        /// </summary>
        private const int SIXTY_MINS = 60;

        /// <summary>
        /// Break up for 51 minutes
        /// </summary>
        private const int BREAK_UP_MINS = 51;

        /// <summary>
        /// PMB import file's name
        /// </summary>
        private const string PMB_XML_NAME = "import.xml";

        /// <summary>
        /// PMB command line "/w"
        /// </summary>
        private const string PMB_COMMANDLINE_ARG = "/w ";

        /// <summary>
        /// PMB Min Major Version Number
        /// </summary>
        private const int PMB_MIN_MAJOR_VER = 3;

        /// <summary>
        /// PMB Import File Value Source
        /// </summary>
        private const string XML_VALUE_SOURCE_APP = "VCExporter";

        /// <summary>
        /// If the output path's folder level is over 3, launch PMB browser.
        /// </summary>
        private const int PMB_FOLDER_MIN_LEBEL = 3;

        /// <summary>
        /// The file's width 1920
        /// </summary>
        private const int HIGH_WIDTH_1920 = 1920;

        /// <summary>
        /// The file's width 1440
        /// </summary>
        private const int HIGH_WIDHT_1440 = 1440;

        /// <summary>
        /// The estimated parameter
        /// </summary>
        private const float ESTIMATE_FACTOR = 1.2f;
        /// <summary>
        /// The estimate factor for Timeline.
        /// </summary>
        private const float ESTIMATE_FACTOR_TIMELINE = 9f;

        /// <summary>
        /// MPEG2PS_INDEX
        /// </summary>
        private const int MPEG2PS_INDEX = 2;

        /// <summary>
        /// AVCHD_INDEX
        /// </summary>
        private const int AVCHD_INDEX = 8;

        /// <summary>
        /// KEEP_SOURCE_FIELD_ORDER
        /// </summary>
        private const string KEEP_SOURCE_FIELD_ORDER = "0";

        /// <summary>
        /// TOP_FIELD_ORDER
        /// </summary>
        private const string TOP_FIELD_ORDER = "1";

        /// <summary>
        /// BOTTOM_FIELD_ORDER
        /// </summary>
        private const string BOTTOM_FIELD_ORDER = "2";

        /// <summary>
        /// MAXPATHLENGHT
        /// </summary>
        private const int MAXPATHLENGHT = 259;

        /// <summary>
        /// extend name
        /// </summary>
        private const string MPG = ".mpg";

        /// <summary>
        /// extend name
        /// </summary>
        private const string MICROMW = ".mmw";

        /// <summary>
        /// extend name
        /// </summary>
        private const string HDV = ".m2t";

        /// <summary>
        /// extend name
        /// </summary>
        private const string AVCHD = ".m2ts";

        /// <summary>
        /// extend name
        /// </summary>
        private const string MP4 = ".mp4";

        /// <summary>
        /// extend name
        /// </summary>
        private const string AVI = ".avi";

        /// <summary>
        /// extend name
        /// </summary>
        private const string WMV = ".wmv";
        #endregion

        #region Member Variables

        /// <summary>
        /// Export to File Index
        /// </summary>
        private int m_outPutSelectedIndex;

        /// <summary>
        /// Exporter file's collection
        /// </summary>
        private MainUICollection.JALNOTIAVideoCollection videoCollection = new MainUICollection.JALNOTIAVideoCollection();

        /// <summary>
        /// Export file list
        /// </summary>
        private FileExportCollections.FileExporterCollection fileExporterCollection = new FileExportCollections.FileExporterCollection();

        /// <summary>
        /// String loader
        /// </summary>
        private StringLoader stringLoader;

        /// <summary>
        /// total size of exectuing program folder
        /// </summary>
        private double m_totalSize;

        /// <summary>
        /// used size of exectuing program folder
        /// </summary>
        private double m_usedSize;

        /// <summary>
        /// free size of exectuing program folder
        /// </summary>
        private double m_freeSize;

        /// <summary>
        /// Prepare to used size
        /// </summary>
        private double m_prepareUsedSize;

        /// <summary>
        /// Output the file storage folder
        /// </summary>
        private string m_outfolder = "";

        /// <summary>
        /// whether space is enough
        /// </summary>
        private bool m_isEnough = true;

        /// <summary>
        /// whether can add
        /// </summary>
        private bool m_isCanAdd = true;

        /// <summary>
        /// input list for the file exporter
        /// </summary>
        private ArrayList m_list = new ArrayList();

        /// <summary>
        /// Output file video quality
        /// </summary>
        private Exporter.MainUIUitility.MPEG1Videoquality m_MPEG1Videoquality;

        /// <summary>
        /// Output file audio format
        /// </summary>
        private Exporter.MainUIUitility.MPEG1AudioFormat m_MPEG1AudioFormat;

        /// <summary>
        /// Output file video quality
        /// </summary>
        private Exporter.MainUIUitility.MPEG2Videoquality m_MPEG2Videoquality;

        /// <summary>
        /// Output file audio format
        /// </summary>
        private Exporter.MainUIUitility.MPEG2AudioFormat m_MPEG2AudioFormat;

        /// <summary>
        /// Output file video quality
        /// </summary>
        private Exporter.MainUIUitility.MPEG4Videoquality m_MPEG4Videoquality;

        /// <summary>
        /// Output file audio format
        /// </summary>
        private Exporter.MainUIUitility.MPEG4AudioFormat m_MPEG4AudioFormat;

        /// <summary>
        /// Output file video quality
        /// </summary>
        private Exporter.MainUIUitility.DVAVIVideoquality m_DVAVIVideoquality;

        /// <summary>
        /// Output file audio format
        /// </summary>
        private Exporter.MainUIUitility.DVAVIAudioFormat m_DVAVIAudioFormat;

        /// <summary>
        /// Output file video quality
        /// </summary>
        private Exporter.MainUIUitility.MICROMVVideoquality m_MICROMVVideoquality;

        /// <summary>
        /// Output file audio format
        /// </summary>
        private Exporter.MainUIUitility.MICROMVAudioFormat m_MICROMVAudioFormat;

        /// <summary>
        /// Output file video quality
        /// </summary>
        private Exporter.MainUIUitility.HDV1080iVideoquality m_HDV1080iVideoquality;

        /// <summary>
        /// Output file audio format
        /// </summary>
        private Exporter.MainUIUitility.HDV1080iAudioFormat m_HDV1080iAudioFormat;

        /// <summary>
        /// Output file video quality
        /// </summary>
        private Exporter.MainUIUitility.AVCHD1080iVideoquality m_AVCHD1080iVideoquality;

        /// <summary>
        /// Output file audio format
        /// </summary>
        private Exporter.MainUIUitility.AVCHD1080iAudioFormat m_AVCHD1080iAudioFormat;

        /// <summary>
        /// whether exists in the free space?
        /// </summary>
        private bool m_IsLess;

        /// <summary>
        /// file exporter
        /// </summary>
        private ExporterWrapper.CFileExporterWrapper m_fileExporter;

        /// <summary>
        /// main ui
        /// </summary>
        private MainUI m_MainWindow;

        /// <summary>
        /// max video name length
        /// </summary>
        private int m_maxTitleAndCM = 0;

        /// <summary>
        /// assemble file or not
        /// </summary>
        private bool m_IsAssembleFile = false;

        /// <summary>
        /// specify file base name enabled
        /// </summary>
        private bool m_IsFileNameEnabled = false;

        /// <summary>
        /// base name modified in the setting dialog
        /// </summary>
        private string modifeidBaseName = string.Empty;

        /// <summary>
        /// output file extend name
        /// </summary>
        private string m_OutPutExtendName = string.Empty;

        /// <summary>
        /// assembled file name
        /// </summary>
        private string m_AssembledFileName = string.Empty;

        /// <summary>
        /// file name prefix
        /// </summary>
        private string m_FileNamePrefix = string.Empty;
        #endregion

        /// <summary>
        /// Stores the MainUI and takes the StringLoader out of the application resource
        /// "StringLoaderKey". That resource must be an ObjectDataProvider whose Data is a
        /// StringLoader, or the cast throws and the page is never built. InitializeComponent must
        /// run before Active, because Active sets btnOutPutStart, which only exists once the markup
        /// has been loaded.
        /// </summary>
        public FileExportUI(MainUI mainUI)
        {
            m_MainWindow = mainUI;

            // The "as" cast yields null when the resource is of another type, and reading Data
            // from null throws here, inside the constructor.
            ObjectDataProvider odp = Application.Current.Resources["StringLoaderKey"] as ObjectDataProvider;
            stringLoader = (StringLoader)odp.Data;

            // Replaces the empty collection from the field initializer with the one
            // MainUI.VideoCollection returns at construction time. Every size estimate, path check
            // and export input in this page reads this reference, and it is not fetched again
            // later.
            this.videoCollection = mainUI.VideoCollection;

            InitializeComponent();
            // Active runs once here; calling it again later adds a second set of MainUI event
            // subscriptions.
            Active();
        }

        #region Method

        /// <summary>
        /// Activation
        /// </summary>
        public void Active()
        {
            // Loads the saved output folder into m_outfolder. On_Load later replaces it when it no
            // longer exists, and GetPreUseSize measures the drive that holds it.
            m_outfolder = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "OutputFolder");

            // Each call adds one more subscription to each of the four MainUI events.
            // FileExportUI_Unloaded removes one of each, and that works with freshly created
            // delegates because delegates compare equal by target and method.
            m_MainWindow.exporter += new MainUI.ExporterEventHandler(FileExporterInitSetting);
            m_MainWindow.exporterMaterial += new MainUI.ExproterMaterialHandler(DiskSpaceChanged);
            m_MainWindow.ExportButtonEnable += new MainUI.ExportButtonEnableHandlder(mainUI_ExportButtonEnable);
            m_MainWindow.AspectRatioChangeEvent += new MainUI.AspectRatioChangeEventHandler(AspectRatioChangeEvent);

            // The Unloaded handler removes itself too, so a later Active call can register it
            // again without stacking copies.
            this.Unloaded += new RoutedEventHandler(FileExportUI_Unloaded);
            // The start button and MainUI menu are enabled only when MenuOutOutEnable is set,
            // ThreadArrayList is empty and videoCollection has at least one item. Every other
            // combination disables both, so the two always end in the same state.
            if (m_MainWindow.MenuOutOutEnable)
            {
                // A non-empty ThreadArrayList disables output even with videos present, so the
                // page never offers a start while MainUI still lists running threads.
                if (m_MainWindow.ThreadArrayList.Count == 0)
                {
                    if (this.videoCollection.Count != 0)
                    {
                        this.btnOutPutStart.IsEnabled = true;
                        m_MainWindow.SetMenuEnable(true);
                    }
                    else
                    {
                        this.btnOutPutStart.IsEnabled = false;
                        m_MainWindow.SetMenuEnable(false);
                    }
                }
                else
                {
                    this.btnOutPutStart.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }
            }
            else
            {
                this.btnOutPutStart.IsEnabled = false;
                m_MainWindow.SetMenuEnable(false);
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Recordable disc size was changed.
        /// </summary>
        private void AspectRatioChangeEvent(object sender, MainUI.AspectRatioChangeEventArgs e)
        {
            // Saves the new ratio before the visibility check, so the registry is updated even
            // while the page is hidden. SetAspectRadio writes only the MPEG2, MP4, AVI and MICROMV
            // keys, so the MPEG1, HDV and AVCHD ratios keep their stored values.
            SetAspectRadio(e.m_AspectRatio);
            // A hidden page is not rebuilt; the next format event or settings change reads the
            // saved ratio from the registry.
            if (this.Visibility != Visibility.Visible)
            {
                return;
            }
            // FileExporterInitSetting(int) already clears the list, rebuilds it for
            // m_outPutSelectedIndex and recomputes the size. The Clear and switch that follow
            // rebuild the list a second time from the same registry values, and because Clear runs
            // first no rows are duplicated.
            FileExporterInitSetting(m_outPutSelectedIndex);
            fileExporterCollection.Clear();

            // Uses the index mapping shared by the other format switches: 1 MPEG1, 2 MPEG2, 3 MP4,
            // 4 DV AVI, 5 MICROMV, 7 HDV, 8 AVCHD. Index 0, 6 and any other value fall to MPEG2.
            // This second pass does not call GetPreUseSize, so the estimate comes from the call
            // inside FileExporterInitSetting.
            switch (m_outPutSelectedIndex)
            {
                case 1:
                    //MPEG1
                    InitMPEG1();
                    break;
                case 2:
                    //MPEG2
                    InitMPEG2();
                    break;
                case 3:
                    //MP4
                    InitMP4();
                    break;
                case 4:
                    //DV AVI
                    InitDVAVI();
                    break;
                case 5:
                    //MICROMV
                    InitMICROMV();
                    break;
                case 7:
                    //HDV
                    InitHDV();
                    break;
                case 8:
                    //AVCHD
                    InitAVCHD();
                    break;
                default:
                    //MPEG2
                    InitMPEG2();
                    break;
            }
        }
        /// <summary>
        /// EventHandler
        /// </summary>
        private void mainUI_ExportButtonEnable(object sender, MainUI.ExportButtonEnableEventArgs e)
        {
            // An enable request still leaves the button off when videoCollection is empty, and a
            // disable request always turns it off. Unlike Active and DiskSpaceChanged, this
            // handler does not change the MainUI menu. Any exception while setting the button is
            // swallowed.
            try
            {
                if (e.isEnable)
                {
                    if (videoCollection.Count == 0)
                        btnOutPutStart.IsEnabled = false;
                    else
                        btnOutPutStart.IsEnabled = true;
                }
                else
                {
                    btnOutPutStart.IsEnabled = false;
                }
            }
            catch
            {
                //nothing
            }
        }
        /// <summary>
        /// EventHandler
        /// </summary>
        private void FileExportUI_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes the four handlers added in Active, then this handler itself. After that the
            // page no longer reacts to MainUI format, material, button or ratio events until
            // Active runs again.
            m_MainWindow.exporterMaterial -= new MainUI.ExproterMaterialHandler(DiskSpaceChanged);
            m_MainWindow.exporter -= new MainUI.ExporterEventHandler(FileExporterInitSetting);
            m_MainWindow.ExportButtonEnable -= new MainUI.ExportButtonEnableHandlder(mainUI_ExportButtonEnable);
            m_MainWindow.AspectRatioChangeEvent -= new MainUI.AspectRatioChangeEventHandler(AspectRatioChangeEvent);
            this.Unloaded -= new RoutedEventHandler(FileExportUI_Unloaded);
        }

        /// <summary>
        /// EventHandler
        /// </summary>
        private void On_FileOutputSettingChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // WaitOne with a zero timeout tests the GetEventSignal handle without blocking.
                // When the handle is not signalled the click is ignored, so the settings dialog
                // cannot open while that handle is reset elsewhere.
                if (MainUIUitility.EventWaitHandleHelper.GetEventSignal.WaitOne(0, false) == false)
                {
                    return;
                }

                // The dialog starts from the base name it last returned, kept in modifeidBaseName,
                // rather than from the registry. It also starts from the current format index, so
                // it can show format-specific options.
                FileExportConfigUI fileExportConfigUI = new FileExportConfigUI();
                fileExportConfigUI.DestinationBaseName = this.modifeidBaseName;
                fileExportConfigUI.SetSelectFileTypeIndex(m_outPutSelectedIndex);
                fileExportConfigUI.Owner = ExporterAppMgr.CurrentApp.MainWindow;
                // GetShowSubWindowWaitHandle stays reset for as long as the modal dialog is open
                // and is set again once ShowDialog returns.
                MainUIUitility.EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
                fileExportConfigUI.ShowDialog();
                MainUIUitility.EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();

                // The returned base name is kept for the life of the page. When it is not empty,
                // the Init methods prefer it over the AssembledFileName and FileNamePrefix
                // registry values.
                this.modifeidBaseName = fileExportConfigUI.DestinationBaseName;

                // Rebuilds the list and the size estimate so that settings saved by the dialog
                // show at once.
                FileExporterInitSetting(m_outPutSelectedIndex);
            }
            catch
            {
                //nothing
            }
        }
        /// <summary>
        /// additional
        /// </summary>
        /// <param name="filePath"></param>
        private void SetFolderSelectorPath(string filePath)
        {
            // Seeds FolderSelector.InitPathContainer before the folder dialog opens. Path is
            // always set to the given value. IsValid is true only when the directory exists and
            // FileOperation.IsHiddenFolder reports that it is not hidden, so a hidden or missing
            // folder is still passed on, but with IsValid false.
            if (System.IO.Directory.Exists(filePath))
            {
                if (FileOperation.IsHiddenFolder(filePath))
                {
                    //hidden folders are invalid
                    FolderSelector.InitPathContainer.IsValid = false;
                    FolderSelector.InitPathContainer.Path = filePath;
                    return;
                }
                else
                {
                    FolderSelector.InitPathContainer.IsValid = true;
                    FolderSelector.InitPathContainer.Path = filePath;
                    return;
                }
            }

            //folders that does not exist are invalid
            FolderSelector.InitPathContainer.IsValid = false;
            FolderSelector.InitPathContainer.Path = filePath;
            return;
        }

        /// <summary>
        /// EventHandler
        /// </summary>
        private void On_FileOutputFolderChanged(object sender, RoutedEventArgs e)
        {
            // isPathOK stays false unless an acceptance branch below sets it. A cancelled dialog
            // or a rejected path therefore leaves m_outfolder, the registry and txtOutputFolder
            // unchanged.
            bool isPathOK = false;
            try
            {
                // The same non-blocking GetEventSignal test as the settings button; a click while
                // the handle is reset does nothing.
                if (MainUIUitility.EventWaitHandleHelper.GetEventSignal.WaitOne(0, false) == false)
                {
                    return;
                }

                FolderSelector.FolderSelectorProxy dialog = new FolderSelector.FolderSelectorProxy();
                dialog.IsFileExporter = true;
                dialog.Owner = m_MainWindow;
                // The fallback start folder is the user's video folder. It stays empty when
                // FetchSpecialFolderInfo returns false.
                string defaultInitialPath = "";
                FolderSelector.FetchSpecialFolder fsf = new FolderSelector.FetchSpecialFolder();
                if (fsf.FetchSpecialFolderInfo())
                {
                    defaultInitialPath = fsf.VIDEOFOLDERPATH;
                }
                // DriveInfo cannot be built from a path that begins with two backslashes, so such
                // a UNC folder is tested first and replaced by the default folder. A mapped
                // network drive is replaced too, so only a local stored folder is offered as the
                // starting point.
                if (!m_outfolder.StartsWith(NETPATH_MARK))
                {
                    DriveInfo drive = new DriveInfo(m_outfolder);
                    if (drive.DriveType != DriveType.Network)
                    {
                        // The stored local folder is passed even when it is missing or hidden;
                        // SetFolderSelectorPath then marks it invalid for the dialog.
                        this.SetFolderSelectorPath(m_outfolder);
                    }
                    else
                    {
                        //network drive
                        this.SetFolderSelectorPath(defaultInitialPath);
                    }
                }
                else
                {
                    this.SetFolderSelectorPath(defaultInitialPath);
                }

                // Resets the handle before ShowDialog and sets it after the result has been
                // handled, the same pairing as in the settings dialog.
                MainUIUitility.EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
                if (dialog.ShowDialog() == true)
                {
                    DirectoryInfo filePath = new DirectoryInfo(dialog.SelectedPath);
                    // Acceptance rules: a UNC path is taken without further tests, and a drive
                    // root (no Parent) is refused. Any other path needs a Fixed, Removable or
                    // Network drive, a listing that does not throw UnauthorizedAccessException,
                    // and a probe file that can be created there.
                    if (filePath.ToString().StartsWith(NETPATH_MARK))
                    {
                        isPathOK = true;
                    }
                    else if (filePath.Parent == null)
                    {
                        isPathOK = false;
                    }
                    else
                    {
                        // DriveInfo is built from Root rather than from the full path, the form
                        // that DriveInfo accepts.
                        DriveInfo driveInfo = new DriveInfo(filePath.Root.ToString());
                        if (driveInfo.DriveType == System.IO.DriveType.Fixed ||
                            driveInfo.DriveType == System.IO.DriveType.Removable ||
                            driveInfo.DriveType == System.IO.DriveType.Network)
                        {
                            // Access is tested before creation, so a folder that cannot even be
                            // listed is refused without a write attempt.
                            if (IsCanAccess(filePath))
                            {
                                if (IsCanCreateFile(filePath.FullName))
                                {
                                    isPathOK = true;
                                }
                                else
                                {
                                    isPathOK = false;
                                }
                            }
                            else
                            {
                                isPathOK = false;
                            }
                        }
                        else
                        {
                            isPathOK = false;
                        }
                    }

                    // On success the folder is saved under OutputFolder, shown in txtOutputFolder
                    // and the disk bar recomputed. This keeps m_outfolder and the text box equal,
                    // which ExportStart relies on when it mixes the two.
                    if (isPathOK == true)
                    {
                        m_outfolder = dialog.SelectedPath;
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "OutputFolder", m_outfolder);
                        this.txtOutputFolder.Text = m_outfolder;
                        // GetPreUseSize measures the new drive, so m_IsLess and m_isEnough follow
                        // the newly chosen folder.
                        GetPreUseSize();
                    }
                }
                MainUIUitility.EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();
            }
            catch
            {
                //nothing
            }
        }

        /// <summary>
        /// EventHandler
        /// </summary>
        private void On_FileOutputStart(object sender, EventArgs e)
        {
            // PMBVersion and nMajorVer start as empty and zero. A failed TryParse leaves nMajorVer
            // at zero, below PMB_MIN_MAJOR_VER (3), so nothing is launched.
            string PMBVersion = "";
            int nMajorVer = 0;
            try
            {
                // Runs the whole export flow first. ExportStart returns nothing, so the launch
                // check below follows whether or not an export took place.
                ExportStart();
                bool isNetworkFolder = false;
                // The network test mirrors the folder dialog: two leading backslashes, or a drive
                // whose DriveType is Network. The UNC test comes first because DriveInfo rejects
                // such paths.
                DirectoryInfo filePath = new DirectoryInfo(this.txtOutputFolder.Text);
                if (filePath.ToString().StartsWith(NETPATH_MARK))
                {
                    isNetworkFolder = true;
                }
                else
                {
                    DriveInfo driveInfo = new DriveInfo(this.txtOutputFolder.Text);
                    if (driveInfo.DriveType == System.IO.DriveType.Network)
                    {
                        isNetworkFolder = true;
                    }
                }

                // FileOperation.FolderLevel must be at least PMB_FOLDER_MIN_LEBEL (3), and the
                // folder must not be on the network, before any version is read.
                bool isPathLevelOverPMBLevel = (FileOperation.FolderLevel(this.txtOutputFolder.Text) >= PMB_FOLDER_MIN_LEBEL);
                if (isNetworkFolder == false &&
                    isPathLevelOverPMBLevel == true)
                {
                    // Only the first character of the version string is parsed as the major
                    // number. Example: a string starting with "4" gives 4, which passes the check
                    // of 3. An empty string makes Substring throw, and the outer catch ends the
                    // method silently.
                    PMBOptions.GetVersion(ref PMBVersion);
                    PMBVersion = PMBVersion.Substring(0, 1);
                    Int32.TryParse(PMBVersion, out nMajorVer);

                    if (nMajorVer >= PMB_MIN_MAJOR_VER)
                    {
                        // The program starts only when ImportArray holds at least one item.
                        // StartupSUPBrowser empties the list, so a second click starts it again
                        // only after new items have been added.
                        if (ImportArray.GetInstance().ItemList != null)
                        {
                            if (ImportArray.GetInstance().ItemList.Count > 0)
                            {
                                StartupSUPBrowser();
                            }
                        }
                    }
                }
            }
            catch
            {
                //do nothing
            }
        }
        #region StartupSUPBrowser
        /// <summary>
        /// launch souchi-up browser
        /// </summary>
        private void StartupSUPBrowser()
        {
            // Writes an import file named import.xml into the user's temp folder with
            // PMBXmlCreater, empties ImportArray, then starts the program at the path from
            // PMBOptions.GetAppPath. The argument is "/w" followed by the quoted file path. Any
            // failure is swallowed and nothing is shown.
            string AppLocation = "";
            try
            {
                PMBOptions.GetAppPath(ref AppLocation);
                // GetTempPath returns a path ending in a backslash, so plain concatenation forms a
                // valid file path. The same fixed name is written on every run, replacing the
                // previous file.
                string argFile = System.IO.Path.GetTempPath() + PMB_XML_NAME;
                // For a temp folder T the argument becomes /w "T\import.xml". The quotes keep a
                // path containing spaces as one argument.
                string argCommandLine = PMB_COMMANDLINE_ARG + "\"" + argFile + "\"";
                //create xml file
                PMBXmlCreater.CreateInstance().WriteOutputFile(XML_VALUE_SOURCE_APP, argFile);
                // Clear runs after the file has been written and before the process starts. If the
                // write throws, the catch skips the Clear and the items stay for the next attempt.
                ImportArray.GetInstance().ItemList.Clear();

                // Process.Start returns once the process has been launched; the page does not wait
                // for it to finish.
                System.Diagnostics.Process.Start(AppLocation, argCommandLine);
            }
            catch
            {
                //do nothing
            }
        }
        #endregion StartupSUPBrowser

        /// <summary>
        /// EventHandler
        /// </summary>
        private void On_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the saved folder no longer exists, the user's video folder from
                // FetchSpecialFolder replaces it in the registry and in m_outfolder, so later disk
                // checks and exports use the replacement.
                System.IO.DirectoryInfo filePath = new System.IO.DirectoryInfo(m_outfolder);

                if (filePath.Exists)
                {
                    // An existing folder is shown unchanged; m_outfolder already holds it from
                    // Active.
                    txtOutputFolder.Text = m_outfolder;
                }
                else
                {
                    FolderSelector.FetchSpecialFolder fsf = new FolderSelector.FetchSpecialFolder();
                    fsf.FetchSpecialFolderInfo();
                    string defaultInitialPath = fsf.VIDEOFOLDERPATH;

                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "OutputFolder", defaultInitialPath);
                    m_outfolder = defaultInitialPath;
                    this.txtOutputFolder.Text = m_outfolder;
                }
            }
            catch
            {
                //nothing
            }
        }
        /// <summary>
        /// Drop DropDown of EventHandler
        /// </summary>
        private void On_DropDownClosed(object sender, EventArgs e)
        {
            // Saves the new quality choice to the registry, updates the matching m_ quality field
            // and recomputes the size estimate. The saved value is not always the combo index:
            // MPEG2 and AVCHD translate it into a code, and InitMPEG2 and InitAVCHD translate that
            // code back.
            switch (m_outPutSelectedIndex.ToString())
            {
                // MPEG1 offers a single item, so the raw index is stored and the quality field is
                // always STANDER.
                case "1":
                    //MPEG1
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG1Bitrate", cboVideoQuality.SelectedIndex);
                    m_MPEG1Videoquality = MainUIUitility.MPEG1Videoquality.STANDER;
                    break;
                case "2":
                    //MPEG2
                    int BitRateValue = 5;
                    switch (cboVideoQuality.SelectedIndex)
                    {
                        case 0:
                            m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.AUTO;
                            BitRateValue = 5;
                            break;
                        case 1:
                            m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.NINEMBPS;
                            BitRateValue = 0;
                            break;
                        case 2:
                            m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.SIXMBPS;
                            BitRateValue = 1;
                            break;
                        case 3:
                            m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.THREEEMBPS;
                            BitRateValue = 2;
                            break;
                        case 4:
                            m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.EIGHTMBPS;
                            BitRateValue = 3;
                            break;
                        case 5:
                            m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.FOUREMBPS;
                            BitRateValue = 4;
                            break;
                        default:
                            m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.AUTO;
                            BitRateValue = 5;
                            break;
                    }
                    // The code saved here is the value InitMPEG2 and the registry-based checks
                    // read later, not the combo position.
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2Bitrate", BitRateValue);
                    break;
                case "3":
                    //MP4
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MP4Bitrate", cboVideoQuality.SelectedIndex);
                    switch (cboVideoQuality.SelectedIndex)
                    {
                        case 0:
                            m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.HIGHT;
                            break;
                        case 1:
                            m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.LOW;
                            break;
                        case 2:
                            m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.LOW;
                            break;
                        case 3:
                            m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.HIGHT;
                            break;
                        case 4:
                            m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.LOW;
                            break;
                        case 5:
                            m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.HIGHT;
                            break;
                        case 6:
                            m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.LOW;
                            break;
                        default:
                            m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.HIGHT;
                            break;
                    }
                    // MP4 rebuilds its settings list because the aspect-ratio row depends on the
                    // quality position, with 5 and 6 forcing the normal ratio. InitMP4List clears
                    // the collection itself before adding rows.
                    InitMP4List();
                    break;
                case "4":
                    //DV AVI
                    m_DVAVIVideoquality = MainUIUitility.DVAVIVideoquality.STANDER;
                    break;
                case "5":
                    //MICROMV
                    m_MICROMVVideoquality = MainUIUitility.MICROMVVideoquality.STANDER;
                    break;
                case "7":
                    //HDV
                    m_HDV1080iVideoquality = MainUIUitility.HDV1080iVideoquality.STANDER;
                    break;
                case "8":
                    //AVCHD
                    int BitRateValueAvchd = 5;
                    switch (cboVideoQuality.SelectedIndex)
                    {
                        case 0:
                            m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.AUTO;
                            BitRateValueAvchd = 5;
                            break;
                        case 1:
                            m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.HP16;
                            BitRateValueAvchd = 6;
                            break;
                        case 2:
                            m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.HP14;
                            BitRateValueAvchd = 7;
                            break;
                        case 3:
                            m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.HP9;
                            BitRateValueAvchd = 8;
                            break;
                        case 4:
                            m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.HP7;
                            BitRateValueAvchd = 9;
                            break;
                        case 5:
                            m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.HP5;
                            BitRateValueAvchd = 10;
                            break;
                        case 6:
                            m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.MP15;
                            BitRateValueAvchd = 0;
                            break;
                        case 7:
                            m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.MP12;
                            BitRateValueAvchd = 1;
                            break;
                        case 8:
                            m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.MP9;
                            BitRateValueAvchd = 2;
                            break;
                        case 9:
                            m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.MP7;
                            BitRateValueAvchd = 3;
                            break;
                        case 10:
                            m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.MP5;
                            BitRateValueAvchd = 4;
                            break;
                        default:
                            m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.AUTO;
                            BitRateValueAvchd = 5;
                            break;
                    }
                    // Out-of-range positions save 5, so an unexpected index reloads as AUTO.
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "AVCHDBitrate", BitRateValueAvchd);
                    break;
                default:
                    //MPEG2
                    int BitRateValueElse = 5;
                    switch (cboVideoQuality.SelectedIndex)
                    {
                        case 0:
                            m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.AUTO;
                            BitRateValueElse = 5;
                            break;
                        case 1:
                            m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.NINEMBPS;
                            BitRateValueElse = 0;
                            break;
                        case 2:
                            m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.SIXMBPS;
                            BitRateValueElse = 1;
                            break;
                        case 3:
                            m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.THREEEMBPS;
                            BitRateValueElse = 2;
                            break;
                        case 4:
                            m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.EIGHTMBPS;
                            BitRateValueElse = 3;
                            break;
                        case 5:
                            m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.FOUREMBPS;
                            BitRateValueElse = 4;
                            break;
                        default:
                            m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.AUTO;
                            BitRateValueElse = 5;
                            break;
                    }
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2Bitrate", BitRateValueElse);
                    break;
            }

            // Recomputes the estimate from the updated quality field. The MP4 case has also
            // rebuilt its list; the other cases leave the list as it was.
            GetPreUseSize();
        }

        /// <summary>
        /// EventHandler
        /// </summary>
        private void FileExporterInitSetting(object sender, MainUI.ExporterEventArgs e)
        {
            // Handler for MainUI's exporter event. Unlike the int overload, it also stores
            // e.m_selectIndex as the current format, which every later switch, GetPreUseSize,
            // GetOutPutType and FileOutputCanUseTSUBAKI read.
            try
            {
                //file exporter setting
                fileExporterCollection.Clear();

                m_outPutSelectedIndex = e.m_selectIndex;

                // Same index mapping as elsewhere; 0, 6 and unknown values build the MPEG2 page.
                switch (e.m_selectIndex.ToString())
                {
                    case "1":
                        //MPEG1
                        InitMPEG1();
                        break;
                    case "2":
                        //MPEG2
                        InitMPEG2();
                        break;
                    case "3":
                        //MP4
                        InitMP4();
                        break;
                    case "4":
                        //DV AVI
                        InitDVAVI();
                        break;
                    case "5":
                        //MICROMV
                        InitMICROMV();
                        break;
                    case "7":
                        //HDV
                        InitHDV();
                        break;
                    case "8":
                        //AVCHD
                        InitAVCHD();
                        break;
                    default:
                        //MPEG2
                        InitMPEG2();
                        break;
                }

                // The estimate must follow the Init call, because it reads the quality and audio
                // fields that the Init method has just set.
                GetPreUseSize();
            }
            catch
            {
                //nothing
            }
        }
        /// <summary>
        /// Eventhandler
        /// </summary>
        private void DiskSpaceChanged(object sender, MainUI.ExporterMatrialEventArgs e)
        {
            // Called when the material list changes. An empty collection disables the start button
            // and the MainUI menu, but a non-empty one does not re-enable them here; that is left
            // to Active and the export-button event.
            if (videoCollection.Count == 0)
            {
                this.btnOutPutStart.IsEnabled = false;
                m_MainWindow.SetMenuEnable(false);
            }

            // Recomputes the size for the changed material before m_isCanAdd is copied back into
            // the event arguments for MainUI to read.
            GetPreUseSize();
            e.m_isCanAdd = m_isCanAdd;
        }

        /// <summary>
        /// Reading the directory's entries is the access test. Only UnauthorizedAccessException
        /// maps to false; any other exception leaves this method and reaches the caller's catch,
        /// which ends the folder dialog handler silently.
        /// </summary>
        private bool IsCanAccess(DirectoryInfo directoryInfo)
        {
            try
            {
                directoryInfo.GetFileSystemInfos();
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Probes write access by creating and deleting an empty file in createPath. It borrows a
        /// unique name from GetTempFileName, deletes that temp file and swaps the temp-folder
        /// prefix for createPath plus a backslash. Example: with temp folder T\, T\tmpA1.tmp
        /// becomes createPath\tmpA1.tmp. Any failure returns false.
        /// </summary>
        private bool IsCanCreateFile(string createPath)
        {
            try
            {
                string SourcePath = System.IO.Path.GetTempFileName();
                string tempPath = System.IO.Path.GetTempPath();

                // The empty temp file that GetTempFileName created is removed at once; only its
                // name is reused.
                File.Delete(SourcePath);

                // GetTempPath ends with a backslash, so replacing it with createPath plus a
                // backslash keeps exactly one separator before the file name.
                string DestinationPath = SourcePath.Replace(tempPath, createPath + @"\");
                // The stream is closed before the delete, because an open file cannot be deleted.
                FileStream fs = File.Create(DestinationPath);
                fs.Close();
                File.Delete(DestinationPath);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Deal with the Get File Size
        /// </summary>
        private void GetPreUseSize()
        {
            // Builds m_prepareUsedSize in bytes for the current format from the cut durations in
            // videoCollection and the m_ quality and audio fields. It then reads the total and
            // free space of the drive holding m_outfolder, sets m_IsLess and m_isEnough, and
            // redraws the bar. It must run after an Init method has set the fields, and
            // ExportStart reads the flags it leaves.
            double totalSumDuration = 0;
            // Index 0 and index 1 both reach MPEG1, 1 through default, so the MPEG1 estimate
            // matches the page built for index 1.
            switch (m_outPutSelectedIndex)
            {
                case 0:
                    //MPEG1
                    int i;
                    // i is declared in this first case, but a switch block is one scope, so the
                    // later cases reuse it. Removing or moving this case would require a new
                    // declaration.
                    for (i = 0; i < videoCollection.Count; i++)
                    {
                        totalSumDuration += videoCollection[i].CutSumDuration;
                    }

                    // The converter gets the summed cut durations. Its result is raised by
                    // ESTIMATED_PARAMETER (1.1): a result of 1,000 MB becomes 1,100 MB.
                    m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToMpeg1(m_MPEG1Videoquality, m_MPEG1AudioFormat, totalSumDuration);
                    m_prepareUsedSize = m_prepareUsedSize * ESTIMATED_PARAMETER;
                    break;
                case 2:
                    //MPEG2

                    int channel = CHANNEL_2;
                    // With AUTO video quality the collection-based converter does the whole
                    // estimate, with no 1.1 factor and no separate SxS sum, so the duration loop
                    // is skipped.
                    if (m_MPEG2Videoquality == MainUIUitility.MPEG2Videoquality.AUTO)
                    {
                        m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToMpeg2(videoCollection, m_MPEG2AudioFormat);
                    }
                    else
                    {
                        //SxS files are counted with their own size
                        double SxSsize = 0;
                        double SxSOnetime = 0;
                        // Items of type SxSMPEGHD are sized from their own file: the cut's share
                        // of the file duration times the file size. Example: 600,000 of 1,200,000
                        // duration units in a 4,000,000,000-byte file count 2,000,000,000 bytes.
                        // The other items add their cut duration to the converter input.
                        for (i = 0; i < videoCollection.Count; i++)
                        {
                            if (videoCollection[i].OrientationType != (ExporterWrapper.ExDrpMediaTypeRef)Exporter.MainUIUitility.FileType.SxSMPEGHD)
                            {
                                totalSumDuration += videoCollection[i].CutSumDuration;
                                // channel starts at 2 and switches to 6 once any non-SxS item has
                                // more than two audio channels. It matters only when the audio
                                // format is AUTO, where it chooses FIVEDOTONE or STANDER.
                                if (channel == CHANNEL_2 && (uint)CHANNEL_2 < videoCollection[i].Channels)
                                {
                                    channel = CHANNEL_6;
                                }
                            }
                            else
                            {
                                SxSOnetime = 0;
                                SxSOnetime = videoCollection[i].CutSumDuration;
                                SxSOnetime = SxSOnetime / videoCollection[i].FileDuration * videoCollection[i].FileSize;

                                SxSsize += SxSOnetime;
                            }
                        }

                        // An explicit audio format wins over the channel scan; AUTO is resolved
                        // from the items' channel counts.
                        if (MainUIUitility.MPEG2AudioFormat.AUTO == m_MPEG2AudioFormat)
                        {
                            if (CHANNEL_6 == channel)
                            {
                                m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToMpeg2(m_MPEG2Videoquality, MainUIUitility.MPEG2AudioFormat.FIVEDOTONE, totalSumDuration);
                            }
                            else
                            {
                                m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToMpeg2(m_MPEG2Videoquality, MainUIUitility.MPEG2AudioFormat.STANDER, totalSumDuration);
                            }
                        }
                        else
                        {
                            m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToMpeg2(m_MPEG2Videoquality, m_MPEG2AudioFormat, totalSumDuration);
                        }

                        // Only the converter result is multiplied by 1.1; the SxS bytes are added
                        // afterwards unchanged.
                        m_prepareUsedSize = m_prepareUsedSize * ESTIMATED_PARAMETER;
                        m_prepareUsedSize += SxSsize;
                    }
                    break;
                case 3:
                    //MP4
                    for (i = 0; i < videoCollection.Count; i++)
                    {
                        totalSumDuration += videoCollection[i].CutSumDuration;
                    }
                    // MP4 has no channel or SxS handling: the summed duration, quality and audio
                    // format give the estimate, raised by 1.1.
                    m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToMpeg4(m_MPEG4Videoquality, m_MPEG4AudioFormat, totalSumDuration);
                    m_prepareUsedSize = m_prepareUsedSize * ESTIMATED_PARAMETER;
                    break;
                case 4:
                    //DVAVI

                    int iChannel = CHANNEL_2;
                    // Uses the same channel rule as MPEG2, applied over every item, since DV AVI
                    // has no SxS split.
                    for (i = 0; i < videoCollection.Count; i++)
                    {
                        totalSumDuration += videoCollection[i].CutSumDuration;

                        if (iChannel == CHANNEL_2 && (uint)CHANNEL_2 < videoCollection[i].Channels)
                        {
                            iChannel = CHANNEL_6;
                        }
                    }

                    // AUTO audio becomes FIVEDOTONE when any item has more than two channels and
                    // STANDER otherwise.
                    if (MainUIUitility.DVAVIAudioFormat.AUTO == m_DVAVIAudioFormat)
                    {
                        if (CHANNEL_6 == iChannel)
                        {
                            m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToDVAVI(m_DVAVIVideoquality, MainUIUitility.DVAVIAudioFormat.FIVEDOTONE, totalSumDuration);
                        }
                        else
                        {
                            m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToDVAVI(m_DVAVIVideoquality, MainUIUitility.DVAVIAudioFormat.STANDER, totalSumDuration);
                        }
                    }
                    else
                    {
                        m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToDVAVI(m_DVAVIVideoquality, m_DVAVIAudioFormat, totalSumDuration);
                    }

                    m_prepareUsedSize = m_prepareUsedSize * ESTIMATED_PARAMETER;
                    break;
                case 5:
                    //MICROMV
                    for (i = 0; i < videoCollection.Count; i++)
                    {
                        totalSumDuration += videoCollection[i].CutSumDuration;
                    }
                    // MICROMV and HDV use fixed STANDER quality, so only the summed duration and
                    // audio format vary the result.
                    m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToMICROMV(m_MICROMVVideoquality, m_MICROMVAudioFormat, totalSumDuration);
                    m_prepareUsedSize = m_prepareUsedSize * ESTIMATED_PARAMETER;
                    break;
                case 7:
                    //HDV
                    for (i = 0; i < videoCollection.Count; i++)
                    {
                        totalSumDuration += videoCollection[i].CutSumDuration;
                    }
                    m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToHDV1080i(m_HDV1080iVideoquality, m_HDV1080iAudioFormat, totalSumDuration);
                    m_prepareUsedSize = m_prepareUsedSize * ESTIMATED_PARAMETER;
                    break;
                case 8:
                    //AVCHD
                    int channelAvchd = CHANNEL_2;
                    // Mirrors the MPEG2 branch. SxSAVC items are sized from their own files, and
                    // the AVCHD converter overloads are used, including the collection-based one
                    // for AUTO quality.
                    if (m_AVCHD1080iVideoquality == MainUIUitility.AVCHD1080iVideoquality.AUTO)
                    {
                        m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToAVCHD1080i(videoCollection, m_AVCHD1080iAudioFormat);
                    }
                    else
                    {
                        //SxS files are counted with their own size
                        double SxSsize = 0;
                        double SxSOnetime = 0;
                        for (i = 0; i < videoCollection.Count; i++)
                        {
                            if (videoCollection[i].OrientationType != (ExporterWrapper.ExDrpMediaTypeRef)Exporter.MainUIUitility.FileType.SxSAVC)
                            {
                                totalSumDuration += videoCollection[i].CutSumDuration;
                                if (channelAvchd == CHANNEL_2 && (uint)CHANNEL_2 < videoCollection[i].Channels)
                                {
                                    channelAvchd = CHANNEL_6;
                                }
                            }
                            else
                            {
                                SxSOnetime = 0;
                                SxSOnetime = videoCollection[i].CutSumDuration;
                                SxSOnetime = SxSOnetime / videoCollection[i].FileDuration * videoCollection[i].FileSize;

                                SxSsize += SxSOnetime;
                            }
                        }

                        if (MainUIUitility.AVCHD1080iAudioFormat.AUTO == m_AVCHD1080iAudioFormat)
                        {
                            if (CHANNEL_6 == channelAvchd)
                            {
                                m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToAVCHD1080i(m_AVCHD1080iVideoquality, MainUIUitility.AVCHD1080iAudioFormat.FIVEDOTONE, totalSumDuration);
                            }
                            else
                            {
                                m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToAVCHD1080i(m_AVCHD1080iVideoquality, MainUIUitility.AVCHD1080iAudioFormat.STANDER, totalSumDuration);
                            }
                        }
                        else
                        {
                           m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToAVCHD1080i(m_AVCHD1080iVideoquality, m_AVCHD1080iAudioFormat, totalSumDuration);
                        }

                        m_prepareUsedSize = m_prepareUsedSize * ESTIMATED_PARAMETER;
                        m_prepareUsedSize += SxSsize;
                    }
                    break;
                default:
                    //MPEG1
                    for (i = 0; i < videoCollection.Count; i++)
                    {
                        totalSumDuration += videoCollection[i].CutSumDuration;
                    }
                    // Any index not listed, such as 1 or 6, is estimated as MPEG1.
                    m_prepareUsedSize = Exporter.MainUIUitility.CaculateFileSize.ConvertToMpeg1(m_MPEG1Videoquality, m_MPEG1AudioFormat, totalSumDuration);
                    m_prepareUsedSize = m_prepareUsedSize * ESTIMATED_PARAMETER;
                    break;

            }
            try
            {
                // Only the drive root must exist; the folder itself may be missing, and
                // ExportStart offers to create it. When the root is missing the bar and its text
                // are hidden instead, and the flags keep their previous values.
                if (Directory.Exists(Directory.GetDirectoryRoot(m_outfolder)))
                {
                    // Sizes are bytes at this point. CaulateDiskUseInfo converts m_totalSize,
                    // m_usedSize and m_prepareUsedSize to a display unit in place, so the fields
                    // hold bytes only until it runs, and byte comparisons must come before it.
                    m_totalSize = MainUIUitility.JALNOTIADirectoryInfo.MGetDiskTotalSize(m_outfolder);
                    m_freeSize = MainUIUitility.JALNOTIADirectoryInfo.MGetDiskAvailableFreeSpace(m_outfolder);
                    m_usedSize = m_totalSize - m_freeSize;

                    // LEFTSPACE is 512 * 1024 * 1024 = 536,870,912 bytes. Below that free space
                    // m_IsLess is set and m_isEnough keeps its previous value; otherwise
                    // m_isEnough is false when the estimate would leave less than that reserve.
                    // Example: 10 GiB free and a 9.8 GiB estimate leave 0.2 GiB, so m_isEnough is
                    // false.
                    if (m_freeSize < LEFTSPACE)
                    {
                        m_IsLess = true;
                    }
                    else
                    {
                        m_IsLess = false;
                        if (m_freeSize - m_prepareUsedSize < LEFTSPACE)
                        {
                            m_isEnough = false;
                        }
                        else
                        {
                            m_isEnough = true;
                        }
                    }
                    // The display step must come last, because it overwrites the byte values read
                    // just above.
                    CaulateDiskUseInfo();
                }
                else
                {
                    UpdateUIWhenNoDirectory();
                }
            }
            catch (Exception)
            {
                //nothing
            }
        }

        /// <summary>
        /// when there's no directory
        /// </summary>
        private void UpdateUIWhenNoDirectory()
        {
            // Hides the bar grid and blanks its text; txtFileSize is left as it was.
            try
            {
                //grid disk remaining
                this.grdFolderSpace.Visibility = Visibility.Hidden;

                // disk remaining(text) 
                this.txtblkFolderSpace.Text = "";
            }
            catch
            {
                //nothing
            }
        }

        /// <summary>
        /// A description of the disk usage calculation
        /// </summary>
        private void CaulateDiskUseInfo()
        {
            // Picks one display unit from the disk's total size, converts the estimate to it and
            // passes the unit name on. CaculateUint converts used and total to the same unit, so
            // the text and the bar compare like with like.
            string unit = "";
            try
            {
                // ShowTxtFileSize reads m_prepareUsedSize, so it must run before the conversion
                // below, while the field still holds bytes.
                ShowTxtFileSize(m_prepareUsedSize);

                // The thresholds use powers of 1024: 1,099,511,627,776 bytes for TB, 1,073,741,824
                // for GB, 1,048,576 for MB and 1,024 for KB. The (double) cast makes the TB
                // product a double, since 1024 to the fourth power does not fit in an int.
                // Example: a disk of 500 * 1024^3 bytes falls in the GB branch.
                if (m_totalSize >= 1024 * 1024 * 1024 * (double)1024)
                {
                    //convert from byte to TB
                    m_prepareUsedSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToTB(m_prepareUsedSize);
                    unit = "TB";
                }
                else if (m_totalSize >= 1024 * 1024 * 1024 && m_totalSize < 1024 * 1024 * 1024 * (double)1024)
                {
                    //convert from byte to GB
                    m_prepareUsedSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToGB(m_prepareUsedSize);
                    unit = "GB";
                }
                else if (m_totalSize >= 1024 * 1024 && m_totalSize < 1024 * 1024 * 1024)
                {
                    //convert from byte to MB
                    m_prepareUsedSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToMB(m_prepareUsedSize);
                    unit = "MB";
                }
                else if (m_totalSize >= 1024 && m_totalSize < 1024 * 1024)
                {
                    //convert from byte to KB
                    m_prepareUsedSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToKB(m_prepareUsedSize);
                    unit = "KB";
                }
                else
                {
                    //Prevent infinity
                    m_prepareUsedSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToGB(m_prepareUsedSize);
                    unit = "GB";
                }

                // The unit chosen here must match a case in CaculateUint, or its default GB case
                // is used.
                CaculateUint(unit);
            }
            catch
            {
                //nothing
            }
        }
        /// <summary>
        /// Get the folder information
        /// </summary>
        private void CaculateUint(string strUint)
        {
            // Converts m_usedSize and m_totalSize to the unit named by strUint and formats the
            // EXP_DI-EXP00_FILE_RES_13 string with used, estimate and total as placeholders 0, 1
            // and 2 inside the unit string. It then sizes the three bar columns. Afterwards all
            // three fields hold display units, not bytes, until GetPreUseSize runs again.
            string str_size = "";

            string st;

            switch (strUint)
            {
                case "TB":

                    // In the TB case used and total are converted to TB, the same unit as the
                    // estimate. Keep the three conversions paired if this changes.
                    m_usedSize = (double)(MainUIUitility.JALNOTIADirectoryInfo.ConvertToTB(m_usedSize));
                    m_totalSize = (double)(MainUIUitility.JALNOTIADirectoryInfo.ConvertToTB(m_totalSize));

                    str_size = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_TB");
                    st = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    st = string.Format(st, m_usedSize, m_prepareUsedSize, m_totalSize);
                    this.txtblkFolderSpace.Text = " " + string.Format(str_size, st);
                    break;
                case "GB":
                    // GB uses ConvertToGBReduce for used and total, while CaulateDiskUseInfo
                    // converted the estimate with ConvertToGB.
                    m_usedSize = (double)(MainUIUitility.JALNOTIADirectoryInfo.ConvertToGBReduce(m_usedSize));
                    m_totalSize = (double)(MainUIUitility.JALNOTIADirectoryInfo.ConvertToGBReduce(m_totalSize));

                    str_size = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
                    st = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    st = string.Format(st, m_usedSize, m_prepareUsedSize, m_totalSize);
                    this.txtblkFolderSpace.Text = " " + string.Format(str_size, st);
                    break;
                case "MB":
                    m_usedSize = (double)(MainUIUitility.JALNOTIADirectoryInfo.ConvertToMB(m_usedSize));
                    m_totalSize = (double)(MainUIUitility.JALNOTIADirectoryInfo.ConvertToMB(m_totalSize));

                    str_size = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_MB");
                    st = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    st = string.Format(st, m_usedSize, m_prepareUsedSize, m_totalSize);
                    this.txtblkFolderSpace.Text = " " + string.Format(str_size, st);
                    break;
                case "KB":
                    m_usedSize = (double)(MainUIUitility.JALNOTIADirectoryInfo.ConvertToKB(m_usedSize));
                    m_totalSize = (double)(MainUIUitility.JALNOTIADirectoryInfo.ConvertToKB(m_totalSize));

                    str_size = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_KB");
                    st = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    st = string.Format(st, m_usedSize, m_prepareUsedSize, m_totalSize);
                    this.txtblkFolderSpace.Text = " " + string.Format(str_size, st);
                    break;
                default:
                    //Prevent infinity
                    m_usedSize = (double)(MainUIUitility.JALNOTIADirectoryInfo.ConvertToGBReduce(m_usedSize));
                    m_totalSize = (double)(MainUIUitility.JALNOTIADirectoryInfo.ConvertToGBReduce(m_totalSize));

                    str_size = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
                    st = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    st = string.Format(st, m_usedSize, m_prepareUsedSize, m_totalSize);
                    this.txtblkFolderSpace.Text = " " + string.Format(str_size, st);
                    break;
            }

            // The grid is made visible on every path here, undoing UpdateUIWhenNoDirectory once a
            // drive is available again.
            this.grdFolderSpace.Visibility = Visibility.Visible;

            // When used plus estimate reaches the total, column 0 takes all the width, the other
            // two become zero pixels, and the red bar pieces replace the normal and orange ones. A
            // zero total always lands here, so the divisions in the other branch never see a zero
            // total.
            if (m_usedSize + m_prepareUsedSize >= m_totalSize)
            {
                GridLength gridLength = new GridLength(1, GridUnitType.Star);
                GridLength gridLengthZero = new GridLength(0, GridUnitType.Pixel);
                this.grdFolderSpace.ColumnDefinitions[0].Width = gridLength;
                this.grdFolderSpace.ColumnDefinitions[1].Width = gridLengthZero;
                this.grdFolderSpace.ColumnDefinitions[2].Width = gridLengthZero;

                this.Bar_Base_Inside1.Visibility = Visibility.Hidden;
                this.Bar_Base_Inside_Fill1.Visibility = Visibility.Hidden;
                this.Bar_Stroke1_red.Visibility = Visibility.Visible;
                this.Bar_Fill1_red.Visibility = Visibility.Visible;
                this.Bar_Stroke1.Visibility = Visibility.Hidden;
                this.Bar_Fill1.Visibility = Visibility.Hidden;
                this.Bar_Stroke_Orange.Visibility = Visibility.Hidden;
                this.Bar_Fill_Orange.Visibility = Visibility.Hidden;
            }
            else
            {
                // Star widths are relative, so the three shares of the total act as proportions.
                // Example: total 500, used 300 and estimate 50 give 0.6*, 0.1* and 0.3* for used,
                // estimate and free.
                GridLength gridLengthUsed = new GridLength(m_usedSize / m_totalSize, GridUnitType.Star);
                GridLength gridLengthCaculated = new GridLength(m_prepareUsedSize / m_totalSize, GridUnitType.Star);
                GridLength gridLength = new GridLength((m_totalSize - m_prepareUsedSize - m_usedSize) / m_totalSize, GridUnitType.Star);

                this.grdFolderSpace.ColumnDefinitions[0].Width = gridLengthUsed;
                this.grdFolderSpace.ColumnDefinitions[1].Width = gridLengthCaculated;
                this.grdFolderSpace.ColumnDefinitions[2].Width = gridLength;
                this.Bar_Base_Inside1.Visibility = Visibility.Visible;
                this.Bar_Base_Inside_Fill1.Visibility = Visibility.Visible;
                this.Bar_Stroke1_red.Visibility = Visibility.Hidden;
                this.Bar_Fill1_red.Visibility = Visibility.Hidden;
                this.Bar_Stroke1.Visibility = Visibility.Visible;
                this.Bar_Fill1.Visibility = Visibility.Visible;
                this.Bar_Stroke_Orange.Visibility = Visibility.Visible;
                this.Bar_Fill_Orange.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Estimate the total capacity.
        /// </summary>
        /// <param name="prepareUsedSize"></param>
        private void ShowTxtFileSize(double prepareUsedSize)
        {
            // Formats m_prepareUsedSize with DiskSpaceFormatConvert_Round into a number and a unit
            // string. When CaulateDiskUseInfo calls this, the field still holds bytes.
            string number = "";
            string str = "";

            try
            {
                OnimushaUICommon.DiskInfoManager.DiskSpaceFormatConvert_Round(m_prepareUsedSize, ref number, ref str);
                // IsAssembledFile comes from CaculateFileSize and decides on its own whether the
                // export becomes one file.
                bool isAssembleValue = MainUIUitility.CaculateFileSize.IsAssembledFile();
                // The size line is shown only when the export becomes one file: assembled output,
                // an AllCount of 1, or a single item with exactly one marked division. Two or more
                // items in Count hide it, and so does an empty collection.
                if (videoCollection.Count > 0)
                {
                    if (isAssembleValue == true
                        || videoCollection.AllCount == 1)
                    {
                        this.txtFileSize.Text = string.Format(stringLoader.GetString("EXP_DI-EXP00_FILE_STR_16-2"), number, str);
                        this.txtFileSize.Visibility = Visibility.Visible;
                    }
                    else if (videoCollection.Count > 1)
                    {
                        this.txtFileSize.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        int count = 0;

                        // Counts marked divisions among the first CMCount entries and stops at
                        // two, since only one versus more than one matters.
                        for (int i = 0; i < videoCollection[0].CMCount; i++)
                        {
                            if (videoCollection[0].DivisionCellection[i].IsMarked)
                            {
                                //Just 1 scene and no playlist and no carved file
                                count++;
                                if (count > 1)
                                {
                                    break;
                                }
                            }
                        }

                        if (count == 1)
                        {
                            this.txtFileSize.Text = string.Format(stringLoader.GetString("EXP_DI-EXP00_FILE_STR_16-2"), number, str);
                            this.txtFileSize.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            this.txtFileSize.Visibility = Visibility.Hidden;
                        }
                    }
                }
                else
                {
                    this.txtFileSize.Visibility = Visibility.Hidden;
                }
            }
            catch
            {
                //nothing
            }
        }
        #region Output the file type initialization

        /// <summary>
        /// Choice determines the output file to select the file type
        /// </summary>
        /// <param name="selectedIndex"></param>
        private void FileExporterInitSetting(int selectedIndex)
        {
            // Used by the settings dialog and the aspect-ratio handler, which keep the current
            // format. It rebuilds the list and recomputes the estimate without changing
            // m_outPutSelectedIndex, and swallows any error.
            try
            {
                //file output setting initialize
                fileExporterCollection.Clear();

                // Switching on the string form gives the same mapping as the event overload:
                // unknown indices build the MPEG2 page.
                switch (selectedIndex.ToString())
                {
                    case "1":
                        //MPEG1
                        InitMPEG1();
                        break;
                    case "2":
                        //MPEG2
                        InitMPEG2();
                        break;
                    case "3":
                        //MP4
                        InitMP4();
                        break;
                    case "4":
                        //DV AVI
                        InitDVAVI();
                        break;
                    case "5":
                        //MICROMV
                        InitMICROMV();
                        break;
                    case "7":
                        //HDV
                        InitHDV();
                        break;
                    case "8":
                        //AVCHD
                        InitAVCHD();
                        break;
                    default:
                        //MPEG2
                        InitMPEG2();
                        break;
                }

                GetPreUseSize();
            }
            catch
            {
                //nothing
            }
        }
        #endregion
        /// <summary>
        /// Writes the same ratio value to four per-format keys. SaveMpeg1Setting, SaveHDVSetting
        /// and SaveAVCHDSetting are not called from here, so their keys keep their stored values.
        /// </summary>
        private void SetAspectRadio(int AspectRadio)
        {
            SaveMpeg2Setting(AspectRadio);
            SaveMp4Setting(AspectRadio);
            SaveDVAVISetting(AspectRadio);
            SaveMICROMVSetting(AspectRadio);
        }
        /// <summary>
        /// Each Save method writes one registry key and swallows any error, so a failed write keeps
        /// the old value and shows no message.
        /// </summary>
        private void SaveMpeg1Setting(int AspectRadio)
        {
            try
            {
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG1AspectRatio", AspectRadio);
            }
            catch
            {
                //nothing
            }
        }
        /// <summary>
        /// MPEG2AspectRatio is read back by InitMPEG2, where "0" means normal and any other value
        /// wide.
        /// </summary>
        private void SaveMpeg2Setting(int AspectRadio)
        {
            try
            {
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2AspectRatio", AspectRadio);
            }
            catch
            {
                //nothing
            }
        }
        /// <summary>
        /// MP4AspectRatio is read by InitMP4List only for quality positions other than 5 and 6.
        /// </summary>
        private void SaveMp4Setting(int AspectRadio)
        {
            try
            {
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MP4AspectRatio", AspectRadio);
            }
            catch
            {
                //nothing
            }
        }
        /// <summary>
        /// The DV AVI ratio is stored under the AVIAspectRatio key that InitDVAVI reads.
        /// </summary>
        private void SaveDVAVISetting(int AspectRadio)
        {
            try
            {
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "AVIAspectRatio", AspectRadio);
            }
            catch
            {
                //nothing
            }
        }
        private void SaveMICROMVSetting(int AspectRadio)
        {
            try
            {
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MICROMVAspectRatio", AspectRadio);
            }
            catch
            {
                //nothing
            }
        }
        /// <summary>
        /// HDVAspectRatio is the key InitHDV reads to choose the aspect row.
        /// </summary>
        private void SaveHDVSetting(int AspectRadio)
        {
            try
            {
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "HDVAspectRatio", AspectRadio);
            }
            catch
            {
                //nothing
            }
        }
        /// <summary>
        /// AVCHDAspectRatio is the key InitAVCHD reads to choose the aspect row.
        /// </summary>
        private void SaveAVCHDSetting(int AspectRadio)
        {
            try
            {
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "AVCHDAspectRatio", AspectRadio);
            }
            catch
            {
                //nothing
            }
        }

        /// <summary>
        /// Sets up the MPEG1 page: one quality item, the index saved under MPEG1Bitrate, the name
        /// rows, an audio row and an aspect row, then LstSetting is bound to
        /// fileExporterCollection. It appends to the collection, so the caller must clear it first.
        /// </summary>
        private void InitMPEG1()
        {
            //MPEG1

            try
            {
                this.cboVideoQuality.IsEnabled = true;
                this.cboVideoQuality.Items.Clear();
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-1"));
                // Convert.ToInt32 returns 0 for a null string, so a missing MPEG1Bitrate selects
                // the only item. Non-numeric text throws, and the catch leaves the list unbuilt.
                this.cboVideoQuality.SelectedIndex = Convert.ToInt32(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG1Bitrate"));
                m_MPEG1Videoquality = MainUIUitility.MPEG1Videoquality.STANDER;

                #region initmpeg1list

                // Only the exact string "1" selects assembled mode, which adds a mode row and a
                // name row. The name is modifeidBaseName if set, else AssembledFileName, else
                // today's date as yyyy-MM-dd.
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembleFile") == "1")
                {
                    FileExportCollections.FileExporterInfo fileExporterInfo = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11"),                      
						stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11-1"));                      
                    fileExporterCollection.Add(fileExporterInfo);

                    string strFileName = string.Empty;
                    if (!string.IsNullOrEmpty(modifeidBaseName))
                    {
                        strFileName = modifeidBaseName;
                    }
                    else
                    {
                        strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembledFileName");
                        if (string.IsNullOrEmpty(strFileName))
                        {
                            strFileName = DateTime.Today.ToString("yyyy-MM-dd");
                        }
                    }

                    FileExportCollections.FileExporterInfo fileName = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12"),                      
						strFileName);                      
                    fileExporterCollection.Add(fileName);
                }
                else
                {
                    // Separate-file mode adds a name row only when FileNameEnabled is "1". Its
                    // text is the EXP_DI-EXP00_FILE_RES_7-12-1 format filled with the prefix and
                    // the start number.
                    FileExportCollections.FileExporterInfo fileExporterInfo = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11"),                  
						stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11-2"));
                    fileExporterCollection.Add(fileExporterInfo);

                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameEnabled") == "1")
                    {
                        string strFileName = string.Empty;
                        if (!string.IsNullOrEmpty(modifeidBaseName))
                        {
                            strFileName = modifeidBaseName;
                        }
                        else
                        {
                            strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNamePrefix");
                            if (string.IsNullOrEmpty(strFileName))
                            {
                                strFileName = DateTime.Today.ToString("yyyy-MM-dd");
                            }
                        }

                        string strFileSN = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameStartNumber");
                        // Left-pads the start number with zeros to at least three characters: "7"
                        // becomes "007", "42" becomes "042", and "1234" stays as it is.
                        if (strFileSN.Length < 3)
                        {
                            int n = 3 - strFileSN.Length;
                            for (int i = 0; i < n; i++)
                            {
                                strFileSN = "0" + strFileSN;
                            }
                        }

                        string strValue = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12-1");
                        strValue = string.Format(strValue, strFileName, strFileSN);
                        FileExportCollections.FileExporterInfo fileName = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12"),                      
							strValue);                      
                        fileExporterCollection.Add(fileName);
                    }
                }

                // The ratio is normal only for the stored value "0"; any other value, including a
                // missing one, shows wide. The row is built here but added after the audio row.
                FileExportCollections.FileExporterInfo aspectRatio;
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG1AspectRatio") == "0")
                {
                    aspectRatio = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
						stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_NORMAL"));                 
                }
                else
                {
                    aspectRatio = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
						stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_WIDE"));                     
                }

                FileExportCollections.FileExporterInfo fileExporterInfo2;
                // Every MPEG1AudioType value gives STANDER and the same row, so the key changes
                // nothing for MPEG1.
                switch (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG1AudioType"))
                {
                    case "0":
                        m_MPEG1AudioFormat = MainUIUitility.MPEG1AudioFormat.STANDER;
                        fileExporterInfo2 = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-1"));                  
                        break;
                    default:
                        m_MPEG1AudioFormat = MainUIUitility.MPEG1AudioFormat.STANDER;
                        fileExporterInfo2 = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-1"));                  
                        break;
                }
                fileExporterCollection.Add(fileExporterInfo2);

                fileExporterCollection.Add(aspectRatio);

                // The binding is set again on every rebuild, so LstSetting shows
                // fileExporterCollection even on the first call. The collection object itself is
                // never replaced.
                Binding fileExporterBind = new Binding();
                fileExporterBind.Source = fileExporterCollection;
                BindingOperations.SetBinding(this.LstSetting, System.Windows.Controls.ItemsControl.ItemsSourceProperty, fileExporterBind);
                #endregion
            }
            catch
            {
                //nothing
            }
        }
        /// <summary>
        /// Fills six quality items and maps the saved MPEG2Bitrate code to a quality and a combo
        /// position. It then adds the name, audio, aspect and field-order rows, appending to a
        /// collection the caller has cleared.
        /// </summary>
        private void InitMPEG2()
        {
            //MPEG2
            try
            {
                this.cboVideoQuality.Items.Clear();
                this.cboVideoQuality.IsEnabled = true;
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-22"));      // 自動（推奨）
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-2"));     // High Quality
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-3"));     // Standard Quality
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-4"));     // Long Play
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-5"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-6"));

                int iMPEG2Videoquality = 5;
                // Saved codes 0 to 4 select positions 1 to 5, and code 5 or any other number
                // selects AUTO at position 0; On_DropDownClosed performs the reverse mapping. A
                // missing value converts to 0 and so selects NINEMBPS.
                iMPEG2Videoquality = Convert.ToInt32(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2Bitrate"));
                switch (iMPEG2Videoquality)
                {
                    case 0:
                        m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.NINEMBPS;
                        this.cboVideoQuality.SelectedIndex = 1;
                        break;
                    case 1:
                        m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.SIXMBPS;
                        this.cboVideoQuality.SelectedIndex = 2;
                        break;
                    case 2:
                        m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.THREEEMBPS;
                        this.cboVideoQuality.SelectedIndex = 3;
                        break;
                    case 3:
                        m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.EIGHTMBPS;
                        this.cboVideoQuality.SelectedIndex = 4;
                        break;
                    case 4:
                        m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.FOUREMBPS;
                        this.cboVideoQuality.SelectedIndex = 5;
                        break;
                    case 5:
                        m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.AUTO;
                        this.cboVideoQuality.SelectedIndex = 0;
                        break;
                    default:
                        m_MPEG2Videoquality = MainUIUitility.MPEG2Videoquality.AUTO;
                        this.cboVideoQuality.SelectedIndex = 0;
                        break;
                }

                #region initmpeg1list

                // Builds the name rows exactly as InitMPEG1 does, including the modifeidBaseName
                // and date fallbacks.
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembleFile") == "1")
                {
                    FileExportCollections.FileExporterInfo fileExporterInfo = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11"),                      
						stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11-1"));                      
                    fileExporterCollection.Add(fileExporterInfo);

                    string strFileName = string.Empty;
                    if (!string.IsNullOrEmpty(modifeidBaseName))
                    {
                        strFileName = modifeidBaseName;
                    }
                    else
                    {
                        strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembledFileName");
                        if (string.IsNullOrEmpty(strFileName))
                        {
                            strFileName = DateTime.Today.ToString("yyyy-MM-dd");
                        }
                    }

                    FileExportCollections.FileExporterInfo fileName = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12"),                      
						strFileName);                      
                    fileExporterCollection.Add(fileName);
                }
                else
                {
                    FileExportCollections.FileExporterInfo fileExporterInfo = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11"),                  
						stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11-2"));
                    fileExporterCollection.Add(fileExporterInfo);

                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameEnabled") == "1")
                    {
                        string strFileName = string.Empty;
                        if (!string.IsNullOrEmpty(modifeidBaseName))
                        {
                            strFileName = modifeidBaseName;
                        }
                        else
                        {
                            strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNamePrefix");
                            if (string.IsNullOrEmpty(strFileName))
                            {
                                strFileName = DateTime.Today.ToString("yyyy-MM-dd");
                            }
                        }

                        // Start-number padding to three digits, as in InitMPEG1.
                        string strFileSN = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameStartNumber");
                        if (strFileSN.Length < 3)
                        {
                            int n = 3 - strFileSN.Length;
                            for (int i = 0; i < n; i++)
                            {
                                strFileSN = "0" + strFileSN;
                            }
                        }

                        string strValue = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12-1");
                        strValue = string.Format(strValue, strFileName, strFileSN);
                        FileExportCollections.FileExporterInfo fileName = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12"),                      
							strValue);                      
                        fileExporterCollection.Add(fileName);
                    }
                }

                FileExportCollections.FileExporterInfo aspectRatio;
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2AspectRatio") == "0")
                {
                    aspectRatio = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
						stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_NORMAL"));                 
                }
                else
                {
                    aspectRatio = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
						stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_WIDE"));                     
                }

                FileExportCollections.FileExporterInfo audioType;
                // Each stored audio value sets both a row and m_MPEG2AudioFormat: "0" STANDER, "1"
                // STANDER with another row text, "2" FIVEDOTONE, "3" AUTO, anything else STANDER.
                // GetMPEG2AudioCodec reads the same key with its own mapping.
                switch (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2AudioType"))
                {
                    case "0":
                        audioType = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-1"));                  
                        m_MPEG2AudioFormat = MainUIUitility.MPEG2AudioFormat.STANDER;
                        break;
                    case "1":
                        audioType = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                 
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-3"));                  
                        m_MPEG2AudioFormat = MainUIUitility.MPEG2AudioFormat.STANDER;
                        break;
                    case "2":
                        audioType = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-3"));                  
                        m_MPEG2AudioFormat = MainUIUitility.MPEG2AudioFormat.FIVEDOTONE;
                        break;
                    case "3":
                        audioType = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-6"));                  
                        m_MPEG2AudioFormat = MainUIUitility.MPEG2AudioFormat.AUTO;
                        break;
                    default:
                        audioType = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-1"));                  
                        m_MPEG2AudioFormat = MainUIUitility.MPEG2AudioFormat.STANDER;
                        break;
                }

                FileExportCollections.FileExporterInfo fieldOrder;
                // Field order "1" and "2" pick their own row texts; "0" and any other value use
                // the first one. GetMPEG2PSFieldOrder maps these same values to KeepSource, Top
                // and Bottom.
                switch (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2FieldOrder"))
                {
                    case "0":
                        fieldOrder = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-15"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-25-1"));                  
                        break;
                    case "1":
                        fieldOrder = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-15"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-25-2"));                  
                        break;
                    case "2":
                        fieldOrder = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-15"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-25-3"));                  
                        break;
                    default:
                        fieldOrder = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-15"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-25-1"));                  
                        break;
                }

                // Rows appear as audio, aspect, field order, after the name rows.
                fileExporterCollection.Add(audioType);
                fileExporterCollection.Add(aspectRatio);
                fileExporterCollection.Add(fieldOrder);

                Binding fileExporterBind = new Binding();
                fileExporterBind.Source = fileExporterCollection;
                BindingOperations.SetBinding(this.LstSetting, System.Windows.Controls.ItemsControl.ItemsSourceProperty, fileExporterBind);

                #endregion

            }
            catch
            {
                //nothing
            }
        }
        /// <summary>
        /// Fills seven quality items, selects the saved MP4Bitrate index, sets m_MPEG4Videoquality
        /// from it and hands over to InitMP4List for the rows.
        /// </summary>
        private void InitMP4()
        {
            //MP4
            try
            {
                this.cboVideoQuality.Items.Clear();
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-7"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-8"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-9"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-10"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-11"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-20"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-21"));

                // The stored value is the combo position itself. The switch then reads
                // SelectedIndex back rather than the registry value, so the field follows whatever
                // the combo accepted.
                this.cboVideoQuality.SelectedIndex = Convert.ToInt32(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MP4Bitrate"));
                switch (this.cboVideoQuality.SelectedIndex)
                {
                    case 0:
                        m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.HIGHT;
                        break;
                    case 1:
                        m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.LOW;
                        break;
                    case 2:
                        m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.LOW;
                        break;
                    case 3:
                        m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.HIGHT;
                        break;
                    case 4:
                        m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.LOW;
                        break;
                    case 5:
                        m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.HIGHT;
                        break;
                    case 6:
                        m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.LOW;
                        break;
                    default:
                        m_MPEG4Videoquality = MainUIUitility.MPEG4Videoquality.HIGHT;
                        break;
                }

                // InitMP4List clears the collection on its own, so the MP4 page does not depend on
                // the caller's Clear.
                InitMP4List();
            }
            catch
            {
                //nothing
            }
        }

        /// <summary>
        /// Unlike the other Init methods, it clears fileExporterCollection itself, so
        /// On_DropDownClosed can call it alone to rebuild the MP4 rows. It expects cboVideoQuality
        /// to be filled for MP4 already, because the aspect row depends on the selected position.
        /// It has no catch of its own, so exceptions reach its caller's catch.
        /// </summary>
        private void InitMP4List()
        {
            this.cboVideoQuality.IsEnabled = true;

            fileExporterCollection.Clear();

            #region initmp4list

            // Name rows follow the same assembled and prefix rules as the other formats.
            if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembleFile") == "1")
            {
                FileExportCollections.FileExporterInfo fileExporterInfo = new FileExportCollections.FileExporterInfo
					(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11"),                      
					stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11-1"));                      
                fileExporterCollection.Add(fileExporterInfo);

                string strFileName = string.Empty;
                if (!string.IsNullOrEmpty(modifeidBaseName))
                {
                    strFileName = modifeidBaseName;
                }
                else
                {
                    strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembledFileName");
                    if (string.IsNullOrEmpty(strFileName))
                    {
                        strFileName = DateTime.Today.ToString("yyyy-MM-dd");
                    }
                }

                FileExportCollections.FileExporterInfo fileName = new FileExportCollections.FileExporterInfo
					(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12"),                      
					strFileName);                      
                fileExporterCollection.Add(fileName);
            }
            else
            {
                FileExportCollections.FileExporterInfo fileExporterInfo = new FileExportCollections.FileExporterInfo
					(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11"),                      
					stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11-2"));                      
                fileExporterCollection.Add(fileExporterInfo);

                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameEnabled") == "1")
                {
                    string strFileName = string.Empty;
                    if (!string.IsNullOrEmpty(modifeidBaseName))
                    {
                        strFileName = modifeidBaseName;
                    }
                    else
                    {
                        strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNamePrefix");
                        if (string.IsNullOrEmpty(strFileName))
                        {
                            strFileName = DateTime.Today.ToString("yyyy-MM-dd");
                        }
                    }

                    // Start-number padding to three digits, as in InitMPEG1.
                    string strFileSN = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameStartNumber");
                    if (strFileSN.Length < 3)
                    {
                        int n = 3 - strFileSN.Length;
                        for (int i = 0; i < n; i++)
                        {
                            strFileSN = "0" + strFileSN;
                        }
                    }

                    string strValue = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12-1");
                    strValue = string.Format(strValue, strFileName, strFileSN);
                    FileExportCollections.FileExporterInfo fileName = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12"),                      
						strValue);                      
                    fileExporterCollection.Add(fileName);
                }
            }

            FileExportCollections.FileExporterInfo aspectRatio;
            // Quality positions 5 and 6 always show the normal ratio, whatever MP4AspectRatio
            // holds. Other positions follow that key: "0" normal, anything else wide.
            switch (this.cboVideoQuality.SelectedIndex)
            {
                case 5:
                case 6:
                    aspectRatio = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
						stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_NORMAL"));                 
                    break;
                default:
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MP4AspectRatio") == "0")
                    {
                        aspectRatio = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
							stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_NORMAL"));                 
                    }
                    else
                    {
                        aspectRatio = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
							stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_WIDE"));                     
                    }
                    break;
            }

            FileExportCollections.FileExporterInfo fileExporterInfo2;
            // MP4 audio is STANDER for every stored value, with the same row text.
            switch (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MP4AudioType"))
            {
                case "0":
                    fileExporterInfo2 = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
						stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-4"));                  
                    m_MPEG4AudioFormat = MainUIUitility.MPEG4AudioFormat.STANDER;
                    break;
                default:
                    fileExporterInfo2 = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
						stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-4"));                  
                    m_MPEG4AudioFormat = MainUIUitility.MPEG4AudioFormat.STANDER;
                    break;
            }
            fileExporterCollection.Add(fileExporterInfo2);

            fileExporterCollection.Add(aspectRatio);

            Binding fileExporterBind = new Binding();
            fileExporterBind.Source = fileExporterCollection;
            BindingOperations.SetBinding(this.LstSetting, System.Windows.Controls.ItemsControl.ItemsSourceProperty, fileExporterBind);

            #endregion

        }

        /// <summary>
        /// DV AVI has one fixed quality item and the combo is disabled, so On_DropDownClosed cannot
        /// change it.
        /// </summary>
        private void InitDVAVI()
        {
            //DV AVI
            try
            {
                this.cboVideoQuality.Items.Clear();
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-17"));
                this.cboVideoQuality.SelectedIndex = 0;
                #region DVAVIBitrate

                m_DVAVIVideoquality = MainUIUitility.DVAVIVideoquality.STANDER;
                // The combo is disabled after the selection is set, so the fixed item is still
                // shown.
                this.cboVideoQuality.IsEnabled = false;
                #endregion

                #region initdvavilist

                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembleFile") == "1")
                {
                    FileExportCollections.FileExporterInfo fileExporterInfo = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11"),                      
						stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11-1"));                      
                    fileExporterCollection.Add(fileExporterInfo);

                    string strFileName = string.Empty;
                    if (!string.IsNullOrEmpty(modifeidBaseName))
                    {
                        strFileName = modifeidBaseName;
                    }
                    else
                    {
                        strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembledFileName");
                        if (string.IsNullOrEmpty(strFileName))
                        {
                            strFileName = DateTime.Today.ToString("yyyy-MM-dd");
                        }
                    }

                    FileExportCollections.FileExporterInfo fileName = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12"),                      
						strFileName);                      
                    fileExporterCollection.Add(fileName);
                }
                else
                {
                    FileExportCollections.FileExporterInfo fileExporterInfo = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11"),                  
						stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11-2"));
                    fileExporterCollection.Add(fileExporterInfo);

                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameEnabled") == "1")
                    {
                        string strFileName = string.Empty;
                        if (!string.IsNullOrEmpty(modifeidBaseName))
                        {
                            strFileName = modifeidBaseName;
                        }
                        else
                        {
                            strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNamePrefix");
                            if (string.IsNullOrEmpty(strFileName))
                            {
                                strFileName = DateTime.Today.ToString("yyyy-MM-dd");
                            }
                        }

                        string strFileSN = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameStartNumber");
                        if (strFileSN.Length < 3)
                        {
                            int n = 3 - strFileSN.Length;
                            for (int i = 0; i < n; i++)
                            {
                                strFileSN = "0" + strFileSN;
                            }
                        }

                        string strValue = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12-1");
                        strValue = string.Format(strValue, strFileName, strFileSN);
                        FileExportCollections.FileExporterInfo fileName = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12"),                      
							strValue);                      
                        fileExporterCollection.Add(fileName);
                    }
                }

                FileExportCollections.FileExporterInfo aspectRatio;
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AVIAspectRatio") == "0")
                {
                    aspectRatio = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
						stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_NORMAL"));                 
                }
                else
                {
                    aspectRatio = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
						stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_WIDE"));                     
                }

                FileExportCollections.FileExporterInfo fileExporterInfo2;
                // "0" and any unknown value give STANDER, "1" FIVEDOTONE with the same row text,
                // and "2" AUTO. GetPreUseSize resolves AUTO to FIVEDOTONE or STANDER from the
                // items' channel counts.
                switch (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AVIAudioType"))
                {
                    case "0":
                        fileExporterInfo2 = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-2"));                    
                        m_DVAVIAudioFormat = MainUIUitility.DVAVIAudioFormat.STANDER;
                        break;
                    case "1":
                        fileExporterInfo2 = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-2"));                   
                        m_DVAVIAudioFormat = MainUIUitility.DVAVIAudioFormat.FIVEDOTONE;
                        break;
                    case "2":
                        fileExporterInfo2 = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-6"));    
                        m_DVAVIAudioFormat = MainUIUitility.DVAVIAudioFormat.AUTO;
                        break;
                    default:
                        fileExporterInfo2 = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-2"));                  
                        m_DVAVIAudioFormat = MainUIUitility.DVAVIAudioFormat.STANDER;
                        break;
                }

                fileExporterCollection.Add(fileExporterInfo2);

                fileExporterCollection.Add(aspectRatio);

                Binding fileExporterBind = new Binding();
                fileExporterBind.Source = fileExporterCollection;
                BindingOperations.SetBinding(this.LstSetting, System.Windows.Controls.ItemsControl.ItemsSourceProperty, fileExporterBind);

                #endregion
            }
            catch
            {
                //nothing
            }
        }

        /// <summary>
        /// MICROMV has a fixed single quality with the combo disabled. Its rows follow the other
        /// formats, keyed by MICROMVAspectRatio and MICROMVAudioType.
        /// </summary>
        private void InitMICROMV()
        {
            //MICROMV
            try
            {
                this.cboVideoQuality.Items.Clear();
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-18"));
                this.cboVideoQuality.SelectedIndex = 0;
                m_MICROMVVideoquality = MainUIUitility.MICROMVVideoquality.STANDER;
                this.cboVideoQuality.IsEnabled = false;

                #region initmicromvlist

                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembleFile") == "1")
                {
                    FileExportCollections.FileExporterInfo fileExporterInfo = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11"),                      
						stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11-1"));                      
                    fileExporterCollection.Add(fileExporterInfo);

                    string strFileName = string.Empty;
                    if (!string.IsNullOrEmpty(modifeidBaseName))
                    {
                        strFileName = modifeidBaseName;
                    }
                    else
                    {
                        strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembledFileName");
                        if (string.IsNullOrEmpty(strFileName))
                        {
                            strFileName = DateTime.Today.ToString("yyyy-MM-dd");
                        }
                    }

                    FileExportCollections.FileExporterInfo fileName = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12"),                      
						strFileName);                      
                    fileExporterCollection.Add(fileName);
                }
                else
                {
                    FileExportCollections.FileExporterInfo fileExporterInfo = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11"),                  
						stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11-2"));
                    fileExporterCollection.Add(fileExporterInfo);

                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameEnabled") == "1")
                    {
                        string strFileName = string.Empty;
                        if (!string.IsNullOrEmpty(modifeidBaseName))
                        {
                            strFileName = modifeidBaseName;
                        }
                        else
                        {
                            strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNamePrefix");
                            if (string.IsNullOrEmpty(strFileName))
                            {
                                strFileName = DateTime.Today.ToString("yyyy-MM-dd");
                            }
                        }

                        string strFileSN = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameStartNumber");
                        if (strFileSN.Length < 3)
                        {
                            int n = 3 - strFileSN.Length;
                            for (int i = 0; i < n; i++)
                            {
                                strFileSN = "0" + strFileSN;
                            }
                        }

                        string strValue = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12-1");
                        strValue = string.Format(strValue, strFileName, strFileSN);
                        FileExportCollections.FileExporterInfo fileName = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12"),                      
							strValue);                      
                        fileExporterCollection.Add(fileName);
                    }
                }

                FileExportCollections.FileExporterInfo aspectRatio;
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MICROMVAspectRatio") == "0")
                {
                    aspectRatio = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
						stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_NORMAL"));                 
                }
                else
                {
                    aspectRatio = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
						stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_WIDE"));                     
                }

                FileExportCollections.FileExporterInfo fileExporterInfo2;
                // Both branches set the standard format.
                switch (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MICROMVAudioType"))
                {
                    case "0":
                        fileExporterInfo2 = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-1"));                  
                        m_MICROMVAudioFormat = MainUIUitility.MICROMVAudioFormat.STANDER;
                        break;
                    default:
                        fileExporterInfo2 = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-1"));               
                        m_MICROMVAudioFormat = MainUIUitility.MICROMVAudioFormat.STANDER;
                        break;
                }
                fileExporterCollection.Add(fileExporterInfo2);

                fileExporterCollection.Add(aspectRatio);

                Binding fileExporterBind = new Binding();
                fileExporterBind.Source = fileExporterCollection;
                BindingOperations.SetBinding(this.LstSetting, System.Windows.Controls.ItemsControl.ItemsSourceProperty, fileExporterBind);

                #endregion

            }
            catch
            {
                //nothing
            }
        }

        /// <summary>
        /// HDV has a fixed single quality with the combo disabled. Its rows are keyed by
        /// HDVAspectRatio and HDVAudioType, and every audio value gives STANDER.
        /// </summary>
        private void InitHDV()
        {
            //HDV
            try
            {
                this.cboVideoQuality.Items.Clear();
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-19"));
                this.cboVideoQuality.SelectedIndex = 0;
                #region HDV1080iBitrate

                m_HDV1080iVideoquality = MainUIUitility.HDV1080iVideoquality.STANDER;
                this.cboVideoQuality.IsEnabled = false;
                #endregion

                #region initdvcamlist

                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembleFile") == "1")
                {
                    FileExportCollections.FileExporterInfo fileExporterInfo = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11"),                      
						stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11-1"));                      
                    fileExporterCollection.Add(fileExporterInfo);

                    string strFileName = string.Empty;
                    if (!string.IsNullOrEmpty(modifeidBaseName))
                    {
                        strFileName = modifeidBaseName;
                    }
                    else
                    {
                        strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembledFileName");
                        if (string.IsNullOrEmpty(strFileName))
                        {
                            strFileName = DateTime.Today.ToString("yyyy-MM-dd");
                        }
                    }

                    FileExportCollections.FileExporterInfo fileName = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12"),                      
						strFileName);                      
                    fileExporterCollection.Add(fileName);
                }
                else
                {
                    FileExportCollections.FileExporterInfo fileExporterInfo = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11"),                  
						stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11-2"));
                    fileExporterCollection.Add(fileExporterInfo);

                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameEnabled") == "1")
                    {
                        string strFileName = string.Empty;
                        if (!string.IsNullOrEmpty(modifeidBaseName))
                        {
                            strFileName = modifeidBaseName;
                        }
                        else
                        {
                            strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNamePrefix");
                            if (string.IsNullOrEmpty(strFileName))
                            {
                                strFileName = DateTime.Today.ToString("yyyy-MM-dd");
                            }
                        }

                        string strFileSN = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameStartNumber");
                        if (strFileSN.Length < 3)
                        {
                            int n = 3 - strFileSN.Length;
                            for (int i = 0; i < n; i++)
                            {
                                strFileSN = "0" + strFileSN;
                            }
                        }

                        string strValue = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12-1");
                        strValue = string.Format(strValue, strFileName, strFileSN);
                        FileExportCollections.FileExporterInfo fileName = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12"),                      
							strValue);                      
                        fileExporterCollection.Add(fileName);
                    }
                }

                FileExportCollections.FileExporterInfo aspectRatio;
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "HDVAspectRatio") == "0")
                {
                    aspectRatio = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
						stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_NORMAL"));                 
                }
                else
                {
                    aspectRatio = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
						stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_WIDE"));                     
                }

                FileExportCollections.FileExporterInfo fileExporterInfo2;
                switch (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "HDVAudioType"))
                {
                    case "0":
                        fileExporterInfo2 = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-1"));                  
                        m_HDV1080iAudioFormat = MainUIUitility.HDV1080iAudioFormat.STANDER;
                        break;
                    default:
                        fileExporterInfo2 = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-1"));               
                        m_HDV1080iAudioFormat = MainUIUitility.HDV1080iAudioFormat.STANDER;
                        break;
                }
                fileExporterCollection.Add(fileExporterInfo2);

                fileExporterCollection.Add(aspectRatio);

                Binding fileExporterBind = new Binding();
                fileExporterBind.Source = fileExporterCollection;
                BindingOperations.SetBinding(this.LstSetting, System.Windows.Controls.ItemsControl.ItemsSourceProperty, fileExporterBind);

                #endregion
            }
            catch
            {
                //nothing
            }
        }

        /// <summary>
        /// Fills eleven quality items: AUTO first, then the HP entries and then the MP entries, the
        /// order On_DropDownClosed's position mapping expects.
        /// </summary>
        private void InitAVCHD()
        {
            //AVCHD
            try
            {
                this.cboVideoQuality.Items.Clear();
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-22"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-23"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-24"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-25"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-26"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-27"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-28"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-29"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-30"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-31"));
                this.cboVideoQuality.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-32"));

                int iAVCHDVideoquality = 5;
                // Saved codes 0 to 4 select MP15 to MP5 at positions 6 to 10, code 5 selects AUTO
                // at position 0, and codes 6 to 10 select HP16 to HP5 at positions 1 to 5. Any
                // other number falls back to AUTO.
                iAVCHDVideoquality = Convert.ToInt32(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AVCHDBitrate"));
                switch (iAVCHDVideoquality)
                {
                    case 0:
                        m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.MP15;
                        this.cboVideoQuality.SelectedIndex = 6;
                        break;
                    case 1:
                        m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.MP12;
                        this.cboVideoQuality.SelectedIndex = 7;
                        break;
                    case 2:
                        m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.MP9;
                        this.cboVideoQuality.SelectedIndex = 8;
                        break;
                    case 3:
                        m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.MP7;
                        this.cboVideoQuality.SelectedIndex = 9;
                        break;
                    case 4:
                        m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.MP5;
                        this.cboVideoQuality.SelectedIndex = 10;
                        break;
                    case 5:
                        m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.AUTO;
                        this.cboVideoQuality.SelectedIndex = 0;
                        break;
                    case 6:
                        m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.HP16;
                        this.cboVideoQuality.SelectedIndex = 1;
                        break;
                    case 7:
                        m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.HP14;
                        this.cboVideoQuality.SelectedIndex = 2;
                        break;
                    case 8:
                        m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.HP9;
                        this.cboVideoQuality.SelectedIndex = 3;
                        break;
                    case 9:
                        m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.HP7;
                        this.cboVideoQuality.SelectedIndex = 4;
                        break;
                    case 10:
                        m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.HP5;
                        this.cboVideoQuality.SelectedIndex = 5;
                        break;
                    default:
                        m_AVCHD1080iVideoquality = MainUIUitility.AVCHD1080iVideoquality.AUTO;
                        this.cboVideoQuality.SelectedIndex = 0;
                        break;
                }

                #region initdvcamlist

                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembleFile") == "1")
                {
                    FileExportCollections.FileExporterInfo fileExporterInfo = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11"),                      
						stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11-1"));                      
                    fileExporterCollection.Add(fileExporterInfo);

                    string strFileName = string.Empty;
                    if (!string.IsNullOrEmpty(modifeidBaseName))
                    {
                        strFileName = modifeidBaseName;
                    }
                    else
                    {
                        strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembledFileName");
                        if (string.IsNullOrEmpty(strFileName))
                        {
                            strFileName = DateTime.Today.ToString("yyyy-MM-dd");
                        }
                    }

                    FileExportCollections.FileExporterInfo fileName = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12"),                      
						strFileName);                      
                    fileExporterCollection.Add(fileName);
                }
                else
                {
                    FileExportCollections.FileExporterInfo fileExporterInfo = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11"),                  
						stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-11-2"));
                    fileExporterCollection.Add(fileExporterInfo);

                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameEnabled") == "1")
                    {
                        string strFileName = string.Empty;
                        if (!string.IsNullOrEmpty(modifeidBaseName))
                        {
                            strFileName = modifeidBaseName;
                        }
                        else
                        {
                            strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNamePrefix");
                            if (string.IsNullOrEmpty(strFileName))
                            {
                                strFileName = DateTime.Today.ToString("yyyy-MM-dd");
                            }
                        }

                        string strFileSN = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameStartNumber");
                        if (strFileSN.Length < 3)
                        {
                            int n = 3 - strFileSN.Length;
                            for (int i = 0; i < n; i++)
                            {
                                strFileSN = "0" + strFileSN;
                            }
                        }

                        string strValue = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12-1");
                        strValue = string.Format(strValue, strFileName, strFileSN);
                        FileExportCollections.FileExporterInfo fileName = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-12"),                      
							strValue);                      
                        fileExporterCollection.Add(fileName);
                    }
                }

                FileExportCollections.FileExporterInfo aspectRatio;
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AVCHDAspectRatio") == "0")
                {
                    aspectRatio = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
						stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_NORMAL"));                 
                }
                else
                {
                    aspectRatio = new FileExportCollections.FileExporterInfo
						(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-14"),                  
						stringLoader.GetString("EXP_GENERAL_ASPECT_RATIO_WIDE"));                     
                }

                FileExportCollections.FileExporterInfo fileExporterInfo2;
                // "0" gives FIVEDOTONE, "1" STANDER and "2" AUTO. Any other value builds a row but
                // leaves m_AVCHD1080iAudioFormat at whatever it held before.
                switch (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AVCHDAudioType"))
                {
                    case "0":
                        fileExporterInfo2 = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-3"));   
                        m_AVCHD1080iAudioFormat = MainUIUitility.AVCHD1080iAudioFormat.FIVEDOTONE;
                        break;
                    case "1":
                        fileExporterInfo2 = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-3"));  
                        m_AVCHD1080iAudioFormat = MainUIUitility.AVCHD1080iAudioFormat.STANDER;
                        break;
                    case "2":
                        fileExporterInfo2 = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-6"));                  
                        m_AVCHD1080iAudioFormat = MainUIUitility.AVCHD1080iAudioFormat.AUTO;
                        break;
                    default:
                        fileExporterInfo2 = new FileExportCollections.FileExporterInfo
							(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13"),                  
							stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-13-3"));                  
                        break;
                }

                fileExporterCollection.Add(fileExporterInfo2);
                fileExporterCollection.Add(aspectRatio);

                Binding fileExporterBind = new Binding();
                fileExporterBind.Source = fileExporterCollection;
                BindingOperations.SetBinding(this.LstSetting, System.Windows.Controls.ItemsControl.ItemsSourceProperty, fileExporterBind);

                #endregion
            }
            catch
            {
                //nothing
            }
        }

        /// <summary>
        /// Empties and disables the quality combo without touching fileExporterCollection or any
        /// quality field.
        /// </summary>
        private void InitDVGATE()
        {
            //DV Gate
            try
            {
                this.cboVideoQuality.Items.Clear();
                this.cboVideoQuality.IsEnabled = false;
            }
            catch
            {
                //nothing
            }
        }
        #endregion

        #region ExportStart
        /// <summary>
        /// Create an exporter
        /// </summary>
        private bool IsCanExportStart()
        {
            // Builds the export input and the exporter. One ONI_INPUT_WRAPPER per videoCollection
            // item goes into m_list at the same index, a new CFileExporterWrapper is initialized
            // with that list, and the result code decides which confirmation to show. True means
            // m_fileExporter is ready for FileExportProgressUI; after a declined prompt the
            // exporter is disposed and false is returned.
            bool ReturnValue = false;
            long TransCodeTime = 0;
            
            // The board check runs only when hardware encoding is on. IsDvgate then gates every
            // per-item TSUBAKI decision and the exporter flag.
            bool IsDvgate = false;
            if (MainUI.GetIsUseHardEncode())
            {
                IsDvgate = OnimushaUICommon.OnimushaOptions.IsTsubakiBoardFree();
            }
            
            try
            {
                // m_list is cleared so that entries from an earlier export do not remain; it is
                // rebuilt from scratch each time.
                m_list.Clear();
                int nCount;
                for (int i = 0; i < videoCollection.Count; i++)
                {
                    nCount = 0;

                    MainUICollection.JALNOTIAVideoInfo videoCollect = videoCollection[i];
                    ExporterWrapper.ONI_INPUT_WRAPPER m_inputer = new ExporterWrapper.ONI_INPUT_WRAPPER();

                    // IsGeneral items are passed as unedited and all others as edited.
                    if (videoCollect.IsGeneral)
                        m_inputer.bIsEdited = false;
                    else
                        m_inputer.bIsEdited = true;

                    m_inputer.samplingRate = videoCollect.SamplingRate;
                    m_inputer.ulWidth = videoCollect.WidthSize;
                    m_inputer.ulHeight = videoCollect.HeightSize;

                    m_inputer.videoBitrates = (uint)videoCollect.VideoBitrate;

                    m_inputer.audioBitrates = (uint)videoCollect.AudioBitrate;
                    m_inputer.bitrateType = videoCollect.BitrateType;
                    m_inputer.packetSize = (uint)videoCollect.PacketSize;
                    m_inputer.pmtIDs = (uint)videoCollect.PmtIDs;
                    m_inputer.pcrIDs = (uint)videoCollect.PcrIDs;
                    m_inputer.videoIDs = (uint)videoCollect.VideoIDs;
                    m_inputer.audioIDs = (uint)videoCollect.AudioIDs;
                    m_inputer.audioCodec = videoCollect.AudioCodec;
                    m_inputer.fileName = videoCollect.FileName;
                    m_inputer.frameNum = videoCollect.FrameNumber;
                    m_inputer.duration = videoCollect.FileDuration;
                    m_inputer.audioType = videoCollect.AudioType;
                    m_inputer.mediaType = videoCollect.OrientationType;
                    m_inputer.videoFormat = videoCollect.OrientationVideoFormat;
                    m_inputer.isDrpTimelineEx = videoCollect.IsTimeLineEX;
                    m_inputer.mediaGuid = videoCollect.GUID;
                    m_inputer.drpEditInfo = videoCollect.DrpEditInfo;
                    m_inputer.aspectRatio = (uint)videoCollect.AspectVal;

                    m_inputer.sceneListPtr = new ArrayList();
                    m_inputer.audioChannel = videoCollect.Channels;

                    // RecordingDateTime is cut at fixed positions: characters 0-3 year, 5-6 month,
                    // 8-9 day, 11-12 hour, 14-15 minute and 17-18 second. A shorter string makes
                    // Substring throw, and a failed parse leaves 0, which the DateTime constructor
                    // rejects; either way the outer catch returns false. A null or empty value
                    // gives DateTime.MinValue.
                    if (videoCollect.RecordingDateTime == null || videoCollect.RecordingDateTime == "")
                    {
                        m_inputer.createTime = DateTime.MinValue;
                    }
                    else
                    {
                        int year = 0;
                        int month = 0;
                        int day = 0;
                        int hour = 0;
                        int minute = 0;
                        int second = 0;

                        Int32.TryParse(videoCollect.RecordingDateTime.Substring(0, 4), out year);
                        Int32.TryParse(videoCollect.RecordingDateTime.Substring(5, 2), out month);
                        Int32.TryParse(videoCollect.RecordingDateTime.Substring(8, 2), out day);
                        Int32.TryParse(videoCollect.RecordingDateTime.Substring(11, 2), out hour);
                        Int32.TryParse(videoCollect.RecordingDateTime.Substring(14, 2), out minute);
                        Int32.TryParse(videoCollect.RecordingDateTime.Substring(17, 2), out second);

                        m_inputer.createTime = new DateTime(year, month, day, hour, minute, second);
                    }

                    for (int j = 0; j < videoCollect.DivisionCellection.Count; j++)
                    {
                        MainUICollection.JALNOTIADivision divisoinCollect = videoCollect.DivisionCellection[j];
                        ExporterWrapper.SCENE_INFO_WRAPPER m_sceneType = new ExporterWrapper.SCENE_INFO_WRAPPER();

                        // OutPoint is moved back by one whenever it differs from OutTime, and kept
                        // when they are equal.
                        m_sceneType.inPoint = divisoinCollect.IntPoint;
                        if (divisoinCollect.OutPoint != divisoinCollect.OutTime)
                        {
                            m_sceneType.outPoint = divisoinCollect.OutPoint - 1;
                        }
                        else
                        {
                            m_sceneType.outPoint = divisoinCollect.OutPoint;
                        }

                        // Only marked divisions become scenes, in their original order, each with
                        // state 1; nCount is their running position. An item with no marked
                        // division gets an empty scene list, which FileOutputCanUseTSUBAKI
                        // requires.
                        if (divisoinCollect.IsMarked)
                        {
                            //Specify the superposition of the playback range
                            m_sceneType.state = 1;
                            m_inputer.sceneListPtr.Insert(nCount, m_sceneType);
                            nCount++;
                        }
                    }

                    // HD->SD TSUBAKI TRANSCODE
                    bool isUseTsubaki = false;
                    if (MainUI.GetIsUseHardEncode())
                    {
                        if (IsDvgate == true)
                        {
                            // Hardware transcoding is considered per item only in separate-file
                            // mode, or when exactly one item is assembled. m_IsAssembleFile comes
                            // from LoadRegistryConfig, which CheckMaxPath runs earlier in
                            // ExportStart.
                            if (((m_IsAssembleFile == false) ||
                                  (m_IsAssembleFile == true) && (videoCollection.Count == 1)) &&
                                FileOutputCanUseTSUBAKI(m_inputer) == true)
                            {
                                isUseTsubaki = true;
                                // TransCodeTime adds the item's duration times 9 for timeline
                                // items and times 1.2 otherwise. IsContinueUseTSUBAKITranscode
                                // treats the total as milliseconds. Example: a duration of 600,000
                                // adds 720,000, which is shown as 12 minutes.
                                if (m_inputer.isDrpTimelineEx)
                                    TransCodeTime = TransCodeTime + (long)(ESTIMATE_FACTOR_TIMELINE * (float)m_inputer.duration);
                                else
                                    TransCodeTime = TransCodeTime + (long)(ESTIMATE_FACTOR * (float)m_inputer.duration);
                            }
                        }
                    }
                    else
                    {
                        isUseTsubaki = false;
                    }

                    // Items that are not chosen get false, so the exporter receives an explicit
                    // per-item decision.
                    m_inputer.bCanUseTSUBAKI = isUseTsubaki;

                    m_list.Insert(i, m_inputer);
                }
                //Construction of a file exporter
                m_fileExporter = new ExporterWrapper.CFileExporterWrapper();
                // The exporter flag uses the same two conditions as the per-item decision and is
                // set before Initialize reads the list.
                if (MainUI.GetIsUseHardEncode() && (IsDvgate == true))
                {
                    m_fileExporter.SetTsubakiFlags(true);
                }
                else
                {
                    m_fileExporter.SetTsubakiFlags(false);
                }
                //The initialization of the file exporter
                ExporterWrapper.fileExporterInitErrorCode errcode = m_fileExporter.Initialize(m_list);
                switch (errcode)
                {
                    // For the invalid-audio code, hardware encoding with a nonzero TransCodeTime
                    // asks with the HD-files wording (isDefault false); otherwise a plain Yes/No
                    // confirmation is shown. Answering No disposes the exporter and returns false.
                    case ExporterWrapper.fileExporterInitErrorCode.FileExporterInitInvalidAudio:

                        //TSUBAKI transcode confirmation
                        if (MainUI.GetIsUseHardEncode() && TransCodeTime != 0)
                        {
                            if (IsContinueUseTSUBAKITranscode(TransCodeTime, false))
                            {
                                ReturnValue = true;
                            }
                            else
                            {
                                m_fileExporter.Dispose();
                                ReturnValue = false;
                            }
                        }
                        else
                        {
                            if (OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CONFIRM_OUTPUTTING_HD_FILES"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                            {
                                m_fileExporter.Dispose();
                                ReturnValue = false;
                            }
                            else
                            {
                                ReturnValue = true;
                            }
                        }

                        break;
                    // This code only informs the user and continues with true.
                    case ExporterWrapper.fileExporterInitErrorCode.FileExporterInitDolbyDownmix:
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_DOLBY_DIGITAL_DOWNMIX"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        ReturnValue = true;
                        break;
                    // Every other code continues. Under hardware encoding with a nonzero
                    // TransCodeTime, the user is first asked with the default wording, and No
                    // disposes the exporter.
                    default:
                        //TSUBAKI transcode confirmation
                        if (MainUI.GetIsUseHardEncode())
                        {
                            if (TransCodeTime != 0)
                            {
                                if (IsContinueUseTSUBAKITranscode(TransCodeTime, true))
                                {
                                    ReturnValue = true;
                                }
                                else
                                {
                                    m_fileExporter.Dispose();
                                    ReturnValue = false;
                                }
                            }
                            else
                            {
                                ReturnValue = true;
                            }
                        }
                        else
                        {
                            ReturnValue = true;
                        }
                        break;
                }
            }
            catch
            {
                // Any exception while building inputs or the exporter ends with false, so
                // ExportStart opens no progress dialog.
                ReturnValue = false;
            }

            return ReturnValue;
        }

        /// <summary>
        /// Decides per item whether hardware transcoding applies. AVCHD output of a timeline item
        /// always qualifies. Otherwise the video format must match the output standard (NTSC when
        /// MainUI.IsOutputNTSC is true, PAL otherwise) and the scene list must be empty. Then only
        /// an EXDRP_MXF_HD_1080I source to AVCHD or an HDV source to MPEG2PS can qualify.
        /// </summary>
        private bool FileOutputCanUseTSUBAKI(ExporterWrapper.ONI_INPUT_WRAPPER oniInput)
        {
            if (m_outPutSelectedIndex == AVCHD_INDEX && oniInput.isDrpTimelineEx == true)
            {
                return true;
            }

            if (((oniInput.videoFormat == ExporterWrapper.ExDrpVideoFormatRef.EDVFNTSC) && MainUI.IsOutputNTSC()) ||
                ((oniInput.videoFormat == ExporterWrapper.ExDrpVideoFormatRef.EDVFPAL) && !MainUI.IsOutputNTSC()))
            {
                if (oniInput.sceneListPtr.Count == 0)
                {
                    if (m_outPutSelectedIndex == AVCHD_INDEX &&
                        oniInput.mediaType == ExporterWrapper.ExDrpMediaTypeRef.EXDRP_MXF_HD_1080I)
                    {
                        // For AVCHD the quality must be neither HP14 nor the enum's zero value,
                        // and the audio format must be AUTO or the enum's zero value.
                        if (m_AVCHD1080iVideoquality != MainUIUitility.AVCHD1080iVideoquality.HP14 &&
                            m_AVCHD1080iVideoquality != 0 &&
                            (m_AVCHD1080iAudioFormat == MainUIUitility.AVCHD1080iAudioFormat.AUTO || m_AVCHD1080iAudioFormat == 0))
                        {
                            //AVCHD
                            return true;
                        }
                    }
                    else if (m_outPutSelectedIndex == MPEG2PS_INDEX &&
                             oniInput.mediaType == ExporterWrapper.ExDrpMediaTypeRef.DrpMediaTypeHDV)
                    {
                        // For MPEG2PS the width must be 1920 or 1440 and the field order not
                        // Bottom. Because && binds tighter than ||, the audio test passes for 2
                        // channels with AC3_2CH, for 6 channels with AC3_5_1CH, or for any channel
                        // count when GetMPEG2AudioCodec returns the zero value.
                        if ((oniInput.ulWidth == HIGH_WIDTH_1920 ||
                             oniInput.ulWidth == HIGH_WIDHT_1440) &&
                            GetMPEG2PSFieldOrder() != MainUIUitility.FieldOrder.Bottom &&
                            (oniInput.audioChannel == CHANNEL_2 &&
                             (GetMPEG2AudioCodec() == MainUIUitility.MPEG2AudioCodec.AC3_2CH || GetMPEG2AudioCodec() == 0) ||
                             (oniInput.audioChannel == CHANNEL_6 &&
                              GetMPEG2AudioCodec() == MainUIUitility.MPEG2AudioCodec.AC3_5_1CH || GetMPEG2AudioCodec() == 0)))
                        {
                            //MPEG2PS
                            return true;
                        }
                    }
                    else
                    {
                        // Any other format and media pair returns false. AVCHD output from a
                        // non-MXF source also ends here, after the MPEG2PS test fails.
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Maps MPEG2AudioType: "0" MP2, "1" AC3_2CH, "2" AC3_5_1CH. "3", a missing value and
        /// anything else give AUTO, since a null string matches no case in a C# switch and reaches
        /// default.
        /// </summary>
        private MainUIUitility.MPEG2AudioCodec GetMPEG2AudioCodec()
        {
            MainUIUitility.MPEG2AudioCodec retValue = MainUIUitility.MPEG2AudioCodec.AUTO;
            switch (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2AudioType"))
            {
                case "0":
                    retValue = MainUIUitility.MPEG2AudioCodec.MP2;
                    break;
                case "1":
                    retValue = MainUIUitility.MPEG2AudioCodec.AC3_2CH;
                    break;
                case "2":
                    retValue = MainUIUitility.MPEG2AudioCodec.AC3_5_1CH;
                    break;
                case "3":
                    retValue = MainUIUitility.MPEG2AudioCodec.AUTO;
                    break;
                default:
                    break;
            }
            return retValue;
        }

        /// <summary>
        /// Maps MPEG2FieldOrder: "0" KeepSource, "1" Top, "2" Bottom; anything else, including
        /// null, stays KeepSource.
        /// </summary>
        private MainUIUitility.FieldOrder GetMPEG2PSFieldOrder()
        {
            MainUIUitility.FieldOrder retValue = MainUIUitility.FieldOrder.KeepSource;
            switch (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2FieldOrder"))
            {
                case "0":
                    retValue = MainUIUitility.FieldOrder.KeepSource;
                    break;
                case "1":
                    retValue = MainUIUitility.FieldOrder.Top;
                    break;
                case "2":
                    retValue = MainUIUitility.FieldOrder.Bottom;
                    break;
                default:
                    break;
            }
            return retValue;
        }

        /// <summary>
        /// Shows a Yes/No question with the estimated transcode time and returns true only for Yes.
        /// The time is milliseconds divided by 1000 and turned into minutes by
        /// SecondsToMinutesRoundedUp. isDefault picks the general wording over the HD-files
        /// wording.
        /// </summary>
        private bool IsContinueUseTSUBAKITranscode(long milliSeconds, bool isDefault)
        {
            bool retVal = true;
            long totalMinutes = OnimushaUICommon.DiskInfoManager.SecondsToMinutesRoundedUp(milliSeconds / 1000L);
            long totalHours = 1; //initial value = 1
            string retMessage = string.Empty;
            //total minutes 50 minutes and below
            if (totalMinutes < BREAK_UP_MINS)
            {
                // Below BREAK_UP_MINS (51) the time is shown as minutes only, so 50 minutes still
                // appear as minutes.
                if (isDefault)
                {
                    retMessage = string.Format(stringLoader.GetString("EXP_MES_CONFIRM_USE__WITH_HARDWARE_ENCODE_MIN"), totalMinutes);
                }
                else
                {
                    retMessage = string.Format(stringLoader.GetString("EXP_MES_CONFIRM_OUTPUTTING_HD_FILES_WITH_HARDWARE_ENCODE_MIN"), totalMinutes);
                }
                MessageBoxResult result = OnimushaUICommon.MessageBox.Show(retMessage, stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                if (result == MessageBoxResult.Yes)
                {
                    return retVal;
                }
            }
            else //51 minutes and over
            {
                // From 51 minutes on, the time is split into hours and minutes. Example: 120
                // minutes give 2 hours and the whole-hours text, and 95 give 1 hour 35 minutes. 55
                // give 0 hours and 55 minutes with the hour-and-minute text.
                totalHours = totalMinutes / SIXTY_MINS; 
                totalMinutes = totalMinutes % SIXTY_MINS;
                if (totalMinutes == 0) //whole hours
                {
                    if (isDefault)
                    {
                        retMessage = string.Format(stringLoader.GetString("EXP_MES_CONFIRM_USE__WITH_HARDWARE_ENCODE_HOUR"), totalHours);
                    }
                    else
                    {
                        retMessage = string.Format(stringLoader.GetString("EXP_MES_CONFIRM_OUTPUTTING_HD_FILES_WITH_HARDWARE_ENCODE_HOUR"), totalHours);
                    }
                    MessageBoxResult result = OnimushaUICommon.MessageBox.Show(retMessage, stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    
                    if (result == MessageBoxResult.Yes)
                    {
                        return retVal;
                    }
                }
                else
                {
                    if (isDefault)
                    {
                        retMessage = string.Format(stringLoader.GetString("EXP_MES_CONFIRM_USE__WITH_HARDWARE_ENCODE_HOUR_MIN"), totalHours, totalMinutes);
                    }
                    else
                    {
                        retMessage = string.Format(stringLoader.GetString("EXP_MES_CONFIRM_OUTPUTTING_HD_FILES_WITH_HARDWARE_ENCODE_HOUR_MIN"), totalHours, totalMinutes);
                    }
                    MessageBoxResult result = OnimushaUICommon.MessageBox.Show(retMessage, stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    if (result == MessageBoxResult.Yes)
                    {
                        return retVal;
                    }
                }
            }
            // Any answer other than Yes reaches this point and returns false.
            retVal = false;
            return retVal;
        }

        /// <summary>
        /// check output path exist or not
        /// </summary>
        private Boolean isCreateFolderSuccess(string outputFolder)
        {
            // Directory.CreateDirectory also creates missing parent folders and succeeds when the
            // folder already exists. Any exception becomes false.
            try
            {
                System.IO.Directory.CreateDirectory(outputFolder);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Export start
        /// </summary>
        public void ExportStart()
        {
            // Runs the checks in order (folder text, timeline application, folder existence, path
            // length, total duration, disk space) and only then builds the exporter and shows the
            // progress dialog. Each failed check shows its message and returns, and the finally
            // block sets GetOutPuttingWaitingWaitHandle again on every exit.
            try
            {
                // Together with the Set in finally, this keeps the handle reset for exactly as
                // long as this method runs.
                MainUIUitility.EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Reset();
                // An empty folder text returns without a message; the finally block still sets the
                // handle.
                if (this.txtOutputFolder.Text.Trim() == "")
                {
                    return;
                }

                // Only when MainUI holds timeline items must PoolBarGenerator report that it can
                // start its application.
                if (m_MainWindow.TimeLineExCount != 0)
                {
                    if (PoolBarDll.PoolBarGenerator.IsCanInvokeApplication() == false)
                    {
                        //can not operate export
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANNOT_EXPORT_MOVIESTORY_UNINSTALLED"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                }
                
                // The confirmation defaults to No. If the folder cannot be created, the disk bar
                // is recomputed and the export stops.
                if (!System.IO.Directory.Exists(this.txtOutputFolder.Text.Trim()))
                {
                    //output path is not exist, show confirm message
                    if (OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CONFIRM_CREATE_AN_OUTPUT_FOLDER")
                        , stringLoader.GetString("EXP_MW-EXP00_RES_1")
                        , MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No)
                        == MessageBoxResult.Yes)
                    {
                        //create path
                        if (!isCreateFolderSuccess(this.txtOutputFolder.Text.Trim()))
                        {
                            //show error
                            OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANR_CREATE_AN_OUTPUT_FOLDER")
                            , stringLoader.GetString("EXP_MW-EXP00_RES_1")
                            , MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            GetPreUseSize();
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                // CheckMaxPath also reloads the assemble and file-name settings that
                // IsCanExportStart reads, so it must run before IsCanExportStart.
                if(!CheckMaxPath())
                {
                    OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_MAX_PATH_OVER"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                uint TotalDuration = 0;

                // TotalDuration is compared against MAXTIME, 24 * 60 * 60 * 1000 = 86,400,000, the
                // number of milliseconds in a day.
                for (int i = 0; i < videoCollection.Count; i++)
                {
                    TotalDuration += videoCollection[i].CutSumDuration;
                }

                if (TotalDuration <= MAXTIME)
                {
                    //See if there is enough space, there is no direct output space exporter exits, equal to the capacity of the export file * 1.1
                    if (!m_IsLess)
                    {
                        if (!m_isEnough)
                        {
                            string message = stringLoader.GetString("EXP_MES_CONFIRM_NOT_ENOUGH_MEMORY_FILE_OUTPUT");
                            // The message receives the first character of m_outfolder, which is
                            // the drive letter for a local path.
                            message = string.Format(message, m_outfolder.Substring(0, 1));
                            // This Windows Forms box defaults to Button2, the No button, so
                            // pressing Enter does not start an export onto a nearly full disk.
                            System.Windows.Forms.DialogResult isCanSave = System.Windows.Forms.MessageBox.Show(message,
                                                                  stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                                                  System.Windows.Forms.MessageBoxButtons.YesNo,
                                                                  System.Windows.Forms.MessageBoxIcon.Warning,
                                                                  System.Windows.Forms.MessageBoxDefaultButton.Button2);

                            if (isCanSave == System.Windows.Forms.DialogResult.Yes)
                            {
                                if (IsCanExportStart())
                                {
                                    // m_list and m_fileExporter, just built by IsCanExportStart,
                                    // go to the progress dialog together with the folder text. The
                                    // estimate and bar are then recomputed from the new free
                                    // space.
                                    FileExportProgressUI FileExport = new FileExportProgressUI(m_list, 0, m_fileExporter, this.txtOutputFolder.Text);
                                    FileExport.Owner = ExporterAppMgr.CurrentApp.MainWindow;
                                    FileExport.ShowDialog();
                                    GetPreUseSize();
                                }
                            }
                        }
                        else
                        {
                            if (IsCanExportStart())
                            {
                                FileExportProgressUI FileExport = new FileExportProgressUI(m_list, 0, m_fileExporter, this.txtOutputFolder.Text);
                                FileExport.Owner = ExporterAppMgr.CurrentApp.MainWindow;
                                FileExport.ShowDialog();
                                GetPreUseSize();
                            }
                        }
                    }
                    else
                    {
                        //free space is insufficient（自HDDの空き容量が不足しています）
                        System.Windows.Forms.MessageBox.Show(stringLoader.GetString("EXP_MES_NOT_ENOUGH_FREE_DISK_SPACE_S"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    //Unable to export the file playback time over 24 hours
                    string message = stringLoader.GetString("EXP_MES_CANT_EXPORT_SO_LONG_FILE");
                    // The hour count 24 passed to the message matches MAXTIME.
                    message = string.Format(message, 24);
                    OnimushaUICommon.MessageBox.Show(message, stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            catch
            {
                //nothing
            }
            finally
            {
                MainUIUitility.EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Set();
            }
        }

        /// <summary>
        /// Estimates the longest output path and compares it with MAXPATHLENGHT (259).
        /// LoadRegistryConfig refreshes m_IsAssembleFile, m_IsFileNameEnabled and the name fields,
        /// and GetOutPutType gives the extension. Any exception leaves ret false, which stops the
        /// export.
        /// </summary>
        private bool CheckMaxPath()
        {
            bool ret = false;
            //prepare
            LoadRegistryConfig();
            m_OutPutExtendName = GetOutPutType();
            try
            {
                if (m_IsAssembleFile)
                {
                    // Assembled mode counts folder, separator, name and extension. Example: a
                    // 200-character folder, a 10-character name and ".mpg" total 215, within 259.
                    if (txtOutputFolder.Text.Length + m_AssembledFileName.Length + m_OutPutExtendName.Length + 1 > MAXPATHLENGHT)
                        ret = false; //path length is too long
                    else
                        ret = true;
                }
                else if (m_IsFileNameEnabled)
                {
                    // Prefix mode allows five characters beyond the folder, prefix and extension
                    // lengths.
                    if (txtOutputFolder.Text.Length + m_FileNamePrefix.Length + m_OutPutExtendName.Length + 5 > MAXPATHLENGHT)
                        ret = false; //path length is too long
                    else
                        ret = true;
                }
                else
                {
                    // Otherwise the longest title from GetVideoFileLength stands in for the file
                    // name, and m_maxTitleAndCM keeps that value.
                    m_maxTitleAndCM = GetVideoFileLength();
                    if (txtOutputFolder.Text.Length + m_OutPutExtendName.Length + m_maxTitleAndCM + 1 > MAXPATHLENGHT)
                        ret = false; //path length is too long
                    else
                        ret = true;
                }
            }
            catch
            {
                //do nothing;
            }
            return ret;
        }
        private void LoadRegistryConfig()
        {
            // A missing AssembleFile is written as 0 and treated as off. "0" is off and any other
            // value is on, while the Init methods show the assembled rows only for "1".
            try
            {
                //File
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembleFile") == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "AssembleFile", 0);
                    m_IsAssembleFile = false;
                }
                else if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembleFile") == "0")
                {
                    m_IsAssembleFile = false;
                }
                else
                {
                    m_IsAssembleFile = true;
                }

                // The assembled name and the prefix fall back to today's date in yyyy-MM-dd form,
                // 10 characters. Unlike the Init methods, this does not consult modifeidBaseName,
                // so CheckMaxPath measures the registry value.
                if (m_IsAssembleFile)
                {
                    string strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembledFileName");
                    if (string.IsNullOrEmpty(strFileName))
                    {
                        m_AssembledFileName = DateTime.Today.ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        m_AssembledFileName = strFileName;
                    }
                }
                else
                {
                    // FileNameEnabled is read only in separate-file mode, with the same null and
                    // "0" rules. m_FileNamePrefix keeps its last value while the mode is off.
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameEnabled") == null)
                    {
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameEnabled", 0);
                        m_IsFileNameEnabled = false;
                    }
                    else if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameEnabled") == "0")
                    {
                        m_IsFileNameEnabled = false;
                    }
                    else
                    {
                        m_IsFileNameEnabled = true;
                    }

                    if (m_IsFileNameEnabled)
                    {
                        string strFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNamePrefix");
                        if (string.IsNullOrEmpty(strFileName))
                        {
                            m_FileNamePrefix = DateTime.Today.ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            m_FileNamePrefix = strFileName;
                        }
                    }
                }

            }
            catch
            {
                //do nothing
            }
        }

        /// <summary>
        /// Returns the longest title without its extension, plus 4 for items that have divisions.
        /// Example: "clip.m2ts" with ExtendName ".m2ts" counts 4, or 8 with divisions. A title that
        /// does not end with ExtendName reuses asciiName from the previous item, which is empty for
        /// the first. An exception returns MAXPATHLENGHT so the path check fails.
        /// </summary>
        private int GetVideoFileLength()
        {
            string outPutExtendName = GetOutPutType();
            int maxTitleAndCM = 0;
            int titleLengthAndCM = 0;

            try
            {

                string asciiName = string.Empty;
                for (int i = 0; i < videoCollection.Count; i++)
                {
                    titleLengthAndCM = 0;
                    if (videoCollection[i].Title.EndsWith(videoCollection[i].ExtendName))
                    {
                        asciiName = videoCollection[i].Title.Substring(0, videoCollection[i].Title.Length - videoCollection[i].ExtendName.Length);
                    }

                    if (videoCollection[i].DivisionCellection.Count != 0)
                    {
                        titleLengthAndCM = asciiName.Length + 4;
                    }
                    else
                    {
                        titleLengthAndCM = asciiName.Length;
                    }

                    if (titleLengthAndCM > maxTitleAndCM)
                    {
                        maxTitleAndCM = titleLengthAndCM;
                    }
                }
            }
            catch
            {
                maxTitleAndCM = MAXPATHLENGHT;
            }
            return maxTitleAndCM;
        }

        /// <summary>
        /// Maps the format index to an extension: 1 and 2 give .mpg, 3 .mp4, 4 .avi, 5 .mmw, 7 .m2t
        /// and 8 .m2ts. Index 0, 6 and any other value give .mpg, matching the MPEG defaults of the
        /// other switches.
        /// </summary>
        private string GetOutPutType()
        {
            string returnString = string.Empty;

            switch (m_outPutSelectedIndex)
            {
                case 1:
                    //MPEG1
                    returnString = MPG;
                    break;
                case 2:
                    //MPEG2
                    returnString = MPG;
                    break;
                case 3:
                    //MP4
                    returnString = MP4;
                    break;
                case 4:
                    //DV AVI
                    returnString = AVI;
                    break;
                case 5:
                    //MICROMV
                    returnString = MICROMW;
                    break;
                case 7:
                    //HDV
                    returnString = HDV;
                    break;
                case 8:
                    //AVCHD
                    returnString = AVCHD;
                    break;
                default:
                    //MPEG2
                    returnString = MPG;
                    break;
            }

            return returnString;
        } 
        #endregion
    }
}
