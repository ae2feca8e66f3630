/*
 * Window that lists the files in a FileExporterCollection next to the system warning icon. The
 * constructor stores the caller's collection, and Loaded binds it to the ListView as ItemsSource.
 * Unloaded drops the reference, while OK empties the collection and closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Exporter.FileExportCollections;

namespace Exporter
{
    /// <summary>
    /// 错误信息页 信息提示窗口
    /// </summary>
    public partial class ErrorPage : Window
    {
        #region member
        /// <summary>
        /// The empty instance created here is replaced by the constructor's assignment.
        /// </summary>
        private FileExporterCollection m_FileExporterCollection = new FileExporterCollection();
        #endregion

        #region ctor
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="fileExporterCollection">输入参数fileExporterCollection</param>
        public ErrorPage(FileExporterCollection fileExporterCollection)
        {
            this.ShowInTaskbar = false;
            m_FileExporterCollection = fileExporterCollection;
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Unloaded += new RoutedEventHandler(ErrorPage_Unloaded);
        }
        #endregion

        #region private method
        /// <summary>
        /// 相应窗体Unloaded事件的方法
        /// </summary>
        /// <param name="sender">事件参数sender</param>
        /// <param name="e">事件参数e</param>
        private void ErrorPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only drops this window's reference to the collection; unlike the OK button, it does
            // not clear the collection.
            m_FileExporterCollection = null;
        }

        /// <summary>
        /// 响应Loaded事件
        /// </summary>
        /// <param name="sender">事件参数sender</param>
        /// <param name="e">事件参数e</param>
        private void On_Loaded(object sender, RoutedEventArgs e)
        {
            this.ImageWarning.Source = FolderSelector.ExtractIcons.GetBitmap(System.Drawing.SystemIcons.Warning.ToBitmap()) as BitmapImage;
            Binding binding = new Binding();
            binding.Source = this.m_FileExporterCollection;
            // A binding with no Path makes the collection object itself the ItemsSource.
            BindingOperations.SetBinding(lvwFile, ListView.ItemsSourceProperty, binding);
        }

        /// <summary>
        /// OK按钮
        /// </summary>
        /// <param name="sender">事件参数sender</param>
        /// <param name="e">事件参数e</param>
        private void On_OkButtonClick(object sender, RoutedEventArgs e)
        {
            // Clear acts on the caller's own collection, because the constructor stored that
            // reference, so the caller sees it emptied after OK.
            m_FileExporterCollection.Clear();
            m_FileExporterCollection = null;
            this.Close();
        }

        #endregion
    }
}
