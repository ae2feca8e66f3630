using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace AutoMode
{
    /// <summary>
	/// Interaction logic for FileConvertErrorPage.xaml
	/// </summary>
    public partial class FileConvertErrorPage : Window
	{
		/// <summary>
		/// Replaced by the caller's collection in the constructor, so this initial instance is only
		/// used until then.
		/// </summary>
		private FileConvertErrorCollection fileConvertCollection = new FileConvertErrorCollection();
		/// <summary>
		/// initialize
		/// </summary>
		public FileConvertErrorPage(FileConvertErrorCollection fileCollection)
		{
            // Kept out of the taskbar because it is shown as a secondary window.
            ShowInTaskbar = false;
            fileConvertCollection = fileCollection;
			InitializeComponent();
			// Drops the collection reference when the window unloads, so the page no longer holds
			// the caller's list.
			Unloaded += new RoutedEventHandler(ErrorPage_Unloaded);
		}

		/// <summary>
		/// unload when error page unloaded
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ErrorPage_Unloaded(object sender, RoutedEventArgs e)
		{
			fileConvertCollection = null;
		}

		/// <summary>
		/// set warning icon
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void On_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// The system warning icon is a GDI bitmap, so it is converted to a WPF BitmapImage
				// before it is assigned.
				BitmapImage bitmapImage = FolderSelector.ExtractIcons.GetBitmap(System.Drawing.SystemIcons.Warning.ToBitmap());
				ImageWarning.Source = bitmapImage;

                // The binding is made in code on Loaded because the collection only arrives
                // through the constructor.
                Binding filesBinding = new Binding();
				filesBinding.Source = fileConvertCollection;
				BindingOperations.SetBinding(lvwFile, ListView.ItemsSourceProperty, filesBinding);
			}
			catch { }
		}

		/// <summary>
		/// close current page
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void On_OkButtonClick(object sender, RoutedEventArgs e)
		{
			// Clearing empties the caller's own collection too, since the same instance was passed
			// in, so the list starts empty next time.
			fileConvertCollection.Clear();
			fileConvertCollection = null;
			this.Close();
		}
	}
}
