/*
 * Wraps one native audio-control object that is created in the constructor and freed by Dispose or
 * the finalizer, and forwards volume and mute calls to it. Each method turns the native bool into
 * an int: 0 for success, and 1 for failure or for a missing native object. GetVolume and GetMute
 * return E_POINTER when their out pointer is null. CPreviewHwndHost owns one instance and binds it
 * to its child window by calling UnInit and then Init.
 */
using System;
using ExporterWrapper;

namespace CommonWrapper
{
    unsafe public class CVolumeControl : IDisposable
    {
        /// <summary>
        /// Standard COM HRESULT for an invalid pointer, returned by GetVolume and GetMute when the
        /// caller passes a null out pointer.
        /// </summary>
        private const int E_POINTER = unchecked((int)0x80004003);

        /// <summary>
        /// Null when Create gave no object and again after disposal; each forwarding method checks
        /// it before dereferencing.
        /// </summary>
        SonyVzAudioControl* m_pSonyVzAudioControl;
        public CVolumeControl()
        {
            m_pSonyVzAudioControl = null;
            m_pSonyVzAudioControl = SonyVzAudioControl.Create();
        }

        ~CVolumeControl()
        {
            Dispose(false);
        }

        private void ReleaseAudioControl()
        {
            if (m_pSonyVzAudioControl != null)
            {
                SonyVzAudioControl.Delete(m_pSonyVzAudioControl);
            }
            m_pSonyVzAudioControl = null;
        }

        /// <summary>
        /// Both branches delete the native object and set the field to null, so a later call on
        /// this instance finds null and skips the delete.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                if (m_pSonyVzAudioControl != null)
                {
                    SonyVzAudioControl.Delete(m_pSonyVzAudioControl);
                }
                m_pSonyVzAudioControl = null;
            }
            else
            {
                ReleaseAudioControl();
            }
        }
        public void Dispose()
        {
            Dispose(true);

            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns 0 when the native Init succeeds, and 1 when it fails or there is no native
        /// object.
        /// </summary>
        public int Init(HWND__* hWnd)
        {
            int nRet = 0;
            if (0 != (int)m_pSonyVzAudioControl)
            {
                nRet = !m_pSonyVzAudioControl->Init(hWnd) ? 1 : 0;
            }
            else
            {
                nRet = 1;
            }
            return nRet;
        }
        public int UnInit()
        {
            int nRet = 0;
            if (0 != (int)m_pSonyVzAudioControl)
            {
                nRet = !m_pSonyVzAudioControl->UnInit() ? 1 : 0;
            }
            else
            {
                nRet = 1;
            }
            return nRet;
        }

        /// <summary>
        /// Zeroes *pValue before asking the native object, so when there is no object the caller
        /// sees 0 together with the return value 1.
        /// </summary>
        public int GetVolume(int* pValue)
        {
            int nRet = 1;

            if (0 == (int)pValue)
            {
                return E_POINTER;
            }

            *pValue = 0;
            if (0 != (int)m_pSonyVzAudioControl)
            {
                nRet = !m_pSonyVzAudioControl->GetVolume(pValue) ? 1 : 0;
            }

            return nRet;
        }

        public int SetVolume(int lValue)
        {
            int nRet = 1;
            // Clamps to 0..100 before forwarding, e.g. 150 becomes 100 and -5 becomes 0.
            if (lValue > 100)
            {
                lValue = 100;
            }
            else if (lValue < 0)
            {
                lValue = 0;
            }

            if (0 != (int)m_pSonyVzAudioControl)
            {
                nRet = !m_pSonyVzAudioControl->SetVolume(lValue) ? 1 : 0;
            }

            return nRet;
        }

        public int SetMute(bool bIsMute)
        {
            int nRet = 1;
            if (0 != (int)m_pSonyVzAudioControl)
            {
                nRet = !m_pSonyVzAudioControl->SetMute(bIsMute) ? 1 : 0;
            }
            return nRet;
        }

        /// <summary>
        /// Unlike GetVolume, this leaves *pIsMute untouched when there is no native object and 1 is
        /// returned.
        /// </summary>
        public int GetMute(bool* pIsMute)
        {
            if (0 == (int)pIsMute)
            {
                return E_POINTER;
            }
            if(0 != (int)m_pSonyVzAudioControl)
            {
                *pIsMute = m_pSonyVzAudioControl->GetMute();
                return 0;
            }

            return 1;
        }
    }
}
