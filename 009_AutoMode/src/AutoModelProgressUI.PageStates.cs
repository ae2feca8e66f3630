using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using ExporterWrapper;
using ImporterWrapper;
using System.Timers;
using OnimushaUICommon;
namespace AutoMode
{
    public partial class AutoModelProgressUI : System.Windows.Window, ILinkCallbackRef, IAnalogCallbackRef, IManagerCallback, IPageExchangeCallback, DiscEventObserverRef, IDeviceObserverRef, IDCFCallback, System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// Shows the multi-drive page that waits for a disc. When a new driver list arrives while
        /// another multi-drive page is up, it instead rebuilds that page so its combo reflects the
        /// list.
        /// </summary>
        private void MultDriveWaitDiskStatus()
        {
            try
            {
                // All five conditions must hold for the rebuild branch. If any fails, control
                // falls through and the wait-disk page is built. Each case calls the method that
                // sets that same currentPage value, so the visible page is rebuilt in place. A
                // currentPage with no case just returns. isGetDriverList stays true on this path.
                if (isGetDriverList && !selectedDriver.Equals('a') && selectedDriver != changedDriver
                    && currentPage != AutoModeCurrentPage.DISK_INS_CONFIRM
                    && currentPage != AutoModeCurrentPage.TOP_SCR)
                {
                    switch (currentPage)
                    {
                        case AutoModeCurrentPage.DISK_ERR:
                            MultDriveDiskErrorStatus();
                            break;
                        case AutoModeCurrentPage.DV_MODE_COV_OFF:
                            MultDriveDiskSpaceErrorStatus();
                            break;
                        case AutoModeCurrentPage.TIMECODE_ERR:
                            MultDriveDiskFormatIdentifyStatus();
                            break;
                        case AutoModeCurrentPage.SEL_ADD_OR_FORMAT:
                            MultDriveSelectAddOrFormatStatus();
                            break;
                    }
                    return;
                }

                // Setting DISK_INS_CONFIRM here means a later call is excluded from the rebuild
                // branch above while this page is showing.
                currentPage = AutoModeCurrentPage.DISK_INS_CONFIRM;
                progressStep = AutoModeProStep.STEP1;
                multDriveWaitDiskPage = new MultDriveWaitDiskPage();
                multDriveWaitDiskPage.AttachNotify(this);
                multDriveWaitDiskPage.cboDrive.Items.Clear();
                // If the list request did not succeed, the combo stays empty but the page is still
                // shown and the Next button is still enabled.
                if (getDriverListResult == AuthoringServerResult.ResultSucess)
                {
                    // The preselected drive comes from the saved destination drive name. Only on
                    // the first load is it cut to its first character, so a name starting with "E"
                    // becomes "E". An empty name is left as it is and can never equal a
                    // one-character drive string.
                    string previousDriver = discImportInfo.destinationDriveName;
                    if (isFirstLoadDriveList && !string.IsNullOrEmpty(previousDriver) && previousDriver != "")
                    {
                        previousDriver = previousDriver.Substring(0, 1);
                    }
                    for (int count = 0; count < driverList.Count; count++)
                    {
                        // For BDJ the name comes from GetDirveDisplayName instead of the list's
                        // dispName. The pause above is paid once per drive, so three drives cost
                        // about 1.5 seconds on this thread.
                        if (this.selectedMediaType == ExportType.BDJ)
                        {
                            sbyte drive = ((DriverInfoWrapper)driverList[count]).driver;
                            string dispName = "";

                            //DisplayName is still empty if receiving authoringServerManager.GetDriverListEx() result too fast, Wait abbout 0.5s
                            System.Threading.Thread.Sleep(500);
                            authoringServerManager.GetDirveDisplayName(drive, ref dispName);
                            multDriveWaitDiskPage.cboDrive.Items.Add(dispName);
                        }
                        else
                            multDriveWaitDiskPage.cboDrive.Items.Add(((DriverInfoWrapper)driverList[count]).dispName);

                        // The sbyte drive code is cast to a char and turned into a one-character
                        // string. For example, 69 becomes "E", which can then be compared with
                        // previousDriver.
                        string temDriver = ((char)((DriverInfoWrapper)driverList[count]).driver).ToString();
                        // The first match stores its position and clears isFirstLoadDriveList.
                        // Later matches, and every later call, leave selectedDriverIndex alone.
                        // For example, a match at count 2 selects the third combo item.
                        if (temDriver.Equals(previousDriver) && isFirstLoadDriveList)
                        {
                            isFirstLoadDriveList = false;
                            selectedDriverIndex = (sbyte)count;
                        }
                    }
                }

                this.UpdateAutoModeProgressStep();
                btnNext.Visibility = Visibility.Visible;
                btnNext.IsEnabled = true;
                btnNext.Focus();
                this.FrameConvert.Navigate(multDriveWaitDiskPage);
                // SelectedIndex is applied after navigation. When no drive matched, it reuses
                // whatever selectedDriverIndex held from an earlier page.
                this.multDriveWaitDiskPage.cboDrive.SelectedIndex = (int)selectedDriverIndex;
                // Clearing the flag keeps the rebuild branch at the top from running again until
                // isGetDriverList is set true elsewhere.
                isGetDriverList = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the single-drive choice between adding to the disc and initializing it. It
        /// includes a line giving the free space, and for Analog and iLink input the appendable
        /// duration as well.
        /// </summary>
        private void SingleDriveSelectAddOrFormatStatus()
        {
            try
            {
                currentPage = AutoModeCurrentPage.SINGLE_SEL_ADD_OR_FORMAT;
                progressStep = AutoModeProStep.STEP1;
                this.UpdateAutoModeProgressStep();
                btnNext.Visibility = Visibility.Visible;
                // EstimateDiskSpaceForAppend runs before the text below formats
                // mediaVisiableSpaceGB and appendableDuration. Keep that order if the steps are
                // rearranged.
                this.EstimateDiskSpaceForAppend();
                singleDriveSelectAddOrFormatPage = new SingleDriveSelectAddOrFormatPage();
                // Only Analog and iLink capture fill a duration placeholder. Every other input
                // type uses the HDD text, which takes the size alone.
                if (inputType == ImportType.Analog || inputType == ImportType.iLink)
                    singleDriveSelectAddOrFormatPage.txtAppendSize.Text = String.Format(StringLoaderManager.DISK_ADD_SIZE_ABILITY, mediaVisiableSpaceGB.ToString(), appendableDuration.ToString());
                else
                    singleDriveSelectAddOrFormatPage.txtAppendSize.Text = String.Format(StringLoaderManager.DISK_ADD_SIZE_ABILITY_FOR_HDD, mediaVisiableSpaceGB.ToString());

                // Only BDAV and BDJ output touch the radio enable states; other media types keep
                // the page defaults. On BD-R the initialize option is disabled when isAppendDisk
                // is already true. Every other BD case enables both options.
                if (this.selectedMediaType == ExportType.BDAV || selectedMediaType == ExportType.BDJ)
                {
                    if (mediaType == MediaType.MT_BDR)
                    {
                        if (isAppendDisk)
                        {
                            singleDriveSelectAddOrFormatPage.rboAddDisk.IsEnabled = true;
                            singleDriveSelectAddOrFormatPage.rboInitDisk.IsEnabled = false;
                        }
                        else
                        {
                            singleDriveSelectAddOrFormatPage.rboAddDisk.IsEnabled = true;
                            singleDriveSelectAddOrFormatPage.rboInitDisk.IsEnabled = true;
                        }
                    }
                    else
                    {
                        singleDriveSelectAddOrFormatPage.rboAddDisk.IsEnabled = true;
                        singleDriveSelectAddOrFormatPage.rboInitDisk.IsEnabled = true;
                    }
                }
                this.FrameConvert.Navigate(singleDriveSelectAddOrFormatPage);
                //initialize to default setting.
                singleDriveSelectAddOrFormatPage.rboAddDisk.IsChecked = true;
                // isAppendDisk is forced true whatever was chosen before, and this affects a later
                // visit on BD-R. For example, a first visit with false enables both options, and
                // the next visit finds initialize disabled.
                isAppendDisk = true;
                singleDriveSelectAddOrFormatPage.rboAddDisk.Focus();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Multi-drive version of the add-or-format choice. It registers this window with the page
        /// through AttachNotify, then builds the same size text and fills the drive combo.
        /// </summary>
        private void MultDriveSelectAddOrFormatStatus()
        {
            try
            {
                currentPage = AutoModeCurrentPage.SEL_ADD_OR_FORMAT;
                progressStep = AutoModeProStep.STEP1;
                this.UpdateAutoModeProgressStep();
                btnNext.Visibility = Visibility.Visible;
                multDriveSelectAddOrFormatPage = new MultDriveSelectAddOrFormatPage();
                multDriveSelectAddOrFormatPage.AttachNotify(this);
                this.EstimateDiskSpaceForAppend();
                if (inputType == ImportType.Analog || inputType == ImportType.iLink)
                    multDriveSelectAddOrFormatPage.txtAppendSize.Text = String.Format(StringLoaderManager.DISK_ADD_SIZE_ABILITY, mediaVisiableSpaceGB.ToString(), appendableDuration.ToString());
                else
                    multDriveSelectAddOrFormatPage.txtAppendSize.Text = String.Format(StringLoaderManager.DISK_ADD_SIZE_ABILITY_FOR_HDD, mediaVisiableSpaceGB.ToString());
                multDriveSelectAddOrFormatPage.cboDrive.Items.Clear();
                // Fills the combo like the wait-disk page, but with no pause before
                // GetDirveDisplayName and no search for the previous drive. The combo simply takes
                // the current selectedDriverIndex.
                if (getDriverListResult == AuthoringServerResult.ResultSucess)
                {
                    for (int count = 0; count < driverList.Count; count++)
                    {
                        if (selectedMediaType == ExportType.BDJ)
                        {
                            sbyte drive = ((DriverInfoWrapper)driverList[count]).driver;
                            string dispName = "";
                            authoringServerManager.GetDirveDisplayName(drive, ref dispName);
                            multDriveSelectAddOrFormatPage.cboDrive.Items.Add(dispName);
                        }
                        else
                            multDriveSelectAddOrFormatPage.cboDrive.Items.Add(((DriverInfoWrapper)driverList[count]).dispName);
                    }
                }

                // Same enable rule as the single-drive page: on BD-R with isAppendDisk already
                // true, only adding stays enabled.
                if (this.selectedMediaType == ExportType.BDAV || selectedMediaType == ExportType.BDJ)
                {
                    if (mediaType == MediaType.MT_BDR)
                    {
                        if (isAppendDisk)
                        {
                            multDriveSelectAddOrFormatPage.rboAddDisk.IsEnabled = true;
                            multDriveSelectAddOrFormatPage.rboInitDisk.IsEnabled = false;
                        }
                        else
                        {
                            multDriveSelectAddOrFormatPage.rboAddDisk.IsEnabled = true;
                            multDriveSelectAddOrFormatPage.rboInitDisk.IsEnabled = true;
                        }
                    }
                    else
                    {
                        multDriveSelectAddOrFormatPage.rboAddDisk.IsEnabled = true;
                        multDriveSelectAddOrFormatPage.rboInitDisk.IsEnabled = true;
                    }
                }
                this.FrameConvert.Navigate(multDriveSelectAddOrFormatPage);
                // Focus goes to the drive combo rather than the radio button. isAppendDisk is
                // forced true afterwards, as on the single-drive page.
                multDriveSelectAddOrFormatPage.cboDrive.SelectedIndex = (int)selectedDriverIndex;
                multDriveSelectAddOrFormatPage.cboDrive.Focus();
                multDriveSelectAddOrFormatPage.rboAddDisk.IsChecked = true;
                isAppendDisk = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the single-drive format prompt under the TOP_SCR value. This is one of the two
        /// values that MultDriveWaitDiskStatus never rebuilds.
        /// </summary>
        private void SingleDriveDiskFormatIdentifyStatus()
        {
            try
            {
                currentPage = AutoModeCurrentPage.TOP_SCR;
                progressStep = AutoModeProStep.STEP1;
                this.UpdateAutoModeProgressStep();
                btnNext.Visibility = Visibility.Visible;
                singleDriveDiskFormatIdentifyPage = new SingleDriveDiskFormatIdentifyPage();
                this.FrameConvert.Navigate(singleDriveDiskFormatIdentifyPage);
                //initialize to default setting.
                singleDriveDiskFormatIdentifyPage.chkInitDisk.IsChecked = true;
                // The initialize box is pre-checked and isAppendDisk set false, so this path
                // defaults to formatting unless the user unchecks it.
                isAppendDisk = false;
                singleDriveDiskFormatIdentifyPage.chkInitDisk.Focus();
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Shows the multi-drive format prompt under TIMECODE_ERR. That is the value
        /// MultDriveWaitDiskStatus maps back to this method when a new driver list arrives.
        /// </summary>
        private void MultDriveDiskFormatIdentifyStatus()
        {
            try
            {
                currentPage = AutoModeCurrentPage.TIMECODE_ERR;
                progressStep = AutoModeProStep.STEP1;
                this.UpdateAutoModeProgressStep();
                btnNext.Visibility = Visibility.Visible;
                // Next receives focus before the page is built and navigated.
                btnNext.Focus();
                multDriveDiskFormatIdentifyPage = new MultDriveDiskFormatIdentifyPage();
                multDriveDiskFormatIdentifyPage.AttachNotify(this);
                multDriveDiskFormatIdentifyPage.cboDrive.Items.Clear();
                if (getDriverListResult == AuthoringServerResult.ResultSucess)
                {
                    for (int count = 0; count < driverList.Count; count++)
                    {
                        if (selectedMediaType == ExportType.BDJ)
                        {
                            sbyte drive = ((DriverInfoWrapper)driverList[count]).driver;
                            string dispName = "";
                            authoringServerManager.GetDirveDisplayName(drive, ref dispName);
                            multDriveDiskFormatIdentifyPage.cboDrive.Items.Add(dispName);
                        }
                        else
                            multDriveDiskFormatIdentifyPage.cboDrive.Items.Add(((DriverInfoWrapper)driverList[count]).dispName);
                    }
                }
                this.FrameConvert.Navigate(multDriveDiskFormatIdentifyPage);
                multDriveDiskFormatIdentifyPage.cboDrive.SelectedIndex = (int)selectedDriverIndex;
                //initialize to default setting.
                multDriveDiskFormatIdentifyPage.chkInitDisk.IsChecked = true;
                // As on the single-drive prompt, the default is to initialize, so isAppendDisk
                // becomes false.
                isAppendDisk = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the disk space error at STEP2. The abort button is relabeled with the close text,
        /// and Next is left as it was.
        /// </summary>
        private void DiskSpaceErrorStatus()
        {
            try
            {
                currentPage = AutoModeCurrentPage.ERROR10;
                progressStep = AutoModeProStep.STEP2;
                this.UpdateAutoModeProgressStep();
                btnAbort.Content = StringLoaderManager.BUTTON_TEXT_CLOSE;

                diskSpaceErrorPage = new DiskSpaceErrorPage();
                this.FrameConvert.Navigate(diskSpaceErrorPage);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Single-drive disk space error at STEP1. The comment text shows the free size followed by
        /// "GB".
        /// </summary>
        private void SingleDriveDiskSpaceErrorStatus()
        {
            try
            {
                currentPage = AutoModeCurrentPage.SINGLE_DISK_SPACE_ERR;
                progressStep = AutoModeProStep.STEP1;
                this.UpdateAutoModeProgressStep();
                singleDiskSpaceErrorPage = new SingleDiskSpaceErrorPage();
                //set the value of totalAvailableSize
                singleDiskSpaceErrorPage.txtComment.Text = string.Format( StringLoaderManager.IMP_DP_01_STR_16_1, mediaVisiableSpaceGB.ToString(),  "GB");
                this.FrameConvert.Navigate(singleDiskSpaceErrorPage);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Multi-drive disk space error under DV_MODE_COV_OFF, the value MultDriveWaitDiskStatus
        /// maps back here. The drive combo lets the user pick another drive.
        /// </summary>
        private void MultDriveDiskSpaceErrorStatus()
        {
            try
            {
                currentPage = AutoModeCurrentPage.DV_MODE_COV_OFF;
                progressStep = AutoModeProStep.STEP1;
                this.UpdateAutoModeProgressStep();
                // The page comes from the static GetMultDriveDiskSpaceErrorPageInstance property
                // rather than a constructor. AttachNotify, the text and Items.Clear all act on
                // whatever instance that returns.
                multDriveDiskSpaceErrorPage = MultDriveDiskSpaceErrorPage.GetMultDriveDiskSpaceErrorPageInstance;
                multDriveDiskSpaceErrorPage.AttachNotify(this);
                multDriveDiskSpaceErrorPage.txtComment.Text = String.Format(StringLoaderManager.IMP_DP_01_STR_16_1, mediaVisiableSpaceGB.ToString(), "GB");
               
                multDriveDiskSpaceErrorPage.cboDrive.Items.Clear();
                if (getDriverListResult == AuthoringServerResult.ResultSucess)
                {
                    for (int count = 0; count < driverList.Count; count++)
                    {
                        if (selectedMediaType == ExportType.BDJ)
                        {
                            sbyte drive = ((DriverInfoWrapper)driverList[count]).driver;
                            string dispName = "";
                            authoringServerManager.GetDirveDisplayName(drive, ref dispName);
                            multDriveDiskSpaceErrorPage.cboDrive.Items.Add(dispName);
                        }
                        else
                            multDriveDiskSpaceErrorPage.cboDrive.Items.Add(((DriverInfoWrapper)driverList[count]).dispName);
                    }
                }
                // Here the index is set before navigation, unlike the other multi-drive pages.
                multDriveDiskSpaceErrorPage.cboDrive.SelectedIndex = (int)selectedDriverIndex;
                this.FrameConvert.Navigate(multDriveDiskSpaceErrorPage);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Capture start page for analog input at STEP2. The page receives this window in its
        /// constructor, and focus is requested on its start button before navigation.
        /// </summary>
        private void AnalogImportStartStatus()
        {
            try
            {
                currentPage = AutoModeCurrentPage.READY_TO_CAPTURE;
                progressStep = AutoModeProStep.STEP2;
                this.UpdateAutoModeProgressStep();
                analogImportStartPage = new AnalogImportStartPage(this);
                analogImportStartPage.btnAnalogCaptureStart.Focus();
                this.FrameConvert.Navigate(analogImportStartPage);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Single-drive disc error page at STEP1, with no drive list.
        /// </summary>
        private void SingleDriveDiskErrorStatus()
        {
            try
            {
                currentPage = AutoModeCurrentPage.SINGLE_DISK_ERR;
                progressStep = AutoModeProStep.STEP1;
                this.UpdateAutoModeProgressStep();
                singleDriveDiskErrorPage = new SingleDriveDiskErrorPage();
                this.FrameConvert.Navigate(singleDriveDiskErrorPage);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Multi-drive disc error under DISK_ERR, which MultDriveWaitDiskStatus maps back here. It
        /// fills the combo from driverList the same way as the other multi-drive pages.
        /// </summary>
        private void MultDriveDiskErrorStatus()
        {
           try
           {
               currentPage = AutoModeCurrentPage.DISK_ERR;
               progressStep = AutoModeProStep.STEP1;
               this.UpdateAutoModeProgressStep();
               multDriveDiskErrorPage = new MultDriveDiskErrorPage();
               multDriveDiskErrorPage.AttachNotify(this);
               multDriveDiskErrorPage.cboDrive.Items.Clear();
               if (getDriverListResult == AuthoringServerResult.ResultSucess)
               {
                   for (int count = 0; count < driverList.Count; count++)
                   {
                       if (selectedMediaType == ExportType.BDJ)
                       {
                           sbyte drive = ((DriverInfoWrapper)driverList[count]).driver;
                           string dispName = "";
                           authoringServerManager.GetDirveDisplayName(drive, ref dispName);
                           multDriveDiskErrorPage.cboDrive.Items.Add(dispName);
                       }
                       else
                           multDriveDiskErrorPage.cboDrive.Items.Add(((DriverInfoWrapper)driverList[count]).dispName);
                   }
               }
               multDriveDiskErrorPage.cboDrive.SelectedIndex = (int)selectedDriverIndex;
               this.FrameConvert.Navigate(multDriveDiskErrorPage);
           }
           catch
           {
           }
        }

        private void MediaImportingStatus()
        {
            try
            {
                // The completion flag is cleared before the page appears, so every import starts
                // out not completed.
                isFileCaptureCompleted = false;
                currentPage = AutoModeCurrentPage.CAPTURING;
                progressStep = AutoModeProStep.STEP3;
                this.UpdateAutoModeProgressStep();
                //Load media importing page	
                mediaImportingPage = new MediaImportingPage();
                this.FrameConvert.Navigate(mediaImportingPage);
                // Both bars span 0 to 100, and both counters are reset so each import opens
                // showing 0.
                this.mediaImportingPage.proMediaImport.Minimum = 0;
                this.mediaImportingPage.proMediaImport.Maximum = 100;
                capturingProgressSecond = 0;
                this.mediaImportingPage.proTotalMediaImport.Minimum = 0;
                this.mediaImportingPage.proTotalMediaImport.Maximum = 100;
                totalProgress = 0;
                //initialize to default value 0.
                this.mediaImportingPage.txtCurrentProg.Text = String.Format(StringLoaderManager.CAPTURING_PROGRESS, capturingProgressSecond.ToString());
                this.mediaImportingPage.proMediaImport.Value = capturingProgressSecond;
                // With totalProgress just reset to 0 the range check passes, so both texts read 0
                // when the page appears.
                if (totalProgress >= 0 && totalProgress <= 100)
                {
                    this.mediaImportingPage.txtTotalProg.Text = String.Format(StringLoaderManager.TOTAL_PROGRESS, totalProgress.ToString());
                    this.mediaImportingPage.proTotalMediaImport.Value = totalProgress;
                }

                //Handle the case of disc deleted
                if (isSourceDiscDeleted)
                {
                    // The copy is cancelled whatever the input type. The warning then depends on
                    // input: HDVFile and HDD report a missing device, Disc a missing disc, and any
                    // other input gets no message.
                    discImporter.ContentsCopyCancel();
                    if (inputType == ImportType.HDVFile || inputType == ImportType.HDD)
                    {
                        this.Activate();
                        OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOP_DEVICE_NOT_FOUND, MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                        if (inputType == ImportType.Disc)
                        {
                            this.Activate();
                            OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOP_DISC_NOT_FOUND, MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    // The observer is detached and isExceptionClose set before OnBtnAbortClick
                    // runs with null sender and args. The abort handler therefore sees an
                    // exceptional close.
                    discImporter.DetacheObserver(this);
                    isExceptionClose = true;
                    this.OnBtnAbortClick(null, null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves the wizard to the cancel page at STEP8. First it detaches this window from the
        /// importer that matches inputType.
        /// </summary>
        private void AutoModeCancelStatus()
        {
            try
            {
                //Detatch observer from importer
                switch (this.inputType)
                {
                    // iLink, HDD/Disc and HDVFile each detach their own importer; HDVFile drops
                    // both its copy and power observers. Analog and any other value detach
                    // nothing.
                    case ImportType.iLink:
                        {
                            iLinkImporterWrapper.DetachNotify();
                        }
                        break;
                    case ImportType.HDD:
                    case ImportType.Disc:
                        {
                            discImporter.DetacheObserver(this);
                        }
                        break;
                    case ImportType.HDVFile:
                        {
                            dcfImporter.CopyDetatchObserver(this);
                            dcfImporter.DetachPowerObserver(this);
                        }
                        break;
                    default:
                        break;
                }

                // isCancellingBurn is cleared before the page appears.
                isCancellingBurn = false;
                currentPage = AutoModeCurrentPage.CANCEL;
                progressStep = AutoModeProStep.STEP8;
                this.UpdateAutoModeProgressStep();
                autoModeCancelPage = new AutoModeCancelPage();

                //burning will result in disabling physical button
                if ((isBurningStarted) && (!isRewritableDisk))
                {
                    // The warning appears only when burning began on a disc that is not
                    // rewritable. Otherwise it is Hidden, which keeps its layout space.
                    autoModeCancelPage.imgWarning.Visibility = Visibility.Visible;
                    autoModeCancelPage.txtCancelWarning.Visibility = Visibility.Visible;
                }
                else
                {
                    autoModeCancelPage.imgWarning.Visibility = Visibility.Hidden;
                    autoModeCancelPage.txtCancelWarning.Visibility = Visibility.Hidden;
                }

                this.FrameConvert.Navigate(autoModeCancelPage);	
            }
            catch
            {
            }
        }

        /// <summary>
        /// Posts CallNotifyAuthoringAborted to the dispatcher without waiting for it.
        /// </summary>
        private void NotifyAuthoringAborted()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                    new DlgtAuthoringAborted(CallNotifyAuthoringAborted));
        }

        /// <summary>
        /// Handles an authoring abort. The disc watcher is stopped and this window detached on both
        /// branches before anything else.
        /// </summary>
        private void CallNotifyAuthoringAborted()
        {
            try
            {
                authoringServerManager.StopDiscWatcher();
                authoringServerManager.DetachNotify(this);
                // A true m_bCurrentCancel means this abort was expected. The flag is cleared so
                // one abort consumes it, and no message or cancel page is shown.
                if (m_bCurrentCancel)
                {
                    m_bCurrentCancel = false;
                    DeleteTempFile();
                    authoringServerManager.BreakAuthoring();
                    this.Activate();
                }
                else
                {
                    // An abort is reported as an error only outside PLS_WAIT and CANCEL. For
                    // example, an abort during the one-second wait after conversion finished sets
                    // isExceptionClose false and shows no message.
                    if ((currentPage != AutoModeCurrentPage.PLS_WAIT) && (currentPage != AutoModeCurrentPage.CANCEL))
                    {
                        isExceptionClose = true;
                        this.Activate();
                        OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_UKNOWN_ERROR_OCCUR, MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        isExceptionClose = false;
                    }
                    DeleteTempFile();

                    //Reset module
                    authoringServerManager.BreakAuthoring();
                    //Update UI
                    AutoModeCancelStatus();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Posts CallNotifyAuthoringFailed with the result to the dispatcher without waiting for
        /// it.
        /// </summary>
        private void NotifyAuthoringFailed(AuthoringServerResult result)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                    new DlgtAuthoringFailed(CallNotifyAuthoringFailed),
                    result);
        }

        /// <summary>
        /// Handles an authoring failure. It picks one message from the result and the burn state,
        /// then closes through the abort handler.
        /// </summary>
        private void CallNotifyAuthoringFailed(AuthoringServerResult result)
        {
            try
            {
                //for iLink capture VTR.
                if ((this.currentPage == AutoModeCurrentPage.CAPTURING)
                    && (this.inputType == ImportType.iLink)
                    && (this.selectedMediaType == ExportType.BDJ)
                    && ((this.iLinkImporterWrapper != null) && (this.iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50))
                    && AuthoringServerManager.IsOnTheFly())
                {
                    this.capturingProgressTimer.Stop();
                    this.iLinkImporterWrapper.DetachNotify();
                    this.iLinkImporterWrapper.StopCapturing();
                }
                
                this.Activate();

                // Both BDJ Java checks hand off to BDJFailed and return early. This skips the disc
                // watcher restart, the temp file deletion and the abort that every other result
                // gets.
                if (this.selectedMediaType == ExportType.BDJ 
	                && result == AuthoringServerResult.RusultErrorJavaMoudleNotInstalled 
	                && authoringServerInitResult == AuthoringServerResult.ResultSucess)
                {
	                BDJFailed();
                    return;
                }
                // This second check catches a result that reports success while
                // OnimushaOptions.IsJavaExists finds no Java.
                if (this.selectedMediaType == ExportType.BDJ && 
                    result == AuthoringServerResult.ResultSucess && 
                    authoringServerInitResult == AuthoringServerResult.ResultSucess  
                    && !OnimushaOptions.IsJavaExists())
                {
                    BDJFailed();
                    return;
                }
                // The first matching branch wins. Three specific results are tested before the
                // burn state, and the last four branches cover every pairing of isBurningStarted
                // and isRewritableDisk. Only a write-once disc that failed after burning began
                // uses the Error icon.
                if (result == AuthoringServerResult.ResultErrorUnknown)
                {
                    isExceptionClose = true;
                    OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_NOT_ENOUGH_SPACE, MessageBoxManager.MES_TITLE,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else if (result == AuthoringServerResult.ResultErrorOverUpperLimit)
                {
                    isExceptionClose = true;
                    OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_DISC_BURNING_ERROR_OVER_UPPER_LIMIT, MessageBoxManager.MES_TITLE,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else if (result == AuthoringServerResult.ResultErrorCapacityOverUpperLimit)
                {
                    isExceptionClose = true;
                    OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_MES_DISC_BURNING_ERROR_CAPACITY_OVER_UPPER_LIMIT, MessageBoxManager.MES_TITLE,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else if (isBurningStarted && (!isRewritableDisk))
                {
                    isExceptionClose = true;
                    OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOP_BURNING_ERROR_WRITE_ONCE, MessageBoxManager.MES_TITLE,
                            MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else if (isBurningStarted && isRewritableDisk)
                {
                    isExceptionClose = true;
                    OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOP_BURNING_ERROR_REWRITABLE, MessageBoxManager.MES_TITLE,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else if (!isBurningStarted && isRewritableDisk)
                {
                    isExceptionClose = true;
                    OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOPPED_FOR_UNKNOWN_ERROR_REWITABLE, MessageBoxManager.MES_TITLE,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    isExceptionClose = true;
                    OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOPPED_FOR_UNKNOWN_ERROR_WRITE_ONCE, MessageBoxManager.MES_TITLE,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                // The disc watcher is restarted here, whereas the abort path stops it. Temp files
                // go before the abort handler closes the wizard.
                authoringServerManager.StartDiscWatcher();
                DeleteTempFile();
                this.OnBtnAbortClick(null, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Posts CallNotifyFileConvertFailed with the error code to the dispatcher without waiting
        /// for it.
        /// </summary>
        private void NotifyFileConvertFailed(fileConvertErrorCode errorCode)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                    new DlgtFileConvertFailed(CallNotifyFileConvertFailed),
                    errorCode);
        }

        /// <summary>
        /// Shows one warning per known conversion error code, with a generic conversion failure
        /// message for any other code.
        /// </summary>
        private void CallNotifyFileConvertFailed(fileConvertErrorCode errorCode)
        {
            try
            {
                switch (errorCode)
                {
                    case fileConvertErrorCode.FCEC_NOT_FIND_SOURCE_FILES:
                        this.Activate();
                        OnimushaUICommon.MessageBox.Show(MessageBoxManager.EXP_MES_SOURCE_FILE_NOT_FOUND_S, MessageBoxManager.MES_TITLE,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;
                    case fileConvertErrorCode.AVCHD_DEVICE_NOT_FOUND:
                        this.Activate();
                        OnimushaUICommon.MessageBox.Show(MessageBoxManager.EXP_MES_SPECIFIED_DRIVE_NOT_FOUND, MessageBoxManager.MES_TITLE,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;
                    case fileConvertErrorCode.AVCHD_DEVICE_SPACE_NOT_ENOUGH:
                        this.Activate();
                        OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_STOP_IMP_NOT_ENOUGH_SPACE, MessageBoxManager.MES_TITLE,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;
                    case fileConvertErrorCode.AVCHD_CREATE_TEMP_FAILED:
                        this.Activate();				
                        OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CANNOT_CREATE_TEMP_FOLDER, MessageBoxManager.MES_TITLE,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;
                    default:
                        this.Activate();
                        OnimushaUICommon.MessageBox.Show(MessageBoxManager.EXP_MES_FILE_CONVERSION_FAILED_S, MessageBoxManager.MES_TITLE,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;
                }
                // After the message, the close is marked exceptional and the abort handler runs
                // before DeleteTempFile. That is the reverse of the authoring failure path, which
                // deletes first.
                isExceptionClose = true;
                this.OnBtnAbortClick(null, null);
                DeleteTempFile();
            }
            catch
            {
            }
        }

        //This method is used to show the conversion progress page again with the given progress.
        public void NotiConvertAgain(uint ulProgress)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                    new DlgtNotifyConvertAgain(CallNotiConvertAgain),
                    ulProgress);
        }

        /// <summary>
        /// Rebuilds the file conversion page at STEP4 under PRO_BAR and restores the given current
        /// progress. For example, 40 gives the text with "40" and a bar at 40 of 100; WPF clamps
        /// any value above the Maximum of 100. The total bar only gets its range, so its value is
        /// the new page's default.
        /// </summary>
        private void CallNotiConvertAgain(uint ulProgress)
        {
            try
            {
                currentPage = AutoModeCurrentPage.PRO_BAR;
                progressStep = AutoModeProStep.STEP4;
                this.UpdateAutoModeProgressStep();
                fileConvertPage = new FileConvertPage();
                this.FrameConvert.Navigate(fileConvertPage);

                this.fileConvertPage.proFileConvert.Minimum = 0;
                this.fileConvertPage.proFileConvert.Maximum = 100;

                this.fileConvertPage.txtCurrentProp.Text = string.Format(StringLoaderManager.FILE_CONVERT_PROGRESS, ulProgress.ToString());
                this.fileConvertPage.proFileConvert.Value = ulProgress;
                this.fileConvertPage.proTotalFileConvert.Minimum = 0;
                this.fileConvertPage.proTotalFileConvert.Maximum = 100;			
            }
            catch
            {
            }
        }


        /// <summary>
        /// Posts CallGetDriverList to the dispatcher without waiting for it.
        /// </summary>
        private void GetDriverList()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                   new DlgtGetDriverList(CallGetDriverList));
        }

        /// <summary>
        /// Asks the authoring server for the drive list. For analog input it first runs the HDD
        /// size check.
        /// </summary>
        private void CallGetDriverList()
        {
            try
            {
                // The size check runs only for Analog input and not when isBurnDiscAgain is set.
                // isHddSizeChecked is set before the check, so a failing check is never repeated.
                // A failure returns without requesting any list.
                if (!isHddSizeChecked && 
                    !isBurnDiscAgain &&
                    inputType == ImportType.Analog )   
                {	
                    isHddSizeChecked = true;
                    isOKHddSizeCheck = HddSizeCheck();
                    if (!isOKHddSizeCheck)
                        return;
                }
                // BDJ uses GetDriverListEx, which matches the page methods that read BDJ drive
                // names through GetDirveDisplayName.
                if (selectedMediaType == ExportType.BDJ)
                    authoringServerManager.GetDriverListEx();
                else
                    authoringServerManager.GetDriverList();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Posts CallFileConvertCompletedStatus to the dispatcher without waiting for it.
        /// </summary>
        private void FileConvertCompletedNotify()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                    new DlgtFileConvertCompleted(CallFileConvertCompletedStatus));
            
        }

        /// <summary>
        /// Shows conversion at 100 percent, then waits about a second before the next page.
        /// </summary>
        private void CallFileConvertCompletedStatus()
        {
            try
            {
                // Once authoring has completed, a late completion notice is ignored and the page
                // is left untouched.
                if (isAuthoringCompleted)
                {
                    return;
                }
                // Both the text and the bar are forced to 100, whatever the last progress update
                // showed.
                fileConvertPage.txtCurrentProp.Text = string.Format(StringLoaderManager.FILE_CONVERT_PROGRESS, hundred.ToString());
                this.fileConvertPage.proFileConvert.Value = 100;

                //wait a while to change UI page, for UI's sake
                currentPage = AutoModeCurrentPage.PLS_WAIT;
                // A new System.Timers.Timer is created on each call with a 1000 ms interval. Its
                // Elapsed event fires on a thread-pool thread, and because AutoReset defaults to
                // true it would fire every second unless stopped.
                showFileConvertCompletedTimer = new System.Timers.Timer();
                showFileConvertCompletedTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnShowFileConvertCompleted);
                showFileConvertCompletedTimer.Interval = 1000;
                showFileConvertCompletedTimer.Start();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Stops the timer on its first tick so ShowFileConvertCompleted runs once per timer.
        /// </summary>
        private void OnShowFileConvertCompleted(object sender, EventArgs e)
        {
            showFileConvertCompletedTimer.Stop();
            ShowFileConvertCompleted();
        }

        /// <summary>
        /// Elapsed does not run on the UI thread, so the page change is posted back to the
        /// dispatcher as CallShowFileConvertCompleted.
        /// </summary>
        private void ShowFileConvertCompleted()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                    new DlgtShowFileConvertCompleted(CallShowFileConvertCompleted));
        }
    }
}
