/*
 * Supplies MaterialListViewItem containers for the bound items, records the inner ScrollViewer the
 * first time a scroll change is seen, and clears the selection when a click lands on the empty
 * background instead of on an item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Exporter.MainUICollection;

namespace Exporter
{
	/// <summary>
	/// Lets styling tools know that ItemContainerStyle applies to MaterialListViewItem containers.
	/// </summary>
	[StyleTypedPropertyAttribute( Property = "ItemContainerStyle", StyleTargetType = typeof( MaterialListViewItem ) )]
	public class MaterialListView : ActiveListView
	{
		#region Variable
		private ScrollViewer m_InnerScroll;
		#endregion

		#region Function
		//-------------------------------------------------------------------------------------
		public MaterialListView()
		{
		}

		//-------------------------------------------------------------------------------------
		protected override void InnerScroll_ScrollChanged( object sender, ScrollChangedEventArgs e )
		{
			// Captured lazily from the first ScrollChanged event and never replaced, so
			// InnerScroll stays null until a scroll change has been raised.
			if ( null == m_InnerScroll ) {
				m_InnerScroll = e.OriginalSource as ScrollViewer;
			}
		}

		//-------------------------------------------------------------------------------------
		protected override DependencyObject GetContainerForItemOverride()
		{
			MaterialListViewItem item = new MaterialListViewItem();

			// A container is only built and registered in UIChildren while currentItem is set,
			// otherwise null is returned.
			if ( null != currentItem ) {
				item.ParentView = this;
				item.DataItem = currentItem;
				UIChildren.Add( item );
				return item;
			}
			return null;
		}
		//-------------------------------------------------------------------------------------
		protected override void OnMouseLeftButtonDown( MouseButtonEventArgs e )
		{
			// A click whose source is the ScrollViewer or WrapPanel itself hit empty space, so the
			// selection is cleared before base handling.
			if ( e.OriginalSource is ScrollViewer || e.OriginalSource is WrapPanel ) {
				this.SelectedIndex = -1;
			}
			base.OnMouseLeftButtonDown( e );
		}
		//-------------------------------------------------------------------------------------
		protected override void OnPreviewMouseRightButtonDown( MouseButtonEventArgs e )
		{
			// Only the WrapPanel background counts here, so a right press on the ScrollViewer
			// keeps the selection.
			if ( e.OriginalSource is WrapPanel ) {
				this.SelectedIndex = -1;
			}
			base.OnPreviewMouseRightButtonDown( e );
		}
		#endregion
		#region Property
		//-------------------------------------------------------------------------------------
		public ScrollViewer InnerScroll { get { return m_InnerScroll; } }
		#endregion
	}
}
