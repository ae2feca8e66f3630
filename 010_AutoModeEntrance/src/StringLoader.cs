/*
 * Looks up localized text by key from two file-based resource tables in the StringTables folder
 * under the application base directory. The Importer table is tried first, with Exporter as the
 * fallback, and the culture is fixed once, at construction.
 */
using System;
using System.Windows.Resources;
using System.Windows.Controls;
using System.Windows;
using System.Text;
using System.Resources;
using System.Globalization;

using UICommon;

namespace AutoModeEntrance
{
    class StringLoader
    {
        ResourceManager importerResourceManager;
        CultureInfo myCultureInfo;


        //Exporter
        ResourceManager exporterResourceManager;
        public StringLoader()
        {
            importerResourceManager = ResourceManager.CreateFileBasedResourceManager("Importer", AppDomain.CurrentDomain.BaseDirectory + "StringTables", null);
            exporterResourceManager = ResourceManager.CreateFileBasedResourceManager("Exporter", AppDomain.CurrentDomain.BaseDirectory + "StringTables", null);

            myCultureInfo = Localize.GetCultureInfo();

        }

        // 文字を呼び出すコード
        public string GetString(string param)
        {
            // A missing key and an empty entry both trigger the fallback; if the Exporter table
            // also lacks the key, null is returned.
            string itemString = importerResourceManager.GetString(param, myCultureInfo);
            if (string.IsNullOrEmpty(itemString))
            {
                itemString = exporterResourceManager.GetString(param, myCultureInfo);
            }

            return itemString;
        }

        /// <summary>
        /// Exposes the instance itself as a property.
        /// </summary>
        public StringLoader GetStringLoader
        {
            get { return this; }
        }

    }
}
