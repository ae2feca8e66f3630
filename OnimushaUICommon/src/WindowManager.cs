/*
 * Thin wrappers over Win32 window calls, plus one process-wide window handle in a static field
 * that any caller may read or replace. FindWindow turns the found handle into an int, so
 * MessageBox.Existed can test a dialog class and title against zero. WM_COPYDATA and
 * COPYDATASTRUCT describe the data block a SendMessage call carries to another window.
 */
using System;
using System.Runtime.InteropServices;

namespace OnimushaUICommon
{
	/// <summary>
	/// Window services of user32/kernel32 the programs use.
	/// </summary>
	public static class WindowManager
	{
		public enum WindowsMessages
		{
			WM_COPYDATA = 0x004A
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct COPYDATASTRUCT
		{
			public IntPtr dwData;
			/// <summary>
			/// Byte count of the data that lpData points at; UTF-16 text takes two bytes per
			/// character.
			/// </summary>
			public int cbData;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string lpData;
		}

		private static IntPtr m_activeHandle = IntPtr.Zero;

		/// <summary>
		/// Handle of the program's current main window, brought to front when another instance starts.
		/// </summary>
		public static IntPtr ActiveHandle
		{
			get { return m_activeHandle; }
			set { m_activeHandle = value; }
		}

		/// <summary>
		/// Prepares Windows Forms use (visual styles) before any window is made.
		/// </summary>
		public static void RunWinFormEnviron()
		{
			// Must run before the first Forms window is created, because
			// SetCompatibleTextRenderingDefault throws once one exists.
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
		}

		public static int FindWindow(string className, string windowName)
		{
			// Zero means no window matched both the class and the title.
			return FindWindowW(className, windowName).ToInt32();
		}

		[DllImport("user32.dll", EntryPoint = "FindWindowW", CharSet = CharSet.Unicode)]
		private static extern IntPtr FindWindowW(string lpClassName, string lpWindowName);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EnableWindow(IntPtr hWnd, [MarshalAs(UnmanagedType.Bool)] bool bEnable);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern int GetDoubleClickTime();

		[DllImport("kernel32.dll")]
		public static extern int GetTickCount();
	}
}
