using System;

namespace ExporterWrapper
{
    /// <summary>
    /// A player that draws into the preview window hosted by CPreviewHwndHost.
    /// </summary>
    unsafe public interface IPlayControl
    {
        void InitPlay(HWND__* hWnd, HWND__* hWndParent);
        void SetPreviewRect(int left, int top, int right, int bottom);
    }

    /// <summary>
    /// Told by CPreviewHwndHost when the preview's mute state or volume changes.
    /// </summary>
    public interface IVolumeCallback
    {
        void OnNotifyVolumeStatus(bool IsMute);
        void OnNotifyVolumeChange(int volume);
    }

    public enum stopProgram
    {
        spNow = 0,
        spLater = 1,
        STOP_PROGRAM_BY_POWER_LOW = 2
    }

    public enum powerStatus
    {
        ePOWER_INIT = 0,
        PM_BATTERY = 1,
        PM_DIRTY = 2,
        WAKE_UP_DISPLAY = 4
    }
}
