using ImporterEngine;

namespace ImporterWrapper
{
	/// <summary>
	/// The engine's video standard as the importers report it.
	/// </summary>
	internal static class DvProbe
	{
		internal const long BytesPerSecond = VideoProbe.BytesPerSecond;

		internal static videoSystem VideoSystemOf(string file)
		{
			switch (VideoProbe.Standard(file))
			{
				case VideoStandard.Ntsc:
					return videoSystem.VideoSystem_NTSC;
				case VideoStandard.Pal:
					return videoSystem.VideoSystem_PAL;
				default:
					return videoSystem.VideoSystem_Invalid;
			}
		}
	}
}
