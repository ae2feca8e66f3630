using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace ExporterWrapper
{
    /// <summary>
    /// The authoring server, drive detector and file conversion calls, each passed to the native
    /// engine. Results come back through the callbacks given to the constructor and AttachNotify.
    /// </summary>
    unsafe public partial class CIDiscExporterWrapper
    {
        DiscExporterEngine m_engine = new DiscExporterEngine();
        List<diskSpaceCheckErrorInfo> m_errorDrives = new List<diskSpaceCheckErrorInfo>();

        public CIDiscExporterWrapper(IAuthoringServerCallbackRef authoringCallback, IDiscExportConvertCallbackRef convertCallback)
        {
            m_engine.AuthoringCallback = authoringCallback;
            m_engine.ConvertCallback = convertCallback;
        }

        /// <summary>
        /// Stops any running job and the disc watcher; safe to call more than once.
        /// </summary>
        public void Release()
        {
            m_engine.Cancel();
            m_engine.StopWatcher();
            m_engine.DeviceCallbacks.Clear();
            m_engine.Initialized = false;
        }

        // Authoring server life cycle

        public bool LoadAsWrapper() { return true; }
        public AuthoringServerResult CreateAuthoringServer() { return AuthoringServerResult.ResultSucess; }

        public AuthoringServerResult Initialize(DvdType dvdType, String pLogFilePath, uint logFilePathLen)
        {
            m_engine.DvdType = dvdType;
            AuthoringServerResult result = m_engine.Initialize();
            if (result == AuthoringServerResult.ResultSucess)
            {
                CompleteAsync();
            }
            return result;
        }

        // The server reports the end of an asynchronous call (its initialisation, a media update)
        // through AuthoringCompleted, from its own thread, once the call has taken its time: the
        // callers attach their window only after Initialize returns (009 wizard, DiscToDiscUI).
        void CompleteAsync()
        {
            IAuthoringServerCallbackRef callback = m_engine.AuthoringCallback;
            if (callback != null)
            {
                ThreadPool.QueueUserWorkItem(delegate { Thread.Sleep(200); callback.AuthoringCompleted(); });
            }
        }

        public AuthoringServerResult InitializeWithWritingMode(DvdType dvdType, String pLogFilePath, uint logFilePathLen, DvdWritingMode writingMode)
        {
            return Initialize(dvdType, pLogFilePath, logFilePathLen);
        }

        public AuthoringServerResult Reconnect(DvdType dvdType, String pLogFilePath, uint logFilePathLen)
        {
            return Initialize(dvdType, pLogFilePath, logFilePathLen);
        }

        /// <summary>
        /// Whether the authoring server can be reached: the callers ask before Initialize (and
        /// after Destroy, to initialise again). The stand-in's server is always there.
        /// </summary>
        public AuthoringServerResult CheckAuthoringServerStatus()
        {
            return AuthoringServerResult.ResultSucess;
        }

        /// <summary>
        /// Ends the authoring server only: the drive detector and its listeners stay until
        /// DestroyDetector (011's main window attaches once and initialises again after Destroy).
        /// </summary>
        public AuthoringServerResult Destroy()
        {
            m_engine.Cancel();
            m_engine.Initialized = false;
            return AuthoringServerResult.ResultSucess;
        }

        public AuthoringServerResult GetBaseModuleVersion(ref String version)
        {
            version = typeof(CIDiscExporterWrapper).Assembly.GetName().Version.ToString();
            return AuthoringServerResult.ResultSucess;
        }

        public AuthoringServerResult SetWorkFolder(String workFolder)
        {
            Directory.CreateDirectory(workFolder);
            m_engine.WorkFolder = workFolder;
            return AuthoringServerResult.ResultSucess;
        }

        public AuthoringServerResult GetWorkFolder(ref String workFolder)
        {
            workFolder = m_engine.WorkFolder;
            return AuthoringServerResult.ResultSucess;
        }

        // Drive detector

        public void CreateDetector() { m_engine.StartWatcher(); }
        public void DestroyDetector() { m_engine.StopWatcher(); }

        /// <summary>
        /// A listener is held once, however often it attaches (009 attaches after each Initialize).
        /// </summary>
        public void AttachNotify(IDeviceChangeNotifyRef notify)
        {
            if (!m_engine.DeviceCallbacks.Contains(notify))
            {
                m_engine.DeviceCallbacks.Add(notify);
            }
        }

        public void DetachNotify(IDeviceChangeNotifyRef notify)
        {
            m_engine.DeviceCallbacks.Remove(notify);
        }

        public long StartDiscWatcher()
        {
            m_engine.StartWatcher();
            return 0;
        }

        public long StopDiscWatcher()
        {
            m_engine.StopWatcher();
            return 0;
        }

        public AuthoringServerResult GetNumberOfDrives(ref uint driveCount)
        {
            driveCount = (uint)m_engine.Drives.Count;
            return AuthoringServerResult.ResultSucess;
        }

        public AuthoringServerResult GetDriveInfo(uint index, ref AuthoringDriveInfo info)
        {
            List<StandInDrive> drives = m_engine.Drives;
            if (index >= drives.Count)
            {
                return AuthoringServerResult.ResultErrorDriveNotFound;
            }
            info.strName = Path.GetFileName(drives[(int)index].Folder);
            // Zero-based from A, as every caller reads it (dwDriveLetter + 'A').
            info.dwDriveLetter = (uint)(drives[(int)index].Letter - 'A');
            return AuthoringServerResult.ResultSucess;
        }

        public AuthoringServerResult GetDriverList(ArrayList driverList)
        {
            foreach (StandInDrive drive in m_engine.Drives)
            {
                DriverInfoWrapper info = new DriverInfoWrapper();
                info.driver = drive.Letter;
                info.mediaType = drive.MediaType;
                GetDirveDisplayName(drive.Letter, ref info.dispName);
                driverList.Add(info);
            }
            return AuthoringServerResult.ResultSucess;
        }

        public int GetDirveDisplayName(sbyte driver, ref String displayName)
        {
            displayName = String.Format("{0}:", (char)driver);
            return 0;
        }

        public AuthoringServerResult SelectDrive(uint index) { return m_engine.SelectDrive((int)index); }
        public AuthoringServerResult SelectDrive(int index) { return m_engine.SelectDrive(index); }
        public AuthoringServerResult SelectDrive(sbyte driver) { return m_engine.SelectDriveByLetter(driver); }

        public AuthoringServerResult GetCurrentDrive(ref uint index)
        {
            index = m_engine.CurrentIndex;
            return m_engine.CurrentDrive == null ? AuthoringServerResult.ResultErrorNoDvdDrive : AuthoringServerResult.ResultSucess;
        }

        public AuthoringServerResult UpdateMediaInformation(uint timeout) { return m_engine.MediaCheck(); }

        /// <summary>
        /// Reads the media again; the end of the update is reported through AuthoringCompleted.
        /// </summary>
        public AuthoringServerResult UpdateMediaInformationAsync(DvdWritingMode writingMode)
        {
            AuthoringServerResult result = m_engine.MediaCheck();
            CompleteAsync();
            return result;
        }

        public AuthoringServerResult GetMediaType(ref MediaType mediaType)
        {
            AuthoringServerResult result = m_engine.MediaCheck();
            mediaType = m_engine.CurrentDrive == null ? MediaType.MT_NONE : m_engine.CurrentDrive.MediaType;
            return result;
        }

        public AuthoringServerResult GetMediaStatus(ref MediaStatus mediaStatus, ref uint capability)
        {
            AuthoringServerResult result = m_engine.MediaCheck();
            mediaStatus = m_engine.CurrentDrive == null ? MediaStatus.MS_NOMEDIA : m_engine.CurrentDrive.Status;
            return result;
        }

        public AuthoringServerResult GetMediaMaxCapacity(ref ulong maxCapacity)
        {
            AuthoringServerResult result = m_engine.MediaCheck();
            maxCapacity = result == AuthoringServerResult.ResultSucess ? m_engine.CurrentDrive.Capacity : 0;
            return result;
        }

        public AuthoringServerResult GetMediaUsedSpace(ref ulong usedSpace)
        {
            AuthoringServerResult result = m_engine.MediaCheck();
            usedSpace = result == AuthoringServerResult.ResultSucess ? m_engine.CurrentDrive.UsedSpace : 0;
            return result;
        }

        public AuthoringServerResult GetMediaUsedSpaceByFileSize(ref ulong usedSpace)
        {
            return GetMediaUsedSpace(ref usedSpace);
        }

        /// <summary>
        /// Programs (titles) already on the disc, and how many more fit (99 in all).
        /// </summary>
        public AuthoringServerResult GetNumberOfPrograms(ref uint dwExist, ref uint dwRest)
        {
            AuthoringServerResult result = m_engine.MediaCheck();
            dwExist = 0;
            if (result == AuthoringServerResult.ResultSucess && Directory.Exists(m_engine.CurrentDrive.DiscFolder))
            {
                dwExist = (uint)Directory.GetFiles(m_engine.CurrentDrive.DiscFolder, "*", SearchOption.AllDirectories).Length;
            }
            dwRest = 99 - Math.Min(99, dwExist);
            return result;
        }

        public AuthoringServerResult CanAppendProgramToMedia(ref uint number)
        {
            uint exist = 0;
            return GetNumberOfPrograms(ref exist, ref number);
        }

        public AuthoringServerResult GetDVDType(ref DvdType dvdType)
        {
            dvdType = m_engine.DvdType;
            return AuthoringServerResult.ResultSucess;
        }

        public AuthoringServerResult GetVideoSystem(ref VideoSystem videoSystem)
        {
            videoSystem = m_engine.VideoSystem;
            return AuthoringServerResult.ResultSucess;
        }

        public AuthoringServerResult GetBitrateConversionCapability(ref uint capability)
        {
            capability = (uint)BitrateConversionFlag.Cbr;
            return AuthoringServerResult.ResultSucess;
        }

        public bool IsCanAppendBdJava()
        {
            return m_engine.CurrentDrive != null && m_engine.CurrentDrive.Status == MediaStatus.MS_BLANK;
        }

        public bool IsSupportOnTheFly() { return true; }

        public AuthoringServerResult Eject()
        {
            AuthoringServerResult result = m_engine.MediaCheck();
            if (result == AuthoringServerResult.ResultSucess)
            {
                m_engine.Eject();
            }
            return result;
        }

        /// <summary>
        /// Returns the AuthoringServerResult as an int (0 when erased). driveLetter is the drive's
        /// AuthoringDriveInfo.dwDriveLetter (0 = A).
        /// </summary>
        public int EraseMediaQuickly(int driveLetter)
        {
            AuthoringServerResult result = m_engine.SelectDriveByLetter((sbyte)(driveLetter + 'A'));
            return (int)(result == AuthoringServerResult.ResultSucess ? m_engine.Erase() : result);
        }

        public bool GetDiskSpace(String path, ref long available, ref long total, ref long free)
        {
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));
            available = drive.AvailableFreeSpace;
            total = drive.TotalSize;
            free = drive.TotalFreeSpace;
            return true;
        }

        /// <summary>
        /// Checks that the work folder's drive can hold the job's files: 1 enough, 0 not enough
        /// (GetErrorDriveCount/GetErrorDriveInfo then tell which drive and how many KB it needs),
        /// -1 when the space cannot be read.
        /// </summary>
        public int CheckDiskSpace(discExportType exportType)
        {
            m_errorDrives.Clear();
            try
            {
                string work = m_engine.WorkFolder ?? EXPORTERSONYPC.Folder("Work");
                DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(work)));
                ulong required = m_engine.SourceSize;
                if ((ulong)drive.AvailableFreeSpace >= required)
                {
                    return 1;
                }
                diskSpaceCheckErrorInfo info = new diskSpaceCheckErrorInfo();
                info.driveId = (sbyte)(Char.ToUpper(drive.Name[0]) - 'A');
                info.requiredDiskSpace = required / 1024;
                m_errorDrives.Add(info);
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public int GetErrorDriveCount() { return m_errorDrives.Count; }
        public diskSpaceCheckErrorInfo GetErrorDriveInfo(int index) { return m_errorDrives[index]; }

        // What goes on the disc

        public void SetVideoData(ArrayList data) { m_engine.VideoData = data; }

        // On the fly from an HDD camcorder: its video files are written straight onto the disc.
        public void SetHDDVideoContentInfoList(ArrayList videoList)
        {
            ArrayList files = new ArrayList();
            foreach (hddVideoContentInfo video in videoList)
            {
                files.AddRange(video.filePaths);
            }
            m_engine.VideoData = files;
        }

        public void SetStillData(ArrayList data) { m_engine.StillData = data; }
        public void SetVideoSystem(bool bNTSC) { m_engine.VideoSystem = bNTSC ? VideoSystem.NTSC : VideoSystem.PAL; }
        String m_ctdFolder;
        dvdInformation m_dvdInformation;

        public bool SetCTDFolderPath(String folderPath)
        {
            m_ctdFolder = folderPath;
            return Directory.Exists(folderPath);
        }

        public void SetDVDInformation(ValueType info) { m_dvdInformation = (dvdInformation)info; }

        // Whether the bitrate may be lowered to fit the disc ("CBR"; "No" keeps it): the recording
        // then fits the files into the free space. "Format" erases the disc before it is written.
        public void SetDiscInfo(discInfo info)
        {
            m_engine.AdjustBitrate = info.adjustBitrate == "CBR";
            m_engine.Format = info.mediaForat == "Format";
        }

        // Menus, titles, metadata, recording details, the hardware transcoder and power management
        // shape the real engine's disc; the stand-in engine only copies the files, so it takes these
        // and ignores them. It keeps the on-the-fly type, the record section list and the
        // record folder: on the fly from an i.LINK camcorder (OnTheFlyExtension) the camcorder's
        // recordings, named in the section list, arrive in the record folder as it captures them.
        discOnTheFlyType m_onTheFly;
        ArrayList m_recordSections = new ArrayList();
        String m_recordFolder;
        public void SetMenuInfo(menuInfo info) { }
        public void SetRecordSectionList(ArrayList sections) { m_recordSections = sections; }
        public void SetRecordDateTime(String recordDateTime) { }
        public void SetRecordFolder(String folderPath) { m_recordFolder = folderPath; }
        public void SetCategoryID(String id) { }
        public void SetOnTheFly(discOnTheFlyType type) { m_onTheFly = type; }
        public void SetIsConvertAgain(bool value) { }
        public void SetNeedDeleteDvrmsMidFile(bool value) { }
        public void SetTsubakiFlags(bool useTsubaki, bool afterUse) { }
        public bool SetMetadata() { return true; }
        public bool SetFlags(powerStatus status) { return true; }
        public void SetPowerManagerStatus(bool enable) { }
        public bool StopPowerManage() { return true; }

        // Estimates: the stand-in's image is the files themselves.

        public AuthoringServerResult EstimateImageSize(String authoringDefinitionFilePath, ref ulong estimatedSpace, ref bool writableIfAdjustBitrate)
        {
            estimatedSpace = m_engine.SourceSize;
            writableIfAdjustBitrate = WritableIfAdjustBitrate();
            return AuthoringServerResult.ResultSucess;
        }

        public AuthoringServerResult EstimateAuthoringTime(String authoringDefinitionFilePath, ref uint estimatedTime)
        {
            uint time = 0;
            EstimateVirtualAuthoringTime(discEstimateType.DVD, ref time);
            estimatedTime = time;
            return AuthoringServerResult.ResultSucess;
        }

        /// <summary>
        /// Seconds to write the files at 10 MB/s.
        /// </summary>
        public bool EstimateVirtualAuthoringTime(discEstimateType type, ref uint burnTime)
        {
            burnTime = (uint)(m_engine.SourceSize / (10 * 1024 * 1024));
            return true;
        }

        public bool EstimateVirtualImageSize(discEstimateType type, ref ulong estimatedSpace, ref bool writableIfAdjustBitrate)
        {
            estimatedSpace = m_engine.SourceSize;
            writableIfAdjustBitrate = WritableIfAdjustBitrate();
            return true;
        }

        public bool EstimateVirtualImageSize(discEstimateType type, ref ulong estimatedSpace, ref bool writableIfAdjustBitrate, bool includeMenu)
        {
            return EstimateVirtualImageSize(type, ref estimatedSpace, ref writableIfAdjustBitrate);
        }

        /// <summary>
        /// The size of dwCount clips lasting dwDuration milliseconds in all at dwBitrate megabits per
        /// second (the callers pass 9, 12, 13 or 27): duration times bitrate.
        /// </summary>
        public bool EstimateVirtualImageSize(discEstimateType type, ulong dwDuration, uint dwBitrate, uint dwCount, ref ulong estimatedSpace, ref int writableIfAdjustBitrate)
        {
            estimatedSpace = dwDuration * dwBitrate * 1000000 / 8 / 1000;
            writableIfAdjustBitrate = WritableIfAdjustBitrate() ? 1 : 0;
            return true;
        }

        /// <summary>
        /// Whether the disc can take the material once the bitrate is lowered: a disc with free
        /// space is in the drive (a recording asked to adjust the bitrate fits the files into it).
        /// </summary>
        bool WritableIfAdjustBitrate()
        {
            StandInDrive drive = m_engine.CurrentDrive;
            return drive != null && drive.HasMedia && drive.Capacity > drive.UsedSpace;
        }

        // Converting and writing

        public bool IsFileNeedConvert(fileConvertType convertType, String fileName)
        {
            return MidFileMgrEngine.NeedToConvert(fileName);
        }

        public void ConvertMediaFile(fileConvertType convertType)
        {
            m_engine.Convert();
        }

        public void ConvertMediaFile(fileConvertType convertType, uint dwBitrate)
        {
            ConvertMediaFile(convertType);
        }

        public bool CancelConvert()
        {
            m_engine.Cancel();
            return true;
        }

        public bool ResetEventCancel() { return true; }

        /// <summary>
        /// Writes the disc; the ClickToDVD export types write the project into the folder given to
        /// SetCTDFolderPath instead, at once.
        /// </summary>
        public discExporterErrorCode StartDVDRecord(discExportType exportType)
        {
            m_engine.ExportType = exportType;
            // On the fly from an i.LINK camcorder the disc is made ready for the camcorder's stream
            // (BdjOnTheFlyRecordingReady); the writing starts at AutoCaptureCompleted.
            if (m_onTheFly == discOnTheFlyType.OnTheFlyExtension)
            {
                IAuthoringServerCallbackRef callback = m_engine.AuthoringCallback;
                if (m_engine.MediaCheck() != AuthoringServerResult.ResultSucess || callback == null)
                {
                    return discExporterErrorCode.UNKNOWN;
                }
                ThreadPool.QueueUserWorkItem(delegate { callback.BdjOnTheFlyRecordingReady(); });
                return discExporterErrorCode.DER_NO_ERR;
            }
            if (exportType == discExportType.COPY_XML_CONVERT || exportType == discExportType.COPY_XML_UPDATE ||
                exportType == discExportType.VIDEO_MK)
            {
                return m_engine.WriteProject(m_ctdFolder, m_dvdInformation);
            }
            return m_engine.Record();
        }

        public discExporterErrorCode StartDVDRecord(discExportType exportType, bool showProgress)
        {
            return StartDVDRecord(exportType);
        }

        public AuthoringServerResult StartAuthoring(ref String authoringDefinitionFilePath, bool showProgressDialog)
        {
            AuthoringServerResult result = m_engine.MediaCheck();
            if (result == AuthoringServerResult.ResultSucess)
            {
                m_engine.Record();
            }
            return result;
        }

        /// <summary>
        /// Starts the ClickToDVD program (a separate program) from the path GetClickToDvdPath
        /// gives; non-zero when it cannot be started.
        /// </summary>
        public long StartClickToDvd()
        {
            String path = "";
            GetClickToDvdPath(ref path);
            try
            {
                System.Diagnostics.Process.Start(path);
                return 0;
            }
            catch
            {
                return 1;
            }
        }

        public AuthoringServerResult CancelAuthoring()
        {
            m_engine.Cancel();
            return AuthoringServerResult.ResultSucess;
        }

        public void BreakAuthoring() { m_engine.Cancel(); }
        /// <summary>
        /// Writes the converted files once more, onto the disc now in the drive (another copy).
        /// </summary>
        public AuthoringServerResult ContinueAuthoring()
        {
            return m_engine.Record() == discExporterErrorCode.DER_NO_ERR ? AuthoringServerResult.ResultSucess : AuthoringServerResult.ResultErrorNoMedia;
        }
        public AuthoringServerResult UpdateProgress() { return AuthoringServerResult.ResultSucess; }
        public AuthoringServerResult StopStream() { m_engine.Cancel(); return AuthoringServerResult.ResultSucess; }

        /// <summary>
        /// The end of an on-the-fly capture: the camcorder's recordings are written onto the disc.
        /// </summary>
        public void AutoCaptureCompleted()
        {
            ArrayList files = new ArrayList();
            foreach (recordSection section in m_recordSections)
            {
                files.Add(Path.Combine(m_recordFolder, section.fileName));
            }
            m_engine.VideoData = files;
            m_engine.Record();
        }

        /// <summary>
        /// Removes the intermediate files of a conversion from the work folder.
        /// </summary>
        public bool DeleteTempFile(discExportType exportType)
        {
            foreach (string file in m_engine.SourceFiles)
            {
                string converted = Path.Combine(m_engine.WorkFolder ?? EXPORTERSONYPC.Folder("Work"), Path.GetFileName(file ?? ""));
                if (File.Exists(converted))
                {
                    File.Delete(converted);
                }
            }
            return true;
        }

        public bool DeleteTempFile(fileConvertType convertType)
        {
            return DeleteTempFile(discExportType.DVD);
        }

        public bool DeleteMidFile(fileConvertType convertType)
        {
            return DeleteTempFile(discExportType.DVD);
        }

        // Statics

        /// <summary>
        /// The menu language of the real engine's discs; the stand-in writes no menus.
        /// </summary>
        public static void SetDiscLangType(DiscLangType type)
        {
        }

        public static void GetUsableThemes(ref discThemeType type)
        {
            type = DiscExporterEngine.UsableThemes;
        }

        /// <summary>
        /// The ClickToDVD program's file, <root>\Programs\ClickToDVD\ClickToDVD.exe; the callers
        /// count the program as installed when that file exists.
        /// </summary>
        public static long GetClickToDvdPath(ref String path)
        {
            path = Path.Combine(Path.Combine(Path.Combine(EXPORTERSONYPC.Root, "Programs"), "ClickToDVD"), "ClickToDVD.exe");
            return 0;
        }

        /// <summary>
        /// The real engine keeps Windows AutoPlay from starting on an inserted disc; the stand-in's
        /// drives are folders, which AutoPlay never sees.
        /// </summary>
        public static void RegisterCancelAutoPlay()
        {
        }

        public static void RevokeCancelAutoPlay()
        {
        }
    }
}
