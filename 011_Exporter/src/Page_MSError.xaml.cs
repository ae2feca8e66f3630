/*
 * Lists files that failed to export next to a system warning icon by binding a list view to a
 * FileExporterCollection handed in by the caller.
 */
namespace Exporter {

    #region

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using Exporter.FileExportCollections;

    using FolderSelector;

    #endregion


    /// <summary>
    /// Interaction logic for MSErrorPage.xaml
    /// </summary>
    public partial class MSErrorPage : Page {

        #region Fields

        private FileExporterCollection m_FileExporterCollection = new FileExporterCollection();

        #endregion

        #region Constructors and Destructors

        public MSErrorPage(FileExporterCollection fileExporterCollection) {
            this.m_FileExporterCollection = fileExporterCollection;
            this.InitializeComponent();
            this.Unloaded += this.MSErrorPage_Unloaded;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears the caller's own collection, not a copy, and then drops the reference, so the
        /// caller's list is emptied when this page unloads.
        /// </summary>
        private void MSErrorPage_Unloaded(object sender, RoutedEventArgs e) {
            if (this.m_FileExporterCollection != null) {
                this.m_FileExporterCollection.Clear();
            }
            this.m_FileExporterCollection = null;
        }

        private void On_Loaded(object sender, RoutedEventArgs e) {
            var img = ExtractIcons.GetBitmap(System.Drawing.SystemIcons.Warning.ToBitmap());
            this.ImageWarning.Source = img;

            // The binding is made in code on load, after the constructor has stored the collection
            // it points to.
            var binding = new Binding();
            binding.Source = this.m_FileExporterCollection;
            BindingOperations.SetBinding(this.lvwFile, ItemsControl.ItemsSourceProperty, binding);
        }

        #endregion
    }
}
