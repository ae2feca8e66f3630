/*
 * Runs the automatic capture-and-burn progress window from load to close. OnLoaded sets up string
 * resources, the window handle, the trace log, the capture timer and the disc-format page events.
 * OnContentRendered then prepares the authoring server according to the input type and the
 * selected disc format, attaches this window for notifications and starts the disc watcher. When
 * capture ends, CallShowFileCaptureCompleted either hands the stream to on-the-fly burning or
 * queues file conversion back onto the UI thread. Closing runs through OnClosing and
 * DoProgressUIClose, which share the isCanClose, isCancellingBurn and isExceptionClose flags to
 * decide whether the window may really close.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using System.Windows.Interop;
using System.Timers;
using System.Threading;

using System.Diagnostics;
using System.IO;

using OnimushaUICommon;
using ExporterWrapper;
using ImporterWrapper;
using CommonWrapper;
using static AutoMode.DiscToDiscUI;
namespace AutoMode
{
	/// <summary>
	/// AutoModelProgressUI.xaml 的交互逻辑
	/// </summary>
    public partial class AutoModelProgressUI : Window, ILinkCallbackRef, IAnalogCallbackRef, IManagerCallback, IPageExchangeCallback, DiscEventObserverRef, IDeviceObserverRef, IDCFCallback, System.Windows.Forms.IWin32Window
	{
        /// <summary>
        /// Read in OnContentRendered to skip the HDD size check, and on the finish page of
        /// DoProgressUIClose to reset state for burning another disc instead of closing.
        /// </summary>
        private bool isBurnDiscAgain;

        /// <summary>
        /// Can be reached more than once (the timer and other callers), so the
        /// isShowedFileCaptureCompleted flag, checked and set while holding mutexSetVideoData,
        /// makes the completion step run only once; errors are swallowed and the finally block
        /// always releases the mutex.
        /// </summary>
        private void CallShowFileCaptureCompleted()
        {
            mutexSetVideoData.WaitOne();//SetVideoData()当同一时间内多次调用的修改{3.1.0.1146}
            try
            {
                // The timer is stopped first so it cannot call back into this method again once
                // the completion step has started.
                showFileCaptureCompletedTimer.Stop();
                if (!isShowedFileCaptureCompleted)
                {
                    isShowedFileCaptureCompleted = true;
                    SetDiscInfoForWrapper();
                    // Streaming straight to the disc needs all four conditions: BD-J on-the-fly
                    // output, the server in on-the-fly mode, an iLink importer and a device
                    // reporting the OT_AVCHD capability; if any one is missing the captured files
                    // go through conversion instead.
                    if (outputType == discExportType.BDJ_ON_THE_FLY && AuthoringServerManager.IsOnTheFly()
                        && iLinkImporterWrapper != null && iLinkImporterWrapper.GetVideoDeviceCapabilities() == (uint)ImporterWrapper.SonyCapabilities.OT_AVCHD)
                    {
                        // Importer notifications are detached before the UI switches to the
                        // burning page, so no more capture events reach this window once the
                        // server has been told capture is complete.
                        iLinkImporterWrapper.DetachNotify();
                        DiskBurningStatus();
                        authoringServerManager.AutoCaptureCompleted();
                    }
                    else
                    {
                        ConvertMediaFileThread();
                    }
                }
            }
            catch
            {
            }
            finally
            {
                mutexSetVideoData.ReleaseMutex();
            }
        }

        /// <summary>
        /// Starts a worker thread whose only job is to queue CallConvertMediaFile on the
        /// dispatcher; because BeginInvoke only queues the call, the thread ends at once and the
        /// conversion itself runs later on the UI thread.
        /// </summary>
        private void ConvertMediaFileThread()
        {
            try
            {
                System.Threading.ThreadStart convertMediaFileThreadStart=  new System.Threading.ThreadStart(ConvertMediaFileThreadFun);
                convertMediaFileThread = new System.Threading.Thread(convertMediaFileThreadStart);
                convertMediaFileThread.Start();
            }
            catch
            {
            }
        }

        private void ConvertMediaFileThreadFun()
        {
            // Send is the highest dispatcher priority, so the conversion is queued ahead of
            // pending rendering and input work; the delegate type only has to match the
            // parameterless CallConvertMediaFile.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,new DlgtShowFileCaptureCompleted(CallConvertMediaFile));
        }

        /// <summary>
        /// A false result from ConvertMediaFile becomes an abort; exceptions are swallowed.
        /// </summary>
        private void CallConvertMediaFile()
        {
            try
            {
                bool result = ConvertMediaFile();
                if (!result)
                {
                    // Set before the abort so that, on the close path, DoProgressUIClose skips its
                    // confirmation dialogs and simply allows the close.
                    isExceptionClose = true;
                    OnBtnAbortClick(null, null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts ScanTapeCompleteThreadFun and joins it, so the calling thread is blocked for the
        /// full sleep of that function before the scan-complete handling continues.
        /// </summary>
        private void ScanTapeCompleteThreadWait()
        {
            try
            {
                System.Threading.ThreadStart scanTapeThreadStart = new System.Threading.ThreadStart(ScanTapeCompleteThreadFun);
                System.Threading.Thread scanTapeThread = new System.Threading.Thread(scanTapeThreadStart);
                scanTapeThread.Start();
                scanTapeThread.Join();
            }
            catch 
            {
            }
        }

        private void ScanTapeCompleteThreadFun()
        {
            //由于截取的视频数据不完整会导致有时Scan tape的thumbnail为全黑,所以延时10S，直至厂家纠正此缺陷
            Thread.Sleep(10000);
        } 

        /// <summary>
        /// Manual-reset and unsignaled at first: once Set it stays signaled for every waiter until
        /// it is Reset.
        /// </summary>
        private EventWaitHandle capturingFinishedEWH = new EventWaitHandle(false, EventResetMode.ManualReset);//截取视频标志
        private uint capturingTime = 60;
        private uint sixty = 60;
        private uint switchSecond = 1000;
        private uint thousand = 1000;
        private uint capturingQualityByBitRate = 8000000;
        private uint queryCanCaptureTime = 5;
        private uint convertModulus = 3;
        private uint brunbps = 2;
        private int m_index = -1;
        private bool m_bFileChanged = true;
        private bool isCamera = true;
        private bool isFirstLoadDriveList = true;
        private bool isRewritableDisk = true;
        private bool isVirtualImageSizeSuited = true;
        private bool isFileNeedConvert = true;
        /// <summary>
        /// Default work folder, used again in OnContentRendered whenever the saved setting comes
        /// back null or empty.
        /// </summary>
        private string ctdWorkFolder = "C:\\Click to DVD 2";
        private ArrayList videoList = new ArrayList();
        private ArrayList photoList = new ArrayList();
        private ArrayList iLinkAllFileList = new ArrayList();
        private ArrayList iLinkEffFileList = new ArrayList();
        /// <summary>
        /// Starting value; which Blu-ray timer is created and which authoring-server mode is chosen
        /// in OnContentRendered both depend on this field.
        /// </summary>
        private ExportType selectedMediaType = ExportType.DVD_VIDEO;
        private MediaStatus mediaStatus = MediaStatus.BD_Unformatted_SRMPlus_Rewritable;
        private MediaType mediaType = MediaType.MT_BDR;
        private AutoModeProStep progressStep = AutoModeProStep.STEP1;
        private ExporterWrapper.menuInfo menuInfoAutoMode = new menuInfo();
        private ExporterWrapper.MaterialVideoInfo videoInfo = new MaterialVideoInfo();
        private CMaterialAccessorWrapper materialAccessorWrapper = new CMaterialAccessorWrapper();
        private DiscSizeEstimate.ImportFrom importerForm = DiscSizeEstimate.ImportFrom.iFrom_Camera;
        /// <summary>
        /// Both handles start unsignaled and, being manual-reset, stay signaled after Set until
        /// explicitly Reset.
        /// </summary>
        private EventWaitHandle outHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        private EventWaitHandle eventHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

        /// <summary>
        /// Zero until OnLoaded stores the native handle of this window.
        /// </summary>
        private IntPtr myHandle = IntPtr.Zero;

        public AutoModelProgressUI()
        {
            InitializeComponent();
        }

        //防止出现 “Failed to get Shell Link Interface. HRESULT : -2147217900”错误
        public void ResponseActive()
        {
            // Activation is forced only when this window owns no other windows, so an open child
            // dialog keeps the focus; any failure is ignored.
            try
            {
                CActivateWindow CAW = new CActivateWindow();
                if (this.OwnedWindows.Count == 0)
                {
                    System.IntPtr ip = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                    CAW.ActiveFrontWindow(ip);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Setup order matters: the window handle and message-box owner are registered before any
        /// dialog can appear, and disk identification runs first when not on the fly, or last when
        /// on the fly, after the importer has been set up.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Keeps the grid margins as first laid out, before any other code changes them.
                m_normalGrid5Magin = Grid5.Margin;
                m_normalGrid6Magin = Grid6.Margin;
                m_normalGrid7Magin = Grid7.Margin;
                // If the resource is missing or is not an ObjectDataProvider the cast throws, the
                // catch swallows it and the rest of OnLoaded is skipped.
                stringLoader = (StringLoader)(Application.Current.Resources[STRING_LOADER_KEY] as ObjectDataProvider).Data;

                System.Windows.Interop.WindowInteropHelper windowIntPtr = new WindowInteropHelper(this);
                WindowManager.ActiveHandle = windowIntPtr.Handle;
                myHandle = windowIntPtr.Handle;
                OnimushaUICommon.MessageBox.Win32Window = this;

                tempPath = ExporterWrapper.IExporterUtilityToolWrapper.GetCtdTempPath();
                authoringServerManager = AuthoringServerManager.GetAuthoringServerManagerInstance;

                // The on-the-fly state is read once here and reused at the end, so both
                // DiskIdentifyStatus calls test the same value.
                bool tmpOnTheFly = AuthoringServerManager.IsOnTheFly();
                if (!tmpOnTheFly)
                {
                    DiskIdentifyStatus();
                }

                // The capture progress timer ticks every 1000 ms but is only created here, not
                // started.
                capturingProgressTimer = new System.Timers.Timer();
                capturingProgressTimer.Elapsed += new ElapsedEventHandler(OnCapturingProgressTimerEvent);
                capturingProgressTimer.Interval = 1000;

                // Single-drive and multi-drive identify and format pages all report through their
                // static exporter events into the same SetDiskInitStatus handler.
                SingleDriveDiskFormatIdentifyPage.exporter += new SingleDriveDiskFormatIdentifyPage.SingleDriveDiskInitHandler(SetDiskInitStatus);
                MultDriveDiskFormatIdentifyPage.exporter += new MultDriveDiskFormatIdentifyPage.MultDriveDiskInitHandler(SetDiskInitStatus);
                SingleDriveSelectAddOrFormatPage.exporter += new SingleDriveSelectAddOrFormatPage.SingleDriveDiskFormatHandler(SetDiskInitStatus);
                MultDriveSelectAddOrFormatPage.exporter += new MultDriveSelectAddOrFormatPage.MultDriveDiskFormatHandler(SetDiskInitStatus);

                LoadCapturingParameter();
                InitInput();
                LoadDiscDetailSetting();

                // On-the-fly capture is reset to off here; only the iLink branch below turns it
                // back on, and only for an OT_AVCHD device.
                if (iLinkImporterWrapper != null)
                {
                    iLinkImporterWrapper.SetOnTheFly(false);
                }
                if (inputType != ImportType.iLink)
                {
                    // For non-iLink inputs the bitrate is read now so the output size can be
                    // estimated; the iLink on-the-fly branch instead opens the preview and
                    // initializes the video device.
                    estimateVirtualImageSizeBitrate = GetVirtualImageSizeBitrate(); //获取视频码率，用于计算Output大小
                }
                else if (outputType == discExportType.BDJ_ON_THE_FLY && AuthoringServerManager.IsOnTheFly()
                    && iLinkImporterWrapper != null)
                {
                    SetPreviewWidows();
                    isInitVideoDeviceSuccess = iLinkImporterWrapper.InitializeVideoDevice();
                    if (iLinkImporterWrapper.GetVideoDeviceCapabilities() == (uint)ImporterWrapper.SonyCapabilities.OT_AVCHD)
                    {
                        iLinkImporterWrapper.SetOnTheFly(true);
                    }
                }

                // Makes sure a separator ends the path: a temp path ending in "tmp" becomes
                // "tmp\", so appending the log name gives a file inside that folder.
                if (!tempPath.EndsWith("\\") && !tempPath.EndsWith("/"))
                {
                    tempPath += "\\";
                }
                string logFullName = tempPath + AUTOMODE_LOG_NAME;
                // A log left by an earlier run is deleted so each session writes a fresh file;
                // adding the listener sends all Trace output there, while the timestamp line is
                // written only when isExportLogFile is set.
                if (File.Exists(logFullName))
                {
                    File.Delete(logFullName);
                }
                listener = new TextWriterTraceListener(logFullName);
                Trace.Listeners.Add(listener);
                if (isExportLogFile)
                {
                    listener.WriteLine("Now Date Time: " + System.DateTime.Now.ToString());
                    listener.Flush();
                }

                // Identification is done last in on-the-fly mode because the importer state set
                // above must already be in place.
                if (tmpOnTheFly)
                {
                    DiskIdentifyStatus();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs after the first render. Autoplay cancelling registered here is revoked in OnClosing
        /// on both its normal and its exception path, and the server's on-the-fly mode is cleared
        /// before being set again for file inputs.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            try
            {
                ExporterWrapper.CIDiscExporterWrapper.RegisterCancelAutoPlay();

                VCAutoModeEntranceFullFile = AppDomain.CurrentDomain.BaseDirectory + VCAutoModeEntrance;
                authoringServerManager = AuthoringServerManager.GetAuthoringServerManagerInstance;
                authoringServerManager.SetOnTheFly(discOnTheFlyType.DISC_ON_THE_FLY_NONE);
                CtdeSetOptions.GetCtdeWorkFolder(ref ctdWorkFolder);
                // IsNullOrEmpty already covers both null and empty, so either value from the
                // settings brings back the default folder.
                if (string.IsNullOrEmpty(ctdWorkFolder) || ctdWorkFolder == "")
                {
                    ctdWorkFolder = "C:\\Click to DVD 2";
                }

                // The BD-J drive info timer is only created for the Blu-ray outputs. Its 4000
                // ms interval means it polls every 4 seconds once started.
                if (selectedMediaType == ExportType.BDJ || selectedMediaType == ExportType.BDAV
                    || selectedMediaType == ExportType.BDMV)
                {
                    getBDJDriveInfoTimer = new System.Timers.Timer();
                    getBDJDriveInfoTimer.Elapsed += new ElapsedEventHandler(OnGetBDJDriveInfoTimerEvent);
                    getBDJDriveInfoTimer.Interval = 4000;
                }

                // Capture inputs (iLink, Analog) need a running authoring server up front; file
                // and disc inputs instead check HDD space and ask for the drive list. Other input
                // types skip straight to StartDiscWatcher.
                switch (inputType)
                {
                    case ImportType.iLink:
                    case ImportType.Analog:
                        {
                            // On failure the window is activated so the message box appears in
                            // front, the abort is marked as an error close, and the return skips
                            // StartDiscWatcher.
                            if (authoringServerManager.CheckAuthoringServerStatus() != ExporterWrapper.AuthoringServerResult.ResultSucess)
                            {
                                Activate();
                                OnimushaUICommon.MessageBox.Show(MessageBoxManager.EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED,
                                    MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                                isExceptionClose = true;
                                OnBtnAbortClick(null, null);
                                return;
                            }

                            // The output type decides the disc type and writing mode: BD-J uses the
                            // Avance BD directory type, BDAV (BD compatible) uses BDAV, BDMV (BD
                            // advanced) uses the VR writing mode, and everything else uses MPEG.
                            if (selectedMediaType == ExportType.BDJ)
                            {
                                authoringServerInitResult = authoringServerManager.Initialize(DvdType.DvdTypeAuthoringServerBdj, null, 0);
                            }
                            else if (selectedMediaType == ExportType.BDAV)
                            {
                                authoringServerInitResult = authoringServerManager.InitializeWithWritingMode(DvdType.DvdtTypeGenericVideoDvd, null, 0, DvdWritingMode.WritingModeBdBdav);
                            }
                            else if (selectedMediaType == ExportType.BDMV)
                            {
                                authoringServerInitResult = authoringServerManager.InitializeWithWritingMode(DvdType.DvdtTypeGenericVideoDvd, null, 0, DvdWritingMode.WritingModeDvdDashVr);
                            }
                            else
                            {
                                authoringServerInitResult = authoringServerManager.InitializeWithWritingMode(DvdType.DvdtTypeGenericVideoDvd, null, 0, DvdWritingMode.WritingModeDvdVideo);
                            }

                            // Any failed initialization aborts as an error close; only the
                            // Java-module-not-installed result gets its own message, and every
                            // other failure shows the generic initialize-failed text.
                            if (authoringServerInitResult != ExporterWrapper.AuthoringServerResult.ResultSucess)
                            {
                                Activate();
                                if (authoringServerInitResult == AuthoringServerResult.RusultErrorJavaMoudleNotInstalled)
                                {
                                    OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_NOTFOUND_JAVA_SOFTWARE_BDJ, MessageBoxManager.MES_OMK_TITLE,
                                        MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                else
                                {
                                    OnimushaUICommon.MessageBox.Show(MessageBoxManager.EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED,
                                        MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                isExceptionClose = true;
                                OnBtnAbortClick(null, null);
                                return;
                            }
                            // Attaching this window as the notify target happens only after a
                            // successful initialization.
                            authoringServerManager.AttachNotify(this);
                            break;
                        }
                    case ImportType.HDVFile:
                    case ImportType.Disc:
                    case ImportType.HDD:
                        {
                            if (outputType == discExportType.BDJ_ON_THE_FLY)
                            {
                                // Only HDD and HDV file inputs can stream on the fly, and only
                                // when the import info allows it and the server is in on-the-fly
                                // mode; Disc input never does.
                                if (inputType == ImportType.HDD || inputType == ImportType.HDVFile)
                                {
                                    if (discImportInfo.isCanOnTheFly && AuthoringServerManager.IsOnTheFly())
                                    {
                                        authoringServerManager.SetOnTheFly(discOnTheFlyType.OnTheFly);
                                    }
                                }
                            }

                            // The size check runs once per window and is skipped when burning
                            // again; a failed check returns before the drive list is requested and
                            // before the disc watcher starts.
                            if (!isHddSizeChecked && !isBurnDiscAgain)
                            {
                                isHddSizeChecked = true;
                                isOKHddSizeCheck = HddSizeCheck();
                                if (!isOKHddSizeCheck)
                                {
                                    return;
                                }
                            }

                            // Set, and the window attached, before the drive list is requested.
                            isCanGetDriverList = true;
                            authoringServerManager.AttachNotify(this);

                            // BD-J output uses the extended drive-list query; every other format
                            // uses the plain one.
                            if (selectedMediaType == ExportType.BDJ)
                            {
                                authoringServerManager.GetDriverListEx();
                            }
                            else
                            {
                                authoringServerManager.GetDriverList();
                            }

                            authoringServerManager.SetTsubakiFlags(discImportInfo.isUseHardEncode);
                            break;
                        }
                }
                // Reached only when no branch above returned early, so an aborted setup never
                // starts watching discs.
                authoringServerManager.StartDiscWatcher();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Works in phases: a burn cancel still in progress vetoes the close; the isCanClose block
        /// sets the dialog result or shuts down; if resources are already released it stops there;
        /// otherwise DoProgressUIClose may veto the close, and the result block runs again.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                //VC-Flv sets VC-Embend menu with this work flow
                if (isCancellingBurn)
                {
                    // While the authoring server still exists the close is vetoed, so each close
                    // attempt waits for the cancelled burn to end; once the server is gone the
                    // flag is cleared and the window closes.
                    if (AuthoringServerExist())
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        isCancellingBurn = false;
                        AutoModeCancelStatus();
                    }
                    return;
                }

                // For HDD, Disc and HDV file inputs the finish page gives DialogResult true; any
                // other page gives false, after an application shutdown on an error close or after
                // resetting both power flags to ePOWER_INIT otherwise. Every other input type
                // shuts the application down.
                if (isCanClose)
                {
                    if ((inputType == ImportType.HDD || inputType == ImportType.Disc || inputType == ImportType.HDVFile)
                       && currentPage == AutoModeCurrentPage.AutoModeFinish)
                    {
                        DialogResult = true;
                    }
                    else if ((inputType == ImportType.HDD || inputType == ImportType.Disc || inputType == ImportType.HDVFile)
                        && currentPage != AutoModeCurrentPage.AutoModeFinish)
                    {
                        if (isExceptionClose)
                        {
                            System.Windows.Application.Current.Shutdown();
                            DialogResult = false;
                        }
                        else
                        {
                            discImporter.SetFlags(ImporterWrapper.powerStatus.ePOWER_INIT);
                            authoringServerManager.SetFlags(ExporterWrapper.powerStatus.ePOWER_INIT);
                            DialogResult = false;
                        }
                    }
                    else
                    {
                        System.Windows.Application.Current.Shutdown();
                    }
                }

                // When resources were already released only the burn status is cleared; the return
                // skips the detector teardown and the autoplay revoke below.
                if (isReleasedResource)
                {
                    SetDiscBrunStatus(false);
                    return;
                }

                // Closes not started by the abort button, or started on the CANCEL page, go
                // through DoProgressUIClose, and the close is vetoed unless that method set
                // isCanClose.
                if (isBtnAbortEvent == false || currentPage == AutoModeCurrentPage.CANCEL)
                {
                    DoProgressUIClose();
                    if (!isCanClose)
                    {
                        e.Cancel = true;
                    }
                }

                // Repeats the block above because DoProgressUIClose may have just set isCanClose.
                if (isCanClose)
                {
                    if ((inputType == ImportType.HDD || inputType == ImportType.Disc || inputType == ImportType.HDVFile)
                        && currentPage == AutoModeCurrentPage.AutoModeFinish)
                    {
                        DialogResult = true;
                    }
                    else if ((inputType == ImportType.HDD || inputType == ImportType.Disc || inputType == ImportType.HDVFile)
                        && currentPage != AutoModeCurrentPage.AutoModeFinish)
                    {
                        if (isExceptionClose)
                        {
                            System.Windows.Application.Current.Shutdown();
                            DialogResult = false;
                        }
                        else
                        {
                            discImporter.SetFlags(ImporterWrapper.powerStatus.ePOWER_INIT);
                            authoringServerManager.SetFlags(ExporterWrapper.powerStatus.ePOWER_INIT);
                            DialogResult = false;
                        }
                    }
                    else
                    {
                        System.Windows.Application.Current.Shutdown();
                    }
                }

                SetDiscBrunStatus(false);
                authoringServerManager.DestroyDetector();
                ExporterWrapper.CIDiscExporterWrapper.RevokeCancelAutoPlay();
            }
            catch
            {
                // Autoplay cancelling is revoked even when an exception cut the close short.
                ExporterWrapper.CIDiscExporterWrapper.RevokeCancelAutoPlay();
            }
        }

        /// <summary>
        /// Holds mutex for its whole run; returns inside try still pass through finally, which
        /// releases it. A first switch asks the user to confirm by page and returns on No; a second
        /// switch stops the work of that page. Only when isCanClose is true are resources released
        /// and the window closed.
        /// </summary>
        private void DoProgressUIClose()
        {
            try
            {
                mutex.WaitOne();
                if (isExceptionClose == false)
                {
                    MessageBoxResult ret = MessageBoxResult.No;
                    switch (currentPage)
                    {
                        case AutoModeCurrentPage.TapeScanWindow:
                            Activate();
                            // Rewritable discs get the rewritable warning; unformatted write-once
                            // BD or an append disk get the write-once warning; any other disc is
                            // treated as Yes without a dialog.
                            if (isRewritableDisk)
                            {
                                ret = OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CONFIRM_TO_STOP_REWRITABLE, MessageBoxManager.MES_TITLE,
                                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
                            }
                            else if (mediaStatus == MediaStatus.BD_Unformatted_SRMPlus_WriteOnce || isAppendDisk)
                            {
                                ret = OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CONFIRM_TO_STOP_WRITE_ONCE, MessageBoxManager.MES_TITLE,
                                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
                            }
                            else
                            {
                                ret = MessageBoxResult.Yes;
                            }
                            if (ret == MessageBoxResult.No)
                            {
                                return;
                            }
                            break;
                        case AutoModeCurrentPage.CAPTURING:
                            // The copy is paused before the dialog so it does not advance while
                            // the user decides, and is resumed if the answer is No.
                            if (inputType == ImportType.HDD || inputType == ImportType.Disc)
                            {
                                discImporter.ContentsCopyPause();
                            }
                            else if (inputType == ImportType.HDVFile)
                            {
                                dcfImporter.PauseCopyContents(true);
                            }
                            Activate();
                            if (isRewritableDisk)
                            {
                                ret = OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CONFIRM_TO_STOP_REWRITABLE, MessageBoxManager.MES_TITLE,
                                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
                            }
                            else if (mediaStatus == MediaStatus.BD_Unformatted_SRMPlus_WriteOnce || isAppendDisk)
                            {
                                ret = OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CONFIRM_TO_STOP_WRITE_ONCE, MessageBoxManager.MES_TITLE,
                                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
                            }
                            else
                            {
                                ret = MessageBoxResult.Yes;
                            }
                            if (ret == MessageBoxResult.No)
                            {
                                if (inputType == ImportType.HDD || inputType == ImportType.Disc)
                                {
                                    discImporter.ContentsCopyContinue();
                                }
                                if (inputType == ImportType.HDVFile)
                                {
                                    dcfImporter.PauseCopyContents(false);
                                }
                                return;
                            }
                            break;
                        case AutoModeCurrentPage.FileConvert:
                        case AutoModeCurrentPage.PRO_BAR:
                        case AutoModeCurrentPage.PLS_WAIT:
                            Activate();
                            if (isRewritableDisk)
                            {
                                ret = OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CONFIRM_TO_STOP_REWRITABLE, MessageBoxManager.MES_TITLE,
                                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
                            }
                            else if (mediaStatus == MediaStatus.BD_Unformatted_SRMPlus_WriteOnce || isAppendDisk)
                            {
                                ret = OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CONFIRM_TO_STOP_WRITE_ONCE, MessageBoxManager.MES_TITLE,
                                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
                            }
                            else
                            {
                                ret = MessageBoxResult.Yes;
                            }
                            if (ret == MessageBoxResult.No)
                            {
                                return;
                            }
                            break;
                        case AutoModeCurrentPage.DiskBurning:
                            Activate();
                            // Burning always asks, with only the wording chosen by whether the
                            // disc is rewritable.
                            if (isRewritableDisk)
                            {
                                ret = OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CONFIRM_TO_STOP_BURNING_REWRITABLE, MessageBoxManager.MES_TITLE,
                                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
                            }
                            else
                            {
                                ret = OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CONFIRM_TO_STOP_BURNING_WRITE_ONCE, MessageBoxManager.MES_TITLE,
                                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
                            }
                            if (ret == MessageBoxResult.No)
                            {
                                return;
                            }
                            break;
                    }

                    // Stops whatever the confirmed page was doing; most branches end with
                    // AutoModeCancelStatus to show the cancelled state.
                    switch (currentPage)
                    {
                        case AutoModeCurrentPage.TapeScanWindow:
                            iLinkImporterWrapper.StopScanningTape();
                            iLinkImporterWrapper.DetachNotify();
                            AutoModeCancelStatus();
                            break;
                        case AutoModeCurrentPage.CAPTURING:
                            switch (inputType)
                            {
                                case ImportType.Analog:
                                    analogImporter.StopCapturing();
                                    break;
                                case ImportType.iLink:
                                    iLinkImporterWrapper.DetachNotify();
                                    iLinkImporterWrapper.StopCapturing();
                                    break;
                                case ImportType.HDD:
                                case ImportType.Disc:
                                    // Disc and HDD copies delete the files already imported before
                                    // cancelling the copy and detaching this observer.
                                    discImporter.DeleteImportedFile(true);
                                    discImporter.ContentsCopyCancel();
                                    discImporter.DetacheObserver(this);
                                    break;
                                case ImportType.HDVFile:
                                    // HDV file copies are stopped, their contents removed, power
                                    // handling disabled, and both the power and copy observers
                                    // detached.
                                    dcfImporter.StopCopyContents();
                                    dcfImporter.RemoveContentsFromDrive(true);
                                    dcfImporter.SetFlags(ImporterWrapper.powerStatus.ePOWER_DISABLE);
                                    dcfImporter.DetachPowerObserver(this);
                                    dcfImporter.CopyDetatchObserver(this);
                                    break;
                            }
                            AutoModeCancelStatus();
                            // An iLink AVCHD capture to BD-J on the fly is also feeding the
                            // authoring server, so the stream is stopped too; if the server is
                            // still alive authoring is cancelled and isCancellingBurn makes
                            // OnClosing wait until it is gone.
                            if (inputType == ImportType.iLink && selectedMediaType == ExportType.BDJ
                                && iLinkImporterWrapper != null
                                && iLinkImporterWrapper.GetVideoDeviceCapabilities() == (uint)ImporterWrapper.SonyCapabilities.OT_AVCHD
                                && AuthoringServerManager.IsOnTheFly())
                            {
                                authoringServerManager.StopStream();
                                if (!AuthoringServerExist())
                                {
                                    isCancellingBurn = false;
                                    AutoModeCancelStatus();
                                    authoringServerManager.DetachNotify(this);
                                }
                                else
                                {
                                    authoringServerManager.CancelAuthoring();
                                    isCancellingBurn = true;
                                    AutoModeCancelStatus();
                                }
                            }
                            break;
                        case AutoModeCurrentPage.FileConvert:
                        case AutoModeCurrentPage.PRO_BAR:
                        case AutoModeCurrentPage.PLS_WAIT:
                            // Only the FileConvert page cancels a conversion; PRO_BAR and PLS_WAIT
                            // just detach.
                            if (currentPage == AutoModeCurrentPage.FileConvert)
                            {
                                authoringServerManager.CancelConvert();
                            }

                            authoringServerManager.DetachNotify(this);
                            AutoModeCancelStatus();
                            break;
                        case AutoModeCurrentPage.DiskBurning:
                            // If the server is already gone the cancel finishes at once. Otherwise
                            // authoring is cancelled and these branches leave isCanClose as it
                            // was, so unless it is already true the method returns before
                            // ReleaseResource and OnClosing vetoes the close.
                            if (AuthoringServerExist() == false)
                            {
                                isCancellingBurn = false;
                                AutoModeCancelStatus();
                                authoringServerManager.DetachNotify(this);
                                break;
                            }
                            authoringServerManager.CancelAuthoring();
                            isCancellingBurn = true;
                            // A BD-J burn whose progress is still 0 also tears down the server and
                            // initializes it again, so a fresh server exists for the next run.
                            if (selectedMediaType == ExportType.BDJ && diskBurningPage.proDiskDone.Value == 0)
                            {
                                isCancellingBurn = true;
                                authoringServerManager.DetachNotify(this);
                                //DVD-BS will crash after authoringServerManager.BreakAuthoring,But must call BreakAuthoring
                                //Crash happens in the process of Destroy,cause authServer.burnMediaThreadID_ != GetCurrentThreadId
                                authoringServerManager.BreakAuthoring(); //Terminate all 本地常设burning工作.
                                authoringServerManager.Destroy();//Release all 本地常设burning对象 ; Delete all 本地常设burning状态变量.
                                authoringServerInitResult = authoringServerManager.Initialize(DvdType.DvdTypeAuthoringServerBdj, null, 0);
                                AutoModeCancelStatus();
                            }
                            break;
                        case AutoModeCurrentPage.DiskIdentifyWindow:
                        case AutoModeCurrentPage.SingleDriveWaitDisk:
                        case AutoModeCurrentPage.CANCEL:
                        // The identify, waiting, CANCEL and any unlisted pages have nothing
                        // running to stop, so they only detach and allow the close.
                        default:
                            authoringServerManager.DetachNotify(this);
                            isCanClose = true;
                            break;
                        case AutoModeCurrentPage.AutoModeFinish:
                            // Burning again keeps the window open: the total progress is reset for
                            // another conversion, the completion flags are cleared, disk
                            // identification runs again and the disc watcher restarts; without it
                            // the temp files are deleted and the close is allowed. The disc is
                            // ejected in both cases.
                            if (isBurnDiscAgain)
                            {
                                //重新燒錄一張新的光碟時,暫停卸載,認為提示操作流程沒有完成,只有直接下一步才認為是完成操作流程.{3.1.0.2033}
                                totalProgress = burnDiskAgainFileConvertTotalPro;
                                isCanClose = false;
                                isCancellingBurn = false;
                                isShowedProFinish = false;
                                isShowedFileConvertCompleted = false;
                                isAuthoringCompleted = false;
                                DiskIdentifyStatus();
                                isFileConvertTotalProAgain = true;

                                isFileBrunDiscStart = false;
                                isReleasedResource = false;
                                authoringServerManager.StartDiscWatcher();
                            }
                            else
                            {
                                isCanClose = true;
                                DeleteTempFile();
                                authoringServerManager.BreakAuthoring();//Terminate all 本地常设burning工作.
                            }
                            authoringServerManager.Eject();
                            break;
                    }
                }
                else
                {
                    // An error close skips both confirmation and stopping, and only allows the
                    // close.
                    isCanClose = true;
                }

                if (!isCanClose)
                {
                    return;
                }

                ReleaseResource();
                // Resources are released first; file and disc inputs then end the dialog with true
                // even after a cancel, while capture inputs call Close.
                if (inputType == ImportType.HDD || inputType == ImportType.Disc || inputType == ImportType.HDVFile)
                {
                    DialogResult = true;
                }
                else
                {
                    Close();
                }
            }
            catch
            {
                // Any exception during the close shuts the whole application down.
                System.Windows.Application.Current.Shutdown();
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }
	}
}
