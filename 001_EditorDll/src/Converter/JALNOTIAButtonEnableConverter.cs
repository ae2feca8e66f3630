/*
 * Turns a bound string into a button's enabled state. Non-empty text gives true, and null or empty
 * text gives false. ConvertBack returns null, so the binding only works one way.
 */
using System;
using System.Windows.Data;

namespace EditorDll.Converter
{
    /// <summary>
    /// JALNOTIA 按钮 转换器（控制按钮是否可按：TJ或者Export按钮）
    /// </summary>
    public class JALNOTIAButtonEnableConverter : IValueConverter
    {
        /// <summary>
        /// Convert method
        /// </summary>
        public object Convert(object o, Type t, object param, System.Globalization.CultureInfo culture)
        {
            // A null value casts without error and reaches the false branch. A value that is not a
            // string throws InvalidCastException.
            string result = (string)o;
            if (string.IsNullOrEmpty(result))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Not Realize right now
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter
           , System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
