using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace EditorDll.Converter
{
    /// <summary>
    /// JALNOTIA 按钮 转换器（控制按钮是否可见）
    /// </summary>
    public class JALNOTIAButtonConverter : IValueConverter
    {
        /// <summary>
        /// Convert方法
        /// </summary>
        /// <param name="o">变量</param>
        /// <param name="t">类型</param>
        /// <param name="param">参数</param>
        /// <param name="culture">本地化信息</param>
        /// <returns>转换结果</returns>
        public object Convert(object o, Type t, object param, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a bool. Null or another type throws InvalidCastException.
            bool result = (bool)o;
            if (result)
            {
                return Visibility.Visible;
            }
            else
            {
                // Hidden keeps the button's layout space, unlike Collapsed, so surrounding
                // controls do not shift.
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value">要转换的值</param>
        /// <param name="targetType">绑定目标属性的类型</param>
        /// <param name="parameter">要使用的转换器参数</param>
        /// <param name="culture">要用在转换器中的区域性</param>
        /// <returns>始终返回null</returns>
        public object ConvertBack(object value, Type targetType, object parameter
            , System.Globalization.CultureInfo culture)
        {
            // One-way only; nothing is written back to the source.
            return null;
        }
    }
}
