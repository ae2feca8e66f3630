/*
 * Acts on a raw window handle through the user32 calls IsIconic, ShowWindow and
 * SetForegroundWindow, and keeps no state between calls.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ImporterWrapper
{
	/// <summary>
	/// Brings a window to the front, restoring it first when it is minimized.
	/// </summary>
	public class CActivateWindow
	{
		public CActivateWindow()
		{
		}

		public void ActiveFrontWindow(IntPtr hWnd)
		{
			if (IsIconic(hWnd))
			{
				// The restore runs before SetForegroundWindow so the window is not brought forward
				// while still iconic; a window that is not minimized skips this step.
				ShowWindow(hWnd, 9);
			}
			SetForegroundWindow(hWnd);
		}

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool IsIconic(IntPtr hWnd);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetForegroundWindow(IntPtr hWnd);
	}
}
