/*
 * Turns a bound integer into one of two localized link labels, looked up through the application's
 * shared StringLoader resource.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Exporter.Converter {

    #region Using Directives

    #endregion

    class LinkDisplayConvertor : IValueConverter {
        StringLoader stringLoader;

        public LinkDisplayConvertor() {
            // Pulls the StringLoader out of the ObjectDataProvider registered under
            // StringLoaderKey, so that resource must already exist in Application.Current when the
            // converter is created.
            stringLoader = (StringLoader)((ObjectDataProvider)Application.Current.Resources["StringLoaderKey"]).Data;
        }

        public object Convert(object o, Type t, object param, CultureInfo culture) {
            if (o != DependencyProperty.UnsetValue) {
                // A value of 3 gives RES_42_1, while 0, a negative value or an unset binding all
                // give RES_42_2.
                if ((int)o > 0) {
                    return stringLoader.GetString("EXP_MW-EXP00_RES_42_1");
                } else {
                    return stringLoader.GetString("EXP_MW-EXP00_RES_42_2");
                }
            }            
            else {
                return stringLoader.GetString("EXP_MW-EXP00_RES_42_2");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }
}
