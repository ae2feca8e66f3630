// A stand-in for the native engines' video-system detection; not the real thing.
// It reads the TV system from a DV stream's DIF header or an MPEG-2 sequence header.
using System.IO;

namespace ImporterEngine
{
	public enum VideoStandard
	{
		Unknown,
		Ntsc,
		Pal
	}

	public static class VideoProbe
	{
		/// <summary>DV data rate in bytes a second (SD DV, 25 Mbit/s video plus audio and subcode).</summary>
		public const long BytesPerSecond = 3600000;

		public static VideoStandard Standard(string file)
		{
			byte[] head = new byte[1024 * 1024];
			int length;
			try
			{
				using (FileStream stream = File.OpenRead(file))
				{
					length = stream.Read(head, 0, head.Length);
				}
			}
			catch (IOException)
			{
				return VideoStandard.Unknown;
			}
			// DV: the first DIF block is a header section (id 0x1F); bit 7 of byte 3 is DSF (1 = 625/50).
			if (length >= 4 && head[0] == 0x1F && head[1] == 0x07 && head[2] == 0x00)
			{
				return (head[3] & 0x80) != 0 ? VideoStandard.Pal : VideoStandard.Ntsc;
			}
			// MPEG-2: sequence header 00 00 01 B3, then 12 bits width and 12 bits height.
			for (int i = 0; i + 7 < length; i++)
			{
				if (head[i] == 0 && head[i + 1] == 0 && head[i + 2] == 1 && head[i + 3] == 0xB3)
				{
					int height = ((head[i + 5] & 0x0F) << 8) | head[i + 6];
					return height == 576 ? VideoStandard.Pal : height == 480 ? VideoStandard.Ntsc : VideoStandard.Unknown;
				}
			}
			return VideoStandard.Unknown;
		}
	}
}
