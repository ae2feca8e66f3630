/*
 * Handles capture-device notifications for the automatic import-and-burn window. The Notify
 * methods and ILinkMediaImporting each post their matching Call method to the window Dispatcher at
 * Send priority, so device callbacks do their UI and state work on the dispatcher thread.
 * CallNotifyDeviceStateChanged switches on a state code. Device, tape and camera-mode codes update
 * the shared flags isRemoved, isCamera, isTapeExist and isiLinkTapeScaning and either warn or
 * start a tape scan. Error codes end the session through OnBtnAbortClick. A completed scan
 * computes time estimates, then either hands record sections to the authoring server or starts
 * capturing. Later callbacks drive the progress bars and collect the created files.
 */
using System;
using System.Timers;
using System.Windows.Controls;
using System.Windows.Threading;
using ExporterWrapper;
using ImporterWrapper;
using OnimushaUICommon;
using System.Threading;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Linq;
namespace AutoMode
{
	public partial class AutoModelProgressUI : System.Windows.Window, ILinkCallbackRef, IAnalogCallbackRef, IManagerCallback, IPageExchangeCallback, DiscEventObserverRef, IDeviceObserverRef, IDCFCallback, System.Windows.Forms.IWin32Window, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// Most abort paths follow one pattern: stop capturingProgressTimer, detach importer
		/// notification, Activate the window so the message box appears in front, show the message,
		/// set isExceptionClose, then call OnBtnAbortClick with null sender and args. Codes that
		/// match no case do nothing, and any exception thrown inside is caught and dropped.
		/// </summary>
		private void CallNotifyDeviceStateChanged(int stateCode)
		{
			try
			{
				uint videoDeviceCapabilities = 0u;
				switch (stateCode)
				{
					case DEVICE_STATE_ON:
						// Notification is detached before the device is reinitialised.
						// AttachNotify(this) runs only after initialisation and the video-system
						// checks pass, so a mismatched device leaves the window unattached while
						// it aborts.
						iLinkImporterWrapper.DetachNotify();
						isInitVideoDeviceSuccess = iLinkImporterWrapper.InitializeVideoDevice();
						if (isInitVideoDeviceSuccess)
						{
							// This check runs only for BDJ_ON_THE_FLY output when the server
							// reports on-the-fly and the device capability value is 50. When
							// appending, the device's video system must match the one already on
							// the authoring server. For a new disc it must match
							// videoSystemModeBurning. Either mismatch aborts.
							if (outputType == ExporterWrapper.discExportType.BDJ_ON_THE_FLY && AuthoringServerManager.IsOnTheFly() && iLinkImporterWrapper != null && iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50u)
							{
								if (isAppendDisk)
								{
									// NTSC is only the starting value. It is passed by ref so that
									// GetVideoSystem can replace it with the server's setting.
									ExporterWrapper.VideoSystem videoSystem = ExporterWrapper.VideoSystem.NTSC;
									authoringServerManager.GetVideoSystem(ref videoSystem);
									// The cast converts the importer's enum value to the exporter
									// enum by its underlying number, so the comparison depends on
									// both enums using the same numbering.
									if (videoSystem != (ExporterWrapper.VideoSystem)iLinkImporterWrapper.GetVideoSystem())
									{
										OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_DIFFERENT_MODE_AND_ON_THE_FLY, MessageBoxManager.MES_OMK_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
										isExceptionClose = true;
										OnBtnAbortClick(null, null);
										return;
									}
								}
								else if (iLinkImporterWrapper.GetVideoSystem() != videoSystemModeBurning)
								{
									OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_DIFFERENT_MODE_AND_ON_THE_FLY, MessageBoxManager.MES_OMK_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
									isExceptionClose = true;
									OnBtnAbortClick(null, null);
									return;
								}
							}
							iLinkImporterWrapper.AttachNotify(this);
							SetPreviewWidows();
							iLinkImporterWrapper.SetPreviewVolume(0u);
							// Clearing these flags lets later TAPE_EXSIT and CAMMODE_VTR events
							// through, since both cases return early while scanning or after
							// removal.
							isiLinkTapeScaning = false;
							isRemoved = false;
							isCamera = true;
						}
						else
						{
							// Initialisation failed, so a device-check warning is loaded by its
							// resource key and shown instead.
							deviceCheckWarningInfo = stringLoader.GetString("IMP-DP-02_STR_3-1");
							DeviceCheckWarningStatus();
						}
						break;
					// Once isRemoved is set, the removal path has already shown its message and
					// aborted, so no warning page is shown here.
					case DEVICE_STATE_OFF:
						if (isRemoved)
						{
							break;
						}
						deviceCheckWarningInfo = stringLoader.GetString("IMP-DP-02_STR_3-1");
						DeviceCheckWarningStatus();
						break;
					case ERROR_DEVICE_REMOVED:
						// isRemoved is set first, which makes the later OFF, tape and camera-mode
						// events return early. Tape scanning is stopped only when the tape scan
						// page is the current page.
						isRemoved = true;
						capturingProgressTimer.Stop();
						if (currentPage == OnimushaUICommon.AutoModeCurrentPage.TapeScanWindow)
						{
							iLinkImporterWrapper.StopScanningTape();
						}
						iLinkImporterWrapper.DetachNotify();
						Activate();
						OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_WITHOUT_DEVICE, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
						isExceptionClose = true;
						OnBtnAbortClick(null, null);
						break;
					case CAPTURE_SUCCESSED:
						{
							// The camcorder mode decides the outcome. kUnknown is handled as a
							// device removal and kCamera as a switch to camera mode. Any other
							// mode finalises the captured files.
							ImporterWrapper.camcorderMode camcorderMode = iLinkImporterWrapper.GetCamcorderMode();
							switch (camcorderMode)
							{
								case ImporterWrapper.camcorderMode.kUnknown:
									isRemoved = true;
									capturingProgressTimer.Stop();
									iLinkImporterWrapper.DetachNotify();
									Activate();
									OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_WITHOUT_DEVICE, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
									isExceptionClose = true;
									OnBtnAbortClick(null, null);
									break;
								case ImporterWrapper.camcorderMode.kCamera:
									iLinkImporterWrapper.DetachNotify();
									Activate();
									OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_FOR_VIDEO_MODE, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
									isExceptionClose = true;
									OnBtnAbortClick(null, null);
									break;
								default:
									{
										capturingProgressTimer.Stop();
										// iLinkAllFileList is filled by
										// CallNotifyCreateCaptureFile. If no file was created,
										// there is nothing to finalise, so this is reported as a
										// capture error.
										if (iLinkAllFileList.Count < 1)
										{
											Activate();
											OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_CAPTURING_ERROR, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
											isExceptionClose = true;
											OnBtnAbortClick(null, null);
											break;
										}
										DoIlinkCaptureSuccessed();
										// Block until the capture-finished handle is set. The
										// handle stays open for the next capture of this window.
										capturingFinishedEWH.WaitOne();
										// The flags are read after the wait, once
										// DoIlinkCaptureSuccessed has finished. The material-add
										// error is checked first, then a too-short duration, then
										// JudgeIlinkFileTolDurValidity. Only the last check
										// returning true puts the device in standby and continues
										// to FileCaptureCompleted.
										if (isMaterialAddFileError)
										{
											Activate();
											// The wording of the unknown-error message depends on
											// whether the target disc is rewritable or write-once.
											if (isRewritableDisk)
											{
												OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOPPED_FOR_UNKNOWN_ERROR_REWITABLE, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
											}
											else
											{
												OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOPPED_FOR_UNKNOWN_ERROR_WRITE_ONCE, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
											}
											isExceptionClose = true;
											OnBtnAbortClick(null, null);
										}
										else if (isShortFileDuration)
										{
											Activate();
											OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_NOT_FOUND_RECORDING_PART, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
											isExceptionClose = true;
											OnBtnAbortClick(null, null);
										}
										else if (JudgeIlinkFileTolDurValidity())
										{
											iLinkImporterWrapper.SetFlags(ImporterWrapper.powerStatus.kSetStandby);
											FileCaptureCompleted();
										}
										else
										{
											Activate();
											OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_CAPTURING_ERROR, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
											isExceptionClose = true;
											OnBtnAbortClick(null, null);
										}
										break;
									}
							}
							break;
						}
					// A stopped stream is reported to the user with the copy-protection message.
					case ERROR_STREAM_STOPPED:
						capturingProgressTimer.Stop();
						iLinkImporterWrapper.DetachNotify();
						Activate();
						OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_WITH_COPY_PROTECT, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
						isExceptionClose = true;
						OnBtnAbortClick(null, null);
						break;
					case ERROR_USER_ABORTED:
						{
							capturingProgressTimer.Stop();
							// Waits one second on the calling thread before reading the device
							// state. Camera, recording or record-pause states get the video-mode
							// message, and every other state gets the change-state message. Both
							// then abort.
							System.Threading.Thread.Sleep(1000);
							ImporterWrapper.videoDeviceState deviceState = iLinkImporterWrapper.GetDeviceState();
							switch (deviceState)
							{
								case ImporterWrapper.videoDeviceState.kCamera:
								case ImporterWrapper.videoDeviceState.kRecording:
								case ImporterWrapper.videoDeviceState.kRecordPause:
									iLinkImporterWrapper.DetachNotify();
									Activate();
									OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_FOR_VIDEO_MODE, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
									break;
								default:
									iLinkImporterWrapper.DetachNotify();
									Activate();
									OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_CHANGE_STATE, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
									break;
							}
							isExceptionClose = true;
							OnBtnAbortClick(null, null);
							break;
						}
					case ERROR_DISK_FULL:
						capturingProgressTimer.Stop();
						iLinkImporterWrapper.DetachNotify();
						Activate();
						OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_NOT_ENOUGH_SPACE, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
						isExceptionClose = true;
						OnBtnAbortClick(null, null);
						break;
					// The unknown-error message again depends on whether the disc is rewritable or
					// write-once.
					case ERROR_UNKNOWN:
						capturingProgressTimer.Stop();
						iLinkImporterWrapper.DetachNotify();
						Activate();
						if (isRewritableDisk)
						{
							OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOPPED_FOR_UNKNOWN_ERROR_REWITABLE, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
						}
						else
						{
							OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOPPED_FOR_UNKNOWN_ERROR_WRITE_ONCE, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
						}
						isExceptionClose = true;
						OnBtnAbortClick(null, null);
						break;
					case TAPE_NOT_EXSIT:
						if (isRemoved)
						{
							break;
						}
						if (currentPage == OnimushaUICommon.AutoModeCurrentPage.TapeScanWindow)
						{
							iLinkImporterWrapper.StopScanningTape();
						}
						// Clearing isTapeExist stops CAMMODE_VTR from starting a scan until
						// TAPE_EXSIT sets the flag again.
						isTapeExist = false;
						deviceCheckWarningInfo = stringLoader.GetString("IMP-DP-02_STR_3-4");
						DeviceCheckWarningStatus();
						break;
					case TAPE_CLEANING:
						if (isRemoved)
						{
							break;
						}
						deviceCheckWarningInfo = stringLoader.GetString("IMP-DP-02_STR_3-5");
						DeviceCheckWarningStatus();
						break;
					// This case is ignored while a scan runs or after removal. In camera mode it
					// only warns when the device still reports kCamera, so no scan starts.
					// Otherwise an HDV 1080i or 720p mode in the hdvMode field, last set by
					// CAMMODE_VTR or CallILinkMediaImporting, gives a warning, and any other mode
					// starts the tape scan.
					case TAPE_EXSIT:
						if (isiLinkTapeScaning)
						{
							break;
						}
						if (isRemoved)
						{
							break;
						}
						isTapeExist = true;
						if (isCamera)
						{
							if (iLinkImporterWrapper.GetCamcorderMode() == ImporterWrapper.camcorderMode.kCamera)
							{
								deviceCheckWarningInfo = stringLoader.GetString("IMP-DP-02_STR_3-2");
								DeviceCheckWarningStatus();
							}
						}
						else
						{
							if (videoDeviceCapabilities == 50u)
							{
								if (hdvMode == ImporterWrapper.videoDeviceHdvMode.kHdv1080i || hdvMode == ImporterWrapper.videoDeviceHdvMode.kHdv720p)
								{
									deviceCheckWarningInfo = stringLoader.GetString("IMP-DP-02_STR_3-9");
									DeviceCheckWarningStatus();
									break;
								}
								else
								{
									if (!isCamera)
									{
										ILinkTapeScanStatus();
									}
									break;
								}
							}
							if (hdvMode == ImporterWrapper.videoDeviceHdvMode.kHdv1080i || hdvMode == ImporterWrapper.videoDeviceHdvMode.kHdv720p)
							{
								deviceCheckWarningInfo = stringLoader.GetString("IMP-DP-02_STR_3-9");
								DeviceCheckWarningStatus();
								break;
							}
							if (!isCamera)
							{
								ILinkTapeScanStatus();
							}
						}
						break;
					// CAMMODE_VTR clears isCamera and reads the capability value and hdvMode from
					// the device. An HDV 1080i or 720p mode gives a warning. Otherwise the scan
					// starts only if a tape is present. Because TAPE_EXSIT scans when not in
					// camera mode, the scan starts on whichever of the two events arrives second.
					case CAMMODE_VTR:
						if (isiLinkTapeScaning)
						{
							break;
						}
						if (isRemoved)
						{
							break;
						}
						isCamera = false;
						videoDeviceCapabilities = iLinkImporterWrapper.GetVideoDeviceCapabilities();
						if (videoDeviceCapabilities == 50u)
						{
							hdvMode = iLinkImporterWrapper.GetHdvMode();
							if (hdvMode == ImporterWrapper.videoDeviceHdvMode.kHdv1080i || hdvMode == ImporterWrapper.videoDeviceHdvMode.kHdv720p)
							{
								deviceCheckWarningInfo = stringLoader.GetString("IMP-DP-02_STR_3-9");
								DeviceCheckWarningStatus();
							}
							else if (isTapeExist)
							{
								ILinkTapeScanStatus();
							}
						}
						else
						{
							hdvMode = iLinkImporterWrapper.GetHdvMode();
							if (hdvMode == videoDeviceHdvMode.kHdv1080i || hdvMode == videoDeviceHdvMode.kHdv720p)
							{
								deviceCheckWarningInfo = stringLoader.GetString("IMP-DP-02_STR_3-9");
								DeviceCheckWarningStatus();
							}
							else if (isTapeExist)
							{
								ILinkTapeScanStatus();
							}
						}
						break;
					case CAMMODE_CAMERA:
						if (isRemoved)
						{
							break;
						}
						// Setting isCamera makes a later TAPE_EXSIT warn instead of scanning.
						isCamera = true;
						deviceCheckWarningInfo = stringLoader.GetString("IMP-DP-02_STR_3-2");
						DeviceCheckWarningStatus();
						break;
					// Too many dropped frames follows the same steps as a normal capture success,
					// so the files captured so far are finalised and validated rather than thrown
					// away.
					case ERROR_FRAME_TOO_MANY_DROPPED:
						{
							capturingProgressTimer.Stop();
							if (iLinkAllFileList.Count < 1)
							{
								Activate();
								OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_CAPTURING_ERROR, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
								isExceptionClose = true;
								OnBtnAbortClick(null, null);
								break;
							}
							DoIlinkCaptureSuccessed();
							capturingFinishedEWH.WaitOne();
							if (isMaterialAddFileError)
							{
								Activate();
								if (isRewritableDisk)
								{
									OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOPPED_FOR_UNKNOWN_ERROR_REWITABLE, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
								}
								else
								{
									OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOPPED_FOR_UNKNOWN_ERROR_WRITE_ONCE, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
								}
								isExceptionClose = true;
								OnBtnAbortClick(null, null);
							}
							else if (isShortFileDuration)
							{
								Activate();
								OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_NOT_FOUND_RECORDING_PART, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
								isExceptionClose = true;
								OnBtnAbortClick(null, null);
							}
							else if (JudgeIlinkFileTolDurValidity())
							{
								iLinkImporterWrapper.SetFlags(ImporterWrapper.powerStatus.kSetStandby);
								FileCaptureCompleted();
							}
							else
							{
								Activate();
								OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_CAPTURING_ERROR, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
								isExceptionClose = true;
								OnBtnAbortClick(null, null);
							}
							break;
						}
					// Mixed NTSC and PAL input is reported with the general capture error.
					case ERROR_NTSC_AND_PAL_MIXED:
						capturingProgressTimer.Stop();
						iLinkImporterWrapper.DetachNotify();
						Activate();
						OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_CAPTURING_ERROR, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
						isExceptionClose = true;
						OnBtnAbortClick(null, null);
						break;
					case AUTOSTATESTART:
						// AUTOSTATESTART only switches the window to the importing status.
						MediaImportingStatus();
						break;
					case VIDEO_SYSTEM_NTSC:
						// The two video-system codes only record the captured file's system in
						// videoSystemModeFile.
						videoSystemModeFile = ImporterWrapper.videoSystem.VideoSystem_NTSC;
						break;
					case VIDEO_SYSTEM_PAL:
						videoSystemModeFile = ImporterWrapper.videoSystem.VideoSystem_PAL;
						break;
					// These codes are accepted and ignored.
					case POWER_PLAY:
					case POWER_CURRENT:
					case NORMAL_SIZE:
					case WIDE_SIZE:
					case STREAM_START:
					case STREAM_STOP:
						break;
					// Capturing stops and the window goes to AutoModeCancelStatus instead of the
					// abort path. isExceptionClose is not set and notification stays attached.
					case POWER_CAPTURE:
						iLinkImporterWrapper.StopCapturing();
						capturingProgressTimer.Stop();
						Activate();
						OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_WITHOUT_DEVICE, MessageBoxManager.MES_OMK_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
						AutoModeCancelStatus();
						break;
					case POWER_PROGRAM:
						// currentPage is set to MAIN_MENU before the abort runs.
						currentPage = OnimushaUICommon.AutoModeCurrentPage.MAIN_MENU;
						isExceptionClose = true;
						OnBtnAbortClick(null, null);
						break;
					case COPUTER_RESUME:
						iLinkImporterWrapper.Stop();
						break;
				}
			}
			catch
			{
			}
		}
		private void NotifyStopScanTape()
		{
			// BeginInvoke queues the call and returns at once, so the caller does not wait for the
			// cancel status.
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new AutoModelProgressUI.DlgtStopScanTape(CallNotifyStopScanTape));
		}

		private void CallNotifyStopScanTape()
		{
			AutoModeCancelStatus();
		}

		private void NotifyScanTapeComplete(bool isComplete)
		{
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new AutoModelProgressUI.DlgtScanTapeComplete(CallNotifyScanTapeComplete), isComplete);
		}

		private void CallNotifyScanTapeComplete(bool isComplete)
		{
			try
			{
				// A false result posts the cancel status again through NotifyStopScanTape, so the
				// cancel does not run directly inside this call.
				if (isComplete)
				{
					uint tapeRecordTime = iLinkImporterWrapper.GetTapeRecordTime();
					// A record time of zero means the scan found no recorded part, so the session
					// aborts.
					if (tapeRecordTime == 0u)
					{
						Activate();
						OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_NOT_FOUND_RECORDING_PART, MessageBoxManager.MES_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
						isExceptionClose = true;
						OnBtnAbortClick(null, null);
					}
					else
					{
						// All estimates come from tapeRecordTime. tapeLength and remainsTime end
						// up in units of switchSecond. For example, if tapeRecordTime were 60000,
						// convertModulus 2 and the burn estimate 5000, the sum would be
						// 60000+120000+5000=185000 before the division. totalTime keeps the
						// starting value for the progress ticks.
						capturingTimeMillisecond = tapeRecordTime;
						iLinkAllFileDuration = tapeRecordTime;
						tapeLength = tapeRecordTime / switchSecond;
						capturingProgressSecond = 0u;
						fileConvertTime = tapeRecordTime * convertModulus;
						// CalculateBrunTime gets the record time, the constant 12 and brunbps. A
						// result of zero is replaced by 5000 so the burn phase always adds to the
						// estimate.
						fileBrunTime = CalculateBrunTime(tapeRecordTime, 12u, brunbps);
						if (fileBrunTime == 0u)
						{
							fileBrunTime = 5000u;
						}
						remainsTime = tapeRecordTime + fileConvertTime + fileBrunTime;
						remainsTime /= switchSecond;
						totalTime = remainsTime;
						System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
						if (iLinkImporterWrapper != null)
						{
							iLinkImporterWrapper.GetRecordSectionList(ref arrayList);
							videoCount = (uint)arrayList.Count;
						}
						// videoCount is at least 1, even when the device reports no record
						// sections or the importer is null.
						if (videoCount == 0u)
						{
							videoCount = 1u;
						}
						// When the image-size check fails, the disk-space error is shown and
						// capturing never starts.
						bool flag = VirtualImageSizeCheck();
						if (!flag)
						{
							DiskSpaceErrorStatus();
						}
						else
						{
							ScanTapeCompleteThreadWait();
							// This uses the same on-the-fly condition as the device-on check. Each
							// importer recordSection becomes an exporter recordSection, copying
							// only fileName and recordingDateTime. The list goes to the authoring
							// server with the extension on-the-fly type, and the flow jumps to
							// ShowFileConvertCompleted without capturing files. Any other output
							// captures through ILinkMediaImporting.
							if (outputType == ExporterWrapper.discExportType.BDJ_ON_THE_FLY && AuthoringServerManager.IsOnTheFly() && iLinkImporterWrapper != null && iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50u)
							{
								System.Collections.ArrayList arrayList2 = new System.Collections.ArrayList();
								for (int i = 0; i < arrayList.Count; i++)
								{
									ExporterWrapper.recordSection item = default(ExporterWrapper.recordSection);
									item.fileName = ((ImporterWrapper.recordSection)arrayList[i]).fileName;
									item.recordingDateTime = ((ImporterWrapper.recordSection)arrayList[i]).recordingDateTime;
									arrayList2.Add(item);
								}
								authoringServerManager.SetRecordSectionList(arrayList2);
								authoringServerManager.SetOnTheFly(ExporterWrapper.discOnTheFlyType.OnTheFlyExtension);
								ShowFileConvertCompleted();
							}
							else
							{
								ILinkMediaImporting();
							}
						}
					}
				}
				else
				{
					NotifyStopScanTape();
				}
			}
			catch
			{
			}
		}

		private void ILinkMediaImporting()
		{
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new AutoModelProgressUI.DlgtILinkMediaImporting(CallILinkMediaImporting));
		}

		private void CallILinkMediaImporting()
		{
			try
			{
				// The capture folder is set first, and StartAutoCapturing runs last, after every
				// capture setting is in place.
				iLinkImporterWrapper.SetCapturingFolder(sonyTempPath);
				uint videoDeviceCapabilities = iLinkImporterWrapper.GetVideoDeviceCapabilities();
				// Transcoding to MPEG2_SD while capturing happens only when useTranscodeOnCapture
				// is 1, the media is DVD video or DVD VR, and the capability value is neither 66
				// nor 50. A bitrate setting of 9 is lowered to 8 before scaling, so 9 gives
				// 8000000 and 6 gives 6000000.
				if (videoDeviceCapabilities != 66u && videoDeviceCapabilities != 50u && useTranscodeOnCapture == 1u && (selectedMediaType == ExportType.DVD_VIDEO || selectedMediaType == ExportType.DVD_VR))
				{
					if (estimateVirtualImageSizeBitrate == 9u)
					{
						estimateVirtualImageSizeBitrate -= 1u;
					}
					uint videoBitrate = estimateVirtualImageSizeBitrate * 1000000u;
					iLinkImporterWrapper.SetCapturingFileType(VIDEO_CODEC.MPEG2_SD, videoBitrate);
				}
				// The preview window is turned off for capability value 29 in every case. For
				// value 21 it is turned off only when the HDV mode is 1080p60 or 2160p30.
				if (videoDeviceCapabilities == 29u)
				{
					iLinkImporterWrapper.SetNoPreviewWindow();
				}
				else if (videoDeviceCapabilities == 21u)
				{
					hdvMode = iLinkImporterWrapper.GetHdvMode();
					if (hdvMode == ImporterWrapper.videoDeviceHdvMode.kHdv1080p60 || hdvMode == ImporterWrapper.videoDeviceHdvMode.kHdv2160p30)
					{
						iLinkImporterWrapper.SetNoPreviewWindow();
					}
				}
				// The device is set active before capture. The success path later sets it to
				// standby.
				iLinkImporterWrapper.SetFlags(ImporterWrapper.powerStatus.kSetActive);
				// Unlike the earlier checks, on-the-fly capture here also requires the input type
				// to be iLink. Every other case explicitly turns it off.
				if (inputType == ImportType.iLink && outputType == ExporterWrapper.discExportType.BDJ_ON_THE_FLY && AuthoringServerManager.IsOnTheFly() && iLinkImporterWrapper != null && iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50u)
				{
					iLinkImporterWrapper.SetOnTheFly(true);
				}
				else
				{
					iLinkImporterWrapper.SetOnTheFly(false);
				}
				iLinkImporterWrapper.StartAutoCapturing();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Reads borderPlayerWindow's current size and its position relative to Parent. It builds a
		/// CPreviewHwndHost at those coordinates, installs it as the border's child and links it to
		/// the importer with the iLink flag. ActualWidth and ActualHeight are zero before layout
		/// has run, so the host's size depends on when this is called.
		/// </summary>
		public void SetPreviewWidows()
		{
			try
			{
				int actualHeight = (int)this.borderPlayerWindow.ActualHeight;
				int actualWidth = (int)this.borderPlayerWindow.ActualWidth;
				System.Windows.Point point = this.borderPlayerWindow.TranslatePoint(new System.Windows.Point(0.0, 0.0), (System.Windows.UIElement)this.Parent);
				ExporterWrapper.CPreviewHwndHost cPreviewHwndHost = new ExporterWrapper.CPreviewHwndHost((int)point.X, (int)point.Y, actualWidth, actualHeight);
				this.borderPlayerWindow.Child = (System.Windows.UIElement)cPreviewHwndHost;
				cPreviewHwndHost.SetManagedClass(iLinkImporterWrapper);
				cPreviewHwndHost.SetWindowToHandler();
				cPreviewHwndHost.SetIlinkFlag(true);
			}
			catch
			{
			}
		}

		private void NotifyCapturingProgressTime()
		{
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new AutoModelProgressUI.DlgtNotifyCapturingProgressTime(CallNotifyCapturingProgressTime));
		}

		private void CallNotifyCapturingProgressTime()
		{
			try
			{
				// Each tick adds one second. The capture percentage is seconds*100/tapeLength, so
				// with tapeLength 120, 30 ticks give 25. remainsTime is reduced only while
				// totalTime is at least the elapsed seconds, so it never goes below zero.
				capturingProgressSecond += 1u;
				uint num = 0u;
				uint num2 = capturingProgressSecond * 100u / tapeLength;
				if (totalTime >= (ulong)capturingProgressSecond)
				{
					remainsTime = totalTime - (ulong)capturingProgressSecond;
				}
				if (num2 >= 0u && num2 < anaOrIlinkProCeiling)
				{
					// Once the file capture has completed, the capture bar shows 100 and the tick
					// ends before the total bar is touched.
					if (isFileCaptureCompleted)
					{
						mediaImportingPage.txtCurrentProg.Text = string.Format(StringLoaderManager.CAPTURING_PROGRESS, 100u.ToString());
						mediaImportingPage.proMediaImport.Value = 100.0;
						return;
					}
					mediaImportingPage.txtCurrentProg.Text = string.Format(StringLoaderManager.CAPTURING_PROGRESS, num2.ToString());
					mediaImportingPage.proMediaImport.Value = (double)num2;
					// The total percentage is seconds*100/totalTime, so with totalTime 400, 30
					// seconds give 7. This value is also saved in totalProgress.
					num = capturingProgressSecond * 100u / (uint)totalTime;
					totalProgress = (ulong)num;
				}
				else if (num2 >= anaOrIlinkProCeiling)
				{
					if (isFileCaptureCompleted)
					{
						mediaImportingPage.txtCurrentProg.Text = string.Format(StringLoaderManager.CAPTURING_PROGRESS, 100u.ToString());
						mediaImportingPage.proMediaImport.Value = 100.0;
					}
					else
					{
						mediaImportingPage.txtCurrentProg.Text = string.Format(StringLoaderManager.CAPTURING_PROGRESS, anaOrIlinkProCeiling.ToString());
						mediaImportingPage.proMediaImport.Value = anaOrIlinkProCeiling;
					}
					return;
				}
				// The total bar changes only when the percentage is at most 100 and not larger
				// than the elapsed seconds.
				if (num >= 0u && num <= 100u && capturingProgressSecond >= num)
				{
					mediaImportingPage.txtTotalProg.Text = string.Format(StringLoaderManager.TOTAL_PROGRESS, num.ToString());
					mediaImportingPage.proTotalMediaImport.Value = (double)num;
				}
			}
			catch
			{
			}
		}

		private void NotifyCloseCaptureFileComplete(ImporterWrapper.CopyFileInfo info)
		{
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new AutoModelProgressUI.DlgtNotifyCloseCaptureFileComplete(CallNotifyCloseCaptureFileComplete), info);
		}

		private void CallNotifyCloseCaptureFileComplete(ImporterWrapper.CopyFileInfo info)
		{
			try
			{
				// The file's creation time is sent as a string to the authoring server singleton
				// as the record date and time.
				AuthoringServerManager.GetAuthoringServerManagerInstance.SetRecordDateTime(info.fileCreateTime.ToString());
			}
			catch
			{
			}
		}

		private void NotifyFileCount(uint fileCount)
		{
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new AutoModelProgressUI.DlgtNotifyFileCount(CallNotifyFileCount), fileCount);
		}

		private void CallNotifyFileCount(uint fileCount)
		{
			// Stores the device's split-file count, cast from uint to int.
			this.iLinkSplitFileCount = (int)fileCount;
		}

		private void NotifyCreateCaptureFile(string fileName)
		{
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new AutoModelProgressUI.DlgtNotifyCreateCaptureFile(CallNotifyCreateCaptureFile), fileName);
		}

		private void CallNotifyCreateCaptureFile(string fileName)
		{
			try
			{
				// Each created capture file increments iLinkFileCount and is appended to
				// iLinkAllFileList. The capture-success path requires that list to be non-empty.
				iLinkFileCount++;
				iLinkAllFileList.Add(fileName);
			}
			catch
			{
			}
		}
	}
}
