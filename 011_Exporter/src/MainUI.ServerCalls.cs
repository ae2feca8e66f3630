/*
 * Enumerates the authoring service's disc drives and their media, and serializes calls into that
 * service for the Exporter window. GetDriverList runs on a background thread started by
 * CreateThreadToAddDriverList. It cancels any pass already running, takes GetDriverEventWaitHandle
 * as a gate, builds drive and media lists locally, copies them into m_DiscDriverList and
 * m_MediaStatusArryList, then raises GetDriverListEvent. Public calls such as SelectDrive hold
 * operateAsWorkingHandle, queue an operation with AddAsOpType and block on
 * operateAsCompleteHandle. They then read result fields that the matching ...Thread methods fill
 * while holding the same gate. The initialization handlers update whichever export panel
 * m_OutPutSelectedIndex selects.
 */
#region Using directives


using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ExporterWrapper;
using System.Collections;
using System.Threading;

using System.Windows.Threading;
using Exporter.MainUIUitility;
#endregion

namespace Exporter
{
	/// <summary>
	/// Interaction logic for MainUI.xaml
	/// </summary>
	public partial class MainUI : Window, IMemoryStickMgrCallbackRef, IDeviceChangeNotifyRef
	{
        public delegate void delegateGetDriverList(object sender, EventArgs e);
        /// <summary>
        /// Raised through SetDriverList only when a GetDriverList pass ends with
        /// isGetDriveListFinish still false. A pass that is cancelled or hits a not-initialized
        /// result raises nothing.
        /// </summary>
        public event delegateGetDriverList GetDriverListEvent;

