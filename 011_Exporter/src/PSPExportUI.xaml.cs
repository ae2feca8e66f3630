/*
 * Code-behind for a WPF page where the user picks a target drive and PSP or MYLO video, photo and
 * aspect settings, sees how much space the pending export would take, and starts the export. The
 * page reads and writes its settings through RegisterEditor under either the PSP or the MYLO
 * module, chosen by m_isMylo, which SetMylo must set before the page loads. On load it fills the
 * drive list, loads the format settings, then calls GetPreUseSize, which estimates the export size
 * and redraws the space bar through CaulateDiskUseInfo and CaculateUint. Every settings change
 * goes through SaveSetting and then GetPreUseSize. ExportStart checks duration and space before
 * opening MSExportProgressUI.
 */
using System;
using System.IO;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using PoolBarDll;
using OnimushaUICommon;
using ExporterWrapper;
using System.Collections;
using Exporter.MainUIUitility;
using DiscDetailSettingDLL;

namespace Exporter
{
    /// <summary>
    /// PSPExportUI.xaml の相互作用ロジック
    /// </summary>
    public partial class PSPExportUI : System.Windows.Controls.Page
    {
        /// <summary>
        /// The product is 86,400,000, the same unit as the CutSumDuration values that ExportStart
        /// adds up and compares against it.
        /// </summary>
        private const uint MAXTIME = 24 * 60 * 60 * 1000;//24時間

        /// <summary>
        /// Localised text source, taken from the application's "StringLoaderKey" resource. Every
        /// message box and size label on the page gets its text from here.
        /// </summary>
        private StringLoader stringLoader;

        /// <summary>
        /// The four size fields hold bytes only between GetPreUseSize and CaulateDiskUseInfo. The
        /// display step converts them in place to the chosen unit, so they must be refilled from
        /// the drive before they are used again.
        /// </summary>
        private double m_totalSize = 0.0;        //b
        private double m_usedSize = 0.0;         //b
        private double m_freeSize = 0.0;         //b
        /// <summary>
        /// Estimated size of the pending export: the MPEG-4 estimate for all video durations plus
        /// the file sizes of all images.
        /// </summary>
        private double m_prepareUsedSize = 0.0;  //bytes
        /// <summary>
        /// Set by GetPreUseSize. It is false when the estimate is greater than or equal to the free
        /// space. ExportStart uses it to decide whether to ask the user before exporting.
        /// </summary>
        private bool m_isEnough = false;

        /// <summary>
        /// Encoding choice passed to CaculateFileSize.ConvertToMpeg4. It is set from the video
        /// format index in InitPSP, InitMYLO and the two save methods, so the size estimate follows
        /// the selected format.
        /// </summary>
        private MPEG4Videoquality m_MPEG4Videoquality;
        private MPEG4AudioFormat m_MPEG4AudioFormat;

        /// <summary>
        /// These initial instances are replaced in the constructor by the collections that the
        /// MainUI exposes.
        /// </summary>
        private Exporter.MainUICollection.JALNOTIAVideoCollection videoCollection = 
                                               new Exporter.MainUICollection.JALNOTIAVideoCollection();
        private Exporter.MainUICollection.JALNOTIAImageCollection imageCollection = 
                                               new Exporter.MainUICollection.JALNOTIAImageCollection(); 
        /// <summary>
        /// Two-character drive prefix taken from the selected drive item. An item ending in "(E:)"
        /// yields "E:". While this is empty, GetPreUseSize does nothing.
        /// </summary>
        private string m_outfolder = "";
        private MainUI m_MainWindow = null;
        /// <summary>
        /// Selects the MYLO registry module, format list and export mode (2) instead of PSP (1). It
        /// only changes through SetMylo.
        /// </summary>
        private bool m_isMylo = false;

        /// <summary>
        /// Used only to turn a drive name such as "E:" into the display label added to cboDrive.
        /// </summary>
        private CMemoryStickMgrWrapper m_cMemoryStickMgrWrapper = new CMemoryStickMgrWrapper();

        private ArrayList m_ArrayList = new ArrayList();

        /// <summary>
        /// Takes the owning MainUI, whose events drive the page's refreshes and whose collections
        /// supply the material to export.
        /// </summary>
        public PSPExportUI(MainUI mainUI)
        {
            m_MainWindow = mainUI;
            // Throws if the resource is missing or is not an ObjectDataProvider, because the cast
            // and the .Data access are not guarded.
            this.stringLoader = (StringLoader)(System.Windows.Application.Current.Resources["StringLoaderKey"] as ObjectDataProvider).Data;
            videoCollection = mainUI.VideoCollection;
            imageCollection = mainUI.ImageCollection;
            // InitializeComponent must run before Active, because Active sets btnExport.IsEnabled
            // and that control exists only after the XAML is loaded.
            InitializeComponent();
            Active();
        }

        /// <summary>
        /// Subscribes to the four MainUI notifications and sets the initial enabled state of the
        /// export button and the main menu. PSPExportUI_Unloaded removes the same handlers. Each
        /// call to Active adds another subscription.
        /// </summary>
        public void Active()
        {
            m_MainWindow.exporterMaterial += new MainUI.ExproterMaterialHandler(DiskSpaceChanged);
            m_MainWindow.driverChange += new MainUI.DriverChangeHandler(mainUI_driverChange);
            m_MainWindow.ExportButtonEnable += new MainUI.ExportButtonEnableHandlder(mainUI_ExportButtonEnable);
            m_MainWindow.AspectRatioChangeEvent += new MainUI.AspectRatioChangeEventHandler(AspectRatioChangeEvent);
            this.Unloaded += new RoutedEventHandler(PSPExportUI_Unloaded);
            // Export is allowed only when the main window permits output and at least one video or
            // image is present. In every other case both the button and the menu are disabled.
            if (m_MainWindow.MenuOutOutEnable)
            {
                if ((this.videoCollection.Count == 0) && (this.imageCollection.Count == 0))
                {
                    this.btnExport.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }
                else
                {
                    this.btnExport.IsEnabled = true;
                    m_MainWindow.SetMenuEnable(true);
                }
            }
            else
            {
                this.btnExport.IsEnabled = false;
                m_MainWindow.SetMenuEnable(false);
            }
        }

