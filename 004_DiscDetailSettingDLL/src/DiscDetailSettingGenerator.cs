/*
 * Starts an external settings program as a child process, passes its exit code on to subscribers,
 * and reads option values from the registry. A caller gets the one shared instance from
 * GetAnGeneratorInstance. It may call IsCanInvokeApplication first to get the program path from
 * the registry, then calls an InvokeDiscDetailSettingExcute overload. That overload turns the disc
 * type, mode, parent window and position into a command line. When the child exits,
 * discDetailSettingProc_Exited reads its exit code, and BroadCastProcessExitEvent raises
 * ProcessExitHandler once and then clears it. The static properties read the registry again on
 * every access.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;

namespace DiscDetailSettingDLL
{
    /// <summary>
    /// The invoke methods here only ever return DISCDETAILSETTINGERROR_SUCCESS or
    /// DISCDETAILSETTINGERROR_CANNOTEXCUTEMENUTEMPLATE. Success is 3, not 0, so callers must
    /// compare against the named member rather than test for zero.
    /// </summary>
    public enum DiscDetailSettingError
    {
        /// <summary>
        /// unknow problem, cannot be returned now
        /// </summary>
        DISCDETAILSETTINGERROR_UNKNOWERROR = 0,
        /// <summary>
        /// DiscDetailSetting.exe file doesn't exixts
        /// </summary>
        DISCDETAILSETTINGERROR_EXCUTEFILENOTEXISTS = 1,
        /// <summary>
        /// DiscDetailSetting.exe file cannot be invoked
        /// </summary>
        DISCDETAILSETTINGERROR_CANNOTEXCUTEMENUTEMPLATE = 2,
        /// <summary>
        /// invoke success 
        /// </summary>
        DISCDETAILSETTINGERROR_SUCCESS = 3,

    }

    /// <summary>
    /// These numeric values are not the numbers sent on the command line, because the invoke
    /// methods map by member: DISC_FORMAT_SEVENT (1) becomes /DiscFormat=7, DISC_FORMAT_FOUR (2)
    /// becomes /DiscFormat=4 and DISC_FORMAT_TWO (3) becomes /DiscFormat=2.
    /// </summary>
    public enum DiscType
    {
        /// <summary>
        /// 1layer BD
        /// </summary>
        DISC_FORMAT_ONE = 0,
        /// <summary>
        /// 2layer(7.1GB) BD
        /// </summary>
        DISC_FORMAT_SEVENT = 1,
        /// <summary>
        /// DL DVD
        /// </summary>
        DISC_FORMAT_FOUR = 2,
        /// <summary>
        /// SL DVD
        /// </summary>
        DISC_FORMAT_TWO = 3


    }

    /// <summary>
    /// Selects the /Mode switch in the first invoke overload. CALLED_BY_EXPORTER gives CommonMode,
    /// and every other value, including integers cast outside the two members, gives AutoMode.
    /// </summary>
    public enum TemujinCaller
    {
        /// <summary>
        /// auto mode
        /// </summary>
        CALLED_BY_AUTOMODE = 0,
        /// <summary>
        /// exporter
        /// </summary>
        CALLED_BY_EXPORTER = 1,

    }

    /// <summary>
    /// authorsystem.exe DISCFORMAT
    /// </summary>
    public enum TemujinDISCFORMAT
    {
        /// <summary>
        /// The values are fixed explicitly at 0 to 2, so reordering the members does not change
        /// their numbers.
        /// </summary>
        DISCFORMAT_DVDVIDEO = 0,
        DISCFORMAT_HDMV = 1,
        DISCFORMAT_BD_J = 2
    }

    /// <summary>
    /// return code
    /// </summary>
    public enum TemujinError
    {
        /// <summary>
        ///  unknow error
        /// </summary>
        TEMUJINGENERATOR_UNKNOWERROR = 0,
        /// <summary>
        /// project file doesn't exsits(can be set to null )
        /// </summary>
        TEMUJINGENERATOR_PROJECTFILENOTEXIST = 1,
        /// <summary>
        ///menu template program doesn't exists 
        /// </summary>
        TEMUJINGENERATOR_EXCUTEFILENOTEXISTS = 2,
        /// <summary>
        /// cannot invoke menu template program
        /// </summary>
        TEMUJINGENERATOR_CANNOTEXCUTEMENUTEMPLATE = 3,
        /// <summary>
        /// success 
        /// </summary>
        TEMUJINGENERATOR_SUCCESS = 4,
    };

    //INPUTTYPE
    public enum TemujinINPUTTYPE
    {
        /// <summary>
        /// Members take implicit values 0 through 6 in declaration order, so inserting or
        /// reordering members renumbers any integer already stored or passed around.
        /// </summary>
        INPUTTYPE_NONE,
        INPUTTYPE_STILL,
        INPUTTYPE_DVD,
        INPUTTYPE_HDDCAM,
        INPUTTYPE_ILINKCAM,
        INPUTTYPE_ANOLOG,
        INPUTTYPE_DLNA
    };

    public class DiscDetailSettingGenerator
    {
        /// <summary>
        /// Carries the child process exit code to ProcessExitHandler subscribers and cannot be
        /// changed after construction.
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

        #region registry parameter
        /// <summary>
        /// These three locate the registry value that holds the settings program path. The root
        /// string is passed only to the existence check, while Regedit.Read receives just the path
        /// and the value name.
        /// </summary>
        private const string REGEDIT_ROOT = "hklm";
        private const string REGEDIT_PATH = @"Software\Sony Corporation\PELVOVAN VP Common\General";
        private const string REGEDIT_KEY_NAME = "DiscDetailSettingAppPath";
        #endregion

        #region command
        /// <summary>
        /// The number after /DiscFormat= selects the disc format and is chosen per DiscType member,
        /// not copied from the enum value.
        /// </summary>
        private const string DISCFORMAT_ONE = "/DiscFormat=1";
        private const string DISCFORMAT_SEVEN = "/DiscFormat=7";
        private const string DISCFORMAT_TWO = "/DiscFormat=2";
        private const string DISCFORMAT_FOUR = "/DiscFormat=4";
        /// <summary>
        /// Under standard Windows command-line parsing the backslash-escaped quotes reach the child
        /// as literal quote characters, so it receives /Mode= followed by CommonMode in quotes.
        /// </summary>
        private const string COMMANDMODE = "/Mode=\\\"CommonMode\\\"";
        private const string AUTOMODE = "/Mode=\\\"AutoMode\\\"";
        private const string EMPTY = " ";
        private const string HANDLE = "/ParentWnd=";
        private const string LEFT = "/Left=";
        private const string TOP = "/Top=";
        #endregion

        #region parameter key
        /// <summary>
        /// These value names are read from the same key as the program path by the static
        /// properties below.
        /// </summary>
        private static string VIDEOSYSTEM = "VideoMode";
        private static string SOURCEFILE = "SaveSourceFile";
        private static string USECUT = "UseCut";
        private static string CHAPTERTIME = "ChapterTime";
        private static string FIRSTDAY = "FirstDay";
        private static string USESUBTITLE = "UseSubtitle";
        private static string FIRSTPLAY = "FirstPlay";
        private static string MAKEMETHOD = "MakeMethod";
        private static string REPAIRVIDEO = "RepairVideo";
        private static string REPAIRAUDIO = "RepairAudio";
        /// <summary>
        /// Root of the authoring server's registry tree. Its CurrentVersion value names the subkey
        /// that holds the DVD-Video, HDMV and General option subkeys.
        /// </summary>
        private static string TEMUJIN_AUTHORING_SERVER_PATH = @"Software\Sony Corporation\PELVOVAN Disc Authoring Server";
        private static string TEMUJIN_AUTHORING_SERVER_VERSION = "CurrentVersion";
        private static string GENERAL = "General";
        private static string DVD_VIDEO = "DVD-Video";
        private static string FIRST_PLAY_FOR_DVD_VIDEO = "TopMenuStart";
        private static string HDMV = "HDMV";
        /// <summary>
        /// This holds the same value name as FIRST_PLAY_FOR_DVD_VIDEO; the two reads differ only by
        /// the subkey they look in.
        /// </summary>
        private static string FIRST_PLAY_FOR_HDMV = "TopMenuStart";
        private static string BURNING_ONEMORE_DISC_QUICKLY = "BurningOneMoreDiskQuickly";
        private static string FORCE_RE_ENCODE_IF_MEPG = "ForciblyRegulateMpegFiles";
        #endregion 
        /// <summary>
        /// Raised from the Exited callback, which runs on a thread-pool thread because no
        /// SynchronizingObject is set, so UI subscribers must marshal back themselves. The event is
        /// cleared after each firing, so handlers must be attached again before every launch.
        /// </summary>
        public event delegateProcessExit ProcessExitHandler;
        public  delegate void delegateProcessExit(object sender, ProcessExitEventArgs e);
        /// <summary>
        /// Private so that GetAnGeneratorInstance is the only way to obtain an instance.
        /// </summary>
        private DiscDetailSettingGenerator()
        {
        }
        /// <summary>
        /// invoke discdetailsetting(recoder or authorsystem) excute 
        /// </summary>
        /// <param name="discType">disc type</param>
        /// <param name="excuteFilePath">app path</param>
        /// <param name="caller">invoke reason</param>
        /// <returns>invoke state</returns>
        public  DiscDetailSettingError InvokeDiscDetailSettingExcute(DiscType discType, string excuteFilePath, TemujinCaller caller)
        {
            // Any exception from building the arguments, getting the window position or starting
            // the process lands in the catch, so callers receive a status code instead of an
            // exception.
            try
            {
                #region build invoke parameters
                string strPrarameter = string.Empty;
                double left = 0;
                double top = 0;
                IntPtr handle=IntPtr.Zero;
                // Maps by member. Any value outside the four members, such as a cast integer,
                // falls back to /DiscFormat=1.
                switch (discType)
                {
                    case DiscType.DISC_FORMAT_ONE:
                        strPrarameter = DISCFORMAT_ONE;
                        break;
                    case DiscType.DISC_FORMAT_SEVENT:
                        strPrarameter = DISCFORMAT_SEVEN;
                        break;
                    case DiscType.DISC_FORMAT_TWO:
                        strPrarameter = DISCFORMAT_TWO;
                        break;
                    case DiscType.DISC_FORMAT_FOUR:
                        strPrarameter = DISCFORMAT_FOUR;
                        break;
                    default:
                        strPrarameter = DISCFORMAT_ONE;
                        break;
                }
                #endregion

                // The new Process replaces the shared field, and discDetailSettingProc_Exited
                // reads ExitCode from this field rather than from the event sender.
                discDetailSettingProc = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = excuteFilePath;
                StringBuilder sb = new StringBuilder();
                sb.Append(strPrarameter+EMPTY);
                #region combien parameters
                if (caller == TemujinCaller.CALLED_BY_EXPORTER)
                {
                    sb.Append(COMMANDMODE + EMPTY);
                }
                else
                {
                    sb.Append(AUTOMODE + EMPTY);
                }
                // Fills left, top and the parent window handle by reference. Their starting values
                // of 0 and IntPtr.Zero are what gets sent if the call leaves them unchanged.
                OnimushaUICommon.PositionGettor.CaculatePosition(ref left,ref top,ref handle);
                sb.Append(HANDLE + handle.ToString()+EMPTY);
                sb.Append(LEFT + left.ToString()+EMPTY);
                sb.Append(TOP + top.ToString());
                // IntPtr.ToString writes a decimal number. For example, an exporter call for
                // DISC_FORMAT_SEVENT with handle 0x1234, left 100 and top 50 produces
                // /DiscFormat=7, the quoted CommonMode switch, /ParentWnd=4660 /Left=100 /Top=50,
                // separated by single spaces.
                startInfo.Arguments = sb.ToString();
                #endregion

                discDetailSettingProc.StartInfo = startInfo;
                // This must be set before Start, otherwise the Exited event is never raised and
                // subscribers never receive the exit code.
                discDetailSettingProc.EnableRaisingEvents = true;
                discDetailSettingProc.Exited += new EventHandler(discDetailSettingProc_Exited);
                #region start process
                discDetailSettingProc.Start();
                // Blocks until the child's message loop goes idle, so its window exists when the
                // method returns. WaitForInputIdle throws for a process without a graphical
                // interface, which sends control to the catch even though the process has already
                // started.
                discDetailSettingProc.WaitForInputIdle();
                #endregion
                return DiscDetailSettingError.DISCDETAILSETTINGERROR_SUCCESS;
            }
            catch
            {
                return DiscDetailSettingError.DISCDETAILSETTINGERROR_CANNOTEXCUTEMENUTEMPLATE;
            }

        }
        /// <summary>
        /// invoke discdetailsetting(recoder or authorsystem) excute 
        /// </summary>
        /// <param name="discType">disc type</param>
        /// <param name="excuteFilePath">app path</param>
        /// <param name="handle">invoke caller handle</param>
        /// <param name="xPosition">x position of dialog</param>
        /// <param name="yPosition">y position of dialog</param>
        /// <returns>invoke state</returns>
        public DiscDetailSettingError InvokeDiscDetailSettingExcute(DiscType discType, string excuteFilePath, string handle, string xPosition, string yPosition)
        {
            try
            {
                string strPrarameter = string.Empty;
                // Same member-by-member mapping as the other overload, including the /DiscFormat=1
                // fallback.
                switch (discType)
                {
                    case DiscType.DISC_FORMAT_ONE:
                        strPrarameter = DISCFORMAT_ONE;
                        break;
                    case DiscType.DISC_FORMAT_SEVENT:
                        strPrarameter = DISCFORMAT_SEVEN;
                        break;
                    case DiscType.DISC_FORMAT_TWO:
                        strPrarameter = DISCFORMAT_TWO;
                        break;
                    case DiscType.DISC_FORMAT_FOUR:
                        strPrarameter = DISCFORMAT_FOUR;
                        break;
                    default:
                        strPrarameter = DISCFORMAT_ONE;
                        break;
                }

                discDetailSettingProc = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = excuteFilePath;
                // This overload always sends CommonMode and takes the window handle and position
                // as ready-made strings. A null handle, xPosition or yPosition throws inside the
                // try and returns DISCDETAILSETTINGERROR_CANNOTEXCUTEMENUTEMPLATE.
                StringBuilder sb = new StringBuilder();
                sb.Append(strPrarameter + " ");
                sb.Append(COMMANDMODE + " ");
                sb.Append(HANDLE + handle.ToString() + " ");
                sb.Append(LEFT + xPosition.ToString() + " ");
                sb.Append(TOP + yPosition.ToString());
                startInfo.Arguments = sb.ToString();
                discDetailSettingProc.StartInfo = startInfo;
                discDetailSettingProc.EnableRaisingEvents = true;
                discDetailSettingProc.Exited += new EventHandler(discDetailSettingProc_Exited);
                discDetailSettingProc.Start();
                discDetailSettingProc.WaitForInputIdle();
                return DiscDetailSettingError.DISCDETAILSETTINGERROR_SUCCESS;
            }
            catch
            {
                return DiscDetailSettingError.DISCDETAILSETTINGERROR_CANNOTEXCUTEMENUTEMPLATE;
            }
        }
        /// <summary>
        /// Creates the instance lazily on the first call and returns that same instance afterwards,
        /// so the process field and the event subscriptions are shared by all callers.
        /// </summary>
        public static DiscDetailSettingGenerator GetAnGeneratorInstance()
        {
            if (myGenerator == null)
            {
                myGenerator = new DiscDetailSettingGenerator();
            }
            return myGenerator;
        }
        /// <summary>
        /// detect wether can invoke discdetailsetting(recoder or authorsystem) excute 
        /// </summary>
        /// <returns>can be invoked</returns>
        public static bool IsCanInvokeApplication()
        {
            // The existence check runs first, and only then is the path read and tested with
            // File.Exists. An exception from any of these steps yields false instead of
            // propagating.
            try
            {
                bool bIsRegeditItemExist = OnimushaUICommon.Regedit.IsRegisterItemExist(REGEDIT_ROOT, REGEDIT_PATH, REGEDIT_KEY_NAME);
                if (!bIsRegeditItemExist)
                {
                    return false;
                }
                string excuteFilePath = OnimushaUICommon.Regedit.Read(REGEDIT_PATH, REGEDIT_KEY_NAME);
                if (!File.Exists(excuteFilePath))
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// detect wether can invoke discdetailsetting(recoder or authorsystem) excute 
        /// </summary>
        /// <param name="excuteFilePath">app path</param>
        /// <returns>can be invoked</returns>
        public static bool IsCanInvokeApplication(ref string excuteFilePath)
        {
            try
            {
                bool bIsRegeditItemExist = OnimushaUICommon.Regedit.IsRegisterItemExist(REGEDIT_ROOT, REGEDIT_PATH, REGEDIT_KEY_NAME);
                if (!bIsRegeditItemExist)
                {
                    return false;
                }
                // The path is assigned before the file check, so a false result caused by a
                // missing file still hands the registry path to the caller. When the registry
                // value is absent, the argument keeps its incoming value.
                excuteFilePath = OnimushaUICommon.Regedit.Read(REGEDIT_PATH, REGEDIT_KEY_NAME);
                if (!File.Exists(excuteFilePath))
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        private void discDetailSettingProc_Exited(object sender, EventArgs e)
        {
            try
            {
                // An exception here, for example while reading ExitCode, is swallowed, and in that
                // case no event fires.
                BroadCastProcessExitEvent(discDetailSettingProc.ExitCode);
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
                // Clearing after the call makes each subscription fire for a single exit. If a
                // subscriber throws, the catch skips this line and the subscriptions remain.
                ProcessExitHandler = null;
            }
            catch
            {
            }
        }

        #region callback get value
        /// <summary>
        /// Like the properties after it, this reads the registry on every access with no caching
        /// and returns the string stored under its value name in the program's key.
        /// </summary>
        public static string VideoSystem
        {
            get
            {
                return OnimushaUICommon.Regedit.Read(REGEDIT_PATH, VIDEOSYSTEM);
            }
        }
        public static string SaveSourceFile
        {
            get
            {
                return OnimushaUICommon.Regedit.Read(REGEDIT_PATH, SOURCEFILE);
            }
        }
        public static string UseCut
        {
            get
            {
                return OnimushaUICommon.Regedit.Read(REGEDIT_PATH, USECUT);
            }
        }
        public static string ChapterTime
        {
            get
            {
                return OnimushaUICommon.Regedit.Read(REGEDIT_PATH, CHAPTERTIME);
            }
        }
        public static string FirstDay
        {
            get
            {
                return OnimushaUICommon.Regedit.Read(REGEDIT_PATH, FIRSTDAY);
            }
        }
        public static string UseSubtitle
        {
            get
            {
                return OnimushaUICommon.Regedit.Read(REGEDIT_PATH, USESUBTITLE);
            }
        }
        public static string FirstPlay
        {
            get
            {
                return OnimushaUICommon.Regedit.Read(REGEDIT_PATH, FIRSTPLAY);
            }
        }
        public static string MakeMethod
        {
            get
            {
                return OnimushaUICommon.Regedit.Read(REGEDIT_PATH, MAKEMETHOD);
            }
        }
        public static string RepairVideo
        {
            get
            {
                return OnimushaUICommon.Regedit.Read(REGEDIT_PATH, REPAIRVIDEO);
            }
        }
        public static string RepairAudio
        {
            get
            {
                return OnimushaUICommon.Regedit.Read(REGEDIT_PATH, REPAIRAUDIO);
            }
        }
        /// <summary>
        /// The authoring server keeps its options under a subkey named by its CurrentVersion value,
        /// so the path is built in two reads, for example "...\\PELVOVAN Disc Authoring
        /// Server\\&lt;CurrentVersion&gt;\\DVD-Video".
        /// </summary>
        public static string FirstPlayForDvdVideo
        {
            get
            {
                // CurrentVersion is read again on every access, so a change of version in the
                // registry is picked up without restarting.
                string strCurrentVersion = "";
                string strRegPathDVDVideo = "";
                strCurrentVersion = OnimushaUICommon.Regedit.Read(TEMUJIN_AUTHORING_SERVER_PATH, TEMUJIN_AUTHORING_SERVER_VERSION);
                strRegPathDVDVideo = TEMUJIN_AUTHORING_SERVER_PATH + "\\" + strCurrentVersion + "\\" + DVD_VIDEO;
                return OnimushaUICommon.Regedit.Read(strRegPathDVDVideo, FIRST_PLAY_FOR_DVD_VIDEO);
            }
        }
        /// <summary>
        /// Same two-step lookup as FirstPlayForDvdVideo, but under the HDMV subkey and with the
        /// same TopMenuStart value name.
        /// </summary>
        public static string FirstPlayForHdmv
        {
            get
            {
                string strCurrentVersion = "";
                string strRegPathHdmv = "";
                strCurrentVersion = OnimushaUICommon.Regedit.Read(TEMUJIN_AUTHORING_SERVER_PATH, TEMUJIN_AUTHORING_SERVER_VERSION);
                strRegPathHdmv = TEMUJIN_AUTHORING_SERVER_PATH + "\\" + strCurrentVersion + "\\" + HDMV;
                return OnimushaUICommon.Regedit.Read(strRegPathHdmv, FIRST_PLAY_FOR_HDMV);
            }
        }
        /// <summary>
        /// Reads the BurningOneMoreDiskQuickly value from the General subkey beneath the current
        /// version subkey.
        /// </summary>
        public static string BurningOneMoreDiscQuickly
        {
            get
            {
                string strCurrentVersion = "";
                string strRegPathGeneral = "";
                strCurrentVersion = OnimushaUICommon.Regedit.Read(TEMUJIN_AUTHORING_SERVER_PATH, TEMUJIN_AUTHORING_SERVER_VERSION);
                strRegPathGeneral = TEMUJIN_AUTHORING_SERVER_PATH + "\\" + strCurrentVersion + "\\" + GENERAL;
                return OnimushaUICommon.Regedit.Read(strRegPathGeneral, BURNING_ONEMORE_DISC_QUICKLY);
            }
        }
        /// <summary>
        /// Same General subkey lookup as BurningOneMoreDiscQuickly, reading the
        /// ForciblyRegulateMpegFiles value.
        /// </summary>
        public static string ForceReEncodeIfMPEG
        {
            get
            {
                string strCurrentVersion = "";
                string strRegPathGeneral = "";
                strCurrentVersion = OnimushaUICommon.Regedit.Read(TEMUJIN_AUTHORING_SERVER_PATH, TEMUJIN_AUTHORING_SERVER_VERSION);
                strRegPathGeneral = TEMUJIN_AUTHORING_SERVER_PATH + "\\" + strCurrentVersion + "\\" + GENERAL;
                return OnimushaUICommon.Regedit.Read(strRegPathGeneral, FORCE_RE_ENCODE_IF_MEPG);
            }
        }
        #endregion 

        #region mem variable
        /// <summary>
        /// Backing field for GetAnGeneratorInstance; it stays null until the first call.
        /// </summary>
        private static DiscDetailSettingGenerator myGenerator;
        /// <summary>
        /// Replaced by each invoke call, so it always holds the most recently started child.
        /// </summary>
        public Process discDetailSettingProc;
        #endregion 
    }
}