		/// <summary>
		/// Each early exit sets isGetDriveListFinish and throws a bare Exception. The empty catch
		/// swallows it, and control goes to the finally block. An exception thrown by a wrapper
		/// call leaves the flag false, so the event is still raised with the shared lists as they
		/// were before the pass.
		/// </summary>
		private void GetDriverList()
		{
			bool isGetDriveListFinish = false;
			AuthoringServerResult ret = AuthoringServerResult.ResultSucess;
			try
			{
				#region
				// The BDJ output skips media queries and lists every drive as holding no media.
				// Every other output updates media information and asks the service for each
				// drive's real status.
				if (m_OutPutSelectedIndex != BDJEXPORTISSELECTED)
				{
					// Raising the exit flag before waiting makes a pass that already holds the
					// gate stop at its next check. It then sets the gate in its finally block, so
					// this wait can end.
					SetShouldExitGetDriveList();
					// Waiting and then resetting turns the event into a gate. The same gate is
					// taken by the ...Thread methods and released in this method's finally block.
					EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne();
					EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
					System.Collections.ArrayList newDriverlistaAddForDelete = new System.Collections.ArrayList();
					SetNotExitGetDriveList();//避免后面的ShouldExitGetDriveList立即返回错误//
					// Another caller may have raised the exit flag between the reset above and
					// this check. In that case this pass gives way to the newer one.
					if (IsShouldExitGetDriveList())
					{
						isGetDriveListFinish = true;
						throw new System.Exception();
					}
                    // While the wrapper updates media information, OmitDiscEvent is raised and
                    // OmitDiscEventTimer is stopped. The timer restarts once the call returns.
                    OmitDiscEventTimer.Stop();
                    OmitDiscEvent = true;
					ret = m_DiscExporterWrapper.UpdateMediaInformation(MAX_TIME_UPDATE_MEDIA_INFORMATION);
                    OmitDiscEventTimer.Start();
					// A not-initialized result starts the wrapper's initialization again and
					// abandons the pass without raising the event. Every later wrapper call in
					// this branch applies the same check.
					if ((UInt32)AuthoringServerResult.ResultErrorNotInitialized == ((UInt32)ret))
					{
						isGetDriveListFinish = true;
						InitialDiscExporterWrapperAgain();
						throw new System.Exception();
					}
					if (IsShouldExitGetDriveList())
					{
						isGetDriveListFinish = true;
						throw new System.Exception();
					}
					UInt32 numberOfdrives = 0;
					ret = m_DiscExporterWrapper.GetNumberOfDrives(ref numberOfdrives);
					if ((UInt32)AuthoringServerResult.ResultErrorNotInitialized == ((UInt32)ret))
					{
						isGetDriveListFinish = true;
						InitialDiscExporterWrapperAgain();
						throw new System.Exception();
					}
					// Drive indexes run from 0 to numberOfdrives - 1. With zero drives the loop is
					// skipped, and both shared lists end up cleared below.
					for (UInt32 i = 0; i < numberOfdrives; i++)
					{
						if (IsShouldExitGetDriveList())
						{
							isGetDriveListFinish = true;
							throw new System.Exception();
						}
						AuthoringDriveInfo driInfo = new AuthoringDriveInfo();
						ret = m_DiscExporterWrapper.GetDriveInfo(i, ref driInfo);
						if ((UInt32)AuthoringServerResult.ResultErrorNotInitialized == ((UInt32)ret))
						{
							isGetDriveListFinish = true;
							InitialDiscExporterWrapperAgain();
							throw new System.Exception();
						}
						if (IsShouldExitGetDriveList())
						{
							isGetDriveListFinish = true;
							throw new System.Exception();
						}
						DriverInfoWrapper newDriveInfo = new DriverInfoWrapper();
						// The value 65 is the ASCII code of 'A', so a dwDriveLetter of 2 gives 67,
						// which is 'C'. The resulting byte is what GetDirveDisplayName receives.
						newDriveInfo.driver = (SByte)((int)driInfo.dwDriveLetter + 65);
						m_DiscExporterWrapper.GetDirveDisplayName(newDriveInfo.driver, ref newDriveInfo.dispName);
						if (IsShouldExitGetDriveList())
						{
							isGetDriveListFinish = true;
							throw new System.Exception();
						}
						ret = m_DiscExporterWrapper.GetMediaType(ref newDriveInfo.mediaType);
						if ((UInt32)AuthoringServerResult.ResultErrorNotInitialized == ((UInt32)ret))
						{
							isGetDriveListFinish = true;
							InitialDiscExporterWrapperAgain();
							throw new System.Exception();
						}
						newDriverlistaAddForDelete.Add(newDriveInfo);
					}
					// m_GetDriverListResult records success once all drives are enumerated, even
					// if the status loop below is cancelled afterwards.
					m_GetDriverListResult = AuthoringServerResult.ResultSucess;
					if (IsShouldExitGetDriveList())
					{
						isGetDriveListFinish = true;
						throw new System.Exception();
					}
					// Drive statuses are gathered in a local list too, in the same order as the
					// drives, so a pass that is cancelled halfway leaves the shared lists untouched.
					System.Collections.ArrayList newMediaStatusList = new System.Collections.ArrayList();
					if ((UInt32)AuthoringServerResult.ResultErrorNotInitialized == ((UInt32)ret))
					{
						isGetDriveListFinish = true;
						InitialDiscExporterWrapperAgain();
						throw new System.Exception();
					}
					// Drives are selected by list position, so entry i of the status list belongs
					// to the drive at position i. SelectDrive must come before GetDiscDriverInfo,
					// because the media queries act on the selected drive.
					for (Int32 i = 0; i < newDriverlistaAddForDelete.Count; i++)
					{
						DiscDriverInfo diskdriverinfo = null;
						// newMediaStatus and m_driverInfoCapability are fields shared with
						// GetDiscDriverInfo. They are reset per drive so that a failed query does
						// not carry the previous drive's values.
						newMediaStatus = MediaStatus.MS_ERROR;
						m_driverInfoCapability = 0;

						if (IsShouldExitGetDriveList())
						{
							isGetDriveListFinish = true;
							throw new System.Exception();
						}
						ret = m_DiscExporterWrapper.SelectDrive((UInt32)i);
						if ((UInt32)AuthoringServerResult.ResultErrorNotInitialized == ((UInt32)ret))
						{
							isGetDriveListFinish = true;
							InitialDiscExporterWrapperAgain();
							throw new System.Exception();
						}

						if (IsShouldExitGetDriveList())
						{
							isGetDriveListFinish = true;
							throw new System.Exception();
						}
						// GetDiscDriverInfo returns false on a not-initialized result, on
						// cancellation, or when the maximum capacity cannot be read. Any of these
						// abandons the whole pass, and the shared lists stay unchanged.
						if (!GetDiscDriverInfo(i, ref diskdriverinfo))
						{
							isGetDriveListFinish = true;
							throw new System.Exception();
						}
						newMediaStatusList.Add(diskdriverinfo);
						// CanSetStart is raised after each status is collected, so a single drive
						// that reports is enough to set it.
						CanSetStart = true;
					}
					// The shared lists are replaced only after enumeration succeeded. An empty
					// result clears them so no stale drives remain. Both lists are filled in the
					// same order, so they share indexes.
					if (newDriverlistaAddForDelete.Count > 0)
					{
						m_DiscDriverList.Clear();
						m_MediaStatusArryList.Clear();
						for (Int32 i = 0; i < newDriverlistaAddForDelete.Count; i++)
						{
							m_DiscDriverList.Add(newDriverlistaAddForDelete[i]);
							m_MediaStatusArryList.Add(newMediaStatusList[i]);
						}

					}
					else
					{
						m_DiscDriverList.Clear();
						m_MediaStatusArryList.Clear();
					}
				}
				else
				{
					// The BDJ branch takes the gate and the exit flag in the same way as the other
					// branch. It never calls UpdateMediaInformation.
					SetShouldExitGetDriveList();
					EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne();
					EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
					System.Collections.ArrayList newDriverlistaAddForDelete = new System.Collections.ArrayList();
					SetNotExitGetDriveList();
					if (IsShouldExitGetDriveList())
					{
						isGetDriveListFinish = true;
						throw new System.Exception();
					}
                    // The timer stopped here is restarted only by the finally block, which does so
                    // only for the BDJ output.
                    OmitDiscEventTimer.Stop();
                    OmitDiscEvent = true;
					if ((UInt32)AuthoringServerResult.ResultErrorNotInitialized == ((UInt32)ret))
					{
						isGetDriveListFinish = true;
						InitialDiscExporterWrapperAgain();
						throw new System.Exception();
					}
					UInt32 numberOfdrives = 0;
					ret = m_DiscExporterWrapper.GetNumberOfDrives(ref numberOfdrives);
					if ((UInt32)AuthoringServerResult.ResultErrorNotInitialized == ((UInt32)ret))
					{
						isGetDriveListFinish = true;
						InitialDiscExporterWrapperAgain();
						throw new System.Exception();
					}

					// Each drive gets a placeholder entry: no-media status, used space 0, scale
					// 1.0. So m_MediaStatusArryList has the same count and order as
					// m_DiscDriverList.
					System.Collections.ArrayList newMediaStatus = new System.Collections.ArrayList();
					for (UInt32 i = 0; i < numberOfdrives; i++)
					{
						if (IsShouldExitGetDriveList())
						{
							isGetDriveListFinish = true;
							throw new System.Exception();
						}
						AuthoringDriveInfo driInfo = new AuthoringDriveInfo();
						ret = m_DiscExporterWrapper.GetDriveInfo(i, ref driInfo);
						if ((UInt32)AuthoringServerResult.ResultErrorNotInitialized == ((UInt32)ret))
						{
							isGetDriveListFinish = true;
							throw new System.Exception();
						}
						if (IsShouldExitGetDriveList())
						{
							isGetDriveListFinish = true;
							throw new System.Exception();
						}
						DriverInfoWrapper newDriveInfo = new DriverInfoWrapper();
						newDriveInfo.driver = (SByte)((int)driInfo.dwDriveLetter + 65);
						m_DiscExporterWrapper.GetDirveDisplayName(newDriveInfo.driver, ref newDriveInfo.dispName);
						if (IsShouldExitGetDriveList())
						{
							isGetDriveListFinish = true;
							throw new System.Exception();
						}
						newDriverlistaAddForDelete.Add(newDriveInfo);
						if (IsShouldExitGetDriveList())
						{
							isGetDriveListFinish = true;
							throw new System.Exception();
						}
						DiscDriverInfo newMedia = new DiscDriverInfo();
                       
						// The video and VR outputs use SIZE_OF_NOMEDIA as the capacity; every
						// other output reaching this branch uses SIZE_OF_NOMEDIA_BD.
						if ((m_OutPutSelectedIndex == VIDEOEXPORTISSELECTED) || (m_OutPutSelectedIndex == VREXPORTISSELECTED))
						{
							newMedia.MediaMaxCapacity = SIZE_OF_NOMEDIA;
						}
						else
						{
							newMedia.MediaMaxCapacity = SIZE_OF_NOMEDIA_BD;
						}
						
						newMedia.MediaUsedSpace = 0;
						newMedia.NewMediaStatus = MediaStatus.MS_NOMEDIA;
						newMedia.Scale = 1.0;

						newMediaStatus.Add(newMedia);
					}

					// In this branch the two shared lists are replaced one after the other. Both
					// temporary lists have the same count, so the two lists still line up by
					// index.
					if (newDriverlistaAddForDelete.Count > 0)
					{
						m_DiscDriverList.Clear();
						for (Int32 i = 0; i < newDriverlistaAddForDelete.Count; i++)
						{
							m_DiscDriverList.Add(newDriverlistaAddForDelete[i]);
						}
					}
					else
					{
						m_DiscDriverList.Clear();
					}
					if (newMediaStatus.Count > 0)
					{
						m_MediaStatusArryList.Clear();
						for (Int32 i = 0; i < newMediaStatus.Count; i++)
						{
							m_MediaStatusArryList.Add(newMediaStatus[i]);
						}
					}
					else
					{
						m_MediaStatusArryList.Clear();
					}
					CanSetStart = true;
				}
				#endregion
			}
			catch
			{
			}
			finally
			{
				// The BDJ branch leaves OmitDiscEventTimer stopped in its body, so it is restarted
				// here, whether that branch finished or exited early.
				if (m_OutPutSelectedIndex == BDJEXPORTISSELECTED)
				{
					OmitDiscEventTimer.Start();
				}
				// The gate is set again on every exit from the try block. Without this, waiters
				// such as the ...Thread methods or the next pass would block.
				EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
				// -128 marks no pending drive change. Any other value is cast to sbyte and handed
				// to GetDriverListWhenChange after the gate is released, then the marker is
				// cleared. The BDJ output ignores a pending change but still clears it.
				if (m_needUpdateDrive != -128 && m_OutPutSelectedIndex != BDJEXPORTISSELECTED)
				{
					GetDriverListWhenChange((sbyte)m_needUpdateDrive);
				}
				m_needUpdateDrive = -128;
			}
			// This sits outside finally, so the event is raised only after the gate is released
			// and the pending-drive handling has run.
			if (isGetDriveListFinish == false)
			{
				SetDriverList(new EventArgs());
			}

		}

