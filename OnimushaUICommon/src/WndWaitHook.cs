using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace OnimushaUICommon
{
	/// <summary>
	/// Blocks user input to a window and shows the wait cursor while the program works.
	/// </summary>
	public interface IWndWaitHook
	{
		/// <summary>
		/// false blocks input to the window, true lets it through again.
		/// </summary>
		void EnableHookWindow(bool enable);

		void ChangeWaitCursor(bool wait);
	}

	/// <summary>
	/// Registry of the windows that have a wait hook, by the key the window registers under.
	/// </summary>
	public static class WndWaitHook
	{
		private static readonly Dictionary<string, IWndWaitHook> m_hooks = new Dictionary<string, IWndWaitHook>();

		public static IWndWaitHook RegisteWindow(Window window, string key)
		{
			lock (m_hooks)
			{
				IWndWaitHook hook = new WindowWaitHook(window);
				m_hooks[key] = hook;
				return hook;
			}
		}

		public static void UnRegisteWindow(string key)
		{
			lock (m_hooks)
			{
				IWndWaitHook hook;
				if (m_hooks.TryGetValue(key, out hook))
				{
					hook.EnableHookWindow(true);
					hook.ChangeWaitCursor(false);
					m_hooks.Remove(key);
				}
			}
		}

		private class WindowWaitHook : IWndWaitHook
		{
			private readonly Window m_window;

			public WindowWaitHook(Window window)
			{
				m_window = window;
			}

			public void EnableHookWindow(bool enable)
			{
				m_window.Dispatcher.Invoke(new Action(delegate
				{
					IntPtr handle = new WindowInteropHelper(m_window).Handle;
					if (handle != IntPtr.Zero)
					{
						WindowManager.EnableWindow(handle, enable);
					}
				}));
			}

			public void ChangeWaitCursor(bool wait)
			{
				m_window.Dispatcher.Invoke(new Action(delegate
				{
					m_window.Cursor = wait ? Cursors.Wait : null;
				}));
			}
		}
	}
}
