/*
 * Manages the export window's stored settings, its file intake and the window handle given to the
 * material accessor. At start-up the settings are read from the registry in a fixed order, and the
 * window bounds can be written back on demand. Files reach the material lists from drag-and-drop,
 * the add and open dialogs, start-up arguments and arguments queued by later instances. Each
 * outside source first tests two wait handles from EventWaitHandleHelper, so nothing is added
 * while an export runs or a sub window is open, and then passes a FileData to
 * AddMaterialByAnOtherThread. Single still images are checked under lockObject and added on the UI
 * thread under the shared reader-writer lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ExporterWrapper;
using Microsoft.Win32;
using System.Xml;
using Exporter.FileExportCollections;
using Exporter.MainUIUitility;
using OnimushaUICommon;
using CommonWrapper;
using DiscDetailSettingDLL;
using System.Windows.Threading;

namespace Exporter
{
    public partial class MainUI :
        System.Windows.Window,
        ExporterWrapper.IMemoryStickMgrCallbackRef,
        ExporterWrapper.IDeviceChangeNotifyRef,
        System.Windows.Forms.IWin32Window
    {
        #region レジスター情報の初期化

        /// <summary>
        /// Loads each stored export setting into its control or field, one initializer per setting,
        /// in a fixed order. Plain choices come first, then the folder paths, then window position
        /// and size, menu visibility and, last of all, the maximized state.
        /// </summary>
        private void InitRegister()
        {
            // An exception from any initializer is swallowed here and ends the sequence at that
            // step. Every setting after it keeps the value it had before this call.
            try
            {
                //変換ファイル最大フォルダ
                InitRegister_ConvertedFileFolderLimitEnabled();

                //変換ファイル最大サイズ
                InitRegister_ConvertedFileFolderLimitGBytes();

                //音量
                InitRegister_Volume();
                //消音
                InitRegister_Muting();

                //音楽素材フォーマット
                InitRegister_OutputType();
                //画像素材フォーマット
                InitRegister_Picture();
                // 素材の数と時間
                InitRegister_VideoMode();
                //保存ファイルタイプ
                InitRegister_FileType();

                //CombineFilesの設定
                InitRegister_AssembleFile();

                //出力ファイル名プレフィックス
                InitRegister_FileNameEnabled();
                //出力ファイル名開始番号
                InitRegister_FileNameStartNumber();

                //AVIアスペクト比
                InitRegister_AVIAspectRatio();
                //AVIオーディオタイプ
                InitRegister_AVIAudioType();

                //MPEB1ビットレート
                InitRegister_MPEG1Bitrate();
                //MPEG1アスペクト比
                InitRegister_MPEG1AspectRatio();
                //MPEG1オーディオタイプ
                InitRegister_MPEG1AudioType();

                //MPEG2ビットレート
                InitRegister_MPEG2Bitrate();
                //MPEG2アスペクト比
                InitRegister_MPEG2AspectRatio();
                //MPEG2オーディオタイプ
                InitRegister_MPEG2AudioType();
                //MPEG2フィールドオーダー
                InitRegister_MPEG2FieldOrder();

                //MicroMVオーディオタイプ
                InitRegister_MICROMVAudioType();
                //MicroMVアスペクト比
                InitRegister_MICROMVAspectRatio();

                //HDVオーディオタイプ
                InitRegister_HDVAudioType();
                //HDVアスペクト比
                InitRegister_HDVAspectRatio();

                //AVCHDビットレート
                InitRegister_AVCHDBitrate();
                //AVCHDオーディオタイプ
                InitRegister_AVCHDAudioType();
                //AVCHDアスペクト比
                InitRegister_AVCHDAspectRatio();

                //MP4ビットレート
                InitRegister_MP4Bitrate();
                //MP4オーディオタイプ
                InitRegister_MP4AudioType();
                //MP4アスペクト比
                InitRegister_MP4AspectRatio();

                //DVPRO保存プロジェクトファイルフォーマット
                InitRegister_DVPProjectFileType();

                //エクスポート完了後にCreate to Disc を起動するか？
                InitRegister_LaunchCtdAfterExport();

                //ディスク種類
                InitRegister_DiscType();
                //出力先
                InitRegister_DeviceType();

                //出力先ドライブ
                InitRegisterDVD_Drive();
                //収録DVDの曲のタイトル名
                InitRegisterDVD_Title();
                //DVDの調整
                InitRegisterDVD_Adjustment();

                //CtDプロジェクトファイルフォーマット
                InitRegister_CtDProjectFileType();

                //エクスポート完了後にCreate to Disc を起動するか？
                InitRegister_LaunchCtdAfterExport();

                //出力先ドライブ
                InitRegister_BD_Drive();
                //収録DVDの曲のタイトル名
                InitRegister_BD_Title();

                //出力先ドライブ
                InitRegister_MS_Drive();
                //MS出力動画タイプ
                InitRegister_MS_VideoType();
                //MS動画アスペクト比
                InitRegister_MS_VideoAspect();
                //MS保存写真ファイル形式
                InitRegister_MS_PhotoType();

                //出力先ドライブ
                InitRegister_WALKMAN_Drive();
                //WALKMAN出力動画タイプ
                InitRegister_WALKMAN_VideoType();
                //WALKMAN動画アスペクト比
                InitRegister_WALKMAN_VideoAspect();
                //WALKMAN保存写真ファイル形式
                InitRegister_WALKMAN_PhotoType();

                //出力先ドライブ
                InitRegister_MYLO_Drive();
                //MYLO出力動画タイプ
                InitRegister_MYLO_VideoType();
                //MYLO動画アスペクト比
                InitRegister_MYLO_VideoAspect();
                //MYLO保存写真ファイル形式
                InitRegister_MYLO_PhotoType();
                //動画ファイルを結合
                InitRegister_MYLOCombineSegments();

                //出力先ドライブ
                InitRegister_PSP_Drive();
                //PSP出力動画タイプ
                InitRegister_PSP_VideoType();
                //PSP動画アスペクト比
                InitRegister_PSP_VideoAspect();
                //PSP保存写真ファイル形式
                InitRegister_PSP_PhotoType();
                //PSP動画ファイルを結合
                InitRegister_PSPCombineSegments();
                //MS 動画ファイルを結合
                InitRegister_MSCombineSegments();


                //---ここはパスのため入力がある場合のみ、存在チェックが有る
                //フォルダー
                InitRegister_DVPProjectFileOutputFolder();

                //フォルダー
                InitRegister_CtDProjectFileFolder();

                //フォルダー
                InitRegister_ConvertedFileFolderInPro();

                //フォルダー
                InitRegister_ConvertedManageFile();

                //フォルダー
                InitRegister_OutputFolder();

                //---ウィンドウの位置とサイズ
                //ウィンドウの位置X
                InitRegister_WindowXPosition();
                //ウィンドウの位置Y
                InitRegister_WindowYPosition();
                //ウィンドウの大きさX
                InitRegister_WindowXSize();
                //ウィンドウの大きさY
                InitRegister_WindowYSize();

                //Menuの設定
                InitRegister_ShowMenu();

                //ウィンドウ最大化
                InitRegister_WindowMaximized();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the window's current left, top, width and height to the exporter's common
        /// registry section. Each value goes under its own key constant.
        /// </summary>
        private void SaveWindowSize()
        {
            // Each value is written in a separate call. If one write throws, the remaining writes
            // are skipped and the error is swallowed, so only part of a new set of bounds may end
            // up stored.
            try
            {
                // Convert.ToInt32 on a double rounds to the nearest integer and sends exact halves
                // to the even neighbour. A Left of 100.5 is stored as 100 and 101.5 as 102; the
                // other three values are converted the same way.
                RegisterEditor.Write(
                        OnimushaType.EXPORTER,
                        OnimushaModule.Common,
                        WINDOWXPOSITION,
                        Convert.ToInt32(this.Left)
                    );
                RegisterEditor.Write(
                        OnimushaType.EXPORTER,
                        OnimushaModule.Common,
                        WINDOWYPOSITION,
                        Convert.ToInt32(this.Top)
                    );
                RegisterEditor.Write(
                        OnimushaType.EXPORTER,
                        OnimushaModule.Common,
                        WINDOWXSIZE,
                        Convert.ToInt32(this.Width)
                    );
                RegisterEditor.Write(
                        OnimushaType.EXPORTER,
                        OnimushaModule.Common,
                        WINDOWYSIZE,
                        Convert.ToInt32(this.Height)
                    );
            }
            catch
            {
            }
        }
        #endregion

        #region アイテム操作イベント
        /// <summary>
        /// filesAdded
        /// </summary>
        private void VideoListView_Drop(object sender, DragEventArgs e)
        {
            // A drag that started inside this list carries an ArrayList whose first entry is a
            // ListViewItem. Anything else counts as files coming from outside, including a drop
            // with no ArrayList or a list whose first entry is not a ListViewItem.
            try
            {
                // Marking the routed Drop event handled keeps it from reaching handlers further up
                // the element tree, unless they were registered for handled events.
                e.Handled = true;
                bool isFileOutSide = false;
                ArrayList arrayList = e.Data.GetData(typeof(ArrayList)) as ArrayList;
                // A drag from inside the list only sets m_isChange. The project then counts as
                // modified, and OnFileOpen will ask to save it before another project is opened.
                if (arrayList != null)
                {
                    try
                    {
                        // The cast is only a probe and its result is never used. An invalid cast,
                        // or an out-of-range index on an empty list, lands in the catch and marks
                        // the drop as external.
                        ListViewItem listView = (ListViewItem)arrayList[0];
                    }
                    catch
                    {
                        isFileOutSide = true;
                    }
                }
                else
                {
                    isFileOutSide = true;
                }
                //出力中は追加処理禁止処理
                if (isFileOutSide)
                {
                    // WaitOne with a zero timeout tests the handle without blocking. An
                    // unsignalled handle means an export is running, and the drop is refused.
                    if (!EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.WaitOne(0, false))
                    {
                        // The warning is shown when there is no disc space check window, or when
                        // that window exists but is hidden. While it is visible, no message is
                        // shown; only m_isShowInCheckWindow is set, and ResponseActiveOperate
                        // clears it again on its next call.
                        if (m_DiscSpaceCheckingWindow == null)
                        {
                            ShowDlgtMessageBox(
                                stringLoader.GetString("EXP_MES_EXPORTER_EXPORTING"),
                                stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning
                                );
                        }
                        else
                        {
                            if (m_DiscSpaceCheckingWindow.Visibility != Visibility.Visible)
                            {
                                ShowDlgtMessageBox(
                                    stringLoader.GetString("EXP_MES_EXPORTER_EXPORTING"),
                                    stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning
                                    );
                            }
                            else
                            {
                                // The flag records that a refusal happened while the check window
                                // was on screen.
                                m_isShowInCheckWindow = true;
                            }
                        }
                        // Returning here discards the dropped files; nothing is kept for later.
                        return;
                    }
                    //Appが処理中の時
                    if (!EventWaitHandleHelper.GetShowSubWindowWaitHandle.WaitOne(0, false))
                    {
                        // Same refusal pattern as above, with its own message. It covers an
                        // unsignalled second handle, which means a sub window is open.
                        if (m_DiscSpaceCheckingWindow == null)
                        {
                            ShowDlgtMessageBox(
                                stringLoader.GetString("EXP_MES_NOT_ADD_FILES_SUB_WINDOWS_OPENED"),
                                stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning
                                );
                        }
                        else
                        {
                            if (m_DiscSpaceCheckingWindow.Visibility != Visibility.Visible)
                            {
                                ShowDlgtMessageBox(
                                    stringLoader.GetString("EXP_MES_NOT_ADD_FILES_SUB_WINDOWS_OPENED"),
                                    stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning
                                    );
                            }
                            else
                            {
                                m_isShowInCheckWindow = true;
                            }
                        }
                        return;
                    }
                    // The true argument lets the data object convert compatible formats into a
                    // file-drop string array. When no file list can be produced, the as-cast gives
                    // null.
                    string[] files = e.Data.GetData(DataFormats.FileDrop, true) as string[];
                    FileData fileData = new FileData(false, files);
                    // Loading is handed to AddMaterialByAnOtherThread. The false first argument is
                    // used for plain file lists like this one, while the project-open and start-up
                    // paths pass true.
                    AddMaterialByAnOtherThread(fileData);
                }
                else
                {
                    //Reset bit by the elements position changed
                    m_isChange = true;
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Sets the drag cursor effect over the video list: Move for an internal reorder, Copy for
        /// outside files that IsMideaFile accepts, and None for anything else.
        /// </summary>
        private void VideoListView_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                e.Handled = true;
                bool isFileOutside = false;
                ArrayList arrayList = e.Data.GetData(typeof(ArrayList)) as ArrayList;

                if (arrayList != null)
                {
                    try
                    {
                        ListViewItem listView = (ListViewItem)arrayList[0];
                    }
                    catch
                    {
                        isFileOutside = true;
                    }
                }
                else
                {
                    isFileOutside = true;
                }

                //ドラッグしてきたファイルリストが規定対象ファイルかチェック
                if (isFileOutside)
                {
                    // IsMideaFile decides from the dragged data alone whether outside files are
                    // acceptable. Its answer only affects the cursor; the actual drop runs the
                    // wait-handle checks again.
                    if (IsMideaFile(e))
                    {
                        e.Effects = DragDropEffects.Copy;
                    }
                    else
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
                else
                {
                    e.Effects = DragDropEffects.Move;
                }
            }
            catch
            {
                // Any exception while inspecting the drag data falls back to refusing the drop.
                e.Effects = DragDropEffects.None;
            }
        }
        #endregion

        #region プロジェクトファイル操作

        /// <summary>
        /// プロジェクトファイルを開く
        /// </summary>
        private void OnFileOpen(object sender, RoutedEventArgs e)
        {
            // m_iscanAddedFile stays false for the whole open operation. It is set back to true at
            // the end, including after any catch block below has shown its message.
            m_iscanAddedFile = false;

            try
            {
                // When the project has been changed, the user is asked to save first. No continues
                // without saving. Cancel, or closing the box, sets m_isCancelInSave, which
                // abandons the open.
                if (m_isChange)
                {
                    MessageBoxResult msg = OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CONFIRM_SAVING_PROJECT"),
                    stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                    MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Information);

                    // The Yes branch does not assign m_isCancelInSave itself. The check below
                    // therefore reads whatever value SaveProjectFile or an earlier call left in
                    // it.
                    if (msg == MessageBoxResult.Yes)
                    {
                        // The second argument to SaveProjectFile is true only when
                        // m_ProjectFilePath is empty, that is, when no project path is known yet.
                        if (m_ProjectFilePath != string.Empty)
                        {
                            this.SaveProjectFile(m_ProjectFilePath, false);
                        }
                        else
                        {
                            this.SaveProjectFile(m_ProjectFilePath, true);
                        }
                    }
                    else if (msg == MessageBoxResult.No)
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
                    // Without unsaved changes, the open always goes ahead.
                    m_isCancelInSave = false;
                }

                if (!m_isCancelInSave)
                {
                    // The project file dialog appears only after the save question is settled.
                    // Cancelling the dialog leaves the current lists untouched.
                    IOpenFileDialog openFileDialog = GetProjectFileDialog();
                    VistaFileDialogResualt dialogResult = openFileDialog.Show();

                    if (dialogResult == VistaFileDialogResualt.OK)
                    {
                        // From here on, the current material is discarded before the chosen file
                        // has even been checked. The change flag is reset, both collections are
                        // cleared, the views and control states are refreshed, and the managers
                        // are notified of the now empty material. A file without the project
                        // extension therefore still leaves an empty list.
                        m_isChange = false;

                        //コレクションリセット
                        VideoCollection.Clear();
                        ImageCollection.Clear();
                        UpdateVideoListView();
                        UpdatePhotoListView();

                        //コントロール情報のアップデート
                        SetControlEnable();

                        //Call clear the possible material holding on all managers
                        SimulateArrivingExporterMaterial();

                        // Only the first selected name is used.
                        string projectFilePath = openFileDialog.FileNames[0].ToString();

                        FileInfo fileInfo = new FileInfo(projectFilePath);
                        // Reading the access control list touches the file itself. If that throws
                        // UnauthorizedAccessException, the matching catch block below reports it.
                        System.Security.AccessControl.FileSecurity fs = fileInfo.GetAccessControl();


                        // The extension is upper-cased before the comparison, so the letter case
                        // of the chosen file's extension does not matter.
                        if (fileInfo.Extension.ToUpper() == PROJECTFILETOUPPER)
                        {
                            string[] projecFileList = new string[1];

                            projecFileList[0] = projectFilePath;

                            // The project path goes through the same background loader as dropped
                            // files, with true as the first FileData argument.
                            FileData fileData = new FileData(true, projecFileList);

                            AddMaterialByAnOtherThread(fileData);                        
                        }

                        // The chosen file's folder is kept in m_openProjectPath, even when the
                        // extension did not match.
                        m_openProjectPath = System.IO.Path.GetDirectoryName(projectFilePath);
                    }
                }
            }
            catch (XmlException)
            {
                // An XmlException is reported as an invalid project file. The next two catches map
                // a missing file and denied access to their own messages, and anything else gets
                // the generic unexpected-error text. All four use the exporter's caption.
                OnimushaUICommon.MessageBox.Show(
                    stringLoader.GetString("EXP_MES_INVALID_PROJECT_FILE"),
                    stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning
                );
            }
            catch (FileNotFoundException)
            {
                OnimushaUICommon.MessageBox.Show(
                    stringLoader.GetString("EXP_MES_SPECIFIED_FILE_NOT_FOUND"),
                    stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning
                );
            }
            catch (UnauthorizedAccessException)
            {
                OnimushaUICommon.MessageBox.Show(
                    stringLoader.GetString("EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE"),
                    stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning
                );
            }
            catch
            {
                OnimushaUICommon.MessageBox.Show(
                    stringLoader.GetString("EXP_MES_UNEXPECTED_ERROR"),
                    stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning
                );
            }

            // Reached on success and after every handled exception, because each catch block falls
            // through to this line.
            m_iscanAddedFile = true;
        }
        #endregion

        #region アイテム追加
        /// <summary>
        /// 現在アクティブウィンドウにより、素材管理のIFを出力する
        /// </summary>
        internal void ResponseActiveOperate(bool isFrontWindow)
        {
            // The flag that replaced messages while the disc space check window was visible is
            // cleared on every call.
            m_isShowInCheckWindow = false;
            try
            {
                // The disc setting menu is shown only when DiscDetailSettingGenerator reports that
                // its application can be invoked; otherwise it is collapsed.
                if (!DiscDetailSettingGenerator.IsCanInvokeApplication())
                {
                    menuDiscSetting.Visibility = Visibility.Collapsed;
                }
                else
                {
                    menuDiscSetting.Visibility = Visibility.Visible;
                }

                //Refresh front window's handle to CMaterialAccessor
                if (isFrontWindow)
                {
                    // When this window is in front, its own native handle is given to the material
                    // accessor.
                    IntPtr window = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                    m_MaterialAccessor.ActiveFrontWindow(window);
                }
                else
                {
                    // Otherwise the owned windows are scanned in order. The first one that is
                    // visible supplies the handle, or else the first editor or preview window even
                    // while hidden. If none qualifies, the accessor is not updated.
                    if (this.OwnedWindows.Count > 0)
                    {
                        for (int i = 0; i < this.OwnedWindows.Count; i++)
                        {
                            if (this.OwnedWindows[i].Visibility == Visibility.Visible)
                            {
                                IntPtr window = new System.Windows.Interop.WindowInteropHelper(this.OwnedWindows[i]).Handle;
                                m_MaterialAccessor.ActiveFrontWindow(window);
                                break;
                            }
                            else if (this.OwnedWindows[i] is EditorDll.EditorUI
                                || this.OwnedWindows[i] is PreviewUI)
                            {
                                IntPtr window = new System.Windows.Interop.WindowInteropHelper(this.OwnedWindows[i]).Handle;
                                m_MaterialAccessor.ActiveFrontWindow(window);
                                break;
                            }
                        }
                    }
                }

                //Scenario:
                //  Sometime Editor work with Exporter together.
                //  Editor create or editing project file and passing to Exporter by open with command
                //  New Exporter instance should been redirect to the very instance of working Exporter.
                if (!App.m_IsActiveStop && ExporterAppMgr.NextInstanceArrayList.Count != 0)
                {
                    //判断出力中
                    if (!EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.WaitOne(0, false))
                    {
                        // This block runs only when App.m_IsActiveStop is false and later
                        // instances have queued arguments. While an export runs, the queue is
                        // discarded and a warning is shown, unless the disc space check window is
                        // visible.
                        if (m_DiscSpaceCheckingWindow == null)
                        {
                            // The queue is cleared before the message, so those arguments are lost
                            // for good.
                            ExporterAppMgr.NextInstanceArrayList.Clear();
                            ShowDlgtMessageBox(
                                stringLoader.GetString("EXP_MES_EXPORTER_EXPORTING"),
                                stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning
                                );
                        }
                        else if (m_DiscSpaceCheckingWindow.Visibility != Visibility.Visible)
                        {
                            ExporterAppMgr.NextInstanceArrayList.Clear();
                            ShowDlgtMessageBox(
                                stringLoader.GetString("EXP_MES_EXPORTER_EXPORTING"),
                                stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning
                                );
                        }
                        else
                        {
                            // With the check window visible, the queue is left as it is, so its
                            // arguments are still pending the next time this method runs.
                            m_isShowInCheckWindow = true;
                        }
                    }
                    //判断どこかのサブウィンドウ表示中
                    else if (!EventWaitHandleHelper.GetShowSubWindowWaitHandle.WaitOne(0, false))
                    {
                        if (m_DiscSpaceCheckingWindow == null)
                        {
                            ExporterAppMgr.NextInstanceArrayList.Clear();
                            ShowDlgtMessageBox(
                                stringLoader.GetString("EXP_MES_NOT_ADD_FILES_SUB_WINDOWS_OPENED"),
                                stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning
                                );
                        }
                        else if (m_DiscSpaceCheckingWindow.Visibility != Visibility.Visible)
                        {
                            ExporterAppMgr.NextInstanceArrayList.Clear();
                            ShowDlgtMessageBox(
                                stringLoader.GetString("EXP_MES_NOT_ADD_FILES_SUB_WINDOWS_OPENED"),
                                stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning
                                );
                        }
                        else
                        {
                            m_isShowInCheckWindow = true;
                        }
                    }
                    else
                    {
                        // Both handles are signalled here, so neither an export nor a sub window
                        // blocks adding files.
                        ArrayList fileParam;
                        //２重起動引数排出
                        if (ExporterAppMgr.m_IsNextInstance)
                        {
                            // Each queue entry is itself an ArrayList of paths from one later
                            // instance. Entries are taken from the front and removed one by one,
                            // so they load in arrival order, each as its own FileData with false.
                            // For example, entries of three paths and one path give two loader
                            // calls, with arrays of 3 and 1. When m_IsNextInstance is false, the
                            // queue is left untouched.
                            while (ExporterAppMgr.NextInstanceArrayList.Count != 0)
                            {
                                fileParam = ExporterAppMgr.NextInstanceArrayList[0] as ArrayList;
                                string[] fileArray = new string[fileParam.Count];
                                fileParam.CopyTo(fileArray, 0);
                                ExporterAppMgr.NextInstanceArrayList.RemoveAt(0);
                                FileData fileData = new FileData(false, fileArray);
                                AddMaterialByAnOtherThread(fileData);
                            }
                        }

                        // SetOutputType receives this string by reference and may replace it.
                        // Whatever value it holds afterwards selects the combo box entry, per the
                        // existing comment, without a reload.
                        string curentIndex = "2";
                        SetOutputType(ref curentIndex);
                        //再度順番に合わせて選択（非Reload）
                        ChangeComboBoxSelectIndex(curentIndex);
                    }
                }

                // App.m_IsAppSet is cleared only at the end of the try. An exception earlier in
                // the method skips this line.
                App.m_IsAppSet = false;
            }
            catch
            {
            }
        }
        #endregion

        #region Window表示非表示の制御

        /// <summary>
        /// Tells the user that an export is running, then discards every argument queued by later
        /// instances. The message goes through the ShowErrorMessage of whichever progress or
        /// creation UI m_WhichUI names. For any other value, no message is shown but the queue is
        /// still cleared.
        /// </summary>
        private void ClearCommandLine()
        {
            try
            {
                string message = stringLoader.GetString("EXP_MES_EXPORTER_EXPORTING");
                string caption = stringLoader.GetString("EXP_MW-EXP00_RES_1");

                // Each case clears the queue only after ShowErrorMessage returns. If showing the
                // message throws, the catch below leaves the queue as it was.
                switch (m_WhichUI)
                {
                    case FILEEXPORTPROGRESSUI:
                        FileExportProgressUI.ShowErrorMessage(message, caption);
                        ExporterAppMgr.NextInstanceArrayList.Clear();
                        break;
                    case MIDFILECREATEDIALOGUI:
                        MidFileCreateDialogUI.ShowErrorMessage(message, caption);
                        ExporterAppMgr.NextInstanceArrayList.Clear();
                        break;
                    case DISCBURNINGPROGRESSUI:
                        DiscBurningProgressUI.ShowErrorMessage(message, caption);
                        ExporterAppMgr.NextInstanceArrayList.Clear();
                        break;
                    case MSEXPORTPROGRESSUI:
                        MSExportProgressUI.ShowErrorMessage(message, caption);
                        ExporterAppMgr.NextInstanceArrayList.Clear();
                        break;
                    default:
                        ExporterAppMgr.NextInstanceArrayList.Clear();
                        break;
                }
            }
            catch
            {
                //Eat the possible exceptions, just give up work on current exporter material.
            }
        }
        #endregion

        #region 初期化処理

        /// <summary>
        /// 画面に初期スディスクデータ取得及び画面描画
        /// </summary>
        private void InitMaterialLCollection()
        {
            // Each list view's ItemsSource is bound directly to its collection object as the
            // binding source, with no path.
            try
            {
                //BIND
                Binding videoBind = new Binding();
                videoBind.Source = VideoCollection;
                BindingOperations.SetBinding(VideoListView, ItemsControl.ItemsSourceProperty, videoBind);
                Binding photoBind = new Binding();
                photoBind.Source = ImageCollection;
                BindingOperations.SetBinding(PhotoListView, ItemsControl.ItemsSourceProperty, photoBind);

                // The drag-drop manager is attached to the video list before this file's DragOver
                // and Drop handlers are added. Internal reordering and the outside-file checks
                // therefore act on the same list.
                dragMgr = new ListViewDragDropManager(VideoListView);
                VideoListView.DragOver += VideoListView_DragOver;
                VideoListView.Drop += VideoListView_Drop;

                // Control states are set once for the initially empty lists.
                SetControlEnable();

                //Once initialize material collection completed, start to deal with material come from
                //FileList + ProjectFile: Rarely under this scenario, Also do NOT support to add multiple projectfile.
                if (ExporterAppMgr.StartArrayList.Count != 0)
                {
                    // Start-up arguments are used only once. The whole list goes to the loader as
                    // a single FileData with true, because it may mix a project file with media
                    // files.
                    ArrayList arrayList = ExporterAppMgr.StartArrayList;
                    string[] fileArray = new string[arrayList.Count];
                    arrayList.CopyTo(fileArray, 0);
                    //fileInfo has containt project file and media files.
                    FileData fileData = new FileData(true, fileArray);
                    AddMaterialByAnOtherThread(fileData);
                    // Clearing after the hand-off keeps a later call from adding the same start-up
                    // files again.
                    ExporterAppMgr.StartArrayList.Clear();
                }
            }
            catch (System.Xml.XmlException)
            {
                // Same exception-to-message mapping as in OnFileOpen.
                OnimushaUICommon.MessageBox.Show(
                    stringLoader.GetString("EXP_MES_INVALID_PROJECT_FILE"),
                    stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning
                );
            }
            catch (FileNotFoundException)
            {
                OnimushaUICommon.MessageBox.Show(
                    stringLoader.GetString("EXP_MES_SPECIFIED_FILE_NOT_FOUND"),
                    stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning
                );
            }
            catch (UnauthorizedAccessException)
            {
                OnimushaUICommon.MessageBox.Show(
                    stringLoader.GetString("EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE"),
                    stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning
                );
            }
            catch
            {
                OnimushaUICommon.MessageBox.Show(
                    stringLoader.GetString("EXP_MES_UNEXPECTED_ERROR"),
                    stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning
                );
            }
        }

        /// <summary>
        /// Queues the message box on this window's dispatcher and returns at once, so drag handlers
        /// and callers on other threads do not wait for the user. Send is the highest dispatcher
        /// priority, so the box is shown ahead of other queued dispatcher work.
        /// </summary>
        private void ShowDlgtMessageBox(
            string content,
            string tittle,
            System.Windows.MessageBoxButton button,
            System.Windows.MessageBoxImage image)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DlgtMessageBox(CallShowDlgtMessageBox), content, tittle, button, image);
        }

        private void CallShowDlgtMessageBox(string content, string tittle, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage image)
        {
            // FindWindow looks for an existing top-level window by the message-box class id and
            // the exporter's caption text. It returns 0 when there is none.
            int msgboxHWnd = OnimushaUICommon.WindowManager.FindWindow(MESSAGE_BOX_HANDLE_ID, stringLoader.GetString("EXP_MW-EXP00_RES_1"));

            IntPtr hWND = new IntPtr(msgboxHWnd);

            // A new box is shown only when no such window exists. Otherwise the main window is
            // activated, so repeated warnings, for example from several drops in a row, do not
            // stack one box on another.
            if (IntPtr.Zero.Equals(hWND))
            {
                OnimushaUICommon.MessageBox.Show(
            content,
            tittle,
            button,
            image);
            }
            else
            {
                this.Activate();
            }
        }

        #endregion

        #region コールバックイベント
        /// <summary>
        /// OnFileDrop
        /// </summary>
        private void On_FileDrop(object sender, DragEventArgs args)
        {
            // Same intake rules as VideoListView_Drop, except that a drag from inside the list is
            // simply ignored here rather than marking the project changed.
            try
            {
                args.Handled = true;
                bool isFileOutSide = false;
                ArrayList arrayList = args.Data.GetData(typeof(ArrayList)) as ArrayList;
                if (arrayList != null)
                {
                    try
                    {
                        ListViewItem listView = (ListViewItem)arrayList[0];
                    }
                    catch
                    {
                        isFileOutSide = true;
                    }
                }
                else
                {
                    isFileOutSide = true;
                }
                //出力中は追加処理禁止処理
                if (isFileOutSide)
                {
                    // A zero-timeout test of the export handle, refusing the drop while it is
                    // unsignalled. As in the video list handler, the warning is replaced by
                    // m_isShowInCheckWindow while the check window is visible.
                    if (!EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.WaitOne(0, false))
                    {
                        if (m_DiscSpaceCheckingWindow == null)
                        {
                            ShowDlgtMessageBox(
                                stringLoader.GetString("EXP_MES_EXPORTER_EXPORTING"),
                                stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning
                                );
                        }
                        else
                        {
                            if (m_DiscSpaceCheckingWindow.Visibility != Visibility.Visible)
                            {
                                ShowDlgtMessageBox(
                                    stringLoader.GetString("EXP_MES_EXPORTER_EXPORTING"),
                                    stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning
                                    );
                            }
                            else
                            {
                                m_isShowInCheckWindow = true;
                            }
                        }
                        return;
                    }
                    //Appが処理中の時
                    if (!EventWaitHandleHelper.GetShowSubWindowWaitHandle.WaitOne(0, false))
                    {
                        if (m_DiscSpaceCheckingWindow == null)
                        {
                            ShowDlgtMessageBox(
                                stringLoader.GetString("EXP_MES_NOT_ADD_FILES_SUB_WINDOWS_OPENED"),
                                stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning
                                );
                        }
                        else
                        {
                            if (m_DiscSpaceCheckingWindow.Visibility != Visibility.Visible)
                            {
                                ShowDlgtMessageBox(
                                    stringLoader.GetString("EXP_MES_NOT_ADD_FILES_SUB_WINDOWS_OPENED"),
                                    stringLoader.GetString("EXP_MW-EXP00_RES_1"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning
                                    );
                            }
                            else
                            {
                                m_isShowInCheckWindow = true;
                            }
                        }
                        return;
                    }
                    // Only a drop that passed both wait-handle checks reaches the loader, as a
                    // plain file list with false.
                    string[] files = args.Data.GetData(DataFormats.FileDrop, true) as string[];
                    FileData fileData = new FileData(false, files);
                    AddMaterialByAnOtherThread(fileData);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// OnFileDragOver
        /// </summary>
        private void On_FileDragOver(object sender, DragEventArgs args)
        {
            // Mirrors VideoListView_DragOver, with one difference: an internal item gets None here
            // instead of Move.
            try
            {
                args.Handled = true;
                bool isFileOutside = false;
                ArrayList arrayList = args.Data.GetData(typeof(ArrayList)) as ArrayList;

                if (arrayList != null)
                {
                    try
                    {
                        ListViewItem listView = (ListViewItem)arrayList[0];
                    }
                    catch
                    {
                        isFileOutside = true;
                    }
                }
                else
                {
                    isFileOutside = true;
                }

                //ドラッグしてきたファイルリストが規定対象ファイルかチェック
                if (isFileOutside)
                {
                    // Outside files get Copy only when IsMideaFile accepts them.
                    if (IsMideaFile(args))
                    {
                        args.Effects = DragDropEffects.Copy;
                    }
                    else
                    {
                        args.Effects = DragDropEffects.None;
                    }
                }
                else
                {
                    args.Effects = DragDropEffects.None;
                }
            }
            catch
            {
                // Any exception while inspecting the drag data falls back to refusing it.
                args.Effects = DragDropEffects.None;
            }
        }
        #endregion

        #region 素材追加の処理
        /// <summary>
        /// 素材ファイルを選択して追加する
        /// </summary>
        private void OnFileAdd(object sender, RoutedEventArgs e)
        {
            // Any exception from the dialog, the copy or the hand-off is swallowed, leaving the
            // lists unchanged.
            try
            {
                IOpenFileDialog openFileDialog = GetMaterialFileDialog();

                if (openFileDialog.Show() == VistaFileDialogResualt.OK)
                {
                    // FileNames is copied into a new array of the same length, in the dialog's
                    // order.
                    string[] materialFileList = new string[openFileDialog.FileNames.Count];
                    openFileDialog.FileNames.CopyTo(materialFileList);

                    // The first selected file's folder is kept in m_openMaterialPath.
                    m_openMaterialPath = System.IO.Path.GetDirectoryName(materialFileList[0]);

                    // The selection is loaded as a plain file list with false, like a drop.
                    FileData fileData = new FileData(false, materialFileList);
                    AddMaterialByAnOtherThread(fileData);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 素材リストボックスに音楽静止画アイテムの追加件数更新
        /// </summary>
        /// <returns></returns>
        private void InsertImageItemToListBox(FileInfo f, FileExporterCollection fileExporterCollection)
        {
            // Checks one still image and adds it, or records why it was rejected. The checks run
            // in order and the first failure ends the method. The file must exist, open for
            // reading, not get 0 from IsXMLDocCanLoad, fit under PICMAX, be supported by the
            // material accessor, and yield image info. Holding lockObject for the whole method
            // serialises concurrent callers, including the count check and the add.
            lock (lockObject)
            {
                //ファイル存在チェック
                if (!f.Exists)
                {
                    // A non-null fileExporterCollection selects the message keys ending in _S.
                    // With null, the keys without the suffix are used and CollectInsertErrorInfo
                    // receives the null collection. Every check below follows the same pattern.
                    if (fileExporterCollection != null)
                    {
                        CollectInsertErrorInfo(
                            fileExporterCollection, f, "EXP_MES_SPECIFIED_FILE_NOT_FOUND_S");
                    }
                    else
                    {
                        CollectInsertErrorInfo(
                            fileExporterCollection, f, "EXP_MES_SPECIFIED_FILE_NOT_FOUND");
                    }
                    return;
                }

                // Opening and closing a read stream proves the file can be read. Denied access is
                // reported; any other exception is ignored and the checks continue.
                try
                {
                    //アクセス可能ファイルチェック
                    FileStream fileStream = new FileStream(f.FullName, FileMode.Open, FileAccess.Read);
                    // The stream is closed straight away, so this check holds no handle on the
                    // file.
                    fileStream.Close();
                }
                catch (UnauthorizedAccessException)
                {
                    if (fileExporterCollection != null)
                    {
                        CollectInsertErrorInfo(
                            fileExporterCollection, f, "EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE_S");
                    }
                    else
                    {
                        CollectInsertErrorInfo(
                            fileExporterCollection, f, "EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE");
                    }
                    return;
                }
                catch
                {
                }

                try
                {
                    //Preview UIで開いているファイルチェック
                    XmlDocument xd = new XmlDocument();
                    // A result of 0 from IsXMLDocCanLoad rejects the file as unsupported. An
                    // exception from this check is ignored and the file goes on to the next step.
                    int valid = IsXMLDocCanLoad(xd, f.FullName);
                    if (valid == 0)
                    {
                        if (fileExporterCollection != null)
                        {
                            CollectInsertErrorInfo(
                                fileExporterCollection, f, "EXP_MES_UNSUPPORTED_FILE_S");
                        }
                        else
                        {
                            CollectInsertErrorInfo(
                                fileExporterCollection, f, "EXP_MES_UNSUPPORTED_FILE");
                        }
                        return;
                    }
                }
                catch
                {
                }

                //追加できる静止画は最大495枚、追加できる最大静止画素材のサイズは100M
                int count = ImageCollection.Count;

                // The limit is checked against the count before the add. With PICMAX images
                // already present, count >= PICMAX and the file is rejected. With one fewer it
                // passes, and the add brings the count to PICMAX.
                if (count >= PICMAX)
                {
                    if (fileExporterCollection != null)
                    {
                        fileExporterCollection.Add(
                            FileExporterInfoFactory.GetFileInfo("EXP_MES_STILL_FILE_COUNT_EXCEEDED_S", f.Name));
                    }
                    else
                    {
                        // Without a collection to record per-file results,
                        // TryToShowMoreMessageInfo receives the limit itself along with the
                        // message and caption keys.
                        TryToShowMoreMessageInfo(
                            "EXP_MES_FULL_OF_STILL_FILE",
                            "EXP_MW-EXP00_RES_1",
                            PICMAX
                            );
                    }
                    return;
                }

                try
                {
                    // The creation and last-write times are stored as strings in the current
                    // culture's default date format.
                    MaterialImageInfo imageInfo = new MaterialImageInfo();
                    imageInfo.fileName = f.FullName;
                    imageInfo.createDate = (f.CreationTime).ToString();
                    imageInfo.changeDate = (f.LastWriteTime).ToString();
                    // IsSupportedImage is asked before GetImageInfo. A name it rejects gets the
                    // same unsupported message as the accessor's not-supported results.
                    if (m_MaterialAccessor.IsSupportedImage(imageInfo.fileName))
                    {
                        // GetImageInfo fills imageInfo by reference, and its result code picks the
                        // branch below.
                        materialAddFileError mediaAddResult = m_MaterialAccessor.GetImageInfo(imageInfo.fileName, ref imageInfo);
                        switch (mediaAddResult)
                        {
                            // Only MA_ERROR_NONE adds the image. Both the file and the image
                            // not-supported codes map to the unsupported message, and any code not
                            // listed maps to the unexpected-error message.
                            case materialAddFileError.MA_ERROR_NONE:
                                {
                                    TryToAddImageFile(imageInfo, f);
                                }
                                break;
                            case materialAddFileError.MA_ERROR_FILE_ACCESS_DENIED:
                                {
                                    if (fileExporterCollection != null)
                                    {
                                        CollectInsertErrorInfo(
                                            fileExporterCollection, f, "EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE_S");
                                    }
                                    else
                                    {
                                        CollectInsertErrorInfo(
                                            fileExporterCollection, f, "EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE");
                                    }
                                    break;
                                }
                            case materialAddFileError.MA_ERROR_FILE_NOT_FOUND:
                                {
                                    if (fileExporterCollection != null)
                                    {
                                        CollectInsertErrorInfo(
                                            fileExporterCollection, f, "EXP_MES_SPECIFIED_FILE_NOT_FOUND_S");
                                    }
                                    else
                                    {
                                        CollectInsertErrorInfo(
                                            fileExporterCollection, f, "EXP_MES_SPECIFIED_FILE_NOT_FOUND");
                                    }
                                    break;
                                }
                            case materialAddFileError.MA_ERROR_FILE_NOT_SUPPORTED:
                                {
                                    if (fileExporterCollection != null)
                                    {
                                        CollectInsertErrorInfo(
                                            fileExporterCollection, f, "EXP_MES_UNSUPPORTED_FILE_S");
                                    }
                                    else
                                    {
                                        CollectInsertErrorInfo(
                                            fileExporterCollection, f, "EXP_MES_UNSUPPORTED_FILE");
                                    }
                                    break;
                                }
                            case materialAddFileError.MA_ERROR_IMAGE_NOT_SUPPORTED:
                                {
                                    if (fileExporterCollection != null)
                                    {
                                        CollectInsertErrorInfo(
                                            fileExporterCollection, f, "EXP_MES_UNSUPPORTED_FILE_S");
                                    }
                                    else
                                    {
                                        CollectInsertErrorInfo(
                                            fileExporterCollection, f, "EXP_MES_UNSUPPORTED_FILE");
                                    }
                                    break;
                                }
                            default:
                                {
                                    if (fileExporterCollection != null)
                                    {
                                        CollectInsertErrorInfo(
                                            fileExporterCollection, f, "EXP_MES_UNEXPECTED_ERROR_S");
                                    }
                                    else
                                    {
                                        CollectInsertErrorInfo(
                                            fileExporterCollection, f, "EXP_MES_UNEXPECTED_ERROR");
                                    }
                                    break;
                                }
                        }
                    }
                    else
                    {
                        if (fileExporterCollection != null)
                        {
                            CollectInsertErrorInfo(
                                fileExporterCollection, f, "EXP_MES_UNSUPPORTED_FILE_S");
                        }
                        else
                        {
                            CollectInsertErrorInfo(
                                fileExporterCollection, f, "EXP_MES_UNSUPPORTED_FILE");
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Runs AddImageFile on the UI thread: directly when already there, otherwise through
        /// Dispatcher.Invoke at ApplicationIdle priority. Exceptions from either path are
        /// swallowed.
        /// </summary>
        private void TryToAddImageFile(MaterialImageInfo imageInfo, FileInfo f)
        {
            try
            {
                if (this.Dispatcher.CheckAccess())
                {
                    AddImageFile(imageInfo, f);
                }
                else
                {
                    // Invoke blocks until the UI thread is idle and the add has finished, so a
                    // caller holding lockObject keeps it until the image is in the collection.
                    this.Dispatcher.Invoke(
                        DispatcherPriority.ApplicationIdle,
                        new DelegateAddImageFile(AddImageFile),
                        imageInfo, f
                        );
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds one checked image to ImageCollection and then refreshes the photo list, control
        /// states and managers. The collection change is made under the writer side of
        /// MainUI.rwlock; the refresh calls run after the lock is released.
        /// </summary>
        private void AddImageFile(MaterialImageInfo imageInfo, FileInfo f)
        {
            // Timeout.Infinite makes the add wait for as long as any reader or other writer holds
            // the lock.
            MainUI.rwlock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                //素材管理に一件追加
                MainUICollection.JALNOTIAImage image = new MainUICollection.JALNOTIAImage();
                // GetImageInfo copies the gathered info into the new list entry. If it or Add
                // throws, the entry is not added and m_successNumber is not incremented, but the
                // refresh calls below still run.
                GetImageInfo(image, imageInfo, f);
                ImageCollection.Add(image);
                m_IsHaveImageContent = true;
                //正常読み込みできた静止画数をカウント
                m_successNumber++;
            }
            catch
            {
            }
            finally
            {
                // Releasing in finally means a failed add never leaves the writer lock held.
                MainUI.rwlock.ReleaseWriterLock();
            }

            // The views are refreshed outside the lock, after every add attempt.
            UpdatePhotoListView();
            SetControlEnable();

            // SimulateArrivingExporterMaterial runs after every image add, just as it does after
            // OnFileOpen clears the lists.
            SimulateArrivingExporterMaterial();
        }
        #endregion
    }
}
