/*
 * Code-behind for a WPF page whose constructor only loads the content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoModeEntrance
{
    /// <summary>
    /// OtherSituation.xaml の相互作用ロジック
    /// </summary>
    public partial class OtherSituation : Page
    {
        public OtherSituation()
        {
            InitializeComponent();
        }
    }
}
