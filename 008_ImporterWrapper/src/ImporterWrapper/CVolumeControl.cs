/*
 * Forwards volume and mute calls to a SonyVzAudioControl created in the constructor, turning its
 * boolean results into 0 for success and 1 for failure. Once Dispose clears the field, every
 * public method returns 1 without touching the control.
 */
using System;

namespace ImporterWrapper
{

	public class CVolumeControl : IDisposable
	{
		public CVolumeControl()
		{
			this.m_pSonyVzAudioControl = null;
			this.m_pSonyVzAudioControl = new SonyVzAudioControl();
		}

		private void ReleaseAudioControl()
		{
			if (this.m_pSonyVzAudioControl != null)
			{
				SonyVzAudioControl sonyVzAudioControl = this.m_pSonyVzAudioControl;
				sonyVzAudioControl.Dispose();
				this.m_pSonyVzAudioControl = null;
			}
		}

		public unsafe int Init(HWND__* hWnd)
		{
			int result;
			if (this.m_pSonyVzAudioControl != null)
			{
				result = (this.m_pSonyVzAudioControl.Initialize(hWnd) ? 0 : 1);
			}
			else
			{
				result = 1;
			}
			return result;
		}

		public unsafe int UnInit()
		{
			int result;
			if (this.m_pSonyVzAudioControl != null)
			{
				result = (this.m_pSonyVzAudioControl.Uninitialize() ? 0 : 1);
			}
			else
			{
				result = 1;
			}
			return result;
		}

		/// <summary>
		/// The output is zeroed before anything else, so a caller reads 0 when no control exists.
		/// </summary>
		public unsafe int GetVolume(int* pValue)
		{
			if (pValue == null)
			{
				return 1;
			}
			*pValue = 0;
			int result = 1;
			if (this.m_pSonyVzAudioControl != null)
			{
				result = ((!this.m_pSonyVzAudioControl.GetVolume(pValue)) ? 1 : 0);
			}
			return result;
		}

		/// <summary>
		/// The level is clamped to 0 through 100 before forwarding, so 150 is sent as 100 and -5 as
		/// 0.
		/// </summary>
		public unsafe int SetVolume(int lValue)
		{
			int result = 1;
			if (lValue > 100)
			{
				lValue = 100;
			}
			else if (lValue < 0)
			{
				lValue = 0;
			}
			if (this.m_pSonyVzAudioControl != null)
			{
				result = (this.m_pSonyVzAudioControl.SetVolume(lValue) ? 0 : 1);
			}
			return result;
		}

		public unsafe int SetMute(bool bIsMute)
		{
			int result = 1;
			if (this.m_pSonyVzAudioControl != null)
			{
				result = (this.m_pSonyVzAudioControl.SetMute(bIsMute) ? 0 : 1);
			}
			return result;
		}

		/// <summary>
		/// Unlike GetVolume, this leaves the caller's value untouched when no control exists.
		/// </summary>
		public unsafe int GetMute(bool* pIsMute)
		{
			if (pIsMute == null)
			{
				return 1;
			}
			if (this.m_pSonyVzAudioControl != null)
			{
				*pIsMute = this.m_pSonyVzAudioControl.GetMute();
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Nulling the field after disposal makes a second Dispose call do nothing.
		/// </summary>
		protected virtual unsafe void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.m_pSonyVzAudioControl != null)
				{
					SonyVzAudioControl sonyVzAudioControl = this.m_pSonyVzAudioControl;
					sonyVzAudioControl.Dispose();
					this.m_pSonyVzAudioControl = null;
				}
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private SonyVzAudioControl m_pSonyVzAudioControl;
	}
}
