using System;
using System.Runtime.InteropServices;

namespace ExporterWrapper
{
    /// <summary>
    /// Material properties read through the native accessor, and bringing a window to the front.
    /// </summary>
    unsafe public partial class CMaterialAccessorWrapper
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        public materialAddFileError GetVideoInfo(ref MaterialVideoInfo videoInfo)
        {
            return m_MAccessor->Engine.GetVideoInfo(ref videoInfo);
        }

        public materialAddFileError GetImageInfo(String fileName, ref MaterialImageInfo imageInfo)
        {
            return m_MAccessor->Engine.GetImageInfo(fileName, ref imageInfo);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsSupportedImage(String fileName)
        {
            return m_MAccessor->Engine.IsSupportedImage(fileName);
        }

        /// <summary>
        /// Restores the window if minimised (SW_RESTORE = 9) and makes it the foreground window.
        /// </summary>
        public void ActiveFrontWindow(IntPtr hWnd)
        {
            ShowWindow(hWnd, 9);
            SetForegroundWindow(hWnd);
        }
    }
}
