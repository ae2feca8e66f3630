/*
 * WPF page code-behind whose constructor only builds the page from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoMode
{
    public partial class SingleDriveWaitDiskPage : Page
    {
        public SingleDriveWaitDiskPage()
        {
            this.InitializeComponent();
        }
    }
}
