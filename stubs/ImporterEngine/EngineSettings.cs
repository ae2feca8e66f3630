// A stand-in for the native import engines (i.LINK/DV tape, analog input, DCF card, disc/HDD camcorder);
// not the real thing. Each source is a folder named in a setting (an environment variable).
using System;
using System.Collections.Generic;
using System.IO;

namespace ImporterEngine
{
	/// <summary>
	/// Where the stand-in finds its sources. Each setting is an environment variable:
	/// IMPORTER_TAPE_FOLDER (the tape in the i.LINK camcorder), IMPORTER_ANALOG_FOLDER (the analog input),
	/// IMPORTER_CARD_FOLDER (a camera/memory card; when unset the drive the caller names is read as a folder),
	/// IMPORTER_DISC_FOLDERS (disc drives / HDD camcorders, several separated by ';').
	/// </summary>
	public static class EngineSettings
	{
		public const string TapeFolderSetting = "IMPORTER_TAPE_FOLDER";
		public const string AnalogFolderSetting = "IMPORTER_ANALOG_FOLDER";
		public const string CardFolderSetting = "IMPORTER_CARD_FOLDER";
		public const string DiscFoldersSetting = "IMPORTER_DISC_FOLDERS";

		public static string TapeFolder
		{
			get { return Existing(Environment.GetEnvironmentVariable(TapeFolderSetting)); }
		}

		public static string AnalogFolder
		{
			get { return Existing(Environment.GetEnvironmentVariable(AnalogFolderSetting)); }
		}

		public static string CardFolder(string drive)
		{
			string card = Existing(Environment.GetEnvironmentVariable(CardFolderSetting));
			return card ?? Existing(drive);
		}

		public static List<string> DiscFolders
		{
			get
			{
				List<string> list = new List<string>();
				string value = Environment.GetEnvironmentVariable(DiscFoldersSetting);
				if (value != null)
				{
					foreach (string part in value.Split(';'))
					{
						if (Existing(part) != null)
						{
							list.Add(part);
						}
					}
				}
				return list;
			}
		}

		private static string Existing(string folder)
		{
			return (!string.IsNullOrEmpty(folder) && Directory.Exists(folder)) ? folder : null;
		}

		/// <summary>
		/// The files of a source folder, in name order, including sub-folders.
		/// </summary>
		public static List<string> FilesOf(string folder)
		{
			List<string> files = new List<string>();
			if (folder != null && Directory.Exists(folder))
			{
				files.AddRange(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
				files.Sort(StringComparer.OrdinalIgnoreCase);
			}
			return files;
		}
	}
}
