/*
 * Starts a disc import from this window and controls the preview player that shares its importer.
 * The import handler collects the checked items, drops DVD_VR items that are too short, and asks
 * for confirmation about HD video and hardware encoding. It then reads category IDs from the
 * registry, fills a DiscImportInfo and runs the progress dialog modally while this window is
 * hidden and detached from its observers. After the dialog it either shuts the application down or
 * reattaches observers, restarts timers and restores a paused preview. The preview handlers share
 * isPlay, playStatus, aTimer and m_PreviewPos with that handler, and the helpers decide which
 * files may use the TSUBAKI hardware encoder.
 */
namespace AutoMode
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Interop;
    using System.Timers;
    using ImporterWrapper;
    using ExporterWrapper;
    using Microsoft.Win32;
    using BDJDataCollection;
    using DiscDetailSettingDLL;
    using System.Windows.Controls.Primitives;
    using OnimushaUICommon;
    using FolderSelector;

    /// <summary>
    /// Disc To Disc menu
    /// </summary>
    public partial class DiscToDiscUI : Window, DiscEventObserverRef, IDeviceObserverRef, IVolumeCallback, IManagerCallback
    {
        /// <summary>
        /// Runs the whole import flow on the UI thread. Each check that cancels restarts the timers
        /// through RestartPreviewTimers and returns. Once the progress dialog closes, this handler
        /// blocks again in ShowDialog on this same window. Any exception goes to the catch below,
        /// which only reshows the window if it is hidden and not closing.
        /// </summary>
        private void btnBeginImport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Preview state is marked as not playing and the timers are stopped, so nothing
                // updates the preview while prompts and the progress dialog are up.
                // RestartPreviewTimers undoes both stops on every early return.
                isPlay = false;
                // These three are filled by reference in GetPhotoInfo further down. Only TotalSize
                // is used afterwards, as the picture capacity.
                int Totalcount = 0;
                long TotalSize = 0;
                long TotalAviableSize = 0;
                aTimer.Stop();
                if (DiscHDDType == OnimushaModule.HDD)
                    deviceDetectTimer.Stop();

                playStatus = PlayStatus.PAUSE;

                imgPausedStatus.Visibility = Visibility.Collapsed;
                imgPlayingStatus.Visibility = Visibility.Collapsed;
                txtPlayTimeInfo.Visibility = Visibility.Collapsed;

                btnPlay.ToolTip = string.Format(stringLoader.GetString(BUTTON_PAUSE_TOOLTIP));
                // Set only on the DVD_VR path when at least one content item is dropped. It is
                // passed on as isShowTwoMBMessage.
                bool Is2MbFile = false;
                ArrayList importList = new ArrayList();
                ArrayList importTitle = new ArrayList();
                List<Content> contentList = new List<Content>();
                // This refers to the same collection object as imageItems, not a copy, so both
                // names see the same items.
                ObservableCollection<ImageItem> totalBDJImageList = imageItems;
                // Refilled below with list positions for BD-J discs and with CurrentIndex values
                // for other discs.
                ItemImportListID.Clear();
                // The combo's SelectedIndex is cast straight to BurnFormat, so the order of the
                // combo entries must match the order of the enum values.
                BurnFormat bBurnType = (BurnFormat)cboDVDFormat.SelectedIndex;
                /*
                 * first:get the checked item
                 * second: remove the length <=2 secs
                 */
                if (bdType == DiscType.BDJava)
                {
                    // Count advances for every item, checked or not, so ItemImportListID records
                    // positions in the full list. For example, with three items where only the
                    // second and third are checked, it holds 1 and 2.
                    BDJDataCollection.ImageList temp = new BDJDataCollection.ImageList();
                    int Count = 0;
                    foreach (ImageItem ImageItem in totalBDJImageList)
                    {
                        if (ImageItem.Status == true)
                        {
                            temp.Add(ImageItem);
                            ItemImportListID.Add(Count);
                        }
                        Count++;
                    }
                    // The parser turns the checked image items into Content objects. importList is
                    // built from their EssentialListIndex values, not from list positions.
                    contentList = bdjparser.GetMarkedContents(temp);
                    if (bBurnType == BurnFormat.DVD_VR)
                    {

                        List<Content> templist = new List<Content>();
                        foreach (Content ContentItem in contentList)
                        {
                            // Only items longer than 1504 (in the duration units of Content) are
                            // kept for DVD_VR. Shorter items are dropped from both the content list
                            // and importList, and the flag is raised so the progress dialog can
                            // show its message about dropped items.
                            if (ContentItem.Duration > ToDVDVRDurationLimited)
                            {
                                templist.Add(ContentItem);
                                importList.Add(ContentItem.EssentialListIndex);
                            }
                            else
                            {
                                Is2MbFile = true;
                            }
                        }
                        // contentList is rebuilt only when something was dropped; otherwise it
                        // stays as the parser returned it. For example, durations 2000, 1000 and
                        // 3000 against the 1504 limit keep two items, put two indices in
                        // importList and set the flag.
                        if (Is2MbFile)
                        {
                            contentList.Clear();
                            foreach (Content ContentItem in templist)
                            {
                                contentList.Add(ContentItem);
                            }
                        }

                    }
                    else
                    {
                        // Every other burn format keeps all marked contents.
                        foreach (Content ContentItem in contentList)
                        {
                            importList.Add(ContentItem.EssentialListIndex);
                        }
                    }
                }
                else
                {
                    // For discs that are not BD-J, importTitle is filled alongside importList. For
                    // BD-J discs it stays empty.
                    foreach (ImageItem imageItem in totalBDJImageList)
                    {
                        if (imageItem.Status)
                        {
                            importList.Add(imageItem.CurrentIndex);
                            importTitle.Add(imageItem.Title);
                            ItemImportListID.Add(imageItem.CurrentIndex);
                        }
                    }
                }

                // The preview is stopped before the checks below run. So even when a check returns
                // early, playback stays stopped, and the timers stopped above are restarted.
                if (imageItems.Count > 0)
                {
                    PreviewStop();
                }

                // DVD-Video output limits how many items may be imported. The count is taken from
                // importList, after the DVD_VR filtering above.
                if (bBurnType == BurnFormat.DVD_Video && importList.Count > BURN_DVD_VIDEOES_LIMIT)
                {
                    Activate();
                    OnimushaUICommon.MessageBox.Show(MessageBoxManager.EXP_MES_DVD_VIDEO_CONTENT_LIMIT, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                    RestartPreviewTimers();
                    return;
                }
                // A false result from ImportCheck cancels the import with the timers restarted.
                if (!ImportCheck())
                {
                    RestartPreviewTimers();
                    return;
                }

                // Only the Blu-ray output formats get the HD video confirmation.
                if (bBurnType == BurnFormat.BD_J || bBurnType == BurnFormat.HDMV || bBurnType == BurnFormat.BDAV)
                {
                    // Stays true for disc types not listed in the switch, so those continue
                    // without a prompt.
                    bool bConvertAVCHD = true;
                    switch (discType)
                    {
                        //2008-06-04 Added AVCHD Burn warning
                        case dvdDiscType.DVD_BDMV:      // Blu-Ray Re-writable Media
                        case dvdDiscType.DVD_BDRE1:     // Inorganic Bd-R/RE media
                        case dvdDiscType.DVD_BDRE_DS:   // Organic Bd-R/RE media
                        case dvdDiscType.DVD_BDROM:     // Read-Only Blu-Ray Rom2 disc

                            Activate();
                            // The default button is No, and answering No cancels the import.
                            System.Windows.MessageBoxResult result = OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CONFIRM_TO_OUTPUT_HD_VIDEO, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
                            bConvertAVCHD = (result == MessageBoxResult.No) ? false : true;
                            break;

                        case dvdDiscType.DVDRAM:    // DVD-RAM
                        case dvdDiscType.DVD_WHOLECD:   // Un-recognized
                            ArrayList videoInfoList = new ArrayList();
                            ArrayList pictureInfoList = new ArrayList();

                            // For these disc types the prompt appears only if some video in the
                            // import list reports isAVCHD. The first such video breaks the loop,
                            // so the question is asked at most once.
                            discImporter.GetHDDContentList(ref videoInfoList, ref pictureInfoList, importList, isImportAllPictures);

                            for (int i = 0; i < videoInfoList.Count; i++)
                            {
                                ImporterWrapper.hddVideoContentInfo videoFile = (ImporterWrapper.hddVideoContentInfo)videoInfoList[i];

                                if (videoFile.isAVCHD)
                                {
                                    Activate();
                                    MessageBoxResult msgResult = OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CONFIRM_TO_OUTPUT_HD_VIDEO,
                                                                                         MessageBoxManager.MES_OMK_TITLE,
                                                                                         MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
                                    bConvertAVCHD = (msgResult == MessageBoxResult.No) ? false : true;
                                    // This break leaves the for loop only. The break after the
                                    // loop leaves the switch.
                                    break;
                                }
                            }
                            break;
                    }

                    if (bConvertAVCHD == false)
                    {
                        RestartPreviewTimers();
                        return;
                    }
                }

                // This result is reused when isUseHardEncode is computed below, so a busy board
                // also turns hardware encoding off in the import info.
                bool bIsUseTSUBAKI = false;
                if ((chkHardEncode.IsChecked ?? false) == true)
                {
                    // The hardware encoder is used only when the box is checked, the format is
                    // DVD-Video or DVD-VR, and the board reports itself free. An estimated time of
                    // 0 means no file qualifies, so no confirmation is asked.
                    if (bBurnType == BurnFormat.DVD_Video || bBurnType == BurnFormat.DVD_VR)
                    {
                        bIsUseTSUBAKI = OnimushaOptions.IsTsubakiBoardFree();
                        if (bIsUseTSUBAKI)
                        {
                            ArrayList videoInfoList = new ArrayList();
                            ArrayList pictureInfoList = new ArrayList();
                            // The content list is fetched here on its own, apart from the fetch in
                            // the switch above, because this path can run for any disc type.
                            discImporter.GetHDDContentList(ref videoInfoList, ref pictureInfoList, importList, isImportAllPictures);
                            // Only files that CanFileConvertingUseTSUBAKI accepts add to the
                            // estimate.
                            long estimateTime = EstimateTSUBAKIDecodeTime(videoInfoList);
                            if (estimateTime != 0 && IsContinueUseTSUBAKITranscode(estimateTime) == false)
                            {
                                RestartPreviewTimers();
                                return;
                            }
                        }
                    }
                }

                // Each of the three category IDs is read from its primary registry location if
                // present, or else from the default location. When neither exists, the field keeps
                // the value it already had.
                if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_CATEGORYID))
                {
                    strDVDCategoryID = Regedit.Read(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_CATEGORYID);
                }
                else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, DEFAULT_REGEDIT_PATH_ONIMUSHA_DVDVIDEO, DEFCATEGORYID))
                {
                    strDVDCategoryID = Regedit.Read(DEFAULT_REGEDIT_PATH_ONIMUSHA_DVDVIDEO, DEFCATEGORYID);
                }

                if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_CATEGORYID))
                {
                    strBDMVCategoryID = Regedit.Read(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_CATEGORYID);
                }
                else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, DEFAULT_REGEDIT_PATH_ONIMUSHA_HDMV, DEFCATEGORYID))
                {
                    strBDMVCategoryID = Regedit.Read(DEFAULT_REGEDIT_PATH_ONIMUSHA_HDMV, DEFCATEGORYID);
                }

                if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_CATEGORYID))
                {
                    strBDJCategoryID = Regedit.Read(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_CATEGORYID);
                }
                else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, DEFAULT_REGEDIT_PATH_ONIMUSHA_BDJ, DEFCATEGORYID))
                {
                    strBDJCategoryID = Regedit.Read(DEFAULT_REGEDIT_PATH_ONIMUSHA_BDJ, DEFCATEGORYID);
                }

                // Called for every import. Its size is only used when all pictures are imported.
                discImporter.GetPhotoInfo(ref Totalcount, ref TotalSize, ref TotalAviableSize);

                DiscToDiscUI.DiscImportInitInfo DiscImportInfo = new DiscToDiscUI.DiscImportInitInfo();
                DiscImportInfo.dvdFormat = cboDVDFormat.SelectedIndex;
                // Both drive combos must have a SourceDrive selected; the drive names are taken
                // from those items.
                DiscImportInfo.destinationDriveName = (cboDestinationDrive.SelectedItem as SourceDrive).Drive;
                DiscImportInfo.sourceDriveName = (cboSourceDrive.SelectedItem as SourceDrive).Drive;
                DiscImportInfo.importAllPictures = isImportAllPictures;
                DiscImportInfo.dontImportTwice = isDontImportTwice;
                DiscImportInfo.importList = importList;
                DiscImportInfo.importTitle = importTitle;
                DiscImportInfo.workName = txtboxWorksName.Text;
                DiscImportInfo.movieDuration = nAllSelectedItemDuration;
                DiscImportInfo.totalImageList = imageItems;
                DiscImportInfo.bdjparser = bdjparser;
                DiscImportInfo.contentList = contentList;
                DiscImportInfo.isBDJDisc = bdType == DiscType.BDJava;
                // When the importer cannot report a video system, it is worked out from the import
                // list. That call also sets isCanOnTheFly by reference. Otherwise on-the-fly
                // output is taken as possible.
                DiscImportInfo.videoSystemMode = discImporter.GetVideoSystem();
                if (DiscImportInfo.videoSystemMode == videoSystem.VideoSystem_Invalid)
                {
                    DiscImportInfo.videoSystemMode = GetVideoSystem(DiscImportInfo.importList, DiscImportInfo.importAllPictures, ref DiscImportInfo.isCanOnTheFly);
                }
                else
                {
                    DiscImportInfo.isCanOnTheFly = true;
                }

                DiscImportInfo.isShowTwoMBMessage = Is2MbFile;
                DiscImportInfo.totalCapality = nTotalSize;
                DiscImportInfo.discType = discType;
                // True only when the format is DVD-VR or DVD-Video, the box is checked, and the
                // board was found free above.
                DiscImportInfo.isUseHardEncode = (((BurnFormat)cboDVDFormat.SelectedIndex == BurnFormat.DVD_VR) || ((BurnFormat)cboDVDFormat.SelectedIndex == BurnFormat.DVD_Video)) && (chkHardEncode.IsChecked == true) && bIsUseTSUBAKI;

                // The template and category fields are chosen by output format.
                switch ((BurnFormat)cboDVDFormat.SelectedIndex)
                {
                    case BurnFormat.DVD_Video:
                        DiscImportInfo.menuTemplateID = DVDVideoThemeID;
                        DiscImportInfo.CategoryID = strDVDCategoryID;
                        break;
                    case BurnFormat.HDMV:
                        DiscImportInfo.menuTemplateID = BDMVThemeID;
                        DiscImportInfo.CategoryID = strBDMVCategoryID;
                        break;
                    case BurnFormat.BD_J:
                        DiscImportInfo.menuTemplateID = BDJThemeID;
                        DiscImportInfo.CategoryID = strBDJCategoryID;
                        break;
                    // DVD_VR and BDAV get no menu template. Their CategoryID is left unset, unlike
                    // the other formats.
                    case BurnFormat.DVD_VR:
                        DiscImportInfo.menuTemplateID = null;
                        break;
                    case BurnFormat.BDAV:
                        DiscImportInfo.menuTemplateID = null;
                        break;
                }

                // Picture size and count are passed on only when all pictures are imported;
                // otherwise both are zero.
                if ((bool)chkImportAllPictures.IsChecked)
                {
                    DiscImportInfo.picCapality = (ulong)TotalSize;
                    int photoCount = 0;

                    discImporter.GetPrepareImportCount(ref photoCount, false);
                    DiscImportInfo.picCount = photoCount;
                }
                else
                {
                    DiscImportInfo.picCapality = 0;
                    DiscImportInfo.picCount = 0;
                }

                // The dialog gets the same importer this window uses. This window is hidden and
                // stops receiving importer, volume and server callbacks while the dialog runs. The
                // power flag is switched off for the same period.
                AutoModelProgressUI dialog = new AutoModelProgressUI();
                dialog.SetImporter(discImporter);
                dialog.SetDiscImportInfo = DiscImportInfo;
                Hide();
                discImporter.SetFlags(ImporterWrapper.powerStatus.POWERSTATUS_SHUTOFF);
                discImporter.DetacheObserver(this);
                virtualWnd.DetachObserver(this);
                AuthoringServerManager.GetAuthoringServerManagerInstance.DetachNotify(this);
                // A true result ends the application. isClosing is set first, so the catch block
                // does not reshow a window that is shutting down.
                if (dialog.ShowDialog() == true)
                {
                    isClosing = true;
                    Activate();
                    SaveLastSetInfo();
                    Application.Current.Shutdown();
                }
                else
                {
                    // This window is registered again as the active handle, and every observer
                    // detached before the dialog is attached again. The disc watcher is started
                    // again too.
                    System.Windows.Interop.WindowInteropHelper wid = new WindowInteropHelper(this);
                    WindowManager.ActiveHandle = wid.Handle;

                    if (DiscHDDType == OnimushaModule.HDD)
                        deviceDetectTimer.Start();

                    discImporter.AttacheObserver(this);

                    AuthoringServerManager.GetAuthoringServerManagerInstance.AttachNotify(this);
                    AuthoringServerManager.GetAuthoringServerManagerInstance.StartDiscWatcher();
                    virtualWnd.AttachObserver(this);
                    // When bReLoadUI is set, the drive list, items and file names are cleared. The
                    // preview and size display go back to their empty state, and the drives are
                    // loaded again.
                    if (bReLoadUI == true)
                    {
                        bReLoadUI = false;
                        sourceDrives.Clear();
                        imageItems.Clear();
                        m_FileNameList.Clear();
                        this.txtDiscType.Text = string.Empty;

                        imgPausedStatus.Visibility = Visibility.Collapsed;
                        imgPlayingStatus.Visibility = Visibility.Collapsed;
                        txtPlayTimeInfo.Visibility = Visibility.Visible;

                        isPlay = false;
                        playStatus = PlayStatus.STOP;
                        seekBarPlay.Value = 0;
                        btnStop.IsEnabled = false;

                        btnPlay.ToolTip = string.Format(stringLoader.GetString(BUTTON_PAUSE_TOOLTIP));

                        borderNoneWindow.Visibility = Visibility.Visible;
                        borderPlayWindow.Visibility = Visibility.Collapsed;
                        txtPlayTimeInfo.Visibility = Visibility.Collapsed;
                        chkImportAllPictures.IsEnabled = false;

                        // All three size figures show zero after the reset.
                        string strCover = DiskInfoGetter.DiskSpaceFormatConvert_Truncate(0);
                        string strCapacity = DiskInfoGetter.DiskSpaceFormatConvert_Truncate(0);
                        string strImport = DiskInfoGetter.DiskSpaceFormatConvert_Truncate(0);

                        txtAllFileSize.Text = string.Format(stringLoader.GetString(ALL_FILE_SIZE),
                                                                strImport, strCapacity, strCover);

                        UpdateSelectItemsInfo();

                        LoadedDrives();

                        // A destination drive change asks the authoring server for its driver list
                        // again. The Ex or Gen call is chosen by BDJAuthoringServer.
                        if (destinationDriveChanged == true)
                        {
                            bDeviceChanged = true;
                            destinationDriveChanged = false;
                            if (BDJAuthoringServer)
                            {
                                AuthoringServerManager.GetAuthoringServerManagerInstance.GetDriverListEx();
                            }
                            else
                            {
                                AuthoringServerManager.GetAuthoringServerManagerInstance.GetDriverListGen();
                            }
                        }
                    }
                    else
                    {
                        // Device names still stored in these fields are passed to the removal and
                        // arrival handlers and then cleared, so each is handled once. The drive
                        // display name comes from the first character of the inserted name.
                        if (deviceDeletedName != null)
                        {
                            cllOccurDeviceDeleted(deviceDeletedName, "");
                            deviceDeletedName = null;
                        }
                        if (deviceInsertName != null)
                        {
                            string driveDisName = string.Empty;
                            discExporter.GetDirveDisplayName((sbyte)deviceInsertName[0], ref driveDisName);
                            cllOccurDeviceArrival(deviceInsertName, driveDisName);
                            deviceInsertName = null;
                        }
                        if (destinationDriveChanged == true)
                        {
                            bDeviceChanged = true;
                            destinationDriveChanged = false;
                            if (BDJAuthoringServer)
                            {
                                AuthoringServerManager.GetAuthoringServerManagerInstance.GetDriverListEx();
                            }
                            else
                            {
                                AuthoringServerManager.GetAuthoringServerManagerInstance.GetDriverListGen();
                            }
                        }
                        // With items present, the preview is restored paused at position 0 of the
                        // current item. The timer restarts, and manual changes are cleared.
                        if (lstImageView.Items.Count > 0)
                        {
                            IsChangedManually = false;
                            aTimer.Start();


                            m_PreviewPos = 0;
                            playDispatcher.SetCurrentFile(m_CurrentPreviewIndex);
                            m_PreviewPos = playDispatcher.Seeking(m_PreviewPos);
                            discImporter.SetPreviewPos(m_PreviewPos);
                            // The volume stays at zero while seeking and pausing. It is set back
                            // to the slider value only when m_Muting is 0.
                            discImporter.SetAudioVolume(0);
                            discImporter.Pause();
                            if (m_Muting == 0)
                            {
                                discImporter.SetAudioVolume((int)sliderVolume.Value);
                            }

                            // Uses the selected list item, so an item must be selected whenever
                            // the list is not empty.
                            strPreviewDuration = (lstImageView.SelectedItem as BDJDataCollection.ImageItem).Duration;
                            // The selected item's Duration is a numeric string. long.Parse throws
                            // if it is not, and the catch then brings this window back itself.
                            m_PreviewDuration = long.Parse(strPreviewDuration);
                            strPreviewDuration = FormatTime(m_PreviewDuration);

                            seekBarPlay.Value = m_PreviewPos;
                            txtPlayTimeInfo.Text = string.Format(strPlayTimeSource, "00:00:00", strPreviewDuration);
                            btnPlay.ToolTip = string.Format(stringLoader.GetString(BUTTON_PAUSE_TOOLTIP));

                            imgPausedStatus.Visibility = Visibility.Collapsed;
                            imgPlayingStatus.Visibility = Visibility.Collapsed;
                            txtPlayTimeInfo.Visibility = Visibility.Visible;
                            playStatus = PlayStatus.PAUSE;
                        }

                    }
                    // Power management returns to auto power off, and the window is shown modally
                    // again. This call blocks until the window closes.
                    discImporter.SetFlags(ImporterWrapper.powerStatus.POWERSTATUS_AUTOPOWEROFF);
                    ShowDialog();

                }
            }
            catch
            {
                // A failure after Hide() would leave this window hidden with power management
                // off, so it is brought back the way the end of the else branch does.
                if (!IsVisible && !isClosing)
                {
                    discImporter.SetFlags(ImporterWrapper.powerStatus.POWERSTATUS_AUTOPOWEROFF);
                    ShowDialog();
                }
            }
        }
        /// <summary>
        /// Reverses the timer stops made at the start of the import handler. The preview timer runs
        /// only when the list has items, and the device timer only for HDD sources.
        /// </summary>
        private void RestartPreviewTimers()
        {
            if (lstImageView.Items.Count > 0)
                aTimer.Start();
            if (DiscHDDType == OnimushaModule.HDD)
                deviceDetectTimer.Start();
        }

        /// <summary>
        /// The registry value is parsed as an integer. 0 means NTSC, any other number means not
        /// NTSC, and a missing or empty value also gives false. A value that is not a number makes
        /// int.Parse throw to the caller.
        /// </summary>
        private bool IsOutputVideoModeNTSC()
        {
            bool bIsOutputModeNTSC = false;
            string value = Regedit.ReadCurrentUser(REGEDIT_PATH, RegeditItemsSysCom.OutputTranscodeMode.ToString());

            if ((value != "") && (!string.IsNullOrEmpty(value)))
            {
                int outputMode = int.Parse(value);

                if (outputMode == 0)
                {
                    bIsOutputModeNTSC = true;
                }
                else
                {
                    bIsOutputModeNTSC = false;
                }
            }

            return bIsOutputModeNTSC;
        }

        /// <summary>
        /// Adds ESTIMATE_FACTOR times the duration for each qualifying file, truncating each
        /// product to long. With factor F and two qualifying files of durations 100 and 200, the
        /// result is (long)(F*100) + (long)(F*200). It returns 0 when the box is unchecked or no
        /// file qualifies.
        /// </summary>
        private long EstimateTSUBAKIDecodeTime(ArrayList videoList)
        {
            long TotalDecodeTime = 0;
            bool isHardEncode = (chkHardEncode.IsChecked == true);
            for (int i = 0; i < videoList.Count; i++)
            {
                ImporterWrapper.hddVideoContentInfo file = (ImporterWrapper.hddVideoContentInfo)videoList[i];

                if (isHardEncode && CanFileConvertingUseTSUBAKI(file))
                {
                    TotalDecodeTime += (long)(ESTIMATE_FACTOR * file.duration);
                }
            }

            return TotalDecodeTime;
        }

        /// <summary>
        /// A file qualifies only when all of these hold: the output is DVD-VR or DVD-Video, the
        /// disc type is one of the four listed, and the file's video system matches the output mode
        /// (NTSC when the registry mode is 0, PAL otherwise). The file must also be AVCHD with a
        /// width equal to one of the two constants.
        /// </summary>
        private bool CanFileConvertingUseTSUBAKI(ImporterWrapper.hddVideoContentInfo videoInfo)
        {
            BurnFormat bOutputDiscType = (OnimushaUICommon.BurnFormat)cboDVDFormat.SelectedIndex;

            if (bOutputDiscType != BurnFormat.DVD_VR && bOutputDiscType != BurnFormat.DVD_Video)
            {
                return false;
            }

            // IsOutputVideoModeNTSC may be called twice here, so the registry can be read up to
            // twice for each file.
            if ((discType != dvdDiscType.DVD_BDROM &&
                discType != dvdDiscType.DVDRAM &&
                discType != dvdDiscType.DVD_WHOLECD &&
                discType != dvdDiscType.DVD_BDMV) ||
                ((IsOutputVideoModeNTSC() && videoInfo.videoFormat != videoSystem.VideoSystem_NTSC) ||
                (!IsOutputVideoModeNTSC() && videoInfo.videoFormat != videoSystem.VideoSystem_PAL)))
            {
                return false;
            }

            if (videoInfo.isAVCHD)
            {
                // HD Video
                if (videoInfo.width == HIGH_WIGH_1920 ||
                    videoInfo.width == HIGH_WIDTH_1440)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true at once when DiscDetailSettingGenerator says the application can be
        /// invoked. Otherwise it returns true only if the path from the server manager is non-empty
        /// and names an existing file. Any exception yields false.
        /// </summary>
        private bool CheckAuthoringServerExist()
        {
            bool isAuthoringServerExist = false;

            try
            {
                if (DiscDetailSettingGenerator.IsCanInvokeApplication())
                {
                    return true;
                }

                string filePath = string.Empty;
                AuthoringServerManager readPath = AuthoringServerManager.GetAuthoringServerManagerInstance;

                readPath.GetClickToDvdPath(ref filePath);
                if (!String.IsNullOrEmpty(filePath))
                {
                    System.IO.FileInfo fileCheck = new System.IO.FileInfo(filePath);
                    if (fileCheck.Exists)
                    {
                        isAuthoringServerExist = true;
                    }
                }
            }
            catch
            {
            }


            return isAuthoringServerExist;
        }

        /// <summary>
        /// Toggles between pause and play on the importer. Exceptions are swallowed, so a failure
        /// leaves the controls in whatever state they had reached.
        /// </summary>
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                seekBarPlay.IsEnabled = true;
                btnStop.IsEnabled = true;
                
                // Pausing hands power control back to auto power off. aTimer keeps running while
                // paused.
                if (isPlay)
                {
                    discImporter.Pause();
                    discImporter.SetFlags(ImporterWrapper.powerStatus.POWERSTATUS_AUTOPOWEROFF);
                    btnPlay.ToolTip = string.Format(stringLoader.GetString(BUTTON_PAUSE_TOOLTIP));
                    imgPausedStatus.Visibility = Visibility.Visible;
                    imgPlayingStatus.Visibility = Visibility.Collapsed;
                    txtPlayTimeInfo.Visibility = Visibility.Visible;
                    isPlay = false;
                    aTimer.Start();
                    playStatus = PlayStatus.PAUSE;
                }
                else
                {
                    // After the last file has played to its end, playback restarts from the first
                    // item. With a single item, SelectedIndex 0 is already selected and would
                    // raise no SelectionChanged, so the handler is called directly to reload it.
                    if (m_IsLastFileTail)
                    {
                        m_IsLastFileTail = false;

                        if (1 == lstImageView.Items.Count)
                        {
                            lstImageView.SelectedIndex = 0;
                            lstImageView_SelectionChanged(null, null);
                        }
                        else
                        {
                            lstImageView.SelectedIndex = 0;
                        }
                    }

                    // When Play fails, a warning is shown. On the last item, play stays paused. On
                    // any other item, status becomes PLAY and PlayNext moves on.
                    if (!discImporter.Play())
                    {
                        OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CANNOT_PLAY_DEVICE,
                                        MessageBoxManager.MES_OMK_TITLE,
                                        MessageBoxButton.OK, MessageBoxImage.Warning);

                        if (m_CurrentPreviewIndex == (m_TotalItemsSum - 1))
                        {
                            playStatus = PlayStatus.PAUSE;
                        }
                        else
                        {
                            playStatus = PlayStatus.PLAY;
                            PlayNext();
                        }

                        return;
                    }

                    if (m_Muting == 0)
                    {
                        discImporter.SetAudioVolume((int)this.sliderVolume.Value);
                    }
                    else
                    {
                        discImporter.SetAudioVolume(0);
                    }
                    // While playing, the power flag is set to reset its timer instead of auto
                    // power off.
                    discImporter.SetFlags(ImporterWrapper.powerStatus.POWERSTATUS_RESETTIMER);
                    aTimer.Start();
                    btnPlay.ToolTip = string.Format(stringLoader.GetString(BUTTON_PLAY_TOOLTIP));
                    imgPausedStatus.Visibility = Visibility.Collapsed;
                    imgPlayingStatus.Visibility = Visibility.Visible;
                    txtPlayTimeInfo.Visibility = Visibility.Visible;
                    isPlay = true;
                    playStatus = PlayStatus.PLAY;
                }
            }
            catch
            {
            }
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            PreviewStop();
        }

        /// <summary>
        /// Rewinds the preview to the start and leaves it paused with status STOP. The position
        /// comes from playDispatcher.Seeking, whose return value is the one sent to the importer
        /// and shown on the seek bar. Exceptions are swallowed.
        /// </summary>
        private void PreviewStop()
        {
            try
            {
                m_IsLastFileTail = false;

                m_PreviewPos = 0;

                discImporter.Stop();
                discImporter.SetFlags(ImporterWrapper.powerStatus.POWERSTATUS_AUTOPOWEROFF);
                m_PreviewPos = playDispatcher.Seeking(m_PreviewPos);
                discImporter.SetPreviewPos(m_PreviewPos);
                discImporter.SetAudioVolume(0);
                discImporter.Pause();
                if (m_Muting == 0)
                {
                    discImporter.SetAudioVolume((int)this.sliderVolume.Value);
                }

                imgPausedStatus.Visibility = Visibility.Collapsed;
                imgPlayingStatus.Visibility = Visibility.Collapsed;
                txtPlayTimeInfo.Visibility = Visibility.Visible;
                isPlay = false;
                playStatus = PlayStatus.STOP;
                // The bar is cleared first and then set to the position Seeking returned for 0.
                seekBarPlay.Value = 0;
                btnStop.IsEnabled = false;

                seekBarPlay.Value = m_PreviewPos;
                txtPlayTimeInfo.Text = string.Format(strPlayTimeSource, "00:00:00", strPreviewDuration);
                btnPlay.ToolTip = string.Format(stringLoader.GetString(BUTTON_PAUSE_TOOLTIP));
            }
            catch
            {
            }
        }
    }
}
