/*
 * A WPF page whose only shown behaviour is setting a capture-from-head checkbox from a registry
 * value each time its load handler runs. Callers get one shared page object through a static
 * property that creates it on first use.
 */
#region using
using System.Windows;
using System.Windows.Controls;
using OnimushaUICommon;
#endregion using

namespace AutoModeEntrance
{
    /// <summary>
    /// LinkDvVRBdav.xaml の相互作用ロジック
    /// </summary>
    public partial class LinkDvVRBdav : Page
    {
        public const string strRegistFilePath = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Importer\iLINK\";
        private const string ATCAPTUREFROMHEAD = "ATCaptureFromHead";
        private const string ZERO = "0";

        /// <summary>
        /// Holds the page created on first read of GetLinkDvVRBdavInstance. Later reads return this
        /// same object, so its checkbox state persists between uses.
        /// </summary>
        private static LinkDvVRBdav linkDvVRBdav;
        private string GETATCAPTUREFROMHEAD;

        /// <summary>
        /// コンストラクタ
        /// LinkDvVRBdav.xamlファイルのロード
        /// </summary>
        public LinkDvVRBdav()
        {
            InitializeComponent();
        }

        public static LinkDvVRBdav GetLinkDvVRBdavInstance
        {
            get
            {
                if (linkDvVRBdav == null)
                {
                    linkDvVRBdav = new LinkDvVRBdav();
                }
                return linkDvVRBdav;
            }
        }

        #region eventFunction
        /// <summary>
        /// Lordイベントmethod
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // read regedit 
            StringLoader stringLoader = (StringLoader)((System.Windows.Data.ObjectDataProvider)Application.Current.Resources["StringLoaderKey"]).Data;

            GETATCAPTUREFROMHEAD = OnimushaUICommon.Regedit.Read(strRegistFilePath, ATCAPTUREFROMHEAD);

            // Only the exact string "0" unchecks the box. Any other result, including null, checks
            // it.
            if (GETATCAPTUREFROMHEAD == ZERO)
            {
                cbCaptureFromHead.IsChecked = false;
            }
            else
            {
                cbCaptureFromHead.IsChecked = true;
            }
        }
        #endregion eventFunction

    }
}
