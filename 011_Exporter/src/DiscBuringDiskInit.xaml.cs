/*
 * Code-behind for a WPF page; its constructor only loads the page's XAML content.
 */
using System.Windows;
using System.Windows.Controls;


namespace Exporter
{
    /// <summary>
    /// DiscBuringDiskInit.xaml 的交互逻辑
    /// </summary>
    public partial class DiscBuringDiskInit : Page
    {
        #region 功能
        public DiscBuringDiskInit()
        {
            // Loads the page markup; named elements stay null until this call.
            InitializeComponent();
        }
        #endregion
    }
}
