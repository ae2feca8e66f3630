/*
 * Starts the program as a single-instance WPF app and holds off the end of a Windows session while
 * a disc burn is running. Main first creates a named mutex open to everyone if the user counts as
 * a guest. It then builds the SingleInstanceManager, calls InitializeComponent on
 * SingleInstanceManager.CurrentApp and hands control to the manager's Run. AppStartup subscribes
 * to AutoModelProgressUI's burn-status delegate, whose reports land in isDiscBruning, and
 * OnSessionEnding reads that flag to cancel the session end and post a reason on the main window.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;


using ImporterWrapper;
using ExporterWrapper;


namespace AutoMode
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Latest burn state reported through GetDiscBrunStatus; OnSessionEnding holds the session
        /// open only while it is true.
        /// </summary>
        private bool isDiscBruning     = false;
        /// <summary>
        /// Zero until the first blocked session end, when it is read from MainWindow once and then
        /// reused.
        /// </summary>
        private IntPtr mainWindowHandle = IntPtr.Zero;

       /// <summary>
       /// Win32 call that attaches a reason string to a window, so Windows shows it while that
       /// window blocks shutdown; LPWStr marshals the text as UTF-16.
       /// </summary>
       [DllImport("user32", SetLastError = false)]
       public static extern bool ShutdownBlockReasonCreate(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)]string pwszReason);

       [DllImport("user32", SetLastError = false)]
       public static extern bool ShutdownBlockReasonDestroy(IntPtr hWnd);

       [STAThread]
       public static void Main(string[] args)
       {

           try
           {
               if (App.CheckIsGuestUser())
               {
                   bool result = false;
                   var mutexSecurity = new System.Security.AccessControl.MutexSecurity();

                   var rule = new System.Security.AccessControl.MutexAccessRule(
                       new System.Security.Principal.SecurityIdentifier(
                           System.Security.Principal.WellKnownSidType.WorldSid, null),
                       System.Security.AccessControl.MutexRights.Modify | System.Security.AccessControl.MutexRights.Synchronize,
                       System.Security.AccessControl.AccessControlType.Allow);
                   mutexSecurity.AddAccessRule(rule);
                   // The Global\ prefix puts the name in the namespace shared by all sessions, and
                   // the rule grants Modify and Synchronize to the world SID.
                   new System.Threading.Mutex(false, @"Global\.net clr networking", out result, mutexSecurity);		
               }

               OnimushaUICommon.WindowManager.RunWinFormEnviron();
               SingleInstanceManager appManager = new SingleInstanceManager();
               SingleInstanceManager.CurrentApp.InitializeComponent();
               // IsSingleInstance is set in the manager's constructor, so the first process runs
               // OnStartup and a later launch is routed to OnStartupNextInstance in the first one.
               appManager.Run(args);
           }
           catch { }
       }

       /// <summary>
       /// True only when the account is in the Guest role and in no built-in role other than Guest
       /// and User. For example, a member of Users and Guests gives true, and one also in
       /// Administrators gives false. Any exception gives false.
       /// </summary>
       public static bool CheckIsGuestUser()
       {
           bool result = false;

           try
           {
               System.Security.Principal.WindowsIdentity winIdentity = 
                   System.Security.Principal.WindowsIdentity.GetCurrent();

               if (winIdentity != null)
               {
                   System.Security.Principal.WindowsPrincipal winPritincipal = new 
                       System.Security.Principal.WindowsPrincipal(winIdentity);
                   if (winPritincipal != null)
                   {
                       bool otherUser =false;
                       Array enumValues=Enum.GetValues(typeof(System.Security.Principal.WindowsBuiltInRole));
                       for (int i = 0; i < enumValues.Length;i++)
                       {
                           System.Security.Principal.WindowsBuiltInRole enumItem = 
                               (System.Security.Principal.WindowsBuiltInRole)(enumValues.GetValue(i));
                           if ((enumItem != System.Security.Principal.WindowsBuiltInRole.Guest)
                               &&(enumItem != System.Security.Principal.WindowsBuiltInRole.User))
                           {
                               otherUser = otherUser||(winPritincipal.IsInRole(enumItem));
                           }
                       }
                       if (!(otherUser))
                       {
                            result = winPritincipal.IsInRole(
                                    System.Security.Principal.WindowsBuiltInRole.Guest);
                       }
                       
                   }
               }
           }
           catch{}

           return result;
       }

        #region SingleInstanceManager

        /// <summary>
        /// Brings the window from WindowManager.ActiveHandle to the foreground when a second launch
        /// is routed here; failures are ignored.
        /// </summary>
        public void Activate()
        {
            try
            {
                IntPtr winHandle =
                        OnimushaUICommon.WindowManager.ActiveHandle;
                OnimushaUICommon.WindowManager.SetForegroundWindow(winHandle);
            }
            catch { }
        }

        private void AppStartup(object sender, StartupEventArgs args)
        {
            AutoModelProgressUI.exporter += new AutoModelProgressUI.DiscBruningEventHandler(GetDiscBrunStatus);
        }

        private void GetDiscBrunStatus(object sender, DiscBruningEventArgs e)
        {
            this.isDiscBruning = e.isDiscBruning;
        }

        //Called when OS shut down, more concretly. it will be called if SessionEnding returns falls in default processing. 
        protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
        {
            try
            {
                // With no burn running nothing is changed, so the session end goes ahead.
                if (isDiscBruning == false) return;

                e.Cancel = true;

                if (this.mainWindowHandle == IntPtr.Zero)
                {
                    System.Windows.Interop.WindowInteropHelper helper =
                                   new System.Windows.Interop.WindowInteropHelper(this.MainWindow);
                    this.mainWindowHandle = helper.Handle;
                }
                // Registers the text that Windows shows for this window on the shutdown screen
                // while it holds the session open.
                App.ShutdownBlockReasonCreate(this.mainWindowHandle,
                    MessageBoxManager.SHUT_DOWN_BLOCK_DISC_BURNING);

                base.OnSessionEnding(e);
            }
            catch { }
        }
        #endregion
    }
}
