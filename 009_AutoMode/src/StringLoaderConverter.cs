/*
 * One-way WPF converter: the bound value must be a StringLoader and the ConverterParameter is the
 * resource key, whose localized text is returned. A non-string parameter throws ArgumentException,
 * and converting back throws NotSupportedException.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Globalization;

namespace AutoMode
{
    public class StringLoaderConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string param = parameter as string;
            StringLoader target = (StringLoader)value;
            if (param != null)
            {
                return target.GetString(param);
            }
            else
            {
                throw new ArgumentException("parameter not a string");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
