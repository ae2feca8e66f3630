/*
 * Code-behind for a page that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using ExporterWrapper;

namespace Exporter
{
    public partial class MidFileComplete : Page
    {
        public MidFileComplete()
        {
            this.InitializeComponent();
        }
    }

}
