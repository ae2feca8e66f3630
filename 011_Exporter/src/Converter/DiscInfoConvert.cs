/*
 * Single-value converters that format file details: duration, name, creation date and size. Each
 * converter takes the shared StringLoader from the application resources in its constructor and
 * builds its text from localized patterns. The two duration converters hold identical
 * millisecond-to-hh:mm:ss code with half-up rounding and carry, and the tooltip version wraps that
 * text in a second pattern. All ConvertBack methods return null, so no value is converted back.
 */
using System;
using System.Text;
using System.Windows.Data;

namespace Exporter.Converter
{
    /// <summary>
    /// Shows a millisecond duration as localized hh:mm:ss text; an unset binding value gives an
    /// empty string.
    /// </summary>
    public class FileDurationConverter:IValueConverter
    {
        
        private StringLoader stringLoader;

        public FileDurationConverter()
        {
            // If the resource is missing, or its Data is not a StringLoader, this throws, so the
            // converter can only be built after the application resources are loaded.
            this.stringLoader = (StringLoader)((ObjectDataProvider)
                                   App.Current.Resources["StringLoaderKey"]).Data;
        }

        public object Convert(object o, Type t, object  param, System.Globalization.CultureInfo culture)
        {
            string strOutputValue = "";
            if (o != System.Windows.DependencyProperty.UnsetValue)
            {
                // Unboxing needs an exact UInt32; a boxed int or long makes this cast throw.
                UInt32 duration =(UInt32)o;
                strOutputValue = DurationToDateTimeByMillSecond(duration);
            }
            return strOutputValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// 将Duration从毫秒转换成时分秒的那个时间样式000:00:00
        /// </summary>
        /// <param name="durationPiont"></param>
        /// <returns></returns>
        private string DurationToDateTimeByMillSecond(UInt32 durationPiont)
        {
            string strDurationDisplay = "";
            UInt32 iDurationPoint = durationPiont;

            UInt32 iHour = iDurationPoint / 3600000;
            iDurationPoint = iDurationPoint - iHour * 3600000;
            UInt32 iMinute = iDurationPoint / 60000;
            iDurationPoint = iDurationPoint - iMinute * 60000;
            UInt32 iSecond = 0;
            // The fractional part of the seconds decides rounding: a leftover of 59,400 ms shows
            // 59, while 59,500 ms rounds to 60 and is carried below.
            if (((double)iDurationPoint / 1000.0 - Math.Floor((double)iDurationPoint / 1000.0)) >= 0.5)
            {
                iSecond = (UInt32)Math.Floor((double)iDurationPoint / 1000.0) + 1;
            }
            else
            {
                iSecond = (UInt32)Math.Floor((double)iDurationPoint / 1000.0);
            }

            // The carry keeps each field in range: 119,600 ms is 1 min plus 59,600 ms, which
            // rounds to 60 s and becomes 2 min 00 s.
            if (iSecond == 60)
            {
                iSecond = 0;
                iMinute++;
            }
            // Division alone gives at most 59 minutes, so 60 can only come from the seconds carry,
            // and it then moves into the hour.
            if (iMinute == 60)
            {
                iHour++;
                iMinute = 0;
            }

            strDurationDisplay = String.Format((string)this.stringLoader.GetString("EXP_DI-EXP01_RES_21"), iHour.ToString("00"), iMinute.ToString("00"), iSecond.ToString("00"));

            return strDurationDisplay;
        }
    }


    /// <summary>
    /// Builds the same duration text as FileDurationConverter, then places it in a localized
    /// tooltip pattern.
    /// </summary>
    public class ToolTipDurationConverter : IValueConverter
    {
        private StringLoader stringLoader; 
        public ToolTipDurationConverter()
        {
            this.stringLoader = (StringLoader)((ObjectDataProvider)
                                   App.Current.Resources["StringLoaderKey"]).Data;
        }

