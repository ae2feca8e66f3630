/*
 * Backs a WPF page that sets up an analog video capture. It fills the capture-time box, the title
 * box and an input-terminal list from the registry and the analog device, keeps the capture time
 * inside the limit for the current disc type, and lets the user pick a menu template through an
 * external process. OnLoad runs first: it reads the stored capture time, sets the title to today's
 * date and then builds the terminal list through GetInputResult. The static IsDVDType flag decides
 * whether the 1–210 or the 1–720 range applies in load and focus checks and in their messages.
 * Menu template selection launches a helper process and waits for it on a worker thread; on exit
 * code 0 the chosen template is stored in the per-disc-type fields and its name and thumbnail are
 * shown through the dispatcher.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ImporterWrapper;
using OnimushaUICommon;
using MenuTemplateDll;
using System.Threading;
using System.Windows.Threading;
using System.IO;
using System.Windows.Interop;
using MessageBox = OnimushaUICommon.MessageBox;


namespace AutoModeEntrance
{
    /// <summary>
    /// AnalogVideoBdmvBdj.xaml
    /// </summary>
    public partial class AnalogVideoBdmvBdj : Page, IAnalogCallbackRef
    {
        #region defined constant
        /// <summary>
        /// Saving key of Registered CapturingTime
        /// </summary>
        private const string ATCAPTURINGTIME = "ATCapturingTime";

        /// <summary>
        /// DiscTypeString BD
        /// </summary>
        private const string DVDVIDEO = "DVD-Video";
        /// <summary>
        /// Registry subkey suffixes for the three disc types. LoadDefaultMenuTemplateInfo appends
        /// each one to both menu-data base paths.
        /// </summary>
        private const string BDMV = "HDMV";
        private const string BDJ = "BD-J";
        private const string NAME = "name";
        private const string THEMEID = "ThemeId";
        /// <summary>
        /// Value names read for each disc type. The per-user key holds name, ThemeId and
        /// ThumbnailFilePath, and the fallback key holds the two Default values.
        /// </summary>
        private const string THEMBNAILFILEPATH = "ThumbnailFilePath";
        private const string DEFAULTTHEMEID = "DefaultThemeId";
        private const string DEFAULTTHEMBNAILFILEPATH = "DefaultThumbnailFilePath";

        /// <summary>
        /// CapturingTime Default
        /// </summary>
        private string DefaultCapturingTime = "60";

        /// <summary>
        /// CapturingTime Minimum
        /// </summary>
        private const int CAPTURING_TIME_MIN = 1;

        /// <summary>
        /// CapturingTime Maximum
        /// </summary>
        private const int DVDMAX = 210;
        /// <summary>
        /// Upper bound for the capture time when IsDVDType is false. The add button also stops at
        /// this value.
        /// </summary>
        private const int BDMAX = 720;

        /// <summary>
        /// BD Capturing Time minimum value input
        /// </summary>
        private const string SIXTY = "60";

        /// <summary>
        /// The number of Item name input for OPUS name
        /// </summary>
        private int nWorkNameNumCount = 40;

        #endregion defined constant

        #region Const Fields

        /// <summary>
        /// Registry key holding this page's stored settings: the capture time and the selected
        /// input index.
        /// </summary>
        public const string strRegistFilePath = "Software\\Sony Corporation\\PELVOVAN VP Utilities\\1.0\\Importer\\Analog\\";
        /// <summary>
        /// Value name for the saved input selection, read in GetInputResult.
        /// </summary>
        private const string ATINPUT = "ATinput";
        #endregion

        #region Private static string

        /// <summary>
        /// Terminal names as the importer reports them. GetInputResult maps each one to a localized
        /// label and drops any other name.
        /// </summary>
        private const string VIDEO_INPUT = "VIDEO INPUT";
        private const string S_VIDEO = "S VIDEO INPUT";
        private const string VIDEO_INPUT_0 = "VIDEO1 INPUT";
        private const string S_VIDEO_0 = "S VIDEO1 INPUT";
        private const string VIDEO_INPUT_1 = "VIDEO2 INPUT";
        private const string S_VIDEO_1 = "S VIDEO2 INPUT";

        #endregion

        #region Constant
       
        /// <summary>
        /// String-resource keys for the terminal labels. The first two take a terminal-number
        /// placeholder, which is filled with 1 or 2.
        /// </summary>
        private const string IMP_AC_01_RES_9_1 = "IMP_AC-01_RES_9_1";
        private const string IMP_AC_01_RES_9_2 = "IMP_AC-01_RES_9_2";
        private const string IMP_AC_01_RES_9_3 = "IMP_AC-01_RES_9_3";
        private const string IMP_AC_01_RES_9_4 = "IMP_AC-01_RES_9_4";

        #endregion
        /// <summary>
        /// Fallback registry base for the default theme of each disc type, used when the per-user
        /// key has no ThemeId.
        /// </summary>
        public string strTempRegisterMenuTemplatePath = "Software\\Sony Corporation\\PELVOVAN Disc Authoring Server Menu Data\\1.0\\";
        /// <summary>
        /// Per-user registry base holding the chosen menu template for each disc type.
        /// </summary>
        public string strCuserRegisterMenuTemplatePath = "Software\\Sony Corporation\\PELVOVAN VP Utilities\\1.0\\Menu Data\\";
        /// <summary>
        /// Created with the page and initialized in GetInputResult, with this page as the callback
        /// receiver.
        /// </summary>
        private CAnalogDeviceImporterWrapper analogDeviceImporter = new CAnalogDeviceImporterWrapper();

        /// <summary>
        /// Supplies every localized message, label and tooltip format used below; set in the
        /// constructor.
        /// </summary>
        private StringLoader stringLoader;
        private string FILEPATH = Path.GetTempPath() + "test.xml";

        /// <summary>
        /// Shared instance returned by GetAnalogVideoBdmvBdjInstance.
        /// </summary>
        private static AnalogVideoBdmvBdj analogVideoBdmvBdj;

        /// <summary>
        /// Raw capture-time text read from the registry on load; null when the value is absent.
        /// </summary>
        private string CAPTURINGTIME;

        /// <summary>
        /// Reused by LoadDefaultMenuTemplateInfo for each disc type in turn, so afterwards it holds
        /// the last path that was read.
        /// </summary>
        public string strRegisterMenuTemplatePath;
        /// <summary>
        /// Menu template for DVD-Video. The file name is null when the fallback default theme was
        /// used. These fields are set by LoadDefaultMenuTemplateInfo and overwritten when the
        /// template process exits.
        /// </summary>
        public string strVideoThemeId;
        public string strVideoThumbnailFilePath;
        public string strVideoFileName;

        /// <summary>
        /// Same trio as the DVD-Video fields, for HDMV.
        /// </summary>
        public string strBdmvThemeId;
        public string strBdmvThumbnailFilePath;
        public string strBdmvFileName;

        /// <summary>
        /// Same trio as the DVD-Video fields, for BD-J.
        /// </summary>
        public string strBdjThemeId;
        public string strBdjThumbnailFilePath;
        public string strBdjFileName;

        /// <summary>
        /// True while a Shift key is down in the capture-time box. KeyDown sets it, KeyUp clears
        /// it, and it blocks shifted top-row digits.
        /// </summary>
        private bool isShift = false;
        /// <summary>
        /// Saved selection index for the input combo box; 0 when nothing is stored.
        /// </summary>
        private int m_Input;
        /// <summary>
        /// Collection bound as the combo box item source; a new one is created each time
        /// GetInputResult runs.
        /// </summary>
        private InputTerminals inputTerminals;
        /// <summary>
        /// Signature used to post FireForModelMode back to the UI thread.
        /// </summary>
        private delegate void dlForModelMode();

        /// <summary>
        /// Get An Instance of this class
        /// </summary>
        public static AnalogVideoBdmvBdj GetAnalogVideoBdmvBdjInstance
        {
            // Created on first access and reused afterwards, so every caller shares its fields and
            // the values it loaded.
            get
            {
                if (analogVideoBdmvBdj == null)
                {
                    analogVideoBdmvBdj = new AnalogVideoBdmvBdj();
                }
                return analogVideoBdmvBdj;
            }
        }

        /// <summary>
        /// Static, so a disc type set before the page loads applies to every instance. True selects
        /// the 210 limit and false selects the 720 limit.
        /// </summary>
        private static bool isDVDType;

        /// <summary>
        /// DVD-Video Type
        /// </summary>
        public static bool IsDVDType
        {
            get { return isDVDType; }
            set { isDVDType = value; }
        }

        /// <summary>
        /// Resolves the template for DVD-Video, HDMV and BD-J, in that order. If the per-user key
        /// has a non-empty ThemeId, the name, id and thumbnail all come from that key. Otherwise
        /// the file name is set to null, and the id and thumbnail come from the Default values
        /// under the fallback key.
        /// </summary>
        public void LoadDefaultMenuTemplateInfo()
        {
            string strId = null;
            strRegisterMenuTemplatePath = strCuserRegisterMenuTemplatePath + DVDVIDEO;
            strId = Regedit.Read(strRegisterMenuTemplatePath, THEMEID);

            if(!String.IsNullOrEmpty(strId))
            {
                strVideoFileName = Regedit.Read(strRegisterMenuTemplatePath, NAME);
                strVideoThemeId = Regedit.Read(strRegisterMenuTemplatePath, THEMEID);
                strVideoThumbnailFilePath = Regedit.Read(strRegisterMenuTemplatePath, THEMBNAILFILEPATH);
            }
            else
            {
                strRegisterMenuTemplatePath = strTempRegisterMenuTemplatePath + DVDVIDEO;
                strVideoFileName = null;
                strVideoThemeId = Regedit.Read(strRegisterMenuTemplatePath, DEFAULTTHEMEID);
                strVideoThumbnailFilePath = Regedit.Read(strRegisterMenuTemplatePath, DEFAULTTHEMBNAILFILEPATH);
            }

            strRegisterMenuTemplatePath = strCuserRegisterMenuTemplatePath + BDMV;
            strId = Regedit.Read(strRegisterMenuTemplatePath, THEMEID);

            if (!String.IsNullOrEmpty(strId))
            {
                strBdmvFileName = Regedit.Read(strRegisterMenuTemplatePath, NAME);
                strBdmvThemeId = Regedit.Read(strRegisterMenuTemplatePath, THEMEID);
                strBdmvThumbnailFilePath = Regedit.Read(strRegisterMenuTemplatePath, THEMBNAILFILEPATH);
            }
            else
            {
                strRegisterMenuTemplatePath = strTempRegisterMenuTemplatePath + BDMV;
                strBdmvFileName = null;
                strBdmvThemeId = Regedit.Read(strRegisterMenuTemplatePath, DEFAULTTHEMEID);
                strBdmvThumbnailFilePath = Regedit.Read(strRegisterMenuTemplatePath, DEFAULTTHEMBNAILFILEPATH);
            }

            strRegisterMenuTemplatePath = strCuserRegisterMenuTemplatePath + BDJ;
            strId = Regedit.Read(strRegisterMenuTemplatePath, THEMEID);

            if (!String.IsNullOrEmpty(strId))
            {
                strBdjFileName = Regedit.Read(strRegisterMenuTemplatePath, NAME);
                strBdjThemeId = Regedit.Read(strRegisterMenuTemplatePath, THEMEID);
                strBdjThumbnailFilePath = Regedit.Read(strRegisterMenuTemplatePath, THEMBNAILFILEPATH);
            }
            else
            {
                strRegisterMenuTemplatePath = strTempRegisterMenuTemplatePath + BDJ;
                strBdjFileName = null;
                strBdjThemeId = Regedit.Read(strRegisterMenuTemplatePath, DEFAULTTHEMEID);
                strBdjThumbnailFilePath = Regedit.Read(strRegisterMenuTemplatePath, DEFAULTTHEMBNAILFILEPATH);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AnalogVideoBdmvBdj()
        {
            this.InitializeComponent();
            // The loader comes from the ObjectDataProvider registered as the application resource
            // "StringLoaderKey". The message and label code below depends on it being set here.
            stringLoader = (StringLoader)(Application.Current.Resources["StringLoaderKey"] as System.Windows.Data.ObjectDataProvider).Data;
        }

        /// <summary>
        /// Onload method
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // A missing value gives the default of 60. A stored value above the limit for the
            // current disc type is also replaced by 60. For example, a stored 300 shows 60 on DVD
            // (limit 210) but 300 on BD (limit 720).
            CAPTURINGTIME = Regedit.Read(strRegistFilePath, ATCAPTURINGTIME);
            if (CAPTURINGTIME == null)
            {
                txtSetCapturingTime.Text = DefaultCapturingTime;
            }
            else
            {
                if (isDVDType)
                {
                    if (Int32.Parse(CAPTURINGTIME) > DVDMAX)
                    {
                        txtSetCapturingTime.Text = DefaultCapturingTime;
                    }
                    else
                    {
                        txtSetCapturingTime.Text = CAPTURINGTIME;
                    }
                }
                else
                {
                    if (Int32.Parse(CAPTURINGTIME) > BDMAX)
                    {
                        txtSetCapturingTime.Text = DefaultCapturingTime;
                    }
                    else
                    {
                        txtSetCapturingTime.Text = CAPTURINGTIME;
                    }
                }
            }

            // Today's date as yyyy-MM-dd is 10 characters, well under the 40-character title
            // limit.
            txtOpusName.Text = DateTime.Now.ToString("yyyy-MM-dd");
            // Building the terminal list also initializes the analog device, so the device is set
            // up when the page loads.
            GetInputResult();
        }

        /// <summary>
        /// Increase capturing time
        /// </summary>
        private void btnImporterTimeAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A title over 40 characters blocks the change. A message is shown and focus
                // returns to the title box.
                String txtName = this.txtOpusName.Text;
                if (txtName.Length > nWorkNameNumCount)
                {
                    string message = String.Format(this.stringLoader.GetString("OMK_CANNOT_START_FOR_LONG_TITLE"), nWorkNameNumCount.ToString());
                    MessageBox.Show(message, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    this.txtOpusName.Focus();
                    return;
                }
                // Steps up by one and ignores any step past 720, so 720 stays 720. Non-numeric
                // text makes Int32.Parse throw, and the empty catch leaves the box unchanged.
                int Time = Int32.Parse(txtSetCapturingTime.Text) + 1;
                if (Time > BDMAX)
                {
                    return;
                }
                txtSetCapturingTime.Text = Time.ToString();
            }
            catch { }
        }

        /// <summary>
        /// Decrease capturing time
        /// </summary>
        private void btnImporterTimeSubtract_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String txtName = this.txtOpusName.Text;
                if (txtName.Length > nWorkNameNumCount)
                {
                    string message = String.Format(this.stringLoader.GetString("OMK_CANNOT_START_FOR_LONG_TITLE"), nWorkNameNumCount.ToString());
                    MessageBox.Show(message, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    txtOpusName.Focus();
                    return;
                }
                // Steps down by one but never below 1, so a value of 1 stays 1. Text that fails to
                // parse leaves the box unchanged through the catch.
                int Time = Int32.Parse(txtSetCapturingTime.Text) - 1;
                if (Time < CAPTURING_TIME_MIN)
                {
                    return;
                }
                txtSetCapturingTime.Text = Time.ToString();
            }
            catch { }
        }

        /// <summary>
        /// TXTBOX's Key Settings Handler
        /// </summary>
        private void txtSetCapturingTime_KeyDown(object sender, KeyEventArgs e)
        {
            // Setting Handled to true keeps the key from reaching the text box. Numpad digits and
            // the editing and navigation keys pass. Top-row digits pass unless Shift is held,
            // which blocks their shifted symbols. Shift itself is swallowed and recorded, and
            // every other key is blocked.
            switch (e.Key)
            {
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                case Key.NumLock:
                case Key.Back:
                case Key.Tab:
                case Key.Return:
                case Key.Delete:
                case Key.Left:
                case Key.Right:
                case Key.Capital:
                    // False lets the text box process the key normally.
                    e.Handled = false;
                    break;
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                    if (isShift)
                        e.Handled = true;
                    break;
                // Records Shift as held, so the top-row digit case refuses the shifted symbol
                // until KeyUp clears the flag.
                case Key.LeftShift:
                case Key.RightShift:
                    e.Handled = true;
                    isShift = true;
                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }

        private void txtSetCapturingTime_KeyUp(object sender, KeyEventArgs e)
        {
            // Clears the flag set in KeyDown. Without this, top-row digits would stay blocked
            // after Shift was released.
            if (e.Key == Key.RightShift || e.Key == Key.LeftShift)
            {
                isShift = false;
            }
        }

        /// <summary>
        /// TextBoxSetCapturingTime_TextChanged method
        /// </summary>
        private void txtSetCapturingTime_TextChanged(object sender, RoutedEventArgs e)
        {
            // An emptied box shows the range message for the current disc type and is refilled
            // with 60. Setting Text raises this event again, but the text is then non-empty, so
            // the message does not repeat.
            if (String.IsNullOrEmpty(this.txtSetCapturingTime.Text))
            {
                if (isDVDType)
                {
                    MessageBox.Show(String.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_DVD, CAPTURING_TIME_MIN.ToString(), DVDMAX.ToString()), stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    this.txtSetCapturingTime.Text = this.DefaultCapturingTime;
                }
                else
                {
                    MessageBox.Show(String.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_BD, CAPTURING_TIME_MIN.ToString(), BDMAX.ToString()), stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    this.txtSetCapturingTime.Text = this.DefaultCapturingTime;
                }
                // Focus and select-all let the user type straight over the restored value.
                this.txtSetCapturingTime.Focus();
                this.txtSetCapturingTime.SelectAll();
            }
        }

        /// <summary>
        /// Identify whether the character is numeric or not
        /// </summary>
        private Boolean IsNumeric(String number)
        {
            // Accepts text only when each character is a Unicode number whose code is at most 225.
            // An empty string passes because the loop never runs. A null string makes
            // number.Length throw, and the catch turns that into false.
            try
            {
                for (int i = 0; i < number.Length; i++)
                {
                    if (!Char.IsNumber(number, i) || (long)number[i] > 225)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Obtain input info
        /// </summary>
        private void GetInputResult()
        {
            // The device is initialized with this page as callback receiver before it is queried.
            // The combo box is bound to the new collection before any terminals are added to it.
            ArrayList inputArray = new ArrayList();
            string strInput = null;
            analogDeviceImporter.InitializeAnalogDevice(this);
            inputTerminals = new InputTerminals();
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
            binding.Source = inputTerminals;
            System.Windows.Data.BindingOperations.SetBinding(this.cbInputType, ItemsControl.ItemsSourceProperty, binding);
            // The importer fills inputArray with videoInput entries, each carrying a device name
            // and an index.
            analogDeviceImporter.QueryInputResult(inputArray);

            // The same terminal name is added only once. A device name that matches no case is
            // skipped.
            for (int i = 0; i < inputArray.Count; i++)
            {
                videoInput videoInput = (videoInput)inputArray[i];
                switch (videoInput.Name)
                {

                    case VIDEO_INPUT:
                        strInput = this.stringLoader.GetString(IMP_AC_01_RES_9_3);
                        break;
                    case S_VIDEO:
                        strInput = this.stringLoader.GetString(IMP_AC_01_RES_9_4);
                        break;
                    case VIDEO_INPUT_0:
                        // Numbered terminals share one format string, with 1 or 2 filled in.
                        strInput = String.Format(this.stringLoader.GetString(IMP_AC_01_RES_9_1), 1);
                        break;
                    case S_VIDEO_0:
                        strInput = String.Format(this.stringLoader.GetString(IMP_AC_01_RES_9_2), 1);
                        break;
                    case VIDEO_INPUT_1:
                        strInput = String.Format(this.stringLoader.GetString(IMP_AC_01_RES_9_1), 2);
                        break;
                    case S_VIDEO_1:
                        strInput = String.Format(this.stringLoader.GetString(IMP_AC_01_RES_9_2), 2);
                        break;
                    default:
                        continue;
                }
                // The duplicate test compares labels, so when two device entries map to the same
                // label, only the first entry's device index is kept.
                bool isExist = false;
                foreach (InputTerminal terminal in inputTerminals)
                {
                    if (terminal.Name.Equals(strInput))
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    InputTerminal inputTerminal = new InputTerminal();
                    inputTerminal.Name = strInput;
                    // Keeps the device's own index, which can differ from the item's position in
                    // the list.
                    inputTerminal.Index = videoInput.iIndex;
                    inputTerminals.Add(inputTerminal);
                }

            }

            // Obtain the registered information
            strInput = Regedit.Read(strRegistFilePath, ATINPUT);
            // A missing or empty stored value selects the first item.
            if (string.IsNullOrEmpty(strInput) || strInput == "")
            {
                m_Input = 0;
            }
            else
            {
                m_Input = Int32.Parse(strInput);
            }


            // The stored value is treated as a list position and is used only when it fits. With 2
            // items, a stored 1 selects the second item and a stored 3 falls back to 0. The else
            // branch also assigns 0 when the list is empty.
            if (this.cbInputType.Items.Count > 0 && this.cbInputType.Items.Count - 1 >= m_Input)
            {
                this.cbInputType.SelectedIndex = m_Input;
            }
            else
            {
                this.cbInputType.SelectedIndex = 0;
            }
        }

        #region IAnalogCallbackRef Members


        /// <summary>
        /// Each capture callback has an empty body, so notifications the importer sends to this
        /// page have no effect here.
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

        public void NotifyStopProgram(stopProgram method)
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

        public void NotifyNASReadOnly()
        {

        }

        #endregion

        private void MenuTemplateSelect(object sender, RoutedEventArgs e)
        {
            // Uses the shared generator instance and subscribes to its process-exit event before
            // launching, so mtinfo_ProcessExitHandler receives the exit.
            mtinfo = MenuTemplateInfoGenerator.GetAnGeneratorInstance();
            mtinfo.ProcessExitHandler += new MenuTemplateInfoGenerator.delegateProcessExit(mtinfo_ProcessExitHandler);

            //Project name
            string projectName = string.Empty;

            //Parameter
            if (this.PassType == MenuType.MeunType_VIDEO.ToString())
            {
                // PassType is compared with the enum member names. If it matches none, strtype
                // keeps its value from an earlier call or its default.
                strtype = MenuType.MeunType_VIDEO;
            }
            else if (this.PassType == MenuType.MeunType_HDMV.ToString())
            {
                strtype = MenuType.MeunType_HDMV;
            }
            else if (this.PassType == MenuType.MeunType_BDJAVA.ToString())
            {
                strtype = MenuType.MeunType_BDJAVA;
            }

            // IsCanInvokeApplication reports whether the helper can be launched and fills
            // projectName by reference. Only then is the helper started and the wait thread begun.
            if (mtinfo.IsCanInvokeApplication(ref projectName))
            {
                mtinfo.InvokeMenuTemplateExcute(projectName, strtype);

                this.StartModalModeWait();
            }
        }
        /// <summary>
        /// The wait runs on a new thread, so the UI thread stays responsive while the template
        /// process runs.
        /// </summary>
        private void StartModalModeWait()
        {
            ThreadStart st = new ThreadStart(WaitThreadFuncForModelMode);

            Thread th = new Thread(st);

            th.Start();
        }
        private void WaitThreadFuncForModelMode()
        {
            // Blocks this worker thread until the process exits. The dispatcher call then moves
            // the rest of the work to the UI thread, where the main window's handle is used.
            this.mtinfo.menuTemplateProc.WaitForExit();

            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new dlForModelMode(FireForModelMode)); ;
        }
        private void FireForModelMode()
        {
            // With no main window there is nothing to enable. A zero handle means the window has
            // no native handle yet, so EnableWindow is skipped.
            if (Application.Current.MainWindow == null) { return; }

            WindowInteropHelper willInheritMainWin = new WindowInteropHelper(Application.Current.MainWindow);

            if (willInheritMainWin.Handle != IntPtr.Zero)
                WindowManager.EnableWindow(willInheritMainWin.Handle, true);

        }

        /// <summary>
        /// Acts only on exit code 0. The parsed id, title and thumbnail replace the trio for the
        /// disc type in strtype, whatever ParseXMLFile returned. The result code then decides
        /// whether the display is refreshed.
        /// </summary>
        private void mtinfo_ProcessExitHandler(object sender, MenuTemplateInfoGenerator.ProcessExitEventArgs e)
        {
            if (e.ProcessExitCode == 0)
            {
                MenuTemplateInfoGenerator mtinfo = MenuTemplateInfoGenerator.GetAnGeneratorInstance();

                String likedTitleId, displayTitle, thumbnailFilePath;
                // If ParseXMLFile leaves an output untouched, the empty string set here is what
                // gets stored.
                likedTitleId = displayTitle = thumbnailFilePath = String.Empty;

                MenuTemplateError returnValue;

                ArrayList createDate = new ArrayList();
                returnValue = mtinfo.ParseXMLFile(ref likedTitleId, ref displayTitle, ref thumbnailFilePath, strtype);


                // The disc type chosen in MenuTemplateSelect decides which trio is overwritten. A
                // type matching no case leaves all three trios unchanged.
                switch (strtype)
                {
                    case MenuType.MeunType_VIDEO:
                        strVideoFileName = displayTitle;
                        strVideoThemeId = likedTitleId;
                        strVideoThumbnailFilePath = thumbnailFilePath;
                        EntranceA.GETMENUID = likedTitleId;
                        break;
                    case MenuType.MeunType_HDMV:
                        strBdmvFileName = displayTitle;
                        strBdmvThemeId = likedTitleId;
                        strBdmvThumbnailFilePath = thumbnailFilePath;
                        EntranceA.GETMENUID = likedTitleId;
                        break;
                    case MenuType.MeunType_BDJAVA:
                        strBdjFileName = displayTitle;
                        strBdjThemeId = likedTitleId;
                        strBdjThumbnailFilePath = thumbnailFilePath;
                        EntranceA.GETMENUID = likedTitleId;
                        break;
                    default: break;
                }
                // Only a successful read refreshes the name and thumbnail shown.
                switch (returnValue)
                {
                    // A lost or wrong project file still records the parsed id as the menu id, the
                    // same as success.
                    case MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILELOST:
                        EntranceA.GETMENUID = likedTitleId;
                        break;
                    case MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILEWRONG:
                        EntranceA.GETMENUID = likedTitleId;
                        break;
                    case MenuTemplateError.MENUTEMPLATEERROR_SUCCESS:
                        EntranceA.GETMENUID = likedTitleId;
                        DisplayMenuTemplate(displayTitle, thumbnailFilePath);
                        break;
                    default: break;
                }
            }
        }


        /// <summary>
        /// Disc type of the current template request; set in MenuTemplateSelect and read again when
        /// the process exits.
        /// </summary>
        private MenuTemplateDll.MenuType strtype;
        private MenuTemplateDll.MenuTemplateInfoGenerator mtinfo;

        public string PassType
        {
            get { return m_PassType; }
            set { m_PassType = value; }
        }
        /// <summary>
        /// Static backing field, so a PassType set on one instance is seen by all of them.
        /// </summary>
        private static string m_PassType;

        /// <summary>
        /// Can be called from any thread, because the update is posted to this page's dispatcher.
        /// </summary>
        public void DisplayMenuTemplate(string menuTemplateName, string menuTemplateThumnaiPath)
        {
            NotifyDisplayMenuTemplate(menuTemplateName, menuTemplateThumnaiPath);
        }

        private void NotifyDisplayMenuTemplate(string menuTemplateName, string menuTemplateThumnaiPath)
        {
            // Send is the highest dispatcher priority, so the update runs ahead of pending layout
            // and input work.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new dlgtNotifyDisplayMenuTemplate(callNotifyDisplayMenuTemplate), menuTemplateName, menuTemplateThumnaiPath);
        }
        private delegate void dlgtNotifyDisplayMenuTemplate(string menuTemplateName, string menuTemplateThumnaiPath);

        private void callNotifyDisplayMenuTemplate(string menuTemplateName, string menuTemplateThumnaiPath)
        {
            try
            {
                // An empty name clears the label. Otherwise the name is inserted into a localized
                // format.
                if (String.IsNullOrEmpty(menuTemplateName))
                {
                    this.kids.Text = String.Empty;
                }
                else
                {
                    this.kids.Text = String.Format(this.stringLoader.GetString("IMP-ENT-00_STR_24-1"), menuTemplateName);
                }

                // With no thumbnail path, the tooltip and image keep their earlier values. With a
                // path to a missing file, the image is cleared.
                if (!String.IsNullOrEmpty(menuTemplateThumnaiPath))
                {
                    if (String.IsNullOrEmpty(menuTemplateName))
                    {
                        MenuTemplatePath.ToolTip = null;
                    }
                    else
                    {
                        this.MenuTemplatePath.ToolTip = String.Format(this.stringLoader.GetString("IMP-ENT-00_TIP_23-1"), menuTemplateName);
                    }

                    if (File.Exists(menuTemplateThumnaiPath))
                    {
                        // BeginInit and EndInit bracket the UriSource assignment, so the bitmap
                        // loads from the file path once EndInit runs. A failure while loading is
                        // swallowed by the outer catch, and the label update made above stays in
                        // place.
                        BitmapImage img = new BitmapImage();
                        img.BeginInit();
                        Uri UriSource = new Uri(menuTemplateThumnaiPath);
                        img.UriSource = UriSource;
                        img.EndInit();
                        this.MenuTemplatePath.Source = img;
                    }
                    else
                    {
                        this.MenuTemplatePath.Source = null;
                    }

                }

            }
            catch { }
        }
        private void onTextboxNameCheck (object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // NewFocus is null when keyboard focus moves to no element. The check is skipped
                // then, so no message appears.
                if (e.NewFocus == null) { return; }

                String txtName = this.txtOpusName.Text;
                // More than 40 characters shows a message and pulls focus back to the title box,
                // so focus does not stay elsewhere while the title is too long.
                if (txtName.Length > nWorkNameNumCount)
                {
                    string message = String.Format(this.stringLoader.GetString("OMK_CANNOT_START_FOR_LONG_TITLE"), nWorkNameNumCount.ToString());
                    MessageBox.Show(message, MessageBoxManager.OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    this.txtOpusName.Focus();
                    return;
                }
            }
            catch { }
        }

        private void onTextboxTimeCheck(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                if (e.NewFocus == null) { return; }
                // Validates in two stages. First, numeric text that parses to 0, or overflows
                // Int32 so that TryParse leaves 0, is rejected at once; '0' and '99999999999' are
                // examples. Second, the value must be 1–210 for DVD or 1–720 for BD, and
                // non-numeric text fails as well, as with 'abc', or '800' on BD. Every rejection
                // shows the range message, writes 60 and refocuses the box.
                int captureTIme = 0;
                Boolean isNumeric = IsNumeric(this.txtSetCapturingTime.Text);
                if (isNumeric)
                {
                    Int32.TryParse(this.txtSetCapturingTime.Text, out captureTIme);
                    // Empty text also leaves captureTIme at 0, but the emptiness test lets it pass
                    // here. The range check below then rejects it through the lower bound.
                    if (!String.IsNullOrEmpty(this.txtSetCapturingTime.Text) && captureTIme == 0)
                    {
                        if (isDVDType)
                        {
                            MessageBox.Show(String.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_DVD, CAPTURING_TIME_MIN.ToString(), DVDMAX.ToString()), stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            this.txtSetCapturingTime.Text = SIXTY;
                            this.txtSetCapturingTime.Focus();
                            this.txtSetCapturingTime.SelectAll();
                        }
                        else
                        {
                            MessageBox.Show(String.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_BD, CAPTURING_TIME_MIN.ToString(), BDMAX.ToString()), stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            this.txtSetCapturingTime.Text = SIXTY;
                            this.txtSetCapturingTime.Focus();
                            this.txtSetCapturingTime.SelectAll();
                        }
                        return;
                    }
                }
                // For non-numeric text captureTIme is still 0, so both the lower bound and the
                // !isNumeric test reject it.
                if (isDVDType)
                {
                    if (captureTIme > DVDMAX || captureTIme < 1 || !isNumeric)
                    {
                        MessageBox.Show(String.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_DVD, CAPTURING_TIME_MIN.ToString(), DVDMAX.ToString()), stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        this.txtSetCapturingTime.Text = SIXTY;
                        this.txtSetCapturingTime.Focus();
                        this.txtSetCapturingTime.SelectAll();
                    }
                }
                else
                {
                    if (captureTIme > BDMAX || captureTIme < CAPTURING_TIME_MIN || !isNumeric)
                    {
                        MessageBox.Show(String.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_BD, CAPTURING_TIME_MIN.ToString(), BDMAX.ToString()), stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        this.txtSetCapturingTime.Text = SIXTY;
                        this.txtSetCapturingTime.Focus();
                        this.txtSetCapturingTime.SelectAll();
                    }
                }
            }
            catch { }
        }
    }
}
