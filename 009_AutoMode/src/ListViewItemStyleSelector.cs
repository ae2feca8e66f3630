/*
 * Picks one item container style for every row of a ListView, based on the first item of the
 * list's source. All rows therefore share the style named for that item's SpecialFeatures value. A
 * first item that is waiting for media yields no style.
 */
using System.Windows.Controls;
using System.Windows;
using System.Collections.ObjectModel;

namespace AutoMode
{
    public class ListViewItemStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, System.Windows.DependencyObject container)
        {
			// The owning ListView is found from the container; the item argument is not read at
			// all.
			ListView m_listView = ItemsControl.ItemsControlFromItemContainer(container) as ListView;

            string DLNAThumbnailStyle = "DLNAThumbnailMode";
            string diskListStyle = "DiskListMode";
            string diskThumbnailStyle = "DiskThumbnailMode";
            string DLNAListStyle = "DLNAListMode";

            string DLNAWaitingStyle = "DLNAWaitingMode";
            string DiskWaitingStyle = "DiskWaitingMode";


			// The source must be a non-empty ObservableCollection of ImageItem, because only
			// element 0 decides the style for every row.
			BDJDataCollection.ImageItem firstItem = (m_listView.ItemsSource as ObservableCollection<BDJDataCollection.ImageItem>)[0];
            
            string currentListViewStyle = null;

            if (firstItem.SpecialFeatures == BDJDataCollection.SpecialFeatures.IsWaitingForMedia)
            {
                // Returning null lets the ListView use its default container style.
                return null;
            }
            else if (firstItem.SpecialFeatures == BDJDataCollection.SpecialFeatures.IsDLNAItem)
            {
                currentListViewStyle = DLNAThumbnailStyle;
            }
            else if (firstItem.SpecialFeatures == BDJDataCollection.SpecialFeatures.IsDiscListItem)
            {
                currentListViewStyle = diskListStyle;
            }
            else if (firstItem.SpecialFeatures == BDJDataCollection.SpecialFeatures.IsDiscThumbnailItem)
            {
                currentListViewStyle = diskThumbnailStyle;
            }
            else if (firstItem.SpecialFeatures == BDJDataCollection.SpecialFeatures.IsDLNAListItem)
            {
                currentListViewStyle = DLNAListStyle;
            }
            else if (firstItem.SpecialFeatures == BDJDataCollection.SpecialFeatures.IsDLNAWaitingItem)
            {
                currentListViewStyle = DLNAWaitingStyle;
            }
            else if (firstItem.SpecialFeatures == BDJDataCollection.SpecialFeatures.IsDiscWaitingItem)
            {
                currentListViewStyle = DiskWaitingStyle;
            }

			// The key is looked up from the ListView upward through the element tree and then the
			// application resources; a resource found under the key that is not a Style gives
			// null.
			Style currentStyle = m_listView.FindResource(currentListViewStyle) as Style;
			return currentStyle;
        }
    }
}
