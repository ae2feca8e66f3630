/*
 * One cut of a source video, bound to the UI through PropertyChanged. It keeps in and out points
 * and times, a thumbnail and selection flags, and a reference to its parent video. Setting InTime
 * or OutTime recomputes the stored duration. Setting the marked flag keeps at least one cut in the
 * parent marked, then re-sums the durations of all marked siblings into the parent's
 * CutSumDuration.
 */
using System;
using System.Windows.Media.Imaging;
using System.ComponentModel;

namespace EditorDll.EditorUtility
{
    public class JALNOTIADivision : INotifyPropertyChanged
    {
        /// <summary>
        /// The frame rate is copied once here, so later changes to the parent's Framerate do not
        /// reach existing divisions.
        /// </summary>
        public JALNOTIADivision(JALNOTIAVideoInfo jalnoTiaVideoInfo)
        {
            m_fatherInfo = jalnoTiaVideoInfo;
            m_framerate = jalnoTiaVideoInfo.Framerate;
        }

        private uint m_unit;

        /// <summary>
        /// 入点
        /// </summary>
        private uint m_inPoint;

        /// <summary>
        /// 出点
        /// </summary>
        private uint m_outPoint;

        /// <summary>
        /// 入点时间
        /// </summary>
        private uint m_inTime;

        /// <summary>
        /// 出点时间
        /// </summary>
        private uint m_outTime;

        /// <summary>
        /// 片段是否被选中
        /// </summary>
        private bool m_isMarked;

        /// <summary>
        /// 片段的时间
        /// </summary>
        private uint m_duration;

        /// <summary>
        /// 缩略图
        /// </summary>
        private System.Windows.Media.Imaging.BitmapSource m_source;

        /// <summary>
        /// 片段是否被选中
        /// </summary>
        private bool m_IsSelected;

        /// <summary>
        /// Parent video whose division list is scanned, and whose CutSumDuration is rewritten,
        /// whenever IsMarked is set.
        /// </summary>
        private JALNOTIAVideoInfo m_fatherInfo;

        public uint Unit
        {
            get
            {
                return m_unit;
            }
            set
            {
                m_unit = value;
                NotifyPropertyChanged("Unit");
            }
        }

        public uint IntPoint
        {
            get
            {
                return m_inPoint;
            }
            set
            {
                m_inPoint = value;
                NotifyPropertyChanged("IntPoint");
            }
        }

        public uint InTime
        {
            get
            {
                return m_inTime;
            }
            set
            {
                m_inTime = value;

                //此时计算持续时间
                m_duration = m_outTime - m_inTime;

                NotifyPropertyChanged("InTime");
            }
        }

        public uint OutTime
        {
            get
            {
                return m_outTime;
            }
            set
            {
                m_outTime = value;

                //此时计算持续时间
                m_duration = m_outTime - m_inTime;

                NotifyPropertyChanged("OutTime");
            }
        }

        public uint OutPoint
        {
            get
            {
                return m_outPoint;
            }
            set
            {
                m_outPoint = value;
                NotifyPropertyChanged("OutPoint");
            }
        }

        public uint Duration
        {
            get
            {
                return m_duration;
            }
            set
            {
                // Setting Duration directly leaves the times untouched; the next InTime or OutTime
                // set overwrites it.
                m_duration = value;
                NotifyPropertyChanged("Duration");
            }
        }

        public bool IsMarked
        {
            get
            {
                return m_isMarked;

            }
            set
            {
                m_isMarked = value;

                //如果m_divisionCollection中所有片段都没有被选中，那么默认本片段是被选中的
                int count = 0;
                for (int i = 0; i < m_fatherInfo.DivisionCellection.Count; i++)
                {
                    if (m_fatherInfo.DivisionCellection[i].IsMarked == true)
                    {
                        count++;
                    }
                }

                if (count == 0)
                {
                    m_isMarked = true;
                }

                NotifyPropertyChanged("IsMarked");

                // Re-sums after every set, including when the forced mark above kept the value
                // true.
                setFatherCutSumDuration();
            }
        }

        /// <summary>
        /// 更新其父素材Video的有效时间
        /// </summary>
        private void setFatherCutSumDuration()
        {
            // Starts from zero and adds the Duration of each marked division: marked cuts of 300
            // and 150 plus an unmarked one of 200 give 450. Each addition raises the parent's
            // CutSumDuration notification.
            m_fatherInfo.CutSumDuration = 0;
            for (int i = 0; i < m_fatherInfo.DivisionCellection.Count; i++)
            {
                if (m_fatherInfo.DivisionCellection[i].IsMarked)
                {
                    m_fatherInfo.CutSumDuration += m_fatherInfo.DivisionCellection[i].Duration;
                }
            }
        }

        public System.Windows.Media.Imaging.BitmapSource Source
        {
            get
            {
                return m_source;
            }

            set
            {
                m_source = value;
                NotifyPropertyChanged("Source");
            }
        }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }


        private float m_framerate;

        public float Framerate
        {
            get
            {
                return m_framerate;
            }
            set
            {
                m_framerate = value;
                NotifyPropertyChanged("Framerate");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is subscribed; the name must match the bound
        /// property as spelled, e.g. "IntPoint".
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }

}
