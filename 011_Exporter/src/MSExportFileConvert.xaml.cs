/*
 * Code-behind for a WPF page that reads the shared string loader from application resources and
 * then builds its XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
namespace Exporter
{
    /// <summary>
    /// Interaction logic for MSExportFileConvert.xaml
    /// </summary>
    public partial class MSExportFileConvert : Page
    {
        /* Global variables */
        private StringLoader stringLoader;

        public MSExportFileConvert() : base()
        {
            // Construction fails if "StringLoaderKey" is missing or is not an ObjectDataProvider,
            // because the null result of the as-cast is dereferenced.
            stringLoader = (StringLoader)(System.Windows.Application.Current.Resources["StringLoaderKey"] as System.Windows.Data.ObjectDataProvider).Data;

            this.InitializeComponent();
        }

        private void On_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
