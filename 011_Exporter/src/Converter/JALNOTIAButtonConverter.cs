/*
 * Two one-way WPF converters for a button: one maps a bool to Visible or Hidden, the other enables
 * the button only when a string has text.
 */
using System;

namespace Exporter.Converter
{

    public class JALNOTIAButtonConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object o, Type t, object param, System.Globalization.CultureInfo culture)
        {
            // A null or non-bool value throws here; Hidden, unlike Collapsed, keeps the button's
            // layout space.
            bool b = (bool)o;
            if (b == true)
                return System.Windows.Visibility.Visible;
            else
                return System.Windows.Visibility.Hidden;
        }
        /// <summary>
        /// Two-way binding gets null back; these converters are meant for one-way use.
        /// </summary>
        public object ConvertBack(object value,
            Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {

            return null;
        }
    }
    public class JALNOTIAButtonEnableConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object o, Type t, object param, System.Globalization.CultureInfo culture)
        {
            // A null value passes the string cast and gives false, like an empty string; any
            // non-string value throws.
            string b = (string)o;
            if (string.IsNullOrEmpty(b))
            {
                return false;
            }
            else
                return true;
        }
        public object ConvertBack(object value,
            Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {

            return null;
        }
    }


}
