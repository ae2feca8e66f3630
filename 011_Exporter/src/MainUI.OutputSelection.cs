/*
 * Reacts to a change in the output-type combo box by showing the export page for the chosen format
 * and recording that choice. The trimmed ItemType of the selected entry picks a switch case. Each
 * format case writes the output kind and its sub-type through RegisterEditor, builds its page once
 * and reuses it through Active() afterwards, navigates displayFrame to it and sets
 * m_OutPutSelectedIndex. Disc formats also steer the shared disc exporter wrapper through the
 * m_bInitializingBdj, m_bInitializingDvdVR and m_bInitializingBdav flags and
 * m_DiscWrapperInitialCompleted, while file and device formats call SimulateArrivingExporter; help
 * and header entries only move the selection to another index. After the switch, blank media get a
 * default capacity from the chosen format, and OnDropDownClosed runs when the drop-down is already
 * closed.
 */
using System;
using System.Resources;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ExporterWrapper;
using System.IO;
using System.Text;
using System.Windows.Controls;
using OnimushaUICommon;

namespace Exporter
{
	/// <summary>
	/// Interaction logic for MainUI.xaml
	/// </summary>
	public partial class MainUI : Window ,IMemoryStickMgrCallbackRef, IDeviceChangeNotifyRef, System.Windows.Forms.IWin32Window
	{
		/// <summary>
		/// The whole body sits in a try whose catch discards every exception, so a failure in any
		/// case ends the handler quietly and also skips the blank-media capacity loop and the
		/// OnDropDownClosed call that follow the switch.
		/// </summary>
		private void OnSelectChanged(object sender, EventArgs e)
		{
            // Recomputed on every selection change, so the DVD-VR and BD cases below act on a
            // fresh result; the stored flag is the negation of what CheckCtoDVersion returns.
            m_bCTDVRAvailable = !CheckCtoDVersion();

            // Stays true for real format choices and is cleared only by the three help entries,
            // which just redirect the selection; at the end it decides whether OnDropDownClosed is
            // called.
            bool isFlags = true;
            string selectText = "";
            try
            {
                // SelectedIndex is -1 when nothing is selected; then the switch and the capacity
                // loop are skipped, and only the drop-down check at the end runs.
                if (CboOutPutType.SelectedIndex != -1)
                {
                    // The burning progress window may not exist yet, because only the Click-to-DVD
                    // case creates it; when it does exist, its InitializeTimes counter is reset to
                    // zero on each new selection.
                    if (m_BurningWindow != null)
                    {
                        m_BurningWindow.InitializeTimes = 0;
                    }

                    //Clear EventHandler
                    ClearEventHandler();

                    // The combo index is used directly as an index into m_outPutItems, so both
                    // lists must stay in the same order. Trimming keeps surrounding spaces in
                    // ItemType from missing a case label. An index beyond m_outPutItems throws
                    // into the empty catch.
                    selectText = m_outPutItems[this.CboOutPutType.SelectedIndex].ItemType.Trim();
                    // PhotoListView is enabled for DVD-Video, BD-MV, BD-J, Click-to-DVD and the
                    // three device formats, and is disabled and deselected for DVD-VR, BD-AV,
                    // every file format and the default; the help and header entries leave it
                    // alone.
                    switch (selectText)
                    {
                        case "DVDVIDEO":
                            PhotoListView.IsEnabled = true;
                            
                            // SetControlEnable is called by every disc and device case, but by
                            // none of the file cases or the default.
                            SetControlEnable();
                            // Two settings are written: the top-level output kind under Common,
                            // then the disc sub-type under DiscType as the string form of its enum
                            // integer. Device cases do the same under DeviceType, while file cases
                            // write FILETYPE under File as a plain int.
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eDisc);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DiscType, DISCTYPE, ((int)(ExporterWrapper.TDiscType.eDVD_Video)).ToString());
                            // The page is built once and kept in its field; later selections call
                            // Active() on the same instance instead of constructing a new one, so
                            // the page keeps its state when the user switches away and back.
                            if (m_DiscExportVideoUI == null)
                            {
                                m_DiscExportVideoUI = new DiscExportVideoUI(this);
                            }
                            else
                            {
                                m_DiscExportVideoUI.Active();
                            }
                            displayFrame.Navigate(m_DiscExportVideoUI);
                            // The capacity loop after the switch reads this value to tell DVD
                            // formats from the others.
                            m_OutPutSelectedIndex = VIDEOEXPORTISSELECTED;

                            // DVD-Video has no initialising flag of its own. If any of the three
                            // format flags is set, all are cleared and the wrapper is initialised
                            // again; otherwise the first-time initialiser runs only while
                            // initialisation has not completed. For example, with initialisation
                            // completed and no flag set, no wrapper call happens at all.
                            if (!m_DiscWrapperInitialCompleted)
                            {
                                if (m_bInitializingBdj || m_bInitializingDvdVR || m_bInitializingBdav)
                                {
                                    //Exist BD-J Export running
                                    m_bInitializingBdj = false;
                                    //Exist DVD-VR Export running
                                    m_bInitializingDvdVR = false;
                                    //Exist BD-AV Export running
                                    m_bInitializingBdav = false;
                                    // Re-initialises the existing wrapper after the flags were
                                    // cleared, whether or not the earlier initialisation
                                    // completed.
                                    InitialDiscExporterWrapperAgain();
                                }
                                else
                                {
                                    InitialDiscExporterWrapper();
                                }
                            }
                            else
                            {
                                if (m_bInitializingBdj || m_bInitializingDvdVR || m_bInitializingBdav)
                                {
                                    //Exist BD-J Export running
                                    m_bInitializingBdj = false;
                                    //Exist DVD-VR Export running
                                    m_bInitializingDvdVR = false;
                                    //Exist BD-AV Export running
                                    m_bInitializingBdav = false;
                                    InitialDiscExporterWrapperAgain();
                                }
                            }
                            // The disc space checking window is created hidden, only once, and
                            // shared by DVD-Video, DVD-VR, BD-AV, BD-MV and BD-J; Click-to-DVD
                            // does not create it.
                            if (m_DiscSpaceCheckingWindow == null)
                            {
                                m_DiscSpaceCheckingWindow = new DiscSpaceCheckingUI(this);
                                m_DiscSpaceCheckingWindow.Visibility = Visibility.Hidden;
                            }
                            break;
                        case "DVDVR":
                            PhotoListView.IsEnabled = false;
                            // The selection is cleared as well as the list disabled, so no photo
                            // stays selected while the list cannot be used.
                            PhotoListView.SelectedIndex = -1;
                            
                            SetControlEnable();
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eDisc);
                            // DVD-VR is stored as eDVD_VR under DiscType, beside the same eDisc
                            // output kind as every other disc case.
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DiscType, DISCTYPE, ((int)(ExporterWrapper.TDiscType.eDVD_VR)).ToString());
                            if (m_DiscExportVRUI == null)
                            {
                                m_DiscExportVRUI = new DiscExportVRUI(this);
                            }
                            else
                            {
                                m_DiscExportVRUI.Active();
                            }
                            displayFrame.Navigate(m_DiscExportVRUI);
                            m_OutPutSelectedIndex = VREXPORTISSELECTED;

