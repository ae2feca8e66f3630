/*
 * Event handlers for a WPF window that picks an output disc format, a menu theme and a set of
 * titles, and switches playback sound on and off. Choosing a format in cboDVDFormat shows or hides
 * the work-name and menu controls. Once the title list has been loaded (isGetListComplete), it
 * also tears down and restarts the authoring server in the matching writing mode, blocking on
 * WaitAuthoringServerInitFinish until the server is ready. The menu button launches an external
 * template tool; its exit handler parses the result into per-format theme fields and queues the
 * name and thumbnail to the dispatcher for display. The thumbnail, list and detail buttons restyle
 * lstImageView, tag every ImageItem with the mode and record it in imgMode, which the column
 * header handlers read to fix or clamp column widths.
 */
using CommonWrapper;
using ExporterWrapper;
using ImporterWrapper;
using OnimushaUICommon;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using DialogResult = System.Windows.Forms.DialogResult;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MessageBox = System.Windows.MessageBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using TextBox = System.Windows.Controls.TextBox;
using FolderSelector;

namespace AutoMode
{
	/// <summary>
	/// DiscToDiscUI.xaml の相互作用ロジック
	/// </summary>
	public partial class DiscToDiscUI : Window, DiscEventObserverRef, IDeviceObserverRef, IVolumeCallback, IManagerCallback
	{
		#region Events
        #region Others
		/// <summary>
		/// Handles a new output format in cboDVDFormat. It first sets the format-dependent
		/// controls. Once the title list is loaded, it also rebuilds the authoring server when the
		/// format needs a different server mode. It then sets the capacity text and menu thumbnail,
		/// marks the chosen entry in formatCollection, and rechecks the work name and selection
		/// totals. Every exception is swallowed, so a failure part-way leaves the UI in whatever
		/// state it had reached.
		/// </summary>
		private void cboDVDFormat_SelectionChanged(object sender, RoutedEventArgs e)
		{
            try
            {
                // The import button is disabled at the start, and nothing in this handler enables
                // it again.
                this.btnBeginImport.IsEnabled = false;
                // The cast needs the combo items to be in the same order as the BurnFormat values.
                // An index that matches no listed format falls through to the default case of each
                // switch.
                BurnFormat burnFormat = (BurnFormat)this.cboDVDFormat.SelectedIndex;
                // Before the list has been read, only the format controls change. The authoring
                // server is neither rebuilt nor waited on.
                if (false == isGetListComplete)
                {
                    //'一覧取得で実行時には、画質、WorkName、Title、Chapter、各詳細情報は有効値に変更しない。
                    //'Formatのみ有効範囲にする。
                    switch (burnFormat)
                    {
                        // Formats with a menu show the work name and menu controls. The work name
                        // is reset to strDate, so reselecting one of these formats overwrites any
                        // name the user typed.
                        case BurnFormat.DVD_Video:
                        case BurnFormat.BD_J:
                        case BurnFormat.HDMV:
                            this.txtWorksName.Visibility = Visibility.Visible;
                            this.txtboxWorksName.Visibility = Visibility.Visible;
                            this.txtboxWorksName.IsEnabled = true;
                            this.txtboxWorksName.Text = strDate;
                            this.txtMenu.Visibility = Visibility.Visible;
                            this.imgBorder.Visibility = Visibility.Visible;
                            this.imgMenuImage.Visibility = Visibility.Visible;
                            this.txtKids.Visibility = Visibility.Visible;
                            this.btnMenuChanged.Visibility = Visibility.Visible;
                            break;
                        // Formats without a menu hide the same controls. They also disable and
                        // empty the work name box, so WorkNameCheck later sees an empty name.
                        case BurnFormat.BDAV:
                        case BurnFormat.DVD_VR:
                            this.txtWorksName.Visibility = Visibility.Collapsed;
                            this.txtboxWorksName.Visibility = Visibility.Collapsed;
                            this.txtboxWorksName.IsEnabled = false;
                            this.txtboxWorksName.Text = string.Empty;
                            this.txtMenu.Visibility = Visibility.Collapsed;
                            this.imgBorder.Visibility = Visibility.Collapsed;
                            this.imgMenuImage.Visibility = Visibility.Collapsed;
                            this.txtKids.Visibility = Visibility.Collapsed;
                            this.btnMenuChanged.Visibility = Visibility.Collapsed;
                            break;
                        default:
                            break;
                    }
                    // Until the list is loaded, picture import stays unchecked and disabled
                    // whatever the format is.
                    this.chkImportAllPictures.IsChecked = false;
                    this.chkImportAllPictures.IsEnabled = false;
                }
                else
                {
                    switch (burnFormat)
                    {
                        case BurnFormat.DVD_Video:
                        case BurnFormat.BD_J:
                        case BurnFormat.HDMV:
                            this.txtWorksName.Visibility = Visibility.Visible;
                            this.txtboxWorksName.Visibility = Visibility.Visible;
                            this.txtboxWorksName.IsEnabled = true;
                            this.txtboxWorksName.Text = strDate;
                            this.txtMenu.Visibility = Visibility.Visible;
                            this.imgBorder.Visibility = Visibility.Visible;
                            this.imgMenuImage.Visibility = Visibility.Visible;
                            this.txtKids.Visibility = Visibility.Visible;
                            this.btnMenuChanged.Visibility = Visibility.Visible;

                            // With no pictures on the source, the picture import option is forced
                            // off and locked for every menu format.
                            if (true == this.isNoPicture)
                            {
                                this.chkImportAllPictures.IsChecked = false;
                                this.chkImportAllPictures.IsEnabled = false;
                            }
                            else
                            {
                                // Only the value 1 restores the saved checked state; any other
                                // value leaves the box unchecked.
                                if (m_IsImportAllPictures == 1)
                                {
                                    this.chkImportAllPictures.IsChecked = true;
                                }
                                else
                                {
                                    this.chkImportAllPictures.IsChecked = false;
                                }
                                this.chkImportAllPictures.IsEnabled = true;
                            }

                            break;
                        case BurnFormat.BDAV:
                        case BurnFormat.DVD_VR:
                            this.txtWorksName.Visibility = Visibility.Collapsed;
                            this.txtboxWorksName.Visibility = Visibility.Collapsed;
                            this.txtboxWorksName.IsEnabled = false;
                            this.txtboxWorksName.Text = string.Empty;
                            this.txtMenu.Visibility = Visibility.Collapsed;
                            this.imgBorder.Visibility = Visibility.Collapsed;
                            this.imgMenuImage.Visibility = Visibility.Collapsed;
                            this.txtKids.Visibility = Visibility.Collapsed;
                            this.btnMenuChanged.Visibility = Visibility.Collapsed;

                            // BDAV and DVD_VR never allow picture import, whatever isNoPicture or
                            // the saved setting says.
                            this.chkImportAllPictures.IsChecked = false;
                            this.chkImportAllPictures.IsEnabled = false;
                            break;
                        default:
                            break;
                    }

                    // The event is signalled before the server switch, so the WaitOne below
                    // returns at once when the chosen format already matches curBurnFormat. Only a
                    // branch that rebuilds the server resets it.
                    WaitAuthoringServerInitFinish.Set();

                    //' DVDデータ初期化
                    switch (burnFormat)
                    {
                        case BurnFormat.DVD_Video:
                        case BurnFormat.HDMV:
                            // DVD_Video and HDMV share one server mode. Both set curBurnFormat to
                            // DVD_Video, so moving between them does not rebuild the server.
                            if (curBurnFormat != BurnFormat.DVD_Video)
                            {
                                // The flag is raised before the status check. It therefore stays
                                // true even when initialization fails and the handler returns
                                // early.
                                bAuthoringSeverChanged = true;
                                WaitAuthoringServerInitFinish.Reset();
                                // The running server is destroyed first. Its status is then
                                // checked, and only then is it started in the new writing mode;
                                // this order is repeated in every branch.
                                AuthoringServerManager.GetAuthoringServerManagerInstance.Destroy();
                                if (AuthoringServerManager.GetAuthoringServerManagerInstance.CheckAuthoringServerStatus() != AuthoringServerResult.ResultSucess)
                                {
									Activate();
									OnimushaUICommon.MessageBox.Show(MessageBoxManager.EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                                    // Returning here skips the WaitOne, so the UI thread is not
                                    // blocked on the reset event. curBurnFormat keeps its old
                                    // value, so choosing the same format again repeats the
                                    // rebuild. The capacity text, thumbnail, Marked flags and
                                    // work-name check are not updated on this path.
                                    return;
                                }
                                AuthoringServerManager.GetAuthoringServerManagerInstance.InitializeWithWritingMode(DvdType.DvdtTypeGenericVideoDvd, null, 0, DvdWritingMode.WritingModeDvdVideo);                                
                                // curBurnFormat records the server mode rather than the selected
                                // entry. After choosing HDMV it holds DVD_Video, which is why a
                                // later HDMV or DVD_Video choice skips this branch.
                                curBurnFormat = BurnFormat.DVD_Video;     //' BD
                                this.BDJAuthoringServer = false;
                            }
                            break;
                        case BurnFormat.DVD_VR:
                            // DVD_VR gets its own server mode, so switching to it from any other
                            // format forces a rebuild.
                            if (curBurnFormat != BurnFormat.DVD_VR)
                            {
                                bAuthoringSeverChanged = true;
                                WaitAuthoringServerInitFinish.Reset();
                                AuthoringServerManager.GetAuthoringServerManagerInstance.Destroy();
                                if (AuthoringServerManager.GetAuthoringServerManagerInstance.CheckAuthoringServerStatus() != AuthoringServerResult.ResultSucess)
                                {
									Activate();
									OnimushaUICommon.MessageBox.Show(MessageBoxManager.EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                                AuthoringServerManager.GetAuthoringServerManagerInstance.InitializeWithWritingMode(DvdType.DvdtTypeGenericVideoDvd, null, 0, DvdWritingMode.WritingModeDvdDashVr);
                                curBurnFormat = BurnFormat.DVD_VR;     //' BD
                                this.BDJAuthoringServer = false;
                            }
                            break;
                        case BurnFormat.BDAV:
                            // BDAV is rebuilt in BD BDAV writing mode, while the disc type passed
                            // stays the generic video DVD type used by the other writing-mode
                            // branches.
                            if (curBurnFormat != BurnFormat.BDAV)
                            {
                                bAuthoringSeverChanged = true;
                                WaitAuthoringServerInitFinish.Reset();
                                AuthoringServerManager.GetAuthoringServerManagerInstance.Destroy();
                                if (AuthoringServerManager.GetAuthoringServerManagerInstance.CheckAuthoringServerStatus() != AuthoringServerResult.ResultSucess)
                                {
									Activate();
									OnimushaUICommon.MessageBox.Show(MessageBoxManager.EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                                AuthoringServerManager.GetAuthoringServerManagerInstance.InitializeWithWritingMode(DvdType.DvdtTypeGenericVideoDvd, null, 0, DvdWritingMode.WritingModeBdBdav);
                                curBurnFormat = BurnFormat.BDAV;     //' BD
                                this.BDJAuthoringServer = false;
                            }
                            break;
                        case BurnFormat.BD_J:
                            // Leaving BD_J for any other format also rebuilds, because those
                            // branches compare against their own values and BD_J never equals
                            // them.
                            if (curBurnFormat != BurnFormat.BD_J)
                            {
                                bAuthoringSeverChanged = true;
                                WaitAuthoringServerInitFinish.Reset();
                                AuthoringServerManager.GetAuthoringServerManagerInstance.Destroy();
                                if (AuthoringServerManager.GetAuthoringServerManagerInstance.CheckAuthoringServerStatus() != AuthoringServerResult.ResultSucess)
                                {
									Activate();
									OnimushaUICommon.MessageBox.Show(MessageBoxManager.EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                                // Only BD_J starts the server in BDJ mode through Initialize
                                // rather than InitializeWithWritingMode. It is also the only
                                // branch that sets BDJAuthoringServer to true.
                                AuthoringServerManager.GetAuthoringServerManagerInstance.Initialize(DvdType.DvdTypeAuthoringServerBdj, null, 0);
                                curBurnFormat = BurnFormat.BD_J;     //' BD
                                this.BDJAuthoringServer = true;
                            }
                            break;
                    }
                    // Blocks the UI thread until WaitAuthoringServerInitFinish is signalled. When
                    // the server was rebuilt, InitAuthoringCompleted or AuthoringFailed sets it from
                    // the engine's thread once initialization ends.
                    WaitAuthoringServerInitFinish.WaitOne();
                }

                //' DVD～に応じた容量表示
                switch (burnFormat)
                {
                    case BurnFormat.DVD_Video:
                    case BurnFormat.DVD_VR:
						// chkHardEncode is shown for DVD formats and hidden for BD formats. This
						// happens only when hardware encoding exists; otherwise its visibility is
						// left as set elsewhere.
						if (m_isExistHardEncode == true)
						{
							this.chkHardEncode.Visibility = Visibility.Visible;
						}
                        // The capacity label text is a localized string chosen by disc family:
                        // DISC_SIZE_DVD for the two DVD formats and DISC_SIZE_BD for the three BD
                        // formats.
                        this.txtDiscSize.Text = string.Format(this.stringLoader.GetString(DISC_SIZE_DVD));
                        break;
                    case BurnFormat.BD_J:
                    case BurnFormat.BDAV:
                    case BurnFormat.HDMV:
						if (m_isExistHardEncode == true)
						{
							this.chkHardEncode.Visibility = Visibility.Collapsed;
						}
                        this.txtDiscSize.Text = string.Format(this.stringLoader.GetString(DISC_SIZE_BD));
                        break;
                    default:
                        break;
                }

                //Menu ImagePath
                switch (burnFormat)
                {
                    // DVD_Video uses the DVDVideo theme and HDMV uses the BDMV theme. BDAV and
                    // DVD_VR have no menu, so the last thumbnail shown is left as it was.
                    case BurnFormat.DVD_Video:
                        // The theme name and thumbnail come from the per-format fields that
                        // menuTemplateProcessExithandler fills after a successful parse.
                        this.DisplayMenuTemplate(this.DVDVideoThemeName, this.DVDVideoThumbnailPath);
                        break;
                    case BurnFormat.BD_J:
                        this.DisplayMenuTemplate(this.BDJThemeName, this.BDJThumbnailPath);
                        break;
                    case BurnFormat.HDMV:
                        this.DisplayMenuTemplate(this.BDMVThemeName, this.BDMVThumbnailPath);
                        break;
                }

                // Set Marked for UI Combo process
                for (int i = 0; i < this.cboDVDFormat.Items.Count; i++)
                {
                    // The loop bound comes from the combo's item count, but the loop indexes
                    // formatCollection. The two must have the same length. Afterwards exactly one
                    // entry, the selected one, is marked.
                    this.formatCollection[i].Marked = false;
                }
                this.formatCollection[this.cboDVDFormat.SelectedIndex].Marked = true;

                // Workname Check
                WorkNameCheck();
                // update the information on the selected items
                UpdateSelectItemsInfo();
            }
            catch (Exception)
            {
                // Do nothing
            }
		}
		/// <summary>
		/// Changing the destination drive has no handling here.
		/// </summary>
		private void cboDestinationDrive_SelectionChanged(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Takes a theme name and thumbnail path and queues their display on the window's
        /// dispatcher. It returns before the label and image change, so callers on any thread can
        /// use it. Nothing after the call should expect the new values to be on screen yet.
        /// </summary>
        public void DisplayMenuTemplate(string menuTemplateName, string menuTemplateThumnaiPath)
        {
            this.NotifyDisplayMenuTemplate(menuTemplateName, menuTemplateThumnaiPath);
        }

		/// <summary>
		/// Opens the external menu template tool for the current format. The choice comes back
		/// later through menuTemplateProcessExithandler. If the tool cannot be started, or the
		/// format has no menu, nothing happens, and exceptions are swallowed.
		/// </summary>
		private void btnMenuChanged_Click(object sender, RoutedEventArgs e)
		{
            try
            {
                string strMenuTemplatePath = string.Empty;
                MenuTemplateDll.MenuTemplateInfoGenerator objMenuTemplateGenerator = MenuTemplateDll.MenuTemplateInfoGenerator.GetAnGeneratorInstance();
                // IsCanInvokeApplication fills strMenuTemplatePath by reference. When it returns
                // false, no handler is attached and no tool is launched.
                if (objMenuTemplateGenerator.IsCanInvokeApplication(ref strMenuTemplatePath))
                {
                    // The exit handler is attached before the launch so that the tool's exit is
                    // not missed.
                    objMenuTemplateGenerator.ProcessExitHandler += new MenuTemplateDll.MenuTemplateInfoGenerator.delegateProcessExit(menuTemplateProcessExithandler);

					// strMenuType is saved here because menuTemplateProcessExithandler reads it
					// later to decide which theme fields to fill. BDAV and DVD_VR launch
					// nothing.
					BurnFormat eFormatType = (BurnFormat)this.cboDVDFormat.SelectedIndex;
					switch (eFormatType)
					{
						case BurnFormat.DVD_Video:
							this.strMenuType = MenuTemplateDll.MenuType.MeunType_VIDEO;
							objMenuTemplateGenerator.InvokeMenuTemplateExcute(strMenuTemplatePath, this.strMenuType);
							break;
						case BurnFormat.HDMV:
							this.strMenuType = MenuTemplateDll.MenuType.MeunType_HDMV;
							objMenuTemplateGenerator.InvokeMenuTemplateExcute(strMenuTemplatePath, this.strMenuType);
							break;
						case BurnFormat.BD_J:
							this.strMenuType = MenuTemplateDll.MenuType.MeunType_BDJAVA;
							objMenuTemplateGenerator.InvokeMenuTemplateExcute(strMenuTemplatePath, this.strMenuType);
							break;
					}
                }
            }
            catch (Exception)
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Runs when the template tool ends. A zero exit code leads to parsing the tool's XML
        /// output for the menu type saved at launch. On success, the parsed ID, name and thumbnail
        /// are stored in the matching theme fields and shown.
        /// </summary>
        private void menuTemplateProcessExithandler(object sender, MenuTemplateDll.MenuTemplateInfoGenerator.ProcessExitEventArgs e)
        {
            try
            {
                // Any non-zero exit code is ignored entirely, and the stored theme and displayed
                // thumbnail stay unchanged.
                if (e.ProcessExitCode == 0)
                {
                    MenuTemplateDll.MenuTemplateInfoGenerator objMenuTemplateGenerator = MenuTemplateDll.MenuTemplateInfoGenerator.GetAnGeneratorInstance();
                    string szID1 = string.Empty;
                    string szMenuName1 = string.Empty;
                    string szThumnailPath1 = string.Empty;
                    MenuTemplateDll.MenuTemplateError nRet;
                    // The type passed is strMenuType as saved when the tool was launched, not the
                    // format selected now. If the user changed format meanwhile, the result still
                    // goes to the launched type.
                    nRet = objMenuTemplateGenerator.ParseXMLFile(ref szID1, ref szMenuName1, ref szThumnailPath1, this.strMenuType);

                    // Only a successful parse replaces the stored ID, name and thumbnail; a failed
                    // one leaves the theme already chosen, which the registry still holds.
                    if (nRet == MenuTemplateDll.MenuTemplateError.MENUTEMPLATEERROR_SUCCESS)
                    {
                        switch (this.strMenuType)
                        {
                            case MenuTemplateDll.MenuType.MeunType_VIDEO:
                                this.DVDVideoThemeID = szID1;
                                this.DVDVideoThemeName = szMenuName1;
                                this.DVDVideoThumbnailPath = szThumnailPath1;
                                break;
                            case MenuTemplateDll.MenuType.MeunType_HDMV:
                                this.BDMVThemeID = szID1;
                                this.BDMVThemeName = szMenuName1;
                                this.BDMVThumbnailPath = szThumnailPath1;
                                break;
                            case MenuTemplateDll.MenuType.MeunType_BDJAVA:
                                this.BDJThemeID = szID1;
                                this.BDJThemeName = szMenuName1;
                                this.BDJThumbnailPath = szThumnailPath1;
                                break;
                            default:
                                break;
                        }
                    }

                    // The three listed error results, and any other non-success result, change
                    // nothing on screen. Only success refreshes the label and thumbnail.
                    switch (nRet)
                    {
                        case MenuTemplateDll.MenuTemplateError.MENUTEMPLATEERROR_UNKNOWERROR:
                        case MenuTemplateDll.MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILELOST:
                        case MenuTemplateDll.MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILEWRONG:
                            break;
                        case MenuTemplateDll.MenuTemplateError.MENUTEMPLATEERROR_SUCCESS:
                            // The values displayed are the ones just stored, so the screen matches
                            // the fields that cboDVDFormat_SelectionChanged will show next time.
                            this.DisplayMenuTemplate(szMenuName1, szThumnailPath1);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception)
            {
                //Do nothing
            }
        }

        /// <summary>
        /// BeginInvoke with Send priority queues callNotifyDisplayMenuTemplate on the UI thread
        /// ahead of lower-priority work. The arguments are passed as the delegate's two string
        /// parameters.
        /// </summary>
        private void NotifyDisplayMenuTemplate(string menuTemplateName, string menuTemplateThumnaiPath)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new dlgtNotifyDisplayMenuTemplate(this.callNotifyDisplayMenuTemplate), menuTemplateName, menuTemplateThumnaiPath);
        }

        /// <summary>
        /// Runs on the UI thread. It sets the theme label, the thumbnail tooltip and the thumbnail
        /// image from the name and path given; any exception, for example from a bad path, is
        /// swallowed.
        /// </summary>
        private void callNotifyDisplayMenuTemplate(string menuTemplateName, string menuTemplateThumnaiPath)
        {
            try
            {
                // A null or empty name clears the label instead of showing the format string with
                // a blank name.
                if (string.IsNullOrEmpty(menuTemplateName))
                {
                    this.txtKids.Text = string.Empty;
                }
                else
                {
                    // The localized IMP_DI_11_STR_12_1 string is used as a format, with the theme
                    // name filling its first placeholder.
                    this.txtKids.Text = string.Format(this.stringLoader.GetString(IMP_DI_11_STR_12_1), menuTemplateName);
                }

                // With an empty path, neither the tooltip nor the image changes, so the previous
                // thumbnail stays on screen.
                if (!string.IsNullOrEmpty(menuTemplateThumnaiPath))
                {
                    if (string.IsNullOrEmpty(menuTemplateName))
                    {
                        this.imgMenuImage.ToolTip = null;
                    }
                    else
                    {
                        // The tooltip repeats the label text just built, so it shows the same
                        // formatted theme name.
                        this.imgMenuImage.ToolTip = this.txtKids.Text;
                    }

                    // A missing thumbnail file clears the image instead of leaving the last
                    // theme's thumbnail.
                    if (File.Exists(menuTemplateThumnaiPath))
                    {
                        BitmapImage objImgThisMap = new BitmapImage();
                        objImgThisMap.BeginInit();
                        // Uri(string) needs an absolute path here. A relative path throws
                        // UriFormatException, which is swallowed and leaves the old image.
                        Uri UriExeSourceFile = new Uri(menuTemplateThumnaiPath);
                        objImgThisMap.UriSource = UriExeSourceFile;
                        objImgThisMap.EndInit();
                        this.imgMenuImage.Source = objImgThisMap;
                    }
                    else
                    {
                        this.imgMenuImage.Source = null; // no file then no image
                    }
                }
            }
            catch (Exception)
            {
                // Do nothing.
            }
        }

		/// <summary>
		/// Opens the help file at topic HELP_ID. Failures, including a missing file, are swallowed
		/// with no message.
		/// </summary>
		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
            // Help.ShowHelp needs a Windows Forms Control as its parent. A new TextBox is created
            // for that on each click and placed as the button's content, replacing whatever it
            // held before.
            System.Windows.Forms.TextBox invisibleButton = new System.Windows.Forms.TextBox();
            this.btnHelp.Content = invisibleButton;

            string filePath = string.Empty;
            try
            {
                // HelpLoader.GetHelpPath resolves HELP_NAME to a path. If it throws, ShowHelp is
                // never reached.
                filePath = HelpLoader.GetHelpPath(HELP_NAME);
                HelpNavigator nav = HelpNavigator.TopicId;
                Help.ShowHelp(invisibleButton, filePath, nav, HELP_ID); 
            }
            catch (System.IO.FileNotFoundException)
            {
            }
            catch (System.Exception)
            {
            }
		}

		/// <summary>
		/// Closes the window directly; no confirmation is asked here.
		/// </summary>
		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
            this.Close();
		}

		/// <summary>
		/// Switches playback sound between muted and unmuted. It updates the importer's audio
		/// volume, the speaker images, the tooltip and, once the host is initialized, the host's
		/// mute state.
		/// </summary>
		private void btnTrumpet_Clicked(object sender, RoutedEventArgs e)
        {
			// m_Muting is 0 when sound is on. Any other value counts as muted, and a click sets it
			// back to 0.
			if (m_Muting == 0)
			{
				//ミュートに切り替え
				m_Muting = 1;

                // サウンドモニタへの再生音声出力を０にする
                this.discImporter.SetAudioVolume(0);

				// 画像切り替え
				imageMuting.Visibility = Visibility.Visible;
				// Hidden rather than Collapsed keeps the speaker image's layout space, so swapping
				// the two images does not move the button's contents.
				imageSpeaker.Visibility = Visibility.Hidden;

				// The tooltip changes to BUTTON_SOUND_TOOLTIP while muted, and back to
				// BUTTON_MUTING_TOOLTIP when sound is restored.
				btnTrumpet.ToolTip = string.Format(this.stringLoader.GetString(BUTTON_SOUND_TOOLTIP));

				// Host はバックグラウンドを再生しないくせに
				// CoreAudioのコントロールは行うので回避する
				if (isInitHost)
				{
                    // host.pVolumeControl is touched only after isInitHost is set, so muting
                    // before the host exists changes only the importer volume.
                    host.pVolumeControl.SetMute(true);
				}
			}
			else
			{
				// ミュート解除
				m_Muting = 0;

				// 音量スライダの値にあわせて设置する
				int nVol = (int)(this.sliderVolume.Value);

                // サウンドモニタへの再生音声出力をスライダの値に設定する
                this.discImporter.SetAudioVolume(nVol);

				// 画像切り替え
				imageMuting.Visibility = Visibility.Hidden;
				// The speaker image is shown again in the place the mute image held.
				imageSpeaker.Visibility = Visibility.Visible;

				btnTrumpet.ToolTip = string.Format(this.stringLoader.GetString(BUTTON_MUTING_TOOLTIP));

				// Host はバックグラウンドを再生しないくせに
				// CoreAudioのコントロールは行うので回避する
				if (isInitHost)
				{
					// Unmuting the host follows the importer volume change, and it too is skipped
					// while the host is not initialized.
					host.pVolumeControl.SetMute(false);
				}
			}
		}

        #endregion
        #region Thumbnail Detail List Title Title Length Create date

		/// <summary>
		/// Handles a drag on the first (title) column header. In thumbnail and list modes, the
		/// column is snapped back to its fixed width. In detail mode, the width is clamped between
		/// the header text width and the space left in the window; other modes change nothing.
		/// </summary>
		private void TitleSizeChanged(object sender, RoutedEventArgs e)
		{
            //Title Clumn size end drag
            GridView gridView = this.lstImageView.View as GridView;
            double width = 0;
            double minWidth = 0;

            switch (imgMode)
            {
                #region Thumbnail List
                case BDJDataCollection.SpecialFeatures.Thumbnail:
                case BDJDataCollection.SpecialFeatures.List:
                    //width fix
                    gridView.Columns[0].Width = 100;
                    break;
                #endregion
                #region Detail
                case BDJDataCollection.SpecialFeatures.Detail:
                    //width size
                    minWidth = ((sender as GridViewColumnHeader).Content as TextBlock).ActualWidth + 4;
                    // This is the total height the rows would need. It is compared with the room
                    // left for the list to tell whether a vertical scroll bar appears.
                    double items = this.lstImageView.Items.Count * ItemHeight;
                    //vertical scroll bar
                    double actual = this.ActualHeight - OtherControlsHeight;
                    // When every row fits, there is no scroll bar, so its width is given back to
                    // this column.
                    if (actual >= items)
                    {
                        width = this.ActualWidth - ColumnWidth + ScrollBarWidth;
                    }
                    else
                    {
                        width = this.ActualWidth - ColumnWidth;
                    }
                    // The upper limit never goes below minWidth. For example, if the space left is
                    // 30 and minWidth is 44, width becomes 44 and the column is set to 44.
                    if (width < minWidth)
                    {
                        width = minWidth;
                    }
                    // A column wider than the space is shrunk, and one narrower than its header
                    // text is widened. A width between the two limits is kept as dragged.
                    if (gridView.Columns[0].Width > width)
                    {
                        gridView.Columns[0].Width = width;
                    }
                    else if (gridView.Columns[0].Width < minWidth)
                    {
                        gridView.Columns[0].Width = minWidth;
                    }
                    break;
                #endregion
                default:
                    break;
            }
        }

		/// <summary>
		/// Same clamping as TitleSizeChanged, but for the second column. Its upper limit also
		/// subtracts the first column's actual width, and in thumbnail and list modes it snaps back
		/// to 80.
		/// </summary>
		private void SizeSizeChanged(object sender, RoutedEventArgs e)
		{
            GridView gridView = this.lstImageView.View as GridView;
            double width = 0;
            double minWidth = 0;

            switch (imgMode)
            {
                #region Thumbnail List
                case BDJDataCollection.SpecialFeatures.Thumbnail:
                case BDJDataCollection.SpecialFeatures.List:
                    //width fix
                    gridView.Columns[1].Width = 80;
                    break;
                #endregion
                #region Detail
                case BDJDataCollection.SpecialFeatures.Detail:
                    //width size
                    minWidth = ((sender as GridViewColumnHeader).Content as TextBlock).ActualWidth + 4;
                    double items = this.lstImageView.Items.Count * ItemHeight;
                    //vertical scroll bar
                    double actual = this.ActualHeight - OtherControlsHeight;
                    if (actual >= items)
                    {
                        // For example, with the window 900 wide and the first column 300, the
                        // space is 600 minus ColumnWidth, plus ScrollBarWidth when no scroll bar
                        // is needed.
                        width = this.ActualWidth - gridView.Columns[0].ActualWidth - ColumnWidth + ScrollBarWidth;
                    }
                    else
                    {
                        width = this.ActualWidth - gridView.Columns[0].ActualWidth - ColumnWidth;
                    }
                    if (width < minWidth)
                    {
                        width = minWidth;
                    }
                    if (gridView.Columns[1].Width > width)
                    {
                        gridView.Columns[1].Width = width;
                    }
                    else if (gridView.Columns[1].Width < minWidth)
                    {
                        gridView.Columns[1].Width = minWidth;
                    }
                    break;
                #endregion
                default:
                    break;
            }
        }

		/// <summary>
		/// Clamps the third column, subtracting the first two columns' actual widths. In thumbnail
		/// and list modes it snaps back to 100.
		/// </summary>
		private void DurationSizeChanged(object sender, RoutedEventArgs e)
		{
            GridView gridView = this.lstImageView.View as GridView;
            double width = 0;
            double minWidth = 0;

            switch (imgMode)
            {
                #region Thumbnail List
                case BDJDataCollection.SpecialFeatures.Thumbnail:
                case BDJDataCollection.SpecialFeatures.List:
                    //width fix
                    gridView.Columns[2].Width = 100;
                    break;
                #endregion
                #region Detail
                case BDJDataCollection.SpecialFeatures.Detail:
                    //width size
                    minWidth = ((sender as GridViewColumnHeader).Content as TextBlock).ActualWidth + 4;
                    double items = this.lstImageView.Items.Count * ItemHeight;
                    //vertical scroll bar
                    double actual = this.ActualHeight - OtherControlsHeight;
                    if (actual >= items)
                    {
                        // Because earlier columns are subtracted, widening an earlier column
                        // lowers the limit applied to this one on its next drag.
                        width = this.ActualWidth - (gridView.Columns[0].ActualWidth + gridView.Columns[1].ActualWidth) - ColumnWidth + ScrollBarWidth;
                    }
                    else
                    {
                        width = this.ActualWidth - (gridView.Columns[0].ActualWidth + gridView.Columns[1].ActualWidth) - ColumnWidth;
                    }
                    if (width < minWidth)
                    {
                        width = minWidth;
                    }
                    if (gridView.Columns[2].Width > width)
                    {
                        gridView.Columns[2].Width = width;
                    }
                    else if (gridView.Columns[2].Width < minWidth)
                    {
                        gridView.Columns[2].Width = minWidth;
                    }
                    break;
                #endregion
                default:
                    break;
            }
        }

		/// <summary>
		/// Clamps the fourth (creation date) column after the first three. In thumbnail and list
		/// modes it snaps back to 150, the widest of the fixed widths.
		/// </summary>
		private void CreateDateSizeChanged(object sender, RoutedEventArgs e)
		{
            //Create date clumn size end drag
            GridView gridView = this.lstImageView.View as GridView;
            double width = 0;
            double minWidth = 0;

            switch (imgMode)
            {
                #region Thumbnail list
                case BDJDataCollection.SpecialFeatures.Thumbnail:
                case BDJDataCollection.SpecialFeatures.List:
                    //width fix
                    gridView.Columns[3].Width = 150;
                    break;
                #endregion
                #region Detail
                case BDJDataCollection.SpecialFeatures.Detail:
                    //width size
                    minWidth = ((sender as GridViewColumnHeader).Content as TextBlock).ActualWidth + 4;
                    double items = this.lstImageView.Items.Count * ItemHeight;
                    //vertical scroll bar
                    double actual = this.ActualHeight - OtherControlsHeight;
                    if (actual >= items)
                    {
                        // The space left here is what remains after the first three columns. With
                        // minWidth as the floor, this column can still push the total past the
                        // window width.
                        width = this.ActualWidth - (gridView.Columns[0].ActualWidth + gridView.Columns[1].ActualWidth + gridView.Columns[2].ActualWidth) - ColumnWidth + ScrollBarWidth;
                    }
                    else
                    {
                        width = this.ActualWidth - (gridView.Columns[0].ActualWidth + gridView.Columns[1].ActualWidth + gridView.Columns[2].ActualWidth) - ColumnWidth;
                    }
                    if (width < minWidth)
                    {
                        width = minWidth;
                    }
                    if (gridView.Columns[3].Width > width)
                    {
                        gridView.Columns[3].Width = width;
                    }
                    else if (gridView.Columns[3].Width < minWidth)
                    {
                        gridView.Columns[3].Width = minWidth;
                    }
                    break;
                #endregion
                default:
                    break;
            }
        }

		/// <summary>
		/// Switches the image list to thumbnail mode. It restores the fixed column widths, restyles
		/// the list through ThumbnailMode and records the mode in imgMode for the header size
		/// handlers.
		/// </summary>
		private void btnThumbnailView_Click(object sender, RoutedEventArgs e)
		{
            //プレビュー(Thumbnail表示)
            if (btnThumbnailView.IsChecked.Value == false)
            {
                // Clicking the already-active toggle unchecks it. This branch checks it again and
                // leaves, so exactly one of the three stays checked and nothing is redrawn.
                btnThumbnailView.IsChecked = true;
                btnListView.IsChecked = false;
                btnDetailsView.IsChecked = false;
                return;
            }
            GridView gridView = this.lstImageView.View as GridView;
            // These are the same fixed widths the size handlers enforce in thumbnail and list
            // modes: 100, 80, 100 and 150.
            gridView.Columns[0].Width = 100;
            gridView.Columns[1].Width = 80;
            gridView.Columns[2].Width = 100;
            gridView.Columns[3].Width = 150;
            ThumbnailMode();
            // imgMode is changed only after the restyle, so until that point the header handlers
            // still apply the previous mode's rules.
            imgMode = BDJDataCollection.SpecialFeatures.Thumbnail;
        }

        /// <summary>
        /// Applies the thumbnailStyle resource to lstImageView and tags every item as Thumbnail. It
        /// then refreshes the default collection view and sets the three toggles. The previous view
        /// and style are kept in the gridView and listView fields; any failure is swallowed.
        /// </summary>
        private void ThumbnailMode()
        {
            try
            {
                gridView = this.lstImageView.View as GridView;
                listView = this.lstImageView.Style;
                // The style comes from the window's own Resources by key. A missing key yields
                // null, which clears the list's style.
                this.lstImageView.SetValue(FrameworkElement.StyleProperty, this.Resources["thumbnailStyle"] as Style);

                ObservableCollection<BDJDataCollection.ImageItem> imageItems = this.imageItems;
                gridView.SetValue(GridView.ColumnHeaderContainerStyleProperty, FindResource("DetailModeHeaderStyle"));

                foreach (var item in imageItems)
                {
                    // Each item's SpecialFeatures is set to the mode, for the item templates to
                    // draw by.
                    item.SpecialFeatures = BDJDataCollection.SpecialFeatures.Thumbnail;
                }
                ICollectionView dataView = CollectionViewSource.GetDefaultView(this.lstImageView.ItemsSource);
                // Refreshing the default view re-renders the items after their mode changed.
                dataView.Refresh();

                btnThumbnailView.IsChecked = true;
                btnListView.IsChecked = false;
                btnDetailsView.IsChecked = false;
            }
            catch
            {
                //nop
            }
        }

		/// <summary>
		/// Switches to list mode with the same guard against unchecking and the same fixed-width
		/// reset as the thumbnail button.
		/// </summary>
		private void btnListView_Click(object sender, RoutedEventArgs e)
		{
            //プレビュー(List表示)
            if (btnListView.IsChecked.Value == false)
            {
                btnThumbnailView.IsChecked = false;
                btnListView.IsChecked = true;
                btnDetailsView.IsChecked = false;
                return;
            }
            GridView gridView = this.lstImageView.View as GridView;
            gridView.Columns[0].Width = 100;
            gridView.Columns[1].Width = 80;
            gridView.Columns[2].Width = 100;
            gridView.Columns[3].Width = 150;
            ListMode();
            imgMode = BDJDataCollection.SpecialFeatures.List;
        }

        /// <summary>
        /// Like ThumbnailMode, but it clears the list's local style so the default style applies,
        /// and tags items as List.
        /// </summary>
        private void ListMode()
        {
            try
            {
                gridView = this.lstImageView.View as GridView;
                listView = this.lstImageView.Style;
                // Setting the Style property to null removes the thumbnail style that
                // ThumbnailMode may have set.
                this.lstImageView.SetValue(FrameworkElement.StyleProperty, null);

                ObservableCollection<BDJDataCollection.ImageItem> imageItems = this.imageItems;
                gridView.SetValue(GridView.ColumnHeaderContainerStyleProperty, FindResource("DetailModeHeaderStyle"));

                foreach (var item in imageItems)
                {
                    item.SpecialFeatures = BDJDataCollection.SpecialFeatures.List;
                }
                ICollectionView dataView = CollectionViewSource.GetDefaultView(this.lstImageView.ItemsSource);
                dataView.Refresh();

                btnListView.IsChecked = true;
                btnThumbnailView.IsChecked = false;
                btnDetailsView.IsChecked = false;
            }
            catch
            {
                //nop
            }
        }

		/// <summary>
		/// Switches to detail mode. After this, the header size handlers clamp widths to the window
		/// instead of fixing them.
		/// </summary>
		private void btnDetailsView_Click(object sender, RoutedEventArgs e)
		{
            //プレビュー(Detail表示)
            if (btnDetailsView.IsChecked.Value == false)
            {
                btnThumbnailView.IsChecked = false;
                btnListView.IsChecked = false;
                btnDetailsView.IsChecked = true;
                return;
            }
            GridView gridView = this.lstImageView.View as GridView;
            gridView.Columns[0].Width = 100;
            gridView.Columns[1].Width = 80;
            gridView.Columns[2].Width = 100;
            gridView.Columns[3].Width = 150;
            DetailMode();
            imgMode = BDJDataCollection.SpecialFeatures.Detail;
        }

        /// <summary>
        /// Clears the list style and tags items as Detail. Unlike the other two modes, it does not
        /// update the listView field.
        /// </summary>
        private void DetailMode()
        {
            try
            {
                gridView = this.lstImageView.View as GridView;
                this.lstImageView.SetValue(FrameworkElement.StyleProperty, null);

                ObservableCollection<BDJDataCollection.ImageItem> imageItems = this.imageItems;
                gridView.SetValue(GridView.ColumnHeaderContainerStyleProperty, FindResource("DetailModeHeaderStyle"));

                foreach (var item in imageItems)
                {
                    item.SpecialFeatures = BDJDataCollection.SpecialFeatures.Detail;
                }
                ICollectionView dataView = CollectionViewSource.GetDefaultView(this.lstImageView.ItemsSource);
                dataView.Refresh();

                btnDetailsView.IsChecked = true;
                btnThumbnailView.IsChecked = false;
                btnListView.IsChecked = false;
            }
            catch
            {
                //nop
            }
        }

        /// <summary>
        /// Replaces the list contents with a single message row whose title is the localized text
        /// for messageId, tagged as Disk. The view is refreshed and totals updated, but this is
        /// done only while isWaitingView is set; otherwise the call does nothing.
        /// </summary>
        private void DiskWaitingMode(string messageId)
        {
            if (isWaitingView)
            {
                ObservableCollection<BDJDataCollection.ImageItem> imageItems = ImageItems;
                // Clearing first leaves the message row as the only entry until real titles are
                // loaded again.
                imageItems.Clear();
                BDJDataCollection.ImageItem imageItem = new BDJDataCollection.ImageItem();
                imageItem.Title = this.stringLoader.GetString(messageId);
                // The placeholder gets index 0, and the Disk tag gives it its own presentation
                // apart from the three view modes.
                imageItem.CurrentIndex = 0;
                imageItem.SpecialFeatures = BDJDataCollection.SpecialFeatures.Disk;
                ImageItems.Add(imageItem);
                listView = this.lstImageView.Style;
                gridView = this.lstImageView.View as GridView;

                gridView.SetValue(GridView.ColumnHeaderContainerStyleProperty, FindResource("DetailModeHeaderStyle"));

                foreach (var item in imageItems)
                {
                    item.SpecialFeatures = BDJDataCollection.SpecialFeatures.Disk;
                }
                ICollectionView dataView = CollectionViewSource.GetDefaultView(this.lstImageView.ItemsSource);
                dataView.Refresh();

                // update the information on the selected items
                UpdateSelectItemsInfo();
            }
        }

		/// <summary>
		/// Checks every title and updates the totals. The import button is disabled here as it is
		/// after a format change.
		/// </summary>
		private void btnSelectAllContent_Click(object sender, RoutedEventArgs e)
		{
			ObservableCollection<BDJDataCollection.ImageItem> imageItems = this.imageItems;
			foreach (var item in imageItems)
			{
				item.Status = true;
			}
			this.btnBeginImport.IsEnabled = false;
            // update the information on the selected items
            UpdateSelectItemsInfo();
		}

		/// <summary>
		/// Unchecks every title, disables import and updates the totals, which then count no
		/// selected items.
		/// </summary>
		private void btnSelectNoneContent_Click(object sender, RoutedEventArgs e)
		{
			ObservableCollection<BDJDataCollection.ImageItem> imageItems = this.imageItems;
			foreach (var item in imageItems)
			{
				item.Status = false;
			}
			this.btnBeginImport.IsEnabled = false;
            // update the information on the selected items
            UpdateSelectItemsInfo();
		}

        /// <summary>
        /// A title's check box in the thumbnail, list or detail view: its Status is bound, so only
        /// the totals are updated.
        /// </summary>
        private void chkThumbnail_Click(object sender, RoutedEventArgs e)
        {
            UpdateSelectItemsInfo();
        }

        /// <summary>
        /// The list-mode check box has the same bound Status, so only the totals need recounting.
        /// </summary>
        private void chkListView_Click(object sender, RoutedEventArgs e)
        {
            UpdateSelectItemsInfo();
        }

        /// <summary>
        /// The detail-mode check box recounts the totals the same way.
        /// </summary>
        private void chkDetailView_Click(object sender, RoutedEventArgs e)
        {
            UpdateSelectItemsInfo();
        }
        #endregion
		#endregion

	}
}
