// A stand-in for the native engines' video-system detection; not the real thing.
// It reads the TV system from a DV stream's DIF header, an MPEG-2 sequence header or a transport stream's time stamps,
// and tells an AVCHD (H.264) stream and an MPEG-2 stream's picture height.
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
			byte[] head = Head(file);
			// DV: the first DIF block is a header section (id 0x1F); bit 7 of byte 3 is DSF (1 = 625/50).
			if (head.Length >= 4 && head[0] == 0x1F && head[1] == 0x07 && head[2] == 0x00)
			{
				return (head[3] & 0x80) != 0 ? VideoStandard.Pal : VideoStandard.Ntsc;
			}
			// MPEG-2: sequence header 00 00 01 B3, then 12 bits width and 12 bits height.
			int height = Mpeg2Height(head);
			if (height == 576 || height == 480)
			{
				return height == 576 ? VideoStandard.Pal : VideoStandard.Ntsc;
			}
			// AVCHD and HDV (H.264 or HD MPEG-2 in a transport stream): the time stamps (90 kHz) of two
			// video PES headers (00 00 01 E0) lie whole frames apart, 3003 ticks at 29.97 frames a second, 3600 at 25.
			long first = -1;
			for (int i = 0; i + 13 < head.Length; i++)
			{
				if (head[i] == 0 && head[i + 1] == 0 && head[i + 2] == 1 && head[i + 3] == 0xE0 && (head[i + 7] & 0x80) != 0)
				{
					long pts = ((long)(head[i + 9] & 0x0E) << 29) | ((long)head[i + 10] << 22) | ((long)(head[i + 11] & 0xFE) << 14) | ((long)head[i + 12] << 7) | ((long)head[i + 13] >> 1);
					if (first >= 0 && pts != first)
					{
						long step = System.Math.Abs(pts - first);
						return step % 3003 == 0 ? VideoStandard.Ntsc : step % 3600 == 0 ? VideoStandard.Pal : VideoStandard.Unknown;
					}
					first = pts;
				}
			}
			return VideoStandard.Unknown;
		}

		/// <summary>
		/// An AVCHD (H.264) stream: its first sequence start code is an H.264 sequence parameter set
		/// (00 00 01, NAL type 7), not an MPEG-2 sequence header.
		/// </summary>
		public static bool IsAvc(string file)
		{
			byte[] head = Head(file);
			int i = SequenceStart(head);
			return i >= 0 && head[i + 3] != 0xB3;
		}

		/// <summary>
		/// The picture height in an MPEG-2 stream's sequence header; 0 for other streams.
		/// </summary>
		public static int Mpeg2Height(string file)
		{
			return Mpeg2Height(Head(file));
		}

		private static int Mpeg2Height(byte[] head)
		{
			int i = SequenceStart(head);
			return (i >= 0 && head[i + 3] == 0xB3) ? ((head[i + 5] & 0x0F) << 8) | head[i + 6] : 0;
		}

		private static int SequenceStart(byte[] head)
		{
			for (int i = 0; i + 7 < head.Length; i++)
			{
				if (head[i] == 0 && head[i + 1] == 0 && head[i + 2] == 1 && (head[i + 3] == 0xB3 || (head[i + 3] & 0x9F) == 0x07))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// The first megabyte of the file; empty when it cannot be read.
		/// </summary>
		private static byte[] Head(string file)
		{
			byte[] head = new byte[1024 * 1024];
			int length = 0;
			try
			{
				using (FileStream stream = File.OpenRead(file))
				{
					length = stream.Read(head, 0, head.Length);
				}
			}
			catch (IOException)
			{
			}
			System.Array.Resize(ref head, length);
			return head;
		}
	}
}
