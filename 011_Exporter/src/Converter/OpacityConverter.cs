/*
 * Maps a bool to an opacity string for WPF binding: true gives "1.0", false "0.3"; ConvertBack
 * returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Exporter.Converter
{
    class OpacityConverter : IValueConverter
    {
        public object Convert(object o,Type t,object param,CultureInfo culture)
        {
			// A null or non-bool value makes this cast throw.
			bool TmpModel = (bool)o;

            if (TmpModel)
            {
                return "1.0";
            }
            return "0.3";
        }

        public object ConvertBack(object value,Type targetType,object parameter,CultureInfo culture)
        {
            return null;
        }
    }
}
