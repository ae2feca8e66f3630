/*
 * Code-behind for a WPF page that only loads its XAML layout; no element is set or handled in
 * code.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoMode
{
    /// <summary>
    /// Interaction logic for ILinkIdentifyPage.xaml
    /// </summary>
    public partial class ILinkIdentifyPage : Page
    {
        public ILinkIdentifyPage()
        {
            this.InitializeComponent();
            
        }
    }
}
