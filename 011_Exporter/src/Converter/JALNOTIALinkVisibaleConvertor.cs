using System;
using System.Windows.Data;
using System.Windows;

namespace Exporter.Converter
{
    class JALNOTIALinkVisibaleConvertor : IValueConverter
    {
        public object Convert(object o, Type t, object param, System.Globalization.CultureInfo culture)
        {
            // Inverse of JALNOTIAChkConvertor: true hides, false shows. Needs a bool, and Hidden still
            // reserves layout space.
            bool isChk = (bool)o;
            if (isChk)
                return Visibility.Hidden;
            else
                return Visibility.Visible;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
