/*
 * Decides at startup whether the application may run by applying three checks in order. First
 * comes a hardware check through a native wrapper, skipped when CheckIsGuestUser reports a guest.
 * Next is a check that no process with this process's name runs in another session, and last a
 * license check through a second wrapper. The first failing check shows its message box and
 * returns false. Any exception also yields false, with no message.
 */
using System;
using System.Windows;

namespace EditorDll.EditorUtility
{
    public class ValidateLogIn
    {
        /// <summary>
        /// Resolved once, when the class is first used, and shared by every message box below.
        /// </summary>
        private static StringLoader stringloader = StringLoaderCreator.GetStringLoader;

        public static bool IsCanStartUpTheApplication()
        {
            bool result = false;
            try
            {
                // hardware checker
                if (!CheckIsGuestUser())
                {
                    CommonWrapper.CSonyCheckWrapper sonyCheck = new CommonWrapper.CSonyCheckWrapper();
                    if (sonyCheck.Check() == false)
                    {
                        MessageBox.Show(stringloader.GetString("EXP_MES_NO_PELVOVAN"), stringloader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return result;
                    }
                }

                if (!CheckUserCount())
                {
                    MessageBox.Show(stringloader.GetString("EXP_MES_OTHER_USER_LAUNCHING"), stringloader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return result;
                }

                CommonWrapper.CDolbyDigitalLicenseWrapper dolby = new CommonWrapper.CDolbyDigitalLicenseWrapper();
                if (dolby.IsLicenseOK() == false)
                {
                    MessageBox.Show(stringloader.GetString("EXP_MES_LICENSE_FILE_INVALID"), stringloader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return result;
                }              
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool CheckIsGuestUser()
        {
            bool result = false;
            try
            {
                System.Security.Principal.WindowsIdentity windowsidentity = System.Security.Principal.WindowsIdentity.GetCurrent();
                if (windowsidentity != null)
                {
                    System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(windowsidentity);
                    if (principal != null)
                    {
                        bool hasMemberNotBelongToGuestAndUser = false;
                        System.Array array = Enum.GetValues(typeof(System.Security.Principal.WindowsBuiltInRole));
                        for (int i = 0; i < array.Length; i++)
                        {
                            System.Security.Principal.WindowsBuiltInRole role = (System.Security.Principal.WindowsBuiltInRole)array.GetValue(i);
                            if (role != System.Security.Principal.WindowsBuiltInRole.Guest &&
                                role != System.Security.Principal.WindowsBuiltInRole.User)
                            {
                                // Accumulates over every built-in role except Guest and User, so
                                // membership in any other role, such as Administrator, means the
                                // user is not treated as a guest.
                                hasMemberNotBelongToGuestAndUser = hasMemberNotBelongToGuestAndUser || principal.IsInRole(role);
                            }
                        }
                        // A guest result needs both conditions: no role besides Guest and User,
                        // and membership in Guest. So a member of Guest alone gives true, and a
                        // member of User alone gives false.
                        if (!hasMemberNotBelongToGuestAndUser)
                        {
                            result = principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Guest);
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        private static bool CheckUserCount()
        {
            bool result = true;
            // The list includes the current process, which is in its own session, so a lone
            // instance passes. A second instance in session 2 while this one runs in session 1
            // makes the result false.
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(System.Diagnostics.Process.GetCurrentProcess().ProcessName);
            int sessionId = System.Diagnostics.Process.GetCurrentProcess().SessionId;
            foreach (System.Diagnostics.Process p in processes)
            {
                if (sessionId != p.SessionId)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
    }

}
