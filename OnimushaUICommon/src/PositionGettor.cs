using System;
using System.Windows;
using System.Windows.Interop;

namespace OnimushaUICommon
{
	/// <summary>
	/// Where a child program (template select, disc detail setting) opens: the program's
	/// main window, as owner handle and screen position.
	/// </summary>
	public static class PositionGettor
	{
		/// <summary>
		/// Fills the main window's left/top and its window handle; leaves them as they are when
		/// the program has no main window.
		/// </summary>
		public static void CaculatePosition(ref double left, ref double top, ref IntPtr ownerHwnd)
		{
			Application app = Application.Current;
			if (app == null)
			{
				return;
			}
			double l = left;
			double t = top;
			IntPtr h = ownerHwnd;
			app.Dispatcher.Invoke(new Action(delegate
			{
				Window main = app.MainWindow;
				if (main != null)
				{
					l = main.Left;
					t = main.Top;
					h = new WindowInteropHelper(main).Handle;
				}
			}));
			left = l;
			top = t;
			ownerHwnd = h;
		}
	}
}
