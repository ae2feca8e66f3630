/*
 * A WPF page whose controls come from its paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Exporter
{
    /// <summary>
    /// MSExportOutput.xaml 相互作用ロジック
    /// </summary>
    public partial class MSExportOutPut : Page
    {
        public MSExportOutPut()
        {
            // Builds the elements declared in the XAML, so named controls exist only after this
            // call.
            InitializeComponent();
        }

        private void On_Loaded(object sender, RoutedEventArgs e)
        {
          
        }
    }
}
