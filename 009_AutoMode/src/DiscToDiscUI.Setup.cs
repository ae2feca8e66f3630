/*
 * Restores a window's saved settings, then sets up its controls, authoring server, format and
 * drive lists, and the source-drive preview. InitPrivateVariable fills fields such as m_Volume and
 * m_Muting from the register editor. LoadInitInfo and SetPlayWindow later push those fields into
 * the slider, mute images and preview host, so the read must come first. Choosing a source drive
 * starts a background thread that asks discImporter for the disc type, then posts back to the
 * window's thread to pick a play dispatcher and build the preview. Drive arrivals and removals are
 * applied to the lists on the window's thread.
 */
namespace AutoMode
{
    #region Using Derictives

    using System;
    using System.Text;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Documents;
    using System.Windows.Controls;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.IO;

    using BDJDataCollection;

    using ImporterWrapper;
    using ExporterWrapper;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using MenuTemplateDll;
    using System.Windows.Threading;
    using System.Diagnostics;
    using Drawing = System.Drawing;
    using System.Runtime.Versioning;
    using OnimushaUICommon;
    using System.Linq;
    using System.Windows.Forms.Design;
    #endregion

    public partial class DiscToDiscUI : Window,
                                        DiscEventObserverRef,
                                        IDeviceObserverRef,
                                        ExporterWrapper.IVolumeCallback,
                                        IManagerCallback
    {

        #region Private Functions
        
        /// <summary>
        /// 前回の終了状態を読み込む
        /// </summary>
        private void InitPrivateVariable()
        {
            // Any exception ends the method at the line that threw, with no message. Every field
            // after that point, strPlayTimeSource included, keeps the value it already had.
            try
            {
                // The strings start as null so that, when DiscHDDType is neither HDD nor Disc,
                // every helper call below sees null and leaves its field at its default.
                string strMuting = null;
                string strVolume = null;
                string strImportAllPictures = null;
                string strSourceDrive = null;
                string strReservedDiskSize = null;
                string strUseHardwareTranscoder = null;

                // Both branches read the same keys. Muting, Volume, ReservedDiskSize and
                // UseHardwareTranscoder come from the Common section in both. Only
                // ATImportAllPictures and ATSourceDrive change section, to HDD or Disc, so each
                // mode keeps its own last source drive and picture choice.
                if (DiscHDDType == OnimushaModule.HDD)
                {
                    strMuting = RegisterEditor.Read(OnimushaType.IMPORTER, OnimushaModule.Common, DiskRegisterItem.Muting.ToString());
                    strVolume = RegisterEditor.Read(OnimushaType.IMPORTER, OnimushaModule.Common, DiskRegisterItem.Volume.ToString());
                    strImportAllPictures = RegisterEditor.Read(OnimushaType.IMPORTER, OnimushaModule.HDD, DiskRegisterItem.ATImportAllPictures.ToString());
                    strSourceDrive = RegisterEditor.Read(OnimushaType.IMPORTER, OnimushaModule.HDD, DiskRegisterItem.ATSourceDrive.ToString());
                    strReservedDiskSize = RegisterEditor.Read(OnimushaType.IMPORTER, OnimushaModule.Common, DiskRegisterItem.ReservedDiskSize.ToString());
                    strUseHardwareTranscoder = RegisterEditor.Read(OnimushaType.IMPORTER, OnimushaModule.Common, DiskRegisterItem.UseHardwareTranscoder.ToString());
                }
                else if (DiscHDDType == OnimushaModule.Disc)
                {
                    strMuting = RegisterEditor.Read(OnimushaType.IMPORTER, OnimushaModule.Common, DiskRegisterItem.Muting.ToString());
                    strVolume = RegisterEditor.Read(OnimushaType.IMPORTER, OnimushaModule.Common, DiskRegisterItem.Volume.ToString());
                    strImportAllPictures = RegisterEditor.Read(OnimushaType.IMPORTER, OnimushaModule.Disc, DiskRegisterItem.ATImportAllPictures.ToString());
                    strSourceDrive = RegisterEditor.Read(OnimushaType.IMPORTER, OnimushaModule.Disc, DiskRegisterItem.ATSourceDrive.ToString());
                    strReservedDiskSize = RegisterEditor.Read(OnimushaType.IMPORTER, OnimushaModule.Common, DiskRegisterItem.ReservedDiskSize.ToString());
                    strUseHardwareTranscoder = RegisterEditor.Read(OnimushaType.IMPORTER, OnimushaModule.Common, DiskRegisterItem.UseHardwareTranscoder.ToString());
                }
                // Each helper overwrites its field only when the stored text is present and
                // usable. For example, an empty or missing Volume entry leaves m_Volume as
                // initialised, and so does a value such as "abc" that int.Parse rejects.
                GetIntRegisterValue(strMuting, ref m_Muting);
                GetIntRegisterValue(strVolume, ref m_Volume);
                GetIntRegisterValue(strImportAllPictures, ref m_IsImportAllPictures);
                GetStringRegisterValue(strSourceDrive, ref this.strSourceDrive);
                GetDoubleRegisterValue(strReservedDiskSize, ref m_ReservedDiskSize);
                GetIntRegisterValue(strUseHardwareTranscoder, ref m_IsUseHardEncode);

                // Each of the three burn formats, DVD_Video, HDMV and BD_J, has its own saved
                // theme id, theme name and thumbnail path. Each is read with the format name and a
                // Default* item plus a field name. As above, an empty result leaves the field's
                // earlier value in place.
                string strDVDThemeId = RegisterEditor.Read(OnimushaType.TEMUJIN, BurnFormat.DVD_Video.ToString(), DiskRegisterItem.DefaultThemeId.ToString(), DiskRegisterItem.ThemeId.ToString());
                string strDVDThemeName = RegisterEditor.Read(OnimushaType.TEMUJIN, BurnFormat.DVD_Video.ToString(), DiskRegisterItem.DefaultThemeName.ToString(), DiskRegisterItem.name.ToString());
                string strDVDThumbnailPath = RegisterEditor.Read(OnimushaType.TEMUJIN, BurnFormat.DVD_Video.ToString(), DiskRegisterItem.DefaultThumbnailFilePath.ToString(), DiskRegisterItem.ThumbnailFilePath.ToString());
                GetStringRegisterValue(strDVDThemeId, ref DVDVideoThemeID);
                GetStringRegisterValue(strDVDThemeName, ref DVDVideoThemeName);
                GetStringRegisterValue(strDVDThumbnailPath, ref DVDVideoThumbnailPath);

                string strBDMVThemeId = RegisterEditor.Read(OnimushaType.TEMUJIN, BurnFormat.HDMV.ToString(), DiskRegisterItem.DefaultThemeId.ToString(), DiskRegisterItem.ThemeId.ToString());
                string strBDMVThemeName = RegisterEditor.Read(OnimushaType.TEMUJIN, BurnFormat.HDMV.ToString(), DiskRegisterItem.DefaultThemeName.ToString(), DiskRegisterItem.name.ToString());
                string strBDMVThumbnailPath = RegisterEditor.Read(OnimushaType.TEMUJIN, BurnFormat.HDMV.ToString(), DiskRegisterItem.DefaultThumbnailFilePath.ToString(), DiskRegisterItem.ThumbnailFilePath.ToString());
                GetStringRegisterValue(strBDMVThemeId, ref BDMVThemeID);
                GetStringRegisterValue(strBDMVThemeName, ref BDMVThemeName);
                GetStringRegisterValue(strBDMVThumbnailPath, ref BDMVThumbnailPath);

                string strBDJThemeId = RegisterEditor.Read(OnimushaType.TEMUJIN, BurnFormat.BD_J.ToString(), DiskRegisterItem.DefaultThemeId.ToString(), DiskRegisterItem.ThemeId.ToString());
                string strBDJThemeName = RegisterEditor.Read(OnimushaType.TEMUJIN, BurnFormat.BD_J.ToString(), DiskRegisterItem.DefaultThemeName.ToString(), DiskRegisterItem.name.ToString());
                string strBDJThumbnailPath = RegisterEditor.Read(OnimushaType.TEMUJIN, BurnFormat.BD_J.ToString(), DiskRegisterItem.DefaultThumbnailFilePath.ToString(), DiskRegisterItem.ThumbnailFilePath.ToString());
                GetStringRegisterValue(strBDJThemeId, ref BDJThemeID);
                GetStringRegisterValue(strBDJThemeName, ref BDJThemeName);
                GetStringRegisterValue(strBDJThumbnailPath, ref BDJThumbnailPath);

                // The play-time source text is loaded last, so it is only set when every register
                // read above it succeeded.
                strPlayTimeSource = stringLoader.GetString(IMP_DI_01_RES_28);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets intValue only for non-null, non-empty text that int.Parse accepts. Text that fails
        /// to parse or overflows, such as "1.5" or "99999999999", throws inside the try and is
        /// swallowed, so the caller's field keeps its current value.
        /// </summary>
        private void GetIntRegisterValue(string strRegisterValue, ref int intValue)
        {
            try
            {
                if (strRegisterValue != null && strRegisterValue != "")
                {
                    intValue = int.Parse(strRegisterValue);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same pattern as GetIntRegisterValue but for doubles. The field changes only when
        /// double.Parse succeeds, and a parse failure leaves the caller's value untouched.
        /// </summary>
        private void GetDoubleRegisterValue(string strRegisterValue, ref double doubleValue)
        {
            try
            {
                if (strRegisterValue != null && strRegisterValue != "")
                {
                    doubleValue = double.Parse(strRegisterValue);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies the text only when it is non-empty. A saved empty string therefore cannot clear a
        /// field that already holds a value; it is treated the same as a missing entry.
        /// </summary>
        private void GetStringRegisterValue(string strRegisterValue, ref string stringValue)
        {
            try
            {
                if (strRegisterValue != null && strRegisterValue != "")
                {
                    stringValue = strRegisterValue;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 表示の初期化
        /// </summary>
        private bool LoadInitInfo()
        {
            // Applies the fields read by InitPrivateVariable to the controls. It returns false
            // only if a control access throws.
            try
            {
                // isInitSlider stays true while the slider and the picture checkbox are set from
                // the saved values, and is lowered once they are done.
                isInitSlider = true;

                // The slider runs from 0 to 100 in steps of 1 (10 for a large step). WPF coerces
                // Value into that range, so a saved volume of 150 shows as 100, while m_Volume
                // itself stays 150.
                sliderVolume.Minimum = 0;
                sliderVolume.Maximum = 100;
                sliderVolume.SmallChange = 1;
                sliderVolume.LargeChange = 10;
                sliderVolume.Value = m_Volume;

                // Only a stored value of exactly 1 counts as muted. Any other number, such as 0 or
                // 2, shows the speaker image and the muting tooltip.
                if (m_Muting == 1)
                {
                    imageMuting.Visibility = Visibility.Visible;
                    imageSpeaker.Visibility = Visibility.Collapsed;
                    btnTrumpet.ToolTip = stringLoader.GetString(BUTTON_SOUND_TOOLTIP);
                }
                else
                {
                    imageMuting.Visibility = Visibility.Collapsed;
                    imageSpeaker.Visibility = Visibility.Visible;
                    btnTrumpet.ToolTip = stringLoader.GetString(BUTTON_MUTING_TOOLTIP);
                }

                // As with muting, only 1 checks the box; every other value leaves it unchecked.
                if (m_IsImportAllPictures == 1)
                {
                    chkImportAllPictures.IsChecked = true;
                }
                else
                {
                    chkImportAllPictures.IsChecked = false;
                }
                isInitSlider = false;

                // The hardware-encode checkbox is set only when the board check returns true.
                // Otherwise the saved m_IsUseHardEncode value is ignored here and the checkbox
                // keeps whatever state it already had.
                m_isExistHardEncode = OnimushaOptions.IsTsubakiBoardInstalled();
                if (m_isExistHardEncode)
                {
                    if (m_IsUseHardEncode == 1)
                    {
                        this.chkHardEncode.IsChecked = true;
                    }
                    else
                    {
                        this.chkHardEncode.IsChecked = false;
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// オーサリングエンジンの初期化
        /// </summary>
        /// <returns></returns>
        private bool InitAuthoringServer()
        {
            // Re-entry guard. The flag is raised before initialisation and stays raised after
            // success, so any later call returns false here without touching the server again.
            if (bAuthoringServerIsInitialling)
            {
                return false;
            }

            // When cancel was already clicked, the wait handle is signalled so whatever waits on
            // it can proceed, and nothing is initialised.
            if (isCancelClicked)
            {
                cloingEventWaitHandle.Set();
                return false;
            }

            try
            {
                // A missing server marks the attempt as failed without showing a message; the
                // null-instance case below does show one.
                if (CheckAuthoringServerExist() == false)
                {
                    bAuthoringServerIsInitialling = false;
                    bAuthoringServerInitialFailed = true;
                    return false;
                }

                AuthoringServerManager instance = AuthoringServerManager.GetAuthoringServerManagerInstance;
                if (instance == null)
                {
                    this.Activate();
                    OnimushaUICommon.MessageBox.Show(
                        MessageBoxManager.EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED,
                        MessageBoxManager.MES_OMK_TITLE,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    bAuthoringServerIsInitialling = false;
                    bAuthoringServerInitialFailed = true;
                    return false;
                }
                // On-the-fly mode is chosen only for BDJ output when IsOnTheFly() is true and the
                // source is HDD. Every other combination gets DISC_ON_THE_FLY_NONE. For example,
                // BDJ from a Disc source, or DVDVideo from HDD, both end up with NONE.
                if (this.discOutputType == BDJ)
                {
                    if (AuthoringServerManager.IsOnTheFly())
                    {
                        if (DiscHDDType == OnimushaModule.HDD)
                        {
                            instance.SetOnTheFly(discOnTheFlyType.OnTheFly);
                        }
                        else
                        {
                            instance.SetOnTheFly(discOnTheFlyType.DISC_ON_THE_FLY_NONE);
                        }
                    }
                    else
                    {
                        instance.SetOnTheFly(discOnTheFlyType.DISC_ON_THE_FLY_NONE);
                    }
                }
                else
                {
                    instance.SetOnTheFly(discOnTheFlyType.DISC_ON_THE_FLY_NONE);
                }

                // The flag is raised before the status check. Each failure path below lowers it
                // again and sets bAuthoringServerInitialFailed, so a later call is allowed to
                // retry.
                bAuthoringServerIsInitialling = true;        
                // enInitialize starts as success. If discOutputType matches no case in the switch,
                // it stays success, so the method reaches the success branch with curBurnFormat
                // unchanged.
                ExporterWrapper.AuthoringServerResult enInitialize = ExporterWrapper.AuthoringServerResult.ResultSucess;
                if (instance.CheckAuthoringServerStatus() != AuthoringServerResult.ResultSucess)
                {
                    this.Activate();
                    OnimushaUICommon.MessageBox.Show(
                        MessageBoxManager.EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED,
                        MessageBoxManager.MES_OMK_TITLE,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    bAuthoringServerIsInitialling = false;
                    bAuthoringServerInitialFailed = true;
                    return false;
                }

                ExporterWrapper.CIDiscExporterWrapper.RegisterCancelAutoPlay();

                // Each output type picks curBurnFormat and whether BDJAuthoringServer is set. The
                // DVD and BDAV types all use InitializeWithWritingMode with the generic video type
                // and differ only in the writing mode passed.
                switch (discOutputType)
                {
                    #region DVD-Video/HD Movie

                    // HDMV shares the DVD-Video writing mode and burn format here. Both pass
                    // DvdType.DvdtTypeGenericVideoDvd, and only the writing mode tells them apart.
                    case DVDVideo:
                    case HDMV:
                        curBurnFormat = BurnFormat.DVD_Video;
                        enInitialize = instance.InitializeWithWritingMode(ExporterWrapper.DvdType.DvdtTypeGenericVideoDvd, null, 0, ExporterWrapper.DvdWritingMode.WritingModeDvdVideo);
                        this.BDJAuthoringServer = false;
                        break;

                    #endregion

                    #region DVDVR

                    case DVDVR:
                        curBurnFormat = BurnFormat.DVD_VR;
                        enInitialize = instance.InitializeWithWritingMode(ExporterWrapper.DvdType.DvdtTypeGenericVideoDvd, null, 0, ExporterWrapper.DvdWritingMode.WritingModeDvdDashVr);
                        this.BDJAuthoringServer = false;
                        break;

                    #endregion

                    #region BDAV

                    case BDAV:
                        curBurnFormat = BurnFormat.BDAV;
                        enInitialize = instance.InitializeWithWritingMode(ExporterWrapper.DvdType.DvdtTypeGenericVideoDvd, null, 0, ExporterWrapper.DvdWritingMode.WritingModeBdBdav);
                        this.BDJAuthoringServer = false;
                        break;
                    #endregion

                    #region BDJava

                    // BD-J is the only type that uses plain Initialize with the BDJ server type
                    // and no writing mode. It is also the only one that keeps the result in
                    // asInitResult and sets BDJAuthoringServer to true.
                    case BDJ:
                        curBurnFormat = BurnFormat.BD_J;
                        enInitialize = instance.Initialize(ExporterWrapper.DvdType.DvdTypeAuthoringServerBdj, null, 0);
                        asInitResult = enInitialize;
                        this.BDJAuthoringServer = true;
                        break;

                        #endregion
                }

                // A missing Java module gets its own message. Every other failure result shows the
                // generic initialisation error, and both paths mark the attempt as failed.
                if (enInitialize != ExporterWrapper.AuthoringServerResult.ResultSucess)
                {
                    this.Activate();
                    if (enInitialize == AuthoringServerResult.RusultErrorJavaMoudleNotInstalled)
                    {
                        OnimushaUICommon.MessageBox.Show(
                            MessageBoxManager.OMK_MES_NOTFOUND_JAVA_SOFTWARE_BDJ,
                           MessageBoxManager.MES_OMK_TITLE,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                    }
                    else
                    {
                        OnimushaUICommon.MessageBox.Show(
                        MessageBoxManager.EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED,
                        MessageBoxManager.MES_OMK_TITLE,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    }
                    bAuthoringServerIsInitialling = false;
                    bAuthoringServerInitialFailed = true;
                    return false;
                }
                else
                {
                    // On success the window attaches itself to the instance for its notifications.
                    // The in-progress flag is left true, which makes later calls stop at the guard
                    // above.
                    bAuthoringServerIsInitialling = true;
                    instance.AttachNotify(this);
                    return true;
                }
            }
            catch
            {
                // An exception returns false without a message and without changing the two flags.
                return false;
            }
        }

        /// <summary>
        /// CDドライプを読み込む
        /// </summary>
        private void LoadDestinationDrive()
        {
            // Fills destinationDrives from driverList and selects the first entry. The collection
            // is not cleared here; entries are appended to whatever it already holds.
            try
            {
                // With no burners, one placeholder entry is added. Its Drive and DriveVolumn are
                // the same NO_BURN_DRIVE text formatted with NOT_FIND_BURN_DRIVE, and it is
                // selected.
                if (driverList.Count < 1)
                {
                    SourceDrive driveStruct = new SourceDrive();
                    driveStruct.Drive = string.Format(stringLoader.GetString(NO_BURN_DRIVE), stringLoader.GetString(NOT_FIND_BURN_DRIVE));
                    driveStruct.DriveVolumn = string.Format(stringLoader.GetString(NO_BURN_DRIVE), stringLoader.GetString(NOT_FIND_BURN_DRIVE));
                    destinationDrives.Add(driveStruct);
                    cboDestinationDrive.SelectedIndex = 0;
                    return;
                }
                else
                {
                    // Each burner becomes one entry. Drive is its letter as a path, for example
                    // sbyte 69 becomes "E:\\", and DriveVolumn is the display name discExporter
                    // returns for that letter.
                    for (int i = 0; i < driverList.Count; i++)
                    {
                        DriverInfoWrapper driver = (DriverInfoWrapper)driverList[i];
                        SourceDrive driveStruct = new SourceDrive();
                        string volumnName = string.Empty;

                        driveStruct.Drive = ChangeDestDriveName(driver.driver);
                        discExporter.GetDirveDisplayName(driver.driver, ref volumnName);
                        driveStruct.DriveVolumn = volumnName;
                        destinationDrives.Add(driveStruct);
                    }

                    // The combo's own item count is checked after the adds. If it is still empty,
                    // the placeholder entry is added so there is always something to select.
                    if (cboDestinationDrive.Items.Count < 1)
                    {
                        SourceDrive driveStruct = new SourceDrive();
                        driveStruct.Drive = string.Format(stringLoader.GetString(NO_BURN_DRIVE), stringLoader.GetString(NOT_FIND_BURN_DRIVE));
                        driveStruct.DriveVolumn = string.Format(stringLoader.GetString(NO_BURN_DRIVE), stringLoader.GetString(NOT_FIND_BURN_DRIVE));
                        destinationDrives.Add(driveStruct);
                        cboDestinationDrive.SelectedIndex = 0;
                    }

                    if (cboDestinationDrive.Items.Count > 0)
                    {
                        cboDestinationDrive.SelectedIndex = 0;
                    }
                }
            }
            catch
            { 
            }
        }

        /// <summary>
        /// A burner's drive letter as the drive lists write drives ("E:\\"), so it compares with a
        /// source drive.
        /// </summary>
        private string ChangeDestDriveName(sbyte driver)
        {
            return ((char)driver).ToString() + ":\\";
        }

        /// <summary>
        /// DVDフォーマットを読み込む
        /// </summary>
        private bool DVDFormatLoader()
        {
            bool bResult = false;
            try
            {
                // The list is cleared first, so each call rebuilds it from scratch. When the video
                // theme flag is absent, the list stays empty and the method returns false.
                formatCollection.Clear();
                OutPutItem DiscItem = null;
                discThemeType type = 0;
                // GetUsableThemes fills a flag set. kType_Video is required for any entry at all.
                // The Blu-ray group is added only when kType_BDHDMV or kType_BDJ is also set.
                ExporterWrapper.CIDiscExporterWrapper.GetUsableThemes(ref type);
                if ((type & discThemeType.kType_Video) > 0)
                {
                    // Header items have an empty description, an empty detail and an empty type,
                    // and are marked DiscHeader so they act as group headings rather than
                    // choosable formats.
                    DiscItem = new OutPutItem(stringLoader.GetString("IMP-DI-11_STR_16-1"),
                                                    "",
                                                    "",
                                                    ComboSpecialFeatures.DiscHeader,
                                                    "");
                    formatCollection.Add(DiscItem);

                    DiscItem = new OutPutItem(stringLoader.GetString("IMP-DI-11_STR_17-1"),
                                                       stringLoader.GetString("IMP-DI-11_STR_18-1"),
                                                       stringLoader.GetString("IMP-DI-11_STR_5-1"),
                                                       ComboSpecialFeatures.DiscItem,
                                                       DVDVideo);
                    formatCollection.Add(DiscItem);

                    DiscItem = new OutPutItem(stringLoader.GetString("IMP-DI-11_STR_20-1"),
                                                       stringLoader.GetString("IMP-DI-11_STR_21-1"),
                                                       stringLoader.GetString("IMP-DI-11_STR_5-2"),
                                                        ComboSpecialFeatures.DiscItem,
                                                        DVDVR);
                    formatCollection.Add(DiscItem);

                    if ((type & discThemeType.kType_BDHDMV) > 0 || (type & discThemeType.kType_BDJ) > 0)
                    {
                        DiscItem = new OutPutItem(stringLoader.GetString("IMP-DI-11_STR_22-1"),
                                                        "",
                                                        "",
                                                        ComboSpecialFeatures.DiscHeader,
                                                        "");

                        formatCollection.Add(DiscItem);

                        DiscItem = new OutPutItem(stringLoader.GetString("IMP-DI-11_STR_23-1"),
                                                        stringLoader.GetString("IMP-DI-11_STR_24-1"),
                                                        stringLoader.GetString("IMP-DI-11_STR_5-5"),
                                                        ComboSpecialFeatures.DiscItem,
                                                        BDJ);
                        formatCollection.Add(DiscItem);

                        DiscItem = new OutPutItem(stringLoader.GetString("IMP-DI-11_STR_25-1"),
                                                        stringLoader.GetString("IMP-DI-11_STR_26-1"),
                                                        stringLoader.GetString("IMP-DI-11_STR_5-4"),
                                                        ComboSpecialFeatures.DiscItem,
                                                        HDMV);
                        formatCollection.Add(DiscItem);

                        DiscItem = new OutPutItem(stringLoader.GetString("IMP-DI-11_STR_27-1"),
                                                        stringLoader.GetString("IMP-DI-11_STR_28-1"),
                                                        stringLoader.GetString("IMP-DI-11_STR_5-3"),
                                                        ComboSpecialFeatures.DiscItem,
                                                        BDAV);
                        formatCollection.Add(DiscItem);

                    }
                    strDate = DateLoader.GetCurrentDate();

                    // These indexes follow the order in which items were added above: 0 is the DVD
                    // header, 1 DVDVideo, 2 DVDVR, 3 the Blu-ray header, 4 BDJ, 5 HDMV and 6 BDAV.
                    // Adding or reordering items means changing these numbers. The default case
                    // leaves the selection as it was.
                    switch (discOutputType)
                    {
                        case DVDVideo:
                            cboDVDFormat.SelectedIndex = 1;
                            break;
                        case DVDVR:
                            cboDVDFormat.SelectedIndex = 2;
                            break;
                        case BDJ:
                            cboDVDFormat.SelectedIndex = 4;
                            break;
                        case HDMV:
                            cboDVDFormat.SelectedIndex = 5;
                            break;
                        case BDAV:
                            cboDVDFormat.SelectedIndex = 6;
                            break;
                        default:
                            break;
                    }

                    // The text is formatted with an empty string as its only argument.
                    txtKids.Text = string.Format(stringLoader.GetString(IMP_DI_11_STR_12_1),string.Empty);

                    bResult = true;
                }
                else
                {
                    bResult = false;
                }
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
        
        /// <summary>
        /// プレイ画面の設定
        /// </summary>
        /// <returns></returns>
        private bool SetPlayWindow()
        {
            bool bResult = false;

            try
            {
                // ActualWidth and ActualHeight are only non-zero once the border has been laid
                // out. Before layout the host would be created with a 0 by 0 size.
                int iWidth = (int)borderPlayWindow.ActualWidth;
                int iHeight = (int)borderPlayWindow.ActualHeight;

                // The host's position is the border's top-left corner translated into the
                // coordinates of this window's parent.
                Point ptLayout = borderPlayWindow.TranslatePoint(new Point(0, 0), (UIElement)this.Parent);
                // The host is created with the border's position and size, placed inside the
                // border, and tied to discImporter. The saved volume and mute state are then
                // pushed into its volume control, so the preview starts with the user's last
                // settings.
                host = new CPreviewHwndHost((int)ptLayout.X, (int)ptLayout.Y, iWidth, iHeight);

                host.SetDVDFlags(true);
                borderPlayWindow.Child = host;
                host.SetManagedClass(discImporter);
                host.SetWindowToHandler();
                host.SetVolumnCallback(this);                              
                host.pVolumeControl.SetVolume(m_Volume);
                if (m_Muting == 1)
                {
                    host.pVolumeControl.SetMute(true);
                }
                else
                {
                    host.pVolumeControl.SetMute(false);
                }
                bResult = true;
            }
            catch (Exception ex)
            {
                // Any failure shows the exception text as a warning and returns false. The caller
                // then skips attaching observers and refreshing contents.
                this.Activate();
                OnimushaUICommon.MessageBox.Show(ex.Message.ToString(),
                    MessageBoxManager.MES_OMK_TITLE,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                bResult = false;
            }

            return bResult;
        }
        
        /// <summary>
        /// プレイ開始
        /// </summary>
        private bool VideoPlay()
        {
            // Always starts from the first file, index 0. The status icons switch only when Play()
            // returns true, but the method still returns true when Play() returns false. It
            // returns false only when an exception is thrown.
            try
            {
                discImporter.SetCurrentFile(0);

                if (discImporter.Play())
                {
                    imgPausedStatus.Visibility = Visibility.Hidden;
                    imgPlayingStatus.Visibility = Visibility.Visible;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 再生時間イベント発生するとき、処理
        /// </summary>
        private void OnTimedEvent(object source, EventArgs e)
        {
            ShowPriviewPos();
        }

        /// <summary>
        ///　再生時間画面表示
        /// </summary>
        private void ShowPriviewPos()
        {
            // Invoke is synchronous, so the caller waits until UpdatePriviewPos has run on the
            // window's thread.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new UpdateShowPreviewPos(UpdatePriviewPos));
        }

        /// <summary>
        /// 再生時間制御
        /// </summary>
        private void UpdatePriviewPos()
        {
            // The position is left alone while paused or stopped and while IsChangedManually is
            // set. Otherwise the update is delegated to playDispatcher, which is the BD-J or
            // normal dispatcher chosen when the source disc was detected.
            if (playStatus == PlayStatus.PAUSE ||
                playStatus == PlayStatus.STOP)
            {
                return;
            }

            if (IsChangedManually)
            {
                return;
            }
            playDispatcher.UpdatePriviewPos();
        }

        //デバイス見つかるの時間イベント
        private void OnDeviceDetectedTimedEvent(object source, EventArgs e)
        {
            // The timer is stopped before the scan so ticks cannot pile up while it runs; the scan
            // restarts it when it finishes.
            deviceDetectTimer.Stop();
            DeviceDetectedThread();
        }

        //デバイス見つかるスタート
        private void DeviceDetectedThread()
        {
            // BeginInvoke returns at once and runs the scan later on the window's thread, where
            // the drive lists can be changed.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new newLoadDrivesThread(newDeviceDetectedThreadFunc));
        }

        //デバイス見つかる
        private void newDeviceDetectedThreadFunc()
        {
            try
            {
                // Polls readiness of non-CD drives against the snapshot taken on the previous
                // pass. A drive whose IsReady flipped to true is reported as added; one that
                // flipped to false is reported as removed. A drive missing from the snapshot is
                // reported as added whatever its readiness. For example, "F:\\" appearing ready
                // reports added once, and the next pass, still ready, reports nothing.
                System.IO.DriveInfo[] allDrives = System.IO.DriveInfo.GetDrives();
                foreach (System.IO.DriveInfo d in allDrives)
                {
                    if (d.DriveType != System.IO.DriveType.CDRom)
                    {
                        bool bIsReady = false;

                        if (localDrivesInfo.TryGetValue(d.Name, out bIsReady))
                        {
                            if (!bIsReady.Equals(d.IsReady))
                            {
                                if (d.IsReady)
                                {
                                    string volumeNameOther = string.Empty;
                                    // The first character of a name like "F:\\" is the drive
                                    // letter, cast to sbyte because the display-name call takes
                                    // the letter in that form.
                                    sbyte driveOther = (sbyte)d.Name[0];
                                    discExporter.GetDirveDisplayName(driveOther, ref volumeNameOther);
                                    UpdateDeviceInfo(ImporterWrapper.deviceEvent.deviceAdded, d.Name, volumeNameOther);
                                }
                                else
                                {
                                    // A removal passes a single space as the label; only the drive
                                    // name is used to find the entry.
                                    UpdateDeviceInfo(ImporterWrapper.deviceEvent.deviceRemoved, d.Name, " ");
                                }
                            }
                        }
                        else
                        {
                            string volumeNameOther = string.Empty;
                            sbyte driveOther = (sbyte)d.Name[0];
                            discExporter.GetDirveDisplayName(driveOther, ref volumeNameOther);
                            UpdateDeviceInfo(ImporterWrapper.deviceEvent.deviceAdded, d.Name, volumeNameOther);
                        }
                    }
                }

                // The snapshot is rebuilt from the current drive set. A drive that vanishes from
                // GetDrives altogether produces no event here; it simply drops out of the
                // snapshot. CD drives are recorded as always ready, so they are never reported by
                // this poll.
                localDrivesInfo.Clear();

                foreach (System.IO.DriveInfo d in allDrives)
                {
                    if (d.DriveType == System.IO.DriveType.CDRom)
                    {
                        localDrivesInfo.Add(d.Name, true);
                    }
                    else
                    {
                        localDrivesInfo.Add(d.Name, d.IsReady);
                    }
                }

                deviceDetectTimer.Start();
            }
            catch
            {

            }
        }

        /// <summary>
        /// IDeviceObserverRef: a drive came or went (from the device window, the hard-disk poll or
        /// a disc that cannot be read). The list is changed on the UI thread.
        /// </summary>
        public void UpdateDeviceInfo(ImporterWrapper.deviceEvent devent, string drive, string driveWithLabel)
        {
            // Values other than added and removed are ignored. Both calls queue the work and
            // return before the list has changed.
            if (devent == ImporterWrapper.deviceEvent.deviceAdded)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpdateDeviceWhenDeviceArrival(cllOccurDeviceArrival), drive, driveWithLabel);
            }
            else if (devent == ImporterWrapper.deviceEvent.deviceRemoved)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpdateDeviceWhenDeviceDeleted(cllOccurDeviceDeleted), drive, driveWithLabel);
            }
        }

        /// <summary>
        /// Takes the drive out of the source list. When it was the chosen source its titles and
        /// preview are cleared; an empty list gets the "cannot find drive" entry.
        /// </summary>
        private void cllOccurDeviceDeleted(string drive, string driveWithLabel)
        {
            try
            {
                // The entry is matched by exact Drive text, such as "F:\\". An unknown drive
                // returns without any change.
                int index = -1;
                for (int i = 0; i < sourceDrives.Count; i++)
                {
                    if (drive.Equals(sourceDrives[i].Drive))
                    {
                        index = i;
                        break;
                    }
                }
                if (index < 0)
                {
                    return;
                }

                // This comparison must come before RemoveAt, while index still points at the
                // removed item. When the removed drive is the one selected, playback is stopped
                // and its thumbnails, file names, disc type and preview are cleared, and the
                // empty-preview border is shown.
                if (cboSourceDrive.SelectedIndex == index)
                {
                    discImporter.Stop();
                    isPlay = false;
                    playStatus = PlayStatus.STOP;
                    imgPausedStatus.Visibility = Visibility.Collapsed;
                    imgPlayingStatus.Visibility = Visibility.Collapsed;
                    seekBarPlay.Value = 0;
                    imageItems.Clear();
                    m_FileNameList.Clear();
                    isGetListComplete = false;
                    txtDiscType.Text = string.Empty;
                    borderNoneWindow.Visibility = Visibility.Visible;
                    borderPlayWindow.Visibility = Visibility.Collapsed;
                }
                sourceDrives.RemoveAt(index);

                // The placeholder keeps the list from ever being empty; its Drive and DriveVolumn
                // both hold the CANNOT_FIND_DRIVE text.
                if (sourceDrives.Count < 1)
                {
                    SourceDrive noDrive = new SourceDrive();
                    noDrive.Drive = stringLoader.GetString(CANNOT_FIND_DRIVE);
                    noDrive.DriveVolumn = stringLoader.GetString(CANNOT_FIND_DRIVE);
                    sourceDrives.Add(noDrive);
                }
                // Removing the selected item leaves the combo with no selection, so the first
                // entry is selected again, which raises the selection handler for it.
                if (cboSourceDrive.SelectedIndex < 0)
                {
                    cboSourceDrive.SelectedIndex = 0;
                }
                UpdateSelectItemsInfo();
            }
            catch
            {
            }
        }

        /// <summary>
        /// A new drive is looked for by the drive scan, which adds it when it holds a source of
        /// this window's kind; the "cannot find drive" entry goes first.
        /// </summary>
        private void cllOccurDeviceArrival(string drive, string driveWithLabel)
        {
            try
            {
                // The placeholder is recognised by its Drive text equalling the CANNOT_FIND_DRIVE
                // string. It is only cleared when it is the sole entry, so it does not remain next
                // to real drives.
                if (sourceDrives.Count == 1 && sourceDrives[0].Drive.Equals(stringLoader.GetString(CANNOT_FIND_DRIVE)))
                {
                    sourceDrives.Clear();
                }
                LoadedDrives();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 時間フォーマットを作る
        /// </summary>
        private string FormatTime(long second)
        {
            // The argument is in milliseconds and is truncated to whole seconds, then split into
            // hours, minutes and seconds. For example, 3723500 ms gives 3723 s, which is 1 h, 2
            // min and 3 s, shown as "01:02:03". The "00" format sets only a minimum width, so 100
            // hours prints as "100".
            long time = second / 1000;
            long h = time / (60 * 60);
            time -= h * 60 * 60;

            long m = time / 60;
            time -= m * 60;

            long s = time;

            string playTimeInfo =  h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");

            return playTimeInfo;
        }
        
        //利用可能なDVDドライブを選ぶ
        private void SelectDiscDrive()
        {
            // Any detection thread still running from an earlier selection is aborted before a new
            // one starts, so only the latest drive choice goes on to update the window.
            if (threadSelectDiscDrive != null)
            {
                if (threadSelectDiscDrive.IsAlive)
                {
                    threadSelectDiscDrive.Abort();
                }
            }

            ThreadStart threadStartSelectDiscDrive = new ThreadStart(SelectDiscDriveFun);
            threadSelectDiscDrive = new Thread(threadStartSelectDiscDrive);
            // A background thread does not keep the process alive if the window closes while
            // detection is still running.
            threadSelectDiscDrive.IsBackground = true;
            threadSelectDiscDrive.Start();
        }

        //利用可能なDVD以外全部消しる
        private void SelectDiscDriveFun()
        {
            try
            {
                // Runs on the worker thread. It selects the drive, fills m_IsCopyProtection by
                // reference and asks for the disc type, then posts the results to the window's
                // thread. If any of these calls throws, nothing is posted.
                discImporter.SelectDiscDrive(m_StrSelectComboItem, ref m_IsCopyProtection);

                // bdType is reset before each detection. It becomes BDJava only later, on the
                // window's thread, once the BD-J XML check passes.
                bdType = DiscType.Others;
                discType = this.discImporter.GetDiscType(m_StrSelectComboItem, isDisk);

                SelectDiscDriveDlgtFun();
            }
            catch
            {
                
            }          
        }

        private void SelectDiscDriveDlgtFun()
        {
            // Hands control back to the window's thread; the controls below may only be touched
            // there.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DlgtSelectDiscDrive(CallSelectDiscDriveDlgtFun));
        }

        private void CallSelectDiscDriveDlgtFun()
        {
            try
            {
                // The label of the currently selected entry is read here; it is passed along if
                // the disc turns out to be unreadable.
                string strDriveName = (cboSourceDrive.SelectedItem as SourceDrive).Drive;
                string strDiscType = null;

                #region ディスクタイプ
                // A disc type with no case leaves strDiscType null, which sends the drive down the
                // unreadable path further on.
                switch (discType)
                {
                    // Hard disks and removable disks (the types the HDD mode lists) both show the HARD_DISK_DRIVE string.
                    case dvdDiscType.HardDisk:
                        // HardDisk and RemovableDisk share the same label.
                        strDiscType = stringLoader.GetString(HARD_DISK_DRIVE);
                        break;
                    case dvdDiscType.RemovableDisk:
                        strDiscType = stringLoader.GetString(HARD_DISK_DRIVE);
                        break;
                    case dvdDiscType.DVDVideo:
                        strDiscType = stringLoader.GetString(DVD_VIDEO);
                        break;
                    case dvdDiscType.DVDVRMode1:
                        strDiscType = stringLoader.GetString(DVD_VR1);
                        break;
                    case dvdDiscType.DVDVRMode2:
                        strDiscType = stringLoader.GetString(DVD_VR2);
                        break;
                    case dvdDiscType.HDMV:
                        strDiscType = stringLoader.GetString(HD_DISC);
                        break;
                    case dvdDiscType.AVCHD:
                        strDiscType = stringLoader.GetString(AVCHD_FORMAT_DISC);
                        break;

                    case dvdDiscType.BDAV:
                        strDiscType = stringLoader.GetString(BDAV_FORMAT);
                        break;

                    // A BDJava disc counts as BD-J only when BDJXmlParser.IsExist reports true for
                    // the drive. Otherwise it is labelled BDMV and bdType stays Others.
                    case dvdDiscType.BDJava:
                        if (BDJDataCollection.BDJXmlParser.IsExist(m_StrSelectComboItem))
                        {
                            bdType = DiscType.BDJava;
                            strDiscType = stringLoader.GetString(BDJ_FORMAT);
                        }
                        else
                        {
                            strDiscType = stringLoader.GetString(BDMV_FORMAT);
                        }
                        break;
                }
                #endregion

                #region Bd/BDJ画像
                // For a BD-J disc, the parser is initialised on the selected drive. On success it
                // creates its play units, takes imageItems as its image list and updates the
                // units. On failure bdType falls back to Others, which also skips the play-unit
                // hand-off below.
                if (bdType == DiscType.BDJava)
                {
                    imgItemBDJIndex = 0;
                    bdjparser = new BDJXmlParser();

                    if (!bdjparser.InitializeParser(m_StrSelectComboItem))
                    {
                        bdType = DiscType.Others;
                    }
                    else
                    {
                        bdjparser.CreatePlayUnits();
                        bdjparser.SetInnerImageList(imageItems);
                        bdjparser.UpdatePlayUnits();
                    }

                    Debug.WriteLine("BDJ.........InUI");
                    playDispatcher = new BDJPlayDispatcher(this);
                }
                else
                {
                    playDispatcher = new NormalPlayDispatcher(this);
                }
                #endregion

                txtDiscType.Text = strDiscType;

                // A copy-protected disc shows only the waiting text and returns. No preview host
                // is built and no observer is attached.
                if (m_IsCopyProtection)
                {
                    isWaitingView = true;
                    txtImageView.Text = stringLoader.GetString(IMP_DI_01_RES_40_1);
                    txtImageView.Visibility = Visibility.Visible;
                    lstImageView.Visibility = Visibility.Collapsed;
                    return;
                }

                // An unrecognised disc is treated as removed: an asynchronous removal is queued
                // for the drive, with the combo label passed along, and the disc is ejected.
                if (string.IsNullOrEmpty(strDiscType))
                {
                    UpdateDeviceInfo(ImporterWrapper.deviceEvent.deviceRemoved, m_StrSelectComboItem, strDriveName);

                    // The drive letter is the first character of the path, for example "E:\\"
                    // becomes sbyte 69.
                    sbyte driveUnknowm = (sbyte)m_StrSelectComboItem[0];
                    DiskEject(driveUnknowm);
                    return;
                }

                if (bdType == DiscType.BDJava)
                {
                    // Play-unit pairs from the parser reach the importer only when the parser
                    // returns true for them.
                    List<KeyValuePair<int, int>> playUnitsKeyValue = new List<KeyValuePair<int, int>>();
                    if(bdjparser.GetPlayUnitKeyValue(ref playUnitsKeyValue))
                    {
                        discImporter.SetPlayUnitKeyValue(playUnitsKeyValue);
                    }
                }

                bool bResult = false;
                // Observers are attached only when the preview host was built.
                bResult = SetPlayWindow();

                if (bResult)
                {
                    isInitHost = true;
                    lstImageView.SetValue(FrameworkElement.StyleProperty, this.Resources["thumbnailStyle"] as Style);

                    // Detaching before attaching keeps the window registered exactly once, even
                    // when the source drive is changed many times.
                    discImporter.DetacheObserver(this);
                    discImporter.AttacheObserver(this);
                    discImporter.RefreshContents();

                    bInitDialogCompleted = true;
                }
            }
            catch
            {
            }
        }

        //設定のソースDVDパス
        private void cboSourceDrive_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null selection or an empty combo can occur while the list is being rebuilt; in
                // both cases nothing happens.
                if (cboSourceDrive.SelectedItem == null)
                {
                    return;
                }

                if (cboSourceDrive.Items.Count < 1)
                {
                    return;
                }

                btnMenuChanged.IsEnabled = false;
                string strDriveName = (cboSourceDrive.SelectedItem as SourceDrive).Drive;
                // When the placeholder is chosen, the thumbnail area is emptied, the picture
                // checkbox is cleared and disabled, and all three sizes show zero. No detection
                // thread is started.
                if (strDriveName.Equals(stringLoader.GetString(CANNOT_FIND_DRIVE)))
                {
                    txtImageView.Text = string.Empty;
                    txtImageView.Visibility = Visibility.Visible;
                    lstImageView.Visibility = Visibility.Collapsed;
                    lblWaitingMode.Visibility = Visibility.Hidden;
                    // リファレンスの非表示するとき、チェックボックスをクリアする
                    chkImportAllPictures.IsChecked = false;
                    //リファレンスの取込み可能状態変化するとき、チェックボックスのEnable状態そのままです。
                    chkImportAllPictures.IsEnabled = false;

                    string strReservedSpaceSize = DiskInfoGetter.DiskSpaceFormatConvert_Truncate(0);
                    string strFreeSpace = DiskInfoGetter.DiskSpaceFormatConvert_Truncate(0);
                    string strTotalDiskSize = DiskInfoGetter.DiskSpaceFormatConvert_Truncate(0);
                    txtAllFileSize.Text = string.Format(stringLoader.GetString(ALL_FILE_SIZE), strReservedSpaceSize, strFreeSpace, strTotalDiskSize);

                    return;
                }
                txtAllFileSize.Visibility = Visibility.Visible;
                borderNoneWindow.Visibility = Visibility.Collapsed;
                borderPlayWindow.Visibility = Visibility.Visible;
                                
                // If thumbnails from the previous drive are shown, playback is stopped, the seek
                // bar and play controls are reset and the old lists are cleared before the new
                // drive is read.
                if (lstImageView.Items.Count > 0)
                {
                    txtImageView.Visibility = Visibility.Collapsed;
                    lstImageView.Visibility = Visibility.Visible;

                    this.discImporter.Stop();
                    imgPausedStatus.Visibility = Visibility.Collapsed;
                    imgPlayingStatus.Visibility = Visibility.Collapsed;
                    txtPlayTimeInfo.Visibility = Visibility.Collapsed;

                    isPlay = false;
                    playStatus = PlayStatus.STOP;

                    seekBarPlay.Value = 0;
                    btnStop.IsEnabled = false;
                    btnPlay.ToolTip = string.Format(stringLoader.GetString(BUTTON_PAUSE_TOOLTIP));

                    // tmp refers to the same collection as imageItems, so clearing it clears the
                    // thumbnail source itself.
                    ObservableCollection<ImageItem> tmp = imageItems;
                    tmp.Clear();
                    isGetListComplete = false;

                    //視聴中の動画の合計時間、リストビューの合計ファイルサイズ情報がクリアしなければいけないです。
                    nAllSelectedItemDuration = 0;
                    m_FileNameList.Clear();
                    //サムネール超える時、動画のファイルサイズを含むの情報を表示しました。
                    UpdateSelectItemsInfo();
                }
                isGetListComplete = false;
                //ドライブを変更すると、前のファイルサイズ情報がクリアしなければいけないです。
                nAllSelectedItemDuration = 0;
                // The copy-protection flag is reset so the previous drive's value does not carry
                // over. Detection fills it again for the new drive.
                m_IsCopyProtection = false;
                // isGetListComplete was set to false just above, so this block always runs on a
                // real drive change.
                if (!isGetListComplete)
                {
                    chkImportAllPictures.IsChecked = false;
                    chkImportAllPictures.IsEnabled = false;
                }
                // The drive path must be stored before SelectDiscDrive starts, because the worker
                // thread reads m_StrSelectComboItem to select and classify the disc.
                m_StrSelectComboItem = (cboSourceDrive.SelectedItem as SourceDrive).Drive;
                
                // The importer is prepared for the drive change and the waiting label is shown
                // before detection begins on the background thread.
                discImporter.PrepareChanageDriver();
                lblWaitingMode.Visibility = Visibility.Visible;
                //すべての差込みされるディスクとドライブをロードして利用可能なDVDのみを表示する。
                //資源のロードが終わって、チェックボックスをEnableにするのはで、SwitchStatus関数に移動しました。
                SelectDiscDrive();
            }
            catch
            {
            }
        }

        #endregion

       }
}
