/*
 * List item derived from ActiveListItem that adds a BackgroudMargin dependency property. Its value
 * is a Thickness that defaults to 2 above and below with nothing at the sides, and styles or
 * templates can bind to or set it.
 */
using System.Windows;

namespace Exporter.MainUICollection
{
    public class MaterialListViewItem:ActiveListItem
    {
        public static readonly DependencyProperty BackgroudMarginProperty =
            DependencyProperty.Register("BackgroudMargin",
            typeof(Thickness), typeof(MaterialListViewItem), new UIPropertyMetadata(new Thickness(0, 2, 0, 2)));
        public Thickness BackgroudMargin
        {
            set { this.SetValue(BackgroudMarginProperty, value); }
            get { return (Thickness)this.GetValue(BackgroudMarginProperty); }
        }
    }
}
