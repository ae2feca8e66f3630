/*
 * Helpers for the auto-mode wizard window that work with the authoring server and with the source
 * and target drives. They check whether the inserted disc suits the chosen output format, estimate
 * free space and recordable time for the add-or-format page, validate captured iLink files, start
 * on-the-fly burning from an HDD camera, and shut the server down. Most state lives in fields of
 * the partial class, such as media status and type, space figures, durations and flags: one helper
 * writes a field and a later one reads it. Several entry points start a thread and Join it at
 * once, so the caller blocks and gets the results through those fields; only
 * DoIlinkCaptureSuccessed leaves its thread running and signals completion through
 * capturingFinishedEWH. Most failures are swallowed, which leaves fields unchanged or gives false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Collections;
using System.Threading;
using System.IO;
using OnimushaUICommon;
using FolderSelector;
using ExporterWrapper;
using ImporterWrapper;
using DiscDetailSettingDLL;

namespace AutoMode
{
    /// <summary>
    /// AutoModelProgressUI.xaml の相互作用ロジック
    /// </summary>
    public partial class AutoModelProgressUI : Window, ILinkCallbackRef, IAnalogCallbackRef,
                                       IManagerCallback, IPageExchangeCallback, DiscEventObserverRef,
                                       IDeviceObserverRef, IDCFCallback
    {
        /// <summary>
        /// Removes the authoring server's temporary files for the export kind that the current
        /// conversion job used, by mapping fileConvertWorkType to the matching discExportType.
        /// </summary>
        private void DeleteTempFile()
        {
            switch (fileConvertWorkType)
            {
                // FCT_TS_EXPORT_DVD and DVD_VIDEO_REENCODE both clear the DVD temp set, and
                // FCT_PS_EXPORT_BDAV clears the BDJ_ON_THE_FLY set rather than BDAV; any job type
                // not listed deletes nothing.
                case fileConvertType.FCT_TS_EXPORT_DVD:
                    authoringServerManager.DeleteTempFile(ExporterWrapper.discExportType.DVD);
                    break;
                case fileConvertType.DVD_VIDEO_REENCODE:
                    authoringServerManager.DeleteTempFile(ExporterWrapper.discExportType.DVD);
                    break;
                case fileConvertType.FCT_TS_EXPORT_DVDRW:
                    authoringServerManager.DeleteTempFile(ExporterWrapper.discExportType.DVD_RW);
                    break;
                case fileConvertType.FCT_TS_EXPORT_AVCHD:
                    authoringServerManager.DeleteTempFile(ExporterWrapper.discExportType.AVCHD);
                    break;
                case fileConvertType.DVD_VIDEO_ANALOG:
                    authoringServerManager.DeleteTempFile(ExporterWrapper.discExportType.DVD_VIDEO_ANALOG);
                    break;
                case fileConvertType.FCT_TS_EXPORT_BDAV:
                    authoringServerManager.DeleteTempFile(ExporterWrapper.discExportType.BDAV);
                    break;
                case fileConvertType.FCT_TS_EXPORT_BDMV:
                    authoringServerManager.DeleteTempFile(ExporterWrapper.discExportType.BDMV);
                    break;
                case fileConvertType.FCT_PS_EXPORT_BDAV:
                    authoringServerManager.DeleteTempFile(ExporterWrapper.discExportType.BDJ_ON_THE_FLY);
                    break;
                case fileConvertType.DVD_VIDEO_ONTHEFLY:
                    authoringServerManager.DeleteTempFile(ExporterWrapper.discExportType.DVD_VIDEO_ONTHEFLY);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the user's choice between formatting and appending. It records that choice in
        /// isAppendDisk, then either only toggles the Next button or recomputes the space and time
        /// figures shown on the add-or-format page.
        /// </summary>
        private void SetDiskInitStatus(object sender, DiskInitEventArgs e)
        {
            // On these two pages there is no size text to update, so the handler only gates the
            // Next button.
            bool isFormatOnlyPage = currentPage == AutoModeCurrentPage.TOP_SCR
                                 || currentPage == AutoModeCurrentPage.TIMECODE_ERR;

            if (e.isDiskInit)
            {
                // isAppendDisk is assigned before the early return, so the choice is recorded
                // whichever page is showing.
                isAppendDisk = false;
                if (isFormatOnlyPage)
                {
                    btnNext.IsEnabled = true;
                    return;
                }
                // Formatting makes the whole disc available, so the figures come from the total
                // capacity rather than from the free space.
                mediaVisiableSpaceGB = DiskInfoManager.DiskSpaceFormatGBForUI((double)mediaTotalSpace);
                appendableDuration = SizeConvertDuration(mediaTotalSpace, 12);
                appendableDuration /= sixty;
                ShowAppendSize(StringLoaderManager.DISK_FORMAT_SIZE_ABILITY, StringLoaderManager.DISK_FORMAT_SIZE_ABILITY_FOR_HDD);
            }
            else
            {
                isAppendDisk = true;
                if (isFormatOnlyPage)
                {
                    btnNext.IsEnabled = false;
                    return;
                }
                // Appending can use only the space that is still free (total minus used), which
                // EstimateDiskSpaceForAppend stores in mediaVisiableSpace.
                mediaVisiableSpaceGB = DiskInfoManager.DiskSpaceFormatGBForUI(mediaVisiableSpace);
                appendableDuration = SizeConvertDuration(mediaVisiableSpace, 12);
                appendableDuration /= sixty;
                ShowAppendSize(StringLoaderManager.DISK_ADD_SIZE_ABILITY, StringLoaderManager.DISK_ADD_SIZE_ABILITY_FOR_HDD);
            }
        }

        /// <summary>
        /// Formats the size text with whichever format string suits the input type and writes it
        /// into the add-or-format page that is current.
        /// </summary>
        private void ShowAppendSize(string tapeFormat, string hddFormat)
        {
            string sizeText;
            // Tape sources (Analog and iLink) show the size and the recordable duration. Every
            // other source shows only the size, so its format string takes a single argument.
            if (inputType == OnimushaUICommon.ImportType.Analog || inputType == OnimushaUICommon.ImportType.iLink)
            {
                sizeText = string.Format(tapeFormat, mediaVisiableSpaceGB.ToString(), appendableDuration.ToString());
            }
            else
            {
                sizeText = string.Format(hddFormat, mediaVisiableSpaceGB.ToString());
            }

            // If the current page is neither add-or-format page, the text is built but shown
            // nowhere.
            if (currentPage == AutoModeCurrentPage.SINGLE_SEL_ADD_OR_FORMAT)
            {
                singleDriveSelectAddOrFormatPage.txtAppendSize.Text = sizeText;
            }
            else if (currentPage == AutoModeCurrentPage.SEL_ADD_OR_FORMAT)
            {
                multDriveSelectAddOrFormatPage.txtAppendSize.Text = sizeText;
            }
        }

        /// <summary>
        /// Asks the server for the capacity and used space of the disc and derives the free space.
        /// For example, a total of 25 and a used figure of 5 give 20, in whatever units the server
        /// returns. It then derives the display size and the appendable duration from that figure.
        /// </summary>
        private void EstimateDiskSpaceForAppend()
        {
            try
            {
                authoringServerManager.GetMediaMaxCapacity(ref mediaTotalSpace);
                authoringServerManager.GetMediaUsedSpace(ref mediaUsedSpace);
                mediaVisiableSpace = mediaTotalSpace - mediaUsedSpace;
                mediaVisiableSpaceGB = DiskInfoManager.DiskSpaceFormatGBForUI(mediaVisiableSpace);
                appendableDuration = SizeConvertDuration(mediaVisiableSpace, 12);
                // Any server error is swallowed, so the fields keep the values they had before the
                // failing call.
                appendableDuration /= sixty;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resets the attributes of the captured files in the temporary folder to Normal, which
        /// clears flags such as read-only and hidden. Only files directly inside each folder are
        /// touched, because GetFiles is not recursive.
        /// </summary>
        private void SetFileAttributesToNormal()
        {
            try
            {
                DirectoryInfo videoDirectory = null;
                DirectoryInfo photoDirectory = null;
                if (Directory.Exists(sonyTempPath))
                {
                    // Tape captures sit directly in sonyTempPath. Disc, HDD and HDVFile imports
                    // are split into VIDEO and PHOTO subfolders, and each subfolder is used only
                    // if it exists.
                    switch (inputType)
                    {
                        case OnimushaUICommon.ImportType.iLink:
                        case OnimushaUICommon.ImportType.Analog:
                            videoDirectory = new DirectoryInfo(sonyTempPath);
                            break;
                        case OnimushaUICommon.ImportType.Disc:
                        case OnimushaUICommon.ImportType.HDD:
                        case OnimushaUICommon.ImportType.HDVFile:
                            if (Directory.Exists(sonyTempPath + VIDEO))
                            {
                                videoDirectory = new DirectoryInfo(sonyTempPath + VIDEO);
                            }
                            if (Directory.Exists(sonyTempPath + PHOTO))
                            {
                                photoDirectory = new DirectoryInfo(sonyTempPath + PHOTO);
                            }
                            break;
                        default:
                            break;
                    }
                }

                // An exception on any single file ends the whole pass silently, so the files after
                // it keep their old attributes.
                if (videoDirectory != null && videoDirectory.Exists)
                {
                    foreach (FileInfo file in videoDirectory.GetFiles())
                    {
                        file.Attributes = FileAttributes.Normal;
                    }
                }
                if (photoDirectory != null && photoDirectory.Exists)
                {
                    foreach (FileInfo file in photoDirectory.GetFiles())
                    {
                        file.Attributes = FileAttributes.Normal;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Decides whether the iLink capture has enough usable footage. On-the-fly BDJ output with
        /// a device reporting capability 50 passes at once; non-iLink input passes, and so does a
        /// device reporting 66.
        /// </summary>
        private bool JudgeIlinkFileTolDurValidity()
        {
            uint deviceCapabilities = 0;
            try
            {
                if (outputType == ExporterWrapper.discExportType.BDJ_ON_THE_FLY && AuthoringServerManager.IsOnTheFly()
                    && iLinkImporterWrapper != null && iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50)
                {
                    return true;
                }
                // This call runs even when iLinkImporterWrapper is null; the exception it raises
                // then reaches the catch, and the method returns false.
                deviceCapabilities = iLinkImporterWrapper.GetVideoDeviceCapabilities();
                if (inputType != OnimushaUICommon.ImportType.iLink)
                {
                    return true;
                }
                if (deviceCapabilities == 66)
                {
                    return true;
                }
                // Integer form of "effective duration is at least nine tenths of the total", which
                // avoids division. With a total of 1000, an effective 900 gives 9000 >= 9000 and
                // passes, while 899 gives 8990 and fails.
                return iLinkEffFileDuration * 10 >= iLinkAllFileDuration * 9;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the file length in bytes, or 0 when the file is missing or cannot be read. A
        /// caller therefore sees a missing file as an empty one.
        /// </summary>
        private ulong GetFileSize(string filePath)
        {
            try
            {
                return (ulong)new FileInfo(filePath).Length;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Runs the estimate on a background thread and joins it at once, so the caller blocks
        /// until fileBrunTime has been filled in.
        /// </summary>
        private void EstimateVirtualAuthoringTimeThreadFun()
        {
            try
            {
                Thread estimateThread = new Thread(new ThreadStart(EstimateVirtualAuthoringTime));
                estimateThread.IsBackground = true;
                estimateThread.Start();
                estimateThread.Join();
            }
            catch
            {
            }
        }

        private void EstimateVirtualAuthoringTime()
        {
            try
            {
                // bEstimatingAuthoringTime is raised only for the DVD output kinds and is never
                // cleared here. The server call below runs for every output type.
                if (outputType == ExporterWrapper.discExportType.DVD
                    || outputType == ExporterWrapper.discExportType.DVD_VIDEO_WIDE
                    || outputType == ExporterWrapper.discExportType.DVD_VIDEO_ANALOG)
                {
                    bEstimatingAuthoringTime = true;
                }
                authoringServerManager.EstimateVirtualAuthoringTime(estimateType, ref fileBrunTime);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts burning straight from the HDD camera contents. The isShowedFileConvertCompleted
        /// flag lets the start happen only once, even when several importer events trigger it.
        /// </summary>
        private void StartOnTheFlyForHddCam()
        {
            try
            {
                if (isShowedFileConvertCompleted)
                {
                    return;
                }
                if (discImporter != null)
                {
                    // Detaching first stops the disc importer from sending further events into
                    // this window while the burn is being set up.
                    discImporter.DetacheObserver(this);
                }
                isShowedFileConvertCompleted = true;
                DiskBurningStatus();

                // The drive is checked again just before the start, because the disc may have
                // changed since the earlier pages. A mismatch closes the wizard as an error.
                if (!DiskBurningStatusDriverCheck(selectedDriverIndex))
                {
                    CloseOnBurnStartError(System.Windows.MessageBoxImage.Exclamation);
                    return;
                }

                // Category, menu and disc info are pushed to the server before the content lists,
                // and StartDVDRecord comes last, once everything it uses has been set.
                authoringServerManager.SetCategoryID(categoryID);
                authoringServerManager.SetMenuInfo(menuInfoAutoMode);
                SetDiscInfoForWrapper();

                ArrayList videoContentList = new ArrayList();
                ArrayList stillContentList = new ArrayList();
                GetHddCamContentList(ref videoContentList, ref stillContentList);
                authoringServerManager.SetHddVideoContentList(videoContentList);
                authoringServerManager.SetStillData(stillContentList);
                authoringServerManager.StartDVDRecord(outputType);
            }
            catch
            {
                // The started flag is already set, so a failed server call closes the wizard as an
                // error, as a drive mismatch does, instead of leaving the burn unstarted.
                CloseOnBurnStartError(System.Windows.MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Closes the wizard as an error when the burn cannot start: the unknown-error message,
        /// the temp files removed and the cancelled state with the exception flag set.
        /// </summary>
        private void CloseOnBurnStartError(System.Windows.MessageBoxImage image)
        {
            // Brings the wizard to the front so the error box appears over it.
            Activate();
            OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_UKNOWN_ERROR_OCCUR, MessageBoxManager.MES_TITLE,
                System.Windows.MessageBoxButton.OK, image);
            // isExceptionClose is set before AutoModeCancelStatus runs, so the cancel path already
            // sees that this close comes from an error.
            DeleteTempFile();
            isExceptionClose = true;
            AutoModeCancelStatus();
        }

        /// <summary>
        /// Called once an iLink capture has finished. It starts the file validity check on a
        /// background thread and does not wait for it. Callers wait on capturingFinishedEWH, which
        /// the check resets at its start and sets when it finishes.
        /// </summary>
        private void DoIlinkCaptureSuccessed()
        {
            try
            {
                Thread checkThread = new Thread(new ThreadStart(CheckIlinkFileValidity));
                checkThread.IsBackground = true;
                checkThread.Start();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Inspects each captured iLink file and sorts its duration into effective or short totals,
        /// fills iLinkEffFileList, and raises flags for small files, material errors or too much
        /// short footage. The mutex keeps two checks from updating these shared totals at the same
        /// time.
        /// </summary>
        private void CheckIlinkFileValidity()
        {
            try
            {
                mutex.WaitOne();
                capturingFinishedEWH.Reset();
                // In the on-the-fly BDJ case with capability 50 nothing is inspected. The finally
                // block still sets the event and releases the mutex.
                if (outputType == ExporterWrapper.discExportType.BDJ_ON_THE_FLY && AuthoringServerManager.IsOnTheFly()
                    && iLinkImporterWrapper != null && iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50)
                {
                    return;
                }

                for (int index = 0; index < iLinkAllFileList.Count; index++)
                {
                    string fileName = iLinkAllFileList[index].ToString();
                    // For DVD_VR output, any file under 2097152 bytes marks the capture as having
                    // a small file; a file that cannot be read counts too, since its size comes
                    // back as 0.
                    if (selectedMediaType == OnimushaUICommon.ExportType.DVD_VR && GetFileSize(fileName) < 2097152)
                    {
                        hasIlinkSmallFile = true;
                    }

                    // videoInfo is a shared field that is refilled for every file. cutInfo gets a
                    // fresh list each time, so cut data from one file does not carry over to the
                    // next.
                    videoInfo.fileName = fileName;
                    videoInfo.cutInfo = new ArrayList();
                    materialAddFileError addResult = materialAccessorWrapper.GetVideoInfo(ref videoInfo);
                    // A file the accessor rejects as too short adds a fixed 500 to the short total
                    // and is left out of the effective list.
                    if (addResult == materialAddFileError.MA_ERROR_SHORT_DURATION)
                    {
                        iLinkShortFileDuration += 500;
                        continue;
                    }
                    if (addResult != materialAddFileError.MA_ERROR_NONE)
                    {
                        // Any other accessor error stops the scan. The short-footage rate below is
                        // then not computed, and isShortFileDuration keeps its earlier value.
                        isMaterialAddFileError = true;
                        return;
                    }

                    if (videoInfo.duration < MIN_VIDEO_VALID_DURATION)
                    {
                        iLinkShortFileDuration += videoInfo.duration;
                    }
                    else
                    {
                        iLinkEffFileDuration += videoInfo.duration;
                        iLinkEffFileList.Add(fileName);
                    }
                }

                // Percentage of footage that is short, using integer division. With a short total
                // of 150 and an overall total of 1000 it gives 15, which sets the flag; 99 of 1000
                // gives 9, which does not. A zero total counts as 100.
                int shortFileRate = (iLinkAllFileDuration == 0)
                    ? 100
                    : (int)(iLinkShortFileDuration * 100 / iLinkAllFileDuration);
                if (shortFileRate >= 10)
                {
                    isShortFileDuration = true;
                }
            }
            catch
            {
            }
            finally
            {
                // Set comes before ReleaseMutex, so a waiter released by the event can rely on the
                // totals being final.
                capturingFinishedEWH.Set();
                mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Worker body for UpdateMediaInformation. It stores the server's result in
        /// updateMediaInforResult, or ResultErrorUnknown if the call throws.
        /// </summary>
        private void UpdateMediaInformationThread()
        {
            try
            {
                updateMediaInforResult = authoringServerManager.UpdateMediaInformation(MAX_TIME_UPDATE_MEDIA_INFORMATION);
            }
            catch
            {
                updateMediaInforResult = AuthoringServerResult.ResultErrorUnknown;
            }
        }

        /// <summary>
        /// Runs the media-information update on a separate thread, joins it, and returns the result
        /// that the thread stored in the shared field. The call is therefore synchronous for the
        /// caller.
        /// </summary>
        public AuthoringServerResult UpdateMediaInformation()
        {
            try
            {
                Thread updateThread = new Thread(new ThreadStart(UpdateMediaInformationThread));
                updateThread.IsBackground = true;
                updateThread.Priority = ThreadPriority.Normal;
                updateThread.Start();
                updateThread.Join();
            }
            catch
            {
                updateMediaInforResult = AuthoringServerResult.ResultErrorUnknown;
            }
            return updateMediaInforResult;
        }

        /// <summary>
        /// Blocks until DetectDiscEjectThread finishes, which means the drive has stopped reporting
        /// ready or the wait has run out, and then the authoring server has been destroyed.
        /// </summary>
        public void StartDetectDiscEject()
        {
            Thread detectThread = new Thread(new ThreadStart(DetectDiscEjectThread));
            detectThread.IsBackground = true;
            detectThread.Priority = ThreadPriority.Normal;
            detectThread.Start();
            detectThread.Join();
        }

        /// <summary>
        /// Polls the target drive once a second while it still reports ready. After 11 polls, about
        /// 11 seconds, it stops waiting. After one more second it destroys the server whether or
        /// not the disc has left.
        /// </summary>
        private void DetectDiscEjectThread()
        {
            try
            {
                DriveInfo drive = new DriveInfo(selectedDriver.ToString());
                int waitCount = 0;
                while (drive.IsReady)
                {
                    waitCount++;
                    Thread.Sleep(1000);
                    if (waitCount > 10)
                    {
                        break;
                    }
                }
                Thread.Sleep(1000);
                DestroyAuthoringServer();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks that the disc in the target drive suits the selected output format, using fresh
        /// media status and type from the server. It returns false for an empty drive, a wrong disc
        /// type or any exception.
        /// </summary>
        private bool DiskBurningStatusDriverCheck(SByte driverIndex)
        {
            bool isValidMedia = false;
            try
            {
                // For the Blu-ray formats the drive-info timer is paused while the drive is
                // queried, and IsBDJGetDriveInfo is raised. The timer restarts once the three
                // queries return.
                bool pauseDriveInfoTimer = selectedMediaType == OnimushaUICommon.ExportType.BDJ
                                        || selectedMediaType == OnimushaUICommon.ExportType.BDMV
                                        || selectedMediaType == OnimushaUICommon.ExportType.BDAV;
                if (pauseDriveInfoTimer)
                {
                    getBDJDriveInfoTimer.Stop();
                    IsBDJGetDriveInfo = true;
                }
                selectDriveResult = UpdateMediaInformation();
                getMediaStatusResult = authoringServerManager.GetMediaStatus(ref mediaStatus, ref capability);
                getMediaTypeResult = authoringServerManager.GetMediaType(ref mediaType);
                if (pauseDriveInfoTimer)
                {
                    getBDJDriveInfoTimer.Start();
                }

                if (mediaType == MediaType.MT_NONE)
                {
                    return false;
                }

                bool isBlank = mediaStatus == MediaStatus.MS_BLANK;
                bool isBluRay = mediaType == MediaType.MT_BDRE || mediaType == MediaType.MT_BDR;

                switch (selectedMediaType)
                {
                    case OnimushaUICommon.ExportType.DVD_VIDEO:
                        // DVD_VIDEO accepts rewritable DVD-RW or DVD+RW in any state. DVD-R and
                        // DVD+R pass only when blank, so a used DVD-R returns false.
                        if (!(mediaType == MediaType.MT_DVDRW || mediaType == MediaType.MT_DVDPLUSRW
                              || (mediaType == MediaType.MT_DVDR && isBlank)
                              || (mediaType == MediaType.MT_DVDPLUSR && isBlank)))
                        {
                            return false;
                        }
                        isValidMedia = true;
                        break;

                    case OnimushaUICommon.ExportType.DVD_VR:
                        if (mediaType != MediaType.MT_DVDRW && mediaType != MediaType.MT_DVDRAM)
                        {
                            return false;
                        }
                        isValidMedia = true;
                        break;

                    case OnimushaUICommon.ExportType.BDAV:
                        if (!isBluRay)
                        {
                            return false;
                        }
                        // When appending to BDAV, the disc must already hold the BDAV folder. When
                        // writing fresh BDAV, a BD-RE passes in any state and a BD-R only when
                        // blank.
                        if (isAppendDisk)
                        {
                            if (!new DirectoryInfo(selectedDriver + FOLDER_BDAV).Exists)
                            {
                                return false;
                            }
                        }
                        else if (mediaType != MediaType.MT_BDRE && !isBlank)
                        {
                            return false;
                        }
                        isValidMedia = true;
                        break;

                    case OnimushaUICommon.ExportType.BDMV:
                        if (!(mediaType == MediaType.MT_BDRE || (mediaType == MediaType.MT_BDR && isBlank)))
                        {
                            return false;
                        }
                        isValidMedia = true;
                        break;

                    case OnimushaUICommon.ExportType.BDJ:
                        if (!isBluRay)
                        {
                            return false;
                        }
                        if (isAppendDisk)
                        {
                            // Appending BDJ is allowed when the server reports that BD Java can be
                            // appended or when the disc is appendable or incomplete.
                            if (!(authoringServerManager.IsCanAppendBdJava()
                                  || mediaStatus == MediaStatus.MS_APPENDABLE
                                  || mediaStatus == MediaStatus.MS_INCOMPLETE))
                            {
                                return false;
                            }
                        }
                        else if (mediaType != MediaType.MT_BDRE && !isBlank)
                        {
                            return false;
                        }
                        isValidMedia = true;
                        break;
                }

                // For rewritable media a disc that got this far passes outright. For other media
                // the result is isValidMedia only when isRewritableDisk is set. An output type
                // that matches no case above keeps isValidMedia false, but it still passes when
                // isRewritableDisk is not set.
                bool isRewritableMedia = mediaType == MediaType.MT_DVDRW || mediaType == MediaType.MT_DVDPLUSRW
                                      || mediaType == MediaType.MT_DVDRAM || mediaType == MediaType.MT_BDRE;
                if (isRewritableMedia)
                {
                    return true;
                }
                if (isRewritableDisk)
                {
                    return isValidMedia;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Destroys the authoring server at most once. The work runs on a foreground thread that is
        /// joined, so it finishes before the caller continues, and the process cannot end while it
        /// runs.
        /// </summary>
        private void DestroyAuthoringServer()
        {
            try
            {
                if (isDestroyAuthoring)
                {
                    return;
                }
                Thread destroyThread = new Thread(new ThreadStart(DestroyAuthoringServerThreadFun));
                destroyThread.IsBackground = false;
                destroyThread.Priority = ThreadPriority.Normal;
                destroyThread.Start();
                destroyThread.Join();
            }
            catch
            {
            }
        }

        private void DestroyAuthoringServerThreadFun()
        {
            try
            {
                // The guard flag is raised first, so a later DestroyAuthoringServer returns at
                // once even if the steps below throw.
                isDestroyAuthoring = true;
                // Watching and notifications are stopped before Destroy, so no server callbacks
                // reach this window during teardown. For BDJ the method waits 2000 ms before
                // destroying.
                authoringServerManager.StopDiscWatcher();
                authoringServerManager.DetachNotify(this);
                if (selectedMediaType == OnimushaUICommon.ExportType.BDJ)
                {
                    Thread.Sleep(2000);
                }
                authoringServerManager.Destroy();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true only if the server reports that it has been initialized and at least one
        /// process with the expected name is running. The BDJ output type looks for a different
        /// server process name.
        /// </summary>
        private bool AuthoringServerExist()
        {
            try
            {
                string processName = (selectedMediaType == OnimushaUICommon.ExportType.BDJ)
                    ? BDJAUTHORINGSERVER_PROCESS_NAME
                    : AUTHORINGSERVER_PROCESS_NAME;
                System.Diagnostics.Process[] serverProcesses = System.Diagnostics.Process.GetProcessesByName(processName);
                // The status is also kept in authoringServerInitResult for later callers, even
                // when the process check fails.
                authoringServerInitResult = authoringServerManager.CheckAuthoringServerStatus();
                return authoringServerInitResult != AuthoringServerResult.ResultErrorNotInitialized && serverProcesses.Length != 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Blocks the caller until JudgeDiscStatusThreadFun has finished waiting for the source
        /// drive.
        /// </summary>
        public void JudgeDiscStatus()
        {
            Thread judgeThread = new Thread(new ThreadStart(JudgeDiscStatusThreadFun));
            judgeThread.IsBackground = true;
            judgeThread.Priority = ThreadPriority.Normal;
            judgeThread.Start();
            judgeThread.Join();
        }

        /// <summary>
        /// Polls the source drive every 500 ms until it reports ready, giving up after 11 polls
        /// (about 5.5 seconds). It then pauses one more second, whether or not the drive became
        /// ready.
        /// </summary>
        private void JudgeDiscStatusThreadFun()
        {
            try
            {
                DriveInfo sourceDrive = new DriveInfo(discImportInfo.sourceDriveName);
                int waitCount = 0;
                while (!sourceDrive.IsReady)
                {
                    waitCount++;
                    Thread.Sleep(500);
                    if (waitCount > 10)
                    {
                        break;
                    }
                }
                Thread.Sleep(1000);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks that the disc can hold as many programs as there are videos to import. Only
        /// DVD_VR and BDAV are limited this way, so every other format passes.
        /// </summary>
        private bool CheckVideoContentsOfDisc()
        {
            if (selectedMediaType != OnimushaUICommon.ExportType.DVD_VR && selectedMediaType != OnimushaUICommon.ExportType.BDAV)
            {
                return true;
            }
            try
            {
                if (isAppendDisk)
                {
                    if (selectedMediaType == OnimushaUICommon.ExportType.BDAV)
                    {
                        RefreshNumberOfPrograms(DvdWritingMode.WritingModeBdBdav);
                    }
                    if (selectedMediaType == OnimushaUICommon.ExportType.DVD_VR)
                    {
                        RefreshNumberOfPrograms(DvdWritingMode.WritingModeDvdDashVr);
                    }
                    // When appending, the count left on the disc is refreshed first. For example,
                    // 3 remaining slots with 4 videos to import gives false.
                    return videoNumRest >= GetImportVideoCount();
                }
                if (selectedMediaType == OnimushaUICommon.ExportType.BDAV)
                {
                    return GetImportVideoCount() <= MAX_VIDEO_CONTENTS_BDAV;
                }
                return GetImportVideoCount() <= MAX_VIDEO_CONTENTS_DVDVR;
            }
            catch
            {
                // Setting eventHandle on failure releases any thread that is still waiting on the
                // media update.
                eventHandle.Set();
                return false;
            }
        }

        /// <summary>
        /// Runs an asynchronous media update for the given writing mode and blocks until
        /// eventHandle is set, then reads the existing and remaining program counts.
        /// </summary>
        private void RefreshNumberOfPrograms(DvdWritingMode writingMode)
        {
            isUpdateMediaInformationAsync = true;
            getBDJDriveInfoTimer?.Stop();
            IsBDJGetDriveInfo = true;
            // The event is reset before the update starts, so a signal left from an earlier update
            // cannot end the wait before this update has finished.
            eventHandle.Reset();
            authoringServerManager.UpdateMediaInformationAsync(writingMode);
            eventHandle.WaitOne();
            getBDJDriveInfoTimer?.Start();
            authoringServerManager.GetNumberOfPrograms(ref videoNumExist, ref videoNumRest);
        }

        /// <summary>
        /// HDD, HDVFile and Disc imports are counted from the import list. Every other input, such
        /// as a tape capture, is counted from videoFileInfoList.
        /// </summary>
        private int GetImportVideoCount()
        {
            if (inputType == OnimushaUICommon.ImportType.HDD
                || inputType == OnimushaUICommon.ImportType.HDVFile
                || inputType == OnimushaUICommon.ImportType.Disc)
            {
                return discImportInfo.importList.Count;
            }
            return videoFileInfoList.Length;
        }

        /// <summary>
        /// Blocks the caller until the media information is updated and videoNumExist and
        /// videoNumRest are filled in.
        /// </summary>
        public void GetNumberOfProgramsOfThread()
        {
            Thread programsThread = new Thread(new ThreadStart(GetNumberOfProgramsThreadFun));
            programsThread.IsBackground = true;
            programsThread.Priority = ThreadPriority.Normal;
            programsThread.Start();
            programsThread.Join();
        }

        private void GetNumberOfProgramsThreadFun()
        {
            try
            {
                UpdateMediaInformation();
                authoringServerManager.GetNumberOfPrograms(ref videoNumExist, ref videoNumRest);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stores the disc importer only if none is stored yet. Later calls return false and leave
        /// the field as it is, and this file never clears it; StartOnTheFlyForHddCam only detaches
        /// the observer.
        /// </summary>
        public bool SetImporter(IDiscImporterWrapper importer)
        {
            if (discImporter != null)
            {
                return false;
            }
            discImporter = importer;
            return true;
        }
    }
}
