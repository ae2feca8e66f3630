/*
 * Receives callbacks from the authoring, capture, disc-import, device and DCF import layers and
 * routes them into the auto-mode progress window; it also wires the window's XAML controls. Most
 * callbacks pass their arguments on to a Notify or status method. The rest set flags such as
 * isBurningStarted, isCaptureSplit, isBurnDiscAgain and IsBDJGetDriveInfo, which other callbacks
 * read. Disc insert, disc eject and drive add/remove events first record which drive changed, then
 * refresh the drive list only if the current page, isCanGetDriverList and isContinueAuthoring
 * allow it. InitAuthoringCompleted turns that refresh on, GetDriverListFinish stores the list and
 * starts auto mode, and SelectedDriverNotify then queries the chosen drive and picks the next page
 * from its media state.
 */
namespace AutoMode
{
    using System;
    using System.Threading;
    using System.Diagnostics;
    using System.Collections;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using System.Windows.Media.Animation;
    using System.Drawing;
    using Microsoft.Win32;
    using ExporterWrapper;

    using ImporterWrapper;

    using OnimushaUICommon;
    using static AutoMode.DiscToDiscUI;
    using CommonWrapper;

    public partial class AutoModelProgressUI : System.Windows.Window, ILinkCallbackRef, IAnalogCallbackRef, IManagerCallback, IPageExchangeCallback, DiscEventObserverRef, IDeviceObserverRef, IDCFCallback, System.Windows.Forms.IWin32Window, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Both mutexes are static, so each one is a single instance shared by every window of this
        /// class in the process.
        /// </summary>
        private static Mutex mutex = new Mutex();
        private static Mutex mutexSetVideoData = new Mutex();

        /// <summary>
        /// Each delegate's parameter list matches what a callback below hands on. For example,
        /// DlgtFileConvertNotifyProcess takes the same six values that FileConvertNotifyProcess
        /// passes to FileConvertProcess, and DlgtDiscUpdateCopyInfo takes the seven values that
        /// Update passes for a copy-progress event.
        /// </summary>
        public delegate void DiscBruningEventHandler(object sender, DiscBruningEventArgs e);
        private delegate void DlgtAnalogUpdatePowerCurrent();
        private delegate void DlgtAnalogUpdatePowerProgram();
        private delegate void DlgtAuthoringAborted();
        private delegate void DlgtAuthoringCompleted();
        private delegate void DlgtAuthoringFailed(AuthoringServerResult result);
        private delegate void DlgtAuthoringServerStopProgram(ExporterWrapper.stopProgram method);
        private delegate void DlgtCannotDelImportingFile();
        private delegate void DlgtConvertMediaFileThreadFun();
        private delegate void DlgtDCFCancelImporter(ImporterWrapper.ERRORTYPE error);
        private delegate void DlgtDCFCopyFinished();
        private delegate void DlgtDCFStopImporter(ImporterWrapper.stopProgram status);
        private delegate void DlgtDCFUpdatePercentage(ImporterWrapper.ProgressInTime percent);
        private delegate void DlgtDeviceStateChanged(Int32 stateCode);
        private delegate void DlgtDiscCopyCompleted();
        private delegate void DlgtDiscDiskSpaceFull();
        private delegate void DlgtDiscPowerProgram();
        private delegate bool DlgtDiscUpdateCopyInfo(string fileName, string ThumbName, int currentNo, int TotalNum, int progress, int discTotalProgress, int remainTime);
        private delegate void DlgtDiskDoCopyError();
        private delegate void DlgtFileConvertCompleted();
        private delegate void DlgtFileConvertFailed(fileConvertErrorCode errorCode);
        private delegate void DlgtFileConvertNotifyProcess(uint ulProcess, uint ulRemainTime, uint ulCurIndex, uint ulTotalCount, bool bFailed, bool bUseTSUBAKI);
        private delegate void DlgtGetDriverList();
        private delegate void DlgtILinkMediaImporting();
        private delegate void DlgtNotifyCapturingDiskIsFull();
        private delegate void DlgtNotifyCapturingProgressTime();
        private delegate void DlgtNotifyCapturingScheduled();
        private delegate void DlgtNotifyCloseCaptureFileComplete(ImporterWrapper.CopyFileInfo info);
        private delegate void DlgtNotifyConvertAgain(uint ulProgress);
        private delegate void DlgtNotifyCopyProtected();
        private delegate void DlgtNotifyCreateCaptureFile(string fileName);
        private delegate void DlgtNotifyDiscPowerCurrent();
        private delegate void DlgtNotifyDiskDeleted(string drive, string driveWithLabel);
        private delegate void DlgtNotifyErrorInfo(int errorCode);

