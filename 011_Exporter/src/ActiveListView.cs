/*
 * Extends ListView so that the containers of selected items show an active state only while the
 * list holds focus. Each ActiveListItem container is recorded in UIChildren when the generator
 * creates it and is dropped when the generator clears it. The focus handlers attached in EndInit
 * walk that collection and set IsActived on the selected containers. Two views can be paired
 * through ExcludeActivedView, so that focusing one of them takes the active state away from the
 * other's selection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace Exporter
{
    /// <summary>
    /// Tells style tooling that ItemContainerStyle targets ActiveListItem, the container type this
    /// view generates.
    /// </summary>
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(ActiveListItem))]
    public abstract class ActiveListView : System.Windows.Controls.ListView
    {
        /// <summary>
        /// Holds the last item passed to IsItemItsOwnContainerOverride; the generator calls that
        /// method before it asks for a container.
        /// </summary>
        protected object currentItem;
        public ActiveListView m_excludeActivedView = null;

        private ObservableCollection<ActiveListItem> m_UIChildren = new ObservableCollection<ActiveListItem>();

        /// <summary>
        /// 继承系统的ListView
        /// </summary>
        public ActiveListView()
            : base()
        {
        }

        /// <summary>
        /// The handlers are attached here, so they exist only after initialization completes, as it
        /// does when the view is loaded from XAML. GotFocus and LostFocus bubble up from the items,
        /// so focus moving between two items fires LostFocus and then GotFocus, which leaves the
        /// selected items active.
        /// </summary>
        public override void EndInit()
        {
            base.AddHandler(System.Windows.Controls.Control.LostFocusEvent, new RoutedEventHandler(OnScrollViewerLostFocus));
            base.AddHandler(System.Windows.Controls.Control.GotFocusEvent, new RoutedEventHandler(OnScrollViewerGotFocus));
            base.AddHandler(System.Windows.Controls.ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(InnerScroll_ScrollChanged));

            base.EndInit();
        }

        /// <summary>
        /// Empty hook that subclasses override to react to scrolling of the inner ScrollViewer.
        /// </summary>
        protected virtual void InnerScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }

        protected virtual void OnScrollViewerLostFocus(object sender, RoutedEventArgs e)
        {
            ChangeChildActived(false);
        }

        /// <summary>
        /// This view activates its own selection first and then deactivates the paired view. When
        /// two views point at each other, moving focus across swaps the highlight.
        /// </summary>
        protected virtual void OnScrollViewerGotFocus(object sender, RoutedEventArgs e)
        {
            ChangeChildActived(true);

            if (m_excludeActivedView != null)
            {
                m_excludeActivedView.ChangeChildActived(false);
            }
        }

        /// <summary>
        /// 列表中每一项都会触发这个方法
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Every generated container passes through here, so UIChildren tracks the realized
            // containers that ChangeChildActived and ChangeChildIsOpeningContextMenu iterate.
            ActiveListItem obj = new ActiveListItem();
            UIChildren.Add(obj);
            return obj;
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            currentItem = item;
            return base.IsItemItsOwnContainerOverride(item);
        }

        /// <summary>
        /// 当每一项被清除的时候，触发这个方法
        /// </summary>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            // Removing the container here keeps UIChildren from holding containers that the
            // generator has released.
            UIChildren.Remove((ActiveListItem)element);
            base.ClearContainerForItemOverride(element, item);
        }

        /// <summary>
        /// 改变选中项的状态
        /// </summary>
        public void ChangeChildActived(bool Actived)
        {
            // Only selected containers are touched; unselected ones keep whatever IsActived value
            // they last had.
            foreach (ActiveListItem t in m_UIChildren)
            {
                if (t.IsSelected)
                {
                    t.IsActived = Actived;
                }
            }
        }

        /// <summary>
        /// 改变选中项的状态
        /// </summary>
        public void ChangeChildIsOpeningContextMenu(bool IsOpening)
        {
            foreach (ActiveListItem t in m_UIChildren)
            {
                if (t.IsSelected)
                {
                    t.IsOpeningContextMenu = IsOpening;
                }
            }
        }

        public ObservableCollection<ActiveListItem> UIChildren
        {
            get { return m_UIChildren; }
        }

        public ActiveListView ExcludeActivedView
        {
            set { m_excludeActivedView = value; }
        }
    }
}
