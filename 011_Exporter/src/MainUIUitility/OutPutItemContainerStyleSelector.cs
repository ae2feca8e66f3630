/*
 * Picks the container style for each entry of the output menu from the entry's SpecialFeatures
 * value, looking the style up by key from the main window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace Exporter.MainUIUitility
{
    /// <summary>
    /// The container style of new converted file menu.
    /// </summary>
    public class OutPutItemContainerStyleSelector : StyleSelector
    {
        //Style of special features.
        public override Style SelectStyle(object item, DependencyObject container)
        {

            // Anything that is not an OutPutItem, including null, gets no style from here.
            if (item != null && item is OutPutItem)
            {

                OutPutItem outputItem = item as OutPutItem;

                // FindResource throws when a key cannot be found, so every key used below must be
                // reachable from the main window.
                Window window = System.Windows.Application.Current.MainWindow;

                switch (outputItem.SpecialFeatures)
                {


                    case SpecialFeatures.DiscHeader:

                        return window.FindResource("MenuHeaderDiscStyle") as Style;

                    case SpecialFeatures.FileHeader:

                        return window.FindResource("MenuHeaderFileStyle") as Style;

                    case SpecialFeatures.DiscItem:

                        return window.FindResource("MenuItemDiscStyle") as Style;

                    case SpecialFeatures.FileItem:

                        return window.FindResource("MenuItemFileStyle") as Style;

                    case SpecialFeatures.DeviceItem:

                        return window.FindResource("MenuItemDeviceStyle") as Style;

                    // All three button kinds share MenuHelpStyle, while the template selector
                    // gives each of them its own template.
                    case SpecialFeatures.DiscButton:

                        return window.FindResource("MenuHelpStyle") as Style;

                    case SpecialFeatures.FileButton:

                        return window.FindResource("MenuHelpStyle") as Style;

                    case SpecialFeatures.DeviceButton:

                        return window.FindResource("MenuHelpStyle") as Style;

                    // Any unlisted value falls back to the file header style.
                    default:

                        return window.FindResource("MenuHeaderFileStyle") as Style;
                
                }
            }

            return null;

        }
    }
}
