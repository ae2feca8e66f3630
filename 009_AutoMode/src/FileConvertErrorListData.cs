/*
 * Data model for a bindable list of content and value text pairs. The collection raises change
 * events when items are added or removed. Each item raises PropertyChanged when either text is
 * reassigned, so bound WPF views refresh.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AutoMode
{    
    public class FileConvertErrorCollection : ObservableCollection<FileConvertErrorInfo>
    {
        public FileConvertErrorCollection()
        {
        }
    }

    public class FileConvertErrorInfo : INotifyPropertyChanged
    {
        private string fileInfoContent = "";
        private string fileInfoValue = "";

        /// <summary>
        /// The constructor writes the backing fields directly, so no PropertyChanged event fires
        /// for the initial values.
        /// </summary>
        public FileConvertErrorInfo(string content, string value)
        {
            fileInfoContent = content;
            fileInfoValue = value;
        }

        public string FileInfoContent
        {
            get
            {
                return fileInfoContent;
            }
            set
            {
                fileInfoContent = value;
                NotifyPropertyChanged("FileInfoContent");
            }
        }

        public string FileInfoValue
        {
            set
            {
                fileInfoValue = value;
                NotifyPropertyChanged("FileInfoValue");
            }
            get
            {
                return fileInfoValue;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is checked for null first because the event is null when nothing has
        /// subscribed, and invoking it then would throw.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
