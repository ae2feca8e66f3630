using System;
using System.Globalization;

namespace UICommon
{
	/// <summary>
	/// Language of the disc menus, worked out from the UI culture.
	/// </summary>
	public enum LanguageType
	{
		op,
		JAPANESE,
		ENGLISH,
		AMERICA,
		FRENCH,
		FR_CN,
		GERMAN,
		ITALIAN,
		SPANISH,
		ES_Zone,
		NL_Netherlands,
		SE_Sweden,
		RUSSIAN,
		CHINESE_SIMPLE,
		CHINESE_TRADITIONAL,
		KOREAN
	}

	public static class Localize
	{
		/// <summary>
		/// The culture the UI is shown in (the user's UI language).
		/// </summary>
		public static CultureInfo GetCultureInfo()
		{
			return CultureInfo.CurrentUICulture;
		}

		/// <summary>
		/// Disc menu language for a culture; a language with no disc menu set gives op.
		/// </summary>
		public static LanguageType GetDiscLanguageType(CultureInfo culture)
		{
			string name = culture.Name;
			switch (culture.TwoLetterISOLanguageName)
			{
				case "ja": return LanguageType.JAPANESE;
				case "en": return name == "en-US" ? LanguageType.AMERICA : LanguageType.ENGLISH;
				case "fr": return name == "fr-CA" ? LanguageType.FR_CN : LanguageType.FRENCH;
				case "de": return LanguageType.GERMAN;
				case "it": return LanguageType.ITALIAN;
				case "es": return name == "es-ES" ? LanguageType.SPANISH : LanguageType.ES_Zone;
				case "nl": return LanguageType.NL_Netherlands;
				case "sv": return LanguageType.SE_Sweden;
				case "ru": return LanguageType.RUSSIAN;
				case "ko": return LanguageType.KOREAN;
				case "zh":
					return (name == "zh-TW" || name == "zh-HK" || name == "zh-MO" || name == "zh-Hant")
						? LanguageType.CHINESE_TRADITIONAL : LanguageType.CHINESE_SIMPLE;
				default: return LanguageType.op;
			}
		}
	}
}