		/// <summary>
		/// A background thread does not keep the process alive. Any exception while creating or
		/// starting the thread is swallowed, and in that case no pass runs.
		/// </summary>
		public void CreateThreadToAddDriverList()
		{
            try
            {
                Thread create = new Thread(new ThreadStart(this.GetDriverList));
                create.IsBackground = true;
                create.Priority = ThreadPriority.Normal;
                create.Start();
            }
            catch
            { 
            }
		}

		/// <summary>
		/// When GetDriverList is started by CreateThreadToAddDriverList, the handlers run on that
		/// background thread, not on the window's dispatcher thread.
		/// </summary>
		protected virtual void SetDriverList(EventArgs e)
		{
			if (GetDriverListEvent != null)
				GetDriverListEvent(this, e);
		}
		
		/// <summary>
		/// Runs when the wrapper finishes initializing. It attaches this window for device-change
		/// notifications at most once, as guarded by m_bAttachNotify. It then starts a drive
		/// enumeration, clears the initializing flag and lets the selected export panel update
		/// itself.
		/// </summary>
		public void SetInitialCompletedMark()
		{
            try
            {
                m_DiscWrapperInitialCompleted = true;
                if (false == m_bAttachNotify)
                {
                    m_DiscExporterWrapper.AttachNotify((IDeviceChangeNotifyRef)this);
                    m_bAttachNotify = true;
                }
                CreateThreadToAddDriverList();
                m_DiscWrapperIsInitialling = false;
                // Only the panel matching m_OutPutSelectedIndex is notified. A value outside the
                // listed cases, or a panel that is still null, is skipped, and
                // m_UpdateDiscUIFinished is still raised.
                switch (m_OutPutSelectedIndex)
                {
                    case 12:
                        {
                            if (m_DiscExportBDMVUI != null)
                            {
                                m_DiscExportBDMVUI.UpdateUIWhenInitailEnd();
                            }
                        }
                        break;
                    case 14:
                        {
                            if (m_DiscExportVRUI != null)
                            {
                                m_DiscExportVRUI.UpdateUIWhenInitailEnd();
                            }
                        }
                        break;
                    case 15:
                        {
                            if (m_DiscExportVideoUI != null)
                            {
                                m_DiscExportVideoUI.UpdateUIWhenInitailEnd();
                            }
                        }
                        break;
                    case 13:
                        {
                            if (m_DiscExportBDAVUI != null)
                            {
                                m_DiscExportBDAVUI.UpdateUIWhenInitailEnd();
                            }
                        }
                        break;
                    case 16:
                        {
                            if (m_DiscExportBDJUI != null)
                            {
                                m_DiscExportBDJUI.UpdateUIWhenInitailEnd();
                            }
                        }
                        break;
                }
                m_UpdateDiscUIFinished = true;
            }
            catch
            {
            }
		}

