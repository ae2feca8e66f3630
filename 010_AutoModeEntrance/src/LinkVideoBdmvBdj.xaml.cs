/*
 * A WPF page for setting up a disc job: it fills a title box with today's date, sets a
 * capture-from-head checkbox from the registry, and keeps a chosen menu theme (name, theme id,
 * thumbnail path) for each of three menu kinds. LoadDefaultMenuTemplateInfo reads each kind's
 * theme from a per-user registry key, falling back to default values under a second key. The
 * change-template button launches an external menu template program through
 * MenuTemplateInfoGenerator, and a worker thread waits for it to exit and then re-enables the main
 * window on the UI thread. When the generator's exit event reports a usable code, the handler
 * parses the result XML and overwrites the fields for the kind taken from PassType. It then shows
 * the name and thumbnail through the dispatcher. One shared instance is created lazily by a static
 * property.
 */
#region using
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using MenuTemplateDll;
using OnimushaUICommon;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Threading;
using System.IO.Ports;
using System.Threading;
#endregion

namespace AutoModeEntrance
{
    /// <summary>
    /// LinkVideoBdmvBdj.xaml の相互作用ロジック
    /// </summary>
    public partial class LinkVideoBdmvBdj : Page
    {
        public const string strRegistFilePath = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Importer\iLINK\";
        /// <summary>
        /// The constructor is private, so GetLinkVideoBdmvBdjInstance is the only way to obtain the
        /// page, and it always hands back this one object.
        /// </summary>
        private static LinkVideoBdmvBdj linkVideoBdmvBdj;
        private StringLoader stringLoader;
        private string GETATCAPTUREFROMHEAD;
        private const string ATCAPTUREFROMHEAD = "ATCaptureFromHead";
        private const string ZERO = "0";

        /// <summary>
        /// Static, so the menu kind set through PassType is held at class level rather than per
        /// object.
        /// </summary>
        private static string m_PassType;
        string FILEPATH = System.IO.Path.GetTempPath() + "test.xml";

        /// <summary>
        /// Fallback key: its DefaultThemeId and DefaultThumbnailFilePath values are used for a menu
        /// kind whose user key has no theme id.
        /// </summary>
        public string strTempRegisterMenuTemplatePath = @"Software\Sony Corporation\PELVOVAN Disc Authoring Server Menu Data\1.0\";
        /// <summary>
        /// Per-user key read first. A menu kind name such as "HDMV" is appended to form the full
        /// key.
        /// </summary>
        public string strCuserRegisterMenuTemplatePath = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Menu Data\";

        /// <summary>
        /// Scratch key path reused by LoadDefaultMenuTemplateInfo. After that method returns, it
        /// holds whichever key was last read for BD-J.
        /// </summary>
        public string strRegisterMenuTemplatePath;
        public string strVideoThemeId;
        public string strVideoThumbnailFilePath;
        public string strVideoFileName;
        public string strBdmvThemeId;
        public string strBdmvThumbnailFilePath;
        public string strBdmvFileName;
        public string strBdjThemeId;
        public string strBdjThumbnailFilePath;
        public string strBdjFileName;
        private const string DVDVIDEO = "DVD-Video";
        private const string BDMV = "HDMV";
        private const string BDJ = "BD-J";
        private const string NAME = "name";
        private const string THEMEID = "ThemeId";
        private const string THEMBNAILFILEPATH = "ThumbnailFilePath";
        private const string DEFAULTTHEMEID = "DefaultThemeId";
        private const string DEFAULTTHEMBNAILFILEPATH = "DefaultThumbnailFilePath";

        /// <summary>
        /// Set by MenuTemplateSelect from PassType, and used by the exit handler both to parse the
        /// XML and to choose which field group to overwrite. If PassType matches none of the three
        /// names, it keeps its previous value, which starts as the enum default.
        /// </summary>
        private MenuType strtype;
        private MenuTemplateInfoGenerator mtinfo;

        private delegate void dlForModelMode();
        private delegate void dlgtNotifyDisplayMenuTemplate(string menuTemplateName, string menuTemplateThumnaiPath);
        /// <summary>
        /// Maximum title length in characters, checked by onTextboxNameCheck and inserted into its
        /// warning text.
        /// </summary>
        private int nWorkNameNumCount = 40;

        /// <summary>
        /// コンストラクタ
        /// LinkVideoBdmvBdj.xamlファイルのロード
        /// </summary>
        private LinkVideoBdmvBdj()
        {
            InitializeComponent();
            // Requires an application resource "StringLoaderKey" that is an ObjectDataProvider
            // wrapping a StringLoader. Otherwise the cast throws while the page is being built.
            stringLoader = (StringLoader)((System.Windows.Data.ObjectDataProvider)Application.Current.Resources["StringLoaderKey"]).Data;
        }

