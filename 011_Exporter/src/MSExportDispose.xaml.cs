using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Editor;
using MessageBox = System.Windows.MessageBox;

namespace Exporter
{
    /// <summary>
    /// Interaction logic for MSExportDispose.xaml
    /// </summary>
    public partial class MSExportDispose : Page
    {
        private StringLoader stringLoader;
        public MSExportDispose()
        {
            // The string loader must exist in application resources under this key before the page
            // is built, or the casts fail.
            this.stringLoader = (StringLoader)((ObjectDataProvider)App.Current.Resources["StringLoaderKey"]).Data;
            InitializeComponent();
        }

        /// <summary>
        /// Hooked by the page's Loaded event in markup; currently does nothing.
        /// </summary>
        private void On_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void On_StartCheck(object sender, RoutedEventArgs e)
        {

        }
    }
}
