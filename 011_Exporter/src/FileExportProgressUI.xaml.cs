/*
 * Runs one export through the CFileExporterWrapper passed in and shows its progress in a frame
 * that moves through stage pages: a convert page, an output page, then a final dispose page, or an
 * error page. On load the window registers itself as the wrapper's callback and starts the export.
 * Status notifications may arrive off the UI thread; they are re-posted to the dispatcher, then
 * update the progress bars, add each finished file to ImportArray and switch pages. A one-second
 * timer, started after completion or pause notifications, picks the next page on the UI thread.
 * Closing the window stops output, waits, detaches the callback and disposes the wrapper, by a
 * path chosen by the m_isCanCancel, m_isMSError and m_isPowerStop flags.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ExporterWrapper;
using Exporter.FileExportCollections;
using Exporter.MainUICollection;
using System.IO;
using OnimushaUICommon;
using System.Threading;
using System.Windows.Threading;
using System.Timers;

namespace Exporter
{
    /// <summary>
    /// FileExportProgressUI.xaml の相互作用ロジック
    /// </summary>
    public partial class FileExportProgressUI : Window, FileExporterCallbackRef
    {
        const uint MS_EXPORTER_STATUS_POWER_MGR_STOP = 5;
        const uint MS_EXPORTER_STATUS_POWER_MGR_STOP_ALL = 6;

        /// <summary>
        /// Codes compared with fileOutPutState.errorCode (cast to UInt32) in the ERROR branch of
        /// OnNotifyStatus; each one selects a message key, and any unmatched code gets the same
        /// message as DRP_TRANSCODER_ERROR_UNKNOWN.
        /// </summary>
        const uint DRP_TRANSCODER_ERROR_UNKNOWN = 1;
        const uint DRP_TRANSCODER_ERROR_FILE_NOTEXIST = 2;
        const uint DRP_TRANSCODER_ERROR_FILE_CANNOT_OPEN = 3;
        const uint DRP_ERROR_CREATEFILE = 4;
        const uint DRP_ERROR_CONVERT_FAILED = 5;

        /// <summary>
        /// THOUSAND turns remainTime seconds into the milliseconds GetRemainTime expects. TEN
        /// scales progress values: they are divided by ten, so a value of 1000 fills a bar whose
        /// Maximum is 100.
        /// </summary>
        const uint THOUSAND = 1000U;
        const uint HUNDRED = 100U;
        const uint TEN = 10U;

        #region [delegate]
        /// <summary>
        /// Both delegates are used with Dispatcher.BeginInvoke to move work from the notifying
        /// thread or the timer thread onto the UI thread.
        /// </summary>
        private delegate void DlgtShowFileDisposeUI();
        private delegate void UpdateOnNotifyStatus(fileOutputProgressState fileOutPutState);
        #endregion

        /// <summary>
        /// Created in On_Loaded with a 1000 ms interval. Its Elapsed event runs on a thread-pool
        /// thread, so the handler only posts CallShowFileDisposeUI to the dispatcher, and that
        /// method stops the timer first.
        /// </summary>
        private System.Timers.Timer showFileDisposeUITimer;
        /// <summary>
        /// Collects one FileExporterInfo (file name plus error text) for each ERROR notification;
        /// MSErrorPage is built from it, and some close paths clear it.
        /// </summary>
        private FileExporterCollection m_FileExporterCollection = new FileExporterCollection();
        /// <summary>
        /// Latest notification received. It is written at the top of OnNotifyStatus before the
        /// thread check, and ShowFileOutPutUI and CallShowFileDisposeUI read it to seed the output
        /// page and choose the next page.
        /// </summary>
        private fileOutputProgressState outputProgressState;
        private JALNOTIAVideoCollection VideoCollection = new JALNOTIAVideoCollection();
        /// <summary>
        /// Stays true until the error page or the dispose page turns it off; On_Closing uses it to
        /// choose between asking the user to confirm the abort and running the finishing path.
        /// </summary>
        private bool m_isCanCancel = true;
        /// <summary>
        /// Set by the constructor. A value of 0 gives FileExportDispose(0), and any other value
        /// gives FileExportDispose(1).
        /// </summary>
        private int m_whichPage = -1;
        private StringLoader stringLoader = null;
        private string m_errorString = string.Empty;
        private FileExportFileConvert m_fileExportFileConvert = null;
        private FileExportOutPut m_fileExportOutPut = null;
        private FileExportDispose m_fileExportDispose = null;
        /// <summary>
        /// Held while pages are swapped and during each shutdown sequence in On_Closing.
        /// </summary>
        private object lockObject = new object();
        private CFileExporterWrapper m_fileExporter = null;
        /// <summary>
        /// The three flags record which stage pages have been navigated to. Nothing in this class
        /// resets them, so each page is created once at most.
        /// </summary>
        private bool m_isFileConvertShow = false;
        private bool m_isFileOutPutShow = false;
        private bool m_isFileDisposeShow = false;
        /// <summary>
        /// True while a close is in progress. START notifications are ignored while it is set, and
        /// it is reset if the user declines to abort.
        /// </summary>
        private bool m_isPause = false;
        /// <summary>
        /// Set on the first error. Later errors only add entries to the collection, and On_Closing
        /// takes the stop-and-clear path.
        /// </summary>
        private bool m_isMSError = false;
        private MSErrorPage m_MSErrorPage = null;
        private bool m_isStopAVC = false;
        private String m_OutputFolder = "";
        private ArrayList m_arrayList = null;

        /// <summary>
        /// Format strings with a {0} placeholder for a percentage, loaded in On_Loaded before the
        /// export starts.
        /// </summary>
        private string m_singleFilePercent = string.Empty;
        private string m_totalFilePercent = string.Empty;
        /// <summary>
        /// Stays true until a remaining time is shown with total progress of at least TEN. After
        /// that, a zero remainTime is displayed as one second (0 + THOUSAND) instead of a blank.
        /// </summary>
        private bool m_notDisplayFlag = true;

        /// <summary>
        /// m_isStop stops POWER_MGR_STOP from closing the window twice. m_isPowerStop makes
        /// On_Closing skip the confirmation. m_isShowTSUBAKI is set by STATUS_AFTER_USE_TSUBAKI and
        /// controls the useTSUBAKI label.
        /// </summary>
        private bool m_isStop = false;
        private bool m_isPowerStop = false;
        private bool m_isShowTSUBAKI = false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="list"></param>
        /// <param name="whichPage"></param>
        /// <param name="fileExporter"></param>
        /// <param name="outputFolder"></param>
        public FileExportProgressUI(ArrayList list, int whichPage, CFileExporterWrapper fileExporter, string outputFolder)
        {
            // Only stores the arguments; the export is not started until the Loaded event.
            m_OutputFolder = outputFolder;
            m_fileExporter = fileExporter;
            m_whichPage = whichPage;
            m_arrayList = list;

            // Every piece of UI text in this window is looked up by key through the StringLoader
            // held in the application resources under "StringLoaderKey".
            stringLoader = (StringLoader)(System.Windows.Application.Current.Resources["StringLoaderKey"] as System.Windows.Data.ObjectDataProvider).Data;

            InitializeComponent();

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// On_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded before ExcuteExport, because notification handling formats these strings.
            m_singleFilePercent = this.stringLoader.GetString("EXP_DI-EXP11_STR_9-1");
            m_totalFilePercent = this.stringLoader.GetString("EXP_DI-EXP11_STR_5-1");
            this.btnStop.Content = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_9-1");
            this.txtFileConvert.Text = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_5-1");
            this.txtFileOutPut.Text = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_6-1");
            // Marks this window as the current one in MainUI; each close path sets the value back
            // to empty.
            MainUI.m_WhichUI = "fileexportprogressui";

            // The export starts before the timer below exists.
            ExcuteExport();

            showFileDisposeUITimer = new System.Timers.Timer();
            showFileDisposeUITimer.Elapsed += new ElapsedEventHandler(OnShowFileDisposeUI);
            showFileDisposeUITimer.Interval = 1000;
        }

        /// <summary>
        /// On_Stop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_Stop(object sender, RoutedEventArgs e)
        {
            // The button only requests a close; On_Closing decides whether to confirm, stop or
            // finish.
            Close();
        }

        /// <summary>
        /// On_Closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_Closing(object sender, CancelEventArgs e)
        {
            // When m_isStopAVC is false, the branches below are chosen in this order: cancellable
            // with a power stop, cancellable with the user's choice, error, and finished (with or
            // without the check box set).
            if (!m_isStopAVC)
            {
                if (m_isCanCancel)
                {
                    // Suppresses START updates while the confirmation dialog is open or the
                    // shutdown runs.
                    m_isPause = true;

                    if (m_isPowerStop)//Power OFF
                    {
                        // The shutdown order is: stop output, wait for the Tsubaki transform,
                        // detach this window as callback, pause 2.5 s on the calling thread, then
                        // dispose the wrapper. Detaching comes before Dispose, so this window is
                        // no longer the callback target when the wrapper is released.
                        lock (this.lockObject)
                        {
                            m_fileExporter.StopOutput();
                            WaitForTsubakiTransformComplete();
                            m_fileExporter.DetachNotify();

                            Thread.Sleep(2500);

                            m_fileExporter.Dispose();
                            MainUI.m_WhichUI = string.Empty;
                        }
                    }
                    else
                    {
                        // Yes/No confirmation with No as the default; only Yes stops the export.
                        if (OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CONFIRM_ABORTING_FILE_OUTPUTTING"),
                            this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No) == MessageBoxResult.Yes)
                        {
                            lock (this.lockObject)
                            {
                                m_fileExporter.StopOutput();
                                WaitForTsubakiTransformComplete();
                                m_fileExporter.DetachNotify();

                                Thread.Sleep(2500);

                                m_fileExporter.Dispose();
                                MainUI.m_WhichUI = string.Empty;
                            }
                        }
                        else
                        {
                            // The user declined: progress updates resume, the close is cancelled
                            // and m_isStop is cleared.
                            m_isPause = false;

                            e.Cancel = true;
                            m_isStop = false;
                            return;
                        }
                    }
                }
                else
                {
                    // Cancelling is no longer possible, which means either the error page or the
                    // dispose page turned the flag off.
                    if (m_isMSError)
                    {
                        // Same stop sequence as the power path, and it also empties the error
                        // collection.
                        lock (this.lockObject)
                        {
                            m_fileExporter.StopOutput();
                            WaitForTsubakiTransformComplete();
                            m_fileExporter.DetachNotify();

                            Thread.Sleep(2500);

                            m_fileExporter.Dispose();
                            m_FileExporterCollection.Clear();
                            MainUI.m_WhichUI = string.Empty;
                        }
                    }
                    else
                    {
                        // Reads the check box on the page created by ShowFileOutPutDisposeUI. When
                        // it is checked, StartDVgatePlus runs after the wrapper is detached and
                        // before it is disposed, and a false result shows a warning.
                        if (this.m_fileExportDispose.chkStart.IsChecked == true)
                        {
                            lock (this.lockObject)
                            {
                                m_fileExporter.StopOutput();
                                WaitForTsubakiTransformComplete();
                                m_fileExporter.DetachNotify();
                                if (!m_fileExporter.StartDVgatePlus())
                                {
                                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CANT_LAUNCH_DVP"),
                                        this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                }

                                Thread.Sleep(2500);

                                m_fileExporter.Dispose();
                                MainUI.m_WhichUI = string.Empty;
                            }
                        }
                        else
                        {
                            // Finish without the check box: no 2.5 s pause, and the collection is
                            // cleared.
                            lock (this.lockObject)
                            {
                                m_fileExporter.StopOutput();
                                WaitForTsubakiTransformComplete();
                                m_fileExporter.DetachNotify();

                                m_fileExporter.Dispose();
                                m_FileExporterCollection.Clear();
                                MainUI.m_WhichUI = string.Empty;
                            }
                        }
                    }
                }
            }
            else
            {
                //ぴゅんぴゅん這い丸出力完了の場合
                m_FileExporterCollection.Clear();
                MainUI.m_WhichUI = string.Empty;
            }
        }

        /// <summary>
        /// Thread body for WaitForTsubakiTransformComplete. Any exception from the wrapper's wait
        /// is swallowed, so the joining thread simply continues.
        /// </summary>
        private void WaitForTsubakiTransformCompleteThread()
        {
            try
            {
                m_fileExporter.WaitForTsubakiTransformComplete();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs the wait on a separate background thread, but Join blocks the caller until that
        /// thread ends, so the calling thread (the UI thread from On_Closing and OnNotifyStatus)
        /// waits for the whole transform.
        /// </summary>
        private void WaitForTsubakiTransformComplete()
        {
            Thread thread = new Thread(new ThreadStart(WaitForTsubakiTransformCompleteThread));
            thread.IsBackground = true;
            thread.Start();
            thread.Join();
        }

        /// <summary>
        /// 出力処理
        /// </summary>
        private void ExcuteExport()
        {
            // Attaching before Execute means the first notifications already reach OnNotifyStatus.
            m_fileExporter.AttachNotify(this);
            m_fileExporter.Execute(m_arrayList);
        }

        /// <summary>
        /// ShowErrorMessage
        /// </summary>
        /// <param name="MessageInfo"></param>
        /// <param name="title"></param>
        public static void ShowErrorMessage(string MessageInfo, string title)
        {
            OnimushaUICommon.MessageBox.Show(MessageInfo, title,
                MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Export進捗ステータス
        /// </summary>
        /// <param name="fileOutPutState"></param>
        public void OnNotifyStatus(fileOutputProgressState fileOutPutState)
        {
            // Stored even on a non-UI call, so readers on the UI thread see the newest state
            // before the re-posted call runs.
            outputProgressState = fileOutPutState;
            // On a foreign thread, the method re-posts itself with the same state to the window's
            // dispatcher at Normal priority and returns; everything below runs on the UI thread.
            if (!fraConvert.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new UpdateOnNotifyStatus(OnNotifyStatus), fileOutPutState);
                return;
            }
            
            // Only records the flag; the useTSUBAKI label is updated by a later START, pause or
            // page creation.
            if (fileOutPutState.state == fileExporterStatusCode.STATUS_AFTER_USE_TSUBAKI)
            {
                m_isShowTSUBAKI = true;
                return;
            }
            // A file finished. Its output path is the folder plus "\\" plus the notified name:
            // "out" and "a.mp4" give "out\a.mp4". The creation time is taken from the notification
            // unless it is DateTime.MinValue, in which case it comes from the file system.
            if (fileOutPutState.state == fileExporterStatusCode.COMPLETE)	//ファイル単位での完了通知
            {
                ImportFileInfo fileInfo;
                FileInfo fileinfo;
                fileInfo = new ImportFileInfo();
                fileinfo = new FileInfo(m_OutputFolder + "\\" + fileOutPutState.filename);
                fileInfo.Name = fileinfo.FullName;
                fileInfo.ImportDirPath = fileinfo.DirectoryName;
                fileInfo.Tittle = "";
                if (fileOutPutState.createTime != DateTime.MinValue)
                {
                    fileInfo.DateTimeCreated = fileOutPutState.createTime;
                }
                else
                {
                    fileInfo.DateTimeCreated = fileinfo.CreationTime;
                }

                fileInfo.DateTimeModified = fileinfo.LastWriteTime;
                fileInfo.DateTimeOriginal = fileinfo.CreationTime;
                ImportArray.GetInstance().AddItemList(fileInfo);

                // Before the dispose page exists: on SECTION_END, the output page is created if
                // missing and filled to 100 %, then the timer starts. When the timer fires,
                // CallShowFileDisposeUI sees COMPLETE and opens the dispose page.
                if (!m_isFileDisposeShow)
                {
                    if (fileOutPutState.flag == sectionFlag.SECTION_END)//一項目の最後、処理完了の場合
                    {
                        if (this.m_fileExportOutPut == null)
                        {
                            ShowFileOutPutUI();
                        }
                        // GetRemainTime(0) produces the seconds format with "00".
                        m_fileExportOutPut.RemainTime = GetRemainTime(0);
                        m_fileExportOutPut.SingleFilePercent = string.Format(this.m_singleFilePercent, "100");
                        m_fileExportOutPut.TotalPercent = string.Format(this.m_totalFilePercent, "100");
                        m_fileExportOutPut.SubProgress = 100.0;
                        m_fileExportOutPut.MainProgress = 100.0;
                        m_fileExportOutPut.RemainTime = GetRemainTime(0);
                    }
                    showFileDisposeUITimer.Start();
                }
            }
            else if (fileOutPutState.state == fileExporterStatusCode.ERROR)	    //ファイルエラー
            {
                // Detaching first stops further notifications; the export is then stopped and
                // waited for before the error text is chosen.
                m_fileExporter.DetachNotify();
                m_fileExporter.StopOutput();
                WaitForTsubakiTransformComplete();

                m_errorString = string.Empty;
                switch ((UInt32)fileOutPutState.errorCode)
                {
                    case DRP_TRANSCODER_ERROR_UNKNOWN:
                        m_errorString = this.stringLoader.GetString("EXP_MES_UNEXPECTED_ERROR_S");
                        break;

                    case DRP_TRANSCODER_ERROR_FILE_CANNOT_OPEN:
                        m_errorString = this.stringLoader.GetString("EXP_MES_SOURCE_FILE_ACCESS_DENIED_S");
                        break;

                    case DRP_TRANSCODER_ERROR_FILE_NOTEXIST:
                        m_errorString = this.stringLoader.GetString("EXP_MES_SOURCE_FILE_NOT_FOUND_S");
                        break;

                    case DRP_ERROR_CONVERT_FAILED:
                        m_errorString = this.stringLoader.GetString("EXP_MES_FILE_CONVERSION_FAILED_S");
                        break;

                    case DRP_ERROR_CREATEFILE:
                        m_errorString = this.stringLoader.GetString("EXP_MES_CANT_CREATE_A_FILE");
                        break;

                    default:
                        m_errorString = this.stringLoader.GetString("EXP_MES_UNEXPECTED_ERROR_S");
                        break;
                }

                // Each error is recorded with its file name. Only the first error navigates to the
                // error page, because ShowMSErrorPage sets m_isMSError.
                FileExporterInfo fileExporterInfo = new FileExporterInfo(fileOutPutState.filename, m_errorString);
                m_FileExporterCollection.Add(fileExporterInfo);

                if (!m_isMSError)
                {
                    ShowMSErrorPage();
                }
            }
            else if (fileOutPutState.state == fileExporterStatusCode.POWER_MGR_STOP)	//Exporter Power Stop
            {
                // Closes once. m_isPowerStop makes On_Closing run the shutdown without asking for
                // confirmation.
                if (!m_isStop)
                {
                    m_isStop = true;
                    m_isPowerStop = true;
                    this.Close();
                }
            }
            else if (fileOutPutState.state == fileExporterStatusCode.POWER_MGR_STOP_ALL)	//Exporter POWER_MGR STOP ALL
            {
                // Stops the export and shuts the whole application down, not only this window.
                m_fileExporter.DetachNotify();
                m_fileExporter.StopOutput();
                WaitForTsubakiTransformComplete();
                ExporterAppMgr.CurrentApp.Shutdown();
            }
            //変換表示フォーム
            else if (fileOutPutState.state == fileExporterStatusCode.STATUS_PAUSE && m_isFileConvertShow && !m_isFileOutPutShow)
            {
                // A pause while the convert page is up and the output page is not: the file is
                // registered as in COMPLETE, the convert bar is set to 100 % and the timer starts;
                // the timer switches to the output page if the latest flag is SECTION_END.
                ImportFileInfo fileInfo;
                FileInfo fileinfo;
                fileInfo = new ImportFileInfo();
                fileinfo = new FileInfo(m_OutputFolder + "\\" + fileOutPutState.filename);
                fileInfo.Name = fileinfo.FullName;
                fileInfo.ImportDirPath = fileinfo.DirectoryName;
                fileInfo.Tittle = "";
                if (fileOutPutState.createTime != DateTime.MinValue)
                {
                    fileInfo.DateTimeCreated = fileOutPutState.createTime;
                }
                else
                {
                    fileInfo.DateTimeCreated = fileinfo.CreationTime;
                }

                fileInfo.DateTimeModified = fileinfo.LastWriteTime;
                fileInfo.DateTimeOriginal = fileinfo.CreationTime;
                ImportArray.GetInstance().AddItemList(fileInfo);

                m_fileExportFileConvert.SingleFilePercent = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_2-1"), "100");
                m_fileExportFileConvert.SubProgress = 100.0;
                showFileDisposeUITimer.Start();
            }
            else if (fileOutPutState.state == fileExporterStatusCode.STATUS_PAUSE && m_isFileOutPutShow)
            {
                // A pause on the output page: the same registration and 100 % single-file bar, and
                // the Tsubaki flag is consumed here, so the label shows once and is hidden on the
                // next pause.
                ImportFileInfo fileInfo;
                FileInfo fileinfo;
                fileInfo = new ImportFileInfo();
                fileinfo = new FileInfo(m_OutputFolder + "\\" + fileOutPutState.filename);
                fileInfo.Name = fileinfo.FullName;
                fileInfo.ImportDirPath = fileinfo.DirectoryName;
                fileInfo.Tittle = "";
                if (fileOutPutState.createTime != DateTime.MinValue)
                {
                    fileInfo.DateTimeCreated = fileOutPutState.createTime;
                }
                else
                {
                    fileInfo.DateTimeCreated = fileinfo.CreationTime;
                }

                fileInfo.DateTimeModified = fileinfo.LastWriteTime;
                fileInfo.DateTimeOriginal = fileinfo.CreationTime;
                ImportArray.GetInstance().AddItemList(fileInfo);

                m_fileExportOutPut.SingleFilePercent = string.Format(m_singleFilePercent, "100");
                m_fileExportOutPut.SubProgress = 100.0;
                showFileDisposeUITimer.Start();

                if (m_isShowTSUBAKI)
                {
                    m_fileExportOutPut.useTSUBAKI.Visibility = System.Windows.Visibility.Visible;
                    m_isShowTSUBAKI = false;
                }
                else
                    m_fileExportOutPut.useTSUBAKI.Visibility = System.Windows.Visibility.Hidden;
            }
            //出力表示フォーム
            else if (fileOutPutState.state == fileExporterStatusCode.START)	//ファイル単位での開始通知
            {
                // SECTION_BEGIN progress goes to the convert page and any other flag goes to the
                // output page; both are skipped while m_isPause is set.
                if (fileOutPutState.flag == sectionFlag.SECTION_BEGIN)	//一項目の最初か
                {
                    if (!m_isPause)
                    {
                        if (!m_isFileConvertShow)
                        {
                            ShowFileConvertUI();
                        }
                        // With currentItemProgress 537, SubProgress becomes 53.7 of 100, and the
                        // label receives 537 / TEN.
                        m_fileExportFileConvert.SingleFilePercent = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_2-1"), fileOutPutState.currentItemProgress / TEN);
                        m_fileExportFileConvert.TotalPercent = string.Format(m_totalFilePercent, fileOutPutState.totalProgress / TEN);
                        m_fileExportFileConvert.SubProgress = fileOutPutState.currentItemProgress / 10.0;
                        m_fileExportFileConvert.MainProgress = (fileOutPutState.totalProgress / 10.0);
                    }
                }
                else
                {
                    if (!m_isPause)
                    {
                        if (!m_isFileOutPutShow)
                        {
                            // While the convert page is shown and the output page is not, each
                            // such notification only completes the convert page and restarts the
                            // timer. The switch to the output page is left to
                            // CallShowFileDisposeUI (latest flag SECTION_END) or to the COMPLETE
                            // branch.
                            if (m_isFileConvertShow)
                            {
                                m_fileExportFileConvert.SingleFilePercent = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_2-1"), "100");
                                m_fileExportFileConvert.TotalPercent = string.Format(m_totalFilePercent, fileOutPutState.totalProgress / TEN);
                                m_fileExportFileConvert.SubProgress = 100.0;
                                m_fileExportFileConvert.MainProgress = (fileOutPutState.totalProgress / 10.0);
                                showFileDisposeUITimer.Start();
                                return;
                            }
                            // Reached only when no convert page was ever shown.
                            ShowFileOutPutUI();
                        }
                        m_fileExportOutPut.SingleFilePercent = string.Format(m_singleFilePercent, fileOutPutState.currentItemProgress / TEN);
                        m_fileExportOutPut.TotalPercent = string.Format(m_totalFilePercent, fileOutPutState.totalProgress / TEN);
                        m_fileExportOutPut.SubProgress = fileOutPutState.currentItemProgress / 10.0;
                        m_fileExportOutPut.MainProgress = (fileOutPutState.totalProgress / 10.0);

                        // Seconds to milliseconds. Example: remainTime 90 with totalProgress ≥ TEN
                        // gives GetRemainTime(91000), which is 1 minute 31 seconds, so the display
                        // is one second higher than reported. While totalProgress is below TEN, a
                        // nonzero time leaves the label unchanged.
                        uint ulRemainTime = fileOutPutState.remainTime * THOUSAND;
                        if (ulRemainTime > 0 || fileOutPutState.totalProgress > 0)
                        {
                            // A zero time shows a blank until a time has been displayed once;
                            // after that it shows one second.
                            if (ulRemainTime == 0)
                            {
                                if(m_notDisplayFlag)
                                {
                                    m_fileExportOutPut.RemainTime = string.Empty;
                                }
                                else
                                {
                                    m_fileExportOutPut.RemainTime = GetRemainTime(ulRemainTime + THOUSAND);
                                }
                                    
                            }
                            else if (fileOutPutState.totalProgress >= TEN)
                            {
                                m_fileExportOutPut.RemainTime = GetRemainTime(ulRemainTime + THOUSAND);
                                m_notDisplayFlag = false;
                            }
                            if (m_isShowTSUBAKI)
                                m_fileExportOutPut.useTSUBAKI.Visibility = System.Windows.Visibility.Visible;
                            else
                                m_fileExportOutPut.useTSUBAKI.Visibility = System.Windows.Visibility.Hidden;

                        }
                        else
                        {
                            if ((0 < ulRemainTime) && (ulRemainTime < THOUSAND))
                            {
                                m_fileExportOutPut.SingleFilePercent = string.Format(m_singleFilePercent, "100");
                                m_fileExportOutPut.TotalPercent = string.Format(m_totalFilePercent, "100");
                                m_fileExportOutPut.SubProgress = 100.0;
                                m_fileExportOutPut.MainProgress = 100.0;
                                m_fileExportOutPut.RemainTime = GetRemainTime(0);
                                m_fileExportOutPut.useTSUBAKI.Visibility = System.Windows.Visibility.Hidden;
                            }
                            else
                            {
                                // Reached when both the remaining time and the total progress are
                                // zero, so the time label is blanked.
                                m_fileExportOutPut.RemainTime = string.Empty;
                                if (m_isShowTSUBAKI)
                                    m_fileExportOutPut.useTSUBAKI.Visibility = System.Windows.Visibility.Visible;
                                else
                                    m_fileExportOutPut.useTSUBAKI.Visibility = System.Windows.Visibility.Hidden;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// エラー時画面表示
        /// </summary>
        private void ShowMSErrorPage()
        {
            // The flags are set before the visibility check. As a result, even a hidden window
            // disables cancelling, and later errors do not navigate again.
            m_isMSError = true;
            m_isCanCancel = false;
            if (this.Visibility != Visibility.Visible) return;
            lock (this.lockObject)
            {
                try
                {
                    // The step icons show steps one and two as ended and step three as started;
                    // then the frame switches to MSErrorPage built from the error collection. Any
                    // exception during the swap is swallowed.
                    this.imageStart1.Visibility = Visibility.Hidden;
                    this.imageEnd1.Visibility = Visibility.Visible;
                    this.imageStart2.Visibility = Visibility.Hidden;
                    this.imageEnd2.Visibility = Visibility.Visible;
                    this.imageStart3.Visibility = Visibility.Visible;
                    
                    this.txtFileConvert.Foreground = Brushes.Gray;
                    this.txtFileOutPut.Foreground = Brushes.Gray;
                    this.txtFileFinish.Text = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_11-1");
                    this.btnStop.Content = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_13-1");
                    //表示を切り替える
                    m_MSErrorPage = new MSErrorPage(m_FileExporterCollection);
                    this.fraConvert.Navigate(m_MSErrorPage);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// ファイル変換画面表示
        /// </summary>
        private void ShowFileConvertUI()
        {
            // If the window is hidden, the method returns before setting m_isFileConvertShow, so
            // the next SECTION_BEGIN notification tries again.
            if (this.Visibility != Visibility.Visible) return;
            lock (this.lockObject)
            {
                try
                {
                    //表示を切り替える
                    m_fileExportFileConvert = new FileExportFileConvert();
                    m_fileExportFileConvert.RemainTime = string.Empty;
                    m_fileExportFileConvert.txtFileConvert.Text = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_5-1");
                    m_fileExportFileConvert.txtFileName.Text = this.stringLoader.GetString("EXP_DI-EXP11_STR_1-1");
                    this.fraConvert.Navigate(m_fileExportFileConvert);
                    m_isFileConvertShow = true;
                    // A Maximum of 100 matches the progress values divided by 10.0.
                    m_fileExportFileConvert.proSingle.Maximum = 100.0;
                    m_fileExportFileConvert.proTotal.Maximum = 100.0;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// ファイル出力画面表示
        /// </summary>
        private void ShowFileOutPutUI()
        {
            // Marks step one ended and step two started, then navigates to a new output page.
            if (this.Visibility != Visibility.Visible) return;
            lock (this.lockObject)
            {
                try
                {
                    this.imageStart1.Visibility = Visibility.Hidden;
                    this.imageEnd1.Visibility = Visibility.Visible;
                    this.imageStart2.Visibility = Visibility.Visible;
                    
                    this.txtFileConvert.Foreground = Brushes.Gray;
                    //表示を切り替える
                    m_fileExportOutPut = new FileExportOutPut();
                    this.fraConvert.Navigate(m_fileExportOutPut);
                    m_isFileOutPutShow = true;
                    m_fileExportOutPut.proSingle.Maximum = 100.0;
                    m_fileExportOutPut.proTotal.Maximum = 100.0;
                    if (m_isShowTSUBAKI)
                        m_fileExportOutPut.useTSUBAKI.Visibility = System.Windows.Visibility.Visible;
                    else
                        m_fileExportOutPut.useTSUBAKI.Visibility = System.Windows.Visibility.Hidden;

                    m_fileExportOutPut.txtFileOutPut.Text = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_6-1");
                    m_fileExportOutPut.txtFileName.Text = this.stringLoader.GetString("EXP_DI-EXP11_STR_8-1");
                    m_fileExportOutPut.useTSUBAKI.Text = this.stringLoader.GetString("EXP_DI-EXP11_STR_18-1");
                    // The new page is seeded from the latest notification, so it shows the current
                    // percentages at once instead of waiting for the next START.
                    m_fileExportOutPut.SingleFilePercent = string.Format(m_singleFilePercent, outputProgressState.currentItemProgress / TEN);
                    m_fileExportOutPut.TotalPercent = string.Format(m_totalFilePercent, outputProgressState.totalProgress / TEN);
                    m_fileExportOutPut.SubProgress = outputProgressState.currentItemProgress / 10.0;
                    m_fileExportOutPut.MainProgress = (outputProgressState.totalProgress / 10.0);

                    uint ulRemainTime = outputProgressState.remainTime * THOUSAND;
                    // A zero time blanks the label and restores m_notDisplayFlag. A nonzero time
                    // is shown only once total progress reaches TEN, and here it is shown without
                    // the extra second that OnNotifyStatus adds.
                    if (ulRemainTime == 0)
                    {
                        m_fileExportOutPut.RemainTime = string.Empty;
                        m_notDisplayFlag = true;
                    }
                    else if (ulRemainTime > 0 || outputProgressState.totalProgress > 0)
                    {
                        if (outputProgressState.totalProgress >= TEN)
                        {
                            m_fileExportOutPut.RemainTime = GetRemainTime(ulRemainTime);
                        }
                    }
                    else
                    {
                        m_fileExportOutPut.RemainTime = string.Empty;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// ファイル出力後始末画面表示
        /// </summary>
        private void ShowFileOutPutDisposeUI()
        {
            // Cancelling is disabled before the visibility check, so closing now takes the
            // finishing path in On_Closing.
            m_isCanCancel = false;
            if (this.Visibility != Visibility.Visible) return;
            lock (this.lockObject)
            {
                try
                {
                    // Marks step two ended and step three started, and relabels the stop button
                    // for finishing.
                    this.imageStart2.Visibility = Visibility.Hidden;
                    this.imageEnd2.Visibility = Visibility.Visible;
                    this.imageStart3.Visibility = Visibility.Visible;

                    this.txtFileOutPut.Foreground = Brushes.Gray;
                    this.btnStop.Content = this.stringLoader.GetString("EXP_DI-EXP11-COM_STR_10-1");
                    //表示を切り替える
                    if (m_whichPage == 0)
                    {
                        m_fileExportDispose = new FileExportDispose(0);
                    }
                    else
                    {
                        m_fileExportDispose = new FileExportDispose(1);
                    }
                    this.fraConvert.Navigate(m_fileExportDispose);
                    m_isFileDisposeShow = true;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// RemainTime変換メソッド
        /// </summary>
        /// <param name="ulRemainTime"></param>
        /// <returns></returns>
        private string GetRemainTime(uint ulRemainTime)
        {
            // Splits milliseconds into hours j, minutes k and seconds i, dropping any sub-second
            // remainder. Example: 3,725,000 gives j=1 and k=2, shown as "01" and "02" in the hours
            // format, with seconds dropped; 65,000 gives "01" minute and "05" seconds; 0 gives
            // "00" seconds.
            string time = string.Empty;
            uint i0 = ulRemainTime;
            uint j = i0 / 60 / 60 / THOUSAND;
            i0 -= j * 60 * 60 * THOUSAND;
            uint k = i0 / 60 / THOUSAND;
            i0 -= k * 60 * THOUSAND;
            uint i = i0 / THOUSAND;
            if (j != 0)
            {
                time = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_7-1"), j.ToString("00"), k.ToString("00"));
            }
            else if (k != 0)
            {
                time = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_7-2"), k.ToString("00"), i.ToString("00"));
            }
            else
            {
                time = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_7-3"), i.ToString("00"));
            }
            return time;
        }

        /// <summary>
        /// FileConvert、FileOutPutDisposeの判定
        /// </summary>
        private void OnShowFileDisposeUI(object sender, System.EventArgs e)
        {
            // Runs on the timer's thread-pool thread and only forwards the call to the dispatcher.
            ShowFileDisposeUI();
        }
        /// <summary>
        /// FileConvert、FileOutPutDisposeの判定
        /// </summary>
        private void ShowFileDisposeUI()
        {
            // Send priority places this ahead of pending Normal-priority notification posts in the
            // dispatcher queue.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DlgtShowFileDisposeUI(CallShowFileDisposeUI));
        }

        private void CallShowFileDisposeUI()
        {
            try
            {
                // Stops the timer first, so each Start leads to one page decision. The decision
                // uses the latest stored notification, not the one that started the timer.
                showFileDisposeUITimer.Stop();
                // ERROR is excluded so the error page is not replaced by the output page. Output
                // comes before dispose, so a finished section first gets its output page, and the
                // dispose page can follow on a later timer run.
                if (outputProgressState.flag == sectionFlag.SECTION_END && !m_isFileOutPutShow && outputProgressState.state != fileExporterStatusCode.ERROR)
                {
                    ShowFileOutPutUI();
                }
                else if (outputProgressState.state == fileExporterStatusCode.COMPLETE && !m_isFileDisposeShow)
                {
                    ShowFileOutPutDisposeUI();
                }
            }
            catch (Exception)
            {
            }
        }
        
    }
}
