/*
 * Runs as a single-instance launcher built on WindowsFormsApplicationBase. OnStartup performs an
 * ordered chain of checks: the exit-flag argument, a license check, sessions of other copies, an
 * extra check for non-guest users, an analog device query, running related processes and the
 * Importer event. It creates EntranceA and runs it in the lazily created App only if every check
 * passes. Each failed check shows a message and returns false, and some of them start the Importer
 * executable instead. OnStartupNextInstance brings the running window to the front when the
 * program is launched again. The empty IAnalogCallbackRef members let this object be passed to the
 * analog wrapper in CheckMCE.
 */
using System;
using System.Diagnostics;
using Microsoft.VisualBasic.ApplicationServices;
using System.Windows;
using System.Threading;
using ImporterWrapper;
using System.Windows.Interop;
using OnimushaUICommon;
using Microsoft.Win32;
using CommonWrapper;
using MessageBox = OnimushaUICommon.MessageBox;
using StartupEventArgs = Microsoft.VisualBasic.ApplicationServices.StartupEventArgs;

namespace AutoModeEntrance
{
    /// <summary>
    /// Deriving from WindowsFormsApplicationBase supplies the single-instance handling; the
    /// interface is needed only so CheckMCE can hand this object to the analog device wrapper.
    /// </summary>
    public class EntranceApplicationManager : WindowsFormsApplicationBase, IAnalogCallbackRef
    {
        // 定数定義
        private const string VCIMPORTER = "VCImporter";
        /// <summary>
        /// These are process names as passed to GetProcessesByName, without extension; VCIMPORTER
        /// is also used as an event name and as a file name under the base directory.
        /// </summary>
        private const string VCAUTOMODE = "VCAutoMode";
        private const string TEMJIN = "ctdEditor";
        private const string POOLBAR = "VMStory";
        private const string VCEXPORTER = "VCExporter";
        private const string MCE = "MCE";
        private const string TUNER = "Tuner";
        /// <summary>
        /// Compared exactly, case-sensitively, with the first command-line argument only.
        /// </summary>
        private const string AUTOMODE_EXIT_SEMAPHORE = "mtAutoModeExit";

        private const int MAX_CAPTURE_TIME = 720;
        
        private const string REGEDIT_ROOT = "hklm";
        /// <summary>
        /// Key path under HKEY_LOCAL_MACHINE. Its CurrentVersion value names a subkey, and that
        /// subkey's General key holds the executable paths.
        /// </summary>
        private const string REGEDIT_PATH = @"Software\Sony Corporation\Click to DVD 2";
        private const string REGEDIT_KEY_NAME = "CurrentVersion";
        private const string AUTHORINGAPPPATH = "AuthoringAppPath";
        private const string CTDPATH = "AutoAppPath";

        /// <summary>
        /// Stays null unless an event named VCIMPORTER already exists when OnStartup runs.
        /// </summary>
        private EventWaitHandle eventwaithandle = null;
        private Boolean isAutoModeExitSemaphore = false;
        private ImporterWrapper.ErrorCode errorCode;
        private CAnalogDeviceImporterWrapper analogDeviceImporter = null;

        public EntranceApplicationManager()
            : base()
        {
            //二重起動防止
            this.IsSingleInstance = true;
        }

        private static App currentApp = null;
        /// <summary>
        /// The App is created on first access. OnStartup runs it, and OnStartupNextInstance reads
        /// its MainWindow.
        /// </summary>
        public static App CurrentApp
        {
            get
            {
                if (currentApp == null)
                {
                    currentApp = new App();
                }
                return currentApp;
            }
        }

