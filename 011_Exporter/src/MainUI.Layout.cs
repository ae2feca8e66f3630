/*
 * Builds the main export window entirely in code: a menu bar across the top, a right-hand output
 * area with three category toggles, a format combo and a frame for dialog pages, and a left-hand
 * video list over a photo list with a draggable splitter between them. InitializeLayout attaches
 * window events, routed commands with their shortcuts and control events to the window's handlers,
 * then calls InitializeItemTemplates, which builds the list item templates and the keyed templates
 * and styles the format combo's selectors fetch. Content is assigned only at the end, once the
 * tree is whole. Alongside sit the event-argument classes, delegates and enums the window's code
 * passes around, a style selector that indents scene rows, and a holder for one drive's media
 * state.
 */
using System;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Threading;
using System.Windows.Input;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Media.Animation;
using System.Resources;
using Exporter.MainUICollection;
using ExporterWrapper;
using Exporter.FileExportCollections;
using Exporter.MainUIUitility;
using System.Windows.Shell;
namespace Exporter
{
    /// <summary>
    /// MainUI.xaml 的交互逻辑
    /// </summary>
    public partial class MainUI  : Window, IMemoryStickMgrCallbackRef, IDeviceChangeNotifyRef, System.Windows.Forms.IWin32Window
    {

        #region 字段
        /// <summary>
        /// Static, so the flag is shared by every MainUI instance; it starts false.
        /// </summary>
        internal static bool m_IsShowMessage = false;
        /// <summary>
        /// Static like m_IsShowMessage, so one value is shared by every instance; it starts as the
        /// empty string.
        /// </summary>
        internal static string m_WhichUI = string.Empty;

        /// <summary>
        /// These commands are static, so any element can name the same instance. They reach their
        /// handlers only through the CommandBindings added in InitializeLayout.
        /// </summary>
        public static RoutedCommand ProjectFileNewCommand  = new RoutedCommand() ;

        /// <summary>
        /// Ctrl+O raises this command, and its binding runs OnFileOpen, the same handler the Open
        /// Project menu item calls on click.
        /// </summary>
        public static RoutedCommand ProjectFileOpenCommand = new RoutedCommand();

        /// <summary>
        /// Ctrl+S raises this command, and its binding runs OnFileSave, the handler behind the Save
        /// Project menu item.
        /// </summary>
        public static RoutedCommand ProjectFileSaveCommand = new RoutedCommand();

        /// <summary>
        /// Bound to Delete with no modifier. The binding sits on the window, so the key reaches
        /// OnDelete from whatever element has focus unless that element handles the key first.
        /// </summary>
        public static RoutedCommand VideoDelCommand = new RoutedCommand();

        /// <summary>
        /// Ctrl+A raises this command, and its binding runs OnSelectAll, the handler behind Edit,
        /// Select All.
        /// </summary>
        public static RoutedCommand VideoSelecAllCommand = new RoutedCommand();

        /// <summary>
        /// F1 raises this command, and its binding runs mnuShowHelpFile_Click, which the Help menu
        /// item also calls directly.
        /// </summary>
        public static RoutedCommand HelpCommand = new RoutedCommand();
        /// <summary>
        /// Private and static, so every instance shares one value; it starts false.
        /// </summary>
        private static bool s_IsUseHardEncode;
        /// <summary>
        /// Static, so every MainUI instance and any other code that uses it share this one lock.
        /// </summary>
        public static ReaderWriterLock rwlock = new System.Threading.ReaderWriterLock();

        #endregion

        #region 界面元素
        // The elements InitializeLayout builds, internal as named XAML elements are; Right_Grid is also
        // read by the disc pages.
        internal BeginStoryboard _OnLoaded;
        /// <summary>
        /// Root of the content. Row 0 is Auto and holds the menu across both columns. Row 1 is
        /// star-sized, with Left_Grid in the star column and Right_Grid in the fixed 440-unit
        /// column.
        /// </summary>
        internal Grid DocumentRoot;
        /// <summary>
        /// Its top-level items are File, Edit, Output and Help, in the order they are added.
        /// </summary>
        internal Menu m_Menu;
        internal MenuItem menuNewProjectFile;
        internal MenuItem menuOpenProjectFile;
        internal MenuItem menuSave;
        internal MenuItem menuSaveas;
        internal MenuItem menuFileAdd;
        internal MenuItem menuOutPut;
        internal MenuItem menuPreview;
        internal MenuItem menuProperty;
        /// <summary>
        /// IsCheckable lets a click toggle this item's check mark on its own, and nothing in the
        /// layout links it to menuPAL.
        /// </summary>
        internal MenuItem menuNTSC;
        internal MenuItem menuPAL;
        internal MenuItem menuDiscSetting;
        /// <summary>
        /// Made checkable but set to Collapsed at build time, and nothing in the layout makes it
        /// visible again.
        /// </summary>
        internal MenuItem hardEncode;
        internal MenuItem menuEdit;
        internal MenuItem menuArrowUP;
        internal MenuItem menuArrowDown;
        internal MenuItem menuDelete;
        internal MenuItem menuSelectAll;
        /// <summary>
        /// Parent of the disc format items. It has no click handler, and its Name is "menuDisc".
        /// </summary>
        internal MenuItem menuDisc;
        internal MenuItem DVDVIDEO;
        internal MenuItem DVDVR;
        internal MenuItem BDJAVA;
        internal MenuItem BDMV;
        internal MenuItem BD;
        /// <summary>
        /// Separates the five disc formats from the authoring-project item below it in menuDisc.
        /// </summary>
        internal Separator CtoD;
        internal MenuItem CLICKTODVD;
        internal MenuItem menuFile;
        internal MenuItem MPEG1;
        internal MenuItem MPEG2;
        internal MenuItem MPEG4;
        internal MenuItem DVAVI;
        internal MenuItem MICROMV;
        internal MenuItem HDV;
        internal MenuItem AVCHD;
        /// <summary>
        /// Separates the seven file formats from DVGATE in menuFile.
        /// </summary>
        internal Separator DVSEP;
        internal MenuItem DVGATE;
        internal MenuItem menuDevice;
        internal MenuItem PSP;
        internal MenuItem MEMORYSTICK;
        internal MenuItem MYLO;
        internal MenuItem mnuShowHelpFile;
        internal MenuItem mnuShowAbout;
        internal Grid Right_Grid;
        internal Rectangle Part_Line1;
        /// <summary>
        /// A single-cell grid whose only child is displayFrame. It fills row 1 of Right_Grid, below
        /// the Type strip.
        /// </summary>
        internal Grid Dialogues_will_fit_here;
        internal System.Windows.Controls.Frame displayFrame;
        internal Rectangle Highlight1;
        /// <summary>
        /// Three Auto rows: the toggle buttons in row 0, the separator in row 1 and the format line
        /// in row 2.
        /// </summary>
        internal Grid Type;
        internal Rectangle Highlight;
        internal Separator Separator;
        internal Grid Grid;
        internal TextBlock Type1;
        internal ComboBox CboOutPutType;
        internal StackPanel StackPanel;
        internal System.Windows.Controls.Primitives.ToggleButton btnDisc;
        internal System.Windows.Controls.Primitives.ToggleButton btnFile;
        internal System.Windows.Controls.Primitives.ToggleButton btnDevice_Media;
        internal Grid Left_Grid;
        internal Grid Movies;
        internal Rectangle Part_Line;
        internal Grid Movie_Menu;
        internal Rectangle Menu_Grade_2;
        internal Rectangle Menu_Line;
        internal Rectangle Menu_Grade;
        internal TextBlock Movie;
        internal StackPanel Buttons_Stack;
        /// <summary>
        /// Starts Hidden rather than Collapsed. A hidden element keeps its space in Buttons_Stack,
        /// so the buttons beside it do not move when it is shown.
        /// </summary>
        internal Label Animation;
        internal Button btnVideoDelete;
        internal System.Windows.Controls.Image icon_delete_png;
        internal Button btnVideoPlay;
        internal System.Windows.Controls.Image icon_ctrl_play_png;
        internal Button btnVideoEdit;
        internal TextBlock txtblkVideoAdd;
        /// <summary>
        /// Its Content is VideoListView, and it fills row 1 of Movies.
        /// </summary>
        internal DragDropScrollViewer MovieScrollViewer;
        internal ListView VideoListView;
        /// <summary>
        /// Sits in the Auto row 1 of Left_Grid and is 5 units tall. Dragging it moves space between
        /// the star rows 0 and 2, which hold Movies and Images.
        /// </summary>
        internal GridSplitter GridSplitter;
        internal Grid Images;
        /// <summary>
        /// A transparent rectangle in row 1 of Images, beneath the photo list. A Transparent fill,
        /// unlike no fill, makes it hit-testable, so it can receive drops.
        /// </summary>
        internal Rectangle PhotoDisable;
        internal Grid Images_Menu;
        internal Rectangle Menu_Grade1_2;
        internal Rectangle Menu_Line1;
        internal Rectangle Menu_Grade1;
        internal TextBlock Image;
        internal StackPanel Buttons_Stack2;
        internal Button btnThumnailDelete;
        internal System.Windows.Controls.Image icon_delete_png1;
        internal ComboBox cboArrange;
        /// <summary>
        /// The second entry of cboArrange, at index 1, headed "Date". Index 0 is an unnamed "File
        /// name" item.
        /// </summary>
        internal ComboBoxItem cboItemMAX;
        internal Rectangle PartLine2;
        internal TextBlock txtblkImageAdd;
        internal ScrollViewer ImageScrollViewer;
        internal ListView PhotoListView;
        /// <summary>
        /// Created Collapsed in row 1 of Images, drawn above the scroll viewer.
        /// </summary>
        internal Rectangle Frame;
        internal TextBlock TextBlock;
        /// <summary>
        /// Drawn last in Images, so it sits over the photo list at the bottom-right of row 1 with
        /// an 8-unit margin.
        /// </summary>
        internal Button btnAdd;
        #endregion

