/*
 * Backs a settings page that holds a capture-duration text box and an input-terminal combo box for
 * analog capture. On load, the page reads the saved duration from the registry. It falls back to
 * "60" when that value is missing or above the cap, which is DVDMAX when the static IsDVDType is
 * set and BDMAX otherwise. It then initializes the analog importer with itself as the callback and
 * fills the bound InputTerminals collection with localized labels for the terminals it recognizes.
 * Finally it restores the saved selection. Key handlers let only digits and editing keys through,
 * the buttons step the value by one, and losing focus checks the range, warning and resetting to
 * the default when the value is out of range. IsDVDType has to be set before the page loads and
 * before any validation, because it decides which cap applies.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections;
using Microsoft.Win32;
using OnimushaUICommon;
using ImporterWrapper;

namespace AutoModeEntrance
{
    /// <summary>
    /// Interaction logic for AnalogDvVRBdav.xaml
    /// </summary>
    public partial class AnalogDvVRBdav : Page, IAnalogCallbackRef
    {
        //entrance register file
        /// <summary>IMPORT REGISTRY FILE PATH</summary>
        public const string strRegistFilePath = @"Software\Sony Corporation\PELVOVAN VP Utilities\1.0\Importer\Analog\";
        //Analog input type
        private const string ATCAPTURINGTIME = "ATCapturingTime";
        /// <summary>
        /// Registry value name for the saved combo-box index of the input terminal, read by
        /// GetInputResult.
        /// </summary>
        private const string ATINPUT = "ATinput";
        /// <summary>
        /// Lower bound of the duration; it is used in the range check and is also shown in the
        /// warning text.
        /// </summary>
        private const int CAPTURING_TIME_MIN = 1;
        /// <summary>
        /// Upper cap on the duration while IsDVDType is true.
        /// </summary>
        private const int DVDMAX = 210;
        /// <summary>
        /// Upper cap when IsDVDType is false. It is also the only cap the add button checks.
        /// </summary>
        private const int BDMAX = 720;
        /// <summary>
        /// Default duration text, restored whenever a stored or typed value is rejected.
        /// </summary>
        private const string SIXTY = "60";

        /// <summary>
        /// Terminal names reported by the device. GetInputResult matches them exactly. Names
        /// without a number map to plain labels, and numbered names map to a format string filled
        /// with 1 or 2.
        /// </summary>
        private const string VIDEO_INPUT = "VIDEO INPUT";
        private const string S_VIDEO = "S VIDEO INPUT";
        private const string VIDEO_INPUT_0 = "VIDEO1 INPUT";
        private const string S_VIDEO_0 = "S VIDEO1 INPUT";
        private const string VIDEO_INPUT_1 = "VIDEO2 INPUT";
        private const string S_VIDEO_1 = "S VIDEO2 INPUT";

        /// <summary>
        /// String-resource keys. 9_1 and 9_2 are format strings that take a terminal number, and
        /// 9_3 and 9_4 are used as they are.
        /// </summary>
        private const string IMP_AC_01_RES_9_1 = "IMP_AC-01_RES_9_1";
        private const string IMP_AC_01_RES_9_2 = "IMP_AC-01_RES_9_2";
        private const string IMP_AC_01_RES_9_3 = "IMP_AC-01_RES_9_3";
        private const string IMP_AC_01_RES_9_4 = "IMP_AC-01_RES_9_4";


        /// <summary>
        /// Created on first access through GetanalogDvVRBdavInstance. The constructor is public, so
        /// other instances can also exist.
        /// </summary>
        private static AnalogDvVRBdav analogDvVRBdav;
        private StringLoader stringLoader;
        private string DefaultCapturingTime = SIXTY;
        /// <summary>
        /// Raw registry string for the saved duration. It is null when the value is absent.
        /// </summary>
        private string CAPTURINGTIME;
        /// <summary>
        /// Set on a Shift key-down and cleared on a Shift key-up. While it is set, top-row digit
        /// keys are blocked, so shifted symbols cannot be typed.
        /// </summary>
        private bool isShift;
        /// <summary>
        /// Created with the page. InitializeAnalogDevice is called on it each time GetInputResult
        /// runs.
        /// </summary>
        private CAnalogDeviceImporterWrapper analogDeviceImporter = new CAnalogDeviceImporterWrapper();
        /// <summary>
        /// Starts at 0 and is overwritten only when the registry holds a value, so a previous
        /// load's value remains otherwise.
        /// </summary>
        private int m_Input = 0;
        /// <summary>
        /// Static, so every instance shares it. It selects the cap used on load and in the
        /// warnings.
        /// </summary>
        private static bool isDVDType = false;
        public static bool IsDVDType
        {
            get { return isDVDType; }
            set { isDVDType = value; }
        }
        /// <summary>
        /// Replaced with a new collection on each GetInputResult call.
        /// </summary>
        InputTerminals inputTerminals = null;

        public AnalogDvVRBdav()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns the same instance on every access after the first.
        /// </summary>
        public static AnalogDvVRBdav GetanalogDvVRBdavInstance
        {
            get
            {
                if (analogDvVRBdav == null)
                {
                    analogDvVRBdav = new AnalogDvVRBdav();
                }

                return analogDvVRBdav;
            }
        }

        #region event
        /// <summary>
        /// OnLoad
        /// </summary>
        /// <param name="sender">a referance of the OnLoad</param>
        /// <param name="e">event arguments</param>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Fetches the string loader from the application-level data provider resource. It must
            // be assigned before any warning box uses it.
            this.stringLoader = (StringLoader)((ObjectDataProvider)App.Current.Resources["StringLoaderKey"]).Data;

            this.CAPTURINGTIME = Regedit.Read(strRegistFilePath, ATCAPTURINGTIME);
            // A missing registry value leaves the box at the default.
            if (this.CAPTURINGTIME == null)
            {
                this.txtSetCapturingTime.Text = this.DefaultCapturingTime;
            }
            else
            {
                if (AnalogDvVRBdav.IsDVDType)
                {
                    // A stored value over the cap reverts to the default. For example, 300 becomes
                    // 60 for the DVD type but stays 300 otherwise.
                    if (int.Parse(this.CAPTURINGTIME) > DVDMAX)
                    {
                        this.txtSetCapturingTime.Text = this.DefaultCapturingTime;
                    }
                    else
                    {
                        this.txtSetCapturingTime.Text = this.CAPTURINGTIME;
                    }
                }
                else
                {
                    if (int.Parse(this.CAPTURINGTIME) > BDMAX)
                    {
                        this.txtSetCapturingTime.Text = this.DefaultCapturingTime;
                    }
                    else
                    {
                        this.txtSetCapturingTime.Text = this.CAPTURINGTIME;
                    }
                }
            }
            // Fills the terminal list only after the duration text has been set.
            GetInputResult();
        }

        /// <summary>
        /// Increase Analog Import Duration
        /// </summary>
        /// <param name="sender">a referance of the Increase Import Duration</param>
        /// <param name="e">event arguments</param>
        private void btnImporterTimeAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Text that does not parse throws, and the empty catch leaves the text unchanged.
                // At 720 the next value is 721, which exceeds BDMAX, so the method returns and the
                // text stays 720.
                int num = int.Parse(txtSetCapturingTime.Text) + 1;
                // Only BDMAX is checked here. The DVDMAX cap is applied by onTextboxTimeCheck when
                // focus moves.
                if (num > BDMAX)
                {
                    return;
                }
                else
                {
                    txtSetCapturingTime.Text = num.ToString();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reduce Analog Import Duration
        /// </summary>
        /// <param name="sender">a referance of the Reduce Import Duration</param>
        /// <param name="e">event arguments</param>
        private void btnImporterTimeSubtract_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The floor is 1. For example, 5 becomes 4, while 1 would become 0 and so is left
                // at 1.
                int num = int.Parse(txtSetCapturingTime.Text) - 1;
                if (num < 1)
                {
                    return;
                }
                else
                {
                    txtSetCapturingTime.Text = num.ToString();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Set Analog Import Duration
        /// </summary>
        /// <param name="sender">a referance of the Set Import Duration</param>
        /// <param name="e">event arguments</param>
        private void txtSetCapturingTime_KeyDown(object sender, KeyEventArgs e)
        {
            // Acts as a whitelist: setting e.Handled to true stops the key from reaching the text
            // box.
            switch (e.Key)
            {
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

                    // A top-row digit is allowed only when no Shift key is held.
                    if (isShift)
                    {
                        e.Handled = true;
                        return;
                    }
                    break;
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
                // Numpad digits and the editing, navigation and lock keys always pass through.
                case Key.NumLock:
                case Key.Delete:
                case Key.Back:
                case Key.Tab:
                case Key.Return:
                case Key.Capital:
                case Key.Left:
                case Key.Right:
                    e.Handled = false;
                    return;
  
                // A Shift key itself is swallowed and sets the flag that blocks the next digits.
                case Key.LeftShift:
                case Key.RightShift:
                    e.Handled = true;
                    isShift = true;
                    return;
                // Every other key is blocked, including letters, minus and the decimal point.
                default:
                    e.Handled = true;
                    break;
            }
        }

        private void txtSetCapturingTime_KeyUp(object sender, KeyEventArgs e)
        {
            // Only a Shift key-up that reaches this box clears the flag.
            if (e.Key == Key.RightShift || e.Key == Key.LeftShift)
            {
                isShift = false;
            }
        }

        /// <summary>
        /// Textbox TextChanged change the Analog Capture Time
        /// </summary>
        /// <param name="sender">a reference of the TextChangedEventHandler</param>
        /// <param name="e">a structure containing information about the TextChanged event</param>
        private void txtSetCapturingTime_TextChanged(object sender, RoutedEventArgs e)
        {
            // Clearing the box, for example by backspacing over every digit, warns at once and
            // restores the default. The restored text is non-empty, so the second TextChanged does
            // nothing.
            if (String.IsNullOrEmpty(txtSetCapturingTime.Text))
            {
                if (AnalogDvVRBdav.IsDVDType)
                {
                    OnimushaUICommon.MessageBox.Show(String.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_DVD, CAPTURING_TIME_MIN.ToString(), DVDMAX.ToString()), this.stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    txtSetCapturingTime.Text = this.DefaultCapturingTime;
                }
                else
                {
                    OnimushaUICommon.MessageBox.Show(String.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_BD, CAPTURING_TIME_MIN.ToString(), BDMAX.ToString()), this.stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    txtSetCapturingTime.Text = this.DefaultCapturingTime;
                }
                // Selecting all the text lets the next typed digits replace the default.
                txtSetCapturingTime.Focus();
                txtSetCapturingTime.SelectAll();
            }
        }

        /// <summary>
        /// Get an out error when input a error time
        /// </summary>
        /// <param name="sender">a referance of the txtSetCapturingTime</param>
        /// <param name="e">event arguments</param>
        private void onTextboxTimeCheck(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // Runs only when focus moves to another element, not when NewFocus is null.
                if (null != e.NewFocus)
                {
                    int iTime = 0;
                    // False when any character fails IsNumeric. Empty text counts as numeric.
                    bool flag = IsNumeric(txtSetCapturingTime.Text);
                    if (flag)
                    {
                        // TryParse leaves iTime at 0 on overflow. "99999999999" therefore passes
                        // IsNumeric but lands here as 0, as do "0" and "000", and all three
                        // trigger the warning below.
                        int.TryParse(txtSetCapturingTime.Text, out iTime);
                        if (!string.IsNullOrEmpty(txtSetCapturingTime.Text) && iTime == 0)
                        {
                            if (AnalogDvVRBdav.IsDVDType)
                            {
                                OnimushaUICommon.MessageBox.Show(String.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_DVD, CAPTURING_TIME_MIN.ToString(), DVDMAX.ToString()), this.stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                                txtSetCapturingTime.Text = this.DefaultCapturingTime;
                                txtSetCapturingTime.Focus();
                                txtSetCapturingTime.SelectAll();
                                return;
                            }
                            else
                            {
                                OnimushaUICommon.MessageBox.Show(String.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_BD, CAPTURING_TIME_MIN.ToString(), BDMAX.ToString()), this.stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                                txtSetCapturingTime.Text = this.DefaultCapturingTime;
                                txtSetCapturingTime.Focus();
                                txtSetCapturingTime.SelectAll();
                                return;
                            }
                        }
                    }

                    // Range check against the active cap. With the DVD type, "211" fails (above
                    // 210) and "210" passes. Empty text gives iTime 0, which is below 1 and fails.
                    if (IsDVDType)
                    {
                        if (iTime > DVDMAX || iTime < CAPTURING_TIME_MIN || !flag)
                        {
                            OnimushaUICommon.MessageBox.Show(String.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_DVD, CAPTURING_TIME_MIN.ToString(), DVDMAX.ToString()), this.stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            txtSetCapturingTime.Text = this.DefaultCapturingTime;
                            txtSetCapturingTime.Focus();
                            txtSetCapturingTime.SelectAll();
                            return;
                        }
                    }
                    else
                    {
                        // With any other type, "721" fails and "720" passes. Any non-digit text
                        // fails through !flag.
                        if (iTime > BDMAX || iTime < CAPTURING_TIME_MIN || !flag)
                        {
                            OnimushaUICommon.MessageBox.Show(String.Format(MessageBoxManager.OMK_CANNOT_START_OVER_TIME_BD, CAPTURING_TIME_MIN.ToString(), BDMAX.ToString()), this.stringLoader.GetString("IMP-ENT-00_STR_1-1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            txtSetCapturingTime.Text = this.DefaultCapturingTime;
                            txtSetCapturingTime.Focus();
                            txtSetCapturingTime.SelectAll();
                            return;
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region custom_method
        /// <summary>
        ///define whether a number
        /// </summary>
        /// <param name="number">input string</param>
        /// <returns>a bool to judge</returns>
        private bool IsNumeric(string number)
        {
            try
            {
                // A null string throws on Length and the catch returns false.
                for (int i = 0; i < number.Length; i++)
                {
                    // char.IsNumber alone accepts more than the ASCII digits. The extra bound also
                    // rejects every character whose code is above 0xE1.
                    if ((!char.IsNumber(number, i)) || number[i] > 0xE1)
                    {
                        return false;
                    }
                }
                // Reached only if every character passed, so an empty string returns true.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the terminal list from the device query and selects the saved entry. Labels
        /// already in the list are not added twice.
        /// </summary>
        private void GetInputResult()
        {
            ArrayList inputsResults = new ArrayList();
            String strInputInfo = null;
            // The importer gets this page as its callback before it is queried.
            analogDeviceImporter.InitializeAnalogDevice(this);
            inputTerminals = new InputTerminals();
            // Binds the combo box's ItemsSource to the fresh collection, so items added below
            // appear in it.
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
            binding.Source = inputTerminals;
            System.Windows.Data.BindingOperations.SetBinding(this.cbInputType,
                System.Windows.Controls.ItemsControl.ItemsSourceProperty, binding);
            // Fills inputsResults with videoInput entries. Each entry is read for its Name and
            // iIndex.
            analogDeviceImporter.QueryInputResult(inputsResults);
            for (int i = 0; i < inputsResults.Count; i++)
            {
                videoInput videoInputInfo = (videoInput)inputsResults[i];

                // An unknown terminal name is skipped and never added to the list.
                switch (videoInputInfo.Name)
                {
                    case VIDEO_INPUT:
                        strInputInfo = this.stringLoader.GetString(IMP_AC_01_RES_9_3);
                        break;
                    case S_VIDEO:
                        strInputInfo = this.stringLoader.GetString(IMP_AC_01_RES_9_4);
                        break;
                    case VIDEO_INPUT_0:
                        strInputInfo = String.Format(this.stringLoader.GetString(IMP_AC_01_RES_9_1), 1);
                        break;
                    case S_VIDEO_0:
                        strInputInfo = String.Format(this.stringLoader.GetString(IMP_AC_01_RES_9_2), 1);
                        break;
                    case VIDEO_INPUT_1:
                        strInputInfo = String.Format(this.stringLoader.GetString(IMP_AC_01_RES_9_1), 2);
                        break;
                    case S_VIDEO_1:
                        strInputInfo = String.Format(this.stringLoader.GetString(IMP_AC_01_RES_9_2), 2);
                        break;
                    default:
                        continue;
                }
                // De-duplicates by label. When two device entries map to the same label, only the
                // first entry's iIndex is kept.
                bool hasInput = false;
                foreach (InputTerminal inputTerminal in inputTerminals)
                {
                    if (inputTerminal.Name.Equals(strInputInfo))
                    {
                        hasInput = true;
                        break;
                    }
                }
                if (!hasInput)
                {
                    InputTerminal inputTerminal = new InputTerminal();
                    inputTerminal.Name = strInputInfo;
                    inputTerminal.Index = videoInputInfo.iIndex;
                    inputTerminals.Add(inputTerminal);
                }
            }
            cbInputType.SelectedIndex = 0;

            // Reuses strInputInfo to hold the saved index string from the registry.
            strInputInfo = Regedit.Read(strRegistFilePath, ATINPUT);
            if (!string.IsNullOrEmpty(strInputInfo))
            {
                m_Input = int.Parse(strInputInfo);
            }
            // Uses the saved index only if it lies within the items. For example, with 3 items a
            // stored 2 is selected, while a stored 5 falls back to 0.
            if (cbInputType.Items.Count > 0 && (cbInputType.Items.Count - 1 >= m_Input))
            {
                cbInputType.SelectedIndex = m_Input;
            }
            else
            {
                cbInputType.SelectedIndex = 0;
            }
        }
        #endregion
        #region IAnalogCallbackRef Members

        /// <summary>
        /// Callback of analog finish
        /// </summary>
        public void CapturingCompleted()
        {
        }

        /// <summary>
        /// Call back of analog to writing ticktime
        /// </summary>
        /// <param name="tickTime">tickTime</param>
        public void WritingTickTime(uint tickTime)
        {
        }

        /// <summary>
        /// This page leaves these importer callbacks empty.
        /// </summary>
        public void NotifyAnalogCapturingScheduled()
        {
        }

        /// <summary>
        /// 当前已经存在MCE
        /// </summary>
        public void NotifyAnalogCapturingExistMceUIExe()
        {
        }

        /// <summary>
        /// While the file in the hard disk is already full, it is called
        /// </summary>
        public void NotifyAnalogCapturingDiskIsFull()
        {
        }

        /// <summary>
        /// Notifies to stop
        /// </summary>
        /// <param name="method">reason codes</param>
        public void NotifyStopProgram(stopProgram method)
        {
        }

        /// <summary>
        /// Callback of genashal CapturingFailed
        /// </summary>
        /// <param name="errorcode">error code</param>
        public void NotifyCapturingFailed(int errorcode)
        {
        }

        /// <summary>
        /// Notifies to change the view
        /// </summary>
        /// <param name="bChange">change value</param>
        public void NotifyCopyProtectChanged(Boolean bChange)
        {
        }

        /// <summary>
        /// Releasing the tuner triggers no action on this page.
        /// </summary>
        public void NotifyTunerReleased()
        {

        }

        /// <summary>
        /// When NAS is set to ReadOnly,to call back
        /// </summary>
        public void NotifyNASReadOnly()
        {
        }
        #endregion
    }
}
