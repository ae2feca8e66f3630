/*
 * A WPF page that keeps the progress UI passed to its constructor and, on each click of its check
 * box, reports through NotifyBrunDiscAgain whether the box is now checked.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoMode
{
    public partial class AutoModeFinishPage : Page
    {
        IPageExchangeCallback progressUI;

        #region コンストラクタ・デストラクタ
        public AutoModeFinishPage(AutoModelProgressUI autoModelProgressUI)
        {
            // Stored before InitializeComponent, so the callback is set before any click can
            // arrive.
            progressUI = autoModelProgressUI;

            InitializeComponent();           
        }
        #endregion

        #region イベント
        private void OnChkDiscAgainClick(object sender, RoutedEventArgs e)
        {
            if (chkDiscAgain.IsChecked.Value)
            {
                progressUI.NotifyBrunDiscAgain(true);
            }
            else
            {
                progressUI.NotifyBrunDiscAgain(false);
            }
        }
        #endregion
    }
}