        /// <summary>
        /// 処理の入口
        /// </summary>
        /// <param name="eventArgs"></param>
        /// <returns></returns>
        protected override Boolean OnStartup(StartupEventArgs eventArgs)
        {
            try
            {
                // An empty command line leaves the flag false, so a resident AutoMode window
                // blocks the launch further down.
                if (eventArgs.CommandLine.Count > 0 && eventArgs.CommandLine[0].ToString() == AUTOMODE_EXIT_SEMAPHORE)
                {
                    isAutoModeExitSemaphore = true;
                }

                // The license check comes first; on failure it returns without calling Shutdown,
                // unlike the two checks that follow.
                CDolbyDigitalLicenseWrapper check = new CDolbyDigitalLicenseWrapper();

                if (!check.IsLicenseOK())
                {
                    MessageBox.Show(MessageBoxManager.OMK_CANNOT_LAUNCH_WITHOUT_LICENSE, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

                #region " USER COUNT "
                // ユーザー数のチェック
                if (!CheckUserCount())
                {
                    MessageBox.Show(MessageBoxManager.OMK_CANNOT_LAUNCH_ANOTHER_USER, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current.Shutdown();
                    return false;
                }
                #endregion " USER COUNT "

                #region " SONY CHECK "
                // ゲストユーザーチェック後にSONYチェックを行う。
                if (EntryPoint.CheckIsGuestUser() == false)
                {
                    CSonyCheckWrapper csc = new CSonyCheckWrapper();
                    if (!csc.Check())
                    {
                        MessageBox.Show(MessageBoxManager.OMK_NOT_PELVOVAN, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                        Application.Current.Shutdown();
                        return false;
                    }
                }
                #endregion " SONY CHECK "

                #region " MCEのチェック"
                // メディアセンターのチェック
                if (CheckMCE())
                {
                    MessageBox.Show(MessageBoxManager.OMK_CANNOT_LAUNCH_ALREADY_MCE_LAUNCHING, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
                #endregion " MCEのチェック"

                #region " ユーザー数判定用のプロセス情報取得"
                // AutoMode.exeの情報
                Boolean isImporterRunning = false;
                // The process lists are a single snapshot, and every launch decision below uses
                // it.
                System.Diagnostics.Process[] process = System.Diagnostics.Process.GetProcessesByName(VCAUTOMODE);
                Process[] importerprocess = Process.GetProcessesByName(VCIMPORTER); // Importerの情報
                Process[] exporterprocess = Process.GetProcessesByName(VCEXPORTER); // Exporterの情報
                Process[] temjinprocess = Process.GetProcessesByName(TEMJIN);       // CTDの情報  
                Process[] poolbarprocess = Process.GetProcessesByName(POOLBAR);     // POOLBARの情報   
                Process[] mceprocess = Process.GetProcessesByName(MCE);             // MCEの情報                
                Process[] tunerprocess = Process.GetProcessesByName(TUNER);         // TUNERの情報               

                // Importerが起動しているかをチェックする
                try
                {
                    // OpenExisting throws when no such event exists; the empty catch leaves the
                    // handle null, so isImporterRunning stays false.
                    this.eventwaithandle = EventWaitHandle.OpenExisting(VCIMPORTER);
                }
                catch
                {
                    // -
                }
                if (this.eventwaithandle != null)
                {
                    isImporterRunning = true;
                }
                #endregion " ユーザー数判定用のプロセス情報取得"

                #region " 起動条件チェック"
                // Checks run in a fixed order (editor, linked application, exporter, then
                // Importer), and the first match decides the message.
                if (temjinprocess.Length > 0)
                {
                    // CTDが起動している
                    MessageBox.Show(MessageBoxManager.OMK_CANNOT_LAUNCH_ALREADY_DISC_AUTHOR_LAUNCHING, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
                if (poolbarprocess.Length > 0)
                {
                    // 他の連携アプリが起動している
                    MessageBox.Show(MessageBoxManager.OMK_MES_CANNOT_LAUNCH_ANOTHER_PROGRAM_USING, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return false;
                }
                if (exporterprocess.Length > 0)
                {
                    // エクスポーターが起動している
                    MessageBox.Show(MessageBoxManager.OMK_CANNOT_LAUNCH_ALREADY_EXP_LAUNCHING, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

                #endregion " 起動条件チェック"
                if (importerprocess.Length > 0)
                {
                    int sessionid = Process.GetCurrentProcess().SessionId;

                    // Only the first Importer process is compared; a match with this session takes
                    // the branch that starts the Importer again.
                    if (sessionid == importerprocess[0].SessionId)
                    {
                        if (isImporterRunning == true)// コンパネとWBコンのImporterが起動しているかどうかを確認する
                        {
                            // A zero timeout tests whether the event is signaled without blocking.
                            // Signaled and unsignaled lead to different messages, but both restart
                            // the Importer and end this launch.
                            if (eventwaithandle.WaitOne(0, false))
                            {
                                //コンパネのImporterが起動している
                                MessageBox.Show(MessageBoxManager.OMK_CANNOT_LAUNCH_ALREADY_IMP_LAUNCHING, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);

                                string importerPath = System.AppDomain.CurrentDomain.BaseDirectory + VCIMPORTER;//importerのパスを取得
                                Process.Start(importerPath);
                                return false;
                            }
                            else
                            {
                                //WBコンのImporterがMenuEditorを起動している
                                MessageBox.Show(MessageBoxManager.OMK_MES_CANNOT_LAUNCH_ANOTHER_PROGRAM_USING, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                                string importerPath = System.AppDomain.CurrentDomain.BaseDirectory + VCIMPORTER;//importerのパスを取得
                                Process.Start(importerPath);
                                return false;
                            }
                        }
                        else
                        {
                            // 入らないはず
                            MessageBox.Show(MessageBoxManager.OMK_MES_CANNOT_LAUNCH_ANOTHER_PROGRAM_USING, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            string importerPath = System.AppDomain.CurrentDomain.BaseDirectory + VCIMPORTER;//importerのパスを取得
                            Process.Start(importerPath);
                            return false;
                        }
                    }
                    else
                    {
                        // An Importer in another session only blocks the launch; no Importer is
                        // started here.
                        MessageBox.Show(MessageBoxManager.IMP_MES_CANNOT_LAUNCH_ANOTHER_USER, MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                }

                // Without the exit flag, a resident AutoMode window is brought to the front and
                // this launch ends. This program's own process is VCAutoModeEntrance, so process
                // holds only resident AutoMode processes.
                if (!this.isAutoModeExitSemaphore)// 課ループのチェック
                {
                    // 常駐アプリのAUTOMODEを正面にする
                    if (process.Length > 0)
                    {
                        CActivateWindow cw = new CActivateWindow();
                        // Activates the first resident process's main window handle and ends this
                        // launch.
                        IntPtr TargetHwnd = process[0].MainWindowHandle;
                        cw.ActiveFrontWindow(TargetHwnd);

                        return false;
                    }
                }

                #region" Check CTDE"
                // MenuEditorエラー判定
                if (!CtdeSetOptions.HasInstallCtde())
                {
                    // Without the editor installed, the launch ends and the Importer is started
                    // instead.
                    string importerPath = System.AppDomain.CurrentDomain.BaseDirectory + VCIMPORTER;//importerのパスを取得
                    MessageBox.Show(MessageBoxManager.OMK_AUTHORING_SERVER_NOT_FOUND, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    Process.Start(importerPath);
                    return false;
                }
                // A version mismatch only warns; the launch continues.
                if (!OnimushaOptions.CheckCtdeVersion())
                {
                    MessageBox.Show(MessageBoxManager.OMK_MES_VER_CHECK_CLICK_TO_DISC_EDITOR, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.None);
                }
                #endregion" CHECK CTDE version "

                // 表示されていない場合、おにむしゃを常駐する
                EntranceA ww = new EntranceA();
                // Run blocks until the WPF application shuts down, with EntranceA as its window.
                CurrentApp.Run(ww);

                // Every path returns false. After the WPF application has ended, this keeps the
                // base class from starting its own main form and message loop.
                return false;
            }
            catch
            {
                // Any unexpected exception ends the launch silently, with no message.
                return false;
            }

        }

        /// <summary>
        /// Called in the first instance each time the program is launched again while it is
        /// running.
        /// </summary>
        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            try
            {
                base.OnStartupNextInstance(eventArgs);

                // 非正面にいるおにむしゃメイン画面を正面に持ってくる
                CActivateWindow caw = new CActivateWindow();
                // If the App has no MainWindow yet, creating the helper throws, and control moves
                // to the title-based search in the catch.
                IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(EntranceApplicationManager.CurrentApp.MainWindow).Handle;
                caw.ActiveFrontWindow(hwnd);
                // 最小化されている場合、通常表示に戻す
                Application.Current.MainWindow.WindowState = WindowState.Normal;
            }
            catch
            {
                // 現在のセッションで正面にないと見つけられない
                // 正面にある場合、最小化かどうかは未確認
                try
                {
                    // Fallback: looks up a top-level window by its title alone; a result of zero
                    // means none was found and nothing is activated.
                    int ret = OnimushaUICommon.WindowManager.FindWindow(null, MessageBoxManager.OMK_TITLE);
                    IntPtr hwnd = new System.IntPtr(ret);
                    if (hwnd != System.IntPtr.Zero)
                    {
                        CActivateWindow caw = new CActivateWindow();
                        caw.ActiveFrontWindow(hwnd);
                    }
                }
                catch
                {
                    // -
                }
            }
        }

        /// <summary>
        /// Lists every process that has this process's name, including itself, and returns false as
        /// soon as one runs in a different session. For example, with the current session 1 and
        /// copies in sessions 1 and 2, the result is false.
        /// </summary>
        private Boolean CheckUserCount()
        {
            Boolean checkData = true;
            Process[] eProcesses = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
            int nID = Process.GetCurrentProcess().SessionId;//ユーザー数判定用の識別子を取得

            foreach (Process eProcess in eProcesses)
            {
                if (nID != eProcess.SessionId)
                {
                    checkData = false;
                    break;
                }
            }

            return checkData;
        }

        /// <summary>
        /// Initializes the analog device with this object as callback, queries it with a tick value
        /// of 5, then uninitializes it. If an exception is thrown before the query result is
        /// stored, the method returns false.
        /// </summary>
        private Boolean CheckMCE()
        {
            Boolean isMCE = false;
            UInt32 ticktime = MAX_CAPTURE_TIME;

            try
            {
                this.analogDeviceImporter = new CAnalogDeviceImporterWrapper();
                this.analogDeviceImporter.InitializeAnalogDevice(this);

                //--------MCE起動したかどうか確認--------
                ticktime = uint.Parse("5");
                this.errorCode = this.analogDeviceImporter.QueryCanCapturing(ticktime);

                if (this.errorCode == ErrorCode.ERROR_ANALOG_MCE_LAUNCHING)
                {
                    isMCE = true;
                }
                else
                {
                    isMCE = false;
                }

                this.analogDeviceImporter.UninitializeAnalogDevice();
            }
            catch (Exception)
            {
                return isMCE;
            }

            return isMCE;
        }

        #region IAnalogCallbackRef メンバ

        /// <summary>
        /// All callback members are intentionally empty; only the query result in CheckMCE is used.
        /// </summary>
        public void CapturingCompleted()
        {
        }

        public void WritingTickTime(uint tickTime)
        {
        }

        public void NotifyAnalogCapturingScheduled()
        {
        }

        public void NotifyAnalogCapturingExistMceUIExe()
        {
        }

        public void NotifyAnalogCapturingDiskIsFull()
        {
        }

        public void NotifyCapturingFailed(int errorcode)
        {
        }

        public void NotifyCopyProtectChanged(bool bChange)
        {
        }

        public void NotifyTunerReleased()
        {
        }

        public void NotifyStopProgram(ImporterWrapper.stopProgram method)
        {
        }

        public void NotifyNASReadOnly()
        {
        }

        #endregion

        #region 戻り値の取得
        /// <summary>
        /// Returns true only when the root key has content, CurrentVersion is read as non-null, and
        /// the ExeName value under that version's General key names an existing file. For example,
        /// a CurrentVersion of "X" makes it read the same path as REGEDIT_PATH plus "\X\General".
        /// Any exception yields false.
        /// </summary>
        public Boolean AuthoringServerCTDIsInstall(string ExeName)
        {
            Boolean isExist = false;
            try
            {
                if (IsRegisterItemExist(REGEDIT_PATH))
                {
                    // レジストリからCCSを取得する
                    string currentCCSFolder = Regedit.Read(REGEDIT_PATH, REGEDIT_KEY_NAME);
                    if (currentCCSFolder != null)
                    {
                        string LocalCCSPath = @"Software\Sony Corporation\Click to DVD 2\" + currentCCSFolder;
                        string LocalCTDPath = LocalCCSPath + @"\General";
                        if (Regedit.Read(LocalCTDPath, ExeName) != null && System.IO.File.Exists(Regedit.Read(LocalCTDPath, ExeName)))
                        {
                            isExist = true;
                        }
                    }
                }
            }
            catch
            {
                isExist = false;
            }
            return isExist;
        }
        #endregion

        # region レジストリのリード
        /// <summary>
        /// Opens the key read-only under HKEY_LOCAL_MACHINE. It counts as existing only if it has
        /// at least one subkey or value, so an empty key, a missing key or any failure gives false.
        /// </summary>
        public static bool IsRegisterItemExist(string strPath)
        {
            bool isExist = false;

            try
            {
                string[] itemList = null;
                string[] keyList = null;
                RegistryKey endMainKey = Registry.LocalMachine;
                RegistryKey installregedit = endMainKey.OpenSubKey(strPath, false);

                if (installregedit != null)
                {
                    itemList = installregedit.GetSubKeyNames();
                    keyList = installregedit.GetValueNames();

                    if (itemList != null && keyList != null)
                    {
                        if (itemList.Length > 0 || keyList.Length > 0)
                        {
                            isExist = true;
                        }
                    }
                }
            }
            catch
            {
                isExist = false;
            }

            return isExist;
        }
        #endregion
    }
}
