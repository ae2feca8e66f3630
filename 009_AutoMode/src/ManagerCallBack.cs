/*
 * Declares two internal callback interfaces, which are visible only inside this assembly because
 * they have no access modifier. The first receives notifications about authoring, writing
 * progress, drive lists, disc and device changes, and file conversion. The second lets a page
 * report drive selection, analog capture start and the repeat-burn choice to an implementer.
 */
using System;
using System.Windows;
using System.Collections;
using ExporterWrapper;

namespace AutoMode
{
    interface IManagerCallback
    {
        void AuthoringAborted();
        void InitAuthoringCompleted();
        void AuthoringCompleted();
        void AuthoringFailed(AuthoringServerResult result);
        void WritingProgress(uint progress, uint remainTime, AuthoringProgressInfo progressInfo);
        /// <summary>
        /// Both parameters are passed by ref, so the implementer can replace the list and the
        /// result that the caller then sees.
        /// </summary>
        void GetDriverListFinish(ref ArrayList driverInfoList, ref AuthoringServerResult result);
        void NotifyBurningStarted();
        void DiskEject(sbyte driver);
        void DiskInsert(sbyte driver);
        void DeviceRemoved(sbyte driver);
        void DeviceAdded(sbyte driver);
        void FileConvertCompleted();
        void FileConvertFailed(fileConvertErrorCode errorCode);
        void FileConvertNotifyProcess(uint ulProcess, uint ulRemainTime, uint ulCurIndex, uint ulTotalCount, bool bFailed, bool bUseTSUBAKI);
        void NotifyStopProgram(stopProgram method);
        void NotifyGetDriveInfo();
        void NotifyConvertAgain(UInt32 ulProgress);
        void BdjOnTheFlyRecordingReady();
    };

    interface IPageExchangeCallback
    {
        void SelectedDriverNotify(sbyte driverIndex);
        void NotifyAnalogCaptureStart();
        void NotifyBrunDiscAgain(bool brunDiscAgain);
        /// <summary>
        /// Unlike the other members of this interface, this one returns a bool to the caller for
        /// the given drive index.
        /// </summary>
        bool SelectedDriverCheck(sbyte driverIndex);
    }
}
