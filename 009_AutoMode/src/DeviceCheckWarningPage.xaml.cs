/*
 * WPF page code-behind whose constructor builds the XAML tree and then assigns IconsManager's
 * warning icon to imgWarning.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoMode
{
    public partial class DeviceCheckWarningPage : Page
    {
        public DeviceCheckWarningPage()
        {
            this.InitializeComponent();
            imgWarning.Source = IconsManager.GetWarningIcon();
        }
    }
}