        /// <summary>
        /// Returns the stored myHandle to satisfy System.Windows.Forms.IWin32Window, so this WPF
        /// window can be passed wherever WinForms expects an owner window.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                return myHandle;
            }
        }

        /// <summary>
        /// The value stored here is read later by SelectedDriverNotify, which takes the first
        /// character of sourceDriveName, and by Update, which reads isBDJDisc and contentList when
        /// importing the next file. Both methods dereference it without a null check.
        /// </summary>
        public DiscImportInitInfo SetDiscImportInfo
        {
            get
            {
                return discImportInfo;
            }
            set
            {
                discImportInfo = value;
            }
        }

        /// <summary>
        /// The flag only counts for BDJ, BDAV and BDMV. For any other media type the getter always
        /// returns false and the setter stores false, so switching to another type turns it off.
        /// </summary>
        public bool IsBDJGetDriveInfo
        {
            // While this reads true, DiskEject, DiskInsert and UpdateDeviceInfo return early, so
            // disc events are ignored during a BD drive query. It is set by NotifyGetDriveInfo and
            // SelectedDriverNotify and cleared by GetDriverListFinish.
            get
            {
                if (selectedMediaType == ExportType.BDJ
                  || selectedMediaType == ExportType.BDAV
                  || selectedMediaType == ExportType.BDMV)
                {
                    return isBDJGetDriveInfo;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (selectedMediaType == ExportType.BDJ
                    || selectedMediaType == ExportType.BDAV
                    || selectedMediaType == ExportType.BDMV)
                {
                    isBDJGetDriveInfo = value;
                }
                else
                {
                    isBDJGetDriveInfo = false;
                }
            }
        }
        #region IDeviceObserverRef Members


        /// <summary>
        /// Every listed state code is passed unchanged to NotifyDeviceStateChanged. Any value that
        /// matches no case is dropped without notice.
        /// </summary>
        public void DeviceStateChanged(Int32 devicestate)
        {
            switch (devicestate)
            {
                case DEVICE_STATE_ON:
                    NotifyDeviceStateChanged(DEVICE_STATE_ON); break;
                case DEVICE_STATE_OFF:
                    NotifyDeviceStateChanged(DEVICE_STATE_OFF); break;
                case CAPTURE_FAILED:
                    NotifyDeviceStateChanged(CAPTURE_FAILED); break;
                case CAPTURE_SUCCESSED:
                    NotifyDeviceStateChanged(CAPTURE_SUCCESSED); break;
                case ERROR_COPY_PROTECTED:
                    NotifyDeviceStateChanged(ERROR_COPY_PROTECTED); break;
                case ERROR_DEVICE_CHANGED:
                    NotifyDeviceStateChanged(ERROR_DEVICE_CHANGED); break;
                case ERROR_DEVICE_REMOVED:
                    // The flag is set before forwarding, so isRemoved already reads true while
                    // NotifyDeviceStateChanged handles this code.
                    isRemoved = true;
                    NotifyDeviceStateChanged(ERROR_DEVICE_REMOVED);
                    break;
                case ERROR_DISK_FULL:
                    NotifyDeviceStateChanged(ERROR_DISK_FULL); break;
                case ERROR_OLDDATE:
                    NotifyDeviceStateChanged(ERROR_OLDDATE); break;
                case ERROR_UNKNOWN:
                    NotifyDeviceStateChanged(ERROR_UNKNOWN); break;
                case ERROR_STREAM_STOPPED:
                    NotifyDeviceStateChanged(ERROR_STREAM_STOPPED); break;
                case ERROR_USER_ABORTED:
                    NotifyDeviceStateChanged(ERROR_USER_ABORTED); break;
                case ERROR_VIDEO_STREAM_STOPPED:
                    NotifyDeviceStateChanged(ERROR_VIDEO_STREAM_STOPPED); break;
                case ERROR_FRAME_TOO_MANY_DROPPED:
                    NotifyDeviceStateChanged(ERROR_FRAME_TOO_MANY_DROPPED); break;
                case CAMMODE_VTR:
                    NotifyDeviceStateChanged(CAMMODE_VTR); break;
                case CAMMODE_CAMERA:
                    NotifyDeviceStateChanged(CAMMODE_CAMERA); break;
                case TAPE_EXSIT:
                    NotifyDeviceStateChanged(TAPE_EXSIT); break;
                case TAPE_NOT_EXSIT:
                    NotifyDeviceStateChanged(TAPE_NOT_EXSIT); break;
                case TAPE_CLEANING:
                    NotifyDeviceStateChanged(TAPE_CLEANING); break;
                case CAPTURE_FILE_CREATE:
                    NotifyDeviceStateChanged(CAPTURE_FILE_CREATE); break;
                case AUTOSTATESTART:
                    NotifyDeviceStateChanged(AUTOSTATESTART); break;
                case POWER_PLAY:
                    NotifyDeviceStateChanged(POWER_PLAY); break;
                case POWER_CAPTURE:
                    NotifyDeviceStateChanged(POWER_CAPTURE); break;
                case POWER_CURRENT:
                    NotifyDeviceStateChanged(POWER_CURRENT); break;
                case POWER_PROGRAM:
                    NotifyDeviceStateChanged(POWER_PROGRAM); break;
                case STREAM_STOP:
                    NotifyDeviceStateChanged(STREAM_STOP); break;
                case COPUTER_RESUME:
                    NotifyDeviceStateChanged(COPUTER_RESUME); break;
                case VIDEO_SYSTEM_NTSC:
                    NotifyDeviceStateChanged(VIDEO_SYSTEM_NTSC); break;
                case VIDEO_SYSTEM_PAL:
                    NotifyDeviceStateChanged(VIDEO_SYSTEM_PAL); break;

            }
        }

        public void ScanTapeComplete(bool IsComplete)
        {
            NotifyScanTapeComplete(IsComplete);
        }

        public void PlaySiteChanged(string playsite)
        { }

        public void onCloseCaptureFileComplete(ImporterWrapper.CopyFileInfo info)
        {
            NotifyCloseCaptureFileComplete(info);
        }

        /// <summary>
        /// Only the fact that frames were dropped is kept; the DroppedFrames count itself is not
        /// stored.
        /// </summary>
        public void onNotifyDroppedFrames(UInt32 DroppedFrames)
        {
            this.isDroppedFrames = true;
        }

        /// <summary>
        /// Each split report sets the flag and adds one to splitCount, so three splits during a
        /// capture raise splitCount by 3 from its previous value.
        /// </summary>
        public void onNotifyCaptureSplit()
        {
            this.isCaptureSplit = true;
            this.splitCount++;
        }

        public void onNotifyFileCount(UInt32 fileCount)
        {
            NotifyFileCount(fileCount);
        }


        public void onNotifyCreateCaptureFile(string fileName)
        {
            NotifyCreateCaptureFile(fileName);
        }

        /// <summary>
        /// The capture progress timer is started by this callback rather than when capture is
        /// requested, so the elapsed time shown counts from the importer's own start notice.
        /// </summary>
        public void onNotifyCaptureStartTime()
        {
            capturingProgressTimer.Start();
        }

        public void OnNotifyStatus(UPDATEINFOTYPE type, ImporterWrapper.CopyFileInfo fileInfo, ERRORTYPE error)
        {
        }

        public void AuthoringAborted()
        {
            NotifyAuthoringAborted();
        }

        public void InitAuthoringCompleted()
        {
            // While capturing, burning or converting, initialisation is ignored, so a running job
            // is not disturbed by a drive-list refresh and auto mode is not restarted.
            if (currentPage == AutoModeCurrentPage.CAPTURING ||
                currentPage == AutoModeCurrentPage.DiskBurning ||
                currentPage == AutoModeCurrentPage.FileConvert)
            {
                return;
            }

            // The flag is set before fetching because DiskEject, DiskInsert, DeviceAdded and
            // DeviceRemoved refresh the list only once it is true. Until initialisation has
            // completed, drive events never trigger a fetch.
            this.isCanGetDriverList = true;
            GetDriverList();
        }

        public void AuthoringCompleted()
        {
            // A completion that arrives during an asynchronous media-information update belongs to
            // that update, not to a burn. The flag is cleared and eventHandle is signalled to
            // release the waiting thread, and the normal completion path is skipped.
            if (this.isUpdateMediaInformationAsync)
            {
                // The flag is cleared before Set, so the released waiter and any later disc event
                // no longer see an update in progress. DiskEject and DiskInsert return early only
                // while it is true.
                this.isUpdateMediaInformationAsync = false;
                eventHandle.Set();
            }
            else
            {
                AuthoringCompletedNotify();
            }
        }

        public void AuthoringFailed(AuthoringServerResult result)
        {
            // A failure while the authoring time is being estimated only ends the estimation,
            // without a failure notice. Because the flag is reset here, the next failure is
            // reported through NotifyAuthoringFailed.
            if (bEstimatingAuthoringTime == true)
            {
                bEstimatingAuthoringTime = false;
            }
            else
            {
                NotifyAuthoringFailed(result);
            }
        }

        public void WritingProgress(uint progress, uint remainTime, AuthoringProgressInfo progressInfo)
        {
            WritingProgressNotify(progress, remainTime, progressInfo);
        }

        public void GetDriverListFinish(ref ArrayList driverInfoList, ref AuthoringServerResult result)
        {
            // Unlike InitAuthoringCompleted, this guard does not include the capturing page, so a
            // list that arrives during capture still starts auto mode.
            if (currentPage == AutoModeCurrentPage.DiskBurning ||
                currentPage == AutoModeCurrentPage.FileConvert)
            {
                return;
            }

            // For BD output the drive query that set IsBDJGetDriveInfo is finished here, so
            // clearing the flag lets DiskEject, DiskInsert and UpdateDeviceInfo react to disc
            // events again.
            if (this.selectedMediaType == ExportType.BDJ
                || this.selectedMediaType == ExportType.BDAV
                || this.selectedMediaType == ExportType.BDMV)
            {
                this.IsBDJGetDriveInfo = false; ;
            }

            // The list is kept in driverList because SelectedDriverNotify later indexes it with
            // the driver index chosen by the user.
            driverList = driverInfoList;
            getDriverListResult = result;
            StartAutoMode(driverList, getDriverListResult);
        }

        public void DiskEject(sbyte driver)
        {
            // Any exception thrown in this method is swallowed, so the component raising the event
            // never sees a failure from this window.
            try
            {
                // Insert and eject events caused by the media-information update itself are
                // ignored until AuthoringCompleted clears this flag.
                if (this.isUpdateMediaInformationAsync)
                {
                    return;
                }

                // During a burn, an eject is ignored unless a re-burn was requested through
                // NotifyBrunDiscAgain. For BDJ output the authoring server is also destroyed
                // before returning.
                if (currentPage == AutoModeCurrentPage.DiskBurning
                    && !this.isBurnDiscAgain)
                {
                    if (selectedMediaType == ExportType.BDJ)
                    {
                        DestroyAuthoringServer();
                    }
                    return;
                }

                if (isShowedProFinish)
                {
                    return;
                }

                if (this.IsBDJGetDriveInfo)
                {
                    return;
                }

                // The drive change is recorded before the page, isCanGetDriverList and
                // isContinueAuthoring checks, so it is kept even when no refresh follows. The
                // sbyte is used as a character code; for example, driver 69 becomes 'E'.
                DiscToDiscUI.DestinationDriveChanged = true;
                changedDriver = (char)driver;

                if (currentPage == AutoModeCurrentPage.CAPTURING ||
                    currentPage == AutoModeCurrentPage.DiskBurning ||
                    currentPage == AutoModeCurrentPage.FileConvert)
                {
                    return;
                }

                if (!this.isCanGetDriverList)
                {
                    return;
                }

                if (this.isContinueAuthoring)
                {
                    return;
                }
                // The list is refreshed only when every guard above has passed;
                // GetDriverListFinish then receives the new list.
                GetDriverList();
            }
            catch
            {
            }
        }

        public void DiskInsert(sbyte driver)
        {
            try
            {
                // Same guard chain as DiskEject but without its burning branch. An insert during a
                // burn is still recorded as a drive change, and it is then stopped by the page
                // check below.
                if (this.isUpdateMediaInformationAsync)
                {
                    return;
                }

                if (isShowedProFinish)
                {
                    return;
                }

                if (this.IsBDJGetDriveInfo)
                {
                    return;
                }

                DiscToDiscUI.DestinationDriveChanged = true;
                changedDriver = (char)driver;
                if (currentPage == AutoModeCurrentPage.CAPTURING ||
                    currentPage == AutoModeCurrentPage.DiskBurning ||
                    currentPage == AutoModeCurrentPage.FileConvert)
                {
                    return;
                }

                if (!this.isCanGetDriverList)
                {
                    return;
                }

                if (this.isContinueAuthoring)
                {
                    return;
                }
                GetDriverList();
            }
            catch
            {
            }
        }

        public void FileConvertCompleted()
        {
            FileConvertCompletedNotify();
        }

        public void FileConvertFailed(fileConvertErrorCode errorCode)
        {
            NotifyFileConvertFailed(errorCode);
        }

        public void FileConvertNotifyProcess(uint ulProcess, uint ulRemainTime, uint ulCurIndex, uint ulTotalCount, bool bFailed, bool bUseTSUBAKI)
        {
            FileConvertProcess(ulProcess, ulRemainTime, ulCurIndex, ulTotalCount, bFailed, bUseTSUBAKI);
        }

        /// <summary>
        /// An import over the iLink connection starts only when iLink input is paired with BDJ
        /// on-the-fly output. For every other input and output pair, this readiness notice is
        /// ignored.
        /// </summary>
        public void BdjOnTheFlyRecordingReady()
        {
            if (inputType == ImportType.iLink
                && outputType == ExporterWrapper.discExportType.BDJ_ON_THE_FLY)
            {
                ILinkMediaImporting();
            }
        }

        public void HDFileOverSize()
        {
        }

        public void NotifyStopProgram(ExporterWrapper.stopProgram method)
        {
            // Exceptions thrown while forwarding the exporter's stop request are swallowed. The
            // importer's stop request is handled by the overload of the same name further down.
            try
            {
                NotifyAuthoringServerStopProgram(method);
            }
            catch
            {
            }
        }

        #endregion



        #region Authoring Callback
        // mult drive
        public void DeviceRemoved(sbyte driver)
        {
            // Unlike DiskEject and DiskInsert, this skips the media-update, finish-page and BD
            // drive-query checks, so a drive removal still refreshes the list during those states
            // when the page and flags allow it.
            try
            {
                DiscToDiscUI.DestinationDriveChanged = true;
                changedDriver = (char)driver;

                if (currentPage == AutoModeCurrentPage.CAPTURING ||
                    currentPage == AutoModeCurrentPage.DiskBurning ||
                    currentPage == AutoModeCurrentPage.FileConvert)
                {
                    return;
                }

                if (!this.isCanGetDriverList)
                {
                    return;
                }

                if (this.isContinueAuthoring)
                {
                    return;
                }
                GetDriverList();
            }
            catch
            {
            }
        }

        // mult drive
        public void DeviceAdded(sbyte driver)
        {
            try
            {
                // Same sequence as DeviceRemoved: record the drive, then refresh only outside the
                // capture, burn and convert pages, and only once initialisation is done and no
                // authoring is being continued.
                DiscToDiscUI.DestinationDriveChanged = true;
                changedDriver = (char)driver;

                if (currentPage == AutoModeCurrentPage.CAPTURING ||
                    currentPage == AutoModeCurrentPage.DiskBurning ||
                    currentPage == AutoModeCurrentPage.FileConvert)
                {
                    return;
                }

                if (!this.isCanGetDriverList)
                {
                    return;
                }

                if (this.isContinueAuthoring)
                {
                    return;
                }
                GetDriverList();
            }
            catch
            {
            }
        }

        public void NotifyBurningStarted()
        {
            this.isBurningStarted = true;
        }

        public void NotifyGetDriveInfo()
        {
            try
            {
                // Through the property setter this stays true only for BDJ, BDAV or BDMV output;
                // for any other type it stores false.
                this.IsBDJGetDriveInfo = true;
            }
            catch
            {
            }
        }

        public void NotifyConvertAgain(uint ulProgress)
        {
            NotiConvertAgain(ulProgress);
        }

        //mult drive
        public void SelectedDriverNotify(sbyte driverIndex)
        {
            try
            {
                // On the timecode-error page, choosing a drive forces the "initialise disc" option
                // and turns appending off.
                if (currentPage == AutoModeCurrentPage.TIMECODE_ERR)
                {
                    this.multDriveDiskFormatIdentifyPage.chkInitDisk.IsChecked = true;
                    isAppendDisk = false;
                }
                // isVirtualImageSizeSuited is set on every page except DV_MODE_COV_OFF, which
                // keeps its own value. It is one of the conditions for showing the wait-disk page
                // below.
                if (currentPage != AutoModeCurrentPage.DV_MODE_COV_OFF)
                {
                    isVirtualImageSizeSuited = true;
                }

                // Next is enabled before any checks. The MT_NONE and MS_NOMEDIA paths disable it
                // again, while the error-page paths leave it as set here.
                this.btnNext.IsEnabled = true;

                this.selectedDriverIndex = driverIndex;
                // Any exception in this method, such as one from indexing driverList or from the
                // drive calls, is swallowed by the catch at the end. Whatever fields and controls
                // were already changed keep their new values.
                this.selectedDriver = (char)((DriverInfoWrapper)driverList[selectedDriverIndex]).driver;

                if (inputType == ImportType.Disc || inputType == ImportType.HDD)
                {
                    // Only the drive letter is compared. For example, a source of "E:\" and
                    // selected drive 'E' match, and the user is sent to the error page because the
                    // same drive cannot be both source and writer. An empty sourceDriveName makes
                    // Substring throw, and the catch at the end absorbs that.
                    string discDriver = discImportInfo.sourceDriveName;
                    discDriver = discDriver.Substring(0, 1);
                    string writerDriver = this.selectedDriver.ToString();

                    if (writerDriver.Equals(discDriver))
                    {
                        if (currentPage != AutoModeCurrentPage.DISK_ERR) //第二次错误页面，不要再显示一遍错误页面（画面闪烁）
                        {
                            MultDriveDiskErrorStatus();
                        }
                        
                        return;
                    }
                }

                 if (this.selectedMediaType == ExportType.BDJ
                    || this.selectedMediaType == ExportType.BDAV
                    || this.selectedMediaType == ExportType.BDMV)
                {
                    // For BD output the drive-info timer is stopped and IsBDJGetDriveInfo is
                    // raised for the duration of the drive query. Disc events caused by the query
                    // are then ignored, and the timer restarts after the status reads.
                    this.getBDJDriveInfoTimer.Stop();
                    this.IsBDJGetDriveInfo = true;
                }

                this.selectDriveResult = this.authoringServerManager.SelectDrive((uint)selectedDriverIndex);
                this.selectDriveResult = UpdateMediaInformation();
                // Blocks the calling thread for one second between updating media information and
                // reading the media status and type.
                Thread.Sleep(1000);
                this.getMediaStatusResult = authoringServerManager.GetMediaStatus(ref mediaStatus, ref capability);
                this.getMediaTypeResult = this.authoringServerManager.GetMediaType(ref mediaType);

                if (this.selectedMediaType == ExportType.BDJ
                    || this.selectedMediaType == ExportType.BDAV
                    || this.selectedMediaType == ExportType.BDMV)
                {
                    this.getBDJDriveInfoTimer.Start();
                }    
                
                

                // With no media type reported, the wait-disk page is shown unless the
                // insert-confirm page is already up, which avoids reshowing it. Next is disabled
                // and focus moves to Abort.
                if (mediaType == MediaType.MT_NONE)
                {
                    if (currentPage != AutoModeCurrentPage.DISK_INS_CONFIRM)
                    {
                        MultDriveWaitDiskStatus();
                    }
                    this.btnNext.IsEnabled = false;
                    this.btnAbort.Focus();
                    return;
                }

                discError = DiskErrorCheck();
                if (discError == true)
                {
                    if (currentPage != AutoModeCurrentPage.DISK_ERR) //第二次错误页面，不要再显示一遍错误页面（画面闪烁）
                    {
                        MultDriveDiskErrorStatus();
                    }
                }
                else
                {
                    // Blank, appendable and incomplete discs can be written. A complete disc goes
                    // to the error page and returns.
                    if (mediaStatus == MediaStatus.MS_BLANK
                        || mediaStatus == MediaStatus.MS_APPENDABLE
                        || mediaStatus == MediaStatus.MS_COMPLETE
                        || mediaStatus == MediaStatus.MS_INCOMPLETE
                        || mediaStatus == MediaStatus.MS_COMPLETE)
                    {
                        if (mediaStatus == MediaStatus.MS_COMPLETE)
                        {
                            if (currentPage != AutoModeCurrentPage.DISK_ERR) //第二次错误页面，不要再显示一遍错误页面（画面闪烁）
                            {
                                MultDriveDiskErrorStatus();
                            }
                            return;
                        }
                        else
                        {
                            // The wait-disk page is reshown only for a fresh selection, not during
                            // a drive-list refresh. It is also not shown on the insert-confirm,
                            // add-or-format and timecode-error pages, which already handle the
                            // disc.
                            if (!isGetDriverList && isVirtualImageSizeSuited //!getDriverList是刷新光盘信息的时候，multDriveWaitDiskPage会符合原来的状态
                                && currentPage != AutoModeCurrentPage.DISK_INS_CONFIRM
                                && currentPage != AutoModeCurrentPage.SEL_ADD_OR_FORMAT
                                && currentPage != AutoModeCurrentPage.TIMECODE_ERR)
                            {
                                MultDriveWaitDiskStatus();
                            }
                        }
                    }
                    else if (mediaStatus == MediaStatus.MS_NOMEDIA)
                    {
                        // With no medium in the drive, the wait-disk page is shown and Next is
                        // disabled. For any status not handled above, nothing more happens and
                        // Next stays enabled.
                        if (currentPage != AutoModeCurrentPage.DISK_INS_CONFIRM)
                        {
                            MultDriveWaitDiskStatus();
                        }
                        this.btnNext.IsEnabled = false;
                        return;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region IAnalogCallback Members

        public void NotifyAnalogCaptureStart()
        {
            try
            {
                // The input, bit rate and output path are applied to the importer in this order
                // before QueryCanCapturing is asked whether a capture of capturingTime can run.
                this.analogImporter.SelectInput(inputIndex);
                this.analogImporter.SetCapturingQualityByBitRate(capturingQualityByBitRate);
                this.analogImporter.SetFilePath(this.sonyTempPath);
                ImporterWrapper.ErrorCode qucCaptureErrorCode = analogImporter.QueryCanCapturing(capturingTime);

                // A tuner held by a higher-priority user and a lost reservation each show their
                // own message. Any other non-success code aborts without a message.
                if (qucCaptureErrorCode != ErrorCode.SUCCESS)
                {
                    switch (qucCaptureErrorCode)
                    {
                        case ErrorCode.TUNER_BE_USED_BY_HIGHER_PRIORITY:
                            this.Activate();
                            OnimushaUICommon.MessageBox.Show(MessageBoxManager.IMP_MES_TUNER_USED, MessageBoxManager.MES_TITLE,
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                        case ErrorCode.RESERVE_TIME_IS_NOT_ENOUGH:
                        case ErrorCode.RESERVED_TIME_IS_OVER:
                            this.Activate();
                            OnimushaUICommon.MessageBox.Show(MessageBoxManager.IMP_MES_LOST_RESERVED, MessageBoxManager.MES_TITLE,
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                    }
                    // isExceptionClose is set before calling the Abort button's click handler
                    // directly with null arguments, so the abort runs exactly as if the user had
                    // pressed Abort.
                    isExceptionClose = true;
                    OnBtnAbortClick(null, null);
                    return;
                }

                // On success the flag is set to POWER_CURRENT before capturing starts, and the
                // importing status page is shown afterwards.
                this.analogImporter.SetFlags(ImporterWrapper.powerStatus.POWER_CURRENT);
                this.analogImporter.StartCapturing(capturingTime);
                MediaImportingStatus();
            }
            catch
            {
            }
        }

        public void NotifyBrunDiscAgain(bool brunDiscAgain)
        {
            // The request is stored as given. DiskEject reads it to decide whether an eject during
            // burning is ignored.
            if (brunDiscAgain)
            {
                isBurnDiscAgain = true;
            }
            else
            {
                isBurnDiscAgain = false;
            }
        }

        public void CapturingCompleted()
        {
            NotifyCompletedInfo();
        }

        public void WritingTickTime(uint tickTime)
        {
            NotifyCapturingTime(tickTime);
        }

        public void NotifyAnalogCapturingScheduled()
        {
            NotifyCapturingScheduledErrorInfo();
        }

        public void NotifyAnalogCapturingExistMceUIExe()
        {
            NotifyOtherCapturingProExisted();
        }

        public void NotifyAnalogCapturingDiskIsFull()
        {
            NotifyCapturingDiskIsFull();
        }

        public void NotifyCapturingFailed(int errorcode)
        {
            // Code 0 means another capture program holds the device, and code 1 is shown as error
            // 1. Any other code is ignored.
            switch (errorcode)
            {
                case 0:
                    NotifyOtherCapturingProExisted();
                    break;
                case 1:
                    NotifyErrorInfo(1);
                    break;
            }
        }

        public void NotifyCopyProtectChanged(bool bChange)
        {
            // The copy-protection info is shown whatever value bChange holds.
            ShowCopyProtectedInfo();
        }

        public void NotifyTunerReleased()
        {
            ShowTunerReleased();
        }

        public void NotifyStopProgram(ImporterWrapper.stopProgram method)
        {
            // stopCurrent and stopProgram map to the current-item and whole-program power updates.
            // Any other value is ignored.
            switch (method)
            {
                case ImporterWrapper.stopProgram.stopCurrent:

                    AnalogUpdatePowerCurrent();
                    break;
                case ImporterWrapper.stopProgram.stopProgram:
                    AnalogUpdatePowerProgram();
                    break;
            }
        }

        #endregion

        #region DiscEventObserver Members

        public void NotifyNASReadOnly()
        {
			
        }

        public void Update(ImporterWrapper.discEventCode eventCode, string fileName, string ThumbName, int currentNo, int TotalNum, int progress, int totalProgress, int remainTime, string desFileName, ImporterWrapper.CopyFileInfo copyFileInfo)
        {
            // Each disc-import event is dispatched by its code. Only the copy-progress and
            // import-next cases use the numeric arguments, and desFileName and copyFileInfo are
            // not used here.
            switch (eventCode)
            {
                case ImporterWrapper.discEventCode.DiscUpdateUICopyProgress:
                    NotifyDiscShowCopyInfo(fileName, ThumbName, currentNo, TotalNum, progress, totalProgress, remainTime);
                    break;
                case ImporterWrapper.discEventCode.DiscUpdateUICopyComplete:
                    NotifyDiscCopyCompleted();
                    break;
                case ImporterWrapper.discEventCode.DiscUpdateImportNext:
                    // For a BDJ disc, currentNo indexes contentList, and that entry's Title and
                    // Chapter are passed. For example, currentNo 2 imports the title and chapter
                    // stored at contentList[2].
                    if (discImportInfo.isBDJDisc)
                    {
                        BDJDataCollection.Content content = discImportInfo.contentList[currentNo];
                        discImporter.ImportNextFile((Int32)content.Title, (Int32)content.Chapter);
                    }
                    else
                    {
                        // For other discs the totals and index are passed straight through as
                        // TotalNum and currentNo.
                        discImporter.ImportNextFile(TotalNum, currentNo);
                    }
                    break;
                case ImporterWrapper.discEventCode.DiscUpdatePowerCurrent:
                    NotifyDiscPowerCurrent();
                    break;
                case ImporterWrapper.discEventCode.DiscUpdatePowerProgram:
                    NotifyDiscPowerProgram();
                    break;
                case ImporterWrapper.discEventCode.DiscUpdateDiskFull:
                    NotifyDiscDiskSpaceFull();
                    break;
                case ImporterWrapper.discEventCode.DiscUpdateCannotDelFile:
                    NotifyCannotDelImportingFile();
                    break;
                case ImporterWrapper.discEventCode.DiscUpdateCopyError:
                    NotifyDiskDoCopyError();
                    break;
            }
        }

        public void UpdateDeviceInfo(ImporterWrapper.deviceEvent devent, string drive, string driveWithLabel)
        {
            // Source-drive arrival and removal are ignored while a BD drive query is in progress,
            // for the same reason as in DiskEject and DiskInsert.
            if (IsBDJGetDriveInfo)
            {
                return;
            }

            switch (devent)
            {
                case ImporterWrapper.deviceEvent.deviceAdded:
                    NotifySourceDriveArrival(drive, driveWithLabel);
                    break;
                case ImporterWrapper.deviceEvent.deviceRemoved:
                    NotifyDiskDeleted(drive, driveWithLabel);
                    break;
            }
        }

        #endregion

        #region IDCFCallback methods

        public void OnNotifyStatus(ImporterWrapper.UPDATEINFOTYPE type, ImporterWrapper.ProgressInfo progressInfo)
        {
            // Only file-progress reports update the remaining time; percentage reports and all
            // other types are ignored by this overload.
            switch (type)
            {
                case UPDATEINFOTYPE.FILE_PROGRESSINFO: NotifyUpdateRemainedTime(progressInfo); break;
                case UPDATEINFOTYPE.PERCENTAGE: break;
                default: break;
            }
        }

        public void OnNotifyStatus(ImporterWrapper.UPDATEINFOTYPE type, ImporterWrapper.ProgressInTime percentage, ImporterWrapper.ERRORTYPE error)
        {
            switch (type)
            {
                case UPDATEINFOTYPE.FILE_PROGRESSINFO:
                    // Percentages are forwarded only with an OK error code, so a progress report
                    // carrying any error leaves the display unchanged.
                    if (error == ImporterWrapper.ERRORTYPE.OK)
                    {
                        NotifyDCFUpdatePercentage(percentage);
                    }
                    break;
            }
        }

        public void OnNotifyStatus(ImporterWrapper.UPDATEINFOTYPE type, ImporterWrapper.ERRORTYPE error)
        {
            // For file progress, COMPLETED finishes the copy, while EXCEPT_STOP_ERR and
            // RTIMPORT_FAILED cancel the import with that error. A media-insert report cancels
            // whatever error it carries.
            switch (type)
            {
                case UPDATEINFOTYPE.FILE_PROGRESSINFO:
                    if (error == ImporterWrapper.ERRORTYPE.COMPLETED)
                    {
                        NotifyDCFCopyFinished();
                    }
                    else if (error == ImporterWrapper.ERRORTYPE.EXCEPT_STOP_ERR)
                    {
                        //停止导入异常（磁盘满或磁盘移除异常等）；
                        NotifyDCFCancelImport(error);
                    }
                    else if (error == ImporterWrapper.ERRORTYPE.MOC_FILE_CHANGE_ERR)
                    {
                        // Returning here has the same effect as any unlisted error: the report is
                        // dropped without notice.
                        return;
                    }
                    else if (error == ImporterWrapper.ERRORTYPE.RTIMPORT_FAILED)
                    {
                        NotifyDCFCancelImport(error);
                    }
                    break;
                case UPDATEINFOTYPE.MEDIA_INSERT_INFO:
                    NotifyDCFCancelImport(error);
                    break;
            }
        }

        public void OnNotifyStatus(ImporterWrapper.UPDATEINFOTYPE type, string fileName, ImporterWrapper.ERRORTYPE error)
        {
            switch (type)
            {
                // In this overload, only media-insert reports act, cancelling the import with the
                // given error; fileName is not used.
                case UPDATEINFOTYPE.MEDIA_INSERT_INFO: NotifyDCFCancelImport(error); break;
                case UPDATEINFOTYPE.PERCENTAGE: break;
                default: break;
            }
        }

        public void OnNotifyStatus(ImporterWrapper.stopProgram status)
        {
            // Stopping the current item needs no action here; only a whole-program stop ends the
            // DCF importer.
            switch (status)
            {
                case ImporterWrapper.stopProgram.stopCurrent:
                    break;
                case ImporterWrapper.stopProgram.stopProgram:
                    NotifyDCFStopImporter(status);
                    break;
            }
        }

        #endregion

        #region Component Connector

        /// <summary>
        /// Set by InitializeComponent so that a second call does not load the XAML again.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/VCAutoMode;component/automodelprogressui.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Connect
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            // LoadComponent calls this once for each connection id in the compiled XAML, and each
            // id binds one element to its field or one event to its handler.
            switch (connectionId)
            {
                // Id 1 is the window itself, whose Loaded event is routed to OnLoaded.
                case 1:
                    ((AutoMode.AutoModelProgressUI)(target)).Loaded += new System.Windows.RoutedEventHandler(this.OnLoaded);
                    return;
                case 2:
                    this.LayoutRoot = ((System.Windows.Controls.Grid)(target));
                    return;
                case 3:
                    this.Very_Bottom = ((System.Windows.Controls.Grid)(target));
                    return;
                case 4:
                    this.borderHide = ((System.Windows.Controls.Border)(target));
                    return;
                case 5:
                    this.Dark_Line1 = ((System.Windows.Shapes.Rectangle)(target));
                    return;
                case 6:
                    // Abort clicks go to OnBtnAbortClick, the same handler that
                    // NotifyAnalogCaptureStart calls directly with null arguments when a capture
                    // cannot start.
                    this.btnAbort = ((System.Windows.Controls.Button)(target));
                    this.btnAbort.Click += new System.Windows.RoutedEventHandler(this.OnBtnAbortClick);
                    return;
                case 7:
                    this.btnNext = ((System.Windows.Controls.Button)(target));
                    this.btnNext.Click += new System.Windows.RoutedEventHandler(this.OnBtnNextClick);
                    return;
                case 8:
                    this.Right_Pane = ((System.Windows.Controls.Grid)(target));
                    return;
                case 9:
                    this.FrameConvert = ((System.Windows.Controls.Frame)(target));
                    return;
                case 10:
                    this.Left_Pane = ((System.Windows.Controls.Grid)(target));
                    return;
                case 11:
                    this.partline = ((System.Windows.Controls.Border)(target));
                    return;
                case 12:
                    // Steps 7 down to 1 each bind a grid, a start image, an end image and a text
                    // block, from txtStop down to txtDiskReady.
                    this.Grid7 = ((System.Windows.Controls.Grid)(target));
                    return;
                case 13:
                    this.imageStart7 = ((System.Windows.Controls.Image)(target));
                    return;
                case 14:
                    this.imageEnd7 = ((System.Windows.Controls.Image)(target));
                    return;
                case 15:
                    this.txtStop = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 16:
                    this.Grid6 = ((System.Windows.Controls.Grid)(target));
                    return;
                case 17:
                    this.imageStart6 = ((System.Windows.Controls.Image)(target));
                    return;
                case 18:
                    this.imageEnd6 = ((System.Windows.Controls.Image)(target));
                    return;
                case 19:
                    this.txtFinish = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 20:
                    this.Grid5 = ((System.Windows.Controls.Grid)(target));
                    return;
                case 21:
                    this.imageStart5 = ((System.Windows.Controls.Image)(target));
                    return;
                case 22:
                    this.imageEnd5 = ((System.Windows.Controls.Image)(target));
                    return;
                case 23:
                    this.txtDiskDone = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 24:
                    this.Grid4 = ((System.Windows.Controls.Grid)(target));
                    return;
                case 25:
                    this.imageStart4 = ((System.Windows.Controls.Image)(target));
                    return;
                case 26:
                    this.imageEnd4 = ((System.Windows.Controls.Image)(target));
                    return;
                case 27:
                    this.txtFileConvert = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 28:
                    this.Grid3 = ((System.Windows.Controls.Grid)(target));
                    return;
                case 29:
                    this.imageStart3 = ((System.Windows.Controls.Image)(target));
                    return;
                case 30:
                    this.imageEnd3 = ((System.Windows.Controls.Image)(target));
                    return;
                case 31:
                    this.txtImageInput = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 32:
                    this.Grid2 = ((System.Windows.Controls.Grid)(target));
                    return;
                case 33:
                    this.imageStart2 = ((System.Windows.Controls.Image)(target));
                    return;
                case 34:
                    this.imageEnd2 = ((System.Windows.Controls.Image)(target));
                    return;
                case 35:
                    this.txtInputReady = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 36:
                    this.Grid1 = ((System.Windows.Controls.Grid)(target));
                    return;
                case 37:
                    this.imageStart1 = ((System.Windows.Controls.Image)(target));
                    return;
                case 38:
                    this.imageEnd1 = ((System.Windows.Controls.Image)(target));
                    return;
                case 39:
                    this.txtDiskReady = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 40:
                    this.borderPlayerWindow = ((System.Windows.Controls.Border)(target));
                    return;
            }
            this._contentLoaded = true;
        }
        #endregion
    }
}
