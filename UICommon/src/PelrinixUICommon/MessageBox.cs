/*
 * Shows a WPF message box owned by the current Application's active window, else its main window,
 * and unowned when neither exists.
 */
using System;
using System.Windows;

namespace PelrinixUICommon
{
	/// <summary>
	/// Message box owned by the program's active window.
	/// </summary>
	public static class MessageBox
	{
		public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
		{
			Window owner = OwnerWindow();
			if (owner != null)
			{
				return System.Windows.MessageBox.Show(owner, text, caption, button, icon);
			}
			return System.Windows.MessageBox.Show(text, caption, button, icon);
		}

		private static Window OwnerWindow()
		{
			if (Application.Current == null)
			{
				return null;
			}
			foreach (Window window in Application.Current.Windows)
			{
				if (window.IsActive)
				{
					return window;
				}
			}
			// Reached when no window is active, such as with the program in the background.
			return Application.Current.MainWindow;
		}
	}
}
