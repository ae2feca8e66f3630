/*
 * Handles the window's callbacks from the authoring-server manager, the drive and disc observers
 * and the system volume. Each callback posts itself with Dispatcher.BeginInvoke to a matching
 * call... handler, which updates the source and destination drive lists, the preview or the volume
 * controls. Shared flags steer which work runs when a new driver list comes back through
 * callNotifyGetDriverListFinish: isStartupCheck, bDeviceAdded, bDeviceRomoved, bDeviceChanged and
 * bAuthoringSeverChanged. Preview goes through one of two IPlayDispatcher classes, and the BDJ one
 * keeps a POSITION that maps a position across a whole title onto the content being played. At the
 * end, InitializeComponent and the two Connect methods tie the XAML elements to fields and
 * handlers.
 */
namespace AutoMode
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using ImporterWrapper;
    using System.Collections;
    using System.Drawing;
    using System.Collections.Generic;
    using ExporterWrapper;
    using OnimushaUICommon;
    using System.Windows.Interop;
    using System.Resources;
    using System.Text;
    using System.Collections.ObjectModel;
    using MenuTemplateDll;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using System.Diagnostics;
    using BDJDataCollection;

    /// <summary>
    /// DiscToDiscUI.xaml の相互作用ロジック
    /// </summary>
    public partial class DiscToDiscUI : Window, DiscEventObserverRef, IDeviceObserverRef, IVolumeCallback, IManagerCallback, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        /// <summary>
        /// Ignored while the startup check is running. For BDJ the new drive is merged into the
        /// destination list directly; otherwise the driver list is rebuilt through the manager.
        /// Errors are swallowed.
        /// </summary>
        private void callNotifyDeviceAdded(SByte sDrive)
        {
            // Every exception in this handler ends in the empty catch below, so a failure leaves
            // the flags as they were set before the failing step.
            try
            {
                if (!isStartupCheck)
                {
                    // Set before either branch because UpdateDestinationDeviceAdded does nothing
                    // unless it is true. callNotifyGetDriverListFinish also tests it first to send
                    // the next driver list to the merge path.
                    bDeviceAdded = true;
                    // Kept so UpdateDestinationDeviceAdded can find the drive that just arrived
                    // when it picks the selection after the rebuild.
                    addedDriveLetter = sDrive;
                    //if bdj import ,plz add to destination as well
                    if (BDJAuthoringServer)
                    {
                        // SortedList.Add throws on a duplicate key, so a drive already listed ends
                        // in the empty catch and the list is not refreshed.
                        SortedList<string, string> updateDestionationDrivelist = new SortedList<string, string>();
                        // The current entries are copied into a SortedList keyed by drive text, so
                        // the merged list comes out in key order, not in the order the drives
                        // arrived.
                        foreach (SourceDrive sd in destinationDrives)
                        {
                            updateDestionationDrivelist.Add(sd.Drive, sd.DriveVolumn);
                        }

                        // Gives the drive in the same text form that this class compares with
                        // SourceDrive.Drive in the other handlers, so the new key can match an
                        // existing entry.
                        string driveLetter = ChangeDestDriveName(sDrive);

                        // Starts as empty, so if GetDirveDisplayName writes nothing to the ref
                        // argument the new entry has an empty volume name.
                        string addedDriveVolumnName = string.Empty;
                        discExporter.GetDirveDisplayName(sDrive, ref addedDriveVolumnName);
                        // If the drive was not listed yet, this entry makes the merged list one
                        // longer than destinationDrives, which is the case
                        // UpdateDestinationDeviceAdded rebuilds for.
                        updateDestionationDrivelist.Add(driveLetter, addedDriveVolumnName);

                        // In BDJ mode the merged list is applied at once, with no driver-list
                        // round trip through the manager.
                        UpdateDestinationDeviceAdded(updateDestionationDrivelist);
                    }
                    else
                    {
                        // The answer comes back through GetDriverListFinish. Because bDeviceAdded
                        // is set, callNotifyGetDriverListFinish merges it through
                        // UpdateDestinationDeviceAdded.
                        AuthoringServerManager.GetAuthoringServerManagerInstance.GetDriverListGen();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 收发信息UI的刷新方法
        /// </summary>
        /// <param name="updateDestinationDriveList">要刷新的盘符集</param>
        private void UpdateDestinationDeviceAdded(SortedList<string, string> updateDestinationDriveList)
        {
            // All resets of bDeviceAdded come after the work, so an exception that lands in the
            // empty catch leaves the flag set.
            try
            {
                // A call that comes after an earlier update has already cleared the flag does
                // nothing.
                if (bDeviceAdded)
                {
                    // Holds the Drive of the entry that was selected before the list is cleared,
                    // so that selection can be found again by name.
                    string curDestinationDriveName = string.Empty;

                    // Only a list that grew triggers a rebuild; an unchanged count just clears the
                    // flag. A shorter list leaves bDeviceAdded set.
                    if (updateDestinationDriveList.Count >= destinationDrives.Count)
                    {
                        // Equal counts mean the drive was already listed. For example, two entries
                        // before and two after change nothing, and only the flag is cleared.
                        if (updateDestinationDriveList.Count.Equals(destinationDrives.Count))
                        {
                            bDeviceAdded = false;
                            return;
                        }
                        else
                        {
                            //get the current selection in the destination
                            curDestinationDriveName = destinationDrives[cboDestinationDrive.SelectedIndex].Drive;
                            //clear the destination drive list
                            destinationDrives.Clear();

                            // An empty list is replaced by one placeholder entry so the combo box
                            // always has an item.
                            if (updateDestinationDriveList.Count < 1)
                            {
                                // The placeholder puts the same formatted no-burner text in Drive
                                // and DriveVolumn.
                                SourceDrive dd = new SourceDrive();
                                dd.Drive = string.Format(stringLoader.GetString(NO_BURN_DRIVE), stringLoader.GetString(NOT_FIND_BURN_DRIVE));
                                dd.DriveVolumn = string.Format(stringLoader.GetString(NO_BURN_DRIVE), stringLoader.GetString(NOT_FIND_BURN_DRIVE));
                                destinationDrives.Add(dd);

                            }
                            else
                            {
                                // A SortedList is enumerated in key order, so destinationDrives is
                                // rebuilt sorted by drive text, whatever its order was before.
                                foreach (KeyValuePair<string, string> item in updateDestinationDriveList)
                                {
                                    // Each key and value pair becomes a new SourceDrive, with the
                                    // drive text as Drive and the display name as DriveVolumn.
                                    SourceDrive dd = new SourceDrive();
                                    dd.Drive = item.Key;
                                    dd.DriveVolumn = item.Value;
                                    destinationDrives.Add(dd);
                                }
                                // A placeholder is also added if the combo box shows no items
                                // after the rebuild.
                                if (cboDestinationDrive.Items.Count < 1)
                                {
                                    // This is the same placeholder as in the empty-list case,
                                    // built from the same two string resources.
                                    SourceDrive dd = new SourceDrive();
                                    dd.Drive = string.Format(stringLoader.GetString(NO_BURN_DRIVE), stringLoader.GetString(NOT_FIND_BURN_DRIVE));
                                    dd.DriveVolumn = string.Format(stringLoader.GetString(NO_BURN_DRIVE), stringLoader.GetString(NOT_FIND_BURN_DRIVE));
                                    destinationDrives.Add(dd);
                                }
                            }

                            //获取增加的盘符（应该以本次增加的盘符为选定项）
                            String currentIncreasingDestinationDriveName = ChangeDestDriveName(addedDriveLetter);
                            //判断刚上线的盘符是否为之前选定的盘符，若是：表明盘符至存在了，应该重新取下号即可，从上次的选择项开始选择。

                            if (cboDestinationDrive.Items.Count > 0)
                            {
                                // When the added drive is the one that was already selected, its
                                // position is restored and the method stops early.
                                for (int i = 0; i < destinationDrives.Count; i++)
                                {
                                    // The first half of the test does not depend on i. So this
                                    // loop can only match when the added drive is the one selected
                                    // before. For example, if E: was selected and comes back into
                                    // D:, E:, F:, the match is at index 1.
                                    if (currentIncreasingDestinationDriveName.Equals(curDestinationDriveName) && curDestinationDriveName.Equals(destinationDrives[i].Drive))
                                    {
                                        // Putting the selection back on the re-added drive
                                        // finishes the update. The early return skips the name
                                        // search and the fall back to index 0.
                                        cboDestinationDrive.SelectedIndex = i;
                                        bDeviceAdded = false;
                                        return;
                                    }
                                }

                                //获取目标盘符
                                Boolean isSetToTarget = false;
                                // Otherwise the previous drive is looked up by name in the rebuilt
                                // list.
                                for (int j = 0; j < destinationDrives.Count; j++)
                                {
                                    // Otherwise the earlier selection is kept at its new position.
                                    // For example, F: selected, then E: added to give D:, E:, F:,
                                    // which selects index 2.
                                    if (curDestinationDriveName.Equals(destinationDrives[j].Drive))
                                    {
                                        cboDestinationDrive.SelectedIndex = j;
                                        isSetToTarget = true;
                                        break;
                                    }
                                }
                                //判断刚上线的盘符是否为之前选定的盘符，否（或者没有该盘符）
                                if (!isSetToTarget)
                                {
                                    //刷新，让destinationDriveSelect的分支识别为"盘符移除”的情况
                                    cboDestinationDrive.SelectedIndex = 0;
                                }
                            }

                            // Cleared only on the path where the list grew and no early return
                            // happened.
                            bDeviceAdded = false;
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #region IDiscEventCallback メンバ

        /// <summary>
        /// The disc-event members in this region have empty bodies: this window takes no action for
        /// conversion, burning or authoring progress events.
        /// </summary>
        public void FileConvertCompleted()
        {
            //Not use here
        }

        public void FileConvertFailed(fileConvertErrorCode errorCode)
        {
            //Not use here
        }

        public void FileConvertNotifyProcess(uint ulProcess, uint ulRemainTime, uint ulCurIndex, uint ulTotalCount, bool bFailed, bool bUseTSUBAKI)
        {
            //Not use here
        }

        public void NotifyStopProgram(ExporterWrapper.stopProgram method)
        {            
            //Not use here
        }

        public void NotifyBurningStarted()
        {
            //Not use here
        }

        public void NotifyGetDriveInfo()
        {
            //Not use here
        }

        public void NotifyConvertAgain(UInt32 ulProgress)
        {
            //Not use here
        }

        /// <summary>
        /// Like the other members of this region, this one does nothing here.
        /// </summary>
        public void BdjOnTheFlyRecordingReady()
        {
            //Not use here
        }

        public void AuthoringAborted()
        {
            //Not use here
        }

        public void AuthoringCompleted()
        {
            //Not use here
        }

        public void WritingProgress(uint progress, uint remainTime, AuthoringProgressInfo progressInfo)
        {
            //Not use here
        }

        #endregion

        #region IManagerCallback メンバ

        /// <summary>
        /// Called on the engine's thread. The handle is set here, not on the UI thread, because a
        /// format change may be holding the UI thread in WaitOne until the server is up.
        /// </summary>
        public void InitAuthoringCompleted()
        {
            WaitAuthoringServerInitFinish.Set();
            // Send is the highest dispatcher priority, so the handler that asks for the driver
            // list is queued ahead of input and rendering work.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new dlgtNotifyInitAuthoringCompleted(callNotifyInitAuthoringCompleted));
        }

        /// <summary>
        /// The burners are listed once the server is up; GetDriverListFinish brings them back.
        /// </summary>
        private void callNotifyInitAuthoringCompleted()
        {
            // BDJAuthoringServer chooses how the list is fetched: GetDriverListEx for BDJ,
            // GetDriverListGen otherwise. callNotifyDeviceRemoved makes the same choice.
            if (BDJAuthoringServer)
            {
                AuthoringServerManager.GetAuthoringServerManagerInstance.GetDriverListEx();
            }
            else
            {
                AuthoringServerManager.GetAuthoringServerManagerInstance.GetDriverListGen();
            }
        }

        /// <summary>
        /// The server could not start: a waiting format change is released, and at start-up the
        /// window closes as it does when the first initialization fails.
        /// </summary>
        public void AuthoringFailed(ExporterWrapper.AuthoringServerResult result)
        {
            WaitAuthoringServerInitFinish.Set();
            // The result travels as the BeginInvoke argument. callAuthoringFailed shows one fixed
            // error message for it.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new delegateAuthoringFailed(callAuthoringFailed), result);
        }

        private void callAuthoringFailed(ExporterWrapper.AuthoringServerResult result)
        {
            try
            {
                // The window is activated before the message is shown, so the error appears with
                // this window in front.
                this.Activate();
                OnimushaUICommon.MessageBox.Show(
                    MessageBoxManager.EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED,
                    MessageBoxManager.MES_OMK_TITLE,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                // Marks initialization as finished and failed for any code in the window that
                // tests these two flags.
                bAuthoringServerIsInitialling = false;
                bAuthoringServerInitialFailed = true;
                if (isStartupCheck)
                {
                    // Only during the startup check, when the first driver list has not come back
                    // yet and so the window was never loaded, is the window closed through
                    // OnClosing with a null argument.
                    OnClosing(null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The manager refills its list on the next listing, so a copy is handed to the UI thread.
        /// </summary>
        public void GetDriverListFinish(ref ArrayList driverInfoList, ref ExporterWrapper.AuthoringServerResult result)
        {
            // The copy is taken on the calling thread before posting, so the UI thread reads a
            // list that later listings by the manager cannot change.
            ArrayList driverInfos = new ArrayList(driverInfoList);
            // The result is read into a local, so the posted call receives its value as it is at
            // this moment.
            ExporterWrapper.AuthoringServerResult listResult = result;
            // The posted delegate's ref parameters receive these boxed arguments, so assignments
            // made inside callNotifyGetDriverListFinish never reach the manager's variables.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new dlgtNotifyGetDriverListFinish(callNotifyGetDriverListFinish), driverInfos, listResult);
        }

        /// <summary>
        /// The first list ends the start-up check and fills the window. Later lists follow a
        /// burner that came or went, or a server rebuilt for another format.
        /// </summary>
        private void callNotifyGetDriverListFinish(ref ArrayList driverInfoList, ref ExporterWrapper.AuthoringServerResult result)
        {
            try
            {
                // Replaced on every listing, so code that runs later, such as
                // LoadDestinationDrive, sees the latest set of burners.
                driverList = driverInfoList;
                if (isStartupCheck)
                {
                    // Cleared before DiscToDiscUI_Loaded runs, so device and disc callbacks
                    // handled from here on are processed instead of ignored.
                    isStartupCheck = false;
                    DiscToDiscUI_Loaded();
                }
                else if (bDeviceAdded)
                {
                    // Assigning through the indexer instead of calling Add keeps the last name
                    // when two drivers map to the same drive text, so a duplicate does not throw
                    // here as it would in callNotifyDeviceAdded.
                    SortedList<string, string> updateDestionationDrivelist = new SortedList<string, string>();
                    foreach (DriverInfoWrapper driver in driverList)
                    {
                        string volumnName = string.Empty;
                        // The display name comes back through the ref argument, just as in the BDJ
                        // branch of callNotifyDeviceAdded.
                        discExporter.GetDirveDisplayName(driver.driver, ref volumnName);
                        updateDestionationDrivelist[ChangeDestDriveName(driver.driver)] = volumnName;
                    }
                    UpdateDestinationDeviceAdded(updateDestionationDrivelist);
                }
                else if (bDeviceRomoved || bDeviceChanged || bAuthoringSeverChanged)
                {
                    // All three flags are cleared together, so one rebuild answers any mix of a
                    // removal, a change and a server switch. bDeviceAdded is tested first, so a
                    // pending add takes this list and the removal waits for a later one.
                    bDeviceRomoved = false;
                    bDeviceChanged = false;
                    bAuthoringSeverChanged = false;
                    destinationDrives.Clear();
                    // The destination list is emptied first, so LoadDestinationDrive fills it from
                    // the fresh driverList rather than adding to old entries.
                    LoadDestinationDrive();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each device and disc notification is passed on unchanged, with its drive value, to a
        /// call... handler through the window's dispatcher.
        /// </summary>
        public void DeviceAdded(sbyte driver)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new dlgtNotifyDeviceAdded(callNotifyDeviceAdded), driver);
        }

        public void DeviceRemoved(sbyte driver)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new dlgtNotifyDeviceRemoved(callNotifyDeviceRemoved), driver);
        }

        /// <summary>
        /// A burner went away: the burner list is asked for again and rebuilt when it comes back.
        /// </summary>
        private void callNotifyDeviceRemoved(sbyte sDrive)
        {
            try
            {
                if (!isStartupCheck)
                {
                    // Routes the coming driver list to the full rebuild in
                    // callNotifyGetDriverListFinish, unless bDeviceAdded is still set, because
                    // that flag is tested first.
                    bDeviceRomoved = true;
                    // Stored so the removed drive can be identified later. This handler only
                    // records it and asks for a new list.
                    removedDriveLetter = sDrive;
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
            catch
            {
            }
        }

        public void DiskInsert(sbyte driver)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new dlgtNotifyDiskInsert(callNotifyDiskInsert), driver);
        }

        public void DiskEject(sbyte driver)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new dlgtNotifyDiskEject(callNotifyDiskEject), driver);
        }

        /// <summary>
        /// A disc put into the chosen source drive is read; in another drive it is offered as a
        /// source.
        /// </summary>
        private void callNotifyDiskInsert(sbyte sDrive)
        {
            try
            {
                if (isStartupCheck)
                {
                    // During the startup check the source list is not built yet, so an inserted
                    // disc is skipped here.
                    return;
                }
                string drive = ChangeDestDriveName(sDrive);
                // The as cast gives null when nothing is selected. In that case the disc is
                // offered as a new source instead of being reloaded.
                SourceDrive selected = cboSourceDrive.SelectedItem as SourceDrive;
                if (selected != null && drive.Equals(selected.Drive))
                {
                    // Calling the selection handler with null sender and arguments reloads the
                    // chosen source as if the user had selected it again. The handler must
                    // therefore accept nulls.
                    cboSourceDrive_SelectionChanged(null, null);
                }
                else
                {
                    // No label is passed, only the drive text.
                    cllOccurDeviceArrival(drive, string.Empty);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A disc taken out of a source drive takes that source out of the list.
        /// </summary>
        private void callNotifyDiskEject(sbyte sDrive)
        {
            try
            {
                if (!isStartupCheck)
                {
                    // The drive is converted with ChangeDestDriveName here too, so removal matches
                    // the form that was used when the source was added.
                    cllOccurDeviceDeleted(ChangeDestDriveName(sDrive), string.Empty);
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Delegate
        /// <summary>
        /// 声明委托 选择光驱 委托
        /// </summary>
        private delegate void DlgtSelectDiscDrive();

        /// <summary>
        /// 声明委托 读取曲目信息
        /// </summary>
        /// <param name="fileName">盘符</param>
        /// <param name="iProgress">进度</param>
        private delegate bool DlgtThreadUpdateImageInfo(string fileName, int iProgress);

        /// <summary>
        /// 声明委托 读取曲目信息。
        /// </summary>
        private delegate void DlgtThreadUpdateSelectItemsInfo();

        /// <summary>
        /// 声明委托 读取曲目列表完毕。
        /// </summary>
        private delegate void DlgtUpdateGetListComplete();

        /// <summary>
        /// 声明委托 刷新ListView
        /// </summary>
        private delegate void DlgtUpdateImageListIndex();

        /// <summary>
        /// 声明委托 拔出设备，刷新UI。
        /// </summary>
        /// <param name="drive">盘符</param>
        /// <param name="driveWithLabel">完整盘符</param>
        private delegate void UpdateDeviceWhenDeviceDeleted(string drive, string driveWithLabel);

        /// <summary>
        /// 声明委托 拖入设备，刷新UI。
        /// </summary>
        /// <param name="drive">盘符</param>
        /// <param name="driveWithLabel">完整盘符</param>
        private delegate void UpdateDeviceWhenDeviceArrival(string drive, string driveWithLabel);

        /// <summary>
        /// 声明委托 检查在高速刻录进行中光盘状态变化
        /// </summary>
        private delegate void UpdatePowerProgram();

        /// <summary>
        /// 声明委托 get current power status
        /// </summary>
        private delegate void UpdatePowerCurrent();

        /// <summary>
        /// BeginInvoke needs a concrete delegate type whose signature matches both the handler and
        /// the argument posted. These declarations supply that type for each callback.
        /// </summary>
        private delegate void dlgtNotifyDeviceRemoved(sbyte sDrive);
        private delegate void dlgtNotifyDeviceAdded(sbyte sDrive);

        /// <summary>
        /// Takes two ArrayLists, drive letters and drive labels, which are expected in matching
        /// order.
        /// </summary>
        private delegate void DlgtLoadedDrives(System.Collections.ArrayList tlDriverLetter, System.Collections.ArrayList tlDriverLable);

        /// <summary>
        /// 委托 更新分割光标。
        /// </summary>
        private delegate void UpdateShowPreviewPos();
        /// <summary>
        /// 委托 更新进度条。
        /// </summary>
        /// <param name="iProgress">进度值</param>
        private delegate void UpdateImage(int iProgress);

        /// <summary>
        /// 委托 刷新电源状态。
        /// </summary>
        private delegate void dlgtDiscUpdatePowerResume();

        /// <summary>
        /// 声明委托 ConvertPhotoTask异常处理。
        /// </summary>
        /// <param name="result">异常原因</param>
        private delegate void delegateAuthoringFailed(ExporterWrapper.AuthoringServerResult result);
        #endregion

        #region Members of Class
        // Static for Menuchanged
        private static String deviceDeletedName = null;
        /// <summary>
        /// Static, so the value is shared by every DiscToDiscUI instance and stays set after a
        /// window closes until something overwrites it.
        /// </summary>
        private static String deviceInsertName = null;

        // Menu Changed flag
        private static bool bReLoadUI = false;

        // Static for Drive Changed flag
        private static bool destinationDriveChanged = false;

        /// <summary>
        /// Set by the progress dialog while it owns the devices; read when this window comes back.
        /// </summary>
        public static String DeviceDeletedName
        {
            // A plain wrapper around the static field, with no check on get or set.
            get { return deviceDeletedName; }
            set { deviceDeletedName = value; }
        }

        public static String DeviceInsertName
        {
            get { return deviceInsertName; }
            set { deviceInsertName = value; }
        }

        /// <summary>
        /// Also static: a value set while another window is open is still seen when this window
        /// reads it again.
        /// </summary>
        public static bool ReLoadUI
        {
            get { return bReLoadUI; }
            set { bReLoadUI = value; }
        }

        /// <summary>
        /// Shares one static flag across instances, like the properties above.
        /// </summary>
        public static bool DestinationDriveChanged
        {
            get { return destinationDriveChanged; }
            set { destinationDriveChanged = value; }
        }

        /// <summary>
        /// Gathers the settings an import starts with. As a struct it is copied on assignment, but
        /// the ArrayList, List, ImageList and parser fields are references that copies still share.
        /// </summary>
        public struct DiscImportInitInfo
        {
            public int dvdFormat;
            public string destinationDriveName;
            public string sourceDriveName;
            public bool importAllPictures;
            public bool dontImportTwice;
            public string workName;
            public string menuTemplateID;
            public ArrayList importList;
            public ArrayList importTitle;
            public ulong movieDuration;
            public ulong picCapality;
            /// <summary>
            /// The parser instance for a BDJ source. It is used together with isBDJDisc and
            /// contentList.
            /// </summary>
            public BDJXmlParser bdjparser;
            public ImageList totalImageList;
            public List<Content> contentList;
            public bool isBDJDisc;
            public dvdDiscType discType;
            public videoSystem videoSystemMode;
            public bool isShowTwoMBMessage;
            public string CategoryID;
            public ulong totalCapality;
            public int picCount;
            public bool isUseHardEncode;
            public bool isCanOnTheFly;
        }

        // static for short keys
        public static RoutedCommand btnHelpGetFocusCommand = new RoutedCommand("btnHelp", typeof(DiscToDiscUI));
        /// <summary>
        /// Static routed commands whose owner type is DiscToDiscUI, so input bindings in the markup
        /// can refer to them for keyboard shortcuts.
        /// </summary>
        public static RoutedCommand cboSourceDriveGetFocusCommand = new RoutedCommand("cboSourceDrive", typeof(DiscToDiscUI));
        public static RoutedCommand txtNewFolderNameGetFocusCommand = new RoutedCommand("txtNewFolderName", typeof(DiscToDiscUI));
        // Styles used for switch the thumbnail or list view.
        private static Style listView = null;

        /// <summary>
        /// Static like listView, so the style and grid view objects are shared by all windows of
        /// this type.
        /// </summary>
        private static GridView gridView = null;

        // temp for Year, Month, Day
        private static string strDate = null;

        /// <summary>
        /// Marks how an entry of a drive combo box is shown: as a header, an item or a button.
        /// </summary>
        public enum ComboSpecialFeatures { DiscHeader, DiscItem, DiscButton };

        /// <summary>
        /// Only two kinds are told apart: a BD-J disc and all other discs.
        /// </summary>
        private enum DiscType
        {
            BDJava,
            Others,
        }

        /// <summary>
        /// Names of the settings this window reads and stores. Each member is used by name, so
        /// renaming one changes the key.
        /// </summary>
        internal enum DiskRegisterItem
        {
            ATSourceDrive,
            DestinationDrive,
            ATImportAllPictures,
            DontImportTwice,
            Volume,
            Muting,
            ReservedDiskSize,
            DefaultThemeId,
            DefaultThemeName,
            DefaultThumbnailFilePath,
            name,
            ThemeId,
            ThumbnailFilePath,
            UseHardwareTranscoder,
        }

        /// <summary>
        /// The values start at 1, so default(PlayStatus), which is 0, is none of the named states.
        /// </summary>
        internal enum PlayStatus
        {
            PLAY = 1,
            PAUSE = 2,
            STOP = 3,
        }

        #endregion

        #region IVolumeCallback メンバ

        /// <summary>
        /// The explicit interface member only forwards, so the callback can be reached only through
        /// an IVolumeCallback reference.
        /// </summary>
        void IVolumeCallback.OnNotifyVolumeChange(int e)
        {
            OnNotifyVolumeChange(e);
        }

        /// <summary>
        /// The system volume moved: the slider follows without sending the value back.
        /// </summary>
        private void OnNotifyVolumeChange(int volume)
        {
            // Posted at Send priority, like the drive callbacks, so the slider is updated on the
            // UI thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new dlgtNotifyVolumeChange(callNotifyVolumeChange), volume);
        }

        private void callNotifyVolumeChange(int volume)
        {
            // Setting Value raises ValueChanged synchronously when the value differs.
            // sliderVolume_ValueChange therefore runs while isInitSlider is true, and it is
            // lowered right after.
            isInitSlider = true;
            sliderVolume.Value = volume;
            isInitSlider = false;
            // The stored volume is updated after the slider, so the two agree once this handler
            // returns.
            m_Volume = volume;
        }

        /// <summary>
        /// The system mute changed: the mute state, icons and preview volume follow it.
        /// </summary>
        public void OnNotifyVolumeStatus(bool IsMute)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new dlgtNotifyVolumeStatus(callNotifyVolumeStatus), IsMute);
        }

        private void callNotifyVolumeStatus(bool IsMute)
        {
            if (IsMute)
            {
                // m_Muting is an int, 1 or 0, and is read elsewhere in this class, for example by
                // BDJPlayDispatcher.PlayNextContent.
                m_Muting = 1;
                // Only the preview's audio goes to 0. The slider keeps its value, so unmuting can
                // restore it.
                discImporter.SetAudioVolume(0);
                imageMuting.Visibility = Visibility.Visible;
                imageSpeaker.Visibility = Visibility.Hidden;
                btnTrumpet.ToolTip = stringLoader.GetString(BUTTON_SOUND_TOOLTIP);
            }
            else
            {
                m_Muting = 0;
                // The preview volume is restored from the slider position that was kept while
                // muted.
                discImporter.SetAudioVolume((int)sliderVolume.Value);
                imageMuting.Visibility = Visibility.Hidden;
                imageSpeaker.Visibility = Visibility.Visible;
                btnTrumpet.ToolTip = stringLoader.GetString(BUTTON_MUTING_TOOLTIP);
            }
        }

        #endregion

        #region DiscEventObserverRef メンバ


        public WindowState GetWindowState()
        {
            // Returns the last state that was not minimized, as kept by OnStateChanged.
            return m_windowState;
        }
        #endregion

        #region Methods by frame

        /// <summary>
        /// 保留上一个窗口状态
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);

            // A minimized state is not stored, so GetWindowState reports normal or maximized even
            // while the window is minimized.
            if (this.WindowState != WindowState.Minimized)
            {
                m_windowState = this.WindowState;
            }
        }
        #endregion

        #region Play的实现
        /// <summary>
        /// Hides the difference between one-file items and BDJ items made of several contents. The
        /// window calls through this interface, and each implementation maps seek bar values onto
        /// the importer.
        /// </summary>
        interface IPlayDispatcher
        {
            /// <summary>
            /// 播放文件，外面不会预先调用，若不需要则不实现。
            /// Play的时候内部调用SelectByIndex,如果成功则播放当前制定文件。
            /// </summary>
            /// <returns>成功true,失败false</returns>
            bool Play();
            /// <summary>
            /// 暂停，外面不会预先调用，若不需要则不实现
            /// 内部调用GetPreviewPos.
            /// </summary>
            void Pause();
            /// <summary>
            /// 停止播放，外面不会预先调用，若不需要则不实现
            /// 如果像会有特别的重载函数将会抛出InvalidOperationException
            /// </summary>
            void Stop();

            /// <summary>
            /// Seeing触发
            /// 处理的时候需要调用Pause,SetCurrentFile,SetPreviewPos
            /// </summary>
            /// <param name="pos">当前相对于当前播放的曲目的长度</param>
            /// <returns>调整后的Position</returns>
            long Seeking(long pos);

            /// <summary>
            /// Loads the item the window currently has selected into the importer and reports
            /// whether that worked.
            /// </summary>
            bool SelectbyIndex();

            bool SetCurrentFile(int listindex);

            /// <summary>
            /// 更新拖动栏位置。多用于当前的影像播放结束，切换到其它影像的情况
            /// 播放结束跳转到下一曲目，内部调用SelectByIndex
            /// </summary>
            void UpdatePriviewPos();

            /// <summary>
            /// Takes a seek bar value and hands the resulting position to the importer.
            /// </summary>
            void SetPreviewPos(long pos);

            long GetPreviewPos();

            /// <summary>
            /// Both implementations add one entry to each list per imported unit, so the index list
            /// and the title list stay aligned by position.
            /// </summary>
            void GetImportList(ref ArrayList importList, ref ArrayList importTitleList);
        }

        /// <summary>
        /// Preview for ordinary discs, where each listed item maps to one importer file.
        /// </summary>
        class NormalPlayDispatcher : IPlayDispatcher
        {
            private DiscToDiscUI mParent;
            private StringLoader stringLoader;
            public NormalPlayDispatcher(DiscToDiscUI parent)
            {
                mParent = parent;
                // The parent's string loader is taken once, when the dispatcher is built.
                stringLoader = parent.stringLoader;
            }
            #region IPlayDispatcher Members

            public bool Play()
            {
                // Play returns false in both dispatchers, and Pause and Stop have empty bodies.
                return false;
            }

            public void Pause()
            {

            }

            public void Stop()
            {

            }

            /// <summary>
            /// Seeking returns its input here, so the seek bar value is passed straight to the
            /// importer.
            /// </summary>
            public void SetPreviewPos(long pos)
            {
                long position = Seeking(pos);
                // The value from Seeking goes straight to the importer without any mapping.
                mParent.discImporter.SetPreviewPos(position);
            }

            public long GetPreviewPos()
            {
                long previewPos = 0;
                // Returned unchanged: for a one-file item the importer's position is already the
                // item's position.
                previewPos = mParent.discImporter.GetPreviewPos();
                return previewPos;
            }

            public long Seeking(long curPos)
            {
                // An ordinary item is one importer file, so the seek bar's value is already the
                // position inside that file.
                return curPos;
            }

            /// <summary>
            /// UpdatePreviewPos不会调用此接口
            /// </summary>
            /// <param name="listindex"></param>
            /// <returns></returns>
            public bool SetCurrentFile(int listindex)
            {
                // The listindex argument is not read. The file comes from the parent's
                // m_CurrentPreviewIndex through SelectbyIndex, and true is returned whatever that
                // call reports.
                SelectbyIndex();
                return true;
            }

            /// <summary>
            /// Moves to the next entry once the position reaches the duration, so a preview that
            /// overruns by a tick still advances.
            /// </summary>
            public void UpdatePriviewPos()
            {
                long previewPos = 0;
                previewPos = mParent.discImporter.GetPreviewPos();
                // Stored on the parent so the position is kept alongside the seek bar value.
                mParent.m_PreviewPos = previewPos;
                string strPreviewPos = string.Empty;
                strPreviewPos = mParent.FormatTime(previewPos);
                // strPlayTimeSource takes the formatted position first and the item's duration
                // text second.
                mParent.txtPlayTimeInfo.Text = string.Format(mParent.strPlayTimeSource, strPreviewPos, mParent.strPreviewDuration);
                // Setting Value also raises seekBarPlay_ValueChanged, which Connect wires, so that
                // handler runs on every update.
                mParent.seekBarPlay.Value = mParent.m_PreviewPos;

                if (mParent.m_PreviewPos >= mParent.m_PreviewDuration)
                {
                    //play next file if currently playing is end
                    mParent.PlayNext();
                }
            }

            public bool SelectbyIndex()
            {
                // The parent's preview index is used directly as the importer file index, because
                // each listed item is one importer file.
                bool bRet = mParent.discImporter.SetCurrentFile(mParent.m_CurrentPreviewIndex);

                return bRet;
            }
            #endregion

            /// <summary>
            /// Only items with Status set are exported, in list order, as their index and title.
            /// </summary>
            public void GetImportList(ref ArrayList importList, ref ArrayList importTitleList)
            {
                // Reads the parent's collection directly. Unchecked items are skipped, and list
                // order is kept.
                ObservableCollection<ImageItem> imgList = mParent.imageItems;

                foreach (ImageItem item in imgList)
                {
                    if (item.Status)
                    {
                        // CurrentIndex is the importer index for an ordinary disc, so it goes
                        // straight into the import list.
                        importList.Add(item.CurrentIndex);
                        importTitleList.Add(item.Title);
                    }
                }
            }
        }

        /// <summary>
        /// Preview for BDJ discs, where one listed item plays as a chain of contents and the seek
        /// bar spans the whole chain.
        /// </summary>
        class BDJPlayDispatcher : IPlayDispatcher
        {
            private DiscToDiscUI mParent;
            private BDJXmlParser parser;
            private IDiscImporterWrapper discImporter;
            private StringLoader stringLoader;
            /// <summary>
            /// Created with the dispatcher. All position state for the selected item lives here,
            /// and SelectbyIndex resets it.
            /// </summary>
            POSITION currentPosition = new POSITION();

            public BDJPlayDispatcher(DiscToDiscUI parent)
            {
                mParent = parent;
                // The parser and importer references are copied when the dispatcher is built, so
                // bdjparser must be set before it is created. A later change on the parent is not
                // seen here.
                parser = parent.bdjparser;
                discImporter = parent.discImporter;
                stringLoader = parent.stringLoader;
            }

            /// <summary>
            /// Keys for SetValue. Each one needs a value of an exact boxed type: int for
            /// CONTENT_INDEX, List&lt;Content&gt; for CONTENTS, and long for CURRENT_POSITION and
            /// TOTAL_DURATION.
            /// </summary>
            enum VALUEDEF
            {
                CONTENT_INDEX,
                CONTENTS,
                CURRENT_POSITION,
                TOTAL_DURATION,
            }

            #region IPlayDispatcher Members

            /// <summary>
            /// 播放文件，外面不会预先调用，若不需要则不实现。
            /// Play的时候内部调用SelectByIndex,如果成功则播放当前制定文件。
            /// </summary>
            /// <returns>成功true,失败false</returns>
            public bool Play()
            {
                // Returns false, like Play in NormalPlayDispatcher.
                return false;
            }
            /// <summary>
            /// 暂停，外面不会预先调用，若不需要则不实现
            /// 内部调用GetPreviewPos.
            /// </summary>
            public void Pause()
            {
            }
            /// <summary>
            /// 停止播放，外面不会预先调用，若不需要则不实现
            /// 如果像会有特别的重载函数将会抛出InvalidOperationException
            /// </summary>
            public void Stop()
            {
            }

            public bool SetCurrentFile(int listindex)
            {
                // As in the other dispatcher, the argument is not read and true is returned. The
                // item comes from the list view's selection through SelectbyIndex.
                SelectbyIndex();
                return true;
            }

            public void SetPreviewPos(long pos)
            {
                // Seeking has already loaded the right content, so the position applied is inside
                // that content. For example, with durations 100, 200 and 300, a seek to 250 loads
                // content 1 and applies 50.
                long position = Seeking(pos);
                discImporter.SetPreviewPos(position);
            }

            /// <summary>
            /// The importer reports position inside the current content only, so the offset of
            /// earlier contents is added to give the item-wide position shown on the seek bar.
            /// </summary>
            public long GetPreviewPos()
            {
                long previewPos = 0;
                previewPos = discImporter.GetPreviewPos();
                // Adds the offset of earlier contents. For example, with durations 100, 200 and
                // 300, current index 2 and the importer at 40, this gives 340.
                previewPos += currentPosition.AccumulateDuration();
                return previewPos;
            }

            /// <summary>
            /// Order matters: the virtual position is stored first, the content index is derived
            /// from it, that content is loaded into the importer, and only then is the position
            /// translated to the offset inside that content.
            /// </summary>
            public long Seeking(long curPos)
            {
                // curPos is a long, so it passes the type test in SetValue. Any other boxed type
                // would leave the position unchanged.
                SetValue(VALUEDEF.CURRENT_POSITION, curPos);
                int index = currentPosition.GetContentIndexByPos();
                SetValue(VALUEDEF.CONTENT_INDEX, index);

                long position = curPos;
                // Falls back to 0 when the index is past the end, so a seek beyond the last
                // content loads the first content's entry.
                int listIndex = currentPosition.GetCurrentEssentialIndex();
                // The importer is switched even when the seek stays inside the current content, so
                // every seek reloads a file.
                discImporter.SetCurrentFile(listIndex);
                // The result is inside the chosen content. For example, a position of 80 in a
                // first content of length 100 returns 80 unchanged.
                position = currentPosition.ConvertVritualPosToReal();
                return position;
            }

            /// <summary>
            /// 播放影片集合内的下一个影片
            /// 不需要Stop
            /// SetCurrentFile可以取消暂停设置
            /// 
            /// 考虑SplitterPosition与SliderValue的应该是一样的，
            /// SplitterPosition(true position)
            /// SliderValue(virtual position)
            /// </summary>
            /// <returns>调整成功返回true,失败返回false</returns>
            private bool PlayNextContent()
            {
                //to the final
                if (currentPosition.IsLastContent(currentPosition.CurrentContentIndex))
                {
                    // On the last content of the last row there is nothing to move to, so false is
                    // returned and nothing changes.
                    if (mParent.lstImageView.SelectedIndex == mParent.lstImageView.Items.Count - 1)
                    {
                        return false;
                    }
                    else
                    {
                        // Selecting the next row raises lstImageView_SelectionChanged, which
                        // Connect wires, and that handler moves preview on from here.
                        mParent.lstImageView.SelectedIndex = mParent.lstImageView.SelectedIndex + 1;
                    }
                }
                else
                {
                    // The importer is stopped before the next content is loaded. Volume is applied
                    // again after loading, using 0 while muted.
                    discImporter.Stop();
                    // The current index is not the last one here, so the next slot exists. The
                    // index itself is moved on by the caller, UpdatePriviewPos.
                    discImporter.SetCurrentFile(currentPosition.Contents[currentPosition.CurrentContentIndex + 1].EssentialListIndex);
                    // The volume is applied again after the file changes, because a newly loaded
                    // content gets no setting from the one before.
                    int m_tempVol = 0;
                    if (mParent.m_Muting == 0)
                    {
                        m_tempVol = (int)mParent.sliderVolume.Value;
                    }
                    else
                    {
                        m_tempVol = 0;
                    }
                    discImporter.SetAudioVolume(m_tempVol);
                    // A paused or stopped preview stays paused on the new content at position 0,
                    // so moving across content borders never starts playback by itself.
                    if (mParent.playStatus == PlayStatus.PAUSE || mParent.playStatus == PlayStatus.STOP)
                    {
                        discImporter.SetPreviewPos(0);
                        discImporter.Pause();
                    }
                    else
                    {
                        discImporter.SetPreviewPos(0);
                        bool isSucceed = discImporter.Play();
                        // On a failed play the status is forced to PLAY before PlayNext, so the
                        // following item is attempted instead of being left paused.
                        if (!isSucceed)
                        {
                            OnimushaUICommon.MessageBox.Show(MessageBoxManager.OMK_CANNOT_PLAY_DEVICE, MessageBoxManager.MES_OMK_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            mParent.playStatus = PlayStatus.PLAY;
                            mParent.PlayNext();
                        }
                    }
                }

                // Returns true even when playing the new content failed and PlayNext ran instead.
                return true;
            }

            /// <summary>
            /// 外部调用不涉及UI的更新，BDJ内部仅处理当制定下一个影片
            /// </summary>
            public void UpdatePriviewPos()
            {
                long previewPos = 0;

                // End of the current content on the item-wide timeline: its own duration plus all
                // earlier ones.
                long currentContentEndPos = currentPosition.Contents[currentPosition.CurrentContentIndex].Duration;
                // For example, with durations 100, 200 and 300 at index 1, the current content
                // ends at 200 + 100 = 300.
                currentContentEndPos += currentPosition.AccumulateDuration();

                previewPos = discImporter.GetPreviewPos();
                // For example, the importer at 150 inside content 1 gives 150 + 100 = 250 on the
                // title's timeline.
                previewPos += currentPosition.AccumulateDuration();
                // The parent keeps the position across the whole title, so the seek bar range
                // matches the title's total duration.
                mParent.m_PreviewPos = previewPos;

                string strPreviewPos = string.Empty;
                strPreviewPos = mParent.FormatTime(previewPos);
                mParent.txtPlayTimeInfo.Text = string.Format(mParent.strPlayTimeSource, strPreviewPos, mParent.strPreviewDuration);

                // The seek bar receives the position across the whole title, which Seeking later
                // maps back to a single content.
                mParent.seekBarPlay.Value = mParent.m_PreviewPos;

                //同时也是播放结束的时候对播放状态的处理
                if (mParent.m_PreviewPos >= currentPosition.TotalDuration)
                {
                    // UpdatePlayUnits stores the sum of the content durations as the item's
                    // Duration. So TotalDuration equals the end of the last content, and at the
                    // final border this branch is taken instead of PlayNextContent.
                    mParent.PlayNext();
                }
                else if (previewPos >= currentContentEndPos)
                {
                    //this time for the content
                    PlayNextContent();

                    // Advances the stored index after PlayNextContent has already loaded the next
                    // content, so AccumulateDuration includes the content just finished from the
                    // next tick on.
                    SetValue(VALUEDEF.CONTENT_INDEX, currentPosition.CurrentContentIndex + 1);
                }

                // Runs on every tick, including after PlayNext, so the stored virtual position
                // always follows the last reading.
                SetValue(VALUEDEF.CURRENT_POSITION, previewPos);
            }

            /// <summary>
            /// Loads the contents of the selected item and resets index and position to 0. Duration
            /// is parsed from the item's text and throws if it is not numeric. Returns false when
            /// the item has no contents.
            /// </summary>
            public bool SelectbyIndex()
            {
                // A row must be selected: selectItem is dereferenced on the next line without a
                // null check.
                BDJDataCollection.ImageItem selectItem = mParent.lstImageView.SelectedItem as BDJDataCollection.ImageItem;
                // The parser returns a new list, and an empty one for an unknown unit ID, which
                // makes this method return false below.
                SetValue(VALUEDEF.CONTENTS, parser.GetSelectedContentsByUnitID(selectItem.CurrentIndex));
                // Resets the index to the first content. Through the setter, the old index becomes
                // LastContentIndex.
                SetValue(VALUEDEF.CONTENT_INDEX, 0);
                // The cast is needed because SetValue tests value is long. A boxed int 0 would
                // fail that test and leave the old position in place.
                SetValue(VALUEDEF.CURRENT_POSITION, (long)0);
                // The Duration text was written by UpdatePlayUnits as the sum of the contents'
                // durations in milliseconds.
                SetValue(VALUEDEF.TOTAL_DURATION, long.Parse(selectItem.Duration));

                if (currentPosition.Contents != null && currentPosition.Contents.Count > 0)
                {
                    // Only the first content is loaded. Later contents are loaded by
                    // PlayNextContent or Seeking as the position crosses borders.
                    bool bRet = discImporter.SetCurrentFile(currentPosition.Contents[currentPosition.CurrentContentIndex].EssentialListIndex);
                    return bRet;
                }

                return false;
            }
            #endregion

            /// <summary>
            /// 针对BDJ Xml 传入的参数，也可以将所有需要设置的参数封装为BDJDataCollection.Content来进行设置
            ///             content.CurrentPosition = curPos;
            ///             int index = content.GetContentIndexByPos();
            ///             content.CurrentContentIndex = index;
            ///             content.VirtualPreviewPos = GetPreviewPos();
            /// </summary>
            /// <param name="def"></param>
            /// <param name="value"></param>
            private bool SetValue(VALUEDEF def, object value)
            {
                bool retVal = true;
                // A null position object makes every key fail the same way.
                if (currentPosition == null)
                {
                    retVal = false;
                }
                else
                {
                    try
                    {
                        switch (def)
                        {
                            case VALUEDEF.CONTENT_INDEX:
                                // is int tests the exact boxed type, so a long or short value is
                                // refused.
                                if (value is int)
                                {
                                    currentPosition.CurrentContentIndex = (int)value;
                                }
                                else
                                {
                                    retVal = false;
                                }
                                break;
                            case VALUEDEF.CONTENTS:
                                if (value is List<Content>)
                                {
                                    // The list reference is stored as it is, without copying.
                                    // SelectbyIndex passes in a list that nothing else holds.
                                    currentPosition.Contents = value as List<Content>;
                                }
                                else
                                {
                                    retVal = false;
                                }
                                break;
                            case VALUEDEF.CURRENT_POSITION:
                                if (value is long)
                                {
                                    currentPosition.VirtualPreviewPos = (long)value;
                                }
                                else
                                {
                                    retVal = false;
                                }
                                break;
                            case VALUEDEF.TOTAL_DURATION:
                                if (value is long)
                                {
                                    currentPosition.TotalDuration = (long)value;
                                }
                                else
                                {
                                    retVal = false;
                                }
                                break;
                            // Unknown keys return false straight away, without reaching the shared
                            // return at the end.
                            default:
                                return false;
                        }
                    }
                    catch (Exception)
                    {
                        // The casts are guarded by the type tests, so this catch only turns some
                        // other failure into false.
                        retVal = false;
                    }
                }

                return retVal;
            }
            #region IPlayDispatcher Members


            /// <summary>
            /// Each selected item can expand into several contents. Titles are built as parent ID
            /// and content ID, each padded to five digits, e.g. parent 3, content 12 gives
            /// "00003-00012".
            /// </summary>
            public void GetImportList(ref ArrayList importList, ref ArrayList importTitleList)
            {
                ObservableCollection<ImageItem> imgList = mParent.imageItems;
                // An ImageList is used here only as the container GetMarkedContents accepts,
                // holding just the checked rows.
                ImageList selectedItem = new ImageList();

                foreach (ImageItem item in imgList)
                {
                    if (item.Status)
                    {
                        selectedItem.Add(item);
                    }
                }

                // The order is row order, and within each row the contents keep their order from
                // the index file.
                List<Content> markedContents = parser.GetMarkedContents(selectedItem);

                foreach (Content c in markedContents)
                {
                    // EssentialListIndex is the stream's place in the importer's list, so a BDJ
                    // import refers to streams, not to rows.
                    importList.Add(c.EssentialListIndex);
                    int titleNum = c.Parent.ID;
                    // The 00000 format pads with zeros to five digits. A number with more digits
                    // keeps all of them.
                    string text = titleNum.ToString("00000") + "-" + c.ID.ToString("00000");
                    importTitleList.Add(text);
                }
            }

            #endregion
            /// <summary>
            /// Tracks where preview is within one BDJ item made of several consecutive contents.
            /// The virtual position runs over the whole item; the real position is inside the
            /// content being played. Indexes start at -1 until an item is selected.
            /// </summary>
            class POSITION
            {

                #region Data Members

                /// <summary>
                /// Stays at -1 until a position is stored. SelectbyIndex sets it to 0.
                /// </summary>
                long lVirtualPreviewPos = -1;
                /// <summary>
                /// Set from the selected row's Duration text, not from the contents, by
                /// SelectbyIndex.
                /// </summary>
                long totalDuration;
                int currentContentIndex = -1;
                int lastContentIndex = -1;
                /// <summary>
                /// Null until SelectbyIndex stores a list. The methods below that walk contents
                /// read it without a null check.
                /// </summary>
                List<Content> contents;
                #endregion
                /// <summary>
                /// Returns the index of the first content whose cumulative end is at or after the
                /// virtual position, and stores it as the current index. Example: durations 100,
                /// 200, 300 and position 250 give index 1; a position of exactly 100 still gives
                /// index 0. A position past the end gives Contents.Count, which
                /// GetCurrentEssentialIndex then maps to 0.
                /// </summary>
                public int GetContentIndexByPos()
                {
                    int i = 0;
                    long duration = 0;
                    // With an empty Contents list the loop does not run and index 0 is returned.
                    foreach (Content c in Contents)
                    {
                        duration += c.Duration;
                        // Using <= puts a position exactly on a border into the earlier content.
                        if (lVirtualPreviewPos <= duration)
                            break;
                        i++;
                    }
                    currentContentIndex = i;
                    return currentContentIndex;
                }

                public long ConvertVritualPosToReal()
                {
                    // With an empty Contents list, or no match, this running sum is what gets
                    // returned.
                    long retVal = 0;
                    int i = 0;
                    foreach (Content c in Contents)
                    {
                        // i counts the contents visited starting from 1, so a value of 1 means the
                        // position is in the first content.
                        i++;
                        retVal += c.Duration;
                        if (lVirtualPreviewPos <= retVal)
                        {
                            if (i == 1)
                            {
                                // The first content starts at 0 on the title's timeline, so its
                                // position needs no subtraction.
                                retVal = lVirtualPreviewPos;
                                break;
                            }
                            // Maps a position on the whole item's timeline to a position inside
                            // the content it falls in. Example: durations 100, 200, 300 and
                            // virtual position 250 give 250 - (300 - 200) = 50 in the second
                            // content. A position past the end returns the sum of all durations.
                            retVal = lVirtualPreviewPos - (retVal - c.Duration);
                            break;
                        }
                    }
                    return retVal;
                }

                /// <summary>
                /// Falls back to 0 when Contents is null or the index is past the end. The index is
                /// not checked for being negative.
                /// </summary>
                public int GetCurrentEssentialIndex()
                {
                    if (contents != null && contents.Count > currentContentIndex)
                    {
                        // Gives the importer index of the current content, which Seeking passes to
                        // SetCurrentFile.
                        return contents[currentContentIndex].EssentialListIndex;
                    }
                    return 0;
                }

                /// <summary>
                /// Sum of the durations of all contents before the current one, i.e. the offset of
                /// the current content on the item's timeline. Example: durations 100, 200, 300
                /// with current index 2 give 300. With the index at -1 the loop does not run and
                /// the result is 0.
                /// </summary>
                public long AccumulateDuration()
                {
                    long retVal = 0;
                    // With index 0 or -1 the loop does not run, so contents is only read when the
                    // index is positive.
                    for (int i = 0; i < currentContentIndex; i++)
                    {
                        retVal += contents[i].Duration;
                    }
                    return retVal;
                }

                /// <summary>
                /// Compares the stored current index, not the argument, against the last slot of
                /// Contents.
                /// </summary>
                public bool IsLastContent(int contentIndex)
                {
                    // An index of -1 with an empty list compares true here, because Count - 1 is
                    // also -1.
                    return currentContentIndex == contents.Count - 1;
                }

                public int NextContentIndex()
                {
                    // The pre-increment writes the field directly and skips the property setter,
                    // so LastContentIndex is not updated.
                    ++currentContentIndex;
                    return currentContentIndex;
                }

                public int CurrentContentIndex
                {
                    get
                    {
                        // Reads the same field that GetContentIndexByPos writes directly.
                        return currentContentIndex;
                    }
                    // Every assignment records the old value as LastContentIndex, so setting the
                    // same value twice loses the earlier previous index.
                    set
                    {
                        lastContentIndex = currentContentIndex;
                        currentContentIndex = value;
                    }
                }

                public int LastContentIndex
                {
                    get
                    {
                        // Holds the index from before the last assignment through
                        // CurrentContentIndex.
                        return lastContentIndex;
                    }
                }

                public List<Content> Contents
                {
                    get
                    {
                        return contents;
                    }
                    set
                    {
                        // Replacing the list leaves the index as it was, so callers reset it
                        // afterwards, as SelectbyIndex does.
                        contents = value;
                    }
                }

                public long VirtualPreviewPos
                {
                    get
                    {
                        return lVirtualPreviewPos;
                    }
                    set
                    {
                        // Only stores the value. GetContentIndexByPos and ConvertVritualPosToReal
                        // read it later.
                        lVirtualPreviewPos = value;
                    }
                }

                public long TotalDuration
                {
                    get
                    {
                        return totalDuration;
                    }
                    set
                    {
                        // Only stores the value. UpdatePriviewPos compares the title-wide position
                        // against it to decide when to move to the next row.
                        totalDuration = value;
                    }
                }



            }
        }
        #endregion

        #region Elements of DiscToDiscUI.xaml (connection ids 10-62)
        /// <summary>
        /// These element fields stay null until InitializeComponent runs, when LoadComponent calls
        /// Connect, which assigns each one by its connection ID.
        /// </summary>
        internal System.Windows.Controls.TextBlock txtImportingPresentation;
        internal System.Windows.Controls.Button btnHelp;
        internal System.Windows.Controls.Label lblDrive;
        internal System.Windows.Controls.ComboBox cboSourceDrive;
        internal System.Windows.Controls.Label lblWaitingMode;
        internal System.Windows.Controls.TextBlock txtDiscType;
        internal System.Windows.Controls.ListView lstImageView;
        internal System.Windows.Controls.TextBlock txtImageView;
        internal System.Windows.Shapes.Rectangle Dark_Line2;
        internal System.Windows.Controls.Button btnSelectAllContent;
        internal System.Windows.Controls.Button btnSelectNoneContent;
        internal System.Windows.Controls.TextBlock txtSelectedVideosSize;
        internal System.Windows.Controls.Primitives.ToggleButton btnThumbnailView;
        internal System.Windows.Controls.Primitives.ToggleButton btnListView;
        internal System.Windows.Controls.Primitives.ToggleButton btnDetailsView;
        internal System.Windows.Shapes.Rectangle Rectangle;
        internal System.Windows.Controls.Grid Movie_Grid;
        internal System.Windows.Controls.Border borderPlayWindow;
        internal System.Windows.Controls.Border borderNoneWindow;
        internal System.Windows.Controls.Image imgPlayingStatus;
        internal System.Windows.Controls.Image imgPausedStatus;
        internal System.Windows.Controls.TextBlock txtPlayTimeInfo;
        internal System.Windows.Controls.Slider seekBarPlay;
        internal System.Windows.Controls.Button btnPlay;
        internal System.Windows.Controls.Button btnStop;
        internal System.Windows.Controls.Button btnPrevious;
        internal System.Windows.Controls.Button btnNext;
        internal System.Windows.Controls.Button btnTrumpet;
        internal System.Windows.Controls.Image imageMuting;
        internal System.Windows.Controls.Image imageSpeaker;
        internal System.Windows.Controls.Slider sliderVolume;
        internal System.Windows.Controls.CheckBox chkImportAllPictures;
        internal System.Windows.Controls.TextBlock txtAllFileSize;
        internal System.Windows.Controls.CheckBox chkDontImportTwice;
        internal System.Windows.Controls.TextBlock txtDiscSize;
        internal System.Windows.Controls.Grid Very_Bottom;
        internal System.Windows.Controls.Grid Bottom;
        internal System.Windows.Controls.ComboBox cboDestinationDrive;
        internal System.Windows.Controls.ComboBox cboDVDFormat;
        internal System.Windows.Shapes.Rectangle Dark_Line;
        internal System.Windows.Controls.Grid Grid1;
        internal System.Windows.Controls.Button btnMenuChanged;
        internal System.Windows.Controls.TextBlock txtKids;
        internal System.Windows.Controls.Grid Grid2;
        internal System.Windows.Controls.TextBlock txtMenu;
        internal System.Windows.Controls.TextBlock txtWorksName;
        internal System.Windows.Controls.Border imgBorder;
        internal System.Windows.Controls.Image imgMenuImage;
        internal System.Windows.Controls.TextBox txtboxWorksName;
        internal System.Windows.Shapes.Rectangle Dark_Line1;
        internal System.Windows.Controls.Button btnBeginImport;
        internal System.Windows.Controls.Button btnCancel;
        internal System.Windows.Controls.CheckBox chkHardEncode;
        /// <summary>
        /// Guards InitializeComponent so the markup is loaded only once for each instance.
        /// </summary>
        private bool _contentLoaded;
        #endregion

        /// <summary>
        /// Loads the window's XAML resource from its relative pack URI. During that load Connect
        /// and the style Connect are called back with each connection ID and target.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/VCAutoMode;component/disctodiscui.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Each connection ID assigns a field, subscribes handlers, or both. IDs 2, 7 and 8 belong
        /// to templates and arrive through IStyleConnector.Connect instead.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                // Connection ID 1 is the window itself. Loaded goes to DiscToDiscUI_StartupCheck,
                // while DiscToDiscUI_Loaded is called later from callNotifyGetDriverListFinish
                // once the first driver list arrives.
                case 1:

                    ((DiscToDiscUI)(target)).Loaded += new System.Windows.RoutedEventHandler(this.DiscToDiscUI_StartupCheck);

                    ((DiscToDiscUI)(target)).ContentRendered += new System.EventHandler(this.OnRendered);

                    ((DiscToDiscUI)(target)).Unloaded += new System.Windows.RoutedEventHandler(this.DiscToDiscUI_Unloaded);
                    break;
                // IDs 3 to 6 are the detail view's column headers. Each header's size changes go
                // to its own handler.
                case 3:

                    ((System.Windows.Controls.GridViewColumnHeader)(target)).SizeChanged += new System.Windows.SizeChangedEventHandler(this.TitleSizeChanged);
                    break;
                case 4:

                    ((System.Windows.Controls.GridViewColumnHeader)(target)).SizeChanged += new System.Windows.SizeChangedEventHandler(this.SizeSizeChanged);
                    break;
                case 5:

                    ((System.Windows.Controls.GridViewColumnHeader)(target)).SizeChanged += new System.Windows.SizeChangedEventHandler(this.DurationSizeChanged);
                    break;
                case 6:

                    ((System.Windows.Controls.GridViewColumnHeader)(target)).SizeChanged += new System.Windows.SizeChangedEventHandler(this.CreateDateSizeChanged);
                    break;
                // btnHelp_Click serves both this command binding and the button's Click in case
                // 11. This works because ExecutedRoutedEventArgs derives from RoutedEventArgs.
                case 9:

                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.btnHelp_Click);
                    break;
                case 10:
                    this.txtImportingPresentation = ((System.Windows.Controls.TextBlock)(target));
                    break;
                case 11:
                    this.btnHelp = ((System.Windows.Controls.Button)(target));

                    this.btnHelp.Click += new System.Windows.RoutedEventHandler(this.btnHelp_Click);
                    break;
                case 12:
                    this.lblDrive = ((System.Windows.Controls.Label)(target));
                    break;
                case 13:
                    // Besides user changes, callNotifyDiskInsert calls
                    // cboSourceDrive_SelectionChanged directly with null arguments.
                    this.cboSourceDrive = ((System.Windows.Controls.ComboBox)(target));

                    this.cboSourceDrive.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cboSourceDrive_SelectionChanged);
                    break;
                case 14:
                    this.lblWaitingMode = ((System.Windows.Controls.Label)(target));
                    break;
                case 15:
                    this.txtDiscType = ((System.Windows.Controls.TextBlock)(target));
                    break;
                case 16:
                    this.lstImageView = ((System.Windows.Controls.ListView)(target));

                    this.lstImageView.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.lstImageView_SelectionChanged);

                    // A ButtonBase Click that bubbles up from inside the list and is not marked
                    // handled reaches this handler. That includes column header clicks and the
                    // template check boxes.
                    this.lstImageView.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new System.Windows.RoutedEventHandler(this.GridViewColumnHeaderClickedHandler));
                    break;
                case 17:
                    this.txtImageView = ((System.Windows.Controls.TextBlock)(target));
                    break;
                case 18:
                    this.Dark_Line2 = ((System.Windows.Shapes.Rectangle)(target));
                    break;
                case 19:
                    this.btnSelectAllContent = ((System.Windows.Controls.Button)(target));

                    this.btnSelectAllContent.Click += new System.Windows.RoutedEventHandler(this.btnSelectAllContent_Click);
                    break;
                case 20:
                    this.btnSelectNoneContent = ((System.Windows.Controls.Button)(target));

                    this.btnSelectNoneContent.Click += new System.Windows.RoutedEventHandler(this.btnSelectNoneContent_Click);
                    break;
                case 21:
                    this.txtSelectedVideosSize = ((System.Windows.Controls.TextBlock)(target));
                    break;
                case 22:
                    this.btnThumbnailView = ((System.Windows.Controls.Primitives.ToggleButton)(target));

                    // The three toggle buttons switch the list between the thumbnail, list and
                    // detail layouts.
                    this.btnThumbnailView.Click += new System.Windows.RoutedEventHandler(this.btnThumbnailView_Click);
                    break;
                case 23:
                    this.btnListView = ((System.Windows.Controls.Primitives.ToggleButton)(target));

                    this.btnListView.Click += new System.Windows.RoutedEventHandler(this.btnListView_Click);
                    break;
                case 24:
                    this.btnDetailsView = ((System.Windows.Controls.Primitives.ToggleButton)(target));

                    this.btnDetailsView.Click += new System.Windows.RoutedEventHandler(this.btnDetailsView_Click);
                    break;
                case 25:
                    this.Rectangle = ((System.Windows.Shapes.Rectangle)(target));
                    break;
                case 26:
                    this.Movie_Grid = ((System.Windows.Controls.Grid)(target));
                    break;
                case 27:
                    this.borderPlayWindow = ((System.Windows.Controls.Border)(target));
                    break;
                case 28:
                    this.borderNoneWindow = ((System.Windows.Controls.Border)(target));
                    break;
                case 29:
                    this.imgPlayingStatus = ((System.Windows.Controls.Image)(target));
                    break;
                case 30:
                    this.imgPausedStatus = ((System.Windows.Controls.Image)(target));
                    break;
                case 31:
                    this.txtPlayTimeInfo = ((System.Windows.Controls.TextBlock)(target));
                    break;
                case 32:
                    this.seekBarPlay = ((System.Windows.Controls.Slider)(target));

                    // ValueChanged also fires when UpdatePriviewPos sets the seek bar's Value in
                    // code, not only when the user drags it.
                    this.seekBarPlay.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.seekBarPlay_ValueChanged);

                    this.seekBarPlay.PreviewMouseUp += new System.Windows.Input.MouseButtonEventHandler(this.seekBarPlay_PreviewMouseUp);

                    // The preview mouse events let the handlers see press and release on the seek
                    // bar before the slider itself reacts.
                    this.seekBarPlay.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(this.seekBarPlay_PreviewMouseDown);
                    break;
                case 33:
                    this.btnPlay = ((System.Windows.Controls.Button)(target));

                    this.btnPlay.Click += new System.Windows.RoutedEventHandler(this.btnPlay_Click);
                    break;
                case 34:
                    this.btnStop = ((System.Windows.Controls.Button)(target));

                    this.btnStop.Click += new System.Windows.RoutedEventHandler(this.btnStop_Click);
                    break;
                case 35:
                    this.btnPrevious = ((System.Windows.Controls.Button)(target));

                    this.btnPrevious.Click += new System.Windows.RoutedEventHandler(this.btnPrevious_Click);
                    break;
                case 36:
                    this.btnNext = ((System.Windows.Controls.Button)(target));

                    this.btnNext.Click += new System.Windows.RoutedEventHandler(this.btnNext_Click);
                    break;
                case 37:
                    this.btnTrumpet = ((System.Windows.Controls.Button)(target));

                    this.btnTrumpet.Click += new System.Windows.RoutedEventHandler(this.btnTrumpet_Clicked);
                    break;
                case 38:
                    this.imageMuting = ((System.Windows.Controls.Image)(target));
                    break;
                case 39:
                    this.imageSpeaker = ((System.Windows.Controls.Image)(target));
                    break;
                case 40:
                    this.sliderVolume = ((System.Windows.Controls.Slider)(target));

                    // This handler also runs when callNotifyVolumeChange sets the slider, and in
                    // that case it sees isInitSlider as true.
                    this.sliderVolume.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.sliderVolume_ValueChange);
                    break;
                case 41:
                    this.chkImportAllPictures = ((System.Windows.Controls.CheckBox)(target));

                    this.chkImportAllPictures.Click += new System.Windows.RoutedEventHandler(this.chkImportAllPictures_Click);
                    break;
                case 42:
                    this.txtAllFileSize = ((System.Windows.Controls.TextBlock)(target));
                    break;
                case 43:
                    this.chkDontImportTwice = ((System.Windows.Controls.CheckBox)(target));

                    this.chkDontImportTwice.Click += new System.Windows.RoutedEventHandler(this.chkDontImportTwice_Click);
                    break;
                case 44:
                    this.txtDiscSize = ((System.Windows.Controls.TextBlock)(target));
                    break;
                case 45:
                    this.Very_Bottom = ((System.Windows.Controls.Grid)(target));
                    break;
                case 46:
                    this.Bottom = ((System.Windows.Controls.Grid)(target));
                    break;
                case 47:
                    this.cboDestinationDrive = ((System.Windows.Controls.ComboBox)(target));

                    // Fires when UpdateDestinationDeviceAdded changes SelectedIndex as well as on
                    // user choice, so the handler runs after each destination rebuild that changes
                    // the selection.
                    this.cboDestinationDrive.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cboDestinationDrive_SelectionChanged);
                    break;
                case 48:
                    this.cboDVDFormat = ((System.Windows.Controls.ComboBox)(target));

                    // A format change here may rebuild the authoring server, and its new driver
                    // list comes back through GetDriverListFinish.
                    this.cboDVDFormat.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cboDVDFormat_SelectionChanged);
                    break;
                case 49:
                    this.Dark_Line = ((System.Windows.Shapes.Rectangle)(target));
                    break;
                case 50:
                    this.Grid1 = ((System.Windows.Controls.Grid)(target));
                    break;
                case 51:
                    this.btnMenuChanged = ((System.Windows.Controls.Button)(target));

                    this.btnMenuChanged.Click += new System.Windows.RoutedEventHandler(this.btnMenuChanged_Click);
                    break;
                case 52:
                    this.txtKids = ((System.Windows.Controls.TextBlock)(target));
                    break;
                case 53:
                    this.Grid2 = ((System.Windows.Controls.Grid)(target));
                    break;
                case 54:
                    this.txtMenu = ((System.Windows.Controls.TextBlock)(target));
                    break;
                case 55:
                    this.txtWorksName = ((System.Windows.Controls.TextBlock)(target));
                    break;
                case 56:
                    this.imgBorder = ((System.Windows.Controls.Border)(target));
                    break;
                case 57:
                    this.imgMenuImage = ((System.Windows.Controls.Image)(target));
                    break;
                case 58:
                    this.txtboxWorksName = ((System.Windows.Controls.TextBox)(target));

                    // The works name is handled when the text box loses keyboard focus, not on
                    // every keystroke.
                    this.txtboxWorksName.LostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(this.onTextboxNameCheck);
                    break;
                case 59:
                    this.Dark_Line1 = ((System.Windows.Shapes.Rectangle)(target));
                    break;
                case 60:
                    this.btnBeginImport = ((System.Windows.Controls.Button)(target));

                    this.btnBeginImport.Click += new System.Windows.RoutedEventHandler(this.btnBeginImport_Click);
                    break;
                case 61:
                    this.btnCancel = ((System.Windows.Controls.Button)(target));

                    this.btnCancel.Click += new System.Windows.RoutedEventHandler(this.btnCancel_Click);
                    break;
                case 62:
                    // Only the field is assigned. No event handler is attached to this check box
                    // here.
                    this.chkHardEncode = ((System.Windows.Controls.CheckBox)(target));
                    break;
                // An unknown connection ID marks content as loaded.
                default:
                    // An unexpected ID sets _contentLoaded, so a later InitializeComponent call
                    // returns without loading the markup again.
                    this._contentLoaded = true;
                    break;
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target)
        {
            // Attaches the Click handlers of the check boxes inside the item templates, one
            // template for each view layout.
            switch (connectionId)
            {
                case 2:

                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.chkDetailView_Click);
                    break;
                case 7:

                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.chkListView_Click);
                    break;
                case 8:

                    ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.chkThumbnail_Click);
                    break;
            }
        }

    }
}
