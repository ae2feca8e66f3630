/*
 * Checks the disc-to-disc settings in this window before a job starts, and picks a video system
 * for conversion. The title length is checked both on demand and when focus leaves the title box.
 * ImportCheck copies the two import checkboxes into fields and then runs capacity, picture-count,
 * drive and minimum-size checks in that order, stopping at the first failure with a warning.
 * GetVideoSystem asks discImporter for the HDD content list and reports whether the items can go
 * on the fly and which video system to use. IsContinueUseTSUBAKITranscode shows an estimated time
 * in minutes, or in hours and minutes, and returns whether the user answered Yes.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using BDJDataCollection;
using AutoMode.Properties;
using DiscDetailSettingDLL;
using OnimushaUICommon;
using System.Windows.Threading;

namespace AutoMode
{
    public partial class DiscToDiscUI : Window, ImporterWrapper.DiscEventObserverRef, ImporterWrapper.IDeviceObserverRef, ExporterWrapper.IVolumeCallback, IManagerCallback
    {
        /// <summary>
        /// タイトルの文字数をチェックします
        /// </summary>
        private void WorkNameCheck()
        {
           
                // The empty catch hides any exception, so a failure here shows nothing.
                // WorkNameCheck returns nothing, so the warning is its only output and callers
                // cannot tell whether the title passed.
                try
                {
                    string workName = txtboxWorksName.Text;

                    // The cast relies on the combo box items being in the same order as the
                    // BurnFormat values. With no selection, SelectedIndex is -1, which matches no
                    // case, so no length check is made.
                    OnimushaUICommon.BurnFormat dvdFormat = (OnimushaUICommon.BurnFormat)cboDVDFormat.SelectedIndex;

                    string message;


                    switch (dvdFormat)
                    {
                        case OnimushaUICommon.BurnFormat.DVD_VR:
                        case OnimushaUICommon.BurnFormat.BDAV:
                        case OnimushaUICommon.BurnFormat.HDMV:
                            // The length limit applies only to DVD_VR, BDAV and HDMV. Other
                            // formats accept any length.
                            if (workName.Length > (int)nWorkNameNumCount)
                            {
                                // Activate brings the window to the front before the modal warning
                                // appears.
                                this.Activate();
                                message = string.Format(MessageBoxManager.OMK_CANNOT_START_FOR_LONG_TITLE, nWorkNameNumCount.ToString());

                                OnimushaUICommon.MessageBox.Show(message, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                                // Focus goes back to the title box so the user can shorten the
                                // title there.
                                txtboxWorksName.Focus();
                            }
                            break;
                        default:
                            break;
                    }
                }

                catch
                {
                }
            }

        /// <summary>
        /// フォーカス移動時にタイトルの文字数をチェックします
        /// </summary>
        private void onTextboxNameCheck(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
          
                try
                {


                    // Moving focus to the cancel button skips the check, so the warning does not
                    // get in the way of cancelling. If NewFocus is null, Equals throws and the
                    // empty catch ends the handler without any check.
                    if (e.NewFocus.Equals( btnCancel))
                    {
                        return;
                    }

                    string workName = txtboxWorksName.Text;

                    OnimushaUICommon.BurnFormat dvdFormat = (OnimushaUICommon.BurnFormat)cboDVDFormat.SelectedIndex;

                    string message;


                    switch (dvdFormat)
                    {
                        case OnimushaUICommon.BurnFormat.DVD_VR:
                        case OnimushaUICommon.BurnFormat.BDAV:
                        case OnimushaUICommon.BurnFormat.HDMV:
                            // This is the same rule as in WorkNameCheck: a title longer than
                            // nWorkNameNumCount is refused, and one of exactly that length passes.
                            if (workName.Length > (int)nWorkNameNumCount)
                            {
                                this.Activate();
                                message = string.Format(MessageBoxManager.OMK_CANNOT_START_FOR_LONG_TITLE, nWorkNameNumCount.ToString());

                                OnimushaUICommon.MessageBox.Show(message, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                                // After the warning, focus is moved back into the title box, away
                                // from the control that was about to receive it.
                                txtboxWorksName.Focus();
                            }
                            break;
                        default:
                            break;
                    }
                }

                catch                {

                }
            
   
        }

        /// <summary>
        /// 取り込みチェック
        /// </summary>
        /// <returns>チェックの結果失敗するとfalse、それ以外はtrue</returns>
        private bool ImportCheck()
        {
            // Each check before the minimum-size block sets this to false and returns at once. The
            // size and duration checks only clear it, and the warning for them is shown later, in
            // one place.
            bool checkOk = true;
            try
            {
                

                //全部取り込むをチェック
                if ((bool)chkImportAllPictures.IsChecked)
                {
                    // These fields are set before any check runs, so they follow the checkboxes
                    // even when ImportCheck returns false. The bool cast throws if IsChecked is
                    // null; the catch then returns false. The comparison on the next line treats
                    // null as false.
                    isImportAllPictures = true;
                }
                else
                {
                    isImportAllPictures = false;
                }
                isDontImportTwice = chkDontImportTwice.IsChecked == true;


                OnimushaUICommon.BurnFormat dvdFormat = (OnimushaUICommon.BurnFormat)cboDVDFormat.SelectedIndex;

                //容量オーバー
                if (dvdFormat == OnimushaUICommon.BurnFormat.DVD_VR || dvdFormat == OnimushaUICommon.BurnFormat.DVD_Video)     //DVDターゲット
                {
                    // DVD_VR is measured against the DVD capacity, not the BD capacity.
                    if (nTotalCapacity > DVDCapacity)
                    {
                        this.Activate();
                        OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_NOT_ENOUGH_DISC_SPACE, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                        checkOk = false;
                        return checkOk;
                    }
                }

                // A total equal to the capacity passes; only a strictly larger nTotalCapacity
                // fails.
                if (dvdFormat == OnimushaUICommon.BurnFormat.BDAV || dvdFormat == OnimushaUICommon.BurnFormat.BD_J || dvdFormat == OnimushaUICommon.BurnFormat.HDMV)      //BDターゲット
                {
                    if (nTotalCapacity > BDCapacity)
                    {
                        this.Activate();
                        OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_NOT_ENOUGH_DISC_SPACE, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                        checkOk = false;
                        return checkOk;
                    }
                }

                if (dvdFormat == OnimushaUICommon.BurnFormat.DVD_VR || dvdFormat == OnimushaUICommon.BurnFormat.BDAV)     //AVCHD BD AVターゲット
                {
                    if (chkImportAllPictures.IsChecked == true)
                    {
                        //全部取り込みで項目数が該当する数以上であれば取り込みエラー
                        int nPrepareImportCount = 0;
                        // The count comes from the importer, not from the UI list. The false
                        // argument asks for the count without double import, whatever
                        // chkDontImportTwice says.
                        discImporter.GetPrepareImportCount(ref nPrepareImportCount, false);//2度取りなし
                        // Only the import-all case is limited by count, and only for DVD_VR and
                        // BDAV.
                        if (nPrepareImportCount > nMaxImportPictureCount)
                        {
                            this.Activate();

                            string message = string.Format(MessageBoxManager.OMK_CANNOT_START_TOO_MUCH_PICTURES,nMaxImportPictureCount.ToString());
                            OnimushaUICommon.MessageBox.Show(message, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                            checkOk = false;
                            return checkOk;
                        }
                    }
                }
                //同じドライブを選択
                if ((cboDestinationDrive.SelectedItem as SourceDrive).Drive.Equals((cboSourceDrive.SelectedItem as SourceDrive).Drive))
                {
                    this.Activate();
                    OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_NEED_ANOTHER_DRIVE_SELECTED, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                    checkOk = false;
                    return checkOk;
                }

                //ディスク単位でリムーバブルメディアの最小容量チェック
                if (dvdFormat == OnimushaUICommon.BurnFormat.DVD_Video)
                {
                    // discType is read from a field, so it must already hold the type of the
                    // inserted disc.
                    switch (discType)
                    {
                        case ImporterWrapper.dvdDiscType.dvdM_DiscType_DVDR:
                        case ImporterWrapper.dvdDiscType.dvdM_DiscType_DVDRW:
                        case ImporterWrapper.dvdDiscType.DVDRAM:
                        case ImporterWrapper.dvdDiscType.dvdM_DiscType_DVDR_DL:
                        case ImporterWrapper.dvdDiscType.dvdM_DiscType_DVDPR:
                            // ItemImportListID holds indexes into imageItems. One item under
                            // 2097152 bytes (2 × 1024 × 1024) is enough to fail the whole check.
                            for (int i = 0; i < ItemImportListID.Count; i++)
                            {
                                if (imageItems[(int)ItemImportListID[i]].Size < 2097152L)
                                {
                                    checkOk = false;
                                    break;
                                }

                            }
                            break;
                        // These disc types are checked here only when the format is
                        // DVD_Video. For them the rule is on running length, not on size.
                        case ImporterWrapper.dvdDiscType.BDR:
                        case ImporterWrapper.dvdDiscType.BDRE:
                        case ImporterWrapper.dvdDiscType.dvdM_DiscType_BD_R_DL:
                        case ImporterWrapper.dvdDiscType.dvdM_DiscType_BD_RE_DL:
                            // GetItemDuration adds each item's duration into durationSum.
                            ulong durationSum = 0;
                            for (int i = 0; i < ItemImportListID.Count; i++)
                            {
                                GetItemDuration(imageItems[(int)ItemImportListID[i]].Duration, ref durationSum);
                                // The test runs after each addition, so the first item alone must
                                // bring the running total to 1504. Example: if it leaves 1000, the
                                // check fails at once, however much later items would add.
                                if (durationSum < 1504UL)
                                {
                                    checkOk = false;
                                    break;
                                }
                            }
                            break;

                    }
                    
                }
                //取り込むデータがBLU-RAY以外で2MB未満の場合はメッセージボックスを表示して断る。
                if (!checkOk)
                {
                    this.Activate();
                    OnimushaUICommon.MessageBox.Show(MessageBoxManager.EXP_MES_CANNOT_BURN_LESS_THAN_TWO_MB_DVD_DR, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return checkOk;
                }


                return checkOk;

            }

            catch
            {
                // Any exception counts as a failed check, and no message is shown for it.
                checkOk = false;
                return checkOk;
            }

        }

        /// <summary>
        /// HDDの映像コンテンツのリストを参照して、変換可能か判定する
        /// </summary>
        /// <param name="allImportList">取り込み対象リスト</param>
        /// <param name="importAllPictures">全取り込みを指定したかどうか</param>
        /// <returns>取り込みファイルのビデオ信号方式</returns>
        private ImporterWrapper.videoSystem GetVideoSystem(ArrayList allImportList, bool importAllPictures, ref bool canOnTheFly)
        {
            // These defaults are what comes back for an empty content list: canOnTheFly is true
            // and PAL is returned.
            bool canMpeg2pto = true;
            ImporterWrapper.videoSystem videoType = ImporterWrapper.videoSystem.VideoSystem_PAL;


            try
            {
                ArrayList contents = new ArrayList();
                ArrayList pictures = new ArrayList();
                int i = 0;
                // Only contents is used below; pictures is filled but not read here.
                discImporter.GetHDDContentList(ref contents, ref pictures, allImportList, importAllPictures);

                //最初の波形を参照
                i = 0;
                if (contents.Count > 0)
                {
                    // The first item sets the reference video format that every later item is
                    // compared against.
                    if (((ImporterWrapper.hddVideoContentInfo)contents[i]).isMpeg2psOrAvchd == false)
                    {
                        canMpeg2pto = false;
                    }
                    videoType = ((ImporterWrapper.hddVideoContentInfo)contents[i]).videoFormat;
                    ++i;
                }

                //残りの波形を参照
                if (canMpeg2pto)
                {
                    // The loop starts at index 1 because the first item has already been handled.
                    for (; i < contents.Count; ++i)
                    {
                        ImporterWrapper.hddVideoContentInfo pLast = (ImporterWrapper.hddVideoContentInfo)contents[i];
                        if (pLast.isMpeg2psOrAvchd == false)
                        {
                            canMpeg2pto = false;
                            break;
                        }
                        // A format change stops the loop and leaves i below contents.Count. Items
                        // after that point are not checked for isMpeg2psOrAvchd, so canOnTheFly
                        // stays true unless a non-MPEG2-PS/AVCHD item comes before the first
                        // format change.
                        if (videoType != pLast.videoFormat)
                        {
                            //同じファイル形式以外は、時間掛かりすぎなのでストップ
                            break;
                        }
                    }
                }

                // Example: three items with formats A, A, B. The loop breaks at i = 2, and since 2
                // < 3, PAL is returned while canOnTheFly stays true.
                if (!canMpeg2pto || i < contents.Count)
                {
                    //とりあえず50Hzにしておこうか
                    videoType = ImporterWrapper.videoSystem.VideoSystem_PAL;
                }

            }

            catch
            {
                //とりあえず50Hzにしておこうか
                videoType = ImporterWrapper.videoSystem.VideoSystem_PAL;
            }

            // This runs after the catch, so canOnTheFly holds whatever canMpeg2pto had reached
            // when an exception occurred.
            canOnTheFly = canMpeg2pto;
            return videoType;
        }

        /// <summary>
        /// 所要時間を表示してハードウェアエンコードを使うか確認する
        /// </summary>
        /// <param name="milliSeconds">指定された時間</param>
        /// <returns>チェック結果</returns>
        private bool IsContinueUseTSUBAKITranscode(long milliSeconds)
        {
            bool isContinue = true;

            // The value is divided by 1000 with integer division, so any fraction is dropped
            // before SecondsToMinutesRoundedUp sees it; for example 125999 becomes 125.
            long nNeedTimeMinutes = DiskInfoManager.SecondsToMinutesRoundedUp(milliSeconds / 1000);
            
            long nHour = 1;
            string strmessage=string.Empty;

            // An estimate below BREAK_UP_MINS is shown in minutes only. Example: 45 minutes shows
            // the minutes text with 45.
            if (nNeedTimeMinutes < BREAK_UP_MINS)
            {
                strmessage =string.Format(MessageBoxManager.OMK_MES_CONFIRM_USE_HARDWARE_ENCODE_MIN,nNeedTimeMinutes);

                MessageBoxResult result = OnimushaUICommon.MessageBox.Show(strmessage,
                            MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (result == MessageBoxResult.Yes)
                {
                    return isContinue;
                }

            }

            else
            {
                // Above the threshold the count is split by 60 into a larger unit and a remainder;
                // for example 125 gives nHour = 2 and nNeedTimeMinutes = 5.
                nHour = nNeedTimeMinutes / SIXTY_MINS;
                nNeedTimeMinutes = nNeedTimeMinutes % SIXTY_MINS;


                // An exact number of hours uses the hours-only text. Example: 120 minutes gives
                // nHour = 2 with no minutes part.
                if (nNeedTimeMinutes == 0)
                {
                   
                    strmessage =string.Format(MessageBoxManager.OMK_MES_CONFIRM_USE_HARDWARE_ENCODE_HOUR, nHour);
                    MessageBoxResult result = OnimushaUICommon.MessageBox.Show(strmessage,
                      MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    if (result == MessageBoxResult.Yes)
                    {
                        return isContinue;
                    }

                }

                else 
                {

                    // Example: 125 minutes shows 2 hours and 5 minutes.
                    strmessage = string.Format(MessageBoxManager.OMK_MES_CONFIRM_USE_HARDWARE_ENCODE_HOUR_MIN, nHour, nNeedTimeMinutes);

                    MessageBoxResult result = OnimushaUICommon.MessageBox.Show(strmessage,
                       MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    if (result == MessageBoxResult.Yes)
                    {
                        return isContinue;
                    }

                }

            }
            
            // Any answer other than Yes, including closing the box, ends here and returns false.
            isContinue = false;
            return isContinue;
        }
        

    }
}
