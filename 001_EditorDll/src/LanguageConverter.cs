/*
 * Loads localized strings from resource files beside the application and exposes them to data
 * binding. StringLoader is a lazily created single instance wrapping a file-based ResourceManager
 * and the culture from UICommon.Localize. StringLoaderConvertor takes that instance as the bound
 * value and the key as the converter parameter. StringLoaderCreator gives bindings a static
 * property that returns the shared instance.
 */
using System;
using System.Resources;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace EditorDll
{
    /// <summary>
    /// 加载资源文件
    /// </summary>
    public class StringLoader
    {
        #region Field

        private const string BASENAME = "Exporter";
        private const string STRINGFOLDER = "StringTables";

        private static StringLoader singletonStringLoader;

        private ResourceManager curResourceManager;
        private CultureInfo curCultureInfo;

        #endregion

        #region Method

        /// <summary>
        /// 资源文件的初始化
        /// </summary>
        private StringLoader()
        {
            // The file-based manager reads .resources files named from BASENAME, such as
            // Exporter.resources and its culture-specific variants. It looks for them in the
            // StringTables folder under the application base directory.
            curResourceManager =
                   ResourceManager.CreateFileBasedResourceManager(
                   BASENAME,
                   AppDomain.CurrentDomain.BaseDirectory + STRINGFOLDER,
                   null);
            // The culture is read only once, here, so later culture changes do not reach this
            // instance.
            curCultureInfo = UICommon.Localize.GetCultureInfo();
        }

        /// <summary>
        /// 装载资源文件
        /// </summary>
        /// <returns>资源装载类</returns>
        public static StringLoader GetStringLoader()
        {
            // The instance is created on the first call and reused afterward.
            if (singletonStringLoader == null)
            {
                singletonStringLoader = new StringLoader();
            }
            return singletonStringLoader;
        }

        /// <summary>
        /// 从资源文件中获得字符串
        /// </summary>
        /// <param name="param">键值</param>
        /// <returns>取出的字符串</returns>
        public string GetString(string param)
        {
            string tmpStr = String.Empty;
            try
            {
                // GetString returns null when the key is absent. Any exception, for example when
                // no resource file is found, is shown in a message box and leaves the empty string
                // as the result.
                tmpStr = curResourceManager.GetString(param, curCultureInfo);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            return tmpStr;
        }

        #endregion
    }

    /// <summary>
    ///字符串转换
    /// </summary>
    public class StringLoaderConvertor : IValueConverter
    {
        #region Method
        /// <summary>
        /// 实现从IValue接口
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="targetType">类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">本地化信息</param>
        /// <returns>结果</returns>
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            String param = parameter as String;
            // The bound value must be a StringLoader or this cast throws. A missing or non-string
            // parameter throws ArgumentException below.
            StringLoader myStringLoader = (StringLoader)value;
            if (param != null)
            {
                return myStringLoader.GetString(param);
            }
            else
            {
                throw new ArgumentException("parameter not a string");
            }
        }
        /// <summary>
        /// Not Realize
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    /// <summary>
    /// 创建多语言类
    /// </summary>
    public class StringLoaderCreator
    {
        #region Field

        /// <summary>
        /// 在此使用单体模式
        /// </summary>
        public static StringLoader GetStringLoader
        {
            get
            {
                return StringLoader.GetStringLoader();
            }
        }

        #endregion
    }
}
