/*
 * Hosts a native video preview inside a WPF window and drives it through a CEditorWrapper media
 * object. OnLoaded builds the CPreviewHwndHost, restores mute and volume from the registry, queues
 * the video list and starts playback. The native side reports back through CallbackFuncImpl, which
 * sizes the position slider, builds timecodes and reacts to end and power notifications.
 * IVolumeCallback calls are marshalled onto the dispatcher to update the volume slider and mute
 * icons. Button handlers move m_PlayState between Playing, Paused, Stoped, Forward and Reverse and
 * keep icons and buttons in step. Double-clicks switch to a borderless full-screen window, and
 * closing restores the screen saver, saves volume settings and tears the player down.
 */
using System;
using System.Collections;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using ExporterWrapper;
using System.Windows.Forms;
using OnimushaUICommon;

namespace Exporter
{
    public partial class PreviewUI : Window, IVolumeCallback
    {
        #region API

        /// <summary>
        /// Get and set actions for the screen saver's active flag, used by DisableScreenSaver and
        /// RestoreScreenSaver through the two SystemParametersInfo overloads below.
        /// </summary>
        private const uint SPI_GETSCREENSAVEACTIVE = 0x10;
        private const uint SPI_SETSCREENSAVEACTIVE = 0x11;
        /// <summary>
        /// Overload for the set action: the new state goes in uiParam as a bool and pvParam is
        /// unused.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Auto)]
        private static extern bool SystemParametersInfo(uint uiAction, bool uiParam, int pvParam, uint fWinIni);
        /// <summary>
        /// Overload for the get action: the current state is written into lpvParam, which is why it
        /// is passed by ref.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Auto)]
        private static extern bool SystemParametersInfo(uint uiAction, uint uiParam, ref bool lpvParam, uint fWinIni);

