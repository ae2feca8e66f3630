// A stand-in for the native disc / HDD-camcorder reader and the device checker; not the real thing.
// A disc drive or camcorder is a folder (see EngineSettings); its kind is read from the folder layout.
using System;
using System.Collections.Generic;
using System.IO;

namespace ImporterEngine
{
	public enum MediaKind
	{
		NoMedia,
		Empty,
		DvdVideo,
		DvdVr,
		Bdmv,
		BdJava,
		Bdav,
		Avchd,
		HardDisk,
		Card,
		Tape,
		Other
	}

	public static class DiscReader
	{
		private static readonly string[] VideoExtensions = { ".mts", ".m2ts", ".m2t", ".mpg", ".mpeg", ".vob", ".vro", ".mod", ".tod", ".avi", ".dv", ".mp4", ".wmv" };
		private static readonly string[] StillExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".tif", ".tiff" };

		/// <summary>
		/// VIDEO_TS → DVD-Video, DVD_RTAV → DVD-VR, BDMV with BDJO → BD-J, BDMV → BDMV, BDAV → BDAV,
		/// AVCHD or PRIVATE\AVCHD → AVCHD, DCIM → card, MP_ROOT/MP_ROOT-like HDD layout → hard disk.
		/// </summary>
		public static MediaKind Classify(string folder)
		{
			if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
			{
				return MediaKind.NoMedia;
			}
			if (string.Equals(Path.GetFullPath(folder).TrimEnd('\\', '/'), (EngineSettings.TapeFolder ?? "\0").TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase))
			{
				return MediaKind.Tape;
			}
			if (Has(folder, "VIDEO_TS")) return MediaKind.DvdVideo;
			if (Has(folder, "DVD_RTAV")) return MediaKind.DvdVr;
			if (Has(folder, "BDMV")) return Has(Path.Combine(folder, "BDMV"), "BDJO") ? MediaKind.BdJava : MediaKind.Bdmv;
			if (Has(folder, "BDAV")) return MediaKind.Bdav;
			if (Has(folder, "AVCHD") || Has(Path.Combine(folder, "PRIVATE"), "AVCHD")) return MediaKind.Avchd;
			if (Has(folder, "MP_ROOT") || Has(folder, "MPEG") || Has(folder, "SD_VIDEO")) return MediaKind.HardDisk;
			if (Has(folder, "DCIM")) return MediaKind.Card;
			if (Directory.GetFileSystemEntries(folder).Length == 0) return MediaKind.Empty;
			return MediaKind.Other;
		}

		/// <summary>
		/// The contents of a source as the importers number them: its videos, then its stills.
		/// </summary>
		public static List<string> Contents(string folder)
		{
			List<string> contents = Videos(folder);
			contents.AddRange(Stills(folder));
			return contents;
		}

		public static bool IsStill(string file)
		{
			return Array.IndexOf(StillExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0;
		}

		public static List<string> Videos(string folder)
		{
			return Filter(folder, VideoExtensions);
		}

		public static List<string> Stills(string folder)
		{
			return Filter(folder, StillExtensions);
		}

		private static List<string> Filter(string folder, string[] extensions)
		{
			List<string> result = new List<string>();
			foreach (string file in EngineSettings.FilesOf(folder))
			{
				if (Array.IndexOf(extensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
				{
					result.Add(file);
				}
			}
			return result;
		}

		private static bool Has(string folder, string sub)
		{
			return Directory.Exists(Path.Combine(folder, sub));
		}
	}

	/// <summary>
	/// Stand-in for the maker's hardware check. The stand-in cannot confirm the maker's hardware, so it refuses.
	/// </summary>
	public static class HardwareCheck
	{
		public static bool Check(bool showMessage)
		{
			return false;
		}
	}
}
