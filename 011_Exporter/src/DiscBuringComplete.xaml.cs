/*
 * Completion page shown after a disc export that keeps one checkbox in step with a caller-supplied
 * DiscBurningProgressUI and the stored "LaunchCtdAfterExport" setting. On load, and only for three
 * conversion work types, it reads the setting and sets both the checkbox and StartClickIsChecked.
 * Each click then writes the new state to the progress object and back to the setting. The
 * progress object is shared with the caller, so the changes made here are visible to it.
 */
using System.Windows;
using System.Windows.Controls;
using ExporterWrapper;

namespace Exporter
{
    /// <summary>
    /// 输出制作完成
    /// </summary>
    public partial class DiscBuringComplete : Page
    {
        #region member
        private DiscBurningProgressUI m_BurningProgressUI;
        #endregion

        #region ctor
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="discExporterWrapper">参数discExporterWrapper</param>
        /// <param name="burningProgressUI">参数burningProgressUI</param>
        public DiscBuringComplete(CIDiscExporterWrapper discExporterWrapper, DiscBurningProgressUI burningProgressUI)
        {
            InitializeComponent();
            m_BurningProgressUI = burningProgressUI;
        }
        #endregion

        #region private method
        /// <summary>
        /// 响应Loaded事件 
        /// </summary>
        /// <param name="sender">参数sender</param>
        /// <param name="e">参数e</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Other work types leave the checkbox at its XAML default and do not touch
            // StartClickIsChecked.
            if (m_BurningProgressUI.WorkType == fileConvertType.FCT_MGT_COPY_XML_CONVERT || m_BurningProgressUI.WorkType == fileConvertType.FCT_MGT_COPY_XML_UPDATE || m_BurningProgressUI.WorkType == fileConvertType.FCT_MGT_VIDEO_MK)
            {
                // Only the exact string "0" counts as off; any other value Read returns checks the
                // box.
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, "LaunchCtdAfterExport") == "0")
                {
                    this.ckbStartClickToDVD.IsChecked = false;
                    this.m_BurningProgressUI.StartClickIsChecked = false;
                }
                else
                {
                    this.ckbStartClickToDVD.IsChecked = true;
                    this.m_BurningProgressUI.StartClickIsChecked = true;
                }
            }
        }

        /// <summary>
        /// 选框点击事件
        /// </summary>
        /// <param name="sender">参数sender</param>
        /// <param name="e">参数e</param>
        private void OnClickStartBox(object sender, RoutedEventArgs e)
        {
            if (this.ckbStartClickToDVD.IsChecked == true)
            {
                this.m_BurningProgressUI.StartClickIsChecked = true;
                // Only a click sets BurnAnatherDisc, because OnLoaded never touches it.
                this.m_BurningProgressUI.BurnAnatherDisc = true; 
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, "LaunchCtdAfterExport", 1);
            }
            else
            {
                this.m_BurningProgressUI.StartClickIsChecked = false;
                this.m_BurningProgressUI.BurnAnatherDisc = false;
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, "LaunchCtdAfterExport", 0);
            }
        }
        #endregion
    }
}
