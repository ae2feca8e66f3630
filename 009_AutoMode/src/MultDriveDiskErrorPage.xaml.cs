/*
 * Single lazily created page that shows a warning icon and forwards drive choices from a combo box
 * to an attached progress UI. Callers attach that UI with AttachNotify before a selection is made
 * and clear it with DetachNotify.
 */
using System.Windows;
using System.Windows.Controls;
using ExporterWrapper;

namespace AutoMode
{
    /// <summary>
    /// MultDriveDiskErrorPage.xaml の相互作用ロジック
    /// </summary>
    public partial class MultDriveDiskErrorPage : Page
    {
        private IPageExchangeCallback autoModelProgressUI;
        static MultDriveDiskErrorPage multDriveDiskErrorPage;

        public MultDriveDiskErrorPage()
        {
            InitializeComponent();
            imgWarning.Source = IconsManager.GetWarningIcon();
        }

        /// <summary>
        /// Creates the page on first access, then returns that same instance on every later access.
        /// </summary>
        public static MultDriveDiskErrorPage GetMultDriveDiskErrorPageInstance
        {
            get
            {
                if (multDriveDiskErrorPage == null)
                    multDriveDiskErrorPage = new MultDriveDiskErrorPage();
                return multDriveDiskErrorPage;
            }
        }

        public void AttachNotify(AutoModelProgressUI progressUI)
        {
            // A second attach is ignored while one is still stored, so call DetachNotify first to
            // switch to another UI.
            if (autoModelProgressUI == null)
                autoModelProgressUI = progressUI;
        }

        public void DetachNotify()
        {
            if (autoModelProgressUI != null)
                autoModelProgressUI = null;
        }
        
        /// <summary>
        /// SelectedIndex is -1 when nothing is selected, and the negative check skips it. The sbyte
        /// cast wraps large indexes, so 128 becomes -128 and is also skipped. With nothing
        /// attached, the call throws and the empty catch swallows the error.
        /// </summary>
        private void OnCboDriveSelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                sbyte driverSelected = (sbyte)cboDrive.SelectedIndex;
                if (driverSelected < 0)
                    return;
                
                autoModelProgressUI.SelectedDriverNotify(driverSelected);
            }
            catch { }
        }
        
    }
}
