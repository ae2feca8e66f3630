using System;

namespace OnimushaUICommon
{
	/// <summary>
	/// What the size estimate of an AutoMode job starts from.
	/// </summary>
	public struct ParameterInput
	{
		public bool isNeedConvert;
		public uint durationSec;
		public ulong estimatedSize;
		public ulong totalCapacity;

		/// <param name="isNeedConvert">the source's video system differs from the disc's</param>
		/// <param name="durationSec">length of the material in seconds</param>
		/// <param name="estimatedSize">the authoring server's estimate of the disc image</param>
		/// <param name="totalCapacity">bytes of the material chosen on a disc or HDD</param>
		public ParameterInput(bool isNeedConvert, uint durationSec, ulong estimatedSize, ulong totalCapacity)
		{
			this.isNeedConvert = isNeedConvert;
			this.durationSec = durationSec;
			this.estimatedSize = estimatedSize;
			this.totalCapacity = totalCapacity;
		}
	}

	/// <summary>
	/// Hard disk space an AutoMode job needs: the imported material, the converted material
	/// (when the video system changes) and the disc image.
	/// </summary>
	public class DiscSizeEstimate
	{
		public enum ImportFrom
		{
			iFrom_Camera,
			Analog,
			iLinkDV,
			iLinkHDV,
			iLinkDVCPROHD,
			iLinkTranscoded,
			DVD,
			BD,
			BDWhite,
			DVDRAM,
			NoDisc
		}

		public enum ConvertTo
		{
			DVD,
			DVD_VR,
			BDAV,
			HDMV,
			BDJ
		}

		// Recording rates in bytes per second: DV 25 Mbit/s video plus audio (about 13 GB an
		// hour), HDV 25 Mbit/s transport stream, DVCPRO HD 100 Mbit/s, analog and transcoded
		// captures as DVD-rate MPEG-2 (10 Mbit/s), BD conversions at the AVCHD top rate (24 Mbit/s).
		private const ulong DV_RATE = 3600000;
		private const ulong HDV_RATE = 3125000;
		private const ulong DVCPROHD_RATE = 12500000;
		private const ulong MPEG2_DVD_RATE = 1250000;
		private const ulong BD_RATE = 3000000;
		// Placeholder: the authoring server's smallest work area is not in the tree.
		private const ulong MIN_AUTHORING_SERVER_HDD_SIZE = 1024UL * 1024 * 1024;

		private ImportFrom m_from;
		private ConvertTo m_to;

		public DiscSizeEstimate(ImportFrom from, ConvertTo to)
		{
			m_from = from;
			m_to = to;
		}

		/// <summary>
		/// Space the authoring server needs at least, whatever the material.
		/// </summary>
		public static ulong GetMinAuthoringServerHddSize()
		{
			return MIN_AUTHORING_SERVER_HDD_SIZE;
		}

		/// <summary>
		/// Space of the material once imported: captures at their recording rate, disc and HDD
		/// material at its own size.
		/// </summary>
		public ulong GetImportSize(ref ParameterInput input)
		{
			switch (m_from)
			{
				case ImportFrom.iLinkDV:
					return DV_RATE * input.durationSec;
				case ImportFrom.iLinkHDV:
					return HDV_RATE * input.durationSec;
				case ImportFrom.iLinkDVCPROHD:
					return DVCPROHD_RATE * input.durationSec;
				case ImportFrom.Analog:
				case ImportFrom.iLinkTranscoded:
					return MPEG2_DVD_RATE * input.durationSec;
				default:
					return input.totalCapacity;
			}
		}

		/// <summary>
		/// Space of the material converted to the disc's video system; none when no conversion is needed.
		/// </summary>
		public ulong GetConvertSize(ref ParameterInput input)
		{
			if (!input.isNeedConvert)
			{
				return 0;
			}
			ulong rate = (m_to == ConvertTo.DVD || m_to == ConvertTo.DVD_VR) ? MPEG2_DVD_RATE : BD_RATE;
			return rate * input.durationSec;
		}

		/// <summary>
		/// Space of the disc image: the authoring server's estimate.
		/// </summary>
		public ulong GetEstSize(ref ParameterInput input)
		{
			return input.estimatedSize;
		}
	}
}
