/*
 * Prepares one automatic import-and-burn run and checks that it can go ahead. InitInput creates
 * the importer wrapper for the chosen input type. InitVirtualImageBitrate sets the bitrate value
 * that GetNeedHDDSize later passes to the size estimate. HddSizeCheck uses that estimate to
 * compare needed and free space on the temp and work drives, and DiskErrorCheck sorts the inserted
 * media and sets isAppendDisk and isRewritableDisk. InitializeDevice reads those flags and the
 * duration and bitrate fields, fills the progress timing fields, and starts capture or copying.
 * Each check that ends the run shows a message box, sets isExceptionClose, calls OnBtnAbortClick
 * and returns false.
 */
using System.IO;
using System.Windows;
using ImporterWrapper;
using ExporterWrapper;
using OnimushaUICommon;
namespace AutoMode
{
	public partial class AutoModelProgressUI : Window, ILinkCallbackRef, IAnalogCallbackRef, IManagerCallback, IPageExchangeCallback, DiscEventObserverRef, IDeviceObserverRef, IDCFCallback, System.Windows.Forms.IWin32Window, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// Opens the source chosen by inputType, fills fileConvertTime, fileBrunTime, remainsTime
		/// and totalTime for the progress display, and starts importing. The analog and iLink
		/// branches set isInitVideoDeviceSuccess, and their device warnings still end in a true
		/// result. The Disc, HDD and HDVFile branches never assign isInitVideoDeviceSuccess, so for
		/// them the result is whatever that field already holds. A video-system mismatch in
		/// on-the-fly mode aborts the run and returns false, and any exception is swallowed and
		/// also gives false.
		/// </summary>
		private bool InitializeDevice()
		{
			uint captureDuration = 0u;
			try
			{
				// The disc watcher is stopped before any device work starts. It is not restarted
				// anywhere in this method.
				this.authoringServerManager.StopDiscWatcher();
				if (this.inputType == ImportType.Analog)
				{
					// captureDuration is capturingTime multiplied by the sixty and thousand
					// fields. With convertModulus 2, a capture value C gives a convert time of 2C,
					// and remainsTime becomes (C + 2C + burn time) divided by thousand.
					captureDuration = this.capturingTime * sixty * thousand;
					this.fileConvertTime = this.capturingTime * sixty * thousand * this.convertModulus;
					this.fileBrunTime = this.CalculateBrunTime(captureDuration, this.estimateVirtualImageSizeBitrate, this.brunbps);
					// A zero result from CalculateBrunTime is replaced with 5000, so the burn
					// share of the estimate is never empty.
					if (this.fileBrunTime == 0u)
					{
						this.fileBrunTime = 5000u;
					}
					this.remainsTime = captureDuration + this.fileConvertTime + this.fileBrunTime;
					this.remainsTime /= thousand;
					this.totalTime = this.remainsTime;
					// Only a NO_DEVICE result here ends the method early. Any other error code
					// goes on to input selection and the capture query below.
					this.analogErrorCode = this.analogImporter.InitializeAnalogDevice(this);
					if (this.analogErrorCode == ErrorCode.ERROR_CWNDDEVICEIMPORT_NO_DEVICE)
					{
						return false;
					}
					this.isInitVideoDeviceSuccess = true;
					this.AnalogImportStartStatus();
					this.analogImporter.SelectInput(this.inputIndex);
					this.analogImporter.SetCapturingQualityByBitRate(this.capturingQualityByBitRate);
					this.analogImporter.SetFilePath(this.sonyTempPath);
					// The capture query's result chooses which warning text appears. A tuner
					// reported as in use, a missing device, or a timeout or cancelled capture each
					// show their own string. In all of these cases the method still returns true,
					// because isInitVideoDeviceSuccess was already set above.
					this.analogErrorCode = this.analogImporter.QueryCanCapturing(this.queryCanCaptureTime);
					if (this.analogErrorCode == ErrorCode.SUCCESS)
					{
						ErrorCode errorCode = this.analogImporter.QueryTunnerIsFree();
						if (errorCode == ErrorCode.ERROR_CWNDDEVICEIMPORT_INUSE)
						{
							this.Activate();
							this.deviceCheckWarningInfo = this.stringLoader.GetString(IMP_DP_02_STR_3_7);
							this.DeviceCheckWarningStatus();
						}
						else
						{
							this.AnalogImportStartStatus();
						}
					}
					else if (this.analogErrorCode == ErrorCode.ERROR_CWNDDEVICEIMPORT_NO_DEVICE)
					{
						this.Activate();
						this.deviceCheckWarningInfo = this.stringLoader.GetString(IMP_DP_02_STR_3_6);
						this.DeviceCheckWarningStatus();
					}
					else if (this.analogErrorCode == ErrorCode.ERROR_CWNDDEVICEIMPORT_DATATRANSFER_TIMEOUT || this.analogErrorCode == ErrorCode.ERROR_CWNDDEVICEIMPORT_CAPTURE_CANCELED)
					{
						this.Activate();
						this.deviceCheckWarningInfo = this.stringLoader.GetString(IMP_DP_02_STR_3_8);
						this.DeviceCheckWarningStatus();
					}
				}
				else if (this.inputType == ImportType.iLink)
				{
					this.ILinkIdentifyStatus();
					// Notifications are detached while the preview windows are set up and the
					// device is initialized. AttachNotify runs again on both the success path and
					// the failure path.
					this.iLinkImporterWrapper.DetachNotify();
					this.SetPreviewWidows();
					this.isInitVideoDeviceSuccess = this.iLinkImporterWrapper.InitializeVideoDevice();
					if (this.isInitVideoDeviceSuccess)
					{
						// The video-system check runs only for on-the-fly BDJ output with device
						// capability value 50. When appending, the device's system must match the
						// one the authoring server reports; otherwise it must match
						// videoSystemModeBurning. The two enum types are compared by their integer
						// values.
						if (this.outputType == discExportType.BDJ_ON_THE_FLY && AuthoringServerManager.IsOnTheFly() && this.iLinkImporterWrapper != null && this.iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50u)
						{
							if (this.isAppendDisk)
							{
								VideoSystem serverVideoSystem = VideoSystem.Invalid;
								this.authoringServerManager.GetVideoSystem(ref serverVideoSystem);
								if ((int)serverVideoSystem != (int)this.iLinkImporterWrapper.GetVideoSystem())
								{
									OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_DIFFERENT_MODE_AND_ON_THE_FLY, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
									this.isExceptionClose = true;
									this.OnBtnAbortClick(null, null);
									return false;
								}
							}
							else if (this.iLinkImporterWrapper.GetVideoSystem() != this.videoSystemModeBurning)
							{
								OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_DIFFERENT_MODE_AND_ON_THE_FLY, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
								this.isExceptionClose = true;
								this.OnBtnAbortClick(null, null);
								return false;
							}
						}
						this.iLinkImporterWrapper.AttachNotify(this);
						// The preview volume is set to 0 and isiLinkTapeScaning is cleared once
						// the device is initialized.
						this.iLinkImporterWrapper.SetPreviewVolume(0u);
						this.isiLinkTapeScaning = false;
					}
					else
					{
						this.iLinkImporterWrapper.AttachNotify(this);
						this.deviceCheckWarningInfo = this.stringLoader.GetString(IMP_DP_02_STR_3_1);
						this.DeviceCheckWarningStatus();
					}
				}
				else if (this.inputType == ImportType.Disc || this.inputType == ImportType.HDD)
				{
					// For disc or HDD input, the on-the-fly video-system check is applied only to
					// HDD sources marked isCanOnTheFly. It compares discImportInfo.videoSystemMode
					// in the same way the iLink branch compares the device's system.
					if (this.outputType == discExportType.BDJ_ON_THE_FLY && this.inputType == ImportType.HDD && this.discImportInfo.isCanOnTheFly && AuthoringServerManager.IsOnTheFly())
					{
						if (this.isAppendDisk)
						{
							VideoSystem serverVideoSystem = VideoSystem.Invalid;
							this.authoringServerManager.GetVideoSystem(ref serverVideoSystem);
							if ((int)serverVideoSystem != (int)this.discImportInfo.videoSystemMode)
							{
								OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_DIFFERENT_MODE_AND_ON_THE_FLY, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
								this.isExceptionClose = true;
								this.OnBtnAbortClick(null, null);
								return false;
							}
						}
						else if (this.discImportInfo.videoSystemMode != this.videoSystemModeBurning)
						{
							OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_DIFFERENT_MODE_AND_ON_THE_FLY, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
							this.isExceptionClose = true;
							this.OnBtnAbortClick(null, null);
							return false;
						}
					}
					// The picture share comes from SizeConvertDuration with a fixed 12, and a
					// result of zero becomes 3 before it is scaled by thousand. For example,
					// movieDuration 600000 plus a picture share of 3 × thousand gives the
					// captureDuration that the convert and burn times are derived from.
					uint pictureDuration = (uint)this.SizeConvertDuration(this.discImportInfo.picCapality, 12u);
					if (pictureDuration == 0u)
					{
						pictureDuration = 3u;
					}
					pictureDuration *= thousand;
					captureDuration = (uint)this.discImportInfo.movieDuration + pictureDuration;
					this.fileConvertTime = captureDuration * this.convertModulus;
					this.fileBrunTime = this.CalculateBrunTime(captureDuration, 12u, this.brunbps);
					if (this.fileBrunTime == 0u)
					{
						this.fileBrunTime = 5000u;
					}
					this.remainsTime = captureDuration + this.fileConvertTime + this.fileBrunTime;
					this.remainsTime /= thousand;
					this.totalTime = this.remainsTime;
					// totalTimeForDisc keeps the same value as totalTime. It is set only for
					// disc-type sources.
					this.totalTimeForDisc = this.remainsTime;
					if (this.selectedMediaType == ExportType.BDJ && this.inputType == ImportType.Disc)
					{
						this.JudgeDiscStatus();
					}
					// On-the-fly HDD sources hand off to StartOnTheFlyForHddCam instead of the
					// normal import. When that path is not taken and discImporter is null, no
					// import is started.
					if (this.selectedMediaType == ExportType.BDJ && this.inputType == ImportType.HDD && this.discImportInfo.isCanOnTheFly && AuthoringServerManager.IsOnTheFly())
					{
						this.StartOnTheFlyForHddCam();
					}
					else if (this.discImporter != null)
					{
						// The observer is detached before it is attached again, so this window is
						// not registered twice across repeated runs. Imported files from a
						// previous run are deleted before the new import begins.
						this.discImporter.DeleteImportedFile(false);
						this.discImporter.DetacheObserver(this);
						this.discImporter.AttacheObserver(this);
						this.discImporter.SetAutoModeFlags(true);
						this.discImporter.SetFlags(ImporterWrapper.powerStatus.POWER_SUSPEND_QUERY);
						this.discImporter.ImportDiscContents(this.discImportInfo.importList, this.sonyTempPath, this.discImportInfo.importAllPictures, this.discImportInfo.dontImportTwice);
						this.MediaImportingStatus();
					}
				}
				else if (this.inputType == ImportType.HDVFile)
				{
					if (this.outputType == discExportType.BDJ_ON_THE_FLY && this.inputType == ImportType.HDVFile && this.discImportInfo.isCanOnTheFly && AuthoringServerManager.IsOnTheFly())
					{
						if (this.isAppendDisk)
						{
							VideoSystem serverVideoSystem = VideoSystem.Invalid;
							this.authoringServerManager.GetVideoSystem(ref serverVideoSystem);
							if ((int)serverVideoSystem != (int)this.discImportInfo.videoSystemMode)
							{
								OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_DIFFERENT_MODE_AND_ON_THE_FLY, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
								this.isExceptionClose = true;
								this.OnBtnAbortClick(null, null);
								return false;
							}
						}
						else if (this.discImportInfo.videoSystemMode != this.videoSystemModeBurning)
						{
							OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_DIFFERENT_MODE_AND_ON_THE_FLY, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
							this.isExceptionClose = true;
							this.OnBtnAbortClick(null, null);
							return false;
						}
					}
					// The HDVFile branch repeats the disc branch's timing steps: a picture share
					// from SizeConvertDuration with 12, a minimum of 3 before scaling by thousand,
					// and a 5000 fallback for the burn time.
					uint pictureDuration = (uint)this.SizeConvertDuration(this.discImportInfo.picCapality, 12u);
					if (pictureDuration == 0u)
					{
						pictureDuration = 3u;
					}
					pictureDuration *= thousand;
					captureDuration = (uint)this.discImportInfo.movieDuration + pictureDuration;
					this.fileConvertTime = captureDuration * this.convertModulus;
					this.fileBrunTime = this.CalculateBrunTime(captureDuration, 12u, this.brunbps);
					if (this.fileBrunTime == 0u)
					{
						this.fileBrunTime = 5000u;
					}
					this.remainsTime = captureDuration + this.fileConvertTime + this.fileBrunTime;
					this.remainsTime /= thousand;
					this.totalTime = this.remainsTime;
					this.totalTimeForDisc = this.remainsTime;
					if (this.selectedMediaType == ExportType.BDJ && this.inputType == ImportType.HDVFile && this.discImportInfo.isCanOnTheFly && AuthoringServerManager.IsOnTheFly())
					{
						this.StartOnTheFlyForHddCam();
					}
					else if (this.dcfImporter != null)
					{
						this.dcfImporter.InitImporter();
						this.dcfImporter.InitDCFFinder();
						// The copy settings send content into sonyTempPath and leave copied files
						// in place on cancel. Duplicate skipping and picture import follow
						// discImportInfo.
						InitInfo initInfo = default(InitInfo);
						initInfo.destDir = this.sonyTempPath;
						initInfo.removeImportedContents = false;
						initInfo.leaveContentsWhenCancel = true;
						initInfo.notduplicates = this.discImportInfo.dontImportTwice;
						initInfo.sourceDrive = this.discImportInfo.sourceDriveName;
						initInfo.fileList = this.discImportInfo.importList;
						initInfo.importpicture = this.discImportInfo.importAllPictures;
						// The init info is set before InitCopyManager runs. The copy and power
						// observers are attached before StartCopyContents begins copying.
						this.dcfImporter.SetInitInfo(initInfo);
						this.dcfImporter.InitCopyManager();
						this.dcfImporter.CopyAttatchObserver(this);
						this.dcfImporter.AttachPowerObserver(this);
						this.dcfImporter.SetFlags(ImporterWrapper.powerStatus.POWER_SUSPEND_QUERY);
						this.discImporter.SetAutoModeFlags(true);
						this.dcfImporter.StartCopyContents();
						this.MediaImportingStatus();
					}
				}
				return this.isInitVideoDeviceSuccess;
			}
			catch
			{
			}
			return false;
		}
		/// <summary>
		/// Creates only the wrapper that matches inputType and leaves the other wrapper fields as
		/// they were. Disc and HDD input get a virtual window with this window attached as its
		/// observer. An unlisted type creates nothing and still returns true; only an exception
		/// during construction gives false.
		/// </summary>
		private bool InitInput()
		{
			try
			{
				switch (this.inputType)
				{
				case ImportType.Analog:
					this.analogImporter = new CAnalogDeviceImporterWrapper();
					break;
				case ImportType.iLink:
					this.iLinkImporterWrapper = new CILinkImporterWrapper();
					break;
				case ImportType.Disc:
				case ImportType.HDD:
					this.virtualWnd = new CVirtualWndWrapper();
					this.virtualWnd.AttachObserver(this);
					break;
				case ImportType.HDVFile:
					this.dcfImporter = new CIUnKnownImporterWrapper();
					break;
				}
				return true;
			}
			catch
			{
			}
			return false;
		}
		/// <summary>
		/// Sets estimateVirtualImageSizeBitrate, which GetNeedHDDSize passes to SizeConvertDuration
		/// and to the size estimate. iLink input gets 12 unless the output is DVD-VR or DVD-Video.
		/// Every other listed input type gets 9.
		/// </summary>
		private void InitVirtualImageBitrate()
		{
			try
			{
				switch (this.inputType)
				{
				case ImportType.Analog:
					this.estimateVirtualImageSizeBitrate = 9u;
					break;
				case ImportType.iLink:
					this.iLinkImporterWrapper.GetVideoDeviceCapabilities();
					if (this.selectedMediaType == ExportType.DVD_VR || this.selectedMediaType == ExportType.DVD_VIDEO)
					{
						this.estimateVirtualImageSizeBitrate = 9u;
					}
					else
					{
						this.estimateVirtualImageSizeBitrate = 12u;
					}
					break;
				case ImportType.Disc:
				case ImportType.HDVFile:
				case ImportType.HDD:
					this.estimateVirtualImageSizeBitrate = 9u;
					break;
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Builds the HDD content lists, passes them and the disc settings to the authoring server,
		/// and asks the server for an estimate based on those lists rather than on a duration. The
		/// server's estimate type is taken from the estimateType field. Its bool writable flag is
		/// returned as 1 or 0 through the int reference. Any exception leaves the result false.
		/// </summary>
		private bool EstimateOnTheFlyHddCamVirtualImageSize(discEstimateType disctype, ref ulong pEstimatedSpace, ref int pWritableIfAdjustBitrate)
		{
			bool result = false;
			try
			{
				System.Collections.ArrayList videoList = new System.Collections.ArrayList();
				System.Collections.ArrayList stillList = new System.Collections.ArrayList();
				this.GetHddCamContentList(ref videoList, ref stillList);
				this.authoringServerManager.SetHddVideoContentList(videoList);
				this.authoringServerManager.SetStillData(stillList);
				bool writableIfAdjust = false;
				this.SetDiscInfoForWrapper();
				result = this.authoringServerManager.EstimateVirtualImageSize(this.estimateType, ref pEstimatedSpace, ref writableIfAdjust);
				pWritableIfAdjustBitrate = (writableIfAdjust ? 1 : 0);
			}
			catch
			{
			}
			return result;
		}
		/// <summary>
		/// Copies the importer's video and still entries into ExporterWrapper structures and
		/// appends them to the caller's lists. Every path string and every split in/out pair is
		/// copied into a new ArrayList. PAL and NTSC are mapped across, and any other format
		/// becomes Invalid. An exception part-way through leaves the lists partly filled, and the
		/// method returns true in every case.
		/// </summary>
		private bool GetHddCamContentList(ref System.Collections.ArrayList exVideoList, ref System.Collections.ArrayList exStillList)
		{
			try
			{
				System.Collections.ArrayList videoInfos = new System.Collections.ArrayList();
				System.Collections.ArrayList stillInfos = new System.Collections.ArrayList();
				this.discImporter.GetHDDContentList(ref videoInfos, ref stillInfos, this.discImportInfo.importList, this.discImportInfo.importAllPictures);
				for (int i = 0; i < videoInfos.Count; i++)
				{
					ExporterWrapper.hddVideoContentInfo videoContent = default(ExporterWrapper.hddVideoContentInfo);
					ImporterWrapper.hddVideoContentInfo importedVideo = (ImporterWrapper.hddVideoContentInfo)videoInfos[i];
					videoContent.duration = importedVideo.duration;
					videoContent.filePaths = new System.Collections.ArrayList();
					for (int j = 0; j < importedVideo.filePaths.Count; j++)
					{
						videoContent.filePaths.Add((string)importedVideo.filePaths[j]);
					}
					if (importedVideo.videoFormat == ImporterWrapper.videoSystem.VideoSystem_PAL)
					{
						videoContent.videoFormat = VideoSystem.PAL;
					}
					else if (importedVideo.videoFormat == ImporterWrapper.videoSystem.VideoSystem_NTSC)
					{
						videoContent.videoFormat = VideoSystem.NTSC;
					}
					else
					{
						videoContent.videoFormat = VideoSystem.Invalid;
					}
					videoContent.recordingDateTime = importedVideo.recordingDateTime;
					videoContent.splitInfos = new System.Collections.ArrayList();
					for (int k = 0; k < importedVideo.splitInfos.Count; k++)
					{
						ExporterWrapper.splitInfo split;
						split = default(ExporterWrapper.splitInfo);
						split.inTime = ((ImporterWrapper.splitInfo)importedVideo.splitInfos[k]).inTime;
						split.outTime = ((ImporterWrapper.splitInfo)importedVideo.splitInfos[k]).outTime;
						videoContent.splitInfos.Add(split);
					}
					exVideoList.Add(videoContent);
				}
				for (int l = 0; l < stillInfos.Count; l++)
				{
					ExporterWrapper.stillData still;
					still = default(ExporterWrapper.stillData);
					still.captionTitle = ((ImporterWrapper.hddStillInfo)stillInfos[l]).caption_title;
					still.photoDateTime = ((ImporterWrapper.hddStillInfo)stillInfos[l]).photo_date_time;
					still.source = ((ImporterWrapper.hddStillInfo)stillInfos[l]).source;
					exStillList.Add(still);
				}
			}
			catch
			{
			}
			return true;
		}
		/// <summary>
		/// Works out the duration, video system, source kind and video count for the current input.
		/// It then asks the authoring server for an estimated image size and has DiscSizeEstimate
		/// turn these into import, convert and estimated sizes. A result of false means either a
		/// swallowed exception or a source longer than BURN_MAX_TIME hours, which also aborts the
		/// run.
		/// </summary>
		private bool GetNeedHDDSize(ref ulong importSize, ref ulong convertSize, ref ulong estSize)
		{
			ulong estimatedSize = 0uL;
			uint durationMs = 0u;
			uint durationSec = 0u;
			ulong totalCapacity = 0uL;
			try
			{
				if (this.inputType == ImportType.Analog)
				{
					this.importerForm = DiscSizeEstimate.ImportFrom.Analog;
					this.videoSystemModeFile = this.analogImporter.GetTunerVideoSystem(this.inputIndex);
					durationSec = this.capturingTime;
					durationMs = this.capturingTimeMillisecond;
					this.videoCount = 1u;
				}
				else if (this.inputType == ImportType.iLink)
				{
					uint videoDeviceCapabilities = this.iLinkImporterWrapper.GetVideoDeviceCapabilities();
					// Capability value 50 and value 66 each select their own source kind.
					// Otherwise useTranscodeOnCapture equal to 1 picks the transcoded kind, and
					// any other value picks the plain kind.
					if (videoDeviceCapabilities == 50u)
					{
						this.importerForm = DiscSizeEstimate.ImportFrom.iLinkHDV;
					}
					else if (videoDeviceCapabilities == 66u)
					{
						this.importerForm = DiscSizeEstimate.ImportFrom.iLinkDVCPROHD;
					}
					else if (this.useTranscodeOnCapture == 1u)
					{
						this.importerForm = DiscSizeEstimate.ImportFrom.iLinkTranscoded;
					}
					else
					{
						this.importerForm = DiscSizeEstimate.ImportFrom.iLinkDV;
					}
					// iLink input is always sized for one hour (3600 s, 3600000 ms), whatever the
					// tape holds.
					durationSec = 3600u;
					durationMs = 3600000u;
					this.videoSystemModeFile = this.iLinkImporterWrapper.GetVideoSystem();
					this.videoCount = 1u;
				}
				else
				{
					// For other sources the duration is movieDuration plus the picture share in
					// seconds, with a minimum of 3 s. For example, 7200000 ms of movie with a zero
					// picture share gives 7203000 ms, 7203 s and 2 whole hours.
					uint pictureDuration = (uint)this.SizeConvertDuration(this.discImportInfo.picCapality, this.estimateVirtualImageSizeBitrate);
					if (pictureDuration == 0u)
					{
						pictureDuration = 3u;
					}
					durationMs = (uint)this.discImportInfo.movieDuration + pictureDuration * 1000u;
					durationSec = durationMs / 1000u;
					this.videoSystemModeFile = this.discImportInfo.videoSystemMode;
					totalCapacity = this.discImportInfo.totalCapality;
					switch (this.discImportInfo.discType)
					{
					case dvdDiscType.DVDRAMAvcreC:
					case dvdDiscType.DVDRWVr:
					case dvdDiscType.DVDRVr:
					case dvdDiscType.DVDRVideo:
					case dvdDiscType.Unknown:
						this.importerForm = DiscSizeEstimate.ImportFrom.DVD;
						break;
					case dvdDiscType.BDR:
					case dvdDiscType.BDRE:
						this.importerForm = DiscSizeEstimate.ImportFrom.BD;
						break;
					case dvdDiscType.BDWhite:
						this.importerForm = DiscSizeEstimate.ImportFrom.BDWhite;
						break;
					case dvdDiscType.DVDRAM:
						this.importerForm = DiscSizeEstimate.ImportFrom.DVDRAM;
						break;
					case dvdDiscType.NoDisc:
						this.importerForm = DiscSizeEstimate.ImportFrom.NoDisc;
						break;
					default:
						this.importerForm = DiscSizeEstimate.ImportFrom.DVD;
						break;
					}
					// For disc-type sources the video count is the number of entries in
					// importList.
					this.videoCount = (uint)this.discImportInfo.importList.Count;
				}
				// Integer division rounds the hours down, so 7199999 ms counts as 1 hour when
				// compared with BURN_MAX_TIME.
				uint hours = durationMs / 1000u / 3600u;
				if (hours > BURN_MAX_TIME)
				{
					this.Activate();
					OnimushaUICommon.MessageBox.Show(string.Format(MessageBoxManager.OMK_CANNOT_BURN_TOO_LONG, hours.ToString()), MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					this.isExceptionClose = true;
					this.OnBtnAbortClick(null, null);
					return false;
				}
				this.SetDiscInfoForWrapper();
				// On-the-fly BDJ from HDD or HDV sources uses the list-based estimate. All other
				// cases use the duration, bitrate and count overload. Both paths write
				// adjustBitrate directly.
				if ((this.inputType == ImportType.HDD || this.inputType == ImportType.HDVFile) && this.selectedMediaType == ExportType.BDJ && this.discImportInfo.isCanOnTheFly && AuthoringServerManager.IsOnTheFly())
				{
					this.EstimateOnTheFlyHddCamVirtualImageSize(this.estimateType, ref estimatedSize, ref this.adjustBitrate);
				}
				else
				{
					this.authoringServerManager.EstimateVirtualImageSize(this.estimateType, durationMs, this.estimateVirtualImageSizeBitrate, this.videoCount, ref estimatedSize, ref this.adjustBitrate);
				}
				// The first ParameterInput argument is true only when the source's video system is
				// known and differs from the burning system.
				if (this.videoSystemModeFile == this.videoSystemModeBurning || this.videoSystemModeFile == ImporterWrapper.videoSystem.VideoSystem_Invalid)
				{
					this.parameterInput = new ParameterInput(false, durationSec, estimatedSize, totalCapacity);
				}
				else
				{
					this.parameterInput = new ParameterInput(true, durationSec, estimatedSize, totalCapacity);
				}
				this.discSizeEstimate = new DiscSizeEstimate(this.importerForm, this.convertTo);
				importSize = this.discSizeEstimate.GetImportSize(ref this.parameterInput);
				convertSize = this.discSizeEstimate.GetConvertSize(ref this.parameterInput);
				estSize = this.discSizeEstimate.GetEstSize(ref this.parameterInput);
				return true;
			}
			catch
			{
			}
			return false;
		}
		/// <summary>
		/// Decides whether free space allows the run to continue. Returns true when space is
		/// enough, when the user answers Yes to the low-space prompt, or at once for on-the-fly BDJ
		/// sources that skip the check. A No answer aborts the run, and a failed size calculation
		/// or an exception returns false.
		/// </summary>
		private bool HddSizeCheck()
		{
			bool result = false;
			bool isEnoughSpace = false;
			bool isEnoughMinSpace = false;
			ulong importSize = 0uL;
			ulong convertSize = 0uL;
			ulong estSize = 0uL;
			try
			{
				if (AuthoringServerManager.IsOnTheFly())
				{
					if (this.inputType == ImportType.HDD || this.inputType == ImportType.HDVFile)
					{
						if (this.selectedMediaType == ExportType.BDJ && this.discImportInfo.isCanOnTheFly)
						{
							result = true;
							return result;
						}
					}
					if (this.inputType == ImportType.iLink && this.selectedMediaType == ExportType.BDJ && this.iLinkImporterWrapper != null && this.iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50u)
					{
						result = true;
						return result;
					}
				}
				if (!this.GetNeedHDDSize(ref importSize, ref convertSize, ref estSize))
				{
					return false;
				}
				MessageBoxResult answer;
				// An estimate below the authoring server's minimum is raised to that minimum, so
				// the minimum is always budgeted.
				if (estSize <= DiscSizeEstimate.GetMinAuthoringServerHddSize())
				{
					estSize = DiscSizeEstimate.GetMinAuthoringServerHddSize();
				}
				DriveInfo tempDrive = new DriveInfo(this.tempPath);
				DriveInfo workDrive = new DriveInfo(this.ctdWorkFolder);
				// When the temp path and the work folder share a drive, all three sizes are summed
				// against that one drive's free space. For example, 3 GB of import, 4 GB of
				// convert and a 2 GB estimate need 9 GB, so 10 GB free passes unless the minimum
				// server size is 10 GB or more.
				if (tempDrive.Name == workDrive.Name)
				{
					double freeBytes = DiskInfoGetter.GetDiskAvailableFreeByte(this.tempPath);
					ulong totalNeedSize = importSize + convertSize + estSize;
					if (this.isExportLogFile)
					{
						this.listener.WriteLine("(" + tempDrive.Name + ")FreeDiskSpace: " + freeBytes.ToString() + "Bytes");
						this.listener.WriteLine("ImportFrom: " + this.inputType);
						this.listener.WriteLine("ExportTo: " + this.selectedMediaType);
						this.listener.WriteLine("ImportFileSize: " + importSize + "Bytes");
						this.listener.WriteLine("ConvertFileSize: " + convertSize + "Bytes");
						this.listener.WriteLine("ASEstimatedSize: " + estSize + "Bytes");
						this.listener.Flush();
					}
					if (DiscSizeEstimate.GetMinAuthoringServerHddSize() >= freeBytes)
					{
						isEnoughMinSpace = false;
					}
					else
					{
						isEnoughMinSpace = true;
					}
					if (totalNeedSize >= freeBytes)
					{
						isEnoughSpace = false;
					}
					else
					{
						isEnoughSpace = true;
					}
					// The condition is true whenever either the total or the minimum size does not
					// fit. The prompt's default button is No.
					if (!isEnoughSpace || (isEnoughSpace && !isEnoughMinSpace))
					{
						double needSizeDisplay = 0.0;
						needSizeDisplay = DiskInfoGetter.MDiskSpaceFormatConvert_Round(totalNeedSize);
						// iLink notifications are detached while the modal prompt is open. They
						// are reattached only after a Yes answer, because a No answer aborts the
						// run first.
						if (this.inputType == ImportType.iLink)
						{
							this.iLinkImporterWrapper.DetachNotify();
						}
						this.Activate();
						answer = OnimushaUICommon.MessageBox.Show(string.Format(MessageBoxManager.OMK_MES_NOT_ENOUGH_DISK_SPACE_FOR_DISC_BURNING, tempDrive.Name, needSizeDisplay.ToString()), MessageBoxManager.MES_TITLE, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
						if (answer == MessageBoxResult.Yes)
						{
							result = true;
						}
						else
						{
							this.isExceptionClose = true;
							this.OnBtnAbortClick(null, null);
							return result;
						}
						if (this.inputType == ImportType.iLink)
						{
							this.iLinkImporterWrapper.AttachNotify(this);
						}
					}
				}
				else
				{
					// On separate drives, the import and convert sizes are checked against the
					// temp drive and the estimate against the work folder's drive. The minimum
					// server size is also checked against the work drive.
					double tempFreeBytes = DiskInfoGetter.GetDiskAvailableFreeByte(this.tempPath);
					double workFreeBytes = DiskInfoGetter.GetDiskAvailableFreeByte(this.ctdWorkFolder);
					ulong importConvertSize = importSize + convertSize;
					if (this.isExportLogFile)
					{
						this.listener.WriteLine("(" + tempDrive.Name + ")FreeDiskSpace: " + tempFreeBytes.ToString() + "Bytes");
						this.listener.WriteLine("(" + workDrive.Name + ")FreeDiskSpace: " + workFreeBytes.ToString() + "Bytes");
						this.listener.WriteLine("ImportFrom: " + this.inputType);
						this.listener.WriteLine("ExportTo: " + this.selectedMediaType);
						this.listener.WriteLine("ImportFileSize: " + importSize + "Bytes");
						this.listener.WriteLine("ConvertFileSize: " + convertSize + "Bytes");
						this.listener.WriteLine("ASEstimatedSize: " + estSize + "Bytes");
						this.listener.Flush();
					}
					if (DiscSizeEstimate.GetMinAuthoringServerHddSize() >= workFreeBytes)
					{
						isEnoughMinSpace = false;
					}
					else
					{
						isEnoughMinSpace = true;
					}
					if (importConvertSize >= tempFreeBytes || estSize >= workFreeBytes || !isEnoughMinSpace)
					{
						double importConvertDisplay = DiskInfoGetter.MDiskSpaceFormatConvert_Round(importConvertSize);
						double estDisplay = 0.0;
						// The work-drive figure shown in the prompt is the estimate when the
						// estimate does not fit or the minimum fits. Only when the minimum itself
						// does not fit is the minimum server size shown instead.
						if (estSize >= workFreeBytes)
						{
							estDisplay = DiskInfoGetter.MDiskSpaceFormatConvert_Round(estSize);
						}
						else if (isEnoughMinSpace)
						{
							estDisplay = DiskInfoGetter.MDiskSpaceFormatConvert_Round(estSize);
						}
						else
						{
							estDisplay = DiskInfoGetter.MDiskSpaceFormatConvert_Round(DiscSizeEstimate.GetMinAuthoringServerHddSize());
						}
						if (this.inputType == ImportType.iLink)
						{
							this.iLinkImporterWrapper.DetachNotify();
						}
						this.Activate();
						answer = OnimushaUICommon.MessageBox.Show(string.Format(MessageBoxManager.OMK_MES_NOT_ENOUGH_DISK_SPACE_FOR_DISC_BURNING_DOUBLE_DRIVE, new object[]
						{
							tempDrive.Name,
							importConvertDisplay.ToString(),
							workDrive.Name,
							estDisplay.ToString()
						}), MessageBoxManager.MES_TITLE, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
						if (answer == MessageBoxResult.Yes)
						{
							result = true;
						}
						else
						{
							this.isExceptionClose = true;
							this.OnBtnAbortClick(null, null);
							return result;
						}
						if (this.inputType == ImportType.iLink)
						{
							this.iLinkImporterWrapper.AttachNotify(this);
						}
					}
				}
				result = true;
			}
			catch
			{
				return false;
			}
			return result;
		}
		/// <summary>
		/// Sets isAppendDisk and isRewritableDisk from the selected export type and the inserted
		/// media, and returns false for the media and status combinations listed per export type,
		/// otherwise true. InitializeDevice later reads isAppendDisk to choose which video system
		/// an on-the-fly run must match.
		/// </summary>
		private bool DiskErrorCheck()
		{
			bool result = true;
			try
			{
				this.isAppendDisk = false;
				this.isRewritableDisk = false;
				switch (this.selectedMediaType)
				{
				case ExportType.DVD_VIDEO:
					if (this.mediaType == MediaType.MT_DVDRW || this.mediaType == MediaType.MT_DVDRWDL || (this.mediaType == MediaType.MT_DVDR && this.mediaStatus == MediaStatus.MS_BLANK) || (this.mediaType == MediaType.MT_DVDRDL && this.mediaStatus == MediaStatus.MS_BLANK))
					{
						result = false;
					}
					break;
				case ExportType.DVD_VR:
					if (this.mediaType == MediaType.MT_DVDRW || this.mediaType == MediaType.MT_DVDRAM)
					{
						result = false;
					}
					break;
				case ExportType.BDAV:
					if (this.mediaType == MediaType.MT_BDRE || this.mediaType == MediaType.MT_BDR)
					{
						// For BDAV, an existing BDAV folder on the selected drive marks the disc
						// as appendable. Without that folder, false is returned only for
						// rewritable media or blank write-once media.
						string folderPath = this.selectedDriver + FOLDER_BDAV;
						DirectoryInfo directoryInfo = new DirectoryInfo(folderPath);
						if (directoryInfo.Exists)
						{
							this.isAppendDisk = true;
							result = false;
						}
						else
						{
							if (this.mediaType == MediaType.MT_BDRE || this.mediaStatus == MediaStatus.MS_BLANK)
							{
								result = false;
							}
							this.isAppendDisk = false;
						}
					}
					break;
				case ExportType.BDMV:
					if (this.mediaType == MediaType.MT_BDRE || (this.mediaType == MediaType.MT_BDR && this.mediaStatus == MediaStatus.MS_BLANK))
					{
						result = false;
					}
					break;
				case ExportType.BDJ:
					if (this.mediaType == MediaType.MT_BDRE || this.mediaType == MediaType.MT_BDR)
					{
						// For BDJ, the disc counts as appendable when the authoring server reports
						// that it can append, or when the media is appendable or incomplete.
						// Otherwise the same rewritable-or-blank rule as BDAV decides the result.
						if (this.authoringServerManager.IsCanAppendBdJava() || this.mediaStatus == MediaStatus.MS_APPENDABLE || this.mediaStatus == MediaStatus.MS_INCOMPLETE)
						{
							this.isAppendDisk = true;
							result = false;
						}
						else
						{
							this.isAppendDisk = false;
							if (this.mediaType == MediaType.MT_BDRE || this.mediaStatus == MediaStatus.MS_BLANK)
							{
								result = false;
							}
						}
					}
					break;
				}
				// isRewritableDisk depends only on mediaType, not on the selected export type. It
				// is true for DVD-RW, DVD-RW DL, DVD-RAM and BD-RE media.
				if (this.mediaType == MediaType.MT_DVDRW || this.mediaType == MediaType.MT_DVDRWDL || this.mediaType == MediaType.MT_DVDRAM || this.mediaType == MediaType.MT_BDRE)
				{
					this.isRewritableDisk = true;
				}
				else
				{
					this.isRewritableDisk = false;
				}
			}
			catch
			{
				return result;
			}
			return result;
		}
	}
}
