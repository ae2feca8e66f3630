using System.Windows.Controls;
using System.Windows;

namespace AutoMode
{
    /// <summary>
    /// AnalogImportStartPage.xaml 的交互逻辑
    /// </summary>
    public partial class AnalogImportStartPage : Page
    {
        private IPageExchangeCallback progressUI;

        /// <summary>
        /// init AnalogImportStartPage
        /// </summary>
        /// <param name="autoModelProgressUI"></param>
        public AnalogImportStartPage(AutoModelProgressUI autoModelProgressUI)
        {
            InitializeComponent();
            // progressUI is always null at this point in a new instance, so the argument is always
            // stored.
            if (progressUI == null)
            {
                progressUI = autoModelProgressUI;
            }
        }

        /// <summary>
        /// analog capture flow start
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBtnAnalogCaptureStartClick(object sender, RoutedEventArgs e)
        {
            // Throws if the page was built with a null AutoModelProgressUI.
            progressUI.NotifyAnalogCaptureStart();
        }
    }
}
