/*
 * Publishes the disk-initialize checkbox state as DiskInitEventArgs through a static exporter
 * delegate shared by every instance; with no subscriber, a click does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using UICommon;

namespace AutoMode
{
    /// <summary>
    /// Interaction logic for SingleDriveDiskFormatIdentifyPage.xaml
    /// </summary>
    public partial class SingleDriveDiskFormatIdentifyPage : Page
    {
        public delegate void SingleDriveDiskInitHandler(object sender, DiskInitEventArgs e);

        // Define an event publisher
        public static SingleDriveDiskInitHandler exporter;
        
        public SingleDriveDiskFormatIdentifyPage()
        {
            this.InitializeComponent();
        }

        private void OnChkInitDiskClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is a bool?, and .Value throws InvalidOperationException if a three-state
            // box leaves it null.
            if (this.chkInitDisk.IsChecked.Value)
            {
                this.SetDiskInitStatus(true);
            }
            else
            {
                this.SetDiskInitStatus(false);
            }
        }

        // Define an event invoke Function
        protected virtual void OnDiskInit(DiskInitEventArgs e)
        {
            if (exporter != null)
                exporter(this, e);
        }

        private void SetDiskInitStatus(bool isInit)
        {
            // Unlike on the multi-drive page, exceptions from subscribers are not caught here and
            // reach the click handler.
            DiskInitEventArgs args = new DiskInitEventArgs(isInit);
            OnDiskInit(args);
        }
    }
}
