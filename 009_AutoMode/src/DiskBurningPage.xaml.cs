using System.Windows.Controls;

namespace AutoMode
{
    /// <summary>
    /// Interaction logic for DiskBurningPage.xaml
    /// </summary>
    public partial class DiskBurningPage : Page
    {
        /// <summary>
        /// initialize disc burning page
        /// </summary>
        public DiskBurningPage()
        {
            // Progress bars and texts are named in XAML and filled in by other code.
            InitializeComponent();
        }
    }
}
