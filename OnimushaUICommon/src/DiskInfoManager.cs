using System;
using System.IO;
using System.Runtime.InteropServices;

namespace OnimushaUICommon
{
	/// <summary>
	/// Free space, size texts and the default folders and video system of the PC.
	/// </summary>
	public static class DiskInfoManager
	{
		/// <summary>
		/// Video system numbers as stored in the registry (VideoMode).
		/// </summary>
		public enum OutputTypeNumberDef
		{
			NTSC = 0,
			PAL = 1
		}

		private const double KB = 1024;
		private const double MB = 1024 * 1024;
		private const double GB = 1024 * 1024 * 1024;
		private const string REGION_CONFIG_FILE = "settings.xml";
		private const string XP_ENVIROMENT_VARIALBLE_PUBLIC = "ALLUSERSPROFILE";
		private const string VISTA_ENVIROMENT_VARIALBLE_PUBLIC = "PUBLIC";
		private const string SONY_COROPRATION_INFOMATION = @"\Sony Corporation\PELVOVAN VP Common\ConvertedFiles";

		/// <summary>
		/// Where intermediate files go when no folder is set: the intermediate-file folder under the
		/// public folder (PUBLIC, on XP ALLUSERSPROFILE), created; the first fixed drive's root only
		/// when that folder cannot be made.
		/// </summary>
		public static void GetMiddleFilesFirstPath(ref string path)
		{
			string publicFolder = Environment.GetEnvironmentVariable(VISTA_ENVIROMENT_VARIALBLE_PUBLIC) ?? Environment.GetEnvironmentVariable(XP_ENVIROMENT_VARIALBLE_PUBLIC);
			try
			{
				if (publicFolder != null)
				{
					Directory.CreateDirectory(publicFolder + SONY_COROPRATION_INFOMATION);
					path = publicFolder + SONY_COROPRATION_INFOMATION;
					return;
				}
			}
			catch (Exception)
			{
			}
			foreach (DriveInfo drive in DriveInfo.GetDrives())
			{
				if (drive.DriveType == DriveType.Fixed && drive.IsReady)
				{
					path = drive.RootDirectory.FullName;
					return;
				}
			}
		}

		/// <summary>
		/// The PC's video system from the region settings file beside the program: 1 = NTSC, 0 = PAL.
		/// </summary>
		public static int GetVideoTypeFromXml()
		{
			weltevia.RegionConfig config = new weltevia.RegionConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, REGION_CONFIG_FILE));
			return (int)config.GetVideoFormat();
		}

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, ref long lpFreeBytesAvailable, ref long lpTotalNumberOfBytes, ref long lpTotalNumberOfFreeBytes);

		public static bool IsUNCPath(string path)
		{
			return path != null && path.StartsWith(@"\\");
		}

		/// <summary>
		/// Bytes as GB for display, cut to one decimal (never more than there is).
		/// </summary>
		public static double DiskSpaceFormatGBForUI(double bytes)
		{
			return Math.Truncate(bytes / GB * 10) / 10;
		}

		/// <summary>
		/// Bytes as a rounded number and its unit (KB, MB or GB, the first unit that keeps the
		/// number at 1000 or under; over 100 without decimals, else one decimal).
		/// </summary>
		public static void DiskSpaceFormatConvert_Round(double bytes, ref string number, ref string unit)
		{
			double value;
			if (Math.Truncate(bytes / KB) <= 1000)
			{
				value = bytes / KB;
				unit = "KB";
			}
			else if (Math.Truncate(bytes / MB) <= 1000)
			{
				value = bytes / MB;
				unit = "MB";
			}
			else
			{
				value = bytes / GB;
				unit = "GB";
			}
			number = (Math.Round(value, 1) > 100 ? Math.Round(value, 0) : Math.Round(value, 1)).ToString();
		}

		/// <summary>
		/// Seconds as whole minutes, a started minute counting as one.
		/// </summary>
		public static long SecondsToMinutesRoundedUp(long seconds)
		{
			return (seconds + 59) / 60;
		}
	}
}
