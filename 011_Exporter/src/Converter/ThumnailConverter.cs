/*
 * Multi-binding converter that picks a thumbnail image. If the first value is a path to a file
 * that exists, it loads that file as a BitmapImage; otherwise it returns the second value as a
 * BitmapSource. ConvertBack splits a string on spaces.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.IO;
using System.Windows.Media.Imaging;

namespace Exporter.Converter
{
    public class ThumnailConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string iconPath = string.Empty;
            bool ifHaveIcon = false;

            // A null or unset first binding leaves ifHaveIcon false, so the fallback image in
            // values[1] is used.
            if (values[0] != null && values[0] != DependencyProperty.UnsetValue)
            {
                if (File.Exists(values[0].ToString()))
                {
                    iconPath = values[0].ToString();
                    ifHaveIcon = true;
                }
                else
                {
                    ifHaveIcon = false;
                }
            }

            if (ifHaveIcon)
            {
                Uri iconUrl = new Uri(iconPath);
                BitmapImage iconBit = new BitmapImage(iconUrl);
                return iconBit;
            }

            // Reached for null, unset or nonexistent paths. A null values[1] passes through as
            // null; any other value that is not a BitmapSource throws on the cast.
            return (BitmapSource)values[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            string sValue = (string)value;
            string[] retValues;
            retValues = sValue.Split(' ');
            return retValues;
        }

        #endregion
    }
}
