/*
 * Drives the main window's video and photo lists. It turns buttons and menus on or off from what
 * the lists hold and what is selected, moves selected items up or down, deletes selected items
 * after a confirmation, and sets each row's context menu as it opens. SetControlEnable sets the
 * state that the other handlers read: the arrow handlers act on the video list only while it has
 * left btnVideoDelete enabled, and the delete handlers call it again once they have changed a
 * collection. A set of registry initialisers keeps a common value and the Exporter module value in
 * step, copying whichever exists to the other or writing a default when neither does. Nearly every
 * handler swallows all exceptions, so a failed cast or index just ends that handler early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.XPath;
using System.Threading;
using System.Windows.Interop;
using Microsoft.VisualBasic;



using ExporterWrapper;
using OnimushaUICommon;
using System.Windows.Media.Effects;

namespace Exporter
{
    #region MainUI

    public partial class MainUI : ExporterWrapper.IMemoryStickMgrCallbackRef,
                                ExporterWrapper.IDeviceChangeNotifyRef,
                                System.Windows.Forms.IWin32Window
    {
        #region パブリック メソッド


        /// <summary>
        /// KeyDownイベント
        /// <para>Enterキーによる誤実行を予防するためのイベント処理</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter opens the editor only while btnVideoEdit is enabled. SetControlEnable enables
            // that button only when exactly one video is selected and it does not have
            // IsTimeLineEX set, so Enter does nothing in any other selection state.
            if (e.Key == System.Windows.Input.Key.Return && btnVideoEdit.IsEnabled)
            {
                // The key event's sender and args are handed straight to the editor-show handler,
                // the same handler the edit button uses.
                this.OnEditorShow(sender, e);
            }
        }

        /// <summary>
        /// ファイル選択ダイアログ取得
        /// </summary>
        private IOpenFileDialog GetProjectFileDialog()
        {
            // The dialog's starting folder is the remembered project folder, or the user's
            // Personal (Documents) folder when m_openProjectPath is null or empty.
            IOpenFileDialog dlg = null;
            if (string.IsNullOrEmpty(m_openProjectPath))
            {
                dlg = OpenFileDialogManager.GetProjectFileSelectDialog(myHandle, Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            }
            else
            {
                dlg = OpenFileDialogManager.GetProjectFileSelectDialog(myHandle, m_openProjectPath);
            }
            return dlg;
        }

        /// <summary>
        /// ファイル選択ダイアログ取得
        /// </summary>
        private IOpenFileDialog GetMaterialFileDialog()
        {
            // Material selection has its own remembered folder, m_openMaterialPath, and falls back
            // to the Desktop rather than Documents when that is null or empty.
            IOpenFileDialog dlg = null;

            if (string.IsNullOrEmpty(m_openMaterialPath))
            {
                dlg = OpenFileDialogManager.GetMaterialsSelectDialog(myHandle, Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            }
            else
            {
                dlg = OpenFileDialogManager.GetMaterialsSelectDialog(myHandle, m_openMaterialPath);
            }
            return dlg;
        }

        /// <summary>
        /// 保存ダイアログ取得
        /// </summary>
        private ISaveFileDialog GetSaveProjectFileDialog()
        {
            // Uses the same starting-folder rule as GetProjectFileDialog, so opening and saving
            // projects share m_openProjectPath.
            ISaveFileDialog dlg = null;
            if (string.IsNullOrEmpty(m_openProjectPath))
            {
                dlg = OpenFileDialogManager.GetProjectFileSaveDialog(myHandle, 0, Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            }
            else
            {
                dlg = OpenFileDialogManager.GetProjectFileSaveDialog(myHandle, 0, m_openProjectPath);
            }
            return dlg;
        }

        /// <summary>
        /// フォト系メニューのセット
        /// </summary>
        private void SetPhotoMenu()
        {
            // This is a one-shot step. A pending sort is copied into the combo box once, then
            // reset to Nochange so later refreshes don't override the user's choice. Name selects
            // entry 0, and any other pending sort selects entry 1, as in On_Sort.
            if (m_iSort != PhotoSort.Nochange)
            {
                // Once this runs, m_iSort is Nochange in both branches, so a later call leaves
                // cboArrange alone until something sets m_iSort again.
                if (m_iSort == PhotoSort.Byname)
                {
                    this.cboArrange.SelectedIndex = 0;
                    this.m_iSort = PhotoSort.Nochange;
                }
                else
                {
                    this.cboArrange.SelectedIndex = 1;
                    this.m_iSort = PhotoSort.Nochange;
                }
            }
        }
        


        /// <summary>
        /// コントロールのEnable
        /// </summary>
        private void SetControlEnable()
        {
            // Picks one of four states from whether VideoCollection and ImageCollection are empty,
            // then refines it by selection counts and focus. Every exception is swallowed, so if a
            // cast part way through fails, the controls already set keep their new values and the
            // rest keep their old ones.
            try
            {
                // Starts as true and becomes false only in a multi-selection loop, when any
                // selected video has IsTimeLineEX. It decides whether play and preview stay
                // enabled for several selected videos.
                bool canPlayFlag = true;

                // 未コンテンツ時
                if (VideoCollection.Count == 0 && ImageCollection.Count == 0)
                {
                    // With both lists empty there is nothing to act on, so every list command is
                    // disabled and both "add" hints are shown.
                    this.btnVideoDelete.IsEnabled = false;
                    this.btnVideoPlay.IsEnabled = false;
                    this.btnVideoEdit.IsEnabled = false;
                    this.cboArrange.IsEnabled = false;
                    this.btnThumnailDelete.IsEnabled = false;
                    this.menuArrowDown.IsEnabled = false;
                    this.menuArrowUP.IsEnabled = false;
                    this.menuDelete.IsEnabled = false;
                    this.menuEdit.IsEnabled = false;
                    this.menuSelectAll.IsEnabled = false;
                    this.cboArrange.IsEnabled = false;
                    this.menuProperty.IsEnabled = false;
                    this.menuPreview.IsEnabled = false;
                    this.txtblkImageAdd.Visibility = Visibility.Visible;
                    this.txtblkVideoAdd.Visibility = Visibility.Visible;
                }
                // ビデオあり OR フォトあり
                else if ((VideoCollection.Count != 0 && ImageCollection.Count == 0) || (VideoCollection.Count == 0 && ImageCollection.Count != 0))
                {
                    // ビデオあり
                    if (VideoCollection.Count != 0 && ImageCollection.Count == 0)
                    {
                        // 画像一覧無し
                        this.txtblkImageAdd.Visibility = Visibility.Visible;
                        // ビデオ一覧有り
                        this.txtblkVideoAdd.Visibility = Visibility.Collapsed;
                        // サムネイル削除ボタン
                        this.btnThumnailDelete.IsEnabled = false;
                        // 選択(全て)
                        this.menuSelectAll.IsEnabled = true;
                        // This compares counts only. With 3 videos, selecting 0, 1 or 2 enables
                        // the arrow menus, and selecting all 3 disables them because no item could
                        // move past another selected one.
                        if (VideoListView.Items.Count != VideoListView.SelectedItems.Count)
                        {
                            // 矢印下
                            this.menuArrowDown.IsEnabled = true;
                            // 矢印上
                            this.menuArrowUP.IsEnabled = true;
                        }
                        else
                        {
                            // 矢印下
                            this.menuArrowDown.IsEnabled = false;
                            // 矢印上
                            this.menuArrowUP.IsEnabled = false;
                        }
                        // The play, edit, delete, preview and property commands all need at least
                        // one selected video, so with none selected they are all turned off.
                        if (this.VideoListView.SelectedItems.Count == 0)//選択状態のビデオ件数が 0
                        {
                            // ビデオ系メニュー一式を不許可
                            this.btnVideoPlay.IsEnabled = false;    //再生ボタン不許可
                            this.btnVideoEdit.IsEnabled = false;    //カット編集ボタン不許可
                            this.btnVideoDelete.IsEnabled = false;       // 削除ボタン不許可
                            this.menuEdit.IsEnabled = false;        // カット編集メニュー不許可
                            this.menuDelete.IsEnabled = false;      // 削除メニュー不許可
                            this.menuPreview.IsEnabled = false;     // プレビュー再生メニュー不許可
                            this.menuProperty.IsEnabled = false;    // ビデオプロパティメニュー不許可
                            this.menuDelete.IsEnabled = false;      // 削除
                        }
                        else if (this.VideoListView.SelectedItems.Count == 1)  // ビデオ単一選択
                        {
                            // 選択状態のビデオ情報から取得
                            if (((MainUICollection.JALNOTIAVideoInfo)this.VideoListView.SelectedItem).IsTimeLineEX == true)
                            {
                                // A single selected video with IsTimeLineEX cannot be played or
                                // cut-edited, but it can still be deleted and its properties
                                // shown.
                                this.btnVideoPlay.IsEnabled = false;    //再生ボタン不許可
                                this.btnVideoEdit.IsEnabled = false;    //カット編集ボタン不許可
                                this.menuEdit.IsEnabled = false;        // カット編集メニュー不許可
                                this.menuPreview.IsEnabled = false;     // プレビュー再生メニュー不許可
                            }
                            else
                            {
                                this.btnVideoPlay.IsEnabled = true;     //再生ボタン許可
                                this.menuEdit.IsEnabled = true;         //カット編集メニュー許可
                                this.btnVideoEdit.IsEnabled = true;     //カット編集ボタン許可
                                this.menuPreview.IsEnabled = true;      //プレビュー再生メニュー許可
                            }
                            // Delete and properties are enabled for any single selected video,
                            // whatever its IsTimeLineEX flag.
                            this.btnVideoDelete.IsEnabled = true;       //削除ボタン許可  
                            this.menuProperty.IsEnabled = true;         // ビデオプロパティメニュー許可
                            this.menuDelete.IsEnabled = true;           //削除メニュー許可
                        }
                        else             // ビデオ複数選択
                        {
                            // Several videos are playable only if none of them has IsTimeLineEX.
                            // With three selected and the second one flagged, the loop stops at i
                            // = 1 and canPlayFlag is false, so play and preview are disabled. Cut
                            // edit and properties are never available for a multiple selection.
                            for (int i = 0; i < this.VideoListView.SelectedItems.Count; i++)
                            {
                                if (((MainUICollection.JALNOTIAVideoInfo)this.VideoListView.SelectedItems[i]).IsTimeLineEX == true)
                                {
                                    canPlayFlag = false;
                                    break;
                                }
                            }
                            // Reading btnVideoPlay.IsEnabled here is what
                            // On_VideoContextMenuOpening relies on for a multiple selection, so
                            // this must run before that menu opens.
                            this.btnVideoPlay.IsEnabled = canPlayFlag;  // 再生ボタン
                            this.menuPreview.IsEnabled = canPlayFlag;   // 再生メニュー
                            this.btnVideoEdit.IsEnabled = false;    //カット編集ボタン不許可
                            this.btnVideoDelete.IsEnabled = true;   // 削除ボタン
                            this.menuEdit.IsEnabled = false;        // カット編集メニュー不許可
                            this.menuProperty.IsEnabled = false;    // ビデオプロパティメニュー不許可
                            this.menuDelete.IsEnabled = true;       // 削除メニュー
                        }
                        // cboArrange holds the photo sort order, which SetPhotoMenu applies, so it
                        // stays off while there are no photos.
                        this.cboArrange.IsEnabled = false;
                    }
                    // フォトあり
                    else if (VideoCollection.Count == 0 && ImageCollection.Count != 0)
                    {
                        // Only photos exist, so all video commands are off. This also leaves
                        // btnVideoDelete disabled, which sends the arrow handlers down their photo
                        // path.
                        this.btnVideoDelete.IsEnabled = false;       // 削除
                        this.btnVideoPlay.IsEnabled = false;    //再生ボタン不許可
                        this.btnVideoEdit.IsEnabled = false;    //カット編集ボタン不許可
                        this.menuEdit.IsEnabled = false;        // カット編集メニュー不許可
                        this.menuPreview.IsEnabled = false;     // プレビュー再生メニュー不許可

                        this.btnVideoPlay.IsEnabled = false;    //再生ボタン不許可
                        this.btnVideoEdit.IsEnabled = false;    //カット編集ボタン不許可
                        this.btnVideoDelete.IsEnabled = false;       // 削除
                        // In the photo-only state the arrow menus are off whatever is selected.
                        this.menuArrowDown.IsEnabled = false;    // 矢印下
                        this.menuArrowUP.IsEnabled = false;      // 矢印上

                        // 画像一覧有り
                        this.txtblkImageAdd.Visibility = Visibility.Collapsed;
                        // ビデオ一覧無し
                        this.txtblkVideoAdd.Visibility = Visibility.Visible;
                        //Photo系メニューセット
                        SetPhotoMenu();

                        //画像一覧が使用可能ならば
                        if (this.PhotoListView.IsEnabled == true)
                        {
                            // While PhotoListView is enabled, sorting and select-all are
                            // available. Delete follows the photo selection: off for 0, on for 1
                            // or more. Properties are on only for exactly 1.
                            this.cboArrange.IsEnabled = true;        // 並び替え
                            // 選択(すべて)
                            this.menuSelectAll.IsEnabled = true;
                            // With 0 photos selected nothing can be deleted or inspected, so
                            // delete, properties and thumbnail delete are all off.
                            if (this.PhotoListView.SelectedItems.Count == 0)  // 伏せ選択：0
                            {
                                // 削除メニュー不許可
                                this.menuDelete.IsEnabled = false;
                                // 画像プロパティメニュー下記可
                                this.menuProperty.IsEnabled = false;
                                // サムネイル削除ボタン
                                this.btnThumnailDelete.IsEnabled = false;
                            }
                            else if (this.PhotoListView.SelectedItems.Count == 1) // 伏せ単一選択
                            {
                                // 削除メニュー許可
                                menuDelete.IsEnabled = true;
                                // 画像プロパティメニュー許可
                                this.menuProperty.IsEnabled = true;
                                // サムネイル削除ボタン
                                this.btnThumnailDelete.IsEnabled = true;
                            }
                            else    // 伏せ複数選択
                            {
                                // 削除メニュー許可
                                this.menuDelete.IsEnabled = true;
                                // 画像プロパティメニュー下記可
                                this.menuProperty.IsEnabled = false;
                                // サムネイル削除ボタン
                                this.btnThumnailDelete.IsEnabled = true;
                            }
                        }
                        else
                        {
                            // サムネイル削除ボタン
                            this.btnThumnailDelete.IsEnabled = false;
                            //並び替え
                            this.cboArrange.IsEnabled = false;

                            // 矢印下
                            this.menuArrowDown.IsEnabled = false;
                            // 矢印上
                            this.menuArrowUP.IsEnabled = false;
                            // サムネイル削除 OR プロパティ
                            this.menuDelete.IsEnabled = false;
                            // A disabled photo list switches off every photo command, select-all
                            // included, even though photos exist.
                            this.menuProperty.IsEnabled = false;
                            // 選択(すべて)
                            this.menuSelectAll.IsEnabled = false;
                        }
                    } // ビデオあり OR 画像あり
                }
                // ビデオ＋フォトあり
                else if (VideoCollection.Count != 0 && ImageCollection.Count != 0)
                {
                    // 画像一覧有り
                    this.txtblkImageAdd.Visibility = Visibility.Collapsed;
                    // ビデオ一覧有り
                    this.txtblkVideoAdd.Visibility = Visibility.Collapsed;
                    //Photo系メニューセット
                    SetPhotoMenu();

                    //画像一覧が使用可能ならば
                    if (this.PhotoListView.IsEnabled == true)
                    {
                        // With both kinds of content, m_isPhotoListGotFocus decides which list the
                        // shared menuDelete, menuProperty and menuSelectAll items serve. The
                        // branch that runs sets them for that list only.
                        this.cboArrange.IsEnabled = true;        // 並び替え
                        // With focus in the photo list, every video button and both arrow menus
                        // are turned off. This also routes the arrow handlers to the photo path
                        // because btnVideoDelete ends up disabled.
                        if (m_isPhotoListGotFocus)
                        {
                            // 矢印下
                            this.menuArrowDown.IsEnabled = false;
                            // 矢印上
                            this.menuArrowUP.IsEnabled = false;
                            // 選択(すべて)
                            this.menuSelectAll.IsEnabled = true;
                            // 削除ボタン不許可
                            this.btnVideoDelete.IsEnabled = false;
                            // 再生ボタン不許可
                            this.btnVideoPlay.IsEnabled = false;
                            // カット編集ボタン
                            this.btnVideoEdit.IsEnabled = false;
                            // ビデオ系右クリック
                            this.btnVideoDelete.IsEnabled = false;     // 削除
                            this.menuEdit.IsEnabled = false;        // カット編集メニュー不許可
                            this.menuPreview.IsEnabled = false;     // プレビュー再生メニュー不許可
                            // The photo selection rules match the photo-only state: 0 selected
                            // disables everything, 1 enables delete and properties, and 2 or more
                            // enable delete only.
                            if (this.PhotoListView.SelectedItems.Count == 0)  // 伏せ選択：0
                            {
                                // サムネイル削除メニュー不許可
                                this.menuDelete.IsEnabled = false;
                                // 画像プロパティメニュー下記可
                                this.menuProperty.IsEnabled = false;
                                // サムネイル削除ボタン
                                this.btnThumnailDelete.IsEnabled = false;
                            }
                            else if (this.PhotoListView.SelectedItems.Count == 1) // 伏せ単一選択
                            {
                                // サムネイル削除メニュー許可
                                this.menuDelete.IsEnabled = true;
                                // 画像プロパティメニュー許可
                                this.menuProperty.IsEnabled = true;
                                // サムネイル削除ボタン
                                this.btnThumnailDelete.IsEnabled = true;
                            }
                            else    // 伏せ複数選択
                            {
                                // 画像プロパティメニュー下記可
                                this.menuProperty.IsEnabled = false;
                                // サムネイル削除メニュー許可
                                this.menuDelete.IsEnabled = true;
                                // サムネイル削除ボタン
                                this.btnThumnailDelete.IsEnabled = true;
                            }
                        }
                        else
                        {
                            // サムネイル削除ボタン
                            this.btnThumnailDelete.IsEnabled = false;
                            // With focus away from the photo list, the video list's rules apply
                            // and the thumbnail delete button is off. The arrow menus follow the
                            // same count comparison as in the video-only state.
                            if (VideoListView.Items.Count != VideoListView.SelectedItems.Count)
                            {
                                // 矢印下
                                this.menuArrowDown.IsEnabled = true;
                                // 矢印上
                                this.menuArrowUP.IsEnabled = true;
                            }
                            else
                            {
                                // 矢印下
                                this.menuArrowDown.IsEnabled = false;
                                // 矢印上
                                this.menuArrowUP.IsEnabled = false;
                            }
                            // With no video selected, every video command is off, including the
                            // shared delete and property menus.
                            if (this.VideoListView.SelectedItems.Count == 0)//選択状態のビデオ件数が 0
                            {
                                // ビデオ系メニュー一式を不許可
                                this.btnVideoPlay.IsEnabled = false;    //再生ボタン不許可
                                this.btnVideoEdit.IsEnabled = false;    //カット編集ボタン不許可
                                this.btnVideoDelete.IsEnabled = false;       // 削除ボタン不許可
                                this.menuEdit.IsEnabled = false;        // カット編集メニュー不許可
                                this.menuDelete.IsEnabled = false;      // 削除メニュー不許可
                                this.menuPreview.IsEnabled = false;     // プレビュー再生メニュー不許可
                                this.menuProperty.IsEnabled = false;    // ビデオプロパティメニュー不許可
                                this.menuDelete.IsEnabled = false;      // 削除
                            }
                            else if (this.VideoListView.SelectedItems.Count == 1)  // ビデオ単一選択
                            {
                                // 選択状態のビデオ情報取得
                                if (((MainUICollection.JALNOTIAVideoInfo)this.VideoListView.SelectedItem).IsTimeLineEX == true)
                                {
                                    // As in the video-only state, a single IsTimeLineEX video
                                    // blocks play and cut edit but not delete or properties.
                                    this.btnVideoPlay.IsEnabled = false;    //再生ボタン不許可
                                    this.btnVideoEdit.IsEnabled = false;    //カット編集ボタン不許可
                                    this.menuEdit.IsEnabled = false;        // カット編集メニュー不許可
                                    this.menuPreview.IsEnabled = false;     // プレビュー再生メニュー不許可
                                }
                                else
                                {
                                    this.btnVideoPlay.IsEnabled = true;     //再生ボタン許可
                                    this.menuEdit.IsEnabled = true;         //カット編集メニュー許可
                                    this.btnVideoEdit.IsEnabled = true;     //カット編集ボタン許可
                                    this.menuPreview.IsEnabled = true;      //プレビュー再生メニュー許可
                                }
                                this.btnVideoDelete.IsEnabled = true;       //削除ボタン許可
                                this.menuProperty.IsEnabled = true;         // ビデオプロパティメニュー許可
                                this.menuDelete.IsEnabled = true;           //削除メニュー許可
                            }
                            else             // ビデオ複数選択
                            {
                                // Same early-exit scan as in the video-only state. One flagged
                                // video among the selection disables play and preview for the
                                // whole selection.
                                for (int i = 0; i < this.VideoListView.SelectedItems.Count; i++)
                                {
                                    if (((MainUICollection.JALNOTIAVideoInfo)this.VideoListView.SelectedItems[i]).IsTimeLineEX == true)
                                    {
                                        canPlayFlag = false;
                                        break;
                                    }
                                }

                                this.btnVideoPlay.IsEnabled = canPlayFlag;  // 再生ボタン
                                this.menuPreview.IsEnabled = canPlayFlag;   // 再生メニュー
                                this.btnVideoEdit.IsEnabled = false;    //カット編集ボタン不許可
                                this.btnVideoDelete.IsEnabled = true;   // 削除ボタン
                                this.menuEdit.IsEnabled = false;        // カット編集メニュー不許可
                                this.menuProperty.IsEnabled = false;    // ビデオプロパティメニュー不許可
                                this.menuDelete.IsEnabled = true;       // 削除メニュー
                            }
                        }
                    }
                    else
                    {
                        // サムネイル削除ボタン
                        this.btnThumnailDelete.IsEnabled = false;
                        //並び替え
                        this.cboArrange.IsEnabled = false;
                        // 選択(すべて)
                        this.menuSelectAll.IsEnabled = true;
                        // When the photo list is disabled, the video rules apply regardless of
                        // focus. Select-all stays on here because videos exist, unlike the
                        // photo-only disabled case.
                        if (VideoListView.Items.Count != VideoListView.SelectedItems.Count)
                        {
                            // 矢印下
                            this.menuArrowDown.IsEnabled = true;
                            // 矢印上
                            this.menuArrowUP.IsEnabled = true;
                        }
                        else
                        {
                            // 矢印下
                            this.menuArrowDown.IsEnabled = false;
                            // 矢印上
                            this.menuArrowUP.IsEnabled = false;
                        }
                        // These video selection rules are the same as in the video-only state: 0
                        // selected disables all, 1 depends on IsTimeLineEX, and 2 or more allow
                        // delete and possibly play.
                        if (this.VideoListView.SelectedItems.Count == 0)//選択状態のビデオ件数が 0
                        {
                            // ビデオ系メニュー一式を不許可
                            this.btnVideoPlay.IsEnabled = false;    //再生ボタン不許可
                            this.btnVideoEdit.IsEnabled = false;    //カット編集ボタン不許可
                            this.btnVideoDelete.IsEnabled = false;       // 削除ボタン不許可
                            this.menuEdit.IsEnabled = false;        // カット編集メニュー不許可
                            this.menuDelete.IsEnabled = false;      // 削除メニュー不許可
                            this.menuPreview.IsEnabled = false;     // プレビュー再生メニュー不許可
                            this.menuProperty.IsEnabled = false;    // ビデオプロパティメニュー不許可
                            this.menuDelete.IsEnabled = false;      // 削除
                        }
                        else if (this.VideoListView.SelectedItems.Count == 1)  // ビデオ単一選択
                        {
                            // 選択状態のビデオ情報から情報取得
                            if (((MainUICollection.JALNOTIAVideoInfo)this.VideoListView.SelectedItem).IsTimeLineEX == true)
                            {
                                this.btnVideoPlay.IsEnabled = false;    //再生ボタン不許可
                                this.btnVideoEdit.IsEnabled = false;    //カット編集ボタン不許可
                                this.menuEdit.IsEnabled = false;        // カット編集メニュー不許可
                                this.menuPreview.IsEnabled = false;     // プレビュー再生メニュー不許可
                            }
                            else
                            {
                                this.btnVideoPlay.IsEnabled = true;     //再生ボタン許可
                                this.menuEdit.IsEnabled = true;         //カット編集メニュー許可
                                this.btnVideoEdit.IsEnabled = true;     //カット編集ボタン許可
                                this.menuPreview.IsEnabled = true;      //プレビュー再生メニュー許可
                            }
                            this.btnVideoDelete.IsEnabled = true;       //削除ボタン許可
                            this.menuProperty.IsEnabled = true;         // ビデオプロパティメニュー許可
                            this.menuDelete.IsEnabled = true;           //削除メニュー許可
                        }
                        else             // ビデオ複数選択
                        {
                            // Multi-selection playability check, same as in the other branches. It
                            // stops at the first IsTimeLineEX item found.
                            for (int i = 0; i < this.VideoListView.SelectedItems.Count; i++)
                            {
                                if (((MainUICollection.JALNOTIAVideoInfo)this.VideoListView.SelectedItems[i]).IsTimeLineEX == true)
                                {
                                    canPlayFlag = false;
                                    break;
                                }
                            }
                            this.btnVideoPlay.IsEnabled = canPlayFlag;  // 再生ボタン
                            this.menuPreview.IsEnabled = canPlayFlag;   // 再生メニュー
                            this.btnVideoEdit.IsEnabled = false;    //カット編集ボタン不許可
                            this.btnVideoDelete.IsEnabled = true;   // 削除ボタン
                            this.menuEdit.IsEnabled = false;        // カット編集メニュー不許可
                            this.menuProperty.IsEnabled = false;    // ビデオプロパティメニュー不許可
                            this.menuDelete.IsEnabled = true;       // 削除メニュー
                        }
                    }
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// 上へボタンクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_ArrowUP(object sender, RoutedEventArgs e)
        {
            // Moves each selected item one place up. The video list is used while btnVideoDelete
            // is enabled, which SetControlEnable allows only with at least one video selected.
            // Otherwise the photo list is used if it has items. Any exception, such as an
            // out-of-range focus index, ends the handler silently.
            try
            {
                // Set before anything moves, so even a click where every selected item is already
                // at the top marks the content as changed.
                m_isChange = true;

                // This routing depends on the button state from the last SetControlEnable call,
                // not on the current selection.
                if (this.btnVideoDelete.IsEnabled == true)
                {
                    if (VideoCollection.Count != 0)
                    {
                        // Gathers the positions of items whose own IsSelected flag is true, in
                        // ascending order. These positions are taken before the ListView selection
                        // is cleared below.
                        ArrayList arrlist = new ArrayList();
                        // 選択されているビデオを探索し、リストに格納
                        for (int i = 0; i < VideoCollection.Count; i++)
                        {
                            if (VideoCollection[i].IsSelected == true)
                            {
                                arrlist.Add(i);
                            }
                        }

                        // Clears the ListView selection. The loop below then reselects each item
                        // at its final position by setting its IsSelected and IsAcitve flags
                        // again.
                        VideoListView.SelectedItems.Clear();

                        // Still holds the last processed index after the loop, and the focus step
                        // below uses it.
                        int index = 0;

                        // Ascending order means each item's upper neighbour has already been dealt
                        // with. With {0,2,3} selected in 0,1,2,3, item 0 stays, item 2 moves above
                        // item 1, then item 3 moves above item 1 again, giving 0,2,3,1.
                        for (int i = 0; i < arrlist.Count; i++)
                        {
                            // The ArrayList holds boxed ints, and this turns each one back into an
                            // int.
                            index = int.Parse(arrlist[i].ToString());
                            // index > 0 leaves the top item where it is. The upper bound always
                            // holds, because every index was taken from this collection and
                            // nothing is removed.
                            if (index > 0 && index <= VideoCollection.Count - 1)
                            {
                                // If the item above is selected, either it could not move or it
                                // has already moved. This item then stays, so a selected block
                                // such as {0,1} keeps its order instead of swapping.
                                if (VideoCollection[index - 1].IsSelected == false)
                                {
                                    // Moves the item one place up. The unselected item that was
                                    // above it drops to the old position, and the flags are then
                                    // set on the moved item at index - 1.
                                    VideoCollection.Move(index, index - 1);
                                    VideoCollection[index - 1].IsSelected = true;
                                    VideoCollection[index - 1].IsAcitve = true;
                                }
                                else
                                {
                                    VideoCollection[index].IsSelected = true;
                                    VideoCollection[index].IsAcitve = true;
                                }
                            }
                            else  //このコンテンツは端っこで動かせない
                            {
                                VideoCollection[index].IsSelected = true;
                                VideoCollection[index].IsAcitve = true;
                            }
                        }
                        arrlist.Clear();

                        // Gives keyboard focus to the row container at index - 1, which is where
                        // the last processed item sits if it moved up.
                        ListViewItem li = GetListViewItem(VideoListView.Items[index - 1]);
                        li.Focus();
                    }
                }
                else if (ImageCollection.Count != 0)
                {
                    // The photo path repeats the video algorithm on ImageCollection and
                    // PhotoListView, but it moves no keyboard focus afterwards.
                    ArrayList arrlist = new ArrayList();
                    // 選択されているフォトを探索し、リストに格納
                    for (int i = 0; i < ImageCollection.Count; i++)
                    {
                        if (ImageCollection[i].IsSelected == true)
                        {
                            arrlist.Add(i);
                        }
                    }

                    // Clears the photo ListView selection. The loop below reselects each item by
                    // setting its flags at its final position.
                    PhotoListView.SelectedItems.Clear();

                    int index = 0;

                    // Ascending order, so a selected block at the top such as {0,1} stays in place
                    // and a lone selected item moves above its unselected neighbour.
                    for (int i = 0; i < arrlist.Count; i++)
                    {
                        index = int.Parse(arrlist[i].ToString());
                        // The first photo cannot move up and is only reselected.
                        if (index > 0 && index <= ImageCollection.Count - 1)
                        {
                            if (ImageCollection[index - 1].IsSelected == false)
                            {
                                ImageCollection.Move(index, index - 1);
                                ImageCollection[index - 1].IsSelected = true;
                                ImageCollection[index - 1].IsAcitve = true;
                            }
                            else
                            {
                                ImageCollection[index].IsSelected = true;
                                ImageCollection[index].IsAcitve = true;
                            }
                        }
                        else  //このコンテンツは端っこで動かせない
                        {
                            // Edge items are still reselected, so clearing
                            // PhotoListView.SelectedItems does not lose them.
                            ImageCollection[index].IsSelected = true;
                            ImageCollection[index].IsAcitve = true;
                        }
                    }
                    arrlist.Clear();
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// 下へボタンクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_ArrowDown(object sender, RoutedEventArgs e)
        {
            // Mirror of On_ArrowUP. Each selected item moves one place down, using the same
            // video-or-photo routing based on btnVideoDelete.
            try
            {
                // Marks the content as changed before any move, even when nothing can move.
                m_isChange = true;

                // The video list is used only while btnVideoDelete is enabled, that is, when the
                // last SetControlEnable saw at least one selected video.
                if (this.btnVideoDelete.IsEnabled == true)
                {
                    if (VideoCollection.Count != 0)
                    {
                        ArrayList arrlist = new ArrayList();
                        // 選択されているビデオを探索し、リストに格納
                        for (int i = 0; i < VideoCollection.Count; i++)
                        {
                            if (VideoCollection[i].IsSelected == true)
                            {
                                arrlist.Add(i);
                            }
                        }

                        VideoListView.SelectedItems.Clear();

                        int index = 0;

                        // Walks from the bottom up so that each item's lower neighbour is settled
                        // first. With 4 items and {1,3} selected, item 3 is at the edge and stays,
                        // and item 1 swaps with item 2, giving 0,2,1,3.
                        for (int i = arrlist.Count - 1; i >= 0; i--)
                        {
                            index = int.Parse(arrlist[i].ToString());

                            // index < Count - 1 leaves the last item where it is. index > -1
                            // always holds for collected positions.
                            if (index < VideoCollection.Count - 1 && index > -1)
                            {
                                // A selected neighbour below, already kept or moved, holds this
                                // item in place, so a block such as {2,3} in four items does not
                                // reorder.
                                if (VideoCollection[index + 1].IsSelected == false)
                                {
                                    // The unselected item below rises into the old position, and
                                    // the flags are then set on the moved item at index + 1.
                                    VideoCollection.Move(index, index + 1);
                                    VideoCollection[index + 1].IsSelected = true;
                                    VideoCollection[index + 1].IsAcitve = true;
                                }
                                else
                                {
                                    VideoCollection[index].IsSelected = true;
                                    VideoCollection[index].IsAcitve = true;
                                }
                            }
                            else//このコンテンツは端っこで動かせない
                            {
                                VideoCollection[index].IsSelected = true;
                                VideoCollection[index].IsAcitve = true;
                            }
                        }

                        arrlist.Clear();

                        // After the reverse loop, index is the topmost selected position, so focus
                        // goes to the container one row below it.
                        ListViewItem li = GetListViewItem(VideoListView.Items[(index + 1)]);
                        li.Focus();
                    }
                }
                else if (ImageCollection.Count != 0)
                {
                    // Collects the selected photo positions in ascending order before the ListView
                    // selection is cleared.
                    ArrayList arrlist = new ArrayList();

                    for (int i = 0; i < ImageCollection.Count; i++)
                    {
                        if (ImageCollection[i].IsSelected == true)
                        {
                            arrlist.Add(i);
                        }
                    }

                    PhotoListView.SelectedItems.Clear();

                    int index = 0;

                    // Same bottom-up order as the video path, so the lowest selected photo is
                    // handled first.
                    for (int i = arrlist.Count - 1; i >= 0; i--)
                    {
                        index = int.Parse(arrlist[i].ToString());

                        // The last photo cannot move down and is only reselected.
                        if (index < ImageCollection.Count - 1 && index > -1)
                        {
                            if (ImageCollection[index + 1].IsSelected == false)
                            {
                                ImageCollection.Move(index, index + 1);
                                ImageCollection[index + 1].IsSelected = true;
                                ImageCollection[index + 1].IsAcitve = true;
                            }
                            else
                            {
                                ImageCollection[index].IsSelected = true;
                                ImageCollection[index].IsAcitve = true;
                            }
                        }
                        else//このコンテンツは端っこで動かせない
                        {
                            ImageCollection[index].IsSelected = true;
                            ImageCollection[index].IsAcitve = true;
                        }
                    }
                    // Unlike the video path, the photo path moves no focus after the move.
                    arrlist.Clear();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        ///  サムネイル一括削除メニュー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_ThumnailDel(object sender, RoutedEventArgs e)
        {
            // The selected photos are copied into a separate collection first, so the removal loop
            // iterates over a fixed list rather than the live selection.
            MainUICollection.JALNOTIAImageCollection imageColl = new MainUICollection.JALNOTIAImageCollection();

            try
            {
                // Only a Yes answer removes photos. The text comes from the two resource keys
                // passed here.
                if (MessageBoxMgr.ShowYesNoWarningMessage(
                    "EXP_MES_CONFIRM_DELETE_PHOTO_CONTENT",
                    "EXP_MW-EXP00_RES_1") == System.Windows.Forms.DialogResult.Yes)
                {
                    // Each selected item is cast to JALNOTIAImage, and a different item type
                    // throws into the outer catch before anything is removed.
                    for (int i = 0; i < PhotoListView.SelectedItems.Count; i++)
                    {
                        imageColl.Add((MainUICollection.JALNOTIAImage)PhotoListView.SelectedItems[i]);
                    }

                    // Takes rwlock's writer lock around only the removals and waits for it without
                    // a time limit. The finally block releases it even if a Remove call throws.
                    rwlock.AcquireWriterLock(Timeout.Infinite);

                    try
                    {
                        for (int i = 0; i < imageColl.Count; i++)
                        {
                            ImageCollection.Remove(imageColl[i]);
                        }
                    }
                    finally
                    {

                        // Released before the list view refresh, so UpdatePhotoListView and later
                        // calls run without holding the writer lock.
                        rwlock.ReleaseWriterLock();
                    }

                    // The change flag is set only when photos were actually confirmed for
                    // deletion.
                    m_isChange = true;
                    imageColl = null;

                }

                // The refresh, SetControlEnable and SimulateArrivingExporterMaterial steps run
                // after a No answer as well, so control states are recalculated either way.
                UpdatePhotoListView();

                SetControlEnable();

                //サムネイルを削除したのでローカルストレージの空き容量が変わった
                SimulateArrivingExporterMaterial();

                // When the last photo is gone, focus moves to the video list and
                // m_IsHaveImageContent is cleared.
                if (ImageCollection.Count == 0)
                {
                    VideoListView.Focus();
                    this.m_IsHaveImageContent = false;
                }
                else
                {
                    // Otherwise focus goes to the container of the first photo still selected, if
                    // any.
                    if (this.PhotoListView.SelectedItems.Count > 0)
                    {
                        this.GetListViewItemForPhoto(this.PhotoListView.SelectedItems[0]).Focus();
                    }
                }

            }
            catch
            { }

        }

        /// <summary>
        /// ビデオ一括削除メニュー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_VideoDel(object sender, RoutedEventArgs e)
        {
            // Same flow as On_ThumnailDel, applied to the video list, with extra bookkeeping for
            // IsTimeLineEX items.
            try
            {
                MainUICollection.JALNOTIAVideoCollection vidColl = new
                    MainUICollection.JALNOTIAVideoCollection();

                // Only a Yes answer deletes anything. The later refresh steps run after No as
                // well.
                if (MessageBoxMgr.ShowYesNoWarningMessage(
                    "EXP_MES_CONFIRM_DELETE_VIDEO_CONTENT",
                    "EXP_MW-EXP00_RES_1") == System.Windows.Forms.DialogResult.Yes)
                {
                    for (int i = 0; i < VideoListView.SelectedItems.Count; i++)
                    {
                        vidColl.Add((MainUICollection.JALNOTIAVideoInfo)VideoListView.SelectedItems[i]);
                    }

                    // The writer lock covers the counter updates and removals together. The
                    // finally block releases it even if a removal throws.
                    rwlock.AcquireWriterLock(Timeout.Infinite);

                    try
                    {
                        for (int i = 0; i < vidColl.Count; i++)
                        {
                            // m_TimeLineExCount goes down once for each removed video that has
                            // IsTimeLineEX. Deleting three videos, two of them flagged, lowers it
                            // by 2.
                            if (vidColl[i].IsTimeLineEX == true)
                            {
                                this.m_TimeLineExCount--;
                            }
                            // Removes each confirmed video by reference from VideoCollection.
                            VideoCollection.Remove(vidColl[i]);
                        }
                    }
                    finally
                    {

                        rwlock.ReleaseWriterLock();
                    }

                    m_isChange = true;
                    vidColl = null;

                }

                // Rebuilds the video list, then recalculates control states against the smaller
                // collection.
                UpdateVideoListView();

                SetControlEnable();

                //ビデオを削除したのでローカルストレージの空き容量が変わった
                SimulateArrivingExporterMaterial();

                // With no videos left, focus moves to the photo list. No content flag is cleared
                // here, unlike the photo case.
                if (VideoCollection.Count == 0)
                {
                    PhotoListView.Focus();
                }
                else
                {
                    // Otherwise focus goes to the container of the first video still selected, if
                    // any.
                    if (this.VideoListView.SelectedItems.Count > 0)
                    {
                        this.GetListViewItem(this.VideoListView.SelectedItems[0]).Focus();
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// ビデオコンテクストメニューが開かれるとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_VideoContextMenuOpening(object sender, RoutedEventArgs e)
        {
            // Sets the right-clicked row's context menu from the current video selection. Menu
            // positions 0, 1, 3 and 5 are addressed by index, so the menu's item order must stay
            // as it is.
            try
            {
                // The sender must be the row's StackPanel with a JALNOTIAVideoInfo as DataContext.
                // Any other type throws and is swallowed, which leaves the menu as it was.
                StackPanel panel = (StackPanel)sender;
                MainUICollection.JALNOTIAVideoInfo wInfo = (MainUICollection.JALNOTIAVideoInfo)panel.DataContext;
                // IsCanVisible is false while the menu is open, and On_VideoContextMenuClosing
                // sets it back to true.
                wInfo.IsCanVisible = false;
                // With one video selected, the check uses the right-clicked row's IsTimeLineEX.
                // With several selected, it reuses btnVideoPlay, which SetControlEnable set from
                // the whole selection.
                if (this.VideoListView.SelectedItems.Count == 0)//選択状態のビデオ件数が 0
                {
                    // プレビュー再生メニュー不許可
                    ((MenuItem)panel.ContextMenu.Items[0]).IsEnabled = false;
                    // カット編集メニュー不許可
                    ((MenuItem)panel.ContextMenu.Items[1]).IsEnabled = false;
                    // ビデオプロパティメニュー不許可
                    ((MenuItem)panel.ContextMenu.Items[3]).IsEnabled = false;
                    // 削除メニュー不許可
                    ((MenuItem)panel.ContextMenu.Items[5]).IsEnabled = false;
                }
                else if (this.VideoListView.SelectedItems.Count == 1)  // ビデオ単一選択
                {
                    // 選択状態のビデオ情報から取得
                    if (wInfo.IsTimeLineEX == true)
                    {
                        // プレビュー再生メニュー不許可
                        ((MenuItem)panel.ContextMenu.Items[0]).IsEnabled = false;
                        // カット編集メニュー不許可
                        ((MenuItem)panel.ContextMenu.Items[1]).IsEnabled = false;
                    }
                    else
                    {
                        // プレビュー再生メニュー許可
                        ((MenuItem)panel.ContextMenu.Items[0]).IsEnabled = true;
                        // カット編集メニュー許可
                        ((MenuItem)panel.ContextMenu.Items[1]).IsEnabled = true;
                    }
                    // ビデオプロパティメニュー許可
                    ((MenuItem)panel.ContextMenu.Items[3]).IsEnabled = true;
                    // 削除メニュー許可
                    ((MenuItem)panel.ContextMenu.Items[5]).IsEnabled = true;
                }
                else             // ビデオ複数選択
                {
                    // カット編集メニュー不許可
                    ((MenuItem)panel.ContextMenu.Items[1]).IsEnabled = false;
                    // 再生メニュー
                    if (this.btnVideoPlay.IsEnabled == false)
                    {
                        // プレビュー再生メニュー不許可
                        ((MenuItem)panel.ContextMenu.Items[0]).IsEnabled = false;
                    }
                    else
                    {
                        // プレビュー再生メニュー許可
                        ((MenuItem)panel.ContextMenu.Items[0]).IsEnabled = true;
                    }
                    // ビデオプロパティメニュー不許可
                    ((MenuItem)panel.ContextMenu.Items[3]).IsEnabled = false;
                    // 削除メニュー許可
                    ((MenuItem)panel.ContextMenu.Items[5]).IsEnabled = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// ビデオコンテクストメニューが閉じられるとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_VideoContextMenuClosing(object sender, RoutedEventArgs e)
        {
            // Undoes the opening handler: the row's IsCanVisible goes back to true and the four
            // menu positions are enabled again.
            try
            {
                StackPanel panel = (StackPanel)sender;
                MainUICollection.JALNOTIAVideoInfo wInfo = (MainUICollection.JALNOTIAVideoInfo)panel.DataContext;
                // Must mirror On_VideoContextMenuOpening, otherwise the row keeps IsCanVisible
                // false after the menu closes.
                wInfo.IsCanVisible = true;
                // プレビュー再生メニュー許可
                ((MenuItem)panel.ContextMenu.Items[0]).IsEnabled = true;
                // カット編集メニュー許可
                ((MenuItem)panel.ContextMenu.Items[1]).IsEnabled = true;
                // ビデオプロパティメニュー許可
                ((MenuItem)panel.ContextMenu.Items[3]).IsEnabled = true;
                // 削除メニュー許可
                ((MenuItem)panel.ContextMenu.Items[5]).IsEnabled = true;
            }
            catch { }
        }

        /// <summary>
        /// 静止画コンテキストメニューが開かれた直後に
        /// 静止画コンテクストメニューの有効／無効化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_ImageContextMenuOpening(object sender, RoutedEventArgs e)
        {
            // Photo rows use positions 0 (thumbnail delete) and 2 (properties) and follow the same
            // count rules as SetControlEnable.
            try
            {
                // The sender must be a StackPanel with a JALNOTIAImage DataContext. A failed cast
                // is swallowed and the menu is left unchanged.
                StackPanel panel = (StackPanel)sender;
                MainUICollection.JALNOTIAImage image = (MainUICollection.JALNOTIAImage)panel.DataContext;

                // 0 selected disables both items, 1 enables both, and 2 or more enable delete
                // only.
                if (this.PhotoListView.SelectedItems.Count == 0)  // 伏せ選択：0
                {
                    // サムネイル削除メニュー不許可
                    ((MenuItem)panel.ContextMenu.Items[0]).IsEnabled = false;
                    // 画像プロパティメニュー下記可
                    ((MenuItem)panel.ContextMenu.Items[2]).IsEnabled = false;
                }
                else if (this.PhotoListView.SelectedItems.Count == 1) // 伏せ単一選択
                {
                    // サムネイル削除メニュー許可
                    ((MenuItem)panel.ContextMenu.Items[0]).IsEnabled = true;
                    // 画像プロパティメニュー許可
                    ((MenuItem)panel.ContextMenu.Items[2]).IsEnabled = true;
                }
                else    // 伏せ複数選択
                {
                    // サムネイル削除メニュー許可
                    ((MenuItem)panel.ContextMenu.Items[0]).IsEnabled = true;
                    // 画像プロパティメニュー下記可
                    ((MenuItem)panel.ContextMenu.Items[2]).IsEnabled = false;
                }
            }
            catch { }

        }

        /// <summary>
        /// 静止画リストビューで右クリックメニュー表示直前に
        ///
        /// アイテムをクリックしたとき
        /// 
        /// 現在保持しているドラッグドロップ状態を意味する番号を解放します。
        /// 
        /// 解放しているところで、右クリックメニューを表示してあげると
        /// 再度番号を読んで新しく番号を割り当てるため。
        /// 
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_PhotoListViewPreviewMouseRightButtonDown(object sender, RoutedEventArgs e)
        {
            // Runs on the tunnelling right-button-down event, before the list view handles the
            // click.
            try
            {
                // IndexUnderDragCursorForPhoto gives the row under the cursor. A value of -1 means
                // no row, and the condition below then fails straight away.
                int index = IndexUnderDragCursorForPhoto;

                // Indexが0～Ctrlキーを押しておりかつ
                // 伏せが一件選択されていて
                // 伏せがクリックしたアイテムでかつ選択状態になっている場合
                if (index > -1
                    && KeyBoardHelper.IsPressCtrlKey() == true
                    && this.PhotoListView.SelectedItems.Count == 1
                    && ((MainUICollection.JALNOTIAImage)PhotoListView.Items[index]).IsSelected == true)
                {
                    // Marking the preview event handled stops the right-button press from reaching
                    // the list. This happens only when Ctrl is held, exactly one photo is
                    // selected, and that photo is the row under the cursor.
                    e.Handled = true;
                }
            }
            catch { }
        }

        #endregion
        #region プライベート メソッド


        #region レジストリ初期化関数
        /// <summary>
        /// ConvertedFileFolderLimitEnabled初期化関数
        /// </summary>
        private void InitRegister_ConvertedFileFolderLimitEnabled()
        {
            // There are three cases. If neither value exists, both are created as 1. If only the
            // module value exists, it is copied to the common value. If the common value exists,
            // it is copied over the module value. Every copy is normalised: "0" stays 0, and
            // anything else, such as "5", becomes 1.
            try
            {
                //HKLM確認
                if (RegisterEditor.ReadCommon(CONVERTEDFILEFOLDERLIMITENABLED) == null)
                {
                    //HKCC確認
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDERLIMITENABLED) == null)
                    {
                        //どちらも無いので作成
                        RegisterEditor.WriteCommon(CONVERTEDFILEFOLDERLIMITENABLED, 1);
                        // Both stores get the same default, so the next run takes the common-value
                        // branch.
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDERLIMITENABLED, 1);
                    }
                    else
                    {
                        //HKCC値読み取りHKLMに設定
                        string gb = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDERLIMITENABLED);
                        // Only the exact string "0" keeps the limit off. Any other stored text is
                        // written to the common value as 1.
                        if (gb == "0")
                        {
                            RegisterEditor.WriteCommon(CONVERTEDFILEFOLDERLIMITENABLED, 0);
                        }
                        else
                        {
                            RegisterEditor.WriteCommon(CONVERTEDFILEFOLDERLIMITENABLED, 1);
                        }
                    }
                }
                else
                {
                    //HKLMのあるバージョンは考えられないのでHKLMのみ＝インストール直後＝ユーザ毎のHKCCに設定
                    string gb = RegisterEditor.ReadCommon(CONVERTEDFILEFOLDERLIMITENABLED);
                    // The module value is rewritten from the common value on every run in which
                    // the common value exists, replacing any per-user change.
                    if (gb == "0")
                    {
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDERLIMITENABLED, 0);
                    }
                    else
                    {
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDERLIMITENABLED, 1);
                    }
                }
            }
            catch
            {
                //どんな例外でも握る
            }
        }

        /// <summary>
        /// ConvertedFileFolderLimitGBytes初期化関数
        /// </summary>
        private void InitRegister_ConvertedFileFolderLimitGBytes()
        {
            // Same three-way reconciliation as the enabled flag, but it carries a number of
            // gigabytes, with 10 as the default when neither value exists.
            try
            {
                //基本設定値y
                int gb = 10;
                //HKLM確認
                if (RegisterEditor.ReadCommon(CONVERTEDFILEFOLDERLIMITGBYTES) == null)
                {
                    //HKCC確認
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDERLIMITGBYTES) == null)
                    {
                        //どちらも無いので作成
                        RegisterEditor.WriteCommon(CONVERTEDFILEFOLDERLIMITGBYTES, gb);
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDERLIMITGBYTES, gb);
                    }
                    else
                    {
                        //HKCC値読み取りHKLMに設定
                        string tmpgb = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDERLIMITGBYTES);
                        // int.TryParse sets gb to 0 when it fails, so stored text like "abc"
                        // becomes 0 rather than 10. "15" is written back as 15.
                        int.TryParse(tmpgb, out gb);
                        RegisterEditor.WriteCommon(CONVERTEDFILEFOLDERLIMITGBYTES, gb);
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDERLIMITGBYTES, gb);
                    }
                }
                else
                {
                    //HKLMのあるバージョンは考えられないのでHKLMのみ＝インストール直後＝ユーザ毎のHKCCに設定
                    string tmpgb = RegisterEditor.ReadCommon(CONVERTEDFILEFOLDERLIMITGBYTES);
                    // When the common value exists, its parsed value is written to both stores, so
                    // both end up holding the same number.
                    int.TryParse(tmpgb, out gb);
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDERLIMITGBYTES, gb);
                    // The common value is also rewritten, which replaces unparsable text with 0.
                    RegisterEditor.WriteCommon(CONVERTEDFILEFOLDERLIMITGBYTES, gb);
                }

            }
            catch
            {
                //どんな例外でも握る
            }
        }

        /// <summary>
        /// Volume初期化関数
        /// </summary>
        private void InitRegister_Volume()
        {
            // Writes the default 100 to the module value only when it is missing. An existing
            // value is never changed, and the common store is not used.
            try
            {
                //HKCC確認
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, VOLUME) == null)
                {
                    //HKCC作成
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, VOLUME, 100);
                }
            }
            catch
            {
                //どんな例外でも握る
            }
        }
        /// <summary>
        /// Muting初期化関数
        /// </summary>
        private void InitRegister_Muting()
        {
            // Same write-if-missing rule, with a default of 0.
            try
            {
                //HKCC確認
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, MUTING) == null)
                {
                    //HKCC作成
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, MUTING, 0);
                }
            }
            catch
            {
                //どんな例外でも握る
            }
        }
        /// <summary>
        /// OutputType初期化関数
        /// </summary>
        private void InitRegister_OutputType()
        {
            // Same write-if-missing rule, with a default of 1.
            try
            {
                //HKCC確認
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE) == null)
                {
                    //HKCC作成
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, OUTPUTTYPE, 1);
                }
            }
            catch
            {
                //どんな例外でも握る
            }
        }
        /// <summary>
        /// Picture初期化関数
        /// </summary>
        private void InitRegister_Picture()
        {
            // Same write-if-missing rule. The default is the user's My Pictures folder path as a
            // string.
            try
            {
                //HKCC確認
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, PICTURE) == null)
                {
                    //HKCC作成
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, PICTURE, Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
                }
            }
            catch
            {
                //どんな例外でも握る
            }
        }

        /// <summary>
        /// 現在作成されているディスクの記録モードの初期化関数
        /// </summary>
        private void InitRegister_VideoMode()
        {
            // Also sets m_videoType, which every path that does not throw sets to the NTSC or PAL
            // value. If neither stored value exists, the mode comes from DiskInfoManager's XML
            // reader. Values are stored as the enum's int, not as the raw XML mode.
            try
            {
                //HKLM確認
                if (RegisterEditor.ReadCommon("VideoMode") == null)
                {
                    //HKCC確認
                    if (RegisterEditor.ReadCurrentUser(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode") == null)
                    {
                        //XMLファイルより値を取得し、格納
                        int mode = OnimushaUICommon.DiskInfoManager.GetVideoTypeFromXml();

                        // Only an XML mode of 1 gives NTSC, and every other value, including error
                        // results, gives PAL.
                        if (mode == 1)
                        {
                            m_videoType = (int)DiskInfoManager.OutputTypeNumberDef.NTSC;
                        }
                        else
                        {
                            m_videoType = (int)DiskInfoManager.OutputTypeNumberDef.PAL;
                        }

                        //読んだ番号をいれてあげる
                        RegisterEditor.WriteCommon("VideoMode", m_videoType);
                        // Both stores get the same value, so later runs take the common-value
                        // branch.
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode", m_videoType);
                    }
                    else
                    {
                        //HKCC値読み取りHKLMに設定
                        string vm = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");
                        // Checked with ReadCurrentUser above but read back here with Read. Only
                        // "0" gives NTSC, and anything else gives PAL.
                        if (vm == "0")
                        {
                            m_videoType = (int)DiskInfoManager.OutputTypeNumberDef.NTSC;
                        }
                        else
                        {
                            m_videoType = (int)DiskInfoManager.OutputTypeNumberDef.PAL;
                        }
                        // Only the common value is written in this branch, and the module value is
                        // left as it was.
                        RegisterEditor.WriteCommon("VideoMode", m_videoType);
                    }
                }
                else
                {
                    //HKLMのあるバージョンは考えられないのでHKLMのみ＝インストール直後＝ユーザ毎のHKCCに設定
                    string vm = RegisterEditor.ReadCommon("VideoMode");

                    // The common value decides the mode. "0" gives NTSC and anything else,
                    // including unexpected text, gives PAL.
                    if (vm == "0")
                    {
                        m_videoType = (int)DiskInfoManager.OutputTypeNumberDef.NTSC;
                    }
                    else
                    {
                        m_videoType = (int)DiskInfoManager.OutputTypeNumberDef.PAL;
                    }
                    // Overwrites the module value from the common value every time this branch
                    // runs.
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode", m_videoType);
                }

            }
            catch
            {
                //どんな例外でも握る
            }
        }

        #endregion

        #endregion
    }

    #endregion
}
