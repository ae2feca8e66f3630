/*
 * Holds image entries for the main view in a collection that keeps itself sorted.
 * JALNOTIAImageCollection ignores the index a caller asks for. It inserts each item where
 * MaterialSortManager places it under the current comparer, and re-sorts the whole list when the
 * arrange filter changes. Each JALNOTIAImage carries file metadata and a thumbnail. Most of its
 * setters raise PropertyChanged so bound views refresh, and two tooltip properties build localized
 * text from the same fields.
 */
using System;
using System.Xml.Schema;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Ink;
using System.Collections.ObjectModel;


namespace Exporter.MainUICollection
{
    public class JALNOTIAImageCollection : ObservableCollection<JALNOTIAImage>
    {
        /// <summary>
        /// Starts at the enum's default value. FILE_NAME selects the file-name comparer; every
        /// other value selects the recorder-time comparer, both here and in InsertItem.
        /// </summary>
        private ArrangeFilter imageArrangeFilter;
        public ArrangeFilter ImageArrangeFilter
        {
            get { return imageArrangeFilter; }
            set
            {
                // Assigning the current value returns early, so no re-sort runs.
                if (value == imageArrangeFilter)
                    return;

                imageArrangeFilter = value;

                // Re-sorts items 0 to Count-1 in place; for example, a list of 5 items is sorted
                // over indexes 0 to 4.
                if (imageArrangeFilter == ArrangeFilter.FILE_NAME)
                    MaterialSortManager.MaterialSort(this, fileNameComparer, 0, this.Count - 1);
                else
                    MaterialSortManager.MaterialSort(this, recorderTimeComparer, 0, this.Count - 1);
            }
        }

        MaterialFileNameComparer fileNameComparer = MaterialFileNameComparer.GetFileNameComparer();
        MaterialRecorderTimeComparer recorderTimeComparer = MaterialRecorderTimeComparer.GetRecordTimeComparer();

        /// <summary>
        /// Add, Insert and the base collection's other insert paths all arrive here, so the index
        /// argument is replaced. For example, Add(x) passes Count, but x lands where GetInsertIndex
        /// places it, keeping the list ordered by the active comparer.
        /// </summary>
        protected override void InsertItem(int index, JALNOTIAImage item)
        {
            if (imageArrangeFilter == ArrangeFilter.FILE_NAME)
                index = MaterialSortManager.GetInsertIndex(this, item, fileNameComparer);
            else
                index = MaterialSortManager.GetInsertIndex(this, item, recorderTimeComparer);

            base.InsertItem(index, item);
        }
    }

    public class JALNOTIAImage : INotifyPropertyChanged
    {
        private StringLoader stringLoader;

        private string m_fileName = "";
        private string m_name = "";
        private string m_createDate = "";
        private string m_changeDate = "";
        private ulong m_fileSize;
        private string m_fileFormat = "";
        private long m_width;
        private long m_height;
        private bool m_isAcitve = true;
        private bool m_IsSelected;

        private string m_ExtendName = String.Empty;

        private TransformedBitmap _image;

        private string m_recordDate = "";

        public JALNOTIAImage()
        {
            stringLoader = (StringLoader)((ObjectDataProvider)Application.Current.Resources["StringLoaderKey"]).Data;
        }

        /// <summary>
        /// The ExtendName, RecordDateTime and ThumbImage setters raise no PropertyChanged, so a
        /// binding reads them once and does not see later assignments.
        /// </summary>
        public string ExtendName
        {
            get { return m_ExtendName; }
            set { m_ExtendName = value; }
        }

        public bool IsSelected
        {
            get { return this.m_IsSelected; }
            set
            {
                m_IsSelected = value; NotifyPropertyChanged("IsSelected");
            }
        }
        public bool IsAcitve
        {
            get { return m_isAcitve; }
            set
            {
                m_isAcitve = value; NotifyPropertyChanged("IsAcitve");
            }
        }
        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; NotifyPropertyChanged("FileName"); }
        }
        public string Name
        {
            get { return m_name; }
            set { m_name = value; NotifyPropertyChanged("Name"); }
        }
        /// <summary>
        /// The getter wraps m_name in a localized template. The setter writes m_name but raises
        /// only ToolTipName, so bindings on Name are not told of the change. Likewise, the Name
        /// setter does not refresh this tooltip.
        /// </summary>
        public string ToolTipName
        {
            get 
            {
                string str = String.Format(stringLoader.GetString("EXP_MW-EXP00_TOOLTIP_32_1"), m_name);
                return str;
            }
            set { m_name = value; NotifyPropertyChanged("ToolTipName"); }
        }

        public string CreateDate
        {
            get { return m_createDate; }
            set { m_createDate = value; NotifyPropertyChanged("CreateDate"); }
        }

        /// <summary>
        /// Same pattern as ToolTipName, applied to m_createDate. The setter notifies only
        /// ToolTipCreateDate, not CreateDate.
        /// </summary>
        public string ToolTipCreateDate
        {
            get 
            {
                string str = string.Format(stringLoader.GetString("EXP_MW-EXP00_TOOLTIP_32_2"), m_createDate);
                return str;
            }
            set { m_createDate = value; NotifyPropertyChanged("ToolTipCreateDate"); }
        }

        public string ChangeDate
        {
            get { return m_changeDate; }
            set { m_changeDate = value; NotifyPropertyChanged("ChangeDate"); }
        }

        ///<summary>
        ///文件大小
        ///</summary>
        public ulong FileSize
        {
            get { return m_fileSize; }
            set { m_fileSize = value; NotifyPropertyChanged("FileSize"); }
        }

        ///<summary>
        ///文件格式
        ///</summary>
        public string FileFormat
        {
            get { return m_fileFormat; }
            set { m_fileFormat = value; NotifyPropertyChanged("FileFormat"); }
        }
        ///<summary>
        ///宽度
        ///</summary>
        public Int64 Width
        {
            get { return m_width; }
            set { m_width = value; NotifyPropertyChanged("Width"); }
        }
        ///<summary>
        ///高度
        ///</summary>
        public Int64 Height
        {
            get { return m_height; }
            set { m_height = value; NotifyPropertyChanged("Height"); }
        }

        public string RecordDateTime
        {
            get { return m_recordDate; }
            set { m_recordDate = value; }
        }

        /// <summary>
        /// Returns the stored thumbnail either way, which is null until a caller sets it.
        /// </summary>
        public TransformedBitmap ThumbImage
        {
            get
            {
                if (_image != null)
                {
                    return _image;
                }
                else
                {
                    return _image;
                }
            }
            set { _image = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when at least one handler is attached.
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