        /// <summary>
        /// Runs when the main window toggles export availability. A true request still leaves the
        /// button disabled when both collections are empty. Any exception is swallowed, so the
        /// button keeps its prior state.
        /// </summary>
        private void mainUI_ExportButtonEnable(object sender, MainUI.ExportButtonEnableEventArgs e)
        {
            try
            {
                if (e.isEnable)
                {
                    if ((this.videoCollection.Count == 0) && (this.imageCollection.Count == 0))
                    {
                        this.btnExport.IsEnabled = false;
                    }
                    else
                    {
                        this.btnExport.IsEnabled = true;
                    }
                }
                else
                {
                    this.btnExport.IsEnabled = false;
                }
            }
            catch
            { }

        }

        /// <summary>
        /// Persists the new aspect under the PSP module whatever the current mode, and updates the
        /// radio buttons only while the page is visible. A value of 0 selects 4:3; any other value
        /// selects 16:9.
        /// </summary>
        private void AspectRatioChangeEvent(object sender, MainUI.AspectRatioChangeEventArgs e)
        {
            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.PSP, "VideoAspect", e.m_AspectRatio);
            if (this.Visibility != Visibility.Visible)
            {
                return;
            }
            if (e.m_AspectRatio == 0)
            {
                rdoAspect4.IsChecked = true;
            }
            else 
            {
                rdoAspect16.IsChecked = true;
            }

        }

        /// <summary>
        /// Removes the handlers that Active added. Passing new delegate instances works because C#
        /// delegate removal matches on target and method, not on instance.
        /// </summary>
        private void PSPExportUI_Unloaded(object sender, RoutedEventArgs e)
        {
            m_MainWindow.exporterMaterial -= new MainUI.ExproterMaterialHandler(DiskSpaceChanged);
            m_MainWindow.driverChange -= new MainUI.DriverChangeHandler(mainUI_driverChange);
            m_MainWindow.ExportButtonEnable -= new MainUI.ExportButtonEnableHandlder(mainUI_ExportButtonEnable);
            m_MainWindow.AspectRatioChangeEvent -= new MainUI.AspectRatioChangeEventHandler(AspectRatioChangeEvent);
            this.Unloaded -= new RoutedEventHandler(PSPExportUI_Unloaded);
        }

