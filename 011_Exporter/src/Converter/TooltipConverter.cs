/*
 * Supplies tooltip text for a bound boolean, using the StringLoader held in the application
 * resources under StringLoaderKey.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ExporterWrapper;

namespace Exporter.Converter {

    #region Using Directives

    #endregion

    class TooltipConverter : IValueConverter {
        StringLoader stringLoader;
        public TooltipConverter() {
            stringLoader = (StringLoader)((ObjectDataProvider)Application.Current.Resources["StringLoaderKey"]).Data;
        }

        /// <summary>
        /// Every branch (true, false or an unset binding) returns the same TOOLTIP_18 string, so
        /// any value other than UnsetValue matters only in that it must be a bool or the cast
        /// throws.
        /// </summary>
        public object Convert(object o, Type t, object param, CultureInfo culture) {
            if (o != DependencyProperty.UnsetValue) {
                bool bMRKEmpty = (bool)o;
                if (bMRKEmpty == true) {
                    return stringLoader.GetString("EXP_MW-EXP00_TOOLTIP_18");
                } else {
                    return stringLoader.GetString("EXP_MW-EXP00_TOOLTIP_18");
                }
            } else {
                return stringLoader.GetString("EXP_MW-EXP00_TOOLTIP_18");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }

    }
}
