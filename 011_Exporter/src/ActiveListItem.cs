/*
 * Tracks an "active" state for a list item, separate from selection. Selecting an item, or
 * left-clicking one that is already selected, makes it active for good. Moving the mouse over a
 * selected but inactive item makes it active only until the mouse leaves. The flag
 * m_IsUnActivedBeforeMouseOver marks that hover-only activation so that leaving undoes only what
 * hovering set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Exporter
{
    public class ActiveListItem : ListViewItem
    {
        private ActiveListView m_ParentView;
        /// <summary>
        /// True only while the item's activation came from hovering. OnMouseLeave uses it to decide
        /// whether to deactivate the item.
        /// </summary>
        private bool m_IsUnActivedBeforeMouseOver;
        private bool m_IsOpeningContextMenu;
        private Object m_DataItem;
        public bool IsActived
        {
            get { return (bool)GetValue(IsActivedProperty); }
            set { SetValue(IsActivedProperty, value); }
        }
        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonDown(e);
        }
        protected override void OnSelected(RoutedEventArgs e)
        {
            // The hover flag is not set here, so a later mouse leave keeps a selected item active.
            IsActived = true;
            base.OnSelected(e);
        }
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (this.IsSelected)
            {
                IsActived = true;
                // Clearing the flag makes the click's activation stick, so leaving after a click
                // no longer deactivates the item.
                m_IsUnActivedBeforeMouseOver = false;
            }
            base.OnPreviewMouseLeftButtonDown(e);
        }
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (!IsActived && this.IsSelected && !m_IsUnActivedBeforeMouseOver)
            {
                IsActived = true;
                m_IsUnActivedBeforeMouseOver = true;
            }
            base.OnPreviewMouseMove(e);
        }
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // m_IsUnActivedBeforeMouseOver is for adjusting actived status
            // If mouse take the item from no select status,no need unactive it.
            if (m_IsUnActivedBeforeMouseOver)
            {
                IsActived = false;
                m_IsUnActivedBeforeMouseOver = false;
            }
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// The default is false, so a new item starts inactive until it is selected or hovered.
        /// </summary>
        public static readonly DependencyProperty IsActivedProperty =
            DependencyProperty.Register("IsActived", typeof(bool), typeof(ActiveListItem), new UIPropertyMetadata(false));

        public ActiveListView ParentView
        {
            get { return m_ParentView; }
            set { m_ParentView = value; }
        }
        public bool IsOpeningContextMenu
        {
            get { return m_IsOpeningContextMenu; }
            set { m_IsOpeningContextMenu = value; }
        }
        public Object DataItem
        {
            get { return m_DataItem; }
            set { m_DataItem = value; }
        }
    }
}
