/*
 * Drives an automatic capture-and-burn window: it reads capture settings from an XML file and the
 * registry, moves through its pages when the Next button is pressed, and tears down the importer
 * and authoring server when it closes. LoadCapturingParameter and LoadDiscDetailSetting fill the
 * shared fields that the other methods read, namely the input type, media type, temp folder, video
 * mode and log flag. OnBtnNextClick checks free space and source contents, then either starts a
 * new burn or repeats the previous one, and it falls back to the abort path on failure.
 * ReleaseResource picks its teardown steps from the same input type and current page that those
 * steps set.
 */
namespace AutoMode
{
    using System;
    using System.Collections;
    using System.Runtime.Remoting;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows.Markup;

    using OnimushaUICommon;

    using MessageBox = OnimushaUICommon.MessageBox;
    using MessageBoxButton = System.Windows.MessageBoxButton;
    using MessageBoxResult = System.Windows.MessageBoxResult;
    using Timer = System.Timers.Timer;

    using System.IO;

    using ExporterWrapper;
    using System.Threading;

    using System.Collections.Generic;
    using System.Security.Cryptography;

    /// <summary>
    /// AutoModelProgressUI.xaml の相互作用ロジック
    /// </summary>
    public partial class AutoModelProgressUI : Window,
        ImporterWrapper.ILinkCallbackRef,
        ImporterWrapper.IAnalogCallbackRef,
        IManagerCallback,
        IPageExchangeCallback,
        ImporterWrapper.DiscEventObserverRef,
        ImporterWrapper.IDeviceObserverRef,
        ImporterWrapper.IDCFCallback,
        IWin32Window
    {
        /// <summary>
        /// Release resource
        /// </summary>
        private void ReleaseResource()
        {
            // Any exception in the teardown skips the steps after it without being reported, so
            // the order below matters: a failure in device teardown means the log stream is not
            // closed and the temp folder is not deleted.
            try
            {
                // Set before any other step, so the flag is already true even when a later step
                // throws.
                this.isReleasedResource = true;

                // get temp path
                string tempPath = IExporterUtilityToolWrapper.GetCtdTempPath();

                // verify path
                if ((!tempPath.EndsWith("\\")) && (!tempPath.EndsWith("/")))
                {
                    // A separator is added here so the subfolder names below can be appended
                    // directly. For example, "C:\Temp" becomes "C:\Temp\PELVOVAN VP
                    // Utilities\ClicktoDisc\Analog".
                    tempPath += "\\";
                }

                // Each input type releases its own importer and points the temp folder field at
                // the same subfolder that LoadCapturingParameter created for it, so the recursive
                // delete at the end removes that run's folder.
                switch (this.inputType)
                {
                    case ImportType.Analog:

                        // The analog device is uninitialized only when device initialization
                        // succeeded; otherwise only the temp path is set.
                        if (this.isInitVideoDeviceSuccess)
                        {
                            // waitting for 2s
                            System.Threading.Thread.Sleep(2000);
                            // Runs after the pause above, so the device has had time before it is
                            // uninitialized.
                            this.analogImporter.UninitializeAnalogDevice();
                        }

                        this.sonyTempPath = tempPath + "PELVOVAN VP Utilities\\ClicktoDisc\\Analog";

                        break;

                    case ImportType.iLink:

                        // Teardown of the iLink device follows the same success guard as the
                        // analog case.
                        if (this.isInitVideoDeviceSuccess)
                        {
                            // Stop on the fly 
                            if ((this.currentPage == AutoModeCurrentPage.CAPTURING)
                                && (this.selectedMediaType == ExportType.BDJ)
                                && (null != iLinkImporterWrapper)
                                && (this.iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50)
                                && AuthoringServerManager.IsOnTheFly())
                            {
                                // On-the-fly authoring is torn down only while capturing BDJ from
                                // a device that reports capability value 50. The stream is stopped
                                // before authoring is cancelled.
                                this.authoringServerManager.StopStream();
                                this.authoringServerManager.CancelAuthoring();
                            }

                            // The order is: detach notifications from this window, stop capturing,
                            // wait for the thousand field's milliseconds, uninitialize the device,
                            // and destroy the wrapper last. Destroy must stay after
                            // UninitializeVideoDevice, because both calls go through the same
                            // wrapper.
                            this.iLinkImporterWrapper.DetachNotify();
                            this.iLinkImporterWrapper.StopCapturing();

                            System.Threading.Thread.Sleep((int)this.thousand);

                            this.iLinkImporterWrapper.UninitializeVideoDevice();
                            this.iLinkImporterWrapper.Destroy();
                        }

                        this.sonyTempPath = tempPath + "PELVOVAN VP Utilities\\ClicktoDisc\\iLINK";

                        break;

                    case ImportType.Disc:

                        // Disc and HDD sources share the same steps: detach this window as a
                        // device observer and as a disc observer, then destroy the disc importer.
                        this.virtualWnd.DetachObserver((ImporterWrapper.IDeviceObserverRef)this);

                        this.discImporter.DetacheObserver((ImporterWrapper.DiscEventObserverRef)this);

                        this.sonyTempPath = tempPath + "PELVOVAN VP Utilities\\ClicktoDisc\\Disc";

                        // Destroy comes after both observer detaches, so no callback targets this
                        // window while the importer is being destroyed.
                        this.discImporter.Destroy();

                        break;

                    case ImportType.HDD:

                        this.virtualWnd.DetachObserver((ImporterWrapper.IDeviceObserverRef)this);

                        this.discImporter.DetacheObserver((ImporterWrapper.DiscEventObserverRef)this);

                        this.sonyTempPath = tempPath + "PELVOVAN VP Utilities\\ClicktoDisc\\HDD";

                        this.discImporter.Destroy();

                        break;

                    case ImportType.HDVFile:

                        // HDV file import is suspended and both of its observers are detached
                        // before the copy manager is uninitialized. Unlike the disc case, no
                        // Destroy call is made here.
                        this.dcfImporter.SetFlags(ImporterWrapper.powerStatus.SUSPEND);

                        this.dcfImporter.DetachPowerObserver((ImporterWrapper.IDCFCallback)this);

                        this.dcfImporter.CopyDetatchObserver((ImporterWrapper.IDCFCallback)this);

                        this.dcfImporter.UnInitCopyManager();

                        // HDV files share the HDD subfolder name, as in the default branch of
                        // LoadCapturingParameter.
                        this.sonyTempPath = tempPath + "PELVOVAN VP Utilities\\ClicktoDisc\\HDD";

                        break;
                }

                // stop watcher for BDJ
                if (this.currentPage == AutoModeCurrentPage.AutoModeFinish)
                {
                    // When the flow has finished, BDJ leaves the authoring server running and
                    // starts eject detection instead of shutting it down.
                    if (selectedMediaType == ExportType.BDJ)
                    {
                        StartDetectDiscEject();
                    }
                    else
                    {
                        // For every other media type, the method pauses for one second and then
                        // stops the disc watcher, detaches this window and destroys the server, in
                        // that order.
                        System.Threading.Thread.Sleep(1000);
                        this.authoringServerManager.StopDiscWatcher();
                        this.authoringServerManager.DetachNotify(this);
                        this.authoringServerManager.Destroy();
                    }

                }

                // is not finish total flows
                if ((this.currentPage != AutoModeCurrentPage.AutoModeFinish) || this.isExceptionClose)
                {
                    // This runs when the flow did not finish, or when it finished but was closed
                    // by an exception. In the second case the finish block above has also run.
                    // Only the capture inputs (Analog and iLink) break authoring here and relaunch
                    // the entrance executable with the exit semaphore argument.
                    if ((this.inputType == ImportType.Analog) || (this.inputType == ImportType.iLink))
                    {
                        this.authoringServerManager.StopDiscWatcher();

                        this.authoringServerManager.DetachNotify(this);

                        // Authoring is broken only after the watcher is stopped and this window is
                        // detached, and the server is destroyed last.
                        this.authoringServerManager.BreakAuthoring();

                        this.DestroyAuthoringServer();

                        // call VCAotoModeEntrance to start discEject watcher
                        System.Diagnostics.Process.Start(this.VCAutoModeEntranceFullFile, AUTOMODE_EXIT_SEMAPHORE);
                    }
                }

                // flush log file stream
                if (this.isExportLogFile)
                {
                    // The log is flushed only when registry logging is enabled in
                    // LoadDiscDetailSetting, but it is closed in every case that reaches this
                    // point.
                    listener.Flush();
                }

                // close the stream which writes the log file
                listener.Close();

                // set file attribute to normal
                SetFileAttributesToNormal();

                // delete temp folder
                if (System.IO.Directory.Exists(this.sonyTempPath))
                {
                    // The attribute reset above comes first because a recursive Directory.Delete
                    // throws on read-only entries, and that exception would be swallowed, leaving
                    // the folder in place.
                    System.IO.Directory.Delete(this.sonyTempPath, true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Timer capturing Progress Timer Event
        /// </summary>
        /// <param name="source">source object</param>
        /// <param name="e">General Event Argument</param>
        private void OnCapturingProgressTimerEvent(Object source, EventArgs e)
        {
            // Each timer tick forwards to the progress update, and this handler does no other
            // work.
            this.NotifyCapturingProgressTime();
        }

        /// <summary>
        /// OnBtnAbortClick
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">Routed Event Arguments</param>
        private void OnBtnAbortClick(object sender, RoutedEventArgs e)
        {
            // Other methods call this handler with null arguments to force the abort path. The
            // handler never reads sender or e, so those calls are valid.
            try
            {
                // While a burn cancel is pending and the flow has not finished, the click does not
                // close the window. It only checks whether the authoring server has gone away.
                if (this.isCancellingBurn && this.currentPage != AutoModeCurrentPage.AutoModeFinish)
                {
                    // check authoring server is closed
                    if (!AuthoringServerExist())
                    {
                        // The pending-cancel flag is cleared only once the server no longer
                        // exists. Until then, repeated clicks do nothing.
                        this.isCancellingBurn = false;

                        // show burn complete back
                        this.AutoModeCancelStatus();
                    }

                    return;
                }

                // The isBtnAbortEvent flag is true only for the duration of DoProgressUIClose,
                // which lets the close logic tell a button abort from other closes. If the close
                // throws, the flag is left true.
                this.isBtnAbortEvent = true;

                this.isCanClose = false;

                this.DoProgressUIClose();

                this.isBtnAbortEvent = false;
            }
            catch
            {
                // On failure, the auto-play cancel is revoked so that auto-play is restored.
                CIDiscExporterWrapper.RevokeCancelAutoPlay();
            }
        }

        #region Power Item Click

        /// <summary>
        /// OnBtnNextClick
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">Routed Event Arguments</param>
        private void OnBtnNextClick(object sender, RoutedEventArgs e)
        {
            // Any exception here is swallowed, and the page stays where it was.
            try
            {
                // Each page decides its next step from the result of the virtual image size check.
                // When the image does not fit, the error page depends on the drive count: exactly
                // one drive gives the single-drive page, and any other count gives the multi-drive
                // page.
                switch (this.currentPage)
                {
                    // success page to make again
                    case AutoModeCurrentPage.TOP_SCR:
                    // The top page and the time-code error page share one path: size check, then a
                    // contents check, then either a repeat burn or device initialization.
                    case AutoModeCurrentPage.TIMECODE_ERR:

                        // calculated for virtual image size 
                        this.isVirtualImageSizeSuited = this.VirtualImageSizeCheck();

                        if (!this.isVirtualImageSizeSuited)
                        {
                            // from HDD, disc , HDVFile----one or mult disk space error
                            if ((this.driverList.Count) == 1)
                            {
                                this.SingleDriveDiskSpaceErrorStatus();
                            }
                            else
                            {
                                this.MultDriveDiskSpaceErrorStatus();
                            }
                        }
                        else
                        {
                            // File-based sources (Disc, HDD and HDVFile) are checked for video
                            // contents, but only on a first burn. A repeat burn skips the check.
                            if ((this.inputType == ImportType.Disc) ||
                                (this.inputType == ImportType.HDD) ||
                                (this.inputType == ImportType.HDVFile))
                            {
                                if (!this.isBurnDiscAgain)
                                {
                                    // no contents
                                    if (!this.CheckVideoContentsOfDisc())
                                    {
                                        this.Activate();
                                        // If there is no content, a warning is shown and the
                                        // window is marked as closed by an exception. That flag
                                        // makes ReleaseResource run its unfinished-flow teardown.
                                        MessageBox.Show(MessageBoxManager.OMK_MES_CANCELED_OMK_PROCESS_OVER_UPPER_LIMIT, MessageBoxManager.MES_OMK_TITLE,
                                            MessageBoxButton.OK, MessageBoxImage.Warning);

                                        this.isExceptionClose = true;

                                        // manually close
                                        this.OnBtnAbortClick(null, null);

                                        return;
                                    }
                                }
                            }
                           
                            // The isBurnDiscAgain flag selects between repeating the last burn and
                            // starting from device initialization.
                            if (this.isBurnDiscAgain)
                            {
                                // make again
                                this.DiskBrunAgain();
                            }
                            else
                            {
                                // init device
                                this.InitializeDevice();
                            }
                        }

                        break;

                    // fail page to make again found Format or identify Status
                    case AutoModeCurrentPage.SINGLE_SEL_ADD_OR_FORMAT:
                    // This case matches the top page, except for a size failure when append mode
                    // is on: that leads to the format/identify page instead of the free-space
                    // error page.
                    case AutoModeCurrentPage.SEL_ADD_OR_FORMAT:

                        // calculated for virtual image size 
                        this.isVirtualImageSizeSuited = this.VirtualImageSizeCheck();

                        if (!this.isVirtualImageSizeSuited)
                        {
                            // In append mode, a size failure offers formatting rather than
                            // reporting a lack of space.
                            if (this.isAppendDisk)
                            {
                                // from HDD, disc , HDVFile----one or mult disk space error
                                if ((this.driverList.Count) == 1)
                                {
                                    this.SingleDriveDiskFormatIdentifyStatus();
                                }
                                else
                                {
                                    this.MultDriveDiskFormatIdentifyStatus();
                                }
                            }
                            else
                            {
                                // from HDD, disc , HDVFile----one or mult disk space error
                                if ((this.driverList.Count) == 1)
                                {
                                    this.SingleDriveDiskSpaceErrorStatus();
                                }
                                else
                                {
                                    this.MultDriveDiskSpaceErrorStatus();
                                }
                            }
                        }
                        else
                        {
                            if ((this.inputType == ImportType.Disc) || (this.inputType == ImportType.HDD) || (this.inputType == ImportType.HDVFile))
                            {
                                if (!this.isBurnDiscAgain)
                                {
                                    // no contents
                                    if (!this.CheckVideoContentsOfDisc())
                                    {
                                        this.Activate();
                                        MessageBox.Show(MessageBoxManager.OMK_MES_CANCELED_OMK_PROCESS_OVER_UPPER_LIMIT, MessageBoxManager.MES_OMK_TITLE,
                                            MessageBoxButton.OK, MessageBoxImage.Warning);

                                        this.isExceptionClose = true;

                                        // manually close
                                        this.OnBtnAbortClick(null, null);

                                        return;
                                    }
                                }
                            }

                            // This is the same repeat-burn or initialize choice as on the top
                            // page.
                            if (this.isBurnDiscAgain)
                            {
                                // make again
                                this.DiskBrunAgain();
                            }
                            else
                            {
                                // init device
                                this.InitializeDevice();
                            }
                        }

                        break;

                    // drive select
                    case AutoModeCurrentPage.DISK_INS_CONFIRM:
                        // select one disk which is not the original source disk 
                        string selectDriveName = this.discImportInfo.sourceDriveName;

                        // The check applies only when a source drive name is known. For example, a
                        // source of "E:\" is cut to "E" and compared with the letter of the
                        // selected drive.
                        if ((!string.IsNullOrEmpty(selectDriveName)) && (selectDriveName != ""))
                        {
                            // The selected drive's number is cast to a character to get its
                            // letter, which is then compared as a one-character string.
                            string selectDriveChar = ((char)((DriverInfoWrapper)this.driverList[this.selectedDriverIndex]).driver).ToString();

                            selectDriveName = selectDriveName.Substring(0, 1);

                            // Burning to the source drive is refused: a warning is shown and the
                            // user stays on this page.
                            if (selectDriveChar.Equals(selectDriveName))
                            {
                                // select another drive
                                this.Activate();
                                MessageBox.Show(MessageBoxManager.OMK_NEED_ANOTHER_DRIVE_SELECTED, MessageBoxManager.MES_TITLE, 
                                    MessageBoxButton.OK, MessageBoxImage.Warning);

                                return;
                            }
                        }

                        // status clean disc single---directly go to calculation
                        switch (this.mediaStatus)
                        {
                            // A blank disc goes straight to the size check. Because this page is
                            // reached through drive selection, a size failure always shows the
                            // multi-drive error page.
                            case ExporterWrapper.MediaStatus.MS_BLANK:

                                // calculated for virtual image size 
                                this.isVirtualImageSizeSuited = this.VirtualImageSizeCheck();

                                if (!this.isVirtualImageSizeSuited)
                                {
                                    // select from mult disk----mult disk space error
                                    this.MultDriveDiskSpaceErrorStatus();
                                }
                                else
                                {
                                    if ((this.inputType == ImportType.Disc) ||
                                            (this.inputType == ImportType.HDD) ||
                                            (this.inputType == ImportType.HDVFile))
                                    {
                                        // This repeats the no-content abort used on the other
                                        // pages. It applies only to file-based sources on a first
                                        // burn.
                                        if (!this.isBurnDiscAgain)
                                        {
                                            // no contents
                                            if (!this.CheckVideoContentsOfDisc())
                                            {
                                                this.Activate();
                                                MessageBox.Show(MessageBoxManager.OMK_MES_CANCELED_OMK_PROCESS_OVER_UPPER_LIMIT, MessageBoxManager.MES_OMK_TITLE,
                                                    MessageBoxButton.OK, MessageBoxImage.Warning);

                                                this.isExceptionClose = true;

                                                // manually close
                                                this.OnBtnAbortClick(null, null);

                                                return;
                                            }
                                        }
                                    }

                                    if (this.isBurnDiscAgain)
                                    {
                                        // make again
                                        this.DiskBrunAgain();
                                    }
                                    else
                                    {
                                        // init device
                                        this.InitializeDevice();
                                    }
                                }

                                break;

                            // Can do Append or Format
                            case ExporterWrapper.MediaStatus.MS_APPENDABLE:
                            // Discs that already hold data need a choice. In append mode, only
                            // BDAV and BDJ get the add-or-format page; every other case gets the
                            // format/identify page.
                            case ExporterWrapper.MediaStatus.MS_INCOMPLETE:
                            case ExporterWrapper.MediaStatus.MS_COMPLETE:

                                // had appended or has not been identified format
                                if (this.isAppendDisk &&
                                    ((this.selectedMediaType == ExportType.BDAV) ||
                                    (this.selectedMediaType == ExportType.BDJ)))
                                {
                                    // format----mult disk free
                                    this.MultDriveSelectAddOrFormatStatus();
                                }
                                else
                                {
                                    // format----mut disk free
                                    this.MultDriveDiskFormatIdentifyStatus();
                                }

                                break;

                            // For any other media status, the click does nothing and the page is
                            // left unchanged.
                            default:
                                break;
                        }

                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Timer OnGetBDJDriveInfoTimerEvent
        /// </summary>
        /// <param name="sender">source object</param>
        /// <param name="e">General Event Argument</param>
        private void OnGetBDJDriveInfoTimerEvent(Object sender, EventArgs e)
        {
            // This acts as a one-shot timeout: the timer is stopped on the first tick, and then
            // the flag that marks a pending BDJ drive-info request is cleared.
            try
            {
                // stop timer
                getBDJDriveInfoTimer.Stop();

                // success notify event
                IsBDJGetDriveInfo = false;
            }
            catch
            {

            }
        }

        #endregion

        /// <summary>
        /// Because the event is static, a handler attached once receives burn-state changes from
        /// every instance of this window. The sender argument is the instance that raised the
        /// change.
        /// </summary>
        public static event DiscBruningEventHandler exporter;

        protected virtual void OnDiscBruning(DiscBruningEventArgs e)
        {
            // The event is raised only when at least one handler is attached.
            if (AutoModelProgressUI.exporter != null)
                exporter(this, e);
        }

        /// <summary>
        /// Wraps the burning flag in event arguments and raises the static event through the
        /// virtual method, so a derived class can intercept it.
        /// </summary>
        private void SetDiscBrunStatus(bool isBruning)
        {
            DiscBruningEventArgs e = new DiscBruningEventArgs(isBruning);
            OnDiscBruning(e);
        }

        #region Private Method

        /// <summary>
        /// load the key value
        /// </summary>
        /// <returns>success or failed</returns>
        private bool LoadCapturingParameter()
        {
            // Locals start as null, so any value a branch does not read stays null. For example,
            // recordMediaType stays null for file sources until the disc format is mapped below.
            string deviceType = null;
            string recordMediaType = null;
            string isItFromHead = null;
            string captureTime = null;
            string indexOfSlot = null;
            string strPath = null;
            string tempPath;

            // Returns true only after the temp folder is recreated. Any exception, including a
            // failed uint.Parse of the capture time, returns false and shows no message.
            try
            {
                // The settings XML is read from the user's temp directory, and its path is set on
                // the shared XmlOperator before any node is read.
                strPath = System.IO.Path.GetTempPath() + xmlName;

                // set the path of xml file
                XmlOperator.XMLPath = strPath;

                // get the type of input device
                deviceType = XmlOperator.GetAttrivuteValue(xmlNodePath, xmlAttributeName);

                // when dvd detail setting is selected Unknown Cam
                if (this.discImportInfo.discType == ImporterWrapper.dvdDiscType.Unknown)
                {
                    // For an Unknown disc type, the device type read from the XML is replaced,
                    // whatever value it held.
                    deviceType = "UnknownCam";
                }

                // get temp path
                tempPath = IExporterUtilityToolWrapper.GetCtdTempPath();

                // verify path
                if ((!tempPath.EndsWith("\\")) && (!tempPath.EndsWith("/")))
                {
                    tempPath += "\\";
                }

                // Each branch sets the input type and the names used for the menu and category.
                // Analog and iLink read them from the XML, while the other branches take them from
                // discImportInfo.
                switch (deviceType)
                {
                    case Analog:

                        this.inputType = ImportType.Analog;

                        recordMediaType = XmlOperator.GetNodeText(xmlNodePath, XmlNodeName.RecordingMode.ToString());

                        captureTime = XmlOperator.GetNodeText(xmlNodePath, XmlNodeName.RecordingDuration.ToString());

                        this.opusName = XmlOperator.GetNodeText(xmlNodePath, XmlNodeName.OpusInfoTitle.ToString());

                        this.menuID = XmlOperator.GetNodeText(xmlNodePath, XmlNodeName.MenuThemeID.ToString());

                        this.categoryID = XmlOperator.GetNodeText(xmlNodePath, XmlNodeName.CategoryInfoID.ToString());

                        indexOfSlot = XmlOperator.GetNodeText(xmlNodePath, XmlNodeName.InputIndex.ToString());

                        if (!string.IsNullOrEmpty(captureTime))
                        {
                            // The capture length from the XML is stored unscaled and then scaled
                            // by the sixty field into seconds, and by sixty and thousand into
                            // milliseconds. The query length starts equal to the unscaled value.
                            this.capturingTime = uint.Parse(captureTime);

                            this.queryCanCaptureTime = capturingTime;

                            this.capturingTimeSec = capturingTime * this.sixty;

                            this.capturingTimeMillisecond = capturingTime * this.sixty * this.thousand;
                        }

                        if (!string.IsNullOrEmpty(indexOfSlot))
                        {
                            try
                            {
                                // An input index that cannot be parsed falls back to 0 instead of
                                // failing the whole load. If the value is empty, the index is left
                                // unchanged.
                                this.inputIndex = uint.Parse(indexOfSlot);
                            }
                            catch
                            {
                                this.inputIndex = 0;
                            }
                        }

                        this.sonyTempPath = tempPath + "PELVOVAN VP Utilities\\ClicktoDisc\\Analog";

                        break;

                    case Ilink:

                        this.inputType = ImportType.iLink;

                        recordMediaType = XmlOperator.GetNodeText(xmlNodePath, XmlNodeName.RecordingMode.ToString());

                        isItFromHead = XmlOperator.GetNodeText(xmlNodePath, XmlNodeName.CaptureFromHeader.ToString());

                        this.opusName = XmlOperator.GetNodeText(xmlNodePath, XmlNodeName.OpusInfoTitle.ToString());

                        this.menuID = XmlOperator.GetNodeText(xmlNodePath, XmlNodeName.MenuThemeID.ToString());

                        this.categoryID = XmlOperator.GetNodeText(xmlNodePath, XmlNodeName.CategoryInfoID.ToString());

                        // Capture starts from the head only when the XML value is exactly "1". A
                        // missing value or any other text gives false.
                        if ((!string.IsNullOrEmpty(isItFromHead)) && (isItFromHead == "1"))
                        {
                            this.isCaptureFromHead = true;
                        }
                        else
                        {
                            this.isCaptureFromHead = false;
                        }

                        // For iLink, the record folder is handed to the authoring server singleton
                        // here, before the device is initialized.
                        this.sonyTempPath = tempPath + "PELVOVAN VP Utilities\\ClicktoDisc\\iLINK";

                        // setting the record folder
                        AuthoringServerManager.GetAuthoringServerManagerInstance.SetRecordFolder(this.sonyTempPath);

                        break;

                    case Disc:

                        this.inputType = ImportType.Disc;

                        this.opusName = this.discImportInfo.workName;

                        this.menuID = this.discImportInfo.menuTemplateID;

                        this.categoryID = this.discImportInfo.CategoryID;

                        this.sonyTempPath = tempPath + "PELVOVAN VP Utilities\\ClicktoDisc\\Disc";

                        break;

                    case HDD:

                        this.inputType = ImportType.HDD;

                        this.opusName = this.discImportInfo.workName;

                        this.menuID = this.discImportInfo.menuTemplateID;

                        this.categoryID = this.discImportInfo.CategoryID;

                        this.sonyTempPath = tempPath + "PELVOVAN VP Utilities\\ClicktoDisc\\HDD";

                        break;

                    // Any device type that matches none of the named cases is treated as an HDV
                    // file source and shares the HDD temp subfolder.
                    default:

                        this.inputType = ImportType.HDVFile;

                        this.opusName = this.discImportInfo.workName;

                        this.menuID = this.discImportInfo.menuTemplateID;

                        this.categoryID = this.discImportInfo.CategoryID;

                        this.sonyTempPath = tempPath + "PELVOVAN VP Utilities\\ClicktoDisc\\HDD";

                        break;
                }

                // HDD, Disc, HDVFile record Medial Type
                if ((this.inputType == ImportType.Disc) || (this.inputType == ImportType.HDD) || (this.inputType == ImportType.HDVFile))
                {
                    // For file-based sources, the media type comes from the disc format rather
                    // than the XML. If the format matches none of these cases, recordMediaType
                    // stays null and the switch below changes no output fields.
                    switch ((BurnFormat)this.discImportInfo.dvdFormat)
                    {
                        case BurnFormat.DVD_Video:
                            recordMediaType = DVDVideo;
                            break;

                        case BurnFormat.DVD_VR:
                            recordMediaType = DVDVR;
                            break;

                        case BurnFormat.BDAV:
                            recordMediaType = BDAV;
                            break;

                        case BurnFormat.HDMV:
                            recordMediaType = HDMV;
                            break;

                        case BurnFormat.BD_J:
                            recordMediaType = BDJ;
                            break;
                    }
                }

                // Each media type sets five related fields together: export type, selected media,
                // file conversion, size estimate and conversion target. The names do not line up
                // one to one; for example, HDMV maps to discExportType.BDAV and ExportType.BDMV,
                // so change these fields as a set.
                switch (recordMediaType)
                {
                    case DVDVideo:
                        this.outputType = discExportType.DVD;
                        this.selectedMediaType = ExportType.DVD_VIDEO;
                        this.fileConvertWorkType = fileConvertType.FCT_TS_EXPORT_DVD;
                        this.estimateType = discEstimateType.DVD;
                        this.convertTo = DiscSizeEstimate.ConvertTo.DVD;
                        break;

                    case DVDVR:
                        this.outputType = discExportType.DVD_RW;
                        this.selectedMediaType = ExportType.DVD_VR;
                        this.fileConvertWorkType = fileConvertType.FCT_TS_EXPORT_DVDRW;
                        this.estimateType = discEstimateType.DVD_RW;
                        this.convertTo = DiscSizeEstimate.ConvertTo.DVD_VR;
                        break;

                    case BDAV:
                        this.outputType = discExportType.AVCHD;
                        this.selectedMediaType = ExportType.BDAV;
                        this.fileConvertWorkType = fileConvertType.FCT_TS_EXPORT_BDAV;
                        this.estimateType = discEstimateType.AVCHD;
                        this.convertTo = DiscSizeEstimate.ConvertTo.BDAV;
                        break;

                    case HDMV:
                        this.outputType = discExportType.BDAV;
                        this.selectedMediaType = ExportType.BDMV;
                        this.fileConvertWorkType = fileConvertType.FCT_TS_EXPORT_AVCHD;
                        this.estimateType = discEstimateType.BDAV;
                        this.convertTo = DiscSizeEstimate.ConvertTo.HDMV;
                        break;

                    case BDJ:
                        // BDJ alone uses an on-the-fly export type and a PS-based file conversion;
                        // every other case uses a TS-based one.
                        this.outputType = discExportType.BDJ_ON_THE_FLY;
                        this.selectedMediaType = ExportType.BDJ;
                        this.estimateType = discEstimateType.BDJ_ON_THE_FLY;
                        this.fileConvertWorkType = fileConvertType.FCT_PS_EXPORT_BDAV;
                        this.convertTo = DiscSizeEstimate.ConvertTo.BDJ;
                        break;
                }

                #region Verify Path

                // first "{" is blank
                if ((!string.IsNullOrEmpty(this.menuID)) && (this.menuID != "") && (this.menuID.Substring(0, 1) != "{"))
                {
                    // IDs are wrapped in braces only when they do not already start with one. For
                    // example, "1234" becomes "{1234}", while "{1234}" is left unchanged. An empty
                    // or null ID is skipped.
                    this.menuID = "{" + this.menuID + "}";
                }

                if ((!string.IsNullOrEmpty(this.categoryID)) && (this.categoryID != "") && (this.categoryID.Substring(0, 1) != "{"))
                {
                    this.categoryID = "{" + this.categoryID + "}";
                }

                #endregion

                // fill in menu info structure
                this.menuInfoAutoMode.strBGM = "";
                // The menu theme uses the ID after wrapping, so braces must be added before this
                // point.
                this.menuInfoAutoMode.strThemeID = this.menuID;
                this.menuInfoAutoMode.strPlayListTitle = StringLoaderManager.EXP_GENERAL_PLAY_LIST;
                this.menuInfoAutoMode.strVideoContentListTitle = StringLoaderManager.EXP_GENERAL_MOVIE;
                this.menuInfoAutoMode.strStillContentListTitle = StringLoaderManager.EXP_GENERAL_SLIDE_SHOW;

                // set file attribute to normal
                SetFileAttributesToNormal();

                // delete temp folder
                if (System.IO.Directory.Exists(this.sonyTempPath))
                {
                    // The folder is deleted before it is recreated, so every load starts with an
                    // empty temp folder.
                    System.IO.Directory.Delete(this.sonyTempPath, true);
                }

                // create temp folder
                DirectoryInfo di = Directory.CreateDirectory(this.sonyTempPath);

                // If the directory still does not exist after creation, the user is warned and the
                // window is closed through the exception path, and the method returns false.
                if (!di.Exists)
                {
                    this.Activate();

                    MessageBox.Show(MessageBoxManager.OMK_CANNOT_CREATE_TEMP_FOLDER, MessageBoxManager.MES_TITLE,
                        MessageBoxButton.OK, MessageBoxImage.Warning);

                    this.isExceptionClose = true;

                    this.OnBtnAbortClick(null, null);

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
        /// Load the DVD Detail Setting key value
        /// </summary>
        private void LoadDiscDetailSetting()
        {
            // Each registry value is kept as a string so that empty values can be told apart from
            // real ones before parsing.
            string videoMode = null;
            string useTranscodeOnCapture = null;
            string recDateStop = null;
            string exportLogKeyValue = null;

            // Any exception, such as a registry value that is not a number, skips every step after
            // it. For example, a bad video mode also leaves the NTSC/PAL choice and the log flag
            // unset.
            try
            {
                // Path to general properties in regedit
                videoMode = Regedit.ReadCurrentUser(REGEDIT_PATH, RegeditItemsSysCom.VideoMode.ToString());

                // Video mode is read from the current user's hive, while the transcode,
                // recording-stop and log keys use the general Read call.
                useTranscodeOnCapture = Regedit.Read(REGEDIT_PATH, RegeditItemsSysCom.UseTranscodeOnCapture.ToString());

                recDateStop = Regedit.Read(REGEDIT_PATH, RegeditItemsSysCom.RecDateStop.ToString());

                exportLogKeyValue = Regedit.Read(REGEDIT_PATH_LOG, HDD_FREE_SPACE_CHECK_LOG);

                if ((videoMode != "") && (!string.IsNullOrEmpty(videoMode)))
                {
                    // A stored video mode is used as it is. The fallback below runs only when the
                    // value is empty or missing.
                    this.videoMode = int.Parse(videoMode);
                }
                else
                {
                    // get current video systemfrom settings.xml which is modified by BIOS setting
                    int videoModeType = DiskInfoManager.GetVideoTypeFromXml();

                    // An XML video type of 1 maps to mode 0 and any other value maps to mode 1.
                    // The result is written to both registry paths, so the next load reads it
                    // directly.
                    if (videoModeType == 1)
                    {
                        this.videoMode = 0;

                        // Sets the playback screen mode 
                        Regedit.Write(REGEDIT_PATH, RegeditItemsSysCom.VideoMode.ToString(), this.videoMode);

                        // Sets the playback screen mode 
                        Regedit.Write(REGEDIT_PATH_EXPORTER, RegeditItemsSysCom.VideoMode.ToString(), this.videoMode);                     
                    }
                    else
                    {
                        this.videoMode = 1;

                        // Sets the playback screen mode 
                        Regedit.Write(REGEDIT_PATH, RegeditItemsSysCom.VideoMode.ToString(), this.videoMode);

                        // Sets the playback screen mode 
                        Regedit.Write(REGEDIT_PATH_EXPORTER, RegeditItemsSysCom.VideoMode.ToString(), this.videoMode);                  
                    }
                }

                // Transcode check
                if ((useTranscodeOnCapture != "") && (!string.IsNullOrEmpty(useTranscodeOnCapture)))
                {
                    // Transcode and recording-stop values are parsed only when present; otherwise
                    // the fields keep their earlier values.
                    this.useTranscodeOnCapture = uint.Parse(useTranscodeOnCapture);
                }

                // Recording Stop check
                if ((recDateStop != "") && (!string.IsNullOrEmpty(recDateStop)))
                {
                    this.recDateStop = uint.Parse(recDateStop);
                }

                // video Mode
                if (this.videoMode == 0)
                {
                    // Only mode 0 selects NTSC for burning, and any other value selects PAL. For
                    // example, "0" gives NTSC and "2" gives PAL.
                    this.videoSystemModeBurning = ImporterWrapper.videoSystem.VideoSystem_NTSC;
                }
                else
                {
                    this.videoSystemModeBurning = ImporterWrapper.videoSystem.VideoSystem_PAL;
                }

                // has key value
                if ((!string.IsNullOrEmpty(exportLogKeyValue)) && (exportLogKeyValue != ""))
                {
                    // A log value of 1 turns logging on, and any other number turns it off.
                    // ReleaseResource uses this flag to decide whether to flush the log before
                    // closing it.
                    int isExportLog = int.Parse(exportLogKeyValue);

                    // the key starts exporting log file
                    if (isExportLog == 1)
                    {
                        this.isExportLogFile = true;
                    }
                    else
                    {
                        this.isExportLogFile = false;
                    }
                }
                else
                {
                    // A missing or empty log key turns logging off.
                    this.isExportLogFile = false;
                }
            }
            catch
            {

            }
        }

        #endregion
    }
}
