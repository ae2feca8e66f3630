/*
 * Re-posts progress and status callbacks from the authoring server and device wrappers onto this
 * window's UI thread with Dispatcher.BeginInvoke at Send priority. Each matching Call... method
 * then updates the wizard pages. Conversion and burning share one total progress bar: conversion
 * reports use remaining-time estimates to decide how much of the bar conversion owns, burning
 * reports fill the rest, and totalProgress only moves forward. On completion a one-second timer
 * posts back to the UI thread to show the finish page once. Stop requests from the server cancel
 * the running conversion or authoring and abort the wizard.
 */
using System;
using System.CodeDom;
using System.Linq;
using iLinkCaptureWrapper = ImporterWrapper.CILinkImporterWrapper;
using ExporterWrapper;
using ImporterWrapper;
using OnimushaUICommon;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;
using System.Threading;
using System.Runtime.CompilerServices;
using static AutoMode.DiscToDiscUI;

namespace AutoMode
{
    public partial class AutoModelProgressUI : Window, ImporterWrapper.ILinkCallbackRef, ImporterWrapper.IAnalogCallbackRef,
        IManagerCallback, IPageExchangeCallback, ImporterWrapper.DiscEventObserverRef, ImporterWrapper.IDeviceObserverRef, ImporterWrapper.IDCFCallback,
        System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// Moves from conversion to burning. It may switch to the burning page, checks the chosen
        /// drive, prepares the authoring server, and then starts the disc record.
        /// </summary>
        private void CallShowFileConvertCompleted()
        {
            try
            {
                // The flag makes this run once, so repeated completion notices do not start a
                // second record.
                if (isShowedFileConvertCompleted == false)
                {
                    bEstimatingAuthoringTime = false;
                    isShowedFileConvertCompleted = true;
                    // The burning page is skipped only for on-the-fly BDJ output while the server
                    // is on the fly and the capture device reports OT_AVCHD capability.
                    if (outputType != discExportType.BDJ_ON_THE_FLY || !AuthoringServerManager.IsOnTheFly() || iLinkImporterWrapper == null || iLinkImporterWrapper.GetVideoDeviceCapabilities() != (uint)SonyCapabilities.OT_AVCHD)
                    {
                        DiskBurningStatus();
                    }

                    bool checkResult = true;
                    checkResult = DiskBurningStatusDriverCheck(selectedDriverIndex);

                    // A failed drive check closes the wizard before any server call, so no record
                    // starts on a drive that failed.
                    if (checkResult == false)
                    {
                        CloseOnBurnStartError(MessageBoxImage.Warning);
                        return;
                    }

                    if (selectedMediaType == OnimushaUICommon.ExportType.BDMV)
                    {
                        //format
                        authoringServerManager.EraseMediaQuickly();
                    }

                    // The category, menu and disc info are all sent before StartDVDRecord, which
                    // writes with them.
                    authoringServerManager.SetCategoryID(categoryID);
                    authoringServerManager.SetMenuInfo(menuInfoAutoMode);
                    SetDiscInfoForWrapper();
                    // A server stop request sets this page value, and this test keeps the record
                    // from starting after that.
                    if (currentPage != AutoModeCurrentPage.SELECTED_DISK_NOT_RECORDABLE_PAGE_STATUS)
                    {
                        authoringServerManager.StartDVDRecord(outputType);
                    }
                }
            }
            catch
            {
                // The run-once flag is already set, so a failed server call closes the wizard as
                // an error, as a failed drive check does, instead of leaving the burn unstarted.
                CloseOnBurnStartError(MessageBoxImage.Warning);
            }
        }

        #region delegate Notify to UI thread

