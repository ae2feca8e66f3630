using System;
using System.Windows;
using System.Windows.Interop;

namespace OnimushaUICommon
{
	/// <summary>
	/// The programs' message box: a WPF message box owned by the program's window (the one
	/// handed in through Win32Window, else the application's main window).
	/// </summary>
	public static class MessageBox
	{
		private const string DIALOG_CLASS = "#32770";
		private static System.Windows.Forms.IWin32Window m_win32Window;

		/// <summary>
		/// The window that owns the message boxes.
		/// </summary>
		public static System.Windows.Forms.IWin32Window Win32Window
		{
			set { m_win32Window = value; }
		}

		public static MessageBoxResult Show(string text)
		{
			return Show(text, string.Empty, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
		}

		public static MessageBoxResult Show(string text, string caption)
		{
			return Show(text, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
		}

		public static MessageBoxResult Show(string text, string caption, MessageBoxButton button)
		{
			return Show(text, caption, button, MessageBoxImage.None, MessageBoxResult.None);
		}

		public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
		{
			return Show(text, caption, button, icon, MessageBoxResult.None);
		}

		public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
		{
			// The owner window lives on the UI thread: a call from another thread is shown from there.
			Application app = Application.Current;
			if (app != null && !app.Dispatcher.CheckAccess())
			{
				return (MessageBoxResult)app.Dispatcher.Invoke(new Func<MessageBoxResult>(delegate
				{
					return Show(text, caption, button, icon, defaultResult);
				}));
			}
			Window owner = Owner();
			if (owner != null)
			{
				return System.Windows.MessageBox.Show(owner, text, caption, button, icon, defaultResult);
			}
			return System.Windows.MessageBox.Show(text, caption, button, icon, defaultResult);
		}

		public static System.Windows.Forms.DialogResult Show(string text, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon, System.Windows.Forms.MessageBoxDefaultButton defaultButton)
		{
			return System.Windows.Forms.MessageBox.Show(m_win32Window, text, caption, buttons, icon, defaultButton);
		}

		/// <summary>
		/// Whether a window with this title (a message box already shown) exists.
		/// </summary>
		public static bool Existed(string title)
		{
			return WindowManager.FindWindow(DIALOG_CLASS, title) != 0;
		}

		private static Window Owner()
		{
			Window owner = m_win32Window as Window;
			if (owner == null && Application.Current != null)
			{
				owner = Application.Current.MainWindow;
			}
			if (owner != null && !owner.IsLoaded)
			{
				owner = null;
			}
			return owner;
		}
	}
}