        /// <summary>
        /// Rebuilds the drive list for the current mode when the main window reports a drive
        /// change. Failures are ignored.
        /// </summary>
        private void mainUI_driverChange(object sender, EventArgs e)
        {
            try
            {
                if (m_isMylo)
                {
                    this.InitMYLODriveInfo();
                }
                else
                {
                    this.InitPSPDriveInfo();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs when the material changes. It disables export and the menu when no material is
        /// left, but never re-enables them; the remaining handlers do that. It then re-estimates
        /// the space.
        /// </summary>
        private void DiskSpaceChanged(object sender, EventArgs e)
        {
            try
            {
                if ((this.videoCollection.Count == 0) && (this.imageCollection.Count == 0))
                {
                    this.btnExport.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }

                this.GetPreUseSize();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Drive info is loaded before the format settings. The drive method already calls
        /// GetPreUseSize, but the encoding fields are only set by InitPSP or InitMYLO afterwards,
        /// so the final GetPreUseSize is what produces an estimate for the restored format.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (m_isMylo)
            {
                this.InitMYLODriveInfo();
                this.InitMYLO();
            }
            else
            {
                this.InitPSPDriveInfo();
                this.InitPSP();
            }
            this.GetPreUseSize();
        }

        /// <summary>
        /// Click handler for the output button. All of the checks live in ExportStart.
        /// </summary>
        private void On_OutputStart(object sender, RoutedEventArgs e)
        {
            this.ExportStart();
        }

        private void On_Confirm(object sender, RoutedEventArgs e)
        {
            // WaitOne with a zero timeout only polls the shared event. If it is not signalled, the
            // click is ignored, which keeps the dialog from opening while that handle is reset
            // elsewhere.
            if (!EventWaitHandleHelper.GetEventSignal.WaitOne(0, false))
            {
                return;
            }
            // Needs a selected drive, because the dialog is built from the selected item's text.
            if (this.cboDrive.Items.Count != 0)
            {
                MSContentConfigUI msContentConfigUI = new MSContentConfigUI(this.cboDrive.SelectedItem.ToString());
                msContentConfigUI.Owner = ExporterAppMgr.CurrentApp.MainWindow;
                // The sub-window handle stays reset for as long as the modal dialog is open and is
                // set again after GetPreUseSize, so other code waiting on it resumes only once the
                // space figures are refreshed. An exception from the dialog would skip the Set.
                EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
                msContentConfigUI.SetIsMyloOutput(this.m_isMylo);
                msContentConfigUI.ShowDialog();
                this.GetPreUseSize();
                EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();
            }
        }

        /// <summary>
        /// The drop-down and aspect handlers all guard on a non-empty drive list, because
        /// SaveSetting reads cboDrive.SelectedValue. Each persists the whole page and then
        /// re-estimates the space, so a format change updates the bar at once.
        /// </summary>
        private void On_DriveDropDownClosed(object sender, EventArgs e)
        {
            if (this.cboDrive.Items.Count != 0)
            {
                this.SaveSetting();
                this.GetPreUseSize();
            }
        }

        private void On_VideoDropDownClosed(object sender, EventArgs e)
        {
            if (this.cboDrive.Items.Count != 0)
            {
                this.SaveSetting();
                this.GetPreUseSize();
            }
        }

        private void On_ImageDropDownClosed(object sender, EventArgs e)
        {
            if (this.cboDrive.Items.Count != 0)
            {
                this.SaveSetting();
                this.GetPreUseSize();
            }
        }

        private void On_RaoAspectChanged(object sender, RoutedEventArgs e)
        {
            if (this.cboDrive.Items.Count != 0)
            {
                this.SaveSetting();
                this.GetPreUseSize();
            }
        }

        /// <summary>
        /// Writes the checkbox state as 1 or 0 under the current mode's module. An unchecked or
        /// indeterminate box both store 0.
        /// </summary>
        private void On_CombinClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.m_isMylo)
                {
                    if (ChkCombin.IsChecked == true)
                    {
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MYLO, "CombineSegments", 1);
                    }
                    else
                    {
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MYLO, "CombineSegments", 0);
                    }
                }
                else
                {
                    if (ChkCombin.IsChecked == true)
                    {
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.PSP, "CombineSegments", 1);
                    }
                    else
                    {
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.PSP, "CombineSegments", 0);
                    }

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Validates and launches the export. A guest account is refused. Settings are saved first
        /// so the export uses what is on screen. Timeline material needs PoolBarGenerator to allow
        /// launching the application. The total video duration must not exceed MAXTIME. If
        /// m_isEnough is false the user must confirm before the progress window opens.
        /// </summary>
        public void ExportStart()
        {
            try
            {
                // This early return and the other returns inside the try still run the finally
                // block, so the output-waiting handle is always set again.
                if (ExporterAppMgr.CheckIsGuestUser())
                {
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_LIMIT_OF_GUEST_ACCOUNT"),
                        this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                // Holds the output-waiting handle reset for the whole validation and export. The
                // finally block sets it again even on failure or early return.
                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Reset();
                this.SaveSetting();
                // TimeLineExCount is only checked for zero here. Any non-zero value requires
                // PoolBarGenerator.IsCanInvokeApplication to succeed.
                if (m_MainWindow.TimeLineExCount != 0)
                {
                    if (!PoolBarGenerator.IsCanInvokeApplication())
                    {
                        OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CANNOT_EXPORT_MOVIESTORY_UNINSTALLED"),
                            this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                }

                uint tmp_duration = 0;
                // Sums CutSumDuration over every video. With no videos the sum is 0, which passes
                // the limit, so an image-only export goes straight to the space check.
                for (int loop = 0; loop < this.videoCollection.Count; loop++)
                {
                    tmp_duration += videoCollection[loop].CutSumDuration;
                }
                // Equality is allowed: a total of exactly 86,400,000 still exports.
                if (tmp_duration <= MAXTIME)
                {
                    if (m_isEnough)
                    {
                        if (this.m_isMylo)
                        {
                            // The third argument selects the target: 2 for MYLO and 1 for PSP. The
                            // same pair is repeated in the confirmation branch below.
                            MSExportProgressUI msExportProgressUI = new MSExportProgressUI(this.videoCollection,this.imageCollection, 2);
                            msExportProgressUI.Owner = ExporterAppMgr.CurrentApp.MainWindow;
                            msExportProgressUI.ShowDialog();
                        }
                        else
                        {
                            MSExportProgressUI msExportProgressUI = new MSExportProgressUI(this.videoCollection,this.imageCollection, 1);
                            msExportProgressUI.Owner = ExporterAppMgr.CurrentApp.MainWindow;
                            msExportProgressUI.ShowDialog();
                        }
                        // Recomputes space after the modal progress window closes, since the
                        // export has written to the drive.
                        this.GetPreUseSize();
                    }
                    else
                    {
                        string tmp_string = this.stringLoader.GetString("EXP_MES_CONFIRM_NOT_ENOUGH_MEMORY_FILE_OUTPUT");
                        // Only the drive letter is inserted into the confirmation text, taken from
                        // the first character of m_outfolder.
                        tmp_string = string.Format(tmp_string, m_outfolder.Substring(0, 1));
                        // This uses the Windows Forms message box with Button2 as the default, so
                        // pressing Enter answers No and cancels the export.
                        System.Windows.Forms.DialogResult tmp_result = System.Windows.Forms.MessageBox.Show(tmp_string,
                            this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), System.Windows.Forms.MessageBoxButtons.YesNo,
                            System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button2);

                        if (tmp_result == System.Windows.Forms.DialogResult.Yes)
                        {
                            if (this.m_isMylo)
                            {
                                MSExportProgressUI msExportProgressUI = new MSExportProgressUI(this.videoCollection,this.imageCollection, 2);
                                msExportProgressUI.Owner = ExporterAppMgr.CurrentApp.MainWindow;
                                msExportProgressUI.ShowDialog();
                            }
                            else
                            {
                                MSExportProgressUI msExportProgressUI = new MSExportProgressUI(this.videoCollection,this.imageCollection, 1);
                                msExportProgressUI.Owner = ExporterAppMgr.CurrentApp.MainWindow;
                                msExportProgressUI.ShowDialog();
                            }
                            this.GetPreUseSize();
                        }
                    }
                }
                else
                {
                    string tmp_string;
                    tmp_string = this.stringLoader.GetString("EXP_MES_CANT_EXPORT_SO_LONG_FILE");
                    // The hour count 24 is passed as a literal. It matches MAXTIME but is not
                    // derived from it.
                    tmp_string = string.Format(tmp_string, 24);
                    OnimushaUICommon.MessageBox.Show(tmp_string,
                        this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            catch
            { }
            finally
            {
                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Set();
            }
        }

        #region -----CaulateDiskUse():計算磁碟用量-----

        /// <summary>
        /// Picks a display unit from the drive's total size in bytes, using the binary thresholds
        /// 2^40, 2^30, 2^20 and 2^10, and converts the pending-export estimate to that unit before
        /// CaculateUint converts the rest. A 16,000,000,000-byte drive lands in the GB branch. A
        /// total below 1024 bytes, including the zero set for a drive that is not ready, falls
        /// through to the GB branch.
        /// </summary>
        private void CaulateDiskUseInfo()
        {
            string tmp_unit = "";
            try
            {

                if (m_totalSize >= 1099511627776.0)
                {

                    // Each branch converts m_prepareUsedSize in place, so this method must run
                    // only once after GetPreUseSize has refilled the byte values.
                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToTB(m_prepareUsedSize);
                    tmp_unit = "TB";
                }
                else if ((m_totalSize >= 1073741824.0) && (m_totalSize < 1099511627776.0))
                {

                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToGB(m_prepareUsedSize);
                    tmp_unit = "GB";
                }
                else if ((m_totalSize >= 1048576.0) && (m_totalSize < 1073741824.0))
                {

                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToMB(m_prepareUsedSize);
                    tmp_unit = "MB";
                }
                else if ((m_totalSize >= 1024.0) && (m_totalSize < 1048576.0))
                {
                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToKB(m_prepareUsedSize);
                    tmp_unit = "KB";
                }
                else
                {
                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToGB(m_prepareUsedSize);
                    tmp_unit = "GB";
                }

                this.CaculateUint(tmp_unit);
            }
            catch
            {
            }
        }
        #endregion

        #region -----CaculateUint() -----
        /// <summary>
        /// Converts used and total to the unit chosen by CaulateDiskUseInfo, writes the
        /// "used/pending total" text, and sizes the three columns of grdDiskSpace to show used,
        /// pending and free space. In the GB case used and total go through ConvertToGBReduce while
        /// the pending size was converted with ConvertToGB.
        /// </summary>
        private void CaculateUint(string strUint)
        {
            string tmp_display_string = "";
            string tmp_display_string2 = "";

            switch (strUint)
            {
                case "TB":
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToTB(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToTB(m_totalSize);
                    tmp_display_string = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_TB");
                    tmp_display_string2 = this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13"); //[ {0}/{1}{2} ]
                    // The resource string is formatted with used, pending and total in that order.
                    // The result is then inserted into the unit-specific size string.
                    tmp_display_string2 = string.Format(tmp_display_string2, m_usedSize, m_prepareUsedSize, m_totalSize);
                    txtBlkDiscSpace.Text = " " + string.Format(tmp_display_string, tmp_display_string2);
                    break;
                case "GB":
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToGBReduce(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToGBReduce(m_totalSize);
                    tmp_display_string = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
                    tmp_display_string2 = this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13"); //[ {0}/{1}{2} ]
                    tmp_display_string2 = string.Format(tmp_display_string2, m_usedSize, m_prepareUsedSize, m_totalSize);
                    txtBlkDiscSpace.Text = " " + string.Format(tmp_display_string, tmp_display_string2);
                    break;
                case "MB":
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToMB(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToMB(m_totalSize);
                    tmp_display_string = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_MB");
                    tmp_display_string2 = this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13"); //[ {0}/{1}{2} ]
                    tmp_display_string2 = string.Format(tmp_display_string2, m_usedSize, m_prepareUsedSize, m_totalSize);
                    txtBlkDiscSpace.Text = " " + string.Format(tmp_display_string, tmp_display_string2);
                    break;
                case "KB":
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToKB(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToKB(m_totalSize);
                    tmp_display_string = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_KB");
                    tmp_display_string2 = this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13"); //[ {0}/{1}{2} ]
                    tmp_display_string2 = string.Format(tmp_display_string2, m_usedSize, m_prepareUsedSize, m_totalSize);
                    txtBlkDiscSpace.Text = " " + string.Format(tmp_display_string, tmp_display_string2);
                    break;
                default:
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToGBReduce(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToGBReduce(m_totalSize);
                    tmp_display_string = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
                    tmp_display_string2 = this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13"); //[ {0}/{1}{2} ]
                    tmp_display_string2 = string.Format(tmp_display_string2, m_usedSize, m_prepareUsedSize, m_totalSize);
                    txtBlkDiscSpace.Text = " " + string.Format(tmp_display_string, tmp_display_string2);
                    break;
            }

            //10090 紅線不會跑
            if ((m_usedSize + m_prepareUsedSize) >= m_totalSize)
            {
                System.Windows.GridLength tmp_gridLength = new System.Windows.GridLength(1, GridUnitType.Star);
                System.Windows.GridLength tmp_gridLength2 = new System.Windows.GridLength(0, GridUnitType.Pixel);
                System.Windows.GridLength tmp_gridLength3 = new System.Windows.GridLength(0, GridUnitType.Pixel);
                this.grdDiskSpace.ColumnDefinitions[0].Width = tmp_gridLength;
                this.grdDiskSpace.ColumnDefinitions[1].Width = tmp_gridLength2;
                this.grdDiskSpace.ColumnDefinitions[2].Width = tmp_gridLength3;

                this.Bar_Base_Inside1.Visibility = Visibility.Hidden;
                this.Bar_Base_Inside_Fill1.Visibility = Visibility.Hidden;

                this.Bar_Stroke1_red.Visibility = Visibility.Visible;
                this.Bar_Fill1_red.Visibility = Visibility.Visible;

                this.Bar_Stroke1.Visibility = Visibility.Hidden;
                this.Bar_Fill1.Visibility = Visibility.Hidden;
                this.Bar_Stroke_Orange.Visibility = Visibility.Hidden;
                this.Bar_Fill_Orange.Visibility = Visibility.Hidden;
            }
            else
            {
                // Star widths are fractions of the total. With 8 GB total, 2 GB used and 1 GB
                // pending, the columns get 0.25*, 0.125* and 0.625*.
                System.Windows.GridLength tmp_gridLength = new System.Windows.GridLength(m_usedSize / m_totalSize, GridUnitType.Star);
                System.Windows.GridLength tmp_gridLength2 = new System.Windows.GridLength(m_prepareUsedSize / m_totalSize, GridUnitType.Star);
                System.Windows.GridLength tmp_gridLength3 = new System.Windows.GridLength((m_totalSize - m_prepareUsedSize - m_usedSize) / m_totalSize, GridUnitType.Star);
                this.grdDiskSpace.ColumnDefinitions[0].Width = tmp_gridLength; 
                this.grdDiskSpace.ColumnDefinitions[1].Width = tmp_gridLength2; 
                this.grdDiskSpace.ColumnDefinitions[2].Width = tmp_gridLength3; 

                this.Bar_Base_Inside1.Visibility = Visibility.Visible;
                this.Bar_Base_Inside_Fill1.Visibility = Visibility.Visible;

                this.Bar_Stroke1_red.Visibility = Visibility.Hidden;
                this.Bar_Fill1_red.Visibility = Visibility.Hidden;

                this.Bar_Stroke1.Visibility = Visibility.Visible;
                this.Bar_Fill1.Visibility = Visibility.Visible;
                this.Bar_Stroke_Orange.Visibility = Visibility.Visible;
                this.Bar_Fill_Orange.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region -----GetPreUseSize() -----
        /// <summary>
        /// Estimates the export size and reads the drive's total and free space, then redraws the
        /// bar. When the drive is not ready, the sizes become zero and m_isEnough becomes true, so
        /// export is not blocked by a space prompt. Exceptions are swallowed, which leaves the
        /// previous bar and m_isEnough in place.
        /// </summary>
        private void GetPreUseSize()
        {
            try
            {
                if (this.m_outfolder != "")
                {
                    // DriveInfo is built from the drive letter alone, the first character of
                    // m_outfolder.
                    DriveInfo tmp_drvInfo = new DriveInfo(this.m_outfolder.Substring(0, 1));
                    if (tmp_drvInfo.IsReady)
                    {
                        double tmp_voideoSize;
                        tmp_voideoSize = 0; //video Size
                        for (int i = 0; i < this.videoCollection.Count; i++)
                        {
                            tmp_voideoSize += videoCollection[i].CutSumDuration;
                        }//For

                        // The summed durations are passed in one call, so the estimate depends on
                        // the current m_MPEG4Videoquality and m_MPEG4AudioFormat. Those must be
                        // set before this runs for the figure to match the selected format.
                        tmp_voideoSize = CaculateFileSize.ConvertToMpeg4(this.m_MPEG4Videoquality, this.m_MPEG4AudioFormat, tmp_voideoSize);
                        m_prepareUsedSize = tmp_voideoSize;


                        double tmp_photoSize;
                        tmp_photoSize = 0; //photo Size
                        for (int i = 0; i < this.imageCollection.Count; i++)
                        {
                            // Images count at their file size, with no conversion for the selected
                            // photo format.
                            tmp_photoSize += imageCollection[i].FileSize;
                        }//For
                        m_prepareUsedSize = m_prepareUsedSize + tmp_photoSize;
                        this.m_totalSize = JALNOTIADirectoryInfo.MGetDiskTotalSize(m_outfolder);  //bytes
                        this.m_freeSize = JALNOTIADirectoryInfo.MGetDiskAvailableFreeSpace(m_outfolder);  //bytes

                        // Used space is derived as total minus free.
                        this.m_usedSize = m_totalSize - m_freeSize; //bytes

                        // An estimate equal to the free space counts as not enough.
                        if (m_prepareUsedSize >= m_freeSize)
                        {
                            this.m_isEnough = false;
                        }
                        else
                        {
                            this.m_isEnough = true;
                        }

                    }
                    else
                    {
                        this.m_totalSize = 0;  //bytes
                        this.m_freeSize = 0;  //bytes

                        this.m_usedSize = 0; //bytes

                        this.m_isEnough = true;
                    }
                    // Runs for both ready and not-ready drives, so the display is refreshed either
                    // way.
                    this.CaulateDiskUseInfo();

                }

            }
            catch
            { }
        }
        #endregion

        #region -----InitPSP() -----
        /// <summary>
        /// Fills the PSP video and photo lists and restores their selections, the aspect radio and
        /// the combine checkbox from the PSP registry values. Unknown or missing values fall back
        /// to the first entry. The encoding fields are set here so that the next GetPreUseSize uses
        /// the restored format.
        /// </summary>
        private void InitPSP()
        {
            string strVideoFormat = "";
            string strPhotoFormat = "";
            string strAspect = "";

            try
            {
                this.cboVideoFormat.Items.Clear();
                this.cboVideoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_7-1")); //PSP standard quality (320 x 240, MPEG-4 AVC)
                this.cboVideoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_7-2")); //High compression (320 x 240, MPEG-4 AVC) , 
                strVideoFormat = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.PSP, "VideoType");

                // Registry "0" and anything unrecognised map to index 0 with HIGHT quality. "1"
                // maps to index 1 with LOW. The audio format is STANDER in every case.
                switch (strVideoFormat)
                {
                    case "0":
                        this.cboVideoFormat.SelectedIndex = 0;
                        this.m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        break;
                    case "1":
                        this.cboVideoFormat.SelectedIndex = 1;
                        this.m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        break;
                    default:
                        this.cboVideoFormat.SelectedIndex = 0;
                        this.m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        break;
                }
                //Aspect
                strAspect = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.PSP, "VideoAspect");
                // Only "0" selects 4:3, so a missing value shows 16:9.
                if (strAspect == "0")
                {
                    rdoAspect4.IsChecked = true;
                }
                else
                {
                    rdoAspect16.IsChecked = true;
                }

                this.cboPhotoFormat.Items.Clear();
                this.cboPhotoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_12-1")); //320 x 240 (PSP® )
                this.cboPhotoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_12-2")); //Limited
                this.cboPhotoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_12-3")); //Limited
                strPhotoFormat = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.PSP, "PhotoType");

                switch (strPhotoFormat)
                {
                    case "0":
                        this.cboPhotoFormat.SelectedIndex = 0;
                        break;
                    case "1":
                        this.cboPhotoFormat.SelectedIndex = 1;//Limited
                        break;
                    case "2":
                        this.cboPhotoFormat.SelectedIndex = 2;//Limited
                        break;
                    default:
                        this.cboPhotoFormat.SelectedIndex = 0;
                        break;
                }

                //combinseg
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.PSP, "CombineSegments") == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.PSP, "CombineSegments", 1);
                    ChkCombin.IsChecked = true;
                }
                else
                {
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.PSP, "CombineSegments") == "1")
                    {
                        ChkCombin.IsChecked = true;
                    }
                    else
                    {
                        ChkCombin.IsChecked = false;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region -----InitPSPDriveInfo() -----
        /// <summary>
        /// Used to marshal the drive-list builders back onto the UI thread.
        /// </summary>
        delegate void InitMemoryStickDriveInfoDelegate();

        /// <summary>
        /// Lists the drives usable as a PSP target: ready fixed or removable drives, excluding A:,
        /// B: and CD-ROM. It selects the one whose letter matches the stored PSP drive and sets
        /// m_outfolder from it. When called off the UI thread it queues itself on the dispatcher at
        /// Send priority and returns at once.
        /// </summary>
        private void InitPSPDriveInfo()
        {
            try
            {
                if (this.cboDrive.Dispatcher.CheckAccess())//if UI Thread
                {
                    this.cboDrive.Items.Clear(); //Drive Band
                    string driveName = "";
                    string strRegDiver = "";
                    int newIndex = 0;
                    string driveitem = string.Empty;

                    System.IO.DriveInfo[] dvAll = System.IO.DriveInfo.GetDrives();
                    int count = 0;
                    // First pass only counts matching drives so the array below can be sized
                    // exactly. The second pass repeats the same test to fill it.
                    for (int i = 0; i < dvAll.Length; i++)
                    {
                        //A,B code == 65(A), 66(B), 
                        if ((dvAll[i].Name != "A:\\") && (dvAll[i].Name != "B:\\") &&
                             dvAll[i].DriveType != System.IO.DriveType.CDRom)
                        {

                            if (dvAll[i].DriveType == System.IO.DriveType.Fixed ||
                                dvAll[i].DriveType == System.IO.DriveType.Removable)
                            {
                                if (dvAll[i].IsReady)
                                {
                                    count += 1;
                                }
                            }
                        }
                    }

                    // With no usable drive, the list stays cleared, m_outfolder keeps its old
                    // value and btnConfirm keeps its previous state.
                    if (count != 0)
                    {
                        System.IO.DriveInfo[] dv = new System.IO.DriveInfo[count];
                        int temp = 0;

                        for (int i = 0; i < dvAll.Length; i++)
                        {
                            //A,B code == 65(A), 66(B), 
                            if ((dvAll[i].Name != "A:\\") && (dvAll[i].Name != "B:\\") && (dvAll[i].DriveType != System.IO.DriveType.CDRom) &&
                                (dvAll[i].Name != "A:\\") && (dvAll[i].Name != "B:\\"))
                            {
                                if (dvAll[i].DriveType == System.IO.DriveType.Fixed ||
                                    dvAll[i].DriveType == System.IO.DriveType.Removable)
                                {
                                    if (dvAll[i].IsReady)
                                    {
                                        dv[temp] = dvAll[i];
                                        temp++;
                                    }
                                }
                            }
                        }

                        for (int i = 0; i < dv.Length; i++)
                        {
                            driveName = "";
                            driveName = dv[i].Name;
                            driveName = driveName.Replace("\\", "").Trim();
                            
                            // When no drive is stored yet, the first listed drive's letter is
                            // written. Later iterations then read that value, and newIndex stays 0
                            // for the first drive.
                            if ((RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.PSP, "Drive") ?? "").Trim() == "")
                            {
                                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.PSP, "Drive",driveName.Substring(0,1));
                                
                            }
                            else
                            {
                                strRegDiver = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.PSP, "Drive").Trim();
                                // The comparison ignores case. If several drives match, the last
                                // one wins. If none matches, newIndex stays 0.
                                if (driveName.Substring(0, 1).ToUpper() == strRegDiver.ToUpper())
                                {
                                    newIndex = i;
                                }
                            }

                            string temDriveName = driveName; //foe a while just for the mciro drive's label
                            
                            driveName = m_cMemoryStickMgrWrapper.GetDriveLabelName(driveName);
                            
                            //about the micro driver's label
                            while (driveName.Trim() == "")
                            {
                                driveName = m_cMemoryStickMgrWrapper.GetDriveLabelName(temDriveName);
                            }//EndWhile

                            this.cboDrive.Items.Add(driveName);
                        }

                        if (cboDrive.Items.Count != 0)
                        {
                            this.cboDrive.SelectedIndex = newIndex;
                            // Takes the two characters before the last one of the label text, so
                            // an item ending in "(E:)" gives "E:".
                            this.m_outfolder = cboDrive.SelectedItem.ToString().Substring(cboDrive.SelectedItem.ToString().Length - 3, 2);
                            this.btnConfirm.IsEnabled = true;

                            this.GetPreUseSize();
                        }
                        else
                        {
                            this.btnConfirm.IsEnabled = false;
                        }
                    }

                }
                else
                {
                    // BeginInvoke does not wait, so the caller returns before the list is rebuilt.
                    cboDrive.Dispatcher.BeginInvoke(DispatcherPriority.Send, new InitMemoryStickDriveInfoDelegate(InitPSPDriveInfo));
                }

            }
            catch
            {

            }

        }

        /// <summary>
        /// Stores the selected drive letter, video format index, aspect and photo format index
        /// under the PSP module, then refreshes the encoding fields and m_outfolder to match. Any
        /// exception, such as no selected drive, skips the rest of the save silently.
        /// </summary>
        private void SavePSPRegedit()
        {
            string strDrive = "";
            int intAspect = 0;

            try
            {
                //Save drive
                strDrive = cboDrive.SelectedValue.ToString().Trim();
                // Keeps only the drive letter: for text ending in "(E:)" this yields "E".
                strDrive = strDrive.Substring(strDrive.Length - 3, 1);

                // Anything other than a checked 4:3 button, including null, is stored as 1.
                if (rdoAspect4.IsChecked == true)
                {
                    intAspect = 0;
                }
                else
                {
                    intAspect = 1;
                }

                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.PSP, "Drive", strDrive);
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.PSP, "VideoType", this.cboVideoFormat.SelectedIndex);
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.PSP, "VideoAspect", intAspect);
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.PSP, "PhotoType", this.cboPhotoFormat.SelectedIndex);

                switch (this.cboVideoFormat.SelectedIndex)
                {
                    case 0:
                        this.m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        break;
                    case 1:
                        this.m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        break;
                    default:
                        this.m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        break;
                }
                this.m_outfolder = cboDrive.SelectedItem.ToString().Substring(cboDrive.SelectedItem.ToString().Length - 3, 2);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Forces 4:3 and locks out 16:9 for the formats that pass true. Otherwise it re-enables
        /// 16:9 and restores the MYLO aspect from the registry. It is called only from
        /// SaveMyloRegedit, which has already written the current aspect, so the false case reads
        /// back the value just saved.
        /// </summary>
        private void SetAspect(bool isMPEG4Simple)
        {
            try
            {
                if (isMPEG4Simple)
                {
                    rdoAspect4.IsChecked = true;
                    rdoAspect16.IsEnabled = false;
                }
                else
                {
                    rdoAspect16.IsEnabled = true;
                    string strAspect;
                    // Reads the MYLO key even though the method is not mode-specific. Only "0"
                    // selects 4:3.
                    strAspect = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, "VideoAspect");
                    if (strAspect == "0")
                    {
                        rdoAspect4.IsChecked = true;
                    }
                    else
                    {
                        rdoAspect16.IsChecked = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// MYLO counterpart of SavePSPRegedit. Besides saving the selections, it locks or unlocks
        /// the 16:9 option through SetAspect according to the chosen video format. The aspect is
        /// written before SetAspect runs, so forcing 4:3 here reaches the registry only on the next
        /// save.
        /// </summary>
        private void SaveMyloRegedit()
        {
            string strDrive = "";
            int intAspect = 0;

            try
            {
                //Save drive
                strDrive = cboDrive.SelectedValue.ToString().Trim();
                strDrive = strDrive.Substring(strDrive.Length - 3, 1);

                if (rdoAspect4.IsChecked == true)
                {
                    intAspect = 0;
                }
                else
                {
                    intAspect = 1;
                }

                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MYLO, "Drive", strDrive);
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MYLO, "VideoType", this.cboVideoFormat.SelectedIndex);
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MYLO, "VideoAspect", intAspect);
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MYLO, "PhotoType", this.cboPhotoFormat.SelectedIndex);

                // Indexes 0 and 2 force 4:3, while 1, 3 and any other index allow 16:9. Indexes 0
                // and 1 use HIGHT quality, 2 and 3 use LOW, and audio is always STANDER.
                switch (this.cboVideoFormat.SelectedIndex)
                {
                    case 0:
                        this.m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        SetAspect(true);
                        break;
                    case 1:
                        this.m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        SetAspect(false);
                        break;
                    case 2:
                        this.cboVideoFormat.SelectedIndex = 2;
                        this.m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        SetAspect(true);
                        break;
                    case 3:
                        this.cboVideoFormat.SelectedIndex = 3;
                        this.m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        SetAspect(false);
                        break;
                    default:
                        this.m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        SetAspect(false);
                        break;
                }
                this.m_outfolder = cboDrive.SelectedItem.ToString().Substring(cboDrive.SelectedItem.ToString().Length - 3, 2);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Switches the page to MYLO mode. Because OnLoaded and the handlers read m_isMylo, this
        /// must be called before the page loads. Nothing switches it back.
        /// </summary>
        public void SetMylo()
        {
            try
            {
                this.m_isMylo = true;
            }
            catch
            { }
        }

        /// <summary>
        /// Same drive filtering, selection and label lookup as InitPSPDriveInfo, but the stored
        /// drive is read and written under the MYLO module.
        /// </summary>
        private void InitMYLODriveInfo()
        {
            try
            {
                if (this.cboDrive.Dispatcher.CheckAccess())//if UI Thread
                {
                    this.cboDrive.Items.Clear(); //Drive Band
                    string driveName = "";
                    string strRegDiver = "";
                    int newIndex = 0;
                    string driveitem = string.Empty;

                    System.IO.DriveInfo[] dvAll = System.IO.DriveInfo.GetDrives();
                    int count = 0;
                    for (int i = 0; i < dvAll.Length; i++)
                    {
                        //A,B code == 65(A), 66(B), 
                        if ((dvAll[i].Name != "A:\\") && (dvAll[i].Name != "B:\\") &&
                             dvAll[i].DriveType != System.IO.DriveType.CDRom)
                        {

                            if (dvAll[i].DriveType == System.IO.DriveType.Fixed ||
                                dvAll[i].DriveType == System.IO.DriveType.Removable)
                            {
                                if (dvAll[i].IsReady)
                                {
                                    count += 1;
                                }
                            }
                        }
                    }

                    if (count != 0)
                    {
                        System.IO.DriveInfo[] dv = new System.IO.DriveInfo[count];
                        int temp = 0;

                        for (int i = 0; i < dvAll.Length; i++)
                        {
                            //A,B code == 65(A), 66(B), 
                            if ((dvAll[i].Name != "A:\\") && (dvAll[i].Name != "B:\\") && (dvAll[i].DriveType != System.IO.DriveType.CDRom) &&
                                (dvAll[i].Name != "A:\\") && (dvAll[i].Name != "B:\\"))
                            {
                                if (dvAll[i].DriveType == System.IO.DriveType.Fixed ||
                                    dvAll[i].DriveType == System.IO.DriveType.Removable)
                                {
                                    if (dvAll[i].IsReady)
                                    {
                                        dv[temp] = dvAll[i];
                                        temp++;
                                    }
                                }
                            }
                        }

                        for (int i = 0; i < dv.Length; i++)
                        {
                            driveName = "";
                            driveName = dv[i].Name;
                            driveName = driveName.Replace("\\", "").Trim();

                            // A missing or blank stored drive is replaced by the first listed
                            // drive's letter, and that drive stays selected at index 0.
                            if ((RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, "Drive") ?? "").Trim() == "")
                            {
                                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MYLO, "Drive", driveName.Substring(0, 1));

                            }
                            else
                            {
                                strRegDiver = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, "Drive").Trim();
                                if (driveName.Substring(0, 1).ToUpper() == strRegDiver.ToUpper())
                                {
                                    newIndex = i;
                                }
                            }

                            string temDriveName = driveName; //foe a while just for the mciro drive's label

                            driveName = m_cMemoryStickMgrWrapper.GetDriveLabelName(driveName);

                            //about the micro driver's label
                            while (driveName.Trim() == "")
                            {
                                driveName = m_cMemoryStickMgrWrapper.GetDriveLabelName(temDriveName);
                            }//EndWhile

                            this.cboDrive.Items.Add(driveName);
                        }

                        if (cboDrive.Items.Count != 0)
                        {
                            this.cboDrive.SelectedIndex = newIndex;
                            // Two characters before the last of the label text, such as "E:" from
                            // an item ending in "(E:)".
                            this.m_outfolder = cboDrive.SelectedItem.ToString().Substring(cboDrive.SelectedItem.ToString().Length - 3, 2);
                            this.btnConfirm.IsEnabled = true;

                            this.GetPreUseSize();
                        }
                        else
                        {
                            this.btnConfirm.IsEnabled = false;
                        }
                    }

                }
                else
                {
                    cboDrive.Dispatcher.BeginInvoke(DispatcherPriority.Send, new InitMemoryStickDriveInfoDelegate(InitMYLODriveInfo));
                }

            }
            catch
            {

            }

        }

