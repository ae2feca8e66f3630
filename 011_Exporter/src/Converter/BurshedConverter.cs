using System;
using System.Windows.Data;
using System.Windows.Media;


namespace Exporter.Converter
{
    /// <summary>
    /// 实现两值转换接口为转换值到颜色的值转换器  类
    /// </summary>
    class BurshedConverter : IValueConverter
    {
        #region 功能
        /// <summary>
        /// 将值转换到颜色的具体方法
        /// </summary>
        /// <param name="o"></param>
        /// <param name="t"></param>
        /// <param name="param"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object o, Type t, object param, System.Globalization.CultureInfo culture)
        {
            // The cast throws on null or any value that is not a bool, so the bound source must
            // supply a bool.
            bool isEdit = (bool)o;

            if (isEdit)
            {
                // True gives black and false gray. Both are shared Brushes instances, so a target
                // must not change the brush it receives.
                return Brushes.Black;
            }

            return Brushes.Gray;
        }

        #region 未实现代码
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
