using System;
using System.Windows.Data;


namespace Exporter.Converter
{
    /// <summary>
    /// 实现两值转换接口的使能标志值转换器   类
    /// </summary>
    class EnableConverter : IValueConverter
    {
        #region 功能
        /// <summary>
        /// 将值转换到使能标志的具体实现方法
        /// </summary>
        /// <param name="o"></param>
        /// <param name="t"></param>
        /// <param name="param"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object o, Type t, object param, System.Globalization.CultureInfo culture)
        {
            // The cast throws on null or any value that is not a bool. The bound source must be a
            // bool.
            bool isEdit = (bool)o;

            // The flag is inverted: a true source yields false, and false yields true.
            if (isEdit)
            {
                return false;
            }

            return true;
        }

        #region 未实现方法
        /// <summary>
        /// 未实现方法
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion

        #endregion
    }
}
