using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ImporterWrapper
{
	public partial class CILinkImporterWrapper : IPlayControl, IDisposable
	{
		public CILinkImporterWrapper()
		{
		}

		public virtual void SetPreviewRect(int left, int top, int right, int bottom)
		{
		}

		/// <summary>
		/// Unlike the other wrappers, this one also returns null on OutOfMemoryException. The
		/// caller frees the result.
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
			catch (OutOfMemoryException)
			{
			}
			return result;
		}

		/// <summary>
		/// Release runs only when disposing, never from a finalizer.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool p)
		{
			if (p)
			{
				this.Release();
			}
		}

		public new void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
