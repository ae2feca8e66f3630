/*
 * Declares delegate signatures for the DiscToDiscUI window, which implements IManagerCallback and
 * so can be the listener AuthoringServerManager reports to. The signatures cover volume change and
 * mute state, disc insert and eject, init completion, drive-list completion and menu templates.
 */
using System.Windows;
using System.Collections;
using ImporterWrapper;
using ExporterWrapper;

namespace AutoMode
{
    /// <summary>
    /// DiscToDiscUI.xaml の相互作用ロジック
    /// </summary>
    public partial class DiscToDiscUI : Window, DiscEventObserverRef, IDeviceObserverRef, IVolumeCallback, IManagerCallback
    {
        private delegate void dlgtNotifyVolumeChange(int volume);
        private delegate void dlgtNotifyVolumeStatus(bool IsMute);
        private delegate void dlgtNotifyDiskEject(sbyte sDrive);
        private delegate void dlgtNotifyDiskInsert(sbyte sDrive);
        private delegate void dlgtNotifyInitAuthoringCompleted();
        /// <summary>
        /// Both parameters are by ref, matching how the manager calls GetDriverListFinish with its
        /// shared list and stored result.
        /// </summary>
        private delegate void dlgtNotifyGetDriverListFinish(ref ArrayList driverInfoList, ref AuthoringServerResult result);
        private delegate void dlgtNotifyDisplayMenuTemplate(string menuTemplateName, string menuTemplateThumnaiPath);
        private delegate void newLoadDrivesThread();
    }
}
