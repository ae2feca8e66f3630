/*
 * Single shared WPF page, reached through a static property, that shows a warning icon and a drive
 * combo box. Once a callback is attached, each valid drive selection is forwarded to it by index.
 * DetachNotify releases the callback so that another can be attached.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoMode
{
    public partial class MultDriveDiskSpaceErrorPage : Page
    {
        private IPageExchangeCallback autoModelProgressUI;
        private static MultDriveDiskSpaceErrorPage multDriveDiskSpaceErrorPage;

        private MultDriveDiskSpaceErrorPage()
        {
            this.InitializeComponent();
            imgWarning.Source = IconsManager.GetWarningIcon();
        }

        /// <summary>
        /// Creates the page on first read and returns that same instance on every later read.
        /// </summary>
        public static MultDriveDiskSpaceErrorPage GetMultDriveDiskSpaceErrorPageInstance
        {
            get
            {
                if (multDriveDiskSpaceErrorPage == null)
                {
                    multDriveDiskSpaceErrorPage = new MultDriveDiskSpaceErrorPage();
                }
                
                return multDriveDiskSpaceErrorPage;
            }
        }

        /// <summary>
        /// Only the first attached callback is kept. Later calls are ignored until DetachNotify
        /// clears the field.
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
                // A cleared selection reports -1 and is skipped. The unchecked sbyte cast also
                // turns indexes above 127 negative, so those are skipped too.
                sbyte doubleDriveActiveIndex = (sbyte)cboDrive.SelectedIndex;
                if (doubleDriveActiveIndex < 0)
                {
                    return;
                }

                // With no callback attached, this throws, the empty catch swallows the exception,
                // and the selection is dropped.
                autoModelProgressUI.SelectedDriverNotify(doubleDriveActiveIndex);
            }
            catch
            {
                
            }
            
        }
    }
}
