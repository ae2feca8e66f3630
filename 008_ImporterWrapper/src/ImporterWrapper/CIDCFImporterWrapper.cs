using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ImporterWrapper
{
	/// <summary>
	/// Owns the main native DCF callback. Dispose and Release free only m_callback, not the copy or
	/// power callbacks.
	/// </summary>
	public class CIDCFImporterWrapper : IDisposable
	{
		public CIDCFImporterWrapper()
		{
		}

		private unsafe void Release()
		{
			CDCFCallback* callback = this.m_callback;
			if (callback != null)
			{
				CDCFCallback* callback2 = callback;
				Module1.DestructDcfCallback(callback2);
				Module1.delete(callback2);
				this.m_callback = null;
			}
		}

		/// <summary>
		/// Returns null on ArgumentException. The caller must free the returned memory.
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
		/// Only the disposing path frees the callback; the finalizer path leaves it alone.
		/// </summary>
		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool p)
		{
			if (p)
			{
				CDCFCallback* callback = this.m_callback;
				if (callback != null)
				{
					CDCFCallback* callback2 = callback;
					Module1.DestructDcfCallback(callback2);
					Module1.delete(callback2);
					this.m_callback = null;
				}
			}
		}

		public new void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private unsafe CDCFCallback* m_callback;

		private unsafe CDCFCallback* m_cpyCallBack;

		private unsafe CDCFCallback* m_powerCallback;
	}
}
