/*
 * Page used as one shared instance that reports two user choices. The selected drive index goes to
 * the attached IPageExchangeCallback through SelectedDriverNotify. The disk-initialize checkbox
 * state is published as DiskInitEventArgs through the static exporter delegate. AttachNotify must
 * come before a drive is picked, or the notify call throws and the exception is swallowed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using UICommon;

namespace AutoMode
{
    /// <summary>
    /// Interaction logic for MultDriveDiskFormatIdentifyPage.xaml
    /// </summary>
    public partial class MultDriveDiskFormatIdentifyPage : Page
    {
        public delegate void MultDriveDiskInitHandler(object sender, DiskInitEventArgs e);

        // Define an event publisher
        public static MultDriveDiskInitHandler exporter;
        
        public MultDriveDiskFormatIdentifyPage()
        {
            this.InitializeComponent();
        }

        #region private property

        IPageExchangeCallback autoModelProgressUI = null;
        /// <summary>
        /// Created on the first read of the property below, then returned to every caller.
        /// </summary>
        private static MultDriveDiskFormatIdentifyPage multDriveDiskFormatIdentifyPage = null;
        #endregion

        #region public property

       public static MultDriveDiskFormatIdentifyPage GetMultDriveDiskFormatIdentifyPageInstance
       {
           get 
           {
               if (multDriveDiskFormatIdentifyPage == null)
               {
                   multDriveDiskFormatIdentifyPage = new MultDriveDiskFormatIdentifyPage();
               }
               return multDriveDiskFormatIdentifyPage; 
           }
       }

        #endregion


        #region public method
        public void AttachNotify(AutoModelProgressUI progressUI)
        {
            // Only the first attached callback is kept; a later AttachNotify is ignored until
            // DetachNotify clears it.
            if (this.autoModelProgressUI == null)
            {
                this.autoModelProgressUI = progressUI;
            }
        }

        public void DetachNotify()
        {
            if (this.autoModelProgressUI != null)
            {
                this.autoModelProgressUI = null;
            }
        }

        #endregion

        #region Control Event

        private void OnCboDriveSelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // An index of -1 means no selection and stops here; the sbyte cast keeps indices 0
                // to 127 unchanged.
                sbyte nSelectItem = (sbyte)(this.cboDrive.SelectedIndex);

                if (nSelectItem < 0) return;

                autoModelProgressUI.SelectedDriverNotify(nSelectItem);
            }
            catch { }
        }

        private void OnChkInitDiskClick(object sender, RoutedEventArgs e)
        {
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
            // exporter is static, so its subscribers receive events from every instance of this
            // page.
            if (exporter != null)
                exporter(this, e);
        }

        private void SetDiskInitStatus(bool isInit)
        {
            // Exceptions thrown by subscribers are swallowed here.
            try
            {
                DiskInitEventArgs args = new DiskInitEventArgs(isInit);
                OnDiskInit(args);
            }
            catch { }
        }

        #endregion
    }
}