        public object Convert(object o, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strOutputValue = "";
            uint duration = 0;
            if (o != System.Windows.DependencyProperty.UnsetValue)
            {
                duration = (UInt32)o;
                // The inner hh:mm:ss string is built first and passed as the only argument of the
                // outer tooltip pattern.
                strOutputValue = string.Format(stringLoader.GetString("EXP_MW-EXP00_TOOLTIP_26_2"), DurationToDateTimeByMillSecond(duration));
            }
            return strOutputValue;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// 将Duration从毫秒转换成时分秒的那个时间样式000:00:00
        /// </summary>
        /// <param name="durationPiont"></param>
        /// <returns></returns>
        private string DurationToDateTimeByMillSecond(UInt32 durationPiont)
        {
            string strDurationDisplay = "";
            UInt32 iDurationPoint = durationPiont;

            UInt32 iHour = iDurationPoint / 3600000;
            iDurationPoint = iDurationPoint - iHour * 3600000;
            UInt32 iMinute = iDurationPoint / 60000;
            iDurationPoint = iDurationPoint - iMinute * 60000;
            UInt32 iSecond = 0;
            // These rounding and carry rules copy FileDurationConverter's, and the two copies must
            // change together to keep both outputs matching.
            if (((double)iDurationPoint / 1000.0 - Math.Floor((double)iDurationPoint / 1000.0)) >= 0.5)
            {
                iSecond = (UInt32)Math.Floor((double)iDurationPoint / 1000.0) + 1;
            }
            else
            {
                iSecond = (UInt32)Math.Floor((double)iDurationPoint / 1000.0);
            }

            if (iSecond == 60)
            {
                iSecond = 0;
                iMinute++;
            }
            if (iMinute == 60)
            {
                iHour++;
                iMinute = 0;
            }

            strDurationDisplay = String.Format((string)this.stringLoader.GetString("EXP_DI-EXP01_RES_21"), iHour.ToString("00"), iMinute.ToString("00"), iSecond.ToString("00"));

            return strDurationDisplay;
        }
    }

   
    /// <summary>
    /// Puts the bound string into a localized tooltip pattern; the value must be a string or null,
    /// or the cast throws.
    /// </summary>
    public class ToolTipNameConverter : IValueConverter
    {
        private StringLoader stringLoader;
        public ToolTipNameConverter()
        {
            this.stringLoader = (StringLoader)((ObjectDataProvider)
                                   App.Current.Resources["StringLoaderKey"]).Data;
        }

        public object Convert(object o, Type t, object param, System.Globalization.CultureInfo culture)
        {
            string strOutputValue = "";
            if (o != System.Windows.DependencyProperty.UnsetValue)
            {
                strOutputValue = (string)o;
                strOutputValue = string.Format(stringLoader.GetString("EXP_MW-EXP00_TOOLTIP_26_1"), strOutputValue);
            }
            return strOutputValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    
    /// <summary>
    /// Works like ToolTipNameConverter but uses its own pattern; the creation date arrives already
    /// formatted as a string.
    /// </summary>
    public class ToolTipCreateDateConverter : IValueConverter
    {
        private StringLoader stringLoader;
        public ToolTipCreateDateConverter()
        {
            this.stringLoader = (StringLoader)((ObjectDataProvider)
                                   App.Current.Resources["StringLoaderKey"]).Data;
        }

        public object Convert(object o, Type t, object param, System.Globalization.CultureInfo culture)
        {
            string strOutputValue = "";
            if (o != System.Windows.DependencyProperty.UnsetValue)
            {
                strOutputValue = (string)o;
                strOutputValue = string.Format(stringLoader.GetString("EXP_MW-EXP00_TOOLTIP_26_3"), strOutputValue);
            }
            return strOutputValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    

    /// <summary>
    /// Picks a unit by binary thresholds: 1024^4 bytes and up is TB, 1024^3 is GB, 1024^2 is MB and
    /// 1024 is KB, each with its own localized pattern.
    /// </summary>
    public class FileSizeConverter : IValueConverter
    {
        private StringLoader stringLoader;
        public FileSizeConverter()
        {
            this.stringLoader = (StringLoader)((ObjectDataProvider)
                                   App.Current.Resources["StringLoaderKey"]).Data;
        }

        public object Convert(object o,Type t,object param, System.Globalization.CultureInfo culture)
        {
            
            // The bound value must be a boxed double for this cast to succeed.
            double filesize = (double)o;
            string strSize = null;
            string strOutputValue = null;
            // Example: 5,368,709,120 bytes is below the TB limit but at least 1,073,741,824, so
            // ConvertToGB scales it and the GB pattern formats the result.
            if (filesize >= 1099511627776)
            {
                filesize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToTB(filesize);
                strSize = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_TB");
                strOutputValue = string.Format(strSize, filesize);
            }
            else if (filesize >= 1073741824 && filesize < 1099511627776)
            {
                filesize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToGB(filesize);
                strSize = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
                strOutputValue = string.Format(strSize, filesize);
            }
            else if (filesize >= 1048576 && filesize < 1073741824)
            {
                filesize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToMB(filesize);
                strSize = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_MB");
                strOutputValue = string.Format(strSize, filesize);
            }
            else if (filesize >= 1024 && filesize < 1048576)
            {
                filesize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToKB(filesize);
                strSize = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_KB");
                strOutputValue = string.Format(strSize, filesize);
            }

            // Sizes below 1024 match no branch, so null is returned.
            return strOutputValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
