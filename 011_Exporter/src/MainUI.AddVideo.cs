/*
 * Adds media files to the exporter's main window. A path is classified by extension: image files
 * go to the image list, and video files are checked for existence, read access and a load check,
 * then have their metadata read through m_MaterialAccessor. When a SceneCollection is given, its
 * scenes and any long enough gaps between them become contiguous divisions of the video, which are
 * checked for minimum length and counted against VIDEOMAX. Errors go into a caller-supplied
 * FileExporterCollection using resource IDs ending in _S, or are shown at once when no collection
 * is given. Timeline scenes are added separately on the UI thread under rwlock's writer lock, and
 * small helpers toggle the busy animation and delete launcher files.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Xml;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using ExporterWrapper;
using System.Collections;
using Exporter.FileExportCollections;
using Exporter.MainUIUitility;
using Exporter.MainUICollection;

namespace Exporter
{
    /// <summary>
    /// MainUI.xaml に対する相互作用ロジック
    /// </summary>
    public partial class MainUI : System.Windows.Window, IMemoryStickMgrCallbackRef, IDeviceChangeNotifyRef, System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// 動画ファイルを追加する
        /// </summary>
        private bool InsertVideoItemToTreeView(FileInfo f, FileExporterCollection fileExporterCollection, SceneCollection sceneCollection, uint unitType, bool isInTemp)
        {
            // The result is false only when the file is rejected for a too-short scene, too many
            // scenes or a full disk. Missing, inaccessible, unsupported and too-short files are
            // reported but still leave it true, so callers can keep going through a batch.
            bool isSuccessed = true;
            // lockObject serializes the whole insertion, including the metadata read and
            // AddVideoFile, so concurrent callers cannot interleave their reads of
            // VideoCollection.AllCount with their additions.
            lock (lockObject)
            {
                // Each error below follows the same pattern: with a collection, the _S resource ID
                // is queued into it; without one, the plain ID is passed and
                // CollectInsertErrorInfo shows a message right away.
                if (!f.Exists)
                {
                    if (fileExporterCollection != null)
					{
                        CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_SPECIFIED_FILE_NOT_FOUND_S");
					}
					else
					{
                        CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_SPECIFIED_FILE_NOT_FOUND");
					}

					// Returning here keeps isSuccessed true, so a missing file counts as reported
					// rather than as a batch failure.
					return isSuccessed;
                }

                try
                {
                    // Opening the file for read and closing it at once only probes access. An
                    // UnauthorizedAccessException is reported as an access error, while any other
                    // exception from the probe is ignored and processing continues.
                    using (FileStream fs = new FileStream(f.FullName,
                        FileMode.Open, FileAccess.Read))
                    {
                        fs.Close();
                    }
                }
				catch (UnauthorizedAccessException )
				{
                    if (fileExporterCollection != null)
					{
                        CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE_S");
					}
					else
					{
                        CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE");
					}

					return isSuccessed;
				}
                catch { }

                // IsXMLDocCanLoad returning 0 rejects the file as unsupported. An exception from
                // this check is swallowed, so the file then goes on to the metadata read.
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    int nIndex = IsXMLDocCanLoad(xmlDoc, f.FullName);

                    if (nIndex == 0)
                    {
                        if (fileExporterCollection != null)
						{
                            CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_UNSUPPORTED_FILE_S");
						}
						else
						{
                            CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_UNSUPPORTED_FILE");
						}

						return isSuccessed;
                    }

                }
                catch { }

                // The count is taken while the lock is held and before the metadata read. The
                // VIDEOMAX check near the end adds this file's division count to it.
                int videoCount = VideoCollection.AllCount;
                try
                {
                    MaterialVideoInfo vi = new MaterialVideoInfo();
                    MainUICollection.JALNOTIAVideoInfo video = new MainUICollection.JALNOTIAVideoInfo(f.FullName);
                    vi.fileName = f.FullName;
                    ArrayList cutInfo = new ArrayList();
                    // The handle is reset before GetVideoInfo and set after it, so any wait on
                    // GetGetVideoInfoEventWaitHandle blocks while the metadata read is running.
                    EventWaitHandleHelper.GetGetVideoInfoEventWaitHandle.Reset();
                    vi.cutInfo = cutInfo;
                    // GetVideoInfo fills vi by ref. Its duration, framerate, framerateBase,
                    // frameRate, frameNum, mediaType and videoFormat fields drive every decision
                    // below, and the returned code selects the switch case.
                    materialAddFileError res = m_MaterialAccessor.GetVideoInfo(ref vi);
                    EventWaitHandleHelper.GetGetVideoInfoEventWaitHandle.Set();
                    switch (res)
                    {
                        case materialAddFileError.MA_ERROR_NONE:
                            {
                                // Files shorter than VIDEOPALYTIME are not added at all; they get
                                // the too-short-file message in the else branch.
                                if (vi.duration >= VIDEOPALYTIME)
                                {
                                    // Without a SceneCollection no divisions are built and the
                                    // file is added whole. The scene branches read
                                    // sceneCollection[0] and the last element, so they expect at
                                    // least one scene.
                                    if (sceneCollection != null)
                                    {
                                        // video.Framerate always takes vi.framerate, even for
                                        // non-DVRMS media, whose fps comes from the separate
                                        // frameRate field.
                                        video.Framerate = vi.framerate;
                                        float fps = 0.0f;
                                        bool isRational = false;
                                        // tmpStateCollection is appended to exactly once for every
                                        // division added: false for a gap, and the scene's State
                                        // for a scene. This keeps index i aligned with
                                        // DivisionCellection[i] for the mark assignment further
                                        // down.
                                        ArrayList tmpStateCollection = new ArrayList();
                                        // For DrpMediaTypeDvrms media, fps is framerate/framerateBase, for
                                        // example 30000/1001 = 29.97. If either value is zero, a
                                        // fixed rate is used instead: PLAY_RATE_NTSC for DV and
                                        // DVRMS_FRAMERATE otherwise.
                                        if (vi.mediaType == ExDrpMediaTypeRef.DrpMediaTypeDvrms)
                                        {
                                            if (vi.framerate != 0 && vi.framerateBase != 0)
                                            {
                                                fps = (float)vi.framerate / (float)vi.framerateBase;
                                            }
                                            else
                                            {
                                                if (vi.videoFormat == ExDrpVideoFormatRef.EX_DRP_VIDEO_FORMAT_DV)
                                                {
                                                    fps = (float)PLAY_RATE_NTSC;
                                                }
                                                else
                                                {
                                                    fps = DVRMS_FRAMERATE;
                                                }
                                            }
                                            // isRational later decides whether IntPoint/OutPoint
                                            // copy the times directly or are converted from
                                            // milliseconds to frames.
                                            isRational = true;
                                        }
                                        else
                                        {
                                            // Other media read frameRate, which is a different
                                            // field from the framerate value stored in
                                            // video.Framerate above.
                                            fps = vi.frameRate;
                                            isRational = false;
                                        }

                                        // パーシャルインのチェック
                                        if (unitType == 1)
                                        {
                                            // unitType 1 treats scene In/Out points as times on
                                            // the same scale as vi.duration. A leading gap
                                            // division from 0 is created only when the first scene
                                            // starts at least VIDEOPALYTIME in, and it is marked
                                            // false.
                                            if (sceneCollection[0].InPoint >= VIDEOPALYTIME)
                                            {
                                                JALNOTIADivision div = new JALNOTIADivision(video);
                                                div.InTime = 0;
                                                div.OutTime = sceneCollection[0].InPoint;
                                                video.DivisionCellection.Add(div);
                                                tmpStateCollection.Add(false);
                                            }

                                            // When no leading gap was added, the first scene
                                            // division starts at 0, so a lead-in shorter than
                                            // VIDEOPALYTIME is folded into the first scene.
                                            JALNOTIADivision div0 = new JALNOTIADivision(video);
                                            if (tmpStateCollection.Count == 0)
                                            {
                                                div0.InTime = 0;
                                            }
                                            else
                                            {
                                                div0.InTime = sceneCollection[0].InPoint;
                                            }
                                            div0.OutTime = sceneCollection[0].OutPoint;
                                            video.DivisionCellection.Add(div0);
                                            tmpStateCollection.Add(sceneCollection[0].State);

                                            // Each later scene gets its own division, preceded by
                                            // an unmarked gap division when the gap since the
                                            // previous scene is long enough.
                                            for (int i = 1; i < sceneCollection.Count; i++)
                                            {
                                                // With P standing for VIDEOPALYTIME, scenes 0–4000
                                                // and (4000+P)–9000 produce a gap division 4000 to
                                                // 4000+P. If the second scene started at 4000+P−1
                                                // instead, no gap division is made, and the
                                                // contiguity pass below stretches the first scene up
                                                // to that start.
                                                if (sceneCollection[i].InPoint >= VIDEOPALYTIME + sceneCollection[i - 1].OutPoint)
                                                {
                                                    JALNOTIADivision pd = new JALNOTIADivision(video);
                                                    pd.InTime = sceneCollection[i - 1].OutPoint;
                                                    pd.OutTime = sceneCollection[i].InPoint;
                                                    video.DivisionCellection.Add(pd);
                                                    tmpStateCollection.Add(false);
                                                }

                                                // The scene division starts at the scene's own
                                                // InPoint even when a short gap precedes it. The gap
                                                // is absorbed by the previous division, not by this
                                                // one.
                                                JALNOTIADivision divider1 = new JALNOTIADivision(video);
                                                divider1.InTime = sceneCollection[i].InPoint;
                                                divider1.OutTime = sceneCollection[i].OutPoint;
                                                video.DivisionCellection.Add(divider1);
                                                tmpStateCollection.Add(sceneCollection[i].State);
                                            }

                                            // A trailing gap division up to vi.duration is added
                                            // only if at least VIDEOPALYTIME remains after the
                                            // last scene. A shorter tail leaves the last division
                                            // ending at its scene's OutPoint.
                                            if (vi.duration >= VIDEOPALYTIME + sceneCollection[sceneCollection.Count - 1].OutPoint)
                                            {
                                                JALNOTIADivision pdDiv = new JALNOTIADivision(video);
                                                pdDiv.InTime = sceneCollection[sceneCollection.Count - 1].OutPoint;
                                                pdDiv.OutTime = vi.duration;
                                                video.DivisionCellection.Add(pdDiv);
                                                tmpStateCollection.Add(false);
                                            }

                                            // Contiguity pass: every division except the last is
                                            // made to end where the next one begins, so short gaps
                                            // that got no division of their own become part of the
                                            // earlier division.
                                            for (int i = 0; i < (video.DivisionCellection.Count - 1); i++)
                                            {
                                                video.DivisionCellection[i].OutTime = video.DivisionCellection[i + 1].InTime;
                                            }

                                            // DV material tolerates a division of exactly
                                            // VIDEOPALYTIME if a unit can be borrowed from a
                                            // neighbour. Other formats simply require every
                                            // division to be at least VIDEOPALYTIME long.
                                            if (vi.videoFormat == ExDrpVideoFormatRef.EX_DRP_VIDEO_FORMAT_DV)
                                            {
                                                for (int i = 0; i < video.DivisionCellection.Count; i++)
                                                {
                                                    // OutTime < InTime + VIDEOPALYTIME + 1 selects
                                                    // divisions no longer than VIDEOPALYTIME. Within
                                                    // those, the exact-length case may be repaired and
                                                    // anything shorter fails at once.
                                                    if (video.DivisionCellection[i].OutTime < video.DivisionCellection[i].InTime + VIDEOPALYTIME + 1)
                                                    {
                                                        if (video.DivisionCellection[i].OutTime == VIDEOPALYTIME + video.DivisionCellection[i].InTime)
                                                        {
                                                            // The first division may stay at exactly
                                                            // VIDEOPALYTIME without adjustment.
                                                            if (i == 0)
                                                            {
                                                                // nothing to do
                                                            }
                                                            else
                                                            {
                                                                // The previous division must be longer than
                                                                // VIDEOPALYTIME + 1 to give one unit away. Moving
                                                                // both the previous OutTime and the current InTime
                                                                // back by 1 keeps them touching. For example, with P
                                                                // as VIDEOPALYTIME, a previous division of 0–5000
                                                                // and a current one of 5000–(5000+P) become 0–4999
                                                                // and 4999–(5000+P), so the current length becomes
                                                                // P+1.
                                                                if (video.DivisionCellection[i - 1].OutTime > video.DivisionCellection[i - 1].InTime + VIDEOPALYTIME + 1)
                                                                {
                                                                    video.DivisionCellection[i].InTime = video.DivisionCellection[i].InTime - 1;
                                                                    video.DivisionCellection[i - 1].OutTime = video.DivisionCellection[i - 1].OutTime - 1;
                                                                }
                                                                else
                                                                {
                                                                    // Borrowing from the following division is tried
                                                                    // only while i is below Count−2, so it is never
                                                                    // attempted for the last two divisions. Those fail
                                                                    // if the previous division cannot give a unit.
                                                                    if (i < video.DivisionCellection.Count - 2)
                                                                    {
                                                                        // When the next division is long enough, the current
                                                                        // end and the next start both move forward by 1,
                                                                        // which again keeps the boundary shared and makes
                                                                        // the current length VIDEOPALYTIME + 1.
                                                                        if (video.DivisionCellection[i + 1].OutTime > video.DivisionCellection[i + 1].InTime + VIDEOPALYTIME + 1)
                                                                        {
                                                                            video.DivisionCellection[i].OutTime = video.DivisionCellection[i].OutTime + 1;
                                                                            video.DivisionCellection[i + 1].InTime = video.DivisionCellection[i + 1].InTime - 1;
                                                                        }
                                                                        else
                                                                        {
                                                                            if (fileExporterCollection != null)
                                                                            {
                                                                                CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_SHORT_SCENE_CONTAINED_S");
                                                                            }
                                                                            else
                                                                            {
                                                                                CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_SHORT_SCENE_CONTAINED");
                                                                            }
                                                                            // Any too-short division rejects the whole file with
                                                                            // a false result. Nothing has been added to the
                                                                            // lists yet, so there is nothing to undo.
                                                                            isSuccessed = false;
                                                                            return isSuccessed;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        if (fileExporterCollection != null)
                                                                        {

                                                                            CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_SHORT_SCENE_CONTAINED_S");
                                                                        }
                                                                        else
                                                                        {

                                                                            CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_SHORT_SCENE_CONTAINED");
                                                                        }
                                                                        isSuccessed = false;
                                                                        return isSuccessed;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // A DV division strictly shorter than VIDEOPALYTIME
                                                            // cannot be repaired by borrowing and fails
                                                            // immediately.
                                                            if (fileExporterCollection != null)
                                                            {
                                                                CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_SHORT_SCENE_CONTAINED_S");
                                                            }
                                                            else
                                                            {
                                                                CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_SHORT_SCENE_CONTAINED");
                                                            }
                                                            isSuccessed = false;
                                                            return isSuccessed;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                for (int i = 0; i < video.DivisionCellection.Count; i++)
                                                {
                                                    // For non-DV media there is no borrowing; one
                                                    // division under VIDEOPALYTIME rejects the file.
                                                    if (video.DivisionCellection[i].OutTime < video.DivisionCellection[i].InTime + VIDEOPALYTIME)
                                                    {
                                                        if (fileExporterCollection != null)
                                                        {
                                                            CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_SHORT_SCENE_CONTAINED_S");
                                                        }
                                                        else
                                                        {
                                                            CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_SHORT_SCENE_CONTAINED");
                                                        }
                                                        isSuccessed = false;
                                                        return isSuccessed;
                                                    }
                                                }
                                            }

                                            // For DVRMS the times are copied unchanged into
                                            // IntPoint/OutPoint. For other media they are
                                            // converted to frame numbers.
                                            if (isRational)
                                            {
                                                for (int i = 0; i < video.DivisionCellection.Count; i++)
                                                {
                                                    video.DivisionCellection[i].IntPoint = video.DivisionCellection[i].InTime;
                                                    video.DivisionCellection[i].OutPoint = video.DivisionCellection[i].OutTime;
                                                }
                                            }
                                            else
                                            {
                                                for (int i = 0; i < video.DivisionCellection.Count; i++)
                                                {
                                                    // Conversion rounds up. At fps 29.97, an InTime of
                                                    // 1001 gives 1001 × 29.97 / 1000 = 29.99997, and the
                                                    // ceiling is frame 30.
                                                    video.DivisionCellection[i].IntPoint = (uint)Math.Ceiling((float)video.DivisionCellection[i].InTime * fps / 1000.0f);
                                                    video.DivisionCellection[i].OutPoint = (uint)Math.Ceiling((float)video.DivisionCellection[i].OutTime * fps / 1000.0f);
                                                }
                                                
                                            }
                                            // InFrameNo/OutFrameNo are always the ceiling of time
                                            // × fps / 1000, whatever isRational is. For DVRMS they
                                            // can therefore differ from IntPoint/OutPoint, which
                                            // hold the raw times there.
                                            for (int i = 0; i < video.DivisionCellection.Count; i++)
                                            {
                                                video.DivisionCellection[i].InFrameNo = (uint)Math.Ceiling((float)video.DivisionCellection[i].InTime * fps / 1000.0f);
                                                video.DivisionCellection[i].OutFrameNo = (uint)Math.Ceiling((float)video.DivisionCellection[i].OutTime * fps / 1000.0f);
                                            }
                                            
                                        }
                                        //フレーム合わせ
                                        else if(unitType == 0)
                                        {
                                            // unitType 0 treats scene points as frame numbers,
                                            // with ceil(fps) frames as the minimum length. At fps
                                            // 29.97 that is 30, so a first scene starting at frame
                                            // 30 or later gets an unmarked leading gap division
                                            // from frame 0.
                                            if(sceneCollection[0].InPoint >= (uint)Math.Ceiling(fps))
                                            {
                                                JALNOTIADivision div = new JALNOTIADivision(video);
                                                div.IntPoint = 0;
                                                div.OutPoint = sceneCollection[0].InPoint;
                                                video.DivisionCellection.Add(div);
                                                tmpStateCollection.Add(false);
                                            }

                                            // As in the time-based branch, the first scene
                                            // division starts at frame 0 when the lead-in is too
                                            // short to become its own division.
                                            JALNOTIADivision div0 = new JALNOTIADivision(video);
                                            if (tmpStateCollection.Count == 0)
                                            {
                                                div0.IntPoint = 0;
                                            }
                                            else
                                            {
                                                div0.IntPoint = sceneCollection[0].InPoint;
                                            }
                                            div0.OutPoint = sceneCollection[0].OutPoint;
                                            video.DivisionCellection.Add(div0);
                                            div0.IsMarked = sceneCollection[0].State;
                                            tmpStateCollection.Add(sceneCollection[0].State);

                                            for (int i = 1; i < sceneCollection.Count; i++)
                                            {
                                                // A gap of at least ceil(fps) frames between
                                                // consecutive scenes becomes its own unmarked
                                                // division. A shorter gap is later absorbed by the
                                                // previous division.
                                                if (sceneCollection[i].InPoint >= (uint)Math.Ceiling(fps) + sceneCollection[i - 1].OutPoint)
                                                {
                                                    JALNOTIADivision pd = new JALNOTIADivision(video);
                                                    pd.IntPoint = sceneCollection[i - 1].OutPoint;
                                                    pd.OutPoint = sceneCollection[i].InPoint;
                                                    video.DivisionCellection.Add(pd);
                                                    tmpStateCollection.Add(false);
                                                }

                                                JALNOTIADivision div1 = new JALNOTIADivision(video);
                                                if (tmpStateCollection.Count == 0)
                                                {
                                                    div1.IntPoint = 0;
                                                }
                                                else
                                                {
                                                    div1.IntPoint = sceneCollection[i].InPoint;
                                                }
                                                div1.OutPoint = sceneCollection[i].OutPoint;
                                                div1.IsMarked = sceneCollection[i].State;
                                                video.DivisionCellection.Add(div1);
                                                tmpStateCollection.Add(sceneCollection[i].State);
                                            }

                                            // A trailing division up to vi.frameNum is added only
                                            // when at least ceil(fps) frames remain after the last
                                            // scene.
                                            if (vi.frameNum >= sceneCollection[sceneCollection.Count - 1].OutPoint + Math.Ceiling(fps))
                                            {
                                                JALNOTIADivision pdDiv = new JALNOTIADivision(video);
                                                pdDiv.IntPoint = sceneCollection[sceneCollection.Count - 1].OutPoint;
                                                pdDiv.OutPoint = (uint)vi.frameNum;
                                                video.DivisionCellection.Add(pdDiv);
                                                tmpStateCollection.Add(false);
                                            }

                                            // Here the length check runs before the contiguity
                                            // pass and has no DV borrowing. Gap divisions are only
                                            // created at ceil(fps) frames or more, so only a scene
                                            // division can fail this check.
                                            for(int i = 0; i<video.DivisionCellection.Count ; i++)
                                            {
                                                if(video.DivisionCellection[i].OutPoint < Math.Ceiling(fps) + video.DivisionCellection[i].IntPoint )
                                                {
                                                    if (fileExporterCollection != null)
                                                    {
                                                        CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_SHORT_SCENE_CONTAINED_S");
                                                    }
                                                    else
                                                    {

                                                        CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_SHORT_SCENE_CONTAINED");
                                                    }
                                                    isSuccessed = false;
                                                    return isSuccessed;
                                                }
                                            }

                                            // After the check, each division is stretched to end
                                            // at the next one's start.
                                            for (int i = 0; i < (video.DivisionCellection.Count - 1); i++)
                                            {
                                                video.DivisionCellection[i].OutPoint = video.DivisionCellection[i + 1].IntPoint;
                                            }
                                            // The last division always ends at vi.frameNum, so a
                                            // tail shorter than ceil(fps) frames joins the last
                                            // scene.
                                            video.DivisionCellection[video.DivisionCellection.Count - 1].OutPoint = (uint)vi.frameNum;


                                            // Frames are turned back into times by rounding down.
                                            // Frame 30 at fps 29.97 gives 30000 / 29.97 ≈
                                            // 1001.001, so the time is 1001.
                                            for(int i = 0; i<video.DivisionCellection.Count-1;i++)
                                            {
                                                video.DivisionCellection[i].InTime = (uint)Math.Floor((float)(video.DivisionCellection[i].IntPoint * 1000) / fps);
                                                video.DivisionCellection[i].OutTime = (uint)Math.Floor((float)(video.DivisionCellection[i].OutPoint * 1000) / fps);
                                            }
                                            // The last division's OutTime is set to vi.duration
                                            // directly rather than converted from frames, so the
                                            // division list always ends exactly at the file's
                                            // duration.
                                            video.DivisionCellection[video.DivisionCellection.Count-1].InTime = (uint)Math.Floor((float)(video.DivisionCellection[video.DivisionCellection.Count-1].IntPoint * 1000) / fps);
                                            video.DivisionCellection[video.DivisionCellection.Count-1].OutTime = vi.duration;
                                        }
                                        video.DivisionCellection[0].IsMarked = true;

                                        // Marks come from the parallel state list built alongside
                                        // the divisions, so gap divisions end up unmarked and
                                        // scene divisions carry their scene's State.
                                        for (int i = 1; i < tmpStateCollection.Count; i++)
                                        {
                                            video.DivisionCellection[i].IsMarked = Convert.ToBoolean(tmpStateCollection[i]);
                                        }

                                        // Index 0 is then also taken from the list, replacing the
                                        // true assigned just above.
                                        video.DivisionCellection[0].IsMarked = Convert.ToBoolean(tmpStateCollection[0]);

                                        // isInTemp selects a trimming pass. Both passes may drop a
                                        // short last division and stretch the one before it to the
                                        // full duration, and both collapse a lone remaining
                                        // division into an undivided item.
                                        if (isInTemp)
                                        {
                                            if (video.DivisionCellection.Count != 0)
                                            {
                                                if (isRational)
                                                {
                                                    // With exactly two DVRMS divisions, the second is
                                                    // removed when it is unmarked, or when it is marked
                                                    // but shorter than framerateBase ×
                                                    // coefficientForPlentyCM. The first division then
                                                    // spans the whole file.
                                                    if (2 == video.DivisionCellection.Count)
                                                    {
                                                        if (!video.DivisionCellection[video.DivisionCellection.Count - 1].IsMarked)
                                                        {
                                                            video.DivisionCellection.RemoveAt(video.DivisionCellection.Count - 1);
                                                            video.DivisionCellection[video.DivisionCellection.Count - 1].OutTime = vi.duration;
                                                            // OutPoint is recomputed from vi.duration with a
                                                            // plain cast, which truncates. For example, 10010 ×
                                                            // 29.97 / 1000 ≈ 299.9997 gives 299.
                                                            video.DivisionCellection[video.DivisionCellection.Count - 1].OutPoint = (uint)((float)vi.duration * fps / 1000.0f);
                                                        }
                                                        else
                                                        {
                                                            if (video.DivisionCellection[1].Duration < vi.framerateBase * coefficientForPlentyCM)
                                                            {
                                                                video.DivisionCellection.RemoveAt(1);
                                                                video.DivisionCellection[0].OutTime = vi.duration;
                                                                video.DivisionCellection[0].OutPoint = (uint)((float)vi.duration * fps / 1000.0f);
                                                            }
                                                        }
                                                    }
                                                    else if (video.DivisionCellection.Count > 2 && video.DivisionCellection[video.DivisionCellection.Count - 1].Duration < vi.framerateBase * coefficientForPlentyCM)
                                                    {
                                                        // With more than two DVRMS divisions, only the last
                                                        // one is checked against the framerateBase ×
                                                        // coefficientForPlentyCM threshold, whether or not
                                                        // it is marked.
                                                        video.DivisionCellection.RemoveAt(video.DivisionCellection.Count - 1);
                                                        video.DivisionCellection[video.DivisionCellection.Count - 1].OutTime = vi.duration;
                                                        video.DivisionCellection[video.DivisionCellection.Count - 1].OutPoint = (uint)((float)vi.duration * fps / 1000.0f);
                                                    }

                                                    // A single division that covers the whole file
                                                    // carries no information, so the list is cleared and
                                                    // CutSumDuration is set to the file's duration. The
                                                    // item is then counted as one entry against
                                                    // VIDEOMAX.
                                                    if (video.DivisionCellection.Count == 1)
                                                    {
                                                        video.DivisionCellection.Clear();
                                                        video.CutSumDuration = vi.duration;
                                                    }
                                                }
                                                else
                                                {

                                                    // For non-DVRMS media in this pass, the last
                                                    // division is dropped when it is shorter than
                                                    // ONESECOND_NTSC for DV, or shorter than 1000 for
                                                    // other formats.
                                                    if (vi.videoFormat == ExDrpVideoFormatRef.EX_DRP_VIDEO_FORMAT_DV)
                                                    {
                                                        if (video.DivisionCellection[video.DivisionCellection.Count - 1].Duration < ONESECOND_NTSC)
                                                        {
                                                            video.DivisionCellection.RemoveAt(video.DivisionCellection.Count - 1);
                                                            video.DivisionCellection[video.DivisionCellection.Count - 1].OutTime = vi.duration;
                                                            video.DivisionCellection[video.DivisionCellection.Count - 1].OutPoint = (uint)((float)vi.duration * fps / 1000.0f);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (video.DivisionCellection[video.DivisionCellection.Count - 1].Duration < 1000)
                                                        {
                                                            video.DivisionCellection.RemoveAt(video.DivisionCellection.Count - 1);
                                                            video.DivisionCellection[video.DivisionCellection.Count - 1].OutTime = vi.duration;
                                                            video.DivisionCellection[video.DivisionCellection.Count - 1].OutPoint = (uint)((float)vi.duration * fps / 1000.0f);
                                                        }
                                                    }


                                                    if (video.DivisionCellection.Count == 1)
                                                    {
                                                        video.DivisionCellection.Clear();
                                                        video.CutSumDuration = vi.duration;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Outside the isInTemp pass, the same short-tail rule
                                            // is applied to every media type, including DVRMS.
                                            if (video.DivisionCellection.Count != 0)
                                            {
                                                if (vi.videoFormat == ExDrpVideoFormatRef.EX_DRP_VIDEO_FORMAT_DV)
                                                {
                                                    if (video.DivisionCellection[video.DivisionCellection.Count - 1].Duration < ONESECOND_NTSC)
                                                    {
                                                        video.DivisionCellection.RemoveAt(video.DivisionCellection.Count - 1);
                                                        video.DivisionCellection[video.DivisionCellection.Count - 1].OutTime = vi.duration;
                                                        video.DivisionCellection[video.DivisionCellection.Count - 1].OutPoint = (uint)((float)vi.duration * fps / 1000.0f);
                                                    }
                                                }
                                                else
                                                {
                                                    if (video.DivisionCellection[video.DivisionCellection.Count - 1].Duration < 1000)
                                                    {
                                                        video.DivisionCellection.RemoveAt(video.DivisionCellection.Count - 1);
                                                        video.DivisionCellection[video.DivisionCellection.Count - 1].OutTime = vi.duration;
                                                        video.DivisionCellection[video.DivisionCellection.Count - 1].OutPoint = (uint)((float)vi.duration * fps / 1000.0f);
                                                    }
                                                }

                                                if (video.DivisionCellection.Count == 1)
                                                {
                                                    video.DivisionCellection.Clear();
                                                    video.CutSumDuration = vi.duration;
                                                }
                                            }

                                        }
                                    }

                                    // IsGeneral records whether the file came in through the
                                    // isInTemp path.
                                    if (isInTemp)
                                    {
                                        video.IsGeneral = true;
                                    }
                                    else
                                    {
                                        video.IsGeneral = false;
                                    }

                                    // Capacity check: each division counts as one entry toward
                                    // VIDEOMAX, and an undivided file counts as one.
                                    if (video.DivisionCellection.Count != 0)
                                    {
                                        // For example, if videoCount is VIDEOMAX − 2, a file split
                                        // into three divisions is rejected, while the same file
                                        // without divisions would still fit.
                                        if (videoCount + video.DivisionCellection.Count > VIDEOMAX)
                                        {
                                            if (fileExporterCollection != null)
                                            {
                                                CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_MUCH_SCENES_S");
                                            }
                                            else
                                            {
                                                CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_MUCH_SCENES");
                                            }
                                            isSuccessed = false;
                                            return isSuccessed;
                                        }
                                    }
                                    else
                                    {
                                        if (videoCount + 1 > VIDEOMAX)
                                        {
                                            if (fileExporterCollection != null)
                                            {
                                                CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_MUCH_SCENES_S");
                                            }
                                            else
                                            {
                                                CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_MUCH_SCENES");
                                            }

                                            isSuccessed = false;
                                            return isSuccessed;
                                        }
                                    }

                                    // This is reached only after every check has passed, and it
                                    // runs while lockObject is still held.
                                    AddVideoFile(video, vi, f);
                                }
                                else
                                {
                                    // The too-short-file message is reported, but isSuccessed
                                    // stays true.
                                    if (fileExporterCollection != null)
                                    {
                                        CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_SHORT_FILE_S");
                                    }
                                    else
                                    {
                                        CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_TOO_SHORT_FILE");
                                    }
                                }
                                break;
                            }
                        // The remaining cases map reader error codes to user messages. Both
                        // MA_ERROR_FILE_NOT_SUPPORTED and MA_ERROR_NOT_MYFILE produce the
                        // unsupported-file message.
                        case materialAddFileError.MA_ERROR_FILE_ACCESS_DENIED:
                            {
                                if (fileExporterCollection != null)
                                {
                                    CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE_S");
                                }
                                else
                                {
                                    CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE");
                                }
                                break;
                            }
                        case materialAddFileError.MA_ERROR_FILE_NOT_FOUND:
                            {
                                if (fileExporterCollection != null)
                                {
                                    CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_SPECIFIED_FILE_NOT_FOUND_S");
                                }
                                else
                                {
                                    CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_SPECIFIED_FILE_NOT_FOUND");
                                }
                                break;
                            }
                        case materialAddFileError.MA_ERROR_FILE_NOT_SUPPORTED:
                            {
                                if (fileExporterCollection != null)
                                {
                                    CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_UNSUPPORTED_FILE_S");
                                }
                                else
                                {
                                    CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_UNSUPPORTED_FILE");
                                }
                                break;
                            }
                        case materialAddFileError.MA_ERROR_NOT_MYFILE:
                            {
                                if (fileExporterCollection != null)
                                {
                                    CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_UNSUPPORTED_FILE_S");
                                }
                                else
                                {
                                    CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_UNSUPPORTED_FILE");
                                }
                                break;
                            }
                        case materialAddFileError.MA_ERROR_NG_DISKISFULL:
                            {
                                if (fileExporterCollection != null)
                                {
									// Clear empties the caller's collection object, dropping any
									// errors queued for this batch. Setting the parameter to null
									// only affects this method.
									fileExporterCollection.Clear();
									fileExporterCollection = null;
                                }
                                // A full disk is always shown directly in a message, whether or
                                // not a collection was passed.
                                ShowDiskIsFullMessage(IExporterUtilityToolWrapper.FormatMessage(DISKISFULL),
                                                      stringLoader.GetString("EXP_MW-EXP00_RES_1"));
                                // A full disk is the only reader error code that makes the method
                                // return false.
                                isSuccessed = false;
                                break;
                            }
                        default:
                            {
                                if (fileExporterCollection != null)
                                {
                                    CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_UNEXPECTED_ERROR_S");
                                }
                                else
                                {
                                    CollectInsertErrorInfo(fileExporterCollection, f, "EXP_MES_UNEXPECTED_ERROR");
                                }
                                break;
                            }
                    }
                }
                catch { }

                // Exceptions anywhere in the metadata and division steps are swallowed, and the
                // current isSuccessed value is returned.
                return isSuccessed;
            }
        }

        /// <summary>
        /// Routes one path by the result of FileExtensionChecker.CheckFile. Only a false result
        /// from the video insertion is passed on; the image insertion's outcome and any swallowed
        /// exception leave the result true.
        /// </summary>
        private bool AddFileInfoToMaterialCollection(string filePath,
                                                    FileExporterCollection fileExporterCollection,
                                                    SceneCollection sceneCollection,
                                                    uint unitType,
                                                    bool isInTemp)
        {
            bool isSuccessed = true;
            try
            {
                FileCheckResult fileType = FileExtensionChecker.CheckFile(filePath);
                switch (fileType)
                {
                    case FileCheckResult.MaterialFile:
                        {
                            FileInfo fi = new FileInfo(filePath);
                            // Material files go to InsertImageItemToListBox. The scene, unit and
                            // isInTemp arguments are not used on this path.
                            InsertImageItemToListBox(fi, fileExporterCollection);
                            break;
                        }
                    case FileCheckResult.VideoFile:
                        {
                            FileInfo fi = new FileInfo(filePath);
                            if (!InsertVideoItemToTreeView(fi, fileExporterCollection, sceneCollection, unitType, isInTemp))
                                isSuccessed = false;
                            break;
                        }
                    // An unrecognized type gets the unsupported message through the string-path
                    // overload, since no FileInfo is needed.
                    case FileCheckResult.Unknown:
                        {
                            if (fileExporterCollection != null)
                            {
                                CollectInsertErrorInfo(fileExporterCollection, filePath, "EXP_MES_UNSUPPORTED_FILE_S");
                            }
                            else
                            {
                                CollectInsertErrorInfo(fileExporterCollection, filePath, "EXP_MES_UNSUPPORTED_FILE");
                            }
                            break;
                        }
                }
            }
            catch { }

            return isSuccessed;
        }

        /// <summary>
        /// タイムラインEXの動画を動画リストの最下部に追加する
        /// </summary>
        /// <param name="scene"></param>
        private void AddFileInfoToMaterialCollection(Scene scene)
        {
            // When called off the UI thread, the call is re-issued through Dispatcher.Invoke,
            // which blocks until the UI thread has added the scene. This keeps VideoCollection and
            // the controls touched only on the dispatcher thread.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new delegateAddFileInfoToMaterialCollection(AddFileInfoToMaterialCollection), scene);
                return;
            }
            else
            {
                try
                {
                    // The writer lock on rwlock is held for the whole construction and addition
                    // and is released in finally, even if a step throws.
                    rwlock.AcquireWriterLock(Timeout.Infinite);
                    MainUICollection.JALNOTIAVideoInfo video = new MainUICollection.JALNOTIAVideoInfo(scene.Titile);
                    video.IsTimeLineEX = true;
                    // The thumbnail resource depends on the scene's aspect. Any value other than
                    // VZASPECT_4_3 uses the 16:9 image.
                    switch (scene.AspectValue)
                    {
                        case AspectValue.VZASPECT_16_9:
                            {
                                video.Source = System.Windows.Application.Current.FindResource("onimusha_thunbnail_16_9") as BitmapImage;
                                break;
                            }
                        case AspectValue.VZASPECT_4_3:
                            {
                                video.Source = System.Windows.Application.Current.FindResource("onimusha_thunbnail_4_3") as BitmapImage;
                                break;
                            }
                        default:
                            {
                                video.Source = System.Windows.Application.Current.FindResource("onimusha_thunbnail_16_9") as BitmapImage;
                                break;
                            }
                    }
                    video.ThumnailPath = scene.ThumnailPath;
                    video.GUID = scene.Guid;
                    video.Title = scene.Titile;
                    video.Name = scene.Titile;
                    video.CreateDate = scene.OriginalDateTime;
                    video.ChangeDate = scene.ModifiedDateTime;
                    // Timeline items carry no divisions, so both the cut sum and the file duration
                    // take the scene's full Duration.
                    video.CutSumDuration = scene.Duration;
                    video.FileDuration = scene.Duration;
                    video.AspectVal = scene.AspectValue;
                    video.DrpEditInfo = scene.DrpEditInfo;

                    // Clearing the local reference does not affect the caller's Scene object.
                    scene = null;
                    // Only the first item added to an empty list sets the aspect ratio, and only
                    // while m_outPutType is not "0": 16:9 selects 1 and every other aspect selects
                    // 0.
                    if (VideoCollection.Count == 0 && m_outPutType != "0")      //出力形式を選んでいない場合のみ入る
                    {
                        if (video.AspectVal == AspectValue.VZASPECT_16_9)
                        {
                            ChangeAspectRatio(1);
                        }
                        else
                        {
                            ChangeAspectRatio(0);
                        }
                    }

                    // After the item is added, the success and timeline counters are bumped and
                    // the list view, control states and material notification are refreshed, in
                    // that order.
                    VideoCollection.Add(video);
                    m_successNumber++;
                    m_TimeLineExCount++;
                    UpdateVideoListView();
                    SetControlEnable();
                    SimulateArrivingExporterMaterial();
                }
                catch {	}
                finally
                {
                    rwlock.ReleaseWriterLock();
                }
            }
        }

		/// <summary>
		/// FileExporterCollectionにエラー情報を収める(msgboxへの出力に拡張可能な形で)
		/// </summary>
		/// <param name="fileExporterCollection">出力先コレクション -- 無い時はメッセージを出す</param>
		/// <param name="f">エラー情報を書き込むのに必要な情報</param>
		/// <param name="resourceID">stringTAbleのID</param>
		private void CollectInsertErrorInfo(FileExporterCollection fileExporterCollection, FileInfo f, string resourceID)
		{
            // With a collection, the message key and the file's name without its directory are
            // queued for later. Without one, the message is shown at once with the
            // "EXP_MW-EXP00_RES_1" resource. Exceptions are swallowed so that reporting never
            // interrupts insertion.
            try
            {
                if (fileExporterCollection != null)
                {
                    // FileExporterInfoFactory builds the entry from the resource ID and f.Name, so
                    // only the bare file name is stored.
                    fileExporterCollection.Add(FileExporterInfoFactory.GetFileInfo(resourceID, f.Name));
                }
                else
                {
                    TryToShowMessageInfo(resourceID, "EXP_MW-EXP00_RES_1");
                }
            }
            catch
            {
            }

		}
        /// <summary>
        /// FileExporterCollectionにエラー情報を収める(msgboxへの出力に拡張可能な形で)
        /// </summary>
        /// <param name="fileExporterCollection">出力先コレクション -- 無い時はメッセージを出す</param>
        /// <param name="filePath">エラー情報を書き込むのに必要な情報</param>
        /// <param name="resourceID">stringTAbleのID</param>
		private void CollectInsertErrorInfo(FileExporterCollection fileExporterCollection, string filePath, string resourceID)
		{
            // Same as the FileInfo overload, for callers that have only a path string;
            // Path.GetFileName reduces it to the bare name before it is queued.
            try
            {
                if (fileExporterCollection != null)
                {
                    fileExporterCollection.Add(FileExporterInfoFactory.GetFileInfo(resourceID, Path.GetFileName(filePath)));
                }
                else
                {
                    TryToShowMessageInfo(resourceID, "EXP_MW-EXP00_RES_1");
                }
            }
            catch
            {
            }

		}

        /// <summary>
        /// Shows or hides the Animation element. It can be called from any thread, and off-thread
        /// calls are queued rather than run synchronously.
        /// </summary>
        private void DispalyAnimation(bool isShown)
        {
            try
            {
                if (this.Dispatcher.CheckAccess())
                {
                    if (isShown)
                    {
                        Animation.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Hidden, unlike Collapsed, keeps the element's layout space, so hiding
                        // the animation does not shift the surrounding layout.
                        Animation.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    // BeginInvoke returns immediately, and SystemIdle priority runs the queued
                    // call only when the dispatcher has no other pending work, so the visibility
                    // change lands after queued UI updates.
                    this.Dispatcher.BeginInvoke(
                    DispatcherPriority.SystemIdle,
                    new DelDisplayAnimation(DispalyAnimation),
                    isShown);
                }
            }
            catch
            {
                //作為的に握りつぶす
            }
        }

        /// <summary>
        /// Deletes the named file only when its name without the directory starts with
        /// VCEXPORTERLANCH. Any failure, including an invalid path in the FileInfo constructor or a
        /// failed delete, is ignored.
        /// </summary>
        private void DeleteExporterLancherVCE(String filename)
        {
            try
            {
                FileInfo fileName = new FileInfo(filename);
                if (fileName.Name.StartsWith(VCEXPORTERLANCH))
                {
                    try
                    {
                        // Deleting a file that no longer exists does not throw in FileInfo.Delete,
                        // and any other delete error is swallowed by the inner catch.
                        fileName.Delete();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch
            {
            }
        }
    }
}
