using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ImporterWrapper
{
	public partial class CAnalogDeviceImporterWrapper : IPlayControl, IDisposable
	{
		public CAnalogDeviceImporterWrapper()
		{
		}

		public virtual void SetPreviewRect(int left, int top, int right, int bottom)
		{
		}

		/// <summary>
		/// Returns null when marshalling throws ArgumentException. The returned block comes from
		/// the global heap, and the caller owns it and must free it.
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

		/// <summary>
		/// Suppresses finalization after disposal, so native resources are released only once.
		/// </summary>
		public new void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private unsafe CIAnalogCallbackImpl* m_callback;
	}
}
