/*
 * Runs the preview player and title list of a window that copies titles from a source disc or
 * drive. The Previous, Next, seek-bar, volume and list-selection handlers move between titles and
 * drive discImporter's play, pause, position, volume and power flags according to playStatus.
 * Importer events arrive through Update and are passed to the window's dispatcher, where they add
 * list rows, attach thumbnails, finish the list and react to power events. Finishing the list sets
 * isGetListComplete, rebuilds the totals and size estimates in UpdateSelectItemsInfo, and selects
 * the first row. The handlers share m_CurrentPreviewIndex, m_TotalItemsSum, m_PreviewPos, m_Muting
 * and isAutomaticLast. Closing saves the mute and volume settings, starts the entrance program and
 * shuts the application down.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

using BDJDataCollection;
using ImporterWrapper;
using OnimushaUICommon;

namespace AutoMode
{
    /// <summary>
    /// importer settings ui for autorun ap
    /// </summary>
    public partial class DiscToDiscUI : Window, DiscEventObserverRef, IDeviceObserverRef, ExporterWrapper.IVolumeCallback, IManagerCallback
    {
        #region ui event
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any explicit navigation clears the end-of-last-title marker that PlayNext sets.
                m_IsLastFileTail = false;

                // On the first title there is no earlier one, so Previous rewinds it. The start
                // position is whatever playDispatcher.Seeking returns for 0, and that value goes
                // to both the importer and the slider.
                if (m_CurrentPreviewIndex == 0)
                {
                    //change position
                    m_PreviewPos = 0;
                    m_PreviewPos = playDispatcher.Seeking(m_PreviewPos);

                    discImporter.SetPreviewPos(m_PreviewPos);

                    //change slider position
                    seekBarPlay.Value = m_PreviewPos;

                    //change play time text
                    txtPlayTimeInfo.Text = string.Format(strPlayTimeSource, "00:00:00", strPreviewDuration);

                    //change button status
                    switch (playStatus)
                    {
                        // While playing, the rewound title restarts at the slider volume, or
                        // silently when muted. If Play fails, the user is warned and PlayNext is
                        // asked to move on with playStatus kept at PLAY.
                        case PlayStatus.PLAY://when playing previous time give to 0

                            if (m_Muting == 1)
                            {
                                discImporter.SetAudioVolume(0);
                            }
                            else
                            {
                                discImporter.SetAudioVolume((int)sliderVolume.Value);
                            }

                            if (!discImporter.Play())
                            {
                                OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CANNOT_PLAY_DEVICE, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);

                                playStatus = PlayStatus.PLAY;
                                PlayNext();
                            }
                            // POWER_KEEP is set while a title is playing or paused; the STOP
                            // branch sets POWER_CONTINUE instead.
                            discImporter.SetFlags(ImporterWrapper.powerStatus.POWER_KEEP);
                            break;

                        // Pause and stop both leave the importer paused at the new position. The
                        // volume is dropped to 0 around Pause and restored afterwards only when
                        // m_Muting is 0, so a muted player stays at 0.
                        case PlayStatus.PAUSE:
                            discImporter.SetAudioVolume(0);
                            discImporter.Pause();

                            if (m_Muting == 0)
                            {
                                discImporter.SetAudioVolume((int)sliderVolume.Value);
                            }

                            discImporter.SetFlags(ImporterWrapper.powerStatus.POWER_KEEP);
                            break;

                        case PlayStatus.STOP:
                            discImporter.SetAudioVolume(0);
                            discImporter.Pause();

                            if (m_Muting == 0)
                            {
                                discImporter.SetAudioVolume((int)sliderVolume.Value);
                            }

                            btnStop.IsEnabled = false;
                            discImporter.SetFlags(ImporterWrapper.powerStatus.POWER_CONTINUE);
                            break;
                    }

                    // Returns before the status-image switch below, so on the first title the play
                    // and pause images are not refreshed by this handler.
                    return;
                }
                else
                {
                    //when playing when current position is not 0
                    m_PreviewPos = discImporter.GetPreviewPos();

                    // Past the first second the current title is rewound instead of going back a
                    // title. Example: at 2500 the title restarts at the Seeking result for 0; at
                    // 800 the previous row is selected instead.
                    if (m_PreviewPos > 1000)
                    {
                        m_PreviewPos = 0;
                        m_PreviewPos = playDispatcher.Seeking(m_PreviewPos);

                        discImporter.SetPreviewPos(m_PreviewPos);

                        //change button status
                        switch (playStatus)
                        {
                            // Same per-state handling as on the first title, except that the
                            // slider and time text are reset inside each branch.
                            case PlayStatus.PLAY://when playing previous time give to 0
                                if (m_Muting == 1)
                                {
                                    discImporter.SetAudioVolume(0);
                                }
                                else
                                {
                                    discImporter.SetAudioVolume((int)sliderVolume.Value);
                                }

                                discImporter.Play();

                                //change slider position
                                seekBarPlay.Value = m_PreviewPos;

                                //change play time text
                                txtPlayTimeInfo.Text = string.Format(strPlayTimeSource, "00:00:00", strPreviewDuration); ;

                                discImporter.SetFlags(ImporterWrapper.powerStatus.POWER_KEEP);
                                break;

                            case PlayStatus.PAUSE:
                                discImporter.SetAudioVolume(0);
                                discImporter.Pause();

                                if (m_Muting == 0)
                                {
                                    discImporter.SetAudioVolume((int)sliderVolume.Value);
                                }

                                //change slider position
                                seekBarPlay.Value = m_PreviewPos;

                                //change play time text
                                txtPlayTimeInfo.Text = string.Format(strPlayTimeSource, "00:00:00", strPreviewDuration);

                                discImporter.SetFlags(ImporterWrapper.powerStatus.POWER_KEEP);
                                break;

                            case PlayStatus.STOP:
                                discImporter.SetAudioVolume(0);
                                discImporter.Pause();

                                if (m_Muting == 0)
                                {
                                    discImporter.SetAudioVolume((int)sliderVolume.Value);
                                }

                                //change slider position
                                seekBarPlay.Value = m_PreviewPos;

                                //change play time text
                                txtPlayTimeInfo.Text = string.Format(strPlayTimeSource, "00:00:00", strPreviewDuration);

                                btnStop.IsEnabled = false;
                                discImporter.SetFlags(ImporterWrapper.powerStatus.POWER_CONTINUE);
                                break;
                        }

                    }
                    else
                    {
                        //within the first second, play previous media file
                        lstImageView.SelectedIndex = m_CurrentPreviewIndex - 1;
                    }
                }

                // Refreshes the status images for playStatus: playing shows the playing image,
                // paused shows the paused image, stopped shows neither, and the time text stays
                // visible in all three.
                switch (playStatus)
                {
                    case PlayStatus.PLAY:
                        imgPausedStatus.Visibility = Visibility.Collapsed;
                        imgPlayingStatus.Visibility = Visibility.Visible;
                        txtPlayTimeInfo.Visibility = Visibility.Visible;
                        break;

                    case PlayStatus.PAUSE:
                        imgPausedStatus.Visibility = Visibility.Visible;
                        imgPlayingStatus.Visibility = Visibility.Collapsed;
                        txtPlayTimeInfo.Visibility = Visibility.Visible;
                        break;

                    case PlayStatus.STOP:
                        imgPausedStatus.Visibility = Visibility.Collapsed;
                        imgPlayingStatus.Visibility = Visibility.Collapsed;
                        txtPlayTimeInfo.Visibility = Visibility.Visible;
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// next button event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Clearing isAutomaticLast marks this as a user request. On the last title, PlayNext
            // then only sets the flag and returns without touching playback.
            isAutomaticLast = false;
            PlayNext();
        }

        /// <summary>
        /// Selects the row after m_CurrentPreviewIndex or, on the last title, handles the end of
        /// the list. Returns false only when an exception is caught.
        /// </summary>
        private bool PlayNext()
        {
            try
            {
                // Last title: if isAutomaticLast is false, the call only sets it to true and
                // returns. A later call, with the flag now set, reaches the end-of-list handling
                // below.
                if (m_CurrentPreviewIndex == m_TotalItemsSum - 1)
                {
                    if (isAutomaticLast == false)
                    {
                        isAutomaticLast = true;
                        return true;
                    }
                    
                    aTimer.Start();
                    switch (playStatus)
                    {
                        // When this is reached, isAutomaticLast is true. A playing last title is
                        // therefore paused, playStatus becomes PAUSE, and m_IsLastFileTail records
                        // that the player rests at the end of the list until the next navigation
                        // clears it.
                        case PlayStatus.PLAY:
                            discImporter.SetAudioVolume(0);
                            discImporter.Pause();

                            if (m_Muting == 0)
                            {
                                discImporter.SetAudioVolume((int)sliderVolume.Value);
                            }

                            if (isAutomaticLast)
                            {
                                playStatus = PlayStatus.PAUSE;
                                m_IsLastFileTail = true;
                            }
                            else
                            {
                                playStatus = PlayStatus.PLAY;
                                isAutomaticLast = true;
                                isPlay = true;

                                if (!discImporter.Play())
                                {
                                    OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CANNOT_PLAY_DEVICE, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                                    playStatus = PlayStatus.PLAY;
                                    PlayNext();
                                }
                            }
                            
                            discImporter.SetFlags(ImporterWrapper.powerStatus.POWER_KEEP);
                            break;

                        // Already paused on the last title: the importer is paused again with the
                        // same mute-preserving volume steps, and the slider and time text are
                        // redrawn.
                        case PlayStatus.PAUSE:
                            discImporter.SetAudioVolume(0);
                            discImporter.Pause();

                            if (m_Muting == 0)
                            {
                                discImporter.SetAudioVolume((int)sliderVolume.Value);
                            }

                            seekBarPlay.Value = m_PreviewPos;

                            txtPlayTimeInfo.Text = string.Format(strPlayTimeSource, "00:00:00", strPreviewDuration);
                            discImporter.SetFlags(ImporterWrapper.powerStatus.POWER_KEEP);
                            break;

                        case PlayStatus.STOP:
                            discImporter.SetAudioVolume(0);
                            discImporter.Pause();

                            if (m_Muting == 0)
                            {
                                discImporter.SetAudioVolume((int)sliderVolume.Value);
                            }

                            btnStop.IsEnabled = false;
                            discImporter.SetFlags(ImporterWrapper.powerStatus.POWER_CONTINUE);
                            break;
                    }
                }
                else
                {
                    // Not the last title: only the selection changes here, and loading the new
                    // title is left to the list's selection handling.
                    lstImageView.SelectedIndex = m_CurrentPreviewIndex + 1;
                }

                // Tooltip and isPlay follow playStatus. PLAY keeps BUTTON_PLAY_TOOLTIP; PAUSE and
                // STOP clear isPlay and show BUTTON_PAUSE_TOOLTIP, the same pairing that
                // lstImageView_SelectionChanged uses.
                switch (playStatus)
                {
                    case PlayStatus.PLAY:
                        imgPausedStatus.Visibility = Visibility.Collapsed;
                        imgPlayingStatus.Visibility = Visibility.Visible;
                        txtPlayTimeInfo.Visibility = Visibility.Visible;
                        btnPlay.ToolTip = string.Format(stringLoader.GetString(BUTTON_PLAY_TOOLTIP));
                        break;

                    case PlayStatus.PAUSE:
                        isPlay = false;
                        imgPausedStatus.Visibility = Visibility.Visible;
                        imgPlayingStatus.Visibility = Visibility.Collapsed;
                        txtPlayTimeInfo.Visibility = Visibility.Visible;
                        btnPlay.ToolTip = string.Format(stringLoader.GetString(BUTTON_PAUSE_TOOLTIP));
                        break;

                    case PlayStatus.STOP:
                        isPlay = false;
                        imgPausedStatus.Visibility = Visibility.Collapsed;
                        imgPlayingStatus.Visibility = Visibility.Collapsed;
                        txtPlayTimeInfo.Visibility = Visibility.Visible;
                        btnPlay.ToolTip = string.Format(stringLoader.GetString(BUTTON_PAUSE_TOOLTIP));
                        break;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// import all pictures checkbox click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkImportAllPictures_Click(object sender, RoutedEventArgs e)
        {
            // m_IsImportAllPictures mirrors the box as 1 or 0 for SaveLastSetInfo.
            // UpdateSelectItemsInfo reads the checkbox itself, which decides whether picture sizes
            // count and whether import can start with no title checked.
            if (chkImportAllPictures.IsChecked.Value)
            {
                m_IsImportAllPictures = 1;
            }
            else
            {
                m_IsImportAllPictures = 0;
            }

            UpdateSelectItemsInfo();
        }

        /// <summary>
        /// don't import twice checkbox click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkDontImportTwice_Click(object sender, RoutedEventArgs e)
        {
            // Only refreshes the totals and the import button state.
            UpdateSelectItemsInfo();
        }

        /// <summary>
        /// volume slider event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sliderVolume_ValueChange(object sender, RoutedEventArgs e)
        {
            try
            {
                // While isInitSlider is true, value changes are ignored. Nothing is sent to the
                // host or the importer, and m_Volume keeps its value.
                if (isInitSlider)
                {
                    return;
                }

                // The cast truncates; for example, 37.8 becomes 37.
                int nVolume = (int)sliderVolume.Value;

                //cancel Muting
                if (m_Muting != 0)
                {
                    // Moving the slider always ends muting. The flag, icons and tooltip switch to
                    // unmuted, and the host's mute is cleared when the host is initialised.
                    m_Muting = 0;
                    imageMuting.Visibility = Visibility.Hidden;
                    imageSpeaker.Visibility = Visibility.Visible;

                    btnTrumpet.ToolTip = string.Format(stringLoader.GetString(BUTTON_MUTING_TOOLTIP));

                    if (isInitHost)
                    {
                        host.pVolumeControl.SetMute(false);
                    }
                }

                //audio driver set volume
                if (isInitHost)
                {
                    // The host volume and the importer's preview volume get the same value.
                    // m_Volume keeps it so that OnClosing and SaveLastSetInfo can save it.
                    host.pVolumeControl.SetVolume(nVolume);
                }

                discImporter.SetAudioVolume(nVolume);

                m_Volume = nVolume;
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// The setter replaces the list reference that LoadImageInfo adds rows to,
        /// UpdateSelectItemsInfo totals and CallUpdateVideoImage indexes.
        /// </summary>
        public ImageList ImageItems
        {
            set
            {
                imageItems = value;
            }

            get
            {
                return imageItems;
            }
        }

        /// <summary>
        /// select list item event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void lstImageView_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                m_IsLastFileTail = false;


                // Before the list is complete, any selection is undone. Setting -1 changes the
                // selection again, and that nested call also ends here.
                if (!isGetListComplete)
                {
                    lstImageView.SelectedIndex = -1;
                    return;
                }
                if (imageItems.Count < 1)
                {
                    return;
                }
                aTimer.Start();
                // CurrentIndex is the row's position in m_FileNameList, set when LoadImageInfo
                // created the row.
                m_CurrentPreviewIndex = (lstImageView.SelectedItem as ImageItem).CurrentIndex;
                strPreviewDuration = (lstImageView.SelectedItem as ImageItem).Duration;
                // The duration string is parsed as a whole number and becomes the slider's
                // maximum. A non-numeric string, or no selected row, throws, and the catch leaves
                // the previous slider and text as they were. Rows from LoadImageInfo start with
                // "0", which gives a maximum of 0.
                m_PreviewDuration = long.Parse(strPreviewDuration);
                strPreviewDuration = FormatTime(m_PreviewDuration);

                string strTimeInit = "00:00:00";

                //set slider maximum
                seekBarPlay.Maximum = m_PreviewDuration;

                //set slider minimum
                seekBarPlay.Minimum = 0;

                //set slider small change
                seekBarPlay.SmallChange = 1000;

                // The preview always starts from 0 on a new selection, and
                // playDispatcher.SelectbyIndex is told of the change before the slider is reset.
                m_PreviewPos = 0;
                playDispatcher.SelectbyIndex();
                //update silder position
                seekBarPlay.Value = m_PreviewPos;

                //update play time text
                txtPlayTimeInfo.Text = string.Format(strPlayTimeSource, strTimeInit, strPreviewDuration);

                if (isPlay)
                {
                    btnPlay.ToolTip = string.Format(stringLoader.GetString(BUTTON_PLAY_TOOLTIP));
                }
                else
                {
                    btnPlay.ToolTip = string.Format(stringLoader.GetString(BUTTON_PAUSE_TOOLTIP));
                }

                //update button status
                switch (playStatus)
                {

                    // PLAY continues into the new title from position 0. If Play fails, the
                    // warning is shown and PlayNext runs. Before that, playStatus is set to PAUSE
                    // on the last title and to PLAY on the others, which selects which branch
                    // PlayNext takes there.
                    case PlayStatus.PLAY:
                        discImporter.SetPreviewPos(m_PreviewPos);

                        if (m_Muting == 1)
                        {
                            discImporter.SetAudioVolume(0);
                        }
                        else
                        {
                            discImporter.SetAudioVolume((int)sliderVolume.Value);
                        }
                        seekBarPlay.IsEnabled = true;
                        imgPausedStatus.Visibility = Visibility.Collapsed;
                        imgPlayingStatus.Visibility = Visibility.Visible;
                        txtPlayTimeInfo.Visibility = Visibility.Visible;

                        if (!discImporter.Play())
                        {
                            OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CANNOT_PLAY_DEVICE, MessageBoxManager.MES_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);

                            if (m_CurrentPreviewIndex == m_TotalItemsSum - 1)
                            {
                                playStatus = PlayStatus.PAUSE;
                                PlayNext();
                            }
                            else
                            {
                                playStatus = PlayStatus.PLAY;
                                PlayNext();
                            }
                        }

                        break;

                    // PAUSE and STOP load the title without playing it: stop, rewind to 0, then
                    // pause with the mute-preserving volume steps. STOP leaves the seek bar's
                    // enabled state as it was and keeps the Stop button disabled.
                    case PlayStatus.PAUSE:
                        discImporter.Stop();
                        discImporter.SetPreviewPos(0);
                        discImporter.SetAudioVolume(0);
                        discImporter.Pause();

                        if (m_Muting == 0)
                        {
                            discImporter.SetAudioVolume((int)sliderVolume.Value);
                        }

                        seekBarPlay.IsEnabled = true;
                        imgPausedStatus.Visibility = Visibility.Visible;
                        imgPlayingStatus.Visibility = Visibility.Collapsed;
                        txtPlayTimeInfo.Visibility = Visibility.Visible;
                        break;

                    case PlayStatus.STOP:
                        discImporter.Stop();
                        discImporter.SetPreviewPos(0);
                        discImporter.SetAudioVolume(0);
                        discImporter.Pause();

                        if (m_Muting == 0)
                        {
                            discImporter.SetAudioVolume((int)sliderVolume.Value);
                        }

                        imgPausedStatus.Visibility = Visibility.Collapsed;
                        imgPlayingStatus.Visibility = Visibility.Collapsed;
                        txtPlayTimeInfo.Visibility = Visibility.Visible;
                        btnStop.IsEnabled = false;
                        break;
                }


            }
            catch
            {
            }
        }

        /// <summary>
        /// slider position changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void seekBarPlay_ValueChanged(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Handles the end of a drag or click on the seek bar. The importer is paused, the new
        /// position is taken from the slider and passed through playDispatcher.Seeking, and
        /// playStatus decides whether playback resumes. IsChangedManually stays true from
        /// mouse-down until the end of this handler.
        /// </summary>
        private void seekBarPlay_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IsChangedManually = true;

                discImporter.Pause();
                //record pos
                m_PreviewPos = (long)seekBarPlay.Value;


                //change play time text
                string strPlayTime = FormatTime(m_PreviewPos);

                // seekPos is the position the importer actually receives; the time text below
                // shows the slider position m_PreviewPos instead.
                long seekPos = playDispatcher.Seeking(m_PreviewPos);

                switch (playStatus)
                {
                    case PlayStatus.PLAY:
                        discImporter.SetPreviewPos(seekPos);

                        if (m_Muting == 1)
                        {
                            discImporter.SetAudioVolume(0);
                        }
                        else
                        {
                            discImporter.SetAudioVolume((int)sliderVolume.Value);
                        }

                        // On the last title, playback resumes only before its end. Example: with a
                        // duration of 60000, a Seeking result of 60000 leaves the player paused,
                        // while 59000 plays.
                        if (m_CurrentPreviewIndex == m_TotalItemsSum - 1)//last item
                        {
                            if (seekPos < m_PreviewDuration)
                            {
                                discImporter.Play();
                            }
                        }
                        else
                        {
                            discImporter.Play();
                        }
                        break;

                    // Paused or stopped: the position moves but the player stays paused. Only
                    // these two branches update the time text; while playing, it is not updated by
                    // this handler.
                    case PlayStatus.PAUSE:
                        discImporter.SetPreviewPos(seekPos);
                        discImporter.SetAudioVolume(0);
                        discImporter.Pause();

                        if (m_Muting == 0)
                        {
                            discImporter.SetAudioVolume((int)sliderVolume.Value);
                        }
                        txtPlayTimeInfo.Text = string.Format(strPlayTimeSource, strPlayTime, strPreviewDuration);
                        break;

                    case PlayStatus.STOP:
                        discImporter.SetPreviewPos(seekPos);
                        discImporter.SetAudioVolume(0);
                        discImporter.Pause();

                        if (m_Muting == 0)
                        {
                            discImporter.SetAudioVolume((int)sliderVolume.Value);
                        }

                        txtPlayTimeInfo.Text = string.Format(strPlayTimeSource, strPlayTime, strPreviewDuration);
                        break;
                }

                IsChangedManually = false;
                m_IsLastFileTail = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Marks the start of a manual seek; seekBarPlay_PreviewMouseUp clears the flag again.
        /// </summary>
        private void seekBarPlay_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            IsChangedManually = true;
        }
        #region GridViewColumnHeaderClickedHandler
        /// <summary>
        /// Sorts the list by the clicked header's Tag. Clicking the same header again flips the
        /// direction, and a different header starts ascending; for example, Title, Title, Size
        /// gives ascending, descending, ascending.
        /// </summary>
        private void GridViewColumnHeaderClickedHandler(object sender,
                                                        RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked =
                  e.OriginalSource as GridViewColumnHeader;
            if (headerClicked != null)
            {
                // The arrow is removed from the previous header first, so only one header shows an
                // arrow.
                if (_lastHeaderClicked != null)
                {
                    _lastHeaderClicked.ContentTemplate = null;
                }

                ListSortDirection direction;
                if (headerClicked != _lastHeaderClicked)
                {
                    direction = ListSortDirection.Ascending;
                }
                else
                {
                    if (_lastDirection == ListSortDirection.Ascending)
                    {
                        direction = ListSortDirection.Descending;
                    }
                    else
                    {
                        direction = ListSortDirection.Ascending;
                    }
                }

                // A header with no column, such as GridView's padding header, is ignored. By this
                // point the old arrow has been cleared, and no new state is recorded.
                if (headerClicked.Column == null)
                {
                    return;
                }
                string header = headerClicked.Tag.ToString();
                if (direction == ListSortDirection.Ascending)
                {
                    headerClicked.ContentTemplate =
                       this.Resources["HeaderTemplateArrowUp"] as DataTemplate;
                }
                else
                {
                    headerClicked.ContentTemplate =
                        this.Resources["HeaderTemplateArrowDown"] as DataTemplate;
                }

                _lastHeaderClicked = headerClicked;
                _lastDirection = direction;
                // The header's Tag names the title property the rows are sorted by.
                Sort(header, direction);
            }
            // Runs even when the click did not come from a column header.
            lstImageView.UpdateLayout();
        }

        /// <summary>
        /// Replaces any previous sort with a single key on the default view of ItemsSource, the
        /// view lstImageView shows, then refreshes it.
        /// </summary>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            ICollectionView dataView =
              CollectionViewSource.GetDefaultView(lstImageView.ItemsSource);

            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd);
            dataView.Refresh();
        }
        #endregion

        private void DiscToDiscUI_Unloaded(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// cancel button closing event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // When isClosing is true, nothing below runs: no settings are written and the
                // close goes ahead.
                if (isClosing)
                {
                    return;
                }

                // Only mute and volume are written here; the drive, picture and encoder settings
                // are written by SaveLastSetInfo.
                RegisterEditor.Write(OnimushaType.IMPORTER, OnimushaModule.Common,
                DiskRegisterItem.Muting.ToString(), m_Muting);

                RegisterEditor.Write(OnimushaType.IMPORTER, OnimushaModule.Common,
                    DiskRegisterItem.Volume.ToString(), m_Volume);

                // isCancelClicked is set before the wait, so it is already true while a running
                // scan finishes.
                isCancelClicked = true;

                // Waits for a running drive scan to finish; the handle is signalled whenever no
                // scan runs.
                cloingEventWaitHandle.WaitOne();

                #region revoke reg
                ExporterWrapper.CIDiscExporterWrapper.RevokeCancelAutoPlay();
                #endregion
         
                // If the authoring server failed to start, it is destroyed and the entrance
                // program is relaunched before any observer is detached, and the method returns
                // early.
                if (bAuthoringServerInitialFailed)
                {
                    AuthoringServerManager.GetAuthoringServerManagerInstance.Destroy();
                    System.Diagnostics.Process.Start(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + VCAutoModeEntrance, AUTOMODE_EXIT_SEMAPHORE);
                    System.Windows.Application.Current.Shutdown();
                    return;
                }

                // The importer observer is detached only when bInitDialogCompleted is true.
                if (bInitDialogCompleted)
                {
                    discImporter.DetacheObserver(this);
                }
                // The server is destroyed first, then this window is detached from virtualWnd and
                // from the server's notifications.
                AuthoringServerManager.GetAuthoringServerManagerInstance.Destroy();
                virtualWnd.DetachObserver(this);
                AuthoringServerManager.GetAuthoringServerManagerInstance.DetachNotify(this);

                // The entrance program is started with AUTOMODE_EXIT_SEMAPHORE as its argument,
                // and Shutdown then ends this application.
                System.Diagnostics.Process.Start(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + VCAutoModeEntrance, AUTOMODE_EXIT_SEMAPHORE);
                System.Windows.Application.Current.Shutdown();
            }
            catch
            {
            }
        }

        /// <summary>
        /// save last set info
        /// </summary>
        private void SaveLastSetInfo()
        {
            try
            {

                // The combo box item order must match the BurnFormat values, because the selected
                // index is cast straight to the enum.
                BurnFormat index = (BurnFormat)cboDVDFormat.SelectedIndex;
                m_IsImportAllPictures = chkImportAllPictures.IsChecked.Value ? 1 : 0;
                // Hardware encoding is stored as enabled only for the DVD formats, where the box
                // is shown, and is forced to 0 for all other formats.
                switch (index)
                {
                    case BurnFormat.DVD_Video:
                    case BurnFormat.DVD_VR:
                        m_IsUseHardEncode = chkHardEncode.IsChecked.Value ? 1 : 0;
                        break;

                    default:
                        m_IsUseHardEncode = 0;
                        break;
                }

                // With no drive selected, this line throws and the catch skips every write below.
                strSourceDrive = ((cboSourceDrive.SelectedItem as SourceDrive).Drive);
                m_Volume = (int)sliderVolume.Value;

                // Stored under the module this window was opened for (HDD or Disc), the one
                // InitPrivateVariable reads them back from.
                if (DiscHDDType == OnimushaModule.HDD)
                {
                    RegisterEditor.Write(OnimushaType.IMPORTER, OnimushaModule.HDD,
                        DiskRegisterItem.ATSourceDrive.ToString(), strSourceDrive);
                    RegisterEditor.Write(OnimushaType.IMPORTER, OnimushaModule.HDD,
                        DiskRegisterItem.ATImportAllPictures.ToString(), m_IsImportAllPictures);
                    // Mute, volume and hardware encoding go to the Common module in both branches.
                    // A module other than HDD or Disc writes nothing.
                    RegisterEditor.Write(OnimushaType.IMPORTER, OnimushaModule.Common,
                        DiskRegisterItem.Muting.ToString(), m_Muting);
                    RegisterEditor.Write(OnimushaType.IMPORTER, OnimushaModule.Common,
                        DiskRegisterItem.Volume.ToString(), m_Volume);
                    RegisterEditor.Write(OnimushaType.IMPORTER, OnimushaModule.Common,
                        DiskRegisterItem.UseHardwareTranscoder.ToString(), m_IsUseHardEncode);
                }
                else if (DiscHDDType == OnimushaModule.Disc)
                {
                    RegisterEditor.Write(OnimushaType.IMPORTER, OnimushaModule.Disc,
                        DiskRegisterItem.ATSourceDrive.ToString(), strSourceDrive);
                    RegisterEditor.Write(OnimushaType.IMPORTER, OnimushaModule.Disc,
                        DiskRegisterItem.ATImportAllPictures.ToString(), m_IsImportAllPictures);
                    RegisterEditor.Write(OnimushaType.IMPORTER, OnimushaModule.Common,
                        DiskRegisterItem.Muting.ToString(), m_Muting);
                    RegisterEditor.Write(OnimushaType.IMPORTER, OnimushaModule.Common,
                        DiskRegisterItem.Volume.ToString(), m_Volume);
                    RegisterEditor.Write(OnimushaType.IMPORTER, OnimushaModule.Common,
                        DiskRegisterItem.UseHardwareTranscoder.ToString(), m_IsUseHardEncode);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Observer callback from the importer. progress carries the event's number: the read
        /// percent for list events and the row index for thumbnails. Work that touches controls is
        /// passed to the window's dispatcher, because WPF controls may only be changed on their own
        /// thread.
        /// </summary>
        public void Update(discEventCode eventCode, string fileName,  string ThumbName,
            int currentNo, int TotalNum, int progress,  int totalProgress,
            int remainTime, string desFileName, ImporterWrapper.CopyFileInfo copyFileInfo)
        {
            int dwValue;
            discEventCode lEventCode = eventCode;
            dwValue = progress;

            switch (lEventCode)
            {
                //Get items list progress/complete
                case discEventCode.DiscUpdateGetListProgress:

                    LoadImageInfo(fileName, dwValue);
                    break;

                case discEventCode.DiscUpdateCreateThumb:

                    // The thumbnail path is handed over through the shared m_strImagePath field.
                    // UpdateVideoImage uses Invoke, which waits for the UI thread, so the field is
                    // read before Update returns.
                    m_strImagePath = ThumbName;
                    UpdateVideoImage(dwValue);
                    break;

                //Group files burned to Disc
                case discEventCode.DISC_EVENT_ON_GROUP_PROCESS:

                    // Each group event asks the importer to go on with the next file, passing 0
                    // for both arguments.
                    discImporter.ImportNextFile(0, 0);
                    break;
                
                //get list complete
                case discEventCode.DiscUpdateGetListComplete:

                    // Both branches end in UpdateGetListComplete and SelectImageListIndex; an
                    // AVCHD disc reaches them through LoadImageInfo's GET_LIST_COMPLETE check.
                    // SelectImageListIndex sleeps on the calling thread, so this callback is held
                    // up for that time.
                    if (discType == dvdDiscType.AVCHD)
                    {
                        LoadImageInfo(GET_LIST_COMPLETE, dwValue);
                    }
                    else
                    {
                        UpdateGetListComplete();
                        SelectImageListIndex();
                    }
                    break;

                // The power events run on the UI thread. Current and Program wait for it through
                // Invoke, while Resume is posted through BeginInvoke without waiting.
                case discEventCode.DiscUpdatePowerCurrent:

                    DiscUpdatePowerCurrent();
                    break;

                case discEventCode.DiscUpdatePowerProgram:

                    DiscUpdatePowerProgram();
                    break;

                case discEventCode.DiscUpdatePowerResume:

                    DiscUpdatePowerResume();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// DiscEventObserverRef implementation
        /// power resume notify
        /// </summary>
        private void DiscUpdatePowerResume()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                new dlgtDiscUpdatePowerResume(cllDiscUpdatePowerResume));
        }

        private void cllDiscUpdatePowerResume()
        {
            // Resume and current both set POWER_CONTINUE and then stop the preview.
            discImporter.SetFlags(ImporterWrapper.powerStatus.POWER_CONTINUE);
            PreviewStop();
        }

        /// <summary>
        /// DiscEventObserverRef implementation
        /// power current notify
        /// </summary>
        private void DiscUpdatePowerCurrent()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Send,
                new UpdatePowerCurrent(cllDiscUpdatePowerCurrent));
        }

        private void cllDiscUpdatePowerCurrent()
        {
            discImporter.SetFlags(ImporterWrapper.powerStatus.POWER_CONTINUE);
            PreviewStop();
        }

        /// <summary>
        /// DiscEventObserverRef implementation
        /// power program notify
        /// </summary>
        private void DiscUpdatePowerProgram()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Send, new UpdatePowerProgram(cllDiscUpdatePowerProgram));
        }

        private void cllDiscUpdatePowerProgram()
        {
            // The settings are saved before Close, whose OnClosing ends the application.
            SaveLastSetInfo();
            Close();
        }

        /// <summary>
        /// get duration
        /// </summary>
        /// <param name="strDuration"></param>
        /// <param name="nDuration"></param>
        private void GetItemDuration(string strDuration, ref ulong nDuration)
        {
            try
            {
                // Null, empty, non-numeric, negative or too-large strings all give 0. For example,
                // "125000" gives 125000, and "-1" gives 0 through the catch.
                if (!string.IsNullOrEmpty(strDuration))
                {
                    nDuration = ulong.Parse(strDuration);
                }
                else
                {
                    nDuration = 0;
                }

            }
            catch
            {
                nDuration = 0;
            }
        }

        /// <summary>
        /// update get list complete info
        /// </summary>
        private void UpdateGetListComplete()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                new DlgtUpdateGetListComplete(CallUpdateGetListComplete));
        }

        /// <summary>
        /// call update list complete info
        /// </summary>
        private void CallUpdateGetListComplete()
        {
            // Hides the waiting label once the importer reports the list as complete.
            lblWaitingMode.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// select image list index
        /// </summary>
        private void SelectImageListIndexThread()
        {
            // The caller blocks on Join until the worker has slept twice and posted the selection:
            // once in SelectImageListIndexFun and once in SelectImageListIndex.
            ThreadStart threadStart = new ThreadStart(SelectImageListIndexFun);
            Thread thread = new Thread(threadStart);
            thread.IsBackground = true;
            thread.Start();
            thread.Join();
        }

        private void SelectImageListIndexFun()
        {
            try
            {
                Thread.Sleep(MAX_VOLUME_VALUE);
                SelectImageListIndex();
            }
            catch
            {
            }
        }

        /// <summary>
        /// select image list index
        /// </summary>
        private void SelectImageListIndex( )
        {
            // The delay is spent on the calling thread before the selection is posted; the post
            // itself does not wait.
            Thread.Sleep(MAX_VOLUME_VALUE);
            
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DlgtUpdateImageListIndex(CallSelectImageListIndex));
        }

        /// <summary>
        /// The list is complete: the chosen format's controls are applied, the view mode is
        /// restored and the first title is selected for preview.
        /// </summary>
        private void CallSelectImageListIndex()
        {
            try
            {
                // Set first, so that UpdateSelectItemsInfo reads the picture info and enables the
                // list controls.
                isGetListComplete = true;
                UpdateSelectItemsInfo();
                // Called with null arguments to apply the selected format's controls again once
                // the list exists.
                cboDVDFormat_SelectionChanged(null, null);
                // An empty list shows the no-titles text instead of the list, and no row is
                // selected.
                if (imageItems.Count < 1)
                {
                    txtImageView.Text = stringLoader.GetString(IMP_DI_01_RES_40_4);
                    txtImageView.Visibility = Visibility.Visible;
                    lstImageView.Visibility = Visibility.Collapsed;
                    return;
                }
                switch (imgMode)
                {
                    case SpecialFeatures.List:
                        ListMode();
                        break;
                    case SpecialFeatures.Thumbnail:
                        ThumbnailMode();
                        break;
                    case SpecialFeatures.Detail:
                        DetailMode();
                        break;
                }
                // Row 0 is selected last, after isGetListComplete is true, so selection handling
                // that checks the flag accepts it.
                lstImageView.SelectedIndex = 0;
            }
            catch
            {
            }
        }

        /// <summary>
        /// One title reported by the importer while it reads the disc (its file and the percent
        /// read) becomes a checked row; GET_LIST_COMPLETE ends the list. A BD-J disc shows its play
        /// units from its index instead, so its streams are only counted.
        /// </summary>
        private bool LoadImageInfo(string fileName, int progress)
        {
            try
            {
                // The completion marker is checked before the thread check, so completion runs on
                // the caller's thread, including the sleep in SelectImageListIndex.
                if (fileName == GET_LIST_COMPLETE)
                {
                    UpdateGetListComplete();
                    SelectImageListIndex();
                    return true;
                }
                if (!this.Dispatcher.CheckAccess())
                {
                    // Calls from other threads are posted again with the same arguments.
                    // BeginInvoke at one priority keeps calls from one thread in order, so rows
                    // posted earlier are added before later ones and before a later completion
                    // post.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DlgtThreadUpdateImageInfo(LoadImageInfo), fileName, progress);
                    return true;
                }

                // Every file is recorded, BD-J included, and its position in m_FileNameList
                // becomes the row's CurrentIndex. For example, the third file reported gets index
                // 2.
                m_FileNameList.Add(fileName);
                m_ProgressIndex = m_FileNameList.Count - 1;
                if (bdType == DiscType.BDJava)
                {
                    return true;
                }

                ImageItem item = new ImageItem();
                item.CurrentIndex = m_ProgressIndex;
                item.Title = System.IO.Path.GetFileNameWithoutExtension(fileName);
                item.Duration = "0";
                item.SpecialFeatures = imgMode;
                // A file that does not exist keeps the default size and no date; the row is still
                // added and counted.
                System.IO.FileInfo info = new System.IO.FileInfo(fileName);
                if (info.Exists)
                {
                    item.Size = info.Length;
                    item.CreateDate = info.LastWriteTime.ToString();
                }
                // New rows start checked, so UpdateSelectItemsInfo counts them as selected.
                item.Status = true;
                imageItems.Add(item);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The importer made the thumbnail of title progress (the file named in its event).
        /// </summary>
        private void UpdateVideoImage(int progress)
        {
            // Invoke blocks the importer's call until the row is updated.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new UpdateImage(CallUpdateVideoImage), progress);
        }

        private void CallUpdateVideoImage(int progress)
        {
            // An index outside the list is ignored; for example, 5 is ignored when there are 5
            // rows.
            if (progress >= 0 && progress < imageItems.Count)
            {
                imageItems[progress].ImagePath = m_strImagePath;
            }
        }

        /// <summary>
        /// Totals of the listed and checked titles, the size lines, and the controls that need a
        /// complete list (the enabling step that follows reading a disc). Import needs a checked
        /// title, or all pictures when there are pictures.
        /// </summary>
        private void UpdateSelectItemsInfo()
        {
            if (!this.Dispatcher.CheckAccess())
            {
                // Calls from other threads are posted to the dispatcher and return at once,
                // without waiting for the totals.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DlgtThreadUpdateSelectItemsInfo(UpdateSelectItemsInfo));
                return;
            }
            try
            {
                // The lock keeps two updates from rebuilding the shared totals at the same time.
                lock (lockUpdateSelectItemsInfo)
                {
                    // All totals are rebuilt from the rows on each call rather than adjusted.
                    m_TotalItemsSum = imageItems.Count;
                    m_TotalItemsSize = 0;
                    m_SelectItemsSum = 0;
                    m_SelectItemsSize = 0;
                    nAllSelectedItemDuration = 0;
                    foreach (ImageItem item in imageItems)
                    {
                        m_TotalItemsSize += item.Size;
                        if (item.Status)
                        {
                            ulong duration = 0;
                            // Only checked rows add duration, count and size, and a row whose
                            // duration does not parse adds 0 ms.
                            GetItemDuration(item.Duration, ref duration);
                            m_SelectItemsSum++;
                            m_SelectItemsSize += item.Size;
                            nAllSelectedItemDuration += duration;
                        }
                    }

                    int pictureCount = 0;
                    long pictureSize = 0;
                    long freeSize = 0;
                    // Before the list is complete no picture info is read, so pictureCount stays 0
                    // and pictures count as absent.
                    if (isGetListComplete)
                    {
                        discImporter.GetPhotoInfo(ref pictureCount, ref pictureSize, ref freeSize);
                    }
                    isNoPicture = pictureCount == 0;
                    bool withPictures = chkImportAllPictures.IsChecked == true && !isNoPicture;

                    // What goes to the disc: the titles at the format's bit rate (Mbit/s, duration
                    // in ms) plus the pictures as they are.
                    BurnFormat burnFormat = (BurnFormat)cboDVDFormat.SelectedIndex;
                    bool isDVD = burnFormat == BurnFormat.DVD_Video || burnFormat == BurnFormat.DVD_VR;
                    // Integer arithmetic truncates the total to whole seconds first. Example:
                    // 3,600,500 ms at a bit rate of 8 gives 3600 * 8 * 1000000 / 8 = 3,600,000,000
                    // bytes. nTotalSize uses the real file sizes, while nTotalCapacity uses this
                    // estimate.
                    nEstimateVideoSize = nAllSelectedItemDuration / 1000 * (isDVD ? DVDBitrate : BDBitrate) * 1000000 / 8;
                    nTotalSize = (ulong)m_SelectItemsSize + (withPictures ? (ulong)pictureSize : 0);
                    nTotalCapacity = nEstimateVideoSize + (withPictures ? (ulong)pictureSize : 0);

                    // A BD-J disc uses its own resource string for the selected-titles line.
                    string strSelected = (bdType == DiscType.BDJava) ? IMP_DI_01A_RES_7_2 : SELECTED_FILE_SUM;
                    txtSelectedVideosSize.Text = string.Format(stringLoader.GetString(strSelected),
                        m_SelectItemsSum, m_TotalItemsSum, DiskInfoGetter.DiskSpaceFormatConvert_Truncate(m_SelectItemsSize));
                    txtAllFileSize.Text = string.Format(stringLoader.GetString(ALL_FILE_SIZE),
                        DiskInfoGetter.DiskSpaceFormatConvert_Truncate(nTotalSize),
                        DiskInfoGetter.DiskSpaceFormatConvert_Truncate(freeSize),
                        DiskInfoGetter.DiskSpaceFormatConvert_Truncate(isDVD ? DVDCapacity : BDCapacity));

                    // Navigation and view buttons need at least one row, and the menu button needs
                    // only a finished list. Import also needs a checked title or pictures to add;
                    // for example, no titles checked but the picture box checked with 12 pictures
                    // still enables import.
                    bool isListReady = isGetListComplete && imageItems.Count > 0;
                    btnSelectAllContent.IsEnabled = isListReady;
                    btnSelectNoneContent.IsEnabled = isListReady;
                    btnThumbnailView.IsEnabled = isListReady;
                    btnListView.IsEnabled = isListReady;
                    btnDetailsView.IsEnabled = isListReady;
                    btnPlay.IsEnabled = isListReady;
                    btnPrevious.IsEnabled = isListReady;
                    btnNext.IsEnabled = isListReady;
                    btnMenuChanged.IsEnabled = isGetListComplete;
                    btnBeginImport.IsEnabled = isGetListComplete && (m_SelectItemsSum > 0 || withPictures);
                }
            }
            catch
            {
            }
        }
    }//end of class
}//end of namespace
