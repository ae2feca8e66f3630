using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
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
            this.stringLoader = (StringLoader)((ObjectDataProvider)Application.Current.Resources["StringLoaderKey"]).Data;
            InitializeComponent();
        }

        /// <summary>
        /// The finish page of a device export: tells that the files were exported.
        /// </summary>
        private void On_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtFinish.Text = stringLoader.GetString("EXP_DI-EXP11_STR_11-1");
        }

        private void On_StartCheck(object sender, RoutedEventArgs e)
        {

        }
    }
}
