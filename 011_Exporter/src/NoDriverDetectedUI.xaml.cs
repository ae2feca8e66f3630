using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Exporter
{
	/// <summary>
	/// NoDriverDetectedUI.xaml の相互作用ロジック
	/// </summary>
	public partial class NoDriverDetectedUI : Page
	{
		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NoDriverDetectedUI()
		{
			// The page has no code behaviour; its Loaded storyboard is declared empty in the XAML.
			InitializeComponent();
		}
		#endregion
	}
}