                            // DVD-VR wants only m_bInitializingDvdVR set. Before initialisation
                            // completes, an already set DVD-VR flag makes the first-time
                            // initialiser run again; otherwise the flags switch to DVD-VR, and a
                            // missing wrapper is created fresh while an existing one is
                            // re-initialised.
                            if (!m_DiscWrapperInitialCompleted)
                            {
                                if (m_bInitializingDvdVR)
                                {
                                    InitialDiscExporterWrapper();
                                }
                                else
                                {
                                    //Exist BD-J Export running
                                    m_bInitializingBdj = false;
                                    //Exist BD-AV Export running
                                    m_bInitializingBdav = false;
                                    //Exist DVD-VR Export running
                                    m_bInitializingDvdVR = true;
                                    // Choosing the initialiser by whether the wrapper object
                                    // exists: a null wrapper gets the first-time path, an existing
                                    // one the re-initialising path.
                                    if (m_DiscExporterWrapper == null)
                                    {
                                        InitialDiscExporterWrapper();
                                    }
                                    else
                                    {
                                        InitialDiscExporterWrapperAgain();
                                    }
                                }
                            }
                            else
                            {
                                // After initialisation has completed, the wrapper is
                                // re-initialised only when DVD-VR was not already the flagged
                                // format; choosing DVD-VR twice in a row does nothing to the
                                // wrapper.
                                if (!m_bInitializingDvdVR)
                                {
                                    //Exist BD-J Export running
                                    m_bInitializingBdj = false;
                                    //Exist BD-AV Export running
                                    m_bInitializingBdav = false;
                                    //Exist DVD-VR Export running
                                    m_bInitializingDvdVR = true;
                                    InitialDiscExporterWrapperAgain();
                                }
                            }
                            if (m_DiscSpaceCheckingWindow == null)
                            {
                                m_DiscSpaceCheckingWindow = new DiscSpaceCheckingUI(this);
                                m_DiscSpaceCheckingWindow.Visibility = Visibility.Hidden;
                            }
                            //Not available DVD-VR
                            if (!IsCTDVRAvailable)
                            {
                                OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_NOT_AVAILABLE_VR"), stringLoader.GetString("EXP_MES_NOT_AVAILABLE_VR_TITLE"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                            break;
                        // This case writes eBDAV as the disc type and follows the DVD-VR pattern
                        // with m_bInitializingBdav as its own flag. Unlike DVD-VR, the completed
                        // branch also checks for a missing wrapper.
                        case "BD":
                            PhotoListView.IsEnabled = false;
                            PhotoListView.SelectedIndex = -1;
                            
                            SetControlEnable();
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eDisc);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DiscType, DISCTYPE, ((int)(ExporterWrapper.TDiscType.eBDAV)).ToString());
                            if (m_DiscExportBDAVUI == null)
                            {
                                m_DiscExportBDAVUI = new DiscExportBDAVUI(this);
                            }
                            else
                            {
                                m_DiscExportBDAVUI.Active();
                            }
                            displayFrame.Navigate(m_DiscExportBDAVUI);
                            m_OutPutSelectedIndex = BDAVEXPORTISSELECTED;

