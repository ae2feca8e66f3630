/*
 * Lets the user cut one media file into divisions along a frame timeline, mark which divisions are
 * kept, preview them through a native editor wrapper and hand the result back to the caller. The
 * constructor receives a MediaMessage; OnLoaded opens its file through CEditorWrapper, sizes the
 * sliders and time marks, then builds the divisions with AddDivision, starting with one at frame
 * 0. Each division sits at the same index in the frame collection, in canvasDivisionArea and in
 * canvasDivisionLine, so code that adds, removes or resizes a division must keep these in step.
 * Edits hand commands to CMDManager for undo and redo, while playback is steered by m_PlayState, a
 * set of play flags and CallbackFuncImpl, which moves the play slider from native progress
 * notices. OnClickOk writes the divisions back into the MediaMessage and sets SaveChange; closing
 * stores mute and volume in the registry and releases the media.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

using ExporterWrapper;

using System.IO;

using System.Resources;
using System.Globalization;

using System.Diagnostics;

namespace Exporter
{
    public partial class EditorUI : Window, IVolumeCallback
    {
        #region Message definition

        /// <summary>
        /// Message ids recognised by CallbackFuncImpl. Its switch compares against the same literal
        /// values rather than these names, so a value changed here must also be changed in that
        /// switch.
        /// </summary>
        private const uint M_NOTIFY = 0x210;

        /// <summary>
        /// The initialized, seek and error notices (0x464, 0x468, 0x469) reach CallbackFuncImpl but
        /// their cases are empty; only started (0x465), progress (0x466) and end (0x467) change
        /// editor state.
        /// </summary>
        private const uint M_DRP_PREVIEW_NOTIFY_INITIALIZED = 0x464;
        private const uint M_DRP_PREVIEW_NOTIFY_STARTED = 0x465;
        private const uint M_DRP_PREVIEW_NOTIFY_PROGRESS = 0x466;
        private const uint M_DRP_PREVIEW_NOTIFY_END = 0x467;
        private const uint M_DRP_PREVIEW_NOTIFY_SEEK = 0x468;
        private const uint M_DRP_PREVIEW_NOTIFY_ERROR = 0x469;
        /// <summary>
        /// 0x46C stops playback if a movie is playing; 0x46D also stops it, then sets m_NoPower,
        /// discards changes and closes the window.
        /// </summary>
        private const uint M_POWER_MANAGER_STOP_CURRENT = 0x46C;
        private const uint M_POWER_MANAGER_STOP_APPLICATION = 0x46D;
        #endregion

        //define the play slider frame-scale when playing
        private int m_MimiTimeBetweenMark = 6;

        //define the play string 
        private string m_FrameCountWhenPreview = "0:00:00:00";

        #region Control key define
        //define Tal key state
        private bool m_TalKeyIsPressed = false;
        //define shift key state
        private bool m_ShiftKeyIsPressed = false;
        //define ctrl key state
        private bool m_CtrlKeyIsPressed = false;
        //define z key state
        private bool m_ZKeyIsPressed = false;
        //define y key state
        private bool m_YKeyIsPressed = false;

        #endregion

        #region Coordinate define
        //define the initial cursor position
        double m_CursorPosition = 0;
        /// <summary>
        /// Exposed read-only through the Percent property; it starts at 1.
        /// </summary>
        private double m_Percent = 1;

        //define the click message
        private const int DBCLICK = 0x0203;
        private const int CLICK = 0x0201;
        private const int KEYDOWN = 0x100;
        /// <summary>
        /// One save dialog is reused for every still capture, so the file name chosen last stays in
        /// it for the next capture. OnLoaded points it at the user's Pictures folder and gives it a
        /// single BMP filter built from a resource string.
        /// </summary>
        private System.Windows.Forms.SaveFileDialog m_newSaveDialog = new System.Windows.Forms.SaveFileDialog();
        /// <summary>
        /// Holds the Pictures folder path found in OnLoaded; it only seeds the save dialog's
        /// InitialDirectory.
        /// </summary>
        private string m_baseDirectory = String.Empty;
        #endregion

        #region Division control define
        //define the selected range slider zoom multiple
        private int m_MaxZoom = 1000;

        //define the 1'st min bar display
        private int m_NowMarkShow = 1;
        /// <summary>
        /// Together with m_NowMarkShow this follows the current zoom level in powers of two:
        /// InitMark resets both to 1, and OnsliderZoomValueChanged doubles or halves m_NowMarkShow
        /// while moving this index up or down by one.
        /// </summary>
        private int m_NowMarkIndex = 1;

        //define the max min bar display
        private int m_MaxMarkShow = 1;
        /// <summary>
        /// InitMark sets m_MaxMarkShow to the smallest power of two not below m_MaxZoom, doubling
        /// at most ten times, and stores the number of doublings plus one here. Example: m_MaxZoom
        /// 20 doubles 1 to 2, 4, 8, 16, 32, giving m_MaxMarkShow 32 and index 6.
        /// </summary>
        private int m_MaxMarkIndex = 1;

        //define the max frame mark count
        private int m_MaxMarkCount = 1;

        //define the ratio of frame and second
        private float m_PlayRate = 25;

        //define the min length of view
        private int m_MinFrameCountOnView = 180;

        //define the min Mark space
        private int m_MinFrameCountBetweenMark = 90;

        //define the min division space
        private int m_MinDivisionSpace = 30;
        /// <summary>
        /// Only formatted into the too-many-divisions message; the limit actually compared in
        /// AddDivision is Max_Division_Count.
        /// </summary>
        private const int MAX_DIVISION_COUNT = 499;

        #endregion

        #region play buttons define
        /// <summary>
        /// Ids accepted by ControlAllPlayButtonEnable; each selects one play button and, except
        /// BTN_PREVIEW_PLAY, the image whose opacity shows its enabled state.
        /// </summary>
        private const int BTN_PLAY = 1;
        private const int BTN_PAUSE = 2;
        private const int BTN_STOP = 3;
        private const int BTN_FAST_REVERSE = 4;
        private const int BTN_FAST_FORWARD = 5;
        private const int BTN_STEP_BACKWARD = 6;
        private const int BTN_STEP_FORWARD = 7;
        private const int BTN_PREVIEW_PLAY = 8;

        // button image
        private Brush brushButtonEnabled = Brushes.Black;
        private Brush brushButtonDisabled = Brushes.Gray;

        // for play slider change from the ActiveFrame
        private bool m_PosChangeFromDrag = true;
        // Play state
        private EditorPlayState m_PlayState = EditorPlayState.Stoped;

        #endregion


        //define the slider size
        private const int SIZE = 5;

        /// <summary>
        /// Step used by OnSoundValueChanged: when a click, not a drag, raises the volume, the value
        /// becomes the previous value plus this fraction of the maximum. Example: maximum 100 and
        /// previous 40 give 60 whatever point was clicked.
        /// </summary>
        static readonly double SLIDER_FORWARD_PERCENT = 0.2;

        private JALNOTIADivisionFrame tempFrame;
        /// <summary>
        /// Set when a drag starts: the horizontal distance from the mouse to the dragged frame's
        /// left edge, both measured in the viewer's visible area. Adding the scroll offset back in
        /// OnDivisionFrameDragingHandler turns a mouse x into the frame's left on the canvas.
        /// </summary>
        private double offsetX;
        private double offsetY;
        /// <summary>
        /// Read by the progress case of CallbackFuncImpl; while true, progress notices leave the
        /// play slider alone.
        /// </summary>
        private bool m_bSliderDragging;
        /// <summary>
        /// Index of the marked division the preview timeline is currently in. SetPosition,
        /// OnDoubleClickItem and OnClickPreviewPlay set it, and the progress callback moves it when
        /// playback crosses into another marked division.
        /// </summary>
        private int m_PosOfPlayingDivision;
        /// <summary>
        /// Number of source frames in unmarked divisions lying before the preview point. The
        /// preview timeline holds only marked divisions, so adding this to the scaled timeline
        /// position gives the source frame shown on the play slider.
        /// </summary>
        private int m_LengthOfUnCheckPrev;
        /// <summary>
        /// Upper limit on divisions, checked by AddDivision outside initial loading; the owner sets
        /// it through Max_Division_Count and OnLoaded raises it by the number of incoming divisions
        /// when there are more than one.
        /// </summary>
        private int m_Max_Division_Count;
        /// <summary>
        /// DivisionViewer width at zoom 1. Zoomed content widths derive from it as (this minus
        /// SliderThumbWidth) times zoom plus SliderThumbWidth; OnWinSizeChanged refreshes it.
        /// </summary>
        private double m_DivisionViewWidth;
        /// <summary>
        /// Count of marked divisions. It guards the actions that could leave no division marked: a
        /// deletion, merge or unmarking is refused with a warning when the affected division is
        /// marked and this is 1 or less.
        /// </summary>
        private int m_SelectedAreaCount;
        /// <summary>
        /// One-shot 100 ms timer started when CallbackFuncImpl gets M_NOTIFY with param1 5; its
        /// tick stops it and fits the native preview to the host area. Starting a running timer
        /// does nothing, so a burst of notices within the interval causes one resize.
        /// </summary>
        private System.Windows.Forms.Timer m_SizeTimer;
        /// <summary>
        /// True from the start of any play mode until OnClickStop; pausing leaves it true, so
        /// handlers use it to decide whether the media object needs volume, mute and position
        /// updates.
        /// </summary>
        private bool m_MovieIsPlaying;
        /// <summary>
        /// True while the timeline is the preview built from marked divisions only; it changes how
        /// SetPosition and the progress callback map between timeline positions and source frames.
        /// </summary>
        private bool m_IsPrevPlaying;
        /// <summary>
        /// m_PlayIsPaused, m_IsFastReversePlaying and m_IsFastForwardPlaying mirror the Paused,
        /// FastReverse and FastForward values of m_PlayState; OnClickPlay uses them to resume the
        /// existing timeline instead of building a new one.
        /// </summary>
        private bool m_PlayIsPaused;
        private bool m_IsFastReversePlaying;
        private bool m_IsFastForwardPlaying;
        /// <summary>
        /// Thin yellow position indicator on canvasDivisionFrame. It sits at the division slider's
        /// value times WidthOfPerFrame plus 4, and ActiveDivisionFrame re-adds it after the active
        /// frame so it stays drawn on top.
        /// </summary>
        private Rectangle m_RectSliderLine;
        private double m_orgLeftShowFullFrame;
        /// <summary>
        /// The left value last passed to MakeScrollViewerScroll; comparing a new value with it
        /// tells whether the frame moves left or right and so which edge to scroll toward.
        /// </summary>
        private double m_orgFrameLeft;
        /// <summary>
        /// Pixel bounds for dragging a division, from GetMoveRange: the left of the previous
        /// division and the left of the next one, or the total width for the last division.
        /// </summary>
        private double m_RangeBegin;
        private double m_RangeEnd;
        /// <summary>
        /// Raised by OnEditAreaPosChanged and OnPlayPosChanged; OnLoaded attaches
        /// OnSliderPosChangeHandler to OnSliderPosChange and OnActiveFrameChangeHandler to
        /// OnActiveFrameChange.
        /// </summary>
        public Exporter.EventHandler.ActiveFrameChangeEventHandler OnActiveFrameChange;
        public Exporter.EventHandler.SliderPosChangeEventHandler OnSliderPosChange;
        private ResourceManager m_RM;
        private CultureInfo m_CI;
        /// <summary>
        /// Hosts the native preview window inside insertHwndHostHere; InitPlayInterface creates and
        /// wires it and OnEditorUIClosed disposes it. Its pVolumeControl carries mute and volume
        /// changes to the native side.
        /// </summary>
        private CPreviewHwndHost host;
        /// <summary>
        /// The MediaMessage given to the constructor: OnLoaded reads the file path and division
        /// list from it, and OnClickOk replaces its DivisionList.
        /// </summary>
        private MediaMessage m_MediaMessageFromMainUI;
        private double lsdou;
        /// <summary>
        /// Auto-scroll timer for dragging past the window edge. System.Timers.Timer raises Elapsed
        /// on a thread-pool thread, so its handler only queues CallEditAreaMouseMove on the
        /// Dispatcher, the one thread allowed to touch WPF controls.
        /// </summary>
        private System.Timers.Timer m_MouseMoveTimer;
        /// <summary>
        /// One-shot 100 ms timer that reruns the size layout after a resize, once the new layout
        /// has settled.
        /// </summary>
        private System.Windows.Forms.Timer m_AnimationTimer;
        /// <summary>
        /// Stops OnTimer from restarting the animation timer: OnTimer sets it before calling
        /// OnWinSizeChanged, which then clears it instead of starting the timer again.
        /// </summary>
        private bool m_AnimationMark;
        /// <summary>
        /// Becomes true only in OnClickOk; Cancel, the power close message and OnLoaded set it
        /// false. Read through SaveChange.
        /// </summary>
        private bool m_SaveChange;
        /// <summary>
        /// Set when the power manager's stop-application message closes the window; read through
        /// NoPower.
        /// </summary>
        private bool m_NoPower;
        /// <summary>
        /// Volume slider value seen by the previous OnSoundValueChanged call; a larger new value
        /// counts as an increase.
        /// </summary>
        private double m_preValue;
        /// <summary>
        /// m_lButtonDown and m_bMouseMoving are set by the volume slider's mouse handlers: a move
        /// with the button down marks a drag, and OnSoundValueChanged takes dragged values as they
        /// are instead of stepping.
        /// </summary>
        private bool m_lButtonDown;
        private bool m_bMouseMoving;
        /// <summary>
        /// Set when InitPlayInterface puts the stored volume into the slider, so
        /// OnSoundValueChanged neither unmutes nor applies the click step for that one change,
        /// after which it is cleared.
        /// </summary>
        private bool m_bValueFromRegistry;
        /// <summary>
        /// When true, incoming FramNo values other than 0 are treated as milliseconds and converted
        /// to frames in OnLoaded, and OnClickOk computes InTime from FrameNo plus 1. The setter
        /// must run before the window loads to affect the conversion.
        /// </summary>
        private bool m_IsWorkingForDVRMS;
        private ulong m_LengthOfTime;
        /// <summary>
        /// Frames in the timeline being played: the sum of marked division lengths for preview,
        /// FrameNum for normal play. It is the numerator of m_ScaleOfFrameCount.
        /// </summary>
        private int m_SelectedFrameCount;
        private bool m_MenuIsFocused;

        #region Resouce about text for WPF defineation
        /// <summary>
        /// Localised texts filled by GetResourses; they start empty so a failed load leaves blank
        /// captions rather than null.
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
  #endregion

        /// <summary>
        /// True when sound is on. OnEditorUIClosed stores it in the registry as Muting 0 or 1, and
        /// InitPlayInterface restores it.
        /// </summary>
        private bool m_Sounding = true;

        //define the Line Width of the Thumb
        private readonly double SliderThumbWidth = 10;


		#region File struct define, from MainUI
		/// <summary>
		/// Bundles a thumbnail, two display strings and a check state for one division entry.
		/// </summary>
		public struct mystruct
		{
			public System.Windows.Media.Imaging.BitmapImage divisionimage;
			public string str_over;
			public string str_startandend;
            /// <summary>
            /// chenckbox
            /// </summary>
            public bool checkstate;
		}
		#endregion

        #region Resource about text define
        /// <summary>
        /// Caption for every warning box shown by this window; m_BmpFilter is the description
        /// placed before |*.bmp in the save dialog filter.
        /// </summary>
        private string m_ApplicationTitle = "";
        private string m_BmpFilter = "";
        #endregion

        //define if use this command-manager for change mark action;
        private bool m_IsChangMarkAction = true;
        /// <summary>
        /// While true, AddDivision skips the division count limit; OnLoaded holds it true only
        /// while adding the starting divisions.
        /// </summary>
        private bool m_IsAddWhenInitial = true;

        //define the frame count when preview
        private float m_ScaleOfFrameCount = 1;
        //define the EditorUI constructor

        public EditorUI(MediaMessage mediaMessageSource)
        {
            // InitializeComponent must run first, since the timers and later handlers use the
            // named controls it creates. Both tracked window states then start from the initial
            // WindowState.
            InitializeComponent();
            nonMinimizeState = this.WindowState;
            latestState = this.WindowState;
            // The frame collection and command manager exist before any division can be added;
            // OnLoaded fills them.
            m_JALNOTIADivisionFrameCollection = new Exporter.EditorCollections.FrameCollection();
            m_CMDManager = new Exporter.EditorCollections.CommandManager();
            
            if (m_AnimationTimer != null)
            {
                m_AnimationTimer = null;
                m_SizeTimer = null;
            }
            // Both are Windows Forms timers, whose Tick runs on the thread that owns the window,
            // so OnTimer and OnSizeTimer can touch controls directly.
            m_AnimationTimer = new System.Windows.Forms.Timer();
            m_AnimationTimer.Interval = 100;
            m_AnimationTimer.Tick += new System.EventHandler(OnTimer);

            m_SizeTimer = new System.Windows.Forms.Timer();
            m_SizeTimer.Interval = 100;
            m_SizeTimer.Tick += new System.EventHandler(OnSizeTimer);
            // Only stored here; OnLoaded opens the file and reads the divisions once the window is
            // loaded.
            m_MediaMessageFromMainUI = mediaMessageSource;
        }

        #region thumbnail
        /// <summary>
        /// 根据文件名得到图片（该文件存放在缩略图中）
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private BitmapImage GetImageByFileName(string fileName)
        {
            // The image path is the application folder plus thumbnail plus fileName. Only
            // DirectoryNotFoundException gives null; other failures propagate to the caller.
            string path = AppDomain.CurrentDomain.BaseDirectory;
            string targetPath = path + "thumbnail" + '\\' + fileName;
            try
            {
                BitmapImage temp = new BitmapImage();
                temp.BeginInit();
                temp.UriSource = new Uri(targetPath);
                temp.EndInit();
                return temp;
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }
        }
        #endregion

        #region From Editor
        /// <summary>
        /// Stopping the timer first makes it one-shot; the preview rectangle is then set to the
        /// host area's current size, truncated to whole pixels.
        /// </summary>
        private void OnSizeTimer(object target, EventArgs args)
        {
            m_SizeTimer.Stop();
            if (null != MediaObject)
            {
                int w = (int)this.insertHwndHostHere.ActualWidth;
                int h = (int)this.insertHwndHostHere.ActualHeight;
                MediaObject.SetPreviewRect(0, 0, w, h);
            }
			
        }

		/// <summary>
		/// Loading runs in a fixed order: timers and texts, media, frame rate and frame count, play
		/// interface, sliders, time marks, divisions, indicator line, list binding. Any exception
		/// is swallowed, which leaves the editor partly built.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
            try
            {
                #region Init the mouse timer
                // The auto-scroll timer fires every 250 ms once the mouse move handlers start it.
                m_MouseMoveTimer = new System.Timers.Timer();
                this.m_MouseMoveTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnEditAreaMouseMoveTimerEvent);
                m_MouseMoveTimer.Interval = 250;
                #endregion
                // Texts load before any division is added, because AddDivision and
                // AddFrameAreaToCanvas copy the menu captions at the moment they build each menu.
                GetResourses();
                m_baseDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
                m_newSaveDialog.InitialDirectory = m_baseDirectory;
                m_newSaveDialog.Filter = m_BmpFilter + "|*.bmp";
                m_newSaveDialog.FilterIndex = 1;

                // MediaObject is set before the file check, so WidthOfPerFrame stops treating the
                // media as a single frame from here on.
                MediaObject = new CEditorWrapper();
                if (m_MediaMessageFromMainUI != null)
                {
                    // An empty path skips opening but loading goes on; a missing file or a failed
                    // OpenFile ends loading before any slider or division is set up.
                    if (m_MediaMessageFromMainUI.MediaFileFoldert != "")
                    {
                        FileInfo fileInfo = new FileInfo(m_MediaMessageFromMainUI.MediaFileFoldert);
                        if (!fileInfo.Exists)
                        {
                            return;
                        }

                        else if (!MediaObject.OpenFile(m_MediaMessageFromMainUI.MediaFileFoldert))
                        {
                            return;
                        }
                    }
                }
                else
                {
                    return;
                }

                // Preview height comes from the aspect numerator times 60 and width from the
                // denominator times 60, with 240 and 180 used when a part is 0. Example: numerator
                // 9 and denominator 16 give 540 high by 960 wide; GetImageRefByFrameNo starts from
                // these sizes.
                m_MediaHeight = MediaObject.GetAspectNum();
                if (m_MediaHeight == 0)
                {
                    m_MediaHeight = 240;
                }
                else
                {
                    m_MediaHeight *= 60;
                }

                m_MediaWidth = MediaObject.GetAspectDen();
                if (m_MediaWidth == 0)
                {
                    m_MediaWidth = 180;
                }
                else
                {
                    m_MediaWidth *= 60;
                }

                // Frames per second is the rate divided by its base, skipped when the base is 0 so
                // the defaults stay. The minimum division spacing becomes one second of frames,
                // truncated: 30000 over 1001 gives 29.97 and a spacing of 29.
                if (MediaObject.GetFramerateBase() != 0)
                {
                    m_PlayRate = (float)MediaObject.GetFramerate() / (float)(MediaObject.GetFramerateBase());
                    m_MinDivisionSpace = (int)m_PlayRate;
                }

                MediaObject.GetDuration();

                // FrameNum is the total frame count that the range checks, widths and time strings
                // below are based on.
                JALNOTIADivisionFrameCollection.FrameNum = (int)MediaObject.GetFrameNum();

                // Media longer than one hour of frames gets a time mark every 12 seconds,
                // otherwise every 6. Example at 25 frames per second: the threshold is 90000
                // frames.
                if (JALNOTIADivisionFrameCollection.FrameNum > m_PlayRate * 3600)
                {
                    m_MimiTimeBetweenMark = 12;
                }
                else
                {
                    m_MimiTimeBetweenMark = 6;
                }
                // InitPlayInterface hands the media object to the native host, so it runs after
                // the file is open; it also restores mute and volume.
                InitPlayInterface();

                // Undo and Redo buttons are disable when the commandStack is empty
                this.btnUndo.IsEnabled = false;
                this.imageUndo.Opacity = 0.3;
                this.btnRedo.IsEnabled = false;
                this.imageRedo.Opacity = 0.3;

                // Both sliders cover frames 0 to FrameNum minus 1; with no frames the maximum is
                // 0.
                int frameNum = JALNOTIADivisionFrameCollection.FrameNum;
                this.sliderDivision.Minimum = 0;
                this.sliderDivision.Maximum = (frameNum == 0 ? 0 : (frameNum - 1));

                sliderPlay.Maximum = sliderDivision.Maximum;

                Trace.WriteLine(frameNum);

                //注册事件响应函数
                OnActiveFrameChange += new Exporter.EventHandler.ActiveFrameChangeEventHandler(OnActiveFrameChangeHandler);
                OnSliderPosChange += new Exporter.EventHandler.SliderPosChangeEventHandler(OnSliderPosChangeHandler);

                // The usable play slider track is its width minus the thumb. Example: width 610
                // gives 600, and 601 frames then give 1 pixel per frame on the play strip.
                m_WidthPalySlider = sliderPlay.Width - SliderThumbWidth;
                m_DivisionViewWidth = DivisionViewer.Width;

                // At zoom 1 the division slider and the three canvases take the viewer width;
                // OnsliderZoomValueChanged widens them later.
                sliderDivision.Width = m_DivisionViewWidth;
                canvasDivisionArea.Width = m_DivisionViewWidth;
                canvasDivisionFrame.Width = m_DivisionViewWidth;
                canvasFrameMark.Width = m_DivisionViewWidth;

                // With one frame or none the whole play strip counts as one frame and both sliders
                // are pinned to 0, avoiding a division by zero frames.
                if (JALNOTIADivisionFrameCollection.FrameNum <= 1)
                {
                    m_WidthPerFrameOnPlay = m_WidthPalySlider;
                    sliderDivision.Maximum = 0;
                    sliderPlay.Maximum = 0;
                }
                else
                {
                    if (JALNOTIADivisionFrameCollection.FrameNum != 1)
                        m_WidthPerFrameOnPlay = m_WidthPalySlider / (JALNOTIADivisionFrameCollection.FrameNum - 1);
                    sliderDivision.Maximum = (JALNOTIADivisionFrameCollection.FrameNum - 1);
                    sliderPlay.Maximum = (JALNOTIADivisionFrameCollection.FrameNum - 1);
                }

                // InitMark needs m_PlayRate, FrameNum and the division slider width set above,
                // since it places marks with WidthOfPerFrame.
                InitMark();

                // The frame 0 division is added first and marked, with the count limit bypassed;
                // SelectedAreaCount is reset before it so AddDivision's increment leaves it at 1.
                SelectedAreaCount = 0;
                m_IsAddWhenInitial = true;
                AddDivision(0,true);

                // With more than one incoming division, Max_Division_Count grows by their count,
                // leaving the same headroom for later additions.
                if (m_MediaMessageFromMainUI.DivisionList.Count > 1)
                {
                    m_Max_Division_Count += (m_MediaMessageFromMainUI.DivisionList.Count);
                }
                if (m_MediaMessageFromMainUI != null)
                {
                    for (int i = 0; i < m_MediaMessageFromMainUI.DivisionList.Count; i++)
                    {
                        DivisionMessage divMsg = m_MediaMessageFromMainUI.DivisionList[i];
                        // An incoming frame 0 adds nothing; it only copies its mark onto the
                        // existing first division, with IsChangeMarkAction cleared first as
                        // UpdateModify also does before setting Marked.
                        if (divMsg.FramNo == 0)
                        {
                            IsChangeMarkAction = false;
                            JALNOTIADivisionFrameCollection[0].Marked = divMsg.Marked;
                        }
                        else
                        {
                            int frameTemp = 0;
                            // When m_IsWorkingForDVRMS is set, FramNo is taken as milliseconds:
                            // 4000 at 25 frames per second becomes 4000 * 25 / 1000 = 100.
                            if (m_IsWorkingForDVRMS)
                            {
                                frameTemp = (int)(divMsg.FramNo * m_PlayRate / 1000.0f);
                            }
                            else
                            {
                                frameTemp = divMsg.FramNo;
                            }
                            // AddDivision returns null for a position too close to a neighbour;
                            // such entries are simply not restored.
                            AddDivision(frameTemp, divMsg.Marked);
                        }
                    }
                }

                // From here on AddDivision enforces the division count limit.
                m_IsAddWhenInitial = false;

                ////刚开始添加指示细线
                m_RectSliderLine = new Rectangle();
                m_RectSliderLine.Width = 2;
                m_RectSliderLine.Height = 68;
                m_RectSliderLine.Fill = System.Windows.Media.Brushes.Yellow;
                canvasDivisionFrame.Children.Add(m_RectSliderLine);
                double newLeft = sliderDivision.Value * WidthOfPerFrame;
                Canvas.SetLeft(m_RectSliderLine, newLeft + 4);
                Canvas.SetTop(m_RectSliderLine, 16);

                // Calling the handler with position 0 fills the time text and preview image before
                // any slider moves.
                OnSliderPosChangeHandler(null, new Exporter.EventHandler.SliderPosChangeEventArgs(0));

                // The list box shows the frame collection through a binding; edits call
                // lstDivisionMessage.Items.Refresh to redraw it.
                Binding bd = new Binding();
                bd.Source = JALNOTIADivisionFrameCollection;
                this.lstDivisionMessage.SetBinding(ItemsControl.ItemsSourceProperty, bd);

                // Loading itself does not count as a change.
                m_SaveChange = false;
            }
            catch
            { }
		}

		private void OnEditorUIClosed(object sender,EventArgs e)
		{
            // Settings are stored first, before the media is released; an exception in any step
            // ends the method silently.
            try
            {
                //save volume and mute into registry
                string strMute = "";
                string strVol = "";
                // Mute is stored as 0 when sound is on and 1 when muted, volume as the slider
                // value in whole numbers; InitPlayInterface reads the same two entries back.
                if (m_Sounding)
                {
                    strMute = "0";
                }
                else
                {
                    strMute = "1";
                }
                strVol = string.Format("{0:d}", (uint)(sliderSoundModify.Value));
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "Muting", strMute);
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "Volume", strVol);

                // Release order is stop if playing, drop the timeline, close the file, release the
                // object.
                if (null != MediaObject)
                {
                    if (m_MovieIsPlaying)
                    {
                        MediaObject.StopPlay();
                    }
                    MediaObject.DeleteTimeline();
                    MediaObject.CloseFile();
                    MediaObject.Release();
                }

                CMidFileMgrWrapper pt = new CMidFileMgrWrapper();
                pt.AdjustFilesByLimitedSize();

                // host is only set by InitPlayInterface; if loading ended before that, this throws
                // and the catch ends the method.
                host.Dispose();
            }
            catch
            {
            }
		}
        #endregion

        /// <summary>
        /// Inserts a division at frame i64FrameNo and returns its control, or null when rejected.
        /// It checks the count limit, the frame range, GetAppendIndex and the minimum spacing to
        /// both neighbours, then splits the enclosing area, inserts into the collection, the area
        /// canvas and the line canvas at the same index, refreshes the start-end texts around it,
        /// and updates the selected count and total.
        /// </summary>
        public JALNOTIADivisionFrame AddDivision(int i64FrameNo, bool bMarked)
        {
            try
            {
                // The limit applies only after loading; the warning then shows MAX_DIVISION_COUNT.
                if ((this.JALNOTIADivisionFrameCollection.Count >= Max_Division_Count) && (false == m_IsAddWhenInitial))
                {
                    m_MessageTooManyDivision = string.Format(m_MessageTooManyDivision, MAX_DIVISION_COUNT);
                    MessageBox.Show(m_MessageTooManyDivision, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return null;
                }

                int frameNoPre = 0, frameNoNext = 0;

                // An out-of-range frame throws, and the catch at the end turns that into a silent
                // null.
                if (i64FrameNo < 0 || i64FrameNo >= JALNOTIADivisionFrameCollection.FrameNum)
                {
                    string strExceptionInfo = "FrameNo must between 0 and " + this.JALNOTIADivisionFrameCollection.FrameNum.ToString();
                    throw new IndexOutOfRangeException(strExceptionInfo);
                }

                // GetAppendIndex gives the insert position; -1 is treated as a rejected position
                // and answered with the too-short-scene warning.
                int index = this.JALNOTIADivisionFrameCollection.GetAppendIndex(i64FrameNo);
                if (index == -1)
                {
                    index = GetDivisionIndex(i64FrameNo);
                    MessageBox.Show(m_MessageTooShortScene, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return null;
                }

                // Spacing checks run only when the new division is not first. It must lie at least
                // m_MinDivisionSpace frames after the previous division. Example with spacing 25:
                // previous at 100 rejects 120 (100 > 95) and accepts 125 (100 > 100 is false).
                if (index > 0)
                {
                    if (this.JALNOTIADivisionFrameCollection[index - 1].FrameNo > i64FrameNo - m_MinDivisionSpace)
                    {
                        MessageBox.Show(m_MessageTooShortScene, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return null;
                    }

                    // Check against the next division: with the next at 150 and spacing 25, 125
                    // passes (150 > 150 is false) and 130 fails (155 > 150).
                    if (index < JALNOTIADivisionFrameCollection.Count)
                    {
                        if ((i64FrameNo + m_MinDivisionSpace) > this.JALNOTIADivisionFrameCollection[index].FrameNo)
                        {
                            MessageBox.Show(m_MessageTooShortScene, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                            return null;
                        }
                    }
                    else if (index == JALNOTIADivisionFrameCollection.Count)
                    {
                        if ((i64FrameNo + m_MinDivisionSpace) > this.JALNOTIADivisionFrameCollection.FrameNum)
                        {
                            MessageBox.Show(m_MessageTooShortScene, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                            return null;
                        }
                    }
                }
                // The frame control gets this window as owner, the requested frame and the mark.
                JALNOTIADivisionFrame framItem = new JALNOTIADivisionFrame(this, i64FrameNo, 0, bMarked);

                // Drag events move the frame, a double click opens the modify dialog, and a frame
                // number change repositions it through OnFrameNumChangeHandler.
                framItem.BeforeDragEventHandler += new MouseEventHandler(OnDivisionFrameBeforeDragHandler);
                framItem.DragingEventHandler += new MouseEventHandler(OnDivisionFrameDragingHandler);
                framItem.AfterDragEventHandler += new MouseEventHandler(OnDivisionFrameAfterDragHandler);
                framItem.FrameDbClickEventHandler += new MouseEventHandler(this.showModifyWin);
                framItem.OnFrameNumChangeHandler += new Exporter.EventHandler.FrameNumChangeEventHandler(OnFrameNumChangeHandler);

                double dTotalDivisionWidth;
                double dNewDivisionWidth;
                JALNOTIADivisionArea divArea;
                // The first division, or media of one frame, spans the whole width and needs no
                // neighbour split.
                if (index == 0 || JALNOTIADivisionFrameCollection.FrameNum <= 1)
                {
                    dTotalDivisionWidth = AllDivisionWidth;
                    dNewDivisionWidth = 0;
                    frameNoPre = 0;
                    frameNoNext = JALNOTIADivisionFrameCollection.FrameNum - 1;
                }
                else
                {
                    // Otherwise the area before the insert point is split: GetDivisionWidth still
                    // sees the old neighbours and gives the whole enclosing area, the previous
                    // area shrinks to end at the new frame, and the rest goes to the new area.
                    // Example at 2 pixels per frame with divisions at 100 and 300: a new division
                    // at 180 turns the 400 pixel area into 160 and 240.
                    dTotalDivisionWidth = GetDivisionWidth(index - 1);
                    dNewDivisionWidth = (i64FrameNo - JALNOTIADivisionFrameCollection[index - 1].FrameNo) * WidthOfPerFrame;

                    divArea = (canvasDivisionArea.Children[index - 1] as JALNOTIADivisionArea);
                    divArea.Width = dNewDivisionWidth;

                    frameNoPre = i64FrameNo;
                    if (index == this.JALNOTIADivisionFrameCollection.Count)
                    {
                        frameNoNext = JALNOTIADivisionFrameCollection.FrameNum - 1;
                    }
                    else
                    {
                        frameNoNext = this.JALNOTIADivisionFrameCollection[index].FrameNo - 1;
                    }
                }
                // EndFrameNo is the frame before the next division, or the last frame when
                // appending.
                framItem.EndFrameNo = frameNoNext;

                double dDivideLeft = i64FrameNo * WidthOfPerFrame;
                // The frame menu is laid out as modify, separator, delete; ChangMenuItemState
                // addresses the delete entry as Items[2].
                ContextMenu pcontext = new ContextMenu();
                MenuItem mixfram = new MenuItem();
                mixfram.Header = m_MenuFrameModify;
                mixfram.Click += new RoutedEventHandler(this.showModifyWin);
                MenuItem mixfram2 = new MenuItem();
                mixfram2.Header = m_MenuFrameDelete;
                mixfram2.InputGestureText = m_MenuAccessKey;
                mixfram2.Click += new RoutedEventHandler(this.OnDeleteFrame);
                pcontext.Items.Add(mixfram);
                Separator ssparetor = new Separator();
                pcontext.Items.Add(ssparetor);
                pcontext.Items.Add(mixfram2);
                // The very first division is built with both entries disabled.
                if (JALNOTIADivisionFrameCollection.Count == 0)
                {
                    mixfram.IsEnabled = false;
                    mixfram2.IsEnabled = false;
                }
                framItem.ContextMenu = pcontext;
                framItem.MenuItemSelect = m_MenuListItemSelected;
                framItem.MenuItemModify = m_MenuListItemModify;
                framItem.MenuItemUp = m_MenuListItemUp;
                framItem.MenuItemDown = m_MenuListItemDown;

                // The collection insert must come before the rushstr calls, which read neighbours
                // by their new indexes.
                this.JALNOTIADivisionFrameCollection.Insert(index, framItem);
                // rushstr ends each division at the frame before the next one: the first runs to
                // FrameNum, otherwise the previous one ends just before the new one and the new
                // one ends before its successor or at the last frame.
                if (index == 0)
                {
                    this.rushstr(framItem, JALNOTIADivisionFrameCollection.FrameNum);
                }
                else
                {
                    this.rushstr(JALNOTIADivisionFrameCollection[index - 1], framItem.FrameNo);
                    if (index == this.JALNOTIADivisionFrameCollection.Count - 1)
                    {
                        this.rushstr(framItem, JALNOTIADivisionFrameCollection.FrameNum);
                    }
                    else
                    {
                        this.rushstr(framItem, JALNOTIADivisionFrameCollection[index + 1].FrameNo);
                    }
                }

                // Frame controls are appended to canvasDivisionFrame, so their order there is draw
                // order, not division order; areas and lines are inserted by index.
                Canvas.SetLeft(framItem, dDivideLeft);
                canvasDivisionFrame.Children.Add(framItem);
                // The new area takes what the enclosing area lost: total width minus the shrunken
                // previous width.
                AddFrameAreaToCanvas(index, (dTotalDivisionWidth - dNewDivisionWidth), dDivideLeft, bMarked);

                this.addLine(index, i64FrameNo, this.JALNOTIADivisionFrameCollection[index].Marked);

                MakeSureShowFullFrame(framItem);

                // Only marked divisions count towards m_SelectedAreaCount.
                if (bMarked)
                {
                    m_SelectedAreaCount++;
                }

                // Total, menu states and list are refreshed after each successful insertion.
                CalculateAllDivisionArea();
                ChangMenuItemState();
                lstDivisionMessage.Items.Refresh();

                return framItem;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the coloured strip for one division and inserts it into canvasDivisionArea at
        /// index. Its menu is laid out as check, separator, modify, separator, delete left, delete
        /// right, so Items 0, 2, 4 and 5 are the entries ChangMenuItemState and OnmiCheck_Click
        /// address. Left and right clicks both make its division active.
        /// </summary>
        public void AddFrameAreaToCanvas(int index, double width, double dLeft, bool bMarked)
        {
            try
            {
                ContextMenu pcontext = new ContextMenu();
                MenuItem mixdivarea = new MenuItem();
                mixdivarea.Header = m_MenuDivisionViewSelected;
                mixdivarea.IsChecked = bMarked;
                mixdivarea.Click += new RoutedEventHandler(this.OnmiCheck_Click);
                MenuItem mixdivarea2 = new MenuItem();
                mixdivarea2.Header = m_MenuDivisionViewModify;
                mixdivarea2.Click += new RoutedEventHandler(this.showModifyWin);
                MenuItem mixdivarea3 = new MenuItem();
                mixdivarea3.Header = m_MenuDivisionViewLeft;
                mixdivarea3.Click += new RoutedEventHandler(this.OnmiDeletePrev_Click);
                MenuItem mixdivarea4 = new MenuItem();
                mixdivarea4.Header = m_MenuDivisionViewRight;
                mixdivarea4.Click += new RoutedEventHandler(this.OnmiDeleteNext_Click);
                pcontext.Items.Add(mixdivarea);
                Separator splitter = new Separator();
                pcontext.Items.Add(splitter);
                pcontext.Items.Add(mixdivarea2);
                splitter = new Separator();
                pcontext.Items.Add(splitter);
                pcontext.Items.Add(mixdivarea3);
                pcontext.Items.Add(mixdivarea4);

                JALNOTIADivisionArea divArea = new JALNOTIADivisionArea();
                divArea.ContextMenu = pcontext;
                divArea.MouseRightButtonDown += new MouseButtonEventHandler(this.OnDivisionAreaMouseRightDown);
                divArea.MouseLeftButtonDown += new MouseButtonEventHandler(this.OnDivisionAreaMouseRightDown);

                // The fill colour shows the mark; SetMarkedStatus and OnmiCheck_Click recolour it
                // later.
                divArea.Area.StrokeThickness = 0.0;
                if (bMarked)
                {
                    divArea.Area.Fill = this.sDivisionMarkedBrush;
                }
                else
                {
                    divArea.Area.Fill = this.sDivisionUnMarkedBrush;
                }

                divArea.Width = width;
                Canvas.SetLeft(divArea, dLeft);
                // Insert, not Add, keeps area i aligned with collection item i.
                canvasDivisionArea.Children.Insert(index, divArea);
            }
            catch
            {
            }
        }
        #region WPF init from xaml define
        /// <summary>
        /// Adds the division's segment to the overview strip above the play slider, scaled by
        /// m_WidthPerFrameOnPlay. The first segment spans the whole strip; a later one starts at
        /// its frame and takes over the end of the segment before it, which is cut back to that
        /// start. Example at 2 pixels per frame with one segment 0 to 600: a division at frame 100
        /// gives 200 to 600 and cuts the first to 0 to 200.
        /// </summary>
        public void addLine(int index, int i64FrameNo, bool marked)
        {
            try
            {
                int orgHeight = 0;
                // Index 0 is the first division, whose segment covers the strip from 0 to its full
                // width.
                if (index < 1)
                {
                    Line addline = new Line();
                    addline.X1 = 0;
                    addline.Y1 = orgHeight;
                    addline.X2 = this.m_WidthPalySlider;
                    addline.Y2 = orgHeight;
                    if (marked)
                    {
                        addline.Stroke = this.LineCheckedBrush;
                    }
                    else
                    {
                        addline.Stroke = this.LineUnCheckedBrush;
                    }
                    addline.StrokeThickness = 10;
                    addline.VerticalAlignment = VerticalAlignment.Top;
                    this.canvasDivisionLine.Children.Insert(index, addline);
                }
                else
                {
                    // Appending and inserting in the middle are handled the same way: the new
                    // segment borrows the previous segment's end.
                    if (index == this.JALNOTIADivisionFrameCollection.Count)
                    {
                        Line addline = new Line();
                        addline.X1 = i64FrameNo * this.m_WidthPerFrameOnPlay;
                        addline.Y1 = orgHeight;
                        addline.X2 = (this.canvasDivisionLine.Children[index - 1] as Line).X2;
                        addline.Y2 = orgHeight;
                        if (marked)
                        {
                            addline.Stroke = this.LineCheckedBrush;
                        }
                        else
                        {
                            addline.Stroke = this.LineUnCheckedBrush;
                        }
                        addline.StrokeThickness = 10;
                        addline.VerticalAlignment = VerticalAlignment.Top;

                        (canvasDivisionLine.Children[index - 1] as Line).X2 = (double)addline.X1;
                        this.canvasDivisionLine.Children.Insert(index, addline);
                    }
                    else
                    {
                        Line addline = new Line();
                        addline.X1 = i64FrameNo * this.m_WidthPerFrameOnPlay;
                        addline.Y1 = orgHeight;
                        addline.X2 = (this.canvasDivisionLine.Children[index - 1] as Line).X2;
                        addline.Y2 = orgHeight;
                        if (marked)
                        {
                            addline.Stroke = this.LineCheckedBrush;
                        }
                        else
                        {
                            addline.Stroke = this.LineUnCheckedBrush;
                        }
                        addline.StrokeThickness = 10;
                        addline.VerticalAlignment = VerticalAlignment.Top;
                        (canvasDivisionLine.Children[index - 1] as Line).X2 = (double)addline.X1;
                        this.canvasDivisionLine.Children.Insert(index, addline);
                    }
                }
            }
            catch
            {
            }

        }
        #endregion

        /// <summary>
        /// Copies each division's menu enable flags onto its area menu and onto its frame menu's
        /// delete entry, assuming canvasDivisionArea and the collection have equal length. The
        /// first division's delete entry is then forced off, matching RemoveDivision, which never
        /// removes index 0.
        /// </summary>
        internal void ChangMenuItemState()
        {
            int i = 0;
            for (i = 0; i < canvasDivisionArea.Children.Count; i++)
            {
                JALNOTIADivisionArea TempArea = canvasDivisionArea.Children[i] as JALNOTIADivisionArea;
                (TempArea.ContextMenu.Items[0] as MenuItem).IsEnabled = JALNOTIADivisionFrameCollection[i].MenuItemEnable;
                (TempArea.ContextMenu.Items[2] as MenuItem).IsEnabled = JALNOTIADivisionFrameCollection[i].MenuItemModifyEnable;
                (TempArea.ContextMenu.Items[4] as MenuItem).IsEnabled = JALNOTIADivisionFrameCollection[i].MenuItemUpEnable;
                (TempArea.ContextMenu.Items[5] as MenuItem).IsEnabled = JALNOTIADivisionFrameCollection[i].MenuItemDownEnable;
                (JALNOTIADivisionFrameCollection[i].ContextMenu.Items[2] as MenuItem).IsEnabled = JALNOTIADivisionFrameCollection[i].MenuItemEnable;
            }
            //only the first frame can't be modify
            (JALNOTIADivisionFrameCollection[0].ContextMenu.Items[2] as MenuItem).IsEnabled = false;
        }

        /// <summary>
        /// Removes the division that starts exactly at i64FrameNo; frame 0 and unknown frames
        /// (index -1) are ignored. Its area width and line end go to the previous division, whose
        /// start-end text is extended before the items at index are removed from the area canvas,
        /// frame canvas, line canvas and collection. Example: areas of 160 and 240 pixels merge
        /// into one of 400.
        /// </summary>
        public void RemoveDivision(int i64FrameNo)
        {
            try
            {
                int index = GetDivisionIndex(i64FrameNo);
                if (index > 0)
                {
                    // Removing the last division hides rectActiveLine.
                    if (index == this.JALNOTIADivisionFrameCollection.Count - 1)
                    {
                        this.rectActiveLine.Visibility = Visibility.Hidden;
                    }

                    // The marked count drops before removal so later guards see the new number.
                    if (this.JALNOTIADivisionFrameCollection[index].Marked)
                    {
                        m_SelectedAreaCount--;
                    }

                    bool bLastOne = (index == this.JALNOTIADivisionFrameCollection.Count - 1);

                    double dDelWidth = (this.canvasDivisionArea.Children[index] as JALNOTIADivisionArea).Width;

                    (this.canvasDivisionArea.Children[index - 1] as JALNOTIADivisionArea).Width += dDelWidth;
                    double x2 = (this.canvasDivisionLine.Children[index] as Line).X2;
                    (this.canvasDivisionLine.Children[index - 1] as Line).X2 = x2;
                    // The previous division now runs to FrameNum when the removed one was last,
                    // otherwise to just before the division after it, read while index + 1 is
                    // still valid.
                    if (bLastOne)
                    {
                        this.rushstr(JALNOTIADivisionFrameCollection[index - 1], JALNOTIADivisionFrameCollection.FrameNum);
                    }
                    else
                    {
                        this.rushstr(JALNOTIADivisionFrameCollection[index - 1], JALNOTIADivisionFrameCollection[index + 1].FrameNo);
                    }
                    this.canvasDivisionArea.Children.RemoveAt(index);
                    this.canvasDivisionFrame.Children.Remove(JALNOTIADivisionFrameCollection[index]);
                    this.canvasDivisionLine.Children.RemoveAt(index);
                    this.JALNOTIADivisionFrameCollection.RemoveAt(index);
                    this.ChangMenuItemState();
                    this.lstDivisionMessage.Items.Refresh();

                    CalculateAllDivisionArea();
                    System.Diagnostics.Trace.WriteLine("Delete Frame No:" + i64FrameNo.ToString());

                    if (bLastOne)
                    {
                        MakeSureShowFullFrame(null);
                    }
                }
            }
            catch
            { }
        }

        #region init from xaml
        /// <summary>
        /// Shows the still for a frame in PreviewImage. GetImageRefByFrameNo returns null rather
        /// than throwing on failure, so a failed frame usually clears the image and still returns
        /// true.
        /// </summary>
        private bool UpdatePreviewBox(int i64FrameNo)
        {
            try
            {
                PreviewImage.Source = GetImageRefByFrameNo(i64FrameNo, false);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Updates the time text and still image when a slider moves. During unpaused preview play
        /// the callback writes the time text instead, and while playing the native window shows the
        /// picture, so the still is refreshed only when paused or stopped.
        /// </summary>
        private void OnSliderPosChangeHandler(object sender, Exporter.EventHandler.SliderPosChangeEventArgs e)
        {
            try
            {
                // When paused and not at the last frame, stepping forward becomes possible again.
                if (m_PlayState == EditorPlayState.Paused)
                {
                    if (sliderPlay.Value != sliderPlay.Maximum)
                    {
                        ControlAllPlayButtonEnable(BTN_STEP_FORWARD, true);
                    }
                }

                if (false == m_IsPrevPlaying || m_PlayState == EditorPlayState.Paused)
                {
                    // The position is rounded to the nearest frame: 12.5 becomes 13 and 12.4
                    // becomes 12. The text reads total time, a slash, then current time.
                    int FrameNo = (int)Math.Floor(e.NewPos + 0.5);
                    TextBoxFrameTime.Text = GetTimeStrOfFrame(this.JALNOTIADivisionFrameCollection.FrameNum - 1) + " / " + GetTimeStrOfFrame(FrameNo);
                    
                    if (m_PlayState == EditorPlayState.Paused || m_PlayState == EditorPlayState.Stoped)
                    {
                        UpdatePreviewBox(FrameNo);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Ensure the specified point appear within the canvas.
        /// </summary>
        /// <param name="dPos">The position will becomes visible.</param>
        /// <param name="Alignment">The Direction of expand when could not make the point appear as expected.
        /// HorizontalAlignment.Center, ensure whole the DivisionArea made visible.
        /// HorizontalAlignment.Right, ensure whole the DivisionArea made visible.
        /// HorizontalAlignment.Left, ensure the Left part of the DivisionArea made visible.</param>
        public void MakePosVisible(double dPos, HorizontalAlignment Alignment)
        {
            // Scrolls DivisionViewer so dPos lands at the centre, left edge or right edge of the
            // viewport. Example with a 400 pixel viewport and dPos 1000: centre scrolls to 800,
            // left to 1000, right to 600. Other alignments do nothing.
            try
            {
                double offSet;
                switch (Alignment)
                {
                    case HorizontalAlignment.Center:
                        {
                            offSet = dPos - DivisionViewer.ViewportWidth / 2;
                            DivisionViewer.ScrollToHorizontalOffset(offSet);
                            break;
                        }
                    case HorizontalAlignment.Left:
                        {
                            offSet = dPos;
                            DivisionViewer.ScrollToHorizontalOffset(offSet);
                            break;
                        }
                    case HorizontalAlignment.Right:
                        {
                            offSet = dPos - DivisionViewer.ViewportWidth;
                            DivisionViewer.ScrollToHorizontalOffset(offSet);
                            break;
                        }
                    default:
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps a moving frame in view: within 10 pixels of the left edge while moving left, it
        /// scrolls so the frame is at the left; when its right side, measured with the first frame
        /// control's width, passes the right edge while moving right, it scrolls that side to the
        /// right. Example: offset 200 and a frame at 205 moving left gives 195 &lt; 200, so the
        /// view scrolls to 205.
        /// </summary>
        public void MakeScrollViewerScroll(int i64FrameNo, double newLeft)
        {
            try
            {
                double l = i64FrameNo * WidthOfPerFrame;
                if ((l - 10 < DivisionViewer.HorizontalOffset) && (newLeft < m_orgFrameLeft))
                {
                    MakePosVisible(i64FrameNo * WidthOfPerFrame, HorizontalAlignment.Left);
                }
                double dWidth = JALNOTIADivisionFrameCollection[0].Width;
                if ((newLeft > m_orgFrameLeft) && (l + 10 + dWidth > DivisionViewer.HorizontalOffset + DivisionViewer.ViewportWidth))
                {
                    MakePosVisible(i64FrameNo * WidthOfPerFrame + JALNOTIADivisionFrameCollection[0].Width, HorizontalAlignment.Right);
                }
                // Remembering the position lets the next call know the direction of movement.
                m_orgFrameLeft = newLeft;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Leaving the edit area or releasing the button ends edge auto-scroll.
        /// </summary>
        private void OnEditAreaMouseLeave(object sender, MouseEventArgs e)
        {
            this.m_MouseMoveTimer.Stop();
        }

        private void OnEditAreaMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.m_MouseMoveTimer.Stop();
        }

        /// <summary>
        /// Starts auto-scroll when the button is held and the cursor, in screen coordinates, is
        /// left or right of the window; stops it once the button is released or the cursor is back
        /// between the window's edges.
        /// </summary>
        private void OnEditAreaMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                double left = this.Left;
                double right = this.Width + this.Left;
                m_CursorPosition = System.Windows.Forms.Cursor.Position.X;
                if ((e.LeftButton == MouseButtonState.Pressed && m_CursorPosition > right) || (e.LeftButton == MouseButtonState.Pressed && m_CursorPosition < left))
                {
                    m_MouseMoveTimer.Start();
                }
                if (e.LeftButton == MouseButtonState.Released || (m_CursorPosition < right && m_CursorPosition > left))
                {
                    m_MouseMoveTimer.Stop();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same edge test as OnEditAreaMouseMove, attached to the preview mouse move event so it
        /// also runs when a child control handles the move.
        /// </summary>
        private void OnEditAreaPreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                double left = this.Left;
                double right = this.Width + this.Left;
                m_CursorPosition = System.Windows.Forms.Cursor.Position.X;
                if ((e.LeftButton == MouseButtonState.Pressed && m_CursorPosition > right) || (e.LeftButton == MouseButtonState.Pressed && m_CursorPosition < left))
                {
                    m_MouseMoveTimer.Start();
                }
                if (e.LeftButton == MouseButtonState.Released || (m_CursorPosition < right && m_CursorPosition > left))
                {
                    m_MouseMoveTimer.Stop();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reacts to the division slider: scrolls toward the rounded frame, raises
        /// OnSliderPosChange for the time text and still, copies the value to the play slider and
        /// moves the indicator line to its proportional place.
        /// </summary>
        private void OnEditAreaPosChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                m_CursorPosition = System.Windows.Forms.Cursor.Position.X;

                double dValue = sliderDivision.Value;
                int FrameNo = (int)Math.Floor(dValue + 0.5);
                MakeScrollViewerScroll(FrameNo, dValue);
                if (OnSliderPosChange != null)
                {
                    OnSliderPosChange(this.sliderDivision, new Exporter.EventHandler.SliderPosChangeEventArgs(dValue));
                }
                // Copying an equal value between the sliders raises no change event in WPF, so the
                // mirrored handlers stop after one round.
                sliderPlay.Value = sliderDivision.Value;
                // The indicator position is the slider value times (width minus thumb) over the
                // maximum, plus 4, the same placement OnLoaded uses.
                double offset = sliderDivision.Value * (sliderDivision.Width - SliderThumbWidth) / sliderDivision.Maximum;
                Canvas.SetLeft(m_RectSliderLine, offset + 4);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reacts to the play slider: mirrors the value into the division slider, scrolls and
        /// raises OnSliderPosChange, then seeks the media when something is playing.
        /// </summary>
        private void OnPlayPosChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                double dValue = sliderPlay.Value;
                sliderDivision.Value = sliderPlay.Value;

                int FrameNo = (int)Math.Floor(dValue + 0.5);
                MakeScrollViewerScroll(FrameNo, dValue);
                if (OnSliderPosChange != null)
                {
                    OnSliderPosChange(this.sliderDivision, new Exporter.EventHandler.SliderPosChangeEventArgs(dValue));
                }

                // Seeking depends on who moved the slider. Paused: seek directly. Running and
                // moved by the user: pause, seek, continue and show the playing icon. Moved by the
                // progress callback, which cleared m_PosChangeFromDrag: no seek, only the flag is
                // set back, so playback is not pulled back to its own reported position.
                if (m_MovieIsPlaying)
                {
                    if (m_PlayIsPaused)
                    {
                        SetPosition();
                    }
                    else
                    {
                        if (m_PosChangeFromDrag)
                        {
                            MediaObject.PausePlay();
                            SetPosition();
                            MediaObject.ContinuePlay();

                            m_PlayState = EditorPlayState.Playing;
                            imagePlaying.Visibility = Visibility.Visible;
                            imagePaused.Visibility = Visibility.Hidden;
                            imageFastReversing.Visibility = Visibility.Hidden;
                            imageFastForwarding.Visibility = Visibility.Hidden;
                        }

                        else
                        {
                            m_PosChangeFromDrag = true;
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #region Set Play position
        /// <summary>
        /// Seeks the media to the play slider's frame. In preview mode the timeline holds marked
        /// divisions only, so the position is the source frame minus the unmarked frames before it,
        /// divided by m_ScaleOfFrameCount; otherwise it is the slider value divided by the scale.
        /// </summary>
        private void SetPosition()
        {
            try
            {
                if (m_IsPrevPlaying)
                {
                    int LengthOfUnSelectedFrame = 0;
                    int PosOfPlayingDivision = 0;
                    int FrameNoActual = (int)sliderPlay.Value;
                    // The scan keeps the last marked division starting at or before the slider,
                    // adds up unmarked divisions ending before it, and when the slider is inside
                    // an unmarked division jumps to the start of the next marked one. Example:
                    // 0-99 marked, 100-199 unmarked, 200-399 marked. Slider 250 gives 100 unmarked
                    // frames and position 150 at scale 1; slider 150 moves to frame 200, position
                    // 100.
                    for (int i = 0; i < JALNOTIADivisionFrameCollection.Count; i++)
                    {
                        if (JALNOTIADivisionFrameCollection[i].Marked)
                        {
                            if (JALNOTIADivisionFrameCollection[i].FrameNo <= sliderPlay.Value)
                            {
                                PosOfPlayingDivision = i;
                            }
                        }
                        else
                        {
                            if (JALNOTIADivisionFrameCollection[i].EndFrameNo < sliderPlay.Value)
                            {
                                LengthOfUnSelectedFrame += JALNOTIADivisionFrameCollection[i].EndFrameNo - JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                            }
                            else if (JALNOTIADivisionFrameCollection[i].FrameNo <= sliderPlay.Value)
                            {
                                bool bMark = false;
                                for (int j = i; j < JALNOTIADivisionFrameCollection.Count; j++)
                                {
                                    if (!JALNOTIADivisionFrameCollection[j].Marked)
                                    {
                                        LengthOfUnSelectedFrame += JALNOTIADivisionFrameCollection[j].EndFrameNo - JALNOTIADivisionFrameCollection[j].FrameNo + 1;
                                    }
                                    else
                                    {
                                        FrameNoActual = JALNOTIADivisionFrameCollection[j].FrameNo;
                                        PosOfPlayingDivision = j;
                                        bMark = true;
                                        break;
                                    }
                                }
                                // No marked division after the slider means nothing to play, so
                                // playback stops.
                                if (!bMark)
                                {
                                    this.OnClickStop(null, null);
                                    return;
                                }
                            }
                        }
                    }
                    // These are stored for the progress callback, which maps positions back with
                    // the same offset.
                    m_PosOfPlayingDivision = PosOfPlayingDivision;
                    m_LengthOfUnCheckPrev = LengthOfUnSelectedFrame;
                    // The floor of (source frame minus unmarked frames) over the scale is the
                    // timeline position.
                    uint nPos = (uint)Math.Floor((FrameNoActual - LengthOfUnSelectedFrame) / m_ScaleOfFrameCount);
                    MediaObject.SetPosition(nPos);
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
        #endregion
        #region Not Modify for the Thumb
        private void OnThumbMouseCapturedChanged(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        private void MakeSureShowFullFrame(JALNOTIADivisionFrame activeFrame)
        {
        }

        /// <summary>
        /// Opens the help file next to the application at a fixed topic id; F1 in OnKeyDown leads
        /// here too, and errors are ignored.
        /// </summary>
        private void OnClickHelp(object sender, RoutedEventArgs e)
        {
            try
            {
                string sCHMPath = AppDomain.CurrentDomain.BaseDirectory + "\\VCExporter.chm";
                System.Windows.Forms.HelpNavigator navigator = System.Windows.Forms.HelpNavigator.TopicId;
                System.Windows.Forms.Help.ShowHelp(null, sCHMPath, navigator, "0210");
            }
            catch(System.Exception)
            {
            }
        }

        /// <summary>
        /// Applies a new zoom: widens the division slider and canvases, scales the overview
        /// rectangle, shows or hides time marks by powers of two, lays out areas and frames end to
        /// end, moves the indicator and scrolls to keep the slider position centred.
        /// </summary>
        private void OnsliderZoomValueChanged(object ob, RoutedEventArgs re)
        {
            try
            {
                double dZoom = sliderZoom.Value;

                double dOldDivisionWidth = sliderDivision.Width - SliderThumbWidth;
                // The overview rectangle shows the visible share of the content: play track width
                // over zoom.
                if (dZoom != 0)
                {
                    rectCopyOfScrollThumb.Width = m_WidthPalySlider / dZoom;
                }

                // Example with an 810 pixel viewer and a 10 pixel thumb: zoom 3 gives 800 * 3 + 10
                // = 2410.
                sliderDivision.Width = (m_DivisionViewWidth - SliderThumbWidth) * dZoom + SliderThumbWidth;
                canvasDivisionArea.Width = sliderDivision.Width;

                // Ratio of new to old track width, used to scale every area; an old 800 becoming
                // 2400 gives 3.
                double dZoomForDivision = 1;
                if (dOldDivisionWidth != 0)
                {
                    dZoomForDivision = (m_DivisionViewWidth - SliderThumbWidth) * dZoom / dOldDivisionWidth;
                }

                canvasDivisionFrame.Width = sliderDivision.Width;
                canvasContainer.Width = sliderDivision.Width;
                canvasFrameMark.Width = sliderDivision.Width;

                // Zooming in doubles m_NowMarkShow while zoom is at least twice it, each time
                // showing the marks on the finer step m_MaxMarkShow / 2 / m_NowMarkShow. The loop
                // bound stops at m_NowMarkShow equal to m_MaxMarkShow / 2, where the step is 1 and
                // every mark shows. Example with m_MaxMarkShow 32: the step goes 16, 8, 4, 2, 1.
                if (dZoom >= m_NowMarkShow)
                {
                    for (int i = m_NowMarkIndex; i < m_MaxMarkIndex - 1; i++)
                    {
                        if (dZoom >= m_NowMarkShow * 2.0)
                        {
                            m_NowMarkShow *= 2;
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
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Zooming out hides marks on the current step that are not on the next coarser
                    // one, then halves m_NowMarkShow. Example with m_MaxMarkShow 32 and
                    // m_NowMarkShow 4: step 4, coarser step 8, so marks 4, 12, 20 and so on are
                    // hidden.
                    for (int i = m_NowMarkIndex; i > 0; i--)
                    {
                        if (dZoom < m_NowMarkShow)
                        {
                            for (int j = 1; j < canvasFrameMark.Children.Count; j++)
                            {
                                if ((m_NowMarkShow != 0) &&
                                    (j % (m_MaxMarkShow / 2 / m_NowMarkShow) == 0) &&
                                    (j % (m_MaxMarkShow / m_NowMarkShow) != 0))
                                {
                                    canvasFrameMark.Children[j].Visibility = Visibility.Hidden;
                                }
                            }
                            m_NowMarkShow /= 2;
                            m_NowMarkIndex--;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // Visible marks move to their frame positions at the new scale; mark 0 stays at 0.
                double perWidth = WidthOfPerFrame;
                for (int i = 1; i < canvasFrameMark.Children.Count; i++)
                {
                    if (canvasFrameMark.Children[i].Visibility == Visibility.Visible)
                    {
                        Canvas.SetLeft(canvasFrameMark.Children[i], perWidth * m_MinFrameCountBetweenMark * i);
                    }
                }

                // Areas are laid end to end from 0, and each division's frame control is put at
                // its area's left.
                double left = 0;
                for (int i = 0; i < canvasDivisionArea.Children.Count; i++)
                {
                    JALNOTIADivisionArea area = canvasDivisionArea.Children[i] as JALNOTIADivisionArea;
                    area.Width *= dZoomForDivision;
                    Canvas.SetLeft(area, left);

                    JALNOTIADivisionFrame dfItem = this.JALNOTIADivisionFrameCollection[i];
                    Canvas.SetLeft(dfItem, left);

                    left += area.Width;
                }

                if (m_RectSliderLine != null)
                {
                    Canvas.SetLeft(m_RectSliderLine, sliderDivision.Value * WidthOfPerFrame + 4);
                }
                // UpdateLayout makes the new widths take effect before the scroll amount is worked
                // out.
                this.UpdateLayout();
                if (this.JALNOTIADivisionFrameCollection != null && JALNOTIADivisionFrameCollection.Count > 0)
                {
                    MakeSureShowFullFrame(JALNOTIADivisionFrameCollection[JALNOTIADivisionFrameCollection.Count - 1]);
                }
                MakePosVisible((int)Math.Floor(sliderDivision.Value + 0.5), HorizontalAlignment.Center);
                // The view is centred on the slider's share of the canvas and clamped to the
                // content. Example: value 500 of 1000, canvas 2410, viewer 810 gives 1205 - 405 =
                // 800.
                double offset = (sliderDivision.Value / sliderDivision.Maximum)
                    * canvasDivisionArea.Width - DivisionViewer.Width / 2;
                if (offset < 0)
                {
                    offset = 0;
                }
                else if (offset + DivisionViewer.Width > canvasDivisionArea.Width)
                {
                    offset = canvasDivisionArea.Width - DivisionViewer.Width;
                }
                DivisionViewer.ScrollToHorizontalOffset(offset);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Moves a division's frame control to newLeft during a drag or after a frame number
        /// change, without changing its FrameNo. It refreshes the thumbnail for the nearest frame,
        /// shifts the border between the previous and this area, moves the shared line end on the
        /// overview strip and rewrites both start-end texts. The first division has no previous
        /// area, so only index 1 and above work here; any exception is swallowed.
        /// </summary>
        private void MoveFramePos(JALNOTIADivisionFrame frame, double newLeft)
        {
            try
            {
                // GetFrameNumByPos rounds the pixel position to the nearest frame.
                int nFrameNo = GetFrameNumByPos(newLeft);
                frame.ImgThumbnail = GetImageRefByFrameNo(nFrameNo, false);

                // The index is looked up by the unchanged FrameNo, which UpdateModify only changes
                // when the drag ends.
                int index = GetDivisionIndex(frame.FrameNo);
                double oldLeft = Canvas.GetLeft(frame);

                Canvas.SetLeft(frame, newLeft);
                JALNOTIADivisionArea divArea1 = (canvasDivisionArea.Children[index - 1] as JALNOTIADivisionArea);
                JALNOTIADivisionArea divArea2 = (canvasDivisionArea.Children[index] as JALNOTIADivisionArea);
                double dOffset = newLeft - oldLeft;
                // The border moves only if neither area would get a negative width. Example: a 20
                // pixel move right turns 160 and 240 into 180 and 220.
                if (((divArea1.Width + dOffset) < 0) || ((divArea2.Width - dOffset) < 0))
                {
                    string s = "Width < 0--- frame.FrameNo {3}\t,rectThis.Width:{0}\t dOffset:{1}\t Diff = {2}";
                    string.Format(s, divArea2.Width, dOffset, (divArea2.Width - dOffset), frame.FrameNo);
                }
                else
                {
                    divArea1.Width += dOffset;
                    divArea2.Width -= dOffset;

                    Canvas.SetLeft(divArea2, newLeft);

                    MakeScrollViewerScroll(nFrameNo, Canvas.GetLeft(frame));
                    MakeSureShowFullFrame(frame);
                }

                Line line1 = canvasDivisionLine.Children[index - 1] as Line;
                Line line2 = canvasDivisionLine.Children[index] as Line;

                // The overview strip has its own scale, so the border there is recomputed from the
                // frame number.
                double TempSing = (double)nFrameNo * this.m_WidthPerFrameOnPlay;
                line1.X2 = TempSing;
                line2.X1 = TempSing;
                if (index == this.JALNOTIADivisionFrameCollection.Count - 1)
                {
                    this.rushstr(frame, JALNOTIADivisionFrameCollection.FrameNum);
                }
                else
                {
                    this.rushstr(frame, JALNOTIADivisionFrameCollection[index + 1].FrameNo);
                }
                this.rushstr(JALNOTIADivisionFrameCollection[index - 1], nFrameNo);

            }
            catch
            { }
        }


        /// <summary>
        /// Drag start: the frame captures the mouse so moves outside it still arrive, the start
        /// point is stored in window coordinates, the allowed range is taken from the neighbours,
        /// and offsetX is kept. Example: mouse x 300 with the frame at canvas left 900 and scroll
        /// 700 gives 300 - 200 = 100.
        /// </summary>
        private void OnDivisionFrameBeforeDragHandler(object sender, MouseEventArgs e)
        {
            try
            {
                JALNOTIADivisionFrame currItem = sender as JALNOTIADivisionFrame;
                currItem.CaptureMouse();

                m_bDraging = true;
                m_ptOrg = e.GetPosition(this);

                int index = GetDivisionIndex(currItem.FrameNo);
                GetMoveRange(index);

                Point ptGlobaleMousePos = e.GetPosition(this);

                offsetX = ptGlobaleMousePos.X - (Canvas.GetLeft(currItem) - DivisionViewer.HorizontalOffset);
            }
            catch
            {
            }
        }

        /// <summary>
        /// While dragging, mouse x minus offsetX plus the scroll offset is where the frame's left
        /// would be on the canvas. At or before the range start the frame sticks one frame after
        /// the previous division, past the end one frame before the next, and inside the range it
        /// moves by the mouse delta when that stays strictly inside.
        /// </summary>
        private void OnDivisionFrameDragingHandler(object sender, MouseEventArgs e)
        {
            try
            {
                if (m_bDraging)
                {
                    JALNOTIADivisionFrame currItem = sender as JALNOTIADivisionFrame;
                    int index = GetDivisionIndex(currItem.FrameNo);

                    Point ptnew = e.GetPosition(this);
                    double offsetX2 = ptnew.X - m_ptOrg.X;
                    double newLeft = Canvas.GetLeft(currItem) + offsetX2;
                    if ((ptnew.X - offsetX + DivisionViewer.HorizontalOffset) <= m_RangeBegin)
                    {
                        if (Canvas.GetLeft(currItem) > m_RangeBegin + WidthOfPerFrame)
                        {
                            MoveFramePos(currItem, m_RangeBegin + WidthOfPerFrame);
                        }
                    }
                    else if ((ptnew.X - offsetX + DivisionViewer.HorizontalOffset) < m_RangeEnd)
                    {
                        if (newLeft > m_RangeBegin && newLeft < m_RangeEnd)
                        {
                            MoveFramePos(currItem, newLeft);
                        }
                    }
                    else
                    {
                        if (Canvas.GetLeft(currItem) < m_RangeEnd - WidthOfPerFrame)
                        {
                            MoveFramePos(currItem, m_RangeEnd - WidthOfPerFrame);
                        }
                    }
                    // Storing the point each time makes offsetX2 the move since the last event,
                    // not since the drag began.
                    m_ptOrg = ptnew;
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Drag end: the capture is released and the pointer checked against DivisionViewer.
        /// Dropped outside it, the division is deleted, unless it is the last marked one, which is
        /// moved back with a warning; dropped inside, UpdateModify commits the frame nearest the
        /// final pixel position.
        /// </summary>
        private void OnDivisionFrameAfterDragHandler(object sender, MouseEventArgs e)
        {
            try
            {
                if (m_bDraging)
                {
                    m_bDraging = false;
                    JALNOTIADivisionFrame currItem = sender as JALNOTIADivisionFrame;
                    currItem.ReleaseMouseCapture();

                    int nFrameNo = GetFrameNumByPos(Canvas.GetLeft(currItem));
                    Point ptnew = e.GetPosition(this.DivisionViewer);
                    double x = ptnew.X;
                    double y = ptnew.Y;
                    if ((x < 0) || (x > DivisionViewer.ActualWidth) || (y < 0) || (y > DivisionViewer.ActualHeight))
                    {
                        if (currItem.Marked && m_SelectedAreaCount <= 1)
                        {
                            MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                            double PosSouce = currItem.FrameNo * WidthOfPerFrame;
                            MoveFramePos(currItem, PosSouce);
                        }
                        else
                        {
                            this.RemoveDivision(currItem.FrameNo);

                            // After deletion a DeleteCommand with the old frame and mark goes to
                            // CMDManager, undo is enabled and redo disabled.
                            Exporter.EditorCollections.DeleteCommand CMD_Delete = new Exporter.EditorCollections.DeleteCommand(this, currItem.FrameNo, currItem.Marked);
                            CMDManager.OperationCommand(CMD_Delete);
                            this.btnUndo.IsEnabled = true;
                            this.imageUndo.Opacity = 1;
                            this.btnRedo.IsEnabled = false;
                            this.imageRedo.Opacity = 0.3;

                            ActiveDivisionFrame = null;
                        }
                    }
                    else
                    {
                        UpdateModify(currItem.FrameNo, nFrameNo);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Sets the drag range from the previous division's left to the next division's left, or to
        /// the total width for the last one; for index 0 the lookup of index -1 fails inside
        /// GetDivisionLeft, which returns 0.
        /// </summary>
        private void GetMoveRange(int index)
        {
            try
            {
                m_RangeBegin = GetDivisionLeft(index - 1);
                if (index == JALNOTIADivisionFrameCollection.Count - 1)
                {
                    m_RangeEnd = AllDivisionWidth;
                }
                else
                {
                    m_RangeEnd = GetDivisionLeft(index + 1);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Commits moving a division from OldFrameNo to NewFrameNo. Landing fewer than
        /// m_MinDivisionSpace frames from a neighbour, or on another division, merges it into that
        /// neighbour; near the end of the media the last division is clamped or deleted; otherwise
        /// its FrameNo changes and a ModifyCommand is handed over.
        /// </summary>
        public void UpdateModify(int OldFrameNo, int NewFrameNo)
        {
            try
            {
                if (OldFrameNo == NewFrameNo)
                {
                    return;
                }
                int intdex = GetDivisionIndex(OldFrameNo);
                JALNOTIADivisionFrame currItem = JALNOTIADivisionFrameCollection[intdex];

                bool needToRe = false;
                bool posExistChecked;
                // PosExist is true when another division already starts at the new frame.
                bool PosExist = NewFrameNo != currItem.FrameNo && this.GetDivisionIndex(NewFrameNo) != -1;
                bool IntoCheckedFrm = false;
                int indextemp = 0;
                // Moving left is checked against the previous division. Example with spacing 25:
                // previous at 100 and a drag to 110 gives 10 < 25, so it merges into the previous
                // one.
                if (NewFrameNo < currItem.FrameNo)
                {
                    posExistChecked = (NewFrameNo - JALNOTIADivisionFrameCollection[intdex - 1].FrameNo < m_MinDivisionSpace);
                    if (posExistChecked || PosExist)
                    {
                        IntoCheckedFrm = JALNOTIADivisionFrameCollection[intdex - 1].Marked;
                        indextemp = intdex - 1;
                        needToRe = true;
                    }
                }
                else
                {
                    // Moving right is checked against the next division, or, for the last
                    // division, against the end of the media.
                    if (intdex != JALNOTIADivisionFrameCollection.Count - 1)
                    {
                        posExistChecked = (JALNOTIADivisionFrameCollection[intdex + 1].FrameNo - NewFrameNo < m_MinDivisionSpace);
                        if (posExistChecked || PosExist)
                        {
                            IntoCheckedFrm = JALNOTIADivisionFrameCollection[intdex + 1].Marked;
                            indextemp = intdex + 1;
                            needToRe = true;
                        }
                    }
                    else
                    {
                        // Too close to the end: if this is the only marked division it is clamped
                        // to FrameNum minus the spacing and recorded as a modify; otherwise it is
                        // deleted and recorded as a delete. Example: 1000 frames and spacing 25
                        // clamp it to 975.
                        posExistChecked = (JALNOTIADivisionFrameCollection.FrameNum - NewFrameNo < m_MinDivisionSpace);
                        if (posExistChecked)
                        {
                            if (currItem.Marked && m_SelectedAreaCount <= 1)
                            {
                                MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle,
                                    MessageBoxButton.OK, MessageBoxImage.Warning);

                                currItem.FrameNo = JALNOTIADivisionFrameCollection.FrameNum - m_MinDivisionSpace;

                                Exporter.EditorCollections.ModifyCommand CMD_Modify = new Exporter.EditorCollections.ModifyCommand(this, OldFrameNo, currItem.FrameNo);
                                this.CMDManager.OperationCommand(CMD_Modify);
                                this.btnUndo.IsEnabled = true;
                                this.imageUndo.Opacity = 1;
                                this.btnRedo.IsEnabled = false;
                                this.imageRedo.Opacity = 0.3;
                            }
                            else
                            {
                                bool IntoType = currItem.Marked;
                                this.RemoveDivision(OldFrameNo);

                                Exporter.EditorCollections.DeleteCommand CMD_Delete = new Exporter.EditorCollections.DeleteCommand(this, OldFrameNo, IntoType);
                                CMDManager.OperationCommand(CMD_Delete);
                                this.btnUndo.IsEnabled = true;
                                this.imageUndo.Opacity = 1;
                                this.btnRedo.IsEnabled = false;
                                this.imageRedo.Opacity = 0.3;

                                ActiveDivisionFrame = null;
                            }
                            CalculateAllDivisionArea();
                            return;
                        }
                    }
                }

                if (needToRe)
                {
                    // The unite command is built from the state before any change.
                    Exporter.EditorCollections.UniteCommand CMD_Unite = new Exporter.EditorCollections.UniteCommand(this, currItem.FrameNo, currItem.Marked, indextemp, IntoCheckedFrm);

                    // The merge target takes the moved division's mark, so merging into the only
                    // marked division could leave none marked; the moved division goes back to its
                    // start position instead.
                    if (IntoCheckedFrm && (m_SelectedAreaCount <= 1))
                    {
                        MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        double PosSouce = currItem.FrameNo * WidthOfPerFrame;
                        MoveFramePos(currItem, PosSouce);
                        return;
                    }
                    else
                    {
                        CMDManager.OperationCommand(CMD_Unite);
                        this.btnUndo.IsEnabled = true;
                        this.imageUndo.Opacity = 1;
                        this.btnRedo.IsEnabled = false;
                        this.imageRedo.Opacity = 0.3;
                    }
                    // The target gets the moved division's mark and becomes active before the
                    // moved one is removed.
                    this.IsChangeMarkAction = false;
                    JALNOTIADivisionFrameCollection[indextemp].Marked = currItem.Marked;
                    
                    this.ActiveDivisionFrame = JALNOTIADivisionFrameCollection[indextemp];
                    this.RemoveDivision(currItem.FrameNo);
                    
                    // The division at intdex - 1 is then given an end matching whatever now
                    // follows it.
                    if (((intdex - 1) == JALNOTIADivisionFrameCollection.Count - 1))
                    {
                        this.rushstr(JALNOTIADivisionFrameCollection[intdex - 1], JALNOTIADivisionFrameCollection.FrameNum);
                    }
                    else
                    {
                        this.rushstr(JALNOTIADivisionFrameCollection[intdex - 1], JALNOTIADivisionFrameCollection[intdex].FrameNo);
                    }
                }
                else
                {
                    // A plain move changes FrameNo and hands a ModifyCommand to CMDManager.
                    currItem.FrameNo = NewFrameNo;
                    
                    Exporter.EditorCollections.ModifyCommand CMD_Modify = new Exporter.EditorCollections.ModifyCommand(this, OldFrameNo, NewFrameNo);
                    CMDManager.OperationCommand(CMD_Modify);
                    this.btnUndo.IsEnabled = true;
                    this.imageUndo.Opacity = 1;
                    this.btnRedo.IsEnabled = false;
                    this.imageRedo.Opacity = 0.3;
                }
                CalculateAllDivisionArea();
            }
            catch
            { }
        }

        /// <summary>
        /// Changes a division's start frame directly, with no command, then refreshes the total and
        /// the list.
        /// </summary>
        public void UpdateMove(int OldFrameNo, int NewFrameNo)
        {
            try
            {
                int intdex = GetDivisionIndex(OldFrameNo);
                JALNOTIADivisionFrame currItem = JALNOTIADivisionFrameCollection[intdex];

                currItem.FrameNo = NewFrameNo;
                CalculateAllDivisionArea();
                lstDivisionMessage.Items.Refresh();
            }
            catch
            { }
        }

        /// <summary>
        /// Adds up EndFrameNo - FrameNo + 1 over marked divisions and shows it as a time. Example
        /// at 25 frames per second: 0-99 and 200-399 marked give 300 frames, shown as 0:00:12:00.
        /// With no divisions the text is left unchanged.
        /// </summary>
        public void CalculateAllDivisionArea()
        {
            try
            {
                int frameCount = 0;
                if (this.JALNOTIADivisionFrameCollection != null && JALNOTIADivisionFrameCollection.Count > 0)
                {
                    for (int i = 0; i < JALNOTIADivisionFrameCollection.Count; i++)
                    {
                        if (this.JALNOTIADivisionFrameCollection[i].Marked)
                        {
                            frameCount = frameCount + JALNOTIADivisionFrameCollection[i].EndFrameNo - JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                        }
                    }
                    this.txtSelectedArea.Text = m_SelectedArea + " " + GetTimeStrOfFrame(frameCount);
                }
            }
            catch
            { }
        }

        #region init control play button enable
        /// <summary>
        /// Enables or disables one play button by id, dimming its image to 0.3 opacity when
        /// disabled; the preview button has no image, and unknown ids do nothing.
        /// </summary>
        private void ControlAllPlayButtonEnable(int targetButton, bool toEnabled)
        {
            try
            {
                switch (targetButton)
                {
                    case BTN_PLAY:
                        this.btnPlay.IsEnabled = toEnabled;
                        this.imagePlay.Opacity = (toEnabled ? 1 : 0.3);
                        break;
                    case BTN_PAUSE:
                        this.btnPause.IsEnabled = toEnabled;
                        this.imagePause.Opacity = (toEnabled ? 1 : 0.3);
                        break;
                    case BTN_STOP:
                        this.btnStop.IsEnabled = toEnabled;
                        this.imageStop.Opacity = (toEnabled ? 1 : 0.3);
                        break;
                    case BTN_FAST_REVERSE:
                        this.btnFastReverse.IsEnabled = toEnabled;
                        this.imageFastReverse.Opacity = (toEnabled ? 1 : 0.3);
                        break;
                    case BTN_FAST_FORWARD:
                        this.btnFastForward.IsEnabled = toEnabled;
                        this.imageFastForward.Opacity = (toEnabled ? 1 : 0.3);
                        break;
                    case BTN_STEP_BACKWARD:
                        this.btnStepBackward.IsEnabled = toEnabled;
                        this.imageStepBackward.Opacity = (toEnabled ? 1 : 0.3);
                        break;
                    case BTN_STEP_FORWARD:
                        this.btnStepForward.IsEnabled = toEnabled;
                        this.imageStepForward.Opacity = (toEnabled ? 1 : 0.3);
                        break;
                    case BTN_PREVIEW_PLAY:
                        this.btnPreviewPlay.IsEnabled = toEnabled;
                        break;
                    default:
                        break;
                }
            }
            catch
            { }
        }
        #endregion

        #region init
        /// <summary>
        /// Creates the native preview host at insertHwndHostHere's position within the parent,
        /// connects it to the media object and to CallbackFuncImpl for notices, starts with only
        /// Play and Preview enabled, and restores mute and volume from the registry.
        /// </summary>
        private void InitPlayInterface()
        {
            try
            {
                int w = (int)this.insertHwndHostHere.ActualWidth;
                int h = (int)this.insertHwndHostHere.ActualHeight;
                Point pThis = insertHwndHostHere.TranslatePoint(new Point(0, 0), (UIElement)this.Parent);
                host = new CPreviewHwndHost((int)pThis.X, (int)pThis.Y, w, h);
                // Passing this as the volume callback lets the native volume control call
                // OnNotifyVolumeStatus and OnNotifyVolumeChange.
                host.SetVolumnCallback(this);
                insertHwndHostHere.Child = host;

                host.SetManagedClass(this.MediaObject);
                host.SetWindowToHandler();
                host.SetCallback(new CallbackFunc(CallbackFuncImpl));
                // Start in the stopped look: no frame text and no state icon.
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

                // Media silent or sound settings
                sliderSoundModify.IsMoveToPointEnabled = true;
                m_preValue = 0;
                m_lButtonDown = false;
                m_bMouseMoving = false;
                m_bValueFromRegistry = false;
                
                string strMute = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "Muting");
                string strVol = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "Volume");
                // Only a stored 1 means muted; a missing or other value turns sound on.
                if (strMute == "1")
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
                // Volume restore: a stored value differing from the slider is put into the slider
                // with m_bValueFromRegistry set, so OnSoundValueChanged forwards it; with nothing
                // stored and the slider not at 100 it goes to 100 the same way. An equal value
                // raises no change event, so it is sent to the host directly. A non-numeric value
                // makes int.Parse throw and the rest is skipped.
                if ((strVol == null) || (int.Parse(strVol) != sliderSoundModify.Value))
                {
                    if (strVol != null)
                    {
                        if (int.Parse(strVol) != sliderSoundModify.Value)
                        {
                            m_bValueFromRegistry = true;
                            sliderSoundModify.Value = (double)(int.Parse(strVol));
                        }
                    }
                    else if (sliderSoundModify.Value != 100)
                    {
                        m_bValueFromRegistry = true;
                        sliderSoundModify.Value = 100;
                    }
                }
                else
                {
                    host.pVolumeControl.SetVolume(int.Parse(strVol));
                }
            }
            catch
            { 
            }
        }
        #endregion
        #region Init Mark numble form 0 to MaxZoom
        /// <summary>
        /// Works out the zoom range and builds the time mark labels. Mark spacing is m_PlayRate
        /// times the mark interval, in frames, and the minimum view twice that; m_MaxZoom is how
        /// many minimum views fit in the media. Example at 25 frames per second with 6 second
        /// marks: spacing 150, view 300, and 90000 frames allow zoom up to 300.
        /// </summary>
        private void InitMark()
        {
            try
            {
                m_MinFrameCountOnView = (int)(m_PlayRate * m_MimiTimeBetweenMark * 2);
                m_MinFrameCountBetweenMark = (int)(m_PlayRate * m_MimiTimeBetweenMark);
                if (this.JALNOTIADivisionFrameCollection.FrameNum > 0)
                {
                    if (JALNOTIADivisionFrameCollection.FrameNum >= m_MinFrameCountOnView)
                    {
                        if (m_MinFrameCountOnView != 0.0)
                        {
                            m_MaxZoom = JALNOTIADivisionFrameCollection.FrameNum / m_MinFrameCountOnView;
                        }
                        sliderZoom.IsEnabled = true;
                    }
                    else
                    {
                        // Media shorter than one minimum view cannot be zoomed.
                        m_MaxZoom = 1;
                        sliderZoom.IsEnabled = false;
                    }
                }
                sliderZoom.Maximum = m_MaxZoom;
                sliderZoom.Minimum = 1;
                sliderZoom.Value = 1;

                m_MaxMarkShow = 1;
                m_MaxMarkIndex = 1;
                // m_MaxMarkShow doubles at most ten times, capping it at 1024; a zoom of 300 gives
                // 512 with index 10.
                for (int i = 1; i <= 10; i++)
                {
                    if (m_MaxZoom > m_MaxMarkShow)
                    {
                        m_MaxMarkShow *= 2;
                        m_MaxMarkIndex++;
                    }
                }

                // About two marks per minimum view; the loop also stops at the first mark past the
                // end.
                m_MaxMarkCount = JALNOTIADivisionFrameCollection.FrameNum * 2 / m_MinFrameCountOnView;
                for (int i = 0; i <= m_MaxMarkCount; i++)
                {
                    if (i * m_MinFrameCountBetweenMark > JALNOTIADivisionFrameCollection.FrameNum)
                    {
                        break;
                    }
                    TextBlock textMarkNo = new TextBlock();
                    textMarkNo.Foreground = Brushes.White;

                    // Each label is i times the interval shown as HH:MM:SS after a bar; mark 11 at
                    // 6 seconds reads |00:01:06.
                    int nSecond = i * m_MimiTimeBetweenMark % 60;
                    int nMinute = i * m_MimiTimeBetweenMark / 60;
                    int nHour = nMinute / 60;
                    nMinute = nMinute % 60;
                    string strTime = string.Format("{0:D2}:{1:D2}:{2:D2}",
                        nHour, nMinute, nSecond);
                    textMarkNo.Text = "|" + strTime;

                    // Only every m_MaxMarkShow / 2-th mark starts visible; with m_MaxMarkShow 1
                    // the divisor is 0.5, so every mark shows.
                    if (i % (m_MaxMarkShow / 2.0) == 0)
                    {
                        textMarkNo.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        textMarkNo.Visibility = Visibility.Hidden;
                    }
                    this.canvasFrameMark.Children.Add(textMarkNo);
                    double lefStart = i * m_MinFrameCountBetweenMark * WidthOfPerFrame;
                    Canvas.SetLeft(textMarkNo, lefStart);
                }
                // Zoom starts at level 1, matching sliderZoom.Value = 1 above.
                m_NowMarkShow = 1;
                m_NowMarkIndex = 1;
            }
            catch
            { }
        }
        #endregion

        /// <summary>
        /// Receives notices from the native preview and returns 0 for each. Started sets the frame
        /// scale and total time, progress moves the play slider, end and the power manager messages
        /// stop playback, and M_NOTIFY with param1 5 starts the resize timer.
        /// </summary>
        private ulong CallbackFuncImpl(uint msgid, ulong param1, ulong param2)
        {
            try
            {
                switch (msgid)
                {
                    case 0x465:
                        {
							// param1 is used like GetTotalFrame in the play handlers: the scale is
							// selected frames over param1 - 1. Example: 1000 frames over a 501
							// position timeline gives 2 frames per position.
							m_ScaleOfFrameCount = (float)(m_SelectedFrameCount) / (float)(param1 - 1); 
							m_FrameCountWhenPreview = GetTimeStrOfFrame((int)(param1 * m_ScaleOfFrameCount) + 1);
                        }
                        break;
                    case 0x466:
                        {
                            // Progress is ignored when stopped, paused or while the slider is
                            // dragged. Clearing m_PosChangeFromDrag tells OnPlayPosChanged that
                            // the coming slider change is not a user seek.
                            if (m_PlayState != EditorPlayState.Stoped &&
                                m_PlayState != EditorPlayState.Paused &&
                                (false == m_bSliderDragging))
                            {
                                m_PosChangeFromDrag = false;
                                if (m_IsPrevPlaying)
                                {
                                    TextBoxFrameTime.Text = m_FrameCountWhenPreview + " / " + GetTimeStrOfFrame((int)(param1 * m_ScaleOfFrameCount));
                                    // In preview, source frame = unmarked frames before + position
                                    // times scale. Past the current division's end it skips
                                    // forward over unmarked divisions to the next marked one;
                                    // before its start it skips back the same way. Example: 0-99
                                    // marked, 100-199 unmarked, 200-399 marked, scale 1: position
                                    // 120 gives 120 > 99, 100 unmarked frames are added, and the
                                    // slider goes to 220.
                                    if (m_LengthOfUnCheckPrev + (int)((float)param1 * m_ScaleOfFrameCount) > (JALNOTIADivisionFrameCollection[m_PosOfPlayingDivision]).EndFrameNo)
                                    {
                                        for (int i = m_PosOfPlayingDivision + 1; i < JALNOTIADivisionFrameCollection.Count; i++)
                                        {
                                            if (!JALNOTIADivisionFrameCollection[i].Marked)
                                            {
                                                m_LengthOfUnCheckPrev += JALNOTIADivisionFrameCollection[i].EndFrameNo - JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                                            }
                                            else
                                            {
                                                m_PosOfPlayingDivision = i;
                                                sliderPlay.Value = m_LengthOfUnCheckPrev + (int)param1 * m_ScaleOfFrameCount;
                                                break;
                                            }
                                        }
                                    }
                                    else if (m_LengthOfUnCheckPrev + (int)((float)param1 * m_ScaleOfFrameCount) < (JALNOTIADivisionFrameCollection[m_PosOfPlayingDivision]).FrameNo)
                                    {
                                        for (int i = m_PosOfPlayingDivision - 1; i >= 0; i--)
                                        {
                                            if (!JALNOTIADivisionFrameCollection[i].Marked)
                                            {
                                                m_LengthOfUnCheckPrev -= JALNOTIADivisionFrameCollection[i].EndFrameNo - JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                                            }
                                            else
                                            {
                                                m_PosOfPlayingDivision = i;
                                                sliderPlay.Value = m_LengthOfUnCheckPrev + (int)param1 * m_ScaleOfFrameCount;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        sliderPlay.Value = m_LengthOfUnCheckPrev + (int)param1 * m_ScaleOfFrameCount;
                                    }
                                }
                                else
                                {
                                    // In normal play the slider is simply the position times the
                                    // scale.
                                    sliderPlay.Value = (float)param1 * m_ScaleOfFrameCount;
                                    System.Diagnostics.Trace.WriteLine(param1);
                                }
                            }
                        }
                        break;
                    case 0x467:
                        {
                            OnClickStop(null, null);
                        }
                        break;
                    case 0x46C:
                        {
                            if (m_MovieIsPlaying)
                            {
                                OnClickStop(null, null);
                            }
                        }
                        break;
                    case 0x46D:
                        {
                            // Stop-application message: playback stops, the editor flags no power,
                            // drops changes and closes.
                            if (m_MovieIsPlaying)
                            {
                                OnClickStop(null, null);
                            }
                            m_NoPower = true;
                            m_SaveChange = false;
                            this.Close();
                        }
                        break;
                    case 0x210:
                        {
                            if (param1 == 5)
                            {
                                m_SizeTimer.Start();
                            }

                        }
                        break;
                    case 0x464:
                        {
                        }
                        break;
                    case 0x468:
                        {
                        }
                        break;
                    case 0x469:
                        {
                        }
                        break;
                    case 0x46A:
                        {
                        }
                        break;
                    case 0x46B:
                        {
                        }
                        break;
                    default:
                        break;
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }

		#region Load Resource Text
		/// <summary>
		/// Loads the captions, tooltips, menu texts and messages from StringLoader and builds the
		/// division menu. The order add, delete, separator, modify puts delete at Items[1] and
		/// modify at Items[3], which OnListBoxSelectChanged relies on; both start disabled until a
		/// division is selected.
		/// </summary>
		private void GetResourses()
		{
			try
			{
				StringLoader sLoader = new StringLoader();

				#region EditorUI
				Title = sLoader.GetString("EXP_DI-EXP07_RES_1");
                TextBoxFrame.Text = sLoader.GetString("EXP_DI-EXP07_RES_4");
                txtDivisionArea.Text = sLoader.GetString("EXP_DI-EXP07_RES_12");
                m_SelectedArea = sLoader.GetString("EXP_DI-EXP07_RES_13");

                btnAddDiv.Content = sLoader.GetString("EXP_DI-EXP07_RES_28");
                btnAddDiv.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_28");
                btnMenu.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_29");
                btnRedo.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_31");
                btnUndo.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_30");
                sliderZoom.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_32");
                btnPlay.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_33");
                btnPause.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_34");
                btnStop.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_35");
                btnFastReverse.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_36");
                btnFastForward.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_37");
                btnStepBackward.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_38");
                btnStepForward.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_39");
                m_SoundDisable = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_40_1");
                m_SoundEnable = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_40_2");
                // The sound tooltip offers the opposite of the current state.
                if (m_Sounding == true)
                {
                    btnSoundMark.ToolTip = m_SoundDisable;
                }
                else
                {
                    btnSoundMark.ToolTip = m_SoundEnable;
                }
                sliderSoundModify.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_42");
                btnPreviewPlay.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_44");
                btnPreviewPlay.Content = sLoader.GetString("EXP_DI-EXP07_RES_44");
                btnCapturePicture.ToolTip = sLoader.GetString("EXP_DI-EXP07_TOOLTIP_45");
                btnCapturePicture.Content = sLoader.GetString("EXP_DI-EXP07_RES_45");
                btnOK.Content = sLoader.GetString("EXP_DI-EXP07_RES_9");
                btnCancel.Content = sLoader.GetString("EXP_DI-EXP07_RES_10");

                m_MenuDivisionMenuAdd = sLoader.GetString("EXP_MW-EXP07_MENU_31");
                m_MenuDivisionMenuDelete = sLoader.GetString("EXP_MW-EXP07_MENU_32");
                m_MenuDivisionMenuModify = sLoader.GetString("EXP_MW-EXP07_MENU_33");
                m_MenuAccessKey = sLoader.GetString("EXP_MW-EXP00_MENU_SHORTCUT_14");

                MenuItem menuAdd = new MenuItem();
                menuAdd.Header = m_MenuDivisionMenuAdd;
                menuAdd.Click += new RoutedEventHandler(this.OnAddFrame);
                menuDivision.Items.Add(menuAdd);

                MenuItem menuDelete = new MenuItem();
                menuDelete.Header = m_MenuDivisionMenuDelete;
                menuDelete.IsEnabled = false;
                menuDelete.InputGestureText = m_MenuAccessKey;
                menuDelete.Click += new RoutedEventHandler(this.OnDeleteFrame);
                menuDivision.Items.Add(menuDelete);

                Separator split = new Separator();
                menuDivision.Items.Add(split);

                MenuItem menuModify = new MenuItem();
                menuModify.Header = m_MenuDivisionMenuModify;
                menuModify.IsEnabled = false;
                menuModify.Click += new RoutedEventHandler(this.showModifyWin);
                menuDivision.Items.Add(menuModify);

                m_MenuDivisionViewSelected = sLoader.GetString("EXP_MW-EXP07_MENU_11");
                m_MenuDivisionViewModify = sLoader.GetString("EXP_MW-EXP07_MENU_12");
                m_MenuDivisionViewLeft = sLoader.GetString("EXP_MW-EXP07_MENU_13");
                m_MenuDivisionViewRight = sLoader.GetString("EXP_MW-EXP07_MENU_14");
                m_MenuFrameModify = sLoader.GetString("EXP_MW-EXP07_MENU_1");
                m_MenuFrameDelete = sLoader.GetString("EXP_MW-EXP07_MENU_2");
                m_MenuListItemSelected = sLoader.GetString("EXP_MW-EXP07_MENU_21");
                m_MenuListItemModify = sLoader.GetString("EXP_MW-EXP07_MENU_22");
                m_MenuListItemUp = sLoader.GetString("EXP_MW-EXP07_MENU_23");
                m_MenuListItemDown = sLoader.GetString("EXP_MW-EXP07_MENU_24");
                m_MessageCaptureFailed = sLoader.GetString("EXP_MES_STILL_CAPTURE_FAILED");
                m_MessageTooShortScene = sLoader.GetString("EXP_MES_CANT_CREATE_A_TOO_SHORT_SCENE");
                m_MessageTooManyDivision = sLoader.GetString("EXP_MES_CANT_CREATE_A_DIVISION_POINT_NO_MORE");
                m_MessagePlayFailed = sLoader.GetString("EXP_MES_CANT_PLAY_VIDEO");
                m_MessageCreateFileFailed = sLoader.GetString("EXP_MES_CANT_CREATE_A_FILE");
                m_MessageLastSelectedDivision = sLoader.GetString("EXP_MES_CANT_DISABLE_ALL_SCENES");
                #endregion

                #region MainUI
                m_ApplicationTitle = sLoader.GetString("EXP_DI-EXP21_RES_1");
                m_BmpFilter = sLoader.GetString("EXP_GENERAL_FILE_DIALOG_FILTER_BMP");

                #endregion
            }
            catch
            { }
        }
        #endregion

        /// <summary>
        /// Converts a System.Drawing bitmap to a WPF BitmapImage by saving it as PNG into memory,
        /// copying that buffer into a second stream rewound to the start, and decoding from it.
        /// Null input or any failure gives null.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage FormatBitmap(System.Drawing.Bitmap sourceImage)
        {
            System.Windows.Media.Imaging.BitmapImage bi;
            try
            {
                if (null == sourceImage)
                {
                    return null;
                }

                bi = new System.Windows.Media.Imaging.BitmapImage();

                MemoryStream ms = new MemoryStream();
                sourceImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                Byte[] matrix = ms.GetBuffer();

                MemoryStream ms2 = new MemoryStream();
                ms2.Write(matrix, 0, (int)matrix.Length);
                ms2.Position = 0;

                bi.BeginInit();
                bi.StreamSource = ms2;
                bi.EndInit();

                return bi;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Linear search for the division starting exactly at i64FrameNo; -1 when none does.
        /// </summary>
        public int GetDivisionIndex(int i64FrameNo)
        {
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

        /// <summary>
        /// Pixel left of division index: its FrameNo times WidthOfPerFrame. With no frames it is 0;
        /// with one frame index 1 is the right end and any other index 0. A bad index makes the
        /// lookup fail and returns 0.
        /// </summary>
        public double GetDivisionLeft(int index)
        {
            try
            {
                if (JALNOTIADivisionFrameCollection.FrameNum == 0)
                {
                    return 0;
                }
                else if (JALNOTIADivisionFrameCollection.FrameNum == 1)
                {
                    if (index == 1)
                    {
                        return AllDivisionWidth;
                    }
                    return 0;
                }
                else
                {
                    double dLeft = (JALNOTIADivisionFrameCollection[index].FrameNo) * WidthOfPerFrame;
                    return dLeft;
                }
            }
            catch
            {
                return 0;
            }
        }

        public bool SaveChange
        {
            get
            {
                return m_SaveChange;
            }
        }

        /// <summary>
        /// Pixels per frame on the division canvas, so frame n sits at n times this and the last
        /// frame at the right end. Before MediaObject exists, or with one frame or none, the whole
        /// width counts as one frame. Example: slider 810, thumb 10 and 401 frames give 800 / 400 =
        /// 2.
        /// </summary>
        public double WidthOfPerFrame
        {
            get
            {
                int num;
                if (this.MediaObject == null)
                {
                    num = 1;
                }
                else
                {
                    num = this.JALNOTIADivisionFrameCollection.FrameNum;
                }
                if (num <= 1)
                {
                    return AllDivisionWidth;
                }
                else
                {
                    return AllDivisionWidth / (num - 1);
                }
            }
        }

        /// <summary>
        /// Track width of the division slider, excluding its thumb.
        /// </summary>
        public double AllDivisionWidth
        {
            get
            {
                return sliderDivision.Width - SliderThumbWidth;
            }
        }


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

        /// <summary>
        /// m_ptOrg is the last mouse point in window coordinates during a frame drag; m_bDraging is
        /// true between drag start and drag end.
        /// </summary>
        private Point m_ptOrg;
        private bool m_bDraging;
        private CEditorWrapper m_EditorOp;

        /// <summary>
        /// Play slider track width and pixels per frame on the overview strip, set in OnLoaded and
        /// OnWinSizeChanged.
        /// </summary>
        public double m_WidthPalySlider;
        public double m_WidthPerFrameOnPlay;

        /// <summary>
        /// Grabs a small still of a frame from the media object as a 24-bit BGR bitmap. The size
        /// starts from m_MediaWidth by m_MediaHeight and is halved until the buffer holds no more
        /// than 360 * 360 32-bit words; each row is padded to a multiple of 4 bytes.
        /// </summary>
        public BitmapSource GetImageRefByFrameNo(int i64FrameNo, bool modifyMark)
        {
            try
            {
                uint Width = this.m_MediaWidth;
                uint Height = this.m_MediaHeight;
                uint stride = 0;
                // Stride is 3 bytes per pixel rounded up to a multiple of 4: width 250 gives 750,
                // padded to 752; a width divisible by 4 needs no padding.
                if (Width % 4 == 0)
                {
                    stride = Width * 3;
                }
                else
                {
                    stride = Width * 3 + 4 - Width * 3 % 4;
                }
                // Example 960 by 540: stride 2880 and 540 * 2880 / 4 = 388800 words is too many,
                // so 480 by 270 with stride 1440 gives 97200 and the loop stops.
                while ((Height * stride / 4) > 360 * 360)
                {
                    Width /= 2;
                    Height /= 2;
                    if (Width % 4 == 0)
                    {
                        stride = Width * 3;
                    }
                    else
                    {
                        stride = Width * 3 + 4 - Width * 3 % 4;
                    }
                }
                // Height times stride is a multiple of 4, so the UInt32 array is exactly the
                // image's byte size.
                Array pixelArray = System.Array.CreateInstance(typeof(UInt32), Height * stride / 4);
                this.MediaObject.GetPictureByFrame(i64FrameNo, Width, Height, pixelArray);

                // The 50 dpi only sets the reported physical size; the pixel size stays Width by
                // Height.
                BitmapSource bitMapSource = BitmapSource.Create((int)Width, (int)Height, 50, 50,
                    System.Windows.Media.PixelFormats.Bgr24, System.Windows.Media.Imaging.BitmapPalettes.Halftone256, pixelArray, (int)stride);
                return bitMapSource;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Formats a frame number as HH:MM:SS:FF with two-digit hours, FF being the frame within
        /// its second. Example at 25 frames per second: frame 3790 is 151 seconds and 15 frames,
        /// 00:02:31:15. With a rate of 0 every part is 0.
        /// </summary>
        public string GetTimeStrOfFrameForModify(int i64FrameNo)
        {
            try
            {
                int HsecOfFrame = 0;
                int nSecond = 0;
                if (m_PlayRate != 0)
                {
                    // The remainder uses the float rate, so at 29.97 frame 100 gives 3 seconds and
                    // frame 10.
                    HsecOfFrame = (int)(i64FrameNo % m_PlayRate);
                    nSecond = (int)(i64FrameNo / m_PlayRate);
                }
                int nMinute = nSecond / 60;
                nSecond = nSecond % 60;
                int nHour = nMinute / 60;
                nMinute = nMinute % 60;
                string sTime = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}",
                      nHour, nMinute, nSecond, HsecOfFrame);
                return sTime;
            }
            catch
            {
                return "00:00:00:00";
            }
        }
        /// <summary>
        /// Same as GetTimeStrOfFrameForModify but with hours unpadded, so frame 3790 at 25 frames
        /// per second reads 0:02:31:15.
        /// </summary>
        public string GetTimeStrOfFrame(int i64FrameNo)
        {
            try
            {
                int HsecOfFrame = 0;
                int nSecond = 0;
                if (m_PlayRate != 0)
                {
                    HsecOfFrame = (int)(i64FrameNo % m_PlayRate);
                    nSecond = (int)(i64FrameNo / m_PlayRate);
                }
                int nMinute = nSecond / 60;
                nSecond = nSecond % 60;
                int nHour = nMinute / 60;
                nMinute = nMinute % 60;
                string sTime = string.Format("{0:D1}:{1:D2}:{2:D2}:{3:D2}",
                    nHour, nMinute, nSecond, HsecOfFrame);
                return sTime;
            }
            catch
            {
                return "0:00:00:00";
            }
        }
        #region Still Image Show
        private JALNOTIADivisionFrame m_ActiveDivisionFrame;
        /// <summary>
        /// Setting a new frame deactivates the old one, then removes and re-adds the new frame and
        /// the indicator so the frame draws above the others and the indicator above it. Null only
        /// deactivates; the same value does nothing.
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
                        this.canvasDivisionFrame.Children.Remove(m_RectSliderLine);
                        this.canvasDivisionFrame.Children.Remove(m_ActiveDivisionFrame);
                        this.canvasDivisionFrame.Children.Add(m_ActiveDivisionFrame);
                        this.canvasDivisionFrame.Children.Add(m_RectSliderLine);
                        value.Active = true;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Nearest frame for a pixel position: at 2 pixels per frame, 201 gives 100.5 and rounds to
        /// 101. Returns -1 when the width per frame is 0.
        /// </summary>
        public int GetFrameNumByPos(double dPos)
        {
            try
            {
                int FrameNo = -1;
                if (WidthOfPerFrame != 0)
                    FrameNo = (int)Math.Floor((dPos / WidthOfPerFrame) + 0.5);
                return FrameNo;
            }
            catch
            {
                return -1;
            }
        }

        public Exporter.EditorCollections.FrameCollection JALNOTIADivisionFrameCollection
        {
            get
            {
                return m_JALNOTIADivisionFrameCollection;
            }
        }

        public Exporter.EditorCollections.CommandManager CMDManager
        {
            get
            {
                return m_CMDManager;
            }
        }

        /// <summary>
        /// Pixel width from a division's start to the next division's start, or to the last frame
        /// for the final one. Example at 2 pixels per frame with starts 100 and 300: 400. With no
        /// divisions or one frame the whole width is returned.
        /// </summary>
        public double GetDivisionWidth(int index)
        {
            try
            {
                if (this.JALNOTIADivisionFrameCollection.Count == 0 || JALNOTIADivisionFrameCollection.FrameNum <= 1)
                {
                    return AllDivisionWidth;
                }
                else
                {
                    int FrameNoNext;
                    if (index == this.JALNOTIADivisionFrameCollection.Count - 1)
                    {
                        FrameNoNext = this.JALNOTIADivisionFrameCollection.FrameNum - 1;
                    }
                    else
                    {
                        FrameNoNext = JALNOTIADivisionFrameCollection[index + 1].FrameNo;
                    }
                    double nWidth = (FrameNoNext - JALNOTIADivisionFrameCollection[index].FrameNo) * WidthOfPerFrame;
                    return nWidth;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Recolours only the area of division index to match bMarked; out-of-range indexes are
        /// ignored.
        /// </summary>
        public void SetMarkedStatus(int index, bool bMarked)
        {
            try
            {
                if (index >= 0 && index < JALNOTIADivisionFrameCollection.Count)
                {
                    JALNOTIADivisionArea area = (this.canvasDivisionArea.Children[index] as JALNOTIADivisionArea);
                    if (bMarked)
                    {
                        area.Area.Fill = this.sDivisionMarkedBrush;
                    }
                    else
                    {
                        area.Area.Fill = this.sDivisionUnMarkedBrush;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Makes a division end just before NextNo: its start-end text, EndFrameNo = NextNo - 1 and
        /// its length text. Example: start 100 and NextNo 300 give end 299 and a length of 200
        /// frames.
        /// </summary>
        public void rushstr(Exporter.JALNOTIADivisionFrame tartgetframe, int NextNo)
        {
            try
            {
                tartgetframe.startandend = this.GetTimeStrOfFrame((int)tartgetframe.FrameNo) + " - " + this.GetTimeStrOfFrame(NextNo - 1);
                tartgetframe.EndFrameNo = NextNo - 1;
                tartgetframe.length = this.GetTimeStrOfFrame((int)(NextNo - tartgetframe.FrameNo));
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

        public int SelectedAreaCount
        {
            get
            {
                return this.m_SelectedAreaCount;
            }
            set
            {
                m_SelectedAreaCount = value;
            }
        }

        public bool NoPower
        {
            get
            {
                return m_NoPower;
            }
        }

        public bool IsChangeMarkAction
        {
            get
            {
                return this.m_IsChangMarkAction;
            }
            set
            {
                this.m_IsChangMarkAction = value;
            }
        }
        /// <summary>
        /// Write-only; must be set before the window loads so OnLoaded converts incoming frame
        /// numbers.
        /// </summary>
        public bool IsWorkingForDVRMS
        {
            set
            {
                m_IsWorkingForDVRMS = value;
            }
        }
        /// <summary>
        /// Division count limit compared in AddDivision; OnLoaded may raise it.
        /// </summary>
        public int Max_Division_Count
        {
            get
            {
                return m_Max_Division_Count;
            }
            set
            {
                this.m_Max_Division_Count = value;
            }
        }

        public ulong LengthOfTime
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

        /// <summary>
        /// Selects the list item under a right click so its menu acts on it.
        /// </summary>
        private void OnRightButtonDownItem(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem item = sender as ListBoxItem;
            item.IsSelected = true;
        }
        /// <summary>
        /// Double-click on a list item starts preview play from the active division. It stops any
        /// playback, builds a new timeline holding only the marked divisions, finds the timeline
        /// position for the active frame the way SetPosition does, starts playing there and locks
        /// editing controls until stop or pause.
        /// </summary>
        private void OnDoubleClickItem(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (m_PlayState != EditorPlayState.Stoped)
                {
                    OnClickStop(null, null);
                }

                int FrameNoActual = 0;
                int FrameNoCurr = 0;
                int FrameNoPre = 0, FrameNoCurNum = 0;

                // The first active division gives the starting frame; with none it stays 0.
                for (int i = 0; i < JALNOTIADivisionFrameCollection.Count; i++)
                {
                    if (JALNOTIADivisionFrameCollection[i].Active)
                    {
                        FrameNoPre = JALNOTIADivisionFrameCollection[i].FrameNo;
                        break;
                    }
                }
                m_SelectedFrameCount = 0;
                int FrameNoClicked = FrameNoPre;

                MediaObject.CreateTimeline();
                // Each marked division becomes a timeline source and its length adds to
                // m_SelectedFrameCount. Unmarked divisions ending before the start add to
                // FrameNoActual, and a start inside an unmarked division moves to the next marked
                // one; with no such division the method returns without playing.
                for (int i = 0; i < JALNOTIADivisionFrameCollection.Count; i++)
                {
                    if (JALNOTIADivisionFrameCollection[i].Marked)
                    {
                        MediaObject.AddSourceByDivision(JALNOTIADivisionFrameCollection[i].FrameNo, JALNOTIADivisionFrameCollection[i].EndFrameNo);
                        FrameNoCurNum = JALNOTIADivisionFrameCollection[i].EndFrameNo - JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                        m_SelectedFrameCount += FrameNoCurNum;

                        if (JALNOTIADivisionFrameCollection[i].FrameNo <= FrameNoClicked)
                        {
                            FrameNoCurr = i;
                        }
                    }
                    else if (JALNOTIADivisionFrameCollection[i].EndFrameNo < FrameNoClicked)
                    {
                        FrameNoActual +=
                            JALNOTIADivisionFrameCollection[i].EndFrameNo - JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                    }
                    else if (JALNOTIADivisionFrameCollection[i].FrameNo <= FrameNoClicked)
                    {
                        bool bMark = false;
                        for (int j = i; j < JALNOTIADivisionFrameCollection.Count; j++)
                        {
                            if (!JALNOTIADivisionFrameCollection[j].Marked)
                            {
                                FrameNoActual +=
                                    JALNOTIADivisionFrameCollection[j].EndFrameNo - JALNOTIADivisionFrameCollection[j].FrameNo + 1;
                            }
                            else
                            {
                                FrameNoPre = JALNOTIADivisionFrameCollection[j].FrameNo;
                                FrameNoCurr = j;
                                bMark = true;
                                break;
                            }
                        }
                        if (!bMark)
                        {
                            return;
                        }
                    }
                }

                m_PosOfPlayingDivision = FrameNoCurr;
                m_LengthOfUnCheckPrev = FrameNoActual;
                MediaObject.StartPlay();
                // The timeline's last position is its frame count minus 1; as an unsigned value,
                // only 0 ends the method here.
                uint nMaxPos = MediaObject.GetTotalFrame();
                nMaxPos = nMaxPos - 1;
                if (nMaxPos <= 0)
                {
                    return;
                }
                // Scale example: 300 selected frames over a timeline whose last position is 299
                // gives about 1.003 source frames per position.
                m_ScaleOfFrameCount = (float)m_SelectedFrameCount / nMaxPos;
                uint nPos = (uint)Math.Floor((FrameNoPre - FrameNoActual) / m_ScaleOfFrameCount);
                MediaObject.SetPosition(nPos);
                MediaObject.Play();

                m_IsPrevPlaying = true;
                m_MovieIsPlaying = true;
                m_PlayIsPaused = false;
                m_IsFastForwardPlaying = false;
                m_IsFastReversePlaying = false;

                // Volume and mute are applied after Play, taken from the slider and m_Sounding.
                MediaObject.SetVolume((uint)(sliderSoundModify.Value));
                if (m_Sounding == true)
                {
                    MediaObject.SetSilenceVolume(false);
                }
                else
                {
                    MediaObject.SetSilenceVolume(true);
                }
                // The native window replaces the still image while playing.
                overHwndGrid.Visibility = Visibility.Hidden;
                insertHwndHostHere.Visibility = Visibility.Visible;
                
                int w = (int)this.insertHwndHostHere.ActualWidth;
                int h = (int)this.insertHwndHostHere.ActualHeight;
                MediaObject.SetPreviewRect(0, 0, w, h);
                
                this.ControlAllPlayButtonEnable(BTN_PAUSE, true);
                this.ControlAllPlayButtonEnable(BTN_STOP, true);
                this.ControlAllPlayButtonEnable(BTN_FAST_REVERSE, true);
                this.ControlAllPlayButtonEnable(BTN_FAST_FORWARD, true);
                this.ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, true);
                this.ControlAllPlayButtonEnable(BTN_STEP_FORWARD, true);

                // Editing is locked during playback: the division menu, undo, redo, capture, list
                // and frame canvas are disabled and the thumb dimmed.
                this.btnAddDiv.IsEnabled = true;
                this.menuDivision.IsEnabled = false;
                this.pathThumb.Opacity = 0.3;
                btnUndo.IsEnabled = false;
                imageUndo.Opacity = 0.3;
                btnRedo.IsEnabled = false;
                imageRedo.Opacity = 0.3;
                btnCapturePicture.IsEnabled = false;
                lstDivisionMessage.IsEnabled = false;
                canvasDivisionFrame.IsEnabled = false;

                TextBoxFrame.Visibility = Visibility.Visible;
                imagePlaying.Visibility = Visibility.Visible;
                imagePaused.Visibility = Visibility.Hidden;
                imageFastReversing.Visibility = Visibility.Hidden;
                imageFastForwarding.Visibility = Visibility.Hidden;
                m_PlayState = EditorPlayState.Playing;
            }
            catch
            { }
        }

        /// <summary>
        /// Moves the volume to the clicked point: x over the slider width times the range, plus the
        /// minimum. Example: width 200, click at 50 and range 0 to 100 give 25.
        /// </summary>
        private void OnMoveToLeft(object sender, MouseButtonEventArgs e)
        {
            try
            {
                double offsetX = e.GetPosition(this.sliderSoundModify).X;
                sliderSoundModify.Value = ((offsetX * (sliderSoundModify.Maximum - sliderSoundModify.Minimum)) / sliderSoundModify.Width) + sliderSoundModify.Minimum;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Raises the volume by a fifth of the maximum, capped at the maximum: with maximum 100, 90
        /// becomes 100.
        /// </summary>
        private void OnMoveToRight(object sender, MouseButtonEventArgs e)
        {
            try
            {
                double Voffset = sliderSoundModify.Value + (sliderSoundModify.Maximum) * 0.2;

                if ((Voffset < sliderSoundModify.Maximum))
                {
                    sliderSoundModify.Value = Voffset;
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
        /// Keeps press flags for Tab, Shift, Ctrl, Z and Y, and acts on Delete and F1. The flags
        /// are checked after each key, so Ctrl with Y redoes and Ctrl with Z undoes whichever key
        /// came first, and key repeat repeats the action.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                Key keyPressed = e.Key;
                switch (keyPressed)
                {
                    case Key.Tab://
                        {
                            m_TalKeyIsPressed = true;
                        }
                        break;
                    case Key.Delete:
                        {
                            // Delete removes the active division only when nothing is playing.
                            if ((ActiveDivisionFrame != null) && (!m_MovieIsPlaying))
                            {
                                OnDeleteFrame(null, null);
                            }
                        }
                        break;
                    case Key.F1:
                        {
                            OnClickHelp(null, null);
                        }
                        break;
                    case Key.LeftShift:
                        {
                            m_ShiftKeyIsPressed = true;
                        }
                        break;
                    case Key.RightShift:
                        {
                            m_ShiftKeyIsPressed = true;
                        }
                        break;
                    case Key.RightCtrl:
                        {
                            m_CtrlKeyIsPressed = true;
                        }
                        break;
                    case Key.LeftCtrl:
                        {
                            m_CtrlKeyIsPressed = true;
                        }
                        break;
                    case Key.Z:
                        {
                            m_ZKeyIsPressed = true;
                        }
                        break;
                    case Key.Y:
                        {
                            m_YKeyIsPressed = true;
                        }
                        break;
                }

                if ((true == m_YKeyIsPressed) && (true == m_CtrlKeyIsPressed))
                {
                    OnClickRedo(null, null);
                }

                if ((true == m_CtrlKeyIsPressed) && (true == m_ZKeyIsPressed))
                {
                    OnClickUndo(null, null);
                }
            }
            catch
            {
            }
        }
		
        /// <summary>
        /// Clears the flag of a released key so the Ctrl combinations in OnKeyDown stop matching.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Tab://
                    {
                        m_TalKeyIsPressed = false;
                        break;
                    }
                case Key.LeftShift:
                    {
                        m_ShiftKeyIsPressed = false;
                        break;
                    }
                case Key.RightShift:
                    {
                        m_ShiftKeyIsPressed = false;
                        break;
                    }
                case Key.RightCtrl:
                    {
                        m_CtrlKeyIsPressed = false;
                        break;
                    }
                case Key.LeftCtrl:
                    {
                        m_CtrlKeyIsPressed = false;
                        break;
                    }
                case Key.Z:
                    {
                        m_ZKeyIsPressed = false;
                        break;
                    }
                case Key.Y:
                    {
                        m_YKeyIsPressed = false;
                        break;
                    }
            }
        }

        #region Need Refactoring (1/2)
        /// <summary>
        /// Activates the previous division and scrolls it to the left edge; from the first division
        /// it wraps to the last.
        /// </summary>
        private void OnPrevDivClick()
        {
            try
            {
                if (ActiveDivisionFrame != null)
                {
                    int index = GetDivisionIndex(ActiveDivisionFrame.FrameNo);
                    if (index > 0)
                    {
                        ActiveDivisionFrame = JALNOTIADivisionFrameCollection[index - 1];
                        MakePosVisible(ActiveDivisionFrame.FrameNo * WidthOfPerFrame, HorizontalAlignment.Left);
                    }
                    else
                    {
                        ActiveDivisionFrame = JALNOTIADivisionFrameCollection[JALNOTIADivisionFrameCollection.Count - 1];
                        MakePosVisible(ActiveDivisionFrame.FrameNo * WidthOfPerFrame, HorizontalAlignment.Left);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Activates the next division and scrolls its right side to the right edge; from the last
        /// it wraps to the first.
        /// </summary>
        private void OnNextDivClick()
        {
            try
            {
                if (ActiveDivisionFrame != null)
                {
                    int index = GetDivisionIndex(ActiveDivisionFrame.FrameNo);
                    if (index < JALNOTIADivisionFrameCollection.Count - 1)
                    {
                        ActiveDivisionFrame = JALNOTIADivisionFrameCollection[index + 1];
                        MakePosVisible(ActiveDivisionFrame.FrameNo * WidthOfPerFrame + ActiveDivisionFrame.Width
                            , HorizontalAlignment.Right);
                    }
                    else
                    {
                        ActiveDivisionFrame = JALNOTIADivisionFrameCollection[0];
                        MakePosVisible(ActiveDivisionFrame.FrameNo * WidthOfPerFrame + ActiveDivisionFrame.Width
                            , HorizontalAlignment.Right);
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Scroll
        /// <summary>
        /// Mirrors the division view's scroll onto the overview rectangle: offset over content
        /// width times play track width. Example: offset 800, content 2410 and track 600 give about
        /// 199.
        /// </summary>
        private void OnDivisionViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                double left = 0;
                if (sliderDivision.Width != 0.0)
                {
                    left = this.DivisionViewer.HorizontalOffset / sliderDivision.Width * m_WidthPalySlider;
                }
                Canvas.SetLeft(rectCopyOfScrollThumb, left);
            }
            catch
            {
            }
        }
        #endregion
        /// <summary>
        /// Makes the clicked area's division active, matching by position in canvasDivisionArea,
        /// which mirrors the collection.
        /// </summary>
        private void OnDivisionAreaMouseRightDown(object sender, RoutedEventArgs e)
        {
            try
            {
                JALNOTIADivisionArea divArea = sender as JALNOTIADivisionArea;
                for (int i = 0; i < JALNOTIADivisionFrameCollection.Count; i++)
                {
                    if (divArea == (canvasDivisionArea.Children[i] as JALNOTIADivisionArea))
                    {
                        ActiveDivisionFrame = JALNOTIADivisionFrameCollection[i];
                        return;
                    }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Toggles sound: the media is updated only while playing, while the tooltip, icons and the
        /// native volume control's mute follow in both directions.
        /// </summary>
        private void OnClickSoundMark(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_Sounding == true)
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
        /// Handles any volume slider change. Unless the value came from the registry, sound is
        /// switched on. An increase that is not a drag is replaced by the previous value plus 20%
        /// of the maximum; setting it re-enters this handler, where the same target gives no
        /// further change. Example: previous 40, click at 80: the value becomes 60. The result then
        /// goes to the native control and, while playing, to the media.
        /// </summary>
        private void OnSoundValueChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_bValueFromRegistry)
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

                if (sliderSoundModify.Value > m_preValue && (!m_bMouseMoving))
                {
                    // The first increase after a registry restore only clears the flag.
                    if (m_bValueFromRegistry)
                        m_bValueFromRegistry = false;
                    else
                        sliderSoundModify.Value = m_preValue + ((sliderSoundModify.Maximum) * SLIDER_FORWARD_PERCENT);
                }
                m_preValue = sliderSoundModify.Value;
                host.pVolumeControl.SetVolume((int)m_preValue);
                if (m_MovieIsPlaying)
                {
                    MediaObject.SetVolume((uint)(sliderSoundModify.Value));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// m_bMouseMoving marks a drag only while the left button is down.
        /// </summary>
        private void OnMouseMoving(object sender, MouseEventArgs e)
        {
            if (true == m_lButtonDown)
            {
                m_bMouseMoving = true;
            }
        }

        private void OnMouseLButtonDown(object sender, MouseEventArgs e)
        {
            m_lButtonDown = true;
        }

        /// <summary>
        /// Releasing the button ends both the press and the drag.
        /// </summary>
        private void OnMouseLButtonUp(object sender, MouseEventArgs e)
        {
            m_lButtonDown = false;
            m_bMouseMoving = false;
        }

        #region
        /// <summary>
        /// Preview button: plays only the marked divisions from the play slider position. It builds
        /// the timeline like OnDoubleClickItem but starts at sliderPlay.Value, or at the next
        /// marked division when that frame lies in an unmarked one.
        /// </summary>
        private void OnClickPreviewPlay(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState != EditorPlayState.Stoped)
                {
                    OnClickStop(null, null);
                }

                int FrameNoActual = 0;
                int FrameNoCurr = 0;
                int FrameNoPre = (int)sliderPlay.Value;

                m_SelectedFrameCount = 0;

                MediaObject.CreateTimeline();
                for (int i = 0; i < JALNOTIADivisionFrameCollection.Count; i++)
                {
                    if (JALNOTIADivisionFrameCollection[i].Marked)
                    {
                        MediaObject.AddSourceByDivision(JALNOTIADivisionFrameCollection[i].FrameNo, JALNOTIADivisionFrameCollection[i].EndFrameNo);
                        m_SelectedFrameCount += JALNOTIADivisionFrameCollection[i].EndFrameNo - JALNOTIADivisionFrameCollection[i].FrameNo + 1;

                        // The last marked division starting at or before the slider is the one
                        // playing.
                        if (JALNOTIADivisionFrameCollection[i].FrameNo <= sliderPlay.Value)
                        {
                            FrameNoCurr = i;
                        }
                    }
                    else if (JALNOTIADivisionFrameCollection[i].EndFrameNo < sliderPlay.Value)
                    {
                        FrameNoActual +=
                            JALNOTIADivisionFrameCollection[i].EndFrameNo - JALNOTIADivisionFrameCollection[i].FrameNo + 1;
                    }
                    else if (JALNOTIADivisionFrameCollection[i].FrameNo <= sliderPlay.Value)
                    {
                        bool bMark = false;
                        for (int j = i; j < JALNOTIADivisionFrameCollection.Count; j++)
                        {
                            if (!JALNOTIADivisionFrameCollection[j].Marked)
                            {
                                FrameNoActual +=
                                    JALNOTIADivisionFrameCollection[j].EndFrameNo - JALNOTIADivisionFrameCollection[j].FrameNo + 1;
                            }
                            else
                            {
                                FrameNoPre = JALNOTIADivisionFrameCollection[j].FrameNo;
                                FrameNoCurr = j;
                                bMark = true;
                                break;
                            }
                        }
                        // No marked division at or after the slider: the method returns before
                        // StartPlay.
                        if (!bMark)
                        {
                            return;
                        }
                    }
                }

                m_PosOfPlayingDivision = FrameNoCurr;
                m_LengthOfUnCheckPrev = FrameNoActual;
                MediaObject.StartPlay();
                uint nMaxPos = MediaObject.GetTotalFrame();
                nMaxPos = nMaxPos - 1;
                if (nMaxPos <= 0)
                {
                    return;
                }
                // Same scale and position sums as SetPosition: with 0-99 marked, 100-199 unmarked,
                // 200-399 marked and scale 1, slider 250 starts at position 150.
                m_ScaleOfFrameCount = (float)m_SelectedFrameCount / nMaxPos;
                uint nPos = (uint)Math.Floor((FrameNoPre - FrameNoActual) / m_ScaleOfFrameCount);
                MediaObject.SetPosition(nPos);
                MediaObject.Play();

                m_IsPrevPlaying = true;
                m_MovieIsPlaying = true;
                m_PlayIsPaused = false;
                m_IsFastForwardPlaying = false;
                m_IsFastReversePlaying = false;

                MediaObject.SetVolume((uint)(sliderSoundModify.Value));
                if (m_Sounding == true)
                {
                    MediaObject.SetSilenceVolume(false);
                }
                else
                {
                    MediaObject.SetSilenceVolume(true);
                }
                overHwndGrid.Visibility = Visibility.Hidden;
                insertHwndHostHere.Visibility = Visibility.Visible;

                int w = (int)this.insertHwndHostHere.ActualWidth;
                int h = (int)this.insertHwndHostHere.ActualHeight;
                MediaObject.SetPreviewRect(0, 0, w, h);

                this.ControlAllPlayButtonEnable(BTN_PAUSE, true);
                this.ControlAllPlayButtonEnable(BTN_STOP, true);
                this.ControlAllPlayButtonEnable(BTN_FAST_REVERSE, true);
                this.ControlAllPlayButtonEnable(BTN_FAST_FORWARD, true);
                this.ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, true);
                this.ControlAllPlayButtonEnable(BTN_STEP_FORWARD, true);

                this.btnAddDiv.IsEnabled = true;
                this.menuDivision.IsEnabled = false;
                this.pathThumb.Opacity = 0.3;
                btnUndo.IsEnabled = false;
                imageUndo.Opacity = 0.3;
                btnRedo.IsEnabled = false;
                imageRedo.Opacity = 0.3;
                btnCapturePicture.IsEnabled = false;
                lstDivisionMessage.IsEnabled = false;
                canvasDivisionFrame.IsEnabled = false;
                TextBoxFrame.Visibility = Visibility.Visible;
                imagePlaying.Visibility = Visibility.Visible;
                imagePaused.Visibility = Visibility.Hidden;
                imageFastReversing.Visibility = Visibility.Hidden;
                imageFastForwarding.Visibility = Visibility.Hidden;
                m_PlayState = EditorPlayState.Playing;
            }
            catch
            { }
        }
        #endregion
        /// <summary>
        /// Play button. Resuming from pause or fast play continues the existing timeline; otherwise
        /// it builds a timeline of the whole file, seeks to the play slider and plays.
        /// </summary>
        private void OnClickPlay(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState == EditorPlayState.Playing)
                {
                    return;
                }

                imagePlaying.Visibility = Visibility.Visible;
                imagePaused.Visibility = Visibility.Hidden;
                imageFastReversing.Visibility = Visibility.Hidden;
                imageFastForwarding.Visibility = Visibility.Hidden;
                m_PlayState = EditorPlayState.Playing;
                // From fast play the media is paused first, so ContinuePlay resumes at normal
                // speed; from pause the native window is shown again.
                if (m_PlayIsPaused || m_IsFastReversePlaying || m_IsFastForwardPlaying)
                {
                    lsdou = DateTime.Now.Ticks / 10000000.0; 
                    if (m_PlayIsPaused == true)
                    {
                        overHwndGrid.Visibility = Visibility.Hidden;
                        insertHwndHostHere.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        MediaObject.PausePlay();
                    }
                    MediaObject.ContinuePlay();

                    m_MovieIsPlaying = true;
                    m_PlayIsPaused = false;
                    m_IsFastReversePlaying = false;
                    m_IsFastForwardPlaying = false;

                    btnAddDiv.IsEnabled = true;
                    menuDivision.IsEnabled = false;
                    pathThumb.Opacity = 0.3;
                    btnUndo.IsEnabled = false;
                    imageUndo.Opacity = 0.3;
                    btnRedo.IsEnabled = false;
                    imageRedo.Opacity = 0.3;
                    btnCapturePicture.IsEnabled = false;
                    lstDivisionMessage.IsEnabled = false;
                    canvasDivisionFrame.IsEnabled = false;
                    return;
                }

                TextBoxFrame.Visibility = Visibility.Hidden;

                ControlAllPlayButtonEnable(BTN_PAUSE, true);
                ControlAllPlayButtonEnable(BTN_STOP, true);
                ControlAllPlayButtonEnable(BTN_FAST_REVERSE, true);
                ControlAllPlayButtonEnable(BTN_FAST_FORWARD, true);
                ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, true);
                ControlAllPlayButtonEnable(BTN_STEP_FORWARD, true);

                // Whole-file play: the scale is FrameNum over the timeline's last position.
                // Example: 1000 frames and 1000 positions give 1000 / 999, about 1.001.
                m_SelectedFrameCount = JALNOTIADivisionFrameCollection.FrameNum;
                MediaObject.CreateTimeline();
                MediaObject.AddSource();
                MediaObject.StartPlay();
                uint nMaxPos = MediaObject.GetTotalFrame();
                nMaxPos = nMaxPos - 1;
                if (nMaxPos <= 0)
                {
                    return;
                }
                m_ScaleOfFrameCount = (float)m_SelectedFrameCount / nMaxPos;
                MediaObject.SetPosition((uint)(Math.Floor(sliderPlay.Value / m_ScaleOfFrameCount)));
                MediaObject.Play();

                if (m_Sounding == true)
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

                MediaObject.SetVolume((uint)(sliderSoundModify.Value));
                overHwndGrid.Visibility = Visibility.Hidden;
                insertHwndHostHere.Visibility = Visibility.Visible;

                int w = (int)this.insertHwndHostHere.ActualWidth;
                int h = (int)this.insertHwndHostHere.ActualHeight;
                MediaObject.SetPreviewRect(0, 0, w, h);

                this.btnAddDiv.IsEnabled = true;
                this.menuDivision.IsEnabled = false;
                this.pathThumb.Opacity = 0.3;
                btnUndo.IsEnabled = false;
                imageUndo.Opacity = 0.3;
                btnRedo.IsEnabled = false;
                imageRedo.Opacity = 0.3;
                btnCapturePicture.IsEnabled = false;
                lstDivisionMessage.IsEnabled = false;
                canvasDivisionFrame.IsEnabled = false;
            }
            catch
            { }
        }
        /// <summary>
        /// Pause is accepted from playing and both fast modes. It enables stepping unless at an
        /// end, swaps the native window for a still of the division slider's frame, and re-enables
        /// editing, with undo and redo only when their stacks hold commands.
        /// </summary>
        private void OnClickPause(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState == EditorPlayState.Playing || m_PlayState == EditorPlayState.FastForward
                    || m_PlayState == EditorPlayState.FastReverse)
                {
                    MediaObject.PausePlay();

                    if (sliderPlay.Value != 0)
                    {
                        ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, true);
                    }
                    if (sliderPlay.Value != sliderPlay.Maximum)
                    {
                        ControlAllPlayButtonEnable(BTN_STEP_FORWARD, true);
                    }

                    overHwndGrid.Visibility = Visibility.Visible;
                    insertHwndHostHere.Visibility = Visibility.Hidden;
                    // The still comes from the division slider, which OnPlayPosChanged keeps equal
                    // to the play slider.
                    int FrameNo = (int)sliderDivision.Value;
                    PreviewImage.Source = GetImageRefByFrameNo(FrameNo, false);

                    imagePlaying.Visibility = Visibility.Hidden;
                    imagePaused.Visibility = Visibility.Visible;
                    imageFastReversing.Visibility = Visibility.Hidden;
                    imageFastForwarding.Visibility = Visibility.Hidden;
                    this.btnAddDiv.IsEnabled = true;
                    this.menuDivision.IsEnabled = true;
                    this.pathThumb.Opacity = 1;
                    if (CMDManager.UndoStack.Count > 0)
                    {
                        btnUndo.IsEnabled = true;
                        imageUndo.Opacity = 1;
                    }
                    if (CMDManager.RedoStack.Count > 0)
                    {
                        btnRedo.IsEnabled = true;
                        imageRedo.Opacity = 1;
                    }
                    btnCapturePicture.IsEnabled = true;
                    lstDivisionMessage.IsEnabled = true;
                    canvasDivisionFrame.IsEnabled = true;

                    m_PlayIsPaused = true;
                    m_PlayState = EditorPlayState.Paused;
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Stops playback and resets to frame 0. Play flags are cleared before the slider is reset,
        /// so OnPlayPosChanged sees nothing playing and does not seek. Buttons return to the
        /// stopped layout and editing controls are enabled again.
        /// </summary>
        private void OnClickStop(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState == EditorPlayState.Stoped)
                {
                    return;
                }

                MediaObject.StopPlay();
                m_PlayState = EditorPlayState.Stoped;
                m_MovieIsPlaying = false;

                m_IsPrevPlaying = false;
                m_PlayIsPaused = false;
                m_IsFastReversePlaying = false;
                m_IsFastForwardPlaying = false;

                insertHwndHostHere.Visibility = Visibility.Hidden;
                overHwndGrid.Visibility = Visibility.Visible;

                // Slider maxima go back to the full source range.
                sliderDivision.Maximum = (JALNOTIADivisionFrameCollection.FrameNum - 1);
                sliderPlay.Maximum = (JALNOTIADivisionFrameCollection.FrameNum - 1);
                sliderPlay.Value = 0;

                TextBoxFrame.Visibility = Visibility.Hidden;
                imagePlaying.Visibility = Visibility.Hidden;
                imagePaused.Visibility = Visibility.Hidden;
                imageFastReversing.Visibility = Visibility.Hidden;
                imageFastForwarding.Visibility = Visibility.Hidden;
                ControlAllPlayButtonEnable(BTN_PAUSE, false);
                ControlAllPlayButtonEnable(BTN_STOP, false);
                ControlAllPlayButtonEnable(BTN_FAST_REVERSE, false);
                ControlAllPlayButtonEnable(BTN_FAST_FORWARD, false);
                ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, false);
                ControlAllPlayButtonEnable(BTN_STEP_FORWARD, false);

                btnAddDiv.IsEnabled = true;
                menuDivision.IsEnabled = true;
                pathThumb.Opacity = 1;
                if (CMDManager.UndoStack.Count > 0)
                {
                    btnUndo.IsEnabled = true;
                    imageUndo.Opacity = 1;
                }
                if (CMDManager.RedoStack.Count > 0)
                {
                    btnRedo.IsEnabled = true;
                    imageRedo.Opacity = 1;
                }
                btnCapturePicture.IsEnabled = true;
                lstDivisionMessage.IsEnabled = true;
                canvasDivisionFrame.IsEnabled = true;
            }
            catch
            { }
        }

        /// <summary>
        /// Fast reverse is accepted from playing, fast forward or paused; from pause the native
        /// window is shown and editing locked as for play.
        /// </summary>
        private void OnClickFastReverse(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState == EditorPlayState.Playing || m_PlayState == EditorPlayState.FastForward || m_PlayState == EditorPlayState.Paused)
                {
                    if (m_PlayState == EditorPlayState.Paused)
                    {
                        overHwndGrid.Visibility = Visibility.Hidden;
                        insertHwndHostHere.Visibility = Visibility.Visible;

                        btnAddDiv.IsEnabled = true;
                        menuDivision.IsEnabled = false;
                        pathThumb.Opacity = 0.3;
                        btnUndo.IsEnabled = false;
                        imageUndo.Opacity = 0.3;
                        btnRedo.IsEnabled = false;
                        imageRedo.Opacity = 0.3;
                        btnCapturePicture.IsEnabled = false;
                        lstDivisionMessage.IsEnabled = false;
                        canvasDivisionFrame.IsEnabled = false;
                    }

                    MediaObject.Reverse();
                    m_IsFastReversePlaying = true;
                    m_IsFastForwardPlaying = false;
                    m_PlayIsPaused = false;
                    imagePlaying.Visibility = Visibility.Hidden;
                    imagePaused.Visibility = Visibility.Hidden;
                    imageFastReversing.Visibility = Visibility.Visible;
                    imageFastForwarding.Visibility = Visibility.Hidden;
                    m_PlayState = EditorPlayState.FastReverse;
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Mirror of OnClickFastReverse for forward play, accepted from playing, fast reverse or
        /// paused.
        /// </summary>
        private void OnClickFastForward(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState == EditorPlayState.Playing
                    || m_PlayState == EditorPlayState.FastReverse
                    || m_PlayState == EditorPlayState.Paused)
                {
                    if (m_PlayState == EditorPlayState.Paused)
                    {
                        overHwndGrid.Visibility = Visibility.Hidden;
                        insertHwndHostHere.Visibility = Visibility.Visible;

                        btnAddDiv.IsEnabled = true;
                        menuDivision.IsEnabled = false;
                        pathThumb.Opacity = 0.3;
                        btnUndo.IsEnabled = false;
                        imageUndo.Opacity = 0.3;
                        btnRedo.IsEnabled = false;
                        imageRedo.Opacity = 0.3;
                        btnCapturePicture.IsEnabled = false;
                        lstDivisionMessage.IsEnabled = false;
                        canvasDivisionFrame.IsEnabled = false;
                    }
                    MediaObject.Forward();
                    m_IsFastForwardPlaying = true;
                    m_IsFastReversePlaying = false;
                    m_PlayIsPaused = false;
                    imagePlaying.Visibility = Visibility.Hidden;
                    imagePaused.Visibility = Visibility.Hidden;
                    imageFastReversing.Visibility = Visibility.Hidden;
                    imageFastForwarding.Visibility = Visibility.Visible;
                    m_PlayState = EditorPlayState.FastForward;
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Steps back one frame while paused. OnPlayPosChanged already seeks through SetPosition
        /// since the movie counts as playing; outside preview the position is also sent directly.
        /// Reaching 0 disables this button, and any step enables step forward.
        /// </summary>
        private void OnClickStepBackward(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState == EditorPlayState.Paused)
                {
                    if (sliderPlay.Value != 0)
                    {
                        sliderPlay.Value -= 1;
                        if (!m_IsPrevPlaying)
                            MediaObject.SetPosition((uint)(sliderPlay.Value / m_ScaleOfFrameCount));
                        if (sliderPlay.Value == 0)
                        {
                            ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, false);
                        }
                        ControlAllPlayButtonEnable(BTN_STEP_FORWARD, true);
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Steps forward one frame while paused, mirroring OnClickStepBackward; reaching the
        /// maximum disables this button.
        /// </summary>
        private void OnClickStepForward(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_PlayState == EditorPlayState.Paused)
                {
                    if (sliderPlay.Value != sliderPlay.Maximum)
                    {
                        sliderPlay.Value += 1;
                        if (!m_IsPrevPlaying)
                            MediaObject.SetPosition((uint)(sliderPlay.Value / m_ScaleOfFrameCount));
                        if (sliderPlay.Value == sliderPlay.Maximum)
                        {
                            ControlAllPlayButtonEnable(BTN_STEP_FORWARD, false);
                        }
                        ControlAllPlayButtonEnable(BTN_STEP_BACKWARD, true);

                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Closes without saving.
        /// </summary>
        private void OnClickCancel(object sender, RoutedEventArgs e)
        {
            m_SaveChange = false;
            this.Close();
        }
        /// <summary>
        /// Rewrites the caller's DivisionList from the current divisions and closes with SaveChange
        /// true; with only the frame 0 division the list stays empty. Times are milliseconds:
        /// FrameNo 100 at 25 frames per second gives InTime 4000, or 4040 with m_IsWorkingForDVRMS
        /// for any division but the first. OutTime is the next start in ms minus 1, such as 11999
        /// before frame 300, or FrameNum in ms for the last.
        /// </summary>
        private void OnClickOk(object sender, RoutedEventArgs e)
        {
            try
            {
                m_MediaMessageFromMainUI.DivisionList.Clear();
                if (this.JALNOTIADivisionFrameCollection != null && JALNOTIADivisionFrameCollection.Count > 1)
                {
                    for (int i = 0; i < JALNOTIADivisionFrameCollection.Count; i++)
                    {
                        DivisionMessage divMessage = new DivisionMessage();
                        {
                            divMessage.FramNo = JALNOTIADivisionFrameCollection[i].FrameNo;
                            divMessage.EndFramNo = JALNOTIADivisionFrameCollection[i].EndFrameNo;
                            if ((m_IsWorkingForDVRMS) && (i != 0))
                            {
                                double dInTime = (JALNOTIADivisionFrameCollection[i].FrameNo + 1) * 1000 / m_PlayRate;
                                divMessage.InTime = (int)dInTime;
                            }
                            else
                            {
                                double dInTime = JALNOTIADivisionFrameCollection[i].FrameNo * 1000 / m_PlayRate;
                                divMessage.InTime = (int)dInTime;
                            }

                            if (i == JALNOTIADivisionFrameCollection.Count - 1)
                            {
                                double dOutTime = this.JALNOTIADivisionFrameCollection.FrameNum * 1000 / m_PlayRate;
                                divMessage.OutTime = (int)dOutTime;
                            }
                            else
                            {
                                double dOutTime = JALNOTIADivisionFrameCollection[i + 1].FrameNo * 1000 / m_PlayRate;
                                divMessage.OutTime = (int)dOutTime - 1;
                            }
                            divMessage.Marked = JALNOTIADivisionFrameCollection[i].Marked;
                            divMessage.Thumbnail = JALNOTIADivisionFrameCollection[i].ImgThumbnail;
                        }
                        m_MediaMessageFromMainUI.DivisionList.Add(divMessage);
                    }
                }
                m_SaveChange = true;
                this.Close();
            }
            catch
            {
            }
        }

        private void OnActiveFrameChangeHandler(object sender, Exporter.EventHandler.ActiveFrameChangeEventArgs e)
        {
        }
        /// <summary>
        /// Puts a division's frame control at the pixel for its FrameNo when the number changes.
        /// </summary>
        private void OnFrameNumChangeHandler(object sender, Exporter.EventHandler.FrameNumChangeEventArgs e)
        {
            try
            {
                JALNOTIADivisionFrame currItem = sender as JALNOTIADivisionFrame;
                double dPos = currItem.FrameNo * WidthOfPerFrame;
                MoveFramePos(currItem, dPos);
            }

            catch
            { }
        }

        private void ChangeMenuState(int FrameNo, bool Marked)
        {
        }

        /// <summary>
        /// Undo is allowed only when paused or stopped; afterwards undo is disabled if its stack is
        /// empty, and redo is enabled.
        /// </summary>
        private void OnClickUndo(object ob, RoutedEventArgs re)
        {
            try
            {
                if ((m_PlayState != EditorPlayState.Paused) &&
                    (m_PlayState != EditorPlayState.Stoped))
                {
                    return;
                }

                CMDManager.UndoCommand();
                if (CMDManager.UndoStack.Count < 1)
                {
                    btnUndo.IsEnabled = false;
                    imageUndo.Opacity = 0.3;
                }
                btnRedo.IsEnabled = true;
                imageRedo.Opacity = 1;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Redo mirrors undo: allowed only when paused or stopped, disabled when its stack empties,
        /// and it re-enables undo.
        /// </summary>
        private void OnClickRedo(object ob, RoutedEventArgs re)
        {
            try
            {
                if ((m_PlayState != EditorPlayState.Paused) &&
                    (m_PlayState != EditorPlayState.Stoped))
                {
                    return;
                }

                CMDManager.RedoCommand();
                if (CMDManager.RedoStack.Count < 1)
                {
                    btnRedo.IsEnabled = false;
                    imageRedo.Opacity = 0.3;
                }
                btnUndo.IsEnabled = true;
                imageUndo.Opacity = 1;
            }
            catch
            {
            }
        }
        /// <summary>
        /// A checkbox uncheck that would leave no marked division is reverted with a warning, two
        /// entries are popped off the undo stack, and the undo button follows what remains.
        /// </summary>
        private void OnCheckBox_Click(object sender, RoutedEventArgs re)
        {
            try
            {
                if (SelectedAreaCount <= 0)
                {
                    if ((sender as CheckBox).IsChecked == false)
                    {
                        (sender as CheckBox).IsChecked = true;
                        MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        this.m_CMDManager.UndoStack.Pop();
                        this.m_CMDManager.UndoStack.Pop();
                        if (this.m_CMDManager.UndoStack.Count > 0)
                        {
                            btnUndo.IsEnabled = true;
                            imageUndo.Opacity = 1;
                        }
                        else
                        {
                            btnUndo.IsEnabled = false;
                            imageUndo.Opacity = 0.3;
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Toggles a menu item's check by hand; unchecking is refused with a warning when at most
        /// one division is marked.
        /// </summary>
        private void OnMenuCheck_Click(object ob, RoutedEventArgs re)
        {
            try
            {
                MenuItem mi = ob as MenuItem;
                if (mi.IsChecked)
                {
                    if (SelectedAreaCount <= 1)
                    {
                        MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        mi.IsChecked = false;
                    }
                }
                else
                {
                    mi.IsChecked = true;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Area menu check entry: finds the area whose first menu item was clicked and toggles that
        /// division's mark, recolouring its line and area. Unmarking is refused when at most one
        /// division is marked.
        /// </summary>
        private void OnmiCheck_Click(object ob, RoutedEventArgs re)
        {
            try
            {
                MenuItem mi = ob as MenuItem;
                for (int i = 0; i < canvasDivisionArea.Children.Count; i++)
                {
                    if (mi == (canvasDivisionArea.Children[i] as JALNOTIADivisionArea).ContextMenu.Items[0])
                    {
                        if (mi.IsChecked)
                        {
                            if (SelectedAreaCount <= 1)
                            {
                                MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle,
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                            else
                            {
                                (canvasDivisionLine.Children[i] as Line).Stroke = this.sDivisionUnMarkedBrush;
                                (canvasDivisionArea.Children[i] as JALNOTIADivisionArea).Area.Fill = this.sDivisionUnMarkedBrush;
                                JALNOTIADivisionFrameCollection[i].Marked = false;
                                mi.IsChecked = false;
                            }
                        }
                        else
                        {
                            (canvasDivisionLine.Children[i] as Line).Stroke = this.sDivisionMarkedBrush;
                            (canvasDivisionArea.Children[i] as JALNOTIADivisionArea).Area.Fill = this.sDivisionMarkedBrush;
                            JALNOTIADivisionFrameCollection[i].Marked = true;
                            mi.IsChecked = true;
                        }
                        return;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Deletes the active division, merging it into the previous one, and makes the previous
        /// one active. The first division cannot be deleted, and the last marked one is kept with a
        /// warning.
        /// </summary>
        private void OnmiDeletePrev_Click(object ob, RoutedEventArgs re)
        {
            try
            {
                if (ActiveDivisionFrame == null)
                {
                    return;
                }

                int index = GetDivisionIndex(ActiveDivisionFrame.FrameNo);
                if (index >= 1)
                {
                    if (ActiveDivisionFrame.Marked && m_SelectedAreaCount <= 1)
                    {
                        MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        Exporter.EditorCollections.DeleteCommand CMD_Delete = new Exporter.EditorCollections.DeleteCommand(this, ActiveDivisionFrame.FrameNo, ActiveDivisionFrame.Marked);
                        CMDManager.OperationCommand(CMD_Delete);
                        this.btnUndo.IsEnabled = true;
                        this.imageUndo.Opacity = 1;
                        this.btnRedo.IsEnabled = false;
                        this.imageRedo.Opacity = 0.3;
                        RemoveDivision(ActiveDivisionFrame.FrameNo);
                        ActiveDivisionFrame = JALNOTIADivisionFrameCollection[index - 1];
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Deletes the division after the active one, refusing when it is the last marked one.
        /// </summary>
        private void OnmiDeleteNext_Click(object ob, RoutedEventArgs re)
        {
            try
            {
                if (ActiveDivisionFrame == null)
                {
                    return;
                }

                int index = GetDivisionIndex(ActiveDivisionFrame.FrameNo);
                if (index < JALNOTIADivisionFrameCollection.Count - 1)
                {
                    if (this.JALNOTIADivisionFrameCollection[index + 1].Marked && m_SelectedAreaCount <= 1)
                    {
                        MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        Exporter.EditorCollections.DeleteCommand CMD_Delete = new Exporter.EditorCollections.DeleteCommand(this, JALNOTIADivisionFrameCollection[index + 1].FrameNo, JALNOTIADivisionFrameCollection[index + 1].Marked);
                        CMDManager.OperationCommand(CMD_Delete);
                        this.btnUndo.IsEnabled = true;
                        this.imageUndo.Opacity = 1;
                        this.btnRedo.IsEnabled = false;
                        this.imageRedo.Opacity = 0.3;
                        RemoveDivision(JALNOTIADivisionFrameCollection[index + 1].FrameNo);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds a division at the rounded division slider frame, marked as GetFrameMarkedStatus
        /// reports for that frame. A successful add becomes active and an InsertCommand with its
        /// index goes to CMDManager; an index of -1 gets the too-short warning.
        /// </summary>
        private void OnAddFrame(object sender, RoutedEventArgs e)
        {
            try
            {
                int FrameNo = (int)Math.Floor(sliderDivision.Value + 0.5);
                bool Marked = this.JALNOTIADivisionFrameCollection.GetFrameMarkedStatus(FrameNo);
                int index = JALNOTIADivisionFrameCollection.GetAppendIndex(FrameNo);
                if (index >= 0)
                {
                    JALNOTIADivisionFrame frameAdd = null;
 
                    frameAdd = AddDivision(FrameNo, Marked);
                    if (frameAdd != null)
                    {
                        ActiveDivisionFrame = frameAdd;

                        Exporter.EditorCollections.InsertCommand CMD_Insert = new Exporter.EditorCollections.InsertCommand(this, index);
                        CMDManager.OperationCommand(CMD_Insert);
                        this.btnUndo.IsEnabled = true;
                        this.imageUndo.Opacity = 1;
                        this.btnRedo.IsEnabled = false;
                        this.imageRedo.Opacity = 0.3;
                    }
                }
                else if (index == -1)
                {
                    MessageBox.Show(m_MessageTooShortScene, m_ApplicationTitle,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                }

            }
            catch
            {
            }

        }

        /// <summary>
        /// Deletes the active division when paused or stopped, refusing the last marked one; the
        /// frame and mark are saved before removal for the DeleteCommand.
        /// </summary>
        private void OnDeleteFrame(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((m_PlayState != EditorPlayState.Paused) &&
                    (m_PlayState != EditorPlayState.Stoped))
                {
                    return;
                }
                if (ActiveDivisionFrame != null)
                {
                    int fram = ActiveDivisionFrame.FrameNo;
                    bool mark = ActiveDivisionFrame.Marked;
                    if (mark && m_SelectedAreaCount <= 1)
                    {
                        MessageBox.Show(m_MessageLastSelectedDivision, m_ApplicationTitle,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                    RemoveDivision(ActiveDivisionFrame.FrameNo);

                    Exporter.EditorCollections.DeleteCommand CMD_Delete = new Exporter.EditorCollections.DeleteCommand(this, fram, mark);
                    CMDManager.OperationCommand(CMD_Delete);
                    this.btnUndo.IsEnabled = true;
                    this.imageUndo.Opacity = 1;
                    this.btnRedo.IsEnabled = false;
                    this.imageRedo.Opacity = 0.3;

                    ActiveDivisionFrame = null;
                }
            }
            catch
            {
            }
            return;
        }
        /// <summary>
        /// Opens the modify dialog for the active division, allowing frames between its neighbours
        /// less the minimum spacing. Example with spacing 25, previous at 100 and next at 300: 125
        /// to 275. The first division cannot be modified.
        /// </summary>
        private void showModifyWin(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ActiveDivisionFrame == null)
                {
                    return;
                }
                if (ActiveDivisionFrame.FrameNo == 0)
                {
                    return;
                }
                int index = JALNOTIADivisionFrameCollection.IndexOf(ActiveDivisionFrame);
                int minFrameNoAllow = JALNOTIADivisionFrameCollection[index - 1].FrameNo + m_MinDivisionSpace;
                int maxFrameNoAllow = 0;
                if (index == JALNOTIADivisionFrameCollection.Count - 1)
                {
                    maxFrameNoAllow = JALNOTIADivisionFrameCollection.FrameNum - m_MinDivisionSpace;
                }
                else
                {
                    maxFrameNoAllow = JALNOTIADivisionFrameCollection[index + 1].FrameNo - m_MinDivisionSpace;
                }
                ModifyDlg dlg = new ModifyDlg(this, ActiveDivisionFrame.FrameNo, minFrameNoAllow, maxFrameNoAllow);
                dlg.Owner = this;
                dlg.ShowDialog();
            }
            catch
            { }
        }

        /// <summary>
        /// Handles maximise and restore once each, using m_EditorUiState for the last state
        /// handled. Maximising saves the size and fills the working area of the screen holding
        /// point 0,0; restoring puts the saved size back. Both lay out again through
        /// OnWinSizeChanged.
        /// </summary>
        private void OnWinStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.WindowState == WindowState.Maximized && m_EditorUiState == WindowState.Normal)
                {
                    m_WinWidth = this.Width;
                    m_WinHeight = this.Height;
                    System.Drawing.Rectangle rect = System.Windows.Forms.Screen.GetWorkingArea(new System.Drawing.Point(0, 0));
                    this.Height = rect.Height;
                    this.Width = rect.Width;
                    OnWinSizeChanged(null, null);
                    m_EditorUiState = WindowState.Maximized;
                }

                if (this.WindowState == WindowState.Normal && m_EditorUiState == WindowState.Maximized)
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
        /// Lays everything out for a new window width: the viewer is 20 pixels narrower than the
        /// window, division content keeps the current zoom, marks, areas and frames are placed
        /// again, the play strip and its segments are resized, and the animation timer starts a
        /// second pass.
        /// </summary>
        private void OnWinSizeChanged(object sender, EventArgs e)
        {
            try
            {
                double dX = this.Width;
                double dY = this.Height;

                this.DivisionViewer.Width = this.Width - 20;

                m_DivisionViewWidth = DivisionViewer.Width;

                // Areas scale by the ratio of new to old track width, as in
                // OnsliderZoomValueChanged.
                double dZoomForDivision = (m_DivisionViewWidth - SliderThumbWidth) * sliderZoom.Value / (sliderDivision.Width - SliderThumbWidth);
                sliderDivision.Width = (m_DivisionViewWidth - SliderThumbWidth) * sliderZoom.Value + SliderThumbWidth;
                canvasDivisionArea.Width = sliderDivision.Width;
                canvasContainer.Width = sliderDivision.Width;
                canvasDivisionFrame.Width = sliderDivision.Width;
                canvasFrameMark.Width = sliderDivision.Width;

                double perWidth = WidthOfPerFrame;
                for (int i = 1; i < canvasFrameMark.Children.Count; i++)
                {
                    if (canvasFrameMark.Children[i].Visibility == Visibility.Visible)
                    {
                        Canvas.SetLeft(canvasFrameMark.Children[i], perWidth * m_MinFrameCountBetweenMark * i);
                    }
                }

                double left = 0;
                for (int i = 0; i < canvasDivisionArea.Children.Count; i++)
                {
                    JALNOTIADivisionArea area = canvasDivisionArea.Children[i] as JALNOTIADivisionArea;
                    area.Width *= dZoomForDivision;
                    Canvas.SetLeft(area, left);
                    JALNOTIADivisionFrame dfItem = this.JALNOTIADivisionFrameCollection[i];
                    Canvas.SetLeft(dfItem, left);
                    left += area.Width;
                }

                this.UpdateLayout();
                if (this.JALNOTIADivisionFrameCollection != null && JALNOTIADivisionFrameCollection.Count > 0)
                {
                    MakeSureShowFullFrame(JALNOTIADivisionFrameCollection[JALNOTIADivisionFrameCollection.Count - 1]);
                }

                // Play strip parts are sized from the play slider width, 28 less than the viewer.
                this.sliderPlay.Width = m_DivisionViewWidth - 28;
                this.canvasRectAndLine.Width = this.sliderPlay.Width + 12;
                this.canvasDivisionLine.Width = this.sliderPlay.Width - SliderThumbWidth;
                this.rectBorderLine.Width = this.sliderPlay.Width + 2 - SliderThumbWidth;
                // The overview rectangle shows the visible share at zoom above 1 and the whole
                // strip otherwise.
                if (sliderZoom.Value > 1)
                {
                    this.rectCopyOfScrollThumb.Width = (this.sliderPlay.Width + 2 - SliderThumbWidth) / sliderZoom.Value;
                }
                else
                {
                   this.rectCopyOfScrollThumb.Width = sliderPlay.Width - SliderThumbWidth + 2;
                }

                m_WidthPalySlider = sliderPlay.Width - SliderThumbWidth;
                if (MediaObject != null)
                {
                    if (JALNOTIADivisionFrameCollection.FrameNum <= 1)
                    {
                        m_WidthPerFrameOnPlay = m_WidthPalySlider;
                    }
                    else
                    {
                        m_WidthPerFrameOnPlay = m_WidthPalySlider / (JALNOTIADivisionFrameCollection.FrameNum - 1);
                    }

                    // Segments are rebuilt from frame numbers: each ends where the next starts
                    // (EndFrameNo + 1), the last at its own EndFrameNo.
                    for (int i = 0; i < canvasDivisionLine.Children.Count; i++)
                    {
                        Line linePre = canvasDivisionLine.Children[i] as Line;
                        linePre.X1 = JALNOTIADivisionFrameCollection[i].FrameNo * m_WidthPerFrameOnPlay;
                        if (i == canvasDivisionLine.Children.Count - 1)
                        {
                            linePre.X2 = (JALNOTIADivisionFrameCollection[i].EndFrameNo) * m_WidthPerFrameOnPlay;
                        }
                        else
                        {
                            linePre.X2 = (JALNOTIADivisionFrameCollection[i].EndFrameNo + 1) * m_WidthPerFrameOnPlay;
                        }
                        linePre.UpdateLayout();
                    }
                    if (m_RectSliderLine != null)
                    {
                        Canvas.SetLeft(m_RectSliderLine, sliderDivision.Value * WidthOfPerFrame + 4);
                    }
                }
                // Width and height are put back to the values read at the start, undoing any
                // change made by layout during this method.
                this.Width = dX;
                this.Height = dY;
                // A normal call starts the timer; the call from OnTimer finds m_AnimationMark set,
                // clears it and does not restart the timer.
                if (false == m_AnimationMark)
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
        /// Second layout pass 100 ms after a resize, skipped when the media has no frames; it also
        /// places the overview rectangle for the current scroll.
        /// </summary>
        private void OnTimer(object target, EventArgs args)
        {
            try
            {
                m_AnimationMark = true;

                if (JALNOTIADivisionFrameCollection.FrameNum != 0)
                {
                    OnWinSizeChanged(null, null);
                    double left = 0;
                    if (sliderDivision.Width != 0.0)
                    {
                        left = this.DivisionViewer.HorizontalOffset / sliderDivision.Width * m_WidthPalySlider;
                    }
                    Canvas.SetLeft(rectCopyOfScrollThumb, left);
                }

                m_AnimationTimer.Stop();
            }
            catch
            { }
        }

        /// <summary>
        /// Keeps the active division and the division menu in step with the list selection: no
        /// selection disables delete and modify, the first division cannot be modified, and the
        /// only marked division cannot be deleted.
        /// </summary>
        private void OnListBoxSelectChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lstDivisionMessage.SelectedItem == null)
                {
                    (menuDivision.Items[1] as MenuItem).IsEnabled = false;//This is delete Menu
                    (menuDivision.Items[3] as MenuItem).IsEnabled = false;//This is Modify Menu
                }
                else
                {
                    int num = lstDivisionMessage.SelectedIndex;
                    JALNOTIADivisionFrame selectedframe = this.JALNOTIADivisionFrameCollection[lstDivisionMessage.SelectedIndex];
                    if (selectedframe != null)
                    {
                        if (ActiveDivisionFrame != selectedframe)
                            ActiveDivisionFrame = selectedframe;
                    }
                    if (lstDivisionMessage.SelectedIndex == 0)
                    {
                        (menuDivision.Items[3] as MenuItem).IsEnabled = false;//This is Modify Menu
                    }
                    else
                    {
                        (menuDivision.Items[3] as MenuItem).IsEnabled = true;//This is Modify Menu
                    }
                    // UnCheckCount counts marked divisions and CheckIndex holds the last one
                    // found.
                    int UnCheckCount = 0;
                    int CheckIndex = -1;
                    for (int i = 0; i < this.JALNOTIADivisionFrameCollection.Count; i++)
                    {
                        if (this.JALNOTIADivisionFrameCollection[i].Marked)
                        {
                            UnCheckCount++;
                            CheckIndex = i;
                        }
                    }
                    if (UnCheckCount == 1)
                    {
                        if (CheckIndex == lstDivisionMessage.SelectedIndex)
                        {
                            (menuDivision.Items[1] as MenuItem).IsEnabled = false;//This is Delete Menu
                        }
                        else
                        {
                            (menuDivision.Items[1] as MenuItem).IsEnabled = true;//This is Delete Menu
                        }
                    }
                    else
                    {
                        (menuDivision.Items[1] as MenuItem).IsEnabled = true;//This is Delete Menu
                    }
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves the division slider's frame as a picture while paused or stopped. GetImage serves
        /// as a check that the frame can be read; the file itself is written by SavePictureByFrame
        /// to the chosen name. Each failure path ends in the same warning.
        /// </summary>
        private void OnCapturePicture(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((m_PlayState != EditorPlayState.Paused) &&
                    (m_PlayState != EditorPlayState.Stoped))
                {
                    return;
                }

                System.Windows.Media.Imaging.BitmapSource bit = null;
                int frameNo = 0;
                // The slider value is truncated here, not rounded.
                frameNo = (int)sliderDivision.Value;
                bit = GetImage(frameNo, false);

                if (bit == null)
                {
                    MessageBox.Show(m_MessageCaptureFailed, m_ApplicationTitle,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                System.Windows.Forms.DialogResult dsrt = m_newSaveDialog.ShowDialog();
                if (dsrt == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }

                try
                {
                    if (false == MediaObject.SavePictureByFrame((uint)frameNo, m_newSaveDialog.FileName))
                    {
                        MessageBox.Show(m_MessageCaptureFailed, m_ApplicationTitle,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                catch
                {
                    MessageBox.Show(m_MessageCaptureFailed, m_ApplicationTitle,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch
            {
                MessageBox.Show(m_MessageCaptureFailed, m_ApplicationTitle,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }

        }
        
        /// <summary>
        /// Grabs a frame at full size with the display aspect applied. For a landscape source the
        /// width is recomputed from the height, for portrait the height from the width; a zero
        /// aspect part keeps the source size. Example: numerator 9, denominator 16 and a 720 by 480
        /// source give 16 * 480 / 9 + 0.5 = 853.8, so 853 by 480.
        /// </summary>
        public BitmapSource GetImage(int i64FrameNo, bool modifyMark)
        {
            try
            {
                uint Height = this.MediaObject.GetAspectNum();
                uint Width = this.MediaObject.GetAspectDen();
                uint OrgWidth = this.MediaObject.GetWidth();
                uint OrgHeight = this.MediaObject.GetHeight();
                if (Height != 0 && Width != 0)
                {
                    if (OrgWidth < OrgHeight)
                    {
                        Height = (uint)((double)Height * OrgWidth / Width + 0.5);
                        Width = OrgWidth;
                    }
                    else
                    {
                        Width = (uint)((double)Width * OrgHeight / Height + 0.5);
                        Height = OrgHeight;
                    }
                }
                else
                {
                    Width = OrgWidth;
                    Height = OrgHeight;
                }
                uint stride = 0;
                if (Width % 4 == 0)
                {
                    stride = Width * 3;
                }
                else
                {
                    stride = Width * 3 + 4 - Width * 3 % 4;
                }

                Array pixelArray = System.Array.CreateInstance(typeof(UInt32), Height * stride / 4);
                this.MediaObject.GetPictureByFrame(i64FrameNo, Width, Height, pixelArray);
                BitmapSource bitMapSource = BitmapSource.Create((int)Width, (int)Height, 50, 50,
                    System.Windows.Media.PixelFormats.Bgr24, System.Windows.Media.Imaging.BitmapPalettes.Halftone256, pixelArray, (int)stride);
                return bitMapSource;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// IVolumeCallback entry; the work is queued on the window's Dispatcher at Send priority
        /// without waiting.
        /// </summary>
        public void OnNotifyVolumeStatus(bool IsMute)
        {
            NotifyVolumeStatus(IsMute);
        }

        //For VolumeVCCallback
        private void NotifyVolumeStatus(bool IsMute)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                new dlgtNotifyVolumeStatus(callNotifyVolumeStatus), IsMute);
        }

        /// <summary>
        /// Reflects a mute change reported by the native control: the media while playing, the
        /// tooltip, icons and m_Sounding; the native control itself is not called back.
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
            { }
        }

        /// <summary>
        /// Volume report from the native control, passed on synchronously through
        /// Dispatcher.Invoke.
        /// </summary>
        public void OnNotifyVolumeChange(int volume)
        {
            NotifyVolumeChange(volume);
        }

        private void NotifyVolumeChange(int volume)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send,
                new dlgtNotifyVolumeChange(callNotifyVolumeChange), volume);
        }

        /// <summary>
        /// Delegate types for the two Dispatcher calls.
        /// </summary>
        private delegate void dlgtNotifyVolumeStatus(bool IsMute);
        private delegate void dlgtNotifyVolumeChange(int volume);

        /// <summary>
        /// Clamps the reported volume to 0..100 and moves the slider. m_bMouseMoving is set so
        /// OnSoundValueChanged takes the value as is instead of stepping, and the registry flag is
        /// cleared so the change also turns sound on; m_bMouseMoving stays set until the next
        /// mouse-up on the slider.
        /// </summary>
        private void callNotifyVolumeChange(int volume)
        {
            m_bValueFromRegistry = false;
            m_bMouseMoving = true;
            // A negative volume wraps in the uint cast, but the branch below replaces it with 0.
            uint temV = (uint)(volume);
            if (volume > 100)
            {
                temV = 100;
            }
            else if (volume < 0)
            {
                temV = 0;
            }
            sliderSoundModify.Value = (double)temV;
        }

        /// <summary>
        /// Timer thread callback; hands off to the UI thread.
        /// </summary>
        private void OnEditAreaMouseMoveTimerEvent(object sender, System.Timers.ElapsedEventArgs e)
        {
            EditAreaMouseMove();
        }

        private delegate void dlgtEditAreaMouseMove();
        private void EditAreaMouseMove()
        {
            // Queued at Render priority without waiting, so the timer thread is not held by the
            // UI.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new dlgtEditAreaMouseMove(CallEditAreaMouseMove));
        }

        /// <summary>
        /// Auto-scroll step: the play slider moves 100 frames when the cursor is up to 100 pixels
        /// outside the window, and 100 plus twice the distance beyond that. Example: 150 pixels
        /// right adds 400. The slider clamps its value to its range, so reaching 0 or the maximum,
        /// or a released button, stops the timer.
        /// </summary>
        private void CallEditAreaMouseMove()
        {
            double left = this.Left;
            double right = this.Width + this.Left;
            double dPT = System.Windows.Forms.Cursor.Position.X;
            try
            {
                if (dPT - right > 0)
                {
                    if (dPT - right > 100)
                    {
                        sliderPlay.Value = sliderPlay.Value + 100 + (dPT - right) * 2;
                    }
                    else
                    {
                        sliderPlay.Value = sliderPlay.Value + 100;
                    }
                }
                if (left - dPT > 0)
                {
                    if (left - dPT > 100)
                    {
                        sliderPlay.Value = sliderPlay.Value - 100 - (left - dPT) * 2;
                    }
                    else
                    {
                        sliderPlay.Value = sliderPlay.Value - 100;
                    }
                }

                if ((sliderPlay.Value == 0) || (sliderPlay.Value == sliderPlay.Maximum) || (Mouse.LeftButton == MouseButtonState.Released))
                {
                    this.m_MouseMoveTimer.Stop();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Passes activation to the first owned window, such as an open modify dialog, so it stays
        /// in front.
        /// </summary>
        private void On_Activated(object sender, EventArgs e)
        {
            if (this.OwnedWindows.Count != 0)
            {
                this.OwnedWindows[0].Activate();
            
            }
        }

        private WindowState nonMinimizeState = 0;
        /// <summary>
        /// Window state before the last minimise; OnStateChanged sets it.
        /// </summary>
        public WindowState NonMinimizeState { get { return nonMinimizeState; } set { if (nonMinimizeState != value) nonMinimizeState = value; } }

        /// <summary>
        /// Keeps the owner in step: minimising this window activates and minimises the owner, while
        /// any other state gives the owner MainUI's MainWindowState and records this state in
        /// nonMinimizeState. The window stays out of the taskbar in both cases, and Owner must be a
        /// MainUI.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            
            this.latestState = this.WindowState;
		        
            if (this.WindowState == WindowState.Minimized) {
                //When Main window not is Minimized, Make sure the taskbar show the Main window.
                this.ShowInTaskbar = false;
                this.Owner.Activate();
                this.Owner.WindowState = WindowState.Minimized;
            }
            else
            {
                this.ShowInTaskbar = false;
                this.Owner.WindowState = (this.Owner as MainUI).MainWindowState;
                nonMinimizeState = this.WindowState;
            }
            
            base.OnStateChanged(e);
        }
        private WindowState latestState = 0;
        /// <summary>
        /// Most recent WindowState, updated at the start of OnStateChanged.
        /// </summary>
        public WindowState LatestState { get { return latestState; } set{ if( latestState != value ) latestState = value; } }
    }
}
