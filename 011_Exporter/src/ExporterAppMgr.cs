/*
 * Runs the program as a single instance on the Visual Basic application base, turning each
 * launch's arguments into a list of items and an output kind before handing control to the WPF
 * App. The first launch goes through OnStartup, which sorts the command line into one of three
 * forms (option-led arguments, a play-list XML file, or plain arguments), fills the start list,
 * passes the start checks and then runs the main window. Each later launch reaches
 * OnStartupNextInstance instead, which queues its arguments as one more group and activates the
 * running App. IsTemjunInvoke and IsPMBInvoke both write the shared output kind as a side effect
 * while testing, so the order in which they are called matters. Other code reads the results
 * through the static StartArrayList, NextInstanceArrayList, OutputSelectType and m_IsNextInstance
 * members.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Resources;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using Microsoft.VisualBasic.ApplicationServices;
using System.Collections.ObjectModel;
using System.Collections;
using System.Security.Principal;

using CommonWrapper;

namespace Exporter
{
    /// <summary>
    /// An admin used to manage the application.
    /// </summary>
    public class ExporterAppMgr : WindowsFormsApplicationBase
    {

        /// <summary>
        /// Options recognised as the first argument. Args[0] is lowercased before comparison, so
        /// "/UI:DISK;BDMV" also matches DISCBDMV, and each option maps to the same OutPutEnumerator
        /// value in both IsTemjunInvoke and IsPMBInvoke.
        /// </summary>
        const string DISCVIDEO  = @"/ui:disk;dvd-video";
        const string DISCVR     = @"/ui:disk;dvd-vr";
        const string DISCBDMV   = @"/ui:disk;bdmv";
        const string DISCBDAV   = @"/ui:disk;bdav";
        const string DISCBDJAVA = @"/ui:disk;bd-j";
        const string DISCHDMV   = @"/ui:disk;hdmv";

        const string DISCCLICK2DVD = @"/ui:disk;ctodvd";

        const string FILEMPEG1      = @"/ui:file;mpeg1";
        const string FILEMPEG2      = @"/ui:file;mpeg2";
        const string FILEMPEG4      = @"/ui:file;mp4";
        const string FILEDVCODEAVI  = @"/ui:file;dvavi2";
        const string FILEMICROMV    = @"/ui:file;micromv";
        const string FILEHDV108I    = @"/ui:file;hdv108i";
        const string FILEAVCHD108I  = @"/ui:file;avchd108i";
        const string FILEDVGATEPLUS = @"/ui:file;dvgp";

        const string DEVICEMEMORYSTICK = @"/ui:device;ms";
        const string DEVICPSP          = @"/ui:device;psp";
        const string DEVICEWALKMAN     = @"/ui:device;walkman";

        const string CTDEDITOR = "CTDEDITOR";

        /// <summary>
        /// Second argument that marks the play-list form "&lt;option&gt; /input &lt;xml path&gt;".
        /// IsPMBInvoke accepts that form, and IsTemjunInvoke answers false for it even when the
        /// option is known.
        /// </summary>
        const string SPUBROWSER = @"/input";
        
        /// <summary>
        /// Characters stripped from the end of each plain argument; for example, an argument
        /// C:\Videos\" becomes C:\Videos\.
        /// </summary>
        private char[] paramChar = { '"' };
        /// <summary>
        /// The running instance of the application.
        /// </summary>
        private static App app;

        /// <summary>
        /// Window from MainUI.GetMainUI. It is set as CurrentApp's MainWindow before Run.
        /// </summary>
        private static Window m_mainWindow;

        /// <summary>
        /// Whether It is set up from the next instance.
        /// </summary>
        public static bool m_IsNextInstance = false;
        /// <summary>
        /// Internal instance of the ExporterAone.
        /// </summary>
        private static ExporterAppMgr m_ExporterAppMgr = null;

        /// <summary>
        /// Message texts come from file-based resources named Exporter in the StringTables folder
        /// under the program directory, looked up with m_CultureInfo. Every error and warning box
        /// in this class reads its text and title from here.
        /// </summary>
        private static ResourceManager   m_ResourceManager = ResourceManager.CreateFileBasedResourceManager("Exporter", AppDomain.CurrentDomain.BaseDirectory + "StringTables", null);

        private static CultureInfo m_CultureInfo   = UICommon.Localize.GetCultureInfo();

        /// <summary>
        /// Initials param received after starting or the value set by the last activation.
        /// </summary>
        private static ArrayList m_StartArrayList = new ArrayList();
        /// <summary>
        /// The param received when it is started next time.
        /// </summary>
        private static ArrayList m_NextInstance = new ArrayList();

        /// <summary>
        /// Output kind chosen by the first argument. IsTemjunInvoke writes it on every call, and
        /// IsPMBInvoke writes it when there are three or more arguments; an unrecognised option
        /// gives SELECTE_NONE.
        /// </summary>
        private static OutPutEnumerator outputSelectType = OutPutEnumerator.SELECTE_NONE;
        /// <summary>
        /// Initialize the ExAdmin class.
        /// </summary>
        private ExporterAppMgr()
        {
            // As a single-instance application, a later launch does not start its own copy: the
            // base class hands its command line to OnStartupNextInstance of the running one.
            this.IsSingleInstance = true;
        }

        /// <summary>
        /// Acquirer of ExporterAone.
        /// </summary>
        /// <returns>Constructed ExporterAone.</returns>
        public static ExporterAppMgr GetExporterAppMgr()
        {
            // Created on the first call and reused afterwards, so every caller shares one manager
            // along with the static lists it fills.
            if (null == m_ExporterAppMgr)
            {

                m_ExporterAppMgr = new ExporterAppMgr();

            }
            return m_ExporterAppMgr;
        }

        /// <summary>
        /// Set the values such as params, file list or access log to ExAdmin.
        /// </summary>
        /// <param name="commandline">params transmitted from Launcher.</param>
        public void SetCommandLine(string commandline)
        {

            // Passes the text through App.DecrypCommandLine and feeds the result into
            // OnStartupNextInstance, so it is queued exactly like the arguments of a later launch;
            // true asks to bring the running instance to the front.
            OnStartupNextInstance(
                    new StartupNextInstanceEventArgs(
                            App.DecrypCommandLine(commandline), true));

        }
        /// <summary>
        /// Whether it is a gest user
        /// </summary>
        /// <returns></returns>
        public static bool CheckIsGuestUser()
        {
            // Guest means being in the Guest role and in no built-in role other than Guest and
            // User. For example, Users plus Guests gives true and Administrators plus Guests gives
            // false; any exception leaves false.
            bool isGuest = false;
            try
            {
                WindowsIdentity ident = WindowsIdentity.GetCurrent();
                if (ident != null)
                {
                    WindowsPrincipal principal = new WindowsPrincipal(ident);
                    if (principal != null)
                    {
                        bool isNormalUser = false;
                        // Every WindowsBuiltInRole value is tried, so membership in any role other
                        // than Guest and User outweighs Guest membership.
                        Array roles = Enum.GetValues(typeof(WindowsBuiltInRole));
                        for (int i = 0; i < roles.Length; i++)
                        {
                            WindowsBuiltInRole role = (WindowsBuiltInRole)roles.GetValue(i);
                            if (role != WindowsBuiltInRole.Guest && role != WindowsBuiltInRole.User)
                            {
                                isNormalUser = isNormalUser || principal.IsInRole(role);
                            }
                        }
                        if (isNormalUser == false)
                        {
                            isGuest = principal.IsInRole(WindowsBuiltInRole.Guest);
                        }
                    }
                }
            }
            catch
            {
            }

            return isGuest;
        }
        /// <summary>
        /// Start the application.
        /// </summary>
        /// <param name="e">Param received when it is started.</param>
        /// <returns>Whether it has been started normally.</returns>
        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs e)
        {
            // Every exception inside is swallowed, and the method still returns false.
            try
            {
                //starting process.
                if (e.CommandLine.Count > 0)//Get start params.
                {

                    // Option-led form: IsTemjunInvoke has already set outputSelectType from
                    // Args[0]. The option itself is dropped, and the remaining arguments are kept
                    // as given, without quote trimming.
                    if (IsTemjunInvoke(e.CommandLine))
                    {

                        // BDAV output is refused up front, with an error box and a shutdown, when
                        // IsCanBluRay reports false.
                        if (outputSelectType == OutPutEnumerator.SELECTE_DISCBDAV && !IsCanBluRay())
                        {

                            OnimushaUICommon.MessageBox.Show(
                                m_ResourceManager.GetString("EXP_MES_CANNOT_LAUNCH_WITHOUT_BD", m_CultureInfo),
                                m_ResourceManager.GetString("EXP_MW-EXP00_RES_1", m_CultureInfo),
                                MessageBoxButton.OK, MessageBoxImage.Error);
                            Application.Current.Shutdown();
                            return false;
                        }

                        for (int i = 1; i < e.CommandLine.Count; i++)//Initialize *.exe.
                        {

                            m_StartArrayList.Add(e.CommandLine[i]);

                        }

                    }
                    else if (IsPMBInvoke(e.CommandLine))
                    {

                        //PMB It is wake on from.
                        FileInfo xmlFile = null;

                        //Get the play list XML files from PMB.
                        if (e.CommandLine.Count == 2 && !string.IsNullOrEmpty(e.CommandLine[1]))
                        {
                            // Two-argument form: Args[1] is the play-list XML that IsPMBInvoke
                            // recognised through FileExtensionChecker.
                            xmlFile = new FileInfo(e.CommandLine[1]);

                            if (xmlFile != null && xmlFile.Exists == true)
                            {
                                PlayListBuilder playListBuilder = new PlayListBuilder(e.CommandLine[1]);
                                IPlayList playList = playListBuilder.Build();
                                // Build gives null for a missing file or a list of another kind, ReadFiles for a
                                // list without files; then nothing is taken from it.
                                ArrayList files = (playList == null) ? null : playList.ReadFiles();
                                if (files != null)
                                {
                                    // The list that was read replaces the start list rather than
                                    // adding to it.
                                    m_StartArrayList = files;
                                }

                                // The play-list file is deleted once read, whether or not any
                                // files came out of it.
                                xmlFile.Delete();

                            }
                        }
                        else
                        {
                            // Otherwise the form is "<option> /input <xml path>" and the path is
                            // the third argument; for example, /ui:disk;bdmv /input list.xml
                            // selects BDMV output and reads list.xml.
                            xmlFile = new FileInfo(e.CommandLine[2]);

                            if (xmlFile != null && xmlFile.Exists == true)
                            {

                                PlayListBuilder playListBuilder = new PlayListBuilder(e.CommandLine[2]);
                                IPlayList playList = playListBuilder.Build();
                                // Build gives null for a missing file or a list of another kind, ReadFiles for a
                                // list without files; then nothing is taken from it.
                                ArrayList files = (playList == null) ? null : playList.ReadFiles();
                                if (files != null)
                                {
                                    m_StartArrayList = files;
                                }

                                xmlFile.Delete();

                            }

                        }

                    }
                    else
                    {
                        // Plain form: every argument, including the first, is taken as an item,
                        // with trailing double quotes removed.
                        for (int i = 0; i < e.CommandLine.Count; i++)//Initialize *.exe.
                        {

                            m_StartArrayList.Add(e.CommandLine[i].TrimEnd(paramChar));

                        }
                    }
                }

                //Start application.
                if (IsCanStartUpTheApplication())
                {
                    // This warning and the version warning below only inform the user; startup
                    // goes on once the box is closed.
                    if (OnimushaUICommon.CtdeSetOptions.HasInstallCtde() && !(OnimushaUICommon.OnimushaOptions.CheckCtdeVersion()))//And if has installed CtoD Editor, check the version to guide user display content of disc menu correctly.
                    {

                        OnimushaUICommon.MessageBox.Show(m_ResourceManager.GetString("EXP_MES_VER_CHECK_CLICK_TO_DISC_EDITOR", m_CultureInfo),
                                                    m_ResourceManager.GetString("EXP_MW-EXP00_RES_1", m_CultureInfo),
                                                    MessageBoxButton.OK, MessageBoxImage.None);
                    }

                    if (!(OnimushaUICommon.OnimushaOptions.CheckVmsVersion()))
                    {
                        OnimushaUICommon.MessageBox.Show(m_ResourceManager.GetString("EXP_MSG_OLD_VMS", m_CultureInfo),
                                                    m_ResourceManager.GetString("EXP_MW-EXP00_RES_1", m_CultureInfo),
                                                    MessageBoxButton.OK, MessageBoxImage.None);
                    }
                    

                    // The main window must exist and be set as CurrentApp.MainWindow before the
                    // guest message window is shown and Run is called.
                    m_mainWindow = MainUI.GetMainUI();

                    CurrentApp.MainWindow = m_mainWindow;

                    // Guest users also get a message window that stays out of the taskbar;
                    // SetMessageWindowHandle is called only after Show.
                    if (CheckIsGuestUser())
                    {
                        GetMessageWindow getMessageWindow = new GetMessageWindow();
                        getMessageWindow.ShowInTaskbar = false;
                        getMessageWindow.Show();
                        getMessageWindow.SetMessageWindowHandle();
                    }

                    // Run blocks until the WPF application ends, so the program's whole working
                    // life passes inside this call.
                    CurrentApp.Run(m_mainWindow);
                }

                else
                {

                    System.Windows.Application.Current.Shutdown();

                }
            }
            catch
            {
            }

            // Returning false tells the base class not to continue its own startup. By this point
            // the WPF App has either run to its end or was never started.
            return false;
        }

        /// <summary>
        /// Set the values such as params, files and directories after started next time.
        /// </summary>
        /// <param name="e">params when it is started next time/ignor flag</param>
        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs e)
        {
            try
            {

                // This launch's arguments are gathered in a fresh list and queued as a single
                // entry of m_NextInstance, so each later launch stays a separate group.
                ArrayList paramsList = new ArrayList();

                //next instance process.
                if (e.CommandLine.Count > 0)//Get start params.
                {
                    if (IsTemjunInvoke(e.CommandLine))
                    {

                        for (int i = 1; i < e.CommandLine.Count; i++)//Initialize *.exe.
                        {
                            paramsList.Add(e.CommandLine[i]);

                        }

                        // An option with nothing after it queues nothing, but the instance is
                        // still flagged and activated below.
                        if (paramsList.Count > 0)
                        {

                            m_NextInstance.Add(paramsList);

                        }

                    }
                    else if (IsPMBInvoke(e.CommandLine))
                    {

                        //PMB It is wake on from.
                        FileInfo xmlFile = null;

                        //Get the play list XML files from PMB.
                        if (e.CommandLine.Count == 2 && !string.IsNullOrEmpty(e.CommandLine[1]))
                        {

                            xmlFile = new FileInfo(e.CommandLine[1]);

                            if (xmlFile != null && xmlFile.Exists == true)
                            {

                                PlayListBuilder playListBuilder = new PlayListBuilder(e.CommandLine[1]);
                                IPlayList playList = playListBuilder.Build();
                                // Build gives null for a missing file or a list of another kind, ReadFiles for a
                                // list without files; then nothing is taken from it.
                                ArrayList files = (playList == null) ? null : playList.ReadFiles();
                                if (files != null)
                                {
                                    // Unlike in OnStartup, the play-list files are queued as one
                                    // more entry instead of replacing what came before.
                                    m_NextInstance.Add(files);
                                }

                                xmlFile.Delete();

                            }

                        }
                        else
                        {

                            xmlFile = new FileInfo(e.CommandLine[2]);

                            if (xmlFile != null && xmlFile.Exists == true)
                            {

                                PlayListBuilder playListBuilder = new PlayListBuilder(e.CommandLine[2]);
                                IPlayList playList = playListBuilder.Build();
                                // Build gives null for a missing file or a list of another kind, ReadFiles for a
                                // list without files; then nothing is taken from it.
                                ArrayList files = (playList == null) ? null : playList.ReadFiles();
                                if (files != null)
                                {
                                    m_NextInstance.Add(files);
                                }

                                xmlFile.Delete();

                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < e.CommandLine.Count; i++)//Initialize *.exe.
                        {

                            paramsList.Add(e.CommandLine[i].TrimEnd(paramChar));

                        }

                        // Plain arguments are always queued here, since Count is at least one.
                        m_NextInstance.Add(paramsList);
                    }
                }

                //Mark can run next instance here.
                m_IsNextInstance = true;

                // The flag above is raised for every later launch, including one with no arguments
                // or an unreadable play list, before the running App is activated.
                CurrentApp.Activate();

            }
            catch
            {
            }
        }

        /// <summary>
        /// To judge whether the application can be actually activated.
        /// </summary>
        /// <returns>Whether it starts.</returns>
        private bool IsCanStartUpTheApplication()
        {
            // A guest skips the vendor check, but every user must pass the session and license
            // checks. The first failing check shows its error and returns false, and an exception
            // also gives false.
            bool bRetVal = false;

            try
            {

                if (!(CheckIsGuestUser()))
                {
                    //Check the vendor's product.
                    CSonyCheckWrapper sonyCheck = new CSonyCheckWrapper();
                    if (!(sonyCheck.Check()))
                    {

                        OnimushaUICommon.MessageBox.Show(
                            m_ResourceManager.GetString("EXP_MES_NO_VAIO", m_CultureInfo),
                            m_ResourceManager.GetString("EXP_MW-EXP00_RES_1", m_CultureInfo),
                            MessageBoxButton.OK, MessageBoxImage.Error);

                        return bRetVal;

                    }
                }

                if (!CheckUserCount())
                {

                    OnimushaUICommon.MessageBox.Show(
                            m_ResourceManager.GetString("EXP_MES_OTHER_USER_LAUNCHING", m_CultureInfo),
                            m_ResourceManager.GetString("EXP_MW-EXP00_RES_1", m_CultureInfo),
                            MessageBoxButton.OK, MessageBoxImage.Error);

                    return bRetVal;

                }
                //License check.
                CDolbyDigitalLicenseWrapper license = new CDolbyDigitalLicenseWrapper();

                if (!license.IsLicenseOK())
                {

                    OnimushaUICommon.MessageBox.Show(
                        m_ResourceManager.GetString("EXP_MES_LICENSE_FILE_INVALID", m_CultureInfo),
                        m_ResourceManager.GetString("EXP_MW-EXP00_RES_1", m_CultureInfo),
                        MessageBoxButton.OK, MessageBoxImage.Error);

                    return bRetVal;
                }

                bRetVal = true;

            }

            catch
            {

                return false;
            }
            return bRetVal;

        }

        /// <summary>
        /// Check that no other session is running the application.
        /// </summary>
        /// <returns></returns>
        private bool CheckUserCount()
        {

            bool result = true;
            // Compares every process with this program's name against the current session; this
            // process is in the list too and always matches. A copy in another session, for
            // example session 2 while this one runs in session 1, gives false, while extra copies
            // in the same session are allowed.
            Process[] procs = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
            int id1 = Process.GetCurrentProcess().SessionId;
            foreach (Process proc in procs)
            {
                if (id1 != proc.SessionId)
                {
                    result = false;
                    break;
                }
            }
            return result;

        }

        /// <summary>
        /// Judge whether it is invoked from PMB.
        /// </summary>
        /// <param name="Args">Invoking param.</param>
        /// <returns>true=Invoke from PMB, false=It isn't invoked from PMB.</returns>
        public bool IsPMBInvoke(ReadOnlyCollection<string> Args)
        {
            bool result = false;

            try
            {

                // With exactly two arguments, the second must be a play-list XML according to
                // FileExtensionChecker. With three or more, the first sets outputSelectType and
                // the second must be /input. One argument gives false.
                if (1 < Args.Count && Args.Count <= 2)
                {

                    FileCheckResult fileCheckResult = FileExtensionChecker.CheckFile(Args[1]);

                    if (fileCheckResult == FileCheckResult.PMBXML)
                    {

                        result = true;

                    }
                }
                else if (Args.Count > 2)
                {

                    // The output kind is recorded before /input is checked, so it is written even
                    // when the result is false.
                    switch (Args[0].ToLower())
                    {
                        case DISCVIDEO:
                            outputSelectType = OutPutEnumerator.SELECTE_DISCVIDEO;
                            break;
                        case DISCVR:
                            outputSelectType = OutPutEnumerator.SELECTE_DISCVR;
                            break;
                        case DISCBDMV:
                            outputSelectType = OutPutEnumerator.SELECTE_DISCBDMV;
                            break;
                        case DISCBDAV:
                            outputSelectType = OutPutEnumerator.SELECTE_DISCBDAV;
                            break;
                        case DISCBDJAVA:
                            outputSelectType = OutPutEnumerator.SELECTE_DISCBDJAVA;
                            break;
                        case DISCHDMV:
                            outputSelectType = OutPutEnumerator.SELECTE_DISCHDMV;
                            break;
                        case FILEMPEG1:
                            outputSelectType = OutPutEnumerator.SELECTE_FILEMPEG1;
                            break;
                        case DISCCLICK2DVD:
                            outputSelectType = OutPutEnumerator.SELECTE_CLICK2DVD;
                            break;
                        case FILEMPEG2:
                            outputSelectType = OutPutEnumerator.SELECTE_FILEMPEG2;
                            break;
                        case FILEMPEG4:
                            outputSelectType = OutPutEnumerator.SELECTE_FILEMPEG4;
                            break;
                        case FILEDVCODEAVI:
                            outputSelectType = OutPutEnumerator.SELECTE_FILEDVCODEAVI;
                            break;
                        case FILEHDV108I:
                            outputSelectType = OutPutEnumerator.SELECTE_FILEHDV108I;
                            break;
                        case FILEAVCHD108I:
                            outputSelectType = OutPutEnumerator.SELECTE_FILEAVCHD108I;
                            break;
                        case FILEDVGATEPLUS:
                            outputSelectType = OutPutEnumerator.SELECTE_FILEDVGATEPLUS;
                            break;
                        case FILEMICROMV:
                            outputSelectType = OutPutEnumerator.SELECTE_FILEMICROMV;
                            break;
                        case DEVICEMEMORYSTICK:
                            outputSelectType = OutPutEnumerator.SELECTE_DEVICEMEMORYSTICK;
                            break;
                        case DEVICPSP:
                            outputSelectType = OutPutEnumerator.SELECTE_DEVICEPSP;
                            break;
                        case DEVICEWALKMAN:
                            outputSelectType = OutPutEnumerator.SELECTE_DEVICEWALKMAN;
                            break;
                        default:
                            outputSelectType = OutPutEnumerator.SELECTE_NONE;
                            break;

                    }

                    if (Args[1].ToLower() == SPUBROWSER)
                    {

                        result = true;

                    }

                }
                else
                {

                    result = false;

                }

                return result;
            }

            catch
            {
                // An exception, for example from a null argument, gives false.
                return false;
            }

        }
        /// <summary>
        /// Judge whether it is invoked from Temujin.
        /// </summary>
        /// <param name="Args">Invoking param.</param>
        /// <returns>true=Invoke from Temujin, false=It isn't invoked from Temujin.</returns>
        private bool IsTemjunInvoke(ReadOnlyCollection<string> Args)
        {
            bool result = false;
            try
            {

                // A known option as the first argument gives true and sets the matching output
                // kind; anything else sets SELECTE_NONE and gives false.
                switch (Args[0].ToLower())
                {
                    case DISCVIDEO:
                        outputSelectType = OutPutEnumerator.SELECTE_DISCVIDEO;
                        result = true;
                        break;
                    case DISCVR:
                        outputSelectType = OutPutEnumerator.SELECTE_DISCVR;
                        result = true;
                        break;
                    case DISCBDMV:
                        outputSelectType = OutPutEnumerator.SELECTE_DISCBDMV;
                        result = true;
                        break;
                    case DISCBDAV:
                        outputSelectType = OutPutEnumerator.SELECTE_DISCBDAV;
                        result = true;
                        break;
                    case DISCBDJAVA:
                        outputSelectType = OutPutEnumerator.SELECTE_DISCBDJAVA;
                        result = true;
                        break;
                    case DISCHDMV:
                        outputSelectType = OutPutEnumerator.SELECTE_DISCHDMV;
                        result = true;
                        break;
                    case FILEMPEG1:
                        outputSelectType = OutPutEnumerator.SELECTE_FILEMPEG1;
                        result = true;
                        break;
                    case DISCCLICK2DVD:
                        outputSelectType = OutPutEnumerator.SELECTE_CLICK2DVD;
                        result = true;
                        break;
                    case FILEMPEG2:
                        outputSelectType = OutPutEnumerator.SELECTE_FILEMPEG2;
                        result = true;
                        break;
                    case FILEMPEG4:
                        outputSelectType = OutPutEnumerator.SELECTE_FILEMPEG4;
                        result = true;
                        break;
                    case FILEDVCODEAVI:
                        outputSelectType = OutPutEnumerator.SELECTE_FILEDVCODEAVI;
                        result = true;
                        break;
                    case FILEHDV108I:
                        outputSelectType = OutPutEnumerator.SELECTE_FILEHDV108I;
                        result = true;
                        break;
                    case FILEAVCHD108I:
                        outputSelectType = OutPutEnumerator.SELECTE_FILEAVCHD108I;
                        result = true;
                        break;
                    case FILEDVGATEPLUS:
                        outputSelectType = OutPutEnumerator.SELECTE_FILEDVGATEPLUS;
                        result = true;
                        break;
                    case FILEMICROMV:
                        outputSelectType = OutPutEnumerator.SELECTE_FILEMICROMV;
                        result = true;
                        break;
                    case DEVICEMEMORYSTICK:
                        outputSelectType = OutPutEnumerator.SELECTE_DEVICEMEMORYSTICK;
                        result = true;
                        break;
                    case DEVICPSP:
                        outputSelectType = OutPutEnumerator.SELECTE_DEVICEPSP;
                        result = true;
                        break;
                    case DEVICEWALKMAN:
                        outputSelectType = OutPutEnumerator.SELECTE_DEVICEWALKMAN;
                        result = true;
                        break;
                    default:
                        outputSelectType = OutPutEnumerator.SELECTE_NONE;
                        result = false;
                        break;
                }

                // The play-list form "<option> /input <path>" is left to IsPMBInvoke, but the
                // output kind set above stays.
                if (Args.Count > 2 && (Args[1].ToLower() == SPUBROWSER))
                {

                    result = false;
                }

                return result;
            }
            catch
            {

                // On an exception, the answer reached so far is returned.
                return result;

            }
        }
        /// <summary>
        /// Check whether Exporter can output Blu-ray.
        /// </summary>
        /// <returns></returns>
        private bool IsCanBluRay()
        {
            return true;
        }
        /// <summary>
        /// The current instance of the application.
        /// </summary>
        public static App CurrentApp
        {

            get
            {

                // Created on first access and reused afterwards, so OnStartup,
                // OnStartupNextInstance and every other caller work with the same App.
                if (null == app)
                {
                    app = new App();
                }

                return app;

            }

        }

        /// <summary>
        /// Initials param received after starting or the value set by the last activation.
        /// </summary>
        public static ArrayList StartArrayList
        {

            // Filled in OnStartup, either with argument strings or with whatever the play list's
            // ReadFiles returned.
            get { return m_StartArrayList; }

        }

        /// <summary>
        /// The param received when it is started next time.
        /// </summary>
        public static ArrayList NextInstanceArrayList
        {

            // Each entry is itself an ArrayList holding one later launch's items.
            get { return m_NextInstance; }

        }

        /// <summary>
        /// Output kind left by the most recent argument test that wrote it.
        /// </summary>
        public static OutPutEnumerator OutputSelectType
        {
            get
            {
                return outputSelectType;
            }
        }
    }
}
