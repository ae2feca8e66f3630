/*
 * Binding converter that maps a bool to Visibility: true gives Visible and false gives Hidden,
 * which keeps the element's layout space. A non-bool value throws on the cast, and ConvertBack
 * returns null.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Exporter.Converter
{
    class JALNOTIAChkConvertor : IValueConverter
    {
        public object Convert(object o, Type t, object param, System.Globalization.CultureInfo culture)
        {
            bool isChk = (bool)o;
            if (isChk)
                return Visibility.Visible;
            else
                return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
