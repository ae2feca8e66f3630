/*
 * Page shown after a file export that offers a checkbox whose state is stored as the
 * "LaunchDVPAfterExport" setting. A whichPage of 0 collapses the checkbox so it takes no space.
 * Any other value gives the checkbox formatted text from the application's StringLoader and loads
 * its checked state from the setting. Each later check change writes 1 or 0 back to that setting.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Exporter
{
    /// <summary>
    /// 文件输出后处理 启动VP
    /// </summary>
    public partial class FileExportDispose : Page
    {
        private StringLoader stringLoader;
        private int m_whichPage = -1;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FileExportDispose(int whichPage)    //0 = 无页面    N=有页面  
        {
            m_whichPage = whichPage;
            // The StringLoader comes from the application resource "StringLoaderKey", which must
            // be an ObjectDataProvider whose Data is a StringLoader.
            stringLoader = (StringLoader)(Application.Current.Resources["StringLoaderKey"] as ObjectDataProvider).Data;
            InitializeComponent();
        }

        private void On_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_whichPage == 0)
            {
                this.chkStart.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.chkStart.Content = string.Format(stringLoader.GetString("EXP_DI-EXP11_STR_12-1"), stringLoader.GetString("EXP_DI-EXP11_STR_12-3"));
                // Only the exact string "0" unchecks the box; any other stored value checks it.
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "LaunchDVPAfterExport") == "0")
                {
                    this.chkStart.IsChecked = false;
                }
                else
                {
                    this.chkStart.IsChecked = true;
                }
            }
        }

        private void On_StartCheck(object sender, RoutedEventArgs e)
        {
            if (chkStart.IsChecked == true)
            {
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "LaunchDVPAfterExport", 1);
            }
            else
            {
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "LaunchDVPAfterExport", 0);
            }
        }
    }
}
