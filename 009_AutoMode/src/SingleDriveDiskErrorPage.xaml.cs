/*
 * Builds the single-drive disk error page by loading its XAML layout, then showing the shared
 * warning icon.
 */
using System.Windows.Controls;

namespace AutoMode
{
    /// <summary>
    /// Interaction logic for SingleDriveDiskErrorPage.xaml
    /// </summary>
    public partial class SingleDriveDiskErrorPage : System.Windows.Controls.Page
    {
        public SingleDriveDiskErrorPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the XAML-named imgWarning control.
            imgWarning.Source = IconsManager.GetWarningIcon();
        }
    }
}
