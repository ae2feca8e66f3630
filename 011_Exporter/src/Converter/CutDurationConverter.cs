/*
 * Multi-binding converter that shows a cut's length. Index 0 holds the frame rate. When indexes 2
 * and 4 differ, the length is counted in frames from indexes 1 and 2; otherwise it is counted in
 * milliseconds from indexes 3 and 4.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Exporter.Converter
{
    public class CutDurationConverter : IMultiValueConverter
    {
        public object Convert(object[] values,Type targetType,object parameter, System.Globalization.CultureInfo culture)
        {
            string strOutputValue = "";
            float FrameRate = 0;
            if (values[0] != DependencyProperty.UnsetValue)
            {
                FrameRate = (float)values[0];
                if((UInt32)values[2] != (UInt32)values[4])
                {
                    // The end frame is inclusive, so start 0 and end 29 at 30 fps is 30 frames,
                    // shown as 0:00:01:00.
                    strOutputValue = CaculateClass.CaculateByFrame((UInt32)values[2] - (UInt32)values[1] +1, FrameRate);
                }
                else
                {
                    strOutputValue = CaculateClass.NewCaculateByMillSecond((UInt32)values[4] - (UInt32)values[3]);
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
