/*
 * Looks up localized UI strings in two file-based resource tables, Importer and Exporter, kept in
 * the StringTables folder of the application directory. It uses the culture returned by
 * Localize.GetCultureInfo. GetString tries the Importer table first and falls back to Exporter.
 * Building an instance also sets the exporter wrapper's disc authoring language to match that
 * culture.
 */
using System;
using System.Text;
using System.Resources;
using System.Globalization;

using UICommon;

namespace AutoMode
{
    class StringLoader
    {
        private string stringTableImporterFileName = "Importer";
        private string stringTableExporterFileName = "Exporter";
        private string stringTable = "StringTables";

        private ResourceManager myResourceImporter;
        private ResourceManager myResourceExporter;
        private CultureInfo myCultureInfo;

        public StringLoader()
        {
            // The folder is BaseDirectory with StringTables appended and no separator inserted; a
            // null usingResourceSet selects the default ResourceSet type.
            this.myResourceImporter = ResourceManager.CreateFileBasedResourceManager(
                this.stringTableImporterFileName,
                AppDomain.CurrentDomain.BaseDirectory + this.stringTable,
                null);

            this.myResourceExporter = ResourceManager.CreateFileBasedResourceManager(
                this.stringTableExporterFileName,
                AppDomain.CurrentDomain.BaseDirectory + this.stringTable,
                null);

            // Must be set before SetAuthoringLangType, which maps this same culture.
            this.myCultureInfo = Localize.GetCultureInfo();

            this.SetAuthoringLangType();
        }

        /// <summary>
        /// A null or empty Importer value falls through to Exporter, so a key found in both returns
        /// the Importer text. If neither table has the key, the result of the Exporter lookup, null
        /// for a missing key, is returned.
        /// </summary>
        public string GetString(string param)
        {
            string importerString = this.myResourceImporter.GetString(param, this.myCultureInfo);

            if (!string.IsNullOrEmpty(importerString))
            {
                return importerString;
            }
            string exporterString = this.myResourceExporter.GetString(param, this.myCultureInfo);

            return exporterString;
        }
        /// <summary>
        /// Returns the instance itself, giving bindings a property path that yields this object.
        /// </summary>
        public StringLoader GetStringLoader
        {
            get { return this; }
        }

        /// <summary>
        /// Starts from English, and AMERICA also maps to English. A language without a case, or an
        /// exception from Localize, keeps English. SetDiscLangType is called in every case, after
        /// the try block.
        /// </summary>
        public void SetAuthoringLangType()
        {
            ExporterWrapper.DiscLangType authoringLangType = ExporterWrapper.DiscLangType.DiscLangTypeENG;

            try
            {
                LanguageType culture = Localize.GetDiscLanguageType(myCultureInfo);

                switch (culture)
                {
                    case LanguageType.ENGLISH:
                        authoringLangType = ExporterWrapper.DiscLangType.DiscLangTypeENG;
                        break;
                    case LanguageType.GERMAN:
                        authoringLangType = ExporterWrapper.DiscLangType.DiscLangTypeDEU;
                        break;
                    case LanguageType.FRENCH:
                        authoringLangType = ExporterWrapper.DiscLangType.DiscLangTypeFRA;
                        break;
                    case LanguageType.ITALIAN:
                        authoringLangType = ExporterWrapper.DiscLangType.DiscLangTypeITA;
                        break;
                    case LanguageType.SPANISH:
                        authoringLangType = ExporterWrapper.DiscLangType.DiscLangTypeESP;
                        break;
                    case LanguageType.RUSSIAN:
                        authoringLangType = ExporterWrapper.DiscLangType.DiscLangTypeRUS;
                        break;
                    case LanguageType.CHINESE_SIMPLE:
                        authoringLangType = ExporterWrapper.DiscLangType.DiscLangTypeCHS;
                        break;
                    case LanguageType.CHINESE_TRADITIONAL:
                        authoringLangType = ExporterWrapper.DiscLangType.DiscLangTypeCHT;
                        break;
                    case LanguageType.KOREAN:
                        authoringLangType = ExporterWrapper.DiscLangType.DiscLangTypeKOR;
                        break;
                    case LanguageType.JAPANESE:
                        authoringLangType = ExporterWrapper.DiscLangType.DiscLangTypeJPN;
                        break;
                    case LanguageType.AMERICA:
                        authoringLangType = ExporterWrapper.DiscLangType.DiscLangTypeENG;
                        break;
                }
            }
            catch 
            {

            }

            ExporterWrapper.CIDiscExporterWrapper.SetDiscLangType(authoringLangType);
        }
    }
}
