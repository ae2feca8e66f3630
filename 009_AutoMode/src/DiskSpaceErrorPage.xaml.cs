/*
 * Page code-behind that loads its XAML layout first, then sets imgWarning to the shared warning
 * icon from IconsManager.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoMode
{
    public partial class DiskSpaceErrorPage : Page
    {
        public DiskSpaceErrorPage()
        {
            this.InitializeComponent();
            imgWarning.Source = IconsManager.GetWarningIcon();
        }
    }
}
