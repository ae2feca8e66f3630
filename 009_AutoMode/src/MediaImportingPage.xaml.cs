/*
 * WPF page code-behind whose constructor only loads the page's XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoMode
{
    public partial class MediaImportingPage : Page
    {
        public MediaImportingPage()
        {
            this.InitializeComponent();
        }
    }
}
