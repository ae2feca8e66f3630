using System.Windows;
using System.Windows.Controls;

namespace AutoMode
{
    /// <summary>
    /// Interaction logic for SingleDiskSpaceErrorPage.xaml
    /// </summary>
    public partial class SingleDiskSpaceErrorPage : Page
    {
        /// <summary>
        /// initialize disc space error page.(warning picture)
        /// </summary>
        public SingleDiskSpaceErrorPage()
        {
            InitializeComponent();
            // The icon is set after InitializeComponent because imgWarning exists only once the
            // XAML is loaded.
            imgWarning.Source = IconsManager.GetWarningIcon();
        }
    }
}
