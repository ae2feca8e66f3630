/*
 * Backs the page that sets up a Click-to-DVD project export. It gathers the main window's video
 * and image collections into exporter records, estimates the bytes the export needs, and draws a
 * used/required/free bar for the drive of the chosen output folder. The settings are kept in the
 * registry: project file type, title and output folder. Start is enabled only while a title
 * exists, there is data to export, and the space fits. ExportStart runs ordered checks on time,
 * name, path length, still count and source files, then hands the data to the disc exporter
 * wrapper and opens the burning window as a modal dialog.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Animation;
using Exporter;
using System.Text.RegularExpressions;
using ExporterWrapper;
using System.Diagnostics;

using OnimushaUICommon;
using Exporter.MainUIUitility;
using Exporter.MainUICollection;

namespace Exporter
{
    public partial class DiscExportClickToDVDUI : System.Windows.Controls.Page
    {
        // The red bar brushes are keyed resources in the page markup, which makes no field for them.
        private System.Windows.Media.Brush Bar_Stroke_Red { get { return (System.Windows.Media.Brush)btnStart.FindResource("Bar_Stroke_Red"); } }
        /// <summary>
        /// Looked up on each access, like the stroke brush above, and used by UpdateUI to recolour
        /// both bars when the space does not fit.
        /// </summary>
        private System.Windows.Media.Brush Bar_Fill_Red { get { return (System.Windows.Media.Brush)btnStart.FindResource("Bar_Fill_Red"); } }

        /// <summary>
        /// Upper limit on the number of still images; ExportStart refuses the export when the still
        /// list is longer than this.
        /// </summary>
        private const uint MAPMAXCOUNT        = 495;

        // 1024 * 1024 * 1024
        private const long ONE_GB = 1073741824;
        // 1024 * 1024
        private const long ONE_MB = 1048576;
        // 1024
        private const long ONE_KB = 1024;

        //チャプター挿入有りのプロジェクトファイルの総時間制限 現在は２時間
        private const uint TWO_HOUR = 7200000;

		/// <summary>
		/// Registry value of the common "VideoMode" key that selects PAL. Any other value,
		/// including a missing one, is treated as NTSC.
		/// </summary>
		private const string	VIDEO_MODE_PAL		= "1";

        /// <summary>
        /// Target extensions returned by the IsNeedConvertFor... helpers. GetVideoFileLength uses
        /// them only to measure the length of converted file names.
        /// </summary>
        private const string EXT_MPEG = ".mpg";
        private const string EXT_HDV = ".m2t";
        private const string EXT_AVCHD = ".m2ts";
        private const string EXT_DVAVI = ".avi";
        private const string EXT_MMV = ".mmv";

        // コンボボックスは0から始まるので
        private const string CTD_FILE_TYPE_DVD_VIDEO = "0";
        /// <summary>
        /// Registry code for the second combo entry when the Blu-ray variant is not installed.
        /// </summary>
        private const string CTD_FILE_TYPE_HDV = "1";
        /// <summary>
        /// Registry code for the second combo entry when the Blu-ray variant is installed.
        /// </summary>
        private const string CTD_FILE_TYPE_HDMV = "2";

        /// <summary>
        /// Prefix of a UNC path. Such folders are treated as network locations without asking
        /// DriveInfo.
        /// </summary>
        private const string NETPATH_MARK = @"\\";

        /// <summary>
        /// Holds videoData records built by AddDataForExport; rebuilt from scratch on every data
        /// change.
        /// </summary>
        private ArrayList           m_VideoList;
        /// <summary>
        /// Holds stillData records, one for each image in the main window's image collection.
        /// </summary>
        private ArrayList           m_MapList;
        /// <summary>
        /// Selected milliseconds for each video, kept at the same index as m_VideoList so
        /// CalculateRequirSpace can pair them.
        /// </summary>
        private List<uint>          m_listSelectedTime = new List<uint>();

        private MainUI              m_MainWindow;
        private CIDiscExporterWrapper m_DiscExporterWrapper;
        private DiscBurningProgressUI  m_BurningWindow;

        /// <summary>
        /// Caption for message boxes, loaded in the constructor.
        /// </summary>
        private string              m_ApplicationTitle  = "";
        /// <summary>
        /// Byte counts for the output folder's drive. GetDiskSpace fills capacity and free space;
        /// used space is derived from them as capacity minus free.
        /// </summary>
        private long                m_MediaMaxCapacity  = 0;
        private long                m_MediaUsedSpace    = 0;
        private long                m_MediaFreeSpace    = 0;
        /// <summary>
        /// Estimated bytes the export will write, from CalculateRequirSpace.
        /// </summary>
        private long                m_MediaRequireSpace = 0;
        /// <summary>
        /// Current output folder; it falls back to the Personal (My Documents) folder when the
        /// stored one is empty or missing.
        /// </summary>
        private string              m_outfolder         = "";

        private StringLoader        stringLoader;

        /// <summary>
        /// The three gate flags start true, so Start stays disabled until the title, the data and
        /// the space have each been checked. The button is enabled only when all three are false.
        /// </summary>
        private bool m_NoFileName   = true;
        private bool m_NoDataToExport = true;
        private bool m_SpaceIsNotEnough = true;

        private MainUIUitility.CaculateFileSize m_CaculateFileSize;
        /// <summary>
        /// Sum of the selected milliseconds of all videos, compared with TWO_HOUR in ExportStart.
        /// </summary>
        private uint m_AllSelectedTime = 0;

        //Fileの改チャプター落ちを防ぐため
        private const int MAXPATHLENGHT       = 259;

        /// <summary>
        /// Seven characters, added to the path-length sums that MAXPATHLENGHT (259) caps.
        /// EXTENDNAME below adds four.
        /// </summary>
        private const string FILES              = ".files\\";
        private const string EXTENDNAME         = ".ctd";

        /// <summary>
        /// Wires the page to the main window: it trims the combo, takes the shared burning window,
        /// subscribes to data events, and loads strings.
        /// </summary>
        public DiscExportClickToDVDUI(MainUI mainWindow)
        {
            this.InitializeComponent();
			
			m_MainWindow = mainWindow;

			// Only one of the two second-choice combo items is kept. Index 1 therefore means HDMV
			// when the Blu-ray variant is installed and HDV otherwise, and every index test in
			// this class depends on this removal.
			if( m_MainWindow.IsInstalledCTDBD ){
                cboDriverType.Items.Remove( cboItemHD );
            }else {
                cboDriverType.Items.Remove( cboItemBlray );
			}

			// The burning window is taken from the main window here, and ExportStart later shows
			// it as a modal dialog owned by the main window.
			m_BurningWindow = mainWindow.BurningWindow;
			Active();
            
            m_DiscExporterWrapper = mainWindow.DiscExporterWrapper;

            stringLoader = new StringLoader();
            m_ApplicationTitle = stringLoader.GetString("EXP_DI-EXP21_RES_1");
            // Kept as a field; no method shown here calls it.
            m_CaculateFileSize = new MainUIUitility.CaculateFileSize();
        }

        
        //自分のInstanceはロードできたかどうか
        public void Active()
        {
            // Each handler is removed before it is added, so choosing the page again never
            // subscribes twice.
            m_MainWindow.exporterMaterial -= new MainUI.ExproterMaterialHandler(DataChanged);
            // Unsubscribing a handler that was never added does nothing, so this remove-then-add
            // pair is safe for the first call as well as later ones.
            m_MainWindow.ExportButtonEnable -= new MainUI.ExportButtonEnableHandlder(m_MainWindow_ExportButtonEnable);
            m_MainWindow.exporterMaterial += new MainUI.ExproterMaterialHandler(DataChanged);
            m_MainWindow.ExportButtonEnable += new MainUI.ExportButtonEnableHandlder(m_MainWindow_ExportButtonEnable);
        }

        /// <summary>
        /// Reacts to the main window allowing or forbidding export. When export is allowed, Start
        /// and the menu still follow the three gate flags; when it is forbidden, both are switched
        /// off. Any exception is swallowed.
        /// </summary>
        private void m_MainWindow_ExportButtonEnable(object sender, MainUI.ExportButtonEnableEventArgs e)
        {
            try
            {
                if (e.isEnable)
                {
                    if (m_NoFileName || m_NoDataToExport || m_SpaceIsNotEnough)
                    {
                        this.btnStart.IsEnabled = false;
                        m_MainWindow.SetMenuEnable(false);
                    }
                    else
                    {
                        this.btnStart.IsEnabled = true;
                        m_MainWindow.SetMenuEnable(true);
                    }
                }
                else
                {
                    this.btnStart.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resets the page: it rebuilds the export data, restores the project type, title and
        /// output folder from the registry, reads the drive's space, and sets Start from the gate
        /// flags.
        /// </summary>
        private void OnLoaded(object sender, EventArgs e)
        {
            try
            {
                // Dataをリセットする
                m_VideoList = new ArrayList();
                // Both lists must exist before AddDataForExport runs, because that method clears
                // them.
                m_MapList = new ArrayList();

                // UsedSpaceを初期化する
                grdUsedSpace.ColumnDefinitions[0].Width = new GridLength((double)1 / 5, GridUnitType.Star);
                // Placeholder 1:4 bar and text, shown until UpdateUI replaces them with real
                // figures.
                grdUsedSpace.ColumnDefinitions[1].Width = new GridLength((double)4 / 5, GridUnitType.Star);
                txtUsedSpace.Text = "2.0 + 2.0 / 10.0 GB";
                
                // Media typeとTitleを初期化する
                string strCtdFileType = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, "CtDProjectFileType");
				// Restores the combo choice from the stored type. Any value other than the
				// variant's second-item code, including an empty one, selects index 0, the
				// DVD-Video entry.
				if( m_MainWindow.IsInstalledCTDBD ){
                    if( strCtdFileType == CTD_FILE_TYPE_HDMV ){
                        cboDriverType.SelectedIndex = 1;
                    }else{
                        cboDriverType.SelectedIndex = 0;
                    }
                }else{
                    if( strCtdFileType == CTD_FILE_TYPE_HDV ){
                        cboDriverType.SelectedIndex = 1;
                    }else{
                        cboDriverType.SelectedIndex = 0;
                    }
				}

                // プロジェクト・ファイルが存在する場合はそれを読む
                string strProjectName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, "CtDProjectFileName");
                // No stored title, or one that is only whitespace, defaults to today's date in
                // yyyy-MM-dd form. ExportStart deletes the stored name when the title still equals
                // that default.
                if (string.IsNullOrEmpty(strProjectName))
                {
                    DateTime dateTime = System.DateTime.Today;
                    strProjectName = dateTime.ToString(@"yyyy-MM-dd");
                }
                else if( string.IsNullOrEmpty( strProjectName.Trim() ) )
                {
                    strProjectName = System.DateTime.Today.ToString(@"yyyy-MM-dd");
                }
                txtTitle.Text = strProjectName;

                // コンテクストを設定する
                AddDataForExport();
                // AddDataForExport fills m_listSelectedTime before CalculateRequirSpace indexes
                // it, so this order must be kept.
                CalculateRequirSpace();

                // プロジェクト・ファイルが存在するフォルダがある場合はそれを読む
                // 存在しないときはマイドキュメントを指定する
                UpdateUI();

                try
                {
                    // A stored folder that is missing on disk also falls back to the Personal
                    // folder. The folder is not checked again for access here.
                    m_outfolder = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, "CtDProjectFileFolder");
                    if (m_outfolder != "" && m_outfolder != null)
                    {
                        DirectoryInfo dir = new DirectoryInfo(m_outfolder);
                        if (!dir.Exists)
                        {
                            m_outfolder = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        }
                    }
                    else
                    {
                        m_outfolder = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                    // Shown path is the folder UpdateUI tests with Directory.Exists; if that test
                    // fails, the bar is hidden.
                    txtOutputPath.Text = m_outfolder;

                    // Max Capacity, Free Spaceを獲得する
                    m_DiscExporterWrapper.GetDiskSpace(m_outfolder,
                                                        ref m_MediaFreeSpace,
                                                        ref m_MediaMaxCapacity,
                                                        ref m_MediaFreeSpace);

                    // used Spaceを獲得する
                    m_MediaUsedSpace = m_MediaMaxCapacity - m_MediaFreeSpace;
                    // Second UpdateUI call, which draws the bar with the drive figures just read.
                    // Any exception in this block only writes a debug line, so the page still
                    // loads with the earlier figures.
                    UpdateUI();
                }
                catch
                {
                    System.Diagnostics.Debug.WriteLine("load failed");
                }

                // Same gate rule as the ExportButtonEnable handler: Start is on only if the main
                // window allows output and all three flags are false.
                if (m_MainWindow.MenuOutOutEnable)
                {
                    
                    if (m_NoFileName || m_NoDataToExport || m_SpaceIsNotEnough)
                    {
                        this.btnStart.IsEnabled = false;
                        m_MainWindow.SetMenuEnable(false);
                    }
                    else
                    {
                        this.btnStart.IsEnabled = true;
                        m_MainWindow.SetMenuEnable(true);
                    }
                }
                else
                {
                    this.btnStart.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }
            }
            catch
            {
                System.Diagnostics.Debug.WriteLine("load failed");
            }
        }

        /// <summary>
        /// Drops both subscriptions that Active added; Active adds them again when the page is
        /// chosen again.
        /// </summary>
        private void OnUnloaded(object sender, EventArgs e)
        {
            m_MainWindow.exporterMaterial -= new MainUI.ExproterMaterialHandler(DataChanged);
            m_MainWindow.ExportButtonEnable -= new MainUI.ExportButtonEnableHandlder(m_MainWindow_ExportButtonEnable);
        }

        /// <summary>
        /// A title that is empty or only whitespace sets m_NoFileName. The button and menu state
        /// are then re-evaluated with the same gate rule used elsewhere.
        /// </summary>
        private void OnTitleChanged(object sender, EventArgs e)
        {

            string strTitle = txtTitle.Text;
            if (string.IsNullOrEmpty(txtTitle.Text.Trim()))
            {
                m_NoFileName = true;
            }
            else
            {
                m_NoFileName = false;
            }

            if (m_MainWindow.MenuOutOutEnable)
            {
                if (m_NoFileName || m_NoDataToExport || m_SpaceIsNotEnough)
                {
                    this.btnStart.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }
                else
                {
                    this.btnStart.IsEnabled = true;
                    m_MainWindow.SetMenuEnable(true);
                }
            }
            else
            {
                this.btnStart.IsEnabled = false;
                m_MainWindow.SetMenuEnable(false);
            }
        }

        private void OnOutPutPathChanged(object sender, EventArgs e)
        {
            // Stores every change of the path box straight into the registry key that OnLoaded
            // reads.
            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, "CtDProjectFileFolder", txtOutputPath.Text);
        }

        /// <summary>
        /// Turns the combo index into a project-type code and stores it. The mapping is the same
        /// one GetCtdFileType uses, so the two must change together. A negative index, meaning no
        /// selection, writes nothing.
        /// </summary>
        private void On_SelectChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                //０か1
                if (this.cboDriverType.SelectedIndex < 0)
                {
                    return;
                }
                string strProFileType = "";
                int selectedIndex = this.cboDriverType.SelectedIndex;
                if( m_MainWindow.IsInstalledCTDBD ){
                    if (selectedIndex == 1)
                    {
                        strProFileType = CTD_FILE_TYPE_HDMV;
                    }
                    else
                    {
                        strProFileType = CTD_FILE_TYPE_DVD_VIDEO;
                    }
                }else {
                    if (selectedIndex == 1)
                    {
                        strProFileType = CTD_FILE_TYPE_HDV;
                    }
                    else
                    {
                        strProFileType = CTD_FILE_TYPE_DVD_VIDEO;
                    }
                }
                //プロジェクトファイルタイプをレジストリに書く
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, "CtDProjectFileType", strProFileType);
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Rebuilds the export data, then the size estimate, then the bar, in that order, each step
        /// using the results of the one before. Any exception is swallowed.
        /// </summary>
        private void DataChanged(object sender, EventArgs e)
        {
            try
            {
                AddDataForExport();

                CalculateRequirSpace();

                UpdateUI();
            }
            catch 
            {
            }
        }

        private void CalculateRequirSpace()
        {
            // Estimates output size. Each video counts its file size scaled by the share of its
            // duration that is selected. For example, a 600 MB file of 60000 ms with 30000 ms
            // selected adds 300 MB. Each still counts its full file size. Files that do not exist
            // add nothing.
            try
            {
                m_MediaRequireSpace = 0;
                for (int i = 0; i < m_VideoList.Count; i++)
                {
                    FileInfo fileInfo = new FileInfo((m_VideoList[i] as videoData).fileName);
                    if (fileInfo.Exists)
                    {
                        // Multiplies before dividing, so small selections are not rounded to zero.
                        // A zero duration throws DivideByZeroException; the catch then keeps the
                        // total as summed up to that item.
                        m_MediaRequireSpace = m_MediaRequireSpace + (fileInfo.Length * m_listSelectedTime[i]) / (long)(m_VideoList[i] as videoData).ulDurationMilliSec;
                    }
                }

                // Stills are counted only if the video loop finished without an exception.
                for (int i = 0; i < m_MapList.Count; i++)
                {
                    FileInfo fileInfo = new FileInfo(((stillData)m_MapList[i]).source);
                    if (fileInfo.Exists)
                    {
                        m_MediaRequireSpace = m_MediaRequireSpace + fileInfo.Length;
                    }
                }
            }
            catch
            {
            }
        }

        private void AddDataForExport()
        {
            // Converts the main window's collections into wrapper records and passes them to the
            // disc exporter. It also sets m_NoDataToExport and the selected-time totals.
            // Everything is cleared first, so calling it again replaces the data rather than
            // adding to it.
            try
            {
                m_VideoList.Clear();
                m_MapList.Clear();
                m_listSelectedTime.Clear();
                // Reset together with the lists, so the two-hour check sees only the current data.
                m_AllSelectedTime = 0;

                // 長さのチェックは、VideoInfoが作られる時点で一本あたりの長さをチェックしているので、作られたデータは正しいというポリシを反映。

                for (int i = 0; i < m_MainWindow.VideoCollection.Count; i++)
                {
                    JALNOTIAVideoInfo Info = m_MainWindow.VideoCollection[i];

                    videoData temp = new videoData();
                    // Display fields fall back in order: an empty Title uses Name, an empty
                    // recording time uses the change date, and an empty channel becomes
                    // string.Empty.
                    if (string.IsNullOrEmpty(Info.Title))
                    {
                        temp.title = Info.Name;
                    }
                    else
                    {
                        temp.title = Info.Title;
                    }
                    if (string.IsNullOrEmpty(Info.RecordingDateTime))
                    {
                        temp.recordingDatetime = Info.ChangeDate;
                    }
                    else
                    {
                        temp.recordingDatetime = Info.RecordingDateTime;
                    }

                    if (string.IsNullOrEmpty(Info.ChannelName))
                    {
                        temp.channelName = string.Empty;
                    }
                    else
                    {
                        temp.channelName = Info.ChannelName;
                    }
                    temp.programInformation = Info.ProgramInformation;
                    temp.fileName = Info.FileName;
                    // Every video is flagged for conversion here, whatever its format; the
                    // per-format IsNeedConvertFor... helpers are used only for path-length
                    // estimates.
                    temp.bNeedConvert = true;
                    
                    temp.ulDurationMilliSec = Info.FileDuration;
                    temp.ulFrameNum = Info.FrameNumber;
                    temp.Bitrate = (uint)Info.Bitrate;
                    temp.Framerate = (uint)Info.FramerateEx;
                    temp.FramerateBase = (uint)Info.FramerateBase;
                    temp.videoBitrate = (uint)Info.VideoBitrate;
                    temp.videoFormat = Info.OrientationVideoFormat;
                    temp.mediaType = Info.OrientationType;
                    temp.width = Info.WidthSize;
                    temp.height = Info.HeightSize;
                    temp.extendName = Info.ExtendName;
                    temp.bDrpTimelineEx = Info.IsTimeLineEX;
                    temp.strDrpEditInfo = Info.DrpEditInfo;
                    temp.strMediaGuid = Info.GUID;

                    // Maps the pool-bar aspect value to the exporter's aspect ratio code through
                    // the helper.
                    temp.dwAspectRatio = DiscExporterHelper.GetAspectRatioFromPoolBar(Info.AspectVal);
                    temp.mediaType = Info.OrientationType;
                    temp.height = Info.HeightSize;
                    temp.width = Info.WidthSize;
                    temp.bitrateType = Info.BitrateType;
                    temp.audioType = Info.AudioType;
                    temp.dwAudioBitrate = (uint)Info.AudioBitrate;
                    temp.channels = Info.Channels;
                    temp.audioCodec = Info.AudioCodec;
                    temp.bHasClosedCaption = Info.HasClosedCaption;
                    temp.bDvrms = Info.IsDvrms;
                    temp.videoCodec = Info.VideoCodec;
                    temp.videoSubType = Info.VideoSubType;
                    temp.videoSystemType = Info.VideoSystemType;
                    temp.sceneInfoList = new ArrayList();

                    ObservableCollection<JALNOTIADivision> divisionColection = Info.DivisionCellection;

                    // When no divisions are present, the whole file is selected; otherwise only
                    // marked divisions count.
                    uint selectedTime = 0;

                    // 区間削除しない
                    if ((divisionColection == null) ||
                        (divisionColection.Count < 1))
                    {
                        selectedTime = Info.FileDuration;
                    }
                    // 区間削除する
                    else
                    {
                        // Each marked division becomes a scene, and the durations are summed. For
                        // example, marked divisions of 10000 ms and 5000 ms give selectedTime
                        // 15000, and unmarked ones add nothing. If divisions exist but none is
                        // marked, selectedTime stays 0.
                        for (int j = 0; j < divisionColection.Count; j++)
                        {
                            if (divisionColection[j].IsMarked == true)
                            {
                                sceneInfo scene = new sceneInfo();
                                scene.inPoint = divisionColection[j].IntPoint;
                                // The out point steps back one unit only when the division's out
                                // time differs from its out point. The out frame number below
                                // always steps back by one.
                                if (divisionColection[j].OutTime != divisionColection[j].OutPoint)
                                {
                                    scene.outPoint = divisionColection[j].OutPoint - 1;
                                }
                                else
                                {
                                    scene.outPoint = divisionColection[j].OutPoint;
                                }

                                scene.inMsec = divisionColection[j].InTime;
                                scene.outMsec = divisionColection[j].OutTime;
                                // Every scene built here gets state 1.
                                scene.state = 1;

                                scene.inFrameNo = divisionColection[j].InFrameNo;
                                scene.outFrameNo = divisionColection[j].OutFrameNo - 1;
                                temp.sceneInfoList.Add(scene);
                                selectedTime += divisionColection[j].Duration;
                            }
                        }
                    }

                    // Added at the same index as the videoData below, which keeps
                    // m_listSelectedTime aligned with m_VideoList.
                    m_listSelectedTime.Add(selectedTime);
                    m_AllSelectedTime = m_AllSelectedTime + selectedTime;

                    m_VideoList.Add(temp);
                }

                for (int i = 0; i < m_MainWindow.ImageCollection.Count; i++)
                {
                    // Each image becomes a stillData record whose caption is its photo time. The
                    // record time is used, or the change date when that is empty.
                    JALNOTIAImage Info = m_MainWindow.ImageCollection[i];

                    stillData s = new stillData();

                    if (string.IsNullOrEmpty(Info.RecordDateTime))
                    {
                        s.photoDateTime = Info.ChangeDate;
                    }
                    else
                    {
                        s.photoDateTime = Info.RecordDateTime;
                    }
                    s.captionTitle = s.photoDateTime;
                    s.source = Info.FileName;

                    m_MapList.Add(s);
                }

                // Passes the rebuilt lists to the wrapper each time, so the wrapper always holds
                // the current selection.
                m_DiscExporterWrapper.SetVideoData(m_VideoList);
                m_DiscExporterWrapper.SetStillData(m_MapList);

                // データはないの場合、チェックを行う
                if (m_VideoList.Count < 1 && m_MapList.Count < 1)
                {
                    // Data counts as present if there is at least one video or one still.
                    m_NoDataToExport = true;
                }
                else
                {
                    m_NoDataToExport = false;
                }
            }
            catch
            {
            }
        }

        private string ChangeSpaceToString(long mediaSpace, string unit)
        {
            // Formats a byte count in GB, MB or KB, rounding half up. For GB and MB it rounds to
            // one decimal. For example, 1,400,000,000 bytes times 10 divided by ONE_GB gives 13
            // with a remainder below half, so the result is "1.3". An unknown unit returns "" and
            // an exception returns "1.0".
            try
            {
                string returnValue = "";
                long divisionPart = 0;
                long integerPart = 0;

                if (unit == "GB")
                {
                    integerPart = (mediaSpace * 10) / ONE_GB;
                    divisionPart = (mediaSpace * 10) % ONE_GB;

                    // Twice the remainder compared with the divisor rounds the last tenth up when
                    // the dropped part is at least one half.
                    if (ONE_GB <= (divisionPart * 2))
                    {
                        integerPart++;
                    }

                    returnValue = string.Format("{0:f1}", integerPart / 10.0); ;
                }
                else if (unit == "MB")
                {
                    integerPart = (mediaSpace * 10) / ONE_MB;
                    divisionPart = (mediaSpace * 10) % ONE_MB;

                    if (ONE_MB <= (divisionPart * 2))
                    {
                        integerPart++;
                    }

                    returnValue = string.Format("{0:f1}", integerPart / 10.0); ;
                }
                else if (unit == "KB")
                {
                    // At 1 KB or more the value is shown as a whole number. For example, 1536
                    // bytes gives 1 with a remainder of 512; 512 × 2 reaches 1024, so the result
                    // is "2". Below 1 KB one decimal is kept, so 512 bytes gives "0.5".
                    if (mediaSpace >= ONE_KB)
                    {
                        integerPart = mediaSpace / ONE_KB;
                        divisionPart = mediaSpace % ONE_KB;

                        if (ONE_KB <= (divisionPart * 2))
                        {
                            integerPart++;
                        }
                        returnValue = string.Format("{0:D}", integerPart);
                    }
                    else
                    {
                        integerPart = (mediaSpace * 10) / ONE_KB;
                        divisionPart = (mediaSpace * 10) % ONE_KB;

                        if (ONE_KB <= (divisionPart * 2))
                        {
                            integerPart++;
                        }
						returnValue = string.Format( "{0:f1}", integerPart / 10.0 );
					}
                }

                return returnValue;
			}
			catch
			{
				return "1.0";
			}
        }

        private string GetAddUnit()
        {
            if (m_MediaUsedSpace >= ONE_GB
                || m_MediaRequireSpace >= ONE_GB
               || m_MediaMaxCapacity >= ONE_GB)
            {
                return @"GB";
            }

            if (m_MediaUsedSpace >= ONE_MB
                || m_MediaRequireSpace >= ONE_MB
                || m_MediaMaxCapacity >= ONE_MB)
            {
                return @"MB";
            }

            return @"KB";
        }

        private string GetOtherUnit()
        {
            // Chooses the largest unit that any of used, required or capacity reaches, so all
            // three figures in the bar text share one unit. For example, a 4.7 GB capacity makes a
            // 500 MB used space show as GB.
            if (m_MediaUsedSpace >= ONE_GB
                || m_MediaMaxCapacity >= ONE_GB
                || m_MediaRequireSpace >= ONE_GB)
            {
                return @"GB";
            }

            if (m_MediaUsedSpace >= ONE_MB
               || m_MediaMaxCapacity >= ONE_MB
               || m_MediaRequireSpace >= ONE_MB)
            {
                return @"MB";
            }
            return @"KB";
        }

        //ドライブへのアクセス権チェックメソッド
        private bool IsCanAccess(DirectoryInfo directoryInfo)
        {
            // Listing the folder's entries is the access test. Only UnauthorizedAccessException
            // turns into false; any other exception goes back to the caller.
            try
            {
                directoryInfo.GetFileSystemInfos();                
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        //書き込み権限チェックメソッド
        private bool IsCanCreateFile(string createPath)
        {
            // Tests write access by creating and deleting a uniquely named file inside createPath.
            // Any exception along the way returns false.
            try
            {
                // 確実に作成できる一時ファイル名を生成
                string tempFilepath = Path.GetTempFileName();
                // GetTempFileName creates an empty file in the temp folder. It is deleted straight
                // away, and only its unique name is reused.
                string tempDirectoryPath = Path.GetTempPath();

                // 一時ファイルを作成して、生成されたパスを使用する
                File.Delete(tempFilepath);
                // Moves the unique name from the temp folder into the target folder by replacing
                // the temp-path prefix.
                string generatedTempFilePath = tempFilepath.Replace(tempDirectoryPath, createPath + @"\");

                FileStream fileStream = File.Create(generatedTempFilePath);
                fileStream.Close();
                File.Delete(generatedTempFilePath);

                return true;
            }
            catch
            {
                return false;
            }
        }
        
        //フォルダ選択ダイアログ用初期化パスを設定するメソッド
        private void SetFolderSelectorPath(string filePath)
        {
            // Gives the folder dialog its starting path. A missing or hidden folder is still
            // passed along but marked invalid, so the dialog does not use it as the start.
            if (Directory.Exists(filePath))
            {
                // 隠しフォルダの場合は、コンテナーの初期化パスを無効とする。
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
        /// Lets the user pick an output folder. It accepts a UNC path straight away. Otherwise the
        /// pick must be a non-root folder on a fixed, removable or network drive that can be listed
        /// and written to. An accepted folder re-reads the drive space and redraws the bar.
        /// </summary>
        private void OnReference(object sender, RoutedEventArgs e)
        {
            // A zero timeout only tests the signal, so the dialog opens only while that handle is
            // set and never blocks the UI thread.
            if (EventWaitHandleHelper.GetEventSignal.WaitOne(0,false))
            {
                FolderSelector.FolderSelectorProxy folderDlogProxy;

                bool retFlag = false;
                try
                {                    
                    folderDlogProxy = new FolderSelector.FolderSelectorProxy();
                    folderDlogProxy.Owner = m_MainWindow;

                    //現在設定されているフォルダがネットワークドライブの場合、
                    //マイドキュメントを初期選択フォルダとして設定する
                    bool networkCheckFlg = m_outfolder.StartsWith(NETPATH_MARK);

                    // The dialog starts at the current folder only if it is neither a UNC path nor
                    // on a network drive; otherwise it starts at the Personal folder.
                    if (false == networkCheckFlg)
                    {
                        System.IO.DriveInfo driveInfo = new System.IO.DriveInfo(m_outfolder);
                        if (driveInfo.DriveType != System.IO.DriveType.Network)
                        {
                            SetFolderSelectorPath(m_outfolder);
                        }
                        else
                        {
                            SetFolderSelectorPath(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                        }
                    }
                    else
                    {
                        SetFolderSelectorPath(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                    }

                    // The sub-window handle stays reset while the dialog is open and is set again
                    // after it closes.
                    EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
                    if (folderDlogProxy.ShowDialog() == true)
                    {
                        DirectoryInfo selectFolder = new DirectoryInfo(folderDlogProxy.SelectedPath);

                        // 選択されたフォルダの文字列を取得する
                        string driveInfoStr = selectFolder.ToString();
                        
                        // UNC selections skip the root, drive-type and write checks below.
                        if (driveInfoStr.StartsWith(NETPATH_MARK))
                        {
                            //ネットワークドライブが選択されたとき
                            retFlag = true;
                        }
                        else if (null == selectFolder.Parent)
                        {
                            //ルートディレクトリが選択されたとき
                            retFlag = false;
                        }
                        else
                        {
                            //それ以外のフォルダが選択されたとき
                            // 選択されたフォルダのルート文字列を取得する
                            System.IO.DriveInfo driveInfo = new System.IO.DriveInfo(selectFolder.Root.ToString());
                            // Each drive type outside these three is refused.
                            if (driveInfo.DriveType == System.IO.DriveType.Fixed || driveInfo.DriveType == System.IO.DriveType.Removable || driveInfo.DriveType == System.IO.DriveType.Network)
                            {
                                if (IsCanAccess(selectFolder))
                                {
                                    if (IsCanCreateFile(selectFolder.FullName))
                                    {
                                        retFlag = true;
                                    }
                                    else
                                    {
                                        // 読み取り専用
                                        retFlag = false;
                                    }
                                }
                                else
                                {
                                    // アクセス拒否
                                    retFlag = false;
                                }
                            }
                            else
                            {
                                // ハードドライブでなかったら終了
                                retFlag = false;
                            }
                        }
                        
                        // retFlagがfalseだったら終了
                        if (retFlag == true)
                        {
                            // ここでtxtOutputPath.Textの変更通知が発生
                            txtOutputPath.Text = folderDlogProxy.SelectedPath;
                            // The text is checked for empty again before it becomes the output
                            // folder and the source of the drive figures.
                            if ((txtOutputPath.Text != "") && (txtOutputPath.Text != null))
                            {
                                m_outfolder = txtOutputPath.Text;

                                // Max Capacity, Free Spaceを獲得する
                                m_DiscExporterWrapper.GetDiskSpace(m_outfolder,
                                                                    ref m_MediaFreeSpace,
                                                                    ref m_MediaMaxCapacity,
                                                                    ref m_MediaFreeSpace);

                                // used Spaceを獲得する
                                m_MediaUsedSpace = m_MediaMaxCapacity - m_MediaFreeSpace;

                                UpdateUI();
                            }
                        }
                    }
                    EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Converts a byte count into a number through the JALNOTIADirectoryInfo helpers, choosing
        /// the unit by size. 1099511627776 is 1024 to the fourth power, so values of that size or
        /// more go through ConvertToTB, and the smaller ranges go to GB, MB or KB. Counts below 1
        /// KB go through ConvertToGBReduce. An exception returns the value as computed so far,
        /// which starts at 0.
        /// </summary>
        private double CaculateDiskUseInfo(long diskSpace)
        {
            double usedDiskSpace = 0;

            try
            {
                //TBとして表示できる場合はTBで表示する
                if (diskSpace >= 1099511627776)
                {
                    usedDiskSpace = JALNOTIADirectoryInfo.ConvertToTB(diskSpace);
                }
                //1GB以上はGBで表示する
                else if (diskSpace < 1099511627776 && diskSpace >= ONE_GB)
                {
                    usedDiskSpace = JALNOTIADirectoryInfo.ConvertToGBReduce(diskSpace);
                }
                //1MB以上はMBで表示する
                else if (diskSpace < ONE_GB && diskSpace >= ONE_MB)
                {
                    usedDiskSpace = JALNOTIADirectoryInfo.ConvertToMB(diskSpace);
                }
                //1KB以上はKBで表示する
                else if (diskSpace < ONE_MB && diskSpace >= ONE_KB)
                {
                    usedDiskSpace = JALNOTIADirectoryInfo.ConvertToKB(diskSpace);
                }
                else
                {
                    usedDiskSpace = JALNOTIADirectoryInfo.ConvertToGBReduce(diskSpace);
                }

                return usedDiskSpace;
            }
            catch
            {
                return usedDiskSpace;
            }
        }

        private void UpdateUI()
        {
            // Redraws the space bar from the byte fields and sets m_SpaceIsNotEnough. If the
            // output folder does not exist, the bar is hidden and the flag is left unchanged.
            try
            {
                double usedSpacePercent = 0;
                double requireSpacePercent = 0;
                double remainSpacePercent = 0;

                if (true != Directory.Exists(txtOutputPath.Text.Trim()))
                {
                    txtUsedSpace.Text = "";
                    grdUsedSpace.Visibility = Visibility.Hidden;
                    return;
                }

                grdUsedSpace.Visibility = Visibility.Visible;
                double doubleMediaMaxCapacity = CaculateDiskUseInfo(m_MediaMaxCapacity);
                double doubleMediaUsedSpaceDivisionToGB = CaculateDiskUseInfo(m_MediaUsedSpace);
                // Used and maximum are compared in bytes, so both share the same unit in the
                // test. A zero capacity turns the bar full
                // and red, which also avoids dividing by zero below.
                if (m_MediaUsedSpace >= m_MediaMaxCapacity || m_MediaMaxCapacity == 0)
                {
                    usedSpacePercent = 1;
                    Bar_Fill_Orange.Fill = Bar_Fill_Red;
                    Bar_Stroke_Orange.Fill = Bar_Stroke_Red;
                    Bar_Fill.Fill = Bar_Fill_Red;
                    Bar_Stroke.Fill = Bar_Stroke_Red;
                    m_SpaceIsNotEnough = true;
                }
                else
                {
                    // For example, with capacity 100 GB, used 60 GB and required 30 GB, the used
                    // share is 0.6, the required share 0.3 and the free share 0.1. If 50 GB were
                    // required, used plus required would reach capacity, so the required share
                    // becomes 0.4, the free share 0, and the bar turns red.
                    usedSpacePercent = (double)m_MediaUsedSpace / m_MediaMaxCapacity;
                    if ((m_MediaUsedSpace + m_MediaRequireSpace) >= m_MediaMaxCapacity)
                    {
                        // Caps the required share so the used and required shares never add up to
                        // more than the whole bar.
                        requireSpacePercent = 1 - usedSpacePercent;
                        Bar_Fill_Orange.Fill = Bar_Fill_Red;
                        Bar_Stroke_Orange.Fill = Bar_Stroke_Red;
                        Bar_Fill.Fill = Bar_Fill_Red;
                        Bar_Stroke.Fill = Bar_Stroke_Red;
                        m_SpaceIsNotEnough = true;
                    }
                    else
                    {
                        requireSpacePercent = (double)m_MediaRequireSpace / m_MediaMaxCapacity;
                        Bar_Fill_Orange.Fill = brushRequireFill;
                        Bar_Stroke_Orange.Fill = brushRequireStroke;
                        Bar_Fill.Fill = brushUsedFill;
                        Bar_Stroke.Fill = brushUsedStroke;
                        m_SpaceIsNotEnough = false;
                    }
                }
                      

                // With a full used bar the required share is still 0, so the free share is 0 as
                // well.
                remainSpacePercent = 1 - usedSpacePercent - requireSpacePercent;
                string unit = GetOtherUnit();
                txtUsedSpace.Text =
                     ChangeSpaceToString(m_MediaUsedSpace, unit) + " + " +
                     ChangeSpaceToString(m_MediaRequireSpace, unit) + " / " +
                     ChangeSpaceToString(m_MediaMaxCapacity, unit) + " " + unit;

                // Star widths are relative, so the three shares divide the grid in their own
                // ratio.
                grdUsedSpace.ColumnDefinitions[0].Width = new GridLength(usedSpacePercent, GridUnitType.Star);
                grdUsedSpace.ColumnDefinitions[1].Width = new GridLength(requireSpacePercent, GridUnitType.Star);
                grdUsedSpace.ColumnDefinitions[2].Width = new GridLength(remainSpacePercent, GridUnitType.Star);

                // This only turns Start off. Turning it on is left to OnTitleChanged, OnLoaded and
                // the ExportButtonEnable handler.
                if (m_MainWindow.MenuOutOutEnable)
                {
                    
                    if (m_NoFileName || m_NoDataToExport || m_SpaceIsNotEnough)
                    {
                        this.btnStart.IsEnabled = false;
                        m_MainWindow.SetMenuEnable(false);
                    }
                }
                else
                {
                    this.btnStart.IsEnabled = false;
                    m_MainWindow.SetMenuEnable(false);
                }
            }
            catch 
            {
            }
        }

        public void ExportStart(object sender, RoutedEventArgs e)
        {
            // Runs the export after checks in a fixed order: guest account, output folder, data
            // present, total video time, two-hour selection limit, title characters, path length,
            // still count and source files. The first check that fails returns, in most cases
            // after a message. Only then are the DVD settings and data passed to the wrapper and
            // the burning window shown as a modal dialog.
            try
            {
                try
                {
                    if (ExporterAppMgr.CheckIsGuestUser())
                    {
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_LIMIT_OF_GUEST_ACCOUNT"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }

                    // The outputting handle stays reset during the export. The finally block sets
                    // it again on every exit, including the guest return that happens before this
                    // line.
                    EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Reset();

                    if (string.IsNullOrEmpty(m_outfolder.Trim()))
                    {
                        return;
                    }
                    else
                    {
                        // A missing folder is created only after the user confirms. The default
                        // answer is No, and declining ends the export quietly.
                        if (false == Directory.Exists(m_outfolder.Trim()))
                        {
                            if (OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CONFIRM_CREATE_AN_OUTPUT_FOLDER"),
                                stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                            {
                                //出力先フォルダを作成する
                                if (false == isCreateFolderSuccess(m_outfolder.Trim()))
                                {
                                    //作成できない理由は、アクセス権がない及び不正なパスが挙られるが
                                    //一括に教えてしまう
                                    OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANR_CREATE_AN_OUTPUT_FOLDER"),
                                        stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                                    UpdateUI();
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    }

                    // データはない時ボタンをかかない
                    if (m_VideoList.Count < 1 && m_MapList.Count < 1)
                    {
                        return;
                    }

                    // 時間のチェック
                    ulong errorTotalDuration = 0;

                    // The helper reports the offending total through errorTotalDuration, which is
                    // formatted into the message.
                    if (false == DiscExporterHelper.CheckTotalVideoTime(m_VideoList, ref errorTotalDuration))
                    {
                        string strDurationError = stringLoader.GetString("EXP_MES_CANT_EXPORT_SO_LONG_FILE");
                        string delError = String.Format(strDurationError, errorTotalDuration);
                        OnimushaUICommon.MessageBox.Show(delError, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    //チャプター挿入有りのプロジェクトファイルの総時間制限 現在は２時間
                    if (m_AllSelectedTime > TWO_HOUR)
                    {
                        // TWO_HOUR is 7,200,000 ms, that is two hours, compared with the sum of
                        // the selected times from AddDataForExport.
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_DURATION_EXCEEDED_HD_PROJECT_FILE"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

					ExporterWrapper.dvdInformation strDVDInformation = new ExporterWrapper.dvdInformation();
					string strVMode;
                    // The work type follows the combo index with the same variant split as
                    // GetCtdFileType. With the Blu-ray variant, 1 means VIDEO_MK; otherwise, 1
                    // means COPY_XML_UPDATE. Index 0 or any other value means COPY_XML_CONVERT.
                    if (m_MainWindow.IsInstalledCTDBD)
                    {
						int iSelectedIndex = cboDriverType.SelectedIndex;
						switch( iSelectedIndex )
						{
							case 0:
                                m_BurningWindow.WorkType = fileConvertType.FCT_MGT_COPY_XML_CONVERT;
                                break;

                            case 1:
                                m_BurningWindow.WorkType = fileConvertType.FCT_MGT_VIDEO_MK;
                                break;

                            default:
								m_BurningWindow.WorkType = fileConvertType.FCT_MGT_COPY_XML_CONVERT;
                                break;
                        }
                    }
                    else
                    {
						switch( cboDriverType.SelectedIndex )
                        {
							case 0:
								m_BurningWindow.WorkType = fileConvertType.FCT_MGT_COPY_XML_CONVERT;
								break;

							case 1:
								m_BurningWindow.WorkType = fileConvertType.FCT_MGT_COPY_XML_UPDATE;
								break;

							default:
								m_BurningWindow.WorkType = fileConvertType.FCT_MGT_COPY_XML_CONVERT;
								break;
						}
					}

                    // The DVD top menu is always set to off.
                    strDVDInformation.topMenuStart = "off";

					strVMode = RegisterEditor.Read(	OnimushaType.EXPORTER,
													OnimushaModule.Common,
													"VideoMode" );
					// The wrapper's video system flag is true for NTSC. Any stored mode other than
					// the PAL code selects NTSC.
					if( strVMode == VIDEO_MODE_PAL ){
                        m_DiscExporterWrapper.SetVideoSystem(false);
                        strDVDInformation.systemInformation = "pal";
					}else{
                        m_DiscExporterWrapper.SetVideoSystem(true);
                        strDVDInformation.systemInformation = "ntsc";
					}

                    // Project nameのチェック
                    string temStr = txtTitle.Text;

                    // スペースを削除していく
                    int findLoc = -1;    
                    // Removes all spaces only from this working copy used in the checks. The title
                    // passed on later is txtTitle trimmed, with its inner spaces kept.
                    findLoc = temStr.IndexOf(" ");
                    while (findLoc >= 0)
                    {
                        temStr = temStr.Remove(findLoc, 1);
                        findLoc = temStr.IndexOf(" ");
                    }

                    // スペースを削除して、データがない場合はエラーとする
                    if (temStr == "")
                    {
                        return;
                    }
                    else
                    {
                        // 予約されている言葉のチェック
                        if (temStr.IndexOf("/") >= 0
                         || temStr.IndexOf(@"\") >= 0
                         || temStr.IndexOf(":") >= 0
                         || temStr.IndexOf("*") >= 0
                         || temStr.IndexOf("?") >= 0
                         || temStr.IndexOf("\"") >= 0
                         || temStr.IndexOf("<") >= 0
                         || temStr.IndexOf(">") >= 0
                         || temStr.IndexOf("|") >= 0)
                        {
                            // Any of the characters / \ : * ? " < > | in the title stops the
                            // export. This check also keeps wildcards out of the file pattern that
                            // IsCanCreateProjectFile builds from the title.
                            OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_INVALID_FILE_NAME_CHAR"),
                              m_ApplicationTitle,
                              MessageBoxButton.OK,
                              MessageBoxImage.Warning);
                            //名称に使用できない文字が指定された場合、
                            //エラーのメッセージダイアログを表示して終了する
                            return;
                        }
                        // パスの文字列長さのチェック
                        if (!CheckMathPath())
                        {
                            // CheckMathPath adds the folder, the title with ".ctd", the ".files\"
                            // folder and the longest converted video name. A sum above 259 stops
                            // the export.
                            OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_MAX_PATH_OVER"),
                                          m_ApplicationTitle,
                                          MessageBoxButton.OK,
                                          MessageBoxImage.Warning);
                            return;
                        }

                        //プロジェクトファイル名称が今日の日付のみの場合はレジストリから削除する
                        if (!Regex.IsMatch(txtTitle.Text.Trim(), @"^\d{4}-\d{2}-\d{2}$"))
                        {
	                        // Any title not in the yyyy-MM-dd pattern is saved for next time. A
	                        // title in that pattern is saved only if it differs from today's date.
	                        // Today's date deletes the stored name, so the next load defaults to
	                        // that day's date again.
	                        strDVDInformation.contentTitle = txtTitle.Text.Trim();
	                        //このデータをレジストに書く
	                        RegisterEditor.Write(OnimushaType.EXPORTER,
	                                             OnimushaModule.DVD,
	                                             "CtDProjectFileName",
	                                             txtTitle.Text.Trim());
                        }
                        else if (txtTitle.Text.Trim() != System.DateTime.Now.ToString(@"yyyy-MM-dd"))
                        {
	                        strDVDInformation.contentTitle = txtTitle.Text.Trim();
	                        //このデータをレジストに書く
	                        RegisterEditor.Write(OnimushaType.EXPORTER,
	                                             OnimushaModule.DVD,
	                                             "CtDProjectFileName",
	                                             txtTitle.Text.Trim());
						}                        
                        else
                        {
                            strDVDInformation.contentTitle = txtTitle.Text.Trim();
                            RegisterEditor.Delete(OnimushaType.EXPORTER,
                                                 OnimushaModule.DVD,
                                                 "CtDProjectFileName");
                        }

                        // List names come from localized strings.
                        strDVDInformation.cutListName = stringLoader.GetString("EXP_GENERAL_MOVIE");
                        strDVDInformation.stillListName = stringLoader.GetString("EXP_GENERAL_SLIDE_SHOW");
                        //決めたDVD情報をコンテキストに入る
                        m_DiscExporterWrapper.SetDVDInformation(strDVDInformation);

                        // 出力先の設定
                        if (txtOutputPath.Text != "")
                        {
                            // An empty path box falls back to a fixed folder path.
                            m_DiscExporterWrapper.SetCTDFolderPath(txtOutputPath.Text);
                        }
                        else
                        {
                            m_DiscExporterWrapper.SetCTDFolderPath(@"D:\Click to DVD 2");
                        }

                        // データの数チェック
                        if (m_MapList.Count > MAPMAXCOUNT)
                        {
                            // More than MAPMAXCOUNT (495) stills stops the export.
                            OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANT_BURN_SO_MANY_STILL_FILES"),
                                            m_ApplicationTitle,
                                            MessageBoxButton.OK,
                                            MessageBoxImage.Warning);
                            return;
                        }

                        // ファイルの存在のチェック
                        if (true != IsFileAllExist())
                        {
                            // Videos flagged bDrpTimelineEx are not checked for a file on disk;
                            // all other source files must exist.
                            OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_NOT_FIND_SOURCE_FILES"),
                                            m_ApplicationTitle,
                                            MessageBoxButton.OK,
                                            MessageBoxImage.Warning);
                            return;
                        }

                        #region OnimushaAppsから追加してきた部分
                        //Exportが開始されたタイミングで認証サーバを閉じて認証フラグ等の情報をクリアする
                        this.m_MainWindow.DestroyAuthoringServer();

                        //新たに初期化処理を走らせるため、初期化エラーから始める。
                        this.m_MainWindow.InitialFailedPosition     = 3;
                        //新たに初期化処理を走らせるため、初期化が完了してない状態にする。
                        this.m_MainWindow.DiscWrapperInitialCompleted = false;
                        #endregion

                        // After the authoring server is closed and the main window's init state is
                        // reset, the data is rebuilt once more, so the wrapper holds current lists
                        // when the burning window opens.
                        AddDataForExport();

                        m_DiscExporterWrapper.SetNeedDeleteDvrmsMidFile(false);
                        m_BurningWindow.Owner = m_MainWindow;
                        // ShowDialog blocks until the burning window closes; the owner is cleared
                        // afterwards.
                        m_BurningWindow.ShowDialog();
                        m_BurningWindow.Owner = null;
                    }
                }
                catch
                {
                }
            }
            finally
            {
                // Runs on every exit from the try, including the early returns and swallowed
                // exceptions.
                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Set();
            }
        }

        /// <summary>
        /// Plain access to the wrapper set in the constructor.
        /// </summary>
        public CIDiscExporterWrapper DiscExporterWrapper
        {
            get { return m_DiscExporterWrapper; }
            set { m_DiscExporterWrapper = value;  }
        }

        /// <summary>
        /// Plain access to the shared burning window that ExportStart shows.
        /// </summary>
        public DiscBurningProgressUI BurningWindow
        {
            get
            {
                return m_BurningWindow;
            }

            set
            {
                m_BurningWindow = value;
            }
        }

        /// <summary>
        /// Returns false at the first video whose file is missing, skipping those flagged
        /// bDrpTimelineEx. Stills are not checked. An empty list returns true.
        /// </summary>
        private bool IsFileAllExist()
        {
            for (int i = 0; i < m_VideoList.Count; i++)
            {
                videoData temp = m_VideoList[i] as videoData;
                if (!temp.bDrpTimelineEx && !File.Exists(temp.fileName))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 出力先フォルダの作成を行う
        /// </summary>
        /// <returns> true:作成成功
        /// false:作成失敗 </returns>
        private bool isCreateFolderSuccess(string outputFolder)
        {
            // CreateDirectory also creates missing parent folders; any exception, such as a denied
            // or invalid path, gives false.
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
        /// CTD用ビデオデータを作成する際に必要な拡張子を取得する。
        /// </summary>
        /// <param name="data">オリジナルデータ</param>
        /// <param name="ext">コンバートするのに必要な拡張子</param>
        /// <returns>コンバートが必要かどうか</returns>
        private bool IsNeedConvertForCTDVideo(videoData data, ref string ext)
        {
            // For DVD-Video, DV25, DV50 and MPEG-2 HD 720/1080 sources always convert to .mpg. Any
            // other type converts to .mpg only when its video format differs from the
            // application's PAL/NTSC mode. ext is left unchanged when nothing converts.
            bool needConvert = false;
            
            switch (data.mediaType)
            {
                case ExDrpMediaTypeRef.DrpMediaTypeDV25:
                case ExDrpMediaTypeRef.DrpMediaTypeDV50:
                case ExDrpMediaTypeRef.DrpMediaTypeMpeg2HD720:
                case ExDrpMediaTypeRef.DrpMediaTypeMpeg2HD1080:
                    ext = EXT_MPEG;
                    needConvert = true;

                    break;

                default:// その他のフォーマットはビデオ規格が一致しなければ変換する
                    if (!IsSameWithAppVideoSystem(data))
                    {
                        ext = EXT_MPEG;
                        needConvert = true;
                    }

                    break;
            }  

            return needConvert;
        }

        /// <summary>
        /// CTD用HDVデータを作成する際に必要な拡張子を取得する。
        /// </summary>
        /// <param name="data">オリジナルデータ</param>
        /// <param name="ext">コンバートするのに必要な拡張子</param>
        /// <returns>コンバートが必要かどうか</returns>
        private bool IsNeedConvertForCTDHdv(videoData data, ref string ext)
        {
            //HDV形式以外は変換必要、HDV形式はビデオモードを確認
            if (data.mediaType!= ExDrpMediaTypeRef.DrpMediaTypeMpeg2HD1080)
            {
                // For HDV projects, any type other than MPEG-2 HD 1080 converts to .m2t.
                ext = EXT_HDV;
                return true;
            }
            // An MPEG-2 HD 1080 source also converts to .m2t when its format does not match the
            // application's video mode.
            if (!IsSameWithAppVideoSystem(data))
            {
                ext = EXT_HDV;
                return true;
            }
            return false;
        }

        /// <summary>
        /// CTD用AVCHDデータを作成する際に必要な拡張子を取得する。
        /// </summary>
        /// <param name="data">オリジナルデータ</param>
        /// <param name="ext">コンバートするのに必要な拡張子</param>
        /// <returns>コンバートが必要かどうか</returns>
        private bool IsNeedConvertForCTDHdmv(videoData data, ref string ext)
        {
            // Chooses the conversion for an HDMV (Blu-ray) project by source type. Some types
            // always convert, and some convert only when their PAL/NTSC format differs from the
            // application's. Types not listed are left as they are.
            bool needConvert = false;

            switch (data.mediaType)
            {
                case ExDrpMediaTypeRef.DrpMediaTypeDV25:
                case ExDrpMediaTypeRef.DrpMediaTypeDV50:
                case ExDrpMediaTypeRef.DrpMediaTypeMpeg2HD720:
                    needConvert = true;
                    // Heights of 720 or more convert to .m2t; smaller ones convert to .mpg.
                    if(720 <= data.height )
                    {
                        ext = EXT_HDV;
                    }
                    else
                    {
                        ext = EXT_MPEG;
                    }
                    break;

                case ExDrpMediaTypeRef.DrpMediaTypeMpeg2SD:
                    // && binds tighter than ||, so this accepts 720×576 in a non-NTSC format or
                    // 720×480 in NTSC. Those sizes convert only when their format differs from the
                    // application mode. Every other MPEG-2 SD size falls through and converts by
                    // height like the case above.
                    if( data.width == 720 &&
                        ( data.videoFormat != ExDrpVideoFormatRef.EDVFNTSC && data.height == 576 || // PAL
                         data.videoFormat == ExDrpVideoFormatRef.EDVFNTSC && data.height == 480 ) ) // NTSC
                    {
						if( !IsSameWithAppVideoSystem(data) ){
							needConvert = true;
							ext = EXT_MPEG;
						}

                        break;
                    }
                    needConvert = true;
                    if (720 <= data.height)
                    {
                        ext = EXT_HDV;
                    }
                    else
                    {
                        ext = EXT_MPEG;
                    }
                    break;

                // HDV and the AVCHD-like, AVI148 and MMV cases below keep their container and
                // convert only when the video format differs from the application mode.
                case ExDrpMediaTypeRef.DrpMediaTypeHDV:
                    if (!IsSameWithAppVideoSystem(data))
                    {
						needConvert = true;
						ext = EXT_HDV;
                    }

                    break;
                case ExDrpMediaTypeRef.DrpMediaTypeMpeg2HD1080:
                case ExDrpMediaTypeRef.DrpMediaTypeAVCHD:
                case ExDrpMediaTypeRef.DrpMediaTypeMpeg2HD1080i24:
                    if (!IsSameWithAppVideoSystem(data))
                    {
						needConvert = true;
						ext = EXT_AVCHD;
                    }

                    break;
                    
                case ExDrpMediaTypeRef.DrpMediaTypeAVI148:
                    if (!IsSameWithAppVideoSystem(data))
                    {
						needConvert = true;
						ext = EXT_DVAVI;
                    }

                    break;
                case ExDrpMediaTypeRef.DrpMediaTypeMmv:
                    if (!IsSameWithAppVideoSystem(data))
                    {
						needConvert = true;
						ext = EXT_MMV;
                    }
                    break;

                // WMV and the generic type always convert to .mpg.
                case ExDrpMediaTypeRef.DrpMediaTypeWmv:
                case ExDrpMediaTypeRef.DrpMediaTypeEx:
                    needConvert = true;
					ext = EXT_MPEG;
                    
                    break;

                default:
                    break;
            }

            return needConvert;
        }


        bool IsSameWithAppVideoSystem(videoData data)
        {
			// Reads the registry on every call, so a changed mode applies at once. With the PAL
			// code only EDVFPAL matches, and otherwise only EDVFNTSC; any other format returns
			// false.
			string strVMode = RegisterEditor.Read( OnimushaType.EXPORTER,
                                                   OnimushaModule.Common,
                                                   "VideoMode" );
			if( strVMode == VIDEO_MODE_PAL ){
                if (data.videoFormat == ExDrpVideoFormatRef.EDVFPAL)
                {
                    return true;
                }
			}else{
                if (data.videoFormat == ExDrpVideoFormatRef.EDVFNTSC)
                {
                    return true;
                }
			}

            return false;
        }

        /// <summary>
        /// 現在のComboBoxよりプロジェクトファイルタイプを取得する
        /// </summary>
        /// <returns></returns>
        private string GetCtdFileType()
        {
            // Same index-to-code mapping as On_SelectChanged; a negative index gives the DVD-Video
            // code.
            int selectedIndex = this.cboDriverType.SelectedIndex;
            
			if( m_MainWindow.IsInstalledCTDBD ){
                if( selectedIndex == 1 ){
                    return CTD_FILE_TYPE_HDMV;
                }
                return CTD_FILE_TYPE_DVD_VIDEO;
            }

            if (selectedIndex == 1)
            {
                return CTD_FILE_TYPE_HDV;
            }

            return CTD_FILE_TYPE_DVD_VIDEO;
        }

        /// <summary>
        /// ファイルのパスの文字列長さを計算する
        /// MAXが259文字
        /// </summary>
        /// <returns></returns>
        private bool CheckMathPath()
        {
            // Estimates the longest output path. For example, a 20-character folder, the title
            // "Trip" (4), ".files\" (7), a 14-character video name and 1 separator give 46, which
            // is under the 259 limit. If the project name cannot be settled, or anything throws,
            // the result is false.
            string tempFileName = string.Empty;     //<ProjectFile.exension>の形式
            int tempVideoNameLength = 0;            //ソースファイルの文字列長さ

            bool isCan = false;
            try
            {
                tempFileName = this.txtTitle.Text;       //現在のプロジェクトファイル名入力エリアのファイル名を取得する
                
                // The title may come back changed as "Trip(1)" when a project file with that name
                // already exists, and the changed length is what is summed.
                if (IsCanCreateProjectFile(ref tempFileName))
                {                    
                    //ファイルの文字列の長さを獲得
                    tempVideoNameLength = GetVideoFileLength();

                    //計算を行い
                    if (this.m_outfolder.Length + tempFileName.Length + FILES.Length + tempVideoNameLength + 1 > MAXPATHLENGHT)
                    {  
                        //オーバー
                        isCan = false;
                    }
                    else
                    {  
                        //パスは良い
                        isCan = true;
                    }

                }
                else
                {
                    isCan = false;
                }
            }
            catch
            {
                isCan = false;
            }

            return isCan;
        }

        /// <summary>ファイル名に関する判定を行う
        /// <param name="filename">プロジェクトを入力した名前</param>
        /// </summary>
        /// <returns> true:プロジェクトファイルを作成できる
        /// false:できない </returns>
        private bool IsCanCreateProjectFile(ref string filename)
        {
            // Checks that the folder plus the name fits the limit both with ".ctd" and with
            // ".files\", each with one separator. If name.ctd already exists, it tries
            // name(1).ctd, name(2).ctd and so on until one is free, and returns that name through
            // filename.
            bool isSuccessEnd = false;

            try
            {
                DirectoryInfo outFolder = new DirectoryInfo(m_outfolder);
                // GetFiles treats the name as a search pattern, so wildcard characters in it would
                // match other files.
                FileInfo[] tempFiles = outFolder.GetFiles(filename + EXTENDNAME);

                if (tempFiles.Length == 0)
                {// <ProjectFileName>+ExtendNameが存在しない
                    if (m_outfolder.Length + filename.Length + EXTENDNAME.Length + 1 > MAXPATHLENGHT)
                    {
                        isSuccessEnd = false;
                    }
                    else if (m_outfolder.Length + filename.Length + FILES.Length + 1 > MAXPATHLENGHT)
                    {
                        isSuccessEnd = false;
                    }
                    else
                    {
                        isSuccessEnd = true;
                    }
                }
                else
                {// <ProjectFileName>+ExtendNameが存在する
                    bool isDecision = false;

                    int askNum = 1;

                    //同名ファイルの改名対策
                    while (isDecision == false)
                    {
                        // Counts up from 1 until no file name(n).ctd exists. The loop has no upper
                        // bound.
                        tempFiles = outFolder.GetFiles(filename + "(" + askNum + ")" + ".ctd");

                        if (tempFiles.Length == 0)
                        {//<ProjectFileName(ask).ctd>という形式のファイルは一つもない
                            isDecision = true;
                        }
                        else
                        {//<ProjectFileName(ask).ctd>という形式のファイルが一件以上ある
                            isDecision = false;
                            askNum++;
                        }
                    }
                    filename = filename + "(" + askNum + ")";

                    if (m_outfolder.Length + filename.Length + EXTENDNAME.Length + 1 > MAXPATHLENGHT)
                    {
                        isSuccessEnd = false;
                    }
                    else if (m_outfolder.Length + filename.Length + FILES.Length + 1 > MAXPATHLENGHT)
                    {
                        isSuccessEnd = false;
                    }
                    else
                    {
                        isSuccessEnd = true;
                    }
                }
            }
            catch
            {
                // Any exception, such as a missing or unreadable folder, gives false.
                isSuccessEnd = false;
            }
            return isSuccessEnd;
        }


        ///<summary>変換が必要なファイルの文字列長さのうち最大値を獲得する
        ///</summary>
        ///<return>ファイルの文字列長さ</return>
        private int GetVideoFileLength()
        {
            // Returns the length of the longest file name that a converted video would get under
            // the current project type. Videos that need no conversion count as 0, and an empty
            // list gives 0. An unknown type, or an exception, yields 259, which makes
            // CheckMathPath fail.
            int compearFileLength = 0;      //現在の最大値

            //DVD_VideoのFILE_TYPEを取る
            string ctdFileType = GetCtdFileType();      //DVDViedo HDV HDMV

            try
            {
                for (int i = 0; i < m_VideoList.Count; i++)
                {
                    videoData VData = (m_VideoList[i] as videoData);
                    string temVideoTitle = string.Empty;      //変換後のファイル名
                    int tempLength = 0;
                    bool isNeedConvert = false;
                    string ext = string.Empty;

                    switch (ctdFileType)
                    {
                        case CTD_FILE_TYPE_DVD_VIDEO:
                            isNeedConvert = IsNeedConvertForCTDVideo(VData, ref ext);
                            break;
                        case CTD_FILE_TYPE_HDV:
                            isNeedConvert = IsNeedConvertForCTDHdv(VData, ref ext);
                            break;
                        case CTD_FILE_TYPE_HDMV:
                            isNeedConvert = IsNeedConvertForCTDHdmv(VData, ref ext);
                            break;
                        // With an unknown type the length is forced to the maximum. Later videos
                        // can only raise the value, so the result stays at 259.
                        default:
                            //Error
                            compearFileLength = MAXPATHLENGHT;
                            break;
                    }

                    if (isNeedConvert)
                    {
                        //ファイル名称の所得と拡張子の追加
                        if (VData.title.LastIndexOf('.') > 0)
                        {
                            // Only a dot after the first character is treated as an extension. A
                            // title with no dot, or with a dot only at the start, leaves the name
                            // empty, so only the extension is counted.
                            temVideoTitle = VData.title.Substring(0, VData.title.LastIndexOf('.'));
                        }
                        temVideoTitle += ext;

                        //ファイルの文字列の長さを取る
                        tempLength = temVideoTitle.Length;

                        //チャプターがある場合はチャプター番号の文字列の長さを足す
                        if (VData.sceneInfoList.Count > 0)
                        {
                            // Scenes add the digit count of their number plus one. For example,
                            // "Holiday.m2ts" converted to "Holiday.mpg" is 11 characters, and with
                            // 12 scenes it becomes 11 + 2 + 1 = 14.
                            tempLength = tempLength + VData.sceneInfoList.Count.ToString().Length + 1;
                        }

                        //一番長いファイルの文字列の長さを獲得する
                        if (tempLength > compearFileLength)
                        {
                            compearFileLength = tempLength;
                        }
                    }
                }
            }
            catch
            {
                compearFileLength = MAXPATHLENGHT;
            }

            return compearFileLength;
        }
    }
}
