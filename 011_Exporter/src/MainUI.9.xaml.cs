using System;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using System.Threading;
using System.Windows.Input;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Media.Animation;
using System.Resources;
using Exporter.MainUICollection;
using Exporter.ConfigManager;
using ExporterWrapper;
using Exporter.FileExportCollections;
using Exporter.MainUIUitility;
using Exporter.ExporterLogFile;
using System.Windows.Shell;
using Exporter.FileExportCollections.DlgtEventArgsBuilder;
using LanguManage = EDSDK.LocalManager.LanguageManager;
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
        internal static string m_WhichUI = string.Empty;

        /// <summary>
        /// These commands are static, so any element can name the same instance. They reach their
        /// handlers only through the CommandBindings added in InitializeLayout.
        /// </summary>
        public static RoutedCommand ProjectFileNewCommand  = new RoutedCommand() ;

        public static RoutedCommand ProjectFileOpenCommand = new RoutedCommand();

        public static RoutedCommand ProjectFileSaveCommand = new RoutedCommand();

        public static RoutedCommand VideoDelCommand = new RoutedCommand();

        public static RoutedCommand VideoSelecAllCommand = new RoutedCommand();

        public static RoutedCommand HelpCommand = new RoutedCommand();
        private static bool s_IsUseHardEncode;
        /// <summary>
        /// Static, so every MainUI instance and any other code that uses it share this one lock.
        /// </summary>
        public static ReaderWriterLock rwlock = new System.Threading.ReaderWriterLock();

        #endregion

        #region 事件
        /// <summary>
        /// Each constructor sets only its own field and leaves the other at its default. An
        /// instance built from a type string has m_selectIndex 0, and one built from an index has
        /// type null, so a handler must know which constructor was used.
        /// </summary>
        public class ExporterEventArgs : System.EventArgs
        {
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
        public class AspectRatioChangeEventArgs : System.EventArgs
        {
            public int m_AspectRatio;
            public AspectRatioChangeEventArgs(int AspectRatio)
            {
                m_AspectRatio = AspectRatio;
            }
        }
        public class ExporterMatrialEventArgs : System.EventArgs
        {
            public bool m_isCanAdd;

            public ExporterMatrialEventArgs(bool isCanAdd)
            {
                m_isCanAdd = isCanAdd;
            }
        }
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
            Idle,
        }

        /// <summary>
        /// Both values are fixed at construction. The array is stored and returned as given, not
        /// copied, so a caller can still change its elements; null is accepted without a check.
        /// </summary>
        public class FileData
        {
            private bool m_isStart;

            public bool IsStart
            {
                get { return m_isStart; }
            }

            private string[] m_fileString;


            public string[] FileString
            {
                get { return m_fileString; }
            }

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
        public delegate void AspectRatioChangeEventHandler(Object sender, AspectRatioChangeEventArgs e);
        public delegate void ExproterMaterialHandler(Object sender ,ExporterMatrialEventArgs e);
        public delegate void delegateChangeVideoMode(bool isNTSC);
        public delegate void ExportButtonEnableHandlder(Object sender, ExportButtonEnableEventArgs e);

        //通知系统盘符变化自定义事件委托声明
        public new delegate void DriverChangeHandler(object sender, EventArgs e);
        public delegate void delegateGetDriverList(object sender, EventArgs e);
        
        //光盘操作时的委托声明
        private delegate void DelDiskInsert(sbyte driver);
        private delegate void DelDiskEject(sbyte driver);
        private delegate void DelDestroyAuthoringServer();
        private delegate void DelBreakAuthoring();
        private delegate void DelEject();
        private delegate void DelSetMetadata();
        private delegate void UpdateInitialDiscExporterWrapperAgain();
        private delegate void UpdateSetDiscRushMark();

        //委托如下，因所有的消息体窗体都是在异步线程中信号被唤醒所以需要异步显示

        private delegate void DelegateAddImageFile(MaterialImageInfo imageInfo, FileInfo f);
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
            DiskInsert(driver);
        }

        void IDeviceChangeNotifyRef.DiskEject(sbyte driver)
        {
            DiskEject(driver);
        }

        void IDeviceChangeNotifyRef.DeviceAdded(sbyte driver)
        {
            DeviceAdded(driver);
        }

        void IDeviceChangeNotifyRef.DeviceRemoved(sbyte driver)
        {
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
            this.Loaded += On_Loaded;
            this.Closing += On_Closing;
            this.Activated += On_Activated;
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
            _OnLoaded.Storyboard = new Storyboard();
            EventTrigger loadedTrigger = new EventTrigger(FrameworkElement.LoadedEvent);
            loadedTrigger.Actions.Add(_OnLoaded);
            this.Triggers.Add(loadedTrigger);

            DocumentRoot = new Grid();

            #region 菜单
            m_Menu = new Menu();

            MenuItem fileMenu = new MenuItem();
            m_Menu.Items.Add(fileMenu);
            menuNewProjectFile = NewMenuItem(fileMenu, OnNewProjectFile);
            menuOpenProjectFile = NewMenuItem(fileMenu, OnFileOpen);
            menuSave = NewMenuItem(fileMenu, OnFileSave);
            menuSaveas = NewMenuItem(fileMenu, OnFileSaveAs);
            menuFileAdd = NewMenuItem(fileMenu, OnFileAdd);
            menuOutPut = NewMenuItem(fileMenu, OnOutputStart);
            menuPreview = NewMenuItem(fileMenu, OnPreview);
            menuProperty = NewMenuItem(fileMenu, OnPropertyView);
            menuNTSC = NewMenuItem(fileMenu, OnMessageNTSC);
            menuPAL = NewMenuItem(fileMenu, OnMessagePAL);
            // These two items are not kept in fields, so no other code can reach them by name.
            NewMenuItem(fileMenu, OnMidShow);
            menuDiscSetting = NewMenuItem(fileMenu, OnDiscSettingShow);
            hardEncode = NewMenuItem(fileMenu, OnHardEncode);
            NewMenuItem(fileMenu, OnExit);

            MenuItem editMenu = new MenuItem();
            m_Menu.Items.Add(editMenu);
            menuEdit = NewMenuItem(editMenu, OnEditorShow);
            menuArrowUP = NewMenuItem(editMenu, On_ArrowUP);
            menuArrowDown = NewMenuItem(editMenu, On_ArrowDown);
            menuDelete = NewMenuItem(editMenu, OnDelete);
            menuSelectAll = NewMenuItem(editMenu, OnSelectAll);

            MenuItem outputMenu = new MenuItem();
            m_Menu.Items.Add(outputMenu);
            // Null handlers make these items plain submenu parents. Clicking one only opens its
            // children.
            menuDisc = NewMenuItem(outputMenu, null);
            // Every format item shares OnOutputFormat, so that handler must tell them apart by
            // sender.
            DVDVIDEO = NewMenuItem(menuDisc, OnOutputFormat);
            DVDVR = NewMenuItem(menuDisc, OnOutputFormat);
            BDJAVA = NewMenuItem(menuDisc, OnOutputFormat);
            BDMV = NewMenuItem(menuDisc, OnOutputFormat);
            BD = NewMenuItem(menuDisc, OnOutputFormat);
            // A Separator is not a MenuItem, so it is added directly rather than through
            // NewMenuItem.
            CtoD = new Separator();
            menuDisc.Items.Add(CtoD);
            CLICKTODVD = NewMenuItem(menuDisc, OnOutputFormat);

            menuFile = NewMenuItem(outputMenu, null);
            MPEG1 = NewMenuItem(menuFile, OnOutputFormat);
            MPEG2 = NewMenuItem(menuFile, OnOutputFormat);
            MPEG4 = NewMenuItem(menuFile, OnOutputFormat);
            DVAVI = NewMenuItem(menuFile, OnOutputFormat);
            MICROMV = NewMenuItem(menuFile, OnOutputFormat);
            HDV = NewMenuItem(menuFile, OnOutputFormat);
            AVCHD = NewMenuItem(menuFile, OnOutputFormat);
            DVSEP = new Separator();
            menuFile.Items.Add(DVSEP);
            DVGATE = NewMenuItem(menuFile, OnOutputFormat);

            menuDevice = NewMenuItem(outputMenu, null);
            PSP = NewMenuItem(menuDevice, OnOutputFormat);
            MEMORYSTICK = NewMenuItem(menuDevice, OnOutputFormat);
            MYLO = NewMenuItem(menuDevice, OnOutputFormat);

            MenuItem helpMenu = new MenuItem();
            m_Menu.Items.Add(helpMenu);
            mnuShowHelpFile = NewMenuItem(helpMenu, mnuShowHelpFile_Click);
            mnuShowAbout = NewMenuItem(helpMenu, mnuShowAbout_Click);
            #endregion

            #region 右侧区域
            Right_Grid = new Grid();
            Part_Line1 = new Rectangle();
            Dialogues_will_fit_here = new Grid();
            displayFrame = new Frame();
            Dialogues_will_fit_here.Children.Add(displayFrame);
            Highlight1 = new Rectangle();

            Type = new Grid();
            Highlight = new Rectangle();
            Separator = new Separator();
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
            btnDisc.Click += On_Click;
            btnFile = new System.Windows.Controls.Primitives.ToggleButton();
            btnFile.Click += On_Click;
            btnDevice_Media = new System.Windows.Controls.Primitives.ToggleButton();
            btnDevice_Media.Click += On_Click;
            StackPanel.Children.Add(btnDisc);
            StackPanel.Children.Add(btnFile);
            StackPanel.Children.Add(btnDevice_Media);

            Type.Children.Add(Highlight);
            Type.Children.Add(Separator);
            Type.Children.Add(Grid);
            Type.Children.Add(StackPanel);

            Right_Grid.Children.Add(Part_Line1);
            Right_Grid.Children.Add(Dialogues_will_fit_here);
            Right_Grid.Children.Add(Highlight1);
            Right_Grid.Children.Add(Type);
            #endregion

            #region 左侧区域
            Left_Grid = new Grid();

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
            btnVideoDelete.Click += On_VideoDel;
            icon_delete_png = new System.Windows.Controls.Image();
            // An Image can have only one parent, so each button gets its own Image instance.
            btnVideoDelete.Content = icon_delete_png;
            btnVideoPlay = new Button();
            btnVideoPlay.Click += OnPreview;
            icon_ctrl_play_png = new System.Windows.Controls.Image();
            btnVideoPlay.Content = icon_ctrl_play_png;
            btnVideoEdit = new Button();
            btnVideoEdit.Click += OnEditorShow;
            Buttons_Stack.Children.Add(Animation);
            Buttons_Stack.Children.Add(btnVideoDelete);
            Buttons_Stack.Children.Add(btnVideoPlay);
            Buttons_Stack.Children.Add(btnVideoEdit);
            txtblkVideoAdd = new TextBlock();
            Movie_Menu.Children.Add(Menu_Grade_2);
            Movie_Menu.Children.Add(Menu_Line);
            Movie_Menu.Children.Add(Menu_Grade);
            Movie_Menu.Children.Add(Movie);
            Movie_Menu.Children.Add(Buttons_Stack);
            Movie_Menu.Children.Add(txtblkVideoAdd);

            MovieScrollViewer = new DragDropScrollViewer();
            VideoListView = new ListView();
            VideoListView.GotFocus += OnVideoListFocus;
            VideoListView.SelectionChanged += OnVideoListItemSelected;
            VideoListView.MouseDoubleClick += On_MouseDoubleClick;
            VideoListView.KeyDown += On_KeyDown;
            MovieScrollViewer.Content = VideoListView;

            Movies.Children.Add(Part_Line);
            Movies.Children.Add(Movie_Menu);
            Movies.Children.Add(MovieScrollViewer);

            GridSplitter = new GridSplitter();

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
            Image = new TextBlock();
            Buttons_Stack2 = new StackPanel();
            btnThumnailDelete = new Button();
            btnThumnailDelete.Click += On_ThumnailDel;
            icon_delete_png1 = new System.Windows.Controls.Image();
            btnThumnailDelete.Content = icon_delete_png1;
            // Adding an item does not select it. On_Sort therefore runs only when a selection is
            // made later.
            cboArrange = new ComboBox();
            cboArrange.SelectionChanged += On_Sort;
            cboItemMAX = new ComboBoxItem();
            cboArrange.Items.Add(cboItemMAX);
            Buttons_Stack2.Children.Add(btnThumnailDelete);
            Buttons_Stack2.Children.Add(cboArrange);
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
            PhotoListView.AllowDrop = true;
            PhotoListView.GotFocus += OnPhotoListFocus;
            PhotoListView.SelectionChanged += OnPhotoListItemSelected;
            PhotoListView.Drop += On_FileDrop;
            PhotoListView.DragOver += On_FileDragOver;
            // The Preview event tunnels, so this handler sees a right click before the list items
            // do.
            PhotoListView.PreviewMouseRightButtonDown += On_PhotoListViewPreviewMouseRightButtonDown;
            ImageScrollViewer.Content = PhotoListView;

            Frame = new Rectangle();
            TextBlock = new TextBlock();
            btnAdd = new Button();
            btnAdd.Click += OnFileAdd;

            Images.Children.Add(PhotoDisable);
            Images.Children.Add(Images_Menu);
            Images.Children.Add(ImageScrollViewer);
            Images.Children.Add(Frame);
            Images.Children.Add(TextBlock);
            Images.Children.Add(btnAdd);

            Left_Grid.Children.Add(Movies);
            Left_Grid.Children.Add(GridSplitter);
            Left_Grid.Children.Add(Images);
            #endregion

            // Content is assigned last, after the whole tree and its handlers are in place.
            DocumentRoot.Children.Add(m_Menu);
            DocumentRoot.Children.Add(Right_Grid);
            DocumentRoot.Children.Add(Left_Grid);
            this.Content = DocumentRoot;
        }

        /// <summary>
        /// Items are appended to the parent, so the order of calls is the order shown. A null click
        /// handler is allowed and adds no handler. The item is returned so callers can keep it in a
        /// field.
        /// </summary>
        private static MenuItem NewMenuItem(ItemsControl parent, RoutedEventHandler click)
        {
            MenuItem item = new MenuItem();
            if (click != null)
            {
                item.Click += click;
            }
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

        public double Scale
        {
            get { return m_Scale; }
            set { m_Scale = value; }
        }

        /// <summary>
        /// Until set, status is StatusUnknown, Scale 1.0 and both sizes 0. The sizes are ulong, so
        /// they can never be negative.
        /// </summary>
        ExporterWrapper.MediaStatus m_newMediaStatus = MediaStatus.StatusUnknown;
        double m_Scale = 1.0;
        ulong m_MediaMaxCapacity;
        ulong m_MediaUsedSpace;

    }
    #endregion

}
