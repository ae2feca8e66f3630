/*
 * Code-behind for a Grid-based area whose layout is defined in XAML; its constructor only loads
 * that markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Exporter.EventHandler;

namespace Exporter
{
    /// <summary>JALNOTIADivisionArea.xaml 的交互逻辑</summary>
    public partial class JALNOTIADivisionArea : Grid
    {
        /// <summary>创建OMSDivisionArea的实例</summary>
        public JALNOTIADivisionArea()
        {
            this.InitializeComponent();
        }
    }
}
