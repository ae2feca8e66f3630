/*
 * Prepares captured or imported material for authoring and then starts conversion.
 * ConvertMediaFile holds the mutex while SetVideoData collects video and photo files, either from
 * the temp folder or from the iLink list. SetVideoData reads their metadata on a worker thread
 * that it joins, reports unreadable files and hands both lists to the authoring server; only then
 * is conversion called, with or without an explicit bitrate. The fields videoList, photoList,
 * videoFileInfoList, fileConvertErrorCollection and isFileNeedConvert carry results between these
 * steps. DeleteCapturedTempFile later uses isFileNeedConvert to decide whether to remove the temp
 * subfolder, and SetDiscInfoForWrapper sends mode, video system and title before the space check.
 */
using System;
using System.Windows.Controls;
using System.Threading;
using System.IO;
using System.Collections;
using ExporterWrapper;
using OnimushaUICommon;
using System.Windows;

namespace AutoMode
{
    public partial class AutoModelProgressUI
    {
        #region Methods
        /// <summary>
        /// Returns false when the data could not be set or an exception occurs. The mutex is
        /// released in finally, which also covers the early return after SetVideoData fails.
        /// </summary>
        private bool ConvertMediaFile()
        {
            bool result = false;

            try
            {
                mutex.WaitOne();

                // Conversion starts only after SetVideoData has passed the video and photo lists
                // to the authoring server.
                if (SetVideoData() == false)
                {
                    return result;
                }

                if (inputType == ImportType.Disc)
                {
                    // DVD-RAM and MRW source discs get SetIsConvertAgain(true) before conversion
                    // starts.
                    if (discImportInfo.discType == ImporterWrapper.dvdDiscType.DVDRAM ||
                        discImportInfo.discType == ImporterWrapper.dvdDiscType.DiscTypeMRW)
                    {
                        authoringServerManager.SetIsConvertAgain(true);
                    }
                }

                // The estimate is in whole Mbit/s and is converted to bits per second; for
                // example, 9 becomes 9,000,000.
                uint converBitrate = (uint)estimateVirtualImageSizeBitrate * 1000000;
                switch (fileConvertWorkType)
                {
                    case fileConvertType.FCT_TS_EXPORT_DVD:
                        // For the three TS export types, working for another disc skips
                        // conversion: the disc watcher is stopped and the existing authoring job
                        // continues.
                        if (isWorkingForAnotherDisc == false)
                        {
                            // isSetBitrate, left by the size check, decides whether the lowered
                            // bitrate is passed explicitly or the one-argument overload is used.
                            if (isSetBitrate)
                            {
                                authoringServerManager.ConvertMediaFile(fileConvertWorkType, converBitrate);
                            }
                            else
                            {
                                authoringServerManager.ConvertMediaFile(fileConvertWorkType);
                            }
                        }
                        else
                        {
                            authoringServerManager.StopDiscWatcher();
                            authoringServerManager.ContinueAuthoring();
                        }

                        break;
                    case fileConvertType.FCT_TS_EXPORT_DVDRW:
                        if (isWorkingForAnotherDisc == false)
                        {
                            if (isSetBitrate)
                            {
                                authoringServerManager.ConvertMediaFile(fileConvertWorkType, converBitrate);
                            }
                            else
                            {
                                authoringServerManager.ConvertMediaFile(fileConvertWorkType);
                            }
                        }
                        else
                        {
                            authoringServerManager.StopDiscWatcher();
                            authoringServerManager.ContinueAuthoring();
                        }

                        break;
                    case fileConvertType.FCT_TS_EXPORT_AVCHD:
                        if (isWorkingForAnotherDisc == false)
                        {
                            if (isSetBitrate)
                            {
                                authoringServerManager.ConvertMediaFile(fileConvertWorkType, converBitrate);
                            }
                            else
                            {
                                authoringServerManager.ConvertMediaFile(fileConvertWorkType);
                            }
                        }
                        else
                        {
                            authoringServerManager.StopDiscWatcher();
                            authoringServerManager.ContinueAuthoring();
                        }

                        break;
                    // BDAV and DVD re-encode conversions start regardless of
                    // isWorkingForAnotherDisc.
                    case fileConvertType.FCT_TS_EXPORT_BDAV:
                        {
                            if (isSetBitrate)
                            {
                                authoringServerManager.ConvertMediaFile(fileConvertWorkType, converBitrate);
                            }
                            else
                            {
                                authoringServerManager.ConvertMediaFile(fileConvertWorkType);
                            }
                        }
                        break;
                    case fileConvertType.FCT_PS_EXPORT_BDAV:
                        {
                            if (isSetBitrate)
                            {
                                authoringServerManager.ConvertMediaFile(fileConvertWorkType, converBitrate);
                            }
                            else
                            {
                                authoringServerManager.ConvertMediaFile(fileConvertWorkType);
                            }
                        }
                        break;
                    case fileConvertType.DVD_VIDEO_REENCODE:
                        {
                            if (isSetBitrate)
                            {
                                authoringServerManager.ConvertMediaFile(fileConvertWorkType, converBitrate);
                            }
                            else
                            {
                                authoringServerManager.ConvertMediaFile(fileConvertWorkType);
                            }
                        }
                        break;
                }

                // Conversion types not listed make no call but still return true.
                result = true;
            }
            catch
            {
                result = false;
            }
            finally
            {
                mutex.ReleaseMutex();
            }
                       
            return result;
        }

