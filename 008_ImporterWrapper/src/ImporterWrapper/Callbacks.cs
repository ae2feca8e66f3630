/*
 * Declares the contracts that importers report back through: capture and link events, analog
 * capture events, five DCF status overloads, disc copy progress, and drive arrival or removal.
 * Each interface is implemented outside the wrapper and only called from it.
 */
namespace ImporterWrapper
{
	// Callback interfaces the importers call back through (implemented by the programs' windows).

	public interface ILinkCallbackRef
	{
		void DeviceStateChanged(int devicestate);
		void ScanTapeComplete(bool IsComplete);
		void PlaySiteChanged(string playsite);
		void onCloseCaptureFileComplete(CopyFileInfo info);
		void onNotifyDroppedFrames(uint DroppedFrames);
		void onNotifyCaptureSplit();
		void onNotifyFileCount(uint fileCount);
		void onNotifyCreateCaptureFile(string fileName);
		void onNotifyCaptureStartTime();
		void OnNotifyStatus(UPDATEINFOTYPE type, CopyFileInfo fileInfo, ERRORTYPE error);
	}

	public interface IAnalogCallbackRef
	{
		void CapturingCompleted();
		void WritingTickTime(uint tickTime);
		void NotifyAnalogCapturingScheduled();
		void NotifyAnalogCapturingExistMceUIExe();
		void NotifyAnalogCapturingDiskIsFull();
		void NotifyCapturingFailed(int errorcode);
		void NotifyCopyProtectChanged(bool bChange);
		void NotifyTunerReleased();
		void NotifyStopProgram(stopProgram method);
		void NotifyNASReadOnly();
	}

	/// <summary>
	/// The five OnNotifyStatus overloads differ only in their parameters, so which one the importer
	/// calls decides what the status carries: progress, a time percentage with an error, a bare
	/// error, a file name with an error, or a stop.
	/// </summary>
	public interface IDCFCallback
	{
		void OnNotifyStatus(UPDATEINFOTYPE type, ProgressInfo progressInfo);
		void OnNotifyStatus(UPDATEINFOTYPE type, ProgressInTime percentage, ERRORTYPE error);
		void OnNotifyStatus(UPDATEINFOTYPE type, ERRORTYPE error);
		void OnNotifyStatus(UPDATEINFOTYPE type, string fileName, ERRORTYPE error);
		void OnNotifyStatus(stopProgram status);
	}

	public interface DiscEventObserverRef
	{
		void Update(discEventCode eventCode, string fileName, string ThumbName, int currentNo, int TotalNum, int progress, int totalProgress, int remainTime, string desFileName, CopyFileInfo copyFileInfo);
	}

	/// <summary>
	/// CVirtualWndWrapper keys observers by GetHashCode, so how an implementation hashes decides
	/// which observers count as the same entry.
	/// </summary>
	public interface IDeviceObserverRef
	{
		/// <summary>
		/// CVirtualWndWrapper passes drive as "X:\"; on arrival driveWithLabel is "Label (X:)", or
		/// just the drive when the label can't be read, and on removal it is a single space.
		/// </summary>
		void UpdateDeviceInfo(deviceEvent devent, string drive, string driveWithLabel);
	}
}
