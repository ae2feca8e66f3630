using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.Windows.Media.TextFormatting;
using System.Data;
using Microsoft.Win32;

using Exporter.Properties;
using ExporterWrapper;
using OnimushaUICommon;

using CommonWrapper;

namespace Exporter
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Static flags shared across the process, read and written by code outside this class.
        /// </summary>
        static internal bool m_IsActiveStop = false;
        private IntPtr mainWindowHandle = IntPtr.Zero;

        static internal bool m_IsAppSet = false;
        StringLoader stringloader;

        /// <summary>
        /// Creates a reason, string pair and associates it with a specified window, indicating to the operating system
        /// that the application should not be terminated at this time.
        /// </summary>
        /// <param name="hWnd">The handle to the main window for this application.</param>
        /// <param name="pwszReason">The reason the application should not be terminated.</param>
        /// <returns>true if the reason is created; otherwise, false</returns>
        /// <remarks>
        /// This function is called by an application to indicate that it should not be terminated during logoff.
        /// In most cases, this is because the application is performing a critical operation that should not be interrupted by the user.
        ///
        /// An application may check for pending critical operations within its WM_QUERYENDSESSION and WM_ENDSESSION message handlers.
        /// If the application is currently engaged in a critical operation when WM_QUERYENDSESSION is received,
        /// the application should immediately call ShutdownBlockReasonCreate and return FALSE.
        ///
        /// If an application calls ShutdownBlockReasonCreate and returns FALSE to WM_QUERYENDSESSION,
        /// the system stops shutdown and shows a message box that displays the application's name and
        /// the reason passed in the pwszReason parameter.
        ///
        /// By default, the system cannot log off, shut down, or restart when the application is hung (not processing Windows messages).
        /// The message box displays the pwszReason string to inform the user why the system cannot process the shutdown.
        /// There is an application setting, AutoEndTasks, that determines whether the system terminates a hung application during a shutdown.
        /// </remarks>
        [DllImport("user32")]
        public static extern bool ShutdownBlockReasonCreate(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)]
           string pwszReason);

        /// <summary>
        /// Frees the specified shutdown reason created for a window by the ShutdownBlockReasonCreate function
        /// and indicates to the operating system that the reason is no longer valid.
        /// </summary>
        /// <param name="hWnd">The handle to the application main window that is reporting the reason.</param>
        /// <returns>true if the reason is destroyed, otherwise false</returns>
        /// <remarks>
        /// This function should be called during or after the application returns from the WM_ENDSESSION message handler.
        /// If some critical operation is still pending in the application, the application should delay calling
        /// this function until all operations are complete. During the interval between the WM_QUERYENDSESSION
        /// and WM_ENDSESSION messages, other WM_QUERYENDSESSION messages may be received (to display
        /// two message boxes, one from the system and one from the application), but only one final WM_ENDSESSION message is received.
        /// </remarks>
        [DllImport("user32")]
        public static extern bool ShutdownBlockReasonDestroy(IntPtr hWnd);

        [STAThread]
        public static void Main(String[] args)
        {
            // Runs before any WPF window is created, so the sizes below are measured in the
            // WinForms environment set up here.
            WindowManager.RunWinFormEnviron();

            int dpival = SystemInfo.GetSystemDPI();
            // The minimum window size scaled from 96 DPI; at 144 DPI, 1024x568 becomes 1536x852.
            int width = 1024 * dpival / 96;
            int height = 568 * dpival / 96;

            int widthWindowAvailableScreen = SystemInfo.GetWindowScreenWidth();
            int heightWindowAvailable;
            // Keeps 30 units at 96 DPI (45 px at 144 DPI) of the screen height in reserve, so
            // fitting is checked against a slightly smaller area.
            heightWindowAvailable = SystemInfo.GetWindowScreenHeight() - 30 * dpival / 96;

            //
            // 言語別にリソース切り替え
            //
            StringLoader loader = new StringLoader();
            // Must run before the strings below are loaded so that the title and messages come in
            // the selected language.
            loader.SetAuthoringLangType();
            // The title is also used later to find the running instance's window by its caption,
            // so it must match the main window's title.
            string strTitle = loader.GetString("EXP_MW-EXP00_RES_1");
            string strDPIMessage = loader.GetString("EXP_MES_CONFIRM_TO_LAUNCH_DPI_SCALE");
            string strResolution = loader.GetString("EXP_MES_CONFIRM_TO_LAUNCH_SCREEN_RESOLUTION");
            MessageBoxResult result;
            MessageBoxResult resultForScreenResolution;

            //
            // UI App クラスにコンテキストを渡す
            //
            try
            {
                SystemMessage.setErrorMode();

                ExporterAppMgr appMgr = ExporterAppMgr.GetExporterAppMgr();
                ExporterAppMgr.CurrentApp.InitializeComponent();

                // For guest users a globally named mutex is opened with Synchronize and Modify
                // rights for everyone, so other sessions can open it too.
                if (ExporterAppMgr.CheckIsGuestUser())
                {
                    bool isRootInstance = false;
                    MutexSecurity mtxSecAutho = new MutexSecurity();
                    SecurityIdentifier wellKnownSidAutho = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                    MutexAccessRule mtxARAutho = new MutexAccessRule(wellKnownSidAutho, MutexRights.Synchronize | MutexRights.Modify, AccessControlType.Allow);
                    mtxSecAutho.AddAccessRule(mtxARAutho);
                    Mutex mtxForAuthorization = new Mutex(false, "Global\\.net clr networking", out isRootInstance, mtxSecAutho);
                }

                // When the window will not fit, the user is warned and the app runs only if they
                // answer Yes; a No ends Main without running.
                if (height > heightWindowAvailable || width > widthWindowAvailableScreen)
                {
                    // Above 96 DPI scaling is the likely cause, so the DPI message is shown;
                    // otherwise the resolution message is shown.
                    if (dpival > 96)
                    {
                        result = OnimushaUICommon.MessageBox.Show(strDPIMessage, strTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                        if (result == MessageBoxResult.Yes)
                        {
                            appMgr.Run(args);
                        }
                    }
                    else
                    {
                        resultForScreenResolution = OnimushaUICommon.MessageBox.Show(strResolution, strTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                        if (resultForScreenResolution == MessageBoxResult.Yes)
                        {
                            appMgr.Run(args);
                        }
                    }
                }
                else
                {
                    appMgr.Run(args);
                }
            }
            catch
            {
                // Any failure above, including a failure to start a second instance, lands here;
                // guest users hand their arguments to the running instance instead.
                if (ExporterAppMgr.CheckIsGuestUser())
                {
                    // 只能是单实例
                    try
                    {
                        Int32 lFileMap = 0;

                        // Released both before and after reading, so the mapping is not left held
                        // by this process.
                        CFileMapWrapper.Release();
                        // 检查映射文件是否存在
                        if (CFileMapWrapper.IsFileMapExist())
                        {
                            // 打开文件映射对象
                            // 取得主窗口句柄
                            lFileMap = CFileMapWrapper.GetFileMapContent();
                        }
                        CFileMapWrapper.Release();

                        // The visible main window is found by title and brought forward; it is a
                        // separate handle from the one read from the mapping.
                        Int32 hMainWnd = WindowManager.FindWindow(null, strTitle);
                        IntPtr hWnd = new IntPtr(hMainWnd);
                        IntPtr hWndMapFile = new IntPtr((Int32)lFileMap);

                        // 窗口最小化的情况下还原窗口
                        if (hWnd != IntPtr.Zero)
                        {
                            // 1 is SW_SHOWNORMAL, so a minimized window is restored.
                            int nCmdShow = 1;
                            if (WindowManager.SetForegroundWindow(hWnd))	// 激活窗口
                            {
                                WindowManager.ShowWindowAsync(hWnd, nCmdShow);	// 显示窗口
                            }
                        }

                        if (args.Length > 0)
                        {
                            WindowManager.COPYDATASTRUCT myCopyDataStruct;
                            myCopyDataStruct = new WindowManager.COPYDATASTRUCT();

                            // 取得命令行参数
                            myCopyDataStruct.lpData = EncrypCommandLine(args);
                            // 为结构体赋值
                            myCopyDataStruct.cbData = myCopyDataStruct.lpData.Length * 2;

                            // 结构体需要传输的数据,这里必须显式调用 Marshal.StructureToPtr() 方法，将结构体对象转换为非托管的对象指针
                            IntPtr ptrCopyData = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(new WindowManager.COPYDATASTRUCT()));
                            System.Runtime.InteropServices.Marshal.StructureToPtr(myCopyDataStruct, ptrCopyData, false);
                            // SendMessage is synchronous, so the buffer stays valid until the
                            // receiver returns and can be freed just after.
                            WindowManager.SendMessage(hWndMapFile, (int)WindowManager.WindowsMessages.WM_COPYDATA, IntPtr.Zero, ptrCopyData);	// 通过发送 WM_COPYDATA 发送数据
                            // 释放内存
                            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrCopyData);
                        }
                        else
                        {
                            // With no arguments a bare message 1025 (WM_USER + 1) is sent so the
                            // running instance can activate itself.
                            WindowManager.SendMessage(hWndMapFile, 1025, IntPtr.Zero, IntPtr.Zero);
                        }
                    }
                    catch
                    {
                        // A failure while forwarding ends this process.
                        Application.Current.Shutdown();
                    }
                }
                else
                {
                    Application.Current.Shutdown();
                }
            }
        }

        /// <summary>
        /// Encryption the command-line param
        /// </summary>
        /// <param name="args">String array, params by command-line</param>
        /// <returns>Command-line string</returns>
        public static string EncrypCommandLine(String[] args)
        {
            String stringAll = String.Empty;

            // An empty array gives an empty string; every argument, the last included, is followed
            // by ';'.
            if (args.Length > 0)
            {
                foreach (string str in args)
                {
                    stringAll += str;
                    stringAll += ";";
                }
            }

            return stringAll;
        }

        /// <summary>
        /// Decryption the command-line param
        /// </summary>
        /// <param name="commandline">Command-line string</param>
        /// <returns>Command-line params</returns>
        public static ReadOnlyCollection<String> DecrypCommandLine(String commandline)
        {
            IList<String> commandLineArray = new List<String>();
            // The trailing ';' yields an empty last item, and empty items are skipped, so empty
            // arguments are not kept.
            String[] params1 = commandline.Split(';');

            foreach (string str in params1)
            {
                if (!string.IsNullOrEmpty(str))
                {
                    commandLineArray.Add(str);
                }
            }
            ReadOnlyCollection<String> readCollection = new ReadOnlyCollection<String>(commandLineArray);
            return readCollection;
        }

        /// <summary>
        /// Exceptions are swallowed, so a main window that is not yet a MainUI leaves activation
        /// silently undone.
        /// </summary>
        public void Activate()
        {
            try
            {
                bool isMainFocus = true;

                m_IsAppSet = true;
                // If the main window owns open child windows, focus goes to them rather than to
                // the main window.
                if (MainWindow.OwnedWindows.Count > 0)
                {
                    isMainFocus = false;
                }
                else
                {
                    isMainFocus = true;
                }
                MainWindow.WindowState = ((MainUI)MainWindow).MainWindowState;
                ((MainUI)MainWindow).ResponseActiveOperate(isMainFocus);
            }
            catch
            {
            }
        }

        void OnStartup(object sender, StartupEventArgs args)
        {
            // Registered at startup, so exceptions thrown before Startup fires are not handled
            // here.
            DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(DispatcherExceptionHandler);
        }

        private void DispatcherExceptionHandler(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs args)
        {
            //
            // 予想外のエラー
            //
            StringLoader loader = (StringLoader)((ObjectDataProvider)Resources["StringLoaderKey"]).Data;
            // Handled is left false, so WPF still treats the exception as unhandled after the
            // message is shown.
            OnimushaUICommon.MessageBox.Show(loader.GetString("EXP_MES_UNEXPECTED_ERROR_S"), loader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// The end of the session is refused only while a visible DiscBurningProgressUI is among
        /// the main window's owned windows.
        /// </summary>
        protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
        {
            try
            {
                bool isBurning = false;
                if (MainWindow.OwnedWindows.Count != 0)
                {
                    foreach (Window window in MainWindow.OwnedWindows)
                    {
                        if (window is DiscBurningProgressUI)
                        {
                            if (window.Visibility == Visibility.Visible)
                            {
                                isBurning = true;
                                break;
                            }
                        }
                    }
                }

                if (isBurning == false)
                {
                    return;
                }

                // Cancel is set before the reason is registered, so a failure below still leaves
                // the shutdown refused.
                e.Cancel = true;
                // The handle is cached, so it is read from the main window only once.
                if (this.mainWindowHandle == IntPtr.Zero)
                {
                    //taking reference to main window.
                    WindowInteropHelper windowUnderConsideration = new WindowInteropHelper(this.MainWindow);
                    //get the handle to main window.
                    this.mainWindowHandle = windowUnderConsideration.Handle;
                }
                if (stringloader == null)
                {
                    stringloader = (StringLoader)((ObjectDataProvider)Application.Current.
                       Resources["StringLoaderKey"]).Data;
                }
                // Gives the system the localized text to show on its shutdown-blocked screen.
                ShutdownBlockReasonCreate(this.mainWindowHandle, this.stringloader.GetString("SHUT_DOWN_BLOCK_DISC_BURNING"));

                //Notifies the system that the user has requested that the computer be shut down; Message handled = false;
                base.OnSessionEnding(e);
            }
            catch
            {
            }
        }
    }
}
