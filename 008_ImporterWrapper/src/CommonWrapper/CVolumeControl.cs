/*
 * Wraps one native audio-control object for volume and mute. The constructor allocates and
 * constructs it, each method checks the pointer before calling into it, and Dispose destructs and
 * frees it. Results follow one convention: 0 for success, 1 when the object is missing or the
 * native call returned false, and a negative code when an out-pointer is null. Init hands the
 * native object the window handle it is given.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ImporterWrapper;

namespace CommonWrapper
{
	public class CVolumeControl : IDisposable
	{
		public unsafe CVolumeControl()
		{
			this.m_pSonyVzAudioControl = null;
			// Four bytes are requested for the object; if the allocation yields null, the field
			// stays null and every method then returns 1 rather than throwing.
			SonyVzAudioControl* ptr = (SonyVzAudioControl*)Module1.@new(4u);
			bool flag = false;
			SonyVzAudioControl* pSonyVzAudioControl;
			try
			{
				if (ptr != null)
				{
					SonyVzAudioControl* ptr2 = Module1.ConstructAudioControl(ptr);
					flag = true;
					pSonyVzAudioControl = ptr2;
				}
				else
				{
					pSonyVzAudioControl = null;
					flag = true;
				}
			}
			finally
			{
				// flag is set only after construction returns, so if ConstructAudioControl throws,
				// the raw block is freed here instead of leaking.
				if (!flag)
				{
					Module1.delete((void*)ptr);
				}
			}
			this.m_pSonyVzAudioControl = pSonyVzAudioControl;
		}

		private unsafe void DestroyImpl()
		{
			SonyVzAudioControl* pSonyVzAudioControl = this.m_pSonyVzAudioControl;
			if (pSonyVzAudioControl != null)
			{
				Module1.DestructAudioControl(pSonyVzAudioControl);
				Module1.delete((void*)pSonyVzAudioControl);
			}
			// Clearing the pointer makes a second Dispose or a later finalization pass do nothing.
			this.m_pSonyVzAudioControl = null;
		}

		private unsafe void FinalizeImpl()
		{
			SonyVzAudioControl* pSonyVzAudioControl = this.m_pSonyVzAudioControl;
			if (pSonyVzAudioControl != null)
			{
				Module1.DestructAudioControl(pSonyVzAudioControl);
				Module1.delete((void*)pSonyVzAudioControl);
			}
			this.m_pSonyVzAudioControl = null;
		}

		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				SonyVzAudioControl* pSonyVzAudioControl = this.m_pSonyVzAudioControl;
				if (pSonyVzAudioControl != null)
				{
					Module1.DestructAudioControl(pSonyVzAudioControl);
					Module1.delete((void*)pSonyVzAudioControl);
				}
				this.m_pSonyVzAudioControl = null;
				return;
			}
			// Without disposing, teardown goes through FinalizeImpl, which does the same
			// destruct-then-delete.
			this.FinalizeImpl();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		public unsafe int Init(HWND__* hWnd)
		{
			SonyVzAudioControl* pSonyVzAudioControl = this.m_pSonyVzAudioControl;
			int result;
			if (pSonyVzAudioControl != null)
			{
				// The native bool is inverted into the 0/1 result, so true becomes 0.
				int num = (!Module1.AudioControlInit(pSonyVzAudioControl, hWnd)) ? 1 : 0;
				result = num;
			}
			else
			{
				result = 1;
			}
			return result;
		}

		public unsafe int UnInit()
		{
			SonyVzAudioControl* pSonyVzAudioControl = this.m_pSonyVzAudioControl;
			int result;
			if (pSonyVzAudioControl != null)
			{
				int num = (!Module1.AudioControlUninit(pSonyVzAudioControl)) ? 1 : 0;
				result = num;
			}
			else
			{
				result = 1;
			}
			return result;
		}

		public unsafe int GetVolume(int* pValue)
		{
			int num = 1;
			int result;
			if (pValue == null)
			{
				result = -2147467261;
			}
			else
			{
				*(int*)pValue = 0;
				// Because *pValue was zeroed just before, a failed call still leaves it at 0 for a
				// caller that ignores the result.
				SonyVzAudioControl* pSonyVzAudioControl = this.m_pSonyVzAudioControl;
				if (pSonyVzAudioControl != null)
				{
					int num2 = (!Module1.AudioControlGetVolume(pSonyVzAudioControl, pValue)) ? 1 : 0;
					num = num2;
				}
				result = num;
			}
			return result;
		}

		public unsafe int SetVolume(int lValue)
		{
			int num = 1;
			// Values outside 0..100 are clamped before the native call, and the clamped value is
			// what gets sent: 150 becomes 100 and -5 becomes 0.
			if (lValue > 100)
			{
				lValue = 100;
			}
			else if (lValue < 0)
			{
				lValue = 0;
			}
			SonyVzAudioControl* pSonyVzAudioControl = this.m_pSonyVzAudioControl;
			if (pSonyVzAudioControl != null)
			{
				int num2 = (!Module1.AudioControlSetVolume(pSonyVzAudioControl, lValue)) ? 1 : 0;
				num = num2;
			}
			return num;
		}

		public unsafe int SetMute([MarshalAs(UnmanagedType.U1)] bool bIsMute)
		{
			int num = 1;
			SonyVzAudioControl* pSonyVzAudioControl = this.m_pSonyVzAudioControl;
			if (pSonyVzAudioControl != null)
			{
				int num2 = (!Module1.AudioControlSetMute(pSonyVzAudioControl, bIsMute)) ? 1 : 0;
				num = num2;
			}
			return num;
		}

		public unsafe int GetMute(bool* pIsMute)
		{
			int result;
			if (pIsMute == null)
			{
				result = -2147467261;
			}
			else
			{
				SonyVzAudioControl* pSonyVzAudioControl = this.m_pSonyVzAudioControl;
				// With no object, 1 is returned and *pIsMute keeps whatever the caller put there.
				if (pSonyVzAudioControl != null)
				{
					*(bool*)pIsMute = Module1.AudioControlGetMute(pSonyVzAudioControl);
					result = 0;
				}
				else
				{
					result = 1;
				}
			}
			return result;
		}

		/// <summary>
		/// Owned native object; it is null when allocation failed or after disposal.
		/// </summary>
		private unsafe SonyVzAudioControl* m_pSonyVzAudioControl;
	}
}
