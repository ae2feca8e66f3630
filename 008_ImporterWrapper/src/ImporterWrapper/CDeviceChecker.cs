using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ImporterWrapper
{
	/// <summary>
	/// A device-check wrapper that converts text for native calls.
	/// </summary>
	public class CDeviceChecker
	{
		public CDeviceChecker()
		{
		}

		/// <summary>
		/// Returns null on ArgumentException. The returned memory is freed by the caller.
		/// </summary>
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
