/*
 * Handles the main window's menu and context commands: property, management-file, editor, about
 * and error dialogs, launching the external disc detail setting program, the hardware encode and
 * NTSC/PAL settings, deleting and selecting list items, closing, and numbering menu headers. Most
 * commands first test EventWaitHandleHelper.GetEventSignal with a zero timeout and do nothing
 * while it is unsignalled. Each modal child window is opened with GetShowSubWindowWaitHandle reset
 * and set again when ShowDialog returns. Work on management files is bracketed by
 * LockForMidFileMgr and UnLockMidFileMgr. Edits and deletions set m_isChange, which On_Closing
 * reads to decide whether to ask about saving.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Security;
using OnimushaUICommon;
using EditorDll;
using DiscDetailSettingDLL;
using ExporterWrapper;
using Exporter.MainUIUitility;
using Exporter.MainUICollection;
using Exporter.FileExportCollections;
using System.Xml;

namespace Exporter
{
    #region MainUI

    public partial class MainUI : Window, IMemoryStickMgrCallbackRef, IDeviceChangeNotifyRef
    {
        #region In System Event Handler

        /// <summary>
        /// Shows a property dialog for whichever list has focus. With the photo list focused, only
        /// the default collection view's CurrentItem is shown. Otherwise every selected video gets
        /// its own dialog. Any exception is swallowed and ends the command without a message.
        /// </summary>
        private void OnPropertyView(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_isPhotoListGotFocus)
                {
                    // CurrentItem comes from the default view over ItemsSource, so it follows the
                    // view's current position, which is not necessarily the first entry in
                    // SelectedItems.
                    ICollectionView view = CollectionViewSource.GetDefaultView(PhotoListView.ItemsSource);
                    PhotoPropertyUI photoPropertyUI = new PhotoPropertyUI();
                    photoPropertyUI.GetPhotoProperty((JALNOTIAImage)view.CurrentItem);

                    photoPropertyUI.Owner = this;
                    // The sub-window handle stays reset for as long as the modal dialog is open
                    // and is set again when ShowDialog returns.
                    EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
                    photoPropertyUI.ShowDialog();
                    EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();
                }
                else
                {
                    VideoPropertyUI videoPropertyUI = null;
                    // Opens one property dialog for each selected video, one after another,
                    // creating a new window object for each.
                    for (int i = 0; i < VideoCollection.Count; i++)
                    {
                        if (VideoCollection[i].IsSelected)
                        {
                            videoPropertyUI = new VideoPropertyUI();
                            videoPropertyUI.GetVideoProperty(VideoCollection[i]);

                            videoPropertyUI.Owner = this;
                            EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
                            // ShowDialog blocks, so with three selected videos the user closes
                            // three dialogs in collection order before the command finishes.
                            videoPropertyUI.ShowDialog();
                            EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();
                        }
                    }
                }
            }
            catch
            { }
        }

        private void OnMessage(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Opens the management-file configuration dialog and holds the management-file lock for
        /// the whole time the dialog is open.
        /// </summary>
        private void OnMidShow(object sender, RoutedEventArgs e)
        {
            try
            {
                // WaitOne(0) only tests the event and never blocks. While the event is unsignalled
                // the click is ignored without a message.
                if (!EventWaitHandleHelper.GetEventSignal.WaitOne(0, false))
                {
                    return;
                }

                // A false result means the lock could not be taken. The user is warned and no
                // dialog opens.
                bool isLockRes = LockForMidFileMgr();
                if (!isLockRes)
                {
                    OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_OTHER_PROGRAM_USING_MANAGEMENT_FILE"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                MidFileConfigUI midFileConfigUI = new MidFileConfigUI();
                midFileConfigUI.Owner = this;
                EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
                midFileConfigUI.ShowDialog();
                // The lock is released only after the dialog closes, so it covers all of the
                // user's edits.
                UnLockMidFileMgr();
                EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();
            }
            catch
            {
                // On any exception the lock is released in a nested try, so a second failure while
                // unlocking is also swallowed.
                try
                {
                    UnLockMidFileMgr();
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Starts a thread that waits for the disc detail setting process to end. A Thread created
        /// this way is a foreground thread, so it keeps the process alive until WaitForExit
        /// returns.
        /// </summary>
        private void StartModalModeWait()
        {
            Thread thread = new Thread(new ThreadStart(WaitThreadFuncForModelMode));
            thread.Start();
        }

        private void WaitThreadFuncForModelMode()
        {
            // Blocks with no timeout. The method relies on discGen, which OnDiscSettingShow
            // assigns before it calls StartModalModeWait.
            discGen.discDetailSettingProc.WaitForExit();
            // Runs FireForModelMode on the UI thread at Send priority, because the window handle
            // and this Window object belong to the dispatcher thread, not to this worker.
            Dispatcher.BeginInvoke(DispatcherPriority.Send, new dlForModelMode(FireForModelMode));
        }

        /// <summary>
        /// Re-enables the native window so it accepts input again. It returns without doing
        /// anything when the application has no main window.
        /// </summary>
        private void FireForModelMode()
        {
            if (Application.Current.MainWindow == null)
            {
                return;
            }

            WindowInteropHelper helper = new WindowInteropHelper(this);
            // WindowInteropHelper.Handle is IntPtr.Zero when the window has no native handle, and
            // EnableWindow is skipped in that case.
            if (helper.Handle != IntPtr.Zero)
            {
                OnimushaUICommon.WindowManager.EnableWindow(helper.Handle, true);
            }
        }

        /// <summary>
        /// Launches the external disc detail setting application through the generator. It chooses
        /// one of two disc formats from installation flags and then waits in the background for
        /// that process to exit.
        /// </summary>
        private void OnDiscSettingShow(object sender, RoutedEventArgs e)
        {
            if (!EventWaitHandleHelper.GetEventSignal.WaitOne(0, false))
            {
                return;
            }

            discGen = DiscDetailSettingGenerator.GetAnGeneratorInstance();
            // discGen_ProcessExitHandler receives the exit code and applies the video mode the
            // external program chose.
            discGen.ProcessExitHandler += new DiscDetailSettingGenerator.delegateProcessExit(discGen_ProcessExitHandler);
            // result starts at the enum's zero value until one of the launch calls assigns it.
            DiscDetailSettingError result = 0;
            string pathStr = string.Empty;
            // The ref overload fills pathStr with the path passed to every launch call below. When
            // it returns false, the user only sees a warning.
            if ((DiscDetailSettingGenerator.IsCanInvokeApplication(ref pathStr)))
            {
                // When this second check passes, FORMAT_ONE is chosen if either BD metadata flag
                // is set. When it fails, FORMAT_ONE is chosen only if m_isInstalledCTDBD is set.
                // For example, if the check fails and m_isInstalledCTDBD is true, the result is
                // FORMAT_ONE, and FORMAT_TWO otherwise.
                if ((DiscDetailSettingGenerator.IsCanInvokeApplication()))
                {
                    if (m_isInstallMetaDataBDHDMV || m_isInstallMetaDataBDJ)
                    {
                        result = discGen.InvokeDiscDetailSettingExcute(DiscType.DISC_FORMAT_ONE, pathStr, TemujinCaller.CALLED_BY_EXPORTER);
                    }
                    else
                    {
                        result = discGen.InvokeDiscDetailSettingExcute(DiscType.DISC_FORMAT_TWO, pathStr, TemujinCaller.CALLED_BY_EXPORTER);
                    }
                }
                else if (m_isInstalledCTDBD)
                {
                    result = discGen.InvokeDiscDetailSettingExcute(DiscType.DISC_FORMAT_ONE, pathStr, TemujinCaller.CALLED_BY_EXPORTER);
                }
                else
                {
                    result = discGen.InvokeDiscDetailSettingExcute(DiscType.DISC_FORMAT_TWO, pathStr, TemujinCaller.CALLED_BY_EXPORTER);
                }
                // The background wait starts after every launch call, whatever value result holds.
                StartModalModeWait();

                switch (result)
                {
                    case DiscDetailSettingError.DISCDETAILSETTINGERROR_SUCCESS:
                        break;
                    case DiscDetailSettingError.DISCDETAILSETTINGERROR_EXCUTEFILENOTEXISTS:
                        break;
                    case DiscDetailSettingError.DISCDETAILSETTINGERROR_UNKNOWERROR:
                        break;
                    case DiscDetailSettingError.DISCDETAILSETTINGERROR_CANNOTEXCUTEMENUTEMPLATE:
                        break;
                    default:
                        break;
                }
            }
            else
            {
                OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANNOT_LAUNCH_DISCAUTHOR_SETTINGS"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Stores the hardware encode menu's checked state in the registry as UseHardwareTranscoder
        /// 1 or 0, and keeps the same choice in the static s_IsUseHardEncode.
        /// </summary>
        private void OnHardEncode(object sender, RoutedEventArgs e)
        {
            try
            {
                if (hardEncode.IsChecked)
                {
                    //Show message and wirte to the register
                    Activate();
                    MessageBoxMgr.ShowWarningMessage("EXP_MES_INFOMATION_HARDWARE_ENCODE", "EXP_MW-EXP00_RES_1");
                    // The setting is written only after the warning call returns.
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "UseHardwareTranscoder", 1);
                    s_IsUseHardEncode = true;
                }
                else
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "UseHardwareTranscoder", 0);
                    s_IsUseHardEncode = false;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// For exit code 0, a VideoSystem of "1" switches to PAL and any other value switches to
        /// NTSC. Exit code 1, and any code without a case, leaves the mode unchanged.
        /// ChangeVedioMode checks dispatcher access itself, so this handler does not need to run on
        /// the UI thread.
        /// </summary>
        private void discGen_ProcessExitHandler(object sender, DiscDetailSettingGenerator.ProcessExitEventArgs e)
        {
            try
            {
                switch (e.ProcessExitCode)
                {
                    case 0:
                        if (DiscDetailSettingGenerator.VideoSystem == "1")
                        {
                            ChangeVedioMode(false);
                        }
                        else
                        {
                            ChangeVedioMode(true);
                        }
                        break;
                    case 1:
                        break;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Close raises the window's Closing event. Any exception thrown from there is discarded
        /// here.
        /// </summary>
        private void OnExit(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch
            { }
        }

        /// <summary>
        /// Opens the editor for the first selected video. For a PLAY_RATE_NTSC item with no
        /// management file it shows the creation dialog instead and does not open the editor in
        /// this run. After a saved edit, DivisionCellection is rebuilt from the editor's
        /// DivisionList and VideoCollection.AllCount is adjusted. Capacity and the list are
        /// refreshed at the end of both paths.
        /// </summary>
        private void OnEditorShow(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!EventWaitHandleHelper.GetEventSignal.WaitOne(0, false))
                {
                    return;
                }

                // With no videos, the method only refreshes the capacity total and the list view,
                // then returns.
                if (VideoCollection.Count == 0)
                {
                    SimulateArrivingExporterMaterial();
                    UpdateVideoListView();
                    return;
                }

                MediaMessage midiaMessage = new MediaMessage();

                JALNOTIAVideoInfo jalnotiaVideoInfo = null;
                // Only the first selected video is used, in collection order. Further selected
                // videos are ignored.
                for (int i = 0; i < VideoCollection.Count; i++)
                {
                    if (VideoCollection[i].IsSelected)
                    {
                        jalnotiaVideoInfo = VideoCollection[i];
                        break;
                    }
                }
                if (jalnotiaVideoInfo == null)
                {
                    return;
                }

                FileInfo fileInfo = new FileInfo(jalnotiaVideoInfo.FileName);
                // If the file is gone from disk, the user gets a warning and nothing opens.
                if (!fileInfo.Exists)
                {
                    MessageBoxMgr.ShowWarningMessage("EXP_MES_CANT_PLAY_VIDEO", "EXP_MW-EXP00_RES_1");
                    return;
                }

                string str = "";
                bool isMidCreated = false;

                if ((int)jalnotiaVideoInfo.OrientationType == PLAY_RATE_NTSC)//NTSC
                {
                    bool isLockRes = LockForMidFileMgr();
                    if (!isLockRes)
                    {
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_OTHER_PROGRAM_USING_MANAGEMENT_FILE"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    // Under the lock, this reports whether a management file already exists.
                    // Through ref it can update jalnotiaVideoInfo and place a path in str, which
                    // below becomes the editor's media path when it is not empty.
                    isMidCreated = IfDvrMsFileHaveMidFile(ref jalnotiaVideoInfo, ref str);
                    UnLockMidFileMgr();
                }

                if (((int)jalnotiaVideoInfo.OrientationType == PLAY_RATE_NTSC) && (!isMidCreated))
                {
                    bool isLockRes = LockForMidFileMgr();
                    if (!isLockRes)
                    {
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_OTHER_PROGRAM_USING_MANAGEMENT_FILE"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }


                    // The creation dialog takes an ArrayList that holds only this one video.
                    ArrayList alist = new ArrayList();
                    alist.Add(jalnotiaVideoInfo);
                    MidFileCreateDialogUI dlg = new MidFileCreateDialogUI(ref alist, true);
                    dlg.Owner = this;
                    dlg.MainWindow = this;

                    // The same formula is used for the editor below. With AllCount at 40, a video
                    // that already has scenes gets 500 - 40 - 1 = 459, and a video without scenes
                    // gets 460.
                    if (jalnotiaVideoInfo.DivisionCellection.Count != 0)
                    {
                        dlg.Max_Division_Count = 500 - VideoCollection.AllCount - 1;
                    }
                    else
                    {
                        dlg.Max_Division_Count = 500 - VideoCollection.AllCount;
                    }


                    dlg.ShowDialog();
                    UnLockMidFileMgr();
                    // IsChange is read from the dialog class, not from the dlg instance, after the
                    // dialog has closed.
                    if (MidFileCreateDialogUI.IsChange)
                    {
                        m_isChange = true;
                        jalnotiaVideoInfo.IsGeneral = false;
                    }

                    #region If not scene,Should update the cut sum

                    // A video without scenes counts its whole FileDuration as its cut sum.
                    if (jalnotiaVideoInfo.DivisionCellection.Count == 0)
                    {
                        jalnotiaVideoInfo.CutSumDuration = jalnotiaVideoInfo.FileDuration;
                    }

                    #endregion
                }
                else
                {
                    // An empty str means no alternative path was found, so the editor opens the
                    // video file itself.
                    if (string.IsNullOrEmpty(str))
                    {
                        midiaMessage.MediaFileFoldert = jalnotiaVideoInfo.FileName;
                    }
                    else
                    {
                        midiaMessage.MediaFileFoldert = str;
                    }

                    // The existing scenes are handed to the editor. IntPoint and OutPoint are
                    // copied unchanged into FramNo and EndFramNo. In the rebuild below those
                    // points hold times for PLAY_RATE_NTSC items and frame numbers for all other
                    // items.
                    List<DivisionMessage> divisionMessage = new List<DivisionMessage>();
                    for (int i = 0; i < jalnotiaVideoInfo.DivisionCellection.Count; i++)
                    {
                        DivisionMessage tempDivisionMessage = new DivisionMessage();
                        tempDivisionMessage.FramNo = (int)jalnotiaVideoInfo.DivisionCellection[i].IntPoint;
                        tempDivisionMessage.EndFramNo = (int)jalnotiaVideoInfo.DivisionCellection[i].OutPoint;
                        tempDivisionMessage.Marked = jalnotiaVideoInfo.DivisionCellection[i].IsMarked;
                        divisionMessage.Add(tempDivisionMessage);
                    }

                    midiaMessage.DivisionList = divisionMessage;
                    // The editor works on midiaMessage. The rebuild below reads
                    // midiaMessage.DivisionList after ShowDialog returns.
                    EditorUI editorUI = EditorFactory.EditorGenerator("EXEDITOR", string.Empty, string.Empty, midiaMessage);
                    editorUI.Owner = this;
                    if ((int)jalnotiaVideoInfo.OrientationType == PLAY_RATE_NTSC)//NTSC
                    {
                        editorUI.IsWorkingForDVRMS = true;
                    }
                    // child refers to the open editor until it closes and is cleared at the end of
                    // this block.
                    child = editorUI;

                    if (jalnotiaVideoInfo.DivisionCellection.Count != 0)
                    {
                        editorUI.Max_Division_Count = 500 - VideoCollection.AllCount - 1;
                    }
                    else
                    {
                        editorUI.Max_Division_Count = 500 - VideoCollection.AllCount;
                    }

                    EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
                    // An unreadable media path gives a warning instead of the editor. SaveChange
                    // is still checked afterwards.
                    if (FileOperation.IsCanReadFile(midiaMessage.MediaFileFoldert))
                    {
                        editorUI.ShowDialog();
                    }
                    else
                    {
                        OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANT_PLAY_VIDEO"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();
                    child = null;

                    if (editorUI.SaveChange)
                    {
                        #region Create scene info
                        m_isChange = true;
                        jalnotiaVideoInfo.IsGeneral = false;

                        // AllCount changes only when a video switches kind. A video that had
                        // scenes and is saved with an empty list raises AllCount by 1, for example
                        // from 10 to 11. A video without scenes that is saved with divisions
                        // lowers it by 1. A switch from scenes to scenes leaves it unchanged.
                        if (jalnotiaVideoInfo.DivisionCellection.Count != 0) //Scene to scene
                        {
                            if (midiaMessage.DivisionList.Count == 0)
                            {
                                VideoCollection.AllCount = VideoCollection.AllCount + 1;
                            }
                        }
                        else //General to scene
                        {
                            if (midiaMessage.DivisionList.Count != 0)
                            {
                                VideoCollection.AllCount = VideoCollection.AllCount - 1;
                            }
                        }

                        // The scene list is rebuilt from scratch. The loop adds every entry except
                        // the last. The last entry is added separately because its end point is
                        // taken from the end of the file.
                        jalnotiaVideoInfo.DivisionCellection.Clear();
                        bool temMarked = false;
                        for (int i = 0; i < midiaMessage.DivisionList.Count - 1; i++)
                        {
                            JALNOTIADivision scene = new JALNOTIADivision(jalnotiaVideoInfo);
                            // Frame and time fields are always filled. Only IntPoint and OutPoint
                            // depend on the item's type: they take times for PLAY_RATE_NTSC and
                            // frame numbers otherwise.
                            if ((int)jalnotiaVideoInfo.OrientationType == PLAY_RATE_NTSC)//NTSC
                            {
                                scene.IntPoint = (uint)midiaMessage.DivisionList[i].InTime;
                                scene.OutPoint = (uint)midiaMessage.DivisionList[i].OutTime;
                            }
                            else
                            {
                                scene.IntPoint = (uint)midiaMessage.DivisionList[i].FramNo;
                                scene.OutPoint = (uint)midiaMessage.DivisionList[i].EndFramNo;
                            }
                            scene.InFrameNo = (uint)midiaMessage.DivisionList[i].FramNo;
                            scene.OutFrameNo = (uint)midiaMessage.DivisionList[i].EndFramNo;

                            scene.InTime = (uint)midiaMessage.DivisionList[i].InTime;
                            scene.OutTime = (uint)midiaMessage.DivisionList[i].OutTime;
                            // Duration is computed in uint, so an OutTime smaller than InTime
                            // wraps around instead of going negative.
                            scene.Duration = scene.OutTime - scene.InTime;

                            scene.Source = midiaMessage.DivisionList[i].Thumbnail;
                            jalnotiaVideoInfo.DivisionCellection.Add(scene);
                            if (i == 0)
                            {
                                temMarked = midiaMessage.DivisionList[i].Marked;
                            }
                            scene.IsMarked = midiaMessage.DivisionList[i].Marked;
                        }

                        // With one entry the loop above adds nothing and this single scene is the
                        // whole list. For example, in the non-NTSC branch, if the last entry has
                        // FramNo 900 and InTime 30000, and the file has FrameNumber 1500 and
                        // FileDuration 50000, the scene gets IntPoint 900, OutPoint 1500, OutTime
                        // 50000 and Duration 20000.
                        if (midiaMessage.DivisionList.Count > 0)
                        {
                            JALNOTIADivision scene = new JALNOTIADivision(jalnotiaVideoInfo);
                            if ((int)jalnotiaVideoInfo.OrientationType == PLAY_RATE_NTSC)//NTSC
                            {
                                scene.IntPoint = (uint)midiaMessage.DivisionList[midiaMessage.DivisionList.Count - 1].InTime;
                                scene.OutPoint = (uint)midiaMessage.DivisionList[midiaMessage.DivisionList.Count - 1].OutTime;
                            }
                            else
                            {
                                scene.IntPoint = (uint)midiaMessage.DivisionList[midiaMessage.DivisionList.Count - 1].FramNo;
                                scene.OutPoint = jalnotiaVideoInfo.FrameNumber;
                            }
                            scene.InFrameNo = (uint)midiaMessage.DivisionList[midiaMessage.DivisionList.Count - 1].FramNo;
                            scene.OutFrameNo = (uint)midiaMessage.DivisionList[midiaMessage.DivisionList.Count - 1].EndFramNo;

                            scene.InTime = (uint)midiaMessage.DivisionList[midiaMessage.DivisionList.Count - 1].InTime;
                            if ((int)jalnotiaVideoInfo.OrientationType != PLAY_RATE_NTSC)//PAL
                            {
                                scene.OutTime = jalnotiaVideoInfo.FileDuration;
                            }
                            else
                            {
                                // For PLAY_RATE_NTSC items, OutPoint already holds the last
                                // entry's OutTime, so the last scene ends where the editor placed
                                // it rather than at FileDuration.
                                scene.OutTime = scene.OutPoint;
                            }
                            scene.Duration = scene.OutTime - scene.InTime;

                            scene.Source = midiaMessage.DivisionList[midiaMessage.DivisionList.Count - 1].Thumbnail;
                            jalnotiaVideoInfo.DivisionCellection.Add(scene);
                            scene.IsMarked = midiaMessage.DivisionList[midiaMessage.DivisionList.Count - 1].Marked;
                        }

                        if (jalnotiaVideoInfo.DivisionCellection.Count != 0)
                        {
                            // The loop above sets each scene's IsMarked when it adds it. This line
                            // writes the first entry's Marked flag back onto the first scene. A
                            // single scene stays marked anyway: IsMarked never unmarks the last one.
                            jalnotiaVideoInfo.DivisionCellection[0].IsMarked = temMarked;
                        }
                        else
                        {
                            // An empty DivisionList leaves the video without scenes, so its cut
                            // sum returns to the full file length.
                            jalnotiaVideoInfo.CutSumDuration = jalnotiaVideoInfo.FileDuration;
                        }

                        #endregion
                    }
                }

                //Update sum capacity
                SimulateArrivingExporterMaterial();

                // The refresh runs after the creation-dialog path as well as after the editor
                // path.
                UpdateVideoListView();

            }
            catch
            {
                // If an exception occurs, the lock is released in case it was taken, and a failure
                // while unlocking is swallowed.
                try
                {
                    UnLockMidFileMgr();
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Deletes from whichever list's delete button is enabled, and the video button is checked
        /// first. The user must confirm with Yes. Selected items are copied into a separate
        /// collection before removal, because removing items from the source changes SelectedItems
        /// while the loop reads it.
        /// </summary>
        private void OnDelete(object sender, RoutedEventArgs e)
        {
            try
            {
                if (btnVideoDelete.IsEnabled)
                {
                    if ((MessageBoxMgr.ShowYesNoWarningMessage("EXP_MES_CONFIRM_DELETE_VIDEO_CONTENT", "EXP_MW-EXP00_RES_1")).Equals(System.Windows.Forms.DialogResult.Yes))
                    {
                        JALNOTIAVideoCollection deleteVideoCollection = new JALNOTIAVideoCollection();

                        for (int i = 0; i < VideoListView.SelectedItems.Count; i++)
                        {
                            deleteVideoCollection.Add((JALNOTIAVideoInfo)VideoListView.SelectedItems[i]);
                        }

                        #region Delete selected items
                        // The writer lock on rwlock waits without a timeout. The finally block
                        // releases it even if a Remove throws.
                        rwlock.AcquireWriterLock(System.Threading.Timeout.Infinite);
                        try
                        {
                            for (int i = 0; i < deleteVideoCollection.Count; i++)
                            {
                                // m_TimeLineExCount goes down by one for each removed item whose
                                // IsTimeLineEX is set.
                                if (deleteVideoCollection[i].IsTimeLineEX)
                                {
                                    m_TimeLineExCount--;
                                }
                                VideoCollection.Remove(deleteVideoCollection[i]);
                            }
                        }
                        finally
                        {
                            rwlock.ReleaseWriterLock();
                        }
                        #endregion

                        m_isChange = true;
                        deleteVideoCollection = null;
                    }

                    // The list refresh, button update and capacity recalculation run even when the
                    // user answers No.
                    UpdateVideoListView();

                    SetControlEnable();

                    //Update sum capacity
                    SimulateArrivingExporterMaterial();
                    // When the list is now empty, focus moves to the other list. Otherwise it goes
                    // to the row of the first item that is still selected.
                    if (VideoCollection.Count == 0)
                    {
                        PhotoListView.Focus();
                    }
                    else if (VideoListView.SelectedItems.Count > 0)
                    {
                        GetListViewItem(VideoListView.SelectedItems[0]).Focus();
                    }
                }
                else if (btnThumnailDelete.IsEnabled)
                {
                    if ((MessageBoxMgr.ShowYesNoWarningMessage("EXP_MES_CONFIRM_DELETE_PHOTO_CONTENT", "EXP_MW-EXP00_RES_1")).Equals(System.Windows.Forms.DialogResult.Yes))
                    {
                        JALNOTIAImageCollection delImageCollection = new JALNOTIAImageCollection();
                        for (int i = 0; i < PhotoListView.SelectedItems.Count; i++)
                        {
                            delImageCollection.Add((JALNOTIAImage)PhotoListView.SelectedItems[i]);
                        }

                        #region Delete selected items
                        rwlock.AcquireWriterLock(System.Threading.Timeout.Infinite);
                        try
                        {
                            for (int i = 0; i < delImageCollection.Count; i++)
                            {
                                ImageCollection.Remove(delImageCollection[i]);
                            }
                        }
                        finally
                        {
                            rwlock.ReleaseWriterLock();
                        }
                        #endregion

                        m_isChange = true;

                        delImageCollection = null;

                    }

                    UpdatePhotoListView();
                    SetControlEnable();

                    //Update sum capacity
                    SimulateArrivingExporterMaterial();

                    if (ImageCollection.Count == 0)
                    {
                        VideoListView.Focus();
                    }
                    else if (PhotoListView.SelectedItems.Count > 0)
                    {
                        GetListViewItemForPhoto(PhotoListView.SelectedItems[0]).Focus();
                    }
                }

                // m_isChange is set on every call that does not throw, including when neither
                // delete button was enabled or the user answered No.
                m_isChange = true;
                SetControlEnable();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Marks every item in the focused list as both IsSelected and IsAcitve. SetControlEnable
        /// then updates the buttons to match the new selection.
        /// </summary>
        private void OnSelectAll(object sender, RoutedEventArgs e)
        {
            try
            {
                if (menuSelectAll.IsEnabled)
                {
                    if (m_isPhotoListGotFocus)
                    {
                        for (int i = 0; i < ImageCollection.Count; i++)
                        {
                            ImageCollection[i].IsSelected = true;
                            ImageCollection[i].IsAcitve = true;
                        }

                    }
                    else
                    {
                        for (int i = 0; i < VideoCollection.Count; i++)
                        {
                            VideoCollection[i].IsSelected = true;
                            VideoCollection[i].IsAcitve = true;
                        }
                    }

                    SetControlEnable();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Can be called from any thread. A call made off the UI thread posts itself at Normal
        /// priority and returns at once, so the mode changes later. The handlers are called with
        /// null arguments, which skips their confirmation prompts.
        /// </summary>
        public void ChangeVedioMode(bool isNTSC)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delegateChangeVideoMode(ChangeVedioMode), isNTSC);
                return;
            }

            if (isNTSC)
            {
                OnMessageNTSC(null, null);
            }
            else
            {
                OnMessagePAL(null, null);
            }
        }

        /// <summary>
        /// In these handlers m_videoType 0 means NTSC and 1 means PAL. A menu click (e not null)
        /// from PAL asks for confirmation, and answering No puts the check marks back. A null e
        /// switches without asking. If the mode is already NTSC, only the check marks are set
        /// again. A switch writes VideoMode 0 both to the exporter's own settings and to the common
        /// settings.
        /// </summary>
        private void OnMessageNTSC(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_videoType == 1)
                {
                    if (e != null)
                    {
                        if ((MessageBoxMgr.ShowYesNoWarningMessage("EXP_MES_FROM_PAL_TO_NTSC", "EXP_MW-EXP00_RES_1")).Equals(System.Windows.Forms.DialogResult.Yes))
                        {
                            menuNTSC.IsChecked = true;
                            m_videoType = 0;
                            menuPAL.IsChecked = false;
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode", 0);
                            RegisterEditor.WriteCommon("VideoMode", 0);
                        }
                        else
                        {
                            menuNTSC.IsChecked = false;
                            menuPAL.IsChecked = true;
                        }
                    }
                    else
                    {
                        menuNTSC.IsChecked = true;
                        m_videoType = 0;
                        menuPAL.IsChecked = false;
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode", 0);
                        RegisterEditor.WriteCommon("VideoMode", 0);
                    }
                }
                else
                {
                    menuNTSC.IsChecked = true;
                    menuPAL.IsChecked = false;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Mirrors OnMessageNTSC for PAL. It asks only when the current mode is NTSC and e is not
        /// null, and a switch writes VideoMode 1 to both settings locations.
        /// </summary>
        private void OnMessagePAL(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_videoType == 0)
                {
                    if (e != null)
                    {
                        if ((MessageBoxMgr.ShowYesNoWarningMessage("EXP_MES_FROM_NTSC_TO_PAL", "EXP_MW-EXP00_RES_1")).Equals(System.Windows.Forms.DialogResult.Yes))
                        {
                            menuNTSC.IsChecked = false;
                            menuPAL.IsChecked = true;
                            m_videoType = 1;
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode", 1);
                            RegisterEditor.WriteCommon("VideoMode", 1);
                        }
                        else
                        {
                            menuNTSC.IsChecked = true;
                            menuPAL.IsChecked = false;
                        }
                    }
                    else
                    {
                        menuNTSC.IsChecked = false;
                        menuPAL.IsChecked = true;
                        m_videoType = 1;
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode", 1);
                        RegisterEditor.WriteCommon("VideoMode", 1);
                    }
                }
                else
                {
                    menuNTSC.IsChecked = false;
                    menuPAL.IsChecked = true;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Decides whether the window may close and, if it may, tears down the wrappers and shuts
        /// the application down. When isStartTemjin is set, the close goes ahead without asking
        /// about saving.
        /// </summary>
        private void On_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                try
                {
                    if (isStartTemjin)
                    {
                        e.Cancel = false;
                    }
                    else
                    {
                        #region check is need save
                        // The user is asked about saving only when m_isChange and m_iscanclosed
                        // are both set. Otherwise the close goes ahead.
                        if (m_isChange && m_iscanclosed)
                        {
                            MessageBoxResult result = OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CONFIRM_SAVING_PROJECT"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk);

                            if (result == MessageBoxResult.Yes)
                            {
                                // An empty m_ProjectFilePath makes the second argument true. After
                                // saving, m_isCancel decides whether the close is cancelled.
                                if (m_ProjectFilePath != string.Empty)
                                {
                                    ClosingSaveProjectFile(m_ProjectFilePath, false);
                                }
                                else
                                {
                                    ClosingSaveProjectFile(m_ProjectFilePath, true);
                                }
                                if (m_isCancel)
                                {
                                    e.Cancel = true;
                                }
                            }
                            else if (result == MessageBoxResult.No)
                            {
                                m_isCancel = false;
                                e.Cancel = false;
                            }
                            else
                            {
                                // Cancel, or closing the message box any other way, keeps the
                                // window open.
                                m_isCancel = true;
                                e.Cancel = true;
                            }
                        }
                        #endregion
                    }

                    // This teardown runs only for a close that is not cancelled. WaitOne has no
                    // timeout, so the UI thread blocks until the video-info handle is signalled.
                    if (!e.Cancel)
                    {
                        EventWaitHandleHelper.GetGetVideoInfoEventWaitHandle.WaitOne();
                        EventWaitHandleHelper.GetCloseEventWaitHandle.Reset();

                        m_MaterialAccessor.Release();

                        // A maximized window only stores the maximized flag as 1. SaveWindowSize
                        // runs only for a window that is not maximized.
                        if (this.WindowState == WindowState.Maximized)
                        {
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWMAXIMIZED, 1);
                        }
                        else
                        {
                            SaveWindowSize();
                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWMAXIMIZED, 0);
                        }

                        #region Destroy wrapper

                        // The teardown order is: the authoring server is destroyed, the burning
                        // window is told to close and detached, the memory-stick notifications and
                        // listening are stopped, and finally the disc wrapper is detached and its
                        // detector destroyed.
                        if (m_DiscExporterWrapper != null)
                        {
                            m_DiscWrapperIsInitialling = false;
                            DestroyAuthoringServer();
                        }

                        if (m_BurningWindow != null)
                        {
                            m_BurningWindow.NeedClose = true;
                            m_BurningWindow.DetachNotify();
                        }

                        if (m_cMemoryStickMgrWrapper != null)
                        {
                            m_cMemoryStickMgrWrapper.DetatchDeviceNotify();
                            m_cMemoryStickMgrWrapper.StopListenDivece();
                        }

                        if (m_DiscExporterWrapper != null)
                        {
                            m_DiscExporterWrapper.DetachNotify(this);
                            m_DiscExporterWrapper.DestroyDetector();
                        }

                        #endregion

                        // Close
                        System.Windows.Application.Current.Shutdown();

                        // Application.Shutdown does not stop the current method, so these two
                        // lines still run after it.
                        CIDiscExporterWrapper.RevokeCancelAutoPlay();
                        operateAsExitHandle.Set();
                    }
                }
                catch
                { }
            }
            finally
            {
                // This finally block runs on every path, including a cancelled close, so the
                // window key is unregistered and m_iscanAddedFile is set even when the window
                // stays open.
                OnimushaUICommon.WndWaitHook.UnRegisteWindow(MAINWINDOW_KEY);
                m_iscanAddedFile = true;
            }
        }

        /// <summary>
        /// When the user right-clicks a thumbnail, the image bound to that grid becomes the only
        /// selected photo, so the context menu acts on it.
        /// </summary>
        private void On_ThumnailContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            try
            {
                Grid grid = (Grid)sender;
                JALNOTIAImage image = (JALNOTIAImage)grid.DataContext;
                PhotoListView.SelectedItems.Clear();
                PhotoListView.SelectedItem = image;
            }
            catch
            { }
        }

        /// <summary>
        /// Flips IsExpand for every selected video, so selected items that were expanded collapse
        /// and the others expand.
        /// </summary>
        private void OnExpanderClick(object sender, RoutedEventArgs e)
        {
            try
            {
                for (int i = 0; i < VideoCollection.Count; i++)
                {
                    if (VideoCollection[i].IsSelected)
                    {
                        if (!VideoCollection[i].IsExpand)
                        {
                            VideoCollection[i].IsExpand = true;
                        }
                        else
                        {
                            VideoCollection[i].IsExpand = false;
                        }
                    }
                }
            }
            catch
            { }
        }
        #endregion

        #region Other

        /// <summary>
        /// WinForms Help.ShowHelp needs a Control as its parent, so a throwaway TextBox is created
        /// and kept in the menu item's DataContext. The help file is opened at the topic id passed
        /// as a string.
        /// </summary>
        private void mnuShowHelpFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.TextBox dummyControl = new System.Windows.Forms.TextBox();
                mnuShowHelpFile.DataContext = dummyControl;

                string helpPath = string.Empty;
                GetHelpFileName(ref helpPath);

                try
                {
                    System.Windows.Forms.HelpNavigator navigator = System.Windows.Forms.HelpNavigator.TopicId;
                    System.Windows.Forms.Help.ShowHelp(dummyControl, helpPath, navigator, "0040");
                }
                catch
                { }
            }
            catch
            { }
        }

        /// <summary>
        /// Shows the About box modally when the event signal is set, and does nothing otherwise.
        /// </summary>
        private void mnuShowAbout_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!EventWaitHandleHelper.GetEventSignal.WaitOne(0, false))
                {
                    return;
                }

                AboutBoxUI aboutBoxUI = new AboutBoxUI();
                EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
                aboutBoxUI.Owner = this;
                aboutBoxUI.ShowDialog();
                EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();
            }
            catch
            { }
        }
        #endregion

        #region Error Page

        /// <summary>
        /// Can be called from any thread. A call made off the UI thread goes through
        /// Dispatcher.Invoke, which is synchronous, so the caller blocks until the error dialog
        /// closes.
        /// </summary>
        private void ShowErrorPage(FileExporterCollection fileExporterCollection)
        {
            try
            {
                if (PhotoListView.Dispatcher.CheckAccess())
                {
                    ErrorPage errorPage = new ErrorPage(fileExporterCollection);
                    errorPage.Owner = this;
                    EventWaitHandleHelper.GetShowSubWindowWaitHandle.Reset();
                    errorPage.ShowDialog();
                    EventWaitHandleHelper.GetShowSubWindowWaitHandle.Set();
                }
                else
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Send, new DelegateShowErrorPage(ShowErrorPage), fileExporterCollection);
                }

            }
            catch
            {
            }
        }

        #endregion

        #region Private Function

        /// <summary>
        /// Loads xmlPath into doc and returns 0 on success, 1 for malformed XML, 2 for denied
        /// access and 3 for any other exception. The general Exception catch has to come last, or
        /// the C# compiler rejects the more specific catches.
        /// </summary>
        private int IsXMLDocCanLoad(XmlDocument doc, string xmlPath)
        {
            try
            {
                doc.Load(xmlPath);
                return 0;
            }
            catch (XmlException)
            {
                return 1;
            }
            catch (UnauthorizedAccessException)
            {
                return 2;
            }
            catch (Exception)
            {
                return 3;
            }
        }

        /// <summary>
        /// Removes disc menu items for components that are not installed, then numbers the
        /// remaining MenuItems in order. The header format is replaced, so a second call would find
        /// no placeholder left to renumber.
        /// </summary>
        private void SetDiscItemHeader()
        {
            try
            {
                int i = 1;

                #region Remove items of components not installed

                if (!m_isInstalledCToD)
                {
                    menuDisc.Items.Remove(CtoD);
                    menuDisc.Items.Remove(CLICKTODVD);
                }

                // When the check fails, BDJAVA is always removed, and BD and BDMV are removed only
                // without m_isInstalledCTDBD. When it passes, all three are removed only if BDHDMV
                // metadata is missing and video metadata is installed.
                if (!DiscDetailSettingDLL.TemujinGenerator.IsCanInvokeApplication())
                {
                    if (!m_isInstalledCTDBD)
                    {
                        menuDisc.Items.Remove(BD);
                        menuDisc.Items.Remove(BDMV);
                    }
                    menuDisc.Items.Remove(BDJAVA);
                }
                else
                {
                    if (!m_isInstallMetaDataBDHDMV && m_isInstallMetaDataVideo)
                    {
                        menuDisc.Items.Remove(BD);
                        menuDisc.Items.Remove(BDMV);
                        menuDisc.Items.Remove(BDJAVA);
                    }
                }
                #endregion

                // Each header is used as a format string with the counter as {0}. Items that are
                // not MenuItems, such as separators, are skipped and use no number. With three
                // items left, the headers get 1, 2 and 3.
                foreach (System.Windows.Controls.Control item in menuDisc.Items)
                {
                    if (item is MenuItem)
                    {
                        ((MenuItem)item).Header = String.Format(((MenuItem)item).Header.ToString(), i);
                        i++;
                    }
                }

            }
            catch
            { }
        }

        /// <summary>
        /// Removes the DV separator and item when the DV component is not installed. Unlike the
        /// other two header methods, it does no numbering.
        /// </summary>
        private void SetFileItemHeader()
        {
            try
            {
                if (!m_isInstalledDVgatePlus)
                {
                    menuFile.Items.Remove(DVSEP);
                    menuFile.Items.Remove(DVGATE);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Removes PSP and MYLO when they are not to be shown, then numbers the remaining MenuItems
        /// the same way SetDiscItemHeader does.
        /// </summary>
        private void SetDeviceItemHeader()
        {
            try
            {
                int i = 1;
                if (!m_isShowPSP)
                {
                    menuDevice.Items.Remove(PSP);
                }

                if (!m_isShowMYLO)
                {
                    menuDevice.Items.Remove(MYLO);
                }
                foreach (System.Windows.Controls.Control item in menuDevice.Items)
                {
                    if (item is MenuItem)
                    {
                        ((MenuItem)item).Header = String.Format(((MenuItem)item).Header.ToString(), i);
                        i++;
                    }
                }
            }
            catch
            { }
        }
        #endregion
    }

    #endregion
}
