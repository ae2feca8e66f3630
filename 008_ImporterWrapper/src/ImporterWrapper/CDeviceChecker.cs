using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ImporterEngine;

namespace ImporterWrapper
{
	/// <summary>
	/// A device-check wrapper that converts text for native calls.
	/// </summary>
	public class CDeviceChecker
	{
		public CDeviceChecker()
		{
		}

		/// <summary>
		/// What is behind a volume (AutoPlay hands the volume over): the tape camcorder (i.LINK), a card or
		/// still camera (DCF), an HDD camcorder, a disc, or a device the importers cannot take.
		/// </summary>
		public deviceType CheckDeviceType(string volume)
		{
			switch (DiscReader.Classify(volume))
			{
				case MediaKind.Tape:
					return deviceType.checkIlink;
				case MediaKind.Card:
					return deviceType.checkDcf;
				case MediaKind.HardDisk:
				case MediaKind.Avchd:
					return deviceType.HddCam;
				case MediaKind.DvdVideo:
				case MediaKind.DvdVr:
					return deviceType.DEVTYPE_DVD_PLAYER;
				case MediaKind.Bdmv:
				case MediaKind.BdJava:
				case MediaKind.Bdav:
					return deviceType.DEVTYPE_BD_PLAYER;
				default:
					return deviceType.HddNoSupport;
			}
		}

		/// <summary>
		/// Returns null on ArgumentException. The returned memory is freed by the caller.
		/// </summary>
		private unsafe ushort* GetUnmanagedString(string s)
		{
			ushort* result = null;
			try
			{
				result = (ushort*)(void*)Marshal.StringToHGlobalAuto(s);
			}
			catch (ArgumentException)
			{
			}
			return result;
		}
	}
}
