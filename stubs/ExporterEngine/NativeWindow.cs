// Stand-in for native types of the export engine (EXPORTERSONYPC.dll and its audio library), not the real thing.
// HWND__ is the opaque native window struct; SonyVzAudioControl keeps the preview's volume and mute per window
// and tells the window (PostMessage, user32) when they change, so the preview host can call its volume callback.
using System;
using System.Runtime.InteropServices;

public struct HWND__
{
    public int unused;
}

public unsafe struct SonyVzAudioControl
{
    // Messages posted to the preview window when the volume or the mute state changes (WM_APP range).
    public const uint WM_VOLUME_CHANGED = 0x8000 + 0x101;
    public const uint WM_MUTE_CHANGED = 0x8000 + 0x102;

    HWND__* m_hWnd;
    int m_volume;
    bool m_mute;

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

    public static SonyVzAudioControl* Create()
    {
        SonyVzAudioControl* p = (SonyVzAudioControl*)Marshal.AllocHGlobal(sizeof(SonyVzAudioControl));
        p->m_hWnd = null;
        p->m_volume = 100;
        p->m_mute = false;
        return p;
    }

    public static void Delete(SonyVzAudioControl* p)
    {
        Marshal.FreeHGlobal((IntPtr)p);
    }

    public bool Init(HWND__* hWnd)
    {
        m_hWnd = hWnd;
        return hWnd != null;
    }

    public bool UnInit()
    {
        m_hWnd = null;
        return true;
    }

    public bool GetVolume(int* pValue)
    {
        *pValue = m_volume;
        return true;
    }

    public bool SetVolume(int value)
    {
        if (value != m_volume)
        {
            m_volume = value;
            Notify(WM_VOLUME_CHANGED, value);
        }
        return true;
    }

    public bool SetMute(bool isMute)
    {
        if (isMute != m_mute)
        {
            m_mute = isMute;
            Notify(WM_MUTE_CHANGED, isMute ? 1 : 0);
        }
        return true;
    }

    public bool GetMute()
    {
        return m_mute;
    }

    void Notify(uint msg, int value)
    {
        if (m_hWnd != null)
        {
            PostMessage((IntPtr)m_hWnd, msg, (IntPtr)value, IntPtr.Zero);
        }
    }
}
