/*
 * Maps a bool to a brush: true gives black and false gives transparent. Converting back is not
 * supported and always yields null.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;

namespace EditorDll.Converter
{
    // -------------------------------------------------------------------------
    // Line up effects between edited thumnail
    // -------------------------------------------------------------------------
    public class JALNOTIALineUpConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object o, Type t, object param, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or is not a bool, so the binding
            // source must supply a bool.
            bool isSelect = (bool)o;
            if (!isSelect)
            {
                return System.Windows.Media.Brushes.Transparent; 
            }
            else
            {
                return System.Windows.Media.Brushes.Black; 
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
