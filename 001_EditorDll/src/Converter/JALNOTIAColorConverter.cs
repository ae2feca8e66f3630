/*
 * Converts a bool to a frame brush: true gives JALNOTIADivisionFrame.sFrameActiveBrush and false
 * gives sFrameUnActiveBrush, so every bound element shares those static brushes. A value that is
 * not a bool makes the cast throw. ConvertBack returns null, so bindings must be one-way.
 */
namespace EditorDll.Converter {
    using System;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows;

    internal class JALNOTIAColorConverter : IValueConverter {
        /// <summary>
        /// Change bool to brush
        /// </summary>
        /// <param name="o">parameter must be bool</param>
        /// <returns>Brush</returns>
        public object Convert(object o, Type t, object param, System.Globalization.CultureInfo culture) {
            bool b = (bool)o;

            if (b) {
                return JALNOTIADivisionFrame.sFrameActiveBrush;
            } else {
                return JALNOTIADivisionFrame.sFrameUnActiveBrush;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return null;
        }

    }
}