        #region 事件
        /// <summary>
        /// Each constructor sets only its own field and leaves the other at its default. An
        /// instance built from a type string has m_selectIndex 0, and one built from an index has
        /// type null, so a handler must know which constructor was used.
        /// </summary>
        public class ExporterEventArgs : System.EventArgs
        {
            /// <summary>
            /// Public fields with no checks, so any int, negative included, is carried as given.
            /// </summary>
            public int m_selectIndex;
            public string type;
            public ExporterEventArgs(int selectIndex)
            {
                m_selectIndex = selectIndex;
            }
            public ExporterEventArgs(string type)
            {
                this.type = type;
            }
        }
        /// <summary>
        /// Carries an aspect-ratio value as a plain int, stored without range checks.
        /// </summary>
        public class AspectRatioChangeEventArgs : System.EventArgs
        {
            public int m_AspectRatio;
            public AspectRatioChangeEventArgs(int AspectRatio)
            {
                m_AspectRatio = AspectRatio;
            }
        }
        /// <summary>
        /// Carries one flag, whether material can be added, fixed in the constructor but public and
        /// writable afterwards.
        /// </summary>
        public class ExporterMatrialEventArgs : System.EventArgs
        {
            public bool m_isCanAdd;

            public ExporterMatrialEventArgs(bool isCanAdd)
            {
                m_isCanAdd = isCanAdd;
            }
        }
        /// <summary>
        /// Carries the requested enabled state of the export button; the field stays public and
        /// writable after construction.
        /// </summary>
        public class ExportButtonEnableEventArgs : System.EventArgs
        {
            public bool isEnable;

            public ExportButtonEnableEventArgs(bool isenable)
            {
                isEnable = isenable;
            }
        }
        /// <summary>
        /// Members take the values 0 upward in the order declared, so inserting one in the middle
        /// changes the number of every member after it.
        /// </summary>
        public enum AsOpType
        {
            GetMediaStatus,
            GetMediaType,
            SelectDrive,
            UpdateMediaInformation,
            GetCurrentDrive,
            GetMediaMaxCapacity,
            GetMediaUsedSpace,
            EstimateVirtualAuthoringTime,
            EstimateVirtualImageSize,
            DestroyAuthoringServer,
            BreakAuthoring,
            Eject,
            SetMetadata,
            EraseMediaQuickly,
            StartDetectDiscEject,
            MakeSureDiscReady,
            ConvertMediaFile,
            StartDVDRecord,
            /// <summary>
            /// Counting from 0, Idle is the nineteenth member and so has the value 18.
            /// GetMediaStatus is 0 and StartDVDRecord is 17.
            /// </summary>
            Idle,
        }

        /// <summary>
        /// The selected output page, as kept in m_OutPutSelectedIndex: the values are the
        /// *EXPORTISSELECTED constants.
        /// </summary>
        public enum OutputType
        {
            /// <summary>
            /// Each member takes the value of a class constant, so reordering these members changes
            /// no value, unlike AsOpType. Casting a member to int gives the constant itself.
            /// </summary>
            File_MPEG1 = MPEG1EXPORTISSELECTED,
            File_MPEG2 = MPEG2EXPORTISSELECTED,
            File_MPEG4 = MPEG4EXPORTISSELECTED,
            File_DVAVI = DVAVIEXPORTISSELECTED,
            File_MicroMV = MICROMVEXPORTISSELECTED,
            File_HDV = HDVEXPORTISSELECTED,
            File_AVCHD = AVCHDEXPORTISSELECTED,
            File_DVGATE = DVGATEEXPORTISSELECTED,
            File_MPEG2Default = MPEG2DEFAULTEXPORTISSELECTED,
            Ms_PSP = PSPEXPORTISSELECTED,
            Ms_MSD = MSDEXPORTISSELECTED,
            Disc_ClickToDVD = ClickTODVDUIEXPORTISSELECTED,
            Disc_BDMV = BDMVEXPORTISSELECTED,
            Disc_BDAV = BDAVEXPORTISSELECTED,
            Disc_VR = VREXPORTISSELECTED,
            Disc_Video = VIDEOEXPORTISSELECTED,
            Disc_BDJ = BDJEXPORTISSELECTED,
            Ms_MYLO = MYLOEXPORTISSELECTED,
        }

        /// <summary>
        /// Results of the disc-engine calls that the export pages compare with.
        /// </summary>
        public enum Ret_Code
        {
            /// <summary>
            /// The value is the wrapper's result cast to int. To compare, cast one side:
            /// (int)Ret_Code.RET_DRIVE_INACCESSIBLE equals
            /// (int)AuthoringServerResult.ResultErrorDriveNotFound.
            /// </summary>
            RET_DRIVE_INACCESSIBLE = (int)AuthoringServerResult.ResultErrorDriveNotFound,
        }

        /// <summary>
        /// Both values are fixed at construction. The array is stored and returned as given, not
        /// copied, so a caller can still change its elements; null is accepted without a check.
        /// </summary>
        public class FileData
        {
            /// <summary>
            /// Has no setter, so the flag set by the constructor is the only value it ever has.
            /// </summary>
            private bool m_isStart;

            public bool IsStart
            {
                get { return m_isStart; }
            }

            /// <summary>
            /// Exposed through a get-only property. Callers cannot swap the array, but they can
            /// still write into it.
            /// </summary>
            private string[] m_fileString;


            public string[] FileString
            {
                get { return m_fileString; }
            }

            /// <summary>
            /// Stores both arguments as they are. A null array is kept and returned as null by
            /// FileString.
            /// </summary>
            public FileData(bool isStart,string[] fileString)
            {
                m_isStart = isStart;
                m_fileString = fileString;
            }
        }
        #endregion

