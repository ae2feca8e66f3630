/*
 * Runs a WPF editor window that splits one video into scenes at chosen start frames. The user
 * marks which scenes to keep, previews either the whole video or only the marked scenes, and on OK
 * the scene list is written back into the MediaMessage the window was given. Each scene lives in
 * four aligned places: the frame collection, an area on canvasDivisionArea, a Line on
 * canvasDivisionLine and a frame control on canvasDivisionFrame, so every edit path updates all
 * four. Edits go through a CommandManager for undo and redo, and native playback and volume
 * callbacks reach the controls through the dispatcher or the host callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using ExporterWrapper;
using System.Collections.Generic;
using System.Threading;
using VistaFileOpenDialog;
using System.Drawing.Imaging;
using EditorDll.EditorCollections;
using EditorDll.EventHandler;
using Exporter;
using System.Runtime.InteropServices;
using OnimushaUICommon;
using System.Text;
using System.Timers;
using System.Windows.Threading;
using MessageBox = OnimushaUICommon.MessageBox;
using Path = System.IO.Path;
using CommandManager = EditorDll.EditorCollections.CommandManager;

namespace EditorDll
{
    /// <summary>
    /// EditorUI.xaml 的交互逻辑
    /// </summary>
    public partial class EditorUI : Window, IVolumeCallback
    {
        /// <summary>
        /// for screen saver
        /// </summary>
        bool isScreenSaverActive;
        /// <summary>
        /// GetDoubleClickTime and GetTickCount work together in OnDivSliderMouseLDown. A press that
        /// comes within the system double-click interval of the previous accepted press is ignored,
        /// so the second click of a double click does not move the slider again.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetDoubleClickTime();
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern int GetTickCount();
        /// <summary>
        /// Action codes for the SystemParametersInfo imports declared near the end of the class.
        /// DisableScreenSaver reads the current screen saver flag with the first code and clears it
        /// with the second. RestoreScreenSaver writes the saved flag back with the second.
        /// </summary>
        private const uint SPI_GETSCREENSAVEACTIVE = 16;
        private const uint SPI_SETSCREENSAVEACTIVE = 17;
        #region 属性
        /// <summary>
        /// Set by OnSendDivisionFram whenever a frame raises SendDivisionFrameEvent. RemoveDivision
        /// and OnCheckBox_Click use its FrameNo to EndFrameNo range to decide whether the preview
        /// position sits inside the scene being removed or unmarked.
        /// </summary>
        JALNOTIADivisionFrame m_divCurrent = null;
        /// <summary>
        /// True while the left button is held on either slider track after a press that was
        /// accepted. While it is set, OnPlayPosChanged returns early and the progress callback
        /// leaves sliderPlay alone. The mouse-up handlers clear it and push the final position to
        /// the player once.
        /// </summary>
        bool m_bMouseLDownOnSliderPlay = false;
        /// <summary>
        /// Tick count of the last accepted press on the division slider. It is reset to zero when a
        /// press is swallowed as the second half of a double click, so a third quick press counts
        /// again.
        /// </summary>
        int m_DbClicktime = 0;
        /// <summary>
        /// Last screen X of the cursor, refreshed by the edit area mouse handlers.
        /// </summary>
        double m_CursorPosition = 0;
        /// <summary>
        /// Distance between the pointer and the dragged frame's left edge at drag start, in window
        /// coordinates with the scroll offset removed. OnDivisionFrameDragingHandler subtracts it
        /// to find where the frame's left edge would land.
        /// </summary>
        double offsetX = 0;
        /// <summary>
        /// Message ids compared by CallbackFuncImpl against the msgid the preview host passes to
        /// its callback. Only STARTED, PROGRESS, END and the two power manager ids change any
        /// state.
        /// </summary>
        private const uint M_NOTIFY = 0X0210;
        private const uint M_DRP_PREVIEW_NOTIFY_INITIALIZED = 0X0464;
        private const uint M_DRP_PREVIEW_NOTIFY_STARTED = 0X0465;
        private const uint M_DRP_PREVIEW_NOTIFY_PROGRESS = 0X0466;
        private const uint M_DRP_PREVIEW_NOTIFY_END = 0X0467;
        private const uint M_DRP_PREVIEW_NOTIFY_SEEK = 0X0468;
        private const uint M_DRP_PREVIEW_NOTIFY_ERROR = 0X0469;
        private const uint M_POWER_MANAGER_STOP_CURRENT = 0x046C;
        private const uint M_POWER_MANAGER_STOP_APPLICATION = 0x046D;
        /// <summary>
        /// Only formatted into the too-many-scenes message. The limit that AddDivision actually
        /// checks is m_Max_Division_Count.
        /// </summary>
        private const int MAX_DIVISION_COUNT = 499;
        /// <summary>
        /// Spacing of the time ruler labels in seconds. OnLoaded switches it to 12 for media longer
        /// than one hour at the current rate, and InitMark derives all ruler spacing from it.
        /// </summary>
        private int m_SecondsBetweenMarks = 6;
        /// <summary>
        /// Total length string of the marked scenes, shown to the left of the slash in
        /// TextBoxFrameTime during preview play.
        /// </summary>
        private string m_FrameCountWhenPreview = "0:00:00:00";
        private const int DBCLICK = 0x0203;
        private const int CLICK = 0x0201;
        private const int KEYDOWN = 0x0100;
        /// <summary>
        /// Ids accepted by ControlAllPlayButtonEnable. Several callers pass the literals 2 to 7
        /// instead, which map to BTN_PAUSE through BTN_STEP_FORWARD, so renumbering these constants
        /// also changes which buttons those calls affect.
        /// </summary>
        private const int BTN_PLAY = 1;
        private const int BTN_PAUSE = 2;
        private const int BTN_STOP = 3;
        private const int BTN_FAST_REVERSE = 4;
        private const int BTN_FAST_FORWARD = 5;
        private const int BTN_STEP_BACKWARD = 6;
        private const int BTN_STEP_FORWARD = 7;
        private const int BTN_PREVIEW_PLAY = 8;
        private const int SIZE = 5;
        /// <summary>
        /// Fraction of the volume slider's Maximum that a plain click adds in OnSoundValueChanged
        /// and OnMoveToRight. With Maximum 100 a click moves the value by 20.
        /// </summary>
        private static readonly double SLIDER_FORWARD_PERCENT = 0.2;
        /// <summary>
        /// Returned by Percent and never changed in this class. The zoom and resize handlers use
        /// their own local Percent variables instead.
        /// </summary>
        private double m_Percent = 1;
        /// <summary>
        /// Folder last used by OnCapturePicture. GetSaveDialog opens there, and falls back to the
        /// user's pictures folder while this is empty.
        /// </summary>
        private string m_baseDirectory = string.Empty;
        /// <summary>
        /// Prefix and suffix that GetHelpFileName joins with the UI culture name to locate the
        /// localized help file.
        /// </summary>
        private const string EXPORTER = "VCExporter.";
        private const string CHMFILE = ".chm";
        /// <summary>
        /// Win32 handle of this window, taken in OnLoaded and passed as the owner to the picture
        /// save dialog.
        /// </summary>
        private IntPtr myhandle = IntPtr.Zero;
        /// <summary>
        /// Maximum of sliderZoom. InitMark sets it to FrameNum divided by m_MinFrameCountOnView, so
        /// 90000 frames with 300 frames per view allow zooming up to 300.
        /// </summary>
        private int m_MaxZoom = 1000;
        /// <summary>
        /// Zoom level whose ruler labels are currently shown, and its step count. The zoom handler
        /// doubles or halves them as sliderZoom crosses powers of two.
        /// </summary>
        private int m_NowMarkShow = 1;
        private int m_NowMarkIndex = 1;
        /// <summary>
        /// Largest power of two reached by doubling while below m_MaxZoom, and the number of
        /// doublings plus one, both set by InitMark. At zoom 1, label i is visible only when i is a
        /// multiple of half of m_MaxMarkShow.
        /// </summary>
        private int m_MaxMarkShow = 1;
        private int m_MaxMarkIndex = 1;
        /// <summary>
        /// Upper bound for InitMark's label loop: FrameNum times 2 divided by
        /// m_MinFrameCountOnView.
        /// </summary>
        private int m_MaxMarkCount = 1;
        /// <summary>
        /// Frames per second. OnLoaded replaces it with framerate over framerate base when the base
        /// is non-zero, and every frame-to-time conversion in this class divides by it.
        /// </summary>
        private float m_PlayRate = 25.0f;
        /// <summary>
        /// Frames covered by one view and by one ruler step. InitMark recomputes both from
        /// m_PlayRate and m_SecondsBetweenMarks, for example 300 and 150 at 25 fps with 6 seconds.
        /// </summary>
        private int m_MinFrameCountOnView = 180;
        private int m_MinFrameCountBetweenMark = 90;
        /// <summary>
        /// Smallest allowed scene length in frames. OnLoaded sets it to the frame rate rounded up,
        /// so at 25 fps two scene starts must be at least 25 frames apart in AddDivision,
        /// UpdateModify and the modify dialog bounds.
        /// </summary>
        private int m_MinDivisionSpace = 30;
        /// <summary>
        /// List index remembered by OnListBoxSelectChanged. OnClickUndo uses it to pick which item
        /// to reselect after an undo.
        /// </summary>
        private int m_SelectedIndex = 1;
        private Brush brushButtonEnabled = Brushes.Black;
        private Brush brushButtonDisabled = Brushes.Gray;
        // The scene brushes are keyed resources of canvasRectAndLine in EditorUI.xaml.
        public Brush LineCheckedBrush { get { return (Brush)canvasRectAndLine.Resources["LineCheckedBrush"]; } }
        public Brush LineUnCheckedBrush { get { return (Brush)canvasRectAndLine.Resources["LineUnCheckedBrush"]; } }
        public Brush sDivisionMarkedBrush { get { return (Brush)canvasRectAndLine.Resources["sDivisionMarkedBrush"]; } }
        public Brush sDivisionUnMarkedBrush { get { return (Brush)canvasRectAndLine.Resources["sDivisionUnMarkedBrush"]; } }
        /// <summary>
        /// Tells OnPlayPosChanged whether a sliderPlay change came from the user. The progress
        /// callback clears it before moving the slider, so that change is not sent back to the
        /// player, and OnPlayPosChanged sets it true again afterwards.
        /// </summary>
        private bool m_PosChangeFromDrag = true;
        /// <summary>
        /// Playback state as shown by the buttons. m_MovieIsPlaying, m_PlayIsPaused and the fast
        /// flags track the player itself and are updated alongside it.
        /// </summary>
        private EditorPlayState m_PlayState = EditorPlayState.Stoped;
        /// <summary>
        /// Localized strings filled by GetResourses. The menu texts are copied into menus as scenes
        /// are created, and the message texts are shown in message boxes.
        /// </summary>
        private string m_SelectedArea = "";
        private string m_SoundDisable = "";
        private string m_SoundEnable = "";
        private string m_MenuFrameModify = "";
        private string m_MenuFrameDelete = "";

        private string m_MenuDivisionViewSelected = "";
        private string m_MenuDivisionViewModify = "";
        private string m_MenuDivisionViewLeft = "";
        private string m_MenuDivisionViewRight = "";

        private string m_MenuListItemSelected = "";
        private string m_MenuListItemModify = "";
        private string m_MenuListItemUp = "";
        private string m_MenuListItemDown = "";

        private string m_MenuDivisionMenuAdd = "";
        private string m_MenuDivisionMenuDelete = "";
        private string m_MenuDivisionMenuModify = "";

        private string m_MenuAccessKey = "";

        private string m_MessageCaptureFailed = "";
        private string m_MessageTooShortScene = "";
        private string m_MessageTooManyDivision = "";
        private string m_MessagePlayFailed = "";
        private string m_MessageCreateFileFailed = "";
        private string m_MessageLastSelectedDivision = "";

        /// <summary>
        /// True when sound is on. It is toggled by the mute button, by slider volume changes and by
        /// host volume callbacks, and stored as "0" for on and "1" for muted when the window
        /// closes.
        /// </summary>
        private bool m_Sounding = true;
        /// <summary>
        /// Width reserved for a slider thumb. Track widths used to place frames are the slider
        /// width minus this value.
        /// </summary>
        private readonly double SliderThumbWidth = 10;
        private string m_ApplicationTitle = "";
        private string m_BmpFilter = "";

        /// <summary>
        /// Cleared while this class sets a frame's Marked flag itself, such as when restoring marks
        /// during load and when merging scenes. The value is exposed through IsChangeMarkAction.
        /// </summary>
        private bool m_IsChangMarkAction = true;

        /// <summary>
        /// True while OnLoaded replays the incoming scene list. During that time AddDivision skips
        /// the m_Max_Division_Count limit.
        /// </summary>
        private bool m_IsAddWhenInitial = true;
        /// <summary>
        /// Source frames per player timeline frame, computed when a timeline starts. SetPosition
        /// divides slider values by it, and the progress callback multiplies player positions by
        /// it; 1000 selected frames over 500 timeline steps give 2.
        /// </summary>
        private float m_ScaleOfFrameCount = 1;
        /// <summary>
        /// DPI treated as the default. When the system DPI differs, host_MessageHook enlarges the
        /// preview rectangle by one pixel in each direction.
        /// </summary>
        private int m_DefaultDPI = 96;

        private bool m_bSliderDragging;
        /// <summary>
        /// Index of the marked scene the preview is playing, and the count of unmarked frames
        /// before it. With m_ScaleOfFrameCount they turn a player position into a source frame:
        /// m_LengthOfUnCheckPrev plus position times scale.
        /// </summary>
        private int m_PosOfPlayingDivision;
        private int m_LengthOfUnCheckPrev;
        /// <summary>
        /// Set when the player reports STARTED and cleared by OnClickStop. The progress callback
        /// only runs the marked-scene mapping after it is set.
        /// </summary>
        private bool m_PreviewStarted;
        /// <summary>
        /// Scene count limit that AddDivision checks outside load. It is assigned through
        /// Max_Division_Count and raised in OnLoaded by the number of incoming scenes when there is
        /// more than one.
        /// </summary>
        private int m_Max_Division_Count;
        /// <summary>
        /// Width of DivisionViewer at zoom 1, the base from which the zoom and resize handlers
        /// recompute the division slider width.
        /// </summary>
        private double m_DivisionViewWidth;
        /// <summary>
        /// Number of marked scenes. The last-marked-scene checks in the delete, merge and unmark
        /// paths read it so that at least one scene stays marked.
        /// </summary>
        private int m_SelectedAreaCount;
        /// <summary>
        /// One-shot timer that resizes the native preview to its host. OnSizeTimer stops it before
        /// doing the work.
        /// </summary>
        private System.Windows.Forms.Timer m_SizeTimer;
        /// <summary>
        /// Playback flags. m_MovieIsPlaying is true from a play start until stop, m_IsPrevPlaying
        /// when only the marked scenes are on the timeline, m_PlayIsPaused while paused, and the
        /// two fast flags while fast reverse or fast forward runs.
        /// </summary>
        private bool m_MovieIsPlaying;
        private bool m_IsPrevPlaying;
        private bool m_PlayIsPaused;
        private bool m_IsFastReversePlaying;
        private bool m_IsFastForwardPlaying;
        /// <summary>
        /// Yellow position line drawn over canvasDivisionFrame. The ActiveDivisionFrame setter
        /// re-adds it last so it stays above the frames.
        /// </summary>
        private Rectangle m_RectSliderLine;
        private CEditorWrapper m_EditorOp;
        /// <summary>
        /// Pointer position at the previous drag step. Each drag step moves the frame by the X
        /// difference from it and then stores the new point.
        /// </summary>
        private Point m_ptOrg;
        private bool m_bDraging;
        /// <summary>
        /// Usable width of sliderPlay and its pixels per frame, used for the scene lines under the
        /// play slider. Both are recomputed in OnLoaded and OnWinSizeChanged.
        /// </summary>
        public double m_WidthPlaySlider;
        public double m_WidthPerFrameOnPlay;
        private double m_orgFrameLeft;
        /// <summary>
        /// Left positions of the neighbouring scene starts, set by GetMoveRange before a drag. The
        /// dragged frame may only move between them.
        /// </summary>
        private double m_RangeBegin;
        private double m_RangeEnd;
        public ActiveFrameChangeEventHandler OnActiveFrameChange;
        public SliderPosChangeEventHandler OnSliderPosChange;
        /// <summary>
        /// Native preview window hosted in insertHwndHostHere. It is created in InitPlayInterface
        /// and disposed when the window closes.
        /// </summary>
        private CPreviewHwndHost host;
        /// <summary>
        /// Backing field of ActiveDivisionFrame, the scene that the delete, modify and navigation
        /// commands act on.
        /// </summary>
        private JALNOTIADivisionFrame m_ActiveDivisionFrame;
        private FrameCollection m_JALNOTIADivisionFrameCollection;
        private CommandManager m_CMDManager;
        /// <summary>
        /// Maximized or normal state last handled by OnWinStateChanged. The normal size is saved in
        /// the next two fields before maximizing.
        /// </summary>
        private WindowState m_EditorUiState;
        private double m_WinWidth;
        private double m_WinHeight;
        private uint m_MediaWidth;
        private uint m_MediaHeight;
        /// <summary>
        /// Scene list exchange with the calling window. It is read in OnLoaded, and cleared and
        /// rewritten on close when changes are saved.
        /// </summary>
        protected MediaMessage m_MediaMessageFromMainUI;
        /// <summary>
        /// Seconds computed from the clock when play resumes; assigned in OnClickPlay.
        /// </summary>
        private double m_PlayResumeSeconds;
        /// <summary>
        /// Key-held flags kept by OnKeyDown and OnKeyUp. Ctrl with Z or Y triggers undo or redo on
        /// every key-down event while both stay held.
        /// </summary>
        private bool m_TalKeyIsPressed;
        private bool m_ShiftKeyIsPressed;
        private bool m_CtrlKeyIsPressed;
        private bool m_ZKeyIsPressed;
        private bool m_YKeyIsPressed;
        /// <summary>
        /// Fires every 250 ms on a thread-pool thread while the left button is held and the cursor
        /// is past the window's left or right edge. Its handler posts one auto-scroll step to the
        /// dispatcher per tick.
        /// </summary>
        private System.Timers.Timer m_MouseMoveTimer;
        /// <summary>
        /// One-shot timer that re-runs OnWinSizeChanged 100 ms after a size change. m_AnimationMark
        /// keeps that re-run from starting the timer again.
        /// </summary>
        private System.Windows.Forms.Timer m_AnimationTimer;
        private bool m_AnimationMark;
        /// <summary>
        /// Set by OK, and cleared by Cancel and by the power manager stop. OnEditorUIClosed
        /// rewrites the scene list only when it is true.
        /// </summary>
        private bool m_SaveChange;
        private bool m_NoPower;
        /// <summary>
        /// Volume slider state: the previous value, whether the left button is down, whether it
        /// moved while down, and whether the next change came from the registry.
        /// OnSoundValueChanged uses them to tell a click step from a drag.
        /// </summary>
        private double m_preValue;
        private bool m_lButtonDown;
        private bool m_bMouseMoving;
        private bool m_bValueFromRegistry;
        /// <summary>
        /// When true, incoming scene starts are milliseconds and OnLoaded converts them to frames.
        /// </summary>
        private bool m_IsWorkingForDVRMS;
        private ulong m_LengthOfTime;
        /// <summary>
        /// Frame count the running timeline represents: all frames for normal play, or the sum of
        /// marked scene lengths for preview.
        /// </summary>
        private int m_SelectedFrameCount;
        private bool m_IsDefaultDPI;
        /// <summary>
        /// Window state that On_Activated restores; also exposed through NonMinimizeState.
        /// </summary>
        protected WindowState nonMinimizeState;
        protected WindowState latestState;
        #endregion

        #region Constructors

        /// <summary>
        /// Takes the MediaMessage that carries the file path and scene list. The media itself is
        /// opened later in OnLoaded, not here.
        /// </summary>
        public EditorUI(MediaMessage mediaMessageSource)
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Both stored states start as whatever InitializeComponent produced.
            this.nonMinimizeState = this.WindowState;
            latestState = this.WindowState;

            m_JALNOTIADivisionFrameCollection = new FrameCollection();
            m_CMDManager = new CommandManager();
            // Both timers are WinForms timers that tick on the UI thread. Each tick handler stops
            // its own timer, so they act as 100 ms delays rather than repeating timers.
            if (m_AnimationTimer != null)
            {
                m_AnimationTimer = null;
                m_SizeTimer = null;
            }
            m_AnimationTimer = new System.Windows.Forms.Timer();
            m_AnimationTimer.Interval = 100;
            m_AnimationTimer.Tick += new System.EventHandler(this.OnTimer);
            m_SizeTimer = new System.Windows.Forms.Timer();
            m_SizeTimer.Interval = 100;
            m_SizeTimer.Tick += new System.EventHandler(this.OnSizeTimer);
            // Stored only; OnLoaded reads it for the file and scenes, and OnEditorUIClosed writes
            // results back into it.
            m_MediaMessageFromMainUI = mediaMessageSource;

        }


        #endregion

        #region 方法
        /// <summary>
        /// Loads an image from the thumbnail folder under the application directory. Returns null
        /// when that folder does not exist; other exceptions are not caught here.
        /// </summary>
        private BitmapImage GetImageByFileName(String fileName)
        {
            string appDir = AppDomain.CurrentDomain.BaseDirectory;
            string imageFileName;
            imageFileName = appDir + "thumbnail\\" + fileName;
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri(imageFileName);
                image.EndInit();
                return image;
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Stops itself first so it acts once, then resizes the native preview to the current size
        /// of its host element. Does nothing before the media object exists.
        /// </summary>
        private void OnSizeTimer(object target, EventArgs args)
        {
            m_SizeTimer.Stop();
            if (MediaObject != null)
            {
                int width = (int)insertHwndHostHere.ActualWidth;
                int height = (int)insertHwndHostHere.ActualHeight;
                MediaObject.SetPreviewRect(0, 0,  width, height);
            }
        }



        /// <summary>
        /// 回復已經被關閉的SCREEN SAVER
        /// </summary>
        private void RestoreScreenSaver()
        {
            // Writes back the flag DisableScreenSaver saved, so it only restores the user's
            // setting after DisableScreenSaver has run, as OnLoaded does before OnEditorUIClosed
            // calls this.
            SystemParametersInfo(SPI_SETSCREENSAVEACTIVE, isScreenSaverActive, 0, 0);
        }
        /// <summary>
        /// 设置screen saver为关闭状态
        /// </summary>
        private void DisableScreenSaver()
        {
            /// 设置screen saver为关闭状态
            SystemParametersInfo(SPI_GETSCREENSAVEACTIVE, 0, ref isScreenSaverActive, 0);
            // Runs after the current state was read into isScreenSaverActive; swapping the two
            // calls would save the already disabled state.
            SystemParametersInfo(SPI_SETSCREENSAVEACTIVE, false, 0, 0);
        }

        #region Event Handlers

        /// 初始化
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loads the media and builds the editor. Any exception ends setup silently, and the
            // early returns for a missing media message, a missing file or a failed open leave the
            // window without a timeline.
            try
            {
                // m_IsDefaultDPI later decides whether the preview rectangle gets one extra pixel
                // in each direction.
                if (SystemInfo.GetSystemDPI() == m_DefaultDPI)
                {
                    m_IsDefaultDPI = true;
                }
                else
                {
                    m_IsDefaultDPI = false;
                }
                // A WPF window has a Win32 handle only once it is shown, so the handle is taken
                // here rather than in the constructor.
                myhandle = new WindowInteropHelper(this).Handle;
                // Thread-pool timer for edge auto-scroll. Only the mouse move handlers start it.
                m_MouseMoveTimer = new System.Timers.Timer();
                m_MouseMoveTimer.Elapsed += new ElapsedEventHandler(OnEditAreaMouseMoveTimerEvent);
                m_MouseMoveTimer.Interval = 250;
                // Strings and menus must be loaded before any scene is added, because AddDivision
                // copies the menu texts into each frame's context menu.
                GetResourses();
                MediaObject = new CEditorWrapper();
                // From here on the screen saver state is saved, so RestoreScreenSaver on close
                // writes back the user's setting.
                DisableScreenSaver();
                if (m_MediaMessageFromMainUI != null)
                {
                    // An empty path skips opening and continues with what the wrapper reports; a
                    // path that does not exist or fails to open stops setup.
                    if (m_MediaMessageFromMainUI.MediaFileFoldert != "")
                    {
                        FileInfo DvrmsFileExists = new FileInfo(m_MediaMessageFromMainUI.MediaFileFoldert);
                        if (!DvrmsFileExists.Exists)
                        {
                            return;
                        }
                        else
                        {
                            if (!MediaObject.OpenFile(m_MediaMessageFromMainUI.MediaFileFoldert))
                            {
                                return;
                            }
                        }
                    }
                }
                else
                {
                    return;
                }
                {
                    // The aspect numerator times 100 becomes the thumbnail height and the
                    // denominator times 100 the width, with 240 and 180 when the wrapper reports
                    // zero. A numerator of 3 and a denominator of 4 give a thumbnail 400 wide and
                    // 300 high.
                    m_MediaHeight = MediaObject.GetAspectNum();
                    if (m_MediaHeight == 0)
                    {
                        m_MediaHeight = 240;
                    }
                    else
                    {
                        m_MediaHeight = m_MediaHeight * 100;
                    }
                    m_MediaWidth = MediaObject.GetAspectDen();
                    if (m_MediaWidth == 0)
                    {
                        m_MediaWidth = 180;
                    }
                    else
                    {
                        m_MediaWidth = m_MediaWidth * 100;
                    }

                    // With framerate 30000 and base 1001, m_PlayRate is about 29.97 and the
                    // minimum scene length becomes 30 frames. With base zero the defaults of 25
                    // and 30 stay.
                    if (MediaObject.GetFramerateBase() != 0)
                    {
                        m_PlayRate = (float)MediaObject.GetFramerate() / (float)MediaObject.GetFramerateBase();
                        m_MinDivisionSpace = (int)Math.Ceiling(m_PlayRate);
                    }

                    // The returned duration is not stored.
                    MediaObject.GetDuration();
                }

                // FrameNum is the frame count that every slider range, ruler label and scene end
                // below is based on.
                JALNOTIADivisionFrameCollection.FrameNum = (int)System.Math.Ceiling(MediaObject.GetFrameNum() * 1.0);

                // At 25 fps the threshold is 90000 frames. Longer media get ruler labels every 12
                // seconds instead of 6.
                if (JALNOTIADivisionFrameCollection.FrameNum > m_PlayRate * 3600)
                {
                    m_SecondsBetweenMarks = 12;
                }
                else
                {
                    m_SecondsBetweenMarks = 6;
                }

                // Creates the preview host and restores mute and volume before any playback can
                // start.
                InitPlayInterface();
                // Nothing is on the undo stack yet, so both buttons start disabled and dimmed.
                btnUndo.IsEnabled = false;
                imageUndo.Opacity = 0.3;
                btnRedo.IsEnabled = false;
                imageRedo.Opacity = 0.3;
                int dMax = JALNOTIADivisionFrameCollection.FrameNum;
                {
                    sliderDivision.Minimum = 0;
                    // Slider values are frame numbers, so the range is 0 to FrameNum minus 1, or 0
                    // when there are no frames.
                    sliderDivision.Maximum = (dMax == 0 ? 0 : dMax - 1);
                    sliderPlay.Maximum = sliderDivision.Maximum;
                }

                Trace.WriteLine(dMax);

                //Add Event Handler

                OnActiveFrameChange += new ActiveFrameChangeEventHandler(this.OnActiveFrameChangeHandler);
                // OnSliderPosChange is raised by the slider handlers and handled here to update
                // the time display and still image.
                OnSliderPosChange += new SliderPosChangeEventHandler(this.OnSliderPosChangeHandler);

                // m_WidthPerFrameOnPlay divides this width by FrameNum minus 1; 1000 frames on a
                // 999 pixel track give one pixel per frame.
                m_WidthPlaySlider = sliderPlay.Width - SliderThumbWidth;

                // The XAML width of DivisionViewer becomes the zoom 1 width of the division slider
                // and all division canvases.
                m_DivisionViewWidth = DivisionViewer.Width;

                {
                    sliderDivision.Width = m_DivisionViewWidth;
                    canvasDivisionArea.Width = m_DivisionViewWidth;
                    canvasDivisionFrame.Width = m_DivisionViewWidth;
                    canvasFrameMark.Width = m_DivisionViewWidth;
                }

                // With one frame or none there is no distance between frames, so the whole track
                // counts as one frame and both slider ranges collapse to 0.
                if (JALNOTIADivisionFrameCollection.FrameNum <= 1)
                {
                    m_WidthPerFrameOnPlay = m_WidthPlaySlider;
                    sliderDivision.Maximum = 0;
                    sliderPlay.Maximum = 0;
                }
                else
                {
                    if (JALNOTIADivisionFrameCollection.FrameNum != 1)
                    {
                        m_WidthPerFrameOnPlay = (double)m_WidthPlaySlider / (double)(JALNOTIADivisionFrameCollection.FrameNum - 1);
                    }
                    // Both sliders share the same range, which keeps their values interchangeable
                    // when one is copied to the other.
                    sliderDivision.Maximum = JALNOTIADivisionFrameCollection.FrameNum - 1;
                    sliderPlay.Maximum = JALNOTIADivisionFrameCollection.FrameNum - 1;
                }
                {
                    // The ruler depends on FrameNum, m_PlayRate and m_SecondsBetweenMarks, all set
                    // above, and on WidthOfPerFrame, which now uses the final slider width.
                    InitMark();
                }
                //Add the frame start
                SelectedAreaCount = 0;
                // The first scene always starts at frame 0 and is marked. m_IsAddWhenInitial is
                // set so the count limit does not apply while the incoming scenes are replayed.
                m_IsAddWhenInitial = true;
                AddDivision(0, true, true);
                // With more than one incoming scene, the limit grows by their count.
                if (m_MediaMessageFromMainUI.DivisionList.Count > 1)
                {
                    m_Max_Division_Count = m_Max_Division_Count + m_MediaMessageFromMainUI.DivisionList.Count;
                }
                if (m_MediaMessageFromMainUI != null)
                {
                    for (int i = 0; i < m_MediaMessageFromMainUI.DivisionList.Count; i++)
                    {
                        DivisionMessage divisionMessage = m_MediaMessageFromMainUI.DivisionList[i];
                        // An entry at frame 0 describes the scene that already exists, so only its
                        // marked flag is copied, with IsChangeMarkAction cleared for that change.
                        if (divisionMessage.FramNo == 0)
                        {
                            {
                                IsChangeMarkAction = false;
                                JALNOTIADivisionFrameCollection[0].Marked = divisionMessage.Marked;
                            }
                            continue;
                        }

                        int DivisionFrameCount = 0;

                        // When m_IsWorkingForDVRMS is set, the stored value is in milliseconds:
                        // 6000 ms at 25 fps becomes frame 150.
                        if (m_IsWorkingForDVRMS)
                        {
                            DivisionFrameCount = (int)Math.Ceiling(divisionMessage.FramNo * m_PlayRate / 1000);
                        }
                        else
                        {
                            DivisionFrameCount = divisionMessage.FramNo;
                        }

                        // Entries too close to a neighbour or out of range are dropped by
                        // AddDivision. The isOnLoaded flag suppresses only the message for the
                        // end-of-media case.
                        AddDivision(DivisionFrameCount, divisionMessage.Marked, true);
                    }
                }
                // From here on, mark changes and the count limit behave normally.
                IsChangeMarkAction = true;
                m_IsAddWhenInitial = false;
                //Add Division End!

                {
                    //Add the slider line
                    {
                        // A 2 by 68 yellow rectangle over the frame canvas. Its left is the slider
                        // value times WidthOfPerFrame plus 4, the same offset the zoom, resize and
                        // position handlers use.
                        m_RectSliderLine = new Rectangle();
                        m_RectSliderLine.Width = 2;
                        m_RectSliderLine.Height = 68;
                        m_RectSliderLine.Fill = Brushes.Yellow;
                        canvasDivisionFrame.Children.Add(m_RectSliderLine);
                        double dLineLeft = sliderDivision.Value * WidthOfPerFrame;
                        Canvas.SetLeft(m_RectSliderLine, dLineLeft + 4);
                        Canvas.SetTop(m_RectSliderLine, 16);

                        // Fills the time display and the preview still for frame 0 as if the
                        // slider had been moved there.
                        OnSliderPosChangeHandler(null, new SliderPosChangeEventArgs(0.0));

                    }

                    // The native preview is sized to its host before the full-length timeline is
                    // built.
                    int width = (int)insertHwndHostHere.ActualWidth;
                    int height = (int)insertHwndHostHere.ActualHeight;
                    MediaObject.SetPreviewRect(0, 0, width, height);


                    // Builds a timeline with the whole file as its source, the same pair of calls
                    // OnClickPlay and OnDoubleClickItem use.
                    MediaObject.CreateTimeline();
                    MediaObject.AddSource();


                    // The list shows the frame collection directly. AddDivision and RemoveDivision
                    // call Items.Refresh after changing the collection.
                    Binding listBindingData = new Binding();
                    listBindingData.Source = JALNOTIADivisionFrameCollection;
                    lstDivisionMessage.SetBinding(ItemsControl.ItemsSourceProperty, listBindingData);
                    // Loading the incoming scenes does not count as a change to save.
                    m_SaveChange = false;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Runs when the window closes, whichever button closed it. It restores the screen saver,
        /// writes the scene list back if OK was pressed, saves mute and volume, tears down the
        /// player, trims cached files and disposes the preview host. Any exception skips the
        /// remaining steps.
        /// </summary>
        private void OnEditorUIClosed(object sender, EventArgs e)
        {
            try
            {
                RestoreScreenSaver();
                this.host.MessageHook -= this.host_MessageHook;

                // Every scene becomes one DivisionMessage whose end is the next scene's start, and
                // the last one ends at FrameNum. At 25 fps a scene from frame 150 to 300 gets
                // InTime 6000 and OutTime 12000 milliseconds.
                if (m_SaveChange)
                {
                    m_MediaMessageFromMainUI.DivisionList.Clear();

                    // The list is only filled when there are at least two scenes. With a single
                    // scene it stays empty after the Clear above.
                    if (JALNOTIADivisionFrameCollection != null && JALNOTIADivisionFrameCollection.Count > 1)
                    {
                        for (int index = 0; index < JALNOTIADivisionFrameCollection.Count - 1; index++)
                        {
                            DivisionMessage currentDiv = new DivisionMessage();
                            currentDiv.FramNo = JALNOTIADivisionFrameCollection[index].FrameNo;
                            currentDiv.EndFramNo = JALNOTIADivisionFrameCollection[index + 1].FrameNo;
                            currentDiv.InTime = (int)Math.Floor(JALNOTIADivisionFrameCollection[index].FrameNo * 1000 / m_PlayRate);
                            currentDiv.OutTime = (int)Math.Floor(JALNOTIADivisionFrameCollection[index + 1].FrameNo * 1000 / m_PlayRate);
                            currentDiv.Marked = JALNOTIADivisionFrameCollection[index].Marked;
                            currentDiv.Thumbnail = JALNOTIADivisionFrameCollection[index].ImgThumbnail;
                            m_MediaMessageFromMainUI.DivisionList.Add(currentDiv);
                        }

                        DivisionMessage lastDiv = new DivisionMessage();
                        lastDiv.FramNo = JALNOTIADivisionFrameCollection[JALNOTIADivisionFrameCollection.Count - 1].FrameNo;
                        lastDiv.EndFramNo = JALNOTIADivisionFrameCollection.FrameNum;
                        lastDiv.InTime = (int)Math.Floor(JALNOTIADivisionFrameCollection[JALNOTIADivisionFrameCollection.Count - 1].FrameNo * 1000 / m_PlayRate);
                        lastDiv.OutTime = (int)Math.Floor(JALNOTIADivisionFrameCollection.FrameNum * 1000 / m_PlayRate);
                        lastDiv.Marked = JALNOTIADivisionFrameCollection[JALNOTIADivisionFrameCollection.Count - 1].Marked;
                        lastDiv.Thumbnail = JALNOTIADivisionFrameCollection[JALNOTIADivisionFrameCollection.Count - 1].ImgThumbnail;
                        m_MediaMessageFromMainUI.DivisionList.Add(lastDiv);

                    }
                }

                string volumeValueStr = "";
                string Soundingstr = "";
                // Muting is stored as "0" when sound is on and "1" when muted, matching what
                // InitPlayInterface reads back.
                if (m_Sounding)
                {
                    Soundingstr = "0";
                }
                else
                {
                    Soundingstr = "1";
                }
                // The volume is stored as a whole number string taken from the slider value.
                volumeValueStr = String.Format("{0:d}", (uint)(sliderSoundModify.Value));
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "Muting", Soundingstr);
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "Volume", volumeValueStr);

                //Release all the memory
                if (MediaObject != null)
                {
                    // Playback is stopped before the timeline is deleted and the file closed, and
                    // Release comes last.
                    if (m_MovieIsPlaying)
                    {
                        MediaObject.StopPlay();
                    }
                    MediaObject.DeleteTimeline();
                    MediaObject.CloseFile();
                    MediaObject.Release();
                }

                // Once the media is released, CMidFileMgrWrapper adjusts its files to its size
                // limit.
                CMidFileMgrWrapper midFileMgr = new CMidFileMgrWrapper();
                midFileMgr.AdjustFilesByLimitedSize();
                // The preview host is disposed last; its message hook was removed at the start of
                // this method.
                this.host.Dispose();
            }
            catch
            {
            }
        }

        /// 创建一个分区Frame并添加一个线段和一个DivisionArea到画布上.
        public JALNOTIADivisionFrame AddDivision(int i64FrameNo, bool bMarked, bool isOnLoaded)
        {
            // Inserts a scene start at frame i64FrameNo and returns the new frame, or null when
            // refused or on any exception. It finds the insert position, enforces the limits,
            // creates the frame with its handlers and menu, and splits the neighbouring area and
            // line. It then fixes the scene ends and refreshes the counts and menus. isOnLoaded
            // only silences the message when a scene would be too short at the media end.
            try
            {
                // The limit applies only after load. The message string is formatted with
                // MAX_DIVISION_COUNT in place.
                if (JALNOTIADivisionFrameCollection.Count >= m_Max_Division_Count && !m_IsAddWhenInitial)
                {
                    m_MessageTooManyDivision = string.Format(m_MessageTooManyDivision, MAX_DIVISION_COUNT);
                    MessageBox.Show(m_MessageTooManyDivision, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return null;
                }
                int NewFrameNo = 0;
                int NewEndFrameNo = 0;
                // Frames outside 0 to FrameNum minus 1 are refused without a message.
                if (i64FrameNo < 0 || i64FrameNo >= JALNOTIADivisionFrameCollection.FrameNum)
                {
                    return null;
                }
                // GetAppendIndex gives the position where this frame belongs in start order, or -1
                // when it cannot go in; -1 is reported as a too-short scene.
                int index = (int)JALNOTIADivisionFrameCollection.GetAppendIndex((int)i64FrameNo);

                if (index == -1)
                {
                    MessageBox.Show(m_MessageTooShortScene, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return null;
                }
                // Spacing checks with m_MinDivisionSpace 25. With the previous start at 100, a new
                // start at 120 is refused because 100 is greater than 95. With the next start at
                // 140, it is refused because 145 is greater than 140. A new last start must leave
                // at least m_MinDivisionSpace frames before FrameNum.
                if (index > 0)
                {
                    if (JALNOTIADivisionFrameCollection[index - 1].FrameNo > (i64FrameNo - m_MinDivisionSpace))
                    {
                        MessageBox.Show(m_MessageTooShortScene, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return null;
                    }
                    else if (index < JALNOTIADivisionFrameCollection.Count)
                    {
                        if ((i64FrameNo + m_MinDivisionSpace) > JALNOTIADivisionFrameCollection[index].FrameNo)
                        {
                            MessageBox.Show(m_MessageTooShortScene, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            return null;
                        }
                    }
                    else
                    {
                        if ((i64FrameNo + m_MinDivisionSpace) > JALNOTIADivisionFrameCollection.FrameNum)
                        {
                            if (!isOnLoaded)
                            {
                                MessageBox.Show(m_MessageTooShortScene, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                            return null;
                        }
                    }
                }
                //New AddDivisionFrame
                JALNOTIADivisionFrame frame = new JALNOTIADivisionFrame(this, i64FrameNo, 0, bMarked);

                //Add event handler
                frame.BeforeDragEventHandler += new MouseEventHandler(this.OnDivisionFrameBeforeDragHandler);
                // Drag events feed the drag handlers in this class, and a double-click opens the
                // modify dialog. A frame number change re-positions the frame, and
                // SendDivisionFrameEvent records the frame in m_divCurrent.
                frame.DragingEventHandler += new MouseEventHandler(this.OnDivisionFrameDragingHandler);
                frame.AfterDragEventHandler += new MouseEventHandler(this.OnDivisionFrameAfterDragHandler);
                frame.FrameDbClickEventHandler += new MouseEventHandler(this.showModifyWin);
                frame.OnFrameNumChangeHandler += new FrameNumChangeEventHandler(this.OnFrameNumChangeHandler);
                frame.SendDivisionFrameEvent += new SendDivisionFrameHandler(this.OnSendDivisionFram);

                double dNewDivisionWidth;
                double dNewLeft;
                // For the first scene the area spans the whole track. Otherwise the previous area
                // is cut at the new start and the new area takes the rest of the previous width.
                // With WidthOfPerFrame 2, a previous start at 100 and a new start at 150, the
                // previous area shrinks to 100 pixels.
                if (index == 0 || JALNOTIADivisionFrameCollection.FrameNum <= 1)
                {
                    dNewDivisionWidth = this.AllDivisionWidth;
                    dNewLeft = 0;
                    NewFrameNo = 0;
                    NewEndFrameNo = JALNOTIADivisionFrameCollection.FrameNum - 1;
                }
                else
                {
                    dNewDivisionWidth = this.GetDivisionWidth(index - 1);
                    dNewLeft = (i64FrameNo - JALNOTIADivisionFrameCollection[index - 1].FrameNo) * this.WidthOfPerFrame;
                    JALNOTIADivisionArea divisionArea = canvasDivisionArea.Children[index - 1] as JALNOTIADivisionArea;
                    divisionArea.Width = dNewLeft;
                    NewFrameNo = (int)i64FrameNo;
                    if (index == JALNOTIADivisionFrameCollection.Count)
                    {
                        NewEndFrameNo = JALNOTIADivisionFrameCollection.FrameNum - 1;
                    }
                    else
                    {
                        NewEndFrameNo = JALNOTIADivisionFrameCollection[index].FrameNo - 1;
                    }
                }
                // EndFrameNo is set from these values here and then replaced by the SetSceneEnd
                // calls below.
                frame.EndFrameNo = NewEndFrameNo;

                // dLeft is the frame's absolute left on the division canvas.
                double dLeft = i64FrameNo * this.WidthOfPerFrame;
                // The frame menu order matters: item 0 modify, item 1 separator, item 2 delete.
                // ChangMenuItemState enables item 2 by index.
                ContextMenu Cm = new ContextMenu();
                MenuItem mi1 = new MenuItem();
                mi1.Header = m_MenuFrameModify;
                mi1.Click += new RoutedEventHandler(this.showModifyWin);
                MenuItem mi2 = new MenuItem();
                mi2.Header = m_MenuFrameDelete;
                mi2.InputGestureText = m_MenuAccessKey;
                mi2.Click += new RoutedEventHandler(this.OnDeleteFrame);

                Cm.Items.Add(mi1);
                Separator menuSeparator1 = new Separator();

                Cm.Items.Add(menuSeparator1);
                Cm.Items.Add(mi2);
                // The very first scene gets both of its menu items disabled.
                if (JALNOTIADivisionFrameCollection.Count == 0)
                {
                    mi1.IsEnabled = false;
                    mi2.IsEnabled = false;
                }
                frame.ContextMenu = Cm;
                // The list item menu texts are handed to the frame for its own entry in the list.
                frame.MenuItemSelect = m_MenuListItemSelected;
                frame.MenuItemModify = m_MenuListItemModify;
                frame.MenuItemUp = m_MenuListItemUp;
                frame.MenuItemDown = m_MenuListItemDown;





                // The collection insert comes before SetSceneEnd and the canvas inserts, which
                // look scenes up by index.
                this.JALNOTIADivisionFrameCollection.Insert(index, frame);
                if (index == 0)
                {
                    // SetSceneEnd sets a scene's end to one frame before the next start, or to the
                    // last frame for the final scene.
                    SetSceneEnd(frame, JALNOTIADivisionFrameCollection.FrameNum);
                }
                else
                {
                    // The previous scene now ends one frame before the new start, and the new
                    // scene ends before the following start or at the last frame.
                    SetSceneEnd(JALNOTIADivisionFrameCollection[index - 1], frame.FrameNo);
                    if (index == JALNOTIADivisionFrameCollection.Count - 1)
                    {
                        SetSceneEnd(frame, JALNOTIADivisionFrameCollection.FrameNum);
                    }
                    else
                    {
                        SetSceneEnd(frame, JALNOTIADivisionFrameCollection[index + 1].FrameNo);
                    }
                }
                // The frame control is appended rather than inserted, so canvasDivisionFrame
                // children are not index-aligned with the collection; RemoveDivision removes it by
                // reference.
                Canvas.SetLeft(frame, dLeft);
                canvasDivisionFrame.Children.Add(frame);

                // The area and the line are inserted at the same index as the frame, which keeps
                // canvasDivisionArea and canvasDivisionLine aligned with the collection.
                AddFrameAreaToCanvas(index, dNewDivisionWidth - dNewLeft, dLeft, bMarked);
                addLine(index, (int)i64FrameNo, this.JALNOTIADivisionFrameCollection[index].Marked);
                MakeSureShowFullFrame(frame);
                // During preview play, the total and elapsed times in TextBoxFrameTime and the
                // count of unmarked frames before the position are refreshed for the new scene
                // layout.
                if (this.m_IsPrevPlaying)
                {
                    this.TextBoxFrameTime.Text = this.GetTimeStrOfFrame(GetSelectFrameCount() - 1) + " / " + this.GetTimeStrOfFrame((int)this.sliderPlay.Value - this.GetUnSelectFrameCount((int)this.sliderPlay.Value));
                    m_FrameCountWhenPreview = GetTimeStrOfFrame(GetSelectFrameCount() - 1);
                    this.m_LengthOfUnCheckPrev = this.GetUnSelectFrameCount((int)this.sliderPlay.Value);
                }
                // m_SelectedAreaCount counts marked scenes, so a marked insert raises it.
                if (bMarked)
                {
                    m_SelectedAreaCount++;
                }
                // Recomputes the selected-time label and the per-scene menu enablement for the new
                // layout.
                CalculateAllDivisionArea();
                ChangMenuItemState();

                lstDivisionMessage.Items.Refresh();
                return frame;
            }
            catch
            {
                return null;
            }
        }

        /// 添加线段
        public void AddFrameAreaToCanvas(int index, double width, double dLeft, bool bMarked)
        {
            // Creates the coloured area for the scene at index, with the width and left given by
            // the caller, and inserts it at that index. Its menu order is fixed: 0 mark check, 1
            // separator, 2 modify, 3 separator, 4 remove this scene's start, 5 remove the next
            // scene's start. ChangMenuItemState and OnmiCheck_Click rely on these positions.
            try
            {
                ContextMenu Cm = new ContextMenu();
                MenuItem mi1 = new MenuItem();
                mi1.Header = this.m_MenuDivisionViewSelected;
                mi1.IsChecked = bMarked;
                mi1.Click += new RoutedEventHandler(this.OnmiCheck_Click);
                MenuItem mi2 = new MenuItem();
                mi2.Header = this.m_MenuDivisionViewModify;
                mi2.Click += new RoutedEventHandler(this.showModifyWin);
                MenuItem mi3 = new MenuItem();
                mi3.Header = this.m_MenuDivisionViewLeft;
                mi3.Click += new RoutedEventHandler(this.OnmiDeletePrev_Click);
                MenuItem mi4 = new MenuItem();
                mi4.Header = this.m_MenuDivisionViewRight;
                mi4.Click += new RoutedEventHandler(this.OnmiDeleteNext_Click);
                Cm.Items.Add(mi1);
                Separator menuSeparator1 = new Separator();

                Cm.Items.Add(menuSeparator1);
                Cm.Items.Add(mi2);
                menuSeparator1 = new Separator();

                Cm.Items.Add(menuSeparator1);
                Cm.Items.Add(mi3);
                Cm.Items.Add(mi4);
                JALNOTIADivisionArea divisionArea = new JALNOTIADivisionArea();
                divisionArea.ContextMenu = Cm;
                // Both mouse buttons make this scene active through OnDivisionAreaMouseRightDown,
                // so menu commands act on the clicked scene.
                divisionArea.MouseRightButtonDown += new MouseButtonEventHandler(OnDivisionAreaMouseRightDown);
                divisionArea.MouseLeftButtonDown += new MouseButtonEventHandler(OnDivisionAreaMouseRightDown);
                divisionArea.Area.StrokeThickness = 0;
                // The fill shows the marked state, using the brushes kept in the canvasRectAndLine
                // resources.
                if (bMarked)
                {
                    divisionArea.Area.Fill = this.sDivisionMarkedBrush;
                }
                else
                {
                    divisionArea.Area.Fill = this.sDivisionUnMarkedBrush;
                }
                divisionArea.Width = width;
                Canvas.SetLeft(divisionArea, dLeft);
                this.canvasDivisionArea.Children.Insert(index, divisionArea);
            }
            catch
            {
            }
        }

        /// addLine
        public void addLine(int index, int i64FrameNo, bool marked)
        {
            // Keeps the row of lines under the play slider in step with the scenes: line i spans
            // its scene in play-slider pixels. The first line covers the whole track. Any later
            // insert starts a line at i64FrameNo times m_WidthPerFrameOnPlay, gives it the
            // previous line's old end and cuts the previous line there. With 2 pixels per frame,
            // splitting a 0 to 600 line at frame 100 gives 0 to 200 and 200 to 600.
            try
            {
                int H = 0;
                if (index < 1)
                {
                    Line temp = new Line();
                    temp.X1 = 0;
                    temp.Y1 = H;
                    temp.X2 = m_WidthPlaySlider;
                    temp.Y2 = H;
                    if (marked)
                    {
                        temp.Stroke = this.LineCheckedBrush;
                    }
                    else
                    {
                        temp.Stroke = this.LineUnCheckedBrush;
                    }
                    // Lines are drawn 10 pixels thick along the top of canvasDivisionLine.
                    temp.StrokeThickness = 10;
                    temp.VerticalAlignment = VerticalAlignment.Top;
                    this.canvasDivisionLine.Children.Insert(index, temp);
                }
                else
                {
                    if (index == this.JALNOTIADivisionFrameCollection.Count)
                    {
                        Line temp = new Line();
                        temp.X1 = i64FrameNo * m_WidthPerFrameOnPlay;
                        temp.Y1 = H;
                        temp.X2 = (this.canvasDivisionLine.Children[(int)(index - 1)] as Line).X2;
                        temp.Y2 = H;
                        if (marked)
                        {
                            temp.Stroke = this.LineCheckedBrush;
                        }
                        else
                        {
                            temp.Stroke = this.LineUnCheckedBrush;
                        }
                        temp.StrokeThickness = 10;
                        temp.VerticalAlignment = VerticalAlignment.Top;
                        (this.canvasDivisionLine.Children[index - 1] as Line).X2 = temp.X1;
                        this.canvasDivisionLine.Children.Insert(index, temp);
                    }
                    else
                    {
                        Line temp = new Line();
                        temp.X1 = i64FrameNo * m_WidthPerFrameOnPlay;
                        temp.Y1 = H;
                        temp.X2 = (this.canvasDivisionLine.Children[(int)(index - 1)] as Line).X2;
                        temp.Y2 = H;
                        if (marked)
                        {
                            temp.Stroke = this.LineCheckedBrush;
                        }
                        else
                        {
                            temp.Stroke = this.LineUnCheckedBrush;
                        }
                        temp.StrokeThickness = 10;
                        temp.VerticalAlignment = VerticalAlignment.Top;
                        (this.canvasDivisionLine.Children[index - 1] as Line).X2 = temp.X1;
                        this.canvasDivisionLine.Children.Insert(index, temp);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies each scene's enable flags into items 0, 2, 4 and 5 of its area menu and item 2 of
        /// its frame menu, then disables delete on the first scene's frame menu. It assumes
        /// canvasDivisionArea children and the collection have the same count and order.
        /// </summary>
        internal void ChangMenuItemState()
        {
            for (int i = 0; i < canvasDivisionArea.Children.Count; i++)
            {
                JALNOTIADivisionArea area = canvasDivisionArea.Children[i] as JALNOTIADivisionArea;
                (area.ContextMenu.Items[0] as MenuItem).IsEnabled = JALNOTIADivisionFrameCollection[i].MenuItemEnable;
                (area.ContextMenu.Items[2] as MenuItem).IsEnabled = JALNOTIADivisionFrameCollection[i].MenuItemModifyEnable;
                (area.ContextMenu.Items[4] as MenuItem).IsEnabled = JALNOTIADivisionFrameCollection[i].MenuItemUpEnable;
                (area.ContextMenu.Items[5] as MenuItem).IsEnabled = JALNOTIADivisionFrameCollection[i].MenuItemDownEnable;
                (JALNOTIADivisionFrameCollection[i].ContextMenu.Items[2] as MenuItem).IsEnabled = JALNOTIADivisionFrameCollection[i].MenuItemEnable;
            }
            (JALNOTIADivisionFrameCollection[0].ContextMenu.Items[2] as MenuItem).IsEnabled = false;
        }

        /// 删除分区触发的事件
        public void RemoveDivision(int i64FrameNo)
        {
            // Removes the scene that starts at i64FrameNo by merging it into the previous one;
            // index 0 and unknown frames are ignored. The previous area grows by the removed
            // width, the previous line takes over the removed line's end, and the previous scene's
            // end moves to the following start or the media end. The area, frame control, line and
            // collection entry are then removed in that order.
            try
            {
                int index = GetDivisionIndex(i64FrameNo);
                if (index > 0)
                {
                    // Removing the last scene hides rectActiveLine.
                    if (index == JALNOTIADivisionFrameCollection.Count - 1)
                    {
                        this.rectActiveLine.Visibility = Visibility.Hidden;
                    }
                    // The marked count drops if the removed scene was marked.
                    if (JALNOTIADivisionFrameCollection[index].Marked)
                    {
                        m_SelectedAreaCount--;
                    }
                    bool bIsLast = index == JALNOTIADivisionFrameCollection.Count - 1;
                    JALNOTIADivisionArea divisionArea = (canvasDivisionArea.Children[index] as JALNOTIADivisionArea);
                    // Because areas are laid end to end, adding the removed width to the previous
                    // area keeps every later area at the same left.
                    double dOffset = divisionArea.Width;

                    JALNOTIADivisionArea prevDvisionArea = (canvasDivisionArea.Children[index - 1] as JALNOTIADivisionArea);
                    prevDvisionArea.Width += dOffset;


                    double dStartPos = (canvasDivisionLine.Children[index] as Line).X2;
                    (canvasDivisionLine.Children[index - 1] as Line).X2 = dStartPos;
                    if (bIsLast)
                    {
                        SetSceneEnd(JALNOTIADivisionFrameCollection[index - 1], JALNOTIADivisionFrameCollection.FrameNum);
                    }
                    else
                    {
                        SetSceneEnd(JALNOTIADivisionFrameCollection[index - 1], JALNOTIADivisionFrameCollection[index + 1].FrameNo);
                    }
                    this.canvasDivisionArea.Children.RemoveAt(index);
                    canvasDivisionFrame.Children.Remove(JALNOTIADivisionFrameCollection[index]);
                    this.canvasDivisionLine.Children.RemoveAt(index);
                    this.JALNOTIADivisionFrameCollection.RemoveAt(index);



                    // During preview, if the playing position was inside the scene recorded in
                    // m_divCurrent, it jumps to the first marked scene start. The 0.5 margin
                    // accepts slider values that round into that range.
                    if (m_IsPrevPlaying && m_divCurrent != null)
                    {
                        if ((this.sliderPlay.Value >= ((double)m_divCurrent.FrameNo - 0.5)) && (this.sliderPlay.Value <= ((double)m_divCurrent.EndFrameNo) + 0.5))
                        {
                            sliderPlay.Value = (double)GetFirstMarkedDivFrameNo();
                            sliderDivision.Value = sliderPlay.Value;
                            if (this.sliderPlay.Value == 0)
                            {
                                ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, false);
                            }
                            else
                            {
                                ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, true);
                            }

                        }
                        this.TextBoxFrameTime.Text = this.GetTimeStrOfFrame(GetSelectFrameCount() - 1) + " / " + this.GetTimeStrOfFrame((int)this.sliderPlay.Value - this.GetUnSelectFrameCount((int)this.sliderPlay.Value));
                        m_FrameCountWhenPreview = GetTimeStrOfFrame(GetSelectFrameCount() - 1);
                        this.m_LengthOfUnCheckPrev = this.GetUnSelectFrameCount((int)this.sliderPlay.Value);
                    }
                    // Menu states, the list and the selected total are refreshed after the
                    // collection change.
                    ChangMenuItemState();



                    lstDivisionMessage.Items.Refresh();
                    CalculateAllDivisionArea();
                    Trace.WriteLine("Delete Frame No:" + i64FrameNo.ToString());
                    if (bIsLast)
                    {
                        MakeSureShowFullFrame(null);
                    }

                }
            }
            catch
            {
            }
        }

        /// 更新预览
        private bool UpdatePreviewBox(int i64FrameNo)
        {
            // Shows the still for a frame in PreviewImage. Returns false only if setting it
            // throws; a null image from GetImageRefByFrameNo still counts as success.
            try
            {
                this.PreviewImage.Source = this.GetImageRefByFrameNo(i64FrameNo, false);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// OnSliderPosChange处理方法
        private void OnSliderPosChangeHandler(Object sender, SliderPosChangeEventArgs e)
        {
            // Updates the time display and still image after a position change. Outside preview it
            // shows total length over current time. In paused preview it shows marked length over
            // the current frame minus the unmarked frames before it: at 25 fps, with 100 unmarked
            // frames before frame 350, the right side shows 250 frames, 0:00:10:00.
            try
            {
                // Step forward is enabled again as soon as the paused position is off the maximum.
                if (this.m_PlayState == EditorPlayState.Paused && (sliderPlay.Value != sliderPlay.Maximum))
                {
                    ControlAllPlayButtonEnable(BTN_STEP_FORWARD, true);
                }

                if (!m_IsPrevPlaying || m_PlayState == EditorPlayState.Paused)
                {
                    // Slider values are rounded to the nearest frame; 12.5 becomes 13.
                    int i64FrameNo = (int)Math.Floor(e.NewPos + 0.5);

                    if (!m_IsPrevPlaying)
                    {
                        this.TextBoxFrameTime.Text = this.GetTimeStrOfFrame(JALNOTIADivisionFrameCollection.FrameNum - 1) + " / " + this.GetTimeStrOfFrame(i64FrameNo);
                    }
                    else
                    {
                        if ((GetSelectFrameCount() - 1) < (i64FrameNo - this.GetUnSelectFrameCount(i64FrameNo)))
                        {
                            this.TextBoxFrameTime.Text = this.GetTimeStrOfFrame(GetSelectFrameCount() - 1) + " / " +
                                this.GetTimeStrOfFrame(GetSelectFrameCount() - 1);
                        }
                        this.TextBoxFrameTime.Text = this.GetTimeStrOfFrame(GetSelectFrameCount() - 1) + " / " +
                            this.GetTimeStrOfFrame(i64FrameNo - this.GetUnSelectFrameCount(i64FrameNo));
                    }
                    // The still image is only fetched while paused or stopped, when the player is
                    // not drawing frames itself.
                    if (m_PlayState == EditorPlayState.Paused || m_PlayState == EditorPlayState.Stoped)
                    {
                        this.UpdatePreviewBox(i64FrameNo);
                    }
                }

            }
            catch
            {
            }
        }
        /// <summary>
        /// Sets CanDrag on frames from index 1 upward; the first scene's frame is left as it is.
        /// </summary>
        private void EnableDIVDrage(bool bEnable)
        {
            for (int index = 1; index < JALNOTIADivisionFrameCollection.FrameNum; index++)
            {
                JALNOTIADivisionFrameCollection[index].CanDrag = bEnable;
            }
        }

        /// <summary>
        /// Tells whether a slider position lies in an unmarked scene, using the scene GetCurDivID
        /// finds. Positions outside 0 to the slider maximum count as not unmarked.
        /// </summary>
        private bool IsInUnSelectFrame(double dPos)
        {
            if (dPos > sliderPlay.Maximum || dPos < 0)
            {
                return false;
            }
            int value = GetCurDivID((int)dPos);
            {
                return !(JALNOTIADivisionFrameCollection[value].Marked);
            }
        }

        /// <summary>
        /// Jumps sliderPlay to the clicked track value and captures the mouse, so the move and up
        /// handlers keep receiving events. During preview, a click inside an unmarked scene is
        /// ignored. The flag is set before the value changes, so OnPlayPosChanged does not
        /// reposition the player during the press.
        /// </summary>
        private void OnPlaySliderMouseLDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            Track track = sender as Track;
            // ValueFromPoint converts the pointer position on the track into a slider value in
            // frames.
            System.Windows.Point pt = System.Windows.Input.Mouse.GetPosition(track);
            double vd = track.ValueFromPoint(pt);
            if (m_IsPrevPlaying && IsInUnSelectFrame(vd))
            {
                return;
            }
            track.CaptureMouse();
            m_bMouseLDownOnSliderPlay = true;
            sliderPlay.Value = vd;
            sliderDivision.Value = sliderPlay.Value;
        }

        /// <summary>
        /// While dragging, a playing video is paused once and the pause icon is shown. During
        /// preview the value may not enter an unmarked scene: a move to the right clamps it to the
        /// current scene's end, a move to the left to its start.
        /// </summary>
        private void OnPlaySliderMove(object sender, MouseEventArgs e)
        {
            if (m_bMouseLDownOnSliderPlay && e.LeftButton == MouseButtonState.Pressed)
            {
                if (m_PlayState == EditorPlayState.Playing && !m_PlayIsPaused)
                {
                    MediaObject.PausePlay();
                    m_PlayIsPaused = true;
                    imagePlaying.Visibility = Visibility.Hidden;
                    imagePaused.Visibility = Visibility.Visible;
                }

                Track track = sender as Track;

                System.Windows.Point pt = System.Windows.Input.Mouse.GetPosition(track);
                double vd = track.ValueFromPoint(pt);
                if (m_IsPrevPlaying)
                {
                    if (IsInUnSelectFrame(vd))
                    {
                        int currentFrame = GetCurDivID((int)sliderPlay.Value);
                        if (vd >= sliderPlay.Value)
                        {
                            sliderPlay.Value = JALNOTIADivisionFrameCollection[currentFrame].EndFrameNo;
                        }
                        else
                        {
                            sliderPlay.Value = JALNOTIADivisionFrameCollection[currentFrame].FrameNo;
                        }
                    }
                    else
                    {
                        sliderPlay.Value = vd;
                    }
                }
                else
                {
                    sliderPlay.Value = vd;
                }
                sliderDivision.Value = sliderPlay.Value;
            }
        }

        /// <summary>
        /// On release, raises OnSliderPosChange with the final value, sends it to the player
        /// through SetPosition, and resumes playback paused by the drag. When paused, it recomputes
        /// the step buttons: in preview, step back needs a position after the first marked start
        /// and step forward one before the last marked end.
        /// </summary>
        private void OnPlaySliderMouseLUp(object sender, MouseEventArgs e)
        {
            if (!m_bMouseLDownOnSliderPlay)
            {
                return;
            }

            m_bMouseLDownOnSliderPlay = false;

            (sender as Track).ReleaseMouseCapture();
            {
                if (this.OnSliderPosChange != null)
                {
                    this.OnSliderPosChange(this.sliderDivision,
                        new SliderPosChangeEventArgs(this.sliderPlay.Value));
                }
            }

            SetPosition();
            if (m_PlayState == EditorPlayState.Playing)
            {
                MediaObject.ContinuePlay();
                m_PlayIsPaused = false;

                imagePlaying.Visibility = Visibility.Visible;
                imagePaused.Visibility = Visibility.Hidden;
            }

            if (m_PlayState == EditorPlayState.Paused)
            {
                if (m_IsPrevPlaying)
                {
                    int PreMarkedendframeNo = GetFirstDivFrameNoUsed((int)sliderPlay.Value);
                    bool TarFramePre = sliderPlay.Value > PreMarkedendframeNo;
                    ControlAllPlayButtonEnable(6, TarFramePre);
                    PreMarkedendframeNo = GetLastDivFrameNoNext((int)sliderPlay.Value);
                    bool TarFrame = sliderPlay.Value < PreMarkedendframeNo;
                    ControlAllPlayButtonEnable(7, TarFrame);
                }
                else
                {
                    bool TarFramePre = sliderPlay.Value > 0;
                    ControlAllPlayButtonEnable(6, TarFramePre);
                    TarFramePre = sliderPlay.Value < sliderPlay.Maximum;
                    ControlAllPlayButtonEnable(7, TarFramePre);
                }
            }
        }

        /// <summary>
        /// Same as the play slider press, for sliderDivision, with a double-click guard. A press
        /// within GetDoubleClickTime of the previous accepted press resets the stored tick and does
        /// nothing. Unlike the play slider, capture is taken on the first move rather than here.
        /// </summary>
        private void OnDivSliderMouseLDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if ((GetTickCount() - m_DbClicktime) <= GetDoubleClickTime())
            {
                m_DbClicktime = 0;
                return;
            }
            m_DbClicktime = GetTickCount();
            if (sender == null)
            {
                return;
            }
            Track track = sender as Track;
            System.Windows.Point pt = System.Windows.Input.Mouse.GetPosition(track);
            double vd = track.ValueFromPoint(pt);
            if (m_IsPrevPlaying && IsInUnSelectFrame(vd))
            {
                return;
            }
            m_bMouseLDownOnSliderPlay = true;
            sliderDivision.Value = vd;
            sliderPlay.Value = sliderDivision.Value;
        }

        /// <summary>
        /// Drag on the division slider. It mirrors OnPlaySliderMove, capturing the mouse if needed
        /// and copying the final value to sliderPlay.
        /// </summary>
        private void OnDivSliderMove(object sender, MouseEventArgs e)
        {
            if (m_bMouseLDownOnSliderPlay && e.LeftButton == MouseButtonState.Pressed)
            {
                Track track = sender as Track;
                System.Windows.Point pt = e.GetPosition(track);
                double vd = track.ValueFromPoint(pt);
                if (!track.IsMouseCaptured)
                {
                    track.CaptureMouse();
                }
                if (m_PlayState == EditorPlayState.Playing && !m_PlayIsPaused)
                {
                    MediaObject.PausePlay();
                    m_PlayIsPaused = true;
                    imagePlaying.Visibility = Visibility.Hidden;
                    imagePaused.Visibility = Visibility.Visible;
                }
                if (m_IsPrevPlaying)
                {
                    if (IsInUnSelectFrame(vd))
                    {
                        // The current scene is found from the value before this move, so the clamp
                        // keeps the value inside the scene it was already in.
                        int currentFrame = GetCurDivID((int)sliderDivision.Value);
                        if (vd >= sliderDivision.Value)
                        {
                            sliderDivision.Value = JALNOTIADivisionFrameCollection[currentFrame].EndFrameNo;
                        }
                        else
                        {
                            sliderDivision.Value = JALNOTIADivisionFrameCollection[currentFrame].FrameNo;
                        }
                    }
                    else
                    {
                        sliderDivision.Value = vd;
                    }
                }
                else
                {
                    sliderDivision.Value = vd;
                }
                sliderPlay.Value = sliderDivision.Value;
            }
        }

        /// <summary>
        /// Release handler for sliderDivision. It performs the same steps as OnPlaySliderMouseLUp,
        /// using the named button ids.
        /// </summary>
        private void OnDivSliderMouseLUp(object sender, MouseEventArgs e)
        {
            if (!m_bMouseLDownOnSliderPlay)
            {
                return;
            }
            m_bMouseLDownOnSliderPlay = false;
            (sender as Track).ReleaseMouseCapture();
            {
                if (this.OnSliderPosChange != null)
                {
                    this.OnSliderPosChange(this.sliderDivision,
                        new SliderPosChangeEventArgs(this.sliderDivision.Value));
                }
            }

            SetPosition();
            if (m_PlayState == EditorPlayState.Playing)
            {
                MediaObject.ContinuePlay();
                m_PlayIsPaused = false;

                imagePlaying.Visibility = Visibility.Visible;
                imagePaused.Visibility = Visibility.Hidden;
            }

            if (m_PlayState == EditorPlayState.Paused)
            {
                if (m_IsPrevPlaying)
                {
                    int PreMarkedendframeNo = GetFirstDivFrameNoUsed((int)sliderPlay.Value);
                    bool TarFramePre = sliderPlay.Value > PreMarkedendframeNo;
                    ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, TarFramePre);
                    PreMarkedendframeNo = GetLastDivFrameNoNext((int)sliderPlay.Value);
                    bool TarFrame = sliderPlay.Value < PreMarkedendframeNo;
                    ControlAllPlayButtonEnable(BTN_STEP_FORWARD, TarFrame);
                }
                else
                {
                    bool TarFramePre = sliderPlay.Value > 0;
                    ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, TarFramePre);
                    TarFramePre = sliderPlay.Value < sliderPlay.Maximum;
                    ControlAllPlayButtonEnable(BTN_STEP_FORWARD, TarFramePre);
                }
            }
        }

        /// <summary>
        /// Cancels every thumb drag, so positions change only through the track handlers above.
        /// </summary>
        private void OnDragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            (sender as Thumb).CancelDrag();
        }

        /// <summary>
        /// Remembers the frame that raised SendDivisionFrameEvent.
        /// </summary>
        private void OnSendDivisionFram(JALNOTIADivisionFrame frame, EventArgs e)
        {
            m_divCurrent = frame;
        }

        /// <summary>
        /// Start frame of the first marked scene, or 0 when none is marked.
        /// </summary>
        private int GetFirstMarkedDivFrameNo()
        {
            int n = this.JALNOTIADivisionFrameCollection.Count;
            int i;
            for (i = 0; i < n; i++)
            {
                if (this.JALNOTIADivisionFrameCollection[i].Marked)
                {
                    break;
                }
            }
            if (i >= n)
            {
                return 0;
            }
            return this.JALNOTIADivisionFrameCollection[i].FrameNo;
        }

        /// <summary>
        /// Total frames in marked scenes, each counted as EndFrameNo minus FrameNo plus 1. Scenes
        /// 0–99 and 200–299 marked give 200.
        /// </summary>
        private int GetSelectFrameCount()
        {
            int FramesCountUsed = 0;
            for (int i = 0; i < this.JALNOTIADivisionFrameCollection.Count; i++)
            {
                if (this.JALNOTIADivisionFrameCollection[i].Marked)
                {
                    FramesCountUsed += this.JALNOTIADivisionFrameCollection[i].EndFrameNo - this.JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                }
            }
            return FramesCountUsed;
        }

        /// <summary>
        /// Counts frames in unmarked scenes that end before iCurrentFrame. The scan stops at the
        /// first scene whose start or end reaches iCurrentFrame. With 0–99 marked, 100–199 unmarked
        /// and 200–299 marked, frame 250 gives 100 and frame 150 gives 0.
        /// </summary>
        private int GetUnSelectFrameCount(int iCurrentFrame)
        {
            int FramesCountUnused = 0;
            for (int i = 0; i < this.JALNOTIADivisionFrameCollection.Count; i++)
            {
                if (this.JALNOTIADivisionFrameCollection[i].FrameNo >= iCurrentFrame || this.JALNOTIADivisionFrameCollection[i].EndFrameNo >= iCurrentFrame)
                {
                    break;
                }
                if (!this.JALNOTIADivisionFrameCollection[i].Marked)
                {
                    FramesCountUnused += this.JALNOTIADivisionFrameCollection[i].EndFrameNo - this.JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                }
            }
            return FramesCountUnused;
        }

        /// <summary>
        /// Index of the scene containing a frame, searched from the end. Returns 0 when no scene's
        /// start-to-end range contains it.
        /// </summary>
        private int GetCurDivID(int iCurFrameNo)
        {
            int n = this.JALNOTIADivisionFrameCollection.Count;
            int i;
            for (i = n - 1; i >= 0; i--)
            {
                if (this.JALNOTIADivisionFrameCollection[i].EndFrameNo >= iCurFrameNo && this.JALNOTIADivisionFrameCollection[i].FrameNo <= iCurFrameNo)
                {
                    break;
                }
            }
            if (i < 0)
            {
                i = 0;
            }
            return i;
        }

        /// <summary>
        /// End frame of the nearest marked scene before the one containing iFrameNo, or 0 when
        /// there is none.
        /// </summary>
        private int GetFirstDivEndNumBefore(int iFrameNo)
        {
            int curdiv = GetCurDivID(iFrameNo);
            int i;
            for (i = curdiv - 1; i >= 0; i--)
            {
                if (this.JALNOTIADivisionFrameCollection[i].Marked)
                {
                    return this.JALNOTIADivisionFrameCollection[i].EndFrameNo;
                }
            }
            return 0;
        }

        /// <summary>
        /// Start of the first marked scene at or before the scene containing iFrameNo, or 0 when
        /// there is none.
        /// </summary>
        private int GetFirstDivFrameNoUsed(int iFrameNo)
        {
            int n = GetCurDivID(iFrameNo);
            int i = 0;
            while (i <= n)
            {
                if (this.JALNOTIADivisionFrameCollection[i].Marked)
                {
                    return this.JALNOTIADivisionFrameCollection[i].FrameNo;
                }
                i++;
            }
            return 0;
        }

        /// <summary>
        /// End of the last marked scene at or after the scene containing iFrameNo, or 0 when there
        /// is none.
        /// </summary>
        private int GetLastDivFrameNoNext(int iFrameNo)
        {
            int n = GetCurDivID(iFrameNo);
            int i = this.JALNOTIADivisionFrameCollection.Count - 1;
            while (i >= n)
            {
                if (this.JALNOTIADivisionFrameCollection[i].Marked)
                {
                    return this.JALNOTIADivisionFrameCollection[i].EndFrameNo;
                }
                i--;
            }
            return 0;
        }

        /// <summary>
        /// True when iCurFrameNo is exactly one frame after its scene's start. OnClickStepBackward
        /// uses it to know that the next step lands on that start.
        /// </summary>
        private bool CheckIfInPrerange(int iCurFrameNo)
        {
            int curdiv = GetCurDivID(iCurFrameNo);
            if (curdiv >= this.JALNOTIADivisionFrameCollection.Count)
            {
                return false;
            }
            if (iCurFrameNo == this.JALNOTIADivisionFrameCollection[curdiv].FrameNo + 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when iCurFrameNo is its scene's first frame.
        /// </summary>
        private bool CheckIfInrange(int iCurFrameNo)
        {
            int curdiv = GetCurDivID(iCurFrameNo);
            if (iCurFrameNo == this.JALNOTIADivisionFrameCollection[curdiv].FrameNo)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Start of the first marked scene after the one containing iCurFrameNo, or 0 when none
        /// follows.
        /// </summary>
        private int GetFirstFrameNext(int iCurFrameNo)
        {
            int curdiv = GetCurDivID(iCurFrameNo);
            int i = curdiv + 1;
            while (i < this.JALNOTIADivisionFrameCollection.Count)
            {
                if (this.JALNOTIADivisionFrameCollection[i].Marked)
                {
                    return this.JALNOTIADivisionFrameCollection[i].FrameNo;
                }
                i++;
            }
            return 0;
        }

        /// <summary>
        /// Counts the unmarked scenes, despite the local variable's name.
        /// </summary>
        private int GetUnSelectDivCountNuM()
        {
            int MarkedCont = 0;
            for (int i = 0; i < this.JALNOTIADivisionFrameCollection.Count; i++)
            {
                if (!this.JALNOTIADivisionFrameCollection[i].Marked)
                {
                    MarkedCont++;
                }
            }
            return MarkedCont;
        }

        /// <summary>
        /// True when iCurFrameNo is one frame before its scene's end.
        /// </summary>
        private bool CheckIfInNextrange(int iCurFrameNo)
        {
            int curdiv = GetCurDivID(iCurFrameNo);
            if (iCurFrameNo == this.JALNOTIADivisionFrameCollection[curdiv].EndFrameNo - 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when iCurFrameNo is its scene's last frame.
        /// </summary>
        private bool CheckIfInrangeN(int iCurFrameNo)
        {
            int curdiv = GetCurDivID(iCurFrameNo);
            if (iCurFrameNo == this.JALNOTIADivisionFrameCollection[curdiv].EndFrameNo)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scrolls DivisionViewer so that canvas position dPos sits at the viewport's centre, left
        /// edge or right edge; other alignments do nothing.
        /// </summary>
        public void MakePosVisible(double dPos, HorizontalAlignment Alignment)
        {
            try
            {
                switch (Alignment)
                {
                    case HorizontalAlignment.Center:
                        {
                            double dR = dPos - (this.DivisionViewer.ViewportWidth) / 2;
                            this.DivisionViewer.ScrollToHorizontalOffset(dR);
                        }
                        break;
                    case HorizontalAlignment.Left:
                        {
                            double dR = dPos;
                            this.DivisionViewer.ScrollToHorizontalOffset(dR);
                        }
                        break;
                    case HorizontalAlignment.Right:
                        {
                            double dR = dPos - this.DivisionViewer.ViewportWidth;
                            this.DivisionViewer.ScrollToHorizontalOffset(dR);
                        }
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Auto-scrolls DivisionViewer while a frame is dragged. A move to the left with the frame
        /// within 10 pixels of the left edge puts it at the left. A move to the right past the
        /// right edge puts its right side at the right, using the width of the first frame control
        /// as the frame width. m_orgFrameLeft stores the last left for the direction test.
        /// </summary>
        public void MakeScrollViewerScroll(int i64FrameNo, double newLeft)
        {
            try
            {
                double dFrameLeft = i64FrameNo * this.WidthOfPerFrame;
                if (((dFrameLeft - 10) < this.DivisionViewer.HorizontalOffset) && (newLeft < this.m_orgFrameLeft))
                {

                    this.MakePosVisible(i64FrameNo * this.WidthOfPerFrame, HorizontalAlignment.Left);
                }
                {
                    double dFrameWidth = JALNOTIADivisionFrameCollection[0].Width;
                    if (newLeft > this.m_orgFrameLeft &&
                        ((dFrameLeft + 10) + dFrameWidth > (this.DivisionViewer.HorizontalOffset + this.DivisionViewer.ViewportWidth)))
                    {
                        this.MakePosVisible(i64FrameNo * this.WidthOfPerFrame + JALNOTIADivisionFrameCollection[0].Width, HorizontalAlignment.Right);
                    }
                }
                this.m_orgFrameLeft = newLeft;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Leaving the edit area stops the edge auto-scroll; so does releasing the button in the
        /// next handler.
        /// </summary>
        private void OnEditAreaMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            m_MouseMoveTimer.Stop();
        }

        private void OnEditAreaMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            m_MouseMoveTimer.Stop();
        }

        /// <summary>
        /// Starts the edge auto-scroll timer when the left button is held and the cursor is left of
        /// the window or right of its right edge. Stops it when the button is up or the cursor is
        /// back between the edges.
        /// </summary>
        private void OnEditAreaMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                double leftFrom = this.Left;
                double rightTo = this.Width + this.Left;
                m_CursorPosition = System.Windows.Forms.Cursor.Position.X;
                if ((((e.LeftButton == MouseButtonState.Pressed) && (m_CursorPosition > rightTo)))
                    || ((e.LeftButton == MouseButtonState.Pressed)
                        && (m_CursorPosition < leftFrom)))
                {
                    m_MouseMoveTimer.Start();
                }
                if ((e.LeftButton == MouseButtonState.Released)
                    || (m_CursorPosition < rightTo && m_CursorPosition > leftFrom))
                {
                    m_MouseMoveTimer.Stop();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same test as OnEditAreaMouseMove, for the preview event, so the timer reacts even when a
        /// child handles the move.
        /// </summary>
        private void OnEditAreaPreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                double leftFrom = this.Left;
                double rightTo = this.Width + this.Left;
                m_CursorPosition = System.Windows.Forms.Cursor.Position.X;

                if ((((e.LeftButton == MouseButtonState.Pressed) && (m_CursorPosition > rightTo)))
                    || ((e.LeftButton == MouseButtonState.Pressed)
                        && (m_CursorPosition < leftFrom)))
                {
                    m_MouseMoveTimer.Start();
                }
                if ((e.LeftButton == MouseButtonState.Released)
                    || (m_CursorPosition < rightTo && m_CursorPosition > leftFrom))
                {
                    m_MouseMoveTimer.Stop();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps the yellow line under the division slider thumb: the value times the usable width
        /// over the maximum, plus 4. A width of 1010, a maximum of 999 and a value of 500 put the
        /// line at about 504.5.
        /// </summary>
        private void OnEditAreaPosChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                m_CursorPosition = System.Windows.Forms.Cursor.Position.X;

                double p = sliderDivision.Value * (sliderDivision.Width - SliderThumbWidth) / sliderDivision.Maximum;
                Canvas.SetLeft(m_RectSliderLine, p + 4);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reacts to programmatic and keyboard changes of sliderPlay; skipped while a track press
        /// is active. It syncs sliderDivision, scrolls, raises OnSliderPosChange and, while a movie
        /// is loaded, repositions the player. Changes from the progress callback arrive with
        /// m_PosChangeFromDrag false and are not sent back; the flag is then reset for the next
        /// change.
        /// </summary>
        private void OnPlayPosChanged(object sender, RoutedEventArgs e)
        {
            if (m_bMouseLDownOnSliderPlay)
            {
                return;
            }
            try
            {
                double newPos = sliderPlay.Value;
                sliderDivision.Value = sliderPlay.Value;
                int i64FrameNo = (int)Math.Floor(newPos + 0.5);
                MakeScrollViewerScroll(i64FrameNo, newPos);

                if (this.OnSliderPosChange != null)
                {
                    this.OnSliderPosChange(this.sliderDivision,
                        new SliderPosChangeEventArgs(newPos));
                }

                if (m_MovieIsPlaying)
                {
                    if (m_PlayIsPaused)
                    {
                        SetPosition();
                    }
                    else
                    {
                        // A user change during play pauses, seeks and resumes the player, then
                        // resets the status icons.
                        if (m_PosChangeFromDrag)
                        {
                            MediaObject.PausePlay();
                            SetPosition();
                            MediaObject.ContinuePlay();

                            if (m_PlayState == EditorPlayState.Stoped)
                            {
                                imagePlaying.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                this.m_PlayState = EditorPlayState.Playing;
                                imagePlaying.Visibility = Visibility.Visible;
                            }
                            imagePaused.Visibility = Visibility.Hidden;
                            imageFastReversing.Visibility = Visibility.Hidden;
                            imageFastForwarding.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            this.m_PosChangeFromDrag = true;
                        }
                    }

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends sliderPlay to the player. Normal play divides the frame by m_ScaleOfFrameCount.
        /// Preview play subtracts the unmarked frames before the position, and a position inside an
        /// unmarked scene moves to the next marked start; if none follows, playback stops. With
        /// 0–99 marked, 100–199 unmarked, 200–299 marked and scale 1, slider 250 seeks to 150 and
        /// slider 150 seeks to 100.
        /// </summary>
        private void SetPosition()
        {
            try
            {
                if (m_IsPrevPlaying)
                {
                    int FrameCountNotInRange = 0;
                    int PrePlayingDivision = 0;
                    int tempSliderPlayValues = (int)sliderPlay.Value;
                    for (int i = 0; i < JALNOTIADivisionFrameCollection.Count; i++)
                    {
                        if (JALNOTIADivisionFrameCollection[i].Marked)
                        {
                            // The last marked scene starting at or before the position becomes the
                            // playing scene.
                            if (JALNOTIADivisionFrameCollection[i].FrameNo <= (int)sliderPlay.Value)
                            {
                                PrePlayingDivision = i;
                            }
                        }
                        else if (JALNOTIADivisionFrameCollection[i].EndFrameNo < sliderPlay.Value)
                        {
                            FrameCountNotInRange += JALNOTIADivisionFrameCollection[i].EndFrameNo - JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                        }
                        else if (JALNOTIADivisionFrameCollection[i].FrameNo <= sliderPlay.Value)
                        {
                            bool RangeFrameNotFinded = false;
                            for (int j = i; j < JALNOTIADivisionFrameCollection.Count; j++)
                            {
                                if (!JALNOTIADivisionFrameCollection[j].Marked)
                                {
                                    FrameCountNotInRange += JALNOTIADivisionFrameCollection[j].EndFrameNo - JALNOTIADivisionFrameCollection[j].FrameNo + 1;
                                }
                                else
                                {
                                    tempSliderPlayValues = JALNOTIADivisionFrameCollection[j].FrameNo;
                                    PrePlayingDivision = j;
                                    RangeFrameNotFinded = true;
                                    break;
                                }
                            }
                            if (!RangeFrameNotFinded)
                            {
                                OnClickStop(null, null);
                                return;
                            }
                        }
                    }
                    // The playing scene index and the unmarked total are stored for the progress
                    // callback's mapping.
                    m_PosOfPlayingDivision = PrePlayingDivision;
                    m_LengthOfUnCheckPrev = FrameCountNotInRange;
                    uint newPost = (uint)Math.Floor(((tempSliderPlayValues - FrameCountNotInRange) / m_ScaleOfFrameCount));
                    MediaObject.SetPosition(newPost);
                }
                else
                {
                    MediaObject.SetPosition((uint)(sliderPlay.Value / m_ScaleOfFrameCount));
                }
            }
            catch
            {
            }
        }

        private void OnThumbMouseCapturedChanged(object sender, RoutedEventArgs e)
        {
        }

        private void MakeSureShowFullFrame(JALNOTIADivisionFrame activeFrame)
        {
        }

        /// <summary>
        /// Opens the help file GetHelpFileName finds, at a topic id, through WinForms Help, using a
        /// new TextBox as the parent control.
        /// </summary>
        private void OnClickHelp(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.Control ctr = new System.Windows.Forms.TextBox();
                string fileName = string.Empty;
                GetHelpFileName(ref fileName);
                System.Windows.Forms.HelpNavigator navType = System.Windows.Forms.HelpNavigator.TopicId;
                System.Windows.Forms.Help.ShowHelp(ctr, fileName, navType, "0210");

            }
            catch
            {
            }
        }

        /// <summary>
        /// Rescales the division view for sliderZoom. The slider and canvases become the zoom 1
        /// usable width times the zoom plus the thumb width, and the scroll marker on the play
        /// slider becomes the play width over the zoom. Ruler labels are shown or hidden, and every
        /// area is scaled by the width ratio and laid end to end, with its frame placed at its
        /// left. The view is then centred on the current position.
        /// </summary>
        private void OnsliderZoomValueChanged(object ob, RoutedEventArgs re)
        {
            try
            {
                double zoomValue = sliderZoom.Value;
                double oldSliderWidth = sliderDivision.Width - SliderThumbWidth;
                if (zoomValue != 0)
                {
                    // At zoom 4 on a 990 pixel play track, the marker is 247.5 pixels wide.
                    rectCopyOfScrollThumb.Width = (m_WidthPlaySlider / zoomValue);
                }
                // At zoom 3 with an 810 wide viewer: 800 times 3 plus 10 gives 2410.
                sliderDivision.Width = (m_DivisionViewWidth - SliderThumbWidth) * zoomValue + SliderThumbWidth;
                canvasDivisionArea.Width = sliderDivision.Width;

                // Ratio of new to old usable width. Going from zoom 1 to 2 on a 1000 pixel track
                // gives 2000 over 1000, so every area doubles.
                double Percent = 1;
                if (oldSliderWidth != 0)
                {
                    Percent = (m_DivisionViewWidth - SliderThumbWidth) * zoomValue / oldSliderWidth;
                }

                canvasDivisionFrame.Width = sliderDivision.Width;
                canvasContainer.Width = sliderDivision.Width;
                canvasFrameMark.Width = sliderDivision.Width;
                // Zooming in past each doubling shows the labels of the next finer step: with
                // m_MaxMarkShow 512, reaching zoom 2 shows every label whose index is a multiple
                // of 128. Zooming out hides labels that are multiples of the finer step but not
                // the coarser one, then halves m_NowMarkShow.
                if (zoomValue >= m_NowMarkShow)
                {
                    for (int i = m_NowMarkIndex; i <= m_MaxMarkIndex - 2; i++)
                    {
                        if (zoomValue >= (m_NowMarkShow * 2))
                        {
                            m_NowMarkShow = m_NowMarkShow * 2;
                            m_NowMarkIndex++;
                            for (int j = 1; j < canvasFrameMark.Children.Count; j++)
                            {
                                if (m_NowMarkShow != 0)
                                {
                                    if (j % (m_MaxMarkShow / 2 / m_NowMarkShow) == 0)
                                    {
                                        canvasFrameMark.Children[j].Visibility = Visibility.Visible;
                                    }
                                }
                            }
                        }
                        else { break; }
                    }
                }
                else
                {
                    for (int i = m_NowMarkIndex; i > 0; i--)
                    {
                        if (zoomValue < m_NowMarkShow)
                        {
                            for (int j = 1; j < canvasFrameMark.Children.Count; j++)
                            {
                                if (m_NowMarkShow != 0)
                                {
                                    if (j % (m_MaxMarkShow / 2 / m_NowMarkShow) == 0 && j % (m_MaxMarkShow / m_NowMarkShow) != 0)
                                    {
                                        canvasFrameMark.Children[j].Visibility = Visibility.Hidden;
                                    }
                                }
                            }
                            m_NowMarkShow = m_NowMarkShow / 2;
                            m_NowMarkIndex--;
                        }
                        else { break; }
                    }
                }

                // Visible labels are placed at index times frames per step times pixels per frame;
                // hidden labels keep their old positions until they are shown.
                double dFrameOffset = this.WidthOfPerFrame;
                for (int j = 1; j < (int)canvasFrameMark.Children.Count; j++)
                {
                    if ((int)canvasFrameMark.Children[j].Visibility == (int)Visibility.Visible)
                    {
                        Canvas.SetLeft(canvasFrameMark.Children[j], dFrameOffset * m_MinFrameCountBetweenMark * j);
                    }
                }
                double newOffset = 0;

                for (int i = 0; i < (int)canvasDivisionArea.Children.Count; i++)
                {
                    JALNOTIADivisionArea divisionArea = canvasDivisionArea.Children[i] as JALNOTIADivisionArea;

                    // Scaling each area by the same ratio keeps every scene's share of the track.
                    divisionArea.Width = divisionArea.Width * Percent;
                    {
                        Canvas.SetLeft(divisionArea, newOffset);
                        JALNOTIADivisionFrame item;
                        item = JALNOTIADivisionFrameCollection[i];
                        Canvas.SetLeft(item, newOffset);
                        newOffset = newOffset + divisionArea.Width;
                    }
                }

                if (m_RectSliderLine != null)
                {
                    Canvas.SetLeft(m_RectSliderLine, sliderDivision.Value * WidthOfPerFrame + 4);
                }

                this.UpdateLayout();

                if (this.JALNOTIADivisionFrameCollection != null &&
                    this.JALNOTIADivisionFrameCollection.Count > 0)
                {
                    this.MakeSureShowFullFrame(this.JALNOTIADivisionFrameCollection[this.JALNOTIADivisionFrameCollection.Count - 1]);
                }
                MakePosVisible((int)Math.Floor(sliderDivision.Value + 0.5), HorizontalAlignment.Center);
                // The final scroll is the current value's share of the canvas width minus half the
                // viewer, clamped to the canvas. Value 500 of maximum 1000 on a 4000 wide canvas
                // with an 800 wide viewer gives 1600.
                double newPosLeft = (sliderDivision.Value / sliderDivision.Maximum) * canvasDivisionArea.Width - DivisionViewer.Width / 2;
                if (newPosLeft < 0)
                {
                    newPosLeft = 0;
                }
                else if (newPosLeft + DivisionViewer.Width > canvasDivisionArea.Width)
                {
                    newPosLeft = canvasDivisionArea.Width - DivisionViewer.Width;
                }
                DivisionViewer.ScrollToHorizontalOffset(newPosLeft);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves a dragged scene start to canvas position newLeft without changing its FrameNo. It
        /// fetches a thumbnail for the new frame and shifts the frame. Unless either would go
        /// negative, it grows the previous area and shrinks this one by the offset. It then moves
        /// the boundary between the two lines and updates the shown ends of this and the previous
        /// scene. Ignored during preview; FrameNo itself changes later through UpdateModify.
        /// </summary>
        private void MoveFramePos(JALNOTIADivisionFrame frame, double newLeft)
        {
            if (m_IsPrevPlaying)
            {
                return;
            }
            try
            {
                int i64FrameNo = GetFrameNumByPos(newLeft);
                if (m_IsWorkingForDVRMS)
                {
                    frame.ImgThumbnail = this.GetImageRefByFrameNo(i64FrameNo, false);
                }
                else
                {
                    frame.ImgThumbnail = this.GetImageRefByFrameNo(i64FrameNo, false);
                }


                // The index is found from the unchanged FrameNo, so this must run before
                // UpdateModify changes it.
                int Index = GetDivisionIndex(frame.FrameNo);
                double oldLeft = Canvas.GetLeft(frame);
                Canvas.SetLeft(frame, newLeft);
                JALNOTIADivisionArea divisionArea_prev = (canvasDivisionArea.Children[Index - 1] as JALNOTIADivisionArea);
                JALNOTIADivisionArea divisionArea_this = (canvasDivisionArea.Children[(int)Index] as JALNOTIADivisionArea);
                double dOffset = newLeft - oldLeft;

                // With areas 300 and 200 wide, a move right by 250 leaves the areas alone because
                // 200 minus 250 is negative, but the frame, lines and ends still move.
                if (!(((divisionArea_prev.Width + dOffset) < 0) || ((divisionArea_this.Width - dOffset) < 0)))
                {
                    divisionArea_prev.Width = (divisionArea_prev.Width + dOffset);
                    divisionArea_this.Width = (divisionArea_this.Width - dOffset);
                    Canvas.SetLeft(divisionArea_this, newLeft);
                    MakeScrollViewerScroll(i64FrameNo, Canvas.GetLeft(frame));
                    this.MakeSureShowFullFrame(frame);
                }

                Line line_prev = (canvasDivisionLine.Children[Index - 1] as Line);
                Line line_this = (canvasDivisionLine.Children[(int)Index] as Line);
                // The line boundary uses the rounded frame number, so the lines move in whole
                // frames while the frame control moves in pixels.
                double dEndPos = (double)(i64FrameNo) * m_WidthPerFrameOnPlay;
                line_prev.X2 = dEndPos;
                line_this.X1 = dEndPos;

                if (Index == JALNOTIADivisionFrameCollection.Count - 1)
                {
                    SetSceneEnd(frame, JALNOTIADivisionFrameCollection.FrameNum);
                }
                else
                {
                    SetSceneEnd(frame, JALNOTIADivisionFrameCollection[Index + 1].FrameNo);
                }
                // The previous scene now ends one frame before the new position.
                SetSceneEnd(JALNOTIADivisionFrameCollection[Index - 1], (int)i64FrameNo);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts a frame drag. It captures the mouse, records the start point and the pointer's
        /// offset inside the frame, and sets the allowed range from the neighbouring scene starts.
        /// </summary>
        private void OnDivisionFrameBeforeDragHandler(object sender, MouseEventArgs e)
        {
            if (m_IsPrevPlaying)
            {
                return;
            }
            try
            {
                JALNOTIADivisionFrame frame = sender as JALNOTIADivisionFrame;
                frame.CaptureMouse();
                m_bDraging = true;
                m_ptOrg = e.GetPosition(this);
                int index = GetDivisionIndex(frame.FrameNo);
                GetMoveRange(index);
                System.Windows.Point pt = e.GetPosition(this);
                // The frame's left is converted to window space by subtracting the scroll offset.
                offsetX = pt.X - (Canvas.GetLeft(frame) - DivisionViewer.HorizontalOffset);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves the frame with the pointer. If the pointer's frame-left position reaches the
        /// previous start, the frame is parked one frame width after it; past the next start, it is
        /// parked one frame width before that start. In between, it moves by the pointer's X change
        /// when the result stays strictly inside the range.
        /// </summary>
        private void OnDivisionFrameDragingHandler(object sender, MouseEventArgs e)
        {
            if (m_IsPrevPlaying)
            {
                return;
            }
            try
            {
                if (m_bDraging)
                {
                    JALNOTIADivisionFrame frame = sender as JALNOTIADivisionFrame;

                    Point ptOffset = e.GetPosition(this);
                    double dOffset = ptOffset.X - m_ptOrg.X;
                    double dNewLeft = Canvas.GetLeft(frame) + dOffset;
                    //已移出去
                    if (ptOffset.X - offsetX + DivisionViewer.HorizontalOffset <= m_RangeBegin)
                    {
                        // The frame is only moved if it is not already at the parking spot, so
                        // repeated steps past the edge do no work.
                        if (Canvas.GetLeft(frame) > (m_RangeBegin + this.WidthOfPerFrame))
                        {
                            this.MoveFramePos(frame, m_RangeBegin + this.WidthOfPerFrame);
                        }
                    }
                    else if (ptOffset.X - offsetX + DivisionViewer.HorizontalOffset < m_RangeEnd)
                    {
                        if (dNewLeft > m_RangeBegin && dNewLeft < m_RangeEnd)
                        {
                            this.MoveFramePos(frame, dNewLeft);
                        }
                    }
                    //已移出去
                    else
                    {
                        if (Canvas.GetLeft(frame) < (m_RangeEnd - this.WidthOfPerFrame))
                        {
                            this.MoveFramePos(frame, m_RangeEnd - this.WidthOfPerFrame);
                        }
                    }
                    m_ptOrg = ptOffset;

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ends a frame drag. Dropped outside DivisionViewer, the scene start is deleted with a
        /// DeleteCommand, unless it is the last marked scene, in which case it snaps back. Dropped
        /// inside, the new left is rounded to a frame and passed to UpdateModify.
        /// </summary>
        private void OnDivisionFrameAfterDragHandler(object sender, MouseEventArgs e)
        {
            if (m_IsPrevPlaying)
            {
                return;
            }
            try
            {
                if (m_bDraging)
                {
                    m_bDraging = false;
                    JALNOTIADivisionFrame frame = sender as JALNOTIADivisionFrame;
                    frame.ReleaseMouseCapture();
                    // The drop frame comes from the frame's final left, which MoveFramePos kept
                    // inside the allowed range.
                    int i64FrameNo = GetFrameNumByPos(Canvas.GetLeft(frame));
                    {
                        Point pt = e.GetPosition(DivisionViewer);
                        double ptX = pt.X;
                        double ptY = pt.Y;
                        if (ptX < 0 || ptX > DivisionViewer.ActualWidth || ptY < 0 || ptY > DivisionViewer.ActualHeight)
                        {
                            if (frame.Marked && m_SelectedAreaCount <= 1)
                            {
                                MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                //restore the frame
                                double left = frame.FrameNo * this.WidthOfPerFrame;
                                this.MoveFramePos(frame, left);
                            }
                            else
                            {
                                this.RemoveDivision(frame.FrameNo);
                                DeleteCommand dCmd = new DeleteCommand(this, frame.FrameNo, frame.Marked);
                                CMDManager.OperationCommand(dCmd);
                                btnUndo.IsEnabled = true;
                                imageUndo.Opacity = 1.0;
                                btnRedo.IsEnabled = false;
                                imageRedo.Opacity = 0.3;
                                this.ActiveDivisionFrame = null;
                            }
                        }
                        else
                        {
                            UpdateModify((int)frame.FrameNo, i64FrameNo);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The left bound is the previous scene start in pixels; the right bound is the next start,
        /// or the full track width for the last scene.
        /// </summary>
        private void GetMoveRange(int index)
        {
            try
            {
                m_RangeBegin = GetDivisionLeft(index - 1);
                if (index == this.JALNOTIADivisionFrameCollection.Count - 1)
                {
                    m_RangeEnd = this.AllDivisionWidth;
                }
                else
                {
                    m_RangeEnd = GetDivisionLeft(index + 1);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Commits a moved scene start from OldFrameNo to NewFrameNo. If the new start lands on
        /// another start, or closer than m_MinDivisionSpace to the neighbour it moves toward, the
        /// scene is merged into that neighbour with a UniteCommand. The last scene moved within the
        /// minimum of the media end is deleted, or, if it is the only marked scene, set to FrameNum
        /// minus the minimum. Otherwise FrameNo changes and a ModifyCommand is recorded.
        /// </summary>
        public void UpdateModify(int OldFrameNo, int NewFrameNo)
        {
            try
            {
                if (OldFrameNo == NewFrameNo)
                {
                    return;
                }
                int Index = GetDivisionIndex(OldFrameNo);
                JALNOTIADivisionFrame frame = JALNOTIADivisionFrameCollection[Index];
                bool isUniteOperation = false;
                bool isTooMuch = false;
                // isTooMuch is true when another scene already starts at NewFrameNo.
                if (NewFrameNo != frame.FrameNo &&
                    GetDivisionIndex(NewFrameNo) != -1)
                {
                    isTooMuch = true;
                }
                bool lastMarked = false;
                int iCompareIndex = 0;
                // A move to the left checks the gap to the previous start: previous at 100,
                // minimum 25, new start 110 gives 10, so the scene merges into the previous one.
                if (NewFrameNo < frame.FrameNo)
                {
                    if ((NewFrameNo - JALNOTIADivisionFrameCollection[Index - 1].FrameNo) < m_MinDivisionSpace || isTooMuch)
                    {
                        lastMarked = JALNOTIADivisionFrameCollection[Index - 1].Marked;
                        iCompareIndex = Index - 1;
                        isUniteOperation = true;
                    }
                }
                else
                {
                    if (Index != JALNOTIADivisionFrameCollection.Count - 1)
                    {
                        // A move to the right checks the gap to the next start the same way.
                        if ((JALNOTIADivisionFrameCollection[Index + 1].FrameNo - NewFrameNo) < m_MinDivisionSpace || isTooMuch)
                        {
                            lastMarked = JALNOTIADivisionFrameCollection[Index + 1].Marked;
                            iCompareIndex = Index + 1;
                            isUniteOperation = true;
                        }
                    }
                    else
                    {
                        if ((JALNOTIADivisionFrameCollection.FrameNum - NewFrameNo) < m_MinDivisionSpace)
                        {
                            if (frame.Marked && m_SelectedAreaCount <= 1)
                            {
                                MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                // FrameNum 1000 with minimum 25 puts the start at 975.
                                frame.FrameNo = JALNOTIADivisionFrameCollection.FrameNum - m_MinDivisionSpace;
                                ModifyCommand modCmd1 = new ModifyCommand(this, OldFrameNo, frame.FrameNo);
                                CMDManager.OperationCommand(modCmd1);
                                btnUndo.IsEnabled = true;
                                imageUndo.Opacity = 1.0;
                                btnRedo.IsEnabled = false;
                                imageRedo.Opacity = 0.3;
                            }
                            else
                            {
                                bool markedStatus = frame.Marked;
                                this.RemoveDivision(OldFrameNo);
                                DeleteCommand dCmd = new DeleteCommand(this, OldFrameNo, markedStatus);
                                CMDManager.OperationCommand(dCmd);
                                btnUndo.IsEnabled = true;
                                imageUndo.Opacity = 1.0;
                                btnRedo.IsEnabled = false;
                                imageRedo.Opacity = 0.3;
                                this.ActiveDivisionFrame = null;
                            }
                            CalculateAllDivisionArea();
                            return;
                        }
                    }
                }
                // The merged neighbour takes this scene's marked flag before this start is
                // removed. The merge is refused, and the frame snaps back, when the neighbour is
                // marked and is the only marked scene.
                if (isUniteOperation)
                {
                    UniteCommand modCmd = new UniteCommand(this, frame.FrameNo, frame.Marked, iCompareIndex, lastMarked);
                    if (lastMarked && (SelectedAreaCount <= 1))
                    {
                        MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        //restore the frame
                        double left = frame.FrameNo * this.WidthOfPerFrame;
                        this.MoveFramePos(frame, left);
                        return;
                    }
                    CMDManager.OperationCommand(modCmd);
                    this.btnUndo.IsEnabled = true;
                    this.imageUndo.Opacity = 1.0;
                    this.btnRedo.IsEnabled = false;
                    this.imageRedo.Opacity = 0.3;
                    IsChangeMarkAction = false;
                    this.JALNOTIADivisionFrameCollection[iCompareIndex].Marked = frame.Marked;
                    this.ActiveDivisionFrame = this.JALNOTIADivisionFrameCollection[iCompareIndex];
                    RemoveDivision(frame.FrameNo);
                    // After the removal, the scene before the old index gets its end reset against
                    // the following start or the media end.
                    if ((Index - 1) == this.JALNOTIADivisionFrameCollection.Count - 1)
                    {
                        SetSceneEnd(JALNOTIADivisionFrameCollection[Index - 1], JALNOTIADivisionFrameCollection.FrameNum);
                    }
                    else
                    {
                        SetSceneEnd(JALNOTIADivisionFrameCollection[Index - 1], JALNOTIADivisionFrameCollection[Index].FrameNo);
                    }
                }
                else
                {
                    // Changing FrameNo raises the frame's number-change event, which moves it to
                    // the matching canvas position.
                    frame.FrameNo = NewFrameNo;
                    ModifyCommand modCmd = new ModifyCommand(this, OldFrameNo, NewFrameNo);
                    CMDManager.OperationCommand(modCmd);
                    this.btnUndo.IsEnabled = true;
                    this.imageUndo.Opacity = 1.0;
                    this.btnRedo.IsEnabled = false;
                    this.imageRedo.Opacity = 0.3;
                }
                CalculateAllDivisionArea();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Sets a scene's start to NewFrameNo without spacing checks or a command, then refreshes
        /// the selected total and the list.
        /// </summary>
        public void UpdateMove(int OldFrameNo, int NewFrameNo)
        {
            try
            {
                int Index = GetDivisionIndex(OldFrameNo);
                JALNOTIADivisionFrame frame = this.JALNOTIADivisionFrameCollection[Index];
                frame.FrameNo = NewFrameNo;
                CalculateAllDivisionArea();
                lstDivisionMessage.Items.Refresh();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Builds the help path from the application directory: first with the full culture name,
        /// then with the two-letter language, otherwise with no culture part and CHMFILE without
        /// its dot appended. For culture fr-FR it tries EXPORTER plus fr-FR plus CHMFILE, then
        /// EXPORTER plus fr plus CHMFILE.
        /// </summary>
        private void GetHelpFileName(ref string filename)
        {
            try
            {
                CultureInfo cultureInfo = UICommon.Localize.GetCultureInfo();
                filename = AppDomain.CurrentDomain.BaseDirectory + EXPORTER + cultureInfo.Name + CHMFILE;
                if (File.Exists(filename))
                {
                    return;
                }
                filename = AppDomain.CurrentDomain.BaseDirectory + EXPORTER + cultureInfo.TwoLetterISOLanguageName + CHMFILE;
                if (File.Exists(filename))
                {
                    return;
                }
                filename = AppDomain.CurrentDomain.BaseDirectory + EXPORTER + CHMFILE.Substring(1);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the summed length of all marked scenes in txtSelectedArea after the m_SelectedArea
        /// label; nothing changes while the collection is empty. Two marked scenes of 150 and 100
        /// frames at 25 fps show 0:00:10:00.
        /// </summary>
        public void CalculateAllDivisionArea()
        {
            try
            {
                int d = 0;
                if (JALNOTIADivisionFrameCollection != null && JALNOTIADivisionFrameCollection.Count > 0)
                {
                    for (int i = 0; i < this.JALNOTIADivisionFrameCollection.Count; i++)
                    {
                        if (JALNOTIADivisionFrameCollection[i].Marked)
                        {
                            d = d + JALNOTIADivisionFrameCollection[i].EndFrameNo - JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                        }
                    }
                    txtSelectedArea.Text = m_SelectedArea + "  " + GetTimeStrOfFrame(d);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Enables or disables one play control and dims its image to 0.3 when disabled. The
        /// preview button has no image.
        /// </summary>
        private void ControlAllPlayButtonEnable(int targetButton, bool toEnabled)
        {
            try
            {
                switch (targetButton)
                {
                    case BTN_PLAY:
                        btnPlay.IsEnabled = toEnabled;
                        imagePlay.Opacity = toEnabled ? 1.0 : 0.3;
                        break;
                    case BTN_PAUSE:
                        btnPause.IsEnabled = toEnabled;
                        imagePause.Opacity = toEnabled ? 1.0 : 0.3;
                        break;
                    case BTN_STOP:
                        btnStop.IsEnabled = toEnabled;
                        imageStop.Opacity = toEnabled ? 1.0 : 0.3;
                        break;
                    case BTN_FAST_REVERSE:
                        btnFastReverse.IsEnabled = toEnabled;
                        imageFastReverse.Opacity = toEnabled ? 1.0 : 0.3;
                        break;
                    case BTN_FAST_FORWARD:
                        btnFastForward.IsEnabled = toEnabled;
                        imageFastForward.Opacity = toEnabled ? 1.0 : 0.3;
                        break;
                    case BTN_STEP_BACKWARD:
                        btnStepBackward.IsEnabled = toEnabled;
                        imageStepBackward.Opacity = toEnabled ? 1.0 : 0.3;
                        break;
                    case BTN_STEP_FORWARD:
                        btnStepForward.IsEnabled = toEnabled;
                        imageStepForward.Opacity = toEnabled ? 1.0 : 0.3;
                        break;
                    case BTN_PREVIEW_PLAY:
                        btnPreviewPlay.IsEnabled = toEnabled;
                        break;

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates the native preview host at the position of insertHwndHostHere and connects it to
        /// the media object, the callback and the message hook. It then puts all play controls into
        /// their stopped state, reads mute and volume from the registry, and applies them to the
        /// host's volume control.
        /// </summary>
        private void InitPlayInterface()
        {
            try
            {
                int width = (int)insertHwndHostHere.ActualWidth;
                int height = (int)insertHwndHostHere.ActualHeight;
                // TranslatePoint is given the Window in Parent, and the host takes the resulting
                // offsets and the host element's size.
                System.Windows.Point pt = insertHwndHostHere.TranslatePoint(new System.Windows.Point(0, 0), (Window)this.Parent);

                host = new CPreviewHwndHost((int)pt.X, (int)pt.Y, width, height);
                host.SetVolumnCallback(this);
                host.MessageHook += new System.Windows.Interop.HwndSourceHook(this.host_MessageHook);
                insertHwndHostHere.Child = host;

                host.SetManagedClass(MediaObject);
                host.SetWindowToHandler();
                // CallbackFuncImpl receives the player's start, progress, end and power messages
                // from here on.
                host.SetCallback(this.CallbackFuncImpl);

                TextBoxFrame.Visibility = Visibility.Hidden;
                imagePlaying.Visibility = Visibility.Hidden;
                imagePaused.Visibility = Visibility.Hidden;
                imageFastReversing.Visibility = Visibility.Hidden;
                imageFastForwarding.Visibility = Visibility.Hidden;

                ControlAllPlayButtonEnable(BTN_PLAY, true);
                ControlAllPlayButtonEnable(BTN_PREVIEW_PLAY, true);
                ControlAllPlayButtonEnable(BTN_PAUSE, false);
                ControlAllPlayButtonEnable(BTN_STOP, false);
                ControlAllPlayButtonEnable(BTN_FAST_REVERSE, false);
                ControlAllPlayButtonEnable(BTN_FAST_FORWARD, false);
                ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, false);
                ControlAllPlayButtonEnable(BTN_STEP_FORWARD, false);

                m_MovieIsPlaying = false;
                m_PlayIsPaused = false;
                m_IsFastReversePlaying = false;
                m_IsFastForwardPlaying = false;
                sliderSoundModify.IsMoveToPointEnabled = true;
                m_preValue = 0;
                m_lButtonDown = false;
                m_bMouseMoving = false;
                m_bValueFromRegistry = false;

                string Mutingstr = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "Muting");
                string volumeValueStr = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "Volume");
                // Only the stored value "1" means muted; anything else leaves sound on.
                if (Mutingstr == "1")
                {
                    m_Sounding = false;
                    btnSoundMark.ToolTip = m_SoundEnable;
                    imageMuting.Visibility = Visibility.Visible;
                    imageSpeaker.Visibility = Visibility.Hidden;
                    host.pVolumeControl.SetMute(true);
                }
                else
                {
                    m_Sounding = true;
                    btnSoundMark.ToolTip = m_SoundDisable;
                    imageMuting.Visibility = Visibility.Hidden;
                    imageSpeaker.Visibility = Visibility.Visible;
                    host.pVolumeControl.SetMute(false);
                }
                // When the stored volume differs from the slider, the slider takes it, and
                // m_bValueFromRegistry makes OnSoundValueChanged accept it without unmuting or
                // stepping. When they are equal, the value is sent straight to the host. A missing
                // value reaches the else branch, where int.Parse throws and the catch ends the
                // method.
                if (volumeValueStr != null && int.Parse(volumeValueStr) != sliderSoundModify.Value)
                {
                    if (volumeValueStr != null)
                    {
                        if (int.Parse(volumeValueStr) != sliderSoundModify.Value)
                        {
                            m_bValueFromRegistry = true;
                            sliderSoundModify.Value = (int.Parse(volumeValueStr));
                        }
                    }
                    else
                    {
                        if (sliderSoundModify.Value != 100)
                        {
                            m_bValueFromRegistry = true;
                            sliderSoundModify.Value = (100);
                        }
                    }
                }
                else
                {
                    host.pVolumeControl.SetVolume(int.Parse(volumeValueStr));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Hook on the preview host's window messages. On the SIZE message it resizes the native
        /// preview to its host, one pixel larger in each direction at non-default DPI. It never
        /// sets handled and always returns zero.
        /// </summary>
        private IntPtr host_MessageHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam,
             ref bool handled)
        {
            try
            {
                switch (msg)
                {
                    case SIZE:
                        if (MediaObject != null)
                        {
                            int width = (int)insertHwndHostHere.ActualWidth;
                            int height = (int)insertHwndHostHere.ActualHeight;
                            if (m_IsDefaultDPI)
                            {
                                MediaObject.SetPreviewRect(0, 0, width, height);
                            }
                            else
                            {
                                MediaObject.SetPreviewRect(0, 0, width + 1, height + 1);
                            }
                        }

                        break;
                }
                return IntPtr.Zero;
            }
            catch
            {
                return IntPtr.Zero;
            }
        }

        /// InitMark
        private void InitMark()
        {
            // Builds the time ruler and the zoom range. At 25 fps with 6 seconds per label, one
            // step is 150 frames and one view 300. 90000 frames give a maximum zoom of 300 and
            // m_MaxMarkShow 512 after nine doublings, and at zoom 1 only labels 0, 256 and 512 are
            // visible. Media shorter than one view disable zooming.
            try
            {
                //Init the Mark
                m_MinFrameCountOnView = (int)((m_PlayRate) * m_SecondsBetweenMarks * 2);
                m_MinFrameCountBetweenMark = (int)((m_PlayRate) * m_SecondsBetweenMarks);

                if (JALNOTIADivisionFrameCollection.FrameNum > 0)
                {
                    if (JALNOTIADivisionFrameCollection.FrameNum >= m_MinFrameCountOnView)
                    {
                        if (m_MinFrameCountOnView != 0)
                        {
                            this.m_MaxZoom = JALNOTIADivisionFrameCollection.FrameNum / m_MinFrameCountOnView;
                        }
                        sliderZoom.IsEnabled = true;
                    }
                    else
                    {
                        this.m_MaxZoom = 1;
                        sliderZoom.IsEnabled = false;
                    }
                }
                sliderZoom.Maximum = m_MaxZoom;
                sliderZoom.Minimum = 1;
                sliderZoom.Value = 1;
                m_MaxMarkShow = 1;
                m_MaxMarkIndex = 1;
                // Doubles m_MaxMarkShow at most ten times, up to 1024, while it is below
                // m_MaxZoom.
                for (int i = 1; i <= 10; i++)
                {
                    if (m_MaxZoom > m_MaxMarkShow)
                    {
                        m_MaxMarkShow = m_MaxMarkShow * 2;
                        m_MaxMarkIndex = m_MaxMarkIndex + 1;
                    }
                }
                m_MaxMarkCount = JALNOTIADivisionFrameCollection.FrameNum * 2 / m_MinFrameCountOnView;
                for (int i = 0; i <= m_MaxMarkCount; i++)
                {
                    if (i * m_MinFrameCountBetweenMark > JALNOTIADivisionFrameCollection.FrameNum)
                    {
                        break;
                    }
                    TextBlock temp = new TextBlock();
                    temp.Foreground = Brushes.White;
                    // Labels show hours, minutes and seconds of i times the step: label 25 with 6
                    // seconds is 150 seconds, shown as |00:02:30.
                    int ss = (i * m_SecondsBetweenMarks) % 60;
                    int mm = (i * m_SecondsBetweenMarks) / 60;
                    int hh = mm / 60;
                    mm = mm % 60;

                    string RES_DIGITAL_THREE = "{0:D2}:{1:D2}:{2:D2}";
                    string temptext = string.Format(RES_DIGITAL_THREE, hh, mm, ss);
                    temp.Text = "|" + temptext;
                    // The zoom handler later shows the hidden labels as zoom increases.
                    if (i % (m_MaxMarkShow / 2d) == 0d)
                    {
                        temp.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        temp.Visibility = Visibility.Hidden;
                    }
                    this.canvasFrameMark.Children.Add(temp);
                    // Labels are placed at frame positions, so they follow WidthOfPerFrame, which
                    // must already reflect the final slider width.
                    double dLeft = i * m_MinFrameCountBetweenMark * WidthOfPerFrame;
                    Canvas.SetLeft(temp, dLeft);
                }

                m_NowMarkShow = 1;
                m_NowMarkIndex = 1;
            }
            catch
            {
            }
        }

        #endregion
        /// <summary>
        /// Callback from the native preview host, registered through SetCallback. STARTED sets the
        /// frame scale from the player's frame count. PROGRESS moves sliderPlay to the source frame
        /// for player position param1 while playing and not pressed. END and the power messages
        /// stop playback, and the application power message also discards changes and closes the
        /// window. Other ids are ignored, and the return value is always 0.
        /// </summary>
        private ulong CallbackFuncImpl(uint msgid, ulong param1, ulong param2)
        {
            try
            {
                switch (msgid)
                {
                    case M_DRP_PREVIEW_NOTIFY_STARTED:

                        // With 1000 selected frames and param1 501, the scale is 2.
                        this.m_ScaleOfFrameCount = this.m_SelectedFrameCount / (float)(param1 - 1);
                        this.m_FrameCountWhenPreview = GetTimeStrOfFrame(this.m_SelectedFrameCount - 1);
                        m_PreviewStarted = true;
                        break;

                    case M_DRP_PREVIEW_NOTIFY_PROGRESS:
                        if (this.m_PlayState != EditorPlayState.Stoped && this.m_PlayState != EditorPlayState.Paused && !m_bMouseLDownOnSliderPlay)
                        {

                            if (!m_bSliderDragging)
                            {
                                // Cleared so OnPlayPosChanged does not send this slider change
                                // back to the player.
                                m_PosChangeFromDrag = false;
                                // In preview the source frame is m_LengthOfUnCheckPrev plus param1
                                // times the scale. Past the current marked scene's end, the walk
                                // adds each unmarked scene's length until the next marked scene;
                                // before its start, it walks back and subtracts. With scale 1,
                                // 0–99 marked, 100–199 unmarked and 200–299 marked, position 120
                                // is past 99, so 100 is added and the slider goes to 220.
                                if (m_IsPrevPlaying && m_PreviewStarted)
                                {
                                    if (GetUnSelectDivCountNuM() == 1)
                                    {
                                        TextBoxFrameTime.Text = m_FrameCountWhenPreview + " / " + GetTimeStrOfFrame((int)param1 + 1);
                                    }
                                    else
                                    {
                                        TextBoxFrameTime.Text = m_FrameCountWhenPreview + " / " + GetTimeStrOfFrame((int)param1 + 1);
                                    }
                                    if ((m_LengthOfUnCheckPrev + (int)((float)param1 * m_ScaleOfFrameCount)) > JALNOTIADivisionFrameCollection[m_PosOfPlayingDivision].EndFrameNo)
                                    {
                                        for (int i = m_PosOfPlayingDivision + 1; i < JALNOTIADivisionFrameCollection.Count; i++)
                                        {

                                            if (!(JALNOTIADivisionFrameCollection[i].Marked))
                                            {
                                                m_LengthOfUnCheckPrev += JALNOTIADivisionFrameCollection[i].EndFrameNo - JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                                                continue;
                                            }
                                            m_PosOfPlayingDivision = i;
                                            sliderPlay.Value = (m_LengthOfUnCheckPrev + (int)param1 * m_ScaleOfFrameCount);
                                            break;
                                        }
                                    }
                                    else if ((m_LengthOfUnCheckPrev + (int)((float)param1 * m_ScaleOfFrameCount)) < JALNOTIADivisionFrameCollection[m_PosOfPlayingDivision].FrameNo)
                                    {
                                        for (int i = m_PosOfPlayingDivision - 1; i >= 0; i--)
                                        {
                                            if (!(JALNOTIADivisionFrameCollection[i].Marked))
                                            {
                                                m_LengthOfUnCheckPrev -= JALNOTIADivisionFrameCollection[i].EndFrameNo - JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                                                continue;
                                            }
                                            m_PosOfPlayingDivision = i;
                                            sliderPlay.Value = (m_LengthOfUnCheckPrev + (int)(param1) * m_ScaleOfFrameCount);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        sliderPlay.Value = (m_LengthOfUnCheckPrev + (int)(param1) * m_ScaleOfFrameCount);
                                    }
                                }
                                else
                                {
                                    // Outside preview the slider follows param1 times the scale,
                                    // as long as that stays within the slider maximum.
                                    if (param1 * m_ScaleOfFrameCount <= sliderPlay.Maximum)
                                    {
                                        sliderPlay.Value = (param1 * m_ScaleOfFrameCount);
                                        Trace.WriteLine(param1);
                                    }
                                }
                            }
                            else
                            {
                                m_bSliderDragging = false;
                            }

                        }
                        break;

                    // At the end, both sides of the time display show the full length before the
                    // stop resets everything.
                    case M_DRP_PREVIEW_NOTIFY_END:
                        if (!m_IsPrevPlaying)
                        {
                            TextBoxFrameTime.Text = GetTimeStrOfFrame(JALNOTIADivisionFrameCollection.FrameNum - 1) + " / " + GetTimeStrOfFrame(JALNOTIADivisionFrameCollection.FrameNum - 1);
                        }
                        else
                        {
                            TextBoxFrameTime.Text = m_FrameCountWhenPreview + " / " + m_FrameCountWhenPreview;
                        }

                        this.OnClickStop(null, null);
                        break;

                    case M_POWER_MANAGER_STOP_CURRENT:
                        if (m_MovieIsPlaying)
                        {
                            this.OnClickStop(null, null);
                        }
                        break;

                    // Stops play, sets NoPower, discards edits and closes; OnEditorUIClosed then
                    // skips writing the scene list.
                    case M_POWER_MANAGER_STOP_APPLICATION:
                        if (m_MovieIsPlaying)
                        {
                            this.OnClickStop(null, null);
                        }
                        m_NoPower = true;
                        m_SaveChange = false;
                        this.Close();
                        break;

                    case M_NOTIFY:
                        break;

                    case M_DRP_PREVIEW_NOTIFY_INITIALIZED:
                        break;
                    case M_DRP_PREVIEW_NOTIFY_SEEK:
                        break;
                    case M_DRP_PREVIEW_NOTIFY_ERROR:
                        break;
                    case 0x046A:
                        break;
                    case 0x046B:
                        break;
                }
                return 0;
            }
            catch
            {
                return 0;
            }

        }

        /// <summary>
        /// Loads the window texts, tooltips, menu labels and message texts from the shared string
        /// loader. It builds the scene menu in a fixed order: add, delete, separator, modify.
        /// OnListBoxSelectChanged enables items 1 and 3 by these positions. A loader failure leaves
        /// the remaining strings empty.
        /// </summary>
        private void GetResourses()
        {
            try
            {
                StringLoader stringLoader = StringLoaderCreator.GetStringLoader;
                Title = stringLoader.GetString("EXP_DI-EXP07_RES_1");

                TextBoxFrame.Text = stringLoader.GetString("EXP_DI-EXP07_RES_4");

                m_SelectedArea = stringLoader.GetString("EXP_DI-EXP07_RES_13");

                btnAddDiv.Content = stringLoader.GetString("EXP_DI-EXP07_RES_28");
                btnAddDiv.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_28");//Add Div

                btnMenu.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_29");
                btnRedo.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_31");
                btnUndo.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_30");

                sliderZoom.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_32");

                btnPlay.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_33");
                btnPause.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_34");
                btnStop.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_35");
                btnFastReverse.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_36");
                btnFastForward.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_37");
                btnStepBackward.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_38");
                btnStepForward.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_39");
                m_SoundDisable = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_40_1");
                m_SoundEnable = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_40_2");

                if (m_Sounding)
                {
                    btnSoundMark.ToolTip = m_SoundDisable;
                }
                else
                {
                    btnSoundMark.ToolTip = m_SoundEnable;
                }
                sliderSoundModify.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_42");

                btnPreviewPlay.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_44");
                btnPreviewPlay.Content = stringLoader.GetString("EXP_DI-EXP07_RES_44");

                btnCapturePicture.ToolTip = stringLoader.GetString("EXP_DI-EXP07_TOOLTIP_45");
                btnCapturePicture.Content = stringLoader.GetString("EXP_DI-EXP07_RES_45");

                btnOK.Content = stringLoader.GetString("EXP_DI-EXP07_RES_9");
                btnCancel.Content = stringLoader.GetString("EXP_DI-EXP07_RES_10");

                m_MenuDivisionMenuAdd = stringLoader.GetString("EXP_MW-EXP07_MENU_31");
                m_MenuDivisionMenuDelete = stringLoader.GetString("EXP_MW-EXP07_MENU_32");
                m_MenuDivisionMenuModify = stringLoader.GetString("EXP_MW-EXP07_MENU_33");

                m_MenuAccessKey = stringLoader.GetString("EXP_MW-EXP00_MENU_SHORTCUT_14");

                // Delete and modify start disabled until a list selection enables them.
                MenuItem menuDivisionAdd = new MenuItem();
                menuDivisionAdd.Header = m_MenuDivisionMenuAdd;
                menuDivisionAdd.Click += new RoutedEventHandler(this.OnAddFrame);

                menuDivision.Items.Add(menuDivisionAdd);
                MenuItem menuDivisionDelete = new MenuItem();
                menuDivisionDelete.Header = m_MenuDivisionMenuDelete;
                menuDivisionDelete.IsEnabled = false;
                menuDivisionDelete.InputGestureText = m_MenuAccessKey;
                menuDivisionDelete.Click += new RoutedEventHandler(this.OnDeleteFrame);

                menuDivision.Items.Add(menuDivisionDelete);
                Separator menuSeparator1 = new Separator();

                menuDivision.Items.Add(menuSeparator1);
                MenuItem menuDivisionModify = new MenuItem();
                menuDivisionModify.IsEnabled = false;
                menuDivisionModify.Header = m_MenuDivisionMenuModify;
                menuDivisionModify.Click += new RoutedEventHandler(this.showModifyWin);

                menuDivision.Items.Add(menuDivisionModify);

                //init the CanvasRightClick menu
                m_MenuDivisionViewSelected = stringLoader.GetString("EXP_MW-EXP07_MENU_11");
                m_MenuDivisionViewModify = stringLoader.GetString("EXP_MW-EXP07_MENU_12");
                m_MenuDivisionViewLeft = stringLoader.GetString("EXP_MW-EXP07_MENU_13");
                m_MenuDivisionViewRight = stringLoader.GetString("EXP_MW-EXP07_MENU_14");

                //init the framesContext Menu
                m_MenuFrameModify = stringLoader.GetString("EXP_MW-EXP07_MENU_1");
                m_MenuFrameDelete = stringLoader.GetString("EXP_MW-EXP07_MENU_2");


                //init the listItemContext Menu
                m_MenuListItemSelected = stringLoader.GetString("EXP_MW-EXP07_MENU_21");
                m_MenuListItemModify = stringLoader.GetString("EXP_MW-EXP07_MENU_22");
                m_MenuListItemUp = stringLoader.GetString("EXP_MW-EXP07_MENU_23");
                m_MenuListItemDown = stringLoader.GetString("EXP_MW-EXP07_MENU_24");
                //init the MessageBox captions
                m_MessageCaptureFailed = stringLoader.GetString("EXP_MES_STILL_CAPTURE_FAILED");
                m_MessageTooShortScene = stringLoader.GetString("EXP_MES_CANT_CREATE_A_TOO_SHORT_SCENE");
                m_MessageTooManyDivision = stringLoader.GetString("EXP_MES_CANT_CREATE_A_DIVISION_POINT_NO_MORE");
                m_MessagePlayFailed = stringLoader.GetString("EXP_MES_CANT_PLAY_VIDEO");
                m_MessageCreateFileFailed = stringLoader.GetString("EXP_MES_CANT_CREATE_A_FILE");
                m_MessageLastSelectedDivision = stringLoader.GetString("EXP_MES_CANT_DISABLE_ALL_SCENES");

                m_ApplicationTitle = stringLoader.GetString("EXP_DI-EXP21_RES_1");
                m_BmpFilter = stringLoader.GetString("EXP_GENERAL_FILE_DIALOG_FILTER_BMP");

            }
            catch
            {
            }
        }

        /// <summary>
        /// Converts a GDI bitmap to a WPF BitmapImage by saving it as PNG into one memory stream
        /// and copying that buffer into a second stream that the image reads. Returns null for null
        /// input or on any failure.
        /// </summary>
        private BitmapImage FormatBitmap(System.Drawing.Bitmap sourceImage)
        {
            try
            {
                if (sourceImage == null)
                {
                    return null;
                }
                BitmapImage bmpImage = new BitmapImage();
                MemoryStream s1 = new MemoryStream();
                sourceImage.Save(s1, System.Drawing.Imaging.ImageFormat.Png);
                byte[] temp = s1.GetBuffer();
                MemoryStream s2 = new MemoryStream();
                s2.Write(temp, 0, temp.Length);
                s2.Position = 0;
                bmpImage.BeginInit();
                bmpImage.StreamSource = s2;
                bmpImage.EndInit();
                return bmpImage;
            }
            catch
            {
                return null;
            }
        }
        /// 通过帧号查询它的索引
        public int GetDivisionIndex(int i64FrameNo)
        {
            // Linear search for the scene starting exactly at i64FrameNo; returns -1 when none
            // does.
            try
            {
                for (int i = 0; i < JALNOTIADivisionFrameCollection.Count; i++)
                {
                    if (i64FrameNo == JALNOTIADivisionFrameCollection[i].FrameNo)
                    {
                        return i;
                    }
                }
                return -1;
            }
            catch
            {
                return -1;
            }
        }

        /// 获取Division的Left属性
        public double GetDivisionLeft(int index)
        {
            // Canvas left of scene index in pixels: its start frame times WidthOfPerFrame. With no
            // frames it is 0, and with one frame index 1 maps to the full width.
            try
            {
                if (JALNOTIADivisionFrameCollection.FrameNum == 0)
                {
                    return 0;
                }
                if (JALNOTIADivisionFrameCollection.FrameNum == 1)
                {
                    return (index == 1 ? AllDivisionWidth : 0);
                }
                double a = JALNOTIADivisionFrameCollection[index].FrameNo * WidthOfPerFrame;
                return a;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Lets the owner check after closing whether OK was used.
        /// </summary>
        public bool SaveChange
        {
            get
            {
                return this.m_SaveChange;
            }
        }

        /// 每帧画图的宽度
        public double WidthOfPerFrame
        {
            // Pixels per frame on the division canvas: the usable slider width over FrameNum minus
            // 1. It is the whole width for one frame, for none, or when there is no media object.
            // 1000 usable pixels and 501 frames give 2.
            get
            {
                int count = (JALNOTIADivisionFrameCollection.FrameNum);
                if (this.MediaObject == null)
                {
                    count = 1;
                }
                if (count <= 1)
                {
                    return this.AllDivisionWidth;
                }
                return this.AllDivisionWidth / (count - 1);
            }
        }

        /// <summary>
        /// Usable width of the division slider: its width minus the thumb width.
        /// </summary>
        public double AllDivisionWidth
        {
            get
            {
                return sliderDivision.Width - SliderThumbWidth;
            }
        }

        /// <summary>
        /// The wrapper around the native editor; assigned in OnLoaded and released on close.
        /// </summary>
        public CEditorWrapper MediaObject
        {
            get
            {
                return m_EditorOp;
            }
            set
            {
                m_EditorOp = value;
            }
        }

        /// 获取图片
        public System.Windows.Media.Imaging.BitmapSource GetImageRefByFrameNo(int i64FrameNo, bool modifyMark)
        {
            // Reads a frame as a 24-bit image at the thumbnail size set in OnLoaded, halving width
            // and height until height times row bytes over 4 is at most 129600. Rows are padded to
            // a multiple of 4 bytes: width 350 needs 1050 bytes, padded to 1052. A 1600 by 900
            // size halves twice to 400 by 225, whose 67500 uints fit. Returns null on any failure.
            uint width, height, line_bytes2;
            uint line_bytes;
            try
            {
                width = m_MediaWidth;
                height = m_MediaHeight;
                while (true)
                {
                    if (width % 4 == 0)
                    {
                        line_bytes = width * 3;
                    }
                    else
                    {
                        line_bytes = width * 3 + 4 - (width * 3) % 4;
                    }

                    if (height * line_bytes / 4 > (120 * 1080))
                    {
                        width = width / 2;
                        height = height / 2;
                    }
                    else
                    {
                        break;
                    }
                }
                // The buffer is counted in 32-bit units, so its byte size equals height times the
                // padded row bytes.
                uint[] BgraValues = new uint[height * line_bytes / 4];
                MediaObject.GetPictureByFrame(i64FrameNo, width, height, BgraValues);
                line_bytes2 = (uint)(((int)width * 3 + 3) / 4) * 4;
                // The stride line_bytes2 equals the padded row size computed above.
                BitmapSource temp = BitmapSource.Create((int)width, (int)height, 50, 50, System.Windows.Media.PixelFormats.Bgr24, BitmapPalettes.Halftone256, BgraValues, (int)line_bytes2);
                return temp;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Formats a frame as two-digit hours:minutes:seconds:frames; at 25 fps frame 3790 is
        /// 00:02:31:15. A zero rate gives all zeros.
        /// </summary>
        public string GetTimeStrOfFrameForModify(int i64FrameNo)
        {
            try
            {
                int ii = 0;
                int ss = 0;
                if (m_PlayRate != 0)
                {
                    ii = (int)(i64FrameNo % m_PlayRate);
                    ss = (int)(i64FrameNo / m_PlayRate);
                }
                int mm = ss / 60;
                ss = ss % 60;
                int hh = mm / 60;
                mm = mm % 60;
                string Result = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}",
                   hh, mm, ss, ii);
                return Result;
            }
            catch
            {
                return "00:00:00:00";
            }
        }

        /// <summary>
        /// Same as GetTimeStrOfFrameForModify, but the hours use one digit: frame 3790 at 25 fps
        /// gives 0:02:31:15. With a fractional rate, the frame part is the truncated remainder:
        /// frame 100 at 29.97 gives 0:00:03:10.
        /// </summary>
        public string GetTimeStrOfFrame(int i64FrameNo)
        {
            try
            {
                int ii = 0;
                int ss = 0;

                if (m_PlayRate != 0)
                {
                    ii = (int)(i64FrameNo % m_PlayRate);
                    ss = (int)(i64FrameNo / m_PlayRate);
                }
                int mm = ss / 60;
                ss = ss % 60;
                int hh = mm / 60;
                mm = mm % 60;

                string Result = string.Format("{0:D1}:{1:D2}:{2:D2}:{3:D2}",
                    hh, mm, ss, ii);
                return Result;
            }
            catch
            {
                return "0:00:00:00";
            }
        }

        /// <summary>
        /// Changing the active scene clears Active on the old frame and sets it on the new one. The
        /// new frame moves to the end of canvasDivisionFrame's children, with the yellow line
        /// re-added after it; later children are drawn over earlier ones. Setting null only clears
        /// the old frame.
        /// </summary>
        public JALNOTIADivisionFrame ActiveDivisionFrame
        {
            get
            {
                return m_ActiveDivisionFrame;
            }
            set
            {
                if (m_ActiveDivisionFrame != value)
                {
                    if (m_ActiveDivisionFrame != null)
                    {
                        m_ActiveDivisionFrame.Active = false;
                    }
                    m_ActiveDivisionFrame = value;
                    if (value != null)
                    {
                        canvasDivisionFrame.Children.Remove(m_RectSliderLine);
                        canvasDivisionFrame.Children.Remove(m_ActiveDivisionFrame);
                        canvasDivisionFrame.Children.Add(m_ActiveDivisionFrame);
                        canvasDivisionFrame.Children.Add(m_RectSliderLine);
                        value.Active = true;
                    }
                }
            }
        }
        /// 通过X轴坐标获取帧号.
        public int GetFrameNumByPos(double dPos)
        {
            // Nearest frame to a canvas X: with 2.5 pixels per frame, X 51 is 20.4, which rounds
            // to 20. Returns -1 when the frame width is 0.
            try
            {
                int value = -1;
                if (this.WidthOfPerFrame != 0)
                {
                    value = (int)Math.Floor(dPos / this.WidthOfPerFrame + 0.5);
                }
                return value;
            }
            catch
            {
                return -1;
            }
        }
        /// 分区的集合
        public FrameCollection JALNOTIADivisionFrameCollection
        {
            get
            {
                return this.m_JALNOTIADivisionFrameCollection;
            }
        }
        /// 命令管理器集合
        public CommandManager CMDManager
        {
            get
            {
                return m_CMDManager;
            }
        }
        /// <summary>
        /// Pixel width of scene index, from its start to the next start, or to the last frame for
        /// the final scene. Returns the full width when there are no scenes or at most one frame.
        /// </summary>
        public double GetDivisionWidth(int index)
        {
            try
            {
                if (this.JALNOTIADivisionFrameCollection.Count == 0 || this.JALNOTIADivisionFrameCollection.FrameNum <= 1)
                {
                    return this.AllDivisionWidth;
                }
                int NextFrameNo;
                if (index == this.JALNOTIADivisionFrameCollection.Count - 1)
                {
                    NextFrameNo = this.JALNOTIADivisionFrameCollection.FrameNum - 1;
                }
                else
                {
                    NextFrameNo = this.JALNOTIADivisionFrameCollection[index + 1].FrameNo;
                }
                double dWidth = (NextFrameNo - this.JALNOTIADivisionFrameCollection[index].FrameNo) * this.WidthOfPerFrame;
                return dWidth;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Repaints the area of scene index with the marked or unmarked brush; out-of-range indexes
        /// are ignored. The line colour and the Marked flag are left as they are.
        /// </summary>
        public void SetMarkedStatus(int index, bool bMarked)
        {
            try
            {
                if (index >= 0 && index < JALNOTIADivisionFrameCollection.Count)
                {
                    JALNOTIADivisionArea divArea = canvasDivisionArea.Children[index] as JALNOTIADivisionArea;
                    if (bMarked)
                    {
                        divArea.Area.Fill = this.sDivisionMarkedBrush;
                    }
                    else
                    {
                        divArea.Area.Fill = this.sDivisionUnMarkedBrush;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets a scene's end to NextNo minus 1 and fills its range and length strings. Start 0 and
        /// next 250 at 25 fps give 0:00:00:00 - 0:00:09:24 and a length of 0:00:10:00. Callers pass
        /// the next scene's start, or FrameNum for the last scene.
        /// </summary>
        public void SetSceneEnd(JALNOTIADivisionFrame targetFrame, int NextNo)
        {
            try
            {
                targetFrame.startandend = GetTimeStrOfFrame(targetFrame.FrameNo) + " - " +
                    GetTimeStrOfFrame(NextNo - 1);
                targetFrame.EndFrameNo = NextNo - 1;
                targetFrame.length = GetTimeStrOfFrame(NextNo - targetFrame.FrameNo);
            }
            catch
            {
            }
        }

        public double Percent
        {
            get
            {
                return m_Percent;
            }
        }

        /// <summary>
        /// Marked scene count; OnLoaded resets it to 0 before the first scene is added.
        /// </summary>
        public int SelectedAreaCount
        {
            get
            {
                return m_SelectedAreaCount;
            }
            set
            {
                m_SelectedAreaCount = value;
            }
        }

        /// <summary>
        /// True after the application power message closed the window.
        /// </summary>
        public bool NoPower
        {
            get
            {
                return m_NoPower;
            }
        }

        /// <summary>
        /// Shows whether a Marked change comes from the user; this class clears it while it sets
        /// Marked itself.
        /// </summary>
        public bool IsChangeMarkAction
        {
            get
            {
                return m_IsChangMarkAction;
            }
            set
            {
                m_IsChangMarkAction = value;
            }
        }

        /// <summary>
        /// Read by OnLoaded to decide whether incoming scene starts are milliseconds.
        /// </summary>
        public bool IsWorkingForDVRMS
        {
            set
            {
                m_IsWorkingForDVRMS = value;
            }
        }

        /// <summary>
        /// Scene limit checked by AddDivision after load.
        /// </summary>
        public int Max_Division_Count
        {
            get
            {
                return m_Max_Division_Count;
            }
            set
            {
                m_Max_Division_Count = value;
            }
        }

        public UInt64 LengthOfTime
        {
            get
            {
                return m_LengthOfTime;
            }
            set
            {
                m_LengthOfTime = value;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Selecting a list item on a right-button press makes its context menu act on that item.
        /// </summary>
        private void OnRightButtonDownItem(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ListBoxItem item = sender as ListBoxItem;
            item.IsSelected = true;
        }

        /// <summary>
        /// A double-click in the list plays the full video from the active scene's start. It stops
        /// any play, builds a timeline of the whole file and seeks to the start divided by the
        /// frame scale. Controls then switch to the playing state with editing disabled. With 1000
        /// frames and 500 timeline steps, start 300 seeks to 150.
        /// </summary>
        private void OnDoubleClickItem(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (m_PlayState != EditorPlayState.Stoped)
                {
                    this.OnClickStop(null, null);
                }
                int lastSelectedFrameNo = 0;
                // Without an active scene, playback starts at frame 0.
                for (int i = 0; i < JALNOTIADivisionFrameCollection.Count; i++)
                {
                    if (JALNOTIADivisionFrameCollection[i].Active == true)
                    {
                        lastSelectedFrameNo = JALNOTIADivisionFrameCollection[i].FrameNo;
                        break;
                    }
                }
                this.m_SelectedFrameCount = JALNOTIADivisionFrameCollection.FrameNum;
                MediaObject.CreateTimeline();
                MediaObject.AddSource();
                MediaObject.StartPlay();

                uint total = MediaObject.GetTotalFrame() - 1;
                if (total <= 0)
                {
                    return;
                }
                m_ScaleOfFrameCount = (float)this.m_SelectedFrameCount / (float)total;
                MediaObject.SetPosition((uint)Math.Floor(lastSelectedFrameNo / m_ScaleOfFrameCount));
                MediaObject.Play();
                m_MovieIsPlaying = true;
                m_PlayIsPaused = false;
                m_IsFastForwardPlaying = false;
                m_IsFastReversePlaying = false;

                // Volume and mute are applied after play starts, matching the current slider and
                // mute button.
                MediaObject.SetVolume((uint)sliderSoundModify.Value);
                if (m_Sounding)
                {
                    MediaObject.SetSilenceVolume(false);
                }
                else
                {
                    MediaObject.SetSilenceVolume(true);
                }

                TextBoxFrame.Visibility = Visibility.Hidden;

                imagePlaying.Visibility = Visibility.Visible;
                imagePaused.Visibility = Visibility.Hidden;
                imageFastReversing.Visibility = Visibility.Hidden;
                imageFastForwarding.Visibility = Visibility.Hidden;

                // The editing controls stay disabled until pause or stop re-enables them.
                btnAddDiv.IsEnabled = true;
                menuDivision.IsEnabled = false;
                pathThumb.Opacity = 0.3;
                this.btnUndo.IsEnabled = false;
                this.imageUndo.Opacity = 0.3;
                this.btnRedo.IsEnabled = false;
                this.imageRedo.Opacity = 0.3;
                btnCapturePicture.IsEnabled = false;
                lstDivisionMessage.IsEnabled = false;
                canvasDivisionFrame.IsEnabled = false;

                this.overHwndGrid.Visibility = Visibility.Hidden;
                this.insertHwndHostHere.Visibility = Visibility.Visible;
                int width = (int)insertHwndHostHere.ActualWidth;
                int height = (int)insertHwndHostHere.ActualHeight;
                MediaObject.SetPreviewRect(0, 0, width, height);

                ControlAllPlayButtonEnable(BTN_PAUSE, true);
                ControlAllPlayButtonEnable(BTN_STOP, true);
                ControlAllPlayButtonEnable(BTN_FAST_REVERSE, true);
                ControlAllPlayButtonEnable(BTN_FAST_FORWARD, true);
                ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, true);
                ControlAllPlayButtonEnable(BTN_STEP_FORWARD, true);

                m_PlayState = EditorPlayState.Playing;
            }
            catch
            {
            }

        }

        /// <summary>
        /// Sets the volume from the click X: X times the range over the width, plus the minimum. X
        /// 40 on a 100 wide slider with range 0 to 100 gives 40.
        /// </summary>
        private void OnMoveToLeft(object sender, MouseButtonEventArgs e)
        {
            try
            {
                double InitialValue = e.GetPosition(sliderSoundModify).X;
                sliderSoundModify.Value = ((InitialValue * (sliderSoundModify.Maximum - sliderSoundModify.Minimum)) / sliderSoundModify.Width) + sliderSoundModify.Minimum;
            }
            catch
            {
            }


        }
        /// <summary>
        /// Adds 20 percent of Maximum, capped at Maximum: 90 plus 20 becomes 100.
        /// </summary>
        private void OnMoveToRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                double InitialValue = sliderSoundModify.Value + sliderSoundModify.Maximum * 0.2;
                if (InitialValue < sliderSoundModify.Maximum)
                {
                    sliderSoundModify.Value = InitialValue;
                }
                else
                {
                    sliderSoundModify.Value = sliderSoundModify.Maximum;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Tracks held keys. Delete removes the active scene when not playing, F1 opens help, and
        /// Ctrl with Z or Y runs undo or redo. The flags stay set until key-up, so every key-down
        /// event while both keys are held repeats the command.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.Key)
                {
                    case Key.Tab:
                        m_TalKeyIsPressed = true;
                        break;
                    case Key.Delete:
                        {
                            if (this.ActiveDivisionFrame == null || this.m_MovieIsPlaying)
                            {
                                break;
                            }
                            OnDeleteFrame(null, null);
                        }
                        break;
                    case Key.F1:
                        this.OnClickHelp(null, null);
                        break;

                    case Key.LeftShift:
                    case Key.RightShift:
                        m_ShiftKeyIsPressed = true;
                        break;
                    case Key.RightCtrl:
                    case Key.LeftCtrl:
                        m_CtrlKeyIsPressed = true;
                        break;
                    case Key.Z:
                        m_ZKeyIsPressed = true;
                        break;
                    case Key.Y:
                        m_YKeyIsPressed = true;
                        break;
                }

                if (m_YKeyIsPressed && m_CtrlKeyIsPressed)
                {
                    this.OnClickRedo(null, null);
                }
                if (m_CtrlKeyIsPressed && m_ZKeyIsPressed)
                {
                    this.OnClickUndo(null, null);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Clears the held-key flags set by OnKeyDown.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Tab:
                    m_TalKeyIsPressed = false;
                    break;

                case Key.LeftShift:
                    m_ShiftKeyIsPressed = false;
                    break;
                case Key.RightShift:
                    m_ShiftKeyIsPressed = false;
                    break;
                case Key.RightCtrl:
                    m_CtrlKeyIsPressed = false;
                    break;
                case Key.LeftCtrl:
                    m_CtrlKeyIsPressed = false;
                    break;
                case Key.Z:
                    m_ZKeyIsPressed = false;
                    break;
                case Key.Y:
                    m_YKeyIsPressed = false;
                    break;
            }
        }

        /// <summary>
        /// Makes the previous scene active and scrolls its start to the left edge, wrapping from
        /// the first scene to the last.
        /// </summary>
        private void OnPrevDivClick()
        {
            try
            {
                if (this.ActiveDivisionFrame != null)
                {
                    int index = GetDivisionIndex(this.ActiveDivisionFrame.FrameNo);
                    if (index > 0)
                    {
                        ActiveDivisionFrame = JALNOTIADivisionFrameCollection[index - 1];
                        this.MakePosVisible(this.ActiveDivisionFrame.FrameNo * this.WidthOfPerFrame, HorizontalAlignment.Left);
                    }
                    else
                    {
                        ActiveDivisionFrame = JALNOTIADivisionFrameCollection[JALNOTIADivisionFrameCollection.Count - 1];
                        this.MakePosVisible(this.ActiveDivisionFrame.FrameNo * this.WidthOfPerFrame, HorizontalAlignment.Left);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Makes the next scene active and scrolls its right side into view, wrapping from the last
        /// scene to the first.
        /// </summary>
        private void OnNextDivClick()
        {
            try
            {
                if (this.ActiveDivisionFrame != null)
                {
                    int index = GetDivisionIndex(this.ActiveDivisionFrame.FrameNo);
                    if (index < JALNOTIADivisionFrameCollection.Count - 1)
                    {
                        ActiveDivisionFrame = JALNOTIADivisionFrameCollection[index + 1];
                        this.MakePosVisible(this.ActiveDivisionFrame.FrameNo * this.WidthOfPerFrame + this.ActiveDivisionFrame.Width, HorizontalAlignment.Right);
                    }
                    else
                    {
                        ActiveDivisionFrame = JALNOTIADivisionFrameCollection[0];
                        this.MakePosVisible(this.ActiveDivisionFrame.FrameNo * this.WidthOfPerFrame + this.ActiveDivisionFrame.Width, HorizontalAlignment.Right);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Positions the scroll marker over the play slider: offset over division width, times play
        /// width. Offset 500 on a 2010 wide slider with a 990 pixel play track puts it at about
        /// 246.
        /// </summary>
        private void OnDivisionViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                double scrollPercent = 0;
                if (sliderDivision.Width != 0)
                {
                    scrollPercent = DivisionViewer.HorizontalOffset / sliderDivision.Width * m_WidthPlaySlider;
                }

                Canvas.SetLeft(rectCopyOfScrollThumb, scrollPercent);
            }
            catch
            {
            }
        }

        /// Division鼠标右键响应
        private void OnDivisionAreaMouseRightDown(object sender, RoutedEventArgs e)
        {
            // Makes the clicked area's scene active, by finding the area's index in
            // canvasDivisionArea.
            try
            {
                JALNOTIADivisionArea divisionArea = sender as JALNOTIADivisionArea;
                for (int i = 0; i < JALNOTIADivisionFrameCollection.Count; i++)
                {
                    if (divisionArea == (canvasDivisionArea.Children[i] as JALNOTIADivisionArea))
                    {
                        //Set Active
                        ActiveDivisionFrame = JALNOTIADivisionFrameCollection[i];
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Toggles mute. The player is told only while a movie plays; the host's volume control,
        /// tooltip and icons always follow.
        /// </summary>
        private void OnClickSoundMark(object sender, RoutedEventArgs e)
        {
            try
            {

                if (m_Sounding)
                {
                    if (m_MovieIsPlaying)
                    {
                        MediaObject.SetSilenceVolume(true);
                    }
                    btnSoundMark.ToolTip = m_SoundEnable;
                    m_Sounding = false;

                    imageMuting.Visibility = Visibility.Visible;
                    imageSpeaker.Visibility = Visibility.Hidden;

                    host.pVolumeControl.SetMute(true);
                }
                else
                {
                    if (m_MovieIsPlaying)
                    {
                        MediaObject.SetSilenceVolume(false);
                    }
                    btnSoundMark.ToolTip = m_SoundDisable;
                    m_Sounding = true;

                    imageMuting.Visibility = Visibility.Hidden;
                    imageSpeaker.Visibility = Visibility.Visible;

                    host.pVolumeControl.SetMute(false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Any volume change that did not come from the registry unmutes. A rise that was not a
        /// drag, such as a click on the track, becomes a 20 percent step from the previous value:
        /// from 30 with Maximum 100 it goes to 50. The result is stored as m_preValue and sent to
        /// the host, and also to the player while playing.
        /// </summary>
        private void OnSoundValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_bValueFromRegistry)
                {
                    {
                        if (m_MovieIsPlaying)
                        {
                            MediaObject.SetSilenceVolume(false);
                        }

                        host.pVolumeControl.SetMute(false);
                        btnSoundMark.ToolTip = m_SoundDisable;
                        m_Sounding = true;

                        imageMuting.Visibility = Visibility.Hidden;
                        imageSpeaker.Visibility = Visibility.Visible;
                    }
                }
                if (sliderSoundModify.Value > m_preValue && !m_bMouseMoving)
                {
                    // A registry value is accepted once as given, and the flag is cleared.
                    if (m_bValueFromRegistry)
                    {
                        m_bValueFromRegistry = false;
                    }
                    else
                    {
                        sliderSoundModify.Value = m_preValue + sliderSoundModify.Maximum * SLIDER_FORWARD_PERCENT;
                    }
                }
                m_preValue = sliderSoundModify.Value;
                host.pVolumeControl.SetVolume((int)(m_preValue));
                if (m_MovieIsPlaying)
                {
                    MediaObject.SetVolume((uint)sliderSoundModify.Value);
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Drag detection for the volume slider: a move with the button down sets m_bMouseMoving,
        /// and button-up clears both flags.
        /// </summary>
        private void OnMouseMoving(object sender, MouseEventArgs e)
        {
            if (m_lButtonDown)
            {
                m_bMouseMoving = true;
            }
        }

        private void OnMouseLButtonDown(object sender, MouseEventArgs e)
        {
            m_lButtonDown = true;
        }

        private void OnMouseLButtonUp(object sender, MouseEventArgs e)
        {
            m_lButtonDown = false;
            m_bMouseMoving = false;
        }

        /// <summary>
        /// Starts preview play of the marked scenes only. It stops any play, adds each marked scene
        /// to a new timeline, sums their lengths into m_SelectedFrameCount and maps the slider
        /// position onto the timeline as SetPosition does, then switches controls to playing. It
        /// returns before starting when the position is in an unmarked scene with no marked scene
        /// after it.
        /// </summary>
        private void OnClickPreviewPlay(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState != EditorPlayState.Stoped)
                {
                    this.OnClickStop(null, null);
                }
                this.m_LengthOfUnCheckPrev = 0;
                int width = (int)insertHwndHostHere.ActualWidth;
                int height = (int)insertHwndHostHere.ActualHeight;
                MediaObject.SetPreviewRect(0, 0, width, height);
                int FrameCountNotInRange = 0;
                int PrePlayingDivision = 0;
                int tempSliderPlayValues = (int)sliderPlay.Value;
                m_SelectedFrameCount = 0;
                MediaObject.CreateTimeline();
                for (int i = 0; i < JALNOTIADivisionFrameCollection.Count; i++)
                {
                    JALNOTIADivisionFrameCollection[i].SendDivisionFrameEvent += new SendDivisionFrameHandler(this.OnSendDivisionFram);
                    if (JALNOTIADivisionFrameCollection[i].Marked)
                    {
                        // The last scene is added up to one frame before its end; every other
                        // marked scene up to its end.
                        if (JALNOTIADivisionFrameCollection.Count == 1 || (JALNOTIADivisionFrameCollection.Count - 1 == i))
                        {
                            MediaObject.AddSourceByDivision(JALNOTIADivisionFrameCollection[i].FrameNo, JALNOTIADivisionFrameCollection[i].EndFrameNo - 1);
                        }
                        else
                        {
                            MediaObject.AddSourceByDivision(JALNOTIADivisionFrameCollection[i].FrameNo, JALNOTIADivisionFrameCollection[i].EndFrameNo);
                        }


                        m_SelectedFrameCount += JALNOTIADivisionFrameCollection[i].EndFrameNo - JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                        if (JALNOTIADivisionFrameCollection[i].FrameNo <= sliderPlay.Value)
                        {
                            PrePlayingDivision = i;
                        }
                    }
                    else if (JALNOTIADivisionFrameCollection[i].EndFrameNo < sliderPlay.Value)
                    {
                        FrameCountNotInRange += JALNOTIADivisionFrameCollection[i].EndFrameNo - JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                    }
                    else if (JALNOTIADivisionFrameCollection[i].FrameNo <= sliderPlay.Value)
                    {
                        bool RangeFrameNotFinded = false;
                        for (int j = i; j < JALNOTIADivisionFrameCollection.Count; j++)
                        {
                            if (!JALNOTIADivisionFrameCollection[j].Marked)
                            {
                                FrameCountNotInRange += JALNOTIADivisionFrameCollection[j].EndFrameNo - JALNOTIADivisionFrameCollection[j].FrameNo + 1;
                            }
                            else
                            {
                                tempSliderPlayValues = JALNOTIADivisionFrameCollection[j].FrameNo;
                                PrePlayingDivision = j;
                                RangeFrameNotFinded = true;
                                break;
                            }
                        }
                        if (!RangeFrameNotFinded)
                        {
                            return;
                        }
                    }
                }
                // The playing scene and the unmarked total are stored for the progress callback
                // before the player starts reporting.
                m_PosOfPlayingDivision = PrePlayingDivision;
                m_LengthOfUnCheckPrev = FrameCountNotInRange;
                MediaObject.StartPlay();
                uint total = MediaObject.GetTotalFrame() - 1;
                if (total <= 0)
                {
                    return;
                }
                m_ScaleOfFrameCount = (float)this.m_SelectedFrameCount / (float)(total);
                // With 0–99 marked, 100–199 unmarked and 200–299 marked, a slider at 250 and a
                // player reporting 201 frames, the total is 200, the scale 1, and the seek goes to
                // 150.
                uint newPost = (uint)Math.Floor((double)((tempSliderPlayValues - FrameCountNotInRange) / m_ScaleOfFrameCount));
                MediaObject.SetPosition(newPost);
                MediaObject.Play();

                // m_IsPrevPlaying switches the slider, step and progress logic to the marked-scene
                // mapping until OnClickStop clears it.
                m_IsPrevPlaying = true;
                m_MovieIsPlaying = true;
                m_PlayIsPaused = false;
                m_IsFastForwardPlaying = false;
                m_IsFastReversePlaying = false;
                MediaObject.SetVolume((uint)sliderSoundModify.Value);
                if (m_Sounding)
                {
                    MediaObject.SetSilenceVolume(false);
                }
                else
                {
                    MediaObject.SetSilenceVolume(true);
                }
                this.overHwndGrid.Visibility = Visibility.Hidden;
                this.insertHwndHostHere.Visibility = Visibility.Visible;
                // The literals 2 to 7 are BTN_PAUSE through BTN_STEP_FORWARD.
                this.ControlAllPlayButtonEnable(2, true);
                this.ControlAllPlayButtonEnable(3, true);
                this.ControlAllPlayButtonEnable(4, true);
                this.ControlAllPlayButtonEnable(5, true);
                this.ControlAllPlayButtonEnable(6, true);
                this.ControlAllPlayButtonEnable(7, true);

                btnAddDiv.IsEnabled = true;
                menuDivision.IsEnabled = false;
                pathThumb.Opacity = 0.3;
                this.btnUndo.IsEnabled = false;
                this.imageUndo.Opacity = 0.3;
                this.btnRedo.IsEnabled = false;
                this.imageRedo.Opacity = 0.3;
                btnCapturePicture.IsEnabled = false;
                lstDivisionMessage.IsEnabled = false;
                canvasDivisionFrame.IsEnabled = false;

                TextBoxFrame.Visibility = Visibility.Visible;
                imagePlaying.Visibility = Visibility.Visible;
                imagePaused.Visibility = Visibility.Hidden;
                imageFastReversing.Visibility = Visibility.Hidden;
                imageFastForwarding.Visibility = Visibility.Hidden;

                this.m_PlayState = EditorPlayState.Playing;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Play button; ignored while already playing. From pause or a fast mode it continues the
        /// current timeline, pausing first to leave a fast mode. From stop it builds a full-file
        /// timeline and seeks to sliderPlay divided by the scale. In both cases the editing
        /// controls are disabled.
        /// </summary>
        private void OnClickPlay(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState == EditorPlayState.Playing)
                {
                    return;
                }

                int width = (int)insertHwndHostHere.ActualWidth;
                int height = (int)insertHwndHostHere.ActualHeight;
                MediaObject.SetPreviewRect(0, 0, width, height);

                imagePlaying.Visibility = Visibility.Visible;
                imagePaused.Visibility = Visibility.Hidden;
                imageFastReversing.Visibility = Visibility.Hidden;
                imageFastForwarding.Visibility = Visibility.Hidden;

                m_PlayState = EditorPlayState.Playing;
                ControlAllPlayButtonEnable(BTN_PAUSE, true);
                ControlAllPlayButtonEnable(BTN_STOP, true);
                ControlAllPlayButtonEnable(BTN_FAST_REVERSE, true);
                ControlAllPlayButtonEnable(BTN_FAST_FORWARD, true);

                if (m_PlayIsPaused || m_IsFastReversePlaying || m_IsFastForwardPlaying)
                {
                    // Ticks are 100 ns units, so dividing by 10 to the 7th gives seconds.
                    m_PlayResumeSeconds = (DateTime.Now.Ticks) / (10000 * 1000.0);

                    if (m_PlayIsPaused)
                    {
                        this.overHwndGrid.Visibility = Visibility.Hidden;
                        this.insertHwndHostHere.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.MediaObject.PausePlay();
                    }
                    this.MediaObject.ContinuePlay();
                    m_MovieIsPlaying = true;
                    m_PlayIsPaused = false;
                    m_IsFastReversePlaying = false;
                    m_IsFastForwardPlaying = false;

                    btnAddDiv.IsEnabled = true;
                    menuDivision.IsEnabled = false;
                    pathThumb.Opacity = 0.3;
                    this.btnUndo.IsEnabled = false;
                    this.imageUndo.Opacity = 0.3;
                    this.btnRedo.IsEnabled = false;
                    this.imageRedo.Opacity = 0.3;
                    btnCapturePicture.IsEnabled = false;
                    lstDivisionMessage.IsEnabled = false;
                    canvasDivisionFrame.IsEnabled = false;
                    ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, true);
                }
                else
                {
                    TextBoxFrame.Visibility = Visibility.Hidden;
                    ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, true);
                    ControlAllPlayButtonEnable(BTN_STEP_FORWARD, true);
                    // A fresh start always plays the whole file, so the scale compares all frames
                    // with the timeline length.
                    this.m_SelectedFrameCount = JALNOTIADivisionFrameCollection.FrameNum;
                    MediaObject.CreateTimeline();
                    MediaObject.AddSource();
                    MediaObject.StartPlay();
                    uint total = MediaObject.GetTotalFrame() - 1;
                    if (total <= 0)
                    {
                        return;
                    }
                    m_ScaleOfFrameCount = (float)this.m_SelectedFrameCount / (float)(total);
                    MediaObject.SetPosition((uint)Math.Floor(sliderPlay.Value / m_ScaleOfFrameCount));
                    MediaObject.Play();
                    this.insertHwndHostHere.Visibility = Visibility.Visible;
                    this.overHwndGrid.Visibility = Visibility.Hidden;
                    if (m_Sounding)
                    {
                        MediaObject.SetSilenceVolume(false);
                    }
                    else
                    {
                        MediaObject.SetSilenceVolume(true);
                    }

                    m_MovieIsPlaying = true;
                    m_PlayIsPaused = false;
                    m_IsFastForwardPlaying = false;
                    m_IsFastReversePlaying = false;
                    MediaObject.SetVolume((uint)sliderSoundModify.Value);

                    btnAddDiv.IsEnabled = true;
                    menuDivision.IsEnabled = false;
                    pathThumb.Opacity = 0.3;
                    this.btnUndo.IsEnabled = false;
                    this.imageUndo.Opacity = 0.3;
                    this.btnRedo.IsEnabled = false;
                    this.imageRedo.Opacity = 0.3;
                    btnCapturePicture.IsEnabled = false;
                    lstDivisionMessage.IsEnabled = false;
                    canvasDivisionFrame.IsEnabled = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Pauses from play or a fast mode, shows the still for the division slider frame, and
        /// re-enables editing and any undo or redo the stacks allow. Step buttons follow the
        /// position: in preview, step back needs a position after the first marked start and step
        /// forward one before the last marked end; otherwise the plain slider limits decide.
        /// </summary>
        private void OnClickPause(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState == EditorPlayState.Playing || m_PlayState == EditorPlayState.FastForward
                    || m_PlayState == EditorPlayState.FastReverse)
                {
                    this.MediaObject.PausePlay();
                    if (sliderPlay.Value != 0)
                    {
                        ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, true);
                    }
                    if (sliderPlay.Value != sliderPlay.Maximum)
                    {
                        ControlAllPlayButtonEnable(BTN_STEP_FORWARD, true);
                    }
                    this.overHwndGrid.Visibility = Visibility.Hidden;
                    this.insertHwndHostHere.Visibility = Visibility.Visible;
                    int position = (int)(sliderDivision.Value);
                    this.PreviewImage.Source = this.GetImageRefByFrameNo(position, false);

                    imagePlaying.Visibility = Visibility.Hidden;
                    imagePaused.Visibility = Visibility.Visible;
                    imageFastReversing.Visibility = Visibility.Hidden;
                    imageFastForwarding.Visibility = Visibility.Hidden;


                    this.ControlAllPlayButtonEnable(BTN_PAUSE, false);
                    this.ControlAllPlayButtonEnable(BTN_STOP, false);
                    this.ControlAllPlayButtonEnable(BTN_FAST_REVERSE, false);
                    this.ControlAllPlayButtonEnable(BTN_FAST_FORWARD, false);

                    btnAddDiv.IsEnabled = true;
                    menuDivision.IsEnabled = true;
                    pathThumb.Opacity = 1;
                    if (CMDManager.UndoStack.Count > 0)
                    {
                        this.btnUndo.IsEnabled = true;
                        this.imageUndo.Opacity = 1.0;
                    }
                    if (CMDManager.RedoStack.Count > 0)
                    {
                        this.btnRedo.IsEnabled = true;
                        this.imageRedo.Opacity = 1.0;
                    }
                    btnCapturePicture.IsEnabled = true;
                    // The list stays disabled while a preview is paused.
                    if (!m_IsPrevPlaying)
                    {
                        lstDivisionMessage.IsEnabled = true;
                    }
                    canvasDivisionFrame.IsEnabled = true;
                    m_PlayIsPaused = true;
                    m_PlayState = EditorPlayState.Paused;
                    if (m_IsPrevPlaying)
                    {
                        int PreMarkedendframeNo = GetFirstDivFrameNoUsed((int)sliderPlay.Value);
                        bool TarFramePre = sliderPlay.Value > PreMarkedendframeNo;
                        ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, TarFramePre);

                        PreMarkedendframeNo = GetLastDivFrameNoNext((int)sliderPlay.Value);
                        bool TarFrame = sliderPlay.Value < PreMarkedendframeNo;
                        ControlAllPlayButtonEnable(BTN_STEP_FORWARD, TarFrame);
                    }
                    else
                    {
                        bool TarFramePre = sliderPlay.Value > 0;
                        ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, TarFramePre);
                        TarFramePre = sliderPlay.Value < sliderPlay.Maximum;
                        ControlAllPlayButtonEnable(BTN_STEP_FORWARD, TarFramePre);
                    }
                }
            }
            catch
            {
            }
        }

        /// 点击『Stop』按钮.
        private void OnClickStop(object sender, RoutedEventArgs e)
        {
            // Stops any playback: clears all play flags, pauses the player, resets both sliders
            // and the player to frame 0, shows frame 0 as a still, hides the native view and
            // restores the editing controls. A call while already stopped returns at once.
            try
            {
                if (m_PlayState == EditorPlayState.Stoped)
                {
                    return;
                }
                m_PreviewStarted = false;
                this.m_PlayState = EditorPlayState.Stoped;
                m_MovieIsPlaying = false;
                m_IsPrevPlaying = false;
                m_PlayIsPaused = false;
                m_IsFastReversePlaying = false;
                m_IsFastForwardPlaying = false;
                this.MediaObject.PausePlay();
                int pos = 0;
                this.PreviewImage.Source = this.GetImageRefByFrameNo(pos, false);
                // The slider maxima are reset to the full frame range.
                this.sliderDivision.Maximum = this.JALNOTIADivisionFrameCollection.FrameNum - 1;
                this.sliderPlay.Maximum = this.JALNOTIADivisionFrameCollection.FrameNum - 1;
                this.sliderPlay.Value = 0;
                this.sliderDivision.Value = 0;
                MediaObject.SetPosition((uint)pos);

                this.insertHwndHostHere.Visibility = Visibility.Hidden;
                this.overHwndGrid.Visibility = Visibility.Visible;
                TextBoxFrame.Visibility = Visibility.Hidden;
                imagePlaying.Visibility = Visibility.Hidden;
                imagePaused.Visibility = Visibility.Hidden;
                imageFastReversing.Visibility = Visibility.Hidden;
                imageFastForwarding.Visibility = Visibility.Hidden;
                this.ControlAllPlayButtonEnable(BTN_PAUSE, false);
                this.ControlAllPlayButtonEnable(BTN_STOP, false);
                this.ControlAllPlayButtonEnable(BTN_FAST_REVERSE, false);
                this.ControlAllPlayButtonEnable(BTN_FAST_FORWARD, false);
                this.ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, false);
                this.ControlAllPlayButtonEnable(BTN_STEP_FORWARD, false);
                btnAddDiv.IsEnabled = true;
                menuDivision.IsEnabled = true;
                pathThumb.Opacity = 1;
                if (CMDManager.UndoStack.Count > 0)
                {
                    this.btnUndo.IsEnabled = true;
                    this.imageUndo.Opacity = 1.0;
                }
                if (CMDManager.RedoStack.Count > 0)
                {
                    this.btnRedo.IsEnabled = true;
                    this.imageRedo.Opacity = 1.0;
                }
                btnCapturePicture.IsEnabled = true;
                lstDivisionMessage.IsEnabled = true;
                canvasDivisionFrame.IsEnabled = true;
            }
            catch
            {
            }

        }

        /// <summary>
        /// Fast reverse from play, fast forward or pause. From pause, the native view comes back
        /// and editing is disabled again.
        /// </summary>
        private void OnClickFastReverse(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState == EditorPlayState.Playing || m_PlayState == EditorPlayState.FastForward
                    || m_PlayState == EditorPlayState.Paused)
                {
                    if (this.m_PlayState == EditorPlayState.Paused)
                    {
                        this.overHwndGrid.Visibility = Visibility.Hidden;
                        this.insertHwndHostHere.Visibility = Visibility.Visible;

                        btnAddDiv.IsEnabled = true;
                        menuDivision.IsEnabled = false;
                        pathThumb.Opacity = 0.3;
                        this.btnUndo.IsEnabled = false;
                        this.imageUndo.Opacity = 0.3;
                        this.btnRedo.IsEnabled = false;
                        this.imageRedo.Opacity = 0.3;
                        btnCapturePicture.IsEnabled = false;
                        lstDivisionMessage.IsEnabled = false;
                        canvasDivisionFrame.IsEnabled = false;
                    }
                    this.MediaObject.Reverse();
                    m_IsFastReversePlaying = true;
                    m_IsFastForwardPlaying = false;
                    m_PlayIsPaused = false;
                    this.ControlAllPlayButtonEnable(BTN_PAUSE, true);
                    this.ControlAllPlayButtonEnable(BTN_STOP, true);
                    this.ControlAllPlayButtonEnable(BTN_FAST_REVERSE, true);
                    this.ControlAllPlayButtonEnable(BTN_FAST_FORWARD, true);

                    imagePlaying.Visibility = Visibility.Hidden;
                    imagePaused.Visibility = Visibility.Hidden;
                    imageFastReversing.Visibility = Visibility.Visible;
                    imageFastForwarding.Visibility = Visibility.Hidden;

                    this.m_PlayState = EditorPlayState.FastReverse;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fast forward; the same steps as OnClickFastReverse, using Forward.
        /// </summary>
        private void OnClickFastForward(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState == EditorPlayState.Playing || m_PlayState == EditorPlayState.FastReverse
                    || m_PlayState == EditorPlayState.Paused)
                {
                    if (this.m_PlayState == EditorPlayState.Paused)
                    {
                        this.overHwndGrid.Visibility = Visibility.Hidden;
                        this.insertHwndHostHere.Visibility = Visibility.Visible;

                        btnAddDiv.IsEnabled = true;
                        menuDivision.IsEnabled = false;
                        pathThumb.Opacity = 0.3;
                        this.btnUndo.IsEnabled = false;
                        this.imageUndo.Opacity = 0.3;
                        this.btnRedo.IsEnabled = false;
                        this.imageRedo.Opacity = 0.3;
                        btnCapturePicture.IsEnabled = false;
                        lstDivisionMessage.IsEnabled = false;
                        canvasDivisionFrame.IsEnabled = false;
                    }
                    this.MediaObject.Forward();
                    m_IsFastForwardPlaying = true;
                    m_IsFastReversePlaying = false;
                    m_PlayIsPaused = false;
                    this.ControlAllPlayButtonEnable(BTN_PAUSE, true);
                    this.ControlAllPlayButtonEnable(BTN_STOP, true);
                    this.ControlAllPlayButtonEnable(BTN_FAST_REVERSE, true);
                    this.ControlAllPlayButtonEnable(BTN_FAST_FORWARD, true);

                    imagePlaying.Visibility = Visibility.Hidden;
                    imagePaused.Visibility = Visibility.Hidden;
                    imageFastReversing.Visibility = Visibility.Hidden;
                    imageFastForwarding.Visibility = Visibility.Visible;

                    this.m_PlayState = EditorPlayState.FastForward;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Steps one frame back, pausing first unless already paused or at frame 0. In preview, a
        /// step from the first frame of a scene whose previous scene is unmarked jumps to the end
        /// of the nearest earlier marked scene, so unmarked frames are skipped. Step back is
        /// disabled at frame 0, or when no earlier marked scene exists.
        /// </summary>
        private void OnClickStepBackward(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState != EditorPlayState.Paused && (sliderPlay.Value != 0))
                {
                    this.OnClickPause(null, null);
                }
                if (m_IsPrevPlaying)
                {
                    int preFrameNo = 0;
                    int curDivIndex = GetCurDivID((int)this.sliderPlay.Value);
                    if (curDivIndex == 0)
                    {
                        sliderPlay.Value -= 1;
                    }
                    else
                    {
                        preFrameNo = GetFirstDivEndNumBefore((int)this.sliderPlay.Value);
                        // IsInPreDivRange means one frame after this scene's start;
                        // IsInCurDivRange means exactly at its start.
                        bool IsInPreDivRange = CheckIfInPrerange((int)this.sliderPlay.Value);
                        bool IsInCurDivRange = CheckIfInrange((int)this.sliderPlay.Value);
                        if (IsInPreDivRange)
                        {
                            if (preFrameNo == 0)
                            {
                                this.sliderPlay.Value -= 1;
                                this.ControlAllPlayButtonEnable(6, false);
                            }
                            else
                            {
                                this.sliderPlay.Value -= 1;
                            }
                        }
                        else if (IsInCurDivRange)
                        {
                            if (!this.JALNOTIADivisionFrameCollection[curDivIndex - 1].Marked)
                            {
                                sliderPlay.Value = preFrameNo;
                            }
                            else
                            {
                                this.sliderPlay.Value -= 1;
                            }
                        }
                        else
                        {
                            this.sliderPlay.Value -= 1;
                        }
                    }
                }
                else
                {
                    this.sliderPlay.Value -= 1;
                }
                if (sliderPlay.Value == 0)
                {
                    this.ControlAllPlayButtonEnable(6, false);
                }
                this.ControlAllPlayButtonEnable(7, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Steps one frame forward, with the same rules reversed: from the last frame of a scene
        /// followed by an unmarked one, it jumps to the next marked start. In preview, step forward
        /// is disabled once the played frames reach the marked total.
        /// </summary>
        private void OnClickStepForward(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState != EditorPlayState.Paused && (sliderPlay.Value != 0))
                {
                    this.OnClickPause(null, null);
                }
                if (m_IsPrevPlaying)
                {
                    int preFrameNo = 0;
                    int curDivIndex = GetCurDivID((int)this.sliderPlay.Value);
                    if (curDivIndex == JALNOTIADivisionFrameCollection.Count - 1)
                    {
                        sliderPlay.Value += 1;
                    }
                    else
                    {
                        preFrameNo = GetFirstFrameNext((int)this.sliderPlay.Value);
                        bool IsInNextDivRange = CheckIfInNextrange((int)this.sliderPlay.Value);
                        bool IsInCurDivRange = CheckIfInrangeN((int)this.sliderPlay.Value);
                        if (IsInNextDivRange)
                        {
                            if (preFrameNo == 0)
                            {
                                this.sliderPlay.Value += 1;
                                this.ControlAllPlayButtonEnable(7, false);
                            }
                            else
                            {
                                this.sliderPlay.Value += 1;
                            }
                        }
                        else if (IsInCurDivRange)
                        {
                            if (!this.JALNOTIADivisionFrameCollection[curDivIndex + 1].Marked)
                            {
                                sliderPlay.Value = preFrameNo;
                            }
                            else
                            {
                                this.sliderPlay.Value += 1;
                            }
                        }
                        else
                        {
                            this.sliderPlay.Value += 1;
                        }
                    }
                    // Compares the frames played so far, the position minus the unmarked frames
                    // before it, with the marked total.
                    if (sliderPlay.Value - GetUnSelectFrameCount((int)sliderPlay.Value) >= this.GetSelectFrameCount())
                    {
                        this.ControlAllPlayButtonEnable(7, false);
                    }
                }
                else
                {
                    this.sliderPlay.Value += 1;
                }
                if (sliderPlay.Value == sliderPlay.Maximum)
                {
                    this.ControlAllPlayButtonEnable(7, false);
                }
                this.ControlAllPlayButtonEnable(6, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Cancel closes without saving the scene list.
        /// </summary>
        private void OnClickCancel(object sender, RoutedEventArgs e)
        {
            m_SaveChange = false;
            this.Close();
        }

        /// <summary>
        /// OK sets m_SaveChange before closing, so OnEditorUIClosed writes the scene list back.
        /// </summary>
        private void OnClickOk(object sender, RoutedEventArgs e)
        {
            try
            {
                m_SaveChange = true;
                this.Close();
            }
            catch
            {
            }
        }

        private void OnActiveFrameChangeHandler(object sender, ActiveFrameChangeEventArgs e)
        {
        }

        /// <summary>
        /// A frame whose number changed is moved to the canvas position of its new FrameNo.
        /// </summary>
        private void OnFrameNumChangeHandler(object sender, FrameNumChangeEventArgs e)
        {
            try
            {
                JALNOTIADivisionFrame frame = sender as JALNOTIADivisionFrame;
                double left = frame.FrameNo * this.WidthOfPerFrame;
                this.MoveFramePos(frame, left);
            }
            catch
            {
            }
        }

        private void ChangeMenuState(int FrameNo,bool Marked)
        {
        }

        /// <summary>
        /// Undo is only allowed when paused or stopped. The list index to reselect is computed
        /// first: when the last item is selected, the one before it is used. When the index does
        /// not change, SelectionChanged does not fire, so the handler is called directly.
        /// </summary>
        private void OnClickUndo(Object ob, RoutedEventArgs re)
        {
            try
            {
                int i = -1;
                if (m_SelectedIndex == JALNOTIADivisionFrameCollection.Count - 1 && m_SelectedIndex != 0)
                {
                    i = m_SelectedIndex - 1;
                }
                else
                {
                    i = m_SelectedIndex;
                }

                if (this.m_PlayState != EditorPlayState.Paused && this.m_PlayState != EditorPlayState.Stoped)
                {
                    return;
                }
                CMDManager.UndoCommand();
                if (CMDManager.UndoStack.Count < 1)
                {
                    this.btnUndo.IsEnabled = false;
                    this.imageUndo.Opacity = 0.3;
                }
                this.btnRedo.IsEnabled = true;
                this.imageRedo.Opacity = 1.0;

                lstDivisionMessage.SelectedIndex = i;
                if (i == m_SelectedIndex)
                {
                    OnListBoxSelectChanged(null, null);
                }

            }
            catch
            {
            }
        }
        /// <summary>
        /// Redo is only allowed when paused or stopped; undo becomes available afterwards.
        /// </summary>
        private void OnClickRedo(Object ob, RoutedEventArgs re)
        {
            try
            {
                if (this.m_PlayState != EditorPlayState.Paused && this.m_PlayState != EditorPlayState.Stoped)
                {
                    return;
                }
                CMDManager.RedoCommand();
                if (CMDManager.RedoStack.Count < 1)
                {
                    this.btnRedo.IsEnabled = false;
                    this.imageRedo.Opacity = 0.3;
                }
                this.btnUndo.IsEnabled = true;
                this.imageUndo.Opacity = 1.0;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Handles the checkbox in a list item. Unchecking when no marked scene remains re-checks
        /// it, shows the message and pops the top two undo entries. When paused during preview,
        /// unchecking the scene under the position jumps to the first marked start; otherwise the
        /// step buttons and time display are recomputed for the new marks.
        /// </summary>
        private void OnCheckBox_Click(object ob, RoutedEventArgs re)
        {
            try
            {
                if (SelectedAreaCount <= 0 && ((CheckBox)ob).IsChecked == false)
                {
                    ((CheckBox)ob).IsChecked = true;
                    MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    this.m_CMDManager.UndoStack.Pop();
                    this.m_CMDManager.UndoStack.Pop();
                    if (m_CMDManager.UndoStack.Count > 0)
                    {
                        this.btnUndo.IsEnabled = true;
                        this.imageUndo.Opacity = 1.0;
                    }
                    else
                    {
                        this.btnUndo.IsEnabled = false;
                        this.imageUndo.Opacity = 0.3;
                    }
                }
                else if (m_PlayState == EditorPlayState.Paused)
                {
                    if (m_IsPrevPlaying && m_divCurrent != null)
                    {
                        if (((CheckBox)ob).IsChecked == false)
                        {
                            if (this.sliderPlay.Value >= ((double)m_divCurrent.FrameNo - 0.5) && (this.sliderPlay.Value <= ((double)m_divCurrent.EndFrameNo) + 0.5))
                            {
                                sliderPlay.Value = (double)GetFirstMarkedDivFrameNo();
                                sliderDivision.Value = sliderPlay.Value;
                                this.ControlAllPlayButtonEnable(6, false);
                                this.ControlAllPlayButtonEnable(7, true);
                                if (m_IsPrevPlaying && m_divCurrent != null)
                                {
                                    this.TextBoxFrameTime.Text = this.GetTimeStrOfFrame(GetSelectFrameCount() - 1) + " / " +
                                        this.GetTimeStrOfFrame((int)this.sliderPlay.Value - this.GetUnSelectFrameCount((int)this.sliderPlay.Value) - 1);
                                    m_FrameCountWhenPreview = GetTimeStrOfFrame(GetSelectFrameCount() - 1);
                                    m_LengthOfUnCheckPrev = this.GetUnSelectFrameCount((int)this.sliderPlay.Value);
                                }
                                return;
                            }
                        }
                    }
                    if (m_IsPrevPlaying && m_divCurrent != null)
                    {
                        {
                            // Step back is allowed when an earlier marked scene ends before the
                            // position, unless the position is the first marked start, or when the
                            // current scene is marked and the position is past its start.
                            if (GetFirstDivEndNumBefore((int)this.sliderPlay.Value) < (int)this.sliderPlay.Value)
                            {
                                if (this.sliderPlay.Value == GetFirstMarkedDivFrameNo())
                                {
                                    this.ControlAllPlayButtonEnable(6, false);
                                }
                                else
                                {
                                    this.ControlAllPlayButtonEnable(6, true);
                                }
                            }
                            else
                            {
                                int iMarkedindex = GetCurDivID((int)this.sliderPlay.Value);
                                if (this.JALNOTIADivisionFrameCollection[iMarkedindex].Marked
                                    && this.JALNOTIADivisionFrameCollection[iMarkedindex].FrameNo < (int)this.sliderPlay.Value)
                                {
                                    this.ControlAllPlayButtonEnable(6, true);
                                }
                                else
                                {
                                    this.ControlAllPlayButtonEnable(6, false);
                                }
                            }
                        }
                        // Step forward is allowed when a later marked scene exists, or the current
                        // scene is marked and the position is before its end.
                        if (GetFirstFrameNext((int)this.sliderPlay.Value) > (int)this.sliderPlay.Value)
                        {
                            this.ControlAllPlayButtonEnable(7, true);
                        }
                        else
                        {
                            int iMarkedindex = GetCurDivID((int)this.sliderPlay.Value);
                            if (this.JALNOTIADivisionFrameCollection[iMarkedindex].Marked
                                && this.JALNOTIADivisionFrameCollection[iMarkedindex].EndFrameNo > (int)this.sliderPlay.Value)
                            {
                                this.ControlAllPlayButtonEnable(7, true);
                            }
                            else
                            {
                                this.ControlAllPlayButtonEnable(7, false);
                            }
                        }
                    }
                }
                if (m_IsPrevPlaying && this.m_divCurrent != null)
                {
                    this.TextBoxFrameTime.Text = this.GetTimeStrOfFrame(GetSelectFrameCount() - 1) + " / " + this.GetTimeStrOfFrame((int)this.sliderPlay.Value - this.GetUnSelectFrameCount((int)this.sliderPlay.Value));
                    m_FrameCountWhenPreview = GetTimeStrOfFrame(GetSelectFrameCount() - 1);
                    this.m_LengthOfUnCheckPrev = this.GetUnSelectFrameCount((int)this.sliderPlay.Value);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Menu check toggle that refuses to clear the last marked item.
        /// </summary>
        private void OnMenuCheck_Click(Object ob, RoutedEventArgs re)
        {
            try
            {
                MenuItem item = ob as MenuItem;
                if (item.IsChecked)
                {
                    if (SelectedAreaCount <= 1)
                    {
                        MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    else
                    {
                        item.IsChecked = false;
                    }
                }
                else
                {
                    item.IsChecked = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Toggles the mark of the scene whose area menu was used, recolouring its line and area
        /// and setting Marked. Unmarking the last marked scene is refused with a message.
        /// </summary>
        private void OnmiCheck_Click(Object ob, RoutedEventArgs re)
        {
            try
            {
                MenuItem item = ob as MenuItem;
                for (int i = 0; i < this.canvasDivisionArea.Children.Count; i++)
                {
                    if (item == (this.canvasDivisionArea.Children[i] as JALNOTIADivisionArea).ContextMenu.Items[0])
                    {
                        if (item.IsChecked)
                        {
                            if (SelectedAreaCount <= 1)
                            {
                                MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                            else
                            {
                                (this.canvasDivisionLine.Children[i] as Line).Stroke = this.sDivisionUnMarkedBrush;
                                (this.canvasDivisionArea.Children[i] as JALNOTIADivisionArea).Area.Fill = this.sDivisionUnMarkedBrush;
                                this.JALNOTIADivisionFrameCollection[i].Marked = false;
                                item.IsChecked = false;
                            }
                        }
                        else
                        {
                            (this.canvasDivisionLine.Children[i] as Line).Stroke = this.sDivisionMarkedBrush;
                            (this.canvasDivisionArea.Children[i] as JALNOTIADivisionArea).Area.Fill = this.sDivisionMarkedBrush;
                            this.JALNOTIADivisionFrameCollection[i].Marked = true;
                            item.IsChecked = true;
                        }
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the active scene's start, so the scene joins the one before it, records a
        /// DeleteCommand and makes the previous scene active. The first scene and the last marked
        /// scene are not removed.
        /// </summary>
        private void OnmiDeletePrev_Click(Object ob, RoutedEventArgs re)
        {
            try
            {
                if (this.ActiveDivisionFrame == null)
                {
                    return;
                }
                int index = GetDivisionIndex((int)this.ActiveDivisionFrame.FrameNo);
                if (index < 1)
                {
                    return;
                }
                if (this.ActiveDivisionFrame.Marked && this.m_SelectedAreaCount <= 1)
                {
                    MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                DeleteCommand dCmd = new DeleteCommand(this, this.ActiveDivisionFrame.FrameNo, this.ActiveDivisionFrame.Marked);
                CMDManager.OperationCommand(dCmd);
                this.btnUndo.IsEnabled = true;
                this.imageUndo.Opacity = 1.0;
                this.btnRedo.IsEnabled = false;
                this.imageRedo.Opacity = 0.3;
                this.RemoveDivision(this.ActiveDivisionFrame.FrameNo);
                this.ActiveDivisionFrame = this.JALNOTIADivisionFrameCollection[index - 1];
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the next scene's start, so that scene joins the active one. Does nothing for the
        /// last scene, and refuses when the next scene is the last marked one.
        /// </summary>
        private void OnmiDeleteNext_Click(Object ob, RoutedEventArgs re)
        {
            try
            {
                if (this.ActiveDivisionFrame == null)
                {
                    return;
                }
                int index = GetDivisionIndex((int)this.ActiveDivisionFrame.FrameNo);
                if (index >= this.JALNOTIADivisionFrameCollection.Count - 1)
                {
                    return;
                }
                if (this.JALNOTIADivisionFrameCollection[index + 1].Marked && this.m_SelectedAreaCount <= 1)
                {
                    MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                DeleteCommand dCmd = new DeleteCommand(this, this.JALNOTIADivisionFrameCollection[index + 1].FrameNo, this.JALNOTIADivisionFrameCollection[index + 1].Marked);
                CMDManager.OperationCommand(dCmd);
                this.btnUndo.IsEnabled = true;
                this.imageUndo.Opacity = 1.0;
                this.btnRedo.IsEnabled = false;
                this.imageRedo.Opacity = 0.3;
                this.RemoveDivision(this.JALNOTIADivisionFrameCollection[index + 1].FrameNo);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds a scene start at the division slider frame, rounded, when not playing or
        /// previewing. The new scene gets the marked status the collection reports for that frame,
        /// becomes active and is recorded as an InsertCommand at its index.
        /// </summary>
        private void OnAddFrame(object sender, RoutedEventArgs e)
        {
            if (m_IsPrevPlaying || m_PlayState == EditorPlayState.Playing
                || m_PlayState == EditorPlayState.FastForward
                    || m_PlayState == EditorPlayState.FastReverse)
            {
                return;
            }
            try
            {
                int i64FrameNo = (int)(Math.Floor(sliderDivision.Value + 0.5));
                bool bMarked = this.JALNOTIADivisionFrameCollection.GetFrameMarkedStatus(i64FrameNo);
                int index = (int)this.JALNOTIADivisionFrameCollection.GetAppendIndex(i64FrameNo);

                if (index >= 0)
                {
                    JALNOTIADivisionFrame frame = null;
                    frame = this.AddDivision(i64FrameNo, bMarked, false);
                    if (frame != null)
                    {
                        this.ActiveDivisionFrame = frame;
                        InsertCommand iCmd = new InsertCommand(this, index);
                        CMDManager.OperationCommand(iCmd);
                        this.btnUndo.IsEnabled = true;
                        this.imageUndo.Opacity = 1.0;
                        this.btnRedo.IsEnabled = false;
                        this.imageRedo.Opacity = 0.3;
                    }
                    // A press flag left over from the slider is cleared while a movie plays.
                    if (m_MovieIsPlaying)
                    {
                        m_bMouseLDownOnSliderPlay = false;
                    }
                }
                else if (index == -1)
                {
                    MessageBox.Show(m_MessageTooShortScene, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletes the active scene's start when paused or stopped, unless it is the last marked
        /// scene. The deletion is recorded as a DeleteCommand, and no scene is active afterwards.
        /// </summary>
        private void OnDeleteFrame(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState != EditorPlayState.Paused && m_PlayState != EditorPlayState.Stoped)
                {
                    return;
                }
                if (this.ActiveDivisionFrame != null)
                {
                    int iFrameNo = this.ActiveDivisionFrame.FrameNo;
                    bool istrue = this.ActiveDivisionFrame.Marked;
                    if (istrue && this.m_SelectedAreaCount <= 1)
                    {
                        MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    this.RemoveDivision(this.ActiveDivisionFrame.FrameNo);
                    DeleteCommand dCmd = new DeleteCommand(this, iFrameNo, istrue);
                    CMDManager.OperationCommand(dCmd);
                    this.btnUndo.IsEnabled = true;
                    this.imageUndo.Opacity = 1.0;
                    this.btnRedo.IsEnabled = false;
                    this.imageRedo.Opacity = 0.3;
                    this.ActiveDivisionFrame = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the modify dialog for the active scene, except for the first scene. The allowed
        /// start range keeps m_MinDivisionSpace frames from both neighbours: between starts 100 and
        /// 400 with minimum 25, the start may go from 125 to 375.
        /// </summary>
        private void showModifyWin(Object ob, RoutedEventArgs re)
        {
            //显示修改窗口
            try
            {
                if (this.ActiveDivisionFrame == null)
                {
                    return;
                }
                if (ActiveDivisionFrame.FrameNo == 0)
                {
                    return;
                }
                int index = this.JALNOTIADivisionFrameCollection.IndexOf(this.ActiveDivisionFrame);
                int startFrameNo = this.JALNOTIADivisionFrameCollection[index - 1].FrameNo + m_MinDivisionSpace;
                int endFrameNo;
                if (index == this.JALNOTIADivisionFrameCollection.Count - 1)
                {
                    endFrameNo = this.JALNOTIADivisionFrameCollection.FrameNum - m_MinDivisionSpace;
                }
                else
                {
                    endFrameNo = this.JALNOTIADivisionFrameCollection[index + 1].FrameNo - m_MinDivisionSpace;
                }
                ModifyDlg dlg = new ModifyDlg(this, this.ActiveDivisionFrame.FrameNo,
                    startFrameNo, endFrameNo);
                dlg.Owner = this;
                dlg.ShowDialog();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maximizing sizes the window to the working area of the screen containing point 0,0,
        /// after saving the normal size; returning to normal restores that size. Both re-run the
        /// layout.
        /// </summary>
        private void OnWinStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (WindowState == WindowState.Maximized && m_EditorUiState == WindowState.Normal)
                {
                    m_WinWidth = this.Width;
                    m_WinHeight = this.Height;
                    System.Drawing.Rectangle tem = System.Windows.Forms.Screen.GetWorkingArea(new System.Drawing.Point(0, 0));
                    this.Height = tem.Height;
                    this.Width = tem.Width;
                    OnWinSizeChanged(null, null);
                    m_EditorUiState = WindowState.Maximized;
                }
                else if (WindowState == WindowState.Normal && m_EditorUiState == WindowState.Maximized)
                {
                    this.Width = m_WinWidth;
                    this.Height = m_WinHeight;
                    OnWinSizeChanged(null, null);
                    m_EditorUiState = WindowState.Normal;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Re-lays out the window for a new size. DivisionViewer becomes the window width minus 20,
        /// the division slider and canvases are recomputed for the current zoom, and areas and
        /// frames are rescaled end to end. The play slider and its lines are resized, and each line
        /// is set from its scene's start and end. Width and Height are read at the start and
        /// assigned back at the end. The first run starts the 100 ms timer, whose tick runs this
        /// once more.
        /// </summary>
        private void OnWinSizeChanged(object sender, EventArgs e)
        {
            try
            {
                double height = this.Width;
                double width = this.Height;
                DivisionViewer.Width = (this.Width - 4) - 16;
                m_DivisionViewWidth = DivisionViewer.Width;
                double oldSliderWidth = sliderDivision.Width - SliderThumbWidth;
                // Ratio of new to old usable width at the current zoom, applied to every area
                // below.
                double Percent = (m_DivisionViewWidth - SliderThumbWidth) * sliderZoom.Value / oldSliderWidth;
                sliderDivision.Width = (m_DivisionViewWidth - SliderThumbWidth) * sliderZoom.Value + SliderThumbWidth;
                canvasDivisionArea.Width = sliderDivision.Width;
                canvasContainer.Width = sliderDivision.Width;
                canvasDivisionFrame.Width = sliderDivision.Width;
                canvasFrameMark.Width = sliderDivision.Width;

                double dFrameOffset = this.WidthOfPerFrame;
                for (int j = 1; j < (int)canvasFrameMark.Children.Count; j++)
                {
                    if ((int)canvasFrameMark.Children[j].Visibility == (int)Visibility.Visible)
                    {
                        Canvas.SetLeft(canvasFrameMark.Children[j], dFrameOffset * m_MinFrameCountBetweenMark * j);
                    }
                }

                double newOffset = 0;

                for (int i = 0; i < (int)canvasDivisionArea.Children.Count; i++)
                {
                    JALNOTIADivisionArea divisionArea = canvasDivisionArea.Children[i] as JALNOTIADivisionArea;
                    divisionArea.Width = divisionArea.Width * Percent;
                    Canvas.SetLeft(divisionArea, newOffset);
                    JALNOTIADivisionFrame item;
                    item = JALNOTIADivisionFrameCollection[i];
                    Canvas.SetLeft(item, newOffset);
                    newOffset = newOffset + divisionArea.Width;

                }
                this.UpdateLayout();
                if (this.JALNOTIADivisionFrameCollection != null &&
                    this.JALNOTIADivisionFrameCollection.Count > 0)
                {
                    this.MakeSureShowFullFrame(this.JALNOTIADivisionFrameCollection[this.JALNOTIADivisionFrameCollection.Count - 1]);
                }

                // The play slider is 28 narrower than the viewer, and its line canvas, border and
                // scroll marker follow its usable width.
                sliderPlay.Width = (m_DivisionViewWidth - 28);
                canvasRectAndLine.Width = sliderPlay.Width + 12;
                canvasDivisionLine.Width = sliderPlay.Width - SliderThumbWidth;
                rectBorderLine.Width = sliderPlay.Width + 2 - SliderThumbWidth;
                if (sliderZoom.Value > 1)
                {
                    rectCopyOfScrollThumb.Width = (sliderPlay.Width + 2 - SliderThumbWidth) / sliderZoom.Value;
                }
                else
                {
                    rectCopyOfScrollThumb.Width = sliderPlay.Width - SliderThumbWidth + 2;
                }
                m_WidthPlaySlider = sliderPlay.Width - SliderThumbWidth;

                if (MediaObject != null)
                {
                    if (JALNOTIADivisionFrameCollection.FrameNum <= 1)
                    {
                        m_WidthPerFrameOnPlay = m_WidthPlaySlider;
                    }
                    else
                    {
                        m_WidthPerFrameOnPlay = (double)m_WidthPlaySlider / (double)(JALNOTIADivisionFrameCollection.FrameNum - 1);
                    }
                    // Line i spans from its start to one past its end, except the last line, which
                    // stops at its end frame.
                    for (int i = 0; i < canvasDivisionLine.Children.Count; i++)
                    {
                        Line tmpLeft = (Line)canvasDivisionLine.Children[i];
                        tmpLeft.X1 = JALNOTIADivisionFrameCollection[i].FrameNo * m_WidthPerFrameOnPlay;
                        if (i == canvasDivisionLine.Children.Count - 1)
                        {
                            tmpLeft.X2 = JALNOTIADivisionFrameCollection[i].EndFrameNo * m_WidthPerFrameOnPlay;
                        }
                        else
                        {
                            tmpLeft.X2 = (JALNOTIADivisionFrameCollection[i].EndFrameNo + 1) * m_WidthPerFrameOnPlay;
                        }
                        tmpLeft.UpdateLayout();
                    }

                    if (m_RectSliderLine != null)
                    {
                        Canvas.SetLeft(m_RectSliderLine, sliderDivision.Value * WidthOfPerFrame + 4);
                    }
                }

                this.Width = height;
                this.Height = width;
                // A run started by the timer only clears the mark, so the timer fires once per
                // size change.
                if (!m_AnimationMark)
                {
                    m_AnimationTimer.Start();
                }
                else
                {
                    m_AnimationMark = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Timer tick: re-runs the layout with m_AnimationMark set so it does not restart the
        /// timer, updates the scroll marker, and stops the timer.
        /// </summary>
        private void OnTimer(object target, EventArgs args)
        {
            try
            {
                m_AnimationMark = true;
                if (this.JALNOTIADivisionFrameCollection.FrameNum != 0)
                {
                    OnWinSizeChanged(null, null);

                    double scrollPercent = 0;
                    if (sliderDivision.Width != 0)
                    {
                        scrollPercent = DivisionViewer.HorizontalOffset / sliderDivision.Width * m_WidthPlaySlider;
                    }

                    Canvas.SetLeft(rectCopyOfScrollThumb, scrollPercent);
                }
                m_AnimationTimer.Stop();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Syncs the active scene and the scene menu with the list selection. Modify is disabled
        /// for the first scene, and delete is disabled when the selected scene is the only marked
        /// one.
        /// </summary>
        private void OnListBoxSelectChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lstDivisionMessage.SelectedItem == null)
                {
                    (menuDivision.Items[1] as MenuItem).IsEnabled = false;
                    (menuDivision.Items[3] as MenuItem).IsEnabled = false;
                    return;
                }
                int index = lstDivisionMessage.SelectedIndex;
                m_SelectedIndex = lstDivisionMessage.SelectedIndex;
                JALNOTIADivisionFrame fram = JALNOTIADivisionFrameCollection[index];
                if (fram != null &&
                    ActiveDivisionFrame != fram)
                {
                    ActiveDivisionFrame = fram;
                }
                if (lstDivisionMessage.SelectedIndex == 0)
                {
                    (menuDivision.Items[3] as MenuItem).IsEnabled = false;
                }
                else
                {
                    (menuDivision.Items[3] as MenuItem).IsEnabled = true;
                }

                int iSelelcted = 0;
                int iHaveSelected = -1;
                for (int i = 0; i < JALNOTIADivisionFrameCollection.Count; i++)
                {
                    if (JALNOTIADivisionFrameCollection[i].Marked)
                    {
                        iSelelcted++;
                        iHaveSelected = i;
                    }
                }

                if (iSelelcted == 1)
                {
                    if (iHaveSelected == lstDivisionMessage.SelectedIndex)
                    {
                        (menuDivision.Items[1] as MenuItem).IsEnabled = false;
                    }
                    else
                    {
                        (menuDivision.Items[1] as MenuItem).IsEnabled = true;
                    }
                }
                else
                {
                    (menuDivision.Items[1] as MenuItem).IsEnabled = true;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// SystemParametersInfo from user32 in two forms: one passes a bool parameter to set the
        /// screen saver flag, the other receives a bool by reference to read it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool SystemParametersInfo(uint uiAction, bool uiParam, int pvParam, uint fWinIni);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern bool SystemParametersInfo(
        uint uiAction,
        uint uiParam,
        ref bool lpvParam,
        uint fWinIni);

        /// <summary>
        /// Saves the current frame as a picture when paused or stopped. GetImage runs first, so a
        /// frame that cannot be read shows the failure message before any dialog.
        /// SavePictureByFrame writes the picture to the chosen path, and that folder is remembered
        /// for next time.
        /// </summary>
        private void OnCapturePicture(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState != EditorPlayState.Paused && m_PlayState != EditorPlayState.Stoped)
                {
                    return;
                }

                System.Windows.Media.Imaging.BitmapSource temp = null;
                int iCurrentFrame = 0;
                iCurrentFrame = (int)sliderDivision.Value;
                temp = this.GetImage(iCurrentFrame, false);
                if (temp == null)
                {
                    MessageBox.Show(m_MessageCaptureFailed, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                VistaSaveDialog saveFile = GetSaveDialog();
                if (saveFile.ShowDialog(myhandle))
                {
                    try
                    {
                        if (!MediaObject.SavePictureByFrame((uint)iCurrentFrame, saveFile.GetFileName()))
                        {
                            MessageBox.Show(m_MessageCaptureFailed, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                    }
                    catch
                    {
                        MessageBox.Show(m_MessageCaptureFailed, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    m_baseDirectory = Path.GetDirectoryName(saveFile.GetFileName());
                }
                saveFile.Dispose();
            }
            catch
            {
                MessageBox.Show(m_MessageCaptureFailed, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

        }

        /// <summary>
        /// Creates the save dialog for bitmap files, starting in the last used folder or the
        /// pictures folder.
        /// </summary>
        private VistaSaveDialog GetSaveDialog()
        {
            VistaSaveDialog bmpSaveDialog = new VistaSaveDialog();
            bmpSaveDialog.Init();
            if (string.IsNullOrEmpty(m_baseDirectory))
            {
                m_baseDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            }
            bmpSaveDialog.SetInitFolder(m_baseDirectory);
            bmpSaveDialog.SetFileType(m_BmpFilter + "|*.bmp");
            return bmpSaveDialog;
        }

        /// <summary>
        /// Reads a frame as a 24-bit image at the media frame size, corrected for the aspect
        /// values. For frames taller than wide, the height is recomputed from the width; otherwise
        /// the width is recomputed from the height. With aspect 16 and 9 and a 720 by 480 frame,
        /// the width becomes 9 times 480 over 16, which is 270. Rows are padded as in
        /// GetImageRefByFrameNo, with no size cap. Returns null on failure.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapSource GetImage(int i64FrameNo, bool modifyMark)
        {
            try
            {
                uint uWidth = MediaObject.GetAspectNum();
                uint uHeight = MediaObject.GetAspectDen();
                uint nWidth = MediaObject.GetWidth();
                uint nHeight = MediaObject.GetHeight();
                uint width, height;
                if (uWidth != 0 && uHeight != 0)
                {

                    if (nWidth < nHeight)
                    {
                        width = nWidth;
                        height = (uint)((double)uWidth * nWidth / uHeight + 0.5);
                    }
                    else
                    {
                        width = (uint)((double)uHeight * nHeight / uWidth + 0.5);
                        height = nHeight;
                    }
                }
                else
                {
                    width = nWidth;
                    height = nHeight;
                }

                uint line_bytes2;
                uint line_bytes;
                if (width % 4 == 0)
                {
                    line_bytes = width * 3;
                }
                else
                {
                    line_bytes = width * 3 + 4 - (width * 3) % 4;
                }

                uint[] BgraValues = new uint[height * line_bytes / 4];
                MediaObject.GetPictureByFrame(i64FrameNo, width, height, BgraValues);
                line_bytes2 = (uint)(((int)width * 3 + 3) / 4) * 4;

                System.Windows.Media.Imaging.BitmapSource temp = BitmapSource.Create((int)width,
                      (int)height, 50, 50, System.Windows.Media.PixelFormats.Bgr24,
                      BitmapPalettes.Halftone256, BgraValues, (int)line_bytes2);
                return temp;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// IVolumeCallback entry; posts the mute change to the window's dispatcher without waiting.
        /// </summary>
        public void OnNotifyVolumeStatus(bool IsMute)
        {
            NotifyVolumeStatus(IsMute);
        }

        private delegate void dlgtNotifyVolumeStatus(bool IsMute);

        private void NotifyVolumeStatus(bool IsMute)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new dlgtNotifyVolumeStatus(callNotifyVolumeStatus), IsMute);
        }

        /// <summary>
        /// Mirrors a mute change reported by the host in the player, the button tooltip and the
        /// icons, without calling back into the host.
        /// </summary>
        private void callNotifyVolumeStatus(bool IsMute)
        {
            try
            {
                if (IsMute)
                {
                    if (m_MovieIsPlaying)
                    {
                        MediaObject.SetSilenceVolume(true);
                    }
                    btnSoundMark.ToolTip = m_SoundEnable;
                    m_Sounding = false;
                    imageMuting.Visibility = Visibility.Visible;
                    imageSpeaker.Visibility = Visibility.Hidden;
                }
                else
                {
                    if (m_MovieIsPlaying)
                    {
                        MediaObject.SetSilenceVolume(false);
                    }
                    btnSoundMark.ToolTip = m_SoundDisable;
                    m_Sounding = true;
                    imageMuting.Visibility = Visibility.Hidden;
                    imageSpeaker.Visibility = Visibility.Visible;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// IVolumeCallback entry. Volume changes are dispatched with Invoke, so this returns after
        /// the slider has been updated.
        /// </summary>
        public void OnNotifyVolumeChange(int volume)
        {
            NotifyVolumeChange(volume);
        }

        private delegate void dlgtNotifyVolumeChange(int volume);

        private void NotifyVolumeChange(int volume)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Send, new dlgtNotifyVolumeChange(callNotifyVolumeChange), volume);
        }

        /// <summary>
        /// Clamps the reported volume to 0 to 100 and sets the slider. m_bMouseMoving is set so
        /// OnSoundValueChanged takes the value as given rather than as a 20 percent step.
        /// </summary>
        private void callNotifyVolumeChange(int volume)
        {
            m_bValueFromRegistry = false;
            m_bMouseMoving = true;
            uint vo = (uint)volume;
            if (volume > 100)
            {
                vo = 100;
            }
            else if (volume < 0)
            {
                vo = 0;
            }
            sliderSoundModify.Value = vo;
        }

        /// <summary>
        /// Holds one scene's image, two strings and a check state.
        /// </summary>
        public struct mystruct
        {
            public BitmapImage divisionimage;
            public string str_startandend;
            public string str_over;
            public bool checkstate;
        }

        /// <summary>
        /// Timer ticks run off the UI thread, so the scroll step is posted to the dispatcher.
        /// </summary>
        private void OnEditAreaMouseMoveTimerEvent(object sender, ElapsedEventArgs e)
        {
            EditAreaMouseMove();
        }
        private delegate void dlgtEditAreaMouseMove();

        private void EditAreaMouseMove()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new dlgtEditAreaMouseMove(CallEditAreaMouseMove));
        }
        /// <summary>
        /// One auto-scroll step: 100 frames per tick when the cursor is up to 100 pixels past an
        /// edge, plus twice the distance once past 100. A cursor 150 pixels past the right edge
        /// moves 100 plus 300 frames. The timer stops at either end of the slider or when the
        /// button is released.
        /// </summary>
        private void CallEditAreaMouseMove()
        {
            double leftFrom = this.Left;
            double rightTo = this.Width + this.Left;
            double point = System.Windows.Forms.Cursor.Position.X;
            try
            {
                if ((point - rightTo) > 0)
                {
                    if ((point - rightTo) > 100)
                    {
                        sliderPlay.Value = sliderPlay.Value + 100 + ((point - rightTo) * 2);
                    }
                    else
                    {
                        sliderPlay.Value = sliderPlay.Value + 100;
                    }
                }
                if ((leftFrom - point) > 0)
                {
                    if ((leftFrom - point) > 100)
                    {
                        sliderPlay.Value = sliderPlay.Value - 100 - ((leftFrom - point) * 2);
                    }
                    else
                    {
                        sliderPlay.Value = sliderPlay.Value - 100;
                    }
                }
                if (sliderPlay.Value == 0 || sliderPlay.Value == sliderPlay.Maximum || Mouse.LeftButton == MouseButtonState.Released)
                {
                    m_MouseMoveTimer.Stop();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// On activation, an owned window such as the modify dialog is brought forward; otherwise
        /// the window returns to its last non-minimized state.
        /// </summary>
        private void On_Activated(object sender, EventArgs e)
        {
            if (OwnedWindows.Count != 0)
            {
                OwnedWindows[0].Activate();
            }
            else
            {
                WindowState = nonMinimizeState;
            }
        }

        /// <summary>
        /// Set from outside to the state that On_Activated restores.
        /// </summary>
        public WindowState NonMinimizeState
        {
            get
            {
                return nonMinimizeState;
            }
            set
            {
                if (nonMinimizeState != value)
                {
                    nonMinimizeState = value;
                }
            }
        }

        public WindowState LatestState
        {
            get
            {
                return latestState;
            }
            set
            {
                if (latestState != value)
                {
                    latestState = value;
                }
            }
        }
        #endregion

    }
}
