/*
 * Chooses the data template for each OutPutItem the same way the container style selector chooses
 * its style: by SpecialFeatures, from the main window's resources when that window is a
 * DiscToDiscUI, and otherwise null.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoMode
{
    /// <summary>
    /// output item datatemplate selecot. use different item view according to item type
    /// </summary>
    public class OutPutItemDataTemplateSelectors : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is OutPutItem)
            {
                OutPutItem outPutItem = item as OutPutItem;
                // The main window is read on each call, so its resources are used even when the
                // list sits in another window.
                Window parentWindow = Application.Current.MainWindow;
                if (parentWindow is DiscToDiscUI)
                {
                    // Only DiscHeader, DiscItem and DiscButton have templates; any other value
                    // falls through to the final null.
                    switch (outPutItem.SpecialFeatures)
                    {
                        case DiscToDiscUI.ComboSpecialFeatures.DiscHeader:
                            return parentWindow.FindResource("MenuHeaderDisc") as DataTemplate;
                        case DiscToDiscUI.ComboSpecialFeatures.DiscItem:
                            return parentWindow.FindResource("MenuItemDisc") as DataTemplate;
                        case DiscToDiscUI.ComboSpecialFeatures.DiscButton:
                            return parentWindow.FindResource("MenuHelpDisc") as DataTemplate;
                    }
                }
            }
            return null;
        }
    }
}