        #region 委托
        //主窗体自定义事件委托声明
        //窗体事件

        public delegate void ExporterEventHandler(Object sender, ExporterEventArgs e);
        /// <summary>
        /// Handlers receive the new ratio as an int inside AspectRatioChangeEventArgs.
        /// </summary>
        public delegate void AspectRatioChangeEventHandler(Object sender, AspectRatioChangeEventArgs e);
        public delegate void ExproterMaterialHandler(Object sender ,ExporterMatrialEventArgs e);
        public delegate void delegateChangeVideoMode(bool isNTSC);
        /// <summary>
        /// Handlers read the requested state from ExportButtonEnableEventArgs.isEnable.
        /// </summary>
        public delegate void ExportButtonEnableHandlder(Object sender, ExportButtonEnableEventArgs e);

        //通知系统盘符变化自定义事件委托声明
        public new delegate void DriverChangeHandler(object sender, EventArgs e);
        
        //光盘操作时的委托声明
        private delegate void DelDiskInsert(sbyte driver);
        /// <summary>
        /// Same signature as DelDiskInsert, but a separate type, so the two cannot be assigned to
        /// each other.
        /// </summary>
        private delegate void DelDiskEject(sbyte driver);
        private delegate void DelDestroyAuthoringServer();
        private delegate void DelBreakAuthoring();
        private delegate void DelEject();
        private delegate void DelSetMetadata();
        private delegate void UpdateInitialDiscExporterWrapperAgain();

        //委托如下，因所有的消息体窗体都是在异步线程中信号被唤醒所以需要异步显示

        private delegate void DelegateAddImageFile(MaterialImageInfo imageInfo, FileInfo f);
        /// <summary>
        /// The three parameters are passed in this order, so the arguments of any call through this
        /// type must follow the same order.
        /// </summary>
        private delegate void DelegateTryToAddVideoFile(JALNOTIAVideoInfo jalnotiaVideoInfo, MaterialVideoInfo videoInfo, FileInfo f);
        private delegate void DelegateTryToSetButtonEnable(bool isenable);
        private delegate void DelegateShowErrorPage(FileExporterCollection fileExporterCollection);
        private delegate void delegateAddFileInfoToMaterialCollection(Scene scene);
        private delegate void dlForModelMode();
        private delegate void DelegateShowMessage(string messageInfo, string titleInfo);
        private delegate void DelegateShowMoreMessage(string messageInfo, string titleInfo, long num);
        private delegate void DelDisplayAnimation(bool isShown);
        private delegate void DlgtMessageBox(string content, string tittle, MessageBoxButton button, MessageBoxImage image);

        #endregion

        #region 设备变化通知
        /// <summary>
        /// Explicit implementations, callable only through an IDeviceChangeNotifyRef reference.
        /// Each one only passes the drive value on to the class method of the same name.
        /// </summary>
        void IDeviceChangeNotifyRef.DiskInsert(sbyte driver)
        {
            // Inside an explicit implementation, the simple name DiskInsert cannot bind back to
            // this member, so the call reaches the class's own method and does not recurse.
            DiskInsert(driver);
        }

        void IDeviceChangeNotifyRef.DiskEject(sbyte driver)
        {
            // Explicit implementation that forwards the drive to the class's own DiskEject.
            DiskEject(driver);
        }

        void IDeviceChangeNotifyRef.DeviceAdded(sbyte driver)
        {
            // Explicit implementation that forwards the drive to the class's own DeviceAdded.
            DeviceAdded(driver);
        }

        void IDeviceChangeNotifyRef.DeviceRemoved(sbyte driver)
        {
            // Explicit implementation that forwards the drive to the class's own DeviceRemoved.
            DeviceRemoved(driver);
        }
        #endregion