        /// <summary>
        /// ctdExist chooses which of two resource strings is shown. The selected panel's gridCover
        /// is made visible over it.
        /// </summary>
        private void UpdateUIWhenInitailFailed(Boolean ctdExist)
        {
            try
            {
                switch (m_OutPutSelectedIndex)
                {
                    case 12:
                        {
                            if (m_DiscExportBDMVUI != null)
                            {
                                m_DiscExportBDMVUI.txtErrorMessage.Text = ctdExist ? stringLoader.GetString("EXP_MW-EXP00_RES_19") : (stringLoader.GetString("EXP_MW-EXP00_RES_19_1"));
                                m_DiscExportBDMVUI.gridCover.Visibility = Visibility.Visible;
                            }                            
                        }
                        break;
                    case 14:
                        {
                            if (m_DiscExportVRUI != null)
                            {
                                m_DiscExportVRUI.txtErrorMessage.Text = ctdExist ? stringLoader.GetString("EXP_MW-EXP00_RES_19") : (stringLoader.GetString("EXP_MW-EXP00_RES_19_1"));
                                m_DiscExportVRUI.gridCover.Visibility = Visibility.Visible;
                            }
                        }
                        break;
                    case 15:
                        {
                            if (m_DiscExportVideoUI != null)
                            {
                                m_DiscExportVideoUI.txtErrorMessage.Text = ctdExist ? stringLoader.GetString("EXP_MW-EXP00_RES_19") : (stringLoader.GetString("EXP_MW-EXP00_RES_19_1"));
                                m_DiscExportVideoUI.gridCover.Visibility = Visibility.Visible;
                            }
                        }
                        break;
                    case 13:
                        {
                            if (m_DiscExportBDAVUI != null)
                            {
                                m_DiscExportBDAVUI.txtErrorMessage.Text = ctdExist ? stringLoader.GetString("EXP_MW-EXP00_RES_19") : (stringLoader.GetString("EXP_MW-EXP00_RES_19_1"));
                                m_DiscExportBDAVUI.gridCover.Visibility = Visibility.Visible;
                            }
                        }
                        break;
                    case 16:
                        {
                            if (m_DiscExportBDJUI != null)
                            {
                                m_DiscExportBDJUI.txtErrorMessage.Text = ctdExist ? stringLoader.GetString("EXP_MW-EXP00_RES_19") : (stringLoader.GetString("EXP_MW-EXP00_RES_19_1"));
                                m_DiscExportBDJUI.gridCover.Visibility = Visibility.Visible;
                            }
                        }
                        break;
                }
                m_UpdateDiscUIFinished = true;
            }
            catch
            { 
            }
        }