		/* Declare API */
		public struct apiRECT
		{
			/// <summary>
			/// Field order matches the Win32 RECT that GetWindowRect fills; RestorePreviewWindow
			/// turns it into a width and height by subtraction.
			/// </summary>
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[DllImport("USER32", EntryPoint = "MoveWindow",     ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		private static extern bool apiMoveWindow( IntPtr WindowHandle, int X, int Y, int cx, int cy, bool bRepaint );
		[DllImport("USER32", EntryPoint = "SetWindowLongW", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		private static extern int apiSetWindowLong32( IntPtr windowHandle, int nIndex, int dwNewLong );
		/// <summary>
		/// Narrows the long back to the 32-bit value the import takes; unchecked keeps the bit
		/// pattern, so WS_POPUP (0x80000000) arrives as -2147483648 with the same bits instead of
		/// throwing in a checked context.
		/// </summary>
		private static long apiSetWindowLong( IntPtr windowHandle, int nIndex, long dwNewLong ) {
			return apiSetWindowLong32(windowHandle, nIndex, unchecked((int)dwNewLong));
		}
		[DllImport("USER32", EntryPoint = "SetWindowPos",   ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		private static extern bool apiSetWindowPos32( IntPtr windowHandle, IntPtr wndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
		/// <summary>
		/// Same long-to-32-bit narrowing for the flag word, so the Int64 SWP_ constants can be
		/// OR-ed and passed directly.
		/// </summary>
		private static bool apiSetWindowPos( IntPtr windowHandle, IntPtr wndInsertAfter, int X, int Y, int cx, int cy, long uFlags) {
			return apiSetWindowPos32(windowHandle, wndInsertAfter, X, Y, cx, cy, unchecked((uint)uFlags));
		}
		[DllImport("USER32", EntryPoint = "GetWindowLongW", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		private static extern int apiGetWindowLong32( IntPtr windowHandle, int nIndex);
		/// <summary>
		/// Sign-extends the 32-bit style into a long; a style with the top bit set becomes
		/// negative, but the masks in FullScreenPreviewWindow still act on the low 32 bits that
		/// apiSetWindowLong sends back.
		/// </summary>
		private static long apiGetWindowLong( IntPtr windowHandle, int nIndex) {
			return apiGetWindowLong32(windowHandle, nIndex);
		}
		[DllImport("USER32", EntryPoint = "GetWindowRect",  ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		private static extern bool apiGetWindowRect( IntPtr windowHandle, ref apiRECT rect );
		[DllImport("USER32", EntryPoint = "EnumWindows",  ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int apiEnumWindows( CallBack lpEnumFunc, IntPtr lParam );
		[DllImport("USER32", EntryPoint = "GetWindowThreadProcessId",  ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int apiGetWindowThreadProcessId( IntPtr windowHandle, ref int processId );
		[DllImport("USER32", EntryPoint = "GetWindow",  ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr apiGetWindow( IntPtr windowHandle, int nCmd );
		/// <summary>
		/// EnumWindowsCallback passes a new string of MAX_BUFF characters here and keeps only the
		/// first textLen characters of it.
		/// </summary>
		[DllImport("USER32", EntryPoint = "GetWindowTextW",  ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
		public static extern int apiGetWindowText( IntPtr windowHandle, System.String text, int maxCount);

        #endregion

        #region Window control

		/// <summary>
		/// Signature EnumWindows calls for each top-level window; returning false stops the
		/// enumeration.
		/// </summary>
		public delegate bool CallBack(IntPtr hwnd,IntPtr lParam);

		/// <summary>
		/// Cleared after the first OnContentRendered so the sizing switch there runs once.
		/// </summary>
		private bool neverRendered = true;
		private const Int32 GWL_STYLE = -16;
		private const Int32 GWL_EXSTYLE = -20;
		/// <summary>
		/// Extended style written in place of the saved one while full screen; oldExStyle holds the
		/// value put back on restore.
		/// </summary>
		private const Int64 WS_EX_APPWINDOW     = 0x00040000L;
		private const Int64 WS_EX_CONTROLPARENT = 0x00010000L;
		private const Int64 WS_BORDER           = 0x00800000L;
		/// <summary>
		/// Frame bits removed from GWL_STYLE for full screen; WS_POPUP is added in their place.
		/// </summary>
		private const Int64 WS_DLGFRAME         = 0x00400000L;
		private const Int64 WS_THICKFRAME       = 0x00040000L;
		private const Int64 WS_POPUP            = 0x80000000L;
		/// <summary>
		/// Combined, these flags make each SetWindowPos call keep the window's size, position,
		/// z-order and activation.
		/// </summary>
		private const Int64 SWP_NOSIZE          = 1;
		private const Int64 SWP_NOMOVE          = 2;
		private const Int64 SWP_NOZORDER        = 4;
		private const Int64 SWP_NOACTIVATE      = 16;
		/// <summary>
		/// GetWindow command for the next window in z-order; EnumWindowsCallback treats a zero
		/// result as the last window.
		/// </summary>
		private const Int32 GW_HWNDNEXT         = 2;
		/// <summary>
		/// Character capacity of the title buffer; a title longer than this is cut short and cannot
		/// match previewWindowName.
		/// </summary>
		private const int MAX_BUFF              = 1024;
		/// <summary>
		/// Saved by FullScreenPreviewWindow before resizing is blocked and put back by
		/// RestorePreviewWindow.
		/// </summary>
		private ResizeMode oldResizeMode = ResizeMode.CanResizeWithGrip;
		/* Control window status */
		private CallBack myCallBack = new CallBack(EnumWindowsCallback);
		/// <summary>
		/// Screen rectangle of the window before full screen, restored by RestorePreviewWindow.
		/// </summary>
		private apiRECT oldRect = new apiRECT();

		/// <summary>
		/// Named, manual-reset and created signaled; GetWindowHandle resets it before enumerating
		/// and EnumWindowsCallback sets it whenever it stops, so WaitOne returns once a result is
		/// stored. The name makes it one kernel event for every process that opens it.
		/// </summary>
		static private EventWaitHandle enumWindowsWaitHandle = new EventWaitHandle(true, EventResetMode.ManualReset, "PREVIEW_ENUM_WINDOWS_WAIT_EVENT_HANDLE");
		/// <summary>
		/// Static because EnumWindowsCallback is static: GetWindowHandle writes the title to match
		/// here and reads the found handle back, zero when none matched.
		/// </summary>
		static private string previewWindowName = null;
		static private IntPtr previewWindowHandle = IntPtr.Zero;

        #endregion

        #region Messages

		/// <summary>
		/// Message IDs handled in CallbackFuncImpl; STARTED, PROGRESS, END and the three power
		/// manager IDs change state, the others are accepted and ignored.
		/// </summary>
		private const uint M_NOTIFY = 528;
		private const uint M_DRP_PREVIEW_NOTIFY_INITIALIZED = 1124;
		private const uint M_DRP_PREVIEW_NOTIFY_STARTED = 1125;
		private const uint M_DRP_PREVIEW_NOTIFY_PROGRESS = 1126;
		private const uint M_DRP_PREVIEW_NOTIFY_END = 1127;
		private const uint M_DRP_PREVIEW_NOTIFY_SEEK = 1128;
		private const uint M_DRP_PREVIEW_NOTIFY_ERROR = 1129;
		private const uint M_POWER_MANAGER_STOP_CURRENT = 1132;
		private const uint M_POWER_MANAGER_STOP_APPLICATION = 1133;
		private const uint M_POWER_MANAGER_RESUME_APPLICATION = 1134;
		/// <summary>
		/// Win32 left-button double-click, left-button down and size message values, checked in
		/// host_MessageHook.
		/// </summary>
		private const int DBCLICK = 0x0203;
		private const int CLICK = 0x0201;
		private const int SIZE = 5;
		private const int KEYDOWN = 0x0100;
		/// <summary>
		/// Divisor in the preview-mode scale and length computations of CallbackFuncImpl.
		/// </summary>
		private const ulong ONE_KB = 1000;

        #endregion

        #region Observers

		#region Preview parameter
        /// <summary>
        /// Step applied by OnSoundValueChanged to a volume rise that is not a drag: 0.2 times the
        /// slider maximum of 100 gives 20.
        /// </summary>
        private static readonly double SLIDER_FORWARD_PERCENT = 0.2;
		private bool isScreenSaverActive;
		private long oldStyle;
		private long oldExStyle;
		/// <summary>
		/// Selects the branch each control handler takes; starts Stoped and OnLoaded sets Playing
		/// once playback begins.
		/// </summary>
		private PlayState m_PlayState = PlayState.Stoped;
		private bool m_IsSounding = true;
		/// <summary>
		/// Localized tooltips: m_SoundDisable is shown while sound is on, m_SoundEnable while
		/// muted.
		/// </summary>
		private string m_SoundDisable = "";
		private string m_SoundEnable = "";
		/// <summary>
		/// Frames per second for GetTimeStrOfFrame; 30 unless the first entry of
		/// AddMessageListOfVideo supplies a positive rate.
		/// </summary>
		private float m_PlayRate = 30;
		/// <summary>
		/// Total-length timecode built on the STARTED notification and shown after each current
		/// timecode.
		/// </summary>
		private string m_VideoFrameCount = "0:00:00:00";
		/// <summary>
		/// False only between a progress notification moving the slider and the next
		/// OnPlayPositionChanged, which then skips seeking.
		/// </summary>
		private bool m_IsDraging = true;
		/* Create object */
		private CEditorWrapper m_MediaObject;
		#endregion

		private System.Windows.WindowState nonMinimizeState;
		private System.Windows.WindowState latestState;

		ArrayList m_VideoInfoList;
		/// <summary>
		/// True in either full-screen form: the Win32 one from FullScreenPreviewWindow or the WPF
		/// one from OnTimer.
		/// </summary>
		private bool m_IsFullScreen;
		/// <summary>
		/// Set when the stop-application power message closes the window; read through NoPower.
		/// </summary>
		private bool m_NoPower;
		/* Create Timer */
		System.Windows.Forms.Timer m_ClickTimer;
		System.Windows.Forms.Timer m_SizeTimer;

        /* Volume Value */
		private double m_preValue;
		/// <summary>
		/// Left button held and mouse moving: together they mark a volume drag, during which
		/// OnSoundValueChanged skips the fixed step.
		/// </summary>
		private bool m_lButtonDown = false;
		private bool m_bMouseMoving = false;
		/// <summary>
		/// Marks the next volume change as a stored value, so OnSoundValueChanged neither unmutes
		/// nor applies the step, then clears it.
		/// </summary>
		private bool m_bValueFromRegistry = false;
		/// <summary>
		/// Set by the resume power message; the next play from Stoped restarts from position 0
		/// instead of continuing.
		/// </summary>
		private bool m_IsFromSleep = false;
		/// <summary>
		/// Supplied through LengthOfTime and needed before the STARTED notification; left at 0,
		/// m_ScaleOfLength becomes 0 and every timecode shows frame 0.
		/// </summary>
		private ulong m_LengthOfTime;
		/// <summary>
		/// Multiplier from slider position to the frame number shown in the timecode.
		/// </summary>
		private double m_ScaleOfLength;
		/* Add Message of Video */
		ArrayList m_AddMessageListOfVideo;

		/// <summary>
		/// Tick count at the last restore from full screen, compared with the double-click time in
		/// host_MessageHook.
		/// </summary>
		private int m_clickTime = 0;
		private bool m_backFromFullScreen = false;

		/// <summary>
		/// Chooses the scale formula used on the STARTED notification.
		/// </summary>
		public bool m_PreviewMode = false;
		private StringLoader newLoader;

        #endregion

        #region Delegates
		private delegate void dlgtNotifyVolumeChange(int volume);
		private delegate void dlgtNotifyVolumeStatus(bool IsMute);
        #endregion

        #region User point
		/// <summary>
		/// Native child window hosting the video; created in OnLoaded and disposed on close.
		/// </summary>
		ExporterWrapper.CPreviewHwndHost host = null;
        #endregion

        /// <summary>
        /// videoInfoList may be null, in which case OnLoaded queues no videos. Both timers are
        /// created here without being started.
        /// </summary>
        public PreviewUI(ArrayList videoInfoList)
        {
            InitializeComponent();
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.nonMinimizeState = this.WindowState;
            this.latestState = WindowState;
			m_VideoInfoList = videoInfoList;
			// OnTimer toggles the WPF full-screen state 300 ms after a Start.
			m_ClickTimer = new System.Windows.Forms.Timer();
			m_ClickTimer.Interval = 300;
			m_ClickTimer.Tick += new EventHandler(OnTimer);
			// OnSizeTimer refits the video rectangle 10 ms after a Start.
			m_SizeTimer = new System.Windows.Forms.Timer();
			m_SizeTimer.Interval = 10;
			m_SizeTimer.Tick += new EventHandler(OnSizeTimer);
        }

        #region Window proc

		private void On_Activated(object sender, EventArgs e) {
		}

        #region Screen Saver Method

        /// <summary>
        /// Writes back the flag DisableScreenSaver saved; if that never ran, the field still holds
        /// its default of false.
        /// </summary>
        private void RestoreScreenSaver()
        {
            SystemParametersInfo(SPI_SETSCREENSAVEACTIVE, isScreenSaverActive, 0, 0);
        }

        /// <summary>
        /// The current flag must be read before the screen saver is switched off, or the value
        /// saved for restore would be false.
        /// </summary>
        private void DisableScreenSaver()
        {
            SystemParametersInfo(SPI_GETSCREENSAVEACTIVE, 0, ref isScreenSaverActive, 0);
            SystemParametersInfo(SPI_SETSCREENSAVEACTIVE, false, 0, 0);
        }

        #endregion

        /// <summary>
        /// Builds the player in a fixed order: strings and title, media object, screen saver off,
        /// native host, stored mute and volume, then the video list and playback. Any exception
        /// ends the method silently and skips the later steps; a non-numeric stored Volume, for
        /// instance, makes int.Parse throw before playback starts.
        /// </summary>
        private void OnLoaded(object sender, EventArgs e)
        {
            try {
                newLoader = new StringLoader();
                // Full screen finds this window by this title (GetWindowHandle).
                this.Title = newLoader.GetString("EXP_DI-EXP06_RES_1");
                m_SoundDisable = newLoader.GetString("EXP_DI-EXP06_TOOLTIP_10_1");
                m_SoundEnable = newLoader.GetString("EXP_DI-EXP06_TOOLTIP_10_2");
                m_MediaObject = new CEditorWrapper();
                /* Screen Saver */
                DisableScreenSaver();
                int w = (int)insertHwndHostHere.ActualWidth;
                int h = (int)insertHwndHostHere.ActualHeight;
                // Host position relative to the window's parent; with w and h it sets the native
                // window's initial rectangle.
                Point pt = insertHwndHostHere.TranslatePoint(new Point(0,0), (UIElement)this.Parent);

                host = new CPreviewHwndHost((int)pt.X, (int)pt.Y, w, h);
                host.SetVolumnCallback(this);
                // Mouse and size messages of the native window reach host_MessageHook through this
                // hook.
                host.MessageHook += new System.Windows.Interop.HwndSourceHook(host_MessageHook);

                insertHwndHostHere.Child = host;
				// The media object and callback are attached before playback starts, so STARTED
				// and PROGRESS notifications reach CallbackFuncImpl.
				host.SetManagedClass(m_MediaObject);
                host.SetWindowToHandler();
                host.SetCallback(new CallbackFunc(CallbackFuncImpl));

              
                sliderSound.Maximum = 100;
                sliderSound.Minimum = 0;
                sliderSound.Value = 100;
                // Muting equal to "1" means muted; any other value, including a missing one, means
                // sound on.
                string strMuting = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "Muting");
                string strVolume = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "Volume");
                if (strMuting == "1")
                {
                    m_IsSounding = false;
                    btnSoundMark.ToolTip = m_SoundEnable;
                    this.imageMuting.Visibility = Visibility.Visible;
                    this.imageSpeaker.Visibility = Visibility.Hidden;
					host.pVolumeControl.SetMute(true);
                }
                else
                {
                    m_IsSounding = true;
                    btnSoundMark.ToolTip = m_SoundDisable;
                    this.imageMuting.Visibility = Visibility.Hidden;
                    this.imageSpeaker.Visibility = Visibility.Visible;
					host.pVolumeControl.SetMute(false);
                }

                // Both branches set m_bValueFromRegistry so the slider change from this assignment
                // counts as a stored value, not a user step.
                if (strVolume!= null)
                {
                    m_bValueFromRegistry = true;
                    sliderSound.Value = int.Parse(strVolume);
                }
                else
                {
                    m_bValueFromRegistry = true;
                    sliderSound.Value = 100;
                }

                /* Add Video Into List To Play */
                if (m_VideoInfoList != null) {
                    m_MediaObject.AddMovieList(m_VideoInfoList);
                }
                    
                /* Start Play */
                m_MediaObject.StartPlay();
                // The video rectangle starts at the host area's size; host_MessageHook and
                // OnSizeTimer refit it later.
                m_MediaObject.SetPreviewRect(0, 0, w, h);
                m_MediaObject.SetPosition(0);
                /* Play */
                m_MediaObject.Play();
                // Mute and volume are applied after Play, the same order OnClickPlayAndPause uses
                // when starting from Stoped.
                m_MediaObject.SetSilenceVolume(!m_IsSounding);
                m_MediaObject.SetVolume((uint)sliderSound.Value);
                m_PlayState = PlayState.Playing;
                this.icon_status_playing.Visibility = Visibility.Visible;
                this.icon_status_paused.Visibility = Visibility.Hidden;
                this.icon_status_forwarding.Visibility = Visibility.Hidden;
                this.icon_status_rewinding.Visibility = Visibility.Hidden;

            } catch {}

        }

		#region GetWindowHandle
		/// <summary>
		/// Returns the handle of a top-level window of this process whose title equals windowName,
		/// or zero; only the title is matched, className is not used. The result is passed through
		/// the static fields.
		/// </summary>
		private IntPtr GetWindowHandle(string className, string windowName) {
			try {
				previewWindowName = windowName;
				enumWindowsWaitHandle.Reset();
				apiEnumWindows(myCallBack, System.IntPtr.Zero);
				enumWindowsWaitHandle.WaitOne();
			}
			catch {
				previewWindowHandle = IntPtr.Zero;
			}
			return previewWindowHandle;
		}
		/// <summary>
		/// Called by EnumWindows once per top-level window. It stops the enumeration on a title
		/// match in this process (handle kept), on the last window in z-order (handle zero) or on
		/// an exception (handle zero), and each of these sets the wait handle so GetWindowHandle
		/// stops waiting.
		/// </summary>
		static public bool EnumWindowsCallback(IntPtr hwnd, IntPtr lParam)
		{
			int dwProcessId = 0;
			try {
				apiGetWindowThreadProcessId(hwnd, ref dwProcessId);

				if (dwProcessId == System.Diagnostics.Process.GetCurrentProcess().Id) {
					string tempWindowText = new string('\0', MAX_BUFF);
					int textLen = apiGetWindowText(hwnd, tempWindowText, MAX_BUFF);
					string windowText = tempWindowText.Substring(0, textLen);
					if (windowText == previewWindowName) {
						previewWindowHandle = hwnd;
						enumWindowsWaitHandle.Set();
						return false;
					}
				}

				// Windows of other processes and non-matching titles fall through to here.
				if (apiGetWindow(hwnd, GW_HWNDNEXT) == System.IntPtr.Zero) {
					previewWindowHandle = IntPtr.Zero;
					enumWindowsWaitHandle.Set();
					return false;
				}
				else
					previewWindowHandle = IntPtr.Zero;
			}
			catch {
				previewWindowHandle = IntPtr.Zero;
				enumWindowsWaitHandle.Set();
				return false;
			}
			return true;
		}
		#endregion

		#region Double Click to Full
		/// <summary>
		/// Returns zero without setting handled, so every message still gets default processing. A
		/// double-click enters full screen; a click leaves it.
		/// </summary>
		private IntPtr host_MessageHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
			try {
				int w, h;
			
				switch(msg) {
					case DBCLICK:
						if (!m_IsFullScreen) {
							// After RestorePreviewWindow, a double-click within the system
							// double-click time is swallowed once, so the clicks that left full
							// screen do not re-enter it. Example: restore at tick 10000,
							// double-click time 500, double-click at 10300 gives 300, not above
							// 500, so only the flag is cleared.
							if (!m_backFromFullScreen || WindowManager.GetTickCount() - m_clickTime > WindowManager.GetDoubleClickTime()) {
								FullScreenPreviewWindow();
							} else {
								m_backFromFullScreen = false;
							}
						}
						break;

					case CLICK:
						if (m_IsFullScreen) {
							RestorePreviewWindow();
						} else {
							// Any other click while windowed ends that grace period.
							m_backFromFullScreen = false;
						}
						break;

					// Keeps the video rectangle matching the host area when the native window is
					// resized.
					case SIZE:
						if (m_MediaObject != null) {
							w = (int)insertHwndHostHere.ActualWidth;
							h = (int)insertHwndHostHere.ActualHeight;
							m_MediaObject.SetPreviewRect(0, 0, w, h);
						}
						break;
				}
				return IntPtr.Zero;
			}
			catch {
				return IntPtr.Zero;
			}
        }

		/// <summary>
		/// Hides the WPF controls, blocks resizing, then makes the window found through
		/// GetWindowHandle borderless and sized to the primary screen. Styles and rectangle are
		/// saved here for RestorePreviewWindow; a second call before a restore would save the
		/// full-screen values instead.
		/// </summary>
		private void FullScreenPreviewWindow()
		{
			/* Set Controls Not Visible */
			Controls.Visibility = Visibility.Hidden;
			oldResizeMode = this.ResizeMode;
			this.ResizeMode = ResizeMode.NoResize;

			/* Get window information */
			IntPtr hwnd = GetWindowHandle(null, newLoader.GetString("EXP_DI-EXP06_RES_1"));

			apiGetWindowRect(hwnd, ref oldRect);
			long windowStyle = apiGetWindowLong(hwnd, GWL_STYLE);
			oldStyle = windowStyle;
			oldExStyle = apiGetWindowLong(hwnd, GWL_EXSTYLE);

			/* Change Normal to Full */
			apiSetWindowLong(hwnd, GWL_EXSTYLE, WS_EX_APPWINDOW|WS_EX_CONTROLPARENT);
			// Each style write is followed by a SetWindowPos that leaves size, position, z-order
			// and activation as they are.
			apiSetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOZORDER|SWP_NOACTIVATE |SWP_NOSIZE|SWP_NOMOVE);
			// Example: a style of 0x00CF0000 loses 0x00C40000 to become 0x000B0000, then gains the
			// popup bit to become 0x800B0000.
			windowStyle &= ~(WS_BORDER | WS_DLGFRAME | WS_THICKFRAME);
			windowStyle |= WS_POPUP;
			apiSetWindowLong(hwnd, GWL_STYLE, windowStyle);
			apiSetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOZORDER|SWP_NOACTIVATE |SWP_NOSIZE|SWP_NOMOVE);
			// Covers the primary screen's bounds from 0,0, whichever monitor the window was on.
			apiMoveWindow(hwnd, 0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height, false);
			m_IsFullScreen = true;
			m_clickTime = 0;
		}

		/// <summary>
		/// Reverses FullScreenPreviewWindow with the saved values: extended style first, then
		/// style, then the saved rectangle as width and height (left 100, right 740 gives 640). The
		/// tick count and m_backFromFullScreen it records drive the double-click check in
		/// host_MessageHook.
		/// </summary>
		private void RestorePreviewWindow()
		{
			/* Set Controls Visible */
			Controls.Visibility = Visibility.Visible;

			/* Get window information */
			IntPtr hwnd = GetWindowHandle(null, newLoader.GetString("EXP_DI-EXP06_RES_1"));

			apiSetWindowLong(hwnd, GWL_EXSTYLE, oldExStyle);
			apiSetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOZORDER|SWP_NOACTIVATE |SWP_NOSIZE|SWP_NOMOVE);
			apiSetWindowLong(hwnd, GWL_STYLE, oldStyle);
			apiSetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOZORDER|SWP_NOACTIVATE |SWP_NOSIZE|SWP_NOMOVE);
			apiMoveWindow(hwnd, oldRect.left, oldRect.top, oldRect.right - oldRect.left, oldRect.bottom - oldRect.top, false);
			this.ResizeMode = oldResizeMode;
			m_IsFullScreen = false;
			m_backFromFullScreen = true;
			m_clickTime = WindowManager.GetTickCount();
		}
		#endregion

		/// <summary>
		/// On the first render only, stops sizing the window to its content and clears the
		/// content's explicit Width and Height (NaN means auto), so afterwards the content follows
		/// the window size.
		/// </summary>
		protected override void OnContentRendered(EventArgs e)
		{
			try {
				if (neverRendered) {
					this.SizeToContent = System.Windows.SizeToContent.Manual;
					FrameworkElement content = this.Content as FrameworkElement;
					if (content != null) {
						content.Width = Double.NaN;
						content.Height = Double.NaN;
					}	
					neverRendered = false;
				}
				base.OnContentRendered(e);
			}
			catch {}
		}

		#region Control panel

		/* Play & Pause Button Clicked */
		private void OnClickPlayAndPause(object sender, RoutedEventArgs e)
		{
			// Toggles by m_PlayState. All status icons are first reset to playing, and only the
			// Playing case switches them to paused. Pausing disables next, previous and stop at
			// opacity 0.3; resuming from Paused or Stoped re-enables them.
			try {
				this.icon_status_playing.Visibility = Visibility.Visible;
				this.icon_status_paused.Visibility = Visibility.Hidden;
				this.icon_status_forwarding.Visibility = Visibility.Hidden;
				this.icon_status_rewinding.Visibility = Visibility.Hidden;

				switch (m_PlayState)
				{
					case PlayState.Playing:
						
						m_MediaObject.SetPauseState(true);
						m_MediaObject.PausePlay();
						m_PlayState = PlayState.Paused;
						this.icon_status_playing.Visibility = Visibility.Hidden;
						this.icon_status_paused.Visibility = Visibility.Visible;
						this.icon_status_forwarding.Visibility = Visibility.Hidden;
						this.icon_status_rewinding.Visibility = Visibility.Hidden;
						
						Play_Next_Button.IsEnabled = false;
						Play_Previous_Button.IsEnabled = false;
						Stop_Button.IsEnabled = false;
						icon_ctrl_play_next_png.Opacity = 0.3;
						icon_ctrl_play_prev_png.Opacity = 0.3;
						icon_ctrl_stop_png.Opacity = 0.3;
						break;

					case PlayState.Paused:

						m_MediaObject.SetPauseState(false);
						m_MediaObject.ContinuePlay();
						m_PlayState = PlayState.Playing;
						
						Play_Next_Button.IsEnabled = true;
						Play_Previous_Button.IsEnabled = true;
						Stop_Button.IsEnabled = true;
						icon_ctrl_play_next_png.Opacity = 1.0;
						icon_ctrl_play_prev_png.Opacity = 1.0;
						icon_ctrl_stop_png.Opacity = 1.0;
						break;

					case PlayState.Stoped:

						m_MediaObject.SetPauseState(false);
						// After a resume notification the player restarts from position 0 rather
						// than continuing.
						if (m_IsFromSleep)
						{
			                m_MediaObject.StartPlay();
							m_MediaObject.SetPosition(0);
			                m_MediaObject.Play();
							m_IsFromSleep = false;
						}
						else
						{
							m_MediaObject.ContinuePlay();
						}
						m_MediaObject.SetSilenceVolume(!m_IsSounding);
						m_MediaObject.SetVolume((uint)sliderSound.Value);
						m_PlayState = PlayState.Playing;

						Play_Next_Button.IsEnabled = true;
						icon_ctrl_play_next_png.Opacity = 1.0;
						Play_Previous_Button.IsEnabled = true;
						icon_ctrl_play_prev_png.Opacity = 1.0;
						Stop_Button.IsEnabled = true;
						icon_ctrl_stop_png.Opacity = 1.0;
						break;

					case PlayState.Forward:

						// Leaving Forward or Reverse: a PausePlay and ContinuePlay pair precedes
						// the change to Playing; button states are left as they are.
						m_MediaObject.SetPauseState(false);
						m_MediaObject.PausePlay();
						m_MediaObject.ContinuePlay();
						m_PlayState = PlayState.Playing;
						break;

					case PlayState.Reverse:

						m_MediaObject.SetPauseState(false);
						m_MediaObject.PausePlay();
						m_MediaObject.ContinuePlay();
						m_PlayState = PlayState.Playing;
						break;
				}
			}
			catch { }
		}

		/* Cursol EndInMovie Stop */
		private void OnClickStopEx(object sender, RoutedEventArgs e) {
			// Resets the UI and slider to stopped without calling the media object; used for the
			// stop-current power message. When already Stoped it only hides the icons.
			try {
				this.icon_status_playing.Visibility = Visibility.Hidden;
				this.icon_status_paused.Visibility = Visibility.Hidden;
				this.icon_status_forwarding.Visibility = Visibility.Hidden;
				this.icon_status_rewinding.Visibility = Visibility.Hidden;

				if (m_PlayState != PlayState.Stoped)
				{
					m_PlayState = PlayState.Stoped;

					Play_Previous_Button.IsEnabled = false;
					icon_ctrl_play_prev_png.Opacity = 0.3;
					Play_Next_Button.IsEnabled = false;
					icon_ctrl_play_next_png.Opacity = 0.3;
					Stop_Button.IsEnabled = false;
					icon_ctrl_stop_png.Opacity = 0.3;
					sliderPlay.Value = 0;
				}
			}
			catch { }
		}

		/* Stop Button Clicked */
		private void OnClickStop(object sender, RoutedEventArgs e)
		{
			// Full stop: pauses the media object, seeks it and the slider to 0 and disables the
			// transport buttons. Also called for the end notification and the stop-application
			// power message.
			try {
				this.icon_status_playing.Visibility = Visibility.Hidden;
				this.icon_status_paused.Visibility = Visibility.Hidden;
				this.icon_status_forwarding.Visibility = Visibility.Hidden;
				this.icon_status_rewinding.Visibility = Visibility.Hidden;

				if (m_PlayState != PlayState.Stoped)
				{
					m_MediaObject.SetPauseState(false);
					m_PlayState = PlayState.Stoped;
					m_MediaObject.PausePlay();
					sliderPlay.Value = 0;
					m_MediaObject.SetPosition(0);
					Play_Previous_Button.IsEnabled = false;
					icon_ctrl_play_prev_png.Opacity = 0.3;
					Play_Next_Button.IsEnabled = false;
					icon_ctrl_play_next_png.Opacity = 0.3;
					Stop_Button.IsEnabled = false;
					icon_ctrl_stop_png.Opacity = 0.3;
				}
			}
			catch { }
		}

		/* Previous Button Clicked */
		private void OnClickPrevious(object sender, RoutedEventArgs e)
		{
			// Reverse is entered only from Playing or Forward; clicks while Paused, Stoped or
			// already in Reverse are ignored.
			try {
				if (m_PlayState == PlayState.Playing || m_PlayState == PlayState.Forward)
				{
					m_MediaObject.SetPauseState(false);
					m_MediaObject.Reverse();
					m_PlayState = PlayState.Reverse;
					this.icon_status_playing.Visibility = Visibility.Hidden;
					this.icon_status_paused.Visibility = Visibility.Hidden;
					this.icon_status_forwarding.Visibility = Visibility.Hidden;
					this.icon_status_rewinding.Visibility = Visibility.Visible;
				}
			}
			catch { }
		}

		/* Next Button Clicked */
		private void OnClickNext(object sender, RoutedEventArgs e)
		{
			// Forward is entered only from Playing or Reverse, mirroring OnClickPrevious.
			try {
				if (m_PlayState == PlayState.Playing || m_PlayState == PlayState.Reverse)
				{
					m_MediaObject.SetPauseState(false);
					m_MediaObject.Forward();
					m_PlayState = PlayState.Forward;
					this.icon_status_playing.Visibility = Visibility.Hidden;
					this.icon_status_paused.Visibility = Visibility.Hidden;
					this.icon_status_forwarding.Visibility = Visibility.Visible;
					this.icon_status_rewinding.Visibility = Visibility.Hidden;
				}
			}
			catch { }
		}

        /* Slider value changed */
		private void OnSoundValueChanged(object sender, RoutedEventArgs e)
		{
            // The mute check reads m_bValueFromRegistry before the step logic clears it, and
            // m_preValue is updated last. A user change while muted unmutes first. A rise that is
            // neither a drag nor a stored value becomes the previous value plus 20: previous 40, a
            // track click giving 45 becomes 60; from 90 it becomes 110, which the slider limits to
            // its maximum of 100.
            try {
			
				if (!m_bValueFromRegistry) {
					if (!m_IsSounding) {
						m_IsSounding = false;
						if (m_PlayState != PlayState.Stoped) {
							m_MediaObject.SetSilenceVolume(false);
						}
						host.pVolumeControl.SetMute(false);
						m_IsSounding = true;
						btnSoundMark.ToolTip = m_SoundDisable;
						this.imageMuting.Visibility = Visibility.Hidden;
						this.imageSpeaker.Visibility = Visibility.Visible;
					}
				}
				
				if (sliderSound.Value > m_preValue) {
					if (!m_bMouseMoving) {
						if (m_bValueFromRegistry) {	
							m_bValueFromRegistry = false;
						}
						else {
							sliderSound.Value = m_preValue + sliderSound.Maximum * SLIDER_FORWARD_PERCENT;
						}
					}
				}
				m_preValue = sliderSound.Value;
				// The host's volume control is updated even when stopped; the media object only
				// while not Stoped.
				host.pVolumeControl.SetVolume((int)m_preValue);

				if (m_MediaObject != null) {
					if (m_PlayState != PlayState.Stoped) {
						m_MediaObject.SetVolume((uint)sliderSound.Value);
					}
				}
            }
            catch { }
		}

		/* Mouse doing */
		private void OnMouseMoving(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// A move counts as a drag only while the left button is held; the button-up handler
			// clears both flags.
			if (m_lButtonDown) {
				m_bMouseMoving = true;
			}
		}
		private void OnMouseLButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
		{
			m_lButtonDown = true;
		}
		private void OnMouseLButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
		{
			m_lButtonDown = false;
			m_bMouseMoving = false;
		}

        /* Sound mark Clicked */
		private void OnClickSoundMark(object sender, RoutedEventArgs e) {

			// Change Sound Status
            try {

				// Check if stoped
				if (m_PlayState != PlayState.Stoped) {
					// Passes the state before the toggle: sounding true silences the media object,
					// sounding false unsilences it.
					m_MediaObject.SetSilenceVolume(m_IsSounding);
				}

				if (m_IsSounding) {
					m_IsSounding = false;
					btnSoundMark.ToolTip = m_SoundEnable;
					this.imageMuting.Visibility = Visibility.Visible;
					this.imageSpeaker.Visibility = Visibility.Hidden;
					host.pVolumeControl.SetMute(true);
				}
				else {
					m_IsSounding = true;
					btnSoundMark.ToolTip = m_SoundDisable;
					this.imageMuting.Visibility = Visibility.Hidden;
					this.imageSpeaker.Visibility = Visibility.Visible;
					host.pVolumeControl.SetMute(false);
				}
			}
			catch { }
		}
		private void OnClickClose(object sender, RoutedEventArgs e) 
		{
			this.Close();
		}

		/// <summary>
		/// Every teardown step sits in one catch that ignores failures, so a failing step skips the
		/// rest; the finally still releases the media object when it exists.
		/// </summary>
		private void OnPreviewClosed(object sender, EventArgs e)
		{
			try {
				try {
					RestoreScreenSaver();

					/* Save To Registry */
					string strValueOfMuting = "";
					string strValueOfVolume = "";
					if (m_IsSounding)
					{
						strValueOfMuting = "0";
					}
					else
					{
						strValueOfMuting = "1";
					}
					// Saved as a whole number: a slider value of 73.6 is cast to 73 and written as
					// "73".
					strValueOfVolume = String.Format("{0:d}", (uint)sliderSound.Value);
					RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "Muting", strValueOfMuting);
					RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "Volume", strValueOfVolume);
					/* Stop & Delete timeline */
					m_MediaObject.StopPlay();
					m_MediaObject.DeleteTimeline();

					CMidFileMgrWrapper filemgr = new CMidFileMgrWrapper();
					filemgr.AdjustFilesByLimitedSize();

					// A new delegate over the same method and target compares equal, so this
					// removes the handler added in OnLoaded.
					host.MessageHook -= new System.Windows.Interop.HwndSourceHook(host_MessageHook);
					host.Dispose();
				}
				catch { }
			}
			finally {
				if (m_MediaObject != null) {
					m_MediaObject.Release();
				}
			}
		}

		/*************************************************************
		 * Name: GetTimeStrOfFrame
		 * Function : Changed Frame into time
		 * Parameters : 
		 * 													[i32] i64FrameNo : Frame
		 * Return Value : Time
		 ************************************************************/
		public string GetTimeStrOfFrame(int i64FrameNo) {
			// Splits a frame count into hour:min:sec:frame by m_PlayRate. Example at 30 fps: 3725
			// gives frame 5 and 124 seconds, so "0:02:04:05". A non-positive rate or any exception
			// gives "0:00:00:00".
			try {
				if(m_PlayRate > 0) {
					int	temp_frame = (int)(i64FrameNo % m_PlayRate);
					int	sec = (int)(i64FrameNo / m_PlayRate);
					int	min = sec / 60;
					sec %= 60;
					int	hour = min / 60;
					min %= 60;
					return string.Format("{0:D1}:{1:D2}:{2:D2}:{3:D2}", hour, min, sec, temp_frame);
				}
				return "0:00:00:00";
			} catch {
				return "0:00:00:00";
			}
		}

		private void OnPlayPositionChanged(object sender, RoutedEventArgs e) {

            try {
                // Rounds half up, so 12.6 becomes 13. Position 0 shows frame 0; otherwise the
                // frame shown is (position + 1) times m_ScaleOfLength, and within 3 of the maximum
                // the position snaps to it. Example: maximum 299, scale 1, position 297 shows
                // frame 300.
                double value = sliderPlay.Value;
                int intValue = (int)Math.Floor(value + 0.5);
                if (intValue == 0) {
                    txtTimeCode.Text = GetTimeStrOfFrame((int)(intValue * m_ScaleOfLength)) + " / " + m_VideoFrameCount;
                }
                else if ((intValue + 3) >= (int)sliderPlay.Maximum) {
                    intValue = (int)sliderPlay.Maximum;
                    txtTimeCode.Text = GetTimeStrOfFrame((int)((intValue + 1) * m_ScaleOfLength)) + " / " + m_VideoFrameCount;
                }
                else {
                    txtTimeCode.Text = GetTimeStrOfFrame((int)((intValue + 1) * m_ScaleOfLength)) + " / " + m_VideoFrameCount;
                }

                // While Paused or Stoped the position is set directly. While playing, a user move
                // pauses, seeks and continues, turning Forward or Reverse into Playing. A move
                // made while m_IsDraging is false, which the progress notification clears before
                // moving the slider, only sets the flag again.
                if (m_PlayState == PlayState.Paused || m_PlayState == PlayState.Stoped) {
                    m_MediaObject.SetPosition((uint)sliderPlay.Value);
                }
                else if (m_IsDraging) {
                    uint seekPosition = (uint)sliderPlay.Value;
                    m_MediaObject.PausePlay();
                    m_MediaObject.SetPosition(seekPosition);
                    m_MediaObject.ContinuePlay();
                    m_PlayState = PlayState.Playing;
                    this.icon_status_playing.Visibility = Visibility.Visible;
                    this.icon_status_paused.Visibility = Visibility.Hidden;
                    this.icon_status_forwarding.Visibility = Visibility.Hidden;
                    this.icon_status_rewinding.Visibility = Visibility.Hidden;
                }
                else {
                    m_IsDraging = true;
                }
            }
            catch {}
		}

		#region Callback Function

		/// <summary>
		/// Handles notifications from the native player and returns 0 in every case, exceptions
		/// included.
		/// </summary>
		private ulong CallbackFuncImpl(uint msgid, ulong param1, ulong param2)
		{
            try {
                switch (msgid) {
                    case M_DRP_PREVIEW_NOTIFY_STARTED:
                        // STARTED: the slider range becomes 0 to param1 - 1, then param1 is
                        // replaced by the total length for m_VideoFrameCount. Preview mode: length
                        // 10000, rate 30, param1 300 gives scale 300000 / 300000 = 1 and total
                        // 300, "0:00:10:00". Otherwise length 600 and param1 300 give scale 2 and
                        // total 600.
                        sliderPlay.Maximum = param1 - 1;
                        sliderPlay.Minimum = 0;
                        if (m_PreviewMode) {
                            m_ScaleOfLength = (double)((float)m_LengthOfTime * m_PlayRate) / (double)(param1 * ONE_KB);
                            param1 = (ulong)((float)m_LengthOfTime * m_PlayRate / (float)1000.0);
                        }
                        else {
                            m_ScaleOfLength = (double)m_LengthOfTime / (double)param1;
                            param1 = m_LengthOfTime;
                        }
                        m_VideoFrameCount = GetTimeStrOfFrame((int)param1);
                        break;
                    case M_DRP_PREVIEW_NOTIFY_PROGRESS:
                        // PROGRESS: the slider follows param1 only while playing, forwarding or
                        // reversing, with m_IsDraging cleared first. The timecode is written here
                        // only at 0 and within 3 of the maximum, where the total is shown twice;
                        // OnPlayPositionChanged writes it in between.
                        if ((m_PlayState != PlayState.Stoped) && (m_PlayState != PlayState.Paused)) {
                            m_IsDraging = false;
                            sliderPlay.Value = param1;
                        }
                        if (param1 == 0) {
                            txtTimeCode.Text = GetTimeStrOfFrame((int)(param1 * m_ScaleOfLength)) + " / " + m_VideoFrameCount;
                        }
                        else {
                            if (((int)param1 + 3) >= ((int)sliderPlay.Maximum)) {
                                txtTimeCode.Text = m_VideoFrameCount + " / " + m_VideoFrameCount;
                            }
                        }
                        break;
                    case M_DRP_PREVIEW_NOTIFY_END:
                        txtTimeCode.Text = m_VideoFrameCount + " / " + m_VideoFrameCount;
                        // END shows the full length, then stops and rewinds through OnClickStop.
                        OnClickStop(null, null);
                        break;
                    case M_POWER_MANAGER_STOP_CURRENT:
                        {
                            if (m_PlayState != PlayState.Stoped)
                            {
                                // Stopping the current playback only resets the UI; stopping the
                                // application also stops the player and closes the window.
                                OnClickStopEx(null, null);
                            }
                        }
                        break;
                    case M_POWER_MANAGER_STOP_APPLICATION:
                        {
                            if (m_PlayState != PlayState.Stoped)
                            {
                                OnClickStop(null, null);
                            }
                            // Set before Close so NoPower already reads true while the window is
                            // closing.
                            m_NoPower = true;
                            this.Close();
                        }
                        break;
                    case M_POWER_MANAGER_RESUME_APPLICATION:
                        m_IsFromSleep = true;
                        break;
                    case M_NOTIFY:
                        // Every inner case is empty, so M_NOTIFY changes nothing.
                        switch(param1) {
                            case DBCLICK:
                                break;

                            case CLICK:
                                break;

                            case SIZE:
                                break;
                        }
                        break;
                    case M_DRP_PREVIEW_NOTIFY_INITIALIZED:
                        break;
                    case M_DRP_PREVIEW_NOTIFY_SEEK:
                        break;
                    case M_DRP_PREVIEW_NOTIFY_ERROR:
                        break;
                }
                return 0;
            }
            catch {
                return 0;
            }
		}

        #endregion

		#region Class Function
		/// <summary>
		/// Any key while m_IsFullScreen is set calls RestorePreviewWindow; other keys do nothing
		/// here.
		/// </summary>
		private void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (m_IsFullScreen) {
				RestorePreviewWindow();
			}
		}

		/// <summary>
		/// Stops itself first so each Start refits the video rectangle once.
		/// </summary>
		private void OnSizeTimer(System.Object target, EventArgs args) {
			m_SizeTimer.Stop();
			if (m_MediaObject != null) {
				int w = (int)insertHwndHostHere.ActualWidth;
				int h = (int)insertHwndHostHere.ActualHeight;
				m_MediaObject.SetPreviewRect(0, 0, w, h);
			}
		}

		/// <summary>
		/// Toggles a WPF-level full screen (maximized, no border, controls hidden) and back,
		/// sharing m_IsFullScreen with the Win32 path; stops itself first so each Start toggles
		/// once.
		/// </summary>
		private void OnTimer(System.Object target, EventArgs args) {
			m_ClickTimer.Stop();
			if (!m_IsFullScreen) {
				WindowState = System.Windows.WindowState.Maximized;
				WindowStyle = System.Windows.WindowStyle.None;
				Controls.Visibility = Visibility.Hidden;
				m_IsFullScreen = true;
			}
			else {
				WindowState = System.Windows.WindowState.Normal;
				WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
				Controls.Visibility = Visibility.Visible;
				m_IsFullScreen = false;
			}
		}
		#endregion

		#region Value
		public bool NoPower {
			get {
				return m_NoPower;
			}
		}
		public ulong LengthOfTime {
			get {
				return m_LengthOfTime;
			}
			set {
				m_LengthOfTime = value;
			}
		}
		/// <summary>
		/// A non-null list supplies the first entry's PlayRate, kept only when positive; an empty
		/// list makes the index throw, and null leaves m_PlayRate unchanged.
		/// </summary>
		public ArrayList AddMessageListOfVideo {
			get {
				return m_AddMessageListOfVideo;
			}
			set {
				m_AddMessageListOfVideo = value;
				if (m_AddMessageListOfVideo != null) {
					AddMessageOfVideo info = (AddMessageOfVideo)m_AddMessageListOfVideo[0];
						if (info.PlayRate > 0)
						{
						m_PlayRate = info.PlayRate;
						}
				}
			}
		}
		#endregion

		#region Volume OnimushaUI for dialog

		/// <summary>
		/// Explicit interface member forwarding to the public method, so both routes reach the
		/// dispatcher the same way.
		/// </summary>
		void IVolumeCallback.OnNotifyVolumeChange(int volume) {
			this.OnNotifyVolumeChange(volume);
		}

		public void OnNotifyVolumeChange(int volume) {
			NotifyVolumeChange(volume);
		}

		private void NotifyVolumeChange(int volume) {
			// Invoke waits until the slider update has run on the window's dispatcher thread, at
			// Send priority.
			this.Dispatcher.Invoke(DispatcherPriority.Send, new dlgtNotifyVolumeChange(callNotifyVolumeChange), volume);
		}

		/// <summary>
		/// Clearing m_bValueFromRegistry lets OnSoundValueChanged unmute, and setting
		/// m_bMouseMoving makes it take the value as given without the 20 step; that flag stays set
		/// until the next left-button release. Clamps to 0..100: 130 becomes 100, -5 becomes 0.
		/// </summary>
		private void callNotifyVolumeChange(int volume) {
			m_bValueFromRegistry = false;
			m_bMouseMoving = true;
			uint vol = (uint)volume;
			if(volume > 100)
				vol = 100;
			else if(volume < 0)
				vol = 0;
			sliderSound.Value = vol;
		}

		public void OnNotifyVolumeStatus(bool IsMute) {
			NotifyVolumeStatus(IsMute);
		}

        private void NotifyVolumeStatus(bool IsMute)
        {
			// BeginInvoke queues the update and returns without waiting, unlike
			// NotifyVolumeChange.
			this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new dlgtNotifyVolumeStatus(callNotifyVolumeStatus), IsMute);
        }

		/// <summary>
		/// Mirrors OnClickSoundMark's UI changes without calling host.pVolumeControl; the media
		/// object is silenced or unsilenced only while not Stoped.
		/// </summary>
		private void callNotifyVolumeStatus(bool IsMute) {
			try {
				if(IsMute) {
					m_IsSounding = false;
					btnSoundMark.ToolTip = m_SoundEnable;
					this.imageMuting.Visibility = Visibility.Visible;
					this.imageSpeaker.Visibility = Visibility.Hidden;
					if (m_PlayState != PlayState.Stoped) {
						m_MediaObject.SetSilenceVolume(true);
					}
				}
				else {
					m_IsSounding = true;
					btnSoundMark.ToolTip = m_SoundDisable;
					this.imageMuting.Visibility = Visibility.Hidden;
					this.imageSpeaker.Visibility = Visibility.Visible;
					if (m_PlayState != PlayState.Stoped) {
						m_MediaObject.SetSilenceVolume(false);
					}
				}
			}
			catch {}
		}

		#endregion


		#region window State

		public System.Windows.WindowState NonMinimizeState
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

		public System.Windows.WindowState LatestState
		{
			get { return latestState; }
			set { if (latestState != value) latestState = value; }
		}
		/// <summary>
		/// Keeps the owner in step: minimizing this window activates and minimizes the owner, and
		/// any other state sets the owner to MainUI.MainWindowState and records nonMinimizeState.
		/// Requires Owner to be a MainUI; the taskbar entry stays hidden either way.
		/// </summary>
		protected override void OnStateChanged(EventArgs e)
		{
			this.latestState = this.WindowState;
			if(this.WindowState == System.Windows.WindowState.Minimized)
			{
				this.ShowInTaskbar = false;
				this.Owner.Activate();
				this.Owner.WindowState = System.Windows.WindowState.Minimized;
			}
			else
			{
				this.ShowInTaskbar = false;
				this.Owner.WindowState = ((MainUI)this.Owner).MainWindowState;
				nonMinimizeState = this.WindowState;
			}
			base.OnStateChanged(e);
		}

		#endregion
		#endregion
		#endregion

    }
}