        #region 界面布局
        /// <summary>
        /// Builds the whole window in code. Within each Grid, children added later are drawn over
        /// earlier ones where they overlap, so the order of the Children.Add calls is the drawing
        /// order.
        /// </summary>
        private void InitializeLayout()
        {
            // Loaded fires once the window has been laid out for display, by which time Content
            // has been set at the end of this method.
            this.Loaded += On_Loaded;
            // Closing carries a CancelEventArgs, so its handler can keep the window open by
            // setting Cancel.
            this.Closing += On_Closing;
            // Activated fires each time the window becomes the foreground window, not just the
            // first time.
            this.Activated += On_Activated;
            // StateChanged fires when the window is minimized, maximized or restored.
            this.StateChanged += On_StateChanged;

            // The same handlers also serve menu Click events, so they take RoutedEventArgs.
            // Narrowing a parameter to ExecutedRoutedEventArgs would stop it serving as a click
            // handler. A shortcut and its menu item reach the same code.
            this.CommandBindings.Add(new CommandBinding(ProjectFileNewCommand, OnNewProjectFile));
            this.CommandBindings.Add(new CommandBinding(ProjectFileOpenCommand, OnFileOpen));
            this.CommandBindings.Add(new CommandBinding(ProjectFileSaveCommand, OnFileSave));
            this.CommandBindings.Add(new CommandBinding(VideoDelCommand, OnDelete));
            this.CommandBindings.Add(new CommandBinding(VideoSelecAllCommand, OnSelectAll));
            this.CommandBindings.Add(new CommandBinding(HelpCommand, mnuShowHelpFile_Click));

            // The storyboard starts empty and begins when the window raises LoadedEvent.
            // Animations meant to run on load must be in it before that.
            _OnLoaded = new BeginStoryboard();
            // An empty Storyboard has no children, so beginning it on load changes nothing until
            // animations are added to it.
            _OnLoaded.Storyboard = new Storyboard();
            EventTrigger loadedTrigger = new EventTrigger(FrameworkElement.LoadedEvent);
            loadedTrigger.Actions.Add(_OnLoaded);
            // The trigger is on the window, so LoadedEvent raised by the window itself starts the
            // storyboard.
            this.Triggers.Add(loadedTrigger);

            DocumentRoot = new Grid();

            #region 菜单
            m_Menu = new Menu();

            MenuItem fileMenu = new MenuItem();
            // The underscore marks the access key, so Alt+F opens this menu. The other headers use
            // the same rule.
            fileMenu.Header = "_File";
            m_Menu.Items.Add(fileMenu);
            // NewMenuItem appends to fileMenu, so the order of these calls is the order of the
            // File menu.
            menuNewProjectFile = NewMenuItem(fileMenu, OnNewProjectFile, "_New Project");
            menuOpenProjectFile = NewMenuItem(fileMenu, OnFileOpen, "_Open Project...");
            menuSave = NewMenuItem(fileMenu, OnFileSave, "_Save Project");
            menuSaveas = NewMenuItem(fileMenu, OnFileSaveAs, "Save Project _As...");
            menuFileAdd = NewMenuItem(fileMenu, OnFileAdd, "_Add Files...");
            // Uses the same OnOutputStart handler as any other caller, and is kept in a field so
            // it can be enabled or disabled by name.
            menuOutPut = NewMenuItem(fileMenu, OnOutputStart, "Start _Export");
            menuPreview = NewMenuItem(fileMenu, OnPreview, "Pre_view");
            menuProperty = NewMenuItem(fileMenu, OnPropertyView, "P_roperties");
            // Made checkable further down, in the settings section, along with menuPAL and
            // hardEncode.
            menuNTSC = NewMenuItem(fileMenu, OnMessageNTSC, "_NTSC");
            menuPAL = NewMenuItem(fileMenu, OnMessagePAL, "_PAL");
            // These two items are not kept in fields, so no other code can reach them by name.
            NewMenuItem(fileMenu, OnMidShow, "_Intermediate Files...");
            menuDiscSetting = NewMenuItem(fileMenu, OnDiscSettingShow, "_Disc Detail Settings...");
            hardEncode = NewMenuItem(fileMenu, OnHardEncode, "_Hardware Encoding");
            NewMenuItem(fileMenu, OnExit, "E_xit");

            MenuItem editMenu = new MenuItem();
            editMenu.Header = "_Edit";
            m_Menu.Items.Add(editMenu);
            // Shares OnEditorShow with btnVideoEdit and with the Cut Edit item of each video row's
            // context menu.
            menuEdit = NewMenuItem(editMenu, OnEditorShow, "_Cut Edit...");
            menuArrowUP = NewMenuItem(editMenu, On_ArrowUP, "Move _Up");
            menuArrowDown = NewMenuItem(editMenu, On_ArrowDown, "Move _Down");
            // Runs OnDelete, the same handler the Delete key reaches through VideoDelCommand.
            menuDelete = NewMenuItem(editMenu, OnDelete, "De_lete");
            menuSelectAll = NewMenuItem(editMenu, OnSelectAll, "Select _All");

            MenuItem outputMenu = new MenuItem();
            outputMenu.Header = "_Output";
            m_Menu.Items.Add(outputMenu);
            // Null handlers make these items plain submenu parents. Clicking one only opens its
            // children.
            menuDisc = NewMenuItem(outputMenu, null, "_Disc", "menuDisc");
            // Every format item shares OnOutputFormat, so that handler must tell them apart by
            // sender.
            DVDVIDEO = NewMenuItem(menuDisc, OnOutputFormat, "_{0} DVD-Video", "DVDVIDEO");
            // NewMenuItem does not format the header, so the {0} placeholder stays in the text as
            // written.
            DVDVR = NewMenuItem(menuDisc, OnOutputFormat, "_{0} DVD-VR", "DVDVR");
            BDJAVA = NewMenuItem(menuDisc, OnOutputFormat, "_{0} Blu-ray Disc (BD-J)", "BDJAVA");
            BDMV = NewMenuItem(menuDisc, OnOutputFormat, "_{0} Blu-ray Disc (BDMV)", "BDMV");
            BD = NewMenuItem(menuDisc, OnOutputFormat, "_{0} Blu-ray Disc (BDAV)", "BD");
            // A Separator is not a MenuItem, so it is added directly rather than through
            // NewMenuItem.
            CtoD = new Separator();
            // The separator goes in after BD and before CLICKTODVD, so it is drawn between them.
            menuDisc.Items.Add(CtoD);
            CLICKTODVD = NewMenuItem(menuDisc, OnOutputFormat, "_{0} Disc Authoring Project", "CLICKTODVD");

            menuFile = NewMenuItem(outputMenu, null, "_File", "menuFile");
            MPEG1 = NewMenuItem(menuFile, OnOutputFormat, "MPEG-_1", "MPEG1");
            MPEG2 = NewMenuItem(menuFile, OnOutputFormat, "MPEG-_2", "MPEG2");
            MPEG4 = NewMenuItem(menuFile, OnOutputFormat, "MPEG-_4", "MPEG4");
            DVAVI = NewMenuItem(menuFile, OnOutputFormat, "_DV-AVI", "DVAVI");
            MICROMV = NewMenuItem(menuFile, OnOutputFormat, "_MICROMV", "MICROMV");
            HDV = NewMenuItem(menuFile, OnOutputFormat, "_HDV", "HDV");
            AVCHD = NewMenuItem(menuFile, OnOutputFormat, "_AVCHD", "AVCHD");
            DVSEP = new Separator();
            menuFile.Items.Add(DVSEP);
            // Added after DVSEP, so it appears below the separator at the end of menuFile.
            DVGATE = NewMenuItem(menuFile, OnOutputFormat, "D_V Project", "DVGATE");

            // A third submenu parent with no handler, named "menuDevice", holding the three device
            // items.
            menuDevice = NewMenuItem(outputMenu, null, "De_vice", "menuDevice");
            PSP = NewMenuItem(menuDevice, OnOutputFormat, "_{0} PSP", "PSP");
            MEMORYSTICK = NewMenuItem(menuDevice, OnOutputFormat, "_{0} Memory Stick", "MEMORYSTICK");
            MYLO = NewMenuItem(menuDevice, OnOutputFormat, "_{0} mylo", "MYLO");

            MenuItem helpMenu = new MenuItem();
            helpMenu.Header = "_Help";
            m_Menu.Items.Add(helpMenu);
            // Runs mnuShowHelpFile_Click on click, the same handler F1 reaches through
            // HelpCommand.
            mnuShowHelpFile = NewMenuItem(helpMenu, mnuShowHelpFile_Click, "_Help");
            mnuShowAbout = NewMenuItem(helpMenu, mnuShowAbout_Click, "_About");
            #endregion

            #region 右侧区域
            Right_Grid = new Grid();
            Part_Line1 = new Rectangle();
            Dialogues_will_fit_here = new Grid();
            // In a type position such as new Frame(), the name means the navigation control class,
            // not the Rectangle field called Frame.
            displayFrame = new Frame();
            Dialogues_will_fit_here.Children.Add(displayFrame);
            Highlight1 = new Rectangle();

            // Type gets no Grid.SetRow, so it stays in row 0 of Right_Grid, the Auto row above the
            // dialog area.
            Type = new Grid();
            Highlight = new Rectangle();
            Separator = new Separator();
            // A field named Grid of type Grid. C# lets a name that is both a member and that
            // member's own type bind either way, so Grid.SetRow still reaches the static method in
            // this class.
            Grid = new Grid();
            Type1 = new TextBlock();
            CboOutPutType = new ComboBox();
            // Picking from the list can raise both events, so each handler has to tolerate running
            // for the same change.
            CboOutPutType.DropDownClosed += OnDropDownClosed;
            CboOutPutType.SelectionChanged += OnSelectChanged;
            Grid.Children.Add(Type1);
            Grid.Children.Add(CboOutPutType);

            StackPanel = new StackPanel();
            // All three buttons share On_Click. ToggleButtons have no grouping, so keeping only
            // one checked is left to the handler.
            btnDisc = new System.Windows.Controls.Primitives.ToggleButton();
            // The three toggles call the same handler, so On_Click must tell them apart by sender.
            btnDisc.Click += On_Click;
            btnFile = new System.Windows.Controls.Primitives.ToggleButton();
            btnFile.Click += On_Click;
            btnDevice_Media = new System.Windows.Controls.Primitives.ToggleButton();
            btnDevice_Media.Click += On_Click;
            // The StackPanel is horizontal, so the buttons sit left to right in the order added:
            // Disc, File, Device.
            StackPanel.Children.Add(btnDisc);
            StackPanel.Children.Add(btnFile);
            StackPanel.Children.Add(btnDevice_Media);

            // Highlight is added first, so it is drawn beneath the other children. StackPanel has
            // no row set and shares row 0 with Highlight.
            Type.Children.Add(Highlight);
            Type.Children.Add(Separator);
            Type.Children.Add(Grid);
            Type.Children.Add(StackPanel);

            // Part_Line1 and the dialog area share row 1. The line is added first, so it is drawn
            // beneath the dialog area where they overlap.
            Right_Grid.Children.Add(Part_Line1);
            Right_Grid.Children.Add(Dialogues_will_fit_here);
            Right_Grid.Children.Add(Highlight1);
            Right_Grid.Children.Add(Type);
            #endregion

            #region 左侧区域
            Left_Grid = new Grid();

            // Movies is never given a row, so it takes row 0 of Left_Grid, the upper star row.
            Movies = new Grid();
            // GotFocus bubbles, and both Movies and VideoListView subscribe to it. Focus inside
            // the list reaches OnVideoListFocus twice unless the first call marks the event
            // handled.
            Movies.GotFocus += OnVideoListFocus;
            Part_Line = new Rectangle();
            Movie_Menu = new Grid();
            Menu_Grade_2 = new Rectangle();
            Menu_Line = new Rectangle();
            Menu_Grade = new Rectangle();
            Movie = new TextBlock();
            Buttons_Stack = new StackPanel();
            Animation = new Label();
            btnVideoDelete = new Button();
            // The delete button uses On_VideoDel, while the Delete key and the Edit menu use
            // OnDelete.
            btnVideoDelete.Click += On_VideoDel;
            icon_delete_png = new System.Windows.Controls.Image();
            // An Image can have only one parent, so each button gets its own Image instance.
            btnVideoDelete.Content = icon_delete_png;
            btnVideoPlay = new Button();
            // Shares OnPreview with the File menu's Preview item and the video context menu.
            btnVideoPlay.Click += OnPreview;
            icon_ctrl_play_png = new System.Windows.Controls.Image();
            btnVideoPlay.Content = icon_ctrl_play_png;
            btnVideoEdit = new Button();
            btnVideoEdit.Click += OnEditorShow;
            // Added first to a horizontal stack, so the hidden Loading label is leftmost, ahead of
            // the buttons.
            Buttons_Stack.Children.Add(Animation);
            Buttons_Stack.Children.Add(btnVideoDelete);
            Buttons_Stack.Children.Add(btnVideoPlay);
            Buttons_Stack.Children.Add(btnVideoEdit);
            txtblkVideoAdd = new TextBlock();
            // Movie_Menu defines no rows or columns, so all six children share one cell. The three
            // bars are drawn first, then the title, the right-aligned buttons and the centered
            // hint on top.
            Movie_Menu.Children.Add(Menu_Grade_2);
            Movie_Menu.Children.Add(Menu_Line);
            Movie_Menu.Children.Add(Menu_Grade);
            Movie_Menu.Children.Add(Movie);
            Movie_Menu.Children.Add(Buttons_Stack);
            Movie_Menu.Children.Add(txtblkVideoAdd);

            // Its Content is the list itself, so scrolling the videos goes through this custom
            // viewer.
            MovieScrollViewer = new DragDropScrollViewer();
            VideoListView = new ListView();
            VideoListView.GotFocus += OnVideoListFocus;
            VideoListView.SelectionChanged += OnVideoListItemSelected;
            // A double click anywhere on the list, including empty space, reaches
            // On_MouseDoubleClick.
            VideoListView.MouseDoubleClick += On_MouseDoubleClick;
            VideoListView.KeyDown += On_KeyDown;
            MovieScrollViewer.Content = VideoListView;

            // Part_Line goes in row 1 but is top-aligned and 1 unit tall, so it draws a rule along
            // the top edge of the scroll viewer.
            Movies.Children.Add(Part_Line);
            Movies.Children.Add(Movie_Menu);
            Movies.Children.Add(MovieScrollViewer);

            GridSplitter = new GridSplitter();

            // Images is placed in row 2 of Left_Grid, below the splitter.
            Images = new Grid();
            // As with Movies, focus in PhotoListView also bubbles up to this grid's handler.
            Images.GotFocus += OnPhotoListFocus;
            PhotoDisable = new Rectangle();
            // AllowDrop must be true or Drop and DragOver never fire. Drops on this rectangle go
            // to the same handlers as drops on PhotoListView.
            PhotoDisable.AllowDrop = true;
            PhotoDisable.Drop += On_FileDrop;
            PhotoDisable.DragOver += On_FileDragOver;
            Images_Menu = new Grid();
            Menu_Grade1_2 = new Rectangle();
            Menu_Line1 = new Rectangle();
            Menu_Grade1 = new Rectangle();
            // The field named Image is a TextBlock, so the image control type is written in full
            // as System.Windows.Controls.Image throughout this class.
            Image = new TextBlock();
            Buttons_Stack2 = new StackPanel();
            // The photo delete button calls On_ThumnailDel, the same handler as the photo context
            // menu's Delete item.
            btnThumnailDelete = new Button();
            btnThumnailDelete.Click += On_ThumnailDel;
            icon_delete_png1 = new System.Windows.Controls.Image();
            btnThumnailDelete.Content = icon_delete_png1;
            // Adding an item does not select it. On_Sort therefore runs only when a selection is
            // made later.
            cboArrange = new ComboBox();
            cboArrange.SelectionChanged += On_Sort;
            cboItemMAX = new ComboBoxItem();
            // Index 0 sorts by file name, index 1 by date (On_Sort, SetPhotoMenu).
            cboArrange.Items.Add(new ComboBoxItem() { Content = "File name" });
            cboItemMAX.Content = "Date";
            cboArrange.Items.Add(cboItemMAX);
            // The delete button comes before the sort combo, so the combo is rightmost in the
            // right-aligned stack.
            Buttons_Stack2.Children.Add(btnThumnailDelete);
            Buttons_Stack2.Children.Add(cboArrange);
            // Added to Images_Menu but set Collapsed in the settings section, so it takes no
            // space.
            PartLine2 = new Rectangle();
            txtblkImageAdd = new TextBlock();
            Images_Menu.Children.Add(Menu_Grade1_2);
            Images_Menu.Children.Add(Menu_Line1);
            Images_Menu.Children.Add(Menu_Grade1);
            Images_Menu.Children.Add(Image);
            Images_Menu.Children.Add(Buttons_Stack2);
            Images_Menu.Children.Add(PartLine2);
            Images_Menu.Children.Add(txtblkImageAdd);

            ImageScrollViewer = new ScrollViewer();
            PhotoListView = new ListView();
            // Lets the list itself accept drops. The same two handlers also serve PhotoDisable.
            PhotoListView.AllowDrop = true;
            PhotoListView.GotFocus += OnPhotoListFocus;
            PhotoListView.SelectionChanged += OnPhotoListItemSelected;
            PhotoListView.Drop += On_FileDrop;
            PhotoListView.DragOver += On_FileDragOver;
            // The Preview event tunnels, so this handler sees a right click before the list items
            // do.
            PhotoListView.PreviewMouseRightButtonDown += On_PhotoListViewPreviewMouseRightButtonDown;
            // The outer viewer keeps its default of no horizontal scrolling, so the list receives
            // a finite width.
            ImageScrollViewer.Content = PhotoListView;

            Frame = new Rectangle();
            TextBlock = new TextBlock();
            btnAdd = new Button();
            btnAdd.Click += OnFileAdd;

            // PhotoDisable is added first, so the scroll viewer and every later child cover it.
            // btnAdd is added last and draws over everything else.
            Images.Children.Add(PhotoDisable);
            Images.Children.Add(Images_Menu);
            Images.Children.Add(ImageScrollViewer);
            Images.Children.Add(Frame);
            Images.Children.Add(TextBlock);
            Images.Children.Add(btnAdd);

            // Movies, the splitter and Images take rows 0, 1 and 2 of Left_Grid.
            Left_Grid.Children.Add(Movies);
            Left_Grid.Children.Add(GridSplitter);
            Left_Grid.Children.Add(Images);
            #endregion

            #region 配置
            this.Title = stringLoader.GetString("EXP_MW-EXP00_RES_1");
            // The right column is fixed at 440, so at the minimum width of 1024 the left column
            // has about 1024 - 440 = 584 units, less the window frame.
            this.MinWidth = 1024;
            this.MinHeight = 568;
            // Input bindings on the window raise the commands, and the CommandBindings added above
            // connect those commands to their handlers.
            this.InputBindings.Add(new KeyBinding(ProjectFileNewCommand, Key.N, ModifierKeys.Control));
            this.InputBindings.Add(new KeyBinding(ProjectFileOpenCommand, Key.O, ModifierKeys.Control));
            this.InputBindings.Add(new KeyBinding(ProjectFileSaveCommand, Key.S, ModifierKeys.Control));
            this.InputBindings.Add(new KeyBinding(VideoDelCommand, Key.Delete, ModifierKeys.None));
            this.InputBindings.Add(new KeyBinding(VideoSelecAllCommand, Key.A, ModifierKeys.Control));
            this.InputBindings.Add(new KeyBinding(HelpCommand, Key.F1, ModifierKeys.None));
            // Several videos or photos are selected at once (Select All, delete, preview), and the
            // photo properties read the list's current item.
            VideoListView.SelectionMode = PhotoListView.SelectionMode = SelectionMode.Extended;
            // The list's current item follows its selection, so code that reads the collection
            // view's current item sees the last selected photo.
            PhotoListView.IsSynchronizedWithCurrentItem = true;
            menuNTSC.IsCheckable = true;
            menuPAL.IsCheckable = true;
            hardEncode.IsCheckable = true;
            // A collapsed item takes no space in the File menu.
            hardEncode.Visibility = Visibility.Collapsed;

            // Row 0 is Auto and holds the menu. Row 1, star-sized, takes the rest of the height.
            Rows(DocumentRoot, GridLength.Auto, new GridLength(1, GridUnitType.Star));
            DocumentRoot.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            // The right column has a fixed width and does not grow with the window. The left
            // column takes the remaining width.
            DocumentRoot.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(440) });
            Place(Left_Grid, 1, 0);
            Place(Right_Grid, 1, 1);