        public delegate void UpdateSetDiscRefreshMark();

		/// <summary>
		/// Panel properties may only be touched on the window's dispatcher thread. A call from any
		/// other thread re-posts this method there at Send priority, where CheckAccess passes.
		/// </summary>
		public void SetDiscRefreshMark()
		{
            try
            {
                if (this.Dispatcher.CheckAccess())
                {
                    switch (m_OutPutSelectedIndex)
                    {
                        case 14:
                            {
                                if (m_DiscExportVRUI != null)
                                {
                                    m_DiscExportVRUI.AuthoringServerIsCanBeAccessed = true;
                                }
                                
                            }
                            break;
                        case 15:
                            {
                                if (m_DiscExportVideoUI != null)
                                {
                                    m_DiscExportVideoUI.AuthoringServerIsCanBeAccessed = true;
                                }       
                            }
                            break;
                        case 13:
                            {
                                if (m_DiscExportBDAVUI != null)
                                {
                                    m_DiscExportBDAVUI.AuthoringServerIsCanBeAccessed = true;
                                }
                            }
                            break;
                        case 12:
                            {
                                if (m_DiscExportBDMVUI != null)
                                {
                                    m_DiscExportBDMVUI.AuthoringServerIsCanBeAccessed = true;
                                }
                            }
                            break;
                        case 16:
                            {
                                if (m_DiscExportBDJUI != null)
                                {
                                    m_DiscExportBDJUI.AuthoringServerIsCanBeAccessed = true;
                                }
                            }
                            break;
                     }
                }
                else
                {
                    
                    // BeginInvoke returns at once, so a caller on another thread continues before
                    // the panel flag has been set.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpdateSetDiscRefreshMark(SetDiscRefreshMark));
                }
            }
            catch
            { 
            }
		}

		/// <summary>
		/// 获取指定盘符的信息
		/// </summary>
		/// <param name="index">要待获取盘符信息的结构体列添加的起始位置</param>
		/// <param name="driverInfo">已获取的盘符信息</param>
		/// <returns></returns>
		private bool GetDiscDriverInfo(int index, ref DiscDriverInfo driverInfo)
		{
			// Builds one drive's status for the currently selected drive, so SelectDrive must have
			// been called first. On success the result is written to driverInfo; on false,
			// driverInfo is left unchanged.
			DiscDriverInfo driverstatus = new DiscDriverInfo();
			newMediaStatus = MediaStatus.MS_ERROR;
			m_driverInfoCapability = 0;
			AuthoringServerResult ret = AuthoringServerResult.ResultSucess;
            // The timer is restarted in finally, so it runs again even when GetMediaStatus throws.
            OmitDiscEventTimer.Stop();
            OmitDiscEvent = true;
			try
			{
				ret = m_DiscExporterWrapper.GetMediaStatus(ref newMediaStatus, ref m_driverInfoCapability);
			}
			finally
			{
				OmitDiscEventTimer.Start();
			}
			if ((UInt32)AuthoringServerResult.ResultErrorNotInitialized == ((UInt32)ret))
			{
				return false;
			}

			driverstatus.NewMediaStatus = newMediaStatus;
        

			// Without usable media, the drive reports a placeholder capacity chosen by output
			// type, used space 0 and scale 1.0, and the wrapper is not asked for sizes.
			if ((newMediaStatus == MediaStatus.MS_NOMEDIA)
				|| (newMediaStatus == MediaStatus.MS_ERROR))
			{
				if ((m_OutPutSelectedIndex == VIDEOEXPORTISSELECTED) || (m_OutPutSelectedIndex == VREXPORTISSELECTED))
				{
					driverstatus.MediaMaxCapacity = SIZE_OF_NOMEDIA;
				}
				else
				{
					driverstatus.MediaMaxCapacity = SIZE_OF_NOMEDIA_BD;
				}

				driverstatus.MediaUsedSpace = 0;
				driverstatus.Scale = 1.0;

			}
			else
			{
				// The placeholder capacity is set first, and is replaced below only if the real
				// capacity can be read.
				if ((m_OutPutSelectedIndex == VIDEOEXPORTISSELECTED) || (m_OutPutSelectedIndex == VREXPORTISSELECTED))
				{
					driverstatus.MediaMaxCapacity = SIZE_OF_NOMEDIA;
				}
				else
				{
					driverstatus.MediaMaxCapacity = SIZE_OF_NOMEDIA_BD;
				}
				driverstatus.MediaUsedSpace = 0;
				UInt64 mediamaxCapacity = 0;
				UInt64 mediausedSpacea = 0;
				if (IsShouldExitGetDriveList())
				{
					return false;
				}
				// A failed capacity query returns false (the else branch below), which abandons
				// the caller's enumeration pass. A failed used-space query only leaves used space
				// at 0.
				if ((int)(AuthoringServerResult.ResultSucess) == (int)m_DiscExporterWrapper.GetMediaMaxCapacity(ref mediamaxCapacity))
				{
					driverstatus.MediaMaxCapacity = mediamaxCapacity;
					driverstatus.Scale = 1.0;
					// Blank (formatted, empty) media holds nothing, so used space is not queried.
					if (newMediaStatus == MediaStatus.MS_BLANK)
					{
						driverstatus.MediaUsedSpace = 0;
					}
					else
					{
						if (IsShouldExitGetDriveList())
						{
							return false;
						}
						if ((int)(AuthoringServerResult.ResultSucess) == (int)m_DiscExporterWrapper.GetMediaUsedSpace(ref mediausedSpacea))
						{
							driverstatus.MediaUsedSpace = mediausedSpacea;
						}
						else
						{
							driverstatus.MediaUsedSpace = 0;
						}
					}
					// Scale is always 1.0 at this point, so used space keeps its value. For
					// example, 4000 bytes times 1.0 stays 4000 after the cast back to UInt64.
					driverstatus.MediaUsedSpace = (UInt64)(driverstatus.MediaUsedSpace * driverstatus.Scale);
				}
				else
				{
					return false;
				}
			}
			driverInfo = driverstatus;
			return true;
		}
        
