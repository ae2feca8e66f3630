using System;
using System.IO;

namespace OnimushaUICommon
{
	/// <summary>
	/// Where the disc authoring editor (CtDE) is installed, as its installer records it:
	/// HKLM Software\Sony Corporation\Click to DVD 2 CurrentVersion, then that version's General key.
	/// </summary>
	public static class CtdeSetOptions
	{
		internal const string CTDE_PATH = @"Software\Sony Corporation\Click to DVD 2";
		internal const string CTDE_VERSION = "CurrentVersion";
		private const string CTDE_GENERAL = "General";
		private const string CTDE_APP_PATH = "AutoAppPath";
		private const string CTDE_WORK_FOLDER = "WorkFolder";

		/// <summary>
		/// True when the editor's program file named in the registry exists.
		/// </summary>
		public static bool HasInstallCtde()
		{
			string path = ReadGeneral(CTDE_APP_PATH);
			return !string.IsNullOrEmpty(path) && File.Exists(path);
		}

		/// <summary>
		/// The editor's program file; left as it is when the registry holds none.
		/// </summary>
		public static void GetCtdeAppPath(ref string path)
		{
			string value = ReadGeneral(CTDE_APP_PATH);
			if (value != null)
			{
				path = value;
			}
		}

		/// <summary>
		/// The editor's work folder; left as it is when the registry holds none.
		/// </summary>
		public static void GetCtdeWorkFolder(ref string folder)
		{
			string value = ReadGeneral(CTDE_WORK_FOLDER);
			if (value != null)
			{
				folder = value;
			}
		}

		private static string ReadGeneral(string name)
		{
			string version = Regedit.Read(CTDE_PATH, CTDE_VERSION);
			if (string.IsNullOrEmpty(version))
			{
				return null;
			}
			return Regedit.Read(CTDE_PATH + "\\" + version + "\\" + CTDE_GENERAL, name);
		}
	}
}
