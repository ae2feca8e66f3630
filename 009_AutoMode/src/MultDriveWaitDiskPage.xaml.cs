/*
 * A page, reached through one shared instance, that forwards the drive chosen in its combo box to
 * the attached progress UI. AttachNotify must run before a selection arrives, and DetachNotify
 * clears the link so that a later AttachNotify can set a new one.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace AutoMode
{
    public partial class MultDriveWaitDiskPage : Page
    {
        private IPageExchangeCallback autoModelProgressUI;
        /// <summary>
        /// Set once by GetMultDriveWaitDiskPageInstance and never reset in this class.
        /// </summary>
        private static MultDriveWaitDiskPage multDriveWaitDiskPage;
        public MultDriveWaitDiskPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Get existing MultDriveWaitDiskPage instance. only one instance is initialized.
        /// </summary>
        public static MultDriveWaitDiskPage GetMultDriveWaitDiskPageInstance
        {
            get
            {
                if (multDriveWaitDiskPage == null)
                {
                    multDriveWaitDiskPage = new MultDriveWaitDiskPage();
                }
                return multDriveWaitDiskPage;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="progressUI"></param>
        public void AttachNotify(AutoModelProgressUI progressUI)
        {
            // Only the first attach takes effect; later calls are ignored until DetachNotify
            // clears the field.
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
                // SelectedIndex is -1 when nothing is selected, and the check below filters that
                // out.
                SByte selectIndex = (SByte)cboDrive.SelectedIndex;
                if (selectIndex < 0)
                {
                    return;
                }

                // If no callback is attached, the resulting exception is swallowed by the empty
                // catch and the selection goes nowhere.
                autoModelProgressUI.SelectedDriverNotify(selectIndex);
            }
            catch { }
        }
    }

}