            Rows(Right_Grid, GridLength.Auto, new GridLength(1, GridUnitType.Star));
            Place(Dialogues_will_fit_here, 1, 0);
            // The frame is shown without its back and forward bar, whatever it navigates to.
            displayFrame.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
            Place(Part_Line1, 1, 0);
            Part_Line1.Width = 1;
            Part_Line1.HorizontalAlignment = HorizontalAlignment.Left;
            // The brush is read once here as a value, not as a resource reference.
            Part_Line1.Fill = SystemColors.ControlDarkBrush;
            Highlight1.Visibility = Visibility.Collapsed;
            Highlight.Visibility = Visibility.Collapsed;
            // Type's rows are all Auto, so the strip is only as tall as its contents.
            Rows(Type, GridLength.Auto, GridLength.Auto, GridLength.Auto);
            Place(Separator, 1, 0);
            Place(Grid, 2, 0);
            StackPanel.Orientation = Orientation.Horizontal;
            btnDisc.Content = "Disc";
            btnFile.Content = "File";
            btnDevice_Media.Content = "Device";
            // Three buttons of 142 take 426 units, leaving 14 of the 440-unit column.
            btnDisc.Width = btnFile.Width = btnDevice_Media.Width = 142;
            btnDisc.Height = btnFile.Height = btnDevice_Media.Height = 40;
            // Column 0 is Auto and sized to the "Format:" label. Column 1 is star-sized, so the
            // combo fills the rest.
            Grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            Grid.ColumnDefinitions.Add(new ColumnDefinition());
            Type1.Text = "Format:";
            Type1.VerticalAlignment = VerticalAlignment.Center;
            Type1.Margin = new Thickness(6);
            Place(CboOutPutType, 0, 1);
            CboOutPutType.Margin = new Thickness(6);
            CboOutPutType.ItemTemplateSelector = new MainUIUitility.OutPutItemDataTemplateSelectors();
            CboOutPutType.ItemContainerStyleSelector = new MainUIUitility.OutPutItemContainerStyleSelector();

