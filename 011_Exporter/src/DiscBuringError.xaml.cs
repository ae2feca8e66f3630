using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using FolderSelector;

namespace Exporter
{
	/// <summary>
	/// DiscBuringError.xaml の相互作用ロジック
	/// </summary>
	public partial class DiscBuringError : Page
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DiscBuringError()
		{
			// The page has no state of its own; the icon is only set once the page has loaded.
			this.InitializeComponent();
		}

		/// <summary>
		/// Pageロード時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnLoaded(object sender, RoutedEventArgs e)
		{
			// アイコンダウンロード
			BitmapImage icon = ExtractIcons.GetBitmap(System.Drawing.SystemIcons.Warning.ToBitmap());
			// The XAML gives imgError no Source, so this system warning icon is the only image the
			// page shows.
			imgError.Source	= icon;
			return;
		}

	}
}
