using System;
using System.Globalization;
using System.IO;

namespace OnimushaUICommon
{
	/// <summary>
	/// Help files: Help\&lt;culture&gt;\&lt;name&gt;.chm under the program folder, for the UI culture,
	/// its parent culture, then Help\&lt;name&gt;.chm.
	/// </summary>
	public static class HelpLoader
	{
		public static string GetHelpPath(string helpName)
		{
			return CurrentCultureManager.FindCultureFile("Help", helpName + ".chm");
		}
	}

	/// <summary>
	/// Files that come in one copy per UI language.
	/// </summary>
	public static class CurrentCultureManager
	{
		private const string COPYRIGHT_FILE = "Copyright.txt";

		/// <summary>
		/// The copyright text for the UI culture; empty when there is none.
		/// </summary>
		public static string GetCopyrightFilePath()
		{
			return FindCultureFile(string.Empty, COPYRIGHT_FILE);
		}

		/// <summary>
		/// folder\&lt;culture&gt;\file, folder\&lt;parent culture&gt;\file or folder\file under the program
		/// folder, the first that exists; empty when none does.
		/// </summary>
		internal static string FindCultureFile(string folder, string fileName)
		{
			string baseFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
			for (CultureInfo culture = UICommon.Localize.GetCultureInfo(); ; culture = culture.Parent)
			{
				string path = Path.Combine(Path.Combine(baseFolder, culture.Name), fileName);
				if (File.Exists(path))
				{
					return path;
				}
				if (culture.Equals(CultureInfo.InvariantCulture))
				{
					return string.Empty;
				}
			}
		}
	}
}
