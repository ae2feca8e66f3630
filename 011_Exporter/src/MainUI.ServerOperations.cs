/*
 * Runs disc-authoring and drive operations on one background worker, and also handles several
 * main-window commands. Most public operations store their inputs in fields, reset
 * operateAsCompleteHandle and queue an AsOpType through AddAsOpType. They then block until
 * OperateAuthoringServerThread takes that entry from the queue, runs the matching ...Thread method
 * and sets the handle; results come back through shared fields such as m_eraseMediaResult or
 * m_discExportErrorCode. operateAsWorkingHandle surrounds each request so one caller's fields and
 * completion signal are not mixed with another's, and GetDriverEventWaitHandle guards direct drive
 * queries. The rest handles output-menu switching, help files, scene selection, new and save
 * project commands, and building the preview or intermediate-file dialog from the selected videos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Resources;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Interop;
using ExporterWrapper;
using System.Windows.Media.Effects;
using Exporter.MainUIUitility;
using Microsoft.VisualBasic;
using Exporter.MainUICollection;
using System.Windows.Threading;

namespace Exporter
{
    /// <summary>
    /// MainUI.xaml 的交互逻辑
    /// </summary>
    public partial class MainUI : System.Windows.Window,
         ExporterWrapper.IMemoryStickMgrCallbackRef,
         ExporterWrapper.IDeviceChangeNotifyRef,
         System.Windows.Forms.IWin32Window
    {
        #region SetMetadata
        /// <summary>
        /// Queues SetMetadata and blocks until the worker reports completion. Exceptions are
        /// dropped, and the working handle is set again in finally so later callers can still get
        /// in.
        /// </summary>
        public void SetMetadata()
        {
            try
            {
                // Waiting here before touching operateAsCompleteHandle keeps another request from
                // resetting it while this one is still pending.
                operateAsWorkingHandle.WaitOne();
                // The reset must come before the operation is queued; if it came after, a fast
                // worker could set the handle first and the wait below could miss that signal.
                operateAsCompleteHandle.Reset();
                AddAsOpType(AsOpType.SetMetadata);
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
        #endregion

        #region SetDiscInfoForWrapper
        /// <summary>
        /// Forwards disc info to the active Blu-ray page: the BDAV page when BDAVEXPORTISSELECTED
        /// is the selected output, and the BDJ page for every other index, including non-Blu-ray
        /// selections.
        /// </summary>
        public void SetDiscInfoForWrapper()
        {
            if (m_OutPutSelectedIndex == BDAVEXPORTISSELECTED)
                m_DiscExportBDAVUI.SetDiskInfoForWrapperBdr();
            else
                m_DiscExportBDJUI.SetDiskInfoForWrapperBdr();
        }
        #endregion

        #region IsSelectedDrive
        /// <summary>
        /// Reports whether a drive letter, given as an sbyte character code, is the drive the
        /// wrapper currently has selected.
        /// </summary>
        public bool IsSelectedDrive(sbyte driver)
        {
            uint currentDriver = 0;
            ExporterWrapper.AuthoringDriveInfo authoringDriveInfo = new ExporterWrapper.AuthoringDriveInfo();

            // GetCurrentDrive fills currentDriver with the wrapper's drive index, which is then
            // used to look up that drive's letter.
            GetCurrentDrive(ref currentDriver);


            m_DiscExporterWrapper.GetDriveInfo(currentDriver, ref authoringDriveInfo);
            // dwDriveLetter is a zero-based offset from 'A' (65): 0 gives 'A' and 3 gives 'D'.
            char driveChar = (char)(authoringDriveInfo.dwDriveLetter + 65);
            // Both sides are uppercased, so a driver value of 'd' matches a dwDriveLetter of 3.
            if (driveChar.ToString().ToUpper() == ((char)driver).ToString().ToUpper())
                return true;
            else
                return false;
        }

        #endregion

        #region EraseMediaQuickly

        /// <summary>
        /// Drive id passed from EraseMediaQuickly to the worker thread. It is written only after
        /// the working handle is acquired, so a concurrent request cannot overwrite it before the
        /// worker reads it.
        /// </summary>
        private int m_driveId;

        /// <summary>
        /// Runs on the worker thread. Any exception from the wrapper is reported as -1 in
        /// m_eraseMediaResult.
        /// </summary>
        private void EraseMediaQuicklyThread()
        {
            try
            {
                // Waits without a timeout for the drive handle and resets it, so
                // GetDirveDisplayName answers from its cache while the erase runs.
                EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne(-1, false);
                EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
                m_eraseMediaResult = m_DiscExporterWrapper.EraseMediaQuickly(m_driveId);
            }
            catch {
                m_eraseMediaResult = -1;
            }
            finally
            {
                // Released in finally so a failed erase does not leave the drive handle blocked
                // for other drive operations.
                EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
            }
        }
               
        /// <summary>
        /// Returns the wrapper's erase result for driveId, or -1 when queuing or the erase throws.
        /// The caller blocks until the worker finishes.
        /// </summary>
        public int EraseMediaQuickly(int driveId)
        {
            try
            {
                operateAsWorkingHandle.WaitOne();
                m_driveId = driveId;
                operateAsCompleteHandle.Reset();
                AddAsOpType(AsOpType.EraseMediaQuickly);
                operateAsCompleteHandle.WaitOne();
            }
            catch
            {
                m_eraseMediaResult = -1;
            }
            finally
            {
                operateAsWorkingHandle.Set();
            }

            // Read after the worker has signalled completion, or after the catch set -1, so it
            // holds this request's result.
            return m_eraseMediaResult;
        }

        #endregion
        
        #region IsCanAppendBdJava
        /// <summary>
        /// Takes the drive handle the same way the erase does: it waits without a timeout, resets
        /// the handle, asks the wrapper and releases the handle in finally. Any exception yields
        /// false.
        /// </summary>
        private void IsCanAppendBdJavaThread()
        {
            try
            {
                EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne(-1,false);
                EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
                m_bCanAppendBdJava = m_DiscExporterWrapper.IsCanAppendBdJava();
            }
            catch
            {
                m_bCanAppendBdJava = false;
            }
            finally
            {
                EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
            }
        }
        /// <summary>
        /// Does not use the operation queue. A new background thread runs the check and Join blocks
        /// the caller until it ends, so m_bCanAppendBdJava is set before it is returned.
        /// </summary>
        public bool IsCanAppendBdJava()
        {
            try
            {
                Thread run = new Thread(new ThreadStart(IsCanAppendBdJavaThread));
                // A background thread does not keep the process alive at shutdown if the wrapper
                // call has not returned.
                run.IsBackground = true;
                run.Priority = ThreadPriority.Normal;
                run.Start();
                run.Join();
            }
            catch
            {
                m_bCanAppendBdJava = false;
            }
            return m_bCanAppendBdJava;
        }
        #endregion

        #region StartDetectDiscEject
        /// <summary>
        /// Polls up to ten times at 500 ms each, about five seconds, while the selected drive still
        /// reports ready. It then tells the burning window the disc was ejected, whether or not the
        /// drive actually became unready. Exceptions, for example from an invalid drive string
        /// passed to DriveInfo, are ignored.
        /// </summary>
        private void DetectDiscEjectThread()
        {
            try
            {
                System.IO.DriveInfo di = new System.IO.DriveInfo(m_BurningWindow.SelectedDisc);
                for (int i = 0; di.IsReady && i < 10; i++)
                {
                    Thread.Sleep(500);
                }

                // The first character of SelectedDisc is taken as the drive letter and passed as
                // an sbyte character code; a value starting with "E" gives 'E'.
                m_BurningWindow.DiskEject((sbyte)m_BurningWindow.SelectedDisc.ToCharArray(0, 1)[0]);
               
            }
            catch { }
        }

        /// <summary>
        /// Queues the eject detection and returns without waiting for it. The working handle is set
        /// again straight away, so other requests are not held up by the five-second poll; the
        /// worker still sets operateAsCompleteHandle when the poll ends.
        /// </summary>
        public void StartDetectDiscEject()
        {
            operateAsWorkingHandle.WaitOne();
            operateAsCompleteHandle.Reset();
            AddAsOpType(AsOpType.StartDetectDiscEject);
            operateAsWorkingHandle.Set();
        }
        #endregion

        #region MakeSureDiscReady
        /// <summary>
        /// Works like the eject poll in reverse: it waits up to ten 500 ms intervals until the
        /// drive reports ready, then returns either way.
        /// </summary>
        private void MakeSureDiscReadyThread()
        {
            try
            {
                System.IO.DriveInfo di = new System.IO.DriveInfo(m_BurningWindow.SelectedDisc);
                for (int i = 0; di.IsReady == false && i < 10; i++)
                {
                    Thread.Sleep(500);
                }

            }
            catch { }
        }

        /// <summary>
        /// Blocks the caller for up to about five seconds, until the worker has finished the
        /// readiness poll.
        /// </summary>
        public void MakeSureDiscReady()
        {
            operateAsWorkingHandle.WaitOne();
            operateAsCompleteHandle.Reset();
            AddAsOpType(AsOpType.MakeSureDiscReady);
            operateAsCompleteHandle.WaitOne();
            operateAsWorkingHandle.Set();
        }

        #endregion

        #region IDeviceChangeNotifyRef 成员
        /// <summary>
        /// Fills strDisplayName for a drive letter. When the wrapper is still initialising or the
        /// drive handle is not available at once, it answers from m_DiscDriverList without calling
        /// the wrapper; otherwise it asks the wrapper and refreshes the cached entry.
        /// </summary>
        public void  GetDirveDisplayName(sbyte chDrive, ref string strDisplayName)
        {
            // WaitOne(0, false) only tests the handle without blocking, so a drive operation in
            // progress, such as an erase or the append check, sends this call to the cache instead
            // of making it wait.
            if (m_DiscWrapperIsInitialling == true ||
               !EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne(0, false))
            {
                if (m_DiscDriverList.Count > 0)
                {
                    // There is no break, so if several entries share the letter the last one wins.
                    // If none matches, strDisplayName keeps whatever the caller passed in.
                    for (int i = 0; i < m_DiscDriverList.Count; i++)
                    {
                        if (((DriverInfoWrapper)m_DiscDriverList[i]).driver == chDrive)
                        {
                            strDisplayName = ((DriverInfoWrapper)m_DiscDriverList[i]).dispName;
                        }
                    }
                }
                else
                {
                    // With an empty cache a name is built from the letter alone; chDrive 'E' gives
                    // "(E:)".
                    strDisplayName = "(" + ((char)chDrive).ToString() + ":)";
                }
                return;
            }
            // Past the guard, the wrapper supplies the display name, and that name is then written
            // back into the cache.
            m_DiscExporterWrapper.GetDirveDisplayName(chDrive, ref strDisplayName);
            int m_iIndex = 0;
            DriverInfoWrapper driverInfo;
            try{
                m_iIndex = 0;
                // Finds the cached index for chDrive. m_iIndex ends equal to Count when the drive
                // is not cached, and then nothing is updated, so drives are never added to the
                // list here.
                for(; m_iIndex < m_DiscDriverList.Count;m_iIndex++)
                {
                    if(((DriverInfoWrapper)m_DiscDriverList[m_iIndex]).driver == chDrive)
                    {
                        break;
                    }
                }
                if(m_iIndex < m_DiscDriverList.Count)
                {
                    // A new entry replaces the old one at the same index. This keeps the list
                    // order and the known mediaType while taking the fresh display name.
                    driverInfo = new DriverInfoWrapper();
                    driverInfo.dispName = strDisplayName;
                    driverInfo.driver = chDrive;
                    driverInfo.mediaType = ((DriverInfoWrapper)m_DiscDriverList[m_iIndex]).mediaType;
                    m_DiscDriverList.RemoveAt(m_iIndex);
                    m_DiscDriverList.Insert(m_iIndex,driverInfo);
                }
            }
            catch{}


        }
        #endregion

        #region IDeviceChangeNotifyRef 成员

        public EventWaitHandle UpdateMediaInforAsyncEvent
        {
            get
            {
                // UpdateMediaInformationAsync waits on this event without a timeout, so that wait
                // ends only when the event is set.
                return m_updateMediaInforAsyncEvent;
            }
        }
        

        /// <summary>
        /// Starts an asynchronous media refresh in the wrapper and blocks until
        /// UpdateMediaInforAsyncEvent is set. It returns the default AuthoringServerResult when
        /// nothing throws and ResultErrorCommunication when something does.
        /// </summary>
        public AuthoringServerResult UpdateMediaInformationAsync(DvdWritingMode writingMode)
        {
            AuthoringServerResult authoringServerResult = new AuthoringServerResult();
            try
            {
                // The event is reset before the wrapper call starts, so a signal left over from an
                // earlier refresh cannot end this wait early.
                UpdateMediaInforAsyncEvent.Reset();
                // The timer is stopped and OmitDiscEvent is raised for the length of the refresh.
                // This method never clears OmitDiscEvent; it only restarts the timer afterwards.
                OmitDiscEventTimer.Stop();
                OmitDiscEvent = true;
                m_DiscExporterWrapper.UpdateMediaInformationAsync(writingMode);
                // The -1 timeout means an unbounded wait; the UI thread calling this stays blocked
                // until the event is set.
                UpdateMediaInforAsyncEvent.WaitOne(-1,false);
            }
            catch
            {
                authoringServerResult = AuthoringServerResult.ResultErrorCommunication;
            }
            // Runs on both the normal path and the error path, so the timer is restarted either
            // way.
            OmitDiscEventTimer.Start();
            return authoringServerResult;

        }
        #endregion

        #region ConvertMediaFile
        /// <summary>
        /// Runs on the worker using the type stored in m_workType. Any exception is dropped, so the
        /// caller sees no failure.
        /// </summary>
        private void ConvertMediaFileThread()
        {
            try
            {
                m_DiscExporterWrapper.ConvertMediaFile(m_workType);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Once MediaFileConverted is true, the method returns at once. The flag is set before the
        /// conversion is queued, so a conversion that fails still counts as done. The wait cursor
        /// is shown for the whole blocking call.
        /// </summary>
        public void ConvertMediaFile(fileConvertType workType)
        {
            if (MediaFileConverted)
                return;
            try
            {
                m_MainUI.m_IWndWaitHook.ChangeWaitCursor(true);
                operateAsWorkingHandle.WaitOne();
                MediaFileConverted = true;
                // Stored only after the working handle is acquired, so the worker reads this
                // caller's conversion type.
                m_workType = workType;
                operateAsCompleteHandle.Reset();
                AddAsOpType(AsOpType.ConvertMediaFile);
                operateAsCompleteHandle.WaitOne();
            }
            catch
            {
            }
            finally
            {
                operateAsWorkingHandle.Set();
                // The cursor is restored in finally, after the queue is released, so it also
                // clears when queuing throws.
                m_MainUI.m_IWndWaitHook.ChangeWaitCursor(false);
            }
        }
        #endregion

        #region StartDVDRecord
        /// <summary>
        /// Worker side of StartDVDRecord; it records UNKNOWN if the wrapper throws.
        /// </summary>
        private void StartDVDRecordThread()
        {
            try
            {
                m_discExportErrorCode = m_DiscExporterWrapper.StartDVDRecord(m_discExportType);

            }
            catch
            {
                m_discExportErrorCode = discExporterErrorCode.UNKNOWN;
            }
        }

        /// <summary>
        /// Starts DVD recording for exportType and returns the resulting error code. DER_NO_ERR is
        /// preset before queuing, the worker overwrites it with the wrapper's result, and any
        /// exception on either side gives UNKNOWN.
        /// </summary>
        public discExporterErrorCode StartDVDRecord(discExportType exportType)
        {
            try
            {
                m_MainUI.m_IWndWaitHook.ChangeWaitCursor(true);
                operateAsWorkingHandle.WaitOne();
                m_discExportErrorCode = discExporterErrorCode.DER_NO_ERR;
                // The export type goes through a field because the worker's method takes no
                // arguments.
                m_discExportType = exportType;
                operateAsCompleteHandle.Reset();
                AddAsOpType(AsOpType.StartDVDRecord);
                operateAsCompleteHandle.WaitOne();
            }
            catch
            {
                m_discExportErrorCode = discExporterErrorCode.UNKNOWN;
            }
            finally
            {
                operateAsWorkingHandle.Set();
                m_MainUI.m_IWndWaitHook.ChangeWaitCursor(false);
            }
            // Returned after completion, so it holds this request's code.
            return m_discExportErrorCode;
        }
        #endregion

        /// <summary>
        /// 等信号时需要
        /// </summary>
        public EventWaitHandle operateAsWorkingHandleAttribute
        {
            // Exposes the same handle the public operations wait on, so other code can wait until
            // the operation queue is free.
            get { return operateAsWorkingHandle; }
        }

        /// <summary>
        /// Appends opType to the queue while holding asOpEvent. Every access to eventList is
        /// wrapped in a wait on asOpEvent and a Set, so the UI and worker threads do not change the
        /// list at the same time. Set runs in finally, so an exception here does not block the
        /// worker's next GetAsOpType.
        /// </summary>
        private void AddAsOpType(AsOpType opType)
        {
            try
            {
                asOpEvent.WaitOne();
                eventList.Add(opType);
            }
            catch
            {
            }
            finally
            {
                asOpEvent.Set();
            }
        }

        /// <summary>
        /// Removes and returns the oldest queued operation, or Idle when the queue is empty; the
        /// worker sleeps when it gets Idle.
        /// </summary>
        private AsOpType GetAsOpType()
        {
            AsOpType opType = AsOpType.Idle;
            try
            {
                asOpEvent.WaitOne();
                if (eventList.Count > 0)
                {
                    // Index 0 holds the oldest entry because AddAsOpType appends, so operations
                    // run in the order they were queued.
                    opType = (AsOpType)eventList[0];
                    eventList.RemoveAt(0);
                }
            }
            catch
            {
            }
            finally
            {
                asOpEvent.Set();
            }
            return opType;
        }

        /// <summary>
        /// Runs until operateAsExitHandle is signalled and executes one queued operation per pass
        /// on this thread, so every wrapper call that goes through the queue runs one at a time.
        /// </summary>
        private void OperateAuthoringServerThread()
        {
            try
            {
                // The exit handle is polled with a zero timeout on each pass, so shutdown is
                // noticed after the current operation or 100 ms sleep ends.
                while (!operateAsExitHandle.WaitOne(0, false))
                {
                    try
                    {
                        AsOpType opType = GetAsOpType();
                        if (opType != AsOpType.Idle)
                        {
                            // Each case calls the worker-side method, which reads its inputs from
                            // the fields the public method filled before queuing.
                            switch (opType)
                            {
                                case AsOpType.BreakAuthoring:
                                    BreakAuthoringThread();
                                    break;
                                case AsOpType.ConvertMediaFile:
                                    ConvertMediaFileThread();
                                    break;
                                case AsOpType.DestroyAuthoringServer:
                                    DestroyAuthoringServerThread();
                                    break;
                                case AsOpType.Eject:
                                    EjectThread();
                                    break;
                                case AsOpType.EraseMediaQuickly:
                                    EraseMediaQuicklyThread();
                                    break;
                                case AsOpType.EstimateVirtualAuthoringTime:
                                    EstimateVirtualAuthoringTimeThread();
                                    break;
                                case AsOpType.EstimateVirtualImageSize:
                                    EstimateVirtualImageSizeThread();
                                    break;
                                case AsOpType.GetCurrentDrive:
                                    GetCurrentDriveThread();
                                    break;
                                case AsOpType.GetMediaMaxCapacity:
                                    GetMediaMaxCapacityThread();
                                    break;
                                case AsOpType.GetMediaStatus:
                                    GetMediaStatusThread();
                                    break;
                                case AsOpType.GetMediaType:
                                    GetMediaTypeThread();
                                    break;
                                case AsOpType.GetMediaUsedSpace:
                                    GetMediaUsedSpaceThread();
                                    break;
                                case AsOpType.MakeSureDiscReady:
                                    MakeSureDiscReadyThread();
                                    break;
                                case AsOpType.SelectDrive:
                                    SelectDriveThread();
                                    break;
                                case AsOpType.SetMetadata:
                                    SetMetadataThread();
                                    break;
                                case AsOpType.StartDetectDiscEject:
                                    DetectDiscEjectThread();
                                    break;
                                case AsOpType.StartDVDRecord:
                                    StartDVDRecordThread();
                                    break;
                                case AsOpType.UpdateMediaInformation:
                                    UpdateMediaInformationThread();
                                    break;
                            }
                            // Set after every dispatched operation, including a type with no case,
                            // so a blocked caller is released.
                            operateAsCompleteHandle.Set();
                        }
                        else
                        {
                            // When the queue is idle, the completion handle is signalled and the
                            // working handle is not, the worker sets the working handle so later
                            // callers can proceed.
                            if (operateAsWorkingHandle.WaitOne(0, false) == false &&
                                operateAsCompleteHandle.WaitOne(0, false))
                            {
                                operateAsWorkingHandle.Set();
                            }
                            // Idle poll interval: a newly queued operation can wait up to about
                            // 100 ms before it starts.
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                    catch
                    {
                        // An exception from a handler still releases the waiting caller, which
                        // then reads whatever its result field holds.
                        operateAsCompleteHandle.Set();
                    }
                }
            }
            catch
            {
            }
        }
        #region 显示java模块未安装

        /// <summary>
        /// 显示java模块未安装
        /// </summary>
        public void ShowJavaRunTimeNotInstalledErrorMessage()
        {
            // Does anything only when the BDJ output is selected; for any other output, state is
            // left unchanged.
            if (m_OutPutSelectedIndex != BDJEXPORTISSELECTED)
            {
                return;
            }
            // The flag is set even when the BDJ page is null, and so is m_UpdateDiscUIFinished
            // below.
            m_bJavaMoudleNotInstalled = true;
            if (null != m_DiscExportBDJUI)
            {
                // Re-enables the start button, shows the localized missing-Java message and makes
                // the covering grid visible over the page.
                m_DiscExportBDJUI.SetStartButtonTrue();
                m_DiscExportBDJUI.txtErrorMessage.Text = stringLoader.GetString("EXP_MW-EXP00_RES_19_2");
                m_DiscExportBDJUI.gridCover.Visibility = System.Windows.Visibility.Visible;
            }
            m_UpdateDiscUIFinished = true;
        }

        #endregion

        #region UI控件事件
        /// <summary>
        /// Handles a click on a format item in the output menu. The clicked item is disabled and
        /// its siblings enabled, the matching output tab is activated through On_Click, and items
        /// in the other format submenus are enabled again, so the disabled item marks the current
        /// format.
        /// </summary>
        private void OnOutputFormat(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.MenuItem item1 = sender as System.Windows.Controls.MenuItem;
                System.Windows.Controls.MenuItem childMenuItem;
                System.Windows.Controls.MenuItem grandfatherItem;
                System.Windows.Controls.MenuItem currentItem;

                Type type = typeof(System.Windows.Controls.MenuItem);
                // Expects the clicked item to sit two menu levels deep. Any other parent type
                // makes the cast throw, and the catch ends the handler.
                currentItem = (System.Windows.Controls.MenuItem)item1.Parent;//父
                grandfatherItem = (System.Windows.Controls.MenuItem)currentItem.Parent;//父的父

                // The exact type comparison skips separators and MenuItem subclasses, so they are
                // neither enabled nor disabled.
                foreach (var control in currentItem.Items)
                {
                    // whether the control is MenuItem
                    if (type.Equals(control.GetType()))
                    {

                        if (((System.Windows.Controls.MenuItem)control).Name != item1.Name)
                        {
                            ((System.Windows.Controls.MenuItem)control).IsEnabled = true;
                        }
                        else
                        {
                            ((System.Windows.Controls.MenuItem)control).IsEnabled = false;
                        }

                    }
                }

                // The submenu name picks the tab button to click, so the tab follows the menu. An
                // unknown name changes only the menu state.
                if (currentItem.Name.ToString() == "menuDisc")
                {
                    On_Click(btnDisc, e);
                }
                else if (currentItem.Name.ToString() == "menuFile")
                {
                    On_Click(btnFile, e);
                }
                else if (currentItem.Name.ToString() == "menuDevice")
                {
                    On_Click(btnDevice_Media, e);
                }


                // Re-enables items in the other submenus, undoing the disabled state left by an
                // earlier choice in another category.
                foreach (var grandfatherControl in grandfatherItem.Items)
                {
                    if (type.Equals(grandfatherControl.GetType()))
                    {
                        if (((System.Windows.Controls.MenuItem)grandfatherControl).Name != currentItem.Name)
                        {
                            childMenuItem = (System.Windows.Controls.MenuItem)grandfatherControl;
                            foreach (var childControl in childMenuItem.Items)
                            {
                                if (type.Equals(childControl.GetType()))
                                {
                                    ((System.Windows.Controls.MenuItem)childControl).IsEnabled = true;
                                }
                            }
                        }

                    }
                }
            }
            catch 
            {
            }
        }

        private void ShowDiscHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {


            // Opens the compiled help file at topic id "0110". A new WinForms TextBox is used only
            // as the parent control that ShowHelp requires. Errors while showing help are ignored.
            System.Windows.Forms.TextBox txt = new System.Windows.Forms.TextBox();
            string strFileName = string.Empty;

            // GetHelpFileName runs outside the try; it has its own catch.
            GetHelpFileName(ref strFileName);

            try
            {
                System.Windows.Forms.HelpNavigator nv = System.Windows.Forms.HelpNavigator.TopicId;
                System.Windows.Forms.Help.ShowHelp(txt, strFileName, nv, "0110");
            }
            catch
            {
            }

        }

        private void ShowFileHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {


            // Opens the same file and topic as the disc help.
            System.Windows.Forms.TextBox txt = new System.Windows.Forms.TextBox();
            string strFileName = string.Empty;

            GetHelpFileName(ref strFileName);

            try
            {
                System.Windows.Forms.HelpNavigator nv = System.Windows.Forms.HelpNavigator.TopicId;
                System.Windows.Forms.Help.ShowHelp(txt, strFileName, nv, "0110");
            }
            catch
            {
            }

        }

        private void ShowDeviceHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {


            // Opens the same file and topic as the disc and file help.
            System.Windows.Forms.TextBox txt = new System.Windows.Forms.TextBox();
            string strFileName = string.Empty;

            GetHelpFileName(ref strFileName);

            try
            {
                System.Windows.Forms.HelpNavigator nv = System.Windows.Forms.HelpNavigator.TopicId;
                System.Windows.Forms.Help.ShowHelp(txt, strFileName, nv, "0110");
 
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the first .chm found in the application directory, in this order. For
        /// CULTURE_LANGUAGE_NAME it tries a fixed en-US file when the registry ShowMenu value is
        /// "1", otherwise a file named by the two-letter language. It then tries the full culture
        /// name, then the two-letter language, and finally falls back to a default name. For the
        /// culture fr-FR the candidates use "fr-FR", then "fr".
        /// </summary>
        private void GetHelpFileName(ref string filename)
        {
            try
            {
                System.Globalization.CultureInfo culture = UICommon.Localize.GetCultureInfo();
                if (culture.TwoLetterISOLanguageName == CULTURE_LANGUAGE_NAME)
                {
                    string menuMode = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, "ShowMenu");
                    // Any value other than "1" takes the two-letter branch.
                    if (menuMode == "1")
                    {
                        filename = System.AppDomain.CurrentDomain.BaseDirectory + "VCExporter.en-US.chm";
                        if (System.IO.File.Exists(filename))
                        {
                            return;
                        }
                    }
                    else
                    {
                        filename = System.AppDomain.CurrentDomain.BaseDirectory + EXPORTER + culture.TwoLetterISOLanguageName + CHMFILE;
                        if (System.IO.File.Exists(filename))
                        {
                            return;
                        }
                    }

                }

                // Also reached when the CULTURE_LANGUAGE_NAME candidate did not exist.
                filename = System.AppDomain.CurrentDomain.BaseDirectory + EXPORTER + culture.Name + CHMFILE;
                if (System.IO.File.Exists(filename))
                {
                    return;
                }

                filename = System.AppDomain.CurrentDomain.BaseDirectory + EXPORTER + culture.TwoLetterISOLanguageName + CHMFILE;
                if (System.IO.File.Exists(filename))
                {
                    return;
                }

                // Substring(1) drops the first character of CHMFILE when building the default
                // name. This last candidate is returned even if the file does not exist.
                filename = System.AppDomain.CurrentDomain.BaseDirectory + EXPORTER + CHMFILE.Substring(1);

            }
            catch
            {

            }
        }

        private void On_ThumbnailClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Handles a scene checkbox. The clicked state is kept, the box is reset to the
                // bound division's IsMarked, and the lists and controls are refreshed. If the box
                // then differs from what the user clicked, the change was refused and a message
                // says not every scene can be disabled; otherwise the project is marked as
                // changed.
                bool selected = false;
                System.Windows.Controls.CheckBox cbx = (System.Windows.Controls.CheckBox)sender;
                if (cbx.IsChecked == true)
                {
                    selected = true;
                }
                else
                {
                    selected = false;
                }
                JALNOTIADivision thumb = (JALNOTIADivision)cbx.DataContext;
                // The model value, not the click, decides the checkbox state; this is what lets
                // the comparison below detect a refused change.
                cbx.IsChecked = thumb.IsMarked;
                UpdateVideoListView();
                UpdatePhotoListView();
                SetControlEnable();
                SimulateArrivingExporterMaterial();
                // This compares a nullable bool with a bool, so a null IsChecked never equals
                // selected and also leads to the message.
                if (cbx.IsChecked != selected)
                {
                    OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANT_DISABLE_ALL_SCENES"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else
                {
                    m_isChange = true;
                }
            }
            catch
            {
            }
        }
        private void On_ThumbnailMenuClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Menu-item version of On_ThumbnailClick with the same refusal check;
                // MenuItem.IsChecked is a plain bool.
                bool selected = false;
                System.Windows.Controls.MenuItem cbx = (System.Windows.Controls.MenuItem)sender;
                if (cbx.IsChecked)
                {
                    selected = true;
                }
                else
                {
                    selected = false;
                }
                JALNOTIADivision thumb = (JALNOTIADivision)cbx.DataContext;
                cbx.IsChecked = thumb.IsMarked;
                UpdateVideoListView();
                UpdatePhotoListView();
                SetControlEnable();
                SimulateArrivingExporterMaterial();
                if (cbx.IsChecked != selected)
                {
                    OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANT_DISABLE_ALL_SCENES"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else
                {
                    m_isChange = true;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 新建工程文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNewProjectFile(object sender, RoutedEventArgs e)
        {
             // Blocks adding files while the project is reset. The flag is restored at the end
             // even when an exception was dropped.
             m_iscanAddedFile =false;
            try
            {
                if (m_isChange)
                {
                    // Yes saves, passing true to SaveProjectFile when no path is stored; No
                    // discards the changes and Cancel aborts. After Yes, m_isCancelInSave keeps
                    // whatever SaveProjectFile leaves in it, and that decides whether the reset
                    // below runs.
                    MessageBoxResult mresult = OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CONFIRM_SAVING_PROJECT"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk);
                    if (mresult == MessageBoxResult.Yes)
                    {
                        if (m_ProjectFilePath != string.Empty)
                        {
                            SaveProjectFile(m_ProjectFilePath, false);
                        }
                        else
                        {
                            SaveProjectFile(m_ProjectFilePath, true);
                        }
                    }
                    else if (mresult == MessageBoxResult.No)
                    {
                        m_isCancelInSave = false;
                    }
                    else
                    {
                        m_isCancelInSave = true;
                    }
                }
                else
                {
                    m_isCancelInSave = false;
                }
                if (!m_isCancelInSave)
                {
                    // Empties both collections and refreshes the views and controls so the window
                    // shows an empty project, then clears the stored path and the changed flag.
                    m_TimeLineExCount = 0;
                    VideoCollection.Clear();
                    ImageCollection.Clear();
                    UpdateVideoListView();
                    UpdatePhotoListView();
                    SetControlEnable();
                    SimulateArrivingExporterMaterial();
                    m_ProjectFilePath = string.Empty;
                    m_isCancelInSave = false;
                    m_isChange = false;
                }
            }
            catch
            {
            }
             m_iscanAddedFile = true;
        }
        /// <summary>
        /// 保存工程文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFileSave(object sender, RoutedEventArgs e)
        {
            // Saves only when there are unsaved changes; with no stored path, SaveProjectFile gets
            // the empty path and true. Adding files is blocked meanwhile.
            m_iscanAddedFile =false;
            try
            {
                if (m_isChange)
                {
                    if (m_ProjectFilePath != string.Empty)
                    {
                        SaveProjectFile(m_ProjectFilePath, false);
                    }
                    else
                    {
                        SaveProjectFile(m_ProjectFilePath, true);
                    }
                }
            }
            catch
            {
            }
             m_iscanAddedFile =true;
        }
        /// <summary>
        /// 保存为变量文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFileSaveAs(object sender, RoutedEventArgs e)
        {
             m_iscanAddedFile =false;
            try
            {
                // Always passes an empty path and true, whatever m_ProjectFilePath or m_isChange
                // hold.
                SaveProjectFile("", true);
            }
            catch
            {
            }
             m_iscanAddedFile =true;
        }

        /// <summary>
        /// 开始按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOutputStart(object sender, RoutedEventArgs e)
        {
            try
            {

                // Starts the export on the page that matches m_OutPutSelectedIndex; an index with
                // no case does nothing, and exceptions from the page are ignored. The disc pages'
                // ExportStart takes event-handler parameters, so null sender and args are passed.
                switch (m_OutPutSelectedIndex)
                {
                    case (int)OutputType.File_MPEG1:
                        m_FileExportUIMPEG1.ExportStart();
                        break;
                    case (int)OutputType.File_MPEG2:
                        m_FileExportUIMPEG2.ExportStart();
                        break;
                    case (int)OutputType.File_MPEG2Default:
                        m_FileExportUIMPEG2Default.ExportStart();
                        break;
                    case (int)OutputType.File_MPEG4:
                        m_FileExportUIMPEG4.ExportStart();
                        break;
                    case (int)OutputType.File_DVAVI:
                        m_FileExportUIDVAVI.ExportStart();
                        break;
                    case (int)OutputType.File_MicroMV:
                        m_FileExportUIMICROMV.ExportStart();
                        break;
                    case (int)OutputType.File_HDV:
                        m_FileExportUIHDV.ExportStart();
                        break;
                    case (int)OutputType.File_AVCHD:
                        m_FileExportUIAVCHD.ExportStart();
                        break;
                    case (int)OutputType.File_DVGATE:
                        m_FileExportUIDVGATE.ExportStart();
                        break;
                    case (int)OutputType.Ms_PSP:
                        m_MsExportUIPSP.ExportStart();
                        break;
                    case (int)OutputType.Ms_MSD:
                        m_MsExportUIMSD.ExportStart();
                        break;
                    case (int)OutputType.Ms_MYLO:
                        m_MsExportUIMYLO.ExportStart();
                        break;
                    case (int)OutputType.Disc_ClickToDVD:
                        m_DiscExportClickToDVDUI.ExportStart(null, null);
                        break;
                    case (int)OutputType.Disc_BDMV:
                        m_DiscExportBDMVUI.ExportStart(null, null);
                        break;
                    case (int)OutputType.Disc_VR:
                        m_DiscExportVRUI.ExportStart(null, null);
                        break;
                    case (int)OutputType.Disc_Video:
                        m_DiscExportVideoUI.ExportStart(null, null);
                        break;
                    case (int)OutputType.Disc_BDAV:
                        m_DiscExportBDAVUI.ExportStart(null, null);
                        break;
                    case (int)OutputType.Disc_BDJ:
                        m_DiscExportBDJUI.ExportStart(null, null);
                        break;
                }
            }
            catch 
            {
            }
        }
        /// <summary>
        /// 预览按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreview(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Builds the preview from every selected video: it checks each file, finds DVR-MS
                // intermediate files, and works out frame rate, cut list, duration and frame
                // count. It then opens either the intermediate-file creation dialog, when a DVR-MS
                // video lacks one, or the preview window. The zero-timeout test here ignores the
                // click instead of waiting when the signal is not set.
                if (!EventWaitHandleHelper.GetEventSignal.WaitOne(0, false))
                {
                    return;
                }

                System.Collections.ArrayList previewArray = new System.Collections.ArrayList();
                System.Collections.ArrayList resultArray = new System.Collections.ArrayList();
                List<string> videoInfo = new List<string>();
                ExporterWrapper.CEditorWrapper midWrap = new ExporterWrapper.CEditorWrapper();
                if (VideoCollection == null)
                    return;
                bool isCreatMidFile = false;
                ArrayList prePlayVideo = new ArrayList();
                ulong timeOfSelected = 0;
                int num = 0;
                ulong fCount = 0;

                for (int i = 0; i < VideoCollection.Count; i++)
                {
                    JALNOTIAVideoInfo jalnotiaInfo = VideoCollection[i];
                    if (jalnotiaInfo != null && jalnotiaInfo.IsSelected)
                    {
                        num++;
                        // A missing file stops the whole preview with a warning, even if the other
                        // selected videos are fine.
                        FileInfo fileInfo = new FileInfo(jalnotiaInfo.FileName);
                        if (!fileInfo.Exists)
                        {
                            MessageBoxMgr.ShowWarningMessage("EXP_MES_CANT_PLAY_VIDEO", "EXP_MW-EXP00_RES_1");

                            return;
                        }
                        string videofilepath = "";
                        prePlayVideo.Add(jalnotiaInfo);

                        

                        #region 电视模式
                        // For DVR-MS sources the intermediate-file manager is locked while
                        // checking for an existing intermediate file; videofilepath receives that
                        // file's path when one exists.
                        if (jalnotiaInfo.OrientationType == ExDrpMediaTypeRef.DrpMediaTypeDvrms)
                        {
                            bool isLock = LockForMidFileMgr();
                            if (!isLock)
                            {
                                OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_OTHER_PROGRAM_USING_MANAGEMENT_FILE"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                                return;
                            }
                            //对于电视模式目前只处理dvr_ms文件
                            if (!IfDvrMsFileHaveMidFile(ref jalnotiaInfo, ref videofilepath))
                            {
                                // Only recorded here, so every selected video is scanned before
                                // the creation dialog opens once.
                                isCreatMidFile = true;
                            }
                            // The lock is released right after the check and taken again before
                            // the dialog below.
                            UnLockMidFileMgr();
                        }
                        #endregion

                        AddMessageOfVideo messageOfVideo = new AddMessageOfVideo();
                        tagPlayVideoInfo playVideoInfo = new ExporterWrapper.tagPlayVideoInfo();
                        //帧率信息的获取 
                        if (jalnotiaInfo.Framerate > 0)
                        {
                            messageOfVideo.PlayRate = jalnotiaInfo.Framerate;
                        }
                        else
                        {
                            // Without a positive Framerate, the rate is FramerateEx /
                            // FramerateBase; 30000 / 1001 gives about 29.97.
                            messageOfVideo.PlayRate = (float)jalnotiaInfo.FramerateEx / (float)jalnotiaInfo.FramerateBase;
                        }

                        if (string.IsNullOrEmpty(videofilepath))
                        {
                            playVideoInfo.filePath = jalnotiaInfo.FileName;
                        }
                        else
                        {
                            playVideoInfo.filePath = videofilepath;
                        }
                        // Once any video so far needs an intermediate file, isCreatMidFile stays
                        // true, so this readability check is skipped for that video and every
                        // later one.
                        if (!OnimushaUICommon.FileOperation.IsCanReadFile(playVideoInfo.filePath) && !isCreatMidFile)
                        {
                            MessageBoxMgr.ShowWarningMessage("EXP_MES_CANT_PLAY_VIDEO", "EXP_MW-EXP00_RES_1");
                            return;
                        }
                        playVideoInfo.cutInfo = new System.Collections.ArrayList();

                        ObservableCollection<JALNOTIADivision> divCol = jalnotiaInfo.DivisionCellection;
                        if (divCol != null)
                        {

                            #region 原视频
                            // With no divisions the whole clip is used. The frame count comes from
                            // the intermediate file when it opens, otherwise from FrameNumber, and
                            // the time is frames × ONE_KB ÷ PlayRate; 300 frames at 30 gives 10 ×
                            // ONE_KB.
                            if (divCol.Count < 1)
                            {

                                #region 监测 ntsc电视标准下的default投影模式
                                if (jalnotiaInfo.OrientationType == ExDrpMediaTypeRef.DrpMediaTypeDvrms)
                                {
                                    if (!string.IsNullOrEmpty(videofilepath))
                                    {
                                        // Only a DVR-MS source with an intermediate file reads the
                                        // count from that file; if the file cannot be opened,
                                        // FrameNumber is used.
                                        if (midWrap.OpenFile(videofilepath))
                                        {
                                            messageOfVideo.VideoFrame = midWrap.GetFrameNum();
                                            messageOfVideo.TimeOfSelected = (ulong)((float)(messageOfVideo.VideoFrame * ONE_KB) / messageOfVideo.PlayRate);
                                            midWrap.CloseFile();
                                        }
                                        else
                                        {
                                            messageOfVideo.VideoFrame = jalnotiaInfo.FrameNumber;
                                            messageOfVideo.TimeOfSelected = (ulong)((float)(messageOfVideo.VideoFrame * ONE_KB) / messageOfVideo.PlayRate);
                                        }
                                    }
                                    else
                                    {
                                        messageOfVideo.VideoFrame = jalnotiaInfo.FrameNumber;
                                        messageOfVideo.TimeOfSelected = (ulong)((float)(messageOfVideo.VideoFrame * ONE_KB) / messageOfVideo.PlayRate);
                                    }
                                }
                                else
                                {
                                    messageOfVideo.VideoFrame = jalnotiaInfo.FrameNumber;
                                    messageOfVideo.TimeOfSelected = (ulong)((float)(messageOfVideo.VideoFrame * ONE_KB) / messageOfVideo.PlayRate);
                                }

                                #endregion
                            }
                            #endregion
                            else
                            {

                                // Only marked divisions become cut entries and add their durations
                                // and frame spans, so a clip with no marked division adds nothing
                                // from its divisions.
                                for (int j = 0; j < divCol.Count; j++)
                                {
                                    if (divCol[j].IsMarked)//state复选框选中
                                    {
                                        tagPlayCutInfo cutInfo = new ExporterWrapper.tagPlayCutInfo();
                                        int rate = 0;
                                        // The registry VideoMode value picks the rate used to
                                        // scale DVR-MS points: "1" means PAL and anything else
                                        // NTSC. It is read again for each marked division.
                                        string videoMode = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");
                                        if (videoMode == "1")
                                        {
                                            rate = PLAY_RATE_PAL;
                                        }
                                        else
                                        {
                                            rate = PLAY_RATE_NTSC;
                                        }

                                        #region 修改DVR-MS文件封装出来的素材的开始，结束点
                                        if (jalnotiaInfo.OrientationType != ExDrpMediaTypeRef.DrpMediaTypeDvrms)
                                        {
                                            cutInfo.inPoint = divCol[j].IntPoint;
                                            cutInfo.outPoint = divCol[j].OutPoint;
                                        }
                                        else
                                        {
                                            // DVR-MS points are scaled by rate/1000. They are
                                            // multiplied as long before the division so the
                                            // product cannot overflow int; with a rate value of
                                            // 30, an IntPoint of 2000 becomes 60.
                                            cutInfo.inPoint = (uint)((long)divCol[j].IntPoint * rate / 1000);
                                            cutInfo.outPoint = (uint)((long)divCol[j].OutPoint * rate / 1000);
                                        }


                                        #endregion

                                        cutInfo.state = divCol[j].IsMarked;
                                        #region 处理增加的9个可反选的state off 格式的素材
                                        #region 预览时不用反选条件判断
                                        // Every marked division is added; the preview does not
                                        // filter on inverted state.
                                        playVideoInfo.cutInfo.Add(cutInfo);
                                        #endregion
                                        #endregion


                                        messageOfVideo.TimeOfSelected += divCol[j].Duration;
                                        messageOfVideo.VideoFrame += divCol[j].OutFrameNo - divCol[j].InFrameNo;

                                    }
                                }

                            }
                        }
                        else
                        {
                            messageOfVideo.VideoFrame = jalnotiaInfo.FrameNumber;
                            messageOfVideo.TimeOfSelected = (ulong)((float)(messageOfVideo.VideoFrame * ONE_KB) / messageOfVideo.PlayRate);
                        }

                        // Totals across all videos: the summed time is used when several videos
                        // are selected, while fCount adds each video's frames minus one and is
                        // used only when exactly one is selected.
                        timeOfSelected += messageOfVideo.TimeOfSelected;
                        fCount += messageOfVideo.VideoFrame - 1;

                        previewArray.Add(messageOfVideo);
                        resultArray.Add(playVideoInfo);
                        videoInfo.Add(jalnotiaInfo.Name);
                    }
                }
                // If any DVR-MS video lacks an intermediate file, the creation dialog receives all
                // selected videos and their summaries, and the preview window is not opened.
                if (isCreatMidFile)
                {
                    bool isLock = LockForMidFileMgr();
                    if (!isLock)
                    {
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_OTHER_PROGRAM_USING_MANAGEMENT_FILE"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                    MidFileCreateDialogUI createMidfileDialog = new MidFileCreateDialogUI(ref prePlayVideo, false);
                    createMidfileDialog.AddMessageListOfVideo = previewArray;
                    createMidfileDialog.Owner = this;
                    createMidfileDialog.MainWindow = this;
                    // One video gives a frame-based length with m_PreviewMode false; several
                    // videos, or none, give the summed time with m_PreviewMode true.
                    if (num == 1)
                    {
                        createMidfileDialog.LengthOfTime = fCount;
                        createMidfileDialog.m_PreviewMode = false;
                    }
                    else
                    {
                        createMidfileDialog.LengthOfTime = timeOfSelected;
                        createMidfileDialog.m_PreviewMode = true;
                    }
                    createMidfileDialog.ShowDialog();
                    // The manager stays locked for the whole modal creation dialog and is unlocked
                    // only after it closes.
                    UnLockMidFileMgr();
                }
                else
                {
                    PreviewUI previewUI = new PreviewUI(resultArray);
                    previewUI.Owner = this;
                    // child refers to the preview while it is open, and the sub-window handle
                    // stays reset until ShowDialog returns; both are restored right after the
                    // modal dialog closes.
                    child = previewUI;
                    //按类型计算选中长度
                    if (num == 1)
                    {
                        previewUI.LengthOfTime = fCount;
                        previewUI.m_PreviewMode = false;
                    }
                    else
                    {
                        previewUI.LengthOfTime = timeOfSelected;
                        previewUI.m_PreviewMode = true;
                    }
                    previewUI.AddMessageListOfVideo = previewArray;

                    EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
                    previewUI.ShowDialog();
                    EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();
                    child = null;
                }
            }
            catch 
            {
                // Releases the intermediate-file lock on any failure; an exception from the
                // release itself is ignored, because the lock may not have been held.
                try
                {
                    UnLockMidFileMgr();
                }
                catch
                {
                }
            }
        }

        

        #endregion


    }

}
