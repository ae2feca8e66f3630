/*
 * View-model for one output option in a list. The content, display text, explanation,
 * SpecialFeatures and type are fixed by the constructor and exposed read-only. Marked, ImageWidth
 * and ImageHeight can be set and raise PropertyChanged, so bound views refresh.
 */
using System;
using System.ComponentModel;

namespace Exporter.MainUIUitility
{
    /// <summary>
    /// 输出项
    /// </summary>
    public class OutPutItem : INotifyPropertyChanged
    {
        #region INotifyPropChanged Members를 구현
        /// <summary>
        /// Raised by the three settable properties, each passing its own name as the property name
        /// string.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region member
        private string m_itemContentDisplay = string.Empty;
        private string m_itemContent = string.Empty;
        /// <summary>
        /// 描述
        /// </summary>
        private string m_itemContentExplain = string.Empty;
        private SpecialFeatures m_specialFeatures;
        private string m_itemType = "";
        /// <summary>
        /// Starts false, and within this class only the Marked setter changes it.
        /// </summary>
        private bool m_marked;
        /// <summary>
        /// The image size defaults to 18 by 18 until a caller sets it.
        /// </summary>
        private int m_imageWidth = 18;
        private int m_imageHeight = 18;
        #endregion

        #region ctor
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="itemContent">输入参数itemContent</param>
        /// <param name="itemContentExplain">输入参数itemContentExplain</param>
        /// <param name="specialFeatures">输入参数specialFeatures</param>
        /// <param name="itemType">输入参数itemType</param>
        /// <param name="itemContentDisplay">输入参数itemContenDisplay</param>
        public OutPutItem(string itemContent, string itemContentExplain, SpecialFeatures specialFeatures, string itemType, string itemContentDisplay)
        {
            // The arguments are stored as given with no null check, so a null replaces the
            // empty-string defaults above.
            this.m_itemContent = itemContent;
            this.m_itemContentDisplay = itemContentDisplay;
            this.m_itemContentExplain = itemContentExplain;
            this.m_specialFeatures = specialFeatures;
            this.m_itemType = itemType;
        }
        #endregion

        #region properties
        /// <summary>
        /// 显示用内容
        /// </summary>
        public string ItemContentDisplay
        {
            get
            {
                return this.m_itemContentDisplay;
            }
        }

        /// <summary>
        /// 获取出力项的内容
        /// </summary>
        public string ItemContent
        {
            get
            {
                // Returns the raw content, which is kept apart from ItemContentDisplay, the text
                // meant for display.
                return m_itemContent;
            }
        }

        /// <summary>
        /// 获取出力项的描述
        /// </summary>
        public string ItemContenExplain
        {
            // Returns the constructor's itemContentExplain; a binding must use the property name
            // exactly as spelled, ItemContenExplain.
            get
            {
                return m_itemContentExplain;
            }
        }

        /// <summary>
        /// 是否标记
        /// </summary>
        public bool Marked
        {
            get
            {
                return m_marked;
            }
            set
            {
                // Raises the event on every set, even when the value is unchanged, so listeners
                // may get repeated notifications.
                m_marked = value;
                NotifyPropertyChanged("Marked");
            }
        }

        /// <summary>
        /// ImageWidth
        /// </summary>
        public int ImageWidth
        {
            get
            {
                return m_imageWidth;
            }
            set
            {
                m_imageWidth = value;
                // This string must match the property name exactly for WPF bindings to pick up the
                // change.
                NotifyPropertyChanged("ImageWidth");
            }
        }

        /// <summary>
        /// ImageHeight
        /// </summary>
        public int ImageHeight
        {
            get
            {
                return m_imageHeight;
            }
            set
            {
                m_imageHeight = value;
                NotifyPropertyChanged("ImageHeight");
            }
        }

        /// <summary>
        /// Read-only after construction; nothing in this class changes it.
        /// </summary>
        public SpecialFeatures SpecialFeatures
        {
            get
            {
                return this.m_specialFeatures;
            }
        }

        /// <summary>
        /// 出力项的类型
        /// </summary>
        public string ItemType
        {
            get
            {
                return this.m_itemType;
            }
        }
        #endregion

        #region private method
        /// <summary>
        /// 通知属性改变
        /// </summary>
        /// <param name="info">参数info</param>
        private void NotifyPropertyChanged(String info)
        {
            // With no subscribers the event is null, and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }
}
