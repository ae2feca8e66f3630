/*
 * Code-behind for a page whose content comes entirely from its XAML.
 */
using System.Windows;
using System.Windows.Controls;


namespace AutoMode
{
    public partial class DiskIdentifyPage : Page
    {
        public DiskIdentifyPage()
        {
            this.InitializeComponent();
        }
    }
}
