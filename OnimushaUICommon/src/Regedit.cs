using System;
using Microsoft.Win32;

namespace OnimushaUICommon
{
	/// <summary>
	/// The Windows registry as the programs use it: settings are written under HKEY_CURRENT_USER,
	/// read from HKEY_CURRENT_USER and, where the user has none, from HKEY_LOCAL_MACHINE (the
	/// installer's defaults). Paths are key paths below the root ("Software\...").
	/// </summary>
	public static class Regedit
	{
		/// <summary>
		/// Value as text (a DWORD as its decimal number), or null when the value is absent.
		/// </summary>
		public static string Read(string path, string name)
		{
			string value = ReadCurrentUser(path, name);
			if (value == null)
			{
				value = ReadFrom(Registry.LocalMachine, path, name);
			}
			return value;
		}

		/// <summary>
		/// Value under HKEY_CURRENT_USER only, or null.
		/// </summary>
		public static string ReadCurrentUser(string path, string name)
		{
			return ReadFrom(Registry.CurrentUser, path, name);
		}

		public static bool Write(string path, string name, string value)
		{
			return WriteValue(path, name, value, RegistryValueKind.String);
		}

		public static bool Write(string path, string name, int value)
		{
			return WriteValue(path, name, value, RegistryValueKind.DWord);
		}

		/// <summary>
		/// Whether the value exists under root "hkcu" or "hklm" (any other root: either of them).
		/// </summary>
		public static bool IsRegisterItemExist(string root, string path, string name)
		{
			switch ((root ?? string.Empty).ToLowerInvariant())
			{
				case "hkcu":
					return ReadFrom(Registry.CurrentUser, path, name) != null;
				case "hklm":
					return ReadFrom(Registry.LocalMachine, path, name) != null;
				default:
					return Read(path, name) != null;
			}
		}

		private static string ReadFrom(RegistryKey root, string path, string name)
		{
			try
			{
				using (RegistryKey key = root.OpenSubKey(path))
				{
					if (key == null)
					{
						return null;
					}
					object value = key.GetValue(name);
					return value == null ? null : value.ToString();
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static bool WriteValue(string path, string name, object value, RegistryValueKind kind)
		{
			try
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
				{
					key.SetValue(name, value, kind);
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
