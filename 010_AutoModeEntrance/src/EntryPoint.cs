/*
 * Starts the entrance program. It sets up the background environment and computes the DPI-scaled
 * window size, then creates the application manager and, for guest users, creates or opens a named
 * global mutex. If the scaled window does not fit the screen, it asks the user before running, and
 * a "No" ends Main without running. If anything throws, it looks for a window with the same title
 * and brings it forward, shutting down if that attempt throws. CheckIsGuestUser counts a user as a
 * guest only if they hold the Guest role and no built-in role other than Guest or User.
 */
using System;
using System.Windows;
using System.Threading;
using Microsoft.Win32;
using System.Windows.Controls;
using OnimushaUICommon;

namespace AutoModeEntrance
{
    /// <summary>
    /// The class EntryPoint.
    /// set all areas of its entrance.
    /// </summary>
    public class EntryPoint
    {
        /// <summary>
        /// WPF requires the main thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // back ground IO
            OnimushaUICommon.WindowManager.RunWinFormEnviron();
            int systemDPI = SystemInfo.GetSystemDPI();
            // Scales the 1024x568 base size by DPI/96. At 144 DPI this gives 1536x852.
            int modeEntranceWidth = 1024 * systemDPI / 96;
            int modeEntranceHeight = 568 * systemDPI / 96;
            int screenInfoWidth = OnimushaUICommon.SystemInfo.GetWindowScreenWidth();
            // Reserves 30 units of screen height, scaled the same way, so 30 pixels at 96 DPI.
            int screenInfoHeight = OnimushaUICommon.SystemInfo.GetWindowScreenHeight() - 30 * systemDPI / 96;
            MessageBoxResult result;
            // A separate loader supplies the title and prompts used in Main, including inside the
            // catch block.
            StringLoader stringLoaderDataprovider = new StringLoader();

            // The title is also the window name searched for in the catch block.
            string strTitle = stringLoaderDataprovider.GetString("IMP-ENT-00_STR_1-1");
            string strmesModeEntranceDpiChange = stringLoaderDataprovider.GetString("OMK_MES_CONFIRM_TO_LAUNCH_DPI_SCALE");
            string strmesScreenResolutionChange = stringLoaderDataprovider.GetString("OMK_MES_CONFIRM_TO_LAUNCH_SCREEN_RESOLUTION");
            MessageBoxResult msgResult;
            try
            {
                SystemMessage.setErrorMode();

                //Instantiate the entrance application and delegate all events to the application object.
                EntranceApplicationManager app = new EntranceApplicationManager();

                EntranceApplicationManager.CurrentApp.InitializeComponent();

                // Only guest users go through the mutex setup.
                if (CheckIsGuestUser())
                {
                    bool mutexCreate = false;
                    //Get back the permission background from Vista
                    System.Security.AccessControl.MutexSecurity mutexSecurity = new System.Security.AccessControl.MutexSecurity();
                    // The world SID, so the access rule below applies to everyone.
                    System.Security.Principal.SecurityIdentifier everyoneSid = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null);
                    mutexSecurity.AddAccessRule(new System.Security.AccessControl.MutexAccessRule(everyoneSid, System.Security.AccessControl.MutexRights.Synchronize | System.Security.AccessControl.MutexRights.Modify, System.Security.AccessControl.AccessControlType.Allow));
                    // Creates or opens the named global mutex with that access rule. mutexCreate
                    // reports which of the two happened.
                    System.Threading.Mutex m = new Mutex(false, "Global\\.net clr networking", out mutexCreate, mutexSecurity);
                }

                // Either dimension falling short triggers a prompt. At 96 DPI on a 1024x600
                // screen, the usable height is 570, which is at least 568, so the program runs
                // directly.
                if (screenInfoHeight < modeEntranceHeight || screenInfoWidth < modeEntranceWidth)
                {
                    // A DPI above 96 selects the DPI-scaling prompt, and otherwise the
                    // screen-resolution prompt. Only "Yes" runs the app.
                    if (systemDPI > 96)
                    {
                        result = OnimushaUICommon.MessageBox.Show(strmesModeEntranceDpiChange,
                                   strTitle,
                                   MessageBoxButton.YesNo, MessageBoxImage.Warning);
                        if (result == MessageBoxResult.Yes)
                        {
                            app.Run(args);
                        }
                    }
                    else
                    {
                        msgResult = OnimushaUICommon.MessageBox.Show(strmesScreenResolutionChange,
                                                  strTitle,
                                                 MessageBoxButton.YesNo, MessageBoxImage.Warning);
                        if (msgResult == MessageBoxResult.Yes)
                        {
                            app.Run(args);
                        }
                    }
                }
                else
                {
                    app.Run(args);
                }
            }
            catch
            {
                try
                {
                    //If the entrance has launched, bring it to the front.
                    int windowHandleValue = OnimushaUICommon.WindowManager.FindWindow(null, strTitle);
                    IntPtr windowHandle = new IntPtr(windowHandleValue);
                    if (windowHandle != IntPtr.Zero)
                    {
                        // 1 is the Win32 show-normal command passed to ShowWindowAsync.
                        int showNormal = 1;
                        // The window is restored only if it was successfully brought to the
                        // foreground.
                        if (OnimushaUICommon.WindowManager.SetForegroundWindow(windowHandle))
                        {
                            OnimushaUICommon.WindowManager.ShowWindowAsync(windowHandle, showNormal);
                        }
                    }
                }
                catch
                {
                    //bringing it to the front failed, shut this app down
                    App.Current.Shutdown();
                }
            }
        }

        public static bool CheckIsGuestUser()
        {
            bool ret = false;

            try
            {
                System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
                if (identity != null)
                {
                    System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
                    if (principal != null)
                    {
                        bool isRole = false;
                        // Checks every built-in role except Guest and User. Holding any of them
                        // means the user is not treated as a guest.
                        Array roles = System.Enum.GetValues(typeof(System.Security.Principal.WindowsBuiltInRole));
                        for (int i = 0; i < roles.Length; i++)
                        {
                            System.Security.Principal.WindowsBuiltInRole role = (System.Security.Principal.WindowsBuiltInRole)roles.GetValue(i);

                            if (role != System.Security.Principal.WindowsBuiltInRole.Guest && role != System.Security.Principal.WindowsBuiltInRole.User)
                            {
                                isRole = isRole || principal.IsInRole(role);
                            }
                        }

                        if (!isRole)
                        {
                            // Reached only with no other role, so the result is simply whether the
                            // user is in the Guest role.
                            ret = principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Guest);
                        }
                    }
                }
            }
            catch
            {
            }

            // Any exception while querying the identity leaves the result false.
            return ret;
        }

    }
}
