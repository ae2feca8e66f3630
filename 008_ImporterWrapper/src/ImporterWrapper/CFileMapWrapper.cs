/*
 * Shares one int through a memory-mapped view kept in static fields, so every instance and thread
 * sees the same mapping handle and view. The view is mapped on the first read or write and kept
 * until Release. Disposing any instance releases the mapping for all of them.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ImporterWrapper
{
	public class CFileMapWrapper : IDisposable
	{
		public CFileMapWrapper()
		{
		}

		unsafe static CFileMapWrapper()
		{
			CFileMapWrapper.m_hFileMap = null;
			CFileMapWrapper.m_hViewMap = null;
		}

		private void FinalizeImpl()
		{
			CFileMapWrapper.Release();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe static bool SetFileMapContent(int handle)
		{
			// With no mapping handle the write is skipped, yet true is still returned.
			if (CFileMapWrapper.m_hFileMap != null)
			{
				if (CFileMapWrapper.m_hViewMap == null)
				{
					// Maps only the first four bytes, enough for the one int, and caches the view
					// for later calls.
					CFileMapWrapper.m_hViewMap = (HWND__**)Module1.MapViewOfFile(CFileMapWrapper.m_hFileMap, 2u, 0u, 0u, 4u);
				}
				*(int*)CFileMapWrapper.m_hViewMap = handle;
			}
			return true;
		}

		public unsafe static int GetFileMapContent()
		{
			if (CFileMapWrapper.m_hFileMap != null)
			{
				if (CFileMapWrapper.m_hViewMap == null)
				{
					CFileMapWrapper.m_hViewMap = (HWND__**)Module1.MapViewOfFile(CFileMapWrapper.m_hFileMap, 2u, 0u, 0u, 4u);
				}
				return *(int*)CFileMapWrapper.m_hViewMap;
			}
			return 0;
		}

		public unsafe static void Release()
		{
			if (CFileMapWrapper.m_hViewMap != null)
			{
				// The view is unmapped before the mapping handle is closed, and both fields are
				// nulled so a repeated Release does nothing.
				Module1.UnmapViewOfFile((void*)CFileMapWrapper.m_hViewMap);
				CFileMapWrapper.m_hViewMap = null;
			}
			if (CFileMapWrapper.m_hFileMap != null)
			{
				Module1.CloseHandle(CFileMapWrapper.m_hFileMap);
				CFileMapWrapper.m_hFileMap = null;
			}
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				CFileMapWrapper.Release();
			}
		}

		public new void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private static unsafe void* m_hFileMap;

		private static unsafe HWND__** m_hViewMap;
	}
}
