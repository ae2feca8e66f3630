using System;
using System.Runtime.InteropServices;

namespace OnimushaUICommon
{
	/// <summary>
	/// Screen facts the programs check before showing their windows.
	/// </summary>
	public static class SystemInfo
	{
		private const int LOGPIXELSX = 88;
		private const int SM_CXFULLSCREEN = 16;
		private const int SM_CYFULLSCREEN = 17;

		/// <summary>
		/// Logical dots per inch of the screen (96 at 100 %).
		/// </summary>
		public static int GetSystemDPI()
		{
			IntPtr hdc = GetDC(IntPtr.Zero);
			try
			{
				return GetDeviceCaps(hdc, LOGPIXELSX);
			}
			finally
			{
				ReleaseDC(IntPtr.Zero, hdc);
			}
		}

		/// <summary>
		/// Width in pixels of the screen area a maximized window can use.
		/// </summary>
		public static int GetWindowScreenWidth()
		{
			return GetSystemMetrics(SM_CXFULLSCREEN);
		}

		/// <summary>
		/// Height in pixels of the screen area a maximized window's client can use.
		/// </summary>
		public static int GetWindowScreenHeight()
		{
			return GetSystemMetrics(SM_CYFULLSCREEN);
		}

		[DllImport("user32.dll")]
		private static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

		[DllImport("gdi32.dll")]
		private static extern int GetDeviceCaps(IntPtr hdc, int index);

		[DllImport("user32.dll")]
		private static extern int GetSystemMetrics(int index);
	}

	/// <summary>
	/// Process-wide system message settings.
	/// </summary>
	public static class SystemMessage
	{
		private const uint SEM_FAILCRITICALERRORS = 0x0001;
		private const uint SEM_NOOPENFILEERRORBOX = 0x8000;

		/// <summary>
		/// Lets the program, not a system dialog, handle critical errors such as a drive with no disc.
		/// </summary>
		public static void setErrorMode()
		{
			SetErrorMode(SEM_FAILCRITICALERRORS | SEM_NOOPENFILEERRORBOX);
		}

		[DllImport("kernel32.dll")]
		private static extern uint SetErrorMode(uint uMode);
	}
}
