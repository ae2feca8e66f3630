/*
 * Multi-binding converter that returns the double in values[0] minus the Top of the Thickness in
 * values[1], the Top of the Thickness in values[2] and the double in values[3]. ConvertBack splits
 * a string on spaces.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Exporter.Converter
{
    class ImageHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double de = (double)values[0];
            double top, bottom,h;

            Thickness t = (Thickness)values[1];
            top = t.Top;
            bottom = ((Thickness)values[2]).Top;
            h = (double)values[3];
            // Example: height 300, tops 10 and 5, and value 20 give 265.
            return de -= top + bottom + h;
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
