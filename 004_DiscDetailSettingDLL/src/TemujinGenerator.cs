/*
 * Launches an authoring program as a child process with project, return-path or importer switches,
 * and passes its exit code on to subscribers. Callers get the one shared instance from
 * GetAnGeneratorInstance. They may check IsCanInvokeApplication or IsCanInvokeCtDEApplication to
 * learn whether the program is installed and where it is, then call InvokeTemujinExcuteForExporter
 * or InvokeTemujinExcuteForOmakase. Each launch replaces temujinProc. When that process exits, its
 * exit code goes through ProcessExitHandler once and the handler list is cleared. Launch errors
 * are swallowed, so a failed start shows up only as a missing exit event.
 */
using System;
using System.Diagnostics;


namespace DiscDetailSettingDLL
{
    public class TemujinGenerator
    {
        /// <summary>
        /// This type is separate from the nested type of the same name in
        /// DiscDetailSettingGenerator, so subscribers to the two classes receive different argument
        /// types.
        /// </summary>
        public class ProcessExitEventArgs : System.EventArgs
        {
            private int m_exitCode;
            public int ProcessExitCode
            {
                get { return m_exitCode; }
            }
            public ProcessExitEventArgs(int exitCode)
            {
                m_exitCode = exitCode;
            }
        }

        #region string const
        const string EMPTY = " ";
        const string PROJECT = "PROJECT:";
        const string SPROJECT = "SPROJECT:";
        const string REGEDIT_CTD_PATH = @"Software\Sony Corporation\Click to DVD 2\3.0\General";
        const string REGEDIT_CTD_KEY_NAME = "AutoAppPath";
        const string OPEN = @"/Open=";
        const string RETURNEXECAPPPATH = @"/ReturnExecAppPath=";
        const string RETURNFILEPATH = @"/ReturnFilePath=";
        const string APPNAME = "VCExporter.exe";
        const string IMPORTER = @"/Importer=";
        const string DISCFORMAT_DVDVIDEO = "DISCFORMAT:DVDVIDEO";
        const string DISCFORMAT_HDMV = "DISCFORMAT:HDMV";
        const string DISCFORMAT_BD_J = "DISCFORMAT:BD-J";
        const string INPUTTYPE_NONE = "INPUTTYPE:NONE";
        const string INPUTTYPE_STILL = "INPUTTYPE:STILL";
        const string INPUTTYPE_DVD = "INPUTTYPE:DVD";
        const string INPUTTYPE_HDDCAM = "INPUTTYPE:HDDCAM";
        const string INPUTTYPE_ILINKCAM = "INPUTTYPE:ILINKCAM";
        const string INPUTTYPE_ANOLOG = "INPUTTYPE:ANOLOG";
        const string INPUTTYPE_DLNA = "INPUTTYPE:DLNA";
        const string TITLE = "Title:";
        #endregion 
        /// <summary>
        /// Cleared after each firing and raised on a thread-pool thread, as in
        /// DiscDetailSettingGenerator.
        /// </summary>
        public event delegateProcessExit ProcessExitHandler;
        public delegate void delegateProcessExit(object sender, ProcessExitEventArgs e);

        #region mem variable
        private static TemujinGenerator myGenerator;
        private string projectFilePath=string.Empty;
        /// <summary>
        /// Replaced by each invoke method; temujinProc_Exited reads ExitCode from this field.
        /// </summary>
        private Process temujinProc;
        #endregion 

        private TemujinGenerator()
        {
        }

        #region interface
        /// <summary>
        /// detect wether can invoke authorsystem or recoder 
        /// </summary>
        /// <param name="excuteFilePath">app path</param>
        /// <returns>can be invoked</returns> 
        public bool IsCanInvokeApplication(ref string excuteFilePath)
        {
            try
            {
                // The path comes from CtdeSetOptions and is returned without a File.Exists check.
                // excuteFilePath stays unchanged when the program is not installed, and any
                // exception gives false.
                bool temujinInstalled = OnimushaUICommon.CtdeSetOptions.HasInstallCtde();
                if (temujinInstalled)
                {
                    OnimushaUICommon.CtdeSetOptions.GetCtdeAppPath(ref excuteFilePath);
                    return true;
                }
                return false;
            }
            catch
            {
                return false; 
            }
        }

