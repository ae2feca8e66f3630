/*
 * Turns a scene-list XML file into a MediaMessage that describes one video split into frame-range
 * divisions. GetMediaMessage loads the document and lets XMLProvider validate it into scenes. It
 * then asks CMaterialAccessorWrapper for the video's duration, frame rate and frame count. It
 * fills the gaps between scenes with unmarked divisions so the divisions run end to end. Rejected
 * input, and any exception, yields null instead of a message, and GetMediaAndAudioTypeType sets
 * the video's localized type label on the way.
 */
namespace EditorDll.EditorUtility
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;
    using EditorDll.EditorUtility;
    using ExporterWrapper;

    public class MediaMessageCreator
    {
        /// <summary>
        /// Lower bound for MaterialVideoInfo.duration; a video whose duration is below it returns
        /// null.
        /// </summary>
        private const uint VIDEOPALYTIME = 1000;
        /// <summary>
        /// Upper bound on the division count, with gap divisions included; a larger count returns
        /// null.
        /// </summary>
        private const uint MAXCM = 499;

        private const bool TRUE = true;
        private const bool FALSE = false;

        /// <summary>
        /// filename is set from the first item's sourcePath as soon as the XML is parsed, so it can
        /// hold a value even when null is returned later.
        /// </summary>
        public static MediaMessage GetMediaMessage(string inPut, ref string filename)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(inPut);
                SceneListCollection MyScenesListCollection = new SceneListCollection();
                XMLProvider xp = new XMLProvider();
                MyScenesListCollection = xp.GetSceneListCollection(doc);
                if (MyScenesListCollection.Count == 0)
                {
                    return null;
                }
                else
                {
                    // Only the first file item of the first scene list is used; XMLProvider never
                    // produces more than one of either.
                    filename = MyScenesListCollection[0].MyFileItemCollection[0].SourcePath;
                    SceneCollection MySceneCollection = new SceneCollection();
                    MySceneCollection = MyScenesListCollection[0].MyFileItemCollection[0].MySceneCollection;
                    CMaterialAccessorWrapper mediaManager = new CMaterialAccessorWrapper();

                    MaterialVideoInfo VideoInfo = new MaterialVideoInfo();
                    VideoInfo.fileName = filename;
                    ArrayList CutList = new ArrayList();
                    VideoInfo.cutInfo = CutList;
                   
                    if (mediaManager.GetVideoInfo(ref VideoInfo) == materialAddFileError.MA_ERROR_NONE)
                    {
                        if (VideoInfo.mediaType == ExDrpMediaTypeRef.DrpMediaTypeDvrms)
                        {
                            return null;
                        }

                        if (VideoInfo.duration < VIDEOPALYTIME)
                        {
                            return null;
                        }
                        float frame = 0;
                        bool MarkIn = false;
                        // The frame rate sets every tolerance below: its ceiling for the leading
                        // gap, its floor plus one for inner and trailing gaps, and its floor for
                        // the minimum division length.
                        frame = VideoInfo.frameRate;

                        JALNOTIAVideoInfo jalnoTiaVideoInfo = new JALNOTIAVideoInfo(filename);
                        if (MySceneCollection.Count != 0)
                        {
                            // states grows in step with DivisionCellection, one entry per added
                            // division, so the same index refers to the same division in both.
                            ArrayList states = new ArrayList();
                            // A leading unmarked division from frame 0 is added only when the
                            // first scene starts more than ceil(rate) frames in. Otherwise the
                            // first division starts at the scene's InPoint, and the frames before
                            // it belong to no division. At 29.97 fps the bound is 30, so InPoint
                            // 100 adds 0..100 but InPoint 30 does not.
                            if (MySceneCollection[0].InPoint > (uint)(Math.Ceiling(frame)))
                            {
                                JALNOTIADivision DFirst = new JALNOTIADivision(jalnoTiaVideoInfo);
                                DFirst.IntPoint = 0;
                                DFirst.OutPoint = MySceneCollection[0].InPoint;
                                jalnoTiaVideoInfo.DivisionCellection.Add(DFirst);
                                states.Add(FALSE);
                            }

                            JALNOTIADivision Begin = new JALNOTIADivision(jalnoTiaVideoInfo);
                            Begin.IntPoint = MySceneCollection[0].InPoint;
                            Begin.OutPoint = MySceneCollection[0].OutPoint;
                            jalnoTiaVideoInfo.DivisionCellection.Add(Begin);
                            states.Add(MySceneCollection[0].State);
                            for (int i = 1; i < MySceneCollection.Count; i++)
                            {
                                // A gap becomes its own unmarked division only when it is longer
                                // than floor(rate)+1 frames; shorter gaps are absorbed later by
                                // stretching the division before them. At 29.97 fps, a previous
                                // OutPoint of 200 and an InPoint of 260 give 60 > 30, so 200..260
                                // is added.
                                if (MySceneCollection[i].InPoint - MySceneCollection[i - 1].OutPoint > (uint)Math.Floor(frame) +1)
                                {
                                    JALNOTIADivision End = new JALNOTIADivision(jalnoTiaVideoInfo);
                                    End.IntPoint = MySceneCollection[i - 1].OutPoint;
                                    End.OutPoint = MySceneCollection[i].InPoint;
                                    jalnoTiaVideoInfo.DivisionCellection.Add(End);
                                    states.Add(FALSE);
                                }
                                JALNOTIADivision other = new JALNOTIADivision(jalnoTiaVideoInfo);
                                other.IntPoint = MySceneCollection[i].InPoint;
                                other.OutPoint = MySceneCollection[i].OutPoint;
                                jalnoTiaVideoInfo.DivisionCellection.Add(other);

                                other.IsMarked = MySceneCollection[i].State;
                                states.Add(MySceneCollection[i].State);
                            }
                            // A trailing unmarked division is added when at least floor(rate)+1
                            // frames remain after the last scene; otherwise the last division is
                            // stretched to frameNum below.
                            if (VideoInfo.frameNum - MySceneCollection[MySceneCollection.Count - 1].OutPoint >= (uint)Math.Floor(frame) + 1)
                            {
                                JALNOTIADivision Last = new JALNOTIADivision(jalnoTiaVideoInfo);
                                Last.IntPoint = MySceneCollection[MySceneCollection.Count - 1].OutPoint;
                                Last.OutPoint = (uint)VideoInfo.frameNum;
                                jalnoTiaVideoInfo.DivisionCellection.Add(Last);
                                states.Add(FALSE);
                            }
                            // Runs after the gap divisions are added, so those gaps count toward
                            // MAXCM.
                            if (jalnoTiaVideoInfo.DivisionCellection.Count > MAXCM)
                            {
                                return null;
                            }
                            for (int i = 0; i < jalnoTiaVideoInfo.DivisionCellection.Count; i++)
                            {
                                // Any division shorter than floor(rate) frames rejects the whole
                                // file; at 29.97 fps, a scene from 100 to 120 (20 frames) returns
                                // null.
                                if ((uint)(jalnoTiaVideoInfo.DivisionCellection[i].OutPoint - jalnoTiaVideoInfo.DivisionCellection[i].IntPoint) < (uint)Math.Floor(frame))
                                {
                                    MarkIn = TRUE;
                                    break;
                                }
                            }
                            if (MarkIn)
                            {
                                return null;
                            }
                            // Each OutPoint becomes the next division's IntPoint, which closes the
                            // small gaps skipped above. For example, at 29.97 fps with frameNum
                            // 600 and a marked scene 100..200 followed by an unmarked scene
                            // 210..400, the divisions are 0..100, 100..200, 210..400 and 400..600.
                            // After this loop they become 0..100, 100..210, 210..400 and 400..600,
                            // marked false, true, false and false.
                            for (int i = 0; i < jalnoTiaVideoInfo.DivisionCellection.Count - 1; i++)
                            {
                                jalnoTiaVideoInfo.DivisionCellection[i].OutPoint = jalnoTiaVideoInfo.DivisionCellection[i + 1].IntPoint;
                            }
                            jalnoTiaVideoInfo.DivisionCellection[jalnoTiaVideoInfo.DivisionCellection.Count - 1].OutPoint = (uint)VideoInfo.frameNum;
                            jalnoTiaVideoInfo.DivisionCellection[0].IsMarked = TRUE;

                            // Marks are copied from states by index, which works because both
                            // lists were filled in the same order.
                            for (int i = 1; i < states.Count; i++)
                            {
                                jalnoTiaVideoInfo.DivisionCellection[i].IsMarked = Convert.ToBoolean(states[i]);
                            }
                            jalnoTiaVideoInfo.DivisionCellection[0].IsMarked=Convert.ToBoolean(states[0]);
                        }
                        // These are set whether or not scenes existed; a file with no scenes gives
                        // a message with an empty DivisionList.
                        jalnoTiaVideoInfo.FileDuration = (uint)VideoInfo.duration;
                        jalnoTiaVideoInfo.FrameNumber = (uint)VideoInfo.frameNum;
                        jalnoTiaVideoInfo.Framerate = VideoInfo.frameRate;
                        GetMediaAndAudioTypeType(jalnoTiaVideoInfo, VideoInfo);
                        MediaMessage mediaMessages = new MediaMessage();
                        mediaMessages.MediaFileFoldert = jalnoTiaVideoInfo.FileName;
                        List<DivisionMessage> divList = new List<DivisionMessage>();
                        for (int i = 0; i < jalnoTiaVideoInfo.DivisionCellection.Count; i++)
                        {
                            DivisionMessage divMsg = new DivisionMessage();
                            // The uint frame points are narrowed to int for the message.
                            divMsg.FramNo = (int)jalnoTiaVideoInfo.DivisionCellection[i].IntPoint;
                            divMsg.EndFramNo = (int)jalnoTiaVideoInfo.DivisionCellection[i].OutPoint;
                            divMsg.Marked = jalnoTiaVideoInfo.DivisionCellection[i].IsMarked;

                            divList.Add(divMsg);
                        }
                        mediaMessages.DivisionList = divList;

                        mediaManager = null;
                        return mediaMessages;
                    }
                    else
                    {
                        mediaManager = null;
                        return null;
                    }
                }

            }
            catch
            {
                // Any exception, including a failed XML load or a null collection from
                // XMLProvider, ends here as null, the same result as rejected input.
                return null;
            }
        }

        private const string DVRMS = "DVR-MS";
        /// <summary>
        /// Sets FileType from the media type, and media types not listed leave it unchanged. HDCAM,
        /// HD and HDV share one resource key, and MPEG-2 SD gets an empty label.
        /// </summary>
        private static void GetMediaAndAudioTypeType(JALNOTIAVideoInfo jalnoTiaVideoInfo, MaterialVideoInfo VideoInfo)
        {
            StringLoader stringLoader = StringLoaderCreator.GetStringLoader;
            switch (VideoInfo.mediaType)
            {
                case ExDrpMediaTypeRef.DrpMediaTypeDV25:
                    jalnoTiaVideoInfo.FileType = stringLoader.GetString("EXP_DI-EXP01_RES_34-1");
                    break;
                case ExDrpMediaTypeRef.mediaDVCAM:
                    jalnoTiaVideoInfo.FileType = stringLoader.GetString("EXP_DI-EXP01_RES_34-2");
                    break;
                case ExDrpMediaTypeRef.mediaHDCAM:
                    jalnoTiaVideoInfo.FileType = stringLoader.GetString("EXP_DI-EXP01_RES_34-3");
                    break;
                case ExDrpMediaTypeRef.mediaHD:
                    jalnoTiaVideoInfo.FileType = stringLoader.GetString("EXP_DI-EXP01_RES_34-3");
                    break;
                case ExDrpMediaTypeRef.DrpMediaTypeHDV:
                    jalnoTiaVideoInfo.FileType = stringLoader.GetString("EXP_DI-EXP01_RES_34-3");
                    break;
                case ExDrpMediaTypeRef.mediaMPEG:
                    jalnoTiaVideoInfo.FileType = stringLoader.GetString("EXP_DI-EXP01_RES_34-4");
                    break;
                case ExDrpMediaTypeRef.mediaMotionJpeg:
                    jalnoTiaVideoInfo.FileType = stringLoader.GetString("EXP_DI-EXP01_RES_34-5");
                    break;
                case ExDrpMediaTypeRef.mediaNetworkXAVC:
                    jalnoTiaVideoInfo.FileType = stringLoader.GetString("EXP_DI-EXP01_RES_34-8");
                    break;
                case ExDrpMediaTypeRef.mediaAVI:
                    jalnoTiaVideoInfo.FileType = stringLoader.GetString("EXP_DI-EXP01_RES_34-6");
                    break;
                case ExDrpMediaTypeRef.mediaDV24:
                    jalnoTiaVideoInfo.FileType = stringLoader.GetString("EXP_DI-EXP01_RES_34-7");
                    break;
                case ExDrpMediaTypeRef.DrpMediaTypeMpeg2SD:
                    jalnoTiaVideoInfo.FileType = "";
                    break;
                case ExDrpMediaTypeRef.DrpMediaTypeDvrms:
                    jalnoTiaVideoInfo.FileType = DVRMS;
                    break;
            }
        }
    }
}
