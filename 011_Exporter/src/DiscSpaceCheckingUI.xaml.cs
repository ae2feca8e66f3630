/*
 * Shows a busy animation while a background thread asks the exporter wrapper whether there is
 * enough disk space for disc burning, then reports the outcome. Showing the window starts a 300 ms
 * Forms timer and an STA thread running CalculateSpace. The thread stores a result code in
 * m_nDiscSpaceEnough and then sets m_bFinished, and the timer polls for that flag. When the flag
 * is set, the timer stops, prompts according to how many drives lack space, records the choice in
 * m_bCancelled and m_bNeedDeleteDvrMsTempFile, and hides the window. Closing is refused, so the
 * same window is shown and hidden again, and its properties carry the result after Hide.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Data;

namespace Exporter
{
    /// <summary>
    /// Interaction logic for DiscSpaceCheckingUI.xaml
    /// </summary>
    public partial class DiscSpaceCheckingUI : Window
    {
        /// <summary>
        /// Resolved from the application's "StringLoaderKey" ObjectDataProvider in the constructor;
        /// supplies every title and message text used here.
        /// </summary>
        StringLoader stringLoader;
        /// <summary>
        /// A Windows Forms timer raises Tick through the creating thread's message loop, so OnTimer
        /// runs on the UI thread and can show dialogs and change controls directly.
        /// </summary>
        private System.Windows.Forms.Timer m_WaitTimer = null;
        /// <summary>
        /// Taken from the MainUI passed to the constructor; the timer and the background thread
        /// both call into it.
        /// </summary>
        private ExporterWrapper.CIDiscExporterWrapper m_DiscExporterWrapper = null;

        private ExporterWrapper.fileConvertType m_fileConvertType = ExporterWrapper.fileConvertType.FCT_TS_EXPORT_DVD;
        /// <summary>
        /// Written by the background thread and polled by the timer; reset to false each time the
        /// window becomes visible.
        /// </summary>
        private bool m_bFinished = false;
        /// <summary>
        /// Set to true when a check starts, so the result reads as cancelled until the timer
        /// handles completion.
        /// </summary>
        private bool m_bCancelled = false;
        /// <summary>
        /// Result code copied from CheckDiskSpace: 1 means enough space, -1 means an unexpected
        /// error, and 0 means not enough.
        /// </summary>
        private int m_nDiscSpaceEnough = 0;
        /// <summary>
        /// Becomes true only when the user answers Yes to a shortage prompt.
        /// </summary>
        private bool m_bNeedDeleteDvrMsTempFile = false;
        /// <summary>
        /// Caption for the Yes/No shortage prompts.
        /// </summary>
        private string m_ApplicationTitle = "";
        /// <summary>
        /// Passed to CheckDiskSpace, so it must be set before the window is shown.
        /// </summary>
        private ExporterWrapper.discExportType m_discExportType = ExporterWrapper.discExportType.DVD;
        /// <summary>
        /// Cleared while a warning is queued and restored at the end of the same branch, within a
        /// single tick.
        /// </summary>
        bool AllowShowMessage = true;
        public bool IsCancelled
        {
            get { return m_bCancelled; }
            set { m_bCancelled = value; }
        }


        public ExporterWrapper.fileConvertType FileConvertType
        {
            get { return m_fileConvertType; }
            set { m_fileConvertType = value; }
        }

        public ExporterWrapper.discExportType DiscExportType
        {
            get { return m_discExportType; }
            set { m_discExportType = value; }
        }


        public bool IsNeedDeleteDvrMsTempFile
        {
            get { return m_bNeedDeleteDvrMsTempFile; }
            set { m_bNeedDeleteDvrMsTempFile = value; }
        }


        public DiscSpaceCheckingUI(MainUI mainUI)
        {
            InitializeComponent();

            // The cast assumes the resource exists and holds a StringLoader; otherwise
            // construction throws.
            stringLoader = (StringLoader)((ObjectDataProvider)Application.Current.Resources["StringLoaderKey"]).Data;

            m_WaitTimer = new System.Windows.Forms.Timer();
            // Completion is checked every 300 ms.
            m_WaitTimer.Interval = 300;
            m_WaitTimer.Tick += new System.EventHandler(OnTimer);

            m_ApplicationTitle = stringLoader.GetString("EXP_DI-EXP21_RES_1");

            if (m_DiscExporterWrapper == null)
            {
                m_DiscExporterWrapper = mainUI.DiscExporterWrapper;
            }
        }

        //use delegate to resolve cross-threaded operation
        private void ShowDlgtMessageBox(string content, string tittle, MessageBoxButton button, MessageBoxImage image)
        {
            // BeginInvoke queues the call on this window's dispatcher at Send priority and returns
            // at once, so OnTimer continues before the message box appears.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DlgtMessageBox(CallShowDlgtMessageBox), content, tittle, button, image);
        }

        private delegate void DlgtMessageBox(string content, string tittle, MessageBoxButton button, MessageBoxImage image);
        private const string MESSAGE_BOX_HANDLE_ID = "#32770";  //window class name of message-box
        /// <summary>
        /// Looks for a dialog-class window whose caption is the application title; if one is found,
        /// this window is activated instead of stacking a second message box.
        /// </summary>
        private void CallShowDlgtMessageBox(string content, string tittle, MessageBoxButton button, MessageBoxImage image)
        {
            //focus the window if message-box exists
            int MBoxHandle = OnimushaUICommon.WindowManager.FindWindow(MESSAGE_BOX_HANDLE_ID, stringLoader.GetString("EXP_MW-EXP00_RES_1"));

            // FindWindow returns an int handle; zero means no such dialog exists.
            IntPtr MBoxIntPrt = new IntPtr(MBoxHandle);
            if (IntPtr.Zero != MBoxIntPrt)
            {
                Activate();
            }
            else
            {
                OnimushaUICommon.MessageBox.Show(content, tittle, button, image);
            }

            
        }
        /// <summary>
        /// Runs two phases on each tick: first any pending request for a warning about busy state,
        /// then handling of a finished space check.
        /// </summary>
        private void OnTimer(object target, EventArgs args)
        {
            try
            {

                if (Visibility == System.Windows.Visibility.Visible)
                {
                    if (AllowShowMessage)
                    {
                        // The warning phase runs only while this window is visible and the main UI
                        // has set IsShowInCheckWindow.
                        if (MainUI.GetMainUI().IsShowInCheckWindow)
                        {
                            // A zero timeout only tests whether the handle is signalled. An
                            // unsignalled outputting handle triggers the exporting warning;
                            // otherwise, an unsignalled sub-window handle triggers the sub-windows
                            // warning.
                            if (!MainUIUitility.EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.WaitOne(0, false))
                            {
                                AllowShowMessage = false;
                                ShowDlgtMessageBox(stringLoader.GetString("EXP_MES_EXPORTER_EXPORTING"),
                                    stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                            }
                            else if (!MainUIUitility.EventWaitHandleHelper.GetShowSubWindowWaitHandle.WaitOne(0, false))
                            {
                                AllowShowMessage = false;
                                            
                                ShowDlgtMessageBox(stringLoader.GetString("EXP_MES_NOT_ADD_FILES_SUB_WINDOWS_OPENED"),
                                stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK,
                                MessageBoxImage.Warning);
                            }
                            // Clearing the request makes each request produce at most one warning.
                            MainUI.GetMainUI().IsShowInCheckWindow = false;
                            AllowShowMessage = true;
                        }
                    }
                }



                if ((true == m_bFinished) && AllowShowMessage)
                {
                    // Starts from "not cancelled", so a result of 1 (enough space) ends as a
                    // successful check; the branches below set it back to true on No or on error.
                    m_bCancelled = false;

                    // Stopped first so that a slow modal prompt cannot be re-entered by later
                    // ticks.
                    m_WaitTimer.Stop();
                    Animation.Visibility = Visibility.Hidden;
                    if (0 == m_nDiscSpaceEnough)
                    {
                        // Messages exist only for one, two or three drives lacking space; any
                        // other count, including 0, is treated as a silent cancel in the default
                        // branch.
                        int driveCount = m_DiscExporterWrapper.GetErrorDriveCount();
                        switch (driveCount)
                        {
                            case 1:
                                {
                                    ExporterWrapper.diskSpaceCheckErrorInfo did = m_DiscExporterWrapper.GetErrorDriveInfo(0);

                                    // Rounds up to one decimal after dividing by 1024, so the
                                    // figure is never understated; for example, 1500 gives 1.4648,
                                    // times 10 is 14.648, the ceiling is 15, divided by 10 is 1.5,
                                    // shown as "1.5".
                                    string strRequiredSpace0 = string.Format("{0:F1}", Math.Ceiling(((double)did.requiredDiskSpace / 1024) * 10) / 10);
                                    // The drive letter is the index offset from 'A', so driveId 0
                                    // gives 'A' and 2 gives 'C'.
                                    string msg = string.Format(stringLoader.GetString("EXP_MES_NOT_ENOUGH_DISK_SPACE_FOR_DISC_BURNING"), (char)(did.driveId + (int)'A'), strRequiredSpace0);

                                    // No is the default button; choosing No cancels the export and
                                    // leaves the temp-file flag false.
                                    if (MessageBoxResult.No == OnimushaUICommon.MessageBox.Show(msg,
                                                                                                m_ApplicationTitle,
                                                                                                MessageBoxButton.YesNo,
                                                                                                MessageBoxImage.Warning,
                                                                                                MessageBoxResult.No))
                                    {
                                        m_bNeedDeleteDvrMsTempFile = false;
                                        m_bCancelled = true;
                                    }
                                    else
                                    {
                                        // Yes continues and asks for the temporary file to be
                                        // deleted.
                                        m_bNeedDeleteDvrMsTempFile = true;
                                    }

                                    break;
                                }
                            case 2:
                                {
                                    // Same formatting as the single-drive case, applied to entries
                                    // 0 and 1 for the two-drive message.
                                    ExporterWrapper.diskSpaceCheckErrorInfo did0 = m_DiscExporterWrapper.GetErrorDriveInfo(0);
                                    ExporterWrapper.diskSpaceCheckErrorInfo did1 = m_DiscExporterWrapper.GetErrorDriveInfo(1);
                                    string strRequiredSpace0 = string.Format("{0:F1}", Math.Ceiling(((double)did0.requiredDiskSpace / 1024) * 10) / 10);
                                    string strRequiredSpace1 = string.Format("{0:F1}", Math.Ceiling(((double)did1.requiredDiskSpace / 1024) * 10) / 10);

                                    string msg = string.Format(stringLoader.GetString("EXP_MES_NOT_ENOUGH_DISK_SPACE_FOR_DISC_BURNING_DOUBLE_DRIVE"),
                                                               (char)(did0.driveId + (int)'A'), strRequiredSpace0, (char)(did1.driveId + (int)'A'), strRequiredSpace1);

                                    if (MessageBoxResult.No == OnimushaUICommon.MessageBox.Show(msg,
                                                                                                m_ApplicationTitle,
                                                                                                MessageBoxButton.YesNo,
                                                                                                MessageBoxImage.Warning,
                                                                                                MessageBoxResult.No))
                                    {
                                        m_bNeedDeleteDvrMsTempFile = false;
                                        m_bCancelled = true;
                                    }
                                    else
                                    {
                                        m_bNeedDeleteDvrMsTempFile = true;
                                    }

                                    break;
                                }
                            case 3:
                                {
                                    // Same again for entries 0 to 2, feeding the three-drive
                                    // message.
                                    ExporterWrapper.diskSpaceCheckErrorInfo did0 = m_DiscExporterWrapper.GetErrorDriveInfo(0);
                                    ExporterWrapper.diskSpaceCheckErrorInfo did1 = m_DiscExporterWrapper.GetErrorDriveInfo(1);
                                    ExporterWrapper.diskSpaceCheckErrorInfo did2 = m_DiscExporterWrapper.GetErrorDriveInfo(2);
                                    string strRequiredSpace0 = string.Format("{0:F1}", Math.Ceiling(((double)did0.requiredDiskSpace / 1024) * 10) / 10);
                                    string strRequiredSpace1 = string.Format("{0:F1}", Math.Ceiling(((double)did1.requiredDiskSpace / 1024) * 10) / 10);
                                    string strRequiredSpace2 = string.Format("{0:F1}", Math.Ceiling(((double)did2.requiredDiskSpace / 1024) * 10) / 10);

                                    string msg = string.Format(stringLoader.GetString("EXP_MES_NOT_ENOUGH_DISK_SPACE_FOR_DISC_BURNING_TRIPLE_DRIVE"),
                                                               (char)(did0.driveId + (int)'A'), strRequiredSpace0, (char)(did1.driveId + (int)'A'), strRequiredSpace1, (char)(did2.driveId + (int)'A'), strRequiredSpace2);

                                    if (MessageBoxResult.No == OnimushaUICommon.MessageBox.Show(msg,
                                                                                                m_ApplicationTitle,
                                                                                                MessageBoxButton.YesNo,
                                                                                                MessageBoxImage.Warning,
                                                                                                MessageBoxResult.No))
                                    {
                                        m_bNeedDeleteDvrMsTempFile = false;
                                        m_bCancelled = true;
                                    }
                                    else
                                    {
                                        m_bNeedDeleteDvrMsTempFile = true;
                                    }
                                    break;
                                }
                            default:
                                {
                                    // No prompt is shown; the check ends cancelled.
                                    m_bNeedDeleteDvrMsTempFile = false;
                                    m_bCancelled = true;
                                    break;
                                }
                        }
                    }
                    else if (-1 == m_nDiscSpaceEnough)
                    {
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_UNEXPECTED_ERROR"),
                                                     stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                                     MessageBoxButton.OK,
                                                     MessageBoxImage.Warning);


                        m_bNeedDeleteDvrMsTempFile = false;
                        m_bCancelled = true;
                    }

                    // Hiding raises OnUIVisibleChanged with IsVisible false, which starts nothing.
                    Hide();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Closing is always cancelled, so the window instance stays alive for reuse through Show
        /// and Hide.
        /// </summary>
        private void OnClosingUI(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Each time the window becomes visible, state is reset and a fresh check begins; hiding
        /// does nothing here.
        /// </summary>
        private void OnUIVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {

                if (IsVisible)
                {
                    m_bFinished = false;

                    m_nDiscSpaceEnough = 0;
                    m_bCancelled = true;
                    Animation.Visibility = Visibility.Visible;

                    // The timer is started before the thread, so the completion flag is polled
                    // from the first tick.
                    m_WaitTimer.Start();

                    Thread myTHread = new Thread(new ParameterizedThreadStart(CalculateSpace));
                    myTHread.IsBackground = true;
                    // The apartment state must be set before Start, or SetApartmentState throws.
                    myTHread.SetApartmentState(ApartmentState.STA);
                    myTHread.Priority = ThreadPriority.Normal;

                    // CalculateSpace ignores this argument.
                    myTHread.Start("dummy");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on the background thread and maps CheckDiskSpace's return value to 1, -1 or 0,
        /// treating any value other than 1 or -1 as not enough space.
        /// </summary>
        private void CalculateSpace(object strNotUsed)
        {
            try
            {
                int ret = m_DiscExporterWrapper.CheckDiskSpace(m_discExportType);

                if (1 == ret)
                {
                    m_nDiscSpaceEnough = 1;
                }
                else if (-1 == ret)
                {
                    m_nDiscSpaceEnough = -1;
                }
                else
                {
                    m_nDiscSpaceEnough = 0;
                }

                // Set only after the result code is stored, so the timer never reads the code
                // before it is written.
                m_bFinished = true;
            }
            catch
            {

            }
            // Also set after an exception. In that case m_nDiscSpaceEnough keeps the 0 set when
            // the window was shown, and the timer takes the shortage path based on the error drive
            // count.
            m_bFinished = true;
        }
    }
}
