/*
 * Exports the main window's video list as a project file to a chosen folder, in one of three
 * formats picked in cboHowToUse (HDV 1080i, DV AVI or MICROMV settings), and shows a disk-usage
 * bar for the estimated output. The constructor restores the last folder and file name from
 * RegisterEditor. Active hooks the main window's events. OnLoaded fills the format list and calls
 * GetPreUseSize. GetPreUseSize estimates output bytes from the summed cut durations, reads the
 * disk totals and sets m_IsLess and m_isEnough, then hands off to CaulateDiskUseInfo and
 * CaculateUint to draw the bar. ExportStart validates the folder, name, path length, duration and
 * space in turn, then IsCanExportStart builds the input list and initialises the exporter before
 * the progress dialog runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using OnimushaUICommon;
using System.Collections;
using ExporterWrapper;
using Exporter.MainUICollection;
using Exporter.MainUIUitility;
using System.IO;
using System.Text.RegularExpressions;
using MessageBox = OnimushaUICommon.MessageBox;

namespace Exporter
{
    /// <summary>
    /// FileExportDVdatePlusUI.xaml の相互作用ロジック
    /// </summary>
    public partial class FileExportDVdatePlusUI 
    {
        /// <summary>
        /// Replaced in the constructor by the main window's own collection, so the counts and
        /// durations read here follow the list the main window edits.
        /// </summary>
        private JALNOTIAVideoCollection videoCollection = new JALNOTIAVideoCollection();
        private StringLoader stringLoader;
        /// <summary>
        /// m_totalSize and m_usedSize hold bytes only between GetPreUseSize reading them and
        /// CaculateUint, which overwrites them with values in the display unit; rerun GetPreUseSize
        /// before relying on them as bytes again.
        /// </summary>
        private double m_totalSize;
        private double m_usedSize;
        private double m_freeSize;
        /// <summary>
        /// Estimated output size: set in bytes by GetPreUseSize, then converted in place to the
        /// display unit by CaulateDiskUseInfo.
        /// </summary>
        private double m_prepareUsedSize;
        /// <summary>
        /// Compared with the summed CutSumDuration in ExportStart; 86,400,000 equals 24 × 60 × 60 ×
        /// 1000, so read in milliseconds it is the 24 hours passed to the warning text.
        /// </summary>
        private const UInt32 MAXTIME = 86400000;

        /// <summary>
        /// Free-space margin in bytes: GetPreUseSize sets m_IsLess when free space is below it, and
        /// clears m_isEnough when free space minus the estimate would fall below it.
        /// </summary>
        private const double LEFTSPACE = 5.36870912e8;
        private string m_selectedPath = string.Empty;
        private string m_FileName = string.Empty;
        /// <summary>
        /// m_isEnough is only recomputed while m_IsLess is false; ExportStart tests m_IsLess first,
        /// so a stale m_isEnough is never consulted while space is already short.
        /// </summary>
        private bool m_isEnough = true;
        private bool m_IsLess = false;
        private const string m_folderSuffix = ".files";
        private const long m_lengthToAdd = 6;
        private const string NETPATH_MARK = @"\\";
        private const string DV = ".avi";
        private const string HDV = ".m2t";
        private const string MICROMW = ".mmw";
        /// <summary>
        /// Path length limit used by the project-file checks; each check adds 1 for the separator
        /// between the folder and the name.
        /// </summary>
        private const int MAXPATHLENGHT = 259;
        /// <summary>
        /// Counted in the length of paths inside the project's companion folder, including the
        /// trailing backslash.
        /// </summary>
        private const string FILES = ".files\\";
        private const string EXTENDNAME = ".clf";
        
        /// <summary>
        /// Quality and audio settings passed to CaculateFileSize; InitComboBox sets only the pair
        /// for the stored format, so the other pairs keep their enum default.
        /// </summary>
        private MainUIUitility.DVAVIVideoquality m_DVAVIVideoquality;
        private MainUIUitility.DVAVIAudioFormat m_DVAVIAudioFormat;

        private MainUIUitility.MICROMVVideoquality m_MICROMVVideoquality;
        private MainUIUitility.MICROMVAudioFormat m_MICROMVAudioFormat;

        private MainUIUitility.HDV1080iVideoquality m_HDV1080iVideoquality;
        private MainUIUitility.HDV1080iAudioFormat m_HDV1080iAudioFormat;
        /// <summary>
        /// Created anew by each IsCanExportStart call and handed to FileExportProgressUI; disposed
        /// here only when the user declines the invalid-audio prompt.
        /// </summary>
        private CFileExporterWrapper m_fileExporter = null;
        /// <summary>
        /// Input descriptors built by IsCanExportStart, one per video in collection order, used
        /// both for Initialize and by the progress dialog.
        /// </summary>
        private ArrayList m_list = new ArrayList();

        private MainUI m_MainWindow = null;
        /// <summary>
        /// Restores the last output folder and file name; without a stored name it falls back to
        /// today's date as yyyy-MM-dd, which ExportStart relies on when deciding whether to store
        /// or delete the name. InitializeComponent must run before Active, because Active reads
        /// txtFileName and sets btnOutPutStart.
        /// </summary>
        public FileExportDVdatePlusUI(MainUI mainUI)
        {
            m_MainWindow = mainUI;
            // If the StringLoaderKey resource is missing, the as cast yields null and reading Data
            // throws.
            stringLoader = (StringLoader)((App.Current.Resources["StringLoaderKey"] as System.Windows.Data.ObjectDataProvider).Data);
            videoCollection = mainUI.VideoCollection;

            // A null registry value leaves m_selectedPath empty, and OnLoaded then substitutes the
            // Personal folder.
            if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "DVPProjectFileOutputFolder") != null)
            {
                m_selectedPath = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "DVPProjectFileOutputFolder");
            }
            

            m_FileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "DVPProjectFileOutputFile");
            if (string.IsNullOrEmpty(m_FileName))
            {
                m_FileName = System.DateTime.Today.ToString("yyyy-MM-dd");
            }

            InitializeComponent();
            Active();
        }

        /// <summary>
        /// Subscribes to the main window's material and enable events and sets the start button and
        /// menu. They are enabled only when the main window allows output, the collection is
        /// non-empty and the trimmed file name is non-empty. The same rule is repeated in
        /// mainUI_ExportButtonEnable and On_TextChanged, so keep all three in step.
        /// </summary>
        public void Active()
        {
            m_MainWindow.exporterMaterial += new MainUI.ExproterMaterialHandler(DiskSpaceChanged);
            m_MainWindow.ExportButtonEnable += new MainUI.ExportButtonEnableHandlder(mainUI_ExportButtonEnable);
            if (m_MainWindow.MenuOutOutEnable)
            {
                if (videoCollection.Count != 0 && !string.IsNullOrEmpty(this.txtFileName.Text.Trim()))
                {
                    btnOutPutStart.IsEnabled = true;
                    m_MainWindow.SetMenuEnable(true);
                }
                else
                {
                    btnOutPutStart.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }
            }
            else
            {
                btnOutPutStart.IsEnabled = false;
                m_MainWindow.SetMenuEnable(false);
            }
            // Every Active call adds one more subscription to each event, and
            // FileExportDVdatePlusUI_Unloaded removes one, so calls must be paired with unloads.
            this.Unloaded += new RoutedEventHandler(FileExportDVdatePlusUI_Unloaded);
        }

        /// <summary>
        /// Raised when the main window toggles output. A false flag always disables; a true flag
        /// applies the collection and file-name rule. Exceptions are swallowed, so a failing UI
        /// update does not propagate into the main window's event.
        /// </summary>
        private void mainUI_ExportButtonEnable(object sender, MainUI.ExportButtonEnableEventArgs e)
        {
            try
            {
                if (e.isEnable)
                {
                    if (videoCollection.Count != 0 && !string.IsNullOrEmpty(this.txtFileName.Text.Trim()))
                    {
                        btnOutPutStart.IsEnabled = true;
                        m_MainWindow.SetMenuEnable(true);
                    }
                    else
                    {
                        btnOutPutStart.IsEnabled = false;
                        m_MainWindow.SetMenuEnable(false);
                    }
                }
                else
                {
                    btnOutPutStart.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        ///页面关闭时的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileExportDVdatePlusUI_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing with a fresh delegate works because delegates compare equal by target and
            // method, so these detach the handlers added in Active.
            m_MainWindow.exporterMaterial -= new MainUI.ExproterMaterialHandler(DiskSpaceChanged);
            m_MainWindow.ExportButtonEnable -= new MainUI.ExportButtonEnableHandlder(mainUI_ExportButtonEnable);
            this.Unloaded -= new RoutedEventHandler(FileExportDVdatePlusUI_Unloaded);
        }

        /// <summary>
        /// Runs when the main window reports a material change; an empty collection disables output
        /// before the estimate and bar are recomputed.
        /// </summary>
        void DiskSpaceChanged(object sender,EventArgs e)
        {
            if (videoCollection.Count == 0)
            {
                btnOutPutStart.IsEnabled = false;
                m_MainWindow.SetMenuEnable(false);
            }
            GetPreUseSize();
        }

        /// <summary>
        /// Fills the format list before GetPreUseSize, which switches on cboHowToUse.SelectedIndex.
        /// A stored folder that no longer exists is replaced by the Personal folder, and that
        /// choice is written back to the registry.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            InitComboBox();

            try
            {
                this.txtFileName.Text = m_FileName;
                DirectoryInfo dictory = string.IsNullOrEmpty(m_selectedPath) ? null : new DirectoryInfo(m_selectedPath);
                if (dictory != null && dictory.Exists)
                {
                    this.txtOutputFolder.Text = m_selectedPath;
                }
                else
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "DVPProjectFileOutputFolder", path);
                    m_selectedPath = path;
                    this.txtOutputFolder.Text = m_selectedPath;
                }
                GetPreUseSize();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Persists the chosen index, which InitComboBox reads back as "0", "1" or "2", and
        /// refreshes the estimate for the new format.
        /// </summary>
        private void OnDropDownClosed(object sender, EventArgs e)
        {
            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "DVPProjectFileType", cboHowToUse.SelectedIndex);
            GetPreUseSize();
        }

        /// <summary>
        /// Passes the path to the folder selector in every case; IsValid is true only for an
        /// existing folder that FileOperation does not report as hidden.
        /// </summary>
        private void SetFolderSelectorPath(string filePath)
        {
            if (Directory.Exists(filePath))
            {
                if (FileOperation.IsHiddenFolder(filePath))
                {
                    FolderSelector.InitPathContainer.IsValid = false;
                    FolderSelector.InitPathContainer.Path = filePath;
                }
                else
                {
                    FolderSelector.InitPathContainer.IsValid = true;
                    FolderSelector.InitPathContainer.Path = filePath;
                }
            }
            else
            {
                FolderSelector.InitPathContainer.IsValid = false;
                FolderSelector.InitPathContainer.Path = filePath;
            }
        }

        /// <summary>
        /// Opens the folder selector as a modal dialog owned by the main window; on confirmation it
        /// stores and shows the new path and refreshes the disk bar.
        /// </summary>
        private void On_SelectOutPutPath(object sender, RoutedEventArgs e)
        {
            //check if close the folder selector
            if (!EventWaitHandleHelper.GetEventSignal.WaitOne(0, false))
            {
                return;
            }

            FolderSelector.FolderSelectorProxy folder = new FolderSelector.FolderSelectorProxy();
            string selectedMyDocument = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            //当以UNC方式打开编辑中的文件夹的时候不再显示以前书写的路径显示系统文档路径
            if (!string.IsNullOrEmpty(m_selectedPath) && !m_selectedPath.StartsWith(NETPATH_MARK))
            {
                DriveInfo drive = new DriveInfo(m_selectedPath);
                if (drive.DriveType != DriveType.Network)
                {
                    SetFolderSelectorPath(m_selectedPath);
                }
                else
                {
                    SetFolderSelectorPath(selectedMyDocument);
                }
            }
            else
            {
                SetFolderSelectorPath(selectedMyDocument);
            }
            // The sub-window handle stays reset while the dialog is open and is set again
            // afterwards, whether or not a folder was chosen.
            EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
            folder.Owner = m_MainWindow;
            if (folder.ShowDialog())
            {   
                m_selectedPath = folder.SelectedPath;
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "DVPProjectFileOutputFolder", m_selectedPath);
                this.txtOutputFolder.Text = m_selectedPath;
                GetPreUseSize();
            }
            //set the flag
            EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();
        }

        private void On_OutPutStart(object sender, RoutedEventArgs e)
        {
            ExportStart();
        }

        /// <summary>
        /// The order of the items fixes the index mapping used elsewhere: 0 is HDV 1080i, 1 is DV
        /// AVI and 2 is MICROMV, matching the switches in GetPreUseSize and GetVideoFileLength.
        /// </summary>
        private void InitComboBox()
        {
            // Defaults to "0", so a missing registry value selects the first format.
            string readInfo = "0";
            cboHowToUse.Items.Clear();
            cboHowToUse.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-19"));
            cboHowToUse.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-17"));
            cboHowToUse.Items.Add(stringLoader.GetString("EXP_DI-EXP00_FILE_RES_3-18"));
            if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "DVPProjectFileType") != null)
            {
                readInfo = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "DVPProjectFileType");
            }
            switch (readInfo)
            {
                case "0":
                    cboHowToUse.SelectedIndex = 0;
                    string readHDVAudio = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "HDVAudioType");
                    if (readHDVAudio != null && readHDVAudio == "0")
                    {
                        m_HDV1080iAudioFormat = MainUIUitility.HDV1080iAudioFormat.STANDER;
                    }
                    else
                    {
                        m_HDV1080iAudioFormat = MainUIUitility.HDV1080iAudioFormat.STANDER;
                    }
                    m_HDV1080iVideoquality = MainUIUitility.HDV1080iVideoquality.STANDER;
                    break;
                case "1":
                    cboHowToUse.SelectedIndex = 1;
                    string readDVAudio = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AVIAudioType");
                    // For DV AVI, a stored AVIAudioType of "1" selects FIVEDOTONE; any other
                    // value, or no value, gives STANDER.
                    if (readDVAudio != null)
                    {
                        if (readDVAudio == "0")
                        {
                            m_DVAVIAudioFormat = MainUIUitility.DVAVIAudioFormat.STANDER;
                        }
                        else if (readDVAudio == "1")
                        {
                            m_DVAVIAudioFormat = MainUIUitility.DVAVIAudioFormat.FIVEDOTONE;
                        }
                        else
                        {
                            m_DVAVIAudioFormat = MainUIUitility.DVAVIAudioFormat.STANDER;
                        }
                    }
                    else
                    {
                        m_DVAVIAudioFormat = MainUIUitility.DVAVIAudioFormat.STANDER;
                    }
                    m_DVAVIVideoquality = MainUIUitility.DVAVIVideoquality.STANDER;
                    break;
                case "2":
                    cboHowToUse.SelectedIndex = 2;
                    string readMICROMVAudio = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MICROMVAudioType");
                    if (readMICROMVAudio != null && readMICROMVAudio == "0")
                    {
                        m_MICROMVAudioFormat = MainUIUitility.MICROMVAudioFormat.STANDER;
                    }
                    else
                    {
                        m_MICROMVAudioFormat = MainUIUitility.MICROMVAudioFormat.STANDER;
                    }
                    m_MICROMVVideoquality = MainUIUitility.MICROMVVideoquality.STANDER;
                    break;
                // An unknown stored value selects index 0 but leaves every format setting at its
                // default.
                default:
                    cboHowToUse.SelectedIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Sums CutSumDuration over all videos and converts the total to an estimated byte count
        /// for the selected format. It then reads disk totals for m_selectedPath and sets m_IsLess
        /// and m_isEnough before redrawing the bar. An exception after the estimate leaves the
        /// flags and the bar from the previous run.
        /// </summary>
        private void GetPreUseSize()
        {
            double prepareSize = 0;
            switch (cboHowToUse.SelectedIndex)
            {
                case 0:
                    for (int i = 0; i < videoCollection.Count; i++)
                    {
                        prepareSize = prepareSize + videoCollection[i].CutSumDuration;
                    }
                    prepareSize = CaculateFileSize.ConvertToHDV1080i(m_HDV1080iVideoquality, m_HDV1080iAudioFormat, prepareSize);
                    break;
                case 1:
                    for (int i = 0; i < videoCollection.Count; i++)
                    {
                        prepareSize = prepareSize + videoCollection[i].CutSumDuration;
                    }
                    prepareSize = CaculateFileSize.ConvertToDVAVI(m_DVAVIVideoquality, m_DVAVIAudioFormat, prepareSize);
                    break;
                case 2:
                    for (int i = 0; i < videoCollection.Count; i++)
                    {
                        prepareSize = prepareSize + videoCollection[i].CutSumDuration;
                    }
                    prepareSize = CaculateFileSize.ConvertToMICROMV(m_MICROMVVideoquality, m_MICROMVAudioFormat, prepareSize);
                    break;
                // Any index other than 1 or 2, including -1 when nothing is selected, is estimated
                // as HDV 1080i, matching the default in GetVideoFileLength.
                default:
                    for (int i = 0; i < videoCollection.Count; i++)
                    {
                        prepareSize = prepareSize + videoCollection[i].CutSumDuration;
                    }
                    prepareSize = CaculateFileSize.ConvertToHDV1080i(m_HDV1080iVideoquality, m_HDV1080iAudioFormat, prepareSize);
                    break;
            }
            m_prepareUsedSize = prepareSize;
            try
            {
                // Only the root of the selected path has to exist; a missing drive hides the bar
                // through UpdateUIWhenNoDirectory instead.
                if (Directory.Exists(System.IO.Directory.GetDirectoryRoot(m_selectedPath)))
                {

                    //硬盘格式化大小
                    m_totalSize = JALNOTIADirectoryInfo.MGetDiskTotalSize(m_selectedPath);
                    m_freeSize = JALNOTIADirectoryInfo.MGetDiskAvailableFreeSpace(m_selectedPath);
                    m_usedSize = m_totalSize - m_freeSize;
                    // Example: with 2,000,000,000 bytes free and an estimate of 1,600,000,000,
                    // free space is above LEFTSPACE (536,870,912), so m_IsLess is false. The
                    // 400,000,000 bytes left over are below it, so m_isEnough becomes false and
                    // ExportStart asks before exporting.
                    if (m_freeSize < LEFTSPACE)
                    {
                        m_IsLess = true;
                    }
                    else
                    {
                        m_IsLess = false;
                        if (m_freeSize - m_prepareUsedSize < LEFTSPACE)
                        {
                            m_isEnough = false;
                        }
                        else
                        {
                            m_isEnough = true;
                        }
                    }
                    CaulateDiskUseInfo();
                }
                else
                {
                    UpdateUIWhenNoDirectory();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hides the disk bar and clears its caption when the drive root of the selected path does
        /// not exist.
        /// </summary>
        private void UpdateUIWhenNoDirectory()
        {
            try
            {
                this.grdFolderSpace.Visibility = System.Windows.Visibility.Hidden;
                txtblkFolderSpace.Text = "";
            }
            catch
            {
            }
        }

        /// <summary>
        /// Picks the display unit from the disk's total bytes: 2^40 and above gives TB, from 2^30
        /// GB, from 2^20 MB and from 2^10 KB. It converts only the estimate here, and CaculateUint
        /// converts used and total in the same unit. A total under 1024 bytes takes the GB branch.
        /// </summary>
        private void CaulateDiskUseInfo()
        {
            string strUint = "";
            try
            {
                if (m_totalSize >= 1099511627776d)
                {
                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToTB(m_prepareUsedSize);
                    strUint = "TB";
                }
                else if (m_totalSize >= 1073741824d && m_totalSize < 1099511627776d)
                {
                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToGB(m_prepareUsedSize);
                    strUint = "GB";
                }
                else if (m_totalSize >= 1048576d && m_totalSize < 1073741824d)
                {
                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToMB(m_prepareUsedSize);
                    strUint = "MB";
                }
                else if (m_totalSize >= 1024d && m_totalSize < 1048576d)
                {
                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToKB(m_prepareUsedSize);
                    strUint = "KB";
                }
                else
                {
                    m_prepareUsedSize = JALNOTIADirectoryInfo.ConvertToGB(m_prepareUsedSize);
                    strUint = "GB";
                }
                CaculateUint(strUint);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Converts used and total sizes to the unit already applied to the estimate and formats
        /// the caption from used, estimate and total, wrapped in the unit's template. It then sizes
        /// the bar's three star columns. An unknown unit string is handled as GB.
        /// </summary>
        private void CaculateUint(string strUint)
        {
            string strSrc = "";
            string strDst = "";
            switch (strUint)
            {
                case "TB":
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToTB(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToTB(m_totalSize);
                    strSrc = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_TB");
                    strDst = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    strDst = string.Format(strDst, new object[] { m_usedSize, m_prepareUsedSize, m_totalSize });
                    txtblkFolderSpace.Text = " " + string.Format(strSrc, new object[] { strDst });
                    break;
                case "GB":
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToGBReduce(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToGBReduce(m_totalSize);
                    strSrc = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
                    strDst = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    strDst = string.Format(strDst, new object[] { m_usedSize, m_prepareUsedSize, m_totalSize });
                    txtblkFolderSpace.Text = " " + string.Format(strSrc, new object[] { strDst });
                    break;
                case "MB":
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToMB(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToMB(m_totalSize);
                    strSrc = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_MB");
                    strDst = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    strDst = string.Format(strDst, new object[] { m_usedSize, m_prepareUsedSize, m_totalSize });
                    txtblkFolderSpace.Text = " " + string.Format(strSrc, new object[] { strDst });
                    break;
                case "KB":
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToKB(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToKB(m_totalSize);
                    strSrc = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_KB");
                    strDst = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    strDst = string.Format(strDst, new object[] { m_usedSize, m_prepareUsedSize, m_totalSize });
                    txtblkFolderSpace.Text = " " + string.Format(strSrc, new object[] { strDst });
                    break;
                default:
                    m_usedSize = JALNOTIADirectoryInfo.ConvertToGBReduce(m_usedSize);
                    m_totalSize = JALNOTIADirectoryInfo.ConvertToGBReduce(m_totalSize);
                    strSrc = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
                    strDst = stringLoader.GetString("EXP_DI-EXP00_FILE_RES_13");
                    strDst = string.Format(strDst, new object[] { m_usedSize, m_prepareUsedSize, m_totalSize });
                    txtblkFolderSpace.Text = " " + string.Format(strSrc, new object[] { strDst });
                    break;
            }
            this.grdFolderSpace.Visibility = Visibility.Visible;
            // When used space plus the estimate reaches the total, the whole width goes to the
            // first column, and the red stroke and fill replace the normal and orange ones.
            if (m_usedSize + m_prepareUsedSize >= m_totalSize)
            {
                GridLength leftWidth = new GridLength(1, GridUnitType.Star);
                GridLength middleWidth = new GridLength(0, GridUnitType.Pixel);
                GridLength rightWidth = new GridLength(0, GridUnitType.Pixel);
                this.grdFolderSpace.ColumnDefinitions[0].Width = leftWidth;
                this.grdFolderSpace.ColumnDefinitions[1].Width = middleWidth;
                this.grdFolderSpace.ColumnDefinitions[2].Width = rightWidth;
                this.Bar_Base_Inside1.Visibility = Visibility.Hidden;
                this.Bar_Base_Inside_Fill1.Visibility = Visibility.Hidden;
                this.Bar_Stroke1_red.Visibility = System.Windows.Visibility.Visible;
                this.Bar_Fill1_red.Visibility = System.Windows.Visibility.Visible;
                this.Bar_Stroke1.Visibility = System.Windows.Visibility.Hidden;
                this.Bar_Fill1.Visibility = System.Windows.Visibility.Hidden;
                this.Bar_Stroke_Orange.Visibility = System.Windows.Visibility.Hidden;
                this.Bar_Fill_Orange.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                // Columns are proportional to used, estimated and remaining space. Example: total
                // 100, used 40 and estimate 25 give widths 0.4, 0.25 and 0.35.
                GridLength leftWidth = new GridLength(m_usedSize / m_totalSize, GridUnitType.Star);
                GridLength middleWidth = new GridLength(m_prepareUsedSize / m_totalSize, GridUnitType.Star);
                GridLength rightWidth = new GridLength((m_totalSize - m_prepareUsedSize - m_usedSize) / m_totalSize, GridUnitType.Star);
                this.grdFolderSpace.ColumnDefinitions[0].Width = leftWidth;
                this.grdFolderSpace.ColumnDefinitions[1].Width = middleWidth;
                this.grdFolderSpace.ColumnDefinitions[2].Width = rightWidth;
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

        /// <summary>
        /// Builds one ONI_INPUT_WRAPPER per video into m_list, then creates a new
        /// CFileExporterWrapper and initialises it with that list. An invalid-audio result asks the
        /// user and disposes the exporter on No; Dolby downmix only informs; any other code
        /// proceeds. Any exception returns false.
        /// </summary>
        private bool IsCanExportStart()
        {
            bool result = false;
            try
            {
                m_list.Clear();
                int iSceneCount = 0;
                for (int i = 0; i < videoCollection.Count; i++)
                {
                    iSceneCount = 0;
                    JALNOTIAVideoInfo videoInfo = videoCollection[i];
                    ONI_INPUT_WRAPPER onisInputInfo = new ONI_INPUT_WRAPPER();
                    // bIsEdited is the inverse of IsGeneral.
                    if (videoInfo.IsGeneral)
                    {
                        onisInputInfo.bIsEdited = false;
                    }
                    else
                    {
                        onisInputInfo.bIsEdited = true;
                    }
                    onisInputInfo.fileName = videoInfo.FileName;
                    onisInputInfo.frameNum = videoInfo.FrameNumber;
                    onisInputInfo.duration = videoInfo.FileDuration;
                    onisInputInfo.audioType = videoInfo.AudioType;
                    onisInputInfo.mediaType = videoInfo.OrientationType;
                    onisInputInfo.videoFormat = videoInfo.OrientationVideoFormat;
                    onisInputInfo.isDrpTimelineEx = videoInfo.IsTimeLineEX;
                    onisInputInfo.mediaGuid = videoInfo.GUID;
                    onisInputInfo.drpEditInfo = videoInfo.DrpEditInfo;
                    onisInputInfo.aspectRatio = (uint)videoInfo.AspectVal;
                    #region
                    // RecordingDateTime is read at fixed offsets: year 0–3, month 5–6, day 8–9,
                    // hour 11–12, minute 14–15 and second 17–18, so it must be at least 19
                    // characters. A field that fails to parse stays 0; a zero month or day makes
                    // the DateTime constructor throw, and the outer catch turns that into false.
                    if (videoInfo.RecordingDateTime == null || videoInfo.RecordingDateTime == "")
                    {
                        onisInputInfo.createTime = DateTime.MinValue;
                    }
                    else
                    {
                        int nYear = 0;
                        int nMonth = 0;
                        int nDay = 0;
                        int nHour = 0;
                        int nMinute = 0;
                        int nSecond = 0;
                        int.TryParse(videoInfo.RecordingDateTime.Substring(0, 4), out nYear);
                        int.TryParse(videoInfo.RecordingDateTime.Substring(5, 2), out nMonth);
                        int.TryParse(videoInfo.RecordingDateTime.Substring(8, 2), out nDay);
                        int.TryParse(videoInfo.RecordingDateTime.Substring(11, 2), out nHour);
                        int.TryParse(videoInfo.RecordingDateTime.Substring(14, 2), out nMinute);
                        int.TryParse(videoInfo.RecordingDateTime.Substring(17, 2), out nSecond);
                        onisInputInfo.createTime = new DateTime(nYear, nMonth, nDay, nHour, nMinute, nSecond);
                    }
                    #endregion

                    #region
                    // Only marked divisions become scenes, each with state 1. iSceneCount equals
                    // the list's count at each insert, so Insert appends them in order.
                    onisInputInfo.sceneListPtr = new ArrayList();
                    for (int k = 0; k < videoInfo.DivisionCellection.Count; k++)
                    {
                        JALNOTIADivision divisionInfo = videoInfo.DivisionCellection[k];
                        SCENE_INFO_WRAPPER sceneInfo = new SCENE_INFO_WRAPPER();
                        sceneInfo.inPoint = divisionInfo.IntPoint;
                        // When OutPoint differs from OutTime, the scene's out point is moved back
                        // by one; when they are equal it is passed unchanged.
                        if (divisionInfo.OutPoint != divisionInfo.OutTime)
                        {
                            sceneInfo.outPoint = divisionInfo.OutPoint - 1;
                        }
                        else
                        {
                            sceneInfo.outPoint = divisionInfo.OutPoint;
                        }

                        if (divisionInfo.IsMarked)
                        {
                            sceneInfo.state = 1;
                            onisInputInfo.sceneListPtr.Insert(iSceneCount, sceneInfo);
                            iSceneCount++;
                        } 
                    }
                    #endregion
                    // i equals the list's count here, so Insert appends and m_list keeps the
                    // collection's order.
                    m_list.Insert(i, onisInputInfo);
                }
                m_fileExporter = new CFileExporterWrapper();
                fileExporterInitErrorCode initErrorCode = m_fileExporter.Initialize(m_list);
                switch (initErrorCode)
                {
                    case fileExporterInitErrorCode.FileExporterInitInvalidAudio:
                        if (MessageBox.Show(stringLoader.GetString("EXP_MES_CONFIRM_OUTPUTTING_HD_FILES"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation) == System.Windows.MessageBoxResult.Yes)
                        {
                            result = true;
                        }
                        else
                        {
                            m_fileExporter.Dispose();
                            result = false;
                        }
                        break;
                    case fileExporterInitErrorCode.FileExporterInitDolbyDownmix:
                        MessageBox.Show(stringLoader.GetString("EXP_MES_DOLBY_DIGITAL_DOWNMIX"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        result = true;
                        break;
                    default:
                        result = true;
                        break;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Re-applies the enable rule from Active; a name of only whitespace counts as empty.
        /// </summary>
        private void On_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (m_MainWindow.MenuOutOutEnable)
                {
                    if (videoCollection.Count != 0 && !string.IsNullOrEmpty(this.txtFileName.Text.Trim()))
                    {
                        btnOutPutStart.IsEnabled = true;
                        m_MainWindow.SetMenuEnable(true);
                    }
                    else
                    {
                        btnOutPutStart.IsEnabled = false;
                        m_MainWindow.SetMenuEnable(false);
                    }
                }
                else
                {
                    btnOutPutStart.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns false instead of throwing when the folder cannot be created; CreateDirectory
        /// also returns normally when the folder already exists.
        /// </summary>
        private bool isCreateFolderSuccess(string outputFolder)
        {
            try
            {
                Directory.CreateDirectory(outputFolder);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs its checks in order and stops at the first failure: output folder text, TimeLineEx
        /// availability, folder existence (creating it on confirmation), file-name characters, path
        /// length, total duration, then free space. The outputting handle is reset on entry and set
        /// in finally, so every exit signals again, including early returns and swallowed
        /// exceptions.
        /// </summary>
        public void ExportStart()
        {
            try
            {
                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Reset();
                if (string.IsNullOrEmpty(this.txtOutputFolder.Text.Trim()))
                {
                    return;
                }
                // When TimeLineExCount is non-zero, export goes on only if PoolBarGenerator
                // reports that it can invoke its application.
                if (m_MainWindow.TimeLineExCount != 0 && !PoolBarDll.PoolBarGenerator.IsCanInvokeApplication())
                {
                    MessageBox.Show(stringLoader.GetString("EXP_MES_CANNOT_EXPORT_MOVIESTORY_UNINSTALLED"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                    return;
                }
                if (!Directory.Exists(txtOutputFolder.Text.Trim()))
                {
                    // The prompt defaults to No. After a failed create, the disk bar is refreshed
                    // for the unchanged path.
                    if (MessageBox.Show(stringLoader.GetString("EXP_MES_CONFIRM_CREATE_AN_OUTPUT_FOLDER"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation,System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.Yes)
                    {
                        if (!isCreateFolderSuccess(this.txtOutputFolder.Text.Trim()))
                        {
                            MessageBox.Show(stringLoader.GetString("EXP_MES_CANR_CREATE_AN_OUTPUT_FOLDER"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                            this.GetPreUseSize();
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                if (!string.IsNullOrEmpty(this.txtFileName.Text.Trim()))
                {
                    // Rejects backslash, slash, colon, asterisk, question mark, angle brackets,
                    // pipe and double quote. This also keeps wildcard characters out of the
                    // GetFiles patterns in IsCanCreateProjectFile.
                    if (Regex.IsMatch(this.txtFileName.Text, @"[\\/:\*\?\<\>\|""]"))
                    {
                        System.Windows.Forms.MessageBox.Show(stringLoader.GetString("EXP_MES_INVALID_FILE_NAME_CHAR"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        this.txtFileName.Focus();
                        return;
                    }
                    else
                    {
                        if (!CheckMathPath())
                        {
                            MessageBox.Show(stringLoader.GetString("EXP_MES_MAX_PATH_OVER"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                            return;
                        }
                        m_FileName = this.txtFileName.Text.Trim();
                    
                        // A name in yyyy-MM-dd form that equals today's date deletes the stored
                        // name, so the constructor's default of the current date applies next
                        // time; any other name is stored.
                        if (Regex.IsMatch(m_FileName, @"^\d{4}-\d{2}-\d{2}$"))
                        {
                            if (m_FileName == System.DateTime.Now.ToString("yyyy-MM-dd"))
                            {
                                RegisterEditor.Delete(OnimushaType.EXPORTER, OnimushaModule.File, "DVPProjectFileOutputFile");
                            }
                            else
                            {
                                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "DVPProjectFileOutputFile", m_FileName);
                            }
                        }
                        else
                        {
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "DVPProjectFileOutputFile", m_FileName);
                        }
                        // Summed in UInt32, in the same unit that MAXTIME is compared in.
                        UInt32 totalDuration = 0;
                        for (int i = 0; i < videoCollection.Count; i++)
                        {
                            totalDuration = totalDuration + videoCollection[i].CutSumDuration;
                        }
                        if (totalDuration <= MAXTIME)
                        {
                            // m_IsLess and m_isEnough come from the latest GetPreUseSize run; they
                            // are not recomputed here.
                            if (!m_IsLess)
                            {
                                if (!m_isEnough)
                                {
                                    string strWarnMsg = stringLoader.GetString("EXP_MES_CONFIRM_NOT_ENOUGH_MEMORY_FILE_OUTPUT");
                                    // The warning is formatted with the first character of the
                                    // selected path, which is the drive letter for a local path;
                                    // the Yes/No box defaults to the second button, No.
                                    strWarnMsg = string.Format(strWarnMsg, this.m_selectedPath.Substring(0, 1));
                                    if (System.Windows.Forms.MessageBox.Show(strWarnMsg, stringLoader.GetString("EXP_MW-EXP00_RES_1"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                                    {
                                        if (IsCanExportStart())
                                        {
                                            // The progress dialog takes the list and exporter that
                                            // IsCanExportStart has just initialised; after it
                                            // closes, the disk bar is refreshed.
                                            FileExportProgressUI progressUI = new FileExportProgressUI(m_list, 1, m_fileExporter, this.txtOutputFolder.Text);

                                            progressUI.Owner = ExporterAppMgr.CurrentApp.MainWindow;
                                            progressUI.ShowDialog();
                                            GetPreUseSize();
                                        }
                                    }
                                }
                                else
                                {
                                    if (IsCanExportStart())
                                    {
                                        FileExportProgressUI progressUI = new FileExportProgressUI(m_list, 1, m_fileExporter, this.txtOutputFolder.Text);
                                        progressUI.Owner = ExporterAppMgr.CurrentApp.MainWindow;
                                        progressUI.ShowDialog();
                                        GetPreUseSize();
                                    }
                                }
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show(stringLoader.GetString("EXP_MES_NOT_ENOUGH_FREE_DISK_SPACE_S"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            }
                        }
                        else
                        {
                            //Movie clip parameters are TOO LONG. The total duration of all movie clip can up to 24 hours.
                            string strWarnMsg = stringLoader.GetString("EXP_MES_CANT_EXPORT_SO_LONG_FILE");
                            strWarnMsg = string.Format(strWarnMsg, 24);
                            MessageBox.Show(strWarnMsg, stringLoader.GetString("EXP_MW-EXP00_RES_1"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                        }
                    }
                }
                else
                {
                    MessageBox.Show(stringLoader.GetString("EXP_MES_PLEASE_INPUT_A_FILE_NAME"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                    this.txtFileName.Focus();
                    return;
                }
            }
            catch
            {
            }
            finally
            {
                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Set();
            }
        }

        /// <summary>
        /// Checks that the longest path inside the project's .files folder stays within
        /// MAXPATHLENGHT. IsCanCreateProjectFile may first add a (n) suffix to the name, and that
        /// longer name is used here. Example: a 9-character folder, a 4-character name, 7 for
        /// FILES, a longest video name of 12 and 1 separator give 33, which passes.
        /// </summary>
        private bool CheckMathPath()
        {
            bool result = false;
            int maxVideoLength = 0;
            string strFileName = string.Empty;
            try
            {
                strFileName = this.txtFileName.Text;
                if (IsCanCreateProjectFile(ref strFileName))
                {
                    maxVideoLength = GetVideoFileLength();
                    // If GetVideoFileLength fails, it returns MAXPATHLENGHT, which alone pushes
                    // this sum over the limit, so the check fails.
                    if (m_selectedPath.Length + strFileName.Length + FILES.Length + maxVideoLength + 1 > MAXPATHLENGHT)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Finds the name the project file will take and checks its lengths. If name.clf already
        /// exists in m_selectedPath, it probes name(1).clf, name(2).clf and so on until one is
        /// free, and returns that stem through filename. Both the .clf path and the .files\ path
        /// must stay within MAXPATHLENGHT. Example: with trip.clf and trip(1).clf present, filename
        /// becomes trip(2).
        /// </summary>
        private bool IsCanCreateProjectFile(ref string filename)
        {
            bool result = false;
            try
            {
                DirectoryInfo directory = new DirectoryInfo(m_selectedPath);
                FileInfo[] fileInfoInFolders = directory.GetFiles(filename + EXTENDNAME);
                if (fileInfoInFolders.Length == 0)
                {
                    if (m_selectedPath.Length + filename.Length + EXTENDNAME.Length + 1 > MAXPATHLENGHT)
                    {
                        result = false;
                    }
                    else
                    {
                        if (m_selectedPath.Length + filename.Length + FILES.Length + 1 > MAXPATHLENGHT)
                        {
                            result = false;
                        }
                        else
                        {
                            result = true;
                        }
                    }
                }
                else
                {
                    bool isCanCreate = false;
                    int fileIndex = 1;
                    while (!isCanCreate)
                    {
                        fileInfoInFolders = directory.GetFiles(filename + "(" + fileIndex + ").clf");
                        if (fileInfoInFolders.Length == 0)
                        {
                            isCanCreate = true;
                        }
                        else
                        {
                            isCanCreate = false;
                            fileIndex++;
                        }
                    }
                    filename = filename + "(" + fileIndex + ")";
                    if (m_selectedPath.Length + filename.Length + EXTENDNAME.Length + 1 > MAXPATHLENGHT)
                    {
                        result = false;
                    }
                    else
                    {
                        if (m_selectedPath.Length + filename.Length + FILES.Length + 1 > MAXPATHLENGHT)
                        {
                            result = false;
                        }
                        else
                        {
                            result = true;
                        }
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
        /// Returns the longest output video name length for the export, or MAXPATHLENGHT on error.
        /// The selected format fixes the media type and extension, and VideoMode selects NTSC or
        /// PAL. A video is counted unless both its type and its video format already match. Its
        /// name is the title without extension plus the new extension, with 4 added when it has
        /// divisions.
        /// </summary>
        private int GetVideoFileLength()
        {
            int nMaxLength = 0;
            try
            {
                ExDrpMediaTypeRef orientationType;
                string tempExtentName = string.Empty ;
                string strFileName = string.Empty ;
                int temperLenth = 0;
                switch(cboHowToUse.SelectedIndex)
                {
                    case 0:
                        orientationType = ExDrpMediaTypeRef.DrpMediaTypeHDV;
                        tempExtentName = HDV;
                        break;
                    case 1:
                        orientationType = ExDrpMediaTypeRef.DrpMediaTypeDV25;
                        tempExtentName = DV;
                        break;
                    case 2:
                        orientationType = ExDrpMediaTypeRef.DrpMediaTypeMmv;
                        tempExtentName = MICROMW;
                        break;
                    default:
                        orientationType = ExDrpMediaTypeRef.DrpMediaTypeHDV;
                        tempExtentName = HDV;
                        break;
                }
                ExDrpVideoFormatRef newCreateVideoFormat = ExDrpVideoFormatRef.EDVFNTSC;
                // A missing VideoMode is written as 0 and treated as NTSC; any stored value other
                // than "0" means PAL.
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode") == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode", 0);
                    newCreateVideoFormat = ExDrpVideoFormatRef.EDVFNTSC;
                }
                else
                {
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode") == "0")
                    {
                        newCreateVideoFormat = ExDrpVideoFormatRef.EDVFNTSC;
                    }
                    else
                    {
                        newCreateVideoFormat = ExDrpVideoFormatRef.EDVFPAL;
                    }
                }
                for (int i = 0; i < videoCollection.Count; i++)
                {
                    if (videoCollection[i].OrientationType == orientationType)
                    {
                        if (videoCollection[i].OrientationVideoFormat != newCreateVideoFormat)
                        {
                            // An extension is stripped only when the last dot comes after the
                            // first character; the new extension is then appended.
                            if (videoCollection[i].Title.LastIndexOf('.') > 0)
                            {
                                strFileName = videoCollection[i].Title.Substring(0, videoCollection[i].Title.LastIndexOf('.'));
                            }

                            strFileName = strFileName + tempExtentName;
                            temperLenth = strFileName.Length;
                            if (videoCollection[i].DivisionCellection.Count != 0)
                            {
                                temperLenth = temperLenth + 4;
                            }
                            if (temperLenth > nMaxLength)
                            {
                                nMaxLength = temperLenth;
                            }
                        }
                    }
                    else
                    {
                        // For other media types, the video's own ExtendName is stripped only when
                        // the title ends with it.
                        if (videoCollection[i].Title.EndsWith(videoCollection[i].ExtendName))
                        {
                            strFileName = videoCollection[i].Title.Substring(0, videoCollection[i].Title.Length - videoCollection[i].ExtendName.Length);
                        }
                        strFileName = strFileName + tempExtentName;
                        temperLenth = strFileName.Length;
                        if (videoCollection[i].DivisionCellection.Count != 0)
                        {
                            temperLenth = temperLenth + 4;
                        }
                        if (temperLenth > nMaxLength)
                        {
                            nMaxLength = temperLenth;
                        }
                    }
                }
            }
            catch
            {
                nMaxLength = MAXPATHLENGHT;
            }
            return nMaxLength;
        }
    }
}
