/*
 * Supplies localized UI text. StringLoader reads string tables from .resources files in the
 * StringTables folder beside the executable, for the culture UICommon picks. StringLoaderConverter
 * lets a XAML binding look up a key through a bound loader instance. SetAuthoringLangType maps the
 * same culture to a disc language and passes it to the exporter wrapper.
 */
using System.Resources;
using System.Windows.Data;
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows;
using System.Text;
using ExporterWrapper;
using System.Windows.Interop;
using UICommon;

namespace Exporter
{
    internal class StringLoader
    {
        private ResourceManager myResourceManager = null;
        private CultureInfo myCultureInfo = null;

        public StringLoader()
        {
            // This is a file-based manager: the base name Exporter resolves to Exporter.resources
            // and its culture-specific variants in that folder, using the default resource set
            // type.
            myResourceManager = ResourceManager.CreateFileBasedResourceManager("Exporter",
                                                            AppDomain.CurrentDomain.BaseDirectory + @"StringTables",
                                                            null);
            myCultureInfo = UICommon.Localize.GetCultureInfo();
        }

        public string GetString(string param)
        {
            // A key that no table contains returns null rather than throwing.
            return (string)myResourceManager.GetString(param, myCultureInfo);
        }

        /// <summary>
        /// Returns the instance itself, so a binding can use the loader as its source value and
        /// pass it to StringLoaderConverter.
        /// </summary>
        public StringLoader GetStringLoader
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Starts from English, and UI languages without a case below also stay English. An
        /// exception from the culture lookup is swallowed and leaves English, so the wrapper call
        /// at the end always runs. Several UI languages share a disc language: FR_CN and FRENCH
        /// both give DiscLangTypeFRA, and AMERICA and ENGLISH both give DiscLangTypeENG.
        /// </summary>
        public void SetAuthoringLangType()
        {
            ExporterWrapper.DiscLangType type = ExporterWrapper.DiscLangType.DiscLangTypeENG;
            try
            {
                UICommon.LanguageType langType = UICommon.Localize.GetDiscLanguageType(myCultureInfo);
                switch (langType)
                {
                    case UICommon.LanguageType.op:                 type = ExporterWrapper.DiscLangType.op_DiscLangType                   ;break;
                    case UICommon.LanguageType.ENGLISH:              type = ExporterWrapper.DiscLangType.DiscLangTypeENG                ;break;
                    case UICommon.LanguageType.SPANISH:          type = ExporterWrapper.DiscLangType.DiscLangTypeESP            ;break;
                    case UICommon.LanguageType.NL_Netherlands:     type = ExporterWrapper.DiscLangType.DiscLangTypeNLD       ;break;
                    case UICommon.LanguageType.AMERICA:              type = ExporterWrapper.DiscLangType.DiscLangTypeENG                ;break;
                    case UICommon.LanguageType.FR_CN:              type = ExporterWrapper.DiscLangType.DiscLangTypeFRA                ;break;
                    case UICommon.LanguageType.GERMAN:            type = ExporterWrapper.DiscLangType.DiscLangTypeDEU              ;break;
                    case UICommon.LanguageType.ITALIAN:              type = ExporterWrapper.DiscLangType.DiscLangTypeITA                ;break;
                    case UICommon.LanguageType.ES_Zone:            type = ExporterWrapper.DiscLangType.DiscLangTypeESP              ;break;
                    case UICommon.LanguageType.SE_Sweden:          type = ExporterWrapper.DiscLangType.DiscLangTypeSWE            ;break;
                    case UICommon.LanguageType.FRENCH:           type = ExporterWrapper.DiscLangType.DiscLangTypeFRA             ;break;
                }
            }
            catch
            {
            }
            ExporterWrapper.CIDiscExporterWrapper.SetDiscLangType(type);
        }
    }

    public class StringLoaderConverter : IValueConverter
    {
        /// <summary>
        /// The bound value must be a StringLoader, and ConverterParameter must be the resource key.
        /// A non-string parameter raises ArgumentException, and any other bound value fails the
        /// cast.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string param = parameter as string;
            StringLoader d = (StringLoader)(value);
            if (param != null)
            {
                return d.GetString(param);
            }
            else
                throw new ArgumentException("parameter not a string");
        }

        /// <summary>
        /// The converter is one-way: pushing a value back always throws, so bindings that use it
        /// must be OneWay or OneTime.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
