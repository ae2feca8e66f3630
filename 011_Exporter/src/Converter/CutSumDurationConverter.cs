/*
 * Multi-binding converter that shows a total duration given in milliseconds, followed by a second
 * bound value in parentheses. The time text uses a localized pattern from the shared StringLoader,
 * which the constructor reads from the application resources, so that resource must exist when the
 * converter is created. Seconds are rounded half up and carried into minutes and hours.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Exporter.Converter
{
    public class CutSumDurationConverter : IMultiValueConverter
    {

        private StringLoader stringLoader;

        public CutSumDurationConverter()
        {
            this.stringLoader = (StringLoader)((ObjectDataProvider)
                                   App.Current.Resources["StringLoaderKey"]).Data;
        }

        /// <summary>
        /// 将总时长与第二个值组合成 “总长 (第二个值)” 的形式
        /// </summary>
        /// <param name="values">转换器传进来的值</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strOutputValue = "";
            if (values[0] != DependencyProperty.UnsetValue)
            {
                // The second value is joined by string concatenation, so a null there gives empty
                // parentheses.
                strOutputValue = DurationToDateTimeByMillSecond((UInt32)values[0]) + @" (" + values[1] + @")";
            }
            return strOutputValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            string strInputValue = (string)value;
            return strInputValue.Split(' ');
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
            if (((double)iDurationPoint / 1000.0 - Math.Floor((double)iDurationPoint / 1000.0)) >= 0.5)
            {
                iSecond = (UInt32)Math.Floor((double)iDurationPoint / 1000.0) + 1;
            }
            else
            {
                iSecond = (UInt32)Math.Floor((double)iDurationPoint / 1000.0);
            }

            // Rounding can reach 60 seconds, which is carried: 3,599,500 ms is 59 min plus 59,500
            // ms, which rounds to 60 s; that carries to 60 min and is finally shown as 1 h 00 min
            // 00 s.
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

            // The "00" format pads to two digits but does not cut longer values, so hours past 99
            // still show in full.
            strDurationDisplay = String.Format((string)this.stringLoader.GetString("EXP_DI-EXP01_RES_21"), iHour.ToString("00"), iMinute.ToString("00"), iSecond.ToString("00"));

            return strDurationDisplay;
        }
    }
}
