using System;
using System.Collections;
using System.IO;

namespace ExporterWrapper
{
    /// <summary>
    /// Watches removable drives (Memory Stick and devices) and tells the attached listener when the
    /// set of drives changes.
    /// </summary>
    public partial class CMemoryStickMgrWrapper
    {
        IMemoryStickMgrCallbackRef m_notify;
        System.Threading.Timer m_timer;
        String m_drives = "";

        public void AttachDeviceNotify(IMemoryStickMgrCallbackRef notify)
        {
            m_notify = notify;
        }

        public void DetatchDeviceNotify()
        {
            m_notify = null;
        }

        /// <summary>
        /// Polls the removable drives once a second; a change is reported with the new list.
        /// </summary>
        public void ListenDivece()
        {
            if (m_timer == null)
            {
                m_drives = RemovableDrives();
                m_timer = new System.Threading.Timer(delegate
                {
                    String drives = RemovableDrives();
                    IMemoryStickMgrCallbackRef notify = m_notify;
                    if (drives != m_drives)
                    {
                        m_drives = drives;
                        if (notify != null)
                        {
                            notify.OnNotifyDriveStatus(new ArrayList(drives.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)));
                        }
                    }
                }, null, 1000, 1000);
            }
        }

        public void StopListenDivece()
        {
            if (m_timer != null)
            {
                m_timer.Dispose();
                m_timer = null;
            }
        }

        static String RemovableDrives()
        {
            String drives = "";
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType == DriveType.Removable && drive.IsReady)
                {
                    drives += drive.Name + ";";
                }
            }
            return drives;
        }

        /// <summary>
        /// "Label (E:)" for the drive "E:"; the drive letter alone when it has no label.
        /// </summary>
        public String GetDriveLabelName(String drive)
        {
            DriveInfo info = new DriveInfo(drive);
            String label = info.IsReady ? info.VolumeLabel : "";
            return String.Format("{0} ({1})", label, info.Name.TrimEnd('\\')).Trim();
        }
    }
}
