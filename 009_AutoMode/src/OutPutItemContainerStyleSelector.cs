/*
 * Chooses the container style for each OutPutItem from its SpecialFeatures value, using resources
 * of the application's main window when that window is a DiscToDiscUI. In every other case it
 * returns null, so the default style applies.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoMode
{
    /// <summary>
    /// Output item container strategy
    /// </summary>
    public class OutPutItemContainerStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item != null && item is OutPutItem)
            {
                OutPutItem outPutItem = item as OutPutItem;
                Window parentWindow = Application.Current.MainWindow;
                if (parentWindow is DiscToDiscUI)
                {
                    switch (outPutItem.SpecialFeatures)
                    {
                        case DiscToDiscUI.ComboSpecialFeatures.DiscHeader:
                            // FindResource throws if the key is missing; a resource under the key
                            // that is not a Style gives null.
                            return parentWindow.FindResource("MenuHeaderDiscStyle") as Style;
                        case DiscToDiscUI.ComboSpecialFeatures.DiscItem:
                            return parentWindow.FindResource("MenuItemDiscStyle") as Style;
                        case DiscToDiscUI.ComboSpecialFeatures.DiscButton:
                            return parentWindow.FindResource("MenuHelpStyle") as Style;
                    }
                }

            }
            return null;
        }
    }
}
