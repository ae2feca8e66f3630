/*
 * Multi-binding converter that returns the double in values[0] minus the Top of each Thickness in
 * values[1] and values[2]. ConvertBack splits a string on spaces.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Exporter.Converter
{
    class MovieHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double de=(double)values[0];
            double top,bottom;

            Thickness t=(Thickness)values[1];
            top=t.Top;
            bottom=((Thickness)values[2]).Top;
            // Example: 300 with tops 10 and 5 gives 285. Each value must already be of the cast
            // type, or the cast throws.
            return de-=top+bottom;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            string text = (string)value;
            string[] strings;
            strings = text.Split(' ');
            return strings;

        }
    }
}
