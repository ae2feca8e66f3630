/*
 * Wraps one CIDiscExporterWrapper in a lazily created singleton that the rest of AutoMode uses for
 * drive, media, authoring, conversion and estimation calls, most of which pass straight through to
 * the wrapper. The same object is given to the wrapper as its authoring, conversion and
 * device-change callback target, and passes the events it handles on to a single IManagerCallback
 * listener set through AttachNotify. Callers must run Initialize or InitializeWithWritingMode and
 * wait for the first AuthoringCompleted callback before the drive-list methods do any work. Drive
 * enumeration is started asynchronously, is serialized on the wrapper object, and reports back
 * through GetDriverListFinish. The flags isWritingStatus and m_bEstimating decide which progress
 * and failure events reach the listener.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Collections;
using ExporterWrapper;
using System.IO;
using OnimushaUICommon;
using Microsoft.Win32;
using System.Threading;

namespace AutoMode
{
    internal class AuthoringServerManager : Window, IAuthoringServerCallbackRef, IDiscExportConvertCallbackRef, IDeviceChangeNotifyRef
    {
        /// <summary>
        /// Process-wide mutex taken only by ThreadProGetDriverList around its listing; the Ex and
        /// Gen listings rely on the wrapper lock instead.
        /// </summary>
        static Mutex mutex = new Mutex();
        /// <summary>
        /// Lazily builds the one AuthoringServerManager; the lock makes concurrent first calls
        /// share one instance instead of each constructing its own wrapper and authoring server.
        /// </summary>
        private static class Factory
        {
            private static AuthoringServerManager authoringServerManager = null;
            private static object objlock = new object();
            public static AuthoringServerManager CreateAuthoringInstance()
            {
                lock(objlock)
                {
                    if( authoringServerManager == null)
                    {
                        authoringServerManager = new AuthoringServerManager();
                    }
                }
                // Read outside the lock; the field is only assigned once inside it, so every
                // caller gets the same instance.
                return authoringServerManager;
            }
        }

        #region メンバ変数

        CIDiscExporterWrapper   discExporterWrapper;
        /// <summary>
        /// Records whether the current run has already announced burning start. It is reset to
        /// false when recording, conversion or continuation starts and by conversion progress, then
        /// set by the first WritingProgress.
        /// </summary>
        bool                    isWritingStatus;
        /// <summary>
        /// Set to true only in AuthoringCompleted and gates the three drive-list methods; each
        /// Initialize call resets it, so the next completion is again treated as the end of
        /// initialization.
        /// </summary>
        bool                    isAuthoringServerInitSuccess = false;
        /// <summary>
        /// Passed to every UpdateMediaInformation call made by the drive listings; the public
        /// UpdateMediaInformation takes the caller's value instead.
        /// </summary>
        const uint              timeout = 80000;
        /// <summary>
        /// Registry key and value read by IsOnTheFly; a stored value equal to NOT_USE_ON_THE_FLY
        /// turns on-the-fly burning off.
        /// </summary>
        const string            VPCOMMON_PATH       = @"Software\Sony Corporation\PELVOVAN VP Common\General";
        const string            ON_THE_FLY_NAME     = "EnableOnTheFlyBurning";
        const string            NOT_USE_ON_THE_FLY  = "0";

        /// <summary>
        /// Shared by GetDriverList, GetDriverListEx and GetDriverListGen, so starting any listing
        /// first deals with whichever listing thread is still running.
        /// </summary>
        private Thread threadGetDriverList;
        private string getDriverListName = "GetDriverList";
        /// <summary>
        /// Last result stored by a drive listing. The public list methods return it at once, so a
        /// caller sees the previous run's value, or the type's default before any run.
        /// </summary>
        private AuthoringServerResult authoringServerResult;
        /// <summary>
        /// One list reused by every listing: cleared at the start of each run and passed by
        /// reference to the listener when the run ends.
        /// </summary>
        private ArrayList driverList = new ArrayList();
        /// <summary>
        /// The single listener. Relayed callbacks dereference it, so AttachNotify must run before
        /// the wrapper starts calling back.
        /// </summary>
        private IManagerCallback deviceChanceNotify;

        /// <summary>
        /// True only while the ArrayList-based EstimateVirtualImageSize overload is waiting on its
        /// worker thread; AuthoringFailed checks it.
        /// </summary>
        private bool m_bEstimating;
        #endregion

        #region コンストラクタ・デストラクタ

        /// <summary>
        /// Passes itself twice to the wrapper as callback target, then loads the wrapper and
        /// creates the authoring server; the Factory is the only caller.
        /// </summary>
        private AuthoringServerManager()
        {
            discExporterWrapper = new CIDiscExporterWrapper(this, this);
            discExporterWrapper.LoadAsWrapper();
            discExporterWrapper.CreateAuthoringServer();

            // Starts each process with a fresh FunTrace log for debug builds; File.Delete does
            // nothing when the file is absent.
            File.Delete(Path.GetTempPath() + "FunTrace.txt");
        }


        #endregion

        #region プロパティ

        /// <summary>
        /// Creates the manager and its wrapper on first access; every later access returns the same
        /// object.
        /// </summary>
        public static AuthoringServerManager GetAuthoringServerManagerInstance
        {
            get
            {
                return Factory.CreateAuthoringInstance();
            }
        }

        #endregion

        #region publicメソッド

        public AuthoringServerResult Reconnect(DvdType dvdType, string pLogFilePath, uint logFilePathLen)
        {
            return (discExporterWrapper.Reconnect(dvdType, pLogFilePath, logFilePathLen));
        }

        public AuthoringServerResult UpdateProgress()
        {
            return (discExporterWrapper.UpdateProgress());
        }

        public AuthoringServerResult StartAuthoring(ref string authoringDefinitionFilePath, bool showProgressDialog)
        {
            return (discExporterWrapper.StartAuthoring(ref authoringDefinitionFilePath, showProgressDialog));
        }

        public void BreakAuthoring()
        {
            discExporterWrapper.BreakAuthoring();
        }

        public bool IsFileNeedConvert(fileConvertType convertType, string fileName)
        {
            return discExporterWrapper.IsFileNeedConvert(convertType, fileName);
        }

        /// <summary>
        /// Resets the init flag first, so drive listings are refused until the server reports its
        /// first AuthoringCompleted. The detector is created and this object attached for device
        /// notifications whatever the init result is.
        /// </summary>
        public AuthoringServerResult InitializeWithWritingMode(DvdType dvdType, string pLogFilePath, uint logFilePathLen, DvdWritingMode writingMode)
        {
            isAuthoringServerInitSuccess = false;
            AuthoringServerResult ret = discExporterWrapper.InitializeWithWritingMode(dvdType, pLogFilePath, logFilePathLen, writingMode);
            discExporterWrapper.CreateDetector();
            discExporterWrapper.AttachNotify(this);
            return ret;
        }
        /// <summary>
        /// Same sequence as InitializeWithWritingMode, without a writing mode.
        /// </summary>
        public AuthoringServerResult Initialize(DvdType dvdType, string pLogFilePath, uint logFilePathLen)
        {
            isAuthoringServerInitSuccess = false;
            AuthoringServerResult ret = discExporterWrapper.Initialize(dvdType, pLogFilePath, logFilePathLen);
            discExporterWrapper.CreateDetector();
            discExporterWrapper.AttachNotify(this);
            return ret;
        }

        public AuthoringServerResult SetWorkFolder(string workFolder)
        {
            return (discExporterWrapper.SetWorkFolder(workFolder));
        }

        public AuthoringServerResult GetWorkFolder(ref string workFolder)
        {
            return (discExporterWrapper.GetWorkFolder(ref workFolder));
        }

        /// <summary>
        /// Blocks the caller until the erase worker finishes, because Join follows Start directly.
        /// Any failure, including one during the drive lookup, is swallowed, and nothing is
        /// returned.
        /// </summary>
        public void EraseMediaQuickly()
        {
            try
            {
                ThreadStart start = new ThreadStart(EraseMediaThreadingFun);

                Thread thread = new Thread(start);
                thread.IsBackground = true;
                thread.Start();
                thread.Join();
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// Looks up the selected drive index, reads that drive's info, and passes the drive letter
        /// value from it to the erase call as an int.
        /// </summary>
        private void EraseMediaThreadingFun()
        {
            uint uiCurDrive = 0;
            AuthoringDriveInfo info = new AuthoringDriveInfo();
            try
            {
                discExporterWrapper.GetCurrentDrive(ref uiCurDrive);
                discExporterWrapper.GetDriveInfo(uiCurDrive, ref info);

                discExporterWrapper.EraseMediaQuickly((int)info.dwDriveLetter);
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// Only forwards to the wrapper; it does not reset isAuthoringServerInitSuccess or clear
        /// the listener.
        /// </summary>
        public AuthoringServerResult Destroy()
        {
            return (discExporterWrapper.Destroy());
        }

        public AuthoringServerResult SelectDrive(sbyte driver)
        {
            return (discExporterWrapper.SelectDrive(driver));
        }

        public AuthoringServerResult SelectDrive(uint driver)
        {
            return (discExporterWrapper.SelectDrive(driver));
        }

        public AuthoringServerResult GetCurrentDrive(ref uint index)
        {
            return (discExporterWrapper.GetCurrentDrive(ref index));
        }

        public AuthoringServerResult Eject()
        {
            return (discExporterWrapper.Eject());
        }

        public AuthoringServerResult GetMediaType(ref MediaType mediaType)
        {
            return (discExporterWrapper.GetMediaType(ref mediaType));
        }

        public AuthoringServerResult GetMediaMaxCapacity(ref ulong maxCapacity)
        {
            return (discExporterWrapper.GetMediaMaxCapacity(ref maxCapacity));
        }

        public AuthoringServerResult GetMediaUsedSpace(ref ulong usedSpace)
        {
            return (discExporterWrapper.GetMediaUsedSpace(ref usedSpace));
        }

        public AuthoringServerResult GetMediaUsedSpaceByFileSize(ref ulong usedSpace)
        {
            return (discExporterWrapper.GetMediaUsedSpaceByFileSize(ref usedSpace));
        }

        public AuthoringServerResult GetMediaStatus(ref MediaStatus mediaStatus, ref uint capability)
        {
            return (discExporterWrapper.GetMediaStatus(ref mediaStatus, ref capability));
        }

        public AuthoringServerResult GetNumberOfDrives(ref uint driveCount)
        {
            return (discExporterWrapper.GetNumberOfDrives(ref driveCount));
        }

        public AuthoringServerResult GetNumberOfPrograms(ref uint dwExist, ref uint dwRest)
        {
            return (discExporterWrapper.GetNumberOfPrograms(ref dwExist, ref dwRest));
        }

        /// <summary>
        /// The caller's timeout goes through unchanged; the internal listings use the 80000
        /// constant instead.
        /// </summary>
        public AuthoringServerResult UpdateMediaInformation(uint timeout)
        {
            return (discExporterWrapper.UpdateMediaInformation(timeout));
        }

        public AuthoringServerResult UpdateMediaInformationAsync(DvdWritingMode writingMode)
        {
            return (discExporterWrapper.UpdateMediaInformationAsync(writingMode));
        }

        public AuthoringServerResult GetDVDType(ref DvdType dvdType)
        {
            return (discExporterWrapper.GetDVDType(ref dvdType));
        }

        public AuthoringServerResult EstimateImageSize(string authoringDefinitionFilePath, ref ulong estimatedSpace, ref bool writableIfAdjustBitrate)
        {
            return (discExporterWrapper.EstimateImageSize(authoringDefinitionFilePath, ref estimatedSpace, ref writableIfAdjustBitrate));
        }

        public AuthoringServerResult EstimateAuthoringTime(string authoringDefinitionFilePath, ref uint estimatedTime)
        {
            return (discExporterWrapper.EstimateAuthoringTime(authoringDefinitionFilePath, ref estimatedTime));
        }

        public bool EstimateVirtualAuthoringTime(discEstimateType discType,
                                                ref uint burnTime)
        {
            return (discExporterWrapper.EstimateVirtualAuthoringTime(           discType,
                                                                                ref burnTime));
        }

        public AuthoringServerResult GetBitrateConversionCapability(ref uint capability)
        {
            return (discExporterWrapper.GetBitrateConversionCapability(ref capability));
        }

        public AuthoringServerResult CanAppendProgramToMedia(ref uint number)
        {
            return (discExporterWrapper.CanAppendProgramToMedia(ref number));
        }

        public AuthoringServerResult CancelAuthoring()
        {
            return (discExporterWrapper.CancelAuthoring());
        }
        /// <summary>
        /// Resets the burning flag so the next WritingProgress sends NotifyBurningStarted again,
        /// and sets the wake-up-display flag before resuming.
        /// </summary>
        public AuthoringServerResult ContinueAuthoring()
        {
            isWritingStatus = false;
            discExporterWrapper.SetFlags(powerStatus.WAKE_UP_DISPLAY);
            return (discExporterWrapper.ContinueAuthoring());
        }

        public AuthoringServerResult GetVideoSystem(ref VideoSystem videoSystem)
        {
            return (discExporterWrapper.GetVideoSystem(ref videoSystem));
        }

        public AuthoringServerResult GetBaseModuleVersion(ref string pString)
        {
            return (discExporterWrapper.GetBaseModuleVersion(ref pString));
        }

        public void SetMenuInfo(menuInfo Info)
        {
            discExporterWrapper.SetMenuInfo( Info );
        }

        /// <summary>
        /// Aborts and waits for any listing thread still running, then starts a new one and returns
        /// at once with the previous run's result; the fresh list arrives through
        /// GetDriverListFinish. Before initialization completes it starts nothing. An exception
        /// from Abort, Join or Start leaves the stored result unchanged.
        /// </summary>
        public AuthoringServerResult GetDriverList()
        {
            try
            {
                if (!isAuthoringServerInitSuccess)
                    return authoringServerResult;

                if ((threadGetDriverList != null) && threadGetDriverList.IsAlive)
                {
                    threadGetDriverList.Abort();
                    threadGetDriverList.Join();
                }
                ThreadStart start = new ThreadStart(ThreadProGetDriverList);
                threadGetDriverList = new Thread(start);
                threadGetDriverList.Name = getDriverListName;
                threadGetDriverList.Start();
            }
            catch
            {
                //do nothing
            }

            return authoringServerResult;
        }

        /// <summary>
        /// Holds the static mutex and the wrapper lock while it clears the list, tells the listener
        /// a drive scan has begun, refreshes media information and lets the wrapper fill driverList
        /// in one call. The wrapper's result is stored and handed to the listener with the list. An
        /// exception before the finish call is swallowed, and the listener then gets no
        /// GetDriverListFinish.
        /// </summary>
        private void ThreadProGetDriverList()
        {
            bool ownsMutex = false;
            try
            {
                ownsMutex = mutex.WaitOne();
                // The wrapper lock is the one the Ex and Gen listings hold, so no two listings
                // clear and fill driverList at once.
                lock (discExporterWrapper)
                {
                    driverList.Clear();
                    deviceChanceNotify.NotifyGetDriveInfo();

                    uint driveCount = 0;
                    discExporterWrapper.GetNumberOfDrives(ref driveCount);

                    discExporterWrapper.UpdateMediaInformation(timeout);
                    DriverInfoWrapper driverInfo = new DriverInfoWrapper();
                    discExporterWrapper.GetMediaType(ref driverInfo.mediaType);

                    // Replaces authoringServerResult, so later calls to the public list methods
                    // return this value.
                    authoringServerResult = discExporterWrapper.GetDriverList(driverList);
                    deviceChanceNotify.GetDriverListFinish(ref driverList, ref authoringServerResult);
                }
            }
            catch
            {
            }
            finally
            {
                // A worker aborted before WaitOne returned does not own the mutex, and releasing
                // it would throw out of this thread.
                if (ownsMutex)
                {
                    mutex.ReleaseMutex();
                }
            }


        }

        private delegate void DelegateThreadProGetDriverListEx();
        /// <summary>
        /// Unlike GetDriverList, it waits for a running listing thread to end instead of aborting
        /// it. The new thread only posts the enumeration to this window's dispatcher, so the
        /// enumeration runs on the dispatcher's thread and the value returned is the previous one.
        /// </summary>
        public AuthoringServerResult GetDriverListEx()
        {
            try
            {
                if (!isAuthoringServerInitSuccess)
                    return authoringServerResult;

                if ((threadGetDriverList != null) && threadGetDriverList.IsAlive)
                {
                    threadGetDriverList.Join();
                }
                ThreadStart start = new ThreadStart(ThreadProGetDriverListEx);
                threadGetDriverList = new Thread(start);
                threadGetDriverList.Name = getDriverListName;
                threadGetDriverList.Start();
            }
            catch
            {

            }

            return authoringServerResult;
        }

        /// <summary>
        /// Walks drive indexes 0 to driveCount-1, selecting each in turn and refreshing its media
        /// information before reading its info, display name and media type. With zero drives the
        /// listener gets an empty list. authoringServerResult is not reassigned here, so the
        /// listener receives the value left by the last plain or Gen listing.
        /// </summary>
        private void DelThreadProGetDriverListEx()
        {
            try
            {
                // Locking the wrapper serializes this enumeration with the other two listings.
                lock (discExporterWrapper)
                {
                    driverList.Clear();
                    deviceChanceNotify.NotifyGetDriveInfo();

                    uint driveCount = 0;
                    discExporterWrapper.GetNumberOfDrives(ref driveCount);

                    for (uint i = 0; i < driveCount; i++)
                    {
                        // Selecting each index in turn leaves the last drive selected when the
                        // loop ends.
                        discExporterWrapper.SelectDrive(i);
                        discExporterWrapper.UpdateMediaInformation(timeout);
                        DriverInfoWrapper driverInfoWrapper = new DriverInfoWrapper();
                        AuthoringDriveInfo driveInfo = new AuthoringDriveInfo();
                        discExporterWrapper.GetDriveInfo(i, ref driveInfo);
                        // Treats dwDriveLetter as a zero-based index and turns it into an ASCII
                        // letter: index 0 gives 'A' (65) and index 3 gives 'D' (68). The sbyte
                        // matches the drive parameter type of GetDirveDisplayName.
                        driverInfoWrapper.driver = (sbyte)(driveInfo.dwDriveLetter + 'A');
                        discExporterWrapper.GetDirveDisplayName(driverInfoWrapper.driver, ref driverInfoWrapper.dispName);
                        discExporterWrapper.GetMediaType(ref driverInfoWrapper.mediaType);
                        driverList.Add(driverInfoWrapper);
                    }
                    deviceChanceNotify.GetDriverListFinish(ref driverList, ref authoringServerResult);
                }
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// Runs on the listing thread but only queues DelThreadProGetDriverListEx at Normal
        /// priority, so this thread ends almost at once.
        /// </summary>
        private void ThreadProGetDriverListEx()
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new DelegateThreadProGetDriverListEx(DelThreadProGetDriverListEx));
        }

        /// <summary>
        /// Same abort-then-start sequence as GetDriverList, running ThreadProGetDriverListGen.
        /// </summary>
        public AuthoringServerResult GetDriverListGen()
        {
            try
            {
                if (!isAuthoringServerInitSuccess)
                    return authoringServerResult;

                if ((threadGetDriverList != null) && threadGetDriverList.IsAlive)
                {
                    threadGetDriverList.Abort();
                    threadGetDriverList.Join();
                }
                ThreadStart start = new ThreadStart(ThreadProGetDriverListGen);
                threadGetDriverList = new Thread(start);
                threadGetDriverList.Name = getDriverListName;
                threadGetDriverList.Start();
            }
            catch
            {

            }

            return authoringServerResult;
        }

        /// <summary>
        /// Refreshes media information once and stores that call's result. It then reads each
        /// drive's letter and display name without selecting drives or reading media types, so the
        /// selected drive is left as it was.
        /// </summary>
        private void ThreadProGetDriverListGen()
        {
            try
            {
                lock (discExporterWrapper)
                {
                    driverList.Clear();
                    deviceChanceNotify.NotifyGetDriveInfo();
                    authoringServerResult = discExporterWrapper.UpdateMediaInformation(timeout);

                    uint driveCount = 0;
                    discExporterWrapper.GetNumberOfDrives(ref driveCount);

                    for (uint i = 0; i < driveCount; i++)
                    {
                        DriverInfoWrapper driverInfoWrapper = new DriverInfoWrapper();
                        AuthoringDriveInfo driveInfo = new AuthoringDriveInfo();
                        discExporterWrapper.GetDriveInfo(i, ref driveInfo);
                        driverInfoWrapper.driver = (sbyte)(driveInfo.dwDriveLetter + 'A');
                        discExporterWrapper.GetDirveDisplayName(driverInfoWrapper.driver, ref driverInfoWrapper.dispName);
                        driverList.Add(driverInfoWrapper);
                    }
                    deviceChanceNotify.GetDriverListFinish(ref driverList, ref authoringServerResult);
                }
            }
            catch
            {
            }
        }

        public int GetDirveDisplayName(sbyte sbyDrive, ref String driveName)
        {
            return (discExporterWrapper.GetDirveDisplayName(sbyDrive, ref driveName));
        }

        public AuthoringServerResult CheckAuthoringServerStatus()
        {
            return (discExporterWrapper.CheckAuthoringServerStatus());
        }

        public void SetDiscInfo(discInfo info)
        {
            discExporterWrapper.SetDiscInfo(info);
        }

        public void SetVideoData(ArrayList data)
        {
            discExporterWrapper.SetVideoData(data);
        }

        public void SetHddVideoContentList(ArrayList videoList)
        {
            discExporterWrapper.SetHDDVideoContentInfoList(videoList);
        }
        
        public void SetOnTheFly(discOnTheFlyType type)
        {
            discExporterWrapper.SetOnTheFly(type);
        }

        public void SetStillData(ArrayList data)
        {
            discExporterWrapper.SetStillData(data);
        }

        public void SetVideoSystem(bool bNTSC)
        {
            discExporterWrapper.SetVideoSystem(bNTSC);
        }

        /// <summary>
        /// Resets the burning flag and sets wake-up-display before starting, so the first
        /// WritingProgress of this recording sends NotifyBurningStarted.
        /// </summary>
        public discExporterErrorCode StartDVDRecord(discExportType exportType)
        {
            isWritingStatus = false;
            discExporterWrapper.SetFlags(powerStatus.WAKE_UP_DISPLAY);
            return (discExporterWrapper.StartDVDRecord(exportType, true));
        }

        public bool DeleteTempFile(discExportType exportType)
        {
            return (discExporterWrapper.DeleteTempFile(exportType));
        }

        /// <summary>
        /// Also calls SetPowerManagerStatus(false) before setting the wake-up flag, which the
        /// recording and continue paths do not do.
        /// </summary>
        public void ConvertMediaFile(fileConvertType convertType)
        {
            isWritingStatus = false;
            discExporterWrapper.SetPowerManagerStatus(false);
            discExporterWrapper.SetFlags(powerStatus.WAKE_UP_DISPLAY);
            discExporterWrapper.ConvertMediaFile(convertType);
        }

        /// <summary>
        /// Same steps as the one-argument overload, passing dwBitrate on to the wrapper.
        /// </summary>
        public void ConvertMediaFile(fileConvertType convertType, uint dwBitrate)
        {
            isWritingStatus = false;
            discExporterWrapper.SetPowerManagerStatus(false);
            discExporterWrapper.SetFlags(powerStatus.WAKE_UP_DISPLAY);
            discExporterWrapper.ConvertMediaFile(convertType, dwBitrate);
        }

        public void SetDVDInformation(ValueType info)
        {
            discExporterWrapper.SetDVDInformation(info);
        }

        public bool EstimateVirtualImageSize(discEstimateType disctype,
                                            ref ulong estimatedSpace,
                                            ref bool pWritableIfAdjustBitrate)
        {
            return (discExporterWrapper.EstimateVirtualImageSize(
                                                                    disctype,
                                                                    ref estimatedSpace,
                                                                    ref pWritableIfAdjustBitrate,
                                                                    true));
        }

        /// <summary>
        /// Reads its arguments from slots 0 to 3 of the list, calls the wrapper, then appends the
        /// space, the writable flag and the return value as slots 4, 5 and 6. If the wrapper
        /// throws, nothing is appended.
        /// </summary>
        private void EstimateVirtualImageSizeThread(Object obj)
        {
            try
            {
                ArrayList list = (ArrayList)obj;
                ulong estimatedSpace = 0;
                int writableIfAdjustBitrate = 0;

                bool bRet = discExporterWrapper.EstimateVirtualImageSize(
                                                                (discEstimateType)list[0],
                                                                (ulong)list[1],
                                                                (uint)list[2],
                                                                (uint)list[3],
                                                                ref estimatedSpace,
                                                                ref writableIfAdjustBitrate);
                list.Add(estimatedSpace);
                list.Add(writableIfAdjustBitrate);
                list.Add(bRet);
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// Runs the estimate on a background thread and joins it at once, so the caller blocks.
        /// m_bEstimating stays true the whole time, so AuthoringFailed callbacks raised meanwhile
        /// are dropped. Example: if the worker appended nothing, reading ret[4] throws
        /// ArgumentOutOfRangeException, which is caught here, and the method returns false with the
        /// ref outputs unchanged. The finally clears the flag on every path.
        /// </summary>
        public bool EstimateVirtualImageSize(discEstimateType disctype,
                                            ulong dwDuration,
                                            uint dwBitrate,
                                            uint dwCount,
                                            ref ulong pEstimatedSpace,
                                            ref int pWritableIfAdjustBitrate)
        {
            bool bRet = true;

            try
            {
                m_bEstimating = true;

                ParameterizedThreadStart start = new ParameterizedThreadStart(EstimateVirtualImageSizeThread);

                ArrayList ret = new ArrayList();
                // Each value is boxed as its declared type, so the worker's unboxing casts must
                // name the same types (ulong, uint, uint) or they throw InvalidCastException.
                ret.Add(disctype);
                ret.Add(dwDuration);
                ret.Add(dwBitrate);
                ret.Add(dwCount);

                Thread thread = new Thread(start);
                thread.IsBackground = true;
                thread.Start(ret);
                thread.Join();

                pEstimatedSpace = (ulong)ret[4];
                pWritableIfAdjustBitrate = (int)ret[5];
                bRet = (bool)ret[6];
            }
            catch
            {
                bRet = false;
            }
            finally
            {
                m_bEstimating = false;
            }
            return bRet;
        }

        public bool SetCTDFolderPath(string folderPath)
        {
            return (discExporterWrapper.SetCTDFolderPath(folderPath));
        }

        public bool CancelConvert()
        {
            return (discExporterWrapper.CancelConvert());
        }

        public bool ResetEventCancel()
        {
            return (discExporterWrapper.ResetEventCancel());
        }

        public void DestroyDetector()
        {
            discExporterWrapper.DestroyDetector();
        }

        public bool SetFlags(powerStatus status)
        {
            return (discExporterWrapper.SetFlags(status));
        }

        public bool StopPowerManage()
        {
            return (discExporterWrapper.StopPowerManage());
        }

        /// <summary>
        /// Calls the wrapper's static method and does not use this instance's wrapper.
        /// </summary>
        public long GetClickToDvdPath(ref String strPath)
        {
            return (CIDiscExporterWrapper.GetClickToDvdPath(ref strPath));
        }

        public bool GetDiskSpace(string lpPath,
                                 ref long lAvilable,
                                 ref long lTotal,
                                 ref long lFreeSpace)
        {
            return (discExporterWrapper.GetDiskSpace(lpPath, ref lAvilable, ref lTotal, ref lFreeSpace));
        }

        public long StartClickToDvd()
        {
            return (discExporterWrapper.StartClickToDvd());
        }

        /// <summary>
        /// Keeps exactly one listener; a new call replaces the previous one rather than adding to
        /// it.
        /// </summary>
        public void AttachNotify(IManagerCallback notify)
        {
            try
            {
                if (deviceChanceNotify == null)
                {
                    deviceChanceNotify = notify;

                }
                else
                {
                    deviceChanceNotify = null;
                    deviceChanceNotify = notify;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the listener only when the same reference is passed, so detaching an older
        /// listener cannot remove a newer one.
        /// </summary>
        public void DetachNotify(IManagerCallback notify)
        {
            if (deviceChanceNotify == notify)
            {
                deviceChanceNotify = null;
            }
        }

        public long StopDiscWatcher()
        {
            return (discExporterWrapper.StopDiscWatcher());
        }

        public long StartDiscWatcher()
        {
            return (discExporterWrapper.StartDiscWatcher());
        }

        public bool SetMetadata()
        {
            return (discExporterWrapper.SetMetadata());
        }

        public bool IsCanAppendBdJava()
        {
            return (discExporterWrapper.IsCanAppendBdJava());
        }

        public void SetCategoryID(String val)
        {
            discExporterWrapper.SetCategoryID( val );
        }

        private bool IsSupportOnTheFly()
        {
            bool bRet = true;
            try
            {
                bRet = discExporterWrapper.IsSupportOnTheFly();
            }
            catch
            {
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// A registry value equal to "0" disables the feature; any other value, or a read that
        /// throws, enables it. An enabled result must then pass IsTemujin3Up and finally the
        /// singleton's IsSupportOnTheFly, which yields false if the wrapper throws.
        /// </summary>
        public static bool IsOnTheFly()
        {
            bool bRet = false;
            // ON THE FLY有効かの確認
            try
            {
                if (Regedit.Read(VPCOMMON_PATH, ON_THE_FLY_NAME) == NOT_USE_ON_THE_FLY)
                {
                    bRet = false;
                }
                else
                {
                    bRet = true;
                }
            }
            catch
            {
                bRet = true;
            }

            if (bRet)
            {
                // TEMUJIN用ライティングライブラリのサポートバージョン情報のチェック
                if (!IExporterUtilityToolWrapper.IsTemujin3Up())
                {
                    bRet = false;
                }
            }

            // Calling the getter here builds the singleton if it does not exist yet, which
            // constructs the wrapper and the authoring server.
            if (bRet && (AuthoringServerManager.GetAuthoringServerManagerInstance != null))
            {
                // Temujinバージョンのチェック
                if (!AuthoringServerManager.GetAuthoringServerManagerInstance.IsSupportOnTheFly()
                    || !IExporterUtilityToolWrapper.IsTemujin3Up())
                {
                    bRet = false;
                }
            }

            return bRet;
        }


        /// <summary>
        /// This setter and the ones after it wrap their wrapper call in try/catch and swallow any
        /// exception, so callers get no signal of failure.
        /// </summary>
        public void SetRecordSectionList(ArrayList rectSecList)
        {
            try
            {
                discExporterWrapper.SetRecordSectionList(rectSecList);
            }
            catch
            {
                // do nothing
            }
        }

        public void AutoCaptureCompleted()
        {
            try
            {
                discExporterWrapper.AutoCaptureCompleted();
            }
            catch
            {
                // do nothing
            }
        }

        public void SetRecordDateTime(string recordDateTime)
        {
            try
            {
                discExporterWrapper.SetRecordDateTime(recordDateTime);
            }
            catch
            {
                // do nothing
            }
        }

        public void SetRecordFolder(string folderPath)
        {
            try
            {
                discExporterWrapper.SetRecordFolder(folderPath);
            }
            catch
            {
                // do nothing
            }
        }

        public void SetTsubakiFlags(bool bFlags)
        {
            try
            {
                discExporterWrapper.SetTsubakiFlags(bFlags, true);
            }
            catch
            {
                // do nothing
            }
        }
        /// <summary>
        /// Returns default(AuthoringServerResult) if the wrapper throws.
        /// </summary>
        public AuthoringServerResult StopStream()
        {
            AuthoringServerResult result = default(AuthoringServerResult);
            try
            {
                result = discExporterWrapper.StopStream();
            }
            catch
            {
                // do nothing
            }
            return result;
        }

        #endregion

        #region IAuthoringServerCallbackRefメンバ

        /// <summary>
        /// Callbacks without try/catch, like this one, dereference deviceChanceNotify directly, so
        /// a callback that arrives with no listener attached throws NullReferenceException back to
        /// the wrapper.
        /// </summary>
        public void AuthoringAborted()
        {
            deviceChanceNotify.AuthoringAborted();
        }

        /// <summary>
        /// The first completion after Initialize is treated as the end of initialization: it starts
        /// the disc watcher, opens the drive-list gate and sends InitAuthoringCompleted. Later
        /// completions are passed on as AuthoringCompleted. If StartDiscWatcher throws, the flag
        /// stays false and the next completion takes the init path again.
        /// </summary>
        public void AuthoringCompleted()
        {
            try
            {
                if (!isAuthoringServerInitSuccess)
                {
                    discExporterWrapper.StartDiscWatcher();
                    isAuthoringServerInitSuccess = true;

                    deviceChanceNotify.InitAuthoringCompleted();
                }
                else
                {
                    deviceChanceNotify.AuthoringCompleted();
                }
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// m_bEstimating is set only by the ArrayList-based EstimateVirtualImageSize overload. The
        /// two-ref overload and EstimateImageSize leave it false, so failures during those calls
        /// still reach the listener.
        /// </summary>
        public void AuthoringFailed(AuthoringServerResult result)
        {
            if (m_bEstimating)
            {
                return;          // 容量見積り中の場合は通知しない
            }

            deviceChanceNotify.AuthoringFailed(result);
        }

        /// <summary>
        /// Conversion progress reaches the listener as WritingProgress. It also clears
        /// isWritingStatus, so a writing phase that follows conversion announces burning start
        /// again.
        /// </summary>
        public void ConvertingProgress(uint progress, uint remainTime, AuthoringProgressInfo progressInfo)
        {
            isWritingStatus = false;
            deviceChanceNotify.WritingProgress(progress, remainTime, progressInfo);
        }

        /// <summary>
        /// Received but not passed on; the listener gets no stop notification.
        /// </summary>
        public void AuthoringStopped()
        {
        }

        /// <summary>
        /// Sends NotifyBurningStarted and sets wake-up-display only on the first progress since the
        /// flag was last reset; every call, including that first one, then forwards the progress.
        /// Example: three writing callbacks after StartDVDRecord give one NotifyBurningStarted and
        /// three WritingProgress calls.
        /// </summary>
        public void WritingProgress(uint progress, uint remainTime, AuthoringProgressInfo progressInfo)
        {
            if (!isWritingStatus)
            {
                isWritingStatus = true;
                deviceChanceNotify.NotifyBurningStarted();
                discExporterWrapper.SetFlags(powerStatus.WAKE_UP_DISPLAY);
            }
            deviceChanceNotify.WritingProgress(progress, remainTime, progressInfo);
        }
        
        #endregion

        #region IAuthoringServerCallbackRefメンバ

        public void BdjOnTheFlyRecordingReady()
        {
            deviceChanceNotify.BdjOnTheFlyRecordingReady();
        }

        #endregion


        #region IDiscExportConvertCallbackRef メンバ
        /// <summary>
        /// Direct-recording progress stops here and is not forwarded to the listener.
        /// </summary>
        public void DirectRecordingFinalizingProgress(uint progress, uint remainTime)
        {
        }

        public void DirectRecordingWritingProgress(long writeSize)
        {
        }

        public void FileConvertCompleted()
        {
            deviceChanceNotify.FileConvertCompleted();
        }

        public void FileConvertFailed(fileConvertErrorCode errorCode)
        {
            deviceChanceNotify.FileConvertFailed(errorCode);
        }

        public void FileConvertNotifyProcess(uint ulProcess, uint ulRemainTime, uint ulCurIndex, uint ulTotalCount, bool bFailed, bool bUseTSUBAKI)
        {
            deviceChanceNotify.FileConvertNotifyProcess(ulProcess, ulRemainTime, ulCurIndex, ulTotalCount, bFailed, bUseTSUBAKI);
        }

        /// <summary>
        /// Handled as a no-op; the listener is not told about the size condition.
        /// </summary>
        public void HDFileOverSize()
        {
        }

        public void NotifyStopProgram(stopProgram method)
        {
            deviceChanceNotify.NotifyStopProgram(method);
        }

        public void NotifyConvertAgain(uint ulProgress)
        {
            deviceChanceNotify.NotifyConvertAgain(ulProgress);
        }

        /// <summary>
        /// Goes to the wrapper rather than the listener, unlike the callbacks around it.
        /// </summary>
        public void SetIsConvertAgain(bool value)
        {
            discExporterWrapper.SetIsConvertAgain(value);
        }

        #endregion

        #region IAuthoringServerCallbackRefメンバ

        /// <summary>
        /// Explicit interface members forward to the public methods, so calls through the interface
        /// and through the class behave the same.
        /// </summary>
        void IAuthoringServerCallbackRef.ConvertingProgress(uint progress, uint remainTime, AuthoringProgressInfo progressInfo)
        {
            ConvertingProgress(progress, remainTime, progressInfo);
        }

        void IAuthoringServerCallbackRef.WritingProgress(uint progress, uint remainTime, AuthoringProgressInfo progressInfo)
        {
            WritingProgress(progress, remainTime, progressInfo);
        }

        void IAuthoringServerCallbackRef.DirectRecordingFinalizingProgress(uint progress, uint remainTime)
        {
            DirectRecordingFinalizingProgress(progress, remainTime);
        }
        #endregion

        #region IDiscExportConvertCallbackRef メンバ

        /// <summary>
        /// Forwards to the public method of the same name, as the authoring callbacks above do.
        /// </summary>
        void IDiscExportConvertCallbackRef.FileConvertNotifyProcess(uint ulProcess, uint ulRemainTime, uint ulCurIndex, uint ulTotalCount, bool bFailed, bool bUseTSUBAKI)
        {
            FileConvertNotifyProcess(ulProcess, ulRemainTime, ulCurIndex, ulTotalCount, bFailed, bUseTSUBAKI);
        }

        void IDiscExportConvertCallbackRef.NotifyConvertAgain(uint ulProgress)
        {
            NotifyConvertAgain(ulProgress);
        }

        #endregion

        #region IDeviceChangeNotifyRef メンバ
        /// <summary>
        /// Device-change events arrive after Initialize has attached this object to the wrapper's
        /// detector; each one is passed to the listener with the drive value unchanged.
        /// </summary>
        public void DiskInsert(sbyte driver)
        {
            deviceChanceNotify.DiskInsert(driver);
        }

        public void DiskEject(sbyte driver)
        {
            deviceChanceNotify.DiskEject(driver);
        }

        public void DeviceAdded(sbyte driver)
        {
            deviceChanceNotify.DeviceAdded(driver);
        }

        public void DeviceRemoved(sbyte driver)
        {
            deviceChanceNotify.DeviceRemoved(driver);
        }

        /// <summary>
        /// Interface entry points for the detector; each forwards to the matching public method
        /// above.
        /// </summary>
        void IDeviceChangeNotifyRef.DiskInsert(sbyte driver)
        {
            DiskInsert(driver);
        }

        void IDeviceChangeNotifyRef.DiskEject(sbyte driver)
        {
            DiskEject(driver);
        }

        void IDeviceChangeNotifyRef.DeviceAdded(sbyte driver)
        {
            DeviceAdded(driver);
        }

        void IDeviceChangeNotifyRef.DeviceRemoved(sbyte driver)
        {
            DeviceRemoved(driver);
        }


        #endregion

        #region デバッグ補助用
        /// <summary>
        /// Builds one line from the current time, the calling method and that call's source line
        /// and column, and appends it to FunTrace.txt in the temp folder, the file the constructor
        /// deletes. Conditional("DEBUG") removes calls to it from non-debug builds. Without symbol
        /// files the line and column read 0. Any I/O error is ignored.
        /// </summary>
        [Conditional("DEBUG")]
        private void FunTrace()
        {
            try
            {
                string jikan, kannsuu, retu, gyou, meisai;
                DateTime check = DateTime.Now;
                jikan = check.ToString();
                StackTrace sTrac = new StackTrace(true);
                // Frame 1 is the method that called FunTrace, not FunTrace itself.
                kannsuu = sTrac.GetFrame(1).GetMethod().ToString();
                int iGyou = sTrac.GetFrame(1).GetFileLineNumber();
                gyou = iGyou.ToString();
                int iRetu = sTrac.GetFrame(1).GetFileColumnNumber();
                retu = iRetu.ToString();
                meisai = jikan + ": " + kannsuu + ": " + gyou + ":" + retu + "  " + Environment.NewLine;
                File.AppendAllText(Path.GetTempPath() + "FunTrace.txt", meisai);
            }
            catch
            { }
        }
        #endregion

    }
}
