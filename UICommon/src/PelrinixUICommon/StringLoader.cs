using System;
using System.Globalization;
using System.Resources;

namespace PelrinixUICommon
{
	/// <summary>
	/// Reads UI strings from the string tables in StringTables\ under the program folder:
	/// Importer first, then Exporter.
	/// </summary>
	public class StringLoader
	{
		private ResourceManager m_importer;
		private ResourceManager m_exporter;
		private CultureInfo m_culture;

		public StringLoader()
		{
			string folder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StringTables");
			m_importer = ResourceManager.CreateFileBasedResourceManager("Importer", folder, null);
			m_exporter = ResourceManager.CreateFileBasedResourceManager("Exporter", folder, null);
			m_culture = UICommon.Localize.GetCultureInfo();
		}

		public string GetString(string key)
		{
			string value = m_importer.GetString(key, m_culture);
			if (string.IsNullOrEmpty(value))
			{
				value = m_exporter.GetString(key, m_culture);
			}
			return value;
		}
	}
}