        /// <summary>
        /// operateAsWorkingHandle allows one queued call at a time. The complete handle is reset
        /// before queuing so that an earlier signal cannot end the wait early. The outputs are
        /// copied from the fields GetMediaStatusThread writes.
        /// </summary>
        public AuthoringServerResult GetMediaStatus(ref MediaStatus newMediaStatus, ref UInt32 capability)
        {
            try
            {
                operateAsWorkingHandle.WaitOne();
                operateAsCompleteHandle.Reset();
                AddAsOpType(AsOpType.GetMediaStatus);
                operateAsCompleteHandle.WaitOne();
                newMediaStatus = m_newMediaStatus;
                capability = m_capability;
            }
            catch
            {
                m_getMediaStatusResult = AuthoringServerResult.ResultErrorUnknown;
            }
            finally
            {
                operateAsWorkingHandle.Set();
            }
            return m_getMediaStatusResult;
        }

		/// <summary>
		/// Writes the fields that GetMediaStatus reads. On an exception, the result becomes
		/// ResultErrorUnknown.
		/// </summary>
		private void GetMediaStatusThread()
		{
			try
			{
				// Taking the gate keeps this wrapper call from overlapping a GetDriverList pass or
				// another ...Thread method.
				EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne();
				EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
				m_getMediaStatusResult = m_DiscExporterWrapper.GetMediaStatus(ref m_newMediaStatus, ref m_capability);
			}
			catch
			{
				m_getMediaStatusResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
			}
		}

		/// <summary>
		/// Returns m_getMediaTypeResult, which GetMediaTypeThread sets. If the wait throws, the
		/// result becomes ResultErrorUnknown and newMediaType is left as passed in.
		/// </summary>
		public AuthoringServerResult GetMediaType(ref MediaType newMediaType)
		{
			try
			{
				operateAsWorkingHandle.WaitOne();
				operateAsCompleteHandle.Reset();
				AddAsOpType(AsOpType.GetMediaType);
				operateAsCompleteHandle.WaitOne();
				newMediaType = m_newMediaType;
			}
			catch
			{
				m_getMediaTypeResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
				operateAsWorkingHandle.Set();
			}
			return m_getMediaTypeResult;
		}

		private void GetMediaTypeThread()
		{
			try
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne();
				EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
				m_getMediaTypeResult = m_DiscExporterWrapper.GetMediaType(ref m_newMediaType);
			}
			catch
			{
				m_getMediaTypeResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
			}
		}

		/// <summary>
		/// The index is stored in m_index while operateAsWorkingHandle is held, so another caller
		/// cannot change it before SelectDriveThread reads it.
		/// </summary>
		public AuthoringServerResult SelectDrive(UInt32 index)
		{
			try
			{
				operateAsWorkingHandle.WaitOne();
				m_index = index;
				operateAsCompleteHandle.Reset();
				AddAsOpType(AsOpType.SelectDrive);
				operateAsCompleteHandle.WaitOne();
			}
			catch
			{
				m_selectDriveResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
				operateAsWorkingHandle.Set();
			}
			return m_selectDriveResult;
		}

