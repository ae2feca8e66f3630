using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;

namespace Exporter
{
	/// <summary>
	/// マウス位置の取得
	/// </summary>
	public class MouseUtilities
	{
        /// <summary>
        /// Win32Point
        /// </summary>
		private struct Win32Point
        {
            /// <summary>
            /// X座標
            /// </summary>
            public Int32 X;
            /// <summary>
            /// Y座標
            /// </summary>
			public Int32 Y;
        };
        /// <summary>
        /// Windows32API カーソル座標の取得
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
		[DllImport("user32.dll")]
        private static extern bool GetCursorPos(ref Win32Point pt);

        /// <summary>
        /// Windows32API　スクリーン座標をクライアント座標に変換
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        private static extern bool ScreenToClient(IntPtr hwnd, ref Win32Point pt);

        /// <summary>
        /// マウス位置を取得
        /// </summary>
        /// <param name="relativeTo"></param>
		/// <returns></returns>
		public static Point GetMousePosition(Visual relativeTo)
		{
			Win32Point mouse;
			mouse = new Win32Point();
			GetCursorPos(ref mouse);
			// GetCursorPos gives screen pixels, and PointFromScreen maps them into relativeTo,
			// including its transforms. relativeTo must be connected to a PresentationSource, or
			// this throws.
			return relativeTo.PointFromScreen(new Point(mouse.X, mouse.Y));
			
		}

        /// <summary>
        /// ScrollView内でのマウス位置を取得
        /// </summary>
        /// <param name="relativeTo"></param>
		/// <returns></returns>
        public static Point GetMousePositionForScrollView(Visual relativeTo)
        {

            Win32Point mouse;
            mouse = new Win32Point();
            //マウスのスクリーン上の座標取得
            GetCursorPos(ref mouse);
            //スクリーン上の座標をクライアント上に変換
            HwndSource source = (HwndSource)PresentationSource.FromVisual((Visual)relativeTo);
            ScreenToClient(source.Handle, ref mouse);

            //ビューのクライアント上の座標
            GeneralTransform gt = relativeTo.TransformToAncestor(source.RootVisual);
            // This is the origin of relativeTo in root coordinates. E.g. with the view at (20, 40)
            // and the cursor at client (100, 90), the result is (80, 50).
            Point po = gt.Transform(new Point(0.0, 0.0));

			return new Point(mouse.X - po.X, mouse.Y - po.Y);
		}

	}
}
