/*
 * Picks the data template for each entry of the output menu from the entry's SpecialFeatures
 * value, looking the template up by key from the main window.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;

namespace Exporter.MainUIUitility
{
    /// <summary>
    /// Template of new converted file menu.
    /// </summary>
    public class OutPutItemDataTemplateSelectors : DataTemplateSelector
    {
        //Style of specical feature.
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            // Anything that is not an OutPutItem, including null, gets no template from here.
            if (item != null && item is OutPutItem)
            {

                OutPutItem outputItem = item as OutPutItem;

                // Lookup goes through Application.Current.MainWindow rather than the container, so
                // it relies on OnStartup having set MainWindow; FindResource throws for a missing
                // key.
                Window window = System.Windows.Application.Current.MainWindow;

                switch (outputItem.SpecialFeatures)
                {

                    case SpecialFeatures.DiscHeader:

                        return window.FindResource("MenuHeaderDisc") as DataTemplate;

                    case SpecialFeatures.FileHeader:

                        return window.FindResource("MenuHeaderFile") as DataTemplate;

                    case SpecialFeatures.DiscItem:

                        return window.FindResource("MenuItemDisc") as DataTemplate;

                    case SpecialFeatures.FileItem:

                        return window.FindResource("MenuItemFile") as DataTemplate;

                    case SpecialFeatures.DeviceItem:

                        return window.FindResource("MenuItemDevice") as DataTemplate;

                    // Each button kind gets its own help template, although all three share one
                    // container style.
                    case SpecialFeatures.DiscButton:

                        return window.FindResource("MenuHelpDisc") as DataTemplate;

                    case SpecialFeatures.FileButton:

                        return window.FindResource("MenuHelpFile") as DataTemplate;

                    case SpecialFeatures.DeviceButton:

                        return window.FindResource("MenuHelpDevice") as DataTemplate;

                    // Any unlisted value falls back to the file header template.
                    default:

                        return window.FindResource("MenuHeaderFile") as DataTemplate;

                }
            }

            return null;

        }
    }
}
