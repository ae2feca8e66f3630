/*
 * Holds a native callback pointer and a string helper. The helper returns unmanaged memory, which
 * the caller frees with Marshal.FreeHGlobal, or null on ArgumentException.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ImporterWrapper
{
	public class CDLNAImporterWrapper
	{
		public CDLNAImporterWrapper()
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

		private unsafe CDLNACallbackImpl* m_callback;
	}
}
