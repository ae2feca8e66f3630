/*
 * Holds the state and event plumbing of the exporter's main window and handles its first-time
 * setup and output-type menus. GetMainUI creates a single MainUI. Its constructor builds the
 * layout, registry state and the five disc-export sub-UIs, each given this window. On_Loaded then
 * starts the authoring-server background thread, restores the saved window and output settings,
 * and starts device notifications. Disc, file and device output are chosen through On_Click and
 * OnDropDownClosed, which switch m_outPutType and enable or disable menu entries. The custom
 * events let the sub-UIs and other listeners react to selection, aspect-ratio, material,
 * button-state and drive changes.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using ExporterWrapper;
using System.Collections;
using System.Threading;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Resources;
using Microsoft.VisualBasic.FileIO;
using OnimushaUICommon;
using System.Windows.Interop;
using Exporter.MainUIUitility;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Exporter.Properties;
using Exporter.MainUICollection;

namespace Exporter
{
    /// <summary>
    /// UI Class
    /// </summary>
    public partial class MainUI : System.Windows.Window,IMemoryStickMgrCallbackRef,IDeviceChangeNotifyRef, System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// Memory-stick manager wrapper. On_Loaded attaches this window as its device-notify target
        /// and then starts listening, so drive callbacks such as OnNotifyDriveStatus arrive only
        /// after the window has loaded.
        /// </summary>
        private CMemoryStickMgrWrapper m_cMemoryStickMgrWrapper = new CMemoryStickMgrWrapper();

        //xml doc for reading the data
        private XmlDocument m_ExporterDoc = new XmlDocument();
        string m_ProjectFilePath = string.Empty;

        /// <summary>
        /// Cleared by the first OnContentRendered call, so the explicit-size reset there runs only
        /// once per window.
        /// </summary>
        private bool neverRendered = true;

        /// <summary>
        /// Items behind the output-type combo box. OnDropDownClosed sets Marked on the item at
        /// CboOutPutType.SelectedIndex and clears it on every other item.
        /// </summary>
        ObservableCollection<OutPutItem> m_outPutItems = new ObservableCollection<OutPutItem>();
        private JALNOTIAVideoCollection m_videoCollection = new JALNOTIAVideoCollection();
        private JALNOTIAImageCollection m_imageCollection = new JALNOTIAImageCollection();

        /// <summary>
        /// Output category as a string: On_Click sets "0" for disc, "1" for file and "2" for
        /// device, and On_Loaded forces "1" when no disc authoring tool is found.
        /// </summary>
        private string m_outPutType = "0";

        private bool m_isShowPSP = true;
        private bool m_isShowMYLO = true;
        /// <summary>
        /// Index of the chosen output; -1 means none. OmitDiscEvent and OnTimer compare it with the
        /// *EXPORTISSELECTED constants.
        /// </summary>
        private int m_OutPutSelectedIndex = - 1;

        //素材集may be changed
        private bool m_isCanAddMaterial = true;

        /// <summary>
        /// Native window handle. It stays IntPtr.Zero until On_Loaded reads it through
        /// WindowInteropHelper.
        /// </summary>
        private IntPtr myHandle = IntPtr.Zero;

        string m_openMaterialPath = string.Empty;
        string m_openProjectPath = string.Empty;
        bool m_iscanclosed = true;
        bool m_iscanAddedFile = true;
        /// <summary>
        /// Like m_needUpdateDrive and m_driver, this drive field starts at -128, the smallest sbyte
        /// value.
        /// </summary>
        sbyte m_currentDrive = -128;
        private bool m_bCanEstimateForBdj = true;
        private PhotoSort m_iSort = PhotoSort.Nochange;

        //update disc information when insert a disc
        sbyte m_needUpdateDrive = -128;
        private CMaterialAccessorWrapper m_MaterialAccessor = new CMaterialAccessorWrapper();

        //disk list
        private ArrayList m_DiscDriverList = new ArrayList();
        // 为了确保线程安全
        private EventWaitHandle DiskEventHandle = new EventWaitHandle(true, EventResetMode.AutoReset);

        //Drive when Authoring start
        sbyte m_driver = -128;

        ArrayList m_MediaStatusArryList = new ArrayList();
        MediaStatus newMediaStatus = MediaStatus.MS_UNFORMATTED;

        /// <summary>
        /// Each authoring-server result field below starts as ResultDriveNotChange until a call
        /// stores a real result.
        /// </summary>
        AuthoringServerResult m_getMediaStatusResult = AuthoringServerResult.ResultDriveNotChange;

        //updateMediaInforAsync method 
        MediaStatus m_newMediaStatus = MediaStatus.MS_UNFORMATTED;
        AuthoringServerResult m_getMediaTypeResult = AuthoringServerResult.ResultDriveNotChange;
        MediaType m_newMediaType = MediaType.kMediaType_4;
        AuthoringServerResult m_selectDriveResult = AuthoringServerResult.ResultDriveNotChange;
        AuthoringServerResult m_getCurrentDriveResult = AuthoringServerResult.ResultDriveNotChange;
        AuthoringServerResult m_getMediaMaxCapacityResult = AuthoringServerResult.ResultDriveNotChange;
        AuthoringServerResult m_getMediaUsedSpaceResult = AuthoringServerResult.ResultDriveNotChange;
        /// <summary>
        /// Stays -1 until an erase result is stored.
        /// </summary>
        int m_eraseMediaResult = -1;

        // 为了确保线程安全
        private EventWaitHandle m_updateMediaInforAsyncEvent = new EventWaitHandle(false, EventResetMode.ManualReset);

        /// <summary>
        /// Manual-reset and unsignaled, so once Set it stays signaled and releases every waiter
        /// until it is Reset.
        /// </summary>
        private EventWaitHandle operateAsExitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        /// <summary>
        /// Auto-reset and initially signaled, so it lets one waiter through and then blocks the
        /// rest until it is Set again.
        /// </summary>
        private EventWaitHandle operateAsWorkingHandle = new EventWaitHandle(true, EventResetMode.AutoReset);
        /// <summary>
        /// Manual-reset and initially signaled, so waiters pass until someone calls Reset.
        /// </summary>
        private EventWaitHandle operateAsCompleteHandle = new EventWaitHandle(true, EventResetMode.ManualReset);

        private ArrayList eventList = new ArrayList();
        /// <summary>
        /// Auto-reset and initially signaled: the first wait succeeds at once and later waits block
        /// until Set is called.
        /// </summary>
        private EventWaitHandle asOpEvent = new EventWaitHandle(true, EventResetMode.AutoReset);

        private XmlDocument xmlTemujin = new XmlDocument();
        private string m_installPath = string.Empty;

        /// <summary>
        /// Shared MediaFileManager instance taken from GetInstance, not a new object per window.
        /// </summary>
        private MediaFileManager filemanager = MediaFileManager.GetInstance();

        private readonly double coefficientForPlentyCM = 1.1;

        object lockObject = new object();
        private readonly string VCEXPORTERLANCH = "VCELAUNCH";

        private ArrayList m_ThreadArrayList = new ArrayList();

        /// <summary>
        /// True only when the selected output is BDJ, VR or BDAV and the backing flag is set. For
        /// any other selection it reads false, whatever the flag holds.
        /// </summary>
        public bool OmitDiscEvent
        {
            get
            {
                return (m_OutPutSelectedIndex == BDJEXPORTISSELECTED ||
                        m_OutPutSelectedIndex == VREXPORTISSELECTED ||
                        m_OutPutSelectedIndex == BDAVEXPORTISSELECTED) && m_bOmitDiscEvent;
            }
            // Stores the value only for the BDJ, VR or BDAV selection. Any other selection resets
            // the flag to false, so a stale true cannot come back when the user switches back to
            // one of those outputs.
            set
            {
                if (m_OutPutSelectedIndex == BDJEXPORTISSELECTED ||
                    m_OutPutSelectedIndex == VREXPORTISSELECTED ||
                    m_OutPutSelectedIndex == BDAVEXPORTISSELECTED)
                {
                    m_bOmitDiscEvent = value;
                    return;
                }
                m_bOmitDiscEvent = false;
            }
        }

        public bool CanSetStart
        {
            get { return m_bCanSetStart; }
            set { m_bCanSetStart = value; }
        }

        public bool MediaFileConverted
        {
            get { return m_bMediaFileConverted; }
            set { m_bMediaFileConverted = value; }
        }

        #region "AutoAddForBD"
        #region "public event definition"
        //for DiscExportBDMVUI Class
        public event ExporterEventHandler exporter
        {
            // The Synchronized attribute locks the instance around add and remove, so concurrent
            // subscriptions cannot lose a handler during the delegate combine.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_exporterEventHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_exporterEventHandler -= value; }
        }
        /// <summary>
        /// Copying the delegate into a local before the null check means a handler removed on
        /// another thread between the check and the call cannot cause a null call.
        /// </summary>
        protected virtual void onSelectChange(ExporterEventArgs e)
        {
            ExporterEventHandler handler = m_exporterEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Wraps a selection index in ExporterEventArgs and raises the exporter event. The string
        /// overload below does the same with a type name.
        /// </summary>
        private void SimulateArrivingExporter(int selectIndex)
        {
            ExporterEventArgs e = new ExporterEventArgs(selectIndex);
            onSelectChange(e);
        }

        private void SimulateArrivingExporter(string type)
        {
            ExporterEventArgs e = new ExporterEventArgs(type);
            onSelectChange(e);
        }


        #endregion

        
        #region "public event definition"

        //for DiscExportBDAVUI Class
        public event AspectRatioChangeEventHandler AspectRatioChangeEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_aspectRatioChangeHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_aspectRatioChangeHandler -= value; }
        }

        protected virtual void OnAspectRatioChange(AspectRatioChangeEventArgs e)
        {
            AspectRatioChangeEventHandler handler = m_aspectRatioChangeHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Wraps the new aspect-ratio value and raises AspectRatioChangeEvent to every subscriber,
        /// such as the BDAV disc UI.
        /// </summary>
        private void ChangeAspectRatio(int AspectRatio)
        {
            AspectRatioChangeEventArgs e = new AspectRatioChangeEventArgs(AspectRatio);
            OnAspectRatioChange(e);
        }

        /// <summary>
        /// chang output type
        /// </summary>
        /// <returns>
        /// NTSC==true 
        /// PAL == false
        /// </returns>
        public static bool IsOutputNTSC()
        {
            // Reads the stored VideoMode value from the exporter's common registry section.
            string videoType = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");
            try
            {
                // A null or empty value skips the block and returns false, meaning PAL. A value
                // that int.Parse rejects, such as "abc", is caught and returns true, meaning NTSC.
                // A numeric value returns true only if it casts to VideoType_NTSC.
                if (videoType != "" && !String.IsNullOrEmpty(videoType))
                {
                    int type = int.Parse(videoType);
                    return (VideoType)type == VideoType.VideoType_NTSC;
                }
            }
            catch
            {
                return true;
            }
            return false;
        }
        #endregion
                
        #region "public event definition"

        //define receive material delegate
        public event ExproterMaterialHandler exporterMaterial
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_exporterMaterialHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_exporterMaterialHandler -= value; }
        }

        protected virtual void onMaterialChange(ExporterMatrialEventArgs e)
        {
            ExproterMaterialHandler handler = m_exporterMaterialHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// The args start with m_isCanAdd true, and handlers may change it. The value left after
        /// all handlers run is stored, so with no subscribers adding material stays allowed.
        /// </summary>
        private void SimulateArrivingExporterMaterial()
        {
            ExporterMatrialEventArgs e = new ExporterMatrialEventArgs(true);
            onMaterialChange(e);

            m_isCanAddMaterial = e.m_isCanAdd;
        }

        #endregion

        #region "public event definition"
        public event ExportButtonEnableHandlder ExportButtonEnable
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_exportButtonEnableHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_exportButtonEnableHandler -= value; }
        }

        protected virtual void SetExportButtonEnable(ExportButtonEnableEventArgs e)
        {
            ExportButtonEnableHandlder handler = m_exportButtonEnableHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Updates the output menu's enabled state first, then raises ExportButtonEnable with the
        /// same flag so listeners match the menu.
        /// </summary>
        private void SetButtonEnable(bool isenable)
        {
            SetOutPutMenuEnable(isenable);

            ExportButtonEnableEventArgs e = new ExportButtonEnableEventArgs(isenable);
            SetExportButtonEnable(e);
        }
        #endregion

        #region "DriverChange Event Definition"
        public event DriverChangeHandler driverChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_driverChangeHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_driverChangeHandler -= value; }
        }
        protected virtual void OnDriverChange(EventArgs e)
        {
            DriverChangeHandler handler = m_driverChangeHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void WhenDriverChange()
        {
            EventArgs e = new EventArgs();
            OnDriverChange(e);
        }
        #endregion

        #region "need callback data when driver is changed"
        /// <summary>
        /// The drive info list is not read; any drive status callback only raises driverChange so
        /// subscribers can query the drives again.
        /// </summary>
        public void OnNotifyDriveStatus(ArrayList infoList)
        {
            WhenDriverChange();
        }

        #endregion

        /// <summary>
        /// Status callbacks from the memory-stick manager are received here but have no effect.
        /// </summary>
        public void OnNotifyStatus(ExporterWrapper.msNotifyArg arg)
        {
        }
        #endregion
                
        /// <summary>
        /// The constructor is private so that only GetMainUI creates the window.
        /// InitializeLayout must run before the VideoCollection handler is attached, because the
        /// named elements do not exist until the window is built.
        /// </summary>
        private MainUI()
        {
            // Registers this window with the wait hook under MAINWINDOW_KEY before any UI is
            // built.
            m_IWndWaitHook = OnimushaUICommon.WndWaitHook.RegisteWindow(this, MAINWINDOW_KEY);

            //register string resource
            stringLoader = (StringLoader)(Application.Current.Resources["StringLoaderKey"] as ObjectDataProvider).Data;
            InitializeLayout();
            VideoCollection.Maximumed += new MainUICollection.MaximumedEventHandler(VideoCollection_Maximumed);
            InitRegister();
            // Each disc-export sub-UI is built with a reference to this window, after InitRegister
            // has run.
            m_DiscExportVRUI = new DiscExportVRUI(this);
            m_DiscExportVideoUI = new DiscExportVideoUI(this);
            m_DiscExportBDAVUI = new DiscExportBDAVUI(this);
            m_DiscExportBDMVUI = new DiscExportBDMVUI(this);
            m_DiscExportBDJUI = new DiscExportBDJUI(this);

            // Four-second timer that calls OnOmitDiscEventTimer. It is only set up here and not
            // started. System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI
            // thread.
            m_OmitDiscEventTimer = new System.Timers.Timer();
            m_OmitDiscEventTimer.Interval = 4000;
            m_OmitDiscEventTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnOmitDiscEventTimer);
        }

        /// <summary>
        /// Lazily builds the single window on the first call and returns that same instance on
        /// every later call.
        /// </summary>
        public static MainUI GetMainUI()
        {
            if (m_MainUI == null)
            {
                m_MainUI = new MainUI();
            }
            return m_MainUI;
        }

        protected override void OnContentRendered(EventArgs e)
        {
            //ensure run once only
            if (neverRendered)
            {
                // After the initial layout has taken place, the dialog is
                //   resizable again, changing sizing behavior:
                this.SizeToContent = System.Windows.SizeToContent.Manual;

                // Assuming the Content is a FrameworkElement, we can remove the
                //   initial explicit sizing that was left in place and let the
                //   layout be completely dynamic (unless of course, the user 
                //   resizes the window).  This is what gives the behavior of
                //   the window resizing itself to accommodate the Content after
                //   it has been sized by localization.
                FrameworkElement framelement = this.Content as FrameworkElement;
                if (framelement != null)
                {
                    framelement.Width = Double.NaN;
                    framelement.Height = Double.NaN;
                }

                neverRendered = false;
            }
            // The base handler runs on every render, not just the first.
            base.OnContentRendered(e);
        }

        #region UI EVENT

        /// <summary>
        /// When MainUI Activated and AsUI is exit,this function will bring the authorering window to 
        /// top.
        /// </summary>
        private void On_Activated(object sender, EventArgs e)
        {
            // Any exception from activating an owned window is swallowed, so focus handling never
            // breaks activation of the main window.
            try
            {
                //If the Proj was made but the conversion was not processed yet.
                //Since the push of the work window is carried out, and the conversion start operation is also carried out
                //Problem can occur.
                //Therefore, the operation is put to process to stop the start of the work and push the window.
                //No startup will be started since filed is done.

                //　Push the window of the work before when the window of the work　is displayed
                if (this.OwnedWindows.Count > 0)
                {
                    // Only the first owned window that is an EditorUI or a PreviewUI is brought
                    // forward. The main window first returns to its last non-minimized state so it
                    // is not left minimized behind the child.
                    for (int i = 0; i < this.OwnedWindows.Count; i++)
                    {
                        if (this.OwnedWindows[i] is EditorDll.EditorUI)
                        {
                            this.WindowState = this.MainWindowState;
                            this.OwnedWindows[i].Activate();

                            break;
                        }
                        else if (this.OwnedWindows[i] is PreviewUI)
                        {
                            this.WindowState = this.MainWindowState;
                            this.OwnedWindows[i].Activate();

                            break;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public WindowState MainWindowState
        {
            get { return m_MainWindowState; }
        }
        /// <summary>
        /// Save the status of last change before the window is minimized
        /// to keep the window sate is the same after the window is Max or not
        /// </summary>
        private void On_StateChanged(object sender,EventArgs e)
        {
            // Minimized is never recorded, so restoring through MainWindowState goes back to
            // Normal or Maximized, whichever was last used.
            if (this.WindowState != WindowState.Minimized)
            {
                m_MainWindowState = this.WindowState;
            }
        }

        private void On_Loaded(object sender, RoutedEventArgs e)
        {
            // The authoring-server worker is a background thread, so it does not keep the process
            // alive after the last foreground thread ends.
            opAsThread = new Thread(new ThreadStart(OperateAuthoringServerThread));
            opAsThread.IsBackground = true;
            opAsThread.Start();

            //for onimusha option message box
            OnimushaUICommon.MessageBox.Win32Window = this;

            //get the window handle
            WindowInteropHelper helper = new WindowInteropHelper(this);
            // The handle is read in Loaded because the native window exists by then. It is kept in
            // myHandle for later interop calls.
            myHandle = helper.Handle;

            // The disc detail-setting menu is shown only when the generator reports that its
            // application can be started.
            if (!DiscDetailSettingDLL.DiscDetailSettingGenerator.IsCanInvokeApplication())
            {
                menuDiscSetting.Visibility = Visibility.Collapsed;
            }
            else
            {
                menuDiscSetting.Visibility = Visibility.Visible;
            }

            //restore the maximized state of the window
            string windowMaximized = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWMAXIMIZED);
            // Only the exact string "1" maximizes the window. Any other stored value leaves the
            // window state as it is.
            if (windowMaximized.CompareTo("1") == 0)
            {
                this.WindowState = WindowState.Maximized;
            }

            //刷新视频和图片列表显示
            UpdateVideoListView();
            UpdatePhotoListView();


            //get video type if the video type NTSC to bind menu
            if (m_videoType == (int)VideoType.VideoType_NTSC)
            {
                this.menuNTSC.IsChecked = true;
            }
            else
            {
                this.menuPAL.IsChecked = true;
            }

            //get output type from register table            
            string outputType = "2";
            // With no preset selection, the stored output type goes into m_outPutType and
            // outputType stays "2". Otherwise SetOutputType may replace outputType through the ref
            // argument, and that result later reaches LoadSelectedMenu.
            if (ExporterAppMgr.OutputSelectType == OutPutEnumerator.SELECTE_NONE)
            {
                m_outPutType = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE);
            }
            else
            {
                SetOutputType(ref outputType);
            }

            // The hardware-encode option appears only when the hardware transcoder board check
            // passes. A missing registry value defaults it to on, "1" turns it on, and anything
            // else turns it off. s_IsUseHardEncode always mirrors the check box.
            bool isHardEncode = OnimushaUICommon.OnimushaOptions.IsTsubakiBoardInstalled();
            if (isHardEncode)
            {
                hardEncode.Visibility = Visibility.Visible;
                string useHardEncode = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "UseHardwareTranscoder");
                if (String.IsNullOrEmpty(useHardEncode))
                {
                    hardEncode.IsChecked = true;
                    s_IsUseHardEncode = true;
                }
                else if (useHardEncode.CompareTo("1") == 0)
                {
                    hardEncode.IsChecked = true;
                    s_IsUseHardEncode = true;
                }
                else
                {
                    hardEncode.IsChecked = false;
                    s_IsUseHardEncode = false;
                }
            }

            // Runs after the registry read, so when the disc authoring check fails, disc output is
            // hidden and m_outPutType is forced to "1" (file) whatever was stored. The two
            // remaining buttons widen to 213 to fill the space.
            if (!CheckTemujinOrCtdExist())
            {
                btnDisc.Visibility = Visibility.Collapsed;
                btnFile.Width = 213;
                btnFile.Margin = new Thickness(0, 0, 0, 0);
                btnDevice_Media.Width = 213;
                menuDisc.Visibility = Visibility.Collapsed;
                m_outPutType = "1";
            }

            //update head follow menu item
            SetDiscItemHeader();
            // The three menu headers are set before LoadSelectedMenu, which activates the saved
            // output type.
            SetFileItemHeader();
            SetDeviceItemHeader();

            //active the last selected output type
            LoadSelectedMenu(outputType);

            // The callback target is attached before listening starts, so the first device
            // notification already has a receiver.
            m_cMemoryStickMgrWrapper.AttachDeviceNotify(this);
            m_cMemoryStickMgrWrapper.ListenDivece();

            InitMaterialLCollection();

            // CTDVR counts as available exactly when CheckCtoDVersion returns false.
            m_bCTDVRAvailable = !CheckCtoDVersion();

            // Registers cancellation of Windows AutoPlay through the disc exporter wrapper, as the
            // last loading step.
            CIDiscExporterWrapper.RegisterCancelAutoPlay();
        }

        /// <summary>
        /// On each tick the material collection is rebuilt. With a disc output selected, the
        /// animation timer stops only once m_UpdateDiscUIFinished is true and otherwise keeps
        /// ticking. With a file or device output it stops on the first tick.
        /// </summary>
        private void OnTimer(Object target, EventArgs args)
        {
            InitMaterialLCollection();

            //when Disc is selected, call the update method

            //check whether update disc is finished before
            if (m_OutPutSelectedIndex == VIDEOEXPORTISSELECTED ||
                m_OutPutSelectedIndex == VREXPORTISSELECTED ||
                m_OutPutSelectedIndex == BDMVEXPORTISSELECTED ||
                m_OutPutSelectedIndex == BDAVEXPORTISSELECTED ||
                m_OutPutSelectedIndex == BDJEXPORTISSELECTED)
            {
                if (m_UpdateDiscUIFinished)
                {
                    m_AnimationTimer.Stop();
                    return;
                }
            }
            else
            {
                m_AnimationTimer.Stop();
            }
        }

        /// <summary>
        /// The string "2" acts as a marker meaning "use the stored DiscType". Any other value is
        /// treated as a disc type name and loaded directly.
        /// </summary>
        private void LoadDiscTypeFromReg(String fileType)
        {
            if ("2" != fileType)
            {
                //restore value
                DiscMenuItemLoad(fileType);
                switch (fileType)
                {
                    // Only the DVD-VR and BDAV selections are written back to the registry here.
                    // The other types are loaded into the menu without being persisted.
                    case DISCTYPE_DVCVR:
                        // DVD-VR is stored under its numeric code "1", matching the "1" case in
                        // the read branch below.
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DiscType,DISCTYPE, "1");
                        break;
                    case DISCTYPE_BDAV:
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DiscType, DISCTYPE, "4");
                        break;
                }
            }
            else
            {
                //notation old data to let it support old data
                string disctype = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DiscType, DISCTYPE);
                // Maps stored codes to menu items, for example "3" gives BDMV. A missing or
                // unknown code falls back to DVD-Video, the same as "0".
                switch (disctype)
                {
                    case "0":
                        DiscMenuItemLoad(DISCTYPE_DVDVIDEO);
                        break;
                    case "1":
                        DiscMenuItemLoad(DISCTYPE_DVCVR);
                        break;
                    case "2":
                        DiscMenuItemLoad(DISCTYPE_BDJAVA);
                        break;
                    case "3":
                        DiscMenuItemLoad(DISCTYPE_BDMV);
                        break;
                    case "4":
                        DiscMenuItemLoad(DISCTYPE_BDAV);
                        break;
                    case "5":
                        DiscMenuItemLoad(DISCTYPE_CLICK2DVD);
                        break;
                    default:
                        DiscMenuItemLoad(DISCTYPE_DVDVIDEO);
                        break;
                }
            }
        }

        private void LoadDeviceTypeFromReg()
        {
            // Stored codes: "0" PSP, "1" MEMORYSTICK, "2" MYLO. Any other value, including a
            // missing one, defaults to PSP.
            string deviceType = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DeviceType, DEVICETYPE);
            switch (deviceType)
            {
                case "0":
                    DeviceMenuItemLoad(DEVICETYPE_PSP);
                    break;
                case "1":
                    DeviceMenuItemLoad(DEVICETYPE_MEMORYSTICK);
                    break;
                case "2":
                    DeviceMenuItemLoad(DEVICETYPE_MYLO);
                    break;
                default:
                    DeviceMenuItemLoad(DEVICETYPE_PSP);
                    break;
            }
        }

        #region MainMenu Event
        /// <summary>
        /// Each output button sets m_outPutType, checks itself and unchecks the other two, and
        /// re-enables the MenuItem entries of the two other menus. It then loads the checked entry
        /// of its own menu, or the stored choice from the registry if none is checked. Any
        /// exception is swallowed.
        /// </summary>
        private void On_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Entries are matched with an exact type comparison, so only plain MenuItem
                // entries change. Separators and subclasses of MenuItem are left as they are.
                Type t = typeof(MenuItem);

                //disction button clicked
                if (sender == btnDisc)
                {
                    m_outPutType = "0";

                    //pop up default disc output
                    btnDisc.IsChecked = true;
                    btnFile.IsChecked = false;
                    btnDevice_Media.IsChecked = false;

                    //get file type from register
                    string fileType = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE);

                    //enable filetype menu item
                    foreach (Control control in this.menuFile.Items)
                    {
                        if (t.Equals(control.GetType()))
                        {
                            control.IsEnabled = true;
                        }
                    }

                    foreach (Control control in this.menuDevice.Items)
                    {
                        if (t.Equals(control.GetType()))
                        {
                            control.IsEnabled = true;
                        }
                    }

                    //get disc type from register
                    if (DVDVIDEO.IsChecked)
                    {
                        DiscMenuItemLoad(DISCTYPE_DVDVIDEO);
                    }
                    else if (DVDVR.IsChecked)
                    {
                        DiscMenuItemLoad(DISCTYPE_DVCVR);
                    }
                    else if (BDJAVA.IsChecked)
                    {
                        DiscMenuItemLoad(DISCTYPE_BDJAVA);
                    }
                    else if (BDMV.IsChecked)
                    {
                        DiscMenuItemLoad(DISCTYPE_BDMV);
                    }
                    else if (BD.IsChecked)
                    {
                        DiscMenuItemLoad(DISCTYPE_BDAV);
                    }
                    else if (CLICKTODVD.IsChecked)
                    {
                        DiscMenuItemLoad(DISCTYPE_CLICK2DVD);
                    }
                    else
                    {
                        // No disc entry is checked, so the "2" marker makes LoadDiscTypeFromReg
                        // read the saved disc type code.
                        LoadDiscTypeFromReg("2");
                    }
                }
                //file button clicked
                else if (sender == btnFile)
                {
                    m_outPutType = "1";

                    //remove file list
                    PhotoListView.SelectedIndex = -1;

                    //pop up default file output
                    btnDisc.IsChecked = false;
                    btnFile.IsChecked = true;
                    btnDevice_Media.IsChecked = false;

                    string fileType = "";

                    //get file type from register
                    fileType = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, FILETYPE);

                    foreach (Control control in this.menuDisc.Items)
                    {
                        if (t.Equals(control.GetType()))
                        {
                            control.IsEnabled = true;
                        }
                    }

                    foreach (Control control in this.menuDevice.Items)
                    {
                        if (t.Equals(control.GetType()))
                        {
                            control.IsEnabled = true;
                        }
                    }

                    // The stored file type string is passed through unchanged. Choosing from it is
                    // left to FileMenuItemLoad.
                    FileMenuItemLoad(fileType);
                }
                //device button clicked
                else if (sender == btnDevice_Media)
                {
                    m_outPutType = "2";

                    //pop up default device output
                    btnDisc.IsChecked = false;
                    btnFile.IsChecked = false;
                    btnDevice_Media.IsChecked = true;

                    //enable filetype menu item
                    foreach (Control control in this.menuFile.Items)
                    {
                        if (t.Equals(control.GetType()))
                        {
                            control.IsEnabled = true;
                        }
                    }

                    foreach (Control control in this.menuDisc.Items)
                    {
                        if (t.Equals(control.GetType()))
                        {
                            control.IsEnabled = true;
                        }
                    }


                    if (PSP.IsChecked)
                    {
                        DeviceMenuItemLoad(DEVICETYPE_PSP);
                    }
                    else if (MEMORYSTICK.IsChecked)
                    {
                        DeviceMenuItemLoad(DEVICETYPE_MEMORYSTICK);
                    }
                    else if (MYLO.IsChecked)
                    {
                        DeviceMenuItemLoad(DEVICETYPE_MYLO);
                    }
                    else
                    {
                        // No device entry is checked, so the saved device code decides, with PSP
                        // as the default.
                        LoadDeviceTypeFromReg();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Marks only the chosen combo item and then enables or disables menu entries. The branch
        /// is chosen by the ItemType at index 1, or at index 0 for MEMORYSTICK, while the entry
        /// disabled is the one whose Name equals the chosen item's ItemType. For example, if index
        /// 1 is "DVDVIDEO" and the chosen item is "BDMV", the BDMV disc entry is disabled and all
        /// file and device entries are enabled. With fewer than two items the index access throws,
        /// and the empty catch swallows it.
        /// </summary>
        private void OnDropDownClosed(object sender, EventArgs e)
        {
            try
            {
                Type t = typeof(MenuItem);

                int SelectItem = CboOutPutType.SelectedIndex;

                // Every item is visited so exactly one Marked flag is true afterwards, or none if
                // SelectedIndex is -1.
                for (int i = 0; i < m_outPutItems.Count; i++)
                {
                    if (SelectItem != i)
                    {
                        m_outPutItems[i].Marked = false;
                    }
                    else
                    {
                        m_outPutItems[i].Marked = true;

                        //when select dvd-video disc need disable
                        if (m_outPutItems[1].ItemType == "DVDVIDEO")
                        {
                            foreach (Control control in this.menuDisc.Items)
                            {
                                if (t.Equals(control.GetType()))
                                {
                                    if (control.Name == m_outPutItems[i].ItemType)
                                    {
                                        control.IsEnabled = false;
                                    }
                                    else
                                    {
                                        control.IsEnabled = true;
                                    }

                                }
                            }

                            foreach (Control control in this.menuFile.Items)
                            {
                                if (t.Equals(control.GetType()))
                                {
                                    control.IsEnabled = true;
                                }
                            }

                            foreach (Control control in this.menuDevice.Items)
                            {
                                if (t.Equals(control.GetType()))
                                {
                                    control.IsEnabled = true;
                                }
                            }
                        }
                        else if (m_outPutItems[1].ItemType == "MPEG1")//when select mpeg1 file need disable
                        {
                            foreach (Control control in this.menuDisc.Items)
                            {
                                if (t.Equals(control.GetType()))
                                {
                                    control.IsEnabled = true;
                                }
                            }

                            foreach (Control control in this.menuFile.Items)
                            {
                                if (t.Equals(control.GetType()))
                                {
                                    if (control.Name == m_outPutItems[i].ItemType)
                                    {
                                        control.IsEnabled = false;
                                    }
                                    else
                                    {
                                        control.IsEnabled = true;
                                    }

                                }
                            }

                            foreach (Control control in this.menuDevice.Items)
                            {
                                if (t.Equals(control.GetType()))
                                {
                                    control.IsEnabled = true;
                                }
                            }
                        }
                        else if (m_outPutItems[1].ItemType == "MEMORYSTICK" || m_outPutItems[0].ItemType == "MEMORYSTICK")
                        {
                            foreach (Control control in this.menuDisc.Items)
                            {
                                if (t.Equals(control.GetType()))
                                {
                                    control.IsEnabled = true;
                                }
                            }

                            foreach (Control control in this.menuFile.Items)
                            {
                                if (t.Equals(control.GetType()))
                                {
                                    control.IsEnabled = true;
                                }
                            }

                            foreach (Control control in this.menuDevice.Items)
                            {
                                if (t.Equals(control.GetType()))
                                {
                                    if (control.Name == m_outPutItems[i].ItemType)
                                    {
                                        control.IsEnabled = false;
                                    }
                                    else
                                    {
                                        control.IsEnabled = true;
                                    }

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
        #endregion       

        /// <summary>
        /// Does nothing when there are no images. Combo index 0 sorts by file name and any other
        /// index by creation date. m_isChange is set only when there are at least two images, since
        /// one image cannot move. The selection is then cleared, the layout refreshed and control
        /// states recomputed.
        /// </summary>
        private void On_Sort(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ImageCollection.Count != 0)
                {
                    if (this.cboArrange.SelectedIndex == 0)
                    {
                        ImageCollection.ImageArrangeFilter = ArrangeFilter.FILE_NAME;
                    }
                    else
                    {
                        ImageCollection.ImageArrangeFilter = ArrangeFilter.FILE_CREATEDATE;
                    }
                    //导致拍摄日时排序的动画和选择框的问题--将导致bottom的动作
                    if (ImageCollection.Count > 1)
                    {
                        m_isChange = true;
                    }
                    PhotoListView.SelectedItems.Clear();
                    PhotoListView.UpdateLayout();
                    SetControlEnable();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// sort collection
        /// </summary>
        /// <param name="sortBy">binding value</param>
        /// <param name="direction">asc or desc</param>
        private void Sort(string sortBy, System.ComponentModel.ListSortDirection direction)
        {
            // Replaces any earlier sort on the photo list's default view with a single description
            // and refreshes the view so the new order applies at once. Failures, such as a view
            // that cannot sort, are swallowed.
            try
            {
                ICollectionView dataView = CollectionViewSource.GetDefaultView(PhotoListView.ItemsSource);

                dataView.SortDescriptions.Clear();
                SortDescription sd = new SortDescription(sortBy, direction);
                dataView.SortDescriptions.Add(sd);
                dataView.Refresh();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Drops every subscriber of all five custom events at once by nulling their backing
        /// delegates.
        /// </summary>
        private void ClearEventHandler()
        {
            m_exporterEventHandler = null;
            m_aspectRatioChangeHandler = null;
            m_exporterMaterialHandler = null;
            m_exportButtonEnableHandler = null;
            m_driverChangeHandler = null;
        }
        #endregion
    }
}
