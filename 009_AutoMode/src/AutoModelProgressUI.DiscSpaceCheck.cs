/*
 * Decides what to do with the disc in the chosen drive. It checks for disc errors, branches on
 * media status, and for a blank disc estimates whether the authored image fits, retrying at lower
 * bitrates when it does not. SingleDriveMediaStatusTypeOperate is the entry point for one drive;
 * for a blank disc it calls VirtualImageSizeCheck. That check first sends disc settings through
 * SetDiscInfoForWrapper, then reads capacity from the authoring server and fills the shared fields
 * virtualImageSize, adjustBitrate, isSetBitrate and estimateVirtualImageSizeBitrate.
 * ConvertMediaFile later reads estimateVirtualImageSizeBitrate and isSetBitrate, so conversion
 * uses whatever the last check left. DiskBrunAgain handles a second pass on a disc, while
 * AppendDiskSizeError and GetVirtualImageSizeBitrate pick a status screen or a starting bitrate
 * from input and media type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ExporterWrapper;
using OnimushaUICommon;

namespace AutoMode
{
    public partial class AutoModelProgressUI
    {
        #region Methods
        /// <summary>
        /// Any exception is swallowed, so a failing status screen or device call leaves the window
        /// on whatever it showed last. Media statuses not listed in the switch take no action at
        /// all.
        /// </summary>
        private void SingleDriveMediaStatusTypeOperate()
        {
            bool isSuccess = false;

            try
            {
                // A disc error overrides the media status: it is stored in discError and leads to
                // the error screen before mediaStatus is looked at.
                discError = DiskErrorCheck();

                if (discError == true)
                {
                    SingleDriveDiskErrorStatus();
                }
                else
                {
                    switch (mediaStatus)
                    {
                        case MediaStatus.MS_NOMEDIA:
                            SingleDriveWaitDiskStatus();
                            break;
                        case MediaStatus.MS_ERROR:
                            SingleDriveDiskErrorStatus();
                            break;
                        case MediaStatus.MS_BLANK:
                            // A blank disc gets a size check first. If the data does not fit,
                            // the space-error status is shown and nothing is burned.
                            isSuccess = VirtualImageSizeCheck();

                            if (!isSuccess)
                            {
                                SingleDriveDiskSpaceErrorStatus();
                                return;
                            }

                            // Only imports from disc, HDV file or HDD check the content count
                            // here, and only on a first burn; iLink and Analog inputs make the
                            // same check inside SetVideoData.
                            if (inputType == ImportType.Disc ||
                                inputType == ImportType.HDVFile ||
                                inputType == ImportType.HDD)
                            {
                                if (!isBurnDiscAgain && !CheckVideoContentsOfDisc())
                                {
                                    Activate();

                                    OnimushaUICommon.MessageBox.Show(
                                    MessageBoxManager.OMK_MES_CANCELED_OMK_PROCESS_OVER_UPPER_LIMIT,
                                    MessageBoxManager.MES_OMK_TITLE,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Exclamation);

                                    // isExceptionClose is set before the abort handler is called
                                    // with a null sender and null arguments, and the method
                                    // returns without burning.
                                    isExceptionClose = true;
                                    OnBtnAbortClick(null, null);

                                    return;
                                }
                            }

                            //check this disc is the bunring has been finished
                            if (isBurnDiscAgain)
                            {
                                DiskBrunAgain();
                            }
                            else
                            {
                                InitializeDevice();
                            }

                            break;
                        // Unknown, unformatted and complete media need a decision: an append to
                        // BDAV or BDJ offers add-or-format, and every other case falls through to
                        // the format-identify screen.
                        case MediaStatus.MS_UNKNOWN:
                        case MediaStatus.MS_UNFORMATTED:
                        case MediaStatus.MS_COMPLETE:
                            if (isAppendDisk)
                            {
                                if (selectedMediaType == ExportType.BDAV ||
                                    selectedMediaType == ExportType.BDJ)
                                {
                                    SingleDriveSelectAddOrFormatStatus();
                                    break;
                                }
                            }

                            SingleDriveDiskFormatIdentifyStatus();
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Picks the recovery screen after an append fails the size check, choosing the single- or
        /// multi-drive variant by the number of entries in driverList; disc, HDD and HDV file
        /// inputs get no screen here.
        /// </summary>
        private void AppendDiskSizeError()
        {
            try
            {
                switch (inputType)
                {
                    case ImportType.iLink:
                        if (driverList.Count == 1)
                        {
                            SingleDriveSelectAddOrFormatStatus();
                        }
                        else
                        {
                            MultDriveSelectAddOrFormatStatus();
                        }
                        break;
                    case ImportType.Analog:
                        if (driverList.Count == 1)
                        {
                            SingleDriveDiskFormatIdentifyStatus();
                        }
                        else
                        {
                            MultDriveDiskFormatIdentifyStatus();
                        }
                        break;
                    case ImportType.Disc:
                    case ImportType.HDD:
                    case ImportType.HDVFile:
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles a disc that is to be burned again. When appending, the disc is ejected and an
        /// error screen is shown instead of burning; with an empty driverList neither screen
        /// appears.
        /// </summary>
        private void DiskBrunAgain()
        {
            try
            {
                if (isAppendDisk)
                {
                    authoringServerManager.Eject();

                    if (driverList.Count == 1)
                    {
                        SingleDriveDiskErrorStatus();
                    }
                    else if (driverList.Count > 1)
                    {
                        MultDriveDiskErrorStatus();
                    }
                }
                else
                {
                    // The flag is cleared first, so a later status pass for this drive goes to
                    // InitializeDevice instead of coming back here.
                    isBurnDiscAgain = false;
                    DiskBurningStatus();

                    // The disc watcher is stopped before any erase or authoring call; BDMV media
                    // are then quickly erased before authoring resumes.
                    authoringServerManager.StopDiscWatcher();

                    if (selectedMediaType == ExportType.BDMV)
                    {
                        authoringServerManager.EraseMediaQuickly();
                    }

                    // DVD_VIDEO and BDMV resume the existing authoring job and set
                    // isContinueAuthoring; every other type cancels authoring and starts recording
                    // again with outputType.
                    if (selectedMediaType == ExportType.DVD_VIDEO ||
                        selectedMediaType == ExportType.BDMV)
                    {
                        isContinueAuthoring = true;
                        authoringServerManager.ContinueAuthoring();
                    }
                    else
                    {
                        authoringServerManager.CancelAuthoring();
                        authoringServerManager.StartDVDRecord(outputType);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Estimates the virtual image size bitrate.
        /// </summary>
        private uint GetVirtualImageSizeBitrate()
        {
            // Starting bitrate in whole megabits per second, or 0 when nothing below sets it or an
            // exception occurs.
            uint bitrate = 0;

            try
            {
                if (inputType == ImportType.Disc ||
                    inputType == ImportType.HDD ||
                    inputType == ImportType.HDVFile)
                {
                    // Space left for video is the total capacity minus what the pictures take.
                    double remaindCapacity = discImportInfo.totalCapality - discImportInfo.picCapality;

                    double movieDurationSeconds = discImportInfo.movieDuration / 1000.0;

                    // Rounded up to whole Mbit/s. With capacities in bytes, 4,000,000,000 bytes
                    // over a 3,600,000 ms movie is 3600 s and about 1,111,111 bytes/s; times 8
                    // gives about 8.89 Mbit/s, so the result is 9.
                    bitrate = (uint)Math.Ceiling((remaindCapacity / movieDurationSeconds) * 8 / 1000000);
                }
                else if (inputType == ImportType.Analog ||
                    selectedMediaType == ExportType.DVD_VIDEO ||
                    selectedMediaType == ExportType.BDMV)
                {
                    bitrate = 9;
                }
                else
                {
                    // Disc, HDD, HDV file and Analog were all handled above, so only the iLink
                    // case can match in this switch.
                    switch (inputType)
                    {
                        case ImportType.HDVFile:
                        case ImportType.Disc:
                        case ImportType.HDD:
                        case ImportType.Analog:
                            {
                                bitrate = 9;
                            }
                            break;

                        case ImportType.iLink:
                            {
                                // The camera's capabilities pick the rate. OT_AVCHD uses
                                // HDV_BD_BITRATE and chooses direct-copy on-the-fly only for
                                // BDJ_ON_THE_FLY output with on-the-fly enabled. SR_HDD uses 12.
                                // Transcoding on capture also uses 12 and is tested before BDAV,
                                // which uses DVAVI_BDAV_BITRATE.
                                uint cameraType = iLinkImporterWrapper.GetVideoDeviceCapabilities();
                                if (cameraType == (uint)ImporterWrapper.SonyCapabilities.OT_AVCHD)
                                {
                                    bitrate = HDV_BD_BITRATE;

                                    if (outputType == discExportType.BDJ_ON_THE_FLY && AuthoringServerManager.IsOnTheFly())
                                    {
                                        authoringServerManager.SetOnTheFly(discOnTheFlyType.DISC_ON_THE_FLY_DIRECT_COPY);
                                    }
                                    else
                                    {
                                        authoringServerManager.SetOnTheFly(discOnTheFlyType.DISC_ON_THE_FLY_NONE);
                                    }
                                }
                                else if (cameraType == (uint)ImporterWrapper.SonyCapabilities.SR_HDD)
                                {
                                    bitrate = 12;
                                }
                                else if (useTranscodeOnCapture == 1)
                                {
                                    bitrate = 12;
                                }
                                else if (selectedMediaType == ExportType.BDAV)
                                {
                                    bitrate = DVAVI_BDAV_BITRATE;
                                }
                                else
                                {
                                    bitrate = 12;
                                }
                            }
                            break;
                    }
                }
               
            }
            catch
            {
                bitrate = 0;
            }

            return bitrate;
        }

        /// <summary>
        /// Virtuals the image size check.
        /// </summary>
        private bool VirtualImageSizeCheck()
        {
            // Returns true when the estimated image fits. The estimate and any bitrate lowering
            // are left in shared fields for the conversion step.
            bool isSuccess = false;

            try
            {
                // Disc settings (add or format mode, video system and title) are sent before
                // capacity is read and the image size is estimated.
                SetDiscInfoForWrapper();

                authoringServerManager.GetMediaMaxCapacity(ref mediaTotalSpace);
                authoringServerManager.GetMediaUsedSpace(ref mediaUsedSpace);

                // Free space is what an append is measured against; a fresh burn is measured
                // against the total capacity.
                mediaVisiableSpace = mediaTotalSpace - mediaUsedSpace;

                // A repeat burn makes no new estimate: the virtualImageSize kept from the earlier
                // pass is compared with free space in the last branch.
                if (!isBurnDiscAgain)
                {
                    switch (inputType)
                    {
                        case ImportType.iLink:
                        case ImportType.Analog:
                            // With no capture time or no bitrate the estimate is skipped and the
                            // size is taken as 0, so the check then needs only non-zero space.
                            if (capturingTimeMillisecond == 0 || estimateVirtualImageSizeBitrate == 0)
                            {
                                isEstimateVirtualImageSizeOk = true;
                                virtualImageSize = 0;
                                adjustBitrate = 0;
                            }
                            else
                            {
                                isEstimateVirtualImageSizeOk = authoringServerManager.EstimateVirtualImageSize(estimateType,
                                    (UInt64)capturingTimeMillisecond, estimateVirtualImageSizeBitrate, videoCount, ref virtualImageSize, ref adjustBitrate);
                            }
                            break;
                        case ImportType.HDVFile:
                        case ImportType.Disc:
                        case ImportType.HDD:
                            {
                                if (inputType == ImportType.HDVFile || inputType == ImportType.HDD)
                                {
                                    // HDV file and HDD imports to BDJ use the on-the-fly estimate
                                    // when the source allows it and on-the-fly is enabled;
                                    // otherwise the movie duration feeds the usual estimate.
                                    if (selectedMediaType == ExportType.BDJ && discImportInfo.isCanOnTheFly == true && AuthoringServerManager.IsOnTheFly())
                                    {
                                        isEstimateVirtualImageSizeOk = EstimateOnTheFlyHddCamVirtualImageSize(estimateType, ref virtualImageSize, ref adjustBitrate);
                                    }
                                    else
                                    {
                                        isEstimateVirtualImageSizeOk = authoringServerManager.EstimateVirtualImageSize(estimateType,
                                            discImportInfo.movieDuration, estimateVirtualImageSizeBitrate, videoCount, ref virtualImageSize, ref adjustBitrate);
                                    }
                                }
                                else
                                {
                                    isEstimateVirtualImageSizeOk = authoringServerManager.EstimateVirtualImageSize(estimateType,
                                    discImportInfo.movieDuration, estimateVirtualImageSizeBitrate, videoCount, ref virtualImageSize, ref adjustBitrate);
                                }
                                
                                // Pictures are added on top of the video estimate: their captured
                                // capacity plus DEFAULT_SLITE_SHOW_SIZE for each picture, so 3
                                // pictures add 3 × DEFAULT_SLITE_SHOW_SIZE. The count is cast to
                                // ulong before multiplying, so the product is computed in 64 bits.
                                virtualImageSize = (virtualImageSize) + discImportInfo.picCapality + (ulong)discImportInfo.picCount * DEFAULT_SLITE_SHOW_SIZE;
                            }
                            break;
                    }

                    // An append must fit strictly inside free space; an image exactly as large as
                    // the free space fails.
                    if (isAppendDisk)
                    {
                        mediaVisiableSpaceGB = OnimushaUICommon.DiskInfoManager.DiskSpaceFormatGBForUI(mediaVisiableSpace);

                        if (mediaVisiableSpace <= virtualImageSize)
                        {
                            isSuccess = false;
                        }
                        else
                        {
                            isSuccess = true;
                        }
                    }
                    else
                    {
                        // A fresh burn is measured against total capacity. When the image does not
                        // fit, only iLink with DVD_VIDEO or BDMV, and Analog, retry at lower
                        // bitrates; every other case fails.
                        if (mediaTotalSpace <= virtualImageSize)
                        {
                            if (inputType == ImportType.iLink)
                            {
                                if (selectedMediaType == ExportType.DVD_VIDEO ||
                                    selectedMediaType == ExportType.BDMV)
                                {
                                    // Steps down 1 Mbit/s at a time and estimates again, so from 9
                                    // it tries 8, 7, 6, 5 and 4. If nothing fits, isSuccess stays
                                    // false and the lowered value remains in
                                    // estimateVirtualImageSizeBitrate.
                                    while (estimateVirtualImageSizeBitrate > 4)
                                    {
                                        estimateVirtualImageSizeBitrate--;

                                        isEstimateVirtualImageSizeOk = authoringServerManager.EstimateVirtualImageSize(estimateType,
                                        Convert.ToUInt64(capturingTimeMillisecond), estimateVirtualImageSizeBitrate, videoCount, ref virtualImageSize, ref adjustBitrate);

                                        if (mediaTotalSpace > virtualImageSize)
                                        {
                                            // Once the image fits, isSetBitrate decides whether
                                            // ConvertMediaFile passes the lowered bitrate. It is
                                            // cleared only for a camera that is neither OT_AVCHD
                                            // nor SR_HDD while transcoding on capture.
                                            uint cameraType = iLinkImporterWrapper.GetVideoDeviceCapabilities();
                                            if (cameraType != (uint)ImporterWrapper.SonyCapabilities.OT_AVCHD &&
                                                cameraType != (uint)ImporterWrapper.SonyCapabilities.SR_HDD && useTranscodeOnCapture == 1)
                                            {
                                                isSetBitrate = false;
                                            }
                                            else
                                            {
                                                isSetBitrate = true;
                                            }
                                            isSuccess = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    isSetBitrate = false;
                                    isSuccess = false;
                                }
                            }
                            else if (inputType == ImportType.Analog)
                            {
                                // Analog drops one step first, then two per try while above 5, so
                                // from 9 it estimates at 6 and then 4. A fit stores the rate in
                                // bits per second in capturingQualityByBitRate; for example, 6
                                // becomes 6,000,000.
                                estimateVirtualImageSizeBitrate--;

                                while (estimateVirtualImageSizeBitrate > 5)
                                {
                                    estimateVirtualImageSizeBitrate--;
                                    estimateVirtualImageSizeBitrate--;

                                    isEstimateVirtualImageSizeOk = authoringServerManager.EstimateVirtualImageSize(estimateType,
                                    Convert.ToUInt64(capturingTimeMillisecond), estimateVirtualImageSizeBitrate, videoCount, ref virtualImageSize, ref adjustBitrate);

                                    if (mediaTotalSpace > virtualImageSize)
                                    {
                                        capturingQualityByBitRate = estimateVirtualImageSizeBitrate * 1000000;
                                        isSetBitrate = false;
                                        isSuccess = true;
                                        break;
                                    }
                                }

                            }
                            else
                            {
                                isSetBitrate = false;
                                isSuccess = false;
                            }
                        }
                        else
                        {
                            isSetBitrate = false;
                            isSuccess = true;
                        }

                        // On a fresh burn the GB figure for display comes from total capacity; the
                        // append branch takes it from free space.
                        mediaVisiableSpaceGB = OnimushaUICommon.DiskInfoManager.DiskSpaceFormatGBForUI(mediaTotalSpace);
                    }
                }
                else if (mediaVisiableSpace <= virtualImageSize)
                {
                    isSuccess = false;
                }
                else
                {
                    isSuccess = true;
                }
            }
            catch
            {
                isSuccess = false;
            }

            return isSuccess;
        }
        #endregion
    }
}
