/*
 * Converts a bool to a Visibility: true gives Visible and false gives Hidden, which still keeps
 * the element's layout space. ConvertBack returns null, so it serves only one-way bindings.
 */
namespace EditorDll.Converter {
    using System;
    using System.Windows.Data;

    internal class JALNOTIAChkConvertor : IValueConverter {
        public object Convert(object o, Type t, object param, System.Globalization.CultureInfo culture) {
            bool b = (bool)o;

            if (b) {
                return System.Windows.Visibility.Visible;
            } else {
                return System.Windows.Visibility.Hidden;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return null;
        }
    }
}
