/*
 * Hooks a ListView's press, move and drop events. A press on an item arms a drag; a move past the
 * system drag distance starts a move drag of the selected items' containers; a drop on the same
 * list moves those items in the ItemsSource. m_startPoint and m_canStartDrag carry state from the
 * press to the move. DragDropScrollViewer scrolls the list while the pointer sits near its edges.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Exporter
{
    /// <summary>
    /// Reorders the items of a ListView by dragging them inside it. The drag carries an ArrayList
    /// of the dragged ListViewItems, which is how the list's own Drop handler tells a reorder from
    /// files dropped from outside. The items move within the list's ItemsSource, an ObservableCollection.
    /// </summary>
    public class ListViewDragDropManager
    {
        private ListView m_listView;
        private Point m_startPoint;
        private bool m_canStartDrag;

        public ListViewDragDropManager(ListView listView)
        {
            m_listView = listView;
            // Without AllowDrop the list never raises Drop.
            m_listView.AllowDrop = true;
            m_listView.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            m_listView.PreviewMouseMove += OnPreviewMouseMove;
            m_listView.Drop += OnDrop;
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_startPoint = MouseUtilities.GetMousePosition(m_listView);
            // A press on empty space or a header leaves the drag unarmed.
            m_canStartDrag = ItemUnderMouse() != null;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!m_canStartDrag || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Vector diff = m_startPoint - MouseUtilities.GetMousePosition(m_listView);
            // The wait goes on only while both axes stay under their thresholds; passing either
            // one starts the drag.
            if (System.Math.Abs(diff.X) < SystemParameters.MinimumHorizontalDragDistance &&
                System.Math.Abs(diff.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            // Disarmed before DoDragDrop so a single press starts only one drag.
            m_canStartDrag = false;
            ArrayList items = new ArrayList();
            foreach (object data in m_listView.SelectedItems)
            {
                // Items without a realized container, such as virtualized rows scrolled out of
                // view, are left out of the drag.
                ListViewItem item = m_listView.ItemContainerGenerator.ContainerFromItem(data) as ListViewItem;
                if (item != null)
                {
                    items.Add(item);
                }
            }
            if (items.Count != 0)
            {
                // The ArrayList type is the data format that OnDrop looks for.
                DragDrop.DoDragDrop(m_listView, new DataObject(typeof(ArrayList), items), DragDropEffects.Move);
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            ArrayList items = e.Data.GetData(typeof(ArrayList)) as ArrayList;
            IList source = m_listView.ItemsSource as IList;
            // Drops from outside carry no ArrayList of ListViewItems, so they fall through to the
            // list's other Drop handlers.
            if (items == null || source == null || items.Count == 0 || !(items[0] is ListViewItem))
            {
                return;
            }
            ListViewItem target = ItemUnderMouse();
            // With no item under the pointer the target is the end: with 5 items, newIndex is 4.
            int newIndex = target == null ? source.Count - 1 : m_listView.ItemContainerGenerator.IndexFromContainer(target);
            foreach (ListViewItem item in items)
            {
                // The index is read again for each item because earlier moves shift positions;
                // newIndex stays fixed, so each item in turn lands at that index.
                int oldIndex = m_listView.ItemContainerGenerator.IndexFromContainer(item);
                if (oldIndex < 0 || newIndex < 0 || oldIndex == newIndex)
                {
                    continue;
                }
                // ObservableCollection.Move keeps the item (no remove/insert of the collection).
                source.GetType().GetMethod("Move", new Type[] { typeof(int), typeof(int) }).Invoke(source, new object[] { oldIndex, newIndex });
            }
        }

        private ListViewItem ItemUnderMouse()
        {
            // InputHitTest returns the innermost visual under the pointer, so the loop climbs to
            // the enclosing ListViewItem or ends at null.
            DependencyObject hit = m_listView.InputHitTest(MouseUtilities.GetMousePosition(m_listView)) as DependencyObject;
            while (hit != null && !(hit is ListViewItem))
            {
                hit = VisualTreeHelper.GetParent(hit);
            }
            return hit as ListViewItem;
        }
    }

    /// <summary>
    /// The video list's ScrollViewer: while items are dragged near its top or bottom edge, it
    /// scrolls that way.
    /// </summary>
    public class DragDropScrollViewer : ScrollViewer
    {
        /// <summary>
        /// Band, in device-independent units, at the top and bottom where a drag scrolls.
        /// </summary>
        private const double EDGE = 20;

        protected override void OnPreviewDragOver(DragEventArgs e)
        {
            base.OnPreviewDragOver(e);
            // With an ActualHeight of 300, y = 10 scrolls up a line and y = 290 (above 280)
            // scrolls down; positions between do nothing.
            double y = e.GetPosition(this).Y;
            if (y < EDGE)
            {
                LineUp();
            }
            else if (y > ActualHeight - EDGE)
            {
                LineDown();
            }
        }
    }
}
