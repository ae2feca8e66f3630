/*
 * Hosts a Win32 static child window inside WPF as the surface a player draws into, and routes that
 * window's messages. BuildWindowCore creates the window at the stored position and size.
 * SetWindowToHandler then hands it to the IPlayControl set by SetManagedClass and rebinds the
 * owned CVolumeControl to it, so it must run after the window exists. WndProc passes player
 * notifications to the CallbackFunc and volume and mute changes to the IVolumeCallback. The child
 * window is destroyed in Dispose, not in DestroyWindowCore.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using CommonWrapper;

namespace ExporterWrapper
{
    public class CPreviewHwndHost : HwndHost, IKeyboardInputSink
    {
        /// <summary>
        /// Position and size in pixels relative to the parent, fixed at construction and used only
        /// by BuildWindowCore.
        /// </summary>
        int m_width;
        int m_height;
        int m_topLeftX;
        int m_topLeftY;

        IPlayControl m_pEditor;        
        /// <summary>
        /// Null until BuildWindowCore runs.
        /// </summary>
        unsafe HWND__* m_hWnd;
        unsafe HWND__* m_hWndParent;
        CallbackFunc m_pCallbackFunc;
        public CVolumeControl pVolumeControl;
        public IVolumeCallback m_callback;

        // Player notifications (M_DRP_PREVIEW_NOTIFY_INITIALIZED .. _ERROR) go to m_pCallbackFunc.
        const int M_DRP_PREVIEW_NOTIFY_FIRST = 0x0464;
        /// <summary>
        /// The range is inclusive, so six message ids reach m_pCallbackFunc.
        /// </summary>
        const int M_DRP_PREVIEW_NOTIFY_LAST = 0x0469;
        const int WS_CHILD = 0x40000000;
        const int WS_VISIBLE = 0x10000000;
        /// <summary>
        /// Keeps this window's painting from drawing over its own child windows.
        /// </summary>
        const int WS_CLIPCHILDREN = 0x02000000;
        // Without it a static window lets clicks through to its parent; the preview's and the
        // editor's MessageHook take clicks and double clicks (full screen) on this window.
        const int SS_NOTIFY = 0x0100;

        [DllImport("user32.dll", EntryPoint = "CreateWindowExW", CharSet = CharSet.Unicode)]
        unsafe private static extern HWND__* CreateWindowEx(int dwExStyle, string lpClassName, string lpWindowName, int dwStyle, int x, int y, int nWidth, int nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);

        [DllImport("user32.dll", EntryPoint = "DestroyWindow")]
        [return: MarshalAs(UnmanagedType.Bool)]
        unsafe private static extern bool DestroyWindowNativeAPI(HWND__* hWnd);

        unsafe public CPreviewHwndHost(int topLeftX, int topLeftY, int width, int height)
        {
            m_width = width;
            m_height = height;
            m_topLeftX = topLeftX;
            m_topLeftY = topLeftY;

            m_pEditor = null;
            m_hWnd = null;
            m_hWndParent = null;
            m_pCallbackFunc = null;
            pVolumeControl = null;
            m_callback = null;

            // Set only after the volume control is built; if its constructor throws, the finally
            // block disposes the base host before the exception leaves the constructor.
            bool catched = false;
			try 
			{
				pVolumeControl = new CVolumeControl();
                catched = true;
			}
			finally
			{
                if (catched == false)
				{
					base.Dispose(true);					
				}
			}
        }

		unsafe private void DestroyCPreviewWindow()
		{
			// Does nothing before BuildWindowCore has run.
			if(m_hWnd != null)
			{
				DestroyWindowNativeAPI(m_hWnd);
			}
		}
        
        public void SetManagedClass(IPlayControl pEditor)
        {
            m_pEditor = pEditor;
        }

        /// <summary>
        /// Needs a prior SetManagedClass and BuildWindowCore; calling UnInit before Init lets
        /// repeated calls rebind the volume control to the current window, and both return codes
        /// are ignored.
        /// </summary>
        unsafe public void SetWindowToHandler()
        {
            if (m_pEditor != null)
            {
                m_pEditor.InitPlay(m_hWnd, m_hWndParent);
                if (pVolumeControl != null)
                {
                    pVolumeControl.UnInit();
                    pVolumeControl.Init(m_hWnd);
                }
            }
        }
        public void SetCallback(CallbackFunc callback)
        {
            m_pCallbackFunc = callback;
        }
        public void SetVolumnCallback(IVolumeCallback callback)
        {
            m_callback = callback;
        }

        /// <summary>
        /// Say whether the player shows a disc or an i.LINK source; nothing in the host depends on
        /// it, so the flags are taken and ignored.
        /// </summary>
        public void SetDVDFlags(bool bDVD)
        {
        }

        public void SetIlinkFlag(bool bIlink)
        {
        }

        /// <summary>
        /// Creates the child window the player draws into.
        /// </summary>
        unsafe protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            m_hWndParent = (HWND__*)hwndParent.Handle;
            // The child style ties the window to the WPF parent, and the returned handle is the
            // one HwndHost tracks.
            m_hWnd = CreateWindowEx(0, "static", "", WS_CHILD | WS_VISIBLE | WS_CLIPCHILDREN | SS_NOTIFY, m_topLeftX, m_topLeftY, m_width, m_height, hwndParent.Handle, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            return new HandleRef(this, (IntPtr)m_hWnd);
        }

        /// <summary>
        /// Hands the player's notifications to the callback set by SetCallback, and the volume
        /// control's changes to the IVolumeCallback set by SetVolumnCallback.
        /// </summary>
        protected override IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // When no callback is set, these messages fall through to the later checks and the
            // base.
            if (msg >= M_DRP_PREVIEW_NOTIFY_FIRST && msg <= M_DRP_PREVIEW_NOTIFY_LAST && m_pCallbackFunc != null)
            {
                handled = true;
                // wParam and lParam are widened to ulong, and the callback's ulong result is cast
                // through long to the message result.
                return (IntPtr)(long)m_pCallbackFunc((uint)msg, (ulong)wParam.ToInt64(), (ulong)lParam.ToInt64());
            }
            if (msg == SonyVzAudioControl.WM_VOLUME_CHANGED && m_callback != null)
            {
                handled = true;
                // wParam carries the new volume.
                m_callback.OnNotifyVolumeChange(wParam.ToInt32());
                return IntPtr.Zero;
            }
            if (msg == SonyVzAudioControl.WM_MUTE_CHANGED && m_callback != null)
            {
                handled = true;
                // Any nonzero wParam counts as muted.
                m_callback.OnNotifyVolumeStatus(wParam.ToInt32() != 0);
                return IntPtr.Zero;
            }
            return base.WndProc(hwnd, msg, wParam, lParam, ref handled);
        }

        /// <summary>
        /// Left empty because the window is destroyed in Dispose instead.
        /// </summary>
        protected override void DestroyWindowCore(System.Runtime.InteropServices.HandleRef hwnd)
        {            
        }

        protected override void OnWindowPositionChanged(System.Windows.Rect rcBoundingBox)
        {
            base.OnWindowPositionChanged(rcBoundingBox);
        }

		/// <summary>
		/// The finally block runs base disposal even if destroying the window throws; the finalizer
		/// path does only base cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
        {
			if(disposing == true)
			{
				try
				{
					DestroyCPreviewWindow();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
        }
    }
}
