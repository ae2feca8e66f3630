using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Resources;

namespace Exporter
{
	/// <summary>
	/// EditorUI.xaml 的交互逻辑
	/// </summary>
	public partial class EditorUI : Window
	{
		private EditorCollections.FrameCollection m_JALNOTIADivisionFrameCollection;
		private EditorCollections.CommandManager m_CMDManager;// to store the most action when change the mark in edit area
		/// <summary>
		/// Set by OnWinStateChanged to the state it last applied, so maximise and restore run only
		/// once per change.
		/// </summary>
		private WindowState m_EditorUiState = 0; //To judge window state changed whether or not
		private double m_WinWidth = 0;
		/// <summary>
		/// Size before maximising, restored when the window returns to normal.
		/// </summary>
		private double m_WinHeight = 0; //To store the window size befor changing window state
		private uint m_MediaWidth;
		private uint m_MediaHeight;// the media's info to judge to resize movie size

	}
}
