/*
 * WPF page code-behind: InitializeComponent creates the XAML elements first, so imgWarning exists
 * when it receives IconsManager's warning icon.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoMode
{
    public partial class AutoModeCancelPage : Page
    {
        public AutoModeCancelPage()
        {
            this.InitializeComponent();
            imgWarning.Source = IconsManager.GetWarningIcon();
        }
    }
}
