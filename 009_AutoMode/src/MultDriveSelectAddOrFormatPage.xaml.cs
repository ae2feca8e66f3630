/*
 * WPF page with a drive combo box and two radio buttons for adding to a disk or initializing it.
 * Drive selections go by index to an attached callback, as on the multi-drive error page. Clicking
 * either radio button unchecks the other and sends a DiskInitEventArgs through the static exporter
 * delegate to whatever handler was assigned there. The constructor is public, so pages created
 * with new are separate from the shared instance.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoMode
{
    public partial class MultDriveSelectAddOrFormatPage : Page
    {
        private IPageExchangeCallback autoModelProgressUI;
        private static MultDriveSelectAddOrFormatPage multDriveSelectAddOrFormatPage;

        public MultDriveSelectAddOrFormatPage()
        {
            this.InitializeComponent();
        }
 
        /// <summary>
        /// Lazily creates the shared page on first read and returns it on every later read.
        /// </summary>
        public static MultDriveSelectAddOrFormatPage GetMultDriveSelectAddOrFormatPageInstance
        {
            get
            {
                if (multDriveSelectAddOrFormatPage == null)
                {
                    multDriveSelectAddOrFormatPage = new MultDriveSelectAddOrFormatPage();
                }
                
                return multDriveSelectAddOrFormatPage;
            }
        }

        /// <summary>
        /// Keeps only the first callback. DetachNotify must run before another one can be attached.
        /// </summary>
        public void AttachNotify(AutoModelProgressUI progressUI)
        {
            if (autoModelProgressUI == null)
            {
                autoModelProgressUI = progressUI;
            }
 
        }
        public void DetachNotify()
        {
            if (autoModelProgressUI != null)
            {
                autoModelProgressUI = null;
            }
        }

        private void OnCboDriveSelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Negative indexes, including -1 for no selection, return early without notifying.
                sbyte doubleDriveActiveIndex = (sbyte)cboDrive.SelectedIndex;
                if (doubleDriveActiveIndex < 0)
                {
                    return;
                }

                // If no callback is attached, the exception is swallowed and the selection is
                // lost.
                autoModelProgressUI.SelectedDriverNotify(doubleDriveActiveIndex);
            }
            catch
            {
                
            }
        }

        private void OnRboAddDiskClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsChecked is nullable. Reading .Value while it is null throws, and the empty
                // catch then skips the update.
                if (rboAddDisk.IsChecked.Value == true)
                {
                    rboInitDisk.IsChecked = false;
                    // False tells listeners that adding was chosen; the init handler below sends
                    // true.
                    SetDiskFormatStatus(false);
                }
            }
            catch
            {
                
            }
            
        }

        private void OnRboInitDiskClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (rboInitDisk.IsChecked.Value == true)
                {
                    rboAddDisk.IsChecked = false;
                    SetDiskFormatStatus(true);
                }
            }
            catch
            {
                
            }
            
        }

        public delegate void MultDriveDiskFormatHandler(object sender, DiskInitEventArgs e);
        /// <summary>
        /// Because the delegate is static, a handler assigned here receives events from every
        /// instance of this page and stays referenced until it is reassigned.
        /// </summary>
        public static MultDriveSelectAddOrFormatPage.MultDriveDiskFormatHandler exporter;

        /// <summary>
        /// Does nothing when no handler is assigned, so clicks before a subscriber exists are not
        /// delivered.
        /// </summary>
        protected virtual void OnDiskFormatStatus(DiskInitEventArgs e)
        {
            if (exporter != null)
            {
                exporter(this, e);
            }
        }

        private void SetDiskFormatStatus(bool isInit)
        {
            DiskInitEventArgs de = new DiskInitEventArgs(isInit);
            OnDiskFormatStatus(de);
        }
    }
}