        public static LinkVideoBdmvBdj GetLinkVideoBdmvBdjInstance
        {
            get
            {
                if (linkVideoBdmvBdj == null)
                {
                    linkVideoBdmvBdj = new LinkVideoBdmvBdj();
                }
                return linkVideoBdmvBdj;
            }
        }


        #region eventFunction
        /// <summary>
        /// Lordイベントmethod
        /// </summary>
        public void OnLoad(object sender, RoutedEventArgs e)
        {
            const string strDateFormat = "yyyy-MM-dd";

            // Every load overwrites the title box with the current date in year-month-day form,
            // replacing anything typed earlier.
            txtOpusName.Text = DateTime.Now.ToString(strDateFormat);

            GETATCAPTUREFROMHEAD = OnimushaUICommon.Regedit.Read(strRegistFilePath, ATCAPTUREFROMHEAD);

            // As on the other import page, only the exact string "0" unchecks the box.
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

        /// <summary>
        /// Each kind is handled the same way. A non-empty ThemeId under the user key takes name, id
        /// and thumbnail from that key; otherwise the name is cleared and id and thumbnail come
        /// from the fallback key's default values. For example, an empty ThemeId under ...\Menu
        /// Data\HDMV leads to reading DefaultThemeId under ...\Menu Data\1.0\HDMV.
        /// </summary>
        public void LoadDefaultMenuTemplateInfo()
        {
            string name = null;
            #region Video

            strRegisterMenuTemplatePath = strCuserRegisterMenuTemplatePath + DVDVIDEO;
            name = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, THEMEID);
            if (!string.IsNullOrEmpty(name))
            {
                strVideoFileName = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, NAME);
                strVideoThemeId = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, THEMEID);
                strVideoThumbnailFilePath = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, THEMBNAILFILEPATH);
            }
            else
            {
                // The default branch stores no name, so a null file name marks a kind that is
                // using its default theme.
                strRegisterMenuTemplatePath = strTempRegisterMenuTemplatePath + DVDVIDEO;
                strVideoFileName = null;
                strVideoThemeId = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, DEFAULTTHEMEID);
                strVideoThumbnailFilePath = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, DEFAULTTHEMBNAILFILEPATH);
            }

            #endregion
            #region BDMV
            strRegisterMenuTemplatePath = strCuserRegisterMenuTemplatePath + BDMV;
            name = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, THEMEID);
            if (!string.IsNullOrEmpty(name))
            {
                strBdmvFileName = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, NAME);
                strBdmvThemeId = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, THEMEID);
                strBdmvThumbnailFilePath = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, THEMBNAILFILEPATH);
            }
            else
            {
                strRegisterMenuTemplatePath = strTempRegisterMenuTemplatePath + BDMV;
                strBdmvFileName = null;
                strBdmvThemeId = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, DEFAULTTHEMEID);
                strBdmvThumbnailFilePath = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, DEFAULTTHEMBNAILFILEPATH);
            }
            #endregion
            #region BDJ
            strRegisterMenuTemplatePath = strCuserRegisterMenuTemplatePath + BDJ;
            name = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, THEMEID);
            if (!string.IsNullOrEmpty(name))
            {
                strBdjFileName = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, NAME);
                strBdjThemeId = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, THEMEID);
                strBdjThumbnailFilePath = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, THEMBNAILFILEPATH);
            }
            else
            {
                strRegisterMenuTemplatePath = strTempRegisterMenuTemplatePath + BDJ;
                strBdjFileName = null;
                strBdjThemeId = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, DEFAULTTHEMEID);
                strBdjThumbnailFilePath = OnimushaUICommon.Regedit.Read(strRegisterMenuTemplatePath, DEFAULTTHEMBNAILFILEPATH);
            }
            #endregion
        }

        /// <summary>
        /// 'メニューテンプレートの変更'ボタンのイベントメソッド
        /// </summary>
        private void MenuTemplateSelect(object sender, RoutedEventArgs e)
        {
            const string MESSAGE_NO_INVOKED = " OMKInvokePath is not in the register.";
            mtinfo = MenuTemplateInfoGenerator.GetAnGeneratorInstance();
            mtinfo.ProcessExitHandler += new MenuTemplateInfoGenerator.delegateProcessExit(mtinfo_ProcessExitHandler);
            string exepath = string.Empty;

            // PassType is compared with the enum member names, so it must hold exactly a string
            // such as "MeunType_VIDEO".
            if (PassType == MenuType.MeunType_VIDEO.ToString())
            {
                strtype = MenuType.MeunType_VIDEO;
            }
            else
                if (PassType == MenuType.MeunType_HDMV.ToString())
                {
                    strtype = MenuType.MeunType_HDMV;
                }
                else
                    if (PassType == MenuType.MeunType_BDJAVA.ToString())
                    {
                        strtype = MenuType.MeunType_BDJAVA;
                    }

            // The program is launched only when IsCanInvokeApplication succeeds and fills exepath.
            // Otherwise the click does nothing further and no wait thread starts.
            if (mtinfo.IsCanInvokeApplication(ref exepath))
            {
                mtinfo.InvokeMenuTemplateExcute(exepath, strtype);

                StartModalModeWait();//モードレスに保証させる
            }
        }



        /// <summary>
        /// メニューテンプレートの終了待ちを始める
        /// 本メソッドは、'メニューテンプレートの変更'ボタンのイベントメソッドから呼ばれる
        /// </summary>
        private void StartModalModeWait()
        {
            // A separate thread keeps WaitForExit from blocking the UI thread. A new Thread is a
            // foreground thread by default, so it keeps the process alive until the template
            // program exits.
            Thread thWaitMenuTemplate = new Thread(new ThreadStart(WaitThreadFuncForModelMode));
            thWaitMenuTemplate.Start();
        }

        /// <summary>
        /// メニューテンプレートの終了待ちを開始する
        /// 本メソッドは、'メニューテンプレートの変更'ボタンから呼ばれる
        /// </summary>
        private void WaitThreadFuncForModelMode()
        {
            // Blocks until the launched process ends, then queues FireForModelMode on the UI
            // thread at Send priority, because WPF window objects may only be touched there.
            mtinfo.menuTemplateProc.WaitForExit();
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new dlForModelMode(FireForModelMode));
        }

        /// <summary>
        /// モードレスの解除
        /// </summary>
        private void FireForModelMode()
        {
            // If there is no main window, for example during shutdown, there is nothing to
            // re-enable.
            if (Application.Current.MainWindow == null)
            {
                return;
            }

            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(Application.Current.MainWindow);
            // WindowInteropHelper gives IntPtr.Zero when the Win32 window has not been created. In
            // that case the enable call is skipped.
            if (helper.Handle != IntPtr.Zero)
            {
                OnimushaUICommon.WindowManager.EnableWindow(helper.Handle, true);
            }
        }

        /// <summary>
        /// MTから返す引数と戻り値について
        /// returne code の引数には（0：正常終了,1:キャンセルボタン押下終了,2:∂,
        ///                         3:∂,4:中断終了,5:正常終了/出力失敗 ，6:非想定終了 ）を意味する
        /// 
        /// </summary>
        private void mtinfo_ProcessExitHandler(object sender, MenuTemplateInfoGenerator.ProcessExitEventArgs e)
        {//戻り値が 1:キャンセルボタン押下終了
            // Exit code 1 does nothing; 0 or 3 leads to parsing and display; every other code is
            // ignored as well.
            if (e.ProcessExitCode == 1)
            {//メニュー選択画面には表示しない
            }//戻り値が 0：正常終了 or 
            else if ((e.ProcessExitCode == 0 ||
                     //戻り値が 3:メニューなし終了 or 
                     e.ProcessExitCode == 3))
            {//メニュー選択画面に$(MenuTemplateName)が設定した画像と名称を表示

                MenuTemplateInfoGenerator mtg = MenuTemplateInfoGenerator.GetAnGeneratorInstance();
                string menuTemplateId = string.Empty;
                string menuTemplateName = string.Empty;
                string menuTemplateThumnaiPath = string.Empty;
                MenuTemplateError err = 0;
                System.Collections.ArrayList newAddOnMenuTemplate = new System.Collections.ArrayList(); ;

                // メニューテンプレートからはidを取れないので、xmlを読みに行く...
                err = mtg.ParseXMLFile(ref menuTemplateId, ref menuTemplateName,
                                        ref menuTemplateThumnaiPath, strtype);


                // Only a successful parse replaces the stored fields; a failed one leaves the
                // theme already chosen, which the registry still holds.
                if (err == MenuTemplateError.MENUTEMPLATEERROR_SUCCESS)
                {
                    // EntranceA.GETMENUID is set in every case, so it always reflects the most
                    // recent successful selection of any kind.
                    switch (strtype)
                    {
                        case MenuType.MeunType_VIDEO:
                            this.strVideoFileName = menuTemplateName;
                            this.strVideoThemeId = menuTemplateId;
                            this.strVideoThumbnailFilePath = menuTemplateThumnaiPath;
                            EntranceA.GETMENUID = menuTemplateId;
                            break;
                        case MenuType.MeunType_HDMV:
                            this.strBdmvFileName = menuTemplateName;
                            this.strBdmvThemeId = menuTemplateId;
                            this.strBdmvThumbnailFilePath = menuTemplateThumnaiPath;
                            EntranceA.GETMENUID = menuTemplateId;
                            break;
                        case MenuType.MeunType_BDJAVA:
                            this.strBdjFileName = menuTemplateName;
                            this.strBdjThemeId = menuTemplateId;
                            this.strBdjThumbnailFilePath = menuTemplateThumnaiPath;
                            EntranceA.GETMENUID = menuTemplateId;
                            break;
                    }
                }

                // The name and thumbnail are shown only when the XML parse reported success.
                switch (err)
                {//strBdvFileNameに登録を行う
                    // DisplayMenuTemplate posts the UI update to the dispatcher, so this step is
                    // the same whichever thread raised the exit event.
                    case MenuTemplateError.MENUTEMPLATEERROR_SUCCESS:
                        {
                            EntranceA.GETMENUID = menuTemplateId;
                            DisplayMenuTemplate(menuTemplateName, menuTemplateThumnaiPath);
                            break;
                        }
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Must be set by callers before the change-template button is used, since
        /// MenuTemplateSelect reads it to pick the menu kind.
        /// </summary>
        public string PassType
        {
            get
            {
                return m_PassType;
            }
            set
            {
                m_PassType = value;
            }
        }

        public void DisplayMenuTemplate(string menuTemplateName, string menuTemplateThumnaiPath)
        {
            NotifyDisplayMenuTemplate(menuTemplateName, menuTemplateThumnaiPath);
        }

        private void NotifyDisplayMenuTemplate(string menuTemplateName, string menuTemplateThumnaiPath)
        {
            // BeginInvoke returns at once. The label and image update runs later on the page's UI
            // thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new dlgtNotifyDisplayMenuTemplate(callNotifyDisplayMenuTemplate),
                menuTemplateName, menuTemplateThumnaiPath);
        }

        /// <summary>
        /// An empty name clears the label; otherwise the name fills {0} of a localized format
        /// string. The tooltip and image change only when a thumbnail path is given, so an empty
        /// path leaves the previous picture in place. Any exception is swallowed, which can leave
        /// the update half done.
        /// </summary>
        private void callNotifyDisplayMenuTemplate(string menuTemplateName, string menuTemplateThumnaiPath)
        {
            try
            {
                if (string.IsNullOrEmpty(menuTemplateName))
                {
                    kids.Text = string.Empty;
                }
                else
                {
                    kids.Text = string.Format(stringLoader.GetString("IMP-ENT-00_STR_24-1"), menuTemplateName);
                }

                if (!string.IsNullOrEmpty(menuTemplateThumnaiPath))
                {
                    if (string.IsNullOrEmpty(menuTemplateName))
                    {
                        // With a thumbnail but no name, the tooltip is removed instead of showing
                        // a format string with an empty name.
                        MenuTemplatePath.ToolTip = null;
                    }
                    else
                    {
                        MenuTemplatePath.ToolTip = string.Format(stringLoader.GetString("IMP-ENT-00_TIP_23-1"), menuTemplateName);
                    }

                    if (File.Exists(menuTemplateThumnaiPath))
                    {
                        BitmapImage src = new BitmapImage();
                        src.BeginInit();
                        // new Uri needs an absolute path. A relative one throws
                        // UriFormatException, which the empty catch below absorbs, leaving the old
                        // image.
                        Uri filePath = new Uri(menuTemplateThumnaiPath);
                        src.UriSource = filePath;
                        src.EndInit();
                        MenuTemplatePath.Source = src;
                    }
                    else
                    {
                        // A path that names no existing file clears the picture instead of keeping
                        // a stale one.
                        MenuTemplatePath.Source = null;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on keyboard focus changes. A null NewFocus returns early, so the check is skipped
        /// when focus moves nowhere.
        /// </summary>
        private void onTextboxNameCheck(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                if (e.NewFocus == null)
                    return;

                string strOpusName = txtOpusName.Text;
                // With the limit of 40, a 41-character title triggers the warning while a
                // 40-character one passes.
                if (strOpusName.Length > nWorkNameNumCount)
                {
                    string strMsg = "";
                    strMsg = string.Format(stringLoader.GetString("OMK_CANNOT_START_FOR_LONG_TITLE"), nWorkNameNumCount.ToString());
                    OnimushaUICommon.MessageBox.Show(strMsg, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    // Focus is pulled back to the title box so the user stays there to shorten it,
                    // and the warning's format string receives the limit as text.
                    txtOpusName.Focus();
                    return;
                }
            }
            catch
            {
            }
        }
    }//public partial class LinkVideoBdmvBdj
}
