using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ImporterWrapper
{
	public partial class IDiscImporterWrapper : IPlayControl, IDisposable
	{
		/// <summary>
		/// The callback starts as null until it is set up elsewhere.
		/// </summary>
		public unsafe IDiscImporterWrapper()
		{
			this.m_callback = null;
		}

		private void FinalizeImpl()
		{
			Module1.ReleaseDiscImporterResources();
		}

		public virtual void SetPreviewRect(int left, int top, int right, int bottom)
		{
		}

		/// <summary>
		/// Returns null on ArgumentException. The caller frees the result.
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
		/// Disposal releases instance resources, while the finalizer path calls a module-level
		/// release.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.DestroyImpl();
				return;
			}
			this.FinalizeImpl();
		}

		public new void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private unsafe CDiscEventObserverImpl* m_callback;
	}
}
