/*
 * Bindable description of one source drive, with its file count and total size. Drive,
 * DriveVolumn, FileCounts and FileTotalSize raise PropertyChanged on every set, even when the
 * value is unchanged. Camera_Type, FilteredFileCounts and FilteredFileTotalSize only store the
 * value, so bound controls do not refresh when those change.
 */
using System;
using System.ComponentModel;

using ImporterWrapper;

namespace AutoMode
{
    public class SourceDrive : INotifyPropertyChanged
    {
        /// <summary>
        /// Both drive strings start empty, not null.
        /// </summary>
        private string _driveVolumn      = string.Empty;
        private string _drive            = string.Empty;
        /// <summary>
        /// Counts and sizes are unsigned 64-bit values that start at 0.
        /// </summary>
        private ulong fileCounts         = 0;
        private ulong fileTotalSize      = 0;
        private ulong filteredFileCount  = 0;
        private ulong filteredFileTotalSize = 0;

        /// <summary>
        /// A new drive counts as CameraType.DV until Camera_Type is set.
        /// </summary>
        private CameraType cameraType = CameraType.DV;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The string must match the property name exactly for WPF bindings to pick up the change.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public CameraType Camera_Type
        {
            get
            {
                return this.cameraType;
            }
            set
            {
                this.cameraType = value;
            }
        }

        public string Drive
        {
            get
            {
                return this._drive;
            }
            set
            {
                this._drive = value;
                // Raised after the field is stored, so handlers that read Drive see the new value.
                this.NotifyPropertyChanged("Drive");
            }
        }

        public string DriveVolumn
        {
            get
            {
                return this._driveVolumn;
            }
            set
            {
                this._driveVolumn = value;
                this.NotifyPropertyChanged("DriveVolumn");
            }
        }

        public ulong FileCounts
        {
            get
            {
                return this.fileCounts;
            }
            set
            {
                this.fileCounts = value;
                this.NotifyPropertyChanged("FileCounts");
            }
        }

        public ulong FileTotalSize
        {
            get
            {
                return this.fileTotalSize;
            }
            set
            {
                this.fileTotalSize = value;
                this.NotifyPropertyChanged("FileTotalSize");
            }
        }

        public ulong FilteredFileCounts
        {
            get
            {
                return this.filteredFileCount;
            }
            set
            {
                this.filteredFileCount = value;
            }
        }

        public ulong FilteredFileTotalSize
        {
            get
            {
                return this.filteredFileTotalSize;
            }
            set
            {
                this.filteredFileTotalSize = value;
            }
        }
    }
}