            // Two star rows share the height equally at first, with the splitter's Auto row
            // between them.
            Rows(Left_Grid, new GridLength(1, GridUnitType.Star), GridLength.Auto, new GridLength(1, GridUnitType.Star));
            Place(GridSplitter, 1, 0);
            Place(Images, 2, 0);
            GridSplitter.Height = 5;
            GridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;
            // Rows makes the splitter resize the rows above and below it, not columns.
            GridSplitter.ResizeDirection = GridResizeDirection.Rows;
            foreach (Grid area in new Grid[] { Movies, Images })
            {
                // Both areas get an Auto header row 0 and a star content row 1.
                Rows(area, GridLength.Auto, new GridLength(1, GridUnitType.Star));
            }
            Place(MovieScrollViewer, 1, 0);
            Place(ImageScrollViewer, 1, 0);
            // PhotoDisable, Frame, TextBlock and btnAdd all share row 1 with the scroll viewer.
            // Their drawing order follows the Children.Add order above.
            Place(PhotoDisable, 1, 0);
            Place(Frame, 1, 0);
            Place(TextBlock, 1, 0);
            Place(btnAdd, 1, 0);
            Place(Part_Line, 1, 0);
            Part_Line.Height = 1;
            Part_Line.VerticalAlignment = VerticalAlignment.Top;
            Part_Line.Fill = SystemColors.ControlDarkBrush;
            PartLine2.Visibility = Visibility.Collapsed;
            // Transparent rather than no fill, which keeps the rectangle hit-testable so drops on
            // it register.
            PhotoDisable.Fill = Brushes.Transparent;
            Frame.Visibility = Visibility.Collapsed;
            TextBlock.Visibility = Visibility.Collapsed;
            btnAdd.Content = "Add Files...";
            btnAdd.HorizontalAlignment = HorizontalAlignment.Right;
            btnAdd.VerticalAlignment = VerticalAlignment.Bottom;
            btnAdd.Margin = new Thickness(8);
            // The four header bars, two in each list header, get the same system control brush.
            foreach (Rectangle bar in new Rectangle[] { Menu_Grade_2, Menu_Grade, Menu_Grade1_2, Menu_Grade1 })
            {
                bar.Fill = SystemColors.ControlBrush;
            }
            Menu_Line.Height = Menu_Line1.Height = 1;
            Menu_Line.VerticalAlignment = Menu_Line1.VerticalAlignment = VerticalAlignment.Bottom;
            Menu_Line.Fill = Menu_Line1.Fill = SystemColors.ControlDarkBrush;
            Movie.Margin = Image.Margin = new Thickness(6);
            Movie.VerticalAlignment = Image.VerticalAlignment = VerticalAlignment.Center;
            txtblkVideoAdd.Text = "Drag videos here, or use Add Files.";
            txtblkImageAdd.Text = "Drag photos here, or use Add Files.";
            txtblkVideoAdd.HorizontalAlignment = txtblkImageAdd.HorizontalAlignment = HorizontalAlignment.Center;
            txtblkVideoAdd.VerticalAlignment = txtblkImageAdd.VerticalAlignment = VerticalAlignment.Center;
            Buttons_Stack.Orientation = Buttons_Stack2.Orientation = Orientation.Horizontal;
            Buttons_Stack.HorizontalAlignment = Buttons_Stack2.HorizontalAlignment = HorizontalAlignment.Right;
            Animation.Content = "Loading...";
            // Hidden reserves the label's width in Buttons_Stack; Collapsed would not.
            Animation.Visibility = Visibility.Hidden;
            btnVideoDelete.ToolTip = btnThumnailDelete.ToolTip = "Delete";
            btnVideoPlay.ToolTip = "Preview";
            btnVideoEdit.Content = "Cut Edit";
            // Only the icon buttons get a minimum width of 24. btnVideoEdit has a text caption and
            // sizes to it.
            foreach (Button button in new Button[] { btnVideoDelete, btnVideoPlay, btnThumnailDelete })
            {
                button.MinWidth = 24;
            }
            // Grid here resolves to the static Grid.SetRow. The menu spans both columns of row 0.
            Grid.SetRow(m_Menu, 0);
            Grid.SetColumnSpan(m_Menu, 2);
            // Runs after both list views exist, because it sets their templates, container styles
            // and items panel.
            InitializeItemTemplates();
            #endregion