        /// <summary>
        /// detect wether can invoke authorsystem or recoder 
        /// </summary>
        /// <returns>can be invoked</returns> 
        public static bool IsCanInvokeApplication()
        {
            try
            {
                bool temujinInstalled = OnimushaUICommon.CtdeSetOptions.HasInstallCtde();
                if (temujinInstalled)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false; 
            }
        }

        /// <summary>
        /// Same body as the instance overload of IsCanInvokeApplication.
        /// </summary>
        public bool IsCanInvokeCtDEApplication(ref string excuteFilePath)
        {
            try
            {
                bool temujinInstalled = OnimushaUICommon.CtdeSetOptions.HasInstallCtde();
                if (temujinInstalled)
                {
                    OnimushaUICommon.CtdeSetOptions.GetCtdeAppPath(ref excuteFilePath);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// invoke authorsystem
        /// </summary>
        /// <param name="excuteFilePath">authorsystem excute file path</param>
        /// <param name="projectFilePath">project file path(can be set to null)</param>
        /// <param name="vceFilePath">file path returned to the exporter</param>
        public void InvokeTemujinExcuteForExporter(string excuteFilePath, string projectFilePath,string vceFilePath)
        {
            try
            {
                temujinProc = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = excuteFilePath;
                // Each switch sits inside outer quotes with backslash-escaped inner quotes, so
                // after standard parsing the child receives /Open= followed by the quoted project
                // path. A null projectFilePath concatenates as an empty string. The return
                // application is VCExporter.exe appended to the running program's base directory.
                // In the third token the escaped quote comes before /ReturnFilePath, so the quotes
                // enclose the whole switch.
                startInfo.Arguments = "\"/Open=\\\"" + projectFilePath + "\\\"\"" + EMPTY
                                    + "\"/ReturnExecAppPath=\\\"" + AppDomain.CurrentDomain.BaseDirectory + APPNAME + "\\\"\"" 
                                    + EMPTY
                                    + "\"\\\"/ReturnFilePath=" + vceFilePath 
                                    + "\\\"\"";
                temujinProc.StartInfo = startInfo;
                // Must be set before Start for Exited to be raised. The catch swallows any start
                // failure, so in that case callers never get an exit event.
                temujinProc.EnableRaisingEvents = true;
                temujinProc.Exited += new EventHandler(temujinProc_Exited);
                temujinProc.Start();
            }
            catch
            {
            }
        }

        /// <summary>
        /// invoke authorsystem
        /// </summary>
        /// <param name="excuteFilePath">authorsystem excute file path</param>
        /// <param name="projectFilePath">project file path(can be set to null)</param>
        /// <param name="vciFilePath">importer file path</param>
        public void InvokeTemujinExcuteForOmakase(string excuteFilePath, string projectFilePath,string vciFilePath)
        {
            try
            {
                temujinProc = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = excuteFilePath;
                // Same quoting as the exporter launch, with /Importer= and the importer file path
                // in place of the two return switches.
                startInfo.Arguments = "\"/Open=\\\"" + projectFilePath + "\\\"\"" + " " + "\"/Importer=\\\"" + vciFilePath+"\\\"\"";     
                temujinProc.StartInfo = startInfo;
                temujinProc.EnableRaisingEvents = true;
                temujinProc.Exited += new EventHandler(temujinProc_Exited);
                temujinProc.Start();
            }
            catch
            {
            }
        }

        /// <summary>
        /// get TemujinGenerator instance
        /// </summary>
        /// <returns>instance</returns>
        public static TemujinGenerator GetAnGeneratorInstance()
        {
            // Lazily creates a single shared instance, so temujinProc and the subscriptions are
            // common to all callers.
            if (myGenerator == null)
            {
                myGenerator = new TemujinGenerator();
            }
            return myGenerator;
        }
        #endregion
        #region callback
        /// <summary>
        /// receive invoked appication exited callback
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void temujinProc_Exited(object sender, EventArgs e)
        {
            try
            {
                // ExitCode is read from the field, not the sender, and any exception is swallowed
                // with no event raised.
                BroadCastProcessExitEvent(temujinProc.ExitCode);
            }
            catch
            {
            }
        }
        private void BroadCastProcessExitEvent(int exitCode)
        {
            try
            {
                ProcessExitEventArgs args = new ProcessExitEventArgs(exitCode);
                if (ProcessExitHandler != null)
                {
                    ProcessExitHandler(this, args);
                }
                // Each subscription fires for one exit only. A subscriber that throws skips this
                // reset, and its subscription stays.
                ProcessExitHandler = null;
            }
            catch
            {
            }
        }
        #endregion
    }
}
