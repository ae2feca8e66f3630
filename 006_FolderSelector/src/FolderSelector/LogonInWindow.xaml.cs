/*
 * Drives a sign-in dialog that collects a user name and password for one folder and registers that
 * folder through a folder watcher supplied by the caller. The caller sets FolderWatcher, AppName
 * and Path before showing the window. The Loaded handler wires up the buttons and text fields, and
 * OK stays disabled until either field holds text. OK registers the folder under a wait cursor and
 * closes with DialogResult true on success; otherwise it shows an error and returns focus to the
 * user name. The window registers with a wait-cursor hook in the constructor and unregisters in
 * OnClosing.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;


using PelrinixUICommon;
using OnimushaUICommon;

namespace FolderSelector
{
    /// <summary>
    /// LogonInWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class LogonInWindow : System.Windows.Window , System.Windows.Markup.IComponentConnector
	{
        private FolderWatchWrapper.FolderWatcher m_folderWatcher;
        private IWndWaitHook m_waitHook;

        private const string STRINGLOADER = "stringLoaderKey";
        private PelrinixUICommon.StringLoader m_resourceStringLoader;

        public LogonInWindow()
		{
			this.InitializeComponent();
            
            // The string loader comes from the window's XAML resources, so this must run after
            // InitializeComponent, and the title lookup below depends on it.
            m_resourceStringLoader = this.Resources[STRINGLOADER] as PelrinixUICommon.StringLoader;
            // This name must match the one passed to UnRegisteWindow in OnClosing, or the
            // registration is never released.
            m_waitHook = WndWaitHook.RegisteWindow(this, "LogonInWindow");

            this.Title = m_resourceStringLoader.GetString(TITLE);

            Loaded += new RoutedEventHandler(LogonInWindow_Loaded);
		}

        void LogonInWindow_Loaded(object sender, RoutedEventArgs e)
        {
            btnOK.IsEnabled = false;

            btnCancel.Click += new RoutedEventHandler(OnBtnCancelClick);
            btnOK.Click += new RoutedEventHandler(OnBtnOKClick);

            txtboxUserName.TextChanged += new TextChangedEventHandler(OnTextChanged);
            txtboxPassword.PasswordChanged += new RoutedEventHandler(OnTextChanged);

            txtboxUserName.Focus();
        }

        private void OnTextChanged(object sender, RoutedEventArgs e)
        {
            // Either field alone is enough to enable OK; for example, a user name with an empty
            // password still enables it.
            if (txtboxUserName.Text.Length > 0 || txtboxPassword.Password.Length > 0)
            {
                btnOK.IsEnabled = true;
            }
            else
            {
                btnOK.IsEnabled = false;
            }
        }

        private void OnBtnOKClick(object sender, RoutedEventArgs e)
        {
            // If the caller never set a watcher, the click does nothing and the dialog stays open.
            if (m_folderWatcher != null)
            {
                m_waitHook.ChangeWaitCursor(true);

                m_folderWatcher.CreateRegisteredFolder(m_appName, m_path,
                    txtboxUserName.Text, txtboxPassword.Password);
                // Only S_OK counts as success in the check below; any other return value is
                // treated as a failed registration.
                int hr = m_folderWatcher.RegisterFolder3();

                // The cursor is restored before the result is checked, so the error box below is
                // not shown under a wait cursor.
                m_waitHook.ChangeWaitCursor(false);

                if ((int)ERRORCODE.S_OK == hr)
                {
                    // The watcher's registered folders are refreshed only after a successful
                    // registration and before the dialog closes.
                    m_folderWatcher.RegisteredFolderRefresh();
                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    string msgErr = m_resourceStringLoader.GetString("IMP_Dialog-01_MSG_7");
                    PelrinixUICommon.MessageBox.Show(msgErr, m_appName,
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);

                    // Placing the caret at the end of the user name lets the user correct the text
                    // instead of retyping it.
                    txtboxUserName.SelectionStart = txtboxUserName.Text.Length;
                    txtboxUserName.Focus();
                }
            }
        }

        private void OnBtnCancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        public static RoutedCommand userNameGetFocusCommand =
            new RoutedCommand("UserName", typeof(LogonInWindow));

        private void OnUserNameGetFocus(object sender, RoutedEventArgs e)
        {
            txtboxUserName.Focus();
        }

        public static RoutedCommand passwordetFocusCommand =
            new RoutedCommand("Password", typeof(LogonInWindow));

        private void OnPasswordGetFocus(object sender, RoutedEventArgs e)
        {
            txtboxPassword.Focus();
        }

        private const string TITLE = "IMP-Dialog-02_STR_11";

        private string m_appName = string.Empty;
        private string m_path = string.Empty;

        /// <summary>
        /// Write-only; it must be set before OK is pressed, or the click is ignored.
        /// </summary>
        public FolderWatchWrapper.FolderWatcher FolderWatcher
        {
            set { m_folderWatcher = value; }
        }

        /// <summary>
        /// Used both as the application name for registration and as the caption of the error
        /// message box.
        /// </summary>
        public string AppName
        {
            set { m_appName = value; }
        }

        public string Path
        {
            set { m_path = value; }
        }

        /// <summary>
        /// Unregistering here pairs with the registration in the constructor, so closing through
        /// either button or the window frame releases the hook.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            WndWaitHook.UnRegisteWindow("LogonInWindow");
            base.OnClosing(e);
        }
    }
}