        /// <summary>
        /// Returns true only when some video or photo remains and no metadata errors were found.
        /// Every false return except an exception first shows a message or dialog; an exception
        /// returns false silently.
        /// </summary>
        private bool SetVideoData()
        {
            bool result = false;

            try
            {
                // Both lists are cleared so each call starts fresh; videoList is refilled by the
                // worker thread.
                videoList.Clear();
                photoList.Clear();

                DirectoryInfo videoFileFolder = null;
                DirectoryInfo photoFileFolder = null;
                // iLink and Analog read directly from the temp root; disc, HDV file and HDD use
                // its VIDEO and PHOTO subfolders.
                if (Directory.Exists(sonyTempPath))
                {
                    switch (inputType)
                    {
                        case ImportType.iLink:
                        case ImportType.Analog:
                            {
                                videoFileFolder = new DirectoryInfo(sonyTempPath);
                                photoFileFolder = new DirectoryInfo(sonyTempPath);
                            }
                            break;
                        case ImportType.HDVFile:
                        case ImportType.Disc:
                        case ImportType.HDD:
                            {
                                videoFileFolder = new DirectoryInfo(sonyTempPath + VIDEO);
                                photoFileFolder = new DirectoryInfo(sonyTempPath + PHOTO);
                            }
                            break;
                    }
                }
                else
                {
                    Activate();

                    OnimushaUICommon.MessageBox.Show(
                    MessageBoxManager.EXP_MES_SOURCE_FILE_NOT_FOUND_S,
                    MessageBoxManager.MES_TITLE,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);

                    return result;
                }

                #region Get Video File
                if (inputType == ImportType.iLink)
                {
                    // iLink videos come from iLinkEffFileList, with each entry's ToString used as
                    // a file path.
                    videoFileInfoList = new FileInfo[iLinkEffFileList.Count];
                    for (int i = 0; i < iLinkEffFileList.Count; i++)
                    {
                        FileInfo file = new FileInfo(iLinkEffFileList[i].ToString());
                        videoFileInfoList[i] = file;
                    }
                }
                else if (videoFileFolder.Exists)
                {
                    videoFileInfoList = videoFileFolder.GetFiles();
                }

                // Live captures first pass the content count check (skipped on a repeat burn).
                // Then, for DVD_VIDEO, more than VIDEO_OVER_UPPER_LIMIT files is refused.
                if (inputType == ImportType.Analog ||
                    inputType == ImportType.iLink)
                {
                    if (!isBurnDiscAgain && !CheckVideoContentsOfDisc())
                    {
                        Activate();

                        OnimushaUICommon.MessageBox.Show(
                        MessageBoxManager.OMK_MES_CANCELED_OMK_PROCESS_OVER_UPPER_LIMIT,
                        MessageBoxManager.MES_OMK_TITLE,
                        MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);

                        return result;
                    }
                    else if (videoFileInfoList.Length > VIDEO_OVER_UPPER_LIMIT && selectedMediaType == ExportType.DVD_VIDEO)
                    {
                        Activate();

                        OnimushaUICommon.MessageBox.Show(
                        MessageBoxManager.EXP_MES_DVD_VIDEO_CONTENT_LIMIT,
                        MessageBoxManager.MES_OMK_TITLE,
                            MessageBoxButton.OK,
                            MessageBoxImage.Exclamation);

                        return result;
                    }
                }
                #endregion

                #region Get Photo File
                CMaterialAccessorWrapper metaLib = new CMaterialAccessorWrapper();
                // Photos are collected only for disc, HDV file and HDD inputs, and the list is
                // sent to the authoring server only in that case.
                if ((photoFileFolder != null) && photoFileFolder.Exists)
                {
                    if (inputType == ImportType.HDD || 
                        inputType == ImportType.Disc ||
                        inputType == ImportType.HDVFile)
                    {
                        FileInfo[] photoFiles = photoFileFolder.GetFiles();

                        for (int i = 0; i < photoFiles.Length; i++)
                        {
                            stillData stillDat = new stillData();

                            MaterialImageInfo photoInfo = new MaterialImageInfo();
                            photoInfo.fileName = photoFiles[i].FullName;

                            DateTime createTime = photoFiles[i].CreationTime;
                            photoInfo.createDate = createTime.ToString();

                            DateTime writeTime = photoFiles[i].LastWriteTime;
                            photoInfo.changeDate = writeTime.ToString();


                            // Every photo adds a stillData entry, even when the image is
                            // unsupported or its info cannot be read; such an entry keeps its
                            // defaults. Date and caption use the recorded date, or the last write
                            // time when none is recorded.
                            if (metaLib.IsSupportedImage(photoInfo.fileName))
                            {
                                materialAddFileError result1 = metaLib.GetImageInfo(photoInfo.fileName, ref photoInfo);
                                    
                                if (result1 == materialAddFileError.MA_ERROR_NONE)
                                {
                                    if (string.IsNullOrEmpty(photoInfo.recordDate) ||
                                        photoInfo.recordDate == "")
                                    {
                                        DateTime wtime = photoFiles[i].LastWriteTime;
                                        stillDat.photoDateTime = wtime.ToString();
                                        stillDat.captionTitle = photoFiles[i].LastWriteTime.ToString();
                                    }
                                    else
                                    {
                                        stillDat.photoDateTime = photoInfo.recordDate;
                                        stillDat.captionTitle = photoInfo.recordDate;
                                    }
                                
                                    stillDat.source = photoFiles[i].FullName;
                                }
                            
                            }
                            photoList.Add(stillDat);
                            // The file's attributes are reset to Normal after it is listed.
                            photoFiles[i].Attributes = FileAttributes.Normal;
                        }

                        authoringServerManager.SetStillData(photoList);
                    }
                }
                #endregion

                //no videoFile and  no PhotoFile
                if (videoFileInfoList == null || videoFileInfoList.Length < 1)
                {
                    if (photoList.Count < 1) //video 0  photo 0
                    {
                        Activate();

                        OnimushaUICommon.MessageBox.Show(
                        MessageBoxManager.OMK_MES_CAPTURING_ERROR,
                        MessageBoxManager.MES_TITLE,
                        MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);


                        return result;
                    }
                }


                // Blocks until the worker has filled videoList and fileConvertErrorCollection.
                GetVideoInfoForAuthoringServer();

                if (fileConvertErrorCollection.Count != 0)
                {
                    Activate();

                    // One unreadable file gets a plain message; two or more open a dialog owned by
                    // this window that lists them.
                    if (fileConvertErrorCollection.Count == 1)
                    {
                        OnimushaUICommon.MessageBox.Show(
                        MessageBoxManager.EXP_MES_UNSUPPORTED_FILE,
                        MessageBoxManager.MES_TITLE,
                        MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);
                    }
                    else
                    {
                        FileConvertErrorPage error = new FileConvertErrorPage(fileConvertErrorCollection);
                        error.Owner = this;
                        error.ShowDialog();
                    }

                    return result; 
                }

                // Video data is sent only if some was read; with no videos and no photos, an
                // unknown-error message ends the call.
                if (videoList.Count > 0)
                {
                    authoringServerManager.SetVideoData(videoList);
                }
                else if (photoList.Count < 1)
                {
                    Activate();
                    OnimushaUICommon.MessageBox.Show(
                    MessageBoxManager.OMK_UKNOWN_ERROR_OCCUR,
                    MessageBoxManager.MES_TITLE,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);

                    return result;
                }

                // isFileNeedConvert acts as an AND over the files: once one file needs no
                // conversion, later files are not queried and the flag stays false. Its starting
                // value is whatever was set before this method ran.
                for (int count = 0; count < videoList.Count; count++)
                {
                    if (isFileNeedConvert)
                    {
                        isFileNeedConvert = authoringServerManager.IsFileNeedConvert(fileConvertWorkType, (videoList[count] as ExporterWrapper.videoData).fileName);
                    }
                }

                result = true;
            }
            catch
            {
                result = false; 
            }

            return result;
        }

