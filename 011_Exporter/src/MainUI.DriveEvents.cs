/*
 * Connects the main window to the disc authoring wrapper and keeps its list of optical drives
 * current as discs and drives come and go. InitialDiscExporterWrapper builds the wrapper, the
 * hidden burning progress window and the authoring server step by step. It records in
 * m_InitialFailedPosition how far it got, so a later call resumes at that step.
 * InitialDiscExporterWrapperAgain destroys the server and initializes it again for the selected
 * output format. Eject and insert notifications are posted to the dispatcher thread and filtered
 * against OmitDiscEvent, the burning state and the selected format; the surviving ones hand one
 * drive letter through m_driver to a background thread running UpdateDriveInformation. That thread
 * refreshes the drive's entry in m_DiscDriverList and m_MediaStatusArryList at the same index,
 * with GetDriverEventWaitHandle marking an update as running and DiskEventHandle serializing the
 * event handlers.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Resources;
using System.IO;
using ExporterWrapper;
using OnimushaUICommon;
using DiscDetailSettingDLL;
using FolderSelector;
using Microsoft.VisualBasic.Devices;
using System.Windows.Threading;
using Exporter.MainUIUitility;
using System.Threading;
using EditorDll;
using MessageBox = OnimushaUICommon.MessageBox;

namespace Exporter
{
    public partial class MainUI : System.Windows.Window, IMemoryStickMgrCallbackRef, IDeviceChangeNotifyRef, System.Windows.Forms.IWin32Window
    {
        #region Initial and destroy of DiscExporterWrapper
        /// <summary>
        /// Brings the wrapper up in three steps: load the wrapper, create the authoring server,
        /// then initialize it for the selected format. m_InitialFailedPosition is set to 1, 2 or 3
        /// before each step and to 0 once all succeed. When the wrapper already exists, a retry
        /// resumes from that value: 1 repeats everything, 3 repeats only the initialize, and other
        /// values skip to the detector. Every failure path sets m_DiscWrapperInitialFailed and
        /// returns before CreateDetector and AttachNotify.
        /// </summary>
        private void InitialDiscExporterWrapper()
        {
            // Cleared first so Start is not allowed while the wrapper is being set up; nothing in
            // this method sets it back to true.
            CanSetStart = false;
            //If this procedure is called when it is initializing,Then return.
            if (m_DiscWrapperIsInitialling)
            {
                // A call made while m_DiscWrapperIsInitialling is set returns here, after
                // CanSetStart has already been cleared, and leaves m_DiscWrapperInitialFailed
                // unchanged.
                return;
            }
            try
            {
                AuthoringServerResult asIntialResult = AuthoringServerResult.ResultSucess;
                // The failure flag is cleared on every pass, so it ends up true only if one of the
                // failure paths below runs.
                m_DiscWrapperInitialFailed = false;
                //Initial DiscWrapper when DiscWrapper is null
                if (null == m_DiscExporterWrapper)
                {
                    // Raised only on the first-time path; every failure return below clears it
                    // again, while on success this method leaves it set.
                    m_DiscWrapperIsInitialling = true;
                    if (null == m_BurningWindow)//Create BurningWindow.
                    {
                        // The progress window is created once, hidden, and kept even when the
                        // wrapper is created again. It is passed as both constructor arguments and
                        // then given a reference back to the wrapper.
                        m_BurningWindow = new DiscBurningProgressUI(this);
                        m_BurningWindow.Visibility = Visibility.Hidden;
                    }//Create the exporter wrapper.
                    m_DiscExporterWrapper = new CIDiscExporterWrapper(m_BurningWindow, m_BurningWindow);
                    m_BurningWindow.DiscExporterWrapper = m_DiscExporterWrapper;
                    //DiscWrapperInitial Failed Position
                    m_InitialFailedPosition = 1;
                    //Test if Temujin exists.
                    if (!m_DiscExporterWrapper.LoadAsWrapper())
                    {
                        // Load failure: error box, failed UI state with true, and the position
                        // left at 1 so the next call retries the load. The wait hook has not been
                        // disabled yet on this path, so nothing needs restoring.
                        MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Error);
                        UpdateUIWhenInitailFailed(true);
                        m_DiscWrapperIsInitialling = false;
                        m_DiscWrapperInitialFailed = true;
                        return;//Exit
                    }//Create Authroing Server.
                    m_InitialFailedPosition = 2;
                    // An exception thrown here goes to the catch below with the position still at
                    // 2.
                    m_DiscExporterWrapper.CreateAuthoringServer();
                    //Initialize Authroing Server.
                    m_InitialFailedPosition = 3;
                    // Initialization is attempted only when DiscDetailSettingGenerator can invoke
                    // its application, or when the path from GetClickToDvdPath names an existing
                    // file. Otherwise the UI goes to its failed state with false and no message
                    // box is shown.
                    if (CheckTemujinOrCtdExist())
                    {
                        // The hook is disabled and the wait cursor shown while the blocking
                        // initialize runs. Every failure path below restores both before
                        // returning; on success this method leaves them as set here.
                        m_IWndWaitHook.EnableHookWindow(false);
                        m_IWndWaitHook.ChangeWaitCursor(true);
                        // The completion handle is reset before initializing. On failure it is Set
                        // at once so anything waiting on it is released; on success this method
                        // leaves it reset.
                        EventWaitHandleHelper.
                                           GetInitializeAuthoringServerCompletedHandle.Reset();
                        // Format selection: BDJ calls Initialize with the BDJ authoring type and
                        // keeps the result in m_asInitResult. DVD-VR and BDAV pass their writing
                        // modes to InitializeWithWritingMode, and any other index falls back to
                        // DVD-Video. All of these use the generic video DVD type, a null argument
                        // and 0.
                        if (m_OutPutSelectedIndex != BDJEXPORTISSELECTED)
                        {
                            if (m_OutPutSelectedIndex == VREXPORTISSELECTED)
                            {
                                asIntialResult = m_DiscExporterWrapper.InitializeWithWritingMode(
                                    DvdType.DvdtTypeGenericVideoDvd,
                                    null,
                                    0,
                                    DvdWritingMode.WritingModeDvdDashVr);
                            }
                            else if (m_OutPutSelectedIndex == BDAVEXPORTISSELECTED)
                            {
                                asIntialResult = m_DiscExporterWrapper.InitializeWithWritingMode(
                                    DvdType.DvdtTypeGenericVideoDvd,
                                    null,
                                    0,
                                    DvdWritingMode.WritingModeBdBdav);
                            }
                            else
                            {
                                asIntialResult = m_DiscExporterWrapper.InitializeWithWritingMode(
                                    DvdType.DvdtTypeGenericVideoDvd,
                                    null,
                                    0,
                                    DvdWritingMode.WritingModeDvdVideo);
                            }
                        }
                        else
                        {
                            asIntialResult = m_DiscExporterWrapper.
                                Initialize(DvdType.DvdTypeAuthoringServerBdj, null, 0);
                            m_asInitResult = asIntialResult;
                        }
                        // Failure has three outcomes. A sequence error or a missing Java module
                        // gets no generic error box. A missing Java module while BDJ is selected
                        // gets its own message. Any other error gets the generic box and
                        // UpdateUIWhenInitailFailed(true). Example: a sequence error with
                        // DVD-Video selected only calls UpdateUIWhenInitailFailed(false), and so
                        // does a missing Java module with DVD-VR selected.
                        if (AuthoringServerResult.ResultSucess != asIntialResult)
                        {
                            EventWaitHandleHelper.
                                            GetInitializeAuthoringServerCompletedHandle.Set();
                            if (AuthoringServerResult.ResultErrorSequence != asIntialResult
                                && AuthoringServerResult.RusultErrorJavaMoudleNotInstalled != asIntialResult)
                            {

                                MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Error);
                                UpdateUIWhenInitailFailed(true);
                            }
                            else
                            {
                                if (AuthoringServerResult.RusultErrorJavaMoudleNotInstalled == asIntialResult
                                && BDJEXPORTISSELECTED == m_OutPutSelectedIndex)
                                {
                                    ShowJavaRunTimeNotInstalledErrorMessage();
                                }
                                else
                                {
                                    UpdateUIWhenInitailFailed(false);
                                }
                            }
                            m_DiscWrapperIsInitialling = false;
                            m_DiscWrapperInitialFailed = true;
                            m_IWndWaitHook.EnableHookWindow(true);
                            m_IWndWaitHook.ChangeWaitCursor(false);
                            return;
                        }
                        // All three steps succeeded. A later call with the wrapper present repeats
                        // none of them and only recreates the detector and reattaches notify.
                        m_InitialFailedPosition = 0;
                    }
                    else
                    {
                        // The hook and cursor were never changed on this path, so only the failed
                        // state and the flags are set.
                        UpdateUIWhenInitailFailed(false);
                        m_DiscWrapperInitialFailed = true;
                        m_DiscWrapperIsInitialling = false;
                        return;
                    }

                }
                else if (CheckTemujinOrCtdExist())
                {
                    // Existing wrapper: it resumes only if the authoring server reports success;
                    // otherwise the UI goes to its failed state with true.
                    // m_DiscWrapperIsInitialling is never raised on that failure path, so it needs
                    // no clearing there.
                    if (m_DiscExporterWrapper.CheckAuthoringServerStatus() ==
                        AuthoringServerResult.ResultSucess)
                    {
                        m_IWndWaitHook.EnableHookWindow(false);
                        m_IWndWaitHook.ChangeWaitCursor(true);
                        m_DiscWrapperIsInitialling = true;
                        //Initial DiscWrapperFailed in the first time.
                        if (1 == m_InitialFailedPosition)
                        {
                            //Test if Temujin exists.
                            if (!m_DiscExporterWrapper.LoadAsWrapper())
                            {
                                // Unlike the first-time load failure, the hook was already
                                // disabled on this path, so it is re-enabled and the cursor
                                // restored before returning.
                                MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Error);
                                UpdateUIWhenInitailFailed(true);
                                m_DiscWrapperIsInitialling = false;
                                m_DiscWrapperInitialFailed = true;
                                m_IWndWaitHook.EnableHookWindow(true);
                                m_IWndWaitHook.ChangeWaitCursor(false);
                                return;//Exit
                            }
                            m_InitialFailedPosition = 2;
                            //Create Authroing Server.
                            m_DiscExporterWrapper.CreateAuthoringServer();
                            //Initialize Authroing Server.
                            m_InitialFailedPosition = 3;
                            //Judge which format is selected, and initialize authoring server based on the format.
                            if (m_OutPutSelectedIndex != BDJEXPORTISSELECTED)
                            {
                                if (m_OutPutSelectedIndex == VREXPORTISSELECTED)
                                {
                                    asIntialResult = m_DiscExporterWrapper.InitializeWithWritingMode(
                                        DvdType.DvdtTypeGenericVideoDvd,
                                        null,
                                        0,
                                        DvdWritingMode.WritingModeDvdDashVr);
                                }
                                else if (m_OutPutSelectedIndex == BDAVEXPORTISSELECTED)
                                {
                                    asIntialResult = m_DiscExporterWrapper.InitializeWithWritingMode(
                                        DvdType.DvdtTypeGenericVideoDvd,
                                        null,
                                        0,
                                        DvdWritingMode.WritingModeBdBdav);
                                }
                                else
                                {
                                    asIntialResult = m_DiscExporterWrapper.InitializeWithWritingMode(
                                        DvdType.DvdtTypeGenericVideoDvd,
                                        null,
                                        0,
                                        DvdWritingMode.WritingModeDvdVideo);
                                }
                            }
                            else
                            {
                                asIntialResult = m_DiscExporterWrapper.Initialize(DvdType.DvdTypeAuthoringServerBdj, null, 0);
                                m_asInitResult = asIntialResult;
                            }
                            if (AuthoringServerResult.ResultSucess != asIntialResult)
                            {
                                if (AuthoringServerResult.ResultErrorSequence != asIntialResult
                                    && AuthoringServerResult.RusultErrorJavaMoudleNotInstalled != asIntialResult)
                                {
                                    MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Error);
                                    UpdateUIWhenInitailFailed(true);
                                }
                                else
                                {
                                    if (AuthoringServerResult.RusultErrorJavaMoudleNotInstalled == asIntialResult
                                        && BDJEXPORTISSELECTED == m_OutPutSelectedIndex)
                                    {
                                        ShowJavaRunTimeNotInstalledErrorMessage();
                                    }
                                    else
                                    {
                                        UpdateUIWhenInitailFailed(false);
                                    }
                                }
                                m_DiscWrapperIsInitialling = false;
                                m_DiscWrapperInitialFailed = true;
                                m_IWndWaitHook.EnableHookWindow(true);
                                m_IWndWaitHook.ChangeWaitCursor(false);
                                return;//exit
                            }

                        }
                        else if (3 == m_InitialFailedPosition)
                        {
                            //Judge which format is selected, and initialize authoring server based on the format.
                            if (m_OutPutSelectedIndex != BDJEXPORTISSELECTED)
                            {
                                if (m_OutPutSelectedIndex == VREXPORTISSELECTED)
                                {
                                    asIntialResult = m_DiscExporterWrapper.InitializeWithWritingMode(
                                        DvdType.DvdtTypeGenericVideoDvd,
                                        null,
                                        0,
                                        DvdWritingMode.WritingModeDvdDashVr);
                                }
                                else if (m_OutPutSelectedIndex == BDAVEXPORTISSELECTED)
                                {
                                    asIntialResult = m_DiscExporterWrapper.InitializeWithWritingMode(
                                        DvdType.DvdtTypeGenericVideoDvd,
                                        null,
                                        0,
                                        DvdWritingMode.WritingModeBdBdav);
                                }
                                else
                                {
                                    asIntialResult = m_DiscExporterWrapper.InitializeWithWritingMode(
                                        DvdType.DvdtTypeGenericVideoDvd,
                                        null,
                                        0,
                                        DvdWritingMode.WritingModeDvdVideo);
                                }
                            }
                            else
                            {
                                asIntialResult = m_DiscExporterWrapper.Initialize(DvdType.DvdTypeAuthoringServerBdj, null, 0);
                                m_asInitResult = asIntialResult;
                            }
                            if (AuthoringServerResult.ResultSucess != asIntialResult)
                            {
                                if (AuthoringServerResult.ResultErrorSequence != asIntialResult
                                    && AuthoringServerResult.RusultErrorJavaMoudleNotInstalled != asIntialResult)
                                {
                                    MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Error);
                                    UpdateUIWhenInitailFailed(true);
                                }
                                else
                                {
                                    if (AuthoringServerResult.RusultErrorJavaMoudleNotInstalled == asIntialResult
                                        && BDJEXPORTISSELECTED == m_OutPutSelectedIndex)
                                    {
                                        ShowJavaRunTimeNotInstalledErrorMessage();
                                    }
                                    else
                                    {
                                        UpdateUIWhenInitailFailed(false);
                                    }
                                }
                                m_DiscWrapperIsInitialling = false;
                                m_DiscWrapperInitialFailed = true;
                                m_IWndWaitHook.EnableHookWindow(true);
                                m_IWndWaitHook.ChangeWaitCursor(false);
                                return;//exit
                            }

                        }
                        // Reached after a successful resume, or when the position was 0 or 2;
                        // those values match neither branch and repeat no step.
                        m_InitialFailedPosition = 0;
                    }
                    else
                    {
                        UpdateUIWhenInitailFailed(true);
                        //Exit directly.
                        m_DiscWrapperInitialFailed = true;
                        return;
                    }

                }
                else//CheckCTDExist Failed
                {
                    // No authoring application was found: failed state with false.
                    // m_DiscWrapperIsInitialling is left alone because this branch never raised
                    // it.
                    UpdateUIWhenInitailFailed(false);
                    m_DiscWrapperInitialFailed = true;
                    return;//exit
                }
                //Create Device Detector.
                m_DiscExporterWrapper.CreateDetector();
                //Attach to Notify.
                m_BurningWindow.AttachNotify();
            }
            catch
            {
                // Any exception from the steps above lands here. The hook and cursor are restored
                // even if they were never changed, the generic error box is shown, and
                // m_InitialFailedPosition keeps the value of the step that threw.
                m_IWndWaitHook.EnableHookWindow(true);
                m_IWndWaitHook.ChangeWaitCursor(false);
                MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Error);
                UpdateUIWhenInitailFailed(true);
                m_DiscWrapperIsInitialling = false;
                m_DiscWrapperInitialFailed = true;
            }
        }
        /// <summary>
        /// Initial or reinitial discwrapper. 
        /// </summary>
        public void InitialDiscExporterWrapperAgain()
        {
            // Start stays disallowed for the whole re-initialization and is not set back to true
            // by this method.
            CanSetStart = false;

            // Calls from other threads are re-posted to the dispatcher asynchronously at Send
            // priority and return at once; the posted call then takes the else branch on the
            // window's thread.
            if (Thread.CurrentThread != this.Dispatcher.Thread)
            {
                UpdateInitialDiscExporterWrapperAgain d = new UpdateInitialDiscExporterWrapperAgain(InitialDiscExporterWrapperAgain);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Send,d);
            }
            else
            {
                //Destory First.
                DestroyAuthoringServer();
                //Update the start button
                switch (m_OutPutSelectedIndex)
                {
                    // Disables the Start button of the panel for the selected format, if that
                    // panel has been created. Indexes 15 and 12 are matched by their literal
                    // values, and an index with no case changes nothing.
                    case VREXPORTISSELECTED:
                        if (null != m_DiscExportVRUI)
                        {
                            m_DiscExportVRUI.btnStart.IsEnabled = false;
                        }
                        break;
                    case 15:
                        if (null != m_DiscExportVideoUI)
                        {
                            m_DiscExportVideoUI.btnStart.IsEnabled = false;
                        }
                        break;
                    case BDAVEXPORTISSELECTED:
                        if (null != m_DiscExportBDAVUI)
                        {
                            m_DiscExportBDAVUI.btnStart.IsEnabled = false;
                        }
                        break;
                    case 12:
                        if (null != m_DiscExportBDMVUI)
                        {
                            m_DiscExportBDMVUI.btnStart.IsEnabled = false;
                        }
                        break;
                    case BDJEXPORTISSELECTED:
                        if (null != m_DiscExportBDJUI)
                        {
                            m_DiscExportBDJUI.btnStart.IsEnabled = false;
                        }
                        break;
                }
                // Marks the initialize step as pending, so if this pass throws, the next
                // InitialDiscExporterWrapper with an existing wrapper repeats only the initialize.
                // Clearing m_DiscWrapperInitialCompleted makes DiskEjectThread and
                // DiskInsertThread ignore disc events until it is set again.
                m_InitialFailedPosition = 3;
                m_DiscWrapperInitialCompleted = false;
                try
                {
                    if (CheckTemujinOrCtdExist())
                    {
                        if (m_DiscExporterWrapper.CheckAuthoringServerStatus() ==
                                AuthoringServerResult.ResultSucess)
                        {
                            m_IWndWaitHook.EnableHookWindow(false);
                            m_IWndWaitHook.ChangeWaitCursor(true);
                            // A pass already in progress makes this one return here.
                            if (m_DiscWrapperIsInitialling)
                            {
                                return;
                            }
                            m_DiscWrapperIsInitialling = true;

                            // Same handle protocol as the first-time path: reset before
                            // initializing and Set only on failure.
                            EventWaitHandleHelper.
                                GetInitializeAuthoringServerCompletedHandle.Reset();

                            AuthoringServerResult asIntialResult = AuthoringServerResult.ResultSucess;

                            // Same format selection as in InitialDiscExporterWrapper, with the BDJ
                            // result again kept in m_asInitResult.
                            if (m_OutPutSelectedIndex != BDJEXPORTISSELECTED)
                            {
                                if (m_OutPutSelectedIndex == VREXPORTISSELECTED)
                                {

                                    asIntialResult = m_DiscExporterWrapper.InitializeWithWritingMode(
                                        DvdType.DvdtTypeGenericVideoDvd,
                                        null,
                                        0,
                                        DvdWritingMode.WritingModeDvdDashVr);
                                }
                                else if (m_OutPutSelectedIndex == BDAVEXPORTISSELECTED)
                                {

                                    asIntialResult = m_DiscExporterWrapper.InitializeWithWritingMode(
                                        DvdType.DvdtTypeGenericVideoDvd,
                                        null,
                                        0,
                                        DvdWritingMode.WritingModeBdBdav);
                                }
                                else
                                {
                                    asIntialResult = m_DiscExporterWrapper.InitializeWithWritingMode(
                                        DvdType.DvdtTypeGenericVideoDvd,
                                        null,
                                        0,
                                        DvdWritingMode.WritingModeDvdVideo);
                                }
                            }
                            else
                            {
                                asIntialResult = m_DiscExporterWrapper.
                                    Initialize(DvdType.DvdTypeAuthoringServerBdj, null, 0);
                                m_asInitResult = asIntialResult;
                            }
                            // Failure outcomes match the first method, except that the generic box
                            // uses a warning icon instead of an error icon.
                            if (AuthoringServerResult.ResultSucess != asIntialResult)
                            {
                                EventWaitHandleHelper.
                                    GetInitializeAuthoringServerCompletedHandle.Set();
                                if (AuthoringServerResult.ResultErrorSequence != asIntialResult
                                    && AuthoringServerResult.RusultErrorJavaMoudleNotInstalled != asIntialResult)
                                {
                                    MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                                    UpdateUIWhenInitailFailed(true);
                                }
                                else
                                {
                                    if (AuthoringServerResult.RusultErrorJavaMoudleNotInstalled == asIntialResult
                                        && BDJEXPORTISSELECTED == m_OutPutSelectedIndex)
                                    {
                                        ShowJavaRunTimeNotInstalledErrorMessage();
                                    }
                                    else
                                    {
                                        UpdateUIWhenInitailFailed(false);
                                    }
                                }
                                m_DiscWrapperIsInitialling = false;
                                m_DiscWrapperInitialFailed = true;
                                m_IWndWaitHook.EnableHookWindow(true);
                                m_IWndWaitHook.ChangeWaitCursor(false);
                            }
                            m_InitialFailedPosition = 0;
                        }
                        else
                        {
                            // Server status not successful: failed UI state with true.
                            // m_DiscWrapperIsInitialling was never raised on this path.
                            UpdateUIWhenInitailFailed(true);
                            m_DiscWrapperInitialFailed = true;
                            return;//exit
                        }
                    }
                    else
                    {
                        //Clisk To DVD is not exist
                        UpdateUIWhenInitailFailed(false);
                        m_DiscWrapperInitialFailed = true;
                        return;//exit
                    }

                }
                catch
                {
                    // Same recovery as the first method's catch; m_InitialFailedPosition keeps the
                    // 3 set above.
                    m_IWndWaitHook.EnableHookWindow(true);
                    m_IWndWaitHook.ChangeWaitCursor(false);
                    MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Error);
                    UpdateUIWhenInitailFailed(true);
                    m_DiscWrapperIsInitialling = false;
                    m_DiscWrapperInitialFailed = true;
                }
            }
        }
        /// <summary>
        /// Returns true only when GetClickToDvdPath yields a non-empty path to a file that exists.
        /// An empty path, a missing file, or any exception, including a path FileInfo rejects,
        /// gives false.
        /// </summary>
        private bool CheckCTDExist()
        {
            bool result = false;
            try
            {
                //Test if Click to DVD exists.
                string ctdPath = "";
                CIDiscExporterWrapper.GetClickToDvdPath(ref ctdPath);
                if (ctdPath != "")
                {
                    FileInfo fileInfo = new FileInfo(ctdPath);
                    if (fileInfo.Exists)
                    {
                        result = true;
                    }
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Either source is enough; the path check runs only when
        /// DiscDetailSettingGenerator.IsCanInvokeApplication returns false.
        /// </summary>
        private bool CheckTemujinOrCtdExist()
        {
            if(DiscDetailSettingGenerator.IsCanInvokeApplication())
            {
                return true;
            }
            else if (CheckCTDExist())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
        #region Update Drive Information
        /// <summary>
        /// Returns the live list object itself, the same one UpdateDriveInformation locks and edits
        /// in place, so callers see its entries change.
        /// </summary>
        public ArrayList DiscDriverList
        {
            get
            {
                return m_DiscDriverList;
            }
        }
        /// <summary>
        /// Disk Eject Function that is invoked by dispatcher.
        /// </summary>
        /// <param name="driver"></param>
        public void DiskEjectThread(sbyte driver)
        {
            // Events are ignored until m_DiscWrapperInitialCompleted is set. While OmitDiscEvent
            // is on, the drive is only remembered in m_currentDrive and nothing is refreshed.
            if (!m_DiscWrapperInitialCompleted)
            {
                return;
            }
            //Omit the event and record the drive.
            if (this.OmitDiscEvent)
            {
                this.m_currentDrive = driver;
                return;
            }
            try
            {
                // DiskEventHandle serializes the eject and insert handlers. The finally sets it
                // again on every exit from the try, including the early returns.
                DiskEventHandle.WaitOne();
                //When Temujin&Tdv update the second disc, they will eject the from the DVDROM, and inser into it.
                //So in this case, we should update accordingly.
                uint CurrentPackage = 0;
                // CurrentPackage is the wrapper's current drive index into m_DiscDriverList; an
                // index at or beyond Count is handled like a different drive. Example: with list
                // [D, E] and index 1, an eject on E takes the matching branch and an eject on D
                // takes the other.
                m_DiscExporterWrapper.GetCurrentDrive(ref CurrentPackage);
                if (CurrentPackage < m_DiscDriverList.Count)
                {
                    if (driver == ((DriverInfoWrapper)m_DiscDriverList[(int)CurrentPackage]).driver)
                    {
                        // The current drive was ejected while an additive burn is running in the
                        // visible progress window, so the list is left alone.
                        if (m_BurningWindow.IsVisible
                             && m_BurningWindow.DiscWorkState == Exporter.WorkState.Buring
                             && m_BurningWindow.WrittingMode == "Add")
                        {
                            return;
                        }
                        //When the BDJ export UI is displaying,we need to call the SetDriverList function to update project status.
                        if (m_OutPutSelectedIndex == BDJEXPORTISSELECTED)
                        {
                            // For BDJ, the current drive gets a SetDriverList refresh on this
                            // thread instead of a background media update, and ejects on other
                            // drives are ignored.
                            SetDriverList(new System.EventArgs());
                            return;
                        }
                        // Other formats refresh the ejected drive's entry on a background thread,
                        // whichever drive it is.
                        GetDriverListWhenChange(driver);
                    }
                    else
                    {
                        if (m_OutPutSelectedIndex == BDJEXPORTISSELECTED)
                        {
                            return;
                        }
                        GetDriverListWhenChange(driver);
                    }
                }
                else
                {
                    if (m_OutPutSelectedIndex == BDJEXPORTISSELECTED)
                    {
                        return;
                    }
                    GetDriverListWhenChange(driver);
                }
            }
            catch
            {
                //Do nothing
            }
            finally
            {
                DiskEventHandle.Set();
            }
        }
        /// <summary>
        /// Fuction that is invoked when Eject.
        /// </summary>
        /// <param name="driver"></param>
        public void DiskEject(sbyte driver)
        {
            // Posts the handler to the dispatcher asynchronously at Send priority and returns
            // before it runs, so the list work happens on the window's thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DelDiskEject(DiskEjectThread), driver);
        }
        /// <summary>
        /// Disk Insert Function that is invoked by dispatcher.
        /// </summary>
        /// <param name="driver"></param>
        public void DiskInsertThread(sbyte driver)
        {
            // Same initialization and OmitDiscEvent guards as DiskEjectThread.
            if (!m_DiscWrapperInitialCompleted)
            {
                return;
            }
            //Omit the event and record the drive.
            if (this.OmitDiscEvent)
            {
                this.m_currentDrive = driver;
                return;
            }
            try
            {
                DiskEventHandle.WaitOne();
                //When Temujin&Tdv update the second disc, they will eject the from the DVDROM, and inser into it.
                //So in this case, we should update accordingly.
                uint CurrentPackage = 0;
                m_DiscExporterWrapper.GetCurrentDrive(ref CurrentPackage);
                // Same current-drive matching as DiskEjectThread. For formats other than BDJ,
                // every branch that does not return falls through to the update below.
                if (CurrentPackage < m_DiscDriverList.Count)
                {
                    if (driver == ((DriverInfoWrapper)m_DiscDriverList[(int)CurrentPackage]).driver)
                    {
                        // IsShouldOmitInsert suppresses exactly one insert of the current drive
                        // and is cleared as it is consumed.
                        if (m_BurningWindow.IsShouldOmitInsert)
                        {
                            m_BurningWindow.IsShouldOmitInsert = false;
                            return;
                        }
                        // Any insert on the current drive is ignored while the visible progress
                        // window is burning, whatever the writing mode, unlike the eject check,
                        // which needs the "Add" mode.
                        if (m_BurningWindow.IsVisible && m_BurningWindow.IsDiscBurning)
                        {
                            return;
                        }
                        //When the BDJ export UI is displaying,we need to call the SetDriverList function to update project status.
                        if (m_OutPutSelectedIndex == BDJEXPORTISSELECTED)
                        {
                            SetDriverList(new System.EventArgs());
                            return;
                        }
                    }
                    else
                    {
                        if (m_OutPutSelectedIndex == BDJEXPORTISSELECTED)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    if (m_OutPutSelectedIndex == BDJEXPORTISSELECTED)
                    {
                        return;
                    }
                }
                // Polls with a zero timeout. The handle is signaled when no UpdateDriveInformation
                // run holds it, so the update starts now. Otherwise the drive is recorded in
                // m_needUpdateDrive instead of starting a second thread, and only the latest such
                // drive is kept.
                if (EventWaitHandleHelper.
                                             GetDriverEventWaitHandle.WaitOne(0, false))
                {
                    GetDriverListWhenChange(driver);
                }
                else
                {
                    this.m_needUpdateDrive = driver;
                }
            }
            catch
            {
                //Do nothing
            }
            finally
            {
                DiskEventHandle.Set();
            }
        }
        /// <summary>
        /// Fuction that is invoked when Insert.
        /// </summary>
        /// <param name="driver"></param>
        public void DiskInsert(sbyte driver)
        {
            // Insert counterpart of DiskEject, posted the same way.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DelDiskInsert(DiskInsertThread), driver);
        }
        /// <summary>
        /// Drive Added.
        /// </summary>
        /// <param name="driver"></param>
        public void DeviceAdded(sbyte driver)
        {
            //If we should omit the insert of the drive and it already exists in the DriveList,So we should do nothing.
            //But we must check if the drive exists in the DriveList before we make the decition.
            if (this.OmitDiscEvent && this.CheckDriverInDriverList(driver))
            {
                // Only a drive already in the list is skipped while omitting. An unknown drive, or
                // any drive when not omitting, makes CreateThreadToAddDriverList rebuild the list.
                this.m_currentDrive = driver;
                return;
            }
            CreateThreadToAddDriverList();
        }
        private bool CheckDriverInDriverList(sbyte driverLetter)
        {
            // Linear scan by drive letter that does not take the list lock; it returns true on the
            // first match and false for an empty list.
            for (int i = 0; i < this.m_DiscDriverList.Count; i++)
            {
                if (driverLetter == ((DriverInfoWrapper)m_DiscDriverList[i]).driver)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Drive Removed.
        /// </summary>
        /// <param name="driver"></param>
        public void DeviceRemoved(sbyte driver)
        {
            //If we should omit the eject of the drive and it exists in the DriveList,So we should do nothing.
            //But we must check if the drive exists in the DriveList before we make the decition.
            if (this.OmitDiscEvent && this.CheckDriverInDriverList(driver))
            {
                // Removal mirrors DeviceAdded: a listed drive is only recorded while omitting, and
                // anything else rebuilds the list.
                this.m_currentDrive = driver;
                return;
            }
            CreateThreadToAddDriverList();
        }
        #endregion
        #region Get DriverList
        public AuthoringServerResult GetDriverListResult
        {
            get
            {
                return this.m_GetDriverListResult;
            }
        }
        /// <summary>
        /// Update Drive Information.
        /// </summary>
        private void UpdateDriveInformation()
        {
            // Runs on the background thread started by GetDriverListWhenChange and refreshes one
            // drive. It waits for GetDriverEventWaitHandle and resets it to mark an update as
            // running. It then finds the drive in m_DiscDriverList under the list's lock and
            // replaces both its DriverInfoWrapper and the m_MediaStatusArryList entry at the same
            // index. A drive not in the list changes nothing, exceptions are swallowed, and the
            // handle is Set again at the end.
            try
            {
                uint CurrentPackage = 0;
                // m_driver is copied before waiting because a later GetDriverListWhenChange call
                // writes the same shared field.
                sbyte driver = m_driver;
                // Blocks with no timeout until no other update run holds the handle. Reset then
                // marks this run as busy for the zero-timeout poll in DiskInsertThread.
                EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne(Timeout.Infinite,false);
                EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();
                int i = 0;
                lock (m_DiscDriverList)
                {
                    for (i = 0; i < m_DiscDriverList.Count; i++)
                    {
                        if (((DriverInfoWrapper)m_DiscDriverList[i]).driver == driver)
                        {
                            break;
                        }
                    }


                    //Must find the device, if not, the we do nothing here.
                    if (i < m_DiscDriverList.Count)
                    {
                        // The omit timer is stopped and OmitDiscEvent raised, so disc and device
                        // events that arrive during the probe are recorded in m_currentDrive
                        // rather than handled. The timer restarts in the inner finally even if the
                        // probe throws.
                        OmitDiscEventTimer.Stop();
                        OmitDiscEvent = true;
                        bool driveSaved = false;
                        DriverInfoWrapper diw = new DriverInfoWrapper();
                        DiscDriverInfo discDriverInfo = null;
                        try
                        {
                            try
                            {
                                // The wrapper's current drive is saved before drive i is selected
                                // to query its name and media type. driveSaved lets the outer
                                // finally restore the selection only when that save happened.
                                m_DiscExporterWrapper.UpdateMediaInformation(MAX_TIME_UPDATE_MEDIA_INFORMATION);
                                m_DiscExporterWrapper.GetCurrentDrive(ref CurrentPackage);
                                driveSaved = true;
                                m_DiscExporterWrapper.SelectDrive((uint)i);
                                m_DiscExporterWrapper.GetDirveDisplayName(driver, ref diw.dispName);
                                diw.driver = ((DriverInfoWrapper)m_DiscDriverList[i]).driver;
                                m_DiscExporterWrapper.GetMediaType(ref diw.mediaType);
                            }
                            finally
                            {
                                OmitDiscEventTimer.Start();
                            }
                            // The entry is replaced with a fresh DriverInfoWrapper rather than
                            // edited, and the drive letter is copied from the old entry.
                            m_DiscDriverList.RemoveAt(i);
                            m_DiscDriverList.Insert(i, diw);
                            // GetDiscDriverInfo runs before the count check, so it is called at
                            // most six times with up to five sleeps of PLAY_ADJUST_QUOTIETY. For j
                            // = 0 to 4, a false result is followed by a sleep; at j = 5 the call
                            // is made and the loop ends whatever it returns.
                            for (int j = 0; !GetDiscDriverInfo(i, ref discDriverInfo) && j < 5; j++)
                            {
                                Thread.Sleep(PLAY_ADJUST_QUOTIETY);
                            }
                        }
                        finally
                        {
                            //Restore the CurrentPackage to be current one.
                            if (driveSaved)
                            {
                                // Restores the previously selected drive even if a query above
                                // threw, as long as it had been saved.
                                m_DiscExporterWrapper.SelectDrive(CurrentPackage);
                            }
                        }
                        // The media status list is kept index-aligned with m_DiscDriverList, so
                        // entry i is replaced with whatever discDriverInfo holds after the
                        // retries; it starts as null.
                        m_MediaStatusArryList.RemoveAt(i);
                        m_MediaStatusArryList.Insert(i, discDriverInfo);

                        //Update the driver list
                        SetDriverList(new System.EventArgs());
                    }
                }
            }
            catch
            {
                //Do nothing;
            }
            finally
            {
                // Set on every exit, including the drive-not-found case and swallowed exceptions,
                // so waiters and the poll in DiskInsertThread see the updater as idle again.
                EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
            }
        }
        private void GetDriverListWhenChange(sbyte driver)
        {
            try
            {
                // The drive is handed over through the shared m_driver field, which the new thread
                // copies as its first step. A background thread does not keep the process alive at
                // exit, and a failure to start the thread is ignored.
                m_driver = driver;
                Thread t = new Thread(new ThreadStart(this.UpdateDriveInformation));
                t.IsBackground = true;
                t.Priority = ThreadPriority.Normal;
                t.Start();
            }
            catch
            {
                //Do nothing;
            }
        }
        #endregion

        /// <summary>
        /// Live list of per-drive media status, kept index-aligned with DiscDriverList by
        /// UpdateDriveInformation.
        /// </summary>
        public ArrayList MediaStatusArryList
        {
            get
            {
                return m_MediaStatusArryList;
            }
        }

        /// <summary>
        /// An exit is requested while the counter is positive or the bool flag is set; both are
        /// read under lock(this), the same lock the counter updates take.
        /// </summary>
        private bool IsShouldExitGetDriveList()
        {
            lock (this)
            {
                return ((m_iShouldExitGetDriveList > 0) || m_bShouldExitGetDriveList);
            }
        }

        private void SetShouldExitGetDriveList()
        {
            lock (this)
            {
                // Requests nest, so each SetShouldExitGetDriveList is paired with a
                // SetNotExitGetDriveList. Example: two sets and one clear leave the counter at 1,
                // so IsShouldExitGetDriveList still returns true.
                m_iShouldExitGetDriveList++;
            }
        }
        private void SetNotExitGetDriveList()
        {
            lock (this)
            {
                m_iShouldExitGetDriveList--;
            }
        }
    }
}
