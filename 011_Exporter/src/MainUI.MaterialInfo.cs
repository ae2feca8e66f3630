/*
 * Turns decoder-reported metadata (MaterialImageInfo, MaterialVideoInfo) plus FileInfo data into
 * the JALNOTIA objects the window lists, and shows warning messages on the window's UI thread.
 * AddVideoFile is the entry point for a video: it moves itself onto the Dispatcher thread and
 * takes the rwlock writer lock. Under the lock it runs GetFileInfo, which calls FormatTime,
 * GetVideoFormat and GetMediaAndAudioTypeType, then GetThumnail, and finally adds the item to
 * VideoCollection and refreshes the controls. Nearly every method catches and discards all
 * exceptions, so a failing step leaves the target object partly filled instead of reaching the
 * caller.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Text;
using OnimushaUICommon;
using ExporterWrapper;
using Exporter.MainUICollection;
using Exporter.MainUIUitility;

namespace Exporter
{
    /// <summary>
    /// MainUI.xaml の相互作用ロジック
    /// </summary>
    public partial class MainUI : System.Windows.Window, IMemoryStickMgrCallbackRef, IDeviceChangeNotifyRef
    {
        /// <summary>
        /// Copies file-system and decoder metadata into jalnotiaImage. Any exception is swallowed, so
        /// fields after the failing step keep their previous values.
        /// </summary>
        private void GetImageInfo(JALNOTIAImage jalnotiaImage, MaterialImageInfo imageInfo, FileInfo f)
        {
            try
            {
                jalnotiaImage.FileName = f.FullName;
                jalnotiaImage.Name = f.Name;

                // A null decoder format keeps whatever FileFormat already held; if that is also
                // null, Trim below throws and every later field is skipped.
                if (imageInfo.fileFormat != null)
                {
                    jalnotiaImage.FileFormat = imageInfo.fileFormat;
                }

                if (jalnotiaImage.FileFormat.Trim() == "")
                {
                    // Substring(1) drops the extension's leading dot, so ".jpg" becomes "JPG"; a
                    // file with no extension makes Substring throw, leaving the size, dimensions
                    // and thumbnail unset.
                    jalnotiaImage.FileFormat = f.Extension.Substring(1).ToUpper();
                }

                jalnotiaImage.CreateDate = f.CreationTime.ToString();
                jalnotiaImage.ChangeDate = f.LastWriteTime.ToString();
                jalnotiaImage.FileSize = (ulong)f.Length;

                jalnotiaImage.Width = imageInfo.width;
                jalnotiaImage.Height = imageInfo.height;

                jalnotiaImage.RecordDateTime = imageInfo.recordDate;

                jalnotiaImage.ThumbImage = filemanager.GetImageThumbnail(f.FullName, 0, 0, 0);
            }
            catch
            {

            }
        }

        private void TryToShowMoreMessageInfo(string messageInfo, string titleInfo, long num)
        {
            try
            {
                // When called from a worker thread, Invoke runs the display synchronously on the
                // UI thread and blocks the caller until it finishes; the return stops the message
                // from being shown a second time on the wrong thread.
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal,
                               new DelegateShowMoreMessage(ShowMoreMessageInfo), messageInfo, titleInfo, num);
                    return;
                }
                ShowMoreMessageInfo(messageInfo, titleInfo, num);
            }
            catch
            {

            }
        }

        private void ShowMoreMessageInfo(string messageInfo, string titleInfo, long num)
        {
            try
            {
                MessageBoxMgr.ShowWarningMessage(messageInfo, titleInfo, num);
                
            }
            catch
            {

            }
        }

        private void InitCMInfo(ref JALNOTIAVideoInfo jalnotiaVideoInfo, ref ArrayList cutInfoArry, SceneCollection sceneCollection)
        {
            try
            {
                // One division per scene, with the scene's in and out points copied into both the
                // point and the time fields.
                for (int i = 0; i < sceneCollection.Count; i++)
                {
                    JALNOTIADivision jalnotiaDivision = new JALNOTIADivision(jalnotiaVideoInfo);
                    jalnotiaDivision.IntPoint = sceneCollection[i].InPoint;
                    jalnotiaDivision.OutPoint = sceneCollection[i].OutPoint;
                    jalnotiaDivision.InTime = sceneCollection[i].InPoint;
                    jalnotiaDivision.OutTime = sceneCollection[i].OutPoint;
                    jalnotiaVideoInfo.DivisionCellection.Add(jalnotiaDivision);
                    jalnotiaDivision.IsMarked = sceneCollection[i].State;
                }
                // Reapplies the first scene's marked state to element 0 of the collection; with an
                // empty sceneCollection this indexing throws and is swallowed, so no divisions are
                // added.
                jalnotiaVideoInfo.DivisionCellection[0].IsMarked = sceneCollection[0].State;
            }
            catch
            {
            }
        }

        private void GetThumnail(JALNOTIAVideoInfo jalnotiaVideoInfo, MaterialVideoInfo videoInfo)
        {
            try
            {
                int nPixelWidth = 0;
                // Only a denominator of 4 with a numerator of 3 picks the 4:3 width; every other
                // ratio, including unset zeros, falls to the 16:9 width.
                if (videoInfo.aspectDen == 4 && videoInfo.aspectNum == 3)
                {
                    nPixelWidth = PIXELWIDTHTOFOUR;
                }
                else
                {
                    nPixelWidth = PIXELWIDTHTOSIXTEEN;
                }
                // The strip is two thumbnails side by side, hence width nPixelWidth * 2 and height
                // 108. Bgr24 uses 3 bytes per pixel, so the stride is nPixelWidth * 2 * 3. For
                // example, a width constant of 100 would give a 200-pixel image with a 600-byte
                // stride, so thumbnailsPtr would have to hold 600 * 108 = 64800 bytes.
                jalnotiaVideoInfo.Source = BitmapSource.Create(
                    nPixelWidth * 2,
                    108,
                    96, 96,
                    PixelFormats.Bgr24,
                    BitmapPalettes.Halftone256,
                    videoInfo.thumbnailsPtr,
                    nPixelWidth * 3 * 2);
            }
            catch
            {

            }
        }

        private void GetFileInfo(JALNOTIAVideoInfo jalnotiaVideoInfo, MaterialVideoInfo videoInfo, FileInfo f)
        {
            try
            {
                // Every field is copied in order inside one try, so an exception partway leaves
                // the remaining fields at their defaults while AddVideoFile still adds the item.
                jalnotiaVideoInfo.IsSelected = false;
                jalnotiaVideoInfo.MenuItemHeader = stringLoader.GetString("EXP_MW-EXP00_LIST_MENU_1");
                jalnotiaVideoInfo.AspectDen = videoInfo.aspectDen;
                jalnotiaVideoInfo.AspectNum = videoInfo.aspectNum;
                jalnotiaVideoInfo.BitsPerSample = videoInfo.bitsPerSample;
                jalnotiaVideoInfo.Channels = videoInfo.channels;
                jalnotiaVideoInfo.FileDuration = videoInfo.duration;
                jalnotiaVideoInfo.FrameNumber = (uint)videoInfo.frameNum;
                jalnotiaVideoInfo.FileSize = (ulong)f.Length;
                jalnotiaVideoInfo.HeightSize = videoInfo.heightSize;
                jalnotiaVideoInfo.WidthSize = videoInfo.widthSize;
                jalnotiaVideoInfo.SamplingRate = videoInfo.samplingRate;
                jalnotiaVideoInfo.OrientationVideoFormat = videoInfo.videoFormat;
                jalnotiaVideoInfo.IsDecodeSuccess = videoInfo.bDecodeSuccess;
                // Unit is 1 only for the DrpMediaTypeDvrms media type, and 0 for everything else.
                if (videoInfo.mediaType == ExDrpMediaTypeRef.DrpMediaTypeDvrms)
                {
                    jalnotiaVideoInfo.Unit = 1;
                }
                else
                {
                    jalnotiaVideoInfo.Unit = 0;
                }
                jalnotiaVideoInfo.VideoFormat = GetVideoFormat(videoInfo.videoFormat);
                jalnotiaVideoInfo.Name = f.Name;

                // Decoder dates are preferred and reformatted, with file-system times as the
                // fallback. FormatTime returns null for strings shorter than 19 characters or
                // unparsable ones, so CreateDate and ChangeDate can end up null even when the
                // decoder supplied text.
                if (string.IsNullOrEmpty(videoInfo.createDate))
                {
                    jalnotiaVideoInfo.CreateDate = f.CreationTime.ToString();
                }
                else
                {
                    jalnotiaVideoInfo.CreateDate = FormatTime(videoInfo.createDate);
                }

                if (string.IsNullOrEmpty(videoInfo.changeDate))
                {
                    jalnotiaVideoInfo.ChangeDate = f.LastWriteTime.ToString();
                }
                else
                {
                    jalnotiaVideoInfo.ChangeDate = FormatTime(videoInfo.changeDate);
                }

                // An empty or missing decoder title falls back to the file name, so Title is never
                // left empty here.
                if (!string.IsNullOrEmpty(videoInfo.title))
                {
                    jalnotiaVideoInfo.Title = videoInfo.title;
                }
                else
                {
                    jalnotiaVideoInfo.Title = f.Name;
                }
                jalnotiaVideoInfo.ChannelName = videoInfo.ChannelName;
                jalnotiaVideoInfo.ProgramInformation = videoInfo.ProgramInformation;
                jalnotiaVideoInfo.RecordingDateTime = videoInfo.RecordingDateTime;

                jalnotiaVideoInfo.Framerate = videoInfo.frameRate;

                // Runs before the CutSumDuration check, which only fills the sum when it is still
                // zero after this call.
                GetMediaAndAudioTypeType(jalnotiaVideoInfo, videoInfo, f);

                // Zero means no cut total has been set, so the whole file duration is used.
                if (jalnotiaVideoInfo.CutSumDuration == 0)
                {
                    jalnotiaVideoInfo.CutSumDuration = videoInfo.duration;
                }

                jalnotiaVideoInfo.Bitrate = videoInfo.Bitrate;
                jalnotiaVideoInfo.FramerateEx = videoInfo.framerate;
                jalnotiaVideoInfo.FramerateBase = videoInfo.framerateBase;
                jalnotiaVideoInfo.VideoBitrate = videoInfo.videoBitrate;
                jalnotiaVideoInfo.TvRecorded = videoInfo.bTvRecorded;
                jalnotiaVideoInfo.BitrateType = videoInfo.bitrateType;
                jalnotiaVideoInfo.AudioBitrate = videoInfo.audioBitrate;
                jalnotiaVideoInfo.AudioCodec = videoInfo.audioCodec;
                jalnotiaVideoInfo.HasClosedCaption = videoInfo.bHasClosedCaption;
                jalnotiaVideoInfo.IsDvrms = videoInfo.bDvrms;
                jalnotiaVideoInfo.VideoCodec = videoInfo.videoCodec;
                jalnotiaVideoInfo.VideoSubType = videoInfo.videoSubType;
                jalnotiaVideoInfo.VideoSystemType = videoInfo.videoSystemType;
                jalnotiaVideoInfo.AvcProfile = videoInfo.avcProfile;
                jalnotiaVideoInfo.AvcLevel = videoInfo.avcLevel;
                jalnotiaVideoInfo.PacketSize = videoInfo.packetSize;
                jalnotiaVideoInfo.PmtIDs = videoInfo.pmtIDs;
                jalnotiaVideoInfo.PcrIDs = videoInfo.pcrIDs;
                jalnotiaVideoInfo.VideoIDs = videoInfo.videoIDs;
                jalnotiaVideoInfo.AudioIDs = videoInfo.audioIDs;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Format datetime
        /// </summary>
        private string FormatTime(string datetime)
        {
            try
            {
                string result = datetime;
                string tempStr = null;
                string str = null;

                StringBuilder sb = new StringBuilder();
                // Input needs at least 19 characters. Characters 0–3 are copied as they are,
                // characters 5–6 and 8–9 go through int.Parse so leading zeros drop ("03" becomes
                // "3"), and 8 characters are copied from the offset ClickTODVDUIEXPORTISSELECTED.
                // The separators at positions 4 and 7 are skipped without being checked.
                int num = result.Length;
                if (num > 18)
                {
                    tempStr = result.Substring(0, 4);
                    sb.Append(tempStr);
                    sb.Append("/");

                    // A non-numeric pair makes int.Parse throw, and the catch below turns that
                    // into a null result.
                    tempStr = (int.Parse(result.Substring(5, 2))).ToString();
                    sb.Append(tempStr);
                    sb.Append("/");

                    tempStr = (int.Parse(result.Substring(8, 2))).ToString();
                    sb.Append(tempStr);
                    sb.Append(" ");

                    tempStr = result.Substring(ClickTODVDUIEXPORTISSELECTED, 8);
                    sb.Append(tempStr);
                }
                else
                {
                    return null;
                }

                str = sb.ToString();
                return str;
            }
            catch
            {
                return null;
            }

        }

        private void ShowDiskIsFullMessage(string messageInfo, string titleInfo)
        {
            try
            {
                // Same marshalling as TryToShowMoreMessageInfo, but this method invokes itself; it
                // shows an OK-only warning box directly instead of going through MessageBoxMgr.
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal,
                               new DelegateShowMessage(ShowDiskIsFullMessage), messageInfo, titleInfo);
                    return;
                }
                OnimushaUICommon.MessageBox.Show(messageInfo, titleInfo, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            catch
            {

            }
        }

        private void TryToShowMessageInfo(string messageInfo, string titleInfo)
        {
            try
            {
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal,
                               new DelegateShowMessage(ShowMessageInfo), messageInfo, titleInfo);
                    return;
                }
                ShowMessageInfo(messageInfo, titleInfo);
            }
            catch
            {
            }
        }

        private void ShowMessageInfo(string messageInfo, string titleInfo)
        {
            try
            {
                MessageBoxMgr.ShowWarningMessage(messageInfo, titleInfo);
            }
            catch
            {
            }
        }

        private void AddVideoFile(JALNOTIAVideoInfo jalnotiaVideoInfo, MaterialVideoInfo videoInfo, FileInfo f)
        {
            // Invoke is outside the try, so the whole body, lock included, always runs on the UI
            // thread; the return keeps the worker thread from running it again.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                               new DelegateTryToAddVideoFile(AddVideoFile), jalnotiaVideoInfo, videoInfo, f);
                return;
            }
            try
            {
                try
                {
                    // A timeout of -1 waits without limit. The lock is held across metadata
                    // copying, the thumbnail, the collection add and the UI refresh, so other
                    // rwlock users see VideoCollection only before or after the whole addition.
                    rwlock.AcquireWriterLock(-1);
                    GetFileInfo(jalnotiaVideoInfo, videoInfo, f);

                    GetThumnail(jalnotiaVideoInfo, videoInfo);

                    VideoCollection.Add(jalnotiaVideoInfo);

                    // Counts only items that reached VideoCollection.Add without throwing.
                    m_successNumber++;
                    UpdateVideoListView();
                    SetControlEnable();
                    SimulateArrivingExporterMaterial();
                }
                catch
                {
                }
            }
            finally
            {
                // Releasing in finally frees the writer lock even when a step above throws.
                rwlock.ReleaseWriterLock();
            }
        }
    }
}