        /// <summary>
        /// Fills the four MYLO video formats and the photo list and restores their selections from
        /// the MYLO registry values. The aspect is restored before the video format so that formats
        /// 0 and 2 can override it to 4:3 and disable 16:9. Missing values fall back to the first
        /// entry.
        /// </summary>
        private void InitMYLO()
        {
            string strVideoFormat = "";
            string strPhotoFormat = "";
            string strAspect = "";

            try
            {
                this.cboVideoFormat.Items.Clear();
                this.cboVideoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_7-10")); //320 x 240 (MYLO standard quality)
                this.cboVideoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_7-11")); //480 x 272 (MYLO HD high quality)
                this.cboVideoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_7-12")); //320 x 240 (MYLO high compression )
                this.cboVideoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_7-13")); //480 x 272 (MYLO HD high compression )

                //Aspect
                strAspect = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, "VideoAspect");
                if (strAspect == "0")
                {
                    rdoAspect4.IsChecked = true;
                }
                else
                {
                    rdoAspect16.IsChecked = true;
                }

                strVideoFormat = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, "VideoType");

                // Indexes 0 and 1 use HIGHT quality and 2 and 3 use LOW. Only 0 and 2 lock the
                // aspect to 4:3. An unknown value selects index 0 but leaves 16:9 enabled.
                switch (strVideoFormat)
                {
                    case "0":
                        this.cboVideoFormat.SelectedIndex = 0;
                        this.m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        rdoAspect4.IsChecked = true;
                        rdoAspect16.IsEnabled = false;
                        break;
                    case "1":
                        this.cboVideoFormat.SelectedIndex = 1;
                        this.m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        break;
                    case "2":
                        this.cboVideoFormat.SelectedIndex = 2;
                        this.m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        rdoAspect4.IsChecked = true;
                        rdoAspect16.IsEnabled = false;
                        break;
                    case "3":
                        this.cboVideoFormat.SelectedIndex = 3;
                        this.m_MPEG4Videoquality = MPEG4Videoquality.LOW;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        break;
                    default:
                        this.cboVideoFormat.SelectedIndex = 0;
                        this.m_MPEG4Videoquality = MPEG4Videoquality.HIGHT;
                        this.m_MPEG4AudioFormat = MPEG4AudioFormat.STANDER;
                        break;
                }

