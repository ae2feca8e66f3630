using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace ImporterWrapper
{
	/// <summary>
	/// A hidden window that hears WM_DEVICECHANGE, and the registry of device observers keyed by their id
	/// (the native std::map&lt;int, CDeviceObserverImpl*&gt;). The registry and the window are module-wide:
	/// one window serves every observer.
	/// </summary>
	public class CVirtualWndWrapper
	{
		private const int WM_DEVICECHANGE = 0x0219;
		private const int DBT_DEVICEARRIVAL = 0x8000;
		private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
		private const int DBT_DEVTYP_VOLUME = 2;

		private static readonly Dictionary<int, IDeviceObserverRef> m_observers = new Dictionary<int, IDeviceObserverRef>();

		private static object m_window;

		public CVirtualWndWrapper()
		{
		}

		public void CreateMyWindow()
		{
			lock (m_observers)
			{
				if (m_window == null)
				{
					m_window = CreateWindow();
				}
			}
		}

		/// <summary>
		/// The observer's id is its hash code: attaching it again replaces the entry.
		/// </summary>
		public void AttachObserver(IDeviceObserverRef observer)
		{
			lock (m_observers)
			{
				m_observers[observer.GetHashCode()] = observer;
			}
		}

		public void DetachObserver(IDeviceObserverRef observer)
		{
			lock (m_observers)
			{
				m_observers.Remove(observer.GetHashCode());
			}
		}

		/// <summary>
		/// A volume arrived or left (wParam DBT_*, lParam a DEV_BROADCAST_VOLUME): each drive in its unit
		/// mask is handed to every observer in the registry.
		/// </summary>
		internal static void OnDeviceChange(int wParam, IntPtr lParam)
		{
			if ((wParam != DBT_DEVICEARRIVAL && wParam != DBT_DEVICEREMOVECOMPLETE) || lParam == IntPtr.Zero || Marshal.ReadInt32(lParam, 4) != DBT_DEVTYP_VOLUME)
			{
				return;
			}
			uint unitMask = (uint)Marshal.ReadInt32(lParam, 12);
			List<IDeviceObserverRef> observers;
			lock (m_observers)
			{
				observers = new List<IDeviceObserverRef>(m_observers.Values);
			}
			for (int unit = 0; unit < 26; unit++)
			{
				if ((unitMask & (1u << unit)) == 0)
				{
					continue;
				}
				string drive = (char)('A' + unit) + ":\\";
				foreach (IDeviceObserverRef observer in observers)
				{
					if (wParam == DBT_DEVICEARRIVAL)
					{
						observer.UpdateDeviceInfo(deviceEvent.deviceAdded, drive, LabelOf(drive));
					}
					else
					{
						observer.UpdateDeviceInfo(deviceEvent.deviceRemoved, drive, " ");
					}
				}
			}
		}

		private static string LabelOf(string drive)
		{
			try
			{
				return new DriveInfo(drive).VolumeLabel + " (" + drive.Substring(0, 2) + ")";
			}
			catch (IOException)
			{
				return drive;
			}
			catch (UnauthorizedAccessException)
			{
				return drive;
			}
		}

		private static object CreateWindow()
		{
			HwndSourceParameters parameters = new HwndSourceParameters("CVirtualWndWrapper");
			parameters.WindowStyle = 0;
			parameters.Width = 0;
			parameters.Height = 0;
			HwndSource window = new HwndSource(parameters);
			window.AddHook(WndProc);
			return window;
		}

		private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (msg == WM_DEVICECHANGE)
			{
				OnDeviceChange(wParam.ToInt32(), lParam);
			}
			return IntPtr.Zero;
		}
	}
}
