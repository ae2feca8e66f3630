/*
 * Guides the user through three steps, confirm, create and complete, by showing a different page
 * in the fraConvert frame for each step, and converts the selected DVR-MS videos into intermediate
 * files through CMidFileMgrWrapper. On load it turns the caller's list of video infos into two
 * lists: one of distinct source files to convert, with counts and positions, and one of playback
 * entries with cut points. Start hands the distinct list to the wrapper, which reports back
 * through OnNotifyStatus. That method moves onto the UI thread, updates progress, writes each
 * file's result into m_FileNameList slot by slot, and starts a timer whose handler either advances
 * the title or shows the completion page. End then opens the editor (editor mode) or the preview
 * window with a recomputed total length, stops a running conversion, or just closes. m_WorkState,
 * which moves from Prepare to FileConvert to Completed, decides what End and closing do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using ExporterWrapper;
using OnimushaUICommon;
using EditorDll;
using Exporter.MainUICollection;
using Exporter.MainUIUitility;

namespace Exporter
{
    /// <summary>
    /// MidFileCreateDialogUI.xaml の相互作用ロジック
    /// </summary>
    public partial class MidFileCreateDialogUI : Window, IMidFileMgrCallbackWrapper
    {
        /// <summary>
        /// Holds the fileConverting path of the latest FINISHED or FINISHED_ALL notice.
        /// </summary>
        private string NotifyFinishedFilePath = "";
        /// <summary>
        /// Serialises the body of CallShowMidFileFinishedUI, which runs once for each time the
        /// finished-UI timer fires.
        /// </summary>
        private object lockObject = new object();

        #region 定数定義
        /// <summary>
        /// Multiplier applied to a frame count before dividing by PlayRate, so 300 frames at
        /// PlayRate 30 gives 300 * 1000 / 30 = 10000.
        /// </summary>
        private const ulong ONE_KB = 1000;
        /// <summary>
        /// Status codes compared with msNotifyArg.ulStatus in OnNotifyStatus; any status other than
        /// FINISHED, FAILED and FINISHED_ALL, such as CONVERTING or CANCEL, falls through to the
        /// branch that only shows the current file name.
        /// </summary>
        private const uint MS_EXPORTER_STATUS_FINISHED = 0;
        private const uint MS_EXPORTER_STATUS_CONVERTING = 1;
        private const uint MS_EXPORTER_STATUS_FAILED = 2;
        private const uint MS_EXPORTER_STATUS_CANCEL = 3;
        private const uint MS_EXPORTER_STATUSL_FINISHED_ALL = 4;// 全ファイルの変換完成
        // 異常コード
        private const uint eERR_NO_FILE = 0x10000010;
        /// <summary>
        /// Error codes matched in the FAILED branch of OnNotifyStatus to choose the reason text;
        /// any other code gets the unexpected-error text.
        /// </summary>
        private const uint eERR_DRP_TRANS_FILE_CANNOT_OPEN = 0x70000005;
        private const uint eERR_DRP_TRANS_INCORRECT_RIGHT = 0x70000012;
        private const uint eERR_DISK_IS_FULL = 0x10000009;
        private const uint eERR_DRP_TRANS_NOT_IMPL = 0x70000008;
        /// <summary>
        /// Marker written into a file's m_FileNameList slot when its conversion fails, and tested
        /// for in OnClickEnd to drop that file from the editor or preview step.
        /// </summary>
        private const string CONVERT_FAILED = "Convert Failed";
        #endregion

        /// <summary>
        /// Caption for the message boxes this window shows, loaded in the constructor.
        /// </summary>
        private string m_ApplicationTitle = "";
        /// <summary>
        /// Chooses how lengths are recomputed in OnClickEnd: when true, TimeOfSelected and frames *
        /// 1000 / PlayRate are used; when false, VideoFrame and raw frame counts. It is also copied
        /// onto PreviewUI.
        /// </summary>
        public bool m_PreviewMode;
        /// <summary>
        /// Set during load as soon as any input has a non-empty division collection, marked or not;
        /// it switches OnClickEnd to the length rule for divided videos.
        /// </summary>
        private bool m_isHaveDivision;
        /// <summary>
        /// The caller's list of JALNOTIAVideoInfo objects; in editor mode only element 0 is used,
        /// and its DivisionCellection is rebuilt in place after the editor saves.
        /// </summary>
        private ArrayList m_ConverFileInfoList;
        /// <summary>
        /// Name of every input video, appended in the same order as videoInfoList.
        /// </summary>
        private List<string> fileTitleList;
        /// <summary>
        /// For each distinct file to convert, the input index of its first occurrence; this index
        /// addresses both videoInfoList and m_AddMessageListOfVideo.
        /// </summary>
        private List<int> convertFilePositon;
        /// <summary>
        /// One tagPlayVideoInfo per input video, convertible or not, in input order; it becomes the
        /// preview playlist.
        /// </summary>
        private ArrayList videoInfoList;
        /// <summary>
        /// For each distinct file, how many inputs named it; inputs A, B, A give [2, 1].
        /// </summary>
        private List<int> m_EveryConvertFileCount;
        /// <summary>
        /// For each distinct file, how many of the inputs naming it had at least one division.
        /// </summary>
        private List<int> m_HaveDivisionFileNum;
        /// <summary>
        /// Thread-pool timer, one second, started on FINISHED and FINISHED_ALL notices; its handler
        /// moves onto the dispatcher before touching the UI.
        /// </summary>
        private System.Timers.Timer showMidFileFinishedUITimer;
        private delegate void DlgtShowMidFileFinishedUI();
        /// <summary>
        /// The latest notice, read by CallShowMidFileFinishedUI to decide between advancing the
        /// title and showing the completion page.
        /// </summary>
        msNotifyArg progressArg;
        /// <summary>
        /// True from a FINISHED notice until the timer handler has advanced the title for the next
        /// file.
        /// </summary>
        private bool isMSExporterStatusFinished = false;
        /// <summary>
        /// Makes OnClickEnd do its work only once, so a second click returns at once.
        /// </summary>
        private bool isClickClose = false;
        /// <summary>
        /// Marks a close as requested by this code, so OnClosing does not cancel it or stop a
        /// conversion.
        /// </summary>
        private bool m_IsCloseFromClickEnd = false;
        /// <summary>
        /// Static so the caller can read it through IsChange; cleared on load and set only when the
        /// editor returns SaveChange.
        /// </summary>
        private static bool m_isChange = true;
        /// <summary>
        /// Makes the OnClosing body run only once; a later close caused by the animation timer then
        /// passes straight through.
        /// </summary>
        private bool isOnclosing = false;

        /// <summary>
        /// Distinct source paths handed to SetSource; during conversion each slot is overwritten in
        /// order with the output path reported by a FINISHED notice, or with CONVERT_FAILED.
        /// </summary>
        private ArrayList m_FileNameList;
        /// <summary>
        /// Display names parallel to m_FileNameList; the confirm page receives this instance, which
        /// the load loop fills afterwards.
        /// </summary>
        private List<string> m_FileTitleList;
        /// <summary>
        /// Conversion engine; this window is attached as its callback on load so that
        /// OnNotifyStatus receives progress.
        /// </summary>
        private CMidFileMgrWrapper m_MidFileConvert;
        private MidFileCreatingUI m_MidFileCreating;
        /// <summary>
        /// 1-based number shown in the "current of total" title; it is post-incremented each time
        /// the title is formatted.
        /// </summary>
        private int m_FileIndexIsConverting;
        /// <summary>
        /// Next m_FileNameList slot to overwrite with a result; reset to 0 before StartConvert.
        /// </summary>
        private int m_TargetFileNo;
        /// <summary>
        /// Total shown in the title, equal to the number of distinct files to convert.
        /// </summary>
        private int m_FileCountNeedToConvert;
        private StringLoader stringLoader;
        /// <summary>
        /// Failed files with their reason text, bound to the completion page when not empty.
        /// </summary>
        private List<MessageFailedFile> m_FailedFileList = new List<MessageFailedFile>();

        /// <summary>
        /// Prepare after load, FileConvert after Start, Completed once FINISHED_ALL has been
        /// handled.
        /// </summary>
        private WorkState m_WorkState;
        private bool m_CancelWork;
        private bool m_IsWorkAsEditor;

        /// <summary>
        /// One-second WinForms timer started when a running conversion is stopped; OnTimer closes
        /// the window on its first tick.
        /// </summary>
        private System.Windows.Forms.Timer m_AnimationTimer;
        /// <summary>
        /// Title format for the creating page, used with string.Format, the current index and the
        /// total.
        /// </summary>
        private string strCreatUITitle = "";
        /// <summary>
        /// Owner window for the editor and preview dialogs; in editor mode its
        /// VideoCollection.AllCount is adjusted after a save.
        /// </summary>
        private MainUI m_MainWindow;
        private delegate void UpdateOnNotifyStatus(msNotifyArg arg);

        /// <summary>
        /// Reports whether the editor saved changes during the latest showing of this dialog.
        /// </summary>
        public static bool IsChange
        {
            get { return m_isChange; }
        }

        /// <summary>
        /// MidFileCreateDialogUIクラスのコンストラクタ
        /// </summary>
        public MidFileCreateDialogUI(ref ArrayList fileNameList,bool isWorkAsEditor)
        {
            InitializeComponent();
            // Keeps the same list object the caller passed, so changes to its items are seen by
            // the caller.
            m_ConverFileInfoList = fileNameList;
            m_IsWorkAsEditor = isWorkAsEditor;
            m_FileNameList = new ArrayList();
            m_FileTitleList = new List<string>();
            fileTitleList = new List<string>();
            convertFilePositon = new List<int>();
            videoInfoList = new ArrayList();
            m_EveryConvertFileCount = new List<int>();
            m_HaveDivisionFileNum = new List<int>();

            m_isHaveDivision = false;

            m_MidFileConvert = new CMidFileMgrWrapper();
            stringLoader = new StringLoader();
            // Caption used for every message box shown from this window.
            m_ApplicationTitle = stringLoader.GetString("EXP_DI-EXP21_RES_1");

        }

        /// <summary>
        /// Total length passed to the editor or to PreviewUI; editor mode sets it from the first
        /// file's FileDuration on load, otherwise the caller supplies it and OnClickEnd recomputes
        /// it.
        /// </summary>
        private ulong m_LengthOfTime;
        /// <summary>
        /// Passed on to the editor unchanged.
        /// </summary>
        private int m_Max_Division_Count;
        /// <summary>
        /// Per-input AddMessageOfVideo entries, in the same order as videoInfoList, read and
        /// trimmed when lengths are recomputed.
        /// </summary>
        private ArrayList m_AddMessageListOfVideo;

        /// <summary>
        /// Static helper that shows an exclamation box with an OK button.
        /// </summary>
        public static void ShowErrorMessage(string MessageInfo,string title)
        {
            OnimushaUICommon.MessageBox.Show(MessageInfo, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        private void On_Activated(object sender, EventArgs e)
        {
            // Restores the window whenever it is activated, so it never stays minimised or
            // maximised.
            WindowState = WindowState.Normal;

        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the active-UI marker that On_Load set; any exception is ignored.
                MainUI.m_WhichUI = string.Empty;
            }
            catch
            {
            }
        }

        /// <summary>
        /// load方法
        /// </summary>
        /// <param name="sender">送付者</param>
        /// <param name="e">イベント引数</param>
        private void On_Load(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reset while this dialog works; it is set again before a sub window opens and in
                // the finally block of OnClosing.
                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Reset();
                // Cleared here so IsChange reflects only saves made during this showing.
                m_isChange = false;

                MainUI.m_WhichUI = "midfilecreatedialogui";
                // The confirm page gets m_FileTitleList before the loop below fills it; it is the
                // same list instance.
                fraConvert.Navigate(new MidFileConfirmUI(m_FileTitleList));
                // Attached before any StartConvert, so every notice reaches OnNotifyStatus.
                m_MidFileConvert.AttachNotify(this);
                m_WorkState = WorkState.Prepare;
                strCreatUITitle = stringLoader.GetString("EXP_DI-EXP05_RES_14");
                txtConfirm.Text = stringLoader.GetString("EXP_DI-EXP05_RES_STEP_CONFIRM");
                txtCreate.Text = stringLoader.GetString("EXP_DI-EXP05_RES_STEP_CREATE");
                txtComplete.Text = stringLoader.GetString("EXP_DI-EXP05_RES_22_2");

                // Drops any timer left from an earlier load before a new one is made and wired to
                // OnTimer.
                if (m_AnimationTimer != null)
                {
                    m_AnimationTimer = null;
                }
                m_AnimationTimer = new System.Windows.Forms.Timer();
                m_AnimationTimer.Interval = 1000;
                m_AnimationTimer.Tick += new System.EventHandler(OnTimer);
                // Editor mode takes only the first entry, with no check of media type or
                // IsNeedConvert, and fills none of the playback lists.
                if (m_IsWorkAsEditor)
                {
                    m_FileNameList.Add((m_ConverFileInfoList[0] as JALNOTIAVideoInfo).FileName);
                    m_FileTitleList.Add((m_ConverFileInfoList[0] as JALNOTIAVideoInfo).Name);
                    m_LengthOfTime = (m_ConverFileInfoList[0] as JALNOTIAVideoInfo).FileDuration;
                }
                else
                {
                    int frameRate = 0;
                    // A VideoMode of "1" selects 25 frames per second and any other value,
                    // including a missing one, selects 30; the rate converts DVR-MS division
                    // points below.
                    string str = Exporter.RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");
                    if (str == "1")
                    {
                        frameRate = 25;
                    }
                    else
                    {
                        frameRate = 30;
                    }
                    for (int i = 0; i < m_ConverFileInfoList.Count; i++)
                    {
                        bool isNoSame = true;
                        JALNOTIAVideoInfo tempJALNOTIAVideoInfo1 = m_ConverFileInfoList[i] as JALNOTIAVideoInfo;
                        // Only DVR-MS inputs that need conversion join the distinct list; a
                        // repeated path only raises that file's counts.
                        if (tempJALNOTIAVideoInfo1.OrientationType == ExDrpMediaTypeRef.DrpMediaTypeDvrms && tempJALNOTIAVideoInfo1.IsNeedConvert)
                        {
                            // Linear search by path: inputs A, B, A give m_FileNameList [A, B],
                            // convertFilePositon [0, 1] and m_EveryConvertFileCount [2, 1].
                            for (int j = 0; j < m_FileNameList.Count; j++)
                            {
                                if (m_FileNameList[j].ToString() == tempJALNOTIAVideoInfo1.FileName)
                                {
                                    isNoSame = false;
                                    m_EveryConvertFileCount[j] = m_EveryConvertFileCount[j] + 1;
                                    if (tempJALNOTIAVideoInfo1.DivisionCellection.Count > 0)
                                    {
                                        m_HaveDivisionFileNum[j] = m_HaveDivisionFileNum[j] + 1;
                                    }
                                    break;
                                }
                            }
                            // First time this path is seen: its first input index, a count of 1
                            // and its division count (0 or 1) start the parallel lists.
                            if (isNoSame)
                            {
                                m_FileNameList.Add(tempJALNOTIAVideoInfo1.FileName);
                                convertFilePositon.Add(i);
                                m_EveryConvertFileCount.Add(1);
                                if (tempJALNOTIAVideoInfo1.DivisionCellection.Count > 0)
                                {
                                    m_HaveDivisionFileNum.Add(1);
                                }
                                else
                                {
                                    m_HaveDivisionFileNum.Add(0);
                                }
                                m_FileTitleList.Add(tempJALNOTIAVideoInfo1.Name);
                            }
                        }
                        // Every input gets a playback entry whatever its type, so videoInfoList
                        // index i matches input index i.
                        tagPlayVideoInfo tempPlayFileInfo = new tagPlayVideoInfo();

                        if (tempJALNOTIAVideoInfo1.OrientationType == ExDrpMediaTypeRef.DrpMediaTypeDvrms)
                        {
                            tempPlayFileInfo.isDVRMS = true;
                        }
                        else
                        {
                            tempPlayFileInfo.isDVRMS = false;
                        }
                        tempPlayFileInfo.filePath = tempJALNOTIAVideoInfo1.FileName;
                        tempPlayFileInfo.cutInfo = new ArrayList();
                        ObservableCollection<JALNOTIADivision> tempDivisionCollection = tempJALNOTIAVideoInfo1.DivisionCellection;
                        if (tempDivisionCollection != null)
                        {
                            if (tempJALNOTIAVideoInfo1.OrientationType == ExDrpMediaTypeRef.DrpMediaTypeDvrms)
                            {
                                // For DVR-MS the points are scaled by frameRate / 1000, with a
                                // long product to avoid uint overflow; IntPoint 10000 at 30 gives
                                // 300. Only marked divisions become cut entries.
                                for (int j = 0; j < tempDivisionCollection.Count; j++)
                                {
                                    if (tempDivisionCollection[j].IsMarked)
                                    {
                                        tagPlayCutInfo divisonInfo = new tagPlayCutInfo();
                                        divisonInfo.inPoint = (uint)((long)tempDivisionCollection[j].IntPoint * frameRate / 1000);
                                        divisonInfo.outPoint = (uint)((long)tempDivisionCollection[j].OutPoint * frameRate / 1000);
                                        divisonInfo.state = tempDivisionCollection[j].IsMarked;
                                        tempPlayFileInfo.cutInfo.Add(divisonInfo);
                                    }
                                    // Set for any division, marked or not.
                                    m_isHaveDivision = true;
                                }
                            }
                            else
                            {
                                // For other media the division points are copied unchanged into
                                // the cut entries.
                                for (int j = 0; j < tempDivisionCollection.Count; j++)
                                {
                                    if (tempDivisionCollection[j].IsMarked)
                                    {
                                        tagPlayCutInfo divisonInfo = new tagPlayCutInfo();
                                        divisonInfo.inPoint = tempDivisionCollection[j].IntPoint;
                                        divisonInfo.outPoint = tempDivisionCollection[j].OutPoint;
                                        divisonInfo.state = tempDivisionCollection[j].IsMarked;
                                        tempPlayFileInfo.cutInfo.Add(divisonInfo);
                                    }
                                    m_isHaveDivision = true;
                                }                                
                            }
                        }
                        videoInfoList.Add(tempPlayFileInfo);
                        fileTitleList.Add(tempJALNOTIAVideoInfo1.Name);
                    }
                }

                // Created here and started by OnNotifyStatus; each start leads to one handler run,
                // because the handler stops it.
                showMidFileFinishedUITimer = new System.Timers.Timer();
                showMidFileFinishedUITimer.Elapsed += new System.Timers.ElapsedEventHandler(OnShowMidFileFinishedUI);
                showMidFileFinishedUITimer.Interval = 1000;

            }
            catch
            {
                
            }            
        }

        /// <summary>
        /// Start按钮OnClick 事件
        /// </summary>
        /// <param name="sender">送付者</param>
        /// <param name="e">イベント引数</param>
        private void OnClickStart(object sender, RoutedEventArgs e)
        {
            try
            {
                bool isDirDestory = false; 

                // Folder that will receive converted files; an empty, missing or nonexistent
                // folder stops the dialog before any conversion.
                string strcreatFolder = Exporter.RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolder");
                if (strcreatFolder == string.Empty || strcreatFolder == null)
                {
                    isDirDestory = true;
                }
                else
                {
                    DirectoryInfo dir = new DirectoryInfo(strcreatFolder);
                    if (!dir.Exists)
                    {
                        isDirDestory = true;
                    }
                }

                if (isDirDestory)
                {
                    // After the message the close is marked as requested, so OnClosing lets it go
                    // through.
                    OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_INTERMEDIATE_FILE_FOLDER_NOT_FOUND"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);                    
                    MainUI.m_WhichUI = string.Empty;
                    this.m_IsCloseFromClickEnd = true;
                    Close();
                }
                else
                {

                    if (m_MidFileCreating != null)
                    {
                        m_MidFileCreating = null;
                    }
                    m_MidFileCreating = new MidFileCreatingUI();
                    // The title is formatted with 1 and the counter becomes 2, ready for the next
                    // file.
                    m_FileIndexIsConverting = 1;
                    m_FileCountNeedToConvert = m_FileNameList.Count;
                    m_MidFileCreating.txtTitle.Text = string.Format(strCreatUITitle, m_FileIndexIsConverting++, m_FileCountNeedToConvert);
                    m_MidFileCreating.txtRemainTime.Text = "";
                    m_MidFileCreating.txtAll.Text = stringLoader.GetString("EXP_DI-EXP05_RES_TOTAL");
                    m_MidFileCreating.Height = fraConvert.ActualHeight;
                    m_MidFileCreating.proMain.Maximum = 100;
                    m_MidFileCreating.proMain.Minimum = 0;
                    m_MidFileCreating.txtFinishedPercent.Text = string.Format("{0:D}%", 0);
                    m_MidFileCreating.txtSinglePercent.Text = string.Format("{0:D}%", 0);
                    // Needs at least one distinct file; with none this indexing throws, the catch
                    // below ignores it and the confirm page stays shown.
                    m_MidFileCreating.txtFileName.Text = m_FileTitleList[0];
                    fraConvert.Navigate(m_MidFileCreating);
                    pathmark1.Visibility = Visibility.Hidden;
                    imgConfirm.Visibility = Visibility.Visible;
                    txtConfirm.Foreground = Brushes.Gray;
                    pathmark2.Visibility = Visibility.Visible;
                    (sender as Button).Visibility = Visibility.Hidden;
                    btnEnd.Focus();
                    // The wrapper gets the same list whose slots OnNotifyStatus later overwrites
                    // with results, in the order given here.
                    m_MidFileConvert.SetSource(m_FileNameList);
                    textEnd.Text = stringLoader.GetString("EXP_DI-EXP05_RES_22_1");
                    // State and slot index are set before StartConvert so that the first notice
                    // and any close request see FileConvert.
                    m_WorkState = WorkState.FileConvert;
                    m_TargetFileNo = 0;
                    m_MidFileConvert.StartConvert();
                }
            }
            catch
            {                
            }
        }

        /// <summary>
        /// End按钮OnClick 事件
        /// </summary>
        /// <param name="sender">送付者</param>
        /// <param name="e">イベント引数</param>
        private void OnClickEnd(object sender, RoutedEventArgs e)
        {
            // Only the first click proceeds; the flag is never cleared.
            if (isClickClose)
            {
                return;
            }
            isClickClose = true;

            try
            {
                #region 終了
                try
                {
                    MainUI.m_WhichUI = string.Empty;
                    // Completed means FINISHED_ALL was handled; in Prepare state neither branch
                    // runs and the finally block just closes.
                    if (m_WorkState == WorkState.Completed)
                    {
                        if (m_IsWorkAsEditor)
                        {
                            MediaMessage tempMediaMessage = new MediaMessage();
                            // Slot 0 now holds the converted output path, or CONVERT_FAILED if the
                            // conversion failed.
                            tempMediaMessage.MediaFileFoldert = m_FileNameList[0] as string;
                            if (tempMediaMessage.MediaFileFoldert != CONVERT_FAILED)
                            {
                                List<DivisionMessage> tempDivisionMessageCollection = new List<DivisionMessage>();
                                JALNOTIAVideoInfo tempJALNOTIAVideoInfo = (m_ConverFileInfoList[0] as JALNOTIAVideoInfo);
                                // The editor receives the current divisions, with IntPoint and
                                // OutPoint passed as start and end frame numbers.
                                for (int i = 0; i < tempJALNOTIAVideoInfo.DivisionCellection.Count; i++)
                                {
                                    DivisionMessage tempDivisionMessage = new DivisionMessage();
                                    uint temp = 0;
                                    temp = tempJALNOTIAVideoInfo.DivisionCellection[i].IntPoint;
                                    tempDivisionMessage.FramNo = (int)temp;

                                    temp = tempJALNOTIAVideoInfo.DivisionCellection[i].OutPoint;
                                    tempDivisionMessage.EndFramNo = (int)temp;

                                    tempDivisionMessage.Marked = tempJALNOTIAVideoInfo.DivisionCellection[i].IsMarked;
                                    tempDivisionMessageCollection.Add(tempDivisionMessage);
                                }

                                tempMediaMessage.DivisionList = tempDivisionMessageCollection;
                                // Hidden before the modal editor opens; the finally block closes
                                // it afterwards.
                                Hide();
                                EditorUI editorUI = EditorFactory.EditorGenerator("EXEDITOR", string.Empty, string.Empty, tempMediaMessage) as EditorUI;
                                
                                ((EditorUI)editorUI).IsWorkingForDVRMS = true;
                                ((EditorUI)editorUI).LengthOfTime = this.m_LengthOfTime;
                                ((EditorUI)editorUI).Owner = (Window)m_MainWindow;
                                ((EditorUI)editorUI).Max_Division_Count = this.m_Max_Division_Count;
                                // The outputting handle is set and the sub-window handle is reset
                                // while the editor is shown, then set again after it returns.
                                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Set();
                                EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
                                // The editor is shown only if the output file can be read;
                                // otherwise a message is shown and SaveChange is read from an
                                // editor that was never shown.
                                if (OnimushaUICommon.FileOperation.IsCanReadFile(tempMediaMessage.MediaFileFoldert))
                                {
                                    ((EditorUI)editorUI).ShowDialog();
                                }
                                else
                                {
                                    OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANT_PLAY_VIDEO"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                }
                                EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();

                                // A save rebuilds the caller's division collection from the
                                // divisions the editor returned in the message.
                                if (((EditorUI)editorUI).SaveChange)
                                {
                                    m_isChange = true;
                                    // Going from some divisions to none adds 1 to AllCount, and
                                    // going from none to some removes 1; any other change leaves
                                    // it alone.
                                    if (tempJALNOTIAVideoInfo.DivisionCellection.Count > 0 && tempMediaMessage.DivisionList.Count == 0)
                                    {
                                        m_MainWindow.VideoCollection.AllCount = m_MainWindow.VideoCollection.AllCount + 1;
                                    }
                                    else if (tempJALNOTIAVideoInfo.DivisionCellection.Count == 0 && tempMediaMessage.DivisionList.Count > 0)
                                    {
                                        m_MainWindow.VideoCollection.AllCount = m_MainWindow.VideoCollection.AllCount - 1;
                                    }

                                    tempJALNOTIAVideoInfo.DivisionCellection.Clear();
                           
                                    bool tempBool = false;
                                    // Every entry except the last is copied directly; DVR-MS uses
                                    // the times as points, other media use the frame numbers.
                                    for (int i = 0; i < tempMediaMessage.DivisionList.Count - 1; i++)
                                    {
                                        JALNOTIADivision tempDivision = new JALNOTIADivision(tempJALNOTIAVideoInfo);
                                        if (tempJALNOTIAVideoInfo.OrientationType == ExDrpMediaTypeRef.DrpMediaTypeDvrms)
                                        {
                                            tempDivision.IntPoint = (uint)tempMediaMessage.DivisionList[i].InTime;
                                            tempDivision.OutPoint = (uint)tempMediaMessage.DivisionList[i].OutTime;
                                        }
                                        else
                                        {
                                            tempDivision.IntPoint = (uint)tempMediaMessage.DivisionList[i].FramNo;
                                            tempDivision.OutPoint = (uint)tempMediaMessage.DivisionList[i].EndFramNo;
                                        }
                                        tempDivision.InTime = (uint)tempMediaMessage.DivisionList[i].InTime;
                                        tempDivision.OutTime = (uint)tempMediaMessage.DivisionList[i].OutTime;
                                        tempDivision.InFrameNo = (uint)tempMediaMessage.DivisionList[i].FramNo;
                                        tempDivision.OutFrameNo = (uint)tempMediaMessage.DivisionList[i].EndFramNo;
                                        tempDivision.Duration = tempDivision.OutTime - tempDivision.InTime;
                                        tempDivision.Source = tempMediaMessage.DivisionList[i].Thumbnail;
                                        tempJALNOTIAVideoInfo.DivisionCellection.Add(tempDivision);
                                        // The first entry's Marked value is kept and reapplied
                                        // after the loop; with one entry the loop does not run, so
                                        // that entry ends up unmarked.
                                        if (i == 0)
                                        {
                                            tempBool = tempMediaMessage.DivisionList[i].Marked;
                                        }
                                        
                                        tempDivision.IsMarked = tempMediaMessage.DivisionList[i].Marked;
                                    }
                                    // The last entry is built apart: for non-DVR-MS its end
                                    // becomes FrameNumber and FileDuration, so the final division
                                    // always reaches the end of the video.
                                    if (tempMediaMessage.DivisionList.Count > 0)
                                    {
                                        JALNOTIADivision tempDivision = new JALNOTIADivision(tempJALNOTIAVideoInfo);
                                        if (tempJALNOTIAVideoInfo.OrientationType == ExDrpMediaTypeRef.DrpMediaTypeDvrms)
                                        {
                                            tempDivision.IntPoint = (uint)tempMediaMessage.DivisionList[tempMediaMessage.DivisionList.Count - 1].InTime;
                                            tempDivision.OutPoint = (uint)tempMediaMessage.DivisionList[tempMediaMessage.DivisionList.Count - 1].OutTime;
                                        }
                                        else
                                        {
                                            tempDivision.IntPoint = (uint)tempMediaMessage.DivisionList[tempMediaMessage.DivisionList.Count - 1].FramNo;
                                            tempDivision.OutPoint = tempJALNOTIAVideoInfo.FrameNumber;
                                        }
                                        tempDivision.InTime = (uint)tempMediaMessage.DivisionList[tempMediaMessage.DivisionList.Count - 1].InTime;
                                        if (tempJALNOTIAVideoInfo.OrientationType != ExDrpMediaTypeRef.DrpMediaTypeDvrms)
                                        {
                                            tempDivision.OutTime = tempJALNOTIAVideoInfo.FileDuration;
                                        }
                                        else
                                        {
                                            // For DVR-MS the end time equals OutPoint, which was
                                            // taken from the last entry's OutTime above.
                                            tempDivision.OutTime = tempDivision.OutPoint;
                                        }
                                        tempDivision.InFrameNo = (uint)tempMediaMessage.DivisionList[tempMediaMessage.DivisionList.Count - 1].FramNo;
                                        
                                        tempDivision.OutFrameNo = (uint)tempMediaMessage.DivisionList[tempMediaMessage.DivisionList.Count - 1].EndFramNo;
                                        tempDivision.Duration = tempDivision.OutTime - tempDivision.InTime;
                                        tempDivision.Source = tempMediaMessage.DivisionList[tempMediaMessage.DivisionList.Count - 1].Thumbnail;
                                        tempJALNOTIAVideoInfo.DivisionCellection.Add(tempDivision);
                                        tempDivision.IsMarked = tempMediaMessage.DivisionList[tempMediaMessage.DivisionList.Count - 1].Marked;
                                    }
                                    // Reapplies the first entry's mark after all entries are
                                    // added, overriding what the loop or the last-entry block set.
                                    if (tempJALNOTIAVideoInfo.DivisionCellection.Count != 0)
                                    {
                                        tempJALNOTIAVideoInfo.DivisionCellection[0].IsMarked = tempBool;
                                    }

                                }
                            }
                        }
                        else
                        {
                            string str = "";
                            CEditorWrapper ceditor = new CEditorWrapper();
                            // Walks backwards because convertFilePositon rises with i, so removing
                            // a higher position first keeps lower positions valid in both lists.
                            for (int i = m_FileNameList.Count - 1; i >= 0; i--)
                            {
                                str = m_FileNameList[i] as string;
                                // Failed file: its first-occurrence entry is removed, and its
                                // length is subtracted once per input that named it; two inputs
                                // with TimeOfSelected 5000 subtract 10000.
                                if (str == CONVERT_FAILED)
                                {
                                    videoInfoList.RemoveAt(convertFilePositon[i]);
                                    for (int j = 0; j < m_EveryConvertFileCount[i]; j++)
                                    {
                                        if (m_PreviewMode)
                                        {
                                            m_LengthOfTime -= (m_AddMessageListOfVideo[convertFilePositon[i]] as AddMessageOfVideo).TimeOfSelected;
                                        }
                                        else
                                        {
                                            m_LengthOfTime -= (m_AddMessageListOfVideo[convertFilePositon[i]] as AddMessageOfVideo).VideoFrame;
                                        }
                                    }
                                    m_AddMessageListOfVideo.RemoveAt(convertFilePositon[i]);
                                }
                                else if (!string.IsNullOrEmpty(str) && ceditor.OpenFile(str))
                                {
                                    int tempCount = 0;
                                    for (int j = 0; j < m_EveryConvertFileCount[i]; j++)
                                    {
                                        // No divisions anywhere: each occurrence's old length is
                                        // replaced by the converted one; TimeOfSelected 9000 with
                                        // 300 frames at PlayRate 30 gives -9000 + 10000.
                                        if (!m_isHaveDivision)
                                        {
                                            if (m_PreviewMode)
                                            {
                                                m_LengthOfTime -= (m_AddMessageListOfVideo[convertFilePositon[i]] as AddMessageOfVideo).TimeOfSelected;
                                                m_LengthOfTime += (ulong)((float)(ceditor.GetFrameNum() * ONE_KB) / (m_AddMessageListOfVideo[convertFilePositon[i]] as AddMessageOfVideo).PlayRate);
                                            }
                                            else
                                            {
                                                m_LengthOfTime -= (m_AddMessageListOfVideo[convertFilePositon[i]] as AddMessageOfVideo).VideoFrame;
                                                m_LengthOfTime += ceditor.GetFrameNum();
                                            }
                                        }
                                        else
                                        {
                                            // With divisions, only preview mode changes the
                                            // length: it adds the converted length for count minus
                                            // divided-count occurrences, so 3 inputs with 1
                                            // divided add it twice.
                                            if (m_PreviewMode && tempCount < (m_EveryConvertFileCount[i] - m_HaveDivisionFileNum[i]))
                                            {
                                                m_LengthOfTime += (ulong)((float)(ceditor.GetFrameNum() * ONE_KB) / (m_AddMessageListOfVideo[convertFilePositon[i]] as AddMessageOfVideo).PlayRate);
                                                tempCount++;
                                            }
                                            
                                        }
                                    }
                                    ceditor.CloseFile();
                                }
                            }
                            // Each playback entry is checked before the preview opens, walking
                            // backwards so that RemoveAt(i) does not shift entries still to be
                            // checked.
                            if (videoInfoList.Count > 0)
                            {
                                Hide();
                                for (int i = videoInfoList.Count - 1; i >= 0; i--)
                                {
                                    string tempOpenPath;
                                    // DVR-MS entries are switched to the intermediate file the
                                    // wrapper made for that source.
                                    if (Path.GetExtension((videoInfoList[i] as tagPlayVideoInfo).filePath).ToLower() == ".dvr-ms")
                                    {
                                        tempOpenPath = "";
                                        tempOpenPath = m_MidFileConvert.GetInterMediateFilePath((videoInfoList[i] as tagPlayVideoInfo).filePath);
                                        (videoInfoList[i] as tagPlayVideoInfo).filePath = tempOpenPath;
                                    }

                                    FileInfo tempFileInfo = new FileInfo((videoInfoList[i] as tagPlayVideoInfo).filePath);
                                    // Files that do not exist are dropped from the playlist
                                    // without a message.
                                    if (!tempFileInfo.Exists)
                                    {
                                        videoInfoList.RemoveAt(i);
                                        continue;
                                    }

                                    // One unreadable file stops the preview; the return still runs
                                    // the finally block, so the dialog closes.
                                    if (!OnimushaUICommon.FileOperation.IsCanReadFile((videoInfoList[i] as tagPlayVideoInfo).filePath))
                                    {
                                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANT_PLAY_VIDEO"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                        return;
                                    }
                                }
                                
                                // The preview gets the trimmed playlist, the recomputed length and
                                // the same AddMessage list trimmed above.
                                PreviewUI tempPreviewUI = new PreviewUI(videoInfoList);
                                tempPreviewUI.Owner = (Window)m_MainWindow;
                                if (m_PreviewMode)
                                {
                                    tempPreviewUI.m_PreviewMode = true;
                                }
                                else
                                {
                                    tempPreviewUI.m_PreviewMode = false;
                                }
                                tempPreviewUI.LengthOfTime = m_LengthOfTime;
                                tempPreviewUI.AddMessageListOfVideo = m_AddMessageListOfVideo;
                                // Same handle order as for the editor: outputting set, sub-window
                                // reset while modal, then set.
                                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Set();
                                EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
                                tempPreviewUI.ShowDialog();
                                EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();
                            }
                        }
                    }
                    else if (m_WorkState == WorkState.FileConvert)
                    {
                        // Stops the running conversion and starts the close timer; the return
                        // still runs the finally block below, so the window closes now and OnTimer
                        // calls Close again later.
                        m_MidFileConvert.StopConvert();
                        m_AnimationTimer.Start();                                               
                        return;                            
                    }      
                                      
                }
                catch
                {
                }
                #endregion
            }
            finally
            {
                // Runs on every path, including both returns above, marking the close as requested
                // so OnClosing does not cancel it.
                m_IsCloseFromClickEnd = true;
                MainUI.m_WhichUI = string.Empty;
                Close();
            }            
        }

        /// <summary>
        /// Tick of the timer started after a stop request; stopping first makes it fire only once.
        /// </summary>
        private void OnTimer(Object target, EventArgs args)
        {
            try
            {
                m_AnimationTimer.Stop();
                MainUI.m_WhichUI = string.Empty;
                m_IsCloseFromClickEnd = true;
                Close();

            }
            catch
            {
            }
        }

        private void OnClosed(object sender, EventArgs e)
        {
        }

        private void On_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Window關閉处理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Only the first call does any work; the later close from OnTimer finds the flag set
            // and is not cancelled.
            if (isOnclosing)
            {
                return;
            }
            isOnclosing = true;
            try
            {
                // A close not requested by this code during conversion, such as the title-bar
                // button, is cancelled; the conversion is stopped and the timer closes the window
                // a second later.
                if (!m_IsCloseFromClickEnd)
                {
                    if (m_WorkState == WorkState.FileConvert)
                    {
                        e.Cancel = true;
                        m_MidFileConvert.StopConvert();
                        m_AnimationTimer.Start(); 
                    }
                    else
                    {
                        MainUI.m_WhichUI = string.Empty;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Set on every run of the body, releasing whatever waits on this handle once the
                // dialog is closing.
                EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Set();
            }
        }

        #region IMidFileMgrCallbackWrapper メンバ

        /// <summary>
        /// ワークステーテスの変更
        /// </summary>
        public void OnNotifyStatus(msNotifyArg arg)
        {
            // The wrapper may call this from another thread; off the UI thread the same method is
            // invoked synchronously on the dispatcher with the same argument.
            try
            {
                // Stored before the thread check, so the timer handler always reads the latest
                // notice.
                progressArg = arg;
                if (fraConvert.Dispatcher.CheckAccess())
                {
                    // Percents arrive in tenths, as in the other export dialogs.
                    m_MidFileCreating.proMain.Value = arg.ulWholePercent / 10d;
                    m_MidFileCreating.proMini.Value = arg.ulSinglePercent / 10d;
                    // One file done: its bar is filled, the timer is started to advance the title,
                    // and the output path goes into the next result slot; the second result lands
                    // in slot 1.
                    if (arg.ulStatus == MS_EXPORTER_STATUS_FINISHED)
                    {
                        isMSExporterStatusFinished = true;
                        m_MidFileCreating.proMini.Value = 100;
                        m_MidFileCreating.txtSinglePercent.Text = string.Format("{0}%", "100");
                        showMidFileFinishedUITimer.Start();
                        NotifyFinishedFilePath = arg.fileConverting;
                        m_FileNameList[m_TargetFileNo++] = arg.fileConverting;
                    }
                    else if (arg.ulStatus == MS_EXPORTER_STATUS_FAILED)
                    {
                        MessageFailedFile temp = new MessageFailedFile();
                        temp.Title = arg.fileConverting;
                        switch (arg.ulErrorCode)
                        {
                            case eERR_DISK_IS_FULL:
                                temp.Reason = stringLoader.GetString("EXP_MES_NOT_ENOUGH_FREE_DISK_SPACE_S");
                                break;
                            case eERR_DRP_TRANS_FILE_CANNOT_OPEN:
                                temp.Reason = stringLoader.GetString("EXP_MES_SOURCE_FILE_ACCESS_DENIED_S");
                                break;
                            case eERR_NO_FILE:
                                temp.Reason = stringLoader.GetString("EXP_MES_SOURCE_FILE_NOT_FOUND_S");
                                break;
                            case eERR_DRP_TRANS_INCORRECT_RIGHT:
                                temp.Reason = stringLoader.GetString("EXP_MES_COPY_GUARD_SIGNAL_DETECTED_S");
                                break;
                            case eERR_DRP_TRANS_NOT_IMPL:
                                temp.Reason = stringLoader.GetString("EXP_MES_ERROR_ON_FILE_EXPORTING_S");
                                break;
                            default:
                                temp.Reason = stringLoader.GetString("EXP_MES_UNEXPECTED_ERROR_S");
                                break;

                        }
                        m_FailedFileList.Add(temp);

                        m_FileNameList[m_TargetFileNo++] = CONVERT_FAILED;
                        if (m_FileIndexIsConverting < m_FileCountNeedToConvert)
                        {
                            m_MidFileCreating.txtTitle.Text = string.Format(strCreatUITitle, m_FileIndexIsConverting++, m_FileCountNeedToConvert);
                        }

                    }
                    else if (arg.ulStatus == MS_EXPORTER_STATUSL_FINISHED_ALL)
                    {
                        m_MidFileCreating.proMain.Value = 100;
                        m_MidFileCreating.proMini.Value = 100;
                        m_MidFileCreating.txtFinishedPercent.Text = string.Format("{0}%", "100");
                        m_MidFileCreating.txtSinglePercent.Text = string.Format("{0}%", "100");
                        m_MidFileCreating.txtRemainTime.Text = GetRemainTime(0);                        
                        showMidFileFinishedUITimer.Start();
                        NotifyFinishedFilePath = arg.fileConverting;
                    }
                    else
                    {
                        // Any other status only shows the name of the file being converted.
                        m_MidFileCreating.txtFileName.Text = arg.fileConverting;
                    }

                    // Runs for every status, so the texts set above are replaced with the reported
                    // tenths in whole percent; 457 shows as 45%.
                    m_MidFileCreating.txtFinishedPercent.Text = string.Format("{0:D}%", arg.ulWholePercent / 10);
                    m_MidFileCreating.txtSinglePercent.Text = string.Format("{0:D}%", arg.ulSinglePercent / 10);
                    // The remaining time is updated only when the notice reports a non-zero value,
                    // so the last shown value stays otherwise.
                    if (arg.ulRemainTime > 0 || arg.ulWholePercent > 0)
                    {
                        if (arg.ulRemainTime > 0)
                        {
                            m_MidFileCreating.txtRemainTime.Text = GetRemainTime(arg.ulRemainTime);
                        }
                    }
                }
                else
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Send, new UpdateOnNotifyStatus(OnNotifyStatus), arg); 
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so it only queues the UI work.
        /// </summary>
        private void OnShowMidFileFinishedUI(object sender, EventArgs e)
        {
            ShowMidFileFinishedUI();            
        }

        private void ShowMidFileFinishedUI()
        {
            // Queued without waiting, so the timer thread is not blocked by the dispatcher.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DlgtShowMidFileFinishedUI(CallShowMidFileFinishedUI));
        }

        private void CallShowMidFileFinishedUI()
        {
            try
            {
                lock (lockObject)
                {
                    // Stopped first so that each start of the timer leads to one run of this body.
                    showMidFileFinishedUITimer.Stop();
                    // After a single file finishes, the title advances: with 3 files the counter
                    // is 2 after Start, so the title shows 2 of 3 and the counter becomes 3.
                    if (isMSExporterStatusFinished && progressArg.ulStatus != MS_EXPORTER_STATUSL_FINISHED_ALL)
                    {
                        if (m_MidFileCreating != null)
                        {
                            m_MidFileCreating.txtTitle.Text = string.Format(strCreatUITitle, m_FileIndexIsConverting++, m_FileCountNeedToConvert);
                        }
                        isMSExporterStatusFinished = false;
                    }
                    else if (progressArg.ulStatus == MS_EXPORTER_STATUSL_FINISHED_ALL)
                    {                       
                        MidFileComplete tempMidFileComplete = new MidFileComplete();
                        tempMidFileComplete.Height = fraConvert.ActualHeight;
                        if (m_FailedFileList.Count > 0)
                        {
                            System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
                            binding.Source = m_FailedFileList;
                            BindingOperations.SetBinding(tempMidFileComplete.lstFailedFiles, ItemsControl.ItemsSourceProperty, binding);
                            tempMidFileComplete.lstFailedFiles.Visibility = Visibility.Visible;
                            tempMidFileComplete.txtFailed.Visibility = Visibility.Visible;
                        }
                        fraConvert.Navigate(tempMidFileComplete);
                        pathmark2.Visibility = Visibility.Hidden;
                        imgCreate.Visibility = Visibility.Visible;
                        txtCreate.Foreground = Brushes.Gray;
                        pathmark3.Visibility = Visibility.Visible;
                        txtComplete.Foreground = Brushes.Black;                        
                        textEnd.Text = stringLoader.GetString("EXP_DI-EXP05_RES_22_2");
                        m_WorkState = WorkState.Completed;
                        
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Splits milliseconds into hours, minutes and seconds: 3725000 gives 1 h, 2 min and 5 s
        /// and uses the hours-and-minutes format with "01" and "02"; seconds are shown only below
        /// one minute, and 0 gives "00". Any exception returns an empty string.
        /// </summary>
        private string GetRemainTime(uint ulRemainTime)
        {
            try
            {
                string strRemainTime = "";
                uint temp = ulRemainTime;
                uint hour = temp / 3600000;
                temp -= hour * 3600000;
                uint minute = temp / 60000;
                temp -= minute * 60000;
                uint second = temp / 1000;
                if (hour != 0)
                {
                    strRemainTime = string.Format(stringLoader.GetString("EXP_DI-EXP05_RES_21_1"), hour.ToString("00"), minute.ToString("00"));
                }
                else if (minute != 0)
                {
                    strRemainTime = string.Format(stringLoader.GetString("EXP_DI-EXP05_RES_21_2"), minute.ToString("00"));
                }
                else
                {
                    strRemainTime = string.Format(stringLoader.GetString("EXP_DI-EXP05_RES_21_3"), second.ToString("00"));
                }
                return strRemainTime;
            }
            catch
            {
                return "";
            }
        }


        public void OnNotifyDriveStatus(System.Collections.ArrayList driverInfoList)
        {
        }

        #endregion

        public bool CancelWork
        {
            get { return m_CancelWork; }
        }

        /// <summary>
        /// Set by the caller before the dialog is used; it is the owner of the editor and preview
        /// windows and is needed for the AllCount changes after an editor save.
        /// </summary>
        public MainUI MainWindow
        {
            get { return m_MainWindow; }
            set { m_MainWindow = value; }
        }

        /// <summary>
        /// In editor mode On_Load overwrites this value; otherwise OnClickEnd recomputes it before
        /// it is passed to PreviewUI.
        /// </summary>
        public ulong LengthOfTime
        {
            get { return m_LengthOfTime; }
            set { m_LengthOfTime = value; }
        }

        public int Max_Division_Count
        {
            get { return m_Max_Division_Count; }
            set { m_Max_Division_Count = value; }
        }

        /// <summary>
        /// Must hold one entry per input video, in input order, because it is indexed with
        /// convertFilePositon and trimmed with the same indices as videoInfoList.
        /// </summary>
        public ArrayList AddMessageListOfVideo
        {
            get { return m_AddMessageListOfVideo; }
            set { m_AddMessageListOfVideo = value; }
        }

    }
}
