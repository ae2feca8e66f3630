/*
 * Drives a window where the user picks where media comes from and where it goes. One radio group
 * picks the source: still camera, disc drive, HDD camcorder, i.LINK, analog input or DLNA. The
 * other picks the destination: HDD or one of five disc formats, shown only when the exporter
 * reports matching usable themes. Every radio change reruns a fixed chain that restores the
 * remembered destination for that source, rewrites the description text, swaps the settings page
 * in frmDiskArea and updates the Start button and menu panel. Start validates input, stores the
 * choice under strRegistFilePath and either launches VCImporter.exe and waits for it (HDD) or
 * writes CapturingParameter.xml, launches VCAutoMode.exe and shuts down (disc). The settings pages
 * are shared instances fetched on first use, and the static GETMENUID carries the chosen theme
 * from the page logic to the XML writer.
 */
namespace AutoModeEntrance
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media.Animation;
    using System.Xml;
    using DiscDetailSettingDLL;
    using ExporterWrapper;
    using ImporterWrapper;
    using MenuTemplateDll;
    using Microsoft.Win32;
    using OnimushaUICommon;
    using MessageBox = OnimushaUICommon.MessageBox;

    /// <summary>
    /// EntranceA.xaml の相互作用ロジック
    /// </summary>
    public partial class EntranceA : Window, ImporterWrapper.IAnalogCallbackRef, System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// Read only by StartTemujinDisk: while true, and all three theme bits (Video, BDHDMV, BDJ)
        /// are usable, the disc detail setting tool is started with DISC_FORMAT_ONE; otherwise
        /// DISC_FORMAT_TWO is used. It is public and static, so other code can flip it for every
        /// instance.
        /// </summary>
        public static bool TemujinDetailSettingBlueDriver = true;

        #region parame.
        //登录打开App的文件路径
        public const string strRegistFilePath = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Importer\Entrance\";

        //写入XML的标题
        private const string xmlExplan = "Input Parameter XML For ";

        //取值HKCU下destination的键值
        private const string ATSTILLDESTINATION = "ATStillDestination";
        /// <summary>
        /// Each source has its own value under strRegistFilePath holding the destination code last
        /// used with it. WriteRegist writes the value for the current source, and
        /// SetSecondEndRadioByRegist and ReadRegist read it back to restore the destination radio.
        /// </summary>
        private const string ATDISCDESTINATION = "ATDiscDestination";
        private const string ATHDDDESTINATION = "ATHDDDestination";
        private const string ATILINKDESTINATION = "ATiLINKDestination";
        private const string ATANALOGDESTINATION = "ATAnalogDestination";
        private const string ATDLNADESTINATION = "ATDLNADestination";

        //Analog模拟时长值
        private const string DVDCaptureTime = "60";
        /// <summary>
        /// Both strings are minutes in the same units as the capture-time text boxes.
        /// DVDCaptureTime ("60") is written back into a text box by JugeFrmaePage when a DVD
        /// destination is picked while the box holds more than DVDMAX.
        /// </summary>
        private const string BDCaptureTime = "120";

        //定义数据源编号：Still Camera，Disc，HDD Movie，iLink Camera， Analog，DLNA, Photo,Drive等
        private const int ONE = 1;
        /// <summary>
        /// Destination codes as stored in the registry: ONE is DVD-Video, TWO is DVD-VR, THREE is
        /// BDAV, FOUR is HDMV, FIVE is BD-J and SIX is HDD, following the mapping in WriteRegist.
        /// They are written as integers but compared as strings through ToString when read back, so
        /// a stored 4 matches FOUR.ToString() == "4".
        /// </summary>
        private const int TWO = 2;
        private const int THREE = 3;
        private const int FOUR = 4;
        private const int FIVE = 5;
        private const int SIX = 6;

        //Help.chm路径
        private const string HELP_NAME = "VPConverter";

        //冲突使用手册页，跳转页的ID号
        private const string HELP_ID = "0120";

        //空格
        private const string EMPTY = " ";

        //Junior通过参数/omakase值
        private const string OMAKASE = "/omakase";

        //ClickToDisc
        private const string CTD = "ClickToDisc";

        /// <summary>
        /// Type names handed to VCImporter.exe when the destination is HDD;
        /// PassTypeToImportEntrance builds an argument string such as "/omakase Photo ClickToDisc"
        /// from them. The still camera source is sent as "Photo" and the disc drive source as
        /// "Drive".
        /// </summary>
        private const string PHOTO = "Photo";
        private const string HDDCAM = "HDDCam";
        private const string DRIVE = "Drive";
        private const string ILINKCAM = "iLINKCam";
        private const string ANALOG = "Analog";
        private const string DLNA = "DLNA";

        //CapturingParameter.xml as VCAutoMode reads it: <PELVOVAN_VPS><AutoMode type="Disc|HDD|iLINK|Analog">
        private const string XML_ROOT = "PELVOVAN_VPS";
        /// <summary>
        /// XML_NODEPATH joins the root and AutoMode element names with a slash, giving the path
        /// under which every XmlOperator.AddNode call appends its child nodes; it must match the
        /// names passed to CreateXML or the nodes have no parent to attach to.
        /// </summary>
        private const string XML_AUTOMODE = "AutoMode";
        private const string XML_NODEPATH = XML_ROOT + "/" + XML_AUTOMODE;
        private const string XML_TYPE = "type";
        private const string XML_EXPORTTYPE = "ExportType";
        /// <summary>
        /// Values written into the ExportType node (disc drive and HDD camcorder sources) or the
        /// RecordingMode node (i.LINK and analog sources), one per disc format radio.
        /// </summary>
        private const string DVDVIDEO = "DVDVideo";
        private const string DVDVR = "DVDVR";
        private const string BDAV = "BDAV";
        private const string HDMV = "HDMV";
        private const string BDJ = "BDJ";

        /// <summary>
        /// Names the registry value that records which destination key was written last, for
        /// example "ATAnalogDestination". ReadRegist uses it as an indirection: first the name is
        /// read, then the value stored under that name.
        /// </summary>
        private const string REGISTLASTTYPE = "LastType";

        //ATCaptureFromHead ILINK启用机能时保存注册表路径的二个注册表键值
        private const string ATCaptureFromHeadPath = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Importer\iLINK\";


        //ATCaptureFromHead ANALOG启用机能时保存注册表路径的二个注册表键值
        private const string ATCAPTUREFROMHEADPATHANALOG = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Importer\Analog\";

        //WiA参数条件
        private const string WIA_IMPORTPICTURE = "/WIAImportPicture";

        //判断当前
        private const string STILL = "still";
        /// <summary>
        /// Values AutoPlayManager stores in AUTOPLAYTYPE; OnLoad maps STILL, CHECKILINK and OTHERS,
        /// plus HDDCAM, onto the still camera, i.LINK, disc drive and HDD camcorder source radios.
        /// </summary>
        private const string CHECKILINK = "checkIlink";
        private const string OTHERS = "others";


        //最大捕获时间720min
        private const int MAX_CAPTURE_TIME = 720;

        //ANALOGTYPE
        private const string ANALOGTYPE = "AnalogType";
        /// <summary>
        /// Selector strings for judgeMenutemplateType, telling it whether to configure the i.LINK
        /// page or the analog page; they are only compared, never shown.
        /// </summary>
        private const string ILINKTYPE = "iLinkType";

        //定义过滤字符
        private const string SpecWord = @"[\\/:\*\?\<\>\|""]";

        private const string strAlphaNumeric = @"^\w*$";
        private const int characterPage = 54936;

        #endregion

        /// <summary>
        /// Filled by WriteRegist from the selected source/destination pair and written to the
        /// registry. When no pair matches, both keep their previous content, which for the value
        /// starts at 6 (HDD).
        /// </summary>
        private string WriteRegistTypeName;
        private int WriteRegistTypeValue = 6;
        /// <summary>
        /// Path.GetTempPath returns a path ending in a separator, so plain concatenation yields a
        /// file directly inside the temp folder; every disc Start overwrites this one file.
        /// </summary>
        private string xmlFilePathandName = Path.GetTempPath().ToString() + "CapturingParameter.xml";
        /// <summary>
        /// Filled by ReadRegist: the name of the last written destination key and the code stored
        /// under it; both are compared against the AT…DESTINATION names and the ONE..SIX codes.
        /// </summary>
        private string strGetRegistLastValue;
        private string strGetRegistLastName;
        /// <summary>
        /// Scratch holder for the code SetSecondEndRadioByRegist reads for the newly selected
        /// source.
        /// </summary>
        private string getSecondEndRegistValue;
        /// <summary>
        /// Set by ReadRegist whenever the restored source is analog. LoadInfo checks it after
        /// probing the analog device, and switches the source to the still camera when no analog
        /// input exists, so the hidden analog radio does not stay selected.
        /// </summary>
        private bool IsAnalogCheck = false;

        // StringLoader代表
        private StringLoader stringLoader;

        // 定义Analog时间最小值
        private const int CAPTURING_TIME_MIN = 1;

        // DVD/BD Analog时长控制字段
        private const int DVDMAX = 210;
        /// <summary>
        /// DVDMAX (210 minutes) caps DVD-Video and DVD-VR capture times in JugeFrmaePage and
        /// judegIsAnalogTimeMore; the BD formats are checked against MAX_CAPTURE_TIME, which holds
        /// the same 720 as this constant.
        /// </summary>
        private const int BDMAX = 720;

        // 判断起动分支功能条件
        private int intAutoInfo = 0;

        // 动态创建各个页面实列
        private LinkVideoBdmvBdj pgLinkVideoBdmvBdj;
        /// <summary>
        /// Settings pages for the frame. Except OSPage, each comes from a static Get…Instance
        /// property and is cached here on first need; several methods can be the first to need one,
        /// which is why each use is preceded by a null check. Because the instance is reused, text
        /// typed into a page survives switching away and back.
        /// </summary>
        private LinkDvVRBdav pgLinkDvVRBdav;
        private AnalogVideoBdmvBdj pgAnalogVideoBdmvBdj;
        private AnalogDvVRBdav pgAnalogDvVRBdav;
        private OtherSituation OSPage;

        #region Defined

        /// <summary>
        /// VIDEO_MODE_PAL is compared with the string DiscDetailSettingGenerator.VideoSystem; the
        /// integer pair is what discGen_ProcessExitHandler writes to the exporter registry key (1
        /// for PAL, 0 for NTSC).
        /// </summary>
        private const string VIDEO_MODE_PAL = "1";
        private const string REGEDIT_PATH_EXPORTER = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Exporter\Common";
        private const int nVIDEO_MODE_PAL = 1;
        private const int nVIDEO_MODE_NTSC = 0;
        /// <summary>
        /// CheckName rejects a title whose length is at least intNumLength, so 25 characters pass
        /// and 26 fail. intNum only holds the last trimmed title taken from a page.
        /// </summary>
        private int intNumLength = 26;
        private string intNum = string.Empty;
        /// <summary>
        /// Set by LoadInfo to VCImporter.exe in the application folder; PassTypeToImportEntrance
        /// starts this path, so LoadInfo must have run first.
        /// </summary>
        string ENTRANCEAPP;
        /// <summary>
        /// Used with ONE to produce the "0"/"1" capture-from-head flags written to the XML.
        /// </summary>
        int ZERO = 0;

        /// <summary>
        /// Hold the values most recently put into the XML by
        /// PassValueXMLforProgressandImporterEntrance; they are reassigned on each Start before
        /// being written.
        /// </summary>
        string CAPTUREFROMHEAD = null;
        string OPUSNAME = string.Empty;
        string SETCAPTURINGTIME = String.Empty;
        string INPUTTYPE = string.Empty;
        string CategoryID;
        #endregion

        #region 菜单注册表
        /// <summary>
        /// Registry value names for menu data: the user-level key stores CategoryID and ThemeId,
        /// the machine-level default key stores DefaultCategoryId and DefaultThemeId.
        /// </summary>
        private const string DEFCATEGORYID = "DefaultCategoryId";
        private const string DEFTHEMEID = "DefaultThemeId";
        /// <summary>
        /// Root tokens passed to Regedit.IsRegisterItemExist. The user-level menu data is tried
        /// first and the machine-level default data only when the user value is absent.
        /// </summary>
        private const string REGEDIT_ROOT_ONIMUSHA = "hkcu";
        private const string REGEDIT_ROOT_AUTHORING = "hklm";
        private const string REGEDIT_PATH_ONIMUSHA_CATEGORYID = "CategoryID";
        private const string REGEDIT_PATH_ONIMUSHA_THEMEID = "ThemeId";
        /// <summary>
        /// User-level menu data keys, one per menu-capable disc format (BD-J, DVD-Video, HDMV).
        /// </summary>
        private const string REGEDIT_PATH_ONIMUSHA_BDJ = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Menu Data\BD-J";
        private const string REGEDIT_PATH_ONIMUSHA_DVDVIDEO = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Menu Data\DVD-Video";
        private const string REGEDIT_PATH_ONIMUSHA_HDMV = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Menu Data\HDMV";
        /// <summary>
        /// Machine-level fallback keys holding the default category and theme for each menu-capable
        /// format.
        /// </summary>
        public const string DEFAULT_REGEDIT_PATH_ONIMUSHA_DVDVIDEO = @"Software\Sony Corporation\PELVOVAN Disc Authoring Server Menu Data\1.0\DVD-Video";
        public const string DEFAULT_REGEDIT_PATH_ONIMUSHA_HDMV = @"Software\Sony Corporation\PELVOVAN Disc Authoring Server Menu Data\1.0\HDMV";
        public const string DEFAULT_REGEDIT_PATH_ONIMUSHA_BDJ = @"Software\Sony Corporation\PELVOVAN Disc Authoring Server Menu Data\1.0\BD-J";
        #endregion

        /// <summary>
        /// The VCImporter.exe child started for HDD destinations; WaitThreadFuncForModelMode blocks
        /// on it and re-enables this window when it exits.
        /// </summary>
        System.Diagnostics.Process entranceProcess;

        // for checking device type;
        CDeviceChecker deviceChecker;

        // AutoPlay String
        private static string AutoPlayType;

        /// <summary>
        /// Starts as checkIlink and is overwritten in AutoPlayManager only when at least two
        /// command line arguments follow the executable path.
        /// </summary>
        private deviceType imDeviceType = deviceType.checkIlink;

        // 定义Handle
        private IntPtr m_Handle = IntPtr.Zero;
        /// <summary>
        /// Implements System.Windows.Forms.IWin32Window so this WPF window can act as owner for
        /// WinForms-style dialogs. It stays IntPtr.Zero until OnLoad stores the native handle.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                return m_Handle;
            }
        }

        /// <summary>
        /// VCAutoMode.exe in the application's base folder, started for disc destinations after the
        /// parameter XML is written.
        /// </summary>
        private string VCAUTOMODE
            = AppDomain.CurrentDomain.BaseDirectory + @"VCAutoMode.exe";

        /// <summary>
        /// 模拟捕获的返回值
        /// </summary>
        private ErrorCode errorCode;

        // Analog对象
        private CAnalogDeviceImporterWrapper analogDeviceImporter = null;

        /// <summary>
        /// In CheckCaptureName, nMaxHalfWord marks the BDAV title check: any character code above
        /// 127, i.e. outside 7-bit ASCII, blocks the start. nWorkNameNumCount (40) is the title
        /// length limit for the other disc formats, so a 41-character title is refused.
        /// </summary>
        private int nMaxHalfWord = 127;
        private int nWorkNameNumCount = 40;

        /// <summary>
        /// The page text box whose content CheckCaptureName validated; it receives focus when the
        /// title is rejected.
        /// </summary>
        private System.Windows.Controls.TextBox tbxOpusName;

        /// <summary>
        /// The disc detail setting tool's exit code as text, stored by discGen_ProcessExitHandler
        /// and written into every disc XML; it is empty when the tool has not run in this session.
        /// </summary>
        private string Temu_DetailSettingExitCode = string.Empty;

        // for image capturing animation
        System.Windows.Controls.Image lastImportImage = null;
        /// <summary>
        /// Images currently faded in for the source and destination groups; the animation methods
        /// compare against them to skip fading when the picture would not change.
        /// </summary>
        System.Windows.Controls.Image lastExportImage = null;
        /// <summary>
        /// Obtained from DiscDetailSettingGenerator.GetAnGeneratorInstance in StartTemujinDisk; its
        /// discDetailSettingProc is waited on after launch.
        /// </summary>
        DiscDetailSettingGenerator discGen = null;
        
        public static RoutedCommand HelpCommand = new RoutedCommand();

        /// <summary>
        /// Static backing store for GETMENUID, so the menu theme id is shared by all instances and
        /// survives page switches.
        /// </summary>
        private static string m_GetMenuId = String.Empty;

        public EntranceA()
        {
            // InitializeComponent builds the XAML controls; it must run before any handler touches
            // the radios or images.
            this.InitializeComponent();
            // The StringLoader comes from the "StringLoaderKey" ObjectDataProvider in application
            // resources; all later GetString calls depend on it, so the resource must exist at
            // construction time or the cast fails here.
            stringLoader = (StringLoader)(Application.Current.Resources["StringLoaderKey"] as ObjectDataProvider).Data;
        }

        /// <summary>
        /// LOAD Event
        /// </summary>
        #region 程序Load函数
        // 系统Load单击事件
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // The native handle exists only once the window has a source, so it is captured in
            // Loaded rather than in the constructor.
            WindowInteropHelper h = new WindowInteropHelper(this);
            m_Handle = h.Handle;

            // Makes this window the owner of subsequent OnimushaUICommon message boxes.
            MessageBox.Win32Window = this;
            // AutoPlayManager returns 1 when command line arguments identify a device, -1 when the
            // device is unsupported (its message has already been shown) and 0 when there are no
            // usable arguments.
            intAutoInfo = AutoPlayManager();
            switch (intAutoInfo)
            {
                case 0:
                    LoadInfo();
                    break;
                // LoadInfo runs first so the registry choice and theme visibility are in place;
                // the AutoPlay type then overrides only the source radio. An HDD camcorder found
                // by AutoPlay, for example, ends with ExportHddCamRadio checked even if the
                // registry remembered analog.
                case 1:
                    {
                        LoadInfo();
                        switch (AUTOPLAYTYPE)
                        {
                            case STILL:
                                ExportDscRadio.IsChecked = true;
                                break;
                            case HDDCAM:
                                ExportHddCamRadio.IsChecked = true;
                                break;
                            case CHECKILINK:
                                ExportILinkRadio.IsChecked = true;
                                break;
                            case OTHERS:
                                ExportDvdRadio.IsChecked = true;
                                break;
                        }
                    }
                    break;
                case -1:
                    // Unsupported device: the application ends without showing the picker.
                    Application.Current.Shutdown();
                    break;
                // AutoPlayManager produces only 0, 1 or -1, so this branch behaves like case 0.
                default:
                    LoadInfo();
                    break;
            }
        }

        /// <summary>
        /// Prepares the window: title, destination visibility from usable themes, registry restore,
        /// description text, frame page, importer path and the analog availability probe, in that
        /// order.
        /// </summary>
        private void LoadInfo()
        {
            //加载窗口名称
            Title = stringLoader.GetString("IMP-ENT-00_STR_1-1");
            // Starts at 0 so the bit tests see no themes if GetUsableThemes does not fill it; if
            // the call throws, the empty catch leaves every destination at its XAML visibility.
            discThemeType type = 0;

            try
            {
                //检查可用的主题
                CIDiscExporterWrapper.GetUsableThemes(ref type);

                //检查各种主题状态
                //原始画质主题模态、液晶面板模式主题使用状态
                if ((type & discThemeType.kType_Video) == discThemeType.kType_Video)
                {
                    dvdVideo.Visibility = Visibility.Visible;
                    dvdVR.Visibility = Visibility.Visible;
                    bdBDAV.Visibility = Visibility.Collapsed;
                    bdHDMV.Visibility = Visibility.Collapsed;
                    bdJAVA.Visibility = Visibility.Collapsed;
                    Hdd.Visibility = Visibility.Visible;
                    //检查蓝光可用与否
                    if (((type & discThemeType.kType_BDHDMV) == discThemeType.kType_BDHDMV)
                        && ((type & discThemeType.kType_BDJ) == discThemeType.kType_BDJ))
                    {
                        bdBDAV.Visibility = Visibility.Visible;
                        bdHDMV.Visibility = Visibility.Visible;
                        bdJAVA.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    dvdVideo.Visibility = Visibility.Collapsed;
                    dvdVR.Visibility = Visibility.Collapsed;
                    bdBDAV.Visibility = Visibility.Collapsed;
                    bdHDMV.Visibility = Visibility.Collapsed;
                    bdJAVA.Visibility = Visibility.Collapsed;
                    // HDD is visible in every case, which is what lets the restore code fall back
                    // to it whenever a stored disc format is hidden.
                    Hdd.Visibility = Visibility.Visible;
                }
            }
            catch
            {
            }

            // Must follow the visibility setup, because ReadRegist picks HDD instead of a disc
            // format whose container is not visible.
            ReadRegist();
            // With the radios restored, the description text and the settings frame are built for
            // that pair.
            JugeAnalogContent();
            JugeFrmaePage();
            ENTRANCEAPP = AppDomain.CurrentDomain.BaseDirectory + "VCImporter.exe";
            // Runs after ReadRegist so IsAnalogCheck is known: when no analog input is found the
            // analog panel is collapsed, and a restored analog source is replaced by the still
            // camera.
            if (!CheckAnalog())
            {
                borderAnalog.Visibility = Visibility.Collapsed;
                if (IsAnalogCheck)
                {
                    ExportDscRadio.IsChecked = true;
                }
            }
        }
        /// <summary>
        /// Probes for analog inputs: returns true only when initialization succeeds and
        /// QueryInputResult fills at least one entry. Any exception counts as no input, and the
        /// finally block uninitializes the device on every path, including the early returns.
        /// </summary>
        private bool CheckAnalog()
        {
            CAnalogDeviceImporterWrapper wrapper = new CAnalogDeviceImporterWrapper();

            try
            {
                // Passes this window as the IAnalogCallbackRef, which is why the class implements
                // the callback interface even though it only probes.
                wrapper.InitializeAnalogDevice(this);

                ArrayList arrayList = new ArrayList();

                wrapper.QueryInputResult(arrayList);

                if (arrayList.Count < 1)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                wrapper.UninitializeAnalogDevice();
            }
            return true;
        }
        #endregion

        #region iAnalog接口实现
        /// <summary>
        /// The analog callbacks are left empty; this window uses the wrapper only to probe inputs
        /// and to ask QueryCanCapturing, so capture notifications are not acted on here.
        /// </summary>
        public void CapturingCompleted()
        {
        }


        public void WritingTickTime(uint tickTime)
        {
        }

        public void NotifyAnalogCapturingScheduled()
        {
        }

        public void NotifyAnalogCapturingExistMceUIExe()
        {
        }

        public void NotifyAnalogCapturingDiskIsFull()
        {
        }

        public void NotifyStopProgram(ImporterWrapper.stopProgram method)
        {
        }

        public void NotifyCapturingFailed(int errorcode)
        {
        }

        public void NotifyCopyProtectChanged(bool bChange)
        {
        }

        public void NotifyTunerReleased()
        {
        }

        public void NotifyNASReadOnly()
        {
        }
        #endregion


        #region  EntranceA模块判断

        /// <summary>
        /// Sets txtbkAnalog to the resource text for the current source/destination pair. The note
        /// and margin are reset first so that only still camera to DVD-Video, HDMV or BD-J hides
        /// the menu edit note and shifts the image. A pair that matches no branch leaves the text
        /// as it was.
        /// </summary>
        private void JugeAnalogContent()
        {
            txtMenuEditNote.Visibility = Visibility.Visible;
            imgMenuEdit.Margin = new Thickness(0, 0, 0, 0);
            #region STILL（HDD/DVD-Video/DVD-VR/BDAV/HDMV/BD-J）（正常）

            // Stands alone before the chain below; the still camera to HDD pair cannot match any
            // later condition, so the chain leaves this text in place.
            if (ExportDscRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                txtbkAnalog.Text = stringLoader.GetString("IMP-ENT-00_STR_10-2");
            }
            // Still camera to a menu format: the menu edit note is hidden and the image moves 5
            // units left, undoing the reset above.
            if (ExportDscRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true
                || ExportDscRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true
                || ExportDscRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                imgMenuEdit.Margin = new Thickness(-5, 0, 0, 0);
                txtMenuEditNote.Visibility = Visibility.Collapsed;
                txtbkAnalog.Text = stringLoader.GetString("IMP-ENT-00_STR_10-14");
            }
            else if (ExportDscRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true
                || ExportDscRadio.IsChecked == true && ImportBdavRadio.IsChecked == true)
            {
                txtbkAnalog.Text = stringLoader.GetString("IMP-ENT-00_STR_10-1");
            }

            #endregion

            #region Click To Disc（HDD/DVD-Video/DVD-VR/BDAV/HDMV/BD-J）（正常）

            else if (ExportDvdRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                txtbkAnalog.Text = stringLoader.GetString("IMP-ENT-00_STR_10-4");
            }
            else if (ExportDvdRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true
                || ExportDvdRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true
                || ExportDvdRadio.IsChecked == true && ImportBdavRadio.IsChecked == true
                || ExportDvdRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true
                || ExportDvdRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                txtbkAnalog.Text = stringLoader.GetString("IMP-ENT-00_STR_10-3");
            }
            #endregion

            #region HDD Camcorder（HDD/DVD-Video/DVD-VR/BDAV/HDMV/BD-J）

            else if (ExportHddCamRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                txtbkAnalog.Text = stringLoader.GetString("IMP-ENT-00_STR_10-6");
            }
            else if (ExportHddCamRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true
                || ExportHddCamRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true
                || ExportHddCamRadio.IsChecked == true && ImportBdavRadio.IsChecked == true
                || ExportHddCamRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true
                || ExportHddCamRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                txtbkAnalog.Text = stringLoader.GetString("IMP-ENT-00_STR_10-5");
            }

            #endregion

            #region i.LINK

            else if (ExportILinkRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                txtbkAnalog.Text = stringLoader.GetString("IMP-ENT-00_STR_10-7");
            }
            else if (ExportILinkRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true
                || ExportILinkRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true
                || ExportILinkRadio.IsChecked == true && ImportBdavRadio.IsChecked == true
                || ExportILinkRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true
                || ExportILinkRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                txtbkAnalog.Text = stringLoader.GetString("IMP-ENT-00_STR_10-8");
            }

            #endregion

            #region Analog

            else if (ExportAnalogRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                txtbkAnalog.Text = stringLoader.GetString("IMP-ENT-00_STR_10-10");
            }
            else if (ExportAnalogRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true
                || ExportAnalogRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true
                || ExportAnalogRadio.IsChecked == true && ImportBdavRadio.IsChecked == true
                || ExportAnalogRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true
                || ExportAnalogRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                txtbkAnalog.Text = stringLoader.GetString("IMP-ENT-00_STR_10-9");
            }
            #endregion

            #region DLNA

            // DLNA is tested in its own if, outside the chain above; since only one source radio
            // can be checked, at most one of the two chains sets the text.
            if (ExportDlnaRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                txtbkAnalog.Text = stringLoader.GetString("IMP-ENT-00_STR_10-12");
            }
            else if (ExportDlnaRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true
                || ExportDlnaRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true
                || ExportDlnaRadio.IsChecked == true && ImportBdavRadio.IsChecked == true
                || ExportDlnaRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true
                || ExportDlnaRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                txtbkAnalog.Text = stringLoader.GetString("IMP-ENT-00_STR_10-11");
            }
            #endregion
        }
        #endregion
        #region 根据注册表设置入口的选择
        /// <summary>
        /// On a source change, reads that source's remembered destination code and checks the
        /// matching destination radio. A disc format whose container is hidden is replaced by HDD.
        /// A missing or unknown code leaves the current destination untouched. Example: i.LINK with
        /// ATiLINKDestination "3" selects BDAV when bdBDAV is visible, otherwise HDD.
        /// </summary>
        private void SetSecondEndRadioByRegist()
        {
            #region 出口选择：STILL
            if (ExportDscRadio.IsChecked == true)
            {
                // The still camera source reads ATStillDestination.
                getSecondEndRegistValue = Regedit.Read(strRegistFilePath, ATSTILLDESTINATION);
                // Code 6 (HDD) needs no visibility check because the HDD destination is always
                // visible.
                if (getSecondEndRegistValue == SIX.ToString())
                {
                    ImportHddRadio.IsChecked = true;
                    return;
                }
                else if (getSecondEndRegistValue == ONE.ToString())
                {
                    // Visibility of the container, not the radio, decides whether the format is
                    // offered; this matches the theme check in LoadInfo.
                    if (dvdVideo.Visibility == Visibility.Visible)
                    {
                        ImportDvdVideoRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == TWO.ToString())
                {
                    if (dvdVR.Visibility == Visibility.Visible)
                    {
                        ImportDvdVrRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == THREE.ToString())
                {
                    if (bdBDAV.Visibility == Visibility.Visible)
                    {
                        ImportBdavRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == FOUR.ToString())
                {
                    if (bdHDMV.Visibility == Visibility.Visible)
                    {
                        ImportHdmvRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == FIVE.ToString())
                {
                    if (bdJAVA.Visibility == Visibility.Visible)
                    {
                        ImportBdJavaRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
            }

            #endregion

            #region 出口选择：Click To Disc（Drive方式）
            else if (ExportDvdRadio.IsChecked == true)
            {
                // The disc drive source reads ATDiscDestination; the code-to-radio mapping is the
                // same as for the still camera.
                getSecondEndRegistValue = Regedit.Read(strRegistFilePath, ATDISCDESTINATION);
                if (getSecondEndRegistValue == SIX.ToString())
                {
                    ImportHddRadio.IsChecked = true;
                    return;
                }
                else if (getSecondEndRegistValue == ONE.ToString())
                {
                    if (dvdVideo.Visibility == Visibility.Visible)
                    {
                        ImportDvdVideoRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == TWO.ToString())
                {
                    if (dvdVR.Visibility == Visibility.Visible)
                    {
                        ImportDvdVrRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == THREE.ToString())
                {
                    if (bdBDAV.Visibility == Visibility.Visible)
                    {
                        ImportBdavRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == FOUR.ToString())
                {
                    if (bdHDMV.Visibility == Visibility.Visible)
                    {
                        ImportHdmvRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == FIVE.ToString())
                {
                    if (bdJAVA.Visibility == Visibility.Visible)
                    {
                        ImportBdJavaRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }

            }
            #endregion

            #region 出口选择：HDD录像方式

            else if (ExportHddCamRadio.IsChecked == true)
            {
                // The HDD camcorder source reads ATHDDDestination with the same mapping.
                getSecondEndRegistValue = Regedit.Read(strRegistFilePath, ATHDDDESTINATION);
                if (getSecondEndRegistValue == SIX.ToString())
                {
                    ImportHddRadio.IsChecked = true;
                    return;
                }
                else if (getSecondEndRegistValue == ONE.ToString())
                {
                    if (dvdVideo.Visibility == Visibility.Visible)
                    {
                        ImportDvdVideoRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == TWO.ToString())
                {
                    if (dvdVR.Visibility == Visibility.Visible)
                    {
                        ImportDvdVrRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == THREE.ToString())
                {
                    if (bdBDAV.Visibility == Visibility.Visible)
                    {
                        ImportBdavRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == FOUR.ToString())
                {
                    if (bdHDMV.Visibility == Visibility.Visible)
                    {
                        ImportHdmvRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == FIVE.ToString())
                {
                    if (bdJAVA.Visibility == Visibility.Visible)
                    {
                        ImportBdJavaRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
            }
            #endregion

            #region 出口选择：iLINK

            else if (ExportILinkRadio.IsChecked == true)
            {
                // The i.LINK source reads ATiLINKDestination with the same mapping.
                getSecondEndRegistValue = Regedit.Read(strRegistFilePath, ATILINKDESTINATION);
                if (getSecondEndRegistValue == SIX.ToString())
                {
                    ImportHddRadio.IsChecked = true;
                    return;
                }
                else if (getSecondEndRegistValue == ONE.ToString())
                {
                    if (dvdVideo.Visibility == Visibility.Visible)
                    {
                        ImportDvdVideoRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == TWO.ToString())
                {
                    if (dvdVR.Visibility == Visibility.Visible)
                    {
                        ImportDvdVrRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == THREE.ToString())
                {
                    if (bdBDAV.Visibility == Visibility.Visible)
                    {
                        ImportBdavRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == FOUR.ToString())
                {
                    if (bdHDMV.Visibility == Visibility.Visible)
                    {
                        ImportHdmvRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == FIVE.ToString())
                {
                    if (bdJAVA.Visibility == Visibility.Visible)
                    {
                        ImportBdJavaRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
            }
            #endregion

            #region 出口选择：Analog

            else if (ExportAnalogRadio.IsChecked == true)
            {
                // The analog source reads ATAnalogDestination with the same mapping.
                getSecondEndRegistValue = Regedit.Read(strRegistFilePath, ATANALOGDESTINATION);
                if (getSecondEndRegistValue == SIX.ToString())
                {
                    ImportHddRadio.IsChecked = true;
                    return;
                }
                else if (getSecondEndRegistValue == ONE.ToString())
                {
                    if (dvdVideo.Visibility == Visibility.Visible)
                    {
                        ImportDvdVideoRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == TWO.ToString())
                {
                    if (dvdVR.Visibility == Visibility.Visible)
                    {
                        ImportDvdVrRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == THREE.ToString())
                {
                    if (bdBDAV.Visibility == Visibility.Visible)
                    {
                        ImportBdavRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == FOUR.ToString())
                {
                    if (bdHDMV.Visibility == Visibility.Visible)
                    {
                        ImportHdmvRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == FIVE.ToString())
                {
                    if (bdJAVA.Visibility == Visibility.Visible)
                    {
                        ImportBdJavaRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
            }
            #endregion

            #region 出口选择：DLNA

            else if (ExportDlnaRadio.IsChecked == true)
            {
                // The DLNA source reads ATDLNADestination with the same mapping.
                getSecondEndRegistValue = Regedit.Read(strRegistFilePath, ATDLNADESTINATION);
                if (getSecondEndRegistValue == SIX.ToString())
                {
                    ImportHddRadio.IsChecked = true;
                    return;
                }
                else if (getSecondEndRegistValue == ONE.ToString())
                {
                    if (dvdVideo.Visibility == Visibility.Visible)
                    {
                        ImportDvdVideoRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == TWO.ToString())
                {
                    if (dvdVR.Visibility == Visibility.Visible)
                    {
                        ImportDvdVrRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == THREE.ToString())
                {
                    if (bdBDAV.Visibility == Visibility.Visible)
                    {
                        ImportBdavRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == FOUR.ToString())
                {
                    if (bdHDMV.Visibility == Visibility.Visible)
                    {
                        ImportHdmvRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
                else if (getSecondEndRegistValue == FIVE.ToString())
                {
                    if (bdJAVA.Visibility == Visibility.Visible)
                    {
                        ImportBdJavaRadio.IsChecked = true;
                        return;
                    }
                    else
                    {
                        ImportHddRadio.IsChecked = true;
                        return;
                    }
                }
            }
            #endregion
        }
        #endregion

        #region EntranceA 界面显示
        /// <summary>
        /// Shows the settings page for the current pair in frmDiskArea. i.LINK and analog to
        /// DVD-Video, HDMV or BD-J use the menu pages, which also set GETMENUID and show the
        /// format's template thumbnail. i.LINK and analog to DVD-VR or BDAV use pages without
        /// menus. Every other pair, including all HDD destinations, gets OtherSituation.
        /// </summary>
        private void JugeFrmaePage()
        {
            #region i.LINK（正常）

            if (ExportILinkRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true
                || ExportILinkRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true
                || ExportILinkRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                // First use creates the page and loads its default menu template data once; later
                // visits reuse the loaded values.
                if (pgLinkVideoBdmvBdj == null)
                {
                    // 实列化子Frame
                    pgLinkVideoBdmvBdj = LinkVideoBdmvBdj.GetLinkVideoBdmvBdjInstance;
                    pgLinkVideoBdmvBdj.LoadDefaultMenuTemplateInfo();
                }

                //Judge MenuTemplateType
                judgeMenutemplateType(ILINKTYPE);

                // 把页面导入到当前Frame
                frmDiskArea.Navigate(pgLinkVideoBdmvBdj);

                // GETMENUID takes the theme id the page holds for the checked format, and the same
                // format's file name and thumbnail are displayed; only one of the three radios can
                // be checked, so only one of these blocks runs.
                if (ImportDvdVideoRadio.IsChecked == true)
                {
                    //判断菜单选择类型
                    GETMENUID = pgLinkVideoBdmvBdj.strVideoThemeId;
                    pgLinkVideoBdmvBdj.DisplayMenuTemplate(pgLinkVideoBdmvBdj.strVideoFileName, pgLinkVideoBdmvBdj.strVideoThumbnailFilePath);
                }

                if (ImportHdmvRadio.IsChecked == true)
                {
                    GETMENUID = pgLinkVideoBdmvBdj.strBdmvThemeId;
                    pgLinkVideoBdmvBdj.DisplayMenuTemplate(pgLinkVideoBdmvBdj.strBdmvFileName, pgLinkVideoBdmvBdj.strBdmvThumbnailFilePath);
                }

                if (ImportBdJavaRadio.IsChecked == true)
                {
                    GETMENUID = pgLinkVideoBdmvBdj.strBdjThemeId;
                    pgLinkVideoBdmvBdj.DisplayMenuTemplate(pgLinkVideoBdmvBdj.strBdjFileName, pgLinkVideoBdmvBdj.strBdjThumbnailFilePath);
                }
            }

            #endregion

            #region i.LINK（DV-VR或者BD-AV或HDMV）

          else  if (ExportILinkRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true
                || ExportILinkRadio.IsChecked == true && ImportBdavRadio.IsChecked == true)
            {
                // The DVD-VR/BDAV page has no menu template, so GETMENUID is not touched for these
                // formats.
                if (pgLinkDvVRBdav == null)
                {
                    //实列化子Frame
                    pgLinkDvVRBdav = LinkDvVRBdav.GetLinkDvVRBdavInstance;
                }

                //把页面导入到当前Frame
                frmDiskArea.Navigate(pgLinkDvVRBdav);
            }
            #endregion

            #region Analog 设置 （正常）

            else if (ExportAnalogRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true
                || ExportAnalogRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true
                || ExportAnalogRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                // First use of the analog menu page also loads its default template data.
                if (pgAnalogVideoBdmvBdj == null)
                {
                    // 实列化子Frame
                    pgAnalogVideoBdmvBdj = AnalogVideoBdmvBdj.GetAnalogVideoBdmvBdjInstance;
                    pgAnalogVideoBdmvBdj.LoadDefaultMenuTemplateInfo();
                }
                //Judge MenuTemplateType
                judgeMenutemplateType(ANALOGTYPE);

                // Clears the DVD flag on the other analog page class, so the flag stays false on
                // the page that is not shown.
                AnalogDvVRBdav.IsDVDType = false;
                // 把页面导入到当前Frame
                frmDiskArea.Navigate(pgAnalogVideoBdmvBdj);
                if (ImportDvdVideoRadio.IsChecked == true)
                {
                    //判断单位进行时间保障
                    int nCapturingTime;
                    // TryParse leaves non-numeric text alone; a numeric value over DVDMAX is reset
                    // to DVDCaptureTime. Example: "300" becomes "60" when switching to DVD-Video,
                    // while "200" is kept.
                    if (int.TryParse(pgAnalogVideoBdmvBdj.txtSetCapturingTime.Text, out nCapturingTime) && nCapturingTime > DVDMAX)
                    {
                        pgAnalogVideoBdmvBdj.txtSetCapturingTime.Text = DVDCaptureTime;
                    }

                    // The static IsDVDType flag is true only for DVD-Video; HDMV and BD-J below
                    // set it false.
                    AnalogVideoBdmvBdj.IsDVDType = true;
                    //判断菜单选择类型
                    GETMENUID = pgAnalogVideoBdmvBdj.strVideoThemeId;
                    pgAnalogVideoBdmvBdj.DisplayMenuTemplate(pgAnalogVideoBdmvBdj.strVideoFileName, pgAnalogVideoBdmvBdj.strVideoThumbnailFilePath);
                }
                if (ImportHdmvRadio.IsChecked == true)
                {
                    AnalogVideoBdmvBdj.IsDVDType = false;
                    GETMENUID = pgAnalogVideoBdmvBdj.strBdmvThemeId;
                    pgAnalogVideoBdmvBdj.DisplayMenuTemplate(pgAnalogVideoBdmvBdj.strBdmvFileName, pgAnalogVideoBdmvBdj.strBdmvThumbnailFilePath);
                }

                if (ImportBdJavaRadio.IsChecked == true)
                {
                    AnalogVideoBdmvBdj.IsDVDType = false;
                    GETMENUID = pgAnalogVideoBdmvBdj.strBdjThemeId;
                    pgAnalogVideoBdmvBdj.DisplayMenuTemplate(pgAnalogVideoBdmvBdj.strBdjFileName, pgAnalogVideoBdmvBdj.strBdjThumbnailFilePath);
                }
            }
            #endregion

            #region Analog 设置 （backup 等）
            else if (ExportAnalogRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true
                || ExportAnalogRadio.IsChecked == true && ImportBdavRadio.IsChecked == true)
            {
                if (pgAnalogDvVRBdav == null)
                {
                    // 实列化子Frame
                    pgAnalogDvVRBdav = AnalogDvVRBdav.GetanalogDvVRBdavInstance;
                }

                // Mirrors 1077: the menu page's DVD flag is cleared while the non-menu analog page
                // is in use.
                AnalogVideoBdmvBdj.IsDVDType = false;
                if (ImportDvdVrRadio.IsChecked == true)
                {
                    //判断单位进行时间保障
                    int nCapturingTime;
                    // DVD-VR gets the same 210-minute clamp as DVD-Video; BDAV is not clamped here
                    // and is only checked at Start against MAX_CAPTURE_TIME.
                    if (int.TryParse(pgAnalogDvVRBdav.txtSetCapturingTime.Text, out nCapturingTime) && nCapturingTime > DVDMAX)
                    {
                        pgAnalogDvVRBdav.txtSetCapturingTime.Text = DVDCaptureTime;
                    }
                    AnalogDvVRBdav.IsDVDType = true;
                }
                else
                {
                    AnalogDvVRBdav.IsDVDType = false;
                }

                // 把页面导入到当前Frame
                frmDiskArea.Navigate(pgAnalogDvVRBdav);
                
            }
            #endregion

            #region 其他未定义以外的情况
            else
            {
                // 实列化其他情况子Frame
                if (OSPage == null)
                {
                    // OtherSituation is created with new rather than a shared accessor, once per
                    // window.
                    OSPage = new OtherSituation();
                }
                frmDiskArea.Navigate(OSPage);
            }
            #endregion

        }

        #endregion

        #region EntranceA RadioButton单击事件

        #region 入口
        //入口事件

        private void rbImportChecked(object sender, RoutedEventArgs e)
        {
            // entering image capturing start animation
            StartAnimationImport(sender);
            // Order matters: the description text and frame are rebuilt for the new destination
            // before the Start button and menu panel are updated, and the Temujin input type and
            // disc format are refreshed last for a later menu edit.
            JugeAnalogContent();
            JugeFrmaePage();
            judgeStartButtonState();
            judgeRavelPartDisplay();
            judgeTemjinINPUTTYPE();
            judgeTemujinDISCFORMAT();
        }

        #endregion

        #region 出口
        //出口事件

        private void rbExportChecked(object sender, RoutedEventArgs e)
        {
            // entering image capturing start animation
            StartAnimationExport(sender);
            // Runs first so the destination remembered for the new source is checked before the
            // text, frame and button state are rebuilt.
            SetSecondEndRadioByRegist();
            JugeAnalogContent();
            JugeFrmaePage();
            judgeStartButtonState();
            judgeRavelPartDisplay();
        }
        #endregion

        /// <summary>
        /// 帮助单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick6(object sender, EventArgs e)
        {
            // WinForms Help.ShowHelp needs a Control as its parent, so a throwaway TextBox serves
            // that role; it opens topic HELP_ID in the help file that HelpLoader resolves for
            // HELP_NAME, and any failure is ignored.
            System.Windows.Forms.TextBox txtBox = new System.Windows.Forms.TextBox();
            try
            {
                string path = HelpLoader.GetHelpPath(HELP_NAME);
                System.Windows.Forms.HelpNavigator phelpnavigator = System.Windows.Forms.HelpNavigator.TopicId;
                System.Windows.Forms.Help.ShowHelp(txtBox, path, phelpnavigator, HELP_ID);
            }
            catch
            {
            }
        }
        #endregion

        #region Start单击事件
        /// <summary>
        /// 开始捕获事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStartClick(object sender, EventArgs e)
        {
            // Each of the first three checks returns true to stop, after showing its own message.
            // Then the choice is saved and the XML is written or the importer started. For disc
            // destinations VCAutoMode is launched and the application ends. An exception anywhere,
            // such as non-numeric capture time text, also ends the application.
            try
            {
                // Title validation for i.LINK and analog disc destinations; true means the title
                // was rejected.
                if (CheckCaptureName())
                {
                    return;
                }
                // Capture-time upper limits for analog disc destinations.
                if (judegIsAnalogTimeMore())
                {
                    return;
                }
                // Asks the analog device whether capture is possible now; true means another
                // capture or the tuner blocks it.
                if (IsDoubleCapturingTime()) //已经处于捕获状态
                {
                    return;
                }
                // Saved before the parameters are passed on, so the registry reflects this choice
                // even if the rest fails.
                WriteRegist();
                PassValueXMLforProgressandImporterEntrance();
                // HDD destinations were already handed to VCImporter inside
                // PassValueXMLforProgressandImporterEntrance, so this window stays open for them.
                if (ImportHddRadio.IsChecked == false)
                {
                    // Guest accounts are refused disc destinations; ReadRegist also forces HDD for
                    // them at startup.
                    if (EntryPoint.CheckIsGuestUser())
                    {
                        MessageBox.Show(stringLoader.GetString("OMK_MES_LIMIT_OF_GUEST_ACCOUNT"),
                            MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        if (ExportILinkRadio.IsChecked == true || ExportAnalogRadio.IsChecked == true)
                        {
                            // The capture-from-head flag, capture time and input index go to the
                            // registry before VCAutoMode starts.
                            iLinkAnalogRgistATCaptureFromHead();
                        }
                        // VCAutoMode picks up the parameter XML written just above, so it is
                        // launched only after that file is complete; this window then ends.
                        System.Diagnostics.Process.Start(VCAUTOMODE);
                        Application.Current.Shutdown();
                    }
                }
            }
            catch
            {
                Application.Current.Shutdown();
            }
        }

        //添加OMAKASE 平台
        private void PassValueXMLforProgressandImporterEntrance()
        {
            // Builds the start parameters. Category ids for the three menu formats are resolved
            // first: the user-level value wins, the machine default is the fallback, and an empty
            // string remains when neither exists. HDD destinations start VCImporter; disc
            // destinations rewrite CapturingParameter.xml with a module type and format-specific
            // nodes.
            string strGetCategoryIdForDVDVideo = string.Empty;
            string strGetCategoryIdForHDMV = string.Empty;
            string strGetCategoryIdForBDJ = string.Empty;
            if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_CATEGORYID))
            {
                strGetCategoryIdForDVDVideo = Regedit.Read(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_CATEGORYID);
            }
            else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, DEFAULT_REGEDIT_PATH_ONIMUSHA_DVDVIDEO, DEFCATEGORYID))
            {
                strGetCategoryIdForDVDVideo = Regedit.Read(DEFAULT_REGEDIT_PATH_ONIMUSHA_DVDVIDEO, DEFCATEGORYID);
            }
            if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_CATEGORYID))
            {
                strGetCategoryIdForHDMV = Regedit.Read(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_CATEGORYID);
            }
            else if(Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, DEFAULT_REGEDIT_PATH_ONIMUSHA_HDMV, DEFCATEGORYID))
            {
                strGetCategoryIdForHDMV = Regedit.Read(DEFAULT_REGEDIT_PATH_ONIMUSHA_HDMV, DEFCATEGORYID);
            }
            if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_CATEGORYID))
            {
                strGetCategoryIdForBDJ = Regedit.Read(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_CATEGORYID);
            }
            else if(Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, DEFAULT_REGEDIT_PATH_ONIMUSHA_BDJ, DEFCATEGORYID))
            {
                strGetCategoryIdForBDJ = Regedit.Read(DEFAULT_REGEDIT_PATH_ONIMUSHA_BDJ, DEFCATEGORYID);
            }
            // Only one of these HDD branches can match, so VCImporter is launched at most once per
            // Start, with the type name of the current source.
            if (ExportDscRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                PassTypeToImportEntrance(PHOTO);
            }
            else if (ExportDvdRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                PassTypeToImportEntrance(DRIVE);
            }
            else if (ExportHddCamRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                PassTypeToImportEntrance(HDDCAM);
            }
            else if (ExportILinkRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                PassTypeToImportEntrance(ILINKCAM);
            }
            else if (ExportAnalogRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                PassTypeToImportEntrance(ANALOG);
            }
            else if (ExportDlnaRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                PassTypeToImportEntrance(DLNA);
            }
            else if (ExportDvdRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true)
            {
                // XmlOperator is used through static members, so the target path is set before
                // every CreateXML call.
                XmlOperator.XMLPath = xmlFilePathandName;
                // CreateXML starts a fresh document whose AutoMode element carries the module name
                // in its type attribute; the header text is xmlExplan followed by the module, so
                // each Start replaces the previous parameters rather than appending.
                XmlOperator.CreateXML(xmlExplan + OnimushaModule.Disc, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.Disc.ToString());
                XmlOperator.AddNode(XML_NODEPATH, XML_EXPORTTYPE, DVDVIDEO);
                // The detail-setting exit code goes into every disc XML, empty if the tool was not
                // run.
                XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                List<string> list = new List<string>();
                XmlOperator.GetNodeText(XML_NODEPATH, XML_EXPORTTYPE);
            }
            else if (ExportDvdRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true)
            {
                XmlOperator.XMLPath = xmlFilePathandName;
                XmlOperator.CreateXML(xmlExplan + OnimushaModule.Disc, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.Disc.ToString());
                XmlOperator.AddNode(XML_NODEPATH, XML_EXPORTTYPE, DVDVR);
                XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                List<string> list = new List<string>();
                XmlOperator.GetNodeText(XML_NODEPATH, XML_EXPORTTYPE);
            }
            else if (ExportDvdRadio.IsChecked == true && ImportBdavRadio.IsChecked == true)
            {
                XmlOperator.XMLPath = xmlFilePathandName;
                XmlOperator.CreateXML(xmlExplan + OnimushaModule.Disc, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.Disc.ToString());
                XmlOperator.AddNode(XML_NODEPATH, XML_EXPORTTYPE, BDAV);
                XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                List<string> list = new List<string>();
                XmlOperator.GetNodeText(XML_NODEPATH, XML_EXPORTTYPE);
            }
            else if (ExportDvdRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true)
            {
                XmlOperator.XMLPath = xmlFilePathandName;
                XmlOperator.CreateXML(xmlExplan + OnimushaModule.Disc, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.Disc.ToString());
                XmlOperator.AddNode(XML_NODEPATH, XML_EXPORTTYPE, HDMV);
                XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                List<string> list = new List<string>();
                XmlOperator.GetNodeText(XML_NODEPATH, XML_EXPORTTYPE);
            }
            else if (ExportDvdRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                XmlOperator.XMLPath = xmlFilePathandName;
                XmlOperator.CreateXML(xmlExplan + OnimushaModule.Disc, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.Disc.ToString());
                XmlOperator.AddNode(XML_NODEPATH, XML_EXPORTTYPE, BDJ);
                XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                List<string> list = new List<string>();
                XmlOperator.GetNodeText(XML_NODEPATH, XML_EXPORTTYPE);
            }
            // A separate chain from the disc drive one above; since only one source radio is
            // checked, at most one of them writes the file.
            if (ExportHddCamRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true)
            {
                XmlOperator.XMLPath = xmlFilePathandName;
                XmlOperator.CreateXML(xmlExplan + OnimushaModule.HDD, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.HDD.ToString());
                XmlOperator.AddNode(XML_NODEPATH, XML_EXPORTTYPE, DVDVIDEO);
                XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                List<string> list = new List<string>();
                XmlOperator.GetNodeText(XML_NODEPATH, XML_EXPORTTYPE);
            }
            else if (ExportHddCamRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true)
            {
                XmlOperator.XMLPath = xmlFilePathandName;
                XmlOperator.CreateXML(xmlExplan + OnimushaModule.HDD, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.HDD.ToString());
                XmlOperator.AddNode(XML_NODEPATH, XML_EXPORTTYPE, DVDVR);
                XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                List<string> list = new List<string>();
                XmlOperator.GetNodeText(XML_NODEPATH, XML_EXPORTTYPE);
            }
            else if (ExportHddCamRadio.IsChecked == true && ImportBdavRadio.IsChecked == true)
            {
                XmlOperator.XMLPath = xmlFilePathandName;
                XmlOperator.CreateXML(xmlExplan + OnimushaModule.HDD, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.HDD.ToString());
                XmlOperator.AddNode(XML_NODEPATH, XML_EXPORTTYPE, BDAV);
                XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                List<string> list = new List<string>();
                XmlOperator.GetNodeText(XML_NODEPATH, XML_EXPORTTYPE);
            }
            else if (ExportHddCamRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true)
            {
                XmlOperator.XMLPath = xmlFilePathandName;
                XmlOperator.CreateXML(xmlExplan + OnimushaModule.HDD, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.HDD.ToString());
                XmlOperator.AddNode(XML_NODEPATH, XML_EXPORTTYPE, HDMV);
                XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                List<string> list = new List<string>();
                XmlOperator.GetNodeText(XML_NODEPATH, XML_EXPORTTYPE);
            }
            else if (ExportHddCamRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                XmlOperator.XMLPath = xmlFilePathandName;
                XmlOperator.CreateXML(xmlExplan + OnimushaModule.HDD, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.HDD.ToString());
                XmlOperator.AddNode(XML_NODEPATH, XML_EXPORTTYPE, BDJ);
                XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                List<string> list = new List<string>();
                XmlOperator.GetNodeText(XML_NODEPATH, XML_EXPORTTYPE);
            }





            // Junior
            if (ExportILinkRadio.IsChecked == true)
            {
                // i.LINK writes RecordingMode instead of ExportType, plus capture-from-head, title
                // and, for menu formats, theme and category.
                if (ImportDvdVideoRadio.IsChecked == true)
                {
                    XmlOperator.XMLPath = xmlFilePathandName;
                    XmlOperator.CreateXML(xmlExplan + OnimushaModule.iLINK, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.iLINK.ToString());
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingMode.ToString(), DVDVIDEO);

                    //add for ATCatureFromHead
                    if (pgLinkVideoBdmvBdj == null)
                    {
                        pgLinkVideoBdmvBdj = LinkVideoBdmvBdj.GetLinkVideoBdmvBdjInstance;
                    }

                    // Stored as "1" when the page's capture-from-head box is checked, "0"
                    // otherwise, including an indeterminate state.
                    if (pgLinkVideoBdmvBdj.cbCaptureFromHead.IsChecked == true)
                    {
                        CAPTUREFROMHEAD = ONE.ToString();
                    }
                    else
                    {
                        CAPTUREFROMHEAD = ZERO.ToString();
                    }

                    //获取OpusName
                    OPUSNAME = pgLinkVideoBdmvBdj.txtOpusName.Text.ToString().Trim();
                    // 判断菜单类型
                    CategoryID = strGetCategoryIdForDVDVideo;
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.CaptureFromHeader.ToString(), CAPTUREFROMHEAD);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.OpusInfoTitle.ToString(), OPUSNAME);
                    // GETMENUID was set by JugeFrmaePage when this page was shown for the same
                    // format.
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.MenuThemeID.ToString(), GETMENUID);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.CategoryInfoID.ToString(), CategoryID);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                    List<string> list = new List<string>();
                    XmlOperator.GetNodeText(XML_NODEPATH, XmlNodeName.RecordingMode.ToString());
                }
                else if (ImportDvdVrRadio.IsChecked == true)
                {
                    XmlOperator.XMLPath = xmlFilePathandName;
                    XmlOperator.CreateXML(xmlExplan + OnimushaModule.iLINK, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.iLINK.ToString());
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingMode.ToString(), DVDVR);

                    //add for ATCatureFromHead
                    if (pgLinkDvVRBdav == null)
                    {
                        pgLinkDvVRBdav = LinkDvVRBdav.GetLinkDvVRBdavInstance;
                    }

                    if (pgLinkDvVRBdav.cbCaptureFromHead.IsChecked == true)
                    {
                        CAPTUREFROMHEAD = ONE.ToString();
                    }
                    else
                    {
                        CAPTUREFROMHEAD = ZERO.ToString();
                    }

                    //获取OpusName
                    OPUSNAME = pgLinkDvVRBdav.txtOpusName.Text.ToString().Trim();
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.CaptureFromHeader.ToString(), CAPTUREFROMHEAD);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.OpusInfoTitle.ToString(), OPUSNAME);
                    // DVD-VR and BDAV write an empty MenuThemeID and no CategoryInfoID node.
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.MenuThemeID.ToString(), "");
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                    List<string> list = new List<string>();
                    XmlOperator.GetNodeText(XML_NODEPATH, XmlNodeName.RecordingMode.ToString());
                }
                else if (ImportBdavRadio.IsChecked == true)
                {
                    XmlOperator.XMLPath = xmlFilePathandName;
                    XmlOperator.CreateXML(xmlExplan + OnimushaModule.iLINK, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.iLINK.ToString());
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingMode.ToString(), BDAV);

                    //add for ATCatureFromHead
                    if (pgLinkDvVRBdav == null)
                    {
                        pgLinkDvVRBdav = LinkDvVRBdav.GetLinkDvVRBdavInstance;
                    }

                    if (pgLinkDvVRBdav.cbCaptureFromHead.IsChecked == true)
                    {
                        CAPTUREFROMHEAD = ONE.ToString();
                    }
                    else
                    {
                        CAPTUREFROMHEAD = ZERO.ToString();
                    }

                    //获取OpusName
                    OPUSNAME = pgLinkDvVRBdav.txtOpusName.Text.ToString().Trim();
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.CaptureFromHeader.ToString(), CAPTUREFROMHEAD);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.OpusInfoTitle.ToString(), OPUSNAME);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.MenuThemeID.ToString(), "");
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                    List<string> list = new List<string>();
                    XmlOperator.GetNodeText(XML_NODEPATH, XmlNodeName.RecordingMode.ToString());
                }
                else if (ImportHdmvRadio.IsChecked == true)
                {
                    XmlOperator.XMLPath = xmlFilePathandName;
                    XmlOperator.CreateXML(xmlExplan + OnimushaModule.iLINK, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.iLINK.ToString());
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingMode.ToString(), HDMV);

                    //add for ATCatureFromHead
                    if (pgLinkVideoBdmvBdj == null)
                    {
                        pgLinkVideoBdmvBdj = LinkVideoBdmvBdj.GetLinkVideoBdmvBdjInstance;
                    }

                    if (pgLinkVideoBdmvBdj.cbCaptureFromHead.IsChecked == true)
                    {
                        CAPTUREFROMHEAD = ONE.ToString();
                    }
                    else
                    {
                        CAPTUREFROMHEAD = ZERO.ToString();
                    }

                    //判断菜单类型
                    CategoryID = strGetCategoryIdForHDMV; 
                    //获取OpusName
                    OPUSNAME = pgLinkVideoBdmvBdj.txtOpusName.Text.ToString().Trim();
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.CaptureFromHeader.ToString(), CAPTUREFROMHEAD);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.OpusInfoTitle.ToString(), OPUSNAME);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.MenuThemeID.ToString(), GETMENUID);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.CategoryInfoID.ToString(), CategoryID);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                    List<string> list = new List<string>();
                    XmlOperator.GetNodeText(XML_NODEPATH, XmlNodeName.RecordingMode.ToString());
                }
                else if (ImportBdJavaRadio.IsChecked == true)
                {
                    XmlOperator.XMLPath = xmlFilePathandName;
                    XmlOperator.CreateXML(xmlExplan + OnimushaModule.iLINK, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.iLINK.ToString());
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingMode.ToString(), BDJ);

                    //add for ATCatureFromHead
                    if (pgLinkVideoBdmvBdj == null)
                    {
                        pgLinkVideoBdmvBdj = LinkVideoBdmvBdj.GetLinkVideoBdmvBdjInstance;
                    }

                    if (pgLinkVideoBdmvBdj.cbCaptureFromHead.IsChecked == true)
                    {
                        CAPTUREFROMHEAD = ONE.ToString();
                    }
                    else
                    {
                        CAPTUREFROMHEAD = ZERO.ToString();
                    }

                    //判断菜单类型
                    CategoryID = strGetCategoryIdForBDJ;
                    //获取OpusName
                    OPUSNAME = pgLinkVideoBdmvBdj.txtOpusName.Text.ToString().Trim();
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.CaptureFromHeader.ToString(), CAPTUREFROMHEAD);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.OpusInfoTitle.ToString(), OPUSNAME);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.MenuThemeID.ToString(), GETMENUID);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.CategoryInfoID.ToString(), CategoryID);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                    List<string> list = new List<string>();
                    XmlOperator.GetNodeText(XML_NODEPATH, XmlNodeName.RecordingMode.ToString());
                }
            }

            // Analog
            else if (ExportAnalogRadio.IsChecked == true)
            {
                //写入XML Input 区域Analog数据
                if (ImportDvdVideoRadio.IsChecked == true)
                {
                    XmlOperator.XMLPath = xmlFilePathandName;
                    XmlOperator.CreateXML(xmlExplan + OnimushaModule.Analog, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.Analog.ToString());
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingMode.ToString(), DVDVIDEO);

                    //add for ATCatureFromHead
                    if (pgAnalogVideoBdmvBdj == null)
                    {
                        pgAnalogVideoBdmvBdj = AnalogVideoBdmvBdj.GetAnalogVideoBdmvBdjInstance;
                    }
                    // Analog writes RecordingDuration as typed, InputIndex as the combo box index
                    // (which is -1 when nothing is selected), the trimmed title and, for menu
                    // formats, theme and category.
                    SETCAPTURINGTIME = pgAnalogVideoBdmvBdj.txtSetCapturingTime.Text;
                    //填写OpusName
                    OPUSNAME = pgAnalogVideoBdmvBdj.txtOpusName.Text.ToString().Trim();
                    INPUTTYPE = pgAnalogVideoBdmvBdj.cbInputType.SelectedIndex.ToString();
                    //判断菜单类型
                    CategoryID = strGetCategoryIdForDVDVideo;
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingDuration.ToString(), SETCAPTURINGTIME);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.InputIndex.ToString(), INPUTTYPE);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.OpusInfoTitle.ToString(), OPUSNAME);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.MenuThemeID.ToString(), GETMENUID);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.CategoryInfoID.ToString(), CategoryID);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                    List<string> list = new List<string>();
                    XmlOperator.GetNodeText(XML_NODEPATH, XmlNodeName.RecordingMode.ToString());
                }
                else if (ImportDvdVrRadio.IsChecked == true)
                {
                    XmlOperator.XMLPath = xmlFilePathandName;
                    XmlOperator.CreateXML(xmlExplan + OnimushaModule.Analog, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.Analog.ToString());
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingMode.ToString(), DVDVR);

                    //add for ATCatureFromHead
                    if (pgAnalogDvVRBdav == null)
                    {
                        pgAnalogDvVRBdav = AnalogDvVRBdav.GetanalogDvVRBdavInstance;
                    }
                    // The DVD-VR/BDAV analog page supplies the duration and input index; no theme
                    // or category is sent for these formats.
                    SETCAPTURINGTIME = pgAnalogDvVRBdav.txtSetCapturingTime.Text;
                    INPUTTYPE = pgAnalogDvVRBdav.cbInputType.SelectedIndex.ToString();

                    //填写OpusName
                    OPUSNAME = pgAnalogDvVRBdav.txtOpusName.Text.ToString().Trim();
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingDuration.ToString(), SETCAPTURINGTIME);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.InputIndex.ToString(), INPUTTYPE);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.OpusInfoTitle.ToString(), OPUSNAME);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.MenuThemeID.ToString(), "");
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                    List<string> list = new List<string>();
                    XmlOperator.GetNodeText(XML_NODEPATH, XmlNodeName.RecordingMode.ToString());
                }

                else if (ImportBdavRadio.IsChecked == true)
                {
                    XmlOperator.XMLPath = xmlFilePathandName;
                    XmlOperator.CreateXML(xmlExplan + OnimushaModule.Analog, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.Analog.ToString());
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingMode.ToString(), BDAV);

                    //add for ATCatureFromHead
                    if (pgAnalogDvVRBdav == null)
                    {
                        pgAnalogDvVRBdav = AnalogDvVRBdav.GetanalogDvVRBdavInstance;
                    }
                    SETCAPTURINGTIME = pgAnalogDvVRBdav.txtSetCapturingTime.Text;
                    INPUTTYPE = pgAnalogDvVRBdav.cbInputType.SelectedIndex.ToString();

                    //填写OpusName
                    OPUSNAME = pgAnalogDvVRBdav.txtOpusName.Text.ToString().Trim();
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingDuration.ToString(), SETCAPTURINGTIME);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.InputIndex.ToString(), INPUTTYPE);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.OpusInfoTitle.ToString(), OPUSNAME);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.MenuThemeID.ToString(), "");
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                    List<string> list = new List<string>();
                    XmlOperator.GetNodeText(XML_NODEPATH, XmlNodeName.RecordingMode.ToString());
                }

                else if (ImportHdmvRadio.IsChecked == true)
                {
                    XmlOperator.XMLPath = xmlFilePathandName;
                    XmlOperator.CreateXML(xmlExplan + OnimushaModule.Analog, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.Analog.ToString());
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingMode.ToString(), HDMV);

                    //add for ATCatureFromHead
                    if (pgAnalogVideoBdmvBdj == null)
                    {
                        pgAnalogVideoBdmvBdj = AnalogVideoBdmvBdj.GetAnalogVideoBdmvBdjInstance;
                    }
                    //判断菜单类型
                    CategoryID = strGetCategoryIdForHDMV;
                    SETCAPTURINGTIME = pgAnalogVideoBdmvBdj.txtSetCapturingTime.Text;
                    //填写OpusName
                    OPUSNAME = pgAnalogVideoBdmvBdj.txtOpusName.Text.ToString().Trim();
                    INPUTTYPE = pgAnalogVideoBdmvBdj.cbInputType.SelectedIndex.ToString();
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingDuration.ToString(), SETCAPTURINGTIME);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.InputIndex.ToString(), INPUTTYPE);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.OpusInfoTitle.ToString(), OPUSNAME);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.MenuThemeID.ToString(), GETMENUID);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.CategoryInfoID.ToString(), CategoryID);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                    List<string> list = new List<string>();
                    XmlOperator.GetNodeText(XML_NODEPATH, XmlNodeName.RecordingMode.ToString());
                }

                else if (ImportBdJavaRadio.IsChecked == true)
                {
                    XmlOperator.XMLPath = xmlFilePathandName;
                    XmlOperator.CreateXML(xmlExplan + OnimushaModule.Analog, XML_ROOT, XML_AUTOMODE, XML_TYPE, OnimushaModule.Analog.ToString());
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingMode.ToString(), BDJ);

                    //add for ATCatureFromHead
                    if (pgAnalogVideoBdmvBdj == null)
                    {
                        pgAnalogVideoBdmvBdj = AnalogVideoBdmvBdj.GetAnalogVideoBdmvBdjInstance;
                    }
                    //判断菜单类型
                    CategoryID = strGetCategoryIdForBDJ;
                    SETCAPTURINGTIME = pgAnalogVideoBdmvBdj.txtSetCapturingTime.Text;
                    //填写OpusName
                    OPUSNAME = pgAnalogVideoBdmvBdj.txtOpusName.Text.ToString().Trim();
                    INPUTTYPE = pgAnalogVideoBdmvBdj.cbInputType.SelectedIndex.ToString();
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.RecordingDuration.ToString(), SETCAPTURINGTIME);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.InputIndex.ToString(), INPUTTYPE);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.OpusInfoTitle.ToString(), OPUSNAME);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.MenuThemeID.ToString(), GETMENUID);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.CategoryInfoID.ToString(), CategoryID);
                    XmlOperator.AddNode(XML_NODEPATH, XmlNodeName.TEMUJIN_DETAILSETTING_EXITCODE.ToString(), Temu_DetailSettingExitCode);
                    List<string> list = new List<string>();
                    XmlOperator.GetNodeText(XML_NODEPATH, XmlNodeName.RecordingMode.ToString());
                }
            }
        }

        /// <summary>
        /// Starts VCImporter.exe with "/omakase &lt;type&gt; ClickToDisc"; for the still camera
        /// this is "/omakase Photo ClickToDisc". ENTRANCEAPP must already be set by LoadInfo. The
        /// wait for the child then moves to another thread so the UI stays responsive.
        /// </summary>
        private void PassTypeToImportEntrance(string TypeName)
        {
            entranceProcess = new Process();

            ProcessStartInfo startInfo = new ProcessStartInfo();

            startInfo.FileName = ENTRANCEAPP;

            StringBuilder param = new StringBuilder();
            param.Append("/omakase " + TypeName + " " + "ClickToDisc");

            startInfo.Arguments = param.ToString();
            entranceProcess.StartInfo = startInfo;
            entranceProcess.Start();

            StartModalModeWait();
        }

        private delegate void dlForModelMode();
        /// <summary>
        /// The waiting thread is a foreground thread, the default for new Thread, so the process
        /// does not end while the child is still running.
        /// </summary>
        private void StartModalModeWait()
        {
            Thread waitThread = new Thread(WaitThreadFuncForModelMode);
            waitThread.Start();
        }

        private void WaitThreadFuncForModelMode()
        {
            // WaitForExit blocks this worker thread only; touching the window from here would be a
            // cross-thread call, hence the dispatcher hop below.
            entranceProcess.WaitForExit();

            // BeginInvoke queues FireForModelMode on the UI thread at Send, the highest dispatcher
            // priority.
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Send,
                new dlForModelMode(FireForModelMode)
                );
        }

        /// <summary>
        /// Runs on the UI thread after a child process ends: re-enables the native window and gives
        /// it focus. The handle check skips the enable when the window no longer has a handle.
        /// </summary>
        private void FireForModelMode()
        {
            WindowInteropHelper h = new WindowInteropHelper(this);
            if (h.Handle != IntPtr.Zero)
            {
                WindowManager.EnableWindow(h.Handle, true);
            }

            this.Focus();
        }

        #endregion
        #region Write()写注册表
        //写注册表
        private void WriteRegist()
        {
            #region STILL（HDD/DVD-Video/DVD-VR/BDAV/HDMV/BD-J）（正常）
            // Maps the pair to its source key and destination code. Example: analog to BDAV writes
            // ATAnalogDestination = 3 and then LastType = "ATAnalogDestination", which ReadRegist
            // follows on the next launch.
            if (ExportDscRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATSTILLDESTINATION;
                WriteRegistTypeValue = SIX;
            }
            else if (ExportDscRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATSTILLDESTINATION;
                WriteRegistTypeValue = ONE;
            }
            else if (ExportDscRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATSTILLDESTINATION;
                WriteRegistTypeValue = TWO;
            }
            else if (ExportDscRadio.IsChecked == true && ImportBdavRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATSTILLDESTINATION;
                WriteRegistTypeValue = THREE;
            }
            else if (ExportDscRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATSTILLDESTINATION;
                WriteRegistTypeValue = FOUR;
            }
            else if (ExportDscRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATSTILLDESTINATION;
                WriteRegistTypeValue = FIVE;
            }

            #endregion

            #region Click To Disc（HDD/DVD-Video/DVD-VR/BDAV/HDMV/BD-J）（正常）
            else if (ExportDvdRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATDISCDESTINATION;
                WriteRegistTypeValue = SIX;
            }
            else if (ExportDvdRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATDISCDESTINATION;
                WriteRegistTypeValue = ONE;
            }
            else if (ExportDvdRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATDISCDESTINATION;
                WriteRegistTypeValue = TWO;
            }
            else if (ExportDvdRadio.IsChecked == true && ImportBdavRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATDISCDESTINATION;
                WriteRegistTypeValue = THREE;
            }
            else if (ExportDvdRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATDISCDESTINATION;
                WriteRegistTypeValue = FOUR;
            }
            else if (ExportDvdRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATDISCDESTINATION;
                WriteRegistTypeValue = FIVE;
            }

            #endregion

            #region Click To Disc（HDD录像方式）（正常）

            else if (ExportHddCamRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATHDDDESTINATION;
                WriteRegistTypeValue = SIX;
            }

            else if (ExportHddCamRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATHDDDESTINATION;
                WriteRegistTypeValue = ONE;
            }

            else if (ExportHddCamRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATHDDDESTINATION;
                WriteRegistTypeValue = TWO;
            }
            else if (ExportHddCamRadio.IsChecked == true && ImportBdavRadio.IsChecked == true)
            {

                WriteRegistTypeName = ATHDDDESTINATION;
                WriteRegistTypeValue = THREE;
            }
            else if (ExportHddCamRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATHDDDESTINATION;
                WriteRegistTypeValue = FOUR;
            }

            else if (ExportHddCamRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATHDDDESTINATION;
                WriteRegistTypeValue = FIVE;
            }

            #endregion

            #region i.LINK

            else if (ExportILinkRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATILINKDESTINATION;
                WriteRegistTypeValue = SIX;
            }
            else if (ExportILinkRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATILINKDESTINATION;
                WriteRegistTypeValue = ONE;
            }
            else if (ExportILinkRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATILINKDESTINATION;
                WriteRegistTypeValue = TWO;
            }

            else if (ExportILinkRadio.IsChecked == true && ImportBdavRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATILINKDESTINATION;
                WriteRegistTypeValue = THREE;
            }

            else if (ExportILinkRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATILINKDESTINATION;
                WriteRegistTypeValue = FOUR;
            }

            else if (ExportILinkRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATILINKDESTINATION;
                WriteRegistTypeValue = FIVE;
            }
            #endregion

            #region Analog

            else if (ExportAnalogRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATANALOGDESTINATION;
                WriteRegistTypeValue = SIX;
            }
            else if (ExportAnalogRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATANALOGDESTINATION;
                WriteRegistTypeValue = ONE;
            }
            else if (ExportAnalogRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATANALOGDESTINATION;
                WriteRegistTypeValue = TWO;
            }

            else if (ExportAnalogRadio.IsChecked == true && ImportBdavRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATANALOGDESTINATION;
                WriteRegistTypeValue = THREE;
            }

            else if (ExportAnalogRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATANALOGDESTINATION;
                WriteRegistTypeValue = FOUR;
            }

            else if (ExportAnalogRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATANALOGDESTINATION;
                WriteRegistTypeValue = FIVE;
            }
            #endregion

            #region DLNA

            else if (ExportDlnaRadio.IsChecked == true && ImportHddRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATDLNADESTINATION;
                WriteRegistTypeValue = SIX;
            }

            else if (ExportDlnaRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATDLNADESTINATION;
                WriteRegistTypeValue = ONE;
            }

            else if (ExportDlnaRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATDLNADESTINATION;
                WriteRegistTypeValue = TWO;
            }

            else if (ExportDlnaRadio.IsChecked == true && ImportBdavRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATDLNADESTINATION;
                WriteRegistTypeValue = THREE;
            }

            else if (ExportDlnaRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATDLNADESTINATION;
                WriteRegistTypeValue = FOUR;
            }

            else if (ExportDlnaRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
            {
                WriteRegistTypeName = ATDLNADESTINATION;
                WriteRegistTypeValue = FIVE;
            }
            #endregion

            // LastType is written only when the destination value was stored, so it never points
            // at a key whose write failed; a failure is only logged to the console.
            if (Regedit.Write(strRegistFilePath, WriteRegistTypeName, WriteRegistTypeValue))
            {
                WritePauseTypeName(WriteRegistTypeName);
            }
            else
            {
                Console.WriteLine("write regist faile!");
            }
        }
        #endregion

        #region Read()读注册表
        //读注册表
        private void ReadRegist()
        {
            //读取导出方式的注册表键值
            strGetRegistLastValue = Regedit.Read(strRegistFilePath, Regedit.Read(strRegistFilePath, REGISTLASTTYPE));
            //判断当前注册表中最后一项写入方式（显示最后退出时保存注册表的当前项）
            strGetRegistLastName = Regedit.Read(strRegistFilePath, REGISTLASTTYPE);

            #region STILL（HDD/DVD-Video/DVD-VR/BDAV/HDMV/BD-J）（只读注册表一次）
            // The inner Read resolves the key name and the outer Read that key's code; a missing
            // LastType makes every comparison below fail and the final else applies.
            if (strGetRegistLastName == ATSTILLDESTINATION && strGetRegistLastValue == SIX.ToString())
            {//保存的数据源是STILL（HDD）时
                ExportDscRadio.IsChecked = true;
                ImportHddRadio.IsChecked = true;
            }
            else if (strGetRegistLastName == ATSTILLDESTINATION && strGetRegistLastValue == ONE.ToString())
            {//保存的数据源是STILL（DVD-Video）时
                ExportDscRadio.IsChecked = true;
                if (dvdVideo.Visibility == Visibility.Visible)
                {
                    ImportDvdVideoRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATSTILLDESTINATION && strGetRegistLastValue == TWO.ToString())
            {//保存的数据源是STILL（DVDVR）时
                ExportDscRadio.IsChecked = true;
                if (dvdVR.Visibility == Visibility.Visible)
                {
                    ImportDvdVrRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATSTILLDESTINATION && strGetRegistLastValue == THREE.ToString())
            {//保存的数据源是STILL（BDAV）时
                ExportDscRadio.IsChecked = true;
                if (bdBDAV.Visibility == Visibility.Visible)
                {
                    ImportBdavRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATSTILLDESTINATION && strGetRegistLastValue == FOUR.ToString())
            {//保存的数据源是STILL（HDMV）时
                ExportDscRadio.IsChecked = true;
                if (bdHDMV.Visibility == Visibility.Visible)
                {
                    ImportHdmvRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATSTILLDESTINATION && strGetRegistLastValue == FIVE.ToString())
            {//保存的数据源是STILL（BD-J）时
                ExportDscRadio.IsChecked = true;
                if (bdJAVA.Visibility == Visibility.Visible)
                {
                    ImportBdJavaRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            #endregion

            #region Click To Disc（HDD/DVD-Video/DVD-VR/BDAV/HDMV/BD-J）（只读注册表一次）

            else if (strGetRegistLastName == ATDISCDESTINATION && strGetRegistLastValue == SIX.ToString())
            {//保存的数据源是：ClickToDisc(drive)
                // The disc drive source is restored the same way as the still camera: a hidden
                // disc format falls back to HDD.
                ExportDvdRadio.IsChecked = true;
                ImportHddRadio.IsChecked = true;
            }
            else if (strGetRegistLastName == ATDISCDESTINATION && strGetRegistLastValue == ONE.ToString())
            {//保存的数据源是：ClickToDisc(drive)
                ExportDvdRadio.IsChecked = true;
                if (dvdVideo.Visibility == Visibility.Visible)
                {
                    ImportDvdVideoRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATDISCDESTINATION && strGetRegistLastValue == TWO.ToString())
            {//保存的数据源是：ClickToDisc(drive)
                ExportDvdRadio.IsChecked = true;
                if (dvdVR.Visibility == Visibility.Visible)
                {
                    ImportDvdVrRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATDISCDESTINATION && strGetRegistLastValue == THREE.ToString())
            {//保存的数据源是：ClickToDisc(drive)
                ExportDvdRadio.IsChecked = true;
                if (bdBDAV.Visibility == Visibility.Visible)
                {
                    ImportBdavRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATDISCDESTINATION && strGetRegistLastValue == FOUR.ToString())
            {//保存的数据源是：ClickToDisc(drive)
                ExportDvdRadio.IsChecked = true;
                if (bdHDMV.Visibility == Visibility.Visible)
                {
                    ImportHdmvRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATDISCDESTINATION && strGetRegistLastValue == FIVE.ToString())
            {//保存的数据源是：ClickToDisc(drive)
                ExportDvdRadio.IsChecked = true;
                if (bdJAVA.Visibility == Visibility.Visible)
                {
                    ImportBdJavaRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            #endregion

            #region Click To Disc（HDD录像方式）

            else if (strGetRegistLastName == ATHDDDESTINATION && strGetRegistLastValue == SIX.ToString())
            {//保存的数据源是HDD Camcorder
                // HDD camcorder restore, same visibility fallback.
                ExportHddCamRadio.IsChecked = true;
                ImportHddRadio.IsChecked = true;
            }
            else if (strGetRegistLastName == ATHDDDESTINATION && strGetRegistLastValue == ONE.ToString())
            {//保存的数据源是HDD Camcorder
                ExportHddCamRadio.IsChecked = true;
                if (dvdVideo.Visibility == Visibility.Visible)
                {
                    ImportDvdVideoRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATHDDDESTINATION && strGetRegistLastValue == TWO.ToString())
            {//保存的数据源是HDD Camcorder
                ExportHddCamRadio.IsChecked = true;
                if (dvdVR.Visibility == Visibility.Visible)
                {
                    ImportDvdVrRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATHDDDESTINATION && strGetRegistLastValue == THREE.ToString())
            {//保存的数据源是HDD Camcorder
                ExportHddCamRadio.IsChecked = true;
                if (bdBDAV.Visibility == Visibility.Visible)
                {
                    ImportBdavRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATHDDDESTINATION && strGetRegistLastValue == FOUR.ToString())
            {//保存的数据源是HDD Camcorder
                ExportHddCamRadio.IsChecked = true;
                if (bdHDMV.Visibility == Visibility.Visible)
                {
                    ImportHdmvRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATHDDDESTINATION && strGetRegistLastValue == FIVE.ToString())
            {//保存的数据源是HDD Camcorder
                ExportHddCamRadio.IsChecked = true;
                if (bdJAVA.Visibility == Visibility.Visible)
                {
                    ImportBdJavaRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }

            #endregion

            #region i.LINK

            else if (strGetRegistLastName == ATILINKDESTINATION && strGetRegistLastValue == SIX.ToString())
            {//保存的数据源是i.LINK
                // i.LINK restore, same visibility fallback.
                ExportILinkRadio.IsChecked = true;
                ImportHddRadio.IsChecked = true;
            }
            else if (strGetRegistLastName == ATILINKDESTINATION && strGetRegistLastValue == ONE.ToString())
            {//保存的数据源是i.LINK
                ExportILinkRadio.IsChecked = true;
                if (dvdVideo.Visibility == Visibility.Visible)
                {
                    ImportDvdVideoRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATILINKDESTINATION && strGetRegistLastValue == TWO.ToString())
            {//保存的数据源是i.LINK
                ExportILinkRadio.IsChecked = true;
                if (dvdVR.Visibility == Visibility.Visible)
                {
                    ImportDvdVrRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATILINKDESTINATION && strGetRegistLastValue == THREE.ToString())
            {//保存的数据源是i.LINK
                ExportILinkRadio.IsChecked = true;
                if (bdBDAV.Visibility == Visibility.Visible)
                {
                    ImportBdavRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATILINKDESTINATION && strGetRegistLastValue == FOUR.ToString())
            {//保存的数据源是i.LINK
                ExportILinkRadio.IsChecked = true;
                if (bdHDMV.Visibility == Visibility.Visible)
                {
                    ImportHdmvRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATILINKDESTINATION && strGetRegistLastValue == FIVE.ToString())
            {//保存的数据源是i.LINK
                ExportILinkRadio.IsChecked = true;
                if (bdJAVA.Visibility == Visibility.Visible)
                {
                    ImportBdJavaRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }

            #endregion

            #region Analog

            else if (strGetRegistLastName == ATANALOGDESTINATION && strGetRegistLastValue == SIX.ToString())
            {//保存的数据源是Analog
                ExportAnalogRadio.IsChecked = true;
                ImportHddRadio.IsChecked = true;
                // Each analog branch also sets IsAnalogCheck so LoadInfo can move off analog when
                // no analog input is present.
                IsAnalogCheck = true;
            }
            else if (strGetRegistLastName == ATANALOGDESTINATION && strGetRegistLastValue == ONE.ToString())
            {//保存的数据源是Analog
                ExportAnalogRadio.IsChecked = true;
                if (dvdVideo.Visibility == Visibility.Visible)
                {
                    ImportDvdVideoRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
                IsAnalogCheck = true;
            }
            else if (strGetRegistLastName == ATANALOGDESTINATION && strGetRegistLastValue == TWO.ToString())
            {//保存的数据源是Analog
                ExportAnalogRadio.IsChecked = true;
                if (dvdVR.Visibility == Visibility.Visible)
                {
                    ImportDvdVrRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
                IsAnalogCheck = true;
            }
            else if (strGetRegistLastName == ATANALOGDESTINATION && strGetRegistLastValue == THREE.ToString())
            {//保存的数据源是Analog
                ExportAnalogRadio.IsChecked = true;
                if (bdBDAV.Visibility == Visibility.Visible)
                {
                    ImportBdavRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
                IsAnalogCheck = true;
            }
            else if (strGetRegistLastName == ATANALOGDESTINATION && strGetRegistLastValue == FOUR.ToString())
            {//保存的数据源是Analog
                ExportAnalogRadio.IsChecked = true;
                if (bdHDMV.Visibility == Visibility.Visible)
                {
                    ImportHdmvRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
                IsAnalogCheck = true;
            }
            else if (strGetRegistLastName == ATANALOGDESTINATION && strGetRegistLastValue == FIVE.ToString())
            {//保存的数据源是Analog
                ExportAnalogRadio.IsChecked = true;
                if (bdJAVA.Visibility == Visibility.Visible)
                {
                    ImportBdJavaRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
                IsAnalogCheck = true;
            }

            #endregion

            #region DLNA

            else if (strGetRegistLastName == ATDLNADESTINATION && strGetRegistLastValue == SIX.ToString())
            {//保存的数据源是DLNA
                // DLNA restore, same visibility fallback.
                ExportDlnaRadio.IsChecked = true;
                ImportHddRadio.IsChecked = true;
            }
            else if (strGetRegistLastName == ATDLNADESTINATION && strGetRegistLastValue == ONE.ToString())
            {//保存的数据源是DLNA
                ExportDlnaRadio.IsChecked = true;
                if (dvdVideo.Visibility == Visibility.Visible)
                {
                    ImportDvdVideoRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATDLNADESTINATION && strGetRegistLastValue == TWO.ToString())
            {//保存的数据源是DLNA
                ExportDlnaRadio.IsChecked = true;
                if (dvdVR.Visibility == Visibility.Visible)
                {
                    ImportDvdVrRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATDLNADESTINATION && strGetRegistLastValue == THREE.ToString())
            {//保存的数据源是DLNA
                ExportDlnaRadio.IsChecked = true;
                if (bdBDAV.Visibility == Visibility.Visible)
                {
                    ImportBdavRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATDLNADESTINATION && strGetRegistLastValue == FOUR.ToString())
            {//保存的数据源是DLNA
                ExportDlnaRadio.IsChecked = true;
                if (bdHDMV.Visibility == Visibility.Visible)
                {
                    ImportHdmvRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            else if (strGetRegistLastName == ATDLNADESTINATION && strGetRegistLastValue == FIVE.ToString())
            {//保存的数据源是DLNA
                ExportDlnaRadio.IsChecked = true;
                if (bdJAVA.Visibility == Visibility.Visible)
                {
                    ImportBdJavaRadio.IsChecked = true;
                }
                else
                {
                    ImportHddRadio.IsChecked = true;
                }
            }
            #endregion

            else
            {
                // Nothing usable stored (first run or unknown values): still camera to HDD.
                ExportDscRadio.IsChecked = true;
                ImportHddRadio.IsChecked = true;
            }




            // Applied after the restore, so a guest keeps the restored source but is always moved
            // to HDD.
            if (EntryPoint.CheckIsGuestUser())
            {
                ImportHddRadio.IsChecked = true;
            }

        }
        #endregion

        #region 判断Start按钮状态

        /// <summary>
        /// The caption is refreshed first. Start is then disabled for the still camera or DLNA with
        /// any disc destination; e.g. still camera to DVD-Video disables it, while still camera to
        /// HDD or analog to BDAV enables it.
        /// </summary>
        private void judgeStartButtonState()
        {
            JudegBeginButtonContent();
            if (ExportDscRadio.IsChecked == true && (ImportHddRadio.IsChecked == false))
                {
                    start_capture.IsEnabled = false;

                }
            else if (ExportDlnaRadio.IsChecked == true && ImportHddRadio.IsChecked == false)
            {
                start_capture.IsEnabled = false;
            }
            else
            {
                start_capture.IsEnabled = true;
            }
        }
        #endregion

        #region EntranceA 取消
        //窗口关闭，终止程序
        private void EantranceA_Cancel(object sender, RoutedEventArgs e)
        {
            // Closing the window unloads it, and the Unloaded handler below ends the application.
            Close();
        }
        #endregion

        #region 关闭程序系统
        /// <summary>
        /// Every unload of this window, whether by Cancel or otherwise, ends the application.
        /// </summary>
        private void EntranceA_Unloaded(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
        #endregion

        #region iLinkAnalogRegist ATCaptureFromHead
        //Analog，iLinka保存ATCaptureFromHead启用状态和Ilink时间的键值
        private void iLinkAnalogRgistATCaptureFromHead()
        {
            // Registry side of a disc Start for i.LINK and analog. i.LINK stores ATCaptureFromHead
            // as the string "1" or "0" under the iLINK key. Analog stores ATCapturingTime and
            // Atinput as integers under the Analog key. Which page supplies the values follows the
            // destination format.
            string strGetCapturingTime;

            //流程一：iLinka获取机能启用状态并分类写入注册表
            if (ExportILinkRadio.IsChecked == true)
            {
                if (ImportDvdVrRadio.IsChecked == true || ImportBdavRadio.IsChecked == true)
                {
                    if (pgLinkDvVRBdav == null)
                    {
                        pgLinkDvVRBdav = LinkDvVRBdav.GetLinkDvVRBdavInstance;
                    }
                    //保存捕获启动
                    if (pgLinkDvVRBdav.cbCaptureFromHead.IsChecked == true)
                    {
                        // Taken from the DVD-VR/BDAV page; the menu-format branch below reads the
                        // other page.
                        Regedit.Write(ATCaptureFromHeadPath, "ATCaptureFromHead", "1");
                    }
                    else
                    {
                        Regedit.Write(ATCaptureFromHeadPath, "ATCaptureFromHead", "0");
                    }
                }
                if (ImportDvdVideoRadio.IsChecked == true || ImportHdmvRadio.IsChecked == true || ImportBdJavaRadio.IsChecked == true)
                {
                    if (pgLinkVideoBdmvBdj == null)
                    {
                        pgLinkVideoBdmvBdj = LinkVideoBdmvBdj.GetLinkVideoBdmvBdjInstance;
                    }
                    //保存捕获启动
                    if (pgLinkVideoBdmvBdj.cbCaptureFromHead.IsChecked == true)
                    {
                        Regedit.Write(ATCaptureFromHeadPath, "ATCaptureFromHead", "1");
                    }
                    else
                    {
                        Regedit.Write(ATCaptureFromHeadPath, "ATCaptureFromHead", "0");
                    }

                }

            }

            //流程二：Analog获取机能启用状态和捕获时间并分类写入注册表
            if (ExportAnalogRadio.IsChecked == true)
            {
                if (ImportDvdVrRadio.IsChecked == true || ImportBdavRadio.IsChecked == true)
                {
                    if (pgAnalogDvVRBdav == null)
                    {
                        pgAnalogDvVRBdav = AnalogDvVRBdav.GetanalogDvVRBdavInstance;
                    }

                    //保存捕获启动
                    strGetCapturingTime = pgAnalogDvVRBdav.txtSetCapturingTime.Text;
                    // The same text was already parsed as an integer by judegIsAnalogTimeMore
                    // during Start, so Parse sees numeric text here.
                    Regedit.Write(ATCAPTUREFROMHEADPATHANALOG, "ATCapturingTime", int.Parse(strGetCapturingTime));
                    INPUTTYPE = pgAnalogDvVRBdav.cbInputType.SelectedIndex.ToString();
                    // INPUTTYPE is the combo index as text; an empty selection is stored as -1.
                    Regedit.Write(ATCAPTUREFROMHEADPATHANALOG, "Atinput", int.Parse(INPUTTYPE));
                }
                if (ImportDvdVideoRadio.IsChecked == true || ImportHdmvRadio.IsChecked == true || ImportBdJavaRadio.IsChecked == true)
                {
                    if (pgAnalogVideoBdmvBdj == null)
                    {
                        pgAnalogVideoBdmvBdj = AnalogVideoBdmvBdj.GetAnalogVideoBdmvBdjInstance;
                    }

                    //保存捕获启动
                    strGetCapturingTime = pgAnalogVideoBdmvBdj.txtSetCapturingTime.Text;
                    Regedit.Write(ATCAPTUREFROMHEADPATHANALOG, "ATCapturingTime", int.Parse(strGetCapturingTime));
                    INPUTTYPE = pgAnalogVideoBdmvBdj.cbInputType.SelectedIndex.ToString();
                    Regedit.Write(ATCAPTUREFROMHEADPATHANALOG, "Atinput", int.Parse(INPUTTYPE));
                }

            }
        }
        #endregion

        #region WriteLastTypeValue()保存退出是Last注册表中记录写入方式
        //写和上一次退出时保存的写入方式
        private void WritePauseTypeName(string strLastTypeName)
        {
            // Records which destination key was written last. It is called only after
            // Regedit.Write succeeded on the same path, so the writable subkey is expected to
            // exist.
            RegistryKey R_local = Registry.CurrentUser;
            RegistryKey R_local2 = R_local.OpenSubKey(strRegistFilePath, true);
            R_local2.SetValue(REGISTLASTTYPE, strLastTypeName);
        }
        #endregion

        #region OpusName控件内文字长度控制

        /// <summary>
        /// Returns true when CheckName rejects the title on the page matching an i.LINK or analog
        /// disc pair; CheckName has already shown its message. Other pairs and any exception return
        /// false.
        /// </summary>
        private bool judgeOpusNameLength()
        {
            bool blResult = false;
            try
            {
                if (ExportILinkRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true
                    || ExportILinkRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true
                    || ExportILinkRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
                {
                    if (pgLinkVideoBdmvBdj == null)
                    {
                        // The page may be created here for the first time; its title is checked
                        // either way.
                        pgLinkVideoBdmvBdj = LinkVideoBdmvBdj.GetLinkVideoBdmvBdjInstance;
                        //B3.2No.16ERコンポーネントの WORK NAME判定
                        intNum = pgLinkVideoBdmvBdj.txtOpusName.Text.Trim();
                        if (CheckName(intNum))
                        {
                        }
                        else
                        {
                            blResult = true;
                        }
                    }
                    else
                    {
                        intNum = pgLinkVideoBdmvBdj.txtOpusName.Text.Trim();
                        if (CheckName(intNum))
                        {
                        }
                        else
                        {
                            blResult = true;
                        }
                    }
                }
                else if (ExportILinkRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true
                || ExportILinkRadio.IsChecked == true && ImportBdavRadio.IsChecked == true)
                {
                    if (pgLinkDvVRBdav == null)
                    {
                        pgLinkDvVRBdav = LinkDvVRBdav.GetLinkDvVRBdavInstance;

                        //B3.2No.16ERコンポーネントの WORK NAME判定
                        intNum = pgLinkDvVRBdav.txtOpusName.Text.Trim();
                        if (CheckName(intNum))
                        {
                        }
                        else
                        {
                            blResult = true;
                        }
                    }
                    else
                    {
                        intNum = pgLinkDvVRBdav.txtOpusName.Text.Trim();
                        if (CheckName(intNum))
                        {
                        }
                        else
                        {
                            blResult = true;
                        }
                    }
                }

                else if (ExportAnalogRadio.IsChecked == true && ImportDvdVideoRadio.IsChecked == true
                || ExportAnalogRadio.IsChecked == true && ImportHdmvRadio.IsChecked == true
                || ExportAnalogRadio.IsChecked == true && ImportBdJavaRadio.IsChecked == true)
                {
                    if (pgAnalogVideoBdmvBdj == null)
                    {
                        pgAnalogVideoBdmvBdj = AnalogVideoBdmvBdj.GetAnalogVideoBdmvBdjInstance;
                        //B3.2No.16ERコンポーネントの WORK NAME判定
                        intNum = pgAnalogVideoBdmvBdj.txtOpusName.Text.Trim();
                        if (CheckName(intNum))
                        {
                        }
                        else
                        {
                            blResult = true;
                        }
                    }
                    else
                    {
                        intNum = pgAnalogVideoBdmvBdj.txtOpusName.Text.Trim();
                        if (CheckName(intNum))
                        {
                        }
                        else
                        {
                            blResult = true;
                        }
                    }
                }

                else if (ExportAnalogRadio.IsChecked == true && ImportDvdVrRadio.IsChecked == true
                || ExportAnalogRadio.IsChecked == true && ImportBdavRadio.IsChecked == true)
                {
                    if (pgAnalogDvVRBdav == null)
                    {
                        pgAnalogDvVRBdav = AnalogDvVRBdav.GetanalogDvVRBdavInstance;
                        //B3.2No.16ERコンポーネントの WORK NAME判定
                        intNum = pgAnalogDvVRBdav.txtOpusName.Text.Trim();
                        if (CheckName(intNum))
                        {
                        }
                        else
                        {
                            blResult = true;
                        }
                    }
                    else
                    {
                        intNum = pgAnalogDvVRBdav.txtOpusName.Text.Trim();
                        if (CheckName(intNum))
                        {
                        }
                        else
                        {
                            blResult = true;
                        }
                    }

                }
            }
            catch
            {
                blResult = false;
            }
            return blResult;
        }
        #endregion

        #region Begin按钮状态判断

        private void JudegBeginButtonContent()
        {
            // The second and third terms are implied by the first, so the caption depends only on
            // whether HDD is the destination: resource STR_11-2 for disc destinations, STR_11-1
            // for HDD.
            if (ImportHddRadio.IsChecked == false
                || ExportDvdRadio.IsChecked == true && ImportHddRadio.IsChecked == false
                || ExportHddCamRadio.IsChecked == true && ImportHddRadio.IsChecked == false)
            {
                start_capture.Content = stringLoader.GetString("IMP-ENT-00_STR_11-2");
            }
            else
            {
                start_capture.Content = stringLoader.GetString("IMP-ENT-00_STR_11-1");
            }
        }
        #endregion

        #region PathCheck()判断文件保存路径定义的文件名（HDD/DVD/BD）
        /// <summary>
        /// Returns true when the name is usable. Otherwise it shows a message and returns false for
        /// an empty name, a length of intNumLength (26) or more, or any of \ / : * ? &lt; &gt; |
        /// and the double quote. Example: "My:Disc" fails on the colon, and a 25-character plain
        /// name passes.
        /// </summary>
        private bool CheckName(string newFolder)
        {
            bool ResultValue = false;
            string strTitle = newFolder;
            try
            {
                //简单的格式判断，后面有相应的系统函数可以使用
                if (string.IsNullOrEmpty(strTitle)
                    || strTitle.Equals(string.Empty)
                    || strTitle.Length <= 0)
                {
                    MessageBox.Show(MessageBoxManager.IMP_MES_INPUT_FOLDER_NAME, stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return ResultValue;
                }
                else if (strTitle.Length >= intNumLength)
                {
                    //B3.2No.16ERコンポーネントの WORK NAME判定
                    MessageBox.Show(MessageBoxManager.IMP_MES_TOO_LONG_FILE_NAME, stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return ResultValue;
                }
                else if (Regex.IsMatch(strTitle, SpecWord))
                {
                    MessageBox.Show(MessageBoxManager.IMP_MES_CANNOT_USE_CHARACTER, stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return ResultValue;
                }
                else//验证通过后，不检查其他非法字符
                {
                    ResultValue = true;
                }
            }
            catch
            {
                return ResultValue;
            }
            return ResultValue;
        }
        #endregion

        #region Compatible With AutoPlay
        /* For AutoPlay detecting
         * Previous Input:AutoStillDestination/AutoCaptureSourceType
         * New Input:AutoPlay  return value : INT :1 correct
         *                                      -1 incorrect 
         *                                      0  original way
         */
        private int AutoPlayManager()
        {
            // The first command line argument is the executable path, so more than two entries
            // means a switch followed by a volume. The WIA import switch alone identifies a still
            // camera; otherwise CDeviceChecker classifies the volume. Recognised types set
            // AUTOPLAYTYPE and return 1, an unsupported HDD returns -1 after a message, and
            // anything else returns 0.
            int nReturnValue = 0;

            deviceChecker = new CDeviceChecker();

            ArrayList sCmdArgs = new ArrayList();
            foreach (string word in Environment.GetCommandLineArgs())
            {
                sCmdArgs.Add(word);
            }
            if (sCmdArgs.Count > 2)
            {

                // Taken before the switch test because a non-WIA call passes the volume to the
                // device checker.
                string m_strVolume = sCmdArgs[2].ToString();
                // including Wia situation
                if (string.Compare(sCmdArgs[1].ToString(), WIA_IMPORTPICTURE) == 0)
                {
                    imDeviceType = deviceType.checkDcf;
                }
                else
                {
                    imDeviceType = deviceChecker.CheckDeviceType(m_strVolume);
                }
                switch (imDeviceType)
                {
                    case deviceType.checkDcf:
                        {
                            AUTOPLAYTYPE = STILL;
                            nReturnValue = 1;
                        }
                        break;

                    case deviceType.HddNoSupport:
                        {
                            MessageBox.Show(MessageBoxManager.OMK_CANNOT_DEAL_DEVICE,
                            stringLoader.GetString("IMP-ENT-00_STR_1-1"),
                                MessageBoxButton.OK, MessageBoxImage.Stop);
                            nReturnValue = -1;
                        }
                        break;

                    case deviceType.HddCam:
                        {
                            AUTOPLAYTYPE = HDDCAM;
                            nReturnValue = 1;
                        }
                        break;

                    // Players and tuner-type devices all select the disc drive source through
                    // OTHERS.
                    case deviceType.DEVTYPE_TV:
                    case deviceType.DEVTYPE_LD_PLAYER:
                    case deviceType.DEVTYPE_VHS_PLAYER:
                    case deviceType.DEVTYPE_CD_PLAYER:
                    case deviceType.DEVTYPE_DVD_PLAYER:
                    case deviceType.DEVTYPE_DTV_PLAYER:
                    case deviceType.DEVTYPE_BD_PLAYER:
                        {
                            AUTOPLAYTYPE = OTHERS;
                            nReturnValue = 1;
                        }
                        break;

                    case deviceType.checkIlink:
                        {
                            AUTOPLAYTYPE = CHECKILINK;
                            nReturnValue = 1;
                        }
                        break;
                }
            }
            return nReturnValue;
        }

        /// <summary>
        /// Instance accessor over the static AutoPlayType field, so every instance sees the same
        /// value.
        /// </summary>
        public string AUTOPLAYTYPE
        {
            get
            {
                return AutoPlayType;
            }
            set
            {
                AutoPlayType = value;
            }
        }
        #endregion

        #region About.按钮事件
        private void AboutMethod(object sender, RoutedEventArgs e)
        {
            // Modal About dialog owned by this window, so it stays on top and centred relative to
            // it.
            EntranceAAboutUI d = new EntranceAAboutUI();
            d.Owner = this;

            d.ShowDialog();

         
        }
        #endregion

        #region QueryCanCapture()捕获时间大于其他进程占用时间（获取Analog）

        /// <summary>
        /// Only analog with a disc destination is checked; everything else returns false. The
        /// capture time is parsed as an unsigned minute count and passed to QueryCanCapturing. A
        /// running tuner or an impending or busy capture shows a message and returns true, and
        /// other error codes allow the start. Parse failures reach btnStartClick's catch.
        /// </summary>
        private bool IsDoubleCapturingTime()
        {
            bool captureChk = false;
            uint Temp_currtime;
            string strGetCapturingTime = string.Empty;
            // A new wrapper is created on each call and kept in the field.
            analogDeviceImporter = new CAnalogDeviceImporterWrapper();

            if (ExportAnalogRadio.IsChecked == true)
            {
                if (ImportHddRadio.IsChecked == true)
                {
                    return false;
                }

                if (ImportDvdVrRadio.IsChecked == true || ImportBdavRadio.IsChecked == true)
                {
                    if (pgAnalogDvVRBdav == null)
                    {
                        pgAnalogDvVRBdav = AnalogDvVRBdav.GetanalogDvVRBdavInstance;
                    }

                    strGetCapturingTime = pgAnalogDvVRBdav.txtSetCapturingTime.Text.Trim();
                    Temp_currtime = UInt32.Parse(strGetCapturingTime);

                    errorCode = analogDeviceImporter.QueryCanCapturing(Temp_currtime);
                    switch (errorCode)
                    {
                        //Other Device Captureing Exit 
                        case ErrorCode.ID_A_TUNER_ALREADY_LAUNCHING:
                            {
                                //it is already tuner launching! 己启动，不能启动
                                this.Activate();
                                MessageBox.Show(MessageBoxManager.OMK_CANNOT_LAUNCH_ALREADY_TUNER_LAUNCHING,
                                   MessageBoxManager.OMK_TITLE,
                                   MessageBoxButton.OK,
                                   MessageBoxImage.Stop);
                                captureChk = true;
                            }
                            break;
                        // Both codes get the same reservation message.
                        case ErrorCode.ID_A_CANNOT_CAPTURE_NOW:
                        case ErrorCode.ID_A_BUSY_PREPARE_CAPTURING:
                            {
                                MessageBox.Show(stringLoader.GetString("OMK_CANNOT_START_FOR_RESERVE"),
                                    MessageBoxManager.OMK_TITLE,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Exclamation);
                                captureChk = true;
                            }
                            break;
                    }
                }
                // The menu-format analog page supplies the capture time for DVD-Video, HDMV and
                // BD-J; the handling of the result is the same as above.
                if (ImportDvdVideoRadio.IsChecked == true || ImportHdmvRadio.IsChecked == true || ImportBdJavaRadio.IsChecked == true)
                {
                    if (pgAnalogVideoBdmvBdj == null)
                    {
                        pgAnalogVideoBdmvBdj = AnalogVideoBdmvBdj.GetAnalogVideoBdmvBdjInstance;
                    }

                    strGetCapturingTime = pgAnalogVideoBdmvBdj.txtSetCapturingTime.Text.Trim();
                    Temp_currtime = UInt32.Parse(strGetCapturingTime);

                    errorCode = analogDeviceImporter.QueryCanCapturing(Temp_currtime);
                    switch (errorCode)
                    {
                        //Other Device Captureing Exit 
                        case ErrorCode.ID_A_TUNER_ALREADY_LAUNCHING:
                            {
                                //it is already tuner launching! 己启动，不能启动
                                this.Activate();
                                MessageBox.Show(MessageBoxManager.OMK_CANNOT_LAUNCH_ALREADY_TUNER_LAUNCHING,
                                   MessageBoxManager.OMK_TITLE,
                                   MessageBoxButton.OK,
                                   MessageBoxImage.Stop);
                                captureChk = true;
                            }
                            break;
                        case ErrorCode.ID_A_CANNOT_CAPTURE_NOW:
                        case ErrorCode.ID_A_BUSY_PREPARE_CAPTURING:
                            {
                                MessageBox.Show(stringLoader.GetString("OMK_CANNOT_START_FOR_RESERVE"),
                                    MessageBoxManager.OMK_TITLE,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Exclamation);
                                captureChk = true;
                            }
                            break;
                    }
                }

            }
            return captureChk;
        }

        #endregion

        #region judgeMenutemplateType

        /// <summary>
        /// Sets the selected page's PassType to the MenuType name for the checked menu format.
        /// DVD-VR, BDAV and HDD leave PassType unchanged. Any selector other than the two constants
        /// does nothing.
        /// </summary>
        private void judgeMenutemplateType(string typeIorA)
        {
            if (typeIorA == ILINKTYPE)
            {

                if (pgLinkVideoBdmvBdj == null)
                {
                    // 实列化子Frame
                    pgLinkVideoBdmvBdj = LinkVideoBdmvBdj.GetLinkVideoBdmvBdjInstance;
                }
                if (ImportDvdVideoRadio.IsChecked == true)
                {
                    pgLinkVideoBdmvBdj.PassType = MenuType.MeunType_VIDEO.ToString();
                }
                else if (ImportHdmvRadio.IsChecked == true)
                {
                    pgLinkVideoBdmvBdj.PassType = MenuType.MeunType_HDMV.ToString();

                }
                else if (ImportBdJavaRadio.IsChecked == true)
                {
                    pgLinkVideoBdmvBdj.PassType = MenuType.MeunType_BDJAVA.ToString();
                }
            }
            else if (typeIorA == ANALOGTYPE)
            {
                if (pgAnalogVideoBdmvBdj == null)
                {
                    pgAnalogVideoBdmvBdj = AnalogVideoBdmvBdj.GetAnalogVideoBdmvBdjInstance;
                }
                if (ImportDvdVideoRadio.IsChecked == true)
                {
                    pgAnalogVideoBdmvBdj.PassType = MenuType.MeunType_VIDEO.ToString();
                }
                else if (ImportHdmvRadio.IsChecked == true)
                {
                    pgAnalogVideoBdmvBdj.PassType = MenuType.MeunType_HDMV.ToString();

                }
                else if (ImportBdJavaRadio.IsChecked == true)
                {
                    pgAnalogVideoBdmvBdj.PassType = MenuType.MeunType_BDJAVA.ToString();
                }
            }
        }
        #endregion

        //B3.2NO.17シングルバイト対応
        #region CheckCaptureName
        internal enum BurnFormat
        {
            /// <summary>
            /// UNKNOWN is the starting value in CheckCaptureName and stays when no disc format
            /// radio is checked, leading to no check at all.
            /// </summary>
            DVD_Video,
            DVD_VR,
            BD_J,
            HDMV,
            BDAV,
            UNKNOWN,
        }
        /// <summary>
        /// Returns true to stop the start. It first picks the title box from the i.LINK or analog
        /// page that matches the format. DVD-Video, DVD-VR, HDMV and BD-J titles longer than 40
        /// characters are refused, and BDAV titles containing any character above code 127 are
        /// refused. Example: a BDAV title with an accented letter is refused, and a 41-character
        /// DVD-Video title shows the limit 40. An exception returns false and lets the start
        /// continue.
        /// </summary>
        private bool CheckCaptureName()
        {
            bool bReturnCheck = false;
            string txtWorkNameCheckText = null;

            BurnFormat selectedBurnFormat;
            string strWorkNameErrorMessage;
            int nIsMultibyteWorkName;
            int index;
            string strWorkNameTooLongErrorMessage;
            if (ExportAnalogRadio.IsChecked == true)
            {
                if (ImportHddRadio.IsChecked == false)
                {
                    if (ImportDvdVrRadio.IsChecked == true || ImportBdavRadio.IsChecked == true)
                    {
                        if (pgAnalogDvVRBdav == null)
                        {
                            pgAnalogDvVRBdav = AnalogDvVRBdav.GetanalogDvVRBdavInstance;
                        }
                        txtWorkNameCheckText = pgAnalogDvVRBdav.txtOpusName.Text.Trim();
                        tbxOpusName = pgAnalogDvVRBdav.txtOpusName;
                    }
                    else
                    {
                        if (pgAnalogVideoBdmvBdj == null)
                        {
                            pgAnalogVideoBdmvBdj = AnalogVideoBdmvBdj.GetAnalogVideoBdmvBdjInstance;
                        }
                        txtWorkNameCheckText = pgAnalogVideoBdmvBdj.txtOpusName.Text.Trim();
                        tbxOpusName = pgAnalogVideoBdmvBdj.txtOpusName;
                    }
                }
            }

            if (ExportILinkRadio.IsChecked == true)
            {
                if (ImportHddRadio.IsChecked == false)
                {
                    if (ImportDvdVrRadio.IsChecked == true || ImportBdavRadio.IsChecked == true)
                    {
                        if (pgLinkDvVRBdav == null)
                        {
                            pgLinkDvVRBdav = LinkDvVRBdav.GetLinkDvVRBdavInstance;
                        }
                        txtWorkNameCheckText = pgLinkDvVRBdav.txtOpusName.Text.Trim();
                        tbxOpusName = pgLinkDvVRBdav.txtOpusName;
                    }
                    else
                    {
                        if (pgLinkVideoBdmvBdj == null)
                        {
                            pgLinkVideoBdmvBdj = LinkVideoBdmvBdj.GetLinkVideoBdmvBdjInstance;
                        }
                        txtWorkNameCheckText = pgLinkVideoBdmvBdj.txtOpusName.Text.Trim();
                        tbxOpusName = pgLinkVideoBdmvBdj.txtOpusName;
                    }
                }
            }

            try
            {
                // Only i.LINK or analog disc pairs reach the checks, matching the pairs for which
                // a title box was selected above.
                if (ExportILinkRadio.IsChecked == true || ExportAnalogRadio.IsChecked == true)
                {
                    if (ImportHddRadio.IsChecked == false)
                    {
                        selectedBurnFormat = BurnFormat.UNKNOWN;
                        if (ImportDvdVideoRadio.IsChecked == true)
                        {
                            //DVD-Video
                            selectedBurnFormat = BurnFormat.DVD_Video;
                        }
                        else if (ImportDvdVrRadio.IsChecked == true)
                        {
                            //DVD-VR
                            selectedBurnFormat = BurnFormat.DVD_VR;
                        }
                        else if (ImportBdavRadio.IsChecked == true)
                        {
                            //BD-AV
                            selectedBurnFormat = BurnFormat.BDAV;
                        }
                        else if (ImportHdmvRadio.IsChecked == true)
                        {
                            //BDMV
                            selectedBurnFormat = BurnFormat.HDMV;
                        }
                        else if (ImportBdJavaRadio.IsChecked == true)
                        {
                            //BDJ
                            selectedBurnFormat = BurnFormat.BD_J;
                        }

                        switch (selectedBurnFormat)
                        {
                            case BurnFormat.DVD_Video:
                            case BurnFormat.DVD_VR:
                            case BurnFormat.HDMV:
                                if (txtWorkNameCheckText.Length > nWorkNameNumCount)
                                {
                                    strWorkNameErrorMessage =
                                        string.Format(stringLoader.GetString("OMK_CANNOT_START_FOR_LONG_TITLE"),
                                                      nWorkNameNumCount.ToString());
                                    MessageBox.Show(strWorkNameErrorMessage,
                                        MessageBoxManager.OMK_TITLE,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Exclamation);
                                    tbxOpusName.Focus();
                                    bReturnCheck = true;
                                }
                                break;
                            case BurnFormat.BDAV:
                                // The loop records only whether any character exceeds 127; one
                                // such character is enough to refuse the title.
                                nIsMultibyteWorkName = 0;
                                for (index = 0; index < txtWorkNameCheckText.Length; index++)
                                {
                                    if (txtWorkNameCheckText[index] > nMaxHalfWord)
                                    {
                                        nIsMultibyteWorkName = 1;
                                    }
                                }
                                if (nIsMultibyteWorkName == 1)
                                {
                                    MessageBox.Show(stringLoader.GetString("OMK_CANNOT_START_FOR_MULTIBYTE"),
                                        MessageBoxManager.OMK_TITLE,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Exclamation);
                                    tbxOpusName.Focus();
                                    bReturnCheck = true;
                                }
                                break;
                            case BurnFormat.BD_J:
                                if (txtWorkNameCheckText.Length > nWorkNameNumCount)
                                {
                                    strWorkNameTooLongErrorMessage =
                                    string.Format(stringLoader.GetString("OMK_CANNOT_START_FOR_LONG_TITLE"),
                                                    nWorkNameNumCount.ToString());
                                    MessageBox.Show(strWorkNameTooLongErrorMessage,
                                        MessageBoxManager.OMK_TITLE,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Exclamation);
                                    tbxOpusName.Focus();
                                    bReturnCheck = true;
                                }
                                break;
                            default:
                                break;

                        }
                    }
                }
            }
            catch
            {
                bReturnCheck = false;
            }
            return bReturnCheck;

        }
        #endregion

        #region      获取菜单模板ID号
        /// <summary>
        /// Static so the value survives page switches and is shared by all instances; JugeFrmaePage
        /// writes it and PassValueXMLforProgressandImporterEntrance reads it.
        /// </summary>
        public static String GETMENUID
        {
            get
            {
                return m_GetMenuId;
            }
            set
            {
                m_GetMenuId = value;
            }
        }
        #endregion

        #region 定义画面捕获动画处理
        // for image capturing animation
        private void AnimateOpacity(string name, double to, double msec)
        {
            // Builds a single spline keyframe that moves Opacity to the target over msec
            // milliseconds. The target is found by name when the storyboard begins on this window,
            // so the image needs a name registered in the window's namescope.
            DoubleAnimationUsingKeyFrames doubleAnimation = new DoubleAnimationUsingKeyFrames();
            doubleAnimation.Duration = TimeSpan.FromMilliseconds(msec);
            doubleAnimation.KeyFrames.Add(
                new SplineDoubleKeyFrame(to, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(msec))));

            // One iteration; the animation ends at the target value.
            doubleAnimation.RepeatBehavior = new RepeatBehavior(1);

            System.Windows.Media.Animation.Storyboard.SetTargetName(doubleAnimation, name);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(UIElement.OpacityProperty));

            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(doubleAnimation);
            storyboard.Begin(this);

        }
        /// <summary>
        /// Fades the previous destination image out and the new one in over 750 ms. DVD-Video and
        /// DVD-VR share image_dvd2 and the three BD formats share image_bluray, so switching within
        /// a family returns early without fading. A sender with an unknown name fades the last
        /// image out without recording a new one.
        /// </summary>
        private void StartAnimationImport(object sender)
        {
            RadioButton rb = sender as RadioButton;
            Image objImage = null;
            if (rb != null)
            {
                switch (rb.Name)
                {
                    case "ImportHddRadio":
                        objImage = image_hdd;
                        break;
                    case "ImportDvdVideoRadio":
                        objImage = image_dvd2;
                        break;
                    case "ImportDvdVrRadio":
                        objImage = image_dvd2;
                        break;
                    case "ImportBdavRadio":
                        objImage = image_bluray;
                        break;
                    case "ImportHdmvRadio":
                        objImage = image_bluray;
                        break;
                    case "ImportBdJavaRadio":
                        objImage = image_bluray;
                        break;
                    default:
                        break;
                }
            }

            if (lastImportImage == objImage)
            {
                return;
            }
            if (lastImportImage != null)
            {
                this.AnimateOpacity(lastImportImage.Name, 0, 750);
            }
            if (objImage != null)
            {
                this.AnimateOpacity(objImage.Name, 1, 750);
                lastImportImage = objImage;
            }
        }

        /// <summary>
        /// Same fading for the source side; each source radio has its own image, so every change of
        /// source fades.
        /// </summary>
        private void StartAnimationExport(object sender)
        {
            RadioButton rb = sender as RadioButton;
            Image objImage = null;
            if (rb != null)
            {
                switch (rb.Name)
                {
                    case "ExportDscRadio":
                        objImage = image_dsc;
                        break;
                    case "ExportDvdRadio":
                        objImage = image_dvd1;
                        break;
                    case "ExportHddCamRadio":
                        objImage = image_hddcam;
                        break;
                    case "ExportILinkRadio":
                        objImage = image_ilink;
                        break;
                    case "ExportAnalogRadio":
                        objImage = image_analog;
                        break;
                    case "ExportDlnaRadio":
                        objImage = image_dlna;
                        break;
                    default:
                        break;
                }
            }

            if (lastExportImage == objImage)
            {
                return;
            }
            if (lastExportImage != null)
            {
                this.AnimateOpacity(lastExportImage.Name, 0, 750);
            }
            if (objImage != null)
            {
                this.AnimateOpacity(objImage.Name, 1, 750);
                lastExportImage = objImage;
            }
        }
        #endregion

        /// <summary>
        /// Upper limits for analog capture time per format: DVD-Video and DVD-VR up to DVDMAX
        /// (210), HDMV, BD-J and BDAV up to MAX_CAPTURE_TIME (720). Example: BDAV with "800" shows
        /// the BD message with 1 and 720 and returns true; DVD-VR with "210" passes and "211"
        /// fails. Non-numeric text makes int.Parse throw to the caller.
        /// </summary>
        private bool judegIsAnalogTimeMore()
        {
            bool blUnCorrect = false;
            // Mode 0 is DVD-Video, 1 HDMV or BD-J, 2 DVD-VR and 3 BDAV; it only selects which
            // limit and message apply.
            int nAnalogMode = 0;
            if (ExportAnalogRadio.IsChecked == true)
            {
                if (ImportDvdVideoRadio.IsChecked == true || ImportHdmvRadio.IsChecked == true || ImportBdJavaRadio.IsChecked == true)
                {
                    if (pgAnalogVideoBdmvBdj == null)
                    {
                        pgAnalogVideoBdmvBdj = AnalogVideoBdmvBdj.GetAnalogVideoBdmvBdjInstance;
                    }
                    if (ImportDvdVideoRadio.IsChecked == true)
                    {
                        nAnalogMode = 0;
                    }
                    else
                    {
                        nAnalogMode = 1;
                    }

                    if (nAnalogMode == 0)
                    {
                        int intDiffer = int.Parse(pgAnalogVideoBdmvBdj.txtSetCapturingTime.Text);//输入的时长
                        //dvd模式只能最长捕获210分钟
                        if (intDiffer > DVDMAX)
                        {
                            MessageBox.Show(string.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_DVD, CAPTURING_TIME_MIN.ToString(), DVDMAX.ToString()),
                                stringLoader.GetString("IMP-ENT-00_STR_1-1"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Exclamation);
                            blUnCorrect = true;
                        }
                    }
                    if (nAnalogMode == 1)
                    {
                        int intDiffer = int.Parse(pgAnalogVideoBdmvBdj.txtSetCapturingTime.Text);//输入的时长

                        if (intDiffer > MAX_CAPTURE_TIME)
                        {
                            MessageBox.Show(string.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_BD, CAPTURING_TIME_MIN.ToString(), MAX_CAPTURE_TIME.ToString()),
                                stringLoader.GetString("IMP-ENT-00_STR_1-1"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Exclamation);
                            blUnCorrect = true;
                        }
                    }
                }
                if (ImportDvdVrRadio.IsChecked == true || ImportBdavRadio.IsChecked == true)
                {
                    if (pgAnalogDvVRBdav == null)
                    {
                        pgAnalogDvVRBdav = AnalogDvVRBdav.GetanalogDvVRBdavInstance;
                    }
                    if (ImportDvdVrRadio.IsChecked == true)
                    {
                        nAnalogMode = 2;
                    }
                    else
                    {
                        nAnalogMode = 3;
                    }
                    if (nAnalogMode == 2)
                    {
                        int intDiffer = int.Parse(pgAnalogDvVRBdav.txtSetCapturingTime.Text);//输入的时长
                        //dvd模式只能最长捕获210分钟
                        if (intDiffer > DVDMAX)
                        {
                            MessageBox.Show(string.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_DVD, CAPTURING_TIME_MIN.ToString(), DVDMAX.ToString()),
                                stringLoader.GetString("IMP-ENT-00_STR_1-1"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Exclamation);
                            blUnCorrect = true;
                        }
                    }
                    if (nAnalogMode == 3)
                    {
                        int intDiffer = int.Parse(pgAnalogDvVRBdav.txtSetCapturingTime.Text);//输入的时长
                        if (intDiffer > MAX_CAPTURE_TIME)
                        {
                            MessageBox.Show(string.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_BD, CAPTURING_TIME_MIN.ToString(), MAX_CAPTURE_TIME.ToString()),
                                stringLoader.GetString("IMP-ENT-00_STR_1-1"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Exclamation);
                            blUnCorrect = true;
                        }
                    }
                }
            }
            return blUnCorrect;
        }

        #region DelegateEvent For Temujin
        private void StartTemujinEditSoft(object sender, RoutedEventArgs e)
        {

            try
            {
                // Same path as the menu edit button; exceptions are ignored.
                InvokeApplication(false);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Fetches the shared generator and subscribes to its exit event, asks whether the detail
        /// setting tool can run (which also returns its path), starts it with a disc type chosen
        /// from the flag and usable themes, and waits on another thread. If the theme query throws,
        /// DISC_FORMAT_ONE is used.
        /// </summary>
        private void StartTemujinDisk(object sender, RoutedEventArgs e)
        {
            discGen = DiscDetailSettingGenerator.GetAnGeneratorInstance();

            discGen.ProcessExitHandler +=
                new DiscDetailSettingGenerator.delegateProcessExit(discGen_ProcessExitHandler);

            string temujinPath = string.Empty;

            if (DiscDetailSettingGenerator.IsCanInvokeApplication(ref temujinPath))
            {
                try
                {
                    ExporterWrapper.discThemeType type = 0;
                    ExporterWrapper.CIDiscExporterWrapper.GetUsableThemes(ref type);

                    // All three bits and the flag must hold; e.g. Video and BDHDMV without BDJ
                    // selects DISC_FORMAT_TWO.
                    if (TemujinDetailSettingBlueDriver
                        && (type & ExporterWrapper.discThemeType.kType_Video) == ExporterWrapper.discThemeType.kType_Video
                        && (type & ExporterWrapper.discThemeType.kType_BDHDMV) == ExporterWrapper.discThemeType.kType_BDHDMV
                        && (type & ExporterWrapper.discThemeType.kType_BDJ) == ExporterWrapper.discThemeType.kType_BDJ
                        )
                    {
                        discGen.InvokeDiscDetailSettingExcute(
                           DiscDetailSettingDLL.DiscType.DISC_FORMAT_ONE,
                           temujinPath,
                           DiscDetailSettingDLL.TemujinCaller.CALLED_BY_AUTOMODE
                           );
                    }
                    else
                    {
                        discGen.InvokeDiscDetailSettingExcute(
                           DiscDetailSettingDLL.DiscType.DISC_FORMAT_TWO,
                           temujinPath,
                           DiscDetailSettingDLL.TemujinCaller.CALLED_BY_AUTOMODE
                           );
                    }
                }
                catch
                {
                    discGen.InvokeDiscDetailSettingExcute(
                           DiscDetailSettingDLL.DiscType.DISC_FORMAT_ONE,
                           temujinPath,
                           DiscDetailSettingDLL.TemujinCaller.CALLED_BY_AUTOMODE
                           );
                }

                // Started only when the tool could be invoked, so discGen.discDetailSettingProc
                // refers to a launched process.
                StartModalModeWaitForDiscSetting();
            }

        }

        private void StartModalModeWaitForDiscSetting()
        {
            // Like StartModalModeWait, but waits on the detail setting tool's process.
            Thread waitThread = new Thread(WaitThreadFuncForModelModeForDiscSetting);
            waitThread.Start();
        }

        private void WaitThreadFuncForModelModeForDiscSetting()
        {
            // Blocks until the tool exits, then re-enables the window on the UI thread through
            // FireForModelMode.
            discGen.discDetailSettingProc.WaitForExit();

            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Send,
                new dlForModelMode(FireForModelMode)
                );
        }

        /// <summary>
        /// Stores the tool's exit code for the parameter XML. For codes 0 and 1 the video system
        /// the tool reported is saved to the exporter key: "1" writes 1 (PAL), anything else writes
        /// 0 (NTSC). Other codes are only stored.
        /// </summary>
        private void discGen_ProcessExitHandler(
           object sender,
           DiscDetailSettingGenerator.ProcessExitEventArgs e)
        {
            try
            {
                Temu_DetailSettingExitCode = e.ProcessExitCode.ToString();
                switch (e.ProcessExitCode)
                {
                    case 0:

                        if (DiscDetailSettingGenerator.VideoSystem == VIDEO_MODE_PAL)
                        {

                            Regedit.Write(REGEDIT_PATH_EXPORTER, RegeditItemsSysCom.VideoSystem.ToString(), nVIDEO_MODE_PAL);
                        }
                        else
                        {
                            Regedit.Write(REGEDIT_PATH_EXPORTER, RegeditItemsSysCom.VideoSystem.ToString(), nVIDEO_MODE_NTSC);
                        }
                        break;
                    case 1:
                        if (DiscDetailSettingGenerator.VideoSystem == VIDEO_MODE_PAL)
                        {

                            Regedit.Write(REGEDIT_PATH_EXPORTER, RegeditItemsSysCom.VideoSystem.ToString(), nVIDEO_MODE_PAL);
                        }
                        else
                        {
                            Regedit.Write(REGEDIT_PATH_EXPORTER, RegeditItemsSysCom.VideoSystem.ToString(), nVIDEO_MODE_NTSC);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch
            {
            }
        }
        #endregion
        
        #region ConfirmRavelPart
        /// <summary>
        /// The menu panel is visible when the destination is DVD-Video, HDMV or BD-J and the source
        /// is anything but DLNA. Hidden, unlike Collapsed, keeps the panel's space in the layout.
        /// </summary>
        private void judgeRavelPartDisplay()
        {

            if ((ExportDvdRadio.IsChecked == true && (ImportDvdVideoRadio.IsChecked == true || ImportHdmvRadio.IsChecked == true || ImportBdJavaRadio.IsChecked == true)) ||
                (ExportHddCamRadio.IsChecked == true && (ImportDvdVideoRadio.IsChecked == true || ImportHdmvRadio.IsChecked == true || ImportBdJavaRadio.IsChecked == true)) ||
                (ExportILinkRadio.IsChecked == true && (ImportDvdVideoRadio.IsChecked == true || ImportHdmvRadio.IsChecked == true || ImportBdJavaRadio.IsChecked == true)) ||
                (ExportAnalogRadio.IsChecked == true && (ImportDvdVideoRadio.IsChecked == true || ImportHdmvRadio.IsChecked == true || ImportBdJavaRadio.IsChecked == true))||
                (ExportDscRadio.IsChecked == true && (ImportDvdVideoRadio.IsChecked == true || ImportHdmvRadio.IsChecked == true || ImportBdJavaRadio.IsChecked == true)))

            {
                RavelPart.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                RavelPart.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        #endregion

        #region MenuEdit Event
        private void StartMenuEdit(object sender, RoutedEventArgs e)
        {
            try
            {
                // Menu edit entry point; failures are ignored.
                InvokeApplication(true);
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Refreshes the Temujin input type and disc format, takes the title, writes import.vci and
        /// CtDEProject.ctde to the temp folder, then, if the generator can run the CtDE
        /// application, requests application shutdown before invoking it with both files.
        /// </summary>
        private void InvokeApplication(bool isEdit)
        {
            try
            {
                judgeTemjinINPUTTYPE();
                judgeTemujinDISCFORMAT();
                AddOpusName();
                WriterImporterVCIFile();
                WriterTemujinProjectCTDEFile();
                TemujinGenerator generator = TemujinGenerator.GetAnGeneratorInstance();
                string temujinPath = string.Empty;

                if (generator.IsCanInvokeCtDEApplication(ref temujinPath))
                {
                    Application.Current.Shutdown();

                    generator.InvokeTemujinExcuteForOmakase(
                        temujinPath,
                        temujinProjectFileName,
                        outputFileName
                        );
                }
            }
            catch
            {
            }
        }

        #region 操作XML文件（写入Input区域数据）
        /// <summary>
        /// Element and attribute names of the import.vci document written by WriterImporterVCIFile.
        /// </summary>
        private const string XML_ELEMENT_IMPORTLIST = "importList";
        private const string XML_ELEMENT_ONMXML = "onmxml";
        private const string XML_ATTR_TYPE = "type";

        /// <summary>
        /// Temp-folder path of the import list handed to the Temujin generator.
        /// </summary>
        private string outputFileName = Path.GetTempPath() + "import.vci";
        /// <summary>
        /// Set by AddOpusName for i.LINK and analog menu formats; other pairs keep whatever an
        /// earlier call left, empty at start.
        /// </summary>
        private string strTitle = string.Empty;

        #region 读取菜单入口类型
        public enum TemujinINPUTTYPEVCI
        {
            /// <summary>
            /// Member names are written as text into the importList type attribute, so renaming a
            /// member changes the file content: analog writes type="Analog".
            /// </summary>
            Photo,
            Drive,
            HDDCam,
            iLINKCam,
            Analog,
            DLNA,
            NONE,
        }

        #endregion

        /// <summary>
        /// NONE until judgeTemjinINPUTTYPE sees a checked source.
        /// </summary>
        private TemujinINPUTTYPEVCI enumINPUTTYPE = TemujinINPUTTYPEVCI.NONE;
        /// <summary>
        /// One of the TYPE_… strings, set by judgeTemujinDISCFORMAT; empty until a menu format has
        /// been chosen.
        /// </summary>
        private string TemujinDISCFORMAT = string.Empty;

        /// <summary>
        /// Writes a UTF-8 file with four-space indentation containing an onmxml root and one empty
        /// importList element whose type is the current input type. Errors are swallowed, and the
        /// writer is closed in finally so the file is released even after a failure.
        /// </summary>
        private void WriterImporterVCIFile()
        {
            XmlTextWriter w = null;

            try
            {

                w = new XmlTextWriter(outputFileName, Encoding.UTF8);
                w.WriteStartDocument();
                w.Formatting = Formatting.Indented;
                w.Indentation = 4;

                w.WriteStartElement(XML_ELEMENT_ONMXML);

                //
                // open import list element.
                //
                w.WriteStartElement(XML_ELEMENT_IMPORTLIST);
                w.WriteAttributeString(XML_ATTR_TYPE, enumINPUTTYPE.ToString());

                w.WriteEndElement();

                w.WriteEndElement();

                w.WriteEndDocument();
            }
            catch
            {
            }
            finally
            {
                if (w != null)
                    w.Close();
            }

        }

        #endregion

        #region 操作XML文件（写入ctde Input区域数据）
        /// <summary>
        /// Element, attribute and value names of the CtDE project file written by
        /// WriterTemujinProjectCTDEFile.
        /// </summary>
        private const string TYPE_DVDVIDEO = "DVD-VIDEO";
        private const string TYPE_BDJ = "BD-J";
        private const string TYPE_HDMV = "HDMV";
        private const string VCMXML = "vcmxml";
        private const string XMLNS = "xmlns";
        private const string XMLNSCONTENT = "http://xmlns.example/vcm";
        private const string XMLNSXSI = "xmlns:xsi";
        private const string XMLNSXSICONTENT = "http://www.w3.org/2001/XMLSchema-instance";
        private const string XSISCHEMALOCATION = "xsi:schemaLocation";
        private const string XSISCHEMALOCATIONCONTENT = "http://xmlns.example/vcm VcmXmlIF.xsd";
        private const string OPERATIONLIST = "operationList";
        private const string OPERATION = "operation";
        private const string NAME = "name";
        private const string DISCCREATE = "DiscCreate";
        private const string OBJECT = "object";
        private const string SOURCEPATH = "sourcePath";
        private const string SOURCEPATHCONTENT = "vcmxml:///vcmxml/sceneList";
        private const string PARAMETERS = "parameters";
        private const string DISCINFOMATION = "discInformation";
        private const string TYPE = "type";
        private const string TITLE = "title";
        private const string MEDIAFORMAT = "mediaFormat";
        private const string ADD = "Add";
        private const string DRIVEINFOMATION = "driveInformation";
        private const string LETTER = "letter";
        /// <summary>
        /// Fixed drive letter value written into driveInformation.
        /// </summary>
        private const string STRE = "e";
        private const string MENUINFORMATION = "menuInformation";
        private const string CATEGORYID = "categoryId";
        private const string THEMEID = "themeId";

        // 判断TemujinDISCFORMAT
        private string temujinProjectFileName = Path.GetTempPath() + "CtDEProject.ctde";
        /// <summary>
        /// Maps the menu format radios to TYPE_DVDVIDEO, TYPE_HDMV or TYPE_BDJ; DVD-VR, BDAV and
        /// HDD keep the previous value.
        /// </summary>
        private void judgeTemujinDISCFORMAT()
        {
            if (ImportDvdVideoRadio.IsChecked == true)
            {
                TemujinDISCFORMAT = TYPE_DVDVIDEO;
            }
            else if (ImportHdmvRadio.IsChecked == true)
            {
                TemujinDISCFORMAT = TYPE_HDMV;
            }
            else if (ImportBdJavaRadio.IsChecked == true)
            {
                TemujinDISCFORMAT = TYPE_BDJ;
            }
        }

        // 判断TemujinINPUTTYPE
        private void judgeTemjinINPUTTYPE()
        {
            // Maps the checked source to a TemujinINPUTTYPEVCI member; with no source checked the
            // previous value stays.
            if (ExportDscRadio.IsChecked == true)
            {
                enumINPUTTYPE = TemujinINPUTTYPEVCI.Photo;
            }
            else if (ExportDvdRadio.IsChecked == true)
            {
                enumINPUTTYPE = TemujinINPUTTYPEVCI.Drive;
            }
            else if (ExportHddCamRadio.IsChecked == true)
            {
                enumINPUTTYPE = TemujinINPUTTYPEVCI.HDDCam;
            }
            else if (ExportILinkRadio.IsChecked == true)
            {
                enumINPUTTYPE = TemujinINPUTTYPEVCI.iLINKCam;
            }
            else if (ExportAnalogRadio.IsChecked == true)
            {
                enumINPUTTYPE = TemujinINPUTTYPEVCI.Analog;
            }
            else if (ExportDlnaRadio.IsChecked == true)
            {
                enumINPUTTYPE = TemujinINPUTTYPEVCI.DLNA;
            }
        }
        //add opusName
        private void AddOpusName()
        {
            // Takes the trimmed title from the i.LINK or analog menu page when a menu format is
            // checked, creating the page if needed.
            if (ExportILinkRadio.IsChecked == true)
            {

                if (ImportDvdVideoRadio.IsChecked == true || ImportHdmvRadio.IsChecked == true || ImportBdJavaRadio.IsChecked == true)
                {
                    if (pgLinkVideoBdmvBdj == null)
                    {
                        // 实列化子Frame
                        pgLinkVideoBdmvBdj = LinkVideoBdmvBdj.GetLinkVideoBdmvBdjInstance;
                    }
                    strTitle = pgLinkVideoBdmvBdj.txtOpusName.Text.Trim();
                }
            }
            if (ExportAnalogRadio.IsChecked == true)
            {
                if (ImportDvdVideoRadio.IsChecked == true || ImportHdmvRadio.IsChecked == true || ImportBdJavaRadio.IsChecked == true)
                {
                    if (pgAnalogVideoBdmvBdj == null)
                    {
                        // 实列化子Frame
                        pgAnalogVideoBdmvBdj = AnalogVideoBdmvBdj.GetAnalogVideoBdmvBdjInstance;
                    }
                    strTitle = pgAnalogVideoBdmvBdj.txtOpusName.Text.Trim();
                }
            }
        }

        /// <summary>
        /// Looks up category and theme ids for the format (user value first, machine default
        /// second); the final else branches serve BD-J and every non-menu destination. It then
        /// writes the project: vcmxml with namespace attributes, an operationList holding one
        /// DiscCreate operation with an object sourcePath and parameters.
        /// </summary>
        private void WriterTemujinProjectCTDEFile()
        {
            string getMenuThemeIdOfPc = String.Empty;
            string getMenuCategoryIdOfPc = String.Empty;
            // get MenuCategoryOfPc
            try
            {
                if (ImportDvdVideoRadio.IsChecked == true)
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_CATEGORYID))
                    {
                        getMenuCategoryIdOfPc = Regedit.Read(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_CATEGORYID);
                    }
                    else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, DEFAULT_REGEDIT_PATH_ONIMUSHA_DVDVIDEO, DEFCATEGORYID))
                    {
                        getMenuCategoryIdOfPc = Regedit.Read(DEFAULT_REGEDIT_PATH_ONIMUSHA_DVDVIDEO, DEFCATEGORYID);
                    }
                }
                else if (ImportHdmvRadio.IsChecked == true)
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_CATEGORYID))
                    {
                        getMenuCategoryIdOfPc = Regedit.Read(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_CATEGORYID);
                    }
                    else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, DEFAULT_REGEDIT_PATH_ONIMUSHA_HDMV, DEFCATEGORYID))
                    {
                        getMenuCategoryIdOfPc = Regedit.Read(DEFAULT_REGEDIT_PATH_ONIMUSHA_HDMV, DEFCATEGORYID);
                    }
                }
                else
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_CATEGORYID))
                    {
                        getMenuCategoryIdOfPc = Regedit.Read(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_CATEGORYID);
                    }
                    else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, DEFAULT_REGEDIT_PATH_ONIMUSHA_BDJ, DEFCATEGORYID))
                    {
                        getMenuCategoryIdOfPc = Regedit.Read(DEFAULT_REGEDIT_PATH_ONIMUSHA_BDJ, DEFCATEGORYID);
                    }
                }
            }
            catch
            {
            }

            //get themeId

            try
            {
                // Theme lookup follows the same user-then-default order as the category lookup.
                if (ImportDvdVideoRadio.IsChecked == true)
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_THEMEID))
                    {
                        getMenuThemeIdOfPc = Regedit.Read(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_THEMEID);
                    }
                    else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, DEFAULT_REGEDIT_PATH_ONIMUSHA_DVDVIDEO, DEFTHEMEID))
                    {
                        getMenuThemeIdOfPc = Regedit.Read(DEFAULT_REGEDIT_PATH_ONIMUSHA_DVDVIDEO, DEFTHEMEID);
                    }
                }
                else if (ImportHdmvRadio.IsChecked == true)
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_THEMEID))
                    {
                        getMenuThemeIdOfPc = Regedit.Read(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_THEMEID);
                    }
                    else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, DEFAULT_REGEDIT_PATH_ONIMUSHA_HDMV, DEFTHEMEID))
                    {
                        getMenuThemeIdOfPc = Regedit.Read(DEFAULT_REGEDIT_PATH_ONIMUSHA_HDMV, DEFTHEMEID);
                    }

                }
                else
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_THEMEID))
                    {
                        getMenuThemeIdOfPc = Regedit.Read(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_THEMEID);
                    }
                    else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, DEFAULT_REGEDIT_PATH_ONIMUSHA_BDJ, DEFTHEMEID))
                    {
                        getMenuThemeIdOfPc = Regedit.Read(DEFAULT_REGEDIT_PATH_ONIMUSHA_BDJ, DEFTHEMEID);
                    }
                }
            }
            catch
            {
            }


            XmlTextWriter w = null;

            try
            {

                w = new XmlTextWriter(temujinProjectFileName, Encoding.UTF8);
                w.WriteStartDocument();
                w.Formatting = Formatting.Indented;
                w.Indentation = 4;

                // The root carries the default namespace, the XML Schema instance prefix and a
                // schema location.
                w.WriteStartElement(VCMXML);
                w.WriteAttributeString(XMLNS, XMLNSCONTENT);
                w.WriteAttributeString(XMLNSXSI, XMLNSXSICONTENT);
                w.WriteAttributeString(XSISCHEMALOCATION, XSISCHEMALOCATIONCONTENT);

                w.WriteStartElement(OPERATIONLIST);

                w.WriteStartElement(OPERATION);
                w.WriteAttributeString(NAME, DISCCREATE);

                w.WriteStartElement(OBJECT);
                w.WriteAttributeString(SOURCEPATH, SOURCEPATHCONTENT);
                w.WriteEndElement();

                w.WriteStartElement(PARAMETERS);

                // discInformation holds the format, the title from AddOpusName and mediaFormat
                // "Add"; menuInformation is nested inside it.
                w.WriteStartElement(DISCINFOMATION);
                w.WriteAttributeString(TYPE, TemujinDISCFORMAT.ToString());
                w.WriteAttributeString(TITLE, strTitle);
                w.WriteAttributeString(MEDIAFORMAT, ADD);

                w.WriteStartElement(MENUINFORMATION);
                // Empty or missing ids omit the attribute entirely rather than writing an empty
                // one.
                if (!String.IsNullOrEmpty(getMenuCategoryIdOfPc))
                {
                    w.WriteAttributeString(CATEGORYID, getMenuCategoryIdOfPc);
                }
                if (!String.IsNullOrEmpty(getMenuThemeIdOfPc))
                {
                    w.WriteAttributeString(THEMEID, getMenuThemeIdOfPc);
                }
                w.WriteEndElement();

                // Closes discInformation; driveInformation follows as its sibling inside
                // parameters.
                w.WriteEndElement();

                w.WriteStartElement(DRIVEINFOMATION);
                w.WriteAttributeString(LETTER, STRE);
                w.WriteEndElement();

                // The remaining end calls close parameters, operation, operationList and the
                // vcmxml root, in that order.
                w.WriteEndElement();

                w.WriteEndElement();

                w.WriteEndElement();

                w.WriteEndElement();
            }
            catch
            {
            }
            finally
            {
                // Closing in finally releases the file even when an earlier write threw.
                if (w != null)
                    w.Close();
            }

        }

        #endregion
    }
}
