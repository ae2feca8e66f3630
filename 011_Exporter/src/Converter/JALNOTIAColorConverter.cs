/*
 * Maps a frame's boolean active flag to its border brush for a one-way binding: true gives the
 * shared active brush stored as a static on JALNOTIADivisionFrame, and false gives the inactive
 * one.
 */
using System;
using System.Windows.Data;
using System.Globalization;


namespace Exporter.Converter
{
    ///<summary>将 JALNOTIAFrame的IsActive 属性转成 对应的画面边框色</summary>
    class JALNOTIAColorConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object o, Type t, object param, CultureInfo culture)
        {
            // The direct cast means a null or non-bool value throws instead of getting a brush.
            bool isActiveFrame = (bool)o;
            if (isActiveFrame)
            {
                return JALNOTIADivisionFrame.sFrameActiveBrush;
            }
            else
            {
                return JALNOTIADivisionFrame.sFrameUnActiveBrush;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
