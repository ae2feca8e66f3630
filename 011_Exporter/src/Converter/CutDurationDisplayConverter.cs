/*
 * Multi-binding converter that shows a cut as start-end text, using the same index layout and
 * branch test as CutDurationConverter. In the frame branch, both points go through CaculateByFrame
 * at the rate in index 0. Otherwise the millisecond values are shown with truncated seconds and
 * "--" in the frame field.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Exporter.Converter
{
    public class CutDurationDisplayConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType,object parameter, System.Globalization.CultureInfo culture)
        {
            string strOutputValue = "";
            float frameRate = 0;
            if (values[0] != DependencyProperty.UnsetValue)
            {
                frameRate = (float)values[0];
                if ((UInt32)values[2] != (UInt32)values[4])
                {
                    string strCutStartPoint = CaculateClass.CaculateByFrame((UInt32)values[1], frameRate);
                    string strCutEndPoint = CaculateClass.CaculateByFrame((UInt32)values[2], frameRate);

                    // Example at 30 fps: frames 30 and 90 give 0:00:01:00-0:00:03:00, with no
                    // spaces around the dash.
                    strOutputValue = strCutStartPoint + "-" + strCutEndPoint;
                }
                else
                {
                    string strCutStartPoint = CaculateClass.CaculateByMillSecond((UInt32)values[3]);
                    string strCutEndPoint = CaculateClass.CaculateByMillSecond((UInt32)values[4]);

                    strOutputValue = strCutStartPoint + "-" + strCutEndPoint;
                }
            }
            return strOutputValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            string strInputValue = (string)value;
            return strInputValue.Split(' ');
        }
    }
}
