/*
 * Page that shows a system warning icon once loaded and uses one checkbox to switch the Start
 * control of the progress UI it was given on or off.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows;
using ExporterWrapper;
using Exporter.MainUIUitility;
using Exporter.MainUICollection;
using System.Windows.Media;

namespace Exporter
{
    public partial class DiscBuringInitConfig : Page
    {
        private DiscBurningProgressUI m_ProgressUI;
        public DiscBuringInitConfig(DiscBurningProgressUI progressUI)
        {
            InitializeComponent();
            this.m_ProgressUI = progressUI;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The GDI warning icon is converted to a WPF BitmapImage through
            // FolderSelector.ExtractIcons, because an Image source cannot take a System.Drawing
            // bitmap directly.
            System.Windows.Media.Imaging.BitmapImage bitmapImage = FolderSelector.ExtractIcons.GetBitmap(System.Drawing.SystemIcons.Warning.ToBitmap());
            this.imgError.Source = bitmapImage;            
        }

        private void OnClickAccessFormat(object sender, RoutedEventArgs e)
        {
            if (null != this.m_ProgressUI)
            {
                // IsChecked is a nullable bool, so both the unchecked and the indeterminate state
                // disable Start. With no progress UI the click does nothing.
                if (true == this.ckbAccessFormat.IsChecked && true == this.ckbAccessFormat.IsChecked)
                {
                    this.m_ProgressUI.ChangStartEnableState(true);
                }
                else
                {
                    this.m_ProgressUI.ChangStartEnableState(false);
                }
            }
        }
    }
}