                            // Trace: coming from a completed DVD-VR setup, the DVD-VR flag is true
                            // and the BD-AV flag is false, so the flags switch to BD-AV and the
                            // existing wrapper is re-initialised. Picking BD-AV again finds its
                            // flag already set and re-runs nothing.
                            if (!m_DiscWrapperInitialCompleted)
                            {
                                if (m_bInitializingBdav)
                                {
                                    InitialDiscExporterWrapper();
                                }
                                else
                                {
                                    //Exist BD-J Export running
                                    m_bInitializingBdj = false;
                                    //Exist DVD-VR Export running
                                    m_bInitializingDvdVR = false;
                                    //Exist BD-AV Export running
                                    m_bInitializingBdav = true;
                                    if (m_DiscExporterWrapper == null)
                                    {
                                        InitialDiscExporterWrapper();
                                    }
                                    else
                                    {
                                        InitialDiscExporterWrapperAgain();
                                    }
                                }
                            }
                            else
                            {
                                if (!m_bInitializingBdav)
                                {
                                    //Exist BD-J Export running
                                    m_bInitializingBdj = false;
                                    //Exist DVD-VR Export running
                                    m_bInitializingDvdVR = false;
                                    //Exist BD-AV Export running
                                    m_bInitializingBdav = true;
                                    // Even after initialisation completed the wrapper may be null,
                                    // because a page can be chosen before one is built; then the
                                    // first-time initialiser runs instead.
                                    if (m_DiscExporterWrapper == null)
                                    {
                                        InitialDiscExporterWrapper();
                                    }
                                    else
                                    {
                                        InitialDiscExporterWrapperAgain();
                                    }
                                }
                            }
                            if (m_DiscSpaceCheckingWindow == null)
                            {
                                m_DiscSpaceCheckingWindow = new DiscSpaceCheckingUI(this);
                                m_DiscSpaceCheckingWindow.Visibility = Visibility.Hidden;
                            }
                            //Not available CtoDVR
                            if (!IsCTDVRAvailable)
                            {
                                OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_NOT_AVAILABLE_VR"), stringLoader.GetString("EXP_MES_NOT_AVAILABLE_VR_TITLE"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                            break;
                        // BD-MV, like DVD-Video, has no flag of its own. It clears any flag a
                        // previous BD-J, DVD-VR or BD-AV choice left set, and the wrapper is
                        // handled exactly as in the DVD-Video case.
                        case "BDMV":
                            PhotoListView.IsEnabled = true;
                            
                            SetControlEnable();
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eDisc);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DiscType, DISCTYPE, ((int)(ExporterWrapper.TDiscType.eBDMV)).ToString());
                            if (m_DiscExportBDMVUI == null)
                            {
                                m_DiscExportBDMVUI = new DiscExportBDMVUI(this);
                            }
                            else
                            {
                                m_DiscExportBDMVUI.Active();
                            }
                            displayFrame.Navigate(m_DiscExportBDMVUI);
                            m_OutPutSelectedIndex = BDMVEXPORTISSELECTED;

                            if (!m_DiscWrapperInitialCompleted)
                            {
                                // A leftover format flag means the wrapper was last set up for
                                // another format, so it is set up again with every flag cleared.
                                if (m_bInitializingBdj || m_bInitializingDvdVR || m_bInitializingBdav)
                                {
                                    //Exist BD-J Export running
                                    m_bInitializingBdj = false;
                                    //Exist DVD-VR Export running
                                    m_bInitializingDvdVR = false;
                                    //Exist BD-AV Export running
                                    m_bInitializingBdav = false;
                                    InitialDiscExporterWrapperAgain();
                                }
                                else
                                {
                                    InitialDiscExporterWrapper();
                                }
                            }
                            else
                            {
                                if (m_bInitializingBdj || m_bInitializingDvdVR || m_bInitializingBdav)
                                {
                                    //Exist BD-J Export running
                                    m_bInitializingBdj = false;
                                    //Exist DVD-VR Export running
                                    m_bInitializingDvdVR = false;
                                    //Exist BD-AV Export running
                                    m_bInitializingBdav = false;
                                    InitialDiscExporterWrapperAgain();
                                }
                            }
                            if (m_DiscSpaceCheckingWindow == null)
                            {
                                m_DiscSpaceCheckingWindow = new DiscSpaceCheckingUI(this);
                                m_DiscSpaceCheckingWindow.Visibility = Visibility.Hidden;
                            }
                            break;
                        // BD-J follows the DVD-VR and BD-AV pattern with m_bInitializingBdj as the
                        // only flag left set.
                        case "BDJAVA":
                            PhotoListView.IsEnabled = true;
                            
                            SetControlEnable();
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eDisc);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DiscType, DISCTYPE, ((int)(ExporterWrapper.TDiscType.eBD_J)).ToString());
                            if (m_DiscExportBDJUI == null)
                            {
                                m_DiscExportBDJUI = new DiscExportBDJUI(this);
                            }
                            else
                            {
                                m_DiscExportBDJUI.Active();
                            }
                            displayFrame.Navigate(m_DiscExportBDJUI);
                            m_OutPutSelectedIndex = BDJEXPORTISSELECTED;

                            // Trace: with initialisation incomplete and the BD-J flag already set,
                            // only the first-time initialiser runs; with the flag clear, BD-J
                            // becomes the flagged format and the wrapper is created or
                            // re-initialised depending on whether it exists.
                            if (!m_DiscWrapperInitialCompleted)
                            {
                                if (m_bInitializingBdj)
                                {
                                    InitialDiscExporterWrapper();
                                }
                                else
                                {
                                    //Exist BD-J Export running
                                    m_bInitializingBdj = true;
                                    //Exist BD-AV Export running
                                    m_bInitializingBdav = false;
                                    //Exist DVD-VR Export running
                                    m_bInitializingDvdVR = false;
                                    if (m_DiscExporterWrapper == null)
                                    {
                                        InitialDiscExporterWrapper();
                                    }
                                    else
                                    {
                                        InitialDiscExporterWrapperAgain();
                                    }
                                }
                            }
                            else
                            {
                                // After initialisation completed, the work happens only when
                                // switching to BD-J from another flagged or unflagged format.
                                if (!m_bInitializingBdj)
                                {
                                    //Exist BD-J Export running
                                    m_bInitializingBdj = true;
                                    m_bInitializingDvdVR = false;
                                    m_bInitializingBdav = false;
                                    if (m_DiscExporterWrapper == null)
                                    {
                                        InitialDiscExporterWrapper();
                                    }
                                    else
                                    {
                                        InitialDiscExporterWrapperAgain();
                                    }
                                }
                            }
                            if (m_DiscSpaceCheckingWindow == null)
                            {
                                m_DiscSpaceCheckingWindow = new DiscSpaceCheckingUI(this);
                                m_DiscSpaceCheckingWindow.Visibility = Visibility.Hidden;
                            }
                            break;
                        // Click-to-DVD does not go through InitialDiscExporterWrapper. When no
                        // wrapper exists it builds one directly around the burning window, and it
                        // touches none of the format flags.
                        case "CLICKTODVD":
                            PhotoListView.IsEnabled = true;
                            
                            SetControlEnable();
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eDisc);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DiscType, DISCTYPE, ((int)(ExporterWrapper.TDiscType.eClickToDVD)).ToString());
                            
                            //Click TO DVD
                            if (m_DiscExporterWrapper == null)
                            {
                                // The burning progress window is created hidden and kept in a
                                // field, so later disc work reuses it.
                                if (m_BurningWindow == null)
                                {
                                    m_BurningWindow = new DiscBurningProgressUI(this);
                                    m_BurningWindow.Visibility = Visibility.Hidden;
                                }
                                // The burning window is passed as both constructor arguments, and
                                // the next line gives the window a reference back to the wrapper,
                                // so the two hold each other.
                                m_DiscExporterWrapper = new CIDiscExporterWrapper(m_BurningWindow, m_BurningWindow);

                                m_BurningWindow.DiscExporterWrapper = m_DiscExporterWrapper;
                                // The engine is not loaded here: a disc page chosen later loads and
                                // initialises it from the start, as after a failed load.
                                m_InitialFailedPosition = 1;
                            }

                            if (m_DiscExportClickToDVDUI == null)
                            {
                                m_DiscExportClickToDVDUI = new DiscExportClickToDVDUI(this);
                            }
                            else
                            {
                                m_DiscExportClickToDVDUI.Active();
                            }
                            displayFrame.Navigate(m_DiscExportClickToDVDUI);

                            m_OutPutSelectedIndex = ClickTODVDUIEXPORTISSELECTED;
                            break;
                        // PSP is a device output; its page type is also used for Mylo, each kept
                        // in a separate field.
                        case "PSP":
                            PhotoListView.IsEnabled = true;
                            
                            SetControlEnable();
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eDevice);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DeviceType, DEVICETYPE, ((int)(ExporterWrapper.TDeviceType.ePSP)).ToString());
                            if (m_MsExportUIPSP == null)
                            {
                                m_MsExportUIPSP = new PSPExportUI(this);
                            }
                            else
                            {
                                m_MsExportUIPSP.Active();
                            }
                            displayFrame.Navigate(m_MsExportUIPSP);
                            // PSP uses the literal 9, while the file formats use 0 to 8.
                            m_OutPutSelectedIndex = 9;

                            // Receives the combo index rather than m_OutPutSelectedIndex; the
                            // file, PSP, memory stick and Mylo cases call it right after
                            // navigating.
                            SimulateArrivingExporter(CboOutPutType.SelectedIndex);
                            break;
                        case "MEMORYSTICK":
                            PhotoListView.IsEnabled = true;
                            
                            SetControlEnable();
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eDevice);
                            // The memory stick device type goes under DeviceType as a string, just
                            // as PSP and Mylo do.
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DeviceType, DEVICETYPE, ((int)(ExporterWrapper.TDeviceType.eMemoryStick)).ToString());
                            //when m_MsExportUIMSD is first instance, must SimulateArrivingExporter after execute code "displayFrame.Navigate(m_MsExportUIMSD);"
                            if (m_MsExportUIMSD == null)
                            {
                                m_MsExportUIMSD = new MSExportUI(this);
                            }
                            else
                            {
                                m_MsExportUIMSD.Active();
                            }
                            displayFrame.Navigate(m_MsExportUIMSD);
                            m_OutPutSelectedIndex = MSDEXPORTISSELECTED;
                            // The memory stick page must be shown before the simulated arrival
                            // runs.
                            SimulateArrivingExporter(CboOutPutType.SelectedIndex);
                            break;
                        // Mylo reuses the PSPExportUI class in its own field. SetMylo is called on
                        // every selection, for a new page and a reused one alike, and always
                        // before navigating.
                        case "MYLO":
                            PhotoListView.IsEnabled = true;
                           
                            SetControlEnable();
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eDevice);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DeviceType, DEVICETYPE, ((int)(ExporterWrapper.TDeviceType.eMylo)).ToString());
                            //Mylo
                            if (m_MsExportUIMYLO == null)
                            {
                                m_MsExportUIMYLO = new PSPExportUI(this);
                            }
                            else
                            {
                                m_MsExportUIMYLO.Active();
                            }
                            m_MsExportUIMYLO.SetMylo();
                            displayFrame.Navigate(m_MsExportUIMYLO);
                            m_OutPutSelectedIndex = MYLOEXPORTISSELECTED;

                            SimulateArrivingExporter(CboOutPutType.SelectedIndex);
                            break;
                        // Each file format keeps its own FileExportUI instance, so settings made
                        // for one format do not show up in another; the indices 0 to 7 follow the
                        // order MPEG-1, MPEG-2, MPEG-4, DV-AVI, MicroMV, HDV, AVCHD and DVGATE.
                        case "MPEG1":
                            PhotoListView.IsEnabled = false;
                            PhotoListView.SelectedIndex = -1;

                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eFile);
                            // The file type is written as an int without ToString, unlike the disc
                            // and device sub-types.
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, FILETYPE, (int)ExporterWrapper.TFileType.eMPEG_1SystemStream_VCD_SVCD);
                            if (m_FileExportUIMPEG1 == null)
                            {
                                m_FileExportUIMPEG1 = new FileExportUI(this);
                            }
                            else
                            {
                                m_FileExportUIMPEG1.Active();
                            }
                            displayFrame.Navigate(m_FileExportUIMPEG1);
                            m_OutPutSelectedIndex = 0;

                            SimulateArrivingExporter(CboOutPutType.SelectedIndex);
                            break;
                        // MPEG-2 maps to the transport stream file type, the same type the default
                        // case writes, but it has its own page and index 1.
                        case "MPEG2":
                            PhotoListView.IsEnabled = false;
                            PhotoListView.SelectedIndex = -1;

                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eFile);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, FILETYPE, (int)ExporterWrapper.TFileType.eMPEG_2TransportStream);
                            if (m_FileExportUIMPEG2 == null)
                            {
                                m_FileExportUIMPEG2 = new FileExportUI(this);
                            }
                            else
                            {
                                m_FileExportUIMPEG2.Active();
                            }
                            displayFrame.Navigate(m_FileExportUIMPEG2);
                            m_OutPutSelectedIndex = 1;

                            SimulateArrivingExporter(CboOutPutType.SelectedIndex);
                            break;
                         // MPEG-4 gets its own FileExportUI in m_FileExportUIMPEG4 and stores
                         // index 2.
                         case "MPEG4":
                            PhotoListView.IsEnabled = false;
                            PhotoListView.SelectedIndex = -1;

                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eFile);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, FILETYPE, (int)ExporterWrapper.TFileType.eMPEG_4);
                            if (m_FileExportUIMPEG4 == null)
                            {
                                m_FileExportUIMPEG4 = new FileExportUI(this);
                            }
                            else
                            {
                                m_FileExportUIMPEG4.Active();
                            }
                            displayFrame.Navigate(m_FileExportUIMPEG4);
                            m_OutPutSelectedIndex = 2;

                            SimulateArrivingExporter(CboOutPutType.SelectedIndex);
                            break;
                         // DV-AVI stores eDV_AVI and index 3.
                         case "DVAVI":
                            PhotoListView.IsEnabled = false;
                            PhotoListView.SelectedIndex = -1;

                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eFile);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, FILETYPE, (int)ExporterWrapper.TFileType.eDV_AVI);
                            if (m_FileExportUIDVAVI == null)
                            {
                                m_FileExportUIDVAVI = new FileExportUI(this);
                            }
                            else
                            {
                                m_FileExportUIDVAVI.Active();
                            }
                            displayFrame.Navigate(m_FileExportUIDVAVI);
                            m_OutPutSelectedIndex = 3;

                            SimulateArrivingExporter(CboOutPutType.SelectedIndex);
                            break;
                         // MicroMV stores eMICROMV and index 4.
                         case "MICROMV":
                            PhotoListView.IsEnabled = false;
                            PhotoListView.SelectedIndex = -1;

                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eFile);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, FILETYPE, (int)ExporterWrapper.TFileType.eMICROMV);
                            if (m_FileExportUIMICROMV == null)
                            {
                                m_FileExportUIMICROMV = new FileExportUI(this);
                            }
                            else
                            {
                                m_FileExportUIMICROMV.Active();
                            }
                            displayFrame.Navigate(m_FileExportUIMICROMV);
                            m_OutPutSelectedIndex = 4;

                            SimulateArrivingExporter(CboOutPutType.SelectedIndex);
                            break;
                         // HDV stores eHDV and index 5.
                         case "HDV":
                            PhotoListView.IsEnabled = false;
                            PhotoListView.SelectedIndex = -1;

                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eFile);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, FILETYPE, (int)ExporterWrapper.TFileType.eHDV);
                            if (m_FileExportUIHDV == null)
                            {
                                m_FileExportUIHDV = new FileExportUI(this);
                            }
                            else
                            {
                                m_FileExportUIHDV.Active();
                            }
                            displayFrame.Navigate(m_FileExportUIHDV);
                            m_OutPutSelectedIndex = 5;

                            SimulateArrivingExporter(CboOutPutType.SelectedIndex);
                            break;
                         // AVCHD stores eAVCHD and index 6.
                         case "AVCHD":
                            PhotoListView.IsEnabled = false;
                            PhotoListView.SelectedIndex = -1;

                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eFile);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, FILETYPE, (int)ExporterWrapper.TFileType.eAVCHD);
                            if (m_FileExportUIAVCHD == null)
                            {
                                m_FileExportUIAVCHD = new FileExportUI(this);
                            }
                            else
                            {
                                m_FileExportUIAVCHD.Active();
                            }
                            displayFrame.Navigate(m_FileExportUIAVCHD);
                            m_OutPutSelectedIndex = 6;

                            SimulateArrivingExporter(CboOutPutType.SelectedIndex);
                            break;
                         // DVGATE is the only file case whose page is a FileExportDVdatePlusUI,
                         // and it writes the eMPEG_4_DV_SP file type with index 7.
                         case "DVGATE":
                            PhotoListView.IsEnabled = false;
                            PhotoListView.SelectedIndex = -1;

                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eFile);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, FILETYPE, (int)ExporterWrapper.TFileType.eMPEG_4_DV_SP);
                            if (m_FileExportUIDVGATE == null)
                            {
                                m_FileExportUIDVGATE = new FileExportDVdatePlusUI(this);
                            }
                            else
                            {
                                m_FileExportUIDVGATE.Active();
                            }
                            displayFrame.Navigate(m_FileExportUIDVGATE);
                            m_OutPutSelectedIndex = 7;

                            SimulateArrivingExporter(CboOutPutType.SelectedIndex);
                            break;
                        //Click To DVD
                        case "DiscHelp":
                            isFlags = false;
                            this.CboOutPutType.SelectedIndex = 1;
                            break;
                        //Output File
                        case "FileHelp":
                            isFlags = false;
                            this.CboOutPutType.SelectedIndex = 1;
                            break;
                        //Device
                        case "DeviceHelp":
                            isFlags = false;
                            this.CboOutPutType.SelectedIndex = 0;
                            break;
                       
                        // Where the selection lands depends on which key is held now. Down or
                        // Right moves from index i to i + 1; Up or Left moves to i - 1, or to 1
                        // when i is 0; Home at index 0 moves to 1. With no such key held, as on a
                        // mouse click, the selection stays here and isFlags remains true.
                        case "Header":
                            if (Keyboard.IsKeyDown(Key.Down) || Keyboard.IsKeyDown(Key.Right))
                            {
                                CboOutPutType.SelectedIndex = (CboOutPutType.SelectedIndex + 1);
                            }
                            else if (Keyboard.IsKeyDown(Key.Up) || Keyboard.IsKeyDown(Key.Left))
                            {
                                if (this.CboOutPutType.SelectedIndex != 0)
                                {
                                    this.CboOutPutType.SelectedIndex = (CboOutPutType.SelectedIndex - 1);
                                }
                                else
                                {
                                    // At index 0 there is no earlier entry, so Up or Left moves
                                    // forward to index 1 instead.
                                    this.CboOutPutType.SelectedIndex = 1;
                                }
                            }
                            else if (Keyboard.IsKeyDown(Key.Home))
                            {
                                if (CboOutPutType.SelectedIndex == 0)
                                {
                                    CboOutPutType.SelectedIndex = 1;
                                }
                            }
                            break;
                        // Any ItemType that matches no case falls back to an MPEG-2 transport
                        // stream file export, with a separate page m_FileExportUIMPEG2Default and
                        // index 8.
                        default:
                            PhotoListView.IsEnabled = false;
                            PhotoListView.SelectedIndex = -1;

                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, (int)ExporterWrapper.OutputType.eFile);
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, FILETYPE, (int)ExporterWrapper.TFileType.eMPEG_2TransportStream);
                            if (m_FileExportUIMPEG2Default == null)
                            {
                                m_FileExportUIMPEG2Default = new FileExportUI(this);
                            }
                            else
                            {
                                m_FileExportUIMPEG2Default.Active();
                            }
                            displayFrame.Navigate(m_FileExportUIMPEG2Default);
                            m_OutPutSelectedIndex = 8;

                            SimulateArrivingExporter(CboOutPutType.SelectedIndex);
                            break;
                    }

                    // A blank disc in any drive gets its default capacity set from the
                    // format just chosen. DVD-Video and DVD-VR use SIZE_OF_NOMEDIA; every other
                    // selection, BD formats and non-disc ones alike, uses SIZE_OF_NOMEDIA_BD. This
                    // runs after the switch because the switch sets m_OutPutSelectedIndex.
                    for (int mediaStatusIndex = 0; mediaStatusIndex < m_MediaStatusArryList.Count; mediaStatusIndex++)
                    {
                        // Each entry of m_MediaStatusArryList is cast to DiscDriverInfo, and only
                        // entries whose NewMediaStatus is MS_BLANK have their capacity replaced;
                        // media with any other status keep their value.
                        DiscDriverInfo discDriverInfo = (DiscDriverInfo)m_MediaStatusArryList[mediaStatusIndex];
                        if (discDriverInfo.NewMediaStatus == ExporterWrapper.MediaStatus.MS_BLANK)
                        {
                            //DVD Blank
                            if ((m_OutPutSelectedIndex == VIDEOEXPORTISSELECTED)
                                || (m_OutPutSelectedIndex == VREXPORTISSELECTED))
                            {
                                //DVD-VIDEO(VR),6.8 => 4.7 GB
                                ((DiscDriverInfo)m_MediaStatusArryList[mediaStatusIndex]).MediaMaxCapacity = SIZE_OF_NOMEDIA;
                            }
                            else
                            {
                                //BDMV,BDAV,BD-J,25GB => 24.2GB,
                                ((DiscDriverInfo)m_MediaStatusArryList[mediaStatusIndex]).MediaMaxCapacity = SIZE_OF_NOMEDIA_BD;
                            }
                        }
                    }
                }
                // OnDropDownClosed runs only when the drop-down is already closed and a real
                // format was chosen. It is called with null sender and arguments, and it also runs
                // when SelectedIndex was -1.
                if (!CboOutPutType.IsDropDownOpen)
                {
                    if (isFlags)
                    {
                        OnDropDownClosed(null, null);
                    }
                }
            }
            catch
            {
                #region blt98657 ignore exception
                #endregion
            }
		}
	}
}