                // The photo options and their registry mapping are the same as the PSP list; only
                // the module that is read differs.
                this.cboPhotoFormat.Items.Clear();
                this.cboPhotoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_12-1")); //320 x 240 (PSP® )
                this.cboPhotoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_12-2")); //Limited
                this.cboPhotoFormat.Items.Add(this.stringLoader.GetString("EXP_DI-EXT00_RES_12-3")); //Limited
                strPhotoFormat = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, "PhotoType");
                switch (strPhotoFormat)
                {
                    case "0":
                        this.cboPhotoFormat.SelectedIndex = 0;
                        break;
                    case "1":
                        this.cboPhotoFormat.SelectedIndex = 1;//Limited
                        break;
                    case "2":
                        this.cboPhotoFormat.SelectedIndex = 2;//Limited
                        break;
                    default:
                        this.cboPhotoFormat.SelectedIndex = 0;
                        break;
                }

                //combinseg
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, "CombineSegments") == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MYLO, "CombineSegments", 1);
                    ChkCombin.IsChecked = true;
                }
                else
                {
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, "CombineSegments") == "1")
                    {
                        ChkCombin.IsChecked = true;
                    }
                    else
                    {
                        ChkCombin.IsChecked = false;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Routes the save to the MYLO or PSP module according to m_isMylo. Every drop-down, aspect
        /// and export path calls this before re-estimating space, so the encoding fields and
        /// m_outfolder are updated first.
        /// </summary>
        private void SaveSetting()
        {
            try
            {
                if (this.m_isMylo)
                {
                    SaveMyloRegedit();
                }
                else
                {
                    SavePSPRegedit();
                }
            }
            catch
            {
            }
        }

    }

}
