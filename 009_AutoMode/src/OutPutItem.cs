/*
 * Holds one list entry. Its text, explanation, display string, type and SpecialFeatures value are
 * fixed at construction. Its marked flag and image size can change later, and each change raises
 * PropertyChanged so bound views update. OutPutItemCollection is an observable list of these items
 * that notifies the view when entries are added or removed.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace AutoMode
{
    /// <summary>
    /// single item .
    /// </summary>
    public class OutPutItem : INotifyPropertyChanged
    {
        private string m_itemContent = string.Empty;
        private string m_itemContentExplain = string.Empty;
        private string m_itemDisplay = string.Empty;
        /// <summary>
        /// Image size starts at 18 by 18 until a binding or caller sets it.
        /// </summary>
        private int m_imageWidth = 18;
        private int m_imageHeight = 18;
        private bool m_marked = false;       
        /// <summary>
        /// Fixed after construction; the style and template selectors read it to choose how the
        /// item is drawn.
        /// </summary>
        private DiscToDiscUI.ComboSpecialFeatures m_specialFeatures;
        private string m_itemType = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Leaves every string empty, the size at 18 by 18, Marked false and SpecialFeatures at the
        /// enum's default value.
        /// </summary>
        public OutPutItem()
        {

        }
        /// <summary>
        /// initialize
        /// </summary>
        /// <param name="itemContent"></param>
        /// <param name="itemContentExplain"></param>
        /// <param name="itemDisplay"></param>
        /// <param name="specialFeatures"></param>
        /// <param name="itemType"></param>
        public OutPutItem(string itemContent, string itemContentExplain, string itemDisplay, DiscToDiscUI.ComboSpecialFeatures specialFeatures, string itemType)
        {
            m_itemContent = itemContent;
            m_itemContentExplain = itemContentExplain;
            m_itemDisplay = itemDisplay;
            m_specialFeatures = specialFeatures;
            m_itemType = itemType;
        }

        public string ItemContent
        {
            get { return m_itemContent; }
        }
        /// <summary>
        /// The property is named ItemContenExplain, and bindings must use that exact spelling.
        /// </summary>
        public string ItemContenExplain
        {
            get { return m_itemContentExplain; }
        }
        public string ItemDisplay
        {
            get { return m_itemDisplay; }
        }
        public bool Marked
        {
            get { return m_marked; }
            // Each set raises PropertyChanged, even when the value is unchanged.
            set
            {
                m_marked = value;
                NotifyPropertyChanged("Marked");
            }
        }
        public int ImageWidth
        {
            get { return m_imageWidth; }
            set
            {
                m_imageWidth = value;
                NotifyPropertyChanged("ImageWidth");
            }
        }
        public int ImageHeight
        {
            get { return m_imageHeight; }
            set
            {
                m_imageHeight = value;
                NotifyPropertyChanged("ImageHeight");
            }
        }
        public DiscToDiscUI.ComboSpecialFeatures SpecialFeatures
        {
            get { return m_specialFeatures; }
        }
        public string ItemType
        {
            get { return m_itemType; }
        }

        /// <summary>
        /// Passes the property name so bound views refresh only that property; with no subscribers
        /// nothing is raised.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
    /// <summary>
    /// an output item collection. used as listview itemssource.
    /// </summary>
    public class OutPutItemCollection : ObservableCollection<OutPutItem>
    {
        public OutPutItemCollection()
        {
        }
    }
}
