/*
 * Holds one segment's points, times, thumbnail and flags for binding, and most setters raise
 * PropertyChanged. Setting InTime or OutTime recomputes Duration. If the segment is marked, the
 * parent's CutSumDuration is then rebuilt by summing every marked segment in the parent's
 * DivisionCellection. Setting IsMarked counts the marks across that collection and restores the
 * mark when none remain, so unmarking the last marked segment of a collection leaves it marked.
 * Each segment reads its parent's collection at call time, so it should be added to that
 * collection for the count and the sum to include it.
 */
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace Exporter.MainUICollection
{
    /// <summary>
    /// One cut segment of a clip. It keeps its parent JALNOTIAVideoInfo to enforce the marking rule and
    /// to keep the parent's CutSumDuration in step.
    /// </summary>
    public class JALNOTIADivision:INotifyPropertyChanged
    {
        #region Constructors
        /// <summary>
        /// The framerate is copied from the parent once here. Later changes to the parent's
        /// Framerate do not reach this segment, and a null parent throws on this line.
        /// </summary>
        public JALNOTIADivision(JALNOTIAVideoInfo jalnoTiaVideoInfo)
        {
            this.m_fatherInfo = jalnoTiaVideoInfo;
            this.m_framerate = jalnoTiaVideoInfo.Framerate;
        }
        #endregion

        #region Properties
        public uint Unit
        {
            get { return this.m_unit; }
            set
            {
                this.m_unit = value;
                this.NotifyPropertyChanged("Unit");
            }
        }

        public uint IntPoint
        {
            get { return this.m_inPoint; }
            set
            {
                this.m_inPoint = value;
                this.NotifyPropertyChanged("IntPoint");
            }
        }

        public uint InTime
        {
            get { return this.m_inTime; }
            set
            {
                this.m_inTime = value;
                // Duration is recomputed in uint arithmetic: InTime 200 and OutTime 500 give 300.
                // While OutTime is below InTime the result wraps to a large value. InTime and
                // Duration are announced, and a marked segment recomputes the parent's sum.
                this.m_duration = this.m_outTime - this.m_inTime;
                this.NotifyPropertyChanged("InTime");
                this.NotifyPropertyChanged("Duration");
                if (this.m_isMarked)
                {
                    this.setFatherCutSumDuration();
                }
            }
        }

        public uint OutTime
        {
            get { return this.m_outTime; }
            set
            {
                // Mirrors InTime: only a marked segment pushes its new Duration into the parent's
                // total, and an unmarked one changes only itself.
                this.m_outTime = value;
                this.m_duration = this.m_outTime - this.m_inTime;
                this.NotifyPropertyChanged("OutTime");
                this.NotifyPropertyChanged("Duration");
                if (this.m_isMarked)
                {
                    this.setFatherCutSumDuration();
                }
            }
        }

        public uint OutPoint
        {
            get { return this.m_outPoint; }
            set
            {
                this.m_outPoint = value;
                this.NotifyPropertyChanged("OutPoint");
            }
        }

        /// <summary>
        /// Assigning Duration directly does not touch the parent's CutSumDuration. The next InTime
        /// or OutTime assignment overwrites it with OutTime minus InTime.
        /// </summary>
        public uint Duration
        { 
            get { return this.m_duration;}
            set 
            { 
                this.m_duration=value;
                this.NotifyPropertyChanged("Duration");
            }
        }

        public bool IsMarked
        {
            get { return this.m_isMarked; }
            set
            {
                // The value is stored first so that the count below already sees this segment's
                // new mark, provided the segment is in the parent's collection.
                this.m_isMarked = value;
                int markCount=0;
                for (int i = 0; i < this.m_fatherInfo.DivisionCellection.Count;i++ )
                {
                    if (this.m_fatherInfo.DivisionCellection[i].IsMarked)
                    {
                        markCount++;
                    }
                }
                // Example: with three segments of which only this one was marked, assigning false
                // gives markCount 0 and the mark is put back to true. If another segment is still
                // marked, it stays false.
                if (markCount==0)
                {
                    this.m_isMarked = true;
                }
                // The notification and the sum recompute run on every assignment, even when the
                // value is unchanged or was forced back.
                this.NotifyPropertyChanged("IsMarked");
                this.setFatherCutSumDuration();
            }
        }
        /// <summary>
        /// Resets the parent's total to zero, then adds each marked segment's Duration in uint
        /// arithmetic. Every assignment goes through the parent's setter, so with n marked segments
        /// the parent sees n+1 assignments, each raising its notifications.
        /// </summary>
        private void setFatherCutSumDuration()
        {
            this.m_fatherInfo.CutSumDuration = 0;
            for (int i = 0; i < this.m_fatherInfo.DivisionCellection.Count; i++)
            {
                if (this.m_fatherInfo.DivisionCellection[i].IsMarked)
                {
                    this.m_fatherInfo.CutSumDuration += this.m_fatherInfo.DivisionCellection[i].Duration;
                }
            }
        }

        public BitmapSource Source    
        {
            get { return m_source; }
            set
            {
                m_source = value;
                this.NotifyPropertyChanged("Source");
            }
        }

        public bool IsSelected
        {
            get { return this.m_IsSelected; }
            set
            {
                this.m_IsSelected = value;
                this.NotifyPropertyChanged("IsSelected");
            }
        }

        public float Framerate
        {
            get { return m_framerate; }
            set
            {
                m_framerate = value;
                this.NotifyPropertyChanged("Framerate");
            }
        }

        /// <summary>
        /// InFrameNo and OutFrameNo raise no change notification, so bound views are not refreshed
        /// when they change.
        /// </summary>
        public uint InFrameNo
        {
            get { return this.m_inFrameNo; }
            set { m_inFrameNo = value; }
        }

        public uint OutFrameNo
        {
            get { return this.m_outFrameNo; }
            set { m_outFrameNo = value; }
        }

        #endregion

        #region Fields
        private uint m_unit;
        private uint m_inPoint;
        private uint m_outPoint;
        private uint m_inTime;
        private uint m_outTime;
        private bool m_isMarked;
        private uint m_duration;
        private BitmapSource m_source;
        private bool m_IsSelected;
        private JALNOTIAVideoInfo m_fatherInfo;

        private float m_framerate;
        private uint m_inFrameNo;
        private uint m_outFrameNo;
        #endregion

        #region PropertyChanged
        /// <summary>
        /// Backing delegate for the PropertyChanged event. The explicit add and remove accessors
        /// below combine handlers into it.
        /// </summary>
        private PropertyChangedEventHandler delegatePropertyChanged;

        // 建立NotifyPropertyChanged方法以引发该事件
        private void NotifyPropertyChanged(string info)
        {
            // With no subscribers nothing is raised, so the setters are harmless before binding.
            if (null != this.delegatePropertyChanged)
            {
                this.delegatePropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                this.delegatePropertyChanged += value;
            }
            remove
            {
                this.delegatePropertyChanged -= value;
            }
        } 
        #endregion
    }
}