        /// <summary>
        /// Runs the metadata read on a background thread and joins it at once, so the caller waits
        /// just as it would for a direct call. As a background thread, it does not keep the process
        /// alive.
        /// </summary>
        private void GetVideoInfoForAuthoringServer()
        {
            try
            {
                //to wait this thread's invoke is finished
                Thread getInformationThread = new Thread(new ThreadStart(GetVideoInfoForAuthoringServerThreadFun));
                getInformationThread.IsBackground = true;
                getInformationThread.Priority=ThreadPriority.Normal;
                getInformationThread.Start();

                getInformationThread.Join();
            }
            catch
            {
                //do nothing
            }
        }

        private void GetVideoInfoForAuthoringServerThreadFun()
        {
            // A new collection on each run, so errors from an earlier pass are dropped.
            fileConvertErrorCollection = new FileConvertErrorCollection();

            FileConvertErrorInfo fileConvertErrorInfo = null;

            CMaterialAccessorWrapper metaLib = new CMaterialAccessorWrapper();
            // One MaterialVideoInfo is reused for every file; fileName and a fresh cutInfo list
            // are set before each GetVideoInfo call.
            MaterialVideoInfo videoInfo = new ExporterWrapper.MaterialVideoInfo();

            try
            {
                if (videoFileInfoList != null && videoFileInfoList.Length > 0)
                {
                    for (int i = 0; i < videoFileInfoList.Length; i++)
                    {
                        ExporterWrapper.videoData info = new ExporterWrapper.videoData();

                        // Get file information
                        videoInfo.fileName = videoFileInfoList[i].FullName;
                        ArrayList arrOffsetTimeStamps = new ArrayList();
                        videoInfo.cutInfo = arrOffsetTimeStamps;
                        materialAddFileError result = metaLib.GetVideoInfo(ref videoInfo);

                        if (result == materialAddFileError.MA_ERROR_NONE)
                        {

                            // An empty title falls back to the file name, and an empty recording
                            // date falls back to the file's last write time.
                            if (string.IsNullOrEmpty(videoInfo.title) || videoInfo.title == "")
                            {
                                info.title = videoFileInfoList[i].Name;
                            }
                            else
                            {
                                info.title = videoInfo.title;
                            }

                            if (string.IsNullOrEmpty(videoInfo.RecordingDateTime) || videoInfo.RecordingDateTime == "")
                            {
                                info.recordingDatetime = videoFileInfoList[i].LastWriteTime.ToString();
                            }
                            else
                            {
                                info.recordingDatetime = videoInfo.RecordingDateTime;
                            }

                            info.channelName = videoInfo.ChannelName;
                            info.programInformation = videoInfo.ProgramInformation;

                            info.fileName = videoInfo.fileName;
                            // Each file whose info was read is marked here as needing conversion.
                            info.bNeedConvert = true;

                            info.ulFrameNum = videoInfo.frameNum;
                            info.ulDurationMilliSec = videoInfo.duration;
                            info.Bitrate = videoInfo.Bitrate;
                            info.Framerate = videoInfo.framerate;
                            info.FramerateBase = videoInfo.framerateBase;
                            info.videoBitrate = videoInfo.videoBitrate;
                            info.mediaType = videoInfo.mediaType;
                            info.height = videoInfo.heightSize;
                            info.width = videoInfo.widthSize;
                            info.bitrateType = videoInfo.bitrateType;
                            info.audioType = videoInfo.audioStreamType;
                            info.dwAudioBitrate = videoInfo.audioBitrate;
                            info.channels = videoInfo.channels;
                            info.audioCodec = videoInfo.audioCodec;

                            info.bHasClosedCaption = videoInfo.bHasClosedCaption;

                            // AC3 audio with CHANNEL6 channels sets the flag below; nothing in
                            // this method clears it.
                            if (videoInfo.audioStreamType == DRP_MPEG_AUDIO_STREAM_TYPE_AC3 && videoInfo.channels == CHANNEL6)
                            {
                                hasDolby51File = true;
                            }

                            info.bDvrms = videoInfo.bDvrms;
                            info.videoCodec = videoInfo.videoCodec;
                            info.videoSubType = videoInfo.videoSubType;
                            info.videoSystemType = videoInfo.videoSystemType;
                            info.bTvRecorded = videoInfo.bTvRecorded;
                            info.videoFormat = videoInfo.videoFormat;
                            info.bDecodeSuccess = videoInfo.bDecodeSuccess;
                            info.pmtIDs = videoInfo.pmtIDs;
                            info.pcrIDs = videoInfo.pcrIDs;
                            info.videoIDs = videoInfo.videoIDs;
                            info.audioIDs = videoInfo.audioIDs;
                            info.packetSize = videoInfo.packetSize;

                            // Scene info starts as an empty list for each file.
                            info.sceneInfoList = new ArrayList();

                            videoList.Add(info);
                        }
                        else
                        {
                            //get file information failed
                            ExporterWrapper.materialAddFileError temp = result;
                            // A read failure maps four error codes to a message tied to the file
                            // name; the entry goes into fileConvertErrorCollection, and
                            // SetVideoData then stops.
                            switch (temp)
                            {
                                case materialAddFileError.MA_ERROR_FILE_ACCESS_DENIED:
                                    fileConvertErrorInfo = new FileConvertErrorInfo(videoFileInfoList[i].Name, StringLoaderManager.EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE_S);
                                    break;
                                case materialAddFileError.MA_ERROR_FILE_NOT_FOUND:
                                    fileConvertErrorInfo = new FileConvertErrorInfo(videoFileInfoList[i].Name, StringLoaderManager.EXP_MES_SPECIFIED_FILE_NOT_FOUND_S);
                                    break;
                                case materialAddFileError.MA_ERROR_UNEXPECTED:
                                    fileConvertErrorInfo = new FileConvertErrorInfo(videoFileInfoList[i].Name, StringLoaderManager.EXP_MES_UNEXPECTED_ERROR_S);
                                    break;
                                case materialAddFileError.MA_ERROR_FILE_NOT_SUPPORTED:
                                    fileConvertErrorInfo = new FileConvertErrorInfo(videoFileInfoList[i].Name, StringLoaderManager.EXP_MES_UNSUPPORTED_FILE_S);
                                    break;
                            }

                            fileConvertErrorCollection.Add(fileConvertErrorInfo);
                        }

                        // A failure to reset attributes is ignored for that file, so the loop goes
                        // on to the next one.
                        try
                        {
                            videoFileInfoList[i].Attributes = FileAttributes.Normal;
                        }
                        catch
                        {
                        }
                    }

                }

              
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the temp subfolder for the current input type, but only when isFileNeedConvert
        /// is set; any error is ignored.
        /// </summary>
        private void DeleteCapturedTempFile()
        {
            string typeTempPath = null;

            try
            {
                if (isFileNeedConvert)
                {
                    switch (inputType)
                    {
                        case ImportType.Analog:
                            // Each input type maps to a fixed folder under the system temp path;
                            // disc, HDV file and HDD remove only their Video subfolder.
                            typeTempPath = Path.GetTempPath() + "PELVOVAN VP Utilities\\ClicktoDisc\\Analog";
                            break;
                        case ImportType.iLink:
                            typeTempPath = Path.GetTempPath() + "PELVOVAN VP Utilities\\ClicktoDisc\\iLINK";
                            break;
                        case ImportType.Disc:
                            typeTempPath = Path.GetTempPath() + "PELVOVAN VP Utilities\\ClicktoDisc\\Disc\\Video";
                            break;
                        case ImportType.HDVFile:
                        case ImportType.HDD:
                            typeTempPath = Path.GetTempPath() + "PELVOVAN VP Utilities\\ClicktoDisc\\HDD\\Video";
                            break;
                    }

                    // With an unlisted input type the path stays null, and Directory.Exists
                    // returns false for null, so nothing is deleted. The deletion is recursive.
                    if (Directory.Exists(typeTempPath))
                    {
                        Directory.Delete(typeTempPath, true);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the disc settings for the authoring server. Exceptions are swallowed, and
        /// SetDiscInfo is then not called.
        /// </summary>
        private void SetDiscInfoForWrapper()
        {
            try
            {
                bool isSupportOnTheFly = false;

                discInfo disInfo = new discInfo();

                // Appending sets MEDIAADD and isAppendDiscLast. On-the-fly is possible only for
                // BDJ with on-the-fly enabled, and then only with an iLink OT_AVCHD camera or with
                // an HDV file or HDD source that allows it.
                if (isAppendDisk == true)
                {
                    disInfo.mediaForat = MEDIAADD;
                    isAppendDiscLast = true;

                    if (selectedMediaType == ExportType.BDJ &&
                        AuthoringServerManager.IsOnTheFly())
                    {
                        if (inputType == ImportType.iLink &&
                            iLinkImporterWrapper != null &&
                            iLinkImporterWrapper.GetVideoDeviceCapabilities() == (uint)ImporterWrapper.SonyCapabilities.OT_AVCHD)
                        {
                            isSupportOnTheFly = true;
                        }
                        else if ((inputType == ImportType.HDVFile || inputType == ImportType.HDD) && discImportInfo.isCanOnTheFly == true)
                        {
                            isSupportOnTheFly = true;
                        }
                        else
                        {
                            isSupportOnTheFly = false;
                        }
                    }
                    else
                    {
                        isSupportOnTheFly = false;
                    }
                }
                else
                {
                    disInfo.mediaForat = MEDIAFORMAT;
                    isAppendDiscLast = false;
                }
                
                // Automatic bitrate adjustment is always set to ADJUSTBITRATE_NO in these
                // settings.
                disInfo.adjustBitrate = ADJUSTBITRATE_NO;

                // On the fly, the video system comes from the authoring server; otherwise
                // videoMode 0 means NTSC and any other value means PAL.
                if (isSupportOnTheFly == true)
                {
                    VideoSystem sysType = default(VideoSystem);
                    authoringServerManager.GetVideoSystem(ref sysType);

                    if (sysType == VideoSystem.NTSC)
                    {
                        disInfo.systemInformation = SYSTEM_INFORMATION_NTSC;
                    }
                    else
                    {
                        disInfo.systemInformation = SYSTEM_INFORMATION_PAL;
                    }
                }
                else
                {
                    if (videoMode == 0)
                    {
                        disInfo.systemInformation = SYSTEM_INFORMATION_NTSC;
                    }
                    else
                    {
                        disInfo.systemInformation = SYSTEM_INFORMATION_PAL;
                    }
                }

                // A null or empty name is sent as a single space.
                if (string.IsNullOrEmpty(opusName))
                {
                    disInfo.title = " ";
                }
                else
                {
                    disInfo.title = opusName;
                }

                authoringServerManager.SetDiscInfo(disInfo);
            }
            catch
            {
            }
        }
        #endregion
    }
}
