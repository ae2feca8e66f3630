/*
 * Implements IPlayControl with empty preview methods, so setting the preview rectangle or
 * initialising playback has no effect. Its string helper returns unmanaged memory, or null on
 * ArgumentException.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ExporterWrapper;

namespace ImporterWrapper
{
	public class CIDVDImporterWrapper : IPlayControl
	{
		public CIDVDImporterWrapper()
		{
		}

		public virtual void SetPreviewRect(int left, int top, int right, int bottom)
		{
		}

		public unsafe void InitPlay(HWND__* hWnd, HWND__* hWndParent)
		{
		}

		private unsafe ushort* GetUnmanagedString(string s)
		{
			ushort* result = null;
			try
			{
				result = (ushort*)(void*)Marshal.StringToHGlobalAuto(s);
			}
			catch (ArgumentException)
			{
			}
			return result;
		}
	}
}
