/*
 * Receives capture and import notifications from the iLink, analog, disc and DCF importers, then
 * drives the import page's two progress bars, stops work on errors, or finishes the capture. Most
 * Notify methods queue their Call counterpart on the window's Dispatcher, mainly with BeginInvoke
 * at Send priority, so that all UI and state changes run on the dispatcher thread. The callbacks
 * share several fields: currentPage, isAnalogNotifyErrorInfo, capturingProgressSecond,
 * totalProgress, totalTime, capturingTime, remainsTime, isFileCaptureCompleted and outHandle.
 * Error paths set isExceptionClose before calling OnBtnAbortClick(null, null). Success paths end
 * in FileCaptureCompleted, whose one-second timer leads on to CallShowFileCaptureCompleted.
 */
#region Using directives
using System;

using System.Text;

using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Timers;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using OnimushaUICommon;
using System.IO;
using MenuTemplateDll;
using ImporterWrapper;
using ExporterWrapper;
using CommonWrapper;
using MessageBox = OnimushaUICommon.MessageBox;
#endregion

namespace AutoMode
{
    // <summary>
    // Description of AutoModelProgressUI.
    // </summary>
    public partial class AutoModelProgressUI : Window, ILinkCallbackRef, IAnalogCallbackRef, IManagerCallback, IPageExchangeCallback, DiscEventObserverRef, IDeviceObserverRef, IDCFCallback
    {
        #region Private method
        /// <summary>
        /// gets isLink video info.
        /// </summary>
        private void GetIlinkVideoInfo()
        {
            // Any exception thrown in the body is swallowed by the empty catch below, so a failing
            // lookup or wrapper call ends the method silently.
            try
            {
                // The file examined is the entry at iLinkFileCount - 1, which is the one counted
                // most recently. An empty list does nothing, and iLinkFileCount must lie between 1
                // and Count for the index to be valid.
                if (iLinkAllFileList.Count > 0)
                {
                    // compare the camera file with size 2048 bytes.
                    // the file is son file mov file,it will be deleted after capturing completed
                    if (selectedMediaType == ExportType.DVD_VR &&
                        GetFileSize(iLinkAllFileList[iLinkFileCount - 1].ToString()) < 2048)
                    {
                        // This method only ever sets the flag to true; it never clears it. So once
                        // one small DVD_VR file is seen, the flag stays set here.
                        hasIlinkSmallFile = true;
                    }

                    // A fresh empty list is handed over as cutInfo, so the info describes the
                    // whole file with no cuts.
                    ArrayList cutInfo = new ArrayList();

                    // videoInfo is a shared field reused for every file: the name and cut list are
                    // overwritten here, and GetVideoInfo then fills in the rest through ref.
                    videoInfo.fileName = iLinkAllFileList[iLinkFileCount - 1].ToString();
                    videoInfo.cutInfo = cutInfo;

                    // get the duration in milliseconds
                    materialAddFileError addFileError = materialAccessorWrapper.GetVideoInfo(ref videoInfo);

                    // use ifVideoExceptionHappen to set the value 
                    if (addFileError != materialAddFileError.MA_ERROR_NONE)
                    {
                        // A short-duration error is not fatal. The file counts as 500 toward the
                        // short-file total, and capture stops only once short files reach
                        // SLIDER_LARGE_CHANGE percent of the whole duration.
                        if (addFileError == materialAddFileError.MA_ERROR_SHORT_DURATION)
                        {
                            this.iLinkShortFileDuration += 500;
                            // Worked example: iLinkAllFileDuration 10000 and four short files give
                            // 2000, and 2000 * 100 / 10000 = 20. Capture is then stopped if
                            // SLIDER_LARGE_CHANGE is 20 or less.
                            int ilinkProgress = (int)(this.iLinkShortFileDuration * 100 / this.iLinkAllFileDuration);
                            if (ilinkProgress >= SLIDER_LARGE_CHANGE)
                            {
                                // The progress timer is stopped first and notifications are
                                // detached before StopCapturing, so that no further ticks or
                                // callbacks arrive while the error is shown.
                                this.capturingProgressTimer.Stop();
                                this.iLinkImporterWrapper.DetachNotify();
                                this.iLinkImporterWrapper.StopCapturing();

                                // Activate brings the window forward so that the modal message box
                                // appears over it.
                                Activate();
                                MessageBox.Show(MessageBoxManager.OMK_MES_CAPTURING_ERROR, MessageBoxManager.MES_TITLE,
                                        MessageBoxButton.OK, MessageBoxImage.Error);

                                // The flag is set before OnBtnAbortClick runs, so the abort
                                // handler sees it. Sender and arguments are passed as null.
                                isExceptionClose = true;
                                OnBtnAbortClick(null, null);
                            }
                        }
                        else
                        {
                            // Any other GetVideoInfo error stops capture at once, with no
                            // threshold, using the same stop order as the short-duration path.
                            this.capturingProgressTimer.Stop();
                            this.iLinkImporterWrapper.DetachNotify();
                            this.iLinkImporterWrapper.StopCapturing();

                            Activate();
                            // The wording of the unknown-error message depends on whether the
                            // target disc is rewritable or write-once.
                            if (isRewritableDisk)
                            {
                                MessageBox.Show(MessageBoxManager.OMK_STOPPED_FOR_UNKNOWN_ERROR_REWITABLE,
                                    MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            else
                            {
                                MessageBox.Show(MessageBoxManager.OMK_STOPPED_FOR_UNKNOWN_ERROR_WRITE_ONCE,
                                     MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            isExceptionClose = true;
                            OnBtnAbortClick(null, null);
                        }
                    }
                    else
                    {
                        // if a file's time < 1 sec, force capture stop
                        if (videoInfo.duration < thousand)
                        {
                            // A file under thousand in duration adds its real duration to the
                            // short-file total and is left out of iLinkEffFileList. The same
                            // threshold test as above then decides whether capture stops.
                            this.iLinkShortFileDuration += videoInfo.duration;
                            int ilinkProgress = (int)(this.iLinkShortFileDuration * 100 / this.iLinkAllFileDuration);
                            if (ilinkProgress >= SLIDER_LARGE_CHANGE)
                            {
                                this.capturingProgressTimer.Stop();
                                this.iLinkImporterWrapper.DetachNotify();
                                this.iLinkImporterWrapper.StopCapturing();

                                Activate();
                                MessageBox.Show(MessageBoxManager.OMK_MES_CAPTURING_ERROR, MessageBoxManager.MES_TITLE,
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                                isExceptionClose = true;
                                OnBtnAbortClick(null, null);
                            }
                        }
                        else
                        {
                            // Only files of at least thousand in duration count toward the
                            // effective duration and the effective file list.
                            this.iLinkEffFileDuration += videoInfo.duration;
                            this.iLinkEffFileList.Add(iLinkAllFileList[iLinkFileCount - 1].ToString());
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// FileCaptureCompleted callback.
        /// </summary>
        private void NotifyCompletedInfo()
        {
            // BeginInvoke returns at once, so the notifying thread does not wait for the
            // completion work.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new UpdateCaptCompleted(CallNotifyCompletedInfo));
        }

        /// <summary>
        /// CallNotifyCompletedInfo method.
        /// </summary>
        private void CallNotifyCompletedInfo()
        {
            try
            {
                // Completion is ignored after a power-off or cancel, while the device warning is
                // up, or once an analog error has been reported. This stops an aborted import from
                // also finishing.
                if (currentPage == AutoModeCurrentPage.AUTO_USER_POWER_OFF || this.currentPage == AutoModeCurrentPage.CANCEL || currentPage == AutoModeCurrentPage.DeviceCheckWarningWindown ||
                    this.isAnalogNotifyErrorInfo)
                {
                    return;
                }

                // The analog importer's power flags go back to ePOWER_INIT before the completion
                // sequence begins.
                analogImporter.SetFlags(ImporterWrapper.powerStatus.ePOWER_INIT);

                // the FileCaptureCompleted
                FileCaptureCompleted();
            }
            catch
            {
            }
        }

        /// <summary>
        /// the callback of nofity capturing time.
        /// </summary>
        private void NotifyCapturingTime(uint tickTime)
        {
            // The tick value is passed as the single argument of the queued
            // CallNotifyCapturingTime.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new UpdateCapturingTime(CallNotifyCapturingTime), tickTime);
        }

        /// <summary>
        /// Turns an elapsed tick count into current and total percentages, using the same
        /// early-return guard as the completion callback.
        /// </summary>
        private void CallNotifyCapturingTime(uint tickTime)
        {
            try
            {
                if (currentPage == AutoModeCurrentPage.AUTO_USER_POWER_OFF || this.currentPage == AutoModeCurrentPage.CANCEL || currentPage == AutoModeCurrentPage.DeviceCheckWarningWindown ||
                    this.isAnalogNotifyErrorInfo)
                {
                    return;
                }

                // Integer arithmetic truncates. Example: tickTime 30000 with thousand 1000 gives
                // 30; capturingTimeSec 120 gives 30 * 100 / 120 = 25 for the current bar;
                // totalTime 300 gives 10 for the total bar, with remainsTime 270.
                uint durationtime = tickTime / thousand;
                capturingProgressSecond = durationtime * 100 / capturingTimeSec;
                totalProgress = (uint)(durationtime * 100 / totalTime);
                remainsTime = totalTime - durationtime;

                {
                    // update current Progress field and UI
                    if (capturingProgressSecond >= 0 && capturingProgressSecond <= 100)
                    {
                        // After completion the current bar is pinned at 100 and the method
                        // returns, so the total bar is no longer moved by ticks.
                        if (this.isFileCaptureCompleted)
                        {
                            mediaImportingPage.txtCurrentProg.Text = string.Format(StringLoaderManager.CAPTURING_PROGRESS, hundred.ToString());
                            mediaImportingPage.proMediaImport.Value = 100;
                            return;
                        }
                        else
                        {
                            // Values that fall outside 0 to 100 are not displayed; the bar keeps
                            // its last value.
                            mediaImportingPage.txtCurrentProg.Text = string.Format(StringLoaderManager.CAPTURING_PROGRESS, capturingProgressSecond.ToString());
                            mediaImportingPage.proMediaImport.Value = capturingProgressSecond;
                        }
                    }

                    // update total Progress field and UI
                    if (totalProgress >= 0 && totalProgress <= 100 && capturingProgressSecond >= totalProgress)
                    {
                        // The total bar only moves when the current percentage is at least the
                        // total, so it never shows ahead of the current bar.
                        mediaImportingPage.txtTotalProg.Text = string.Format(StringLoaderManager.TOTAL_PROGRESS, totalProgress.ToString());
                        mediaImportingPage.proTotalMediaImport.Value = totalProgress;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// the callback of capturing timer is error.
        /// </summary>
        private void NotifyCapturingScheduledErrorInfo()
        {
            // The queued handler takes no arguments, because the scheduled-timer error carries no
            // detail.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtNotifyCapturingScheduled(CallNotifyCapturingScheduledErrorInfo));
        }

        /// <summary>
        /// CallNotifyCapturingScheduledErrorInfo method.
        /// </summary>
        private void CallNotifyCapturingScheduledErrorInfo()
        {
            try
            {
                // The flag is set first, so completion and tick callbacks that are still queued
                // return early from their guards.
                this.isAnalogNotifyErrorInfo = true;

                // Capture is stopped only if it is still running, which avoids a second stop.
                if (analogImporter.IsAnalogCapturing())
                {
                    analogImporter.StopCapturing();
                }

                Activate();
                // Unlike the other error paths, this one does not abort directly. It loads the
                // IMP_DP_02_STR_3_7 warning text and hands over to DeviceCheckWarningStatus.
                deviceCheckWarningInfo = stringLoader.GetString(IMP_DP_02_STR_3_7);
                DeviceCheckWarningStatus();
            }
            catch
            {
                // If stopping or showing the warning throws, the window falls back to an abort.
                this.isExceptionClose = true;
                OnBtnAbortClick(null, null);
            }
        }

        /// <summary>
        /// the callback method of  the other capturing is exited.
        /// </summary>
        private void NotifyOtherCapturingProExisted()
        {
            // This is the notification sent when another capturing process is present. It is
            // marshalled the same way as the other analog errors.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new NotifyCapturingOtherProExisted(CallNotifyOtherCapturingProExisted));
        }

        /// <summary>
        /// CallNotifyOtherCapturingProExisted method.
        /// </summary>
        private void CallNotifyOtherCapturingProExisted()
        {
            try
            {
                // The handling is identical to the scheduled-error case: the error flag is set,
                // capture is stopped, and the IMP_DP_02_STR_3_7 device warning is shown.
                this.isAnalogNotifyErrorInfo = true;

                if (analogImporter.IsAnalogCapturing())
                {
                    analogImporter.StopCapturing();
                }

                Activate();
                deviceCheckWarningInfo = stringLoader.GetString(IMP_DP_02_STR_3_7);
                DeviceCheckWarningStatus();
            }
            catch
            {
                // Failure of the warning path falls back to an abort.
                this.isExceptionClose = true;
                OnBtnAbortClick(null, null);
            }
        }

        /// <summary>
        /// the callback method of diskspace is running out.
        /// </summary>
        private void NotifyCapturingDiskIsFull()
        {
            // Queued without arguments; the handler shows the not-enough-space message.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtNotifyCapturingDiskIsFull(CallNotifyCapturingDiskIsFull));
        }

        /// <summary>
        /// CallNotifyCapturingDiskIsFull method.
        /// </summary>
        private void CallNotifyCapturingDiskIsFull()
        {
            try
            {
                // The error flag silences pending progress and completion callbacks before the
                // message box blocks this thread.
                this.isAnalogNotifyErrorInfo = true;

                if (analogImporter.IsAnalogCapturing())
                {
                    analogImporter.StopCapturing();
                }

                Activate();
                // A full disk is reported and the import is then aborted. It does not go through
                // the device warning.
                MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_NOT_ENOUGH_SPACE, MessageBoxManager.MES_TITLE,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.isExceptionClose = true;
                OnBtnAbortClick(null, null);
            }
            catch
            {
                // The abort happens whether or not the message could be shown.
                this.isExceptionClose = true;
                OnBtnAbortClick(null, null);
            }
        }

        /// <summary>
        /// the callback method of app got an error.
        /// </summary>
        private void NotifyErrorInfo(int errorCode)
        {
            // The error code travels as the only argument of the queued call.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtNotifyErrorInfo(CallNotifyErrorInfo), errorCode);
        }

        /// <summary>
        /// CallNotifyErrorInfo method.
        /// </summary>
        private void CallNotifyErrorInfo(int errorCode)
        {
            try
            {
                // The flag is set for every code. So even an unhandled code silences later
                // completion and tick callbacks, although nothing is stopped or shown.
                this.isAnalogNotifyErrorInfo = true;

                switch (errorCode)
                {
                    // Code 1 is the only case handled: capture is stopped, a disc-type-specific
                    // unknown-error message is shown, and the import is aborted.
                    case 1:
                        if (analogImporter.IsAnalogCapturing())
                        {
                            analogImporter.StopCapturing();
                        }

                        Activate();

                        if (isRewritableDisk)
                        {
                            MessageBox.Show(MessageBoxManager.OMK_STOPPED_FOR_UNKNOWN_ERROR_REWITABLE,
                                MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                        else
                        {
                            MessageBox.Show(MessageBoxManager.OMK_STOPPED_FOR_UNKNOWN_ERROR_WRITE_ONCE,
                                 MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                        this.isExceptionClose = true;
                        OnBtnAbortClick(null, null);
                        break;
                    // Any other code ends here with only the error flag changed.
                    default:
                        break;
                }
            }
            catch
            {
                // An exception from any step leads to an abort.
                this.isExceptionClose = true;
                OnBtnAbortClick(null, null);
            }
        }

        /// <summary>
        /// the callback method  of stop because of copy protected video is found when captureing system.
        /// </summary>
        private void ShowCopyProtectedInfo()
        {
            // This is the notification that copy-protected video was found during analog capture.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtNotifyCopyProtected(CallShowCopyProtectedInfo));
        }

        /// <summary>
        /// CallShowCopyProtectedInfo method.
        /// </summary>
        private void CallShowCopyProtectedInfo()
        {
            try
            {
                // The handling matches the disk-full case, apart from the message: the flag is
                // set, capture is stopped, a copy-protection message is shown, and the import is
                // aborted.
                this.isAnalogNotifyErrorInfo = true;

                if (analogImporter.IsAnalogCapturing())
                {
                    analogImporter.StopCapturing();
                }

                Activate();
                MessageBox.Show(MessageBoxManager.OMK_STOP_ANALOG_CAPT_FOR_COPY_PROTECT, MessageBoxManager.MES_TITLE,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.isExceptionClose = true;
                OnBtnAbortClick(null, null);
            }
            catch
            {
                // The abort still happens if the message path throws.
                this.isExceptionClose = true;
                OnBtnAbortClick(null, null);
            }
        }

        /// <summary>
        /// This is the notification that the tuner was released. It is marshalled without
        /// arguments.
        /// </summary>
        private void ShowTunerReleased()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtNotifyTunerRelease(CallShowTunerReleased));
        }

        /// <summary>
        /// Treated like the scheduled-timer error: capture is stopped and the IMP_DP_02_STR_3_7
        /// device warning is shown, rather than an abort.
        /// </summary>
        private void CallShowTunerReleased()
        {
            try
            {
                this.isAnalogNotifyErrorInfo = true;

                if (analogImporter.IsAnalogCapturing())
                {
                    analogImporter.StopCapturing();
                }

                Activate();
                deviceCheckWarningInfo = stringLoader.GetString(IMP_DP_02_STR_3_7);
                DeviceCheckWarningStatus();
            }
            catch
            {
                this.isExceptionClose = true;
                OnBtnAbortClick(null, null);
            }
        }

        /// <summary>
        /// The queued handler is empty, so this notification has no visible effect.
        /// </summary>
        private void AnalogUpdatePowerCurrent()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtAnalogUpdatePowerCurrent(CallAnalogUpdatePowerCurrent));
        }

        private void CallAnalogUpdatePowerCurrent()
        {
        }

        /// <summary>
        /// Queued without arguments to CallAnalogUpdatePowerProgram.
        /// </summary>
        private void AnalogUpdatePowerProgram()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtAnalogUpdatePowerProgram(CallAnalogUpdatePowerProgram));
        }

        private void CallAnalogUpdatePowerProgram()
        {
            try
            {
                // Setting the page to AUTO_USER_POWER_OFF first makes any completion or tick
                // callbacks that are already queued return early.
                currentPage = AutoModeCurrentPage.AUTO_USER_POWER_OFF;

                isExceptionClose = true;
                OnBtnAbortClick(null, null);
            }
            catch
            {
            }
        }

        #region DiscEventObserverRef Member

        /// <summary>
        /// All seven copy values are forwarded. The bool result of the queued method is discarded
        /// by BeginInvoke.
        /// </summary>
        private void NotifyDiscShowCopyInfo(string fileName, string ThumbName, int currentNo, int TotalNum, int progress, int discTotalProgress, int remainTime)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtDiscUpdateCopyInfo(CallNotifyDiscShowCopyInfo), fileName, ThumbName, currentNo, TotalNum, progress, discTotalProgress, remainTime);
        }

        /// <summary>
        /// Moves the current bar from the disc total progress, and moves the total bar from the
        /// change in remaining time against a baseline that is captured on the first call.
        /// </summary>
        private bool CallNotifyDiscShowCopyInfo(string fileName, string ThumbName, int currentNo, int TotalNum, int progress, int discTotalProgress, int remainTime)
        {
            bool returnResult;
            try
            {
                // the count for disc to disc 100% will cause capturingProgressSecond is biger than totalProgress,
                // and miscalculation total progress
                if (this.capturingProgressSecond <= discTotalProgress)
                {
                    // The current percentage is only raised, never lowered. Example: a stored 40
                    // with discTotalProgress 55 becomes 55, while a stored 60 stays 60.
                    this.capturingProgressSecond = (uint)discTotalProgress;
                }

                // compute remainsTime and totalProgress
                if ((false == isDiscImportStart) || (discTotalProgress == 0) || capturingTime < remainTime)
                {
                    isDiscImportStart = true;
                    totalTime = (uint)remainTime + fileConvertTime / thousand + fileBrunTime / thousand;
                    capturingTime = (uint)remainTime;
                    remainsTime = totalTime;
                }
                else if ((capturingTime - (uint)remainTime) >= 0)
                {
                    // This is the copy time elapsed since the baseline, as a share of the whole
                    // job. Example: remainTime falling from 200 to 140 with totalTime 300 gives
                    // (60 * 100) / 300 = 20.
                    ulong perc = ((capturingTime - (uint)remainTime) * 100) / totalTime;
                    // The total only moves forward. remainsTime is taken from totalTimeForDisc, a
                    // separate field from totalTime.
                    if (perc >= this.totalProgress)
                    {
                        this.totalProgress = perc;
                        this.remainsTime = totalTimeForDisc - (uint)remainTime;
                    }

                    // The total is clamped to the current percentage, so the total bar never leads
                    // the current bar.
                    if (this.capturingProgressSecond < this.totalProgress)
                    {
                        this.totalProgress = this.capturingProgressSecond;
                    }
                }

                // update current Progress field and UI
                if (this.capturingProgressSecond >= 0 && this.capturingProgressSecond <= 100)
                {
                    // After completion the current bar stays at 100 and the method returns true
                    // without touching the total bar.
                    if (this.isFileCaptureCompleted)
                    {
                        mediaImportingPage.txtCurrentProg.Text = string.Format(StringLoaderManager.CAPTURING_PROGRESS, hundred.ToString());
                        mediaImportingPage.proMediaImport.Value = 100;
                        returnResult = true;
                        return returnResult;
                    }
                    else
                    {
                        mediaImportingPage.txtCurrentProg.Text = string.Format(StringLoaderManager.CAPTURING_PROGRESS, this.capturingProgressSecond.ToString());
                        mediaImportingPage.proMediaImport.Value = this.capturingProgressSecond;
                    }
                }

                // update total Progress field and UI
                if (this.totalProgress >= 0 && this.totalProgress <= 100)
                {
                    mediaImportingPage.txtTotalProg.Text = string.Format(StringLoaderManager.TOTAL_PROGRESS, this.totalProgress.ToString());
                    mediaImportingPage.proTotalMediaImport.Value = this.totalProgress;
                }

                returnResult = true;
            }
            catch
            {
                // The false result is never seen by the caller, because BeginInvoke does not
                // return it.
                returnResult = false;
            }

            return returnResult;
        }

        private void NotifyDiscCopyCompleted()
        {
            // Queued without arguments to CallNotifyDiscCopyCompleted.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtDiscCopyCompleted(CallNotifyDiscCopyCompleted));
        }

        private void CallNotifyDiscCopyCompleted()
        {
            try
            {
                // Completion is skipped after a power-off or cancel. Unlike the analog guard, this
                // one does not check the device warning page or the analog error flag.
                if (currentPage == AutoModeCurrentPage.AUTO_USER_POWER_OFF || this.currentPage == AutoModeCurrentPage.CANCEL)
                {
                    return;
                }

                // The observer is detached before the flags are reset and the importer is
                // destroyed, so no further disc callbacks reach this window.
                discImporter.DetacheObserver(this);
                discImporter.SetFlags(ImporterWrapper.powerStatus.ePOWER_INIT);
                discImporter.Destroy();

                // the FileCaptureCompleted
                FileCaptureCompleted();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Invoke is synchronous, so the notifying thread blocks until the empty handler has run on
        /// the dispatcher.
        /// </summary>
        private void NotifyDiscPowerCurrent()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtNotifyDiscPowerCurrent(CallNotifyDiscPowerCurrent));
        }

        private void CallNotifyDiscPowerCurrent()
        {
        }

        /// <summary>
        /// Queued to CallNotifyDiscPowerProgram, which aborts the import.
        /// </summary>
        private void NotifyDiscPowerProgram()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtDiscPowerProgram(CallNotifyDiscPowerProgram));
        }

        private void CallNotifyDiscPowerProgram()
        {
            try
            {
                // Marks a power-off before aborting, so completion callbacks that are still queued
                // return early.
                this.currentPage = AutoModeCurrentPage.AUTO_USER_POWER_OFF;

                this.isExceptionClose = true;
                OnBtnAbortClick(null, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Queued without arguments to CallNotifyDiscDiskSpaceFull.
        /// </summary>
        private void NotifyDiscDiskSpaceFull()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtDiscDiskSpaceFull(CallNotifyDiscDiskSpaceFull));
        }

        private void CallNotifyDiscDiskSpaceFull()
        {
            try
            {
                // Detaching first keeps further disc callbacks from arriving while the message box
                // is open.
                discImporter.DetacheObserver(this);

                Activate();
                MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_NOT_ENOUGH_SPACE,
                    MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                isExceptionClose = true;
                OnBtnAbortClick(null, null);
            }
            catch
            {
                // The abort runs even if detaching or showing the message fails.
                isExceptionClose = true;
                OnBtnAbortClick(null, null);
            }
        }

        /// <summary>
        /// Queued without arguments to CallNotifyDiskDoCopyError.
        /// </summary>
        private void NotifyDiskDoCopyError()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtDiskDoCopyError(CallNotifyDiskDoCopyError));
        }

        /// <summary>
        /// Acts only when the input type is Disc; for any other type the notification does nothing.
        /// </summary>
        private void CallNotifyDiskDoCopyError()
        {
            // copy error occur,now on disc to disc import page
            if (inputType == ImportType.Disc)
            {
                try
                {
                    // if disc is removed,quit this progress,do not need message appear

                    DriveInfo Disc = new DriveInfo(discImportInfo.sourceDriveName);
                    if ((Disc != null))
                    {
                        // If the source drive is not ready, the method returns with no message and
                        // no abort, leaving that case to the drive-removal notification. An
                        // invalid drive name makes DriveInfo throw, and the empty catch swallows
                        // that.
                        if (!Disc.IsReady)
                        {
                            return;
                        }
                    }

                    // Only for a source drive that is still ready is the observer detached, the
                    // unknown-error message shown and the import aborted.
                    discImporter.DetacheObserver(this);

                    Activate();
                    MessageBox.Show(MessageBoxManager.OMK_UKNOWN_ERROR_OCCUR,
                        MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    isExceptionClose = true;
                    OnBtnAbortClick(null, null);
                }
                catch
                {
                }
            }
        }

        private void NotifyCannotDelImportingFile()
        {
            // A synchronous Invoke of an empty handler, so the caller only waits for the
            // dispatcher to reach it.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtCannotDelImportingFile(CallNotifyCannotDelImportingFile));
        }

        private void CallNotifyCannotDelImportingFile()
        {
        }

        /// <summary>
        /// Both drive strings are forwarded. Only the bare drive name is compared in the handler.
        /// </summary>
        private void NotifySourceDriveArrival(string drive, string driveWithLabel)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtNotifySourceDriveArrival(CallNotifySourceDriveArrival), drive, driveWithLabel);
        }

        /// <summary>
        /// Sorts arrivals into the source drive coming back versus another device, and records the
        /// result in DiscToDiscUI.
        /// </summary>
        private void CallNotifySourceDriveArrival(string drive, string driveWithLabel)
        {
            try
            {
                // source disc is inserted again
                if (discImportInfo.sourceDriveName == drive)
                {
                    // When the source drive returns, the deleted flag is cleared and a reload is
                    // requested.
                    this.isSourceDiscDeleted = false;
                    DiscToDiscUI.ReLoadUI = true;
                }
                else
                {
                    // another new equipment is inserted
                    DiscToDiscUI.DeviceInsertName = drive;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Forwards the removed drive and its label to CallNotifyDiskDeleted.
        /// </summary>
        private void NotifyDiskDeleted(string drive, string driveWithLabel)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                       new DlgtNotifyDiskDeleted(CallNotifyDiskDeleted), drive, driveWithLabel);
        }

        /// <summary>
        /// Handles removal of the source drive. An import is aborted only if it was in the
        /// CAPTURING page; otherwise only flags are set.
        /// </summary>
        private void CallNotifyDiskDeleted(string drive, string driveWithLabel)
        {
            try
            {
                // source disc is deleted
                if (discImportInfo.sourceDriveName == drive)
                {
                    // The deleted flag and ReLoadUI are set for any page. The copy is cancelled
                    // and the import aborted only while capturing.
                    this.isSourceDiscDeleted = true;
                    DiscToDiscUI.ReLoadUI = true;
                    if (currentPage == AutoModeCurrentPage.CAPTURING)
                    {
                        discImporter.ContentsCopyCancel();
                        // HDD and HDVFile inputs get the device-not-found message and Disc gets
                        // the disc-not-found one. Any other input type aborts without a message.
                        if (inputType == ImportType.HDD || ImportType.HDVFile == inputType)
                        {
                            Activate();
                            MessageBox.Show(MessageBoxManager.OMK_STOP_DEVICE_NOT_FOUND, MessageBoxManager.MES_TITLE,
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                        else if (inputType == ImportType.Disc)
                        {
                            Activate();
                            MessageBox.Show(MessageBoxManager.OMK_STOP_DISC_NOT_FOUND, MessageBoxManager.MES_TITLE,
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                        discImporter.DetacheObserver(this);
                        this.isExceptionClose = true;
                        OnBtnAbortClick(null, null);
                    }
                }
                else
                {
                    // another new equipment is deleted
                    DiscToDiscUI.DeviceDeletedName = drive;
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Private method
        /// <summary>
        /// Forwards the progress info object to CallNotifyUpdateRemainedTime.
        /// </summary>
        private void NotifyUpdateRemainedTime(ProgressInfo progressInfo)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtUpdateProgressRemainedTime(CallNotifyUpdateRemainedTime), progressInfo);
        }

        /// <summary>
        /// Updates the total bar from the remaining time. It mirrors the disc baseline logic but
        /// does not clamp the total to the current percentage.
        /// </summary>
        private void CallNotifyUpdateRemainedTime(ProgressInfo progressInfo)
        {
            try
            {
                // uncorrected remainedTime
                // this parameter difference from ILink and DCF
                if (progressInfo.remainedTime != 0)
                {
                    // compute remainsTime and totalProgress
                    if ((false == isDiscImportStart) || capturingTime < progressInfo.remainedTime)
                    {
                        isDiscImportStart = true;
                        totalTime = progressInfo.remainedTime + fileConvertTime / thousand + fileBrunTime / thousand;
                        capturingTime = progressInfo.remainedTime;
                        remainsTime = totalTime;
                    }
                    else if ((capturingTime - progressInfo.remainedTime) >= 0)
                    {
                        // Example: baseline 200, remainedTime now 150 and totalTime 400 give (50 *
                        // 100) / 400 = 12 after truncation.
                        ulong perc = ((capturingTime - progressInfo.remainedTime) * 100) / totalTime;
                        if (perc >= this.totalProgress)
                        {
                            this.totalProgress = perc;
                            this.remainsTime = totalTimeForDisc - progressInfo.remainedTime;
                        }
                    }

                    // update total Progress field and UI
                    if (totalProgress >= 0 && totalProgress <= 100 && capturingProgressSecond >= totalProgress)
                    {
                        mediaImportingPage.txtTotalProg.Text = string.Format(StringLoaderManager.TOTAL_PROGRESS, totalProgress.ToString());
                        mediaImportingPage.proTotalMediaImport.Value = totalProgress;
                    }

                }

                this.UpdateLayout();
            }
            catch
            {
                // Any exception is turned into a validate-exception cancel, which shows the
                // importing error and aborts.
                NotifyDCFCancelImport(ERRORTYPE.ERROR_WRITE_VALIDATE_EXCEPTION);
            }
        }
        #endregion
        #endregion

        #region IDCFCallback Members

        #region Private Method

        /// <summary>
        /// Notify Update
        /// </summary>
        private void NotifyDCFUpdatePercentage(ProgressInTime percent)
        {
            // SystemIdle is the lowest dispatcher priority, so these progress updates run only
            // after other pending work, including input.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle,
                new DlgtDCFUpdatePercentage(CallNotifyDCFUpdatePercentage), percent);
        }

        /// <summary>
        /// Converts the DCF percentage to the current bar. Once completion is set, the bar is held
        /// at 100.
        /// </summary>
        private void CallNotifyDCFUpdatePercentage(ProgressInTime percent)
        {
            try
            {
                // Integer division by 10 treats the value as tenths of a percent. For example, 735
                // becomes 73; anything above 1009 gives more than 100 and is not displayed.
                this.capturingProgressSecond = percent.percentage / 10;
                // update current Progress field and UI
                if (this.capturingProgressSecond >= 0 && this.capturingProgressSecond <= 100)
                {
                    if (this.isFileCaptureCompleted)
                    {
                        mediaImportingPage.txtCurrentProg.Text = string.Format(StringLoaderManager.CAPTURING_PROGRESS, hundred.ToString());
                        mediaImportingPage.proMediaImport.Value = 100;
                    }
                    else
                    {
                        mediaImportingPage.txtCurrentProg.Text = string.Format(StringLoaderManager.CAPTURING_PROGRESS, this.capturingProgressSecond.ToString());
                        mediaImportingPage.proMediaImport.Value = this.capturingProgressSecond;
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// the callback when copy(import) contents is complete successfully.
        /// after import if command "DCF_FORMAT_MEDIA" is input destory like HDD or card 
        /// content when import the completed callback will not be reached
        /// </summary>
        private void NotifyDCFCopyFinished()
        {
            // When called off the dispatcher thread, the method re-queues itself through
            // BeginInvoke and does the work on the second pass.
            if (this.Dispatcher.CheckAccess())
            {
                // outHandle is signalled before the page guard, so even a skipped completion makes
                // a later stop notification return at once.
                outHandle.Set();
                if (currentPage == AutoModeCurrentPage.AUTO_USER_POWER_OFF || 
                this.currentPage == AutoModeCurrentPage.CANCEL)
                {
                    return;
                }
                // The flags are reset and the copy observer detached before FileCaptureCompleted
                // starts the completion timer.
                dcfImporter.SetFlags(ImporterWrapper.powerStatus.ePOWER_INIT);
                dcfImporter.CopyDetatchObserver(this);
                // the FileCaptureCompleted
                FileCaptureCompleted();

            }
            else
            {
                this.Dispatcher.BeginInvoke(
                                           System.Windows.Threading.DispatcherPriority.Send,
                                           new DlgtDCFCopyFinished(NotifyDCFCopyFinished));
            }
        }

        /// <summary>
        /// copy(import) contents with error
        /// </summary>
        private void NotifyDCFCancelImport(ERRORTYPE error)
        {
            // Uses the same self-requeue pattern as the finish handler. Nothing happens if
            // dcfImporter is null.
            if (this.Dispatcher.CheckAccess())
            {
                if (null != this.dcfImporter)
                {
                    Activate();
                    // Disk-full gets its own message. Read, write and validate errors share one
                    // importing-error message, and error types not listed show nothing but still
                    // abort.
                    if (error == ERRORTYPE.InsufficiencyDiskFreeSpace)
                    {
                        MessageBox.Show(MessageBoxManager.IMP_MES_FULLDISK_IMPORTING, MessageBoxManager.MES_OMK_TITLE,
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    else if (error == ERRORTYPE.ERROR_READ_HDD)
                    {
                        MessageBox.Show(MessageBoxManager.IMP_MES_IMPORTING_ERROR, MessageBoxManager.MES_OMK_TITLE,
                             MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    else if (ERRORTYPE.ERROR_WRITE_HDD == error)
                    {
                        MessageBox.Show(MessageBoxManager.IMP_MES_IMPORTING_ERROR, MessageBoxManager.MES_OMK_TITLE,
                             MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    else if (error == ERRORTYPE.ERROR_WRITE_VALIDATE_EXCEPTION)
                    {
                        MessageBox.Show(MessageBoxManager.IMP_MES_IMPORTING_ERROR, MessageBoxManager.MES_OMK_TITLE,
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    else if (error == ERRORTYPE.driveLost)
                    {
                        // For a lost drive, copying is stopped, the thread is awaited and
                        // resources are released before the removed-device message. The shared
                        // stop steps below then run as well.
                        this.dcfImporter.StopCopyContents();
                        this.dcfImporter.WaitForThreadOver();
                        ReleaseResource();
                        // The lost source drive is recorded as the deleted device for
                        // DiscToDiscUI.
                        DiscToDiscUI.DeviceDeletedName = discImportInfo.sourceDriveName;
                        MessageBox.Show(MessageBoxManager.IMP_MES_HDD_CAMERA_REMOVED, MessageBoxManager.MES_OMK_TITLE,
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    else if (error == ERRORTYPE.TooLongName)
                    {
                        MessageBox.Show(MessageBoxManager.IMP_MES_TOO_LONG_FILE_NAME,
                            MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }

                    // Signalling outHandle makes any later stop notification return without a
                    // second stop and abort.
                    outHandle.Set();
                    dcfImporter.StopCopyContents();
                    this.dcfImporter.WaitForThreadOver();
                    // Aborts after the copy thread has finished, with isExceptionClose set.
                    isExceptionClose = true;
                    OnBtnAbortClick(null, null);
                }
            }
            else
            {
                this.Dispatcher.BeginInvoke(
                                            System.Windows.Threading.DispatcherPriority.Send,
                                            new DlgtDCFCancelImporter(NotifyDCFCancelImport), error);
            }
        }

        /// <summary>
        /// Notify copy(import) contents is stopped by user
        /// </summary>
        private void NotifyDCFStopImporter(ImporterWrapper.stopProgram status)
        {
            if (this.Dispatcher.CheckAccess())
            {
                // WaitOne with a zero timeout polls without blocking. If finish or cancel has
                // already signalled the handle, this stop is ignored, so only the first of the
                // three handlers tears the import down.
                if (outHandle.WaitOne(0, false))
                {
                    return;
                }
                // Signals the handle first, then stops copying, waits for the thread and aborts.
                // status is used only when the method re-queues itself.
                outHandle.Set();
                this.dcfImporter.StopCopyContents();
                this.dcfImporter.WaitForThreadOver();
                this.isExceptionClose = true;
                OnBtnAbortClick(null, null);
            }
            else
            {
                this.Dispatcher.BeginInvoke(
                                       System.Windows.Threading.DispatcherPriority.Send,
                                       new DlgtDCFStopImporter(NotifyDCFStopImporter), status);
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// File Capture Completed.
        /// </summary>
        private void FileCaptureCompleted()
        {
            try
            {
                // The flag is set first, so later tick and progress callbacks keep the current bar
                // at 100 instead of overwriting it.
                this.isFileCaptureCompleted = true;

                // update current Progress field and UI
                mediaImportingPage.txtCurrentProg.Text = string.Format(StringLoaderManager.CAPTURING_PROGRESS, hundred.ToString());
                mediaImportingPage.proMediaImport.Value = 100;

                // update total Progress field and UI
                if (totalProgress >= 0 && totalProgress <= 100 && capturingProgressSecond >= totalProgress)
                {
                    mediaImportingPage.txtTotalProg.Text = string.Format(StringLoaderManager.TOTAL_PROGRESS, totalProgress.ToString());
                    mediaImportingPage.proTotalMediaImport.Value = totalProgress;
                }

                // Forces a synchronous layout pass so that the 100% state is measured and arranged
                // before the timer is started.
                this.UpdateLayout();

                // A new System.Timers.Timer is created on each call. AutoReset keeps its default
                // of true, so Elapsed repeats every 1000 ms, and nothing in this method stops it.
                this.showFileCaptureCompletedTimer = new System.Timers.Timer();
                this.showFileCaptureCompletedTimer.Elapsed += new ElapsedEventHandler(OnShowFileCaptureCompleted);
                this.showFileCaptureCompletedTimer.Interval = 1000;
                this.showFileCaptureCompletedTimer.Start();
            }
            catch
            {
            }
        }

        /// <summary>
        /// ON show file capture completed.
        /// </summary>
        private void OnShowFileCaptureCompleted(object sender, EventArgs e)
        {
            // Elapsed fires on a thread-pool thread, which is why the work is passed on through
            // the Dispatcher rather than done here.
            ShowFileCaptureCompleted();
        }

        /// <summary>
        /// Show file capture completed.
        /// </summary>
        private void ShowFileCaptureCompleted()
        {
            // Queues CallShowFileCaptureCompleted at Send priority on the window's dispatcher.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new DlgtShowFileCaptureCompleted(CallShowFileCaptureCompleted));
        }
        #endregion
    }
}
