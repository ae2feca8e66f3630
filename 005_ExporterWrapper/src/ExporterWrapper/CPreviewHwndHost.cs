using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using CommonWrapper;

namespace ExporterWrapper
{
    public class CPreviewHwndHost : HwndHost, IKeyboardInputSink
    {
        int m_width;
        int m_height;
        int m_topLeftX;
        int m_topLeftY;

        IPlayControl m_pEditor;        
        unsafe HWND__* m_hWnd;
        unsafe HWND__* m_hWndParent;
        CallbackFunc m_pCallbackFunc;
        public CVolumeControl pVolumeControl;
        public IVolumeCallback m_callback;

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

            // Set only after CVolumeControl has been constructed; if construction throws, the
            // finally block disposes the host before the exception propagates.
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
			if(m_hWnd != null)
			{
				DestroyWindowNativeAPI(m_hWnd);
			}
		}
        
        public void SetManagedClass(IPlayControl pEditor)
        {
            m_pEditor = pEditor;
        }

        unsafe public void SetWindowToHandler()
        {
            if (m_pEditor != null)
            {
                // The preview window must be handed to the editor before the volume control is
                // re-initialised on that same window.
                m_pEditor.InitPlay(m_hWnd, m_hWndParent);
                if (pVolumeControl != null)
                {
                    // UnInit comes first so that calling this again does not leave the volume
                    // control bound to a previous window.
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
        /// Intentionally empty; the preview window is destroyed in Dispose(true) via DestroyWindow
        /// instead.
        /// </summary>
        protected override void DestroyWindowCore(System.Runtime.InteropServices.HandleRef hwnd)
        {            
        }

        protected override void OnWindowPositionChanged(System.Windows.Rect rcBoundingBox)
        {
            base.OnWindowPositionChanged(rcBoundingBox);
        }

		protected override void Dispose(bool disposing)
        {
			// The native window is destroyed only on explicit disposal; the finalizer path leaves
			// it alone, because a window must be destroyed from the thread that owns it.
			if(disposing == true)
			{
				try
				{
					DestroyCPreviewWindow();
				}
				finally
				{
					// Placed in finally so the HwndHost base is disposed even if DestroyWindow
					// throws.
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
