/*
 * Code-behind for a page whose constructor only loads its XAML-defined components.
 */
using System.Windows;
using System.Windows.Controls;
using ExporterWrapper;

namespace AutoMode
{
    /// <summary>
    /// FileConvertPage.xaml の相互作用ロジック
    /// </summary>
    public partial class FileConvertPage : Page
    {
        public FileConvertPage()
        {
            InitializeComponent();
        }
    }
}