        /// <summary>
        /// BeginInvoke returns at once, so the callback thread never waits for the UI. The reports
        /// are handled in posting order on the UI thread.
        /// </summary>
        private void FileConvertProcess(uint ulProcess, uint ulRemainTime, uint ulCurIndex, uint ulTotalCount, bool bFailed, bool bUseTSUBAKI)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                                        new DlgtFileConvertNotifyProcess(CallFileConvertProcess),
                                        ulProcess, ulRemainTime, ulCurIndex, ulTotalCount, bFailed, bUseTSUBAKI);
        }

        private void CallFileConvertProcess(uint ulProcess, uint ulRemainTime, uint ulCurIndex, uint ulTotalCount, bool bFailed, bool bUseTSUBAKI)
        {
            try
            {
                // A new file index clears the TSUBAKI indicator and marks the file as changed.
                if (m_index != ulCurIndex)
                {
                    m_index = (int)ulCurIndex;
                    m_bFileChanged = true;
                    m_bShowTSUBAKI = false;
                }
                // The first report for the current file with bUseTSUBAKI set latches the indicator
                // on until the index changes again.
                if (m_bFileChanged)
                {
                    if (bUseTSUBAKI)
                    {
                        m_bFileChanged = false;
                        m_bShowTSUBAKI = true;
                    }
                }

                // The first report switches to the conversion page. Later reports only update it.
                if (isFileConvertStart == false)
                {
                    FileConvertStatus();
                }

                if (m_bShowTSUBAKI)
                {
                    fileConvertPage.useTSUBAKI.Visibility = Visibility.Visible;
                }
                else
                {
                    fileConvertPage.useTSUBAKI.Visibility = Visibility.Collapsed;
                }

                // A failed conversion warns the user, aborts as an exception close and deletes
                // temporary files, and no progress is drawn for it.
                if (bFailed)
                {
                    this.Activate();
                    OnimushaUICommon.MessageBox.Show(MessageBoxManager.EXP_MES_FILE_CONVERSION_FAILED_S, MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                    isExceptionClose = true;
                    OnBtnAbortClick(null, null);
                    DeleteTempFile();
                    return;
                }

                // Only values up to hundred reach the current-file bar.
                if (ulProcess >= 0 && ulProcess <= hundred)
                {
                    fileConvertPage.proFileConvert.Value = ulProcess;
                    fileConvertPage.txtCurrentProp.Text = string.Format(StringLoaderManager.FILE_CONVERT_PROGRESS, ulProcess);
                }

                // remainTime is in the same seconds unit that the burning code splits by sixty.
                uint remainTime = ulRemainTime / thousand;
                // The estimate is rebuilt on the first report, at zero progress, or when the
                // remaining time grows past the stored estimate.
                if (isFileConvertStart == false || ulProcess == 0 || fileConvertTime < remainTime)
                {
                    isFileConvertStart = true;
                    fileConvertTime = remainTime;

                    // Burn time is guessed once, as four times the conversion time, and it is kept
                    // on later re-estimates.
                    if (fileBrunTime == 0)
                    {
                        fileBrunTime = fileConvertTime * 4;
                    }

                    totalTime = fileConvertTime + fileBrunTime;
                    // Conversion gets the share of the bar left after capture, in proportion to
                    // its share of total time. Example: 120 s convert, 480 s burn, no capture and
                    // hundred at 100 gives 100*120/600 = 20.
                    fileConvertTotalPro = (hundred - fileCaptureTotalPro) * fileConvertTime / totalTime;
                }
                else
                {
                    // The total remaining time includes the estimated burn time that is still to
                    // come.
                    remainsTime = remainTime + fileBrunTime;
                    if (fileConvertTime - remainTime > 0)
                    {
                        // Scales conversion progress into its share. Example: share 20 at 50%
                        // gives 10 plus the capture share, and the result is kept only if it does
                        // not move the bar backwards.
                        ulong tempProgress = fileConvertTotalPro * ulProcess / hundred + fileCaptureTotalPro;
                        if (tempProgress >= totalProgress)
                        {
                            totalProgress = tempProgress;
                        }
                    }
                }                

                // When re-burning, the total bar holds the fixed burnDiskAgainFileConvertTotalPro
                // value instead of the computed total.
                if (isFileConvertTotalProAgain == true && totalProgress >= 0 && totalProgress <= hundred)
                {
                    fileConvertPage.proTotalFileConvert.Value = burnDiskAgainFileConvertTotalPro;
                    fileConvertPage.txtTotalProp.Text = string.Format(StringLoaderManager.TOTAL_PROGRESS, burnDiskAgainFileConvertTotalPro.ToString());
                }
                else if (totalProgress >= 0 && totalProgress <= hundred)
                {
                    fileConvertPage.proTotalFileConvert.Value = totalProgress;
                    fileConvertPage.txtTotalProp.Text = string.Format(StringLoaderManager.TOTAL_PROGRESS, totalProgress.ToString());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// This posts to the UI thread the same way FileConvertProcess does.
        /// </summary>
        private void WritingProgressNotify(uint progress, uint remainTime, AuthoringProgressInfo progressInfo)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DlgtWritingProgress(CallWritingProgressNotify), progress, remainTime, progressInfo);
        }

        private void CallWritingProgressNotify(uint progress, uint remainTime, AuthoringProgressInfo progressInfo)
        {
            try
            {
                // While a cancel is in progress, late reports are dropped so they cannot redraw
                // the burning page.
                if (isCancellingBurn)
                {
                    return;
                }

                if (progress >= 0 && progress <= hundred)
                {
                    diskBurningPage.proDiskDone.Value = progress;
                    diskBurningPage.txtCurrentProp.Text = string.Format(StringLoaderManager.FILE_CONVERT_PROGRESS, progress);
                }

                // Here totalTime is reset to the burn's own remaining time. It restarts on the
                // first report, at zero progress, or when the remaining time grows.
                if (isFileBrunDiscStart == false || progress == 0 || totalTime < remainTime)
                {
                    isFileBrunDiscStart = true;
                    totalTime = remainTime;
                }
                else if (progress == hundred)
                {
                    // At full progress the time is zeroed and the total is forced to 100. The last
                    // block then shows zero seconds.
                    remainTime = 0;
                    remainsTime = 0;
                    totalProgress = 100;
                }
                else
                {
                    remainsTime = remainTime;
                }

                // Reports whose remaining time is above the stored estimate do not move the total.
                if (totalTime >= remainTime)
                {
                    if (isFileConvertTotalProAgain == true)
                    {
                        // When re-burning, the fixed conversion share is the base. Burn progress
                        // fills the rest in proportion.
                        ulong tempProgress = (hundred - burnDiskAgainFileConvertTotalPro) * progress / hundred + burnDiskAgainFileConvertTotalPro;
                        if (tempProgress >= totalProgress)
                        {
                            totalProgress = tempProgress;
                        }
                    }
                    else
                    {
                        // Example: with conversion share 20 and burn at 50%, (100-20)*50/100+20 =
                        // 60.
                        ulong tempProgress = (hundred - fileConvertTotalPro) * progress / hundred + fileConvertTotalPro;
                        if (tempProgress >= totalProgress)
                        {
                            totalProgress = tempProgress;
                        }
                    }
                }            

                if (totalProgress >= 0 && totalProgress <= hundred)
                {
                    // The total bar shows the larger of the combined total and the current burn
                    // progress, so it never trails the disc bar.
                    if (totalProgress >= progress)
                    {
                        diskBurningPage.proTotalDiskDone.Value = totalProgress;
                        diskBurningPage.txtTotalProp.Text = string.Format(StringLoaderManager.TOTAL_PROGRESS, totalProgress.ToString());
                    }
                    else
                    {
                        diskBurningPage.proTotalDiskDone.Value = progress;
                        diskBurningPage.txtTotalProp.Text = string.Format(StringLoaderManager.TOTAL_PROGRESS, progress.ToString());
                    }
                }

                // The remaining time is shown only after burning has started and progress is above
                // zero.
                if (isFileBrunDiscStart == true && progress != 0 && totalTime >= remainTime)
                {
                    // Example: 3725 s gives hour 1 and minate (3725-3600)/60 = 2.
                    if (remainsTime >= sixty * sixty)
                    {
                        uint hour = (uint)(remainsTime / (sixty * sixty));
                        uint minate = (uint)((remainsTime - (hour * sixty * sixty)) / sixty);
                        diskBurningPage.txtRemainTime.Text = string.Format(StringLoaderManager.REMAIN_TIME_MIN_SECOND, hour.ToString(), minate.ToString());
                    }
                    else if (remainsTime >= sixty && remainsTime < sixty * sixty)
                    {
                        uint minate = (uint)(remainsTime / sixty);
                        diskBurningPage.txtRemainTime.Text = string.Format(StringLoaderManager.REMAIN_TIME_MIN, minate.ToString());
                    }
                    else if (remainsTime == 0 && totalProgress != 100)
                    {
                        // A zero estimate before the job is finished shows 1 second instead of
                        // zero.
                        diskBurningPage.txtRemainTime.Text = string.Format(StringLoaderManager.REMAIN_TIME_SECOND, "1");
                    }
                    else
                    {
                        diskBurningPage.txtRemainTime.Text = string.Format(StringLoaderManager.REMAIN_TIME_SECOND, remainsTime.ToString());
                    }
                }

            }
            catch
            {
            }
        }

        private void AuthoringCompletedNotify()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DlgtAuthoringCompleted(CallAuthoringCompletedStatus));
        }

        /// <summary>
        /// This fills every burning-page bar to hundred and the remaining time to zero. It then
        /// waits about one second on a timer before the finish page.
        /// </summary>
        private void CallAuthoringCompletedStatus()
        {
            try
            {
                isAuthoringCompleted = true;
                diskBurningPage.txtCurrentProp.Text = string.Format(StringLoaderManager.DISK_BURNING_PROGRESS, hundred.ToString());

                diskBurningPage.proDiskDone.Value = hundred;
                diskBurningPage.txtTotalProp.Text = string.Format(StringLoaderManager.DISK_BURNING_PROGRESS, hundred.ToString());
                diskBurningPage.proTotalDiskDone.Value = hundred;
                diskBurningPage.txtRemainTime.Text = string.Format(StringLoaderManager.REMAIN_TIME_SECOND, 0.ToString());

                // A new timer is made on each call. Its Elapsed event runs on a pool thread, not
                // the UI thread.
                showProFinishTimer = new System.Timers.Timer();
                showProFinishTimer.Elapsed += new ElapsedEventHandler(OnShowProFinishEvent);
                showProFinishTimer.Interval = 1000;
                showProFinishTimer.Start();
            }
            catch
            {
            }
        }

        private void StartAutoMode(ArrayList driverInfoList, AuthoringServerResult result)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DlgtStartAutoMode(CallStartAutoMode), driverInfoList, result);
        }

        /// <summary>
        /// The drive count decides the flow. With no drive it shows the no-drive page. With one
        /// drive it is picked by itself. With more, the user is asked to choose.
        /// </summary>
        private void CallStartAutoMode(ArrayList driverInfoList, AuthoringServerResult result)
        {
            try
            {
                isVirtualImageSizeSuited = true;

                switch (driverInfoList.Count)
                {
                    case 0:
                        DiskDriveNoneStatus();
                        break;

                    // Only one driver do not need select
                    case 1:
                        DiskIdentifyStatus();
                        selectedDriverIndex = 0;
                        // The only drive sits at index 0, and its letter is kept for comparison
                        // with the source drive.
                        selectedDriver = (char)((DriverInfoWrapper)driverInfoList[selectedDriverIndex]).driver;

                        if (inputType == OnimushaUICommon.ImportType.Disc || inputType == OnimushaUICommon.ImportType.HDD)
                        {
                            string tempDriveName = discImportInfo.sourceDriveName;
                            // Only the first character of the source drive name is compared with
                            // the drive letter. An empty name throws, and the catch below swallows
                            // it.
                            tempDriveName = tempDriveName.Substring(0, 1);
                            string tempselectDriver = selectedDriver.ToString();

                            // The source disc and the target would be the same single drive, so an
                            // error page is shown instead.
                            if (tempselectDriver.Equals(tempDriveName))
                            {
                                SingleDriveDiskErrorStatus();
                                return;
                            }

                        }

                        if (selectedMediaType == OnimushaUICommon.ExportType.BDAV || selectedMediaType == OnimushaUICommon.ExportType.BDMV || selectedMediaType == OnimushaUICommon.ExportType.BDJ)
                        {
                            // For Blu-ray types the BDJ drive-info timer is paused while the drive
                            // is selected and queried, and started again afterwards.
                            getBDJDriveInfoTimer.Stop();
                            IsBDJGetDriveInfo = true;
                        }
                        selectDriveResult = authoringServerManager.SelectDrive((uint)selectedDriverIndex);
                        // to update media information
                        selectDriveResult = UpdateMediaInformation();

                        getMediaStatusResult = authoringServerManager.GetMediaStatus(ref mediaStatus, ref capability);

                        getMediaTypeResult = authoringServerManager.GetMediaType(ref mediaType);
                        if (selectedMediaType == OnimushaUICommon.ExportType.BDAV || selectedMediaType == OnimushaUICommon.ExportType.BDMV || selectedMediaType == OnimushaUICommon.ExportType.BDJ)
                        {
                            getBDJDriveInfoTimer.Start();
                        }
                        // With no media in the drive, the wizard waits for a disc. Otherwise the
                        // media status and type are handled.
                        if (mediaType == MediaType.MT_NONE)
                        {
                            SingleDriveWaitDiskStatus();
                        }
                        else
                        {
                            SingleDriveMediaStatusTypeOperate();
                        }
                        break;
                    // Ask user select the driver
                    default:
                        // With two or more drives, the drive list is flagged so that the user's
                        // choice drives the next step.
                        isGetDriverList = true;
                        MultDriveWaitDiskStatus();
                        break;
                }
            }
            catch
            {
            }
       }

        private void NotifyAuthoringServerStopProgram(ExporterWrapper.stopProgram method)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DlgtAuthoringServerStopProgram(CallNotifyAuthoringServerStopProgram), method);
        }

        /// <summary>
        /// Both stop modes cancel the running conversion or authoring. They differ only in when the
        /// wizard aborts.
        /// </summary>
        private void CallNotifyAuthoringServerStopProgram(ExporterWrapper.stopProgram method)
        {
            try
            {
                // spLater acts only during conversion or burning. On any other page the request is
                // ignored.
                if (method == ExporterWrapper.stopProgram.spLater)
                {
                    if (currentPage == AutoModeCurrentPage.FileConvert || currentPage == AutoModeCurrentPage.DiskBurning)
                    {
                        if (currentPage == AutoModeCurrentPage.FileConvert)
                        {
                            // The page value is set before the cancel, and that also stops
                            // CallShowFileConvertCompleted from starting a record.
                            // isExceptionClose false marks this abort as a normal close.
                            currentPage = AutoModeCurrentPage.SELECTED_DISK_NOT_RECORDABLE_PAGE_STATUS;
                            isExceptionClose = false;
                            authoringServerManager.CancelConvert();
                        }
                        else if (currentPage == AutoModeCurrentPage.DiskBurning)
                        {
                            currentPage = AutoModeCurrentPage.SELECTED_DISK_NOT_RECORDABLE_PAGE_STATUS;
                            isExceptionClose = false;
                            authoringServerManager.CancelAuthoring();
                            // Only a cancelled burn sets m_bCurrentCancel. A cancelled conversion
                            // does not.
                            m_bCurrentCancel = true;
                        }

                        this.OnBtnAbortClick(null, null);
                    }
                }
                else if (method == ExporterWrapper.stopProgram.spNow)
                {
                    if (currentPage == AutoModeCurrentPage.FileConvert)
                    {
                        currentPage = AutoModeCurrentPage.SELECTED_DISK_NOT_RECORDABLE_PAGE_STATUS;
                        isExceptionClose = false;
                        authoringServerManager.CancelConvert();
                    }
                    else if (currentPage == AutoModeCurrentPage.DiskBurning)
                    {
                        currentPage = AutoModeCurrentPage.SELECTED_DISK_NOT_RECORDABLE_PAGE_STATUS;
                        isExceptionClose = false;
                        authoringServerManager.CancelAuthoring();
                        m_bCurrentCancel = true;
                    }
                    
                    // spNow aborts on any page, even when nothing was running to cancel.
                    this.OnBtnAbortClick(null, null);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Runs on a timer thread. Stopping first keeps the auto-resetting timer from firing again,
        /// and the work is then handed back to the UI thread.
        /// </summary>
        public void OnShowProFinishEvent(Object source, EventArgs e)
        {
            showProFinishTimer.Stop();
            ShowProFinish();
        }

        /// <summary>
        /// 显示进度条完成状态的通知
        /// </summary>
        private void ShowProFinish()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DlgtShowProFinish(CallShowProFinish));
        }

        private void CallShowProFinish()
        {
            try
            {
                // Guards against a second finish page if the timer fires more than once or
                // completion is reported again.
                if (false == isShowedProFinish)
                {
                    isShowedProFinish = true;
                    AutoModeFinishStatus();
                }
            }
            catch
            {
            }
        }
       
        /// <summary>
        /// The state code is posted to the UI thread without being read here.
        /// </summary>
        private void NotifyDeviceStateChanged(int stateCode)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DlgtDeviceStateChanged(CallNotifyDeviceStateChanged), stateCode);
        }
        #endregion
    }
}