            // Content is assigned last, after the whole tree and its handlers are in place.
            DocumentRoot.Children.Add(m_Menu);
            DocumentRoot.Children.Add(Right_Grid);
            // The right and left areas sit in different columns, so their order here does not
            // change what is drawn.
            DocumentRoot.Children.Add(Left_Grid);
            this.Content = DocumentRoot;
        }

        /// <summary>
        /// The list item templates (with the handlers for scene marks, expand and the context
        /// menus) and the keyed templates and styles that the output combo's selectors look up.
        /// </summary>
        private void InitializeItemTemplates()
        {
            // Scene (JALNOTIADivision) row: mark check box and thumbnail; the context menu's
            // checkable item marks the scene too.
            FrameworkElementFactory scene = new FrameworkElementFactory(typeof(StackPanel));
            // Each generated scene row is a horizontal strip: the check box first, then the
            // thumbnail.
            scene.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            ContextMenu sceneMenu = new ContextMenu();
            // A ContextMenu is an ItemsControl, so NewMenuItem can append to it as it does to a
            // menu.
            MenuItem sceneMark = NewMenuItem(sceneMenu, On_ThumbnailMenuClick, "_Use This Scene");
            sceneMark.IsCheckable = true;
            sceneMark.SetBinding(MenuItem.IsCheckedProperty, new Binding("IsMarked") { Mode = BindingMode.TwoWay });
            // Every scene row gets this same ContextMenu instance. On opening, the menu takes its
            // DataContext from the row it opens on, so the IsMarked binding follows that row's
            // scene.
            scene.SetValue(FrameworkElement.ContextMenuProperty, sceneMenu);
            FrameworkElementFactory mark = new FrameworkElementFactory(typeof(CheckBox));
            // The check box and the menu item both bind IsMarked two-way, so either one writes the
            // same property on the scene.
            mark.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsMarked") { Mode = BindingMode.TwoWay });
            mark.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            // A CheckBox flips IsChecked before raising Click, so On_ThumbnailClick sees the new
            // state.
            mark.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(On_ThumbnailClick));
            scene.AppendChild(mark);
            scene.AppendChild(Thumbnail("Source"));
            // An ItemsControl wraps each item in a ContentPresenter, so the style targets that
            // type. The left margin of 24 indents scenes under their video.
            Style subitem = new Style(typeof(ContentPresenter));
            subitem.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(24, 1, 0, 1)));
            // The key lives in the window's resources. ItemStyleSelector's FindResource starts at
            // the scenes' ItemsControl and walks up to the window to find it.
            this.Resources["subitem"] = subitem;

            // Video (JALNOTIAVideoInfo) row: expander, thumbnail and name, then its scenes while
            // expanded. Context menu positions as On_VideoContextMenuOpening reads them.
            FrameworkElementFactory video = new FrameworkElementFactory(typeof(StackPanel));
            // Item positions are 0 Preview, 1 Cut Edit, 2 separator, 3 Properties, 4 separator and
            // 5 Delete.
            ContextMenu videoMenu = new ContextMenu();
            NewMenuItem(videoMenu, OnPreview, "Pre_view");
            NewMenuItem(videoMenu, OnEditorShow, "_Cut Edit...");
            videoMenu.Items.Add(new Separator());
            NewMenuItem(videoMenu, OnPropertyView, "P_roperties");
            videoMenu.Items.Add(new Separator());
            NewMenuItem(videoMenu, On_VideoDel, "De_lete");
            video.SetValue(FrameworkElement.ContextMenuProperty, videoMenu);
            // Opening and closing events of the shared menu are caught on the row's panel, so the
            // handlers run for the row the menu belongs to.
            video.AddHandler(FrameworkElement.ContextMenuOpeningEvent, new ContextMenuEventHandler(On_VideoContextMenuOpening));
            video.AddHandler(FrameworkElement.ContextMenuClosingEvent, new ContextMenuEventHandler(On_VideoContextMenuClosing));
            video.AddHandler(UIElement.MouseRightButtonDownEvent, new MouseButtonEventHandler(On_VideoMouseRightButtonDown));
            video.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(On_VideoMouseLeftButtonUp));
            FrameworkElementFactory line = new FrameworkElementFactory(typeof(StackPanel));
            line.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            FrameworkElementFactory expander = new FrameworkElementFactory(typeof(ToggleButton));
            // The content stays "+" in both states. Only the checked look of the toggle shows
            // expansion.
            expander.SetValue(ContentControl.ContentProperty, "+");
            expander.SetValue(FrameworkElement.WidthProperty, 18.0);
            expander.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            // OneWay, so a click never writes IsExpand through this binding. The scenes'
            // visibility follows IsExpand, not the button.
            expander.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsExpand") { Mode = BindingMode.OneWay });
            expander.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnExpanderClick));
            line.AppendChild(expander);
            line.AppendChild(Thumbnail("Source"));
            line.AppendChild(Text("Name"));
            video.AppendChild(line);
            // The scenes list binds to the DivisionCellection property of each video item.
            FrameworkElementFactory scenes = new FrameworkElementFactory(typeof(ItemsControl));
            scenes.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DivisionCellection"));
            // BooleanToVisibilityConverter maps true to Visible and false to Collapsed, so
            // collapsed videos take no space for their scenes.
            scenes.SetBinding(UIElement.VisibilityProperty, new Binding("IsExpand") { Converter = new BooleanToVisibilityConverter() });
            scenes.SetValue(ItemsControl.ItemTemplateProperty, new DataTemplate() { VisualTree = scene });
            scenes.SetValue(ItemsControl.ItemContainerStyleSelectorProperty, new ItemStyleSelector());
            video.AppendChild(scenes);
            VideoListView.ItemTemplate = new DataTemplate() { VisualTree = video };
            VideoListView.ItemContainerStyle = SelectedBinding();
            // The style is still unsealed at this point, so a setter can be added. Selected is
            // raised on the item container each time it becomes selected.
            VideoListView.ItemContainerStyle.Setters.Add(new EventSetter(ListBoxItem.SelectedEvent, new RoutedEventHandler(OnVideoTeeViewPanelSelected)));

            // Photo (JALNOTIAImage) tile: the Grid serves On_ThumnailContextMenuOpening, the
            // StackPanel holds the menu (0 delete, 2 properties) for On_ImageContextMenuOpening.
            FrameworkElementFactory photo = new FrameworkElementFactory(typeof(Grid));
            // The outer Grid handles opening before the inner StackPanel's handler is reached, in
            // the order the event bubbles.
            photo.AddHandler(FrameworkElement.ContextMenuOpeningEvent, new ContextMenuEventHandler(On_ThumnailContextMenuOpening));
            FrameworkElementFactory tile = new FrameworkElementFactory(typeof(StackPanel));
            ContextMenu photoMenu = new ContextMenu();
            NewMenuItem(photoMenu, On_ThumnailDel, "De_lete");
            photoMenu.Items.Add(new Separator());
            NewMenuItem(photoMenu, OnPropertyView, "P_roperties");
            // One photo context menu instance serves every tile, with Delete at 0, a separator at
            // 1 and Properties at 2.
            tile.SetValue(FrameworkElement.ContextMenuProperty, photoMenu);
            tile.AddHandler(FrameworkElement.ContextMenuOpeningEvent, new ContextMenuEventHandler(On_ImageContextMenuOpening));
            tile.AddHandler(UIElement.MouseRightButtonDownEvent, new MouseButtonEventHandler(On_ImageMouseRightButtonDown));
            tile.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(On_ImageMouseLeftButtonUp));
            tile.AppendChild(Thumbnail("ThumbImage"));
            tile.AppendChild(Text("Name"));
            photo.AppendChild(tile);
            PhotoListView.ItemTemplate = new DataTemplate() { VisualTree = photo };
            PhotoListView.ItemContainerStyle = SelectedBinding();
            FrameworkElementFactory wrap = new FrameworkElementFactory(typeof(WrapPanel));
            // A WrapPanel lays tiles left to right and starts a new line when the width runs out.
            PhotoListView.ItemsPanel = new ItemsPanelTemplate(wrap);
            // With horizontal scrolling disabled, the list's own scroll viewer gives the WrapPanel
            // a finite width, so tiles wrap rather than stretch into one row.
            ScrollViewer.SetHorizontalScrollBarVisibility(PhotoListView, ScrollBarVisibility.Disabled);

            // Output combo rows (OutPutItemDataTemplateSelectors / OutPutItemContainerStyleSelector).
            this.Resources["MenuHeaderDisc"] = this.Resources["MenuHeaderFile"] = OutPutTemplate(null);
            this.Resources["MenuItemDisc"] = this.Resources["MenuItemFile"] = this.Resources["MenuItemDevice"] = OutPutTemplate(null);
            // Each category's help row passes its own click handler, so the "?" button opens that
            // category's help.
            this.Resources["MenuHelpDisc"] = OutPutTemplate(ShowDiscHelp_Click);
            this.Resources["MenuHelpFile"] = OutPutTemplate(ShowFileHelp_Click);
            this.Resources["MenuHelpDevice"] = OutPutTemplate(ShowDeviceHelp_Click);
            Style header = new Style(typeof(ComboBoxItem));
            // Headers are bold on the control background, which sets them apart from the padded
            // format rows.
            header.Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            header.Setters.Add(new Setter(Control.BackgroundProperty, SystemColors.ControlBrush));
            // A header is no format: the mouse cannot pick it (OnSelectChanged steps over it only for keys).
            header.Setters.Add(new Setter(UIElement.IsHitTestVisibleProperty, false));
            this.Resources["MenuHeaderDiscStyle"] = this.Resources["MenuHeaderFileStyle"] = header;
            // Format rows get a left padding of 16, which indents them under their header.
            Style item = new Style(typeof(ComboBoxItem));
            item.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(16, 2, 2, 2)));
            // The three item keys share one style instance.
            this.Resources["MenuItemDiscStyle"] = this.Resources["MenuItemFileStyle"] = this.Resources["MenuItemDeviceStyle"] = item;
            Style help = new Style(typeof(ComboBoxItem));
            help.Setters.Add(new Setter(Control.ForegroundProperty, SystemColors.GrayTextBrush));
            // Help rows use the gray text brush so they read as secondary.
            this.Resources["MenuHelpStyle"] = help;
        }

        /// <summary>
        /// Every thumbnail is 48 by 36 with a 2-unit margin, taking a 52 by 40 slot, and binds
        /// Source to the given property of the item.
        /// </summary>
        private static FrameworkElementFactory Thumbnail(string path)
        {
            FrameworkElementFactory image = new FrameworkElementFactory(typeof(System.Windows.Controls.Image));
            image.SetBinding(System.Windows.Controls.Image.SourceProperty, new Binding(path));
            image.SetValue(FrameworkElement.WidthProperty, 48.0);
            image.SetValue(FrameworkElement.HeightProperty, 36.0);
            image.SetValue(FrameworkElement.MarginProperty, new Thickness(2));
            return image;
        }

        /// <summary>
        /// Binds the text to the named property of the item and keeps 4 units of space on the left
        /// and right.
        /// </summary>
        private static FrameworkElementFactory Text(string path)
        {
            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding(path));
            text.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            text.SetValue(FrameworkElement.MarginProperty, new Thickness(4, 0, 4, 0));
            return text;
        }

        /// <summary>
        /// Each call returns a new style. The EventSetter added for the video list therefore does
        /// not reach the photo list.
        /// </summary>
        private static Style SelectedBinding()
        {
            Style style = new Style(typeof(ListViewItem));
            style.Setters.Add(new Setter(ListBoxItem.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay }));
            return style;
        }

        /// <summary>
        /// An output row shows ItemContent; a help row adds a button that opens the help topic.
        /// </summary>
        private static DataTemplate OutPutTemplate(RoutedEventHandler help)
        {
            FrameworkElementFactory row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            // With no handler, the row holds only the text and no button is created.
            if (help != null)
            {
                FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
                button.SetValue(ContentControl.ContentProperty, "?");
                button.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 4, 0));
                // The handler is attached through the factory, so every row built from this
                // template gets it.
                button.AddHandler(ButtonBase.ClickEvent, help);
                row.AppendChild(button);
            }
            row.AppendChild(Text("ItemContent"));
            return new DataTemplate() { VisualTree = row };
        }

        /// <summary>
        /// Appends rows in argument order, so the first height is row 0. Calling it again on the
        /// same grid adds more rows after those already present.
        /// </summary>
        private static void Rows(Grid grid, params GridLength[] heights)
        {
            foreach (GridLength height in heights)
            {
                grid.RowDefinitions.Add(new RowDefinition() { Height = height });
            }
        }

        /// <summary>
        /// Sets both attached properties. An element that never goes through this keeps row 0 and
        /// column 0.
        /// </summary>
        private static void Place(UIElement element, int row, int column)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
        }

        /// <summary>
        /// Items are appended to the parent, so the order of calls is the order shown. A null click
        /// handler is allowed and adds no handler. The item is returned so callers can keep it in a
        /// field.
        /// </summary>
        private static MenuItem NewMenuItem(ItemsControl parent, RoutedEventHandler click, string header, string name = "")
        {
            MenuItem item = new MenuItem();
            // OnOutputFormat and OnDropDownClosed tell the format items and their submenus apart
            // by Name.
            item.Header = header;
            // The Name setter rejects text that is not a valid identifier. The default empty
            // string is accepted and gives the item no name.
            item.Name = name;
            if (click != null)
            {
                item.Click += click;
            }
            // Appending last means the item is fully set up before it joins the parent's Items.
            parent.Items.Add(item);
            return item;
        }
        #endregion

    }


    #region 区分WrapPanel中招子项得重载

    /// <summary>
    /// 区分WrapPanel中招子项得重载   类
    /// </summary>
    public class ItemStyleSelector : StyleSelector
    {
        /// <summary>
        /// 选择样式方法
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Null from any path lets WPF apply the container's default style.
            try
            {
                // Returns the ItemsControl that generated the container, or null when the
                // container is not an item container.
                ItemsControl itemsControl = ItemsControl.ItemsControlFromItemContainer(container);
                //加载子文件夹处理方法
                if (item != null && itemsControl != null)
                {
                    // Only JALNOTIADivision items get the "subitem" style; every other item gets null.
                    if (item is JALNOTIADivision)
                    {
                        // FindResource throws when the key is not found, and the catch below turns
                        // that into null. The as cast also yields null if the key holds something
                        // other than a Style.
                        return itemsControl.FindResource("subitem") as System.Windows.Style;
                    }
                    return null;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
    }

    #endregion

    #region 光驱的相关信息
    /// <summary>
    /// 光驱的相关信息
    /// </summary>
    public class DiscDriverInfo
    {
        /// <summary>
        /// Holds one drive's media state. The setters store values without checks.
        /// </summary>
        public ExporterWrapper.MediaStatus NewMediaStatus
        {
            get { return m_newMediaStatus; }
            set { m_newMediaStatus = value; }
        }

        /// <summary>
        /// Capacity and used space are separate values, and nothing here keeps used space at or
        /// below capacity.
        /// </summary>
        public ulong MediaMaxCapacity
        {
            get { return m_MediaMaxCapacity; }
            set { m_MediaMaxCapacity = value; }
        }

        public ulong MediaUsedSpace
        {
            get { return m_MediaUsedSpace; }
            set { m_MediaUsedSpace = value; }
        }

        /// <summary>
        /// Unchecked, so zero or negative scales are stored as given.
        /// </summary>
        public double Scale
        {
            get { return m_Scale; }
            set { m_Scale = value; }
        }

        /// <summary>
        /// Until set, status is StatusUnknown, Scale 1.0 and both sizes 0. The sizes are ulong, so
        /// they can never be negative.
        /// </summary>
        ExporterWrapper.MediaStatus m_newMediaStatus = MediaStatus.MS_UNKNOWN;
        double m_Scale = 1.0;
        ulong m_MediaMaxCapacity;
        ulong m_MediaUsedSpace;

    }
    #endregion

}
