using System;

namespace OnimushaUICommon
{
	/// <summary>
	/// Checks of the companion software and hardware the programs work with.
	/// </summary>
	public static class OnimushaOptions
	{
		/// <summary>
		/// Oldest editor version that shows the disc menus the programs make correctly (the
		/// version 004's TemujinGenerator names in its registry path).
		/// </summary>
		private static readonly Version MIN_CTDE_VERSION = new Version(3, 0);
		// Placeholder: the video management software's registry key and oldest supported version
		// are not in the tree.
		private const string VMS_PATH = @"Software\Sony Corporation\VMStory";
		private static readonly Version MIN_VMS_VERSION = new Version(1, 0);
		private const string JAVA_PATH = @"SOFTWARE\JavaSoft\Java Runtime Environment";
		private const string CURRENT_VERSION = "CurrentVersion";

		/// <summary>
		/// True when the installed editor is new enough (or its version can not be read).
		/// </summary>
		public static bool CheckCtdeVersion()
		{
			return IsAtLeast(Regedit.Read(CtdeSetOptions.CTDE_PATH, CtdeSetOptions.CTDE_VERSION), MIN_CTDE_VERSION);
		}

		/// <summary>
		/// False only when an older video management software is installed.
		/// </summary>
		public static bool CheckVmsVersion()
		{
			return IsAtLeast(Regedit.Read(VMS_PATH, CURRENT_VERSION), MIN_VMS_VERSION);
		}

		/// <summary>
		/// Whether the hardware encoder board is in the PC (asked of the export engine).
		/// </summary>
		public static bool IsTsubakiBoardInstalled()
		{
			return ExporterWrapper.IExporterUtilityToolWrapper.HasTsubakiBoardInstalled();
		}

		/// <summary>
		/// Whether the hardware encoder board is free for this program (asked of the export engine).
		/// </summary>
		public static bool IsTsubakiBoardFree()
		{
			return ExporterWrapper.IExporterUtilityToolWrapper.IsTsubakiBoardFree();
		}

		/// <summary>
		/// Whether a Java runtime (needed to author BD-J discs) is installed.
		/// </summary>
		public static bool IsJavaExists()
		{
			return !string.IsNullOrEmpty(Regedit.Read(JAVA_PATH, CURRENT_VERSION));
		}

		private static bool IsAtLeast(string text, Version minimum)
		{
			Version version;
			if (string.IsNullOrEmpty(text) || !Version.TryParse(text, out version))
			{
				return true;
			}
			return version >= minimum;
		}
	}
}