		private void SelectDriveThread()
		{
			try
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne();
				EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
				m_selectDriveResult = m_DiscExporterWrapper.SelectDrive(m_index);
			}
			catch
			{
				m_selectDriveResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
			}
		}

		/// <summary>
		/// Queues the media refresh and blocks until it completes. UpdateMediaInformationThread
		/// suppresses disc events while the refresh runs.
		/// </summary>
		public AuthoringServerResult UpdateMediaInformation()
		{
			try
			{
				operateAsWorkingHandle.WaitOne();
				operateAsCompleteHandle.Reset();
				AddAsOpType(AsOpType.UpdateMediaInformation);
				operateAsCompleteHandle.WaitOne();
			}
			catch
			{
				m_updateMediaInforResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
				operateAsWorkingHandle.Set();
			}
			return m_updateMediaInforResult;
		}

		private void UpdateMediaInformationThread()
		{
			try
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne();
				EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
                // The timer stays stopped if UpdateMediaInformation throws, because the restart is
                // not in finally. The gate is still released.
                OmitDiscEventTimer.Stop();
                OmitDiscEvent = true;
				m_updateMediaInforResult = m_DiscExporterWrapper.UpdateMediaInformation(MAX_TIME_UPDATE_MEDIA_INFORMATION);
                OmitDiscEventTimer.Start();
			}
			catch
			{
				m_updateMediaInforResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
			}
		}
        
		/// <summary>
		/// The index is copied from m_curDriveIndex, which GetCurrentDriveThread fills.
		/// </summary>
		public AuthoringServerResult GetCurrentDrive(ref UInt32 index)
		{
			try
			{
				operateAsWorkingHandle.WaitOne();
				operateAsCompleteHandle.Reset();
				AddAsOpType(AsOpType.GetCurrentDrive);
				operateAsCompleteHandle.WaitOne();
				index = m_curDriveIndex;
			}
			catch
			{
				m_getCurrentDriveResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
				operateAsWorkingHandle.Set();
			}
			return m_getCurrentDriveResult;
		}

		private void GetCurrentDriveThread()
		{
			try
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne();
				EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
				m_getCurrentDriveResult = m_DiscExporterWrapper.GetCurrentDrive(ref m_curDriveIndex);
			}
			catch
			{
				m_getCurrentDriveResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
			}
		}

		/// <summary>
		/// The capacity is copied from m_maxCapacity, which GetMediaMaxCapacityThread fills while
		/// holding the gate.
		/// </summary>
		public AuthoringServerResult GetMediaMaxCapacity(ref UInt64 maxCapacity)
		{
			try
			{
				operateAsWorkingHandle.WaitOne();
				operateAsCompleteHandle.Reset();
				AddAsOpType(AsOpType.GetMediaMaxCapacity);
				operateAsCompleteHandle.WaitOne();
				maxCapacity = m_maxCapacity;
			}
			catch
			{
				m_getMediaMaxCapacityResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
				operateAsWorkingHandle.Set();
			}
			return m_getMediaMaxCapacityResult;
		}

		private void GetMediaMaxCapacityThread()
		{
			try
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne();
				EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
				m_getMediaMaxCapacityResult = m_DiscExporterWrapper.GetMediaMaxCapacity(ref m_maxCapacity);
			}
			catch
			{
				m_getMediaMaxCapacityResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
			}
		}

		/// <summary>
		/// The used space is copied from m_usedSpace, which GetMediaUsedSpaceThread fills while
		/// holding the gate.
		/// </summary>
		public AuthoringServerResult GetMediaUsedSpace(ref UInt64 usedSpace)
		{
			try
			{
				operateAsWorkingHandle.WaitOne();
				operateAsCompleteHandle.Reset();
				AddAsOpType(AsOpType.GetMediaUsedSpace);
				operateAsCompleteHandle.WaitOne();
				usedSpace = m_usedSpace;
			}
			catch
			{
				m_getMediaUsedSpaceResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
                operateAsWorkingHandle.Set();
			}
			return m_getMediaUsedSpaceResult;
		}

		private void GetMediaUsedSpaceThread()
		{
			try
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne();
				EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
				m_getMediaUsedSpaceResult = m_DiscExporterWrapper.GetMediaUsedSpace(ref m_usedSpace);
			}
			catch
			{
				m_getMediaUsedSpaceResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
			}
		}

		/// <summary>
		/// The estimate type is stored in m_estimateType before queuing, and the time is read back
		/// from m_disctime. This call reports false, not an AuthoringServerResult, on failure.
		/// </summary>
		public bool EstimateVirtualAuthoringTime(discEstimateType estimateType, ref UInt32 disctime)
		{
			try
			{
				operateAsWorkingHandle.WaitOne();
				m_estimateType = estimateType;
				operateAsCompleteHandle.Reset();
				AddAsOpType(AsOpType.EstimateVirtualAuthoringTime);
				operateAsCompleteHandle.WaitOne();
				disctime = m_disctime;
			}
			catch
			{
				m_estimateVirtualAuthoringTimeResut = false;
			}
			finally
			{
				operateAsWorkingHandle.Set();
			}
			return m_estimateVirtualAuthoringTimeResut;
		}

		private void EstimateVirtualAuthoringTimeThread()
		{
			try
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne();
				EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
				m_estimateVirtualAuthoringTimeResut = m_DiscExporterWrapper.EstimateVirtualAuthoringTime(m_estimateType, ref m_disctime);
			}
			catch
			{
				m_estimateVirtualAuthoringTimeResut = false;
			}
			finally
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
			}
		}

		/// <summary>
		/// Returns two outputs: the estimated space, and the bAdjust flag the wrapper sets. Both
		/// are copied from fields filled by EstimateVirtualImageSizeThread.
		/// </summary>
		public bool EstimateVirtualImageSize(discEstimateType estimateType, ref UInt64 estimatedSpace, ref bool bAdjust)
		{
			try
			{
				operateAsWorkingHandle.WaitOne();
				m_estimateImageSizeType = estimateType;
				operateAsCompleteHandle.Reset();
				AddAsOpType(AsOpType.EstimateVirtualImageSize);
				operateAsCompleteHandle.WaitOne();
				estimatedSpace = m_estimatedSpace;
				bAdjust = m_bAdjust;
			}
			catch
			{
				m_estimateVirtualImageSizeResut = false;
			}
			finally
			{
				operateAsWorkingHandle.Set();
			}
			return m_estimateVirtualImageSizeResut;
		}

		private void EstimateVirtualImageSizeThread()
		{
			try
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne();
				EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
				m_estimateVirtualImageSizeResut = m_DiscExporterWrapper.EstimateVirtualImageSize(m_estimateImageSizeType, ref m_estimatedSpace, ref m_bAdjust);
			}
			catch
			{
				m_estimateVirtualImageSizeResut = false;
			}
			finally
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
			}
		}

		/// <summary>
		/// Raising the exit flag before queuing makes a running GetDriverList pass stop at its next
		/// check and release the gate that DestroyAuthoringServerThread waits on.
		/// </summary>
		public AuthoringServerResult DestroyAuthoringServer()
		{
			try
			{
				operateAsWorkingHandle.WaitOne();
				m_bShouldExitGetDriveList = true;//for stop GetDriverList thread
				operateAsCompleteHandle.Reset();
				AddAsOpType(AsOpType.DestroyAuthoringServer);
				operateAsCompleteHandle.WaitOne();
			}
			catch
			{
				m_DestroyAuthoringServerResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
				operateAsWorkingHandle.Set();
			}
			return m_DestroyAuthoringServerResult;
		}

		/// <summary>
		/// Waits for initialization to complete and then for the drive gate before destroying the
		/// wrapper. Its finally block clears the exit flag and all three initialization flags, so a
		/// later initialization starts from a known state.
		/// </summary>
		private void DestroyAuthoringServerThread()
		{
			try
			{
				EventWaitHandleHelper.GetInitializeAuthoringServerCompletedHandle.WaitOne();
				EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne();
				EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
				m_DestroyAuthoringServerResult = m_DiscExporterWrapper.Destroy();
			}
			catch
			{
				m_DestroyAuthoringServerResult = AuthoringServerResult.ResultErrorUnknown;
			}
			finally
			{
				m_bShouldExitGetDriveList = false;
				m_DiscWrapperInitialCompleted = false;
				m_DiscWrapperInitialFailed = false;
				m_DiscWrapperIsInitialling = false;
				EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
			}
		}

		/// <summary>
		/// Queued like the other calls. Any exception is swallowed, and no result is returned.
		/// </summary>
		public void BreakAuthoring()
		{
			try
			{
				operateAsWorkingHandle.WaitOne();
				operateAsCompleteHandle.Reset();
				AddAsOpType(AsOpType.BreakAuthoring);
				operateAsCompleteHandle.WaitOne();
			}
			catch
			{
			}
			finally
			{
				operateAsWorkingHandle.Set();
			}
		}

		/// <summary>
		/// Unlike most of the other ...Thread methods, it does not take GetDriverEventWaitHandle,
		/// so it is not held back by a running enumeration pass.
		/// </summary>
		private void BreakAuthoringThread()
		{
			try
			{
				m_DiscExporterWrapper.BreakAuthoring();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Queued and awaited like the other calls. Any failure is swallowed.
		/// </summary>
		public void Eject()
		{
			try
			{
				operateAsWorkingHandle.WaitOne();
				operateAsCompleteHandle.Reset();
				AddAsOpType(AsOpType.Eject);
				operateAsCompleteHandle.WaitOne();
			}
			catch
			{
			}
			finally
			{
				operateAsWorkingHandle.Set();
			}
		}

		/// <summary>
		/// Calls Eject without taking GetDriverEventWaitHandle.
		/// </summary>
		private void EjectThread()
		{
			try
			{
				m_DiscExporterWrapper.Eject();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Calls SetMetadata without the drive gate. Any exception is swallowed.
		/// </summary>
		private void SetMetadataThread()
		{
			try
			{
				m_DiscExporterWrapper.SetMetadata();
			}
			catch
			{
			}
		}
	}
}
