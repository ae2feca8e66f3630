/*
 * Estimates the size of an export from fixed per-second rate constants and clip durations. The
 * preset methods add a video rate and an audio rate, multiply by the duration and divide by MESC,
 * and return 0 for any quality/audio pair they do not handle. The two collection overloads, for
 * MPEG2 and AVCHD1080i, first read two registry settings through IsAssembledFile and IsNTSC. They
 * then pass the clips to either a joined helper or a per-file helper. Each helper gets one shared
 * bitrate from CFileExporterWrapper, or a fixed rate once a clip is a timeline clip. It then walks
 * the clips again, maps that rate to a rate constant for each clip, and adds up durations and
 * shares of existing files.
 */
using CommonWrapper;

using ExporterWrapper;

using Exporter.MainUICollection;

namespace Exporter.MainUIUitility
{
    /// <summary>
    /// All members are static and the class holds no mutable state. The constants below are the
    /// only shared data. Nearly every size here is a rate constant times a duration divided by
    /// MESC. The collection helpers sometimes scale that by ESTIMATED_PARAMETER, or add a share of
    /// an existing file size.
    /// </summary>
    class CaculateFileSize
    {
        /// <summary>
        /// Divisor applied to every rate × duration product. For example, a combined rate of 657000
        /// and a duration of 90000 give 59,130,000,000 / 1000 = 59,130,000.
        /// </summary>
        private const uint MESC = 1000;
        /// <summary>
        /// The only MPEG1 preset adds these two rates, 144000 + 28000 = 172000, before scaling by
        /// the duration.
        /// </summary>
        private const uint MPEG1_VIDEO = 144000;
        private const uint MPEG1_AUDIO = 28000;

        /// <summary>
        /// Video rates for the MPEG2 presets. The collection-based helpers choose only among
        /// THREEEMBPS, SIXMBPS and NINEMBPS. EIGHTMBPS and FOUREMBPS are reached only through the
        /// preset overload of ConvertToMpeg2.
        /// </summary>
        private const uint MPEG2_VIDEO_EIGHTMBPS = 952500;

        private const uint MPEG2_VIDEO_SIXMBPS = 625000;

        private const uint MPEG2_VIDEO_NINEMBPS = 1000000;

        private const uint MPEG2_VIDEO_THREEEMBPS = 312500;

        private const uint MPEG2_VIDEO_FOUREMBPS = 458750;

        /// <summary>
        /// MPEG2 audio rates. FIVEDOTONE is used for the FIVEDOTONE setting, and for AUTO when
        /// channel counts call for it: any non-stream clip in the joined path, or the clip itself
        /// in the per-file path. The per-file AVCHD SD shortcut also uses these two constants.
        /// </summary>
        private const uint MPEG2_AUDIO_STANDER = 32000;
        private const uint MPEG2_AUDIO_FIVEDOTONE = 56000;

        /// <summary>
        /// Both MPEG4 video rates share the single audio rate, and ConvertToMpeg4 prices them only
        /// with the STANDER audio format.
        /// </summary>
        private const uint MPEG4_VIDEO_HIGHT = 96000;
        private const uint MPEG4_VIDEO_LOW = 48000;
        private const uint MPEG4_AUDIO_STANDER = 16000;

        /// <summary>
        /// The single DVAVI video rate is paired with either the STANDER or the FIVEDOTONE audio
        /// rate.
        /// </summary>
        private const uint DVAVI_VIDEO_STANDER = 3600000;
        private const uint DVAVI_AUDIO_STANDER = 192000;
        private const uint DVAVI_AUDIO_FIVEDOTONE = 576000;

        /// <summary>
        /// MICROMV and HDV1080i each have one video and one audio rate, and only their own preset
        /// methods use them.
        /// </summary>
        private const uint MICROMV_VIDEO_STANDER = 1500000;
        private const uint MICROMV_AUDIO_STANDER = 32000;

        private const uint HDV1080i_VIDEO_STANDER = 3125000;
        private const uint HDV1080i_AUDIO_STANDER = 48000;

        /// <summary>
        /// AVCHD video rates. The collection helpers use 5M through 15M for frames up to MP_WIDTH
        /// wide and 14M or 16M for wider frames. In the SD and 1920-wide shortcuts they use 5M or
        /// 14M.
        /// </summary>
        private const uint AVCHD1080_VIDEO_16M = 2000000;
        private const uint AVCHD1080_VIDEO_15M = 1875000;
        private const uint AVCHD1080_VIDEO_14M = 1750000;
        private const uint AVCHD1080_VIDEO_12M = 1500000;
        private const uint AVCHD1080_VIDEO_9M = 1125000;
        private const uint AVCHD1080_VIDEO_7M = 875000;
        private const uint AVCHD1080_VIDEO_5M = 625000;
        private const uint AVCHD1080_VIDEO_6M = 750000;

        /// <summary>
        /// These have the same values as the MPEG2 audio rates, 32000 and 56000. So the per-file
        /// AVCHD SD shortcut, which uses the MPEG2 constants, prices audio the same as the joined
        /// path.
        /// </summary>
        private const uint AVCHD1080_AUDIO_STANDER = 32000;
        private const uint AVCHD1080_AUDIO_FIVEDOTONE = 56000;

        /// <summary>
        /// Fixed raw bitrates used instead of the wrapper's calculation when a clip has
        /// IsTimeLineEX set. They pass through the same banding as a calculated rate. 8000000 lands
        /// in NINEMBPS. 15000000 lands in 15M or 16M depending on frame width, unless a shortcut
        /// applies first.
        /// </summary>
        private const uint VIDEOBITRATE_MPEG2 = 8000000;
        private const uint VIDEOBITRATE_AVCHD = 15000000;

        /// <summary>
        /// Frame sizes that select the shortcuts. NWIDTH×NHIGHT (345600 pixels) and PWIDTH×PHIGHT
        /// (414720) are also the area below which an MPEG2 frame counts as small. HP_WIDTH selects
        /// the AVCHD 1920-wide shortcut. MP_WIDTH splits the AVCHD banding into two tables.
        /// </summary>
        private const uint NWIDTH = 720;
        private const uint NHIGHT = 480;
        private const uint PWIDTH = 720;
        private const uint PHIGHT = 576;
        private const uint HP_WIDTH = 1920;
        private const uint HP_HIGHT = 1080;
        private const uint MP_WIDTH = 1440;
        private const uint MP_HIGHT = 1080;


        /// <summary>
        /// Caps on the shared raw bitrate: the shortcuts apply only while the rate is strictly
        /// below the cap. LOWBIT guards the MPEG2 SD stream shortcut, and HIGHTBIT guards the AVCHD
        /// SD and 1920-wide shortcuts.
        /// </summary>
        private const ulong LOWBIT = 9300000;
        private const ulong HIGHTBIT = 16000000;

        /// <summary>
        /// Band limits compared with the raw bitrate, each upper bound inclusive. For example,
        /// exactly 5000000 falls in the lower band: SIXMBPS for MPEG2 and 5M for AVCHD.
        /// </summary>
        private const ulong MPEG25 = 2500000;
        private const ulong MPEG5 = 5000000;
        private const ulong AVCHD5 = 5000000;
        private const ulong AVCHD6 = 6000000;
        private const ulong AVCHD7 = 7000000;
        private const ulong AVCHD9 = 9000000;
        private const ulong AVCHD12 = 12000000;
        private const ulong AVCHD15 = 15000000;
        private const ulong AVCHD14 = 14000000;

        /// <summary>
        /// CHANNEL_2 and CHANNEL_6 serve as the flag read by AUTO audio in the joined paths.
        /// WIDTH_1280, WIDTH_640, HIGHT_720 and HIGHT_480 mark clips sent to the AVCHD bitrate
        /// calculation with isNeedConvert720 set.
        /// </summary>
        private const int CHANNEL_2 = 2;
        private const int CHANNEL_6 = 6;
        private const int WIDTH_1280 = 1280;
        private const int WIDTH_640 = 640;
        private const int HIGHT_720 = 720;
        private const int HIGHT_480 = 480;
        /// <summary>
        /// Margin applied only to sizes computed from a rate and a duration. Sizes taken as a share
        /// of an existing file, and the fixed-rate shortcuts in the per-file paths, are added
        /// without it.
        /// </summary>
        private const double ESTIMATED_PARAMETER = 1.1;
        
        /// <summary>
        /// Calculate MPEG1 file size
        /// </summary>
        /// <param name="videoQuality"> MPEG1Videoquality</param>
        /// <returns>double</returns>
        static public double ConvertToMpeg1(MPEG1Videoquality videoQuality, MPEG1AudioFormat audioFormat, double millsec)
        {
            //Result File Size
            double resultFileSize = 0;
            //Judge VideoQuality
            switch (videoQuality)
            {
                //Stander
                case MPEG1Videoquality.STANDER:
                    //Judge AudioFileFormat
                    switch (audioFormat)
                    {
                        //STERO
                        case MPEG1AudioFormat.STANDER:
                            // Only the STANDER/STANDER pair is priced, and any other pair leaves
                            // 0. Example: millsec 10000 gives (144000 + 28000) × 10000 / 1000 =
                            // 1,720,000.
                            resultFileSize = (((double)MPEG1_VIDEO + (double)MPEG1_AUDIO) * millsec) / MESC;
                            break;
                    }
                    break;
            }
            return resultFileSize;
        }

        /// <summary>
        /// Calculate MPEG2 file size
        /// </summary>
        /// <param name="videoQuality"> MPEG2Videoquality</param>
        /// <returns>double</returns>
        static public double ConvertToMpeg2(MPEG2Videoquality videoQuality, MPEG2AudioFormat audioFormat, double millsec)
        {
            // FIVEDOTONE or STANDER audio prices the chosen video rate. Any other audio format,
            // AUTO included, or a quality not listed leaves 0. Example: SIXMBPS, STANDER, 60000
            // gives (625000 + 32000) × 60000 / 1000 = 39,420,000.
            double resultFilesize = 0;
            switch (videoQuality)
            {
                case MPEG2Videoquality.EIGHTMBPS:
                    if (audioFormat == MPEG2AudioFormat.FIVEDOTONE)
                        resultFilesize = (((double)MPEG2_VIDEO_EIGHTMBPS + (double)MPEG2_AUDIO_FIVEDOTONE) * millsec) / MESC;
                    else if (audioFormat == MPEG2AudioFormat.STANDER)
                        resultFilesize = (((double)MPEG2_VIDEO_EIGHTMBPS + (double)MPEG2_AUDIO_STANDER) * millsec) / MESC;
                    break;
                case MPEG2Videoquality.FOUREMBPS:
                    if (audioFormat == MPEG2AudioFormat.FIVEDOTONE)
                        resultFilesize = (((double)MPEG2_VIDEO_FOUREMBPS + (double)MPEG2_AUDIO_FIVEDOTONE) * millsec) / MESC;
                    else if (audioFormat == MPEG2AudioFormat.STANDER)
                        resultFilesize = (((double)MPEG2_VIDEO_FOUREMBPS + (double)MPEG2_AUDIO_STANDER) * millsec) / MESC;
                    break;

                case MPEG2Videoquality.NINEMBPS:
                    if (audioFormat == MPEG2AudioFormat.FIVEDOTONE)
                        resultFilesize = (((double)MPEG2_VIDEO_NINEMBPS + (double)MPEG2_AUDIO_FIVEDOTONE) * millsec) / MESC;
                    else if (audioFormat == MPEG2AudioFormat.STANDER)
                        resultFilesize = (((double)MPEG2_VIDEO_NINEMBPS + (double)MPEG2_AUDIO_STANDER) * millsec) / MESC;
                    break;

                case MPEG2Videoquality.SIXMBPS:
                    if (audioFormat == MPEG2AudioFormat.FIVEDOTONE)
                        resultFilesize = (((double)MPEG2_VIDEO_SIXMBPS + (double)MPEG2_AUDIO_FIVEDOTONE) * millsec) / MESC;
                    else if (audioFormat == MPEG2AudioFormat.STANDER)
                        resultFilesize = (((double)MPEG2_VIDEO_SIXMBPS + (double)MPEG2_AUDIO_STANDER) * millsec) / MESC;
                    break;

                case MPEG2Videoquality.THREEEMBPS:
                    if (audioFormat == MPEG2AudioFormat.FIVEDOTONE)
                        resultFilesize = (((double)MPEG2_VIDEO_THREEEMBPS + (double)MPEG2_AUDIO_FIVEDOTONE) * millsec) / MESC;
                    else if (audioFormat == MPEG2AudioFormat.STANDER)
                        resultFilesize = (((double)MPEG2_VIDEO_THREEEMBPS + (double)MPEG2_AUDIO_STANDER) * millsec) / MESC;
                    break;
            }
            return resultFilesize;
        }

        /// <summary>
        /// Entry point for a clip collection. The AssembleFile flag picks either one joined
        /// estimate or a sum of per-file estimates, and the VideoMode setting supplies isNTSC. Both
        /// reads may write default registry values as a side effect. If a helper throws, the
        /// exception is swallowed and the method returns 0.
        /// </summary>
        static public double ConvertToMpeg2(JALNOTIAVideoCollection videoCollection,MPEG2AudioFormat audioFormat)
        {
            double resultSize = 0;
            try
            {
                //Assemble import status
                bool isAssembledFile = IsAssembledFile();
               
                //Video mode status
                bool isNTSC = IsNTSC();
                
                if (isAssembledFile)
                {
                    resultSize = ConvertToMpeg2Assembled(videoCollection, isNTSC, audioFormat);
                }
                else
                { 
                    resultSize=ConvertToMpeg2AssembledNot(videoCollection, isNTSC, audioFormat);
                }
            }
            catch { }
            return resultSize;
        }

        /// <summary>
        /// Joined estimate: all non-stream clips are priced as one output at a single rate, the
        /// highest rate mapped for any clip. The first loop gathers clip info for the wrapper's
        /// bitrate calculation. The second loop totals the non-stream durations, adds stream clips
        /// as a share of their file size and tracks the maximum rate. An empty collection returns
        /// 0, because resultSize, max and tempTsResult all stay 0.
        /// </summary>
        static private double ConvertToMpeg2Assembled(JALNOTIAVideoCollection videoCollection, bool isNTSC,MPEG2AudioFormat audioFormat)
        {
            double resultSize = 0;
            ulong videoBitrate = 0;
           
            ulong max = 0;
            double tempTsSize=0;
            double tempTsResult = 0;
            double dvrTemp = 0;
            ulong tempMax = 0;

            // Filled by the first loop and passed to CalculateBitrateForMpeg2Ex, then cleared once
            // that call returns.
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

            bool isTimeLine = false;
            // The first clip with IsTimeLineEX ends the scan and fixes the rate at
            // VIDEOBITRATE_MPEG2. Clips added before it stay in arrayList, but the wrapper is then
            // not called. IsDvrms clips are left out of the calculation, yet the second loop still
            // sizes them.
            for (int i = 0; i < videoCollection.Count; i++)
            {
                if (videoCollection[i].IsTimeLineEX)
                {
                    isTimeLine = true;
                    videoBitrate = VIDEOBITRATE_MPEG2;
                    break;
                }
                else
                {
                    if (!(videoCollection[i].IsDvrms))
                    {
                        ExporterWrapper.VideoInfoOfUILayer videoInfo = new ExporterWrapper.VideoInfoOfUILayer();
                        videoInfo.bitrate = (uint)videoCollection[i].Bitrate;
                        videoInfo.heightSize = videoCollection[i].HeightSize;
                        videoInfo.widthSize = videoCollection[i].WidthSize;
                        videoInfo.videoCodec = videoCollection[i].VideoCodec;
                        videoInfo.mediaType = videoCollection[i].OrientationType;
                        // Here the clip's own video format sets isNtsc, independent of the isNTSC
                        // mode, which the wrapper receives as its own argument.
                        if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFNTSC)
                        {
                            videoInfo.isNtsc = true;
                        }
                        else
                        {
                            videoInfo.isNtsc = false;
                        }
                        arrayList.Add(videoInfo);
                    }
                }
            }
            if (!isTimeLine)
            {
                // One raw bitrate for the whole collection. The wrapper is called even when
                // arrayList is empty, which happens when every clip is IsDvrms.
                videoBitrate = CFileExporterWrapper.CalculateBitrateForMpeg2Ex(arrayList, isNTSC);
            }
            arrayList.Clear();
            // channel stays CHANNEL_2 unless a non-stream clip has more than two channels. Only
            // AUTO audio reads it, and stream clips never raise it.
            int channel = CHANNEL_2;
            // calculatedResult holds the shared rate so each iteration restarts from it. Without
            // the reset at the top of the loop, one clip's mapped rate would feed into the next
            // clip's banding.
            ulong calculatedResult = videoBitrate;
            for (int i = 0; i < videoCollection.Count; i++)
            {
                videoBitrate = calculatedResult;
                // Only non-stream clips add their cut duration to resultSize, the joined duration
                // total. Stream clips are sized from their existing file instead.
                if (videoCollection[i].OrientationType != ExDrpMediaTypeRef.EDMTSTREAM)
                {
                    resultSize = resultSize + (double)videoCollection[i].CutSumDuration;
                    if (CHANNEL_2 == channel && CHANNEL_2 < videoCollection[i].Channels)
                    {
                        channel = CHANNEL_6;
                    }
                }
                else
                {
                    dvrTemp = 0;
                    dvrTemp = (double)videoCollection[i].CutSumDuration;
                    // Stream share is CutSumDuration / FileDuration × FileSize, for example 30000
                    // of a 120000-long file of 400,000,000 gives 100,000,000. This part is never
                    // multiplied by ESTIMATED_PARAMETER. The division is in double, so a
                    // FileDuration of 0 yields infinity or NaN.
                    dvrTemp = dvrTemp / (double)videoCollection[i].FileDuration * (double)videoCollection[i].FileSize; 
                    tempTsResult = tempTsResult + dvrTemp;
                }
                // SD stream shortcut: a 720×480 NTSC stream in NTSC mode, or a 720×576 PAL stream
                // in PAL mode, takes THREEEMBPS while the shared rate is below LOWBIT. Its rate
                // still competes for max, although its duration is not in resultSize.
                if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFNTSC
                    && isNTSC == true && videoCollection[i].WidthSize == NWIDTH && videoCollection[i].HeightSize == NHIGHT && videoCollection[i].OrientationType == ExDrpMediaTypeRef.EDMTSTREAM && videoBitrate < LOWBIT)
                {
                    videoBitrate = MPEG2_VIDEO_THREEEMBPS;
                }
                else if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFPAL
                    && isNTSC == false && videoCollection[i].WidthSize == PWIDTH && videoCollection[i].HeightSize == PHIGHT && videoCollection[i].OrientationType == ExDrpMediaTypeRef.EDMTSTREAM && videoBitrate < LOWBIT)
                {
                    videoBitrate = MPEG2_VIDEO_THREEEMBPS;
                }
                else
                {
                    // Each clip starts from the calculated bitrate. A clip's own Bitrate is used
                    // only while that is 0.
                    if (videoBitrate == 0)
                    {
                        videoBitrate = videoCollection[i].Bitrate;
                    }
                    // tempMax keeps the raw rate before banding. The small-frame rule below
                    // compares it and may adopt it unchanged.
                    tempMax = videoBitrate;
                    // Banding: up to 2500000 gives THREEEMBPS, up to 5000000 gives SIXMBPS, and
                    // anything above gives NINEMBPS. Example: a raw 4000000 becomes SIXMBPS
                    // (625000).
                    if (videoBitrate <= MPEG25)
                    {
                        videoBitrate = MPEG2_VIDEO_THREEEMBPS;
                    }
                    else if (MPEG25 < videoBitrate && videoBitrate <= MPEG5)
                    {
                        videoBitrate = MPEG2_VIDEO_SIXMBPS;
                    }
                    else
                    {
                        videoBitrate = MPEG2_VIDEO_NINEMBPS;
                    }
                    // The mode, not the clip format, picks which SD area is the threshold. Frames
                    // with a smaller area and both sides nonzero are adjusted. A raw rate under
                    // MPEG25 is then used as is, so a 352×240 clip at 2000000 gets 2000000.
                    // Otherwise the band moves up one step. A raw 2500000 is banded THREEEMBPS and
                    // then raised to SIXMBPS. Clips reporting 0 width or height skip this.
                    if (isNTSC)
                    {
                        if (((videoCollection[i].WidthSize * videoCollection[i].HeightSize) < (NWIDTH * NHIGHT)) && 
                            (0 != videoCollection[i].WidthSize) && (0 != videoCollection[i].HeightSize))
                        {
                            if (tempMax < MPEG25)
                            {
                                videoBitrate = tempMax;
                            }
                            else
                            {
                                // After banding, videoBitrate always holds one of the three band
                                // constants, so these cases cover every value that reaches the
                                // switch. NINEMBPS has no higher step and stays.
                                switch (videoBitrate)
                                {
                                    case MPEG2_VIDEO_THREEEMBPS:
                                        videoBitrate = MPEG2_VIDEO_SIXMBPS;
                                        break;
                                    case MPEG2_VIDEO_SIXMBPS:
                                        videoBitrate = MPEG2_VIDEO_NINEMBPS;
                                        break;
                                    case MPEG2_VIDEO_NINEMBPS:
                                        videoBitrate = MPEG2_VIDEO_NINEMBPS;
                                        break;
                                }
                            }
                       }
                    }
                    else
                    {
                        // Same small-frame rule, measured against the PAL area of 414720 pixels.
                        if (((videoCollection[i].WidthSize * videoCollection[i].HeightSize) < (PWIDTH * PHIGHT))
                            && (0 != videoCollection[i].WidthSize) && (0 != videoCollection[i].HeightSize))
                        {
                            if (tempMax < MPEG25)
                            {
                                videoBitrate = tempMax;
                            }
                            else
                            {
                                switch (videoBitrate)
                                {
                                    case MPEG2_VIDEO_THREEEMBPS:
                                        videoBitrate = MPEG2_VIDEO_SIXMBPS;
                                        break;
                                    case MPEG2_VIDEO_SIXMBPS:
                                        videoBitrate = MPEG2_VIDEO_NINEMBPS;
                                        break;
                                    case MPEG2_VIDEO_NINEMBPS:
                                        videoBitrate = MPEG2_VIDEO_NINEMBPS;
                                        break;
                                }
                            }
                        }
                    }
               }
                // max ends as the largest rate mapped for any clip, stream clips included. Because
                // it starts at 0 and the test uses >=, clips with a rate of 0 still leave a
                // defined maximum.
                if (videoBitrate >= max)
                {
                    max = videoBitrate;
                }
            }

            // Audio is added once to max for the joined total. AUTO takes FIVEDOTONE only if
            // channel became CHANNEL_6. Any other audio format leaves tempTsSize at 0, so only the
            // stream share is returned. Example: non-stream clips of 30000 and 60000 at SIXMBPS
            // with STANDER give 90000 × (625000 + 32000) / 1000 = 59,130,000.
            if (audioFormat == MPEG2AudioFormat.FIVEDOTONE)
            {
                tempTsSize = ((double)(resultSize) * ((double)max + (double)MPEG2_AUDIO_FIVEDOTONE)) / (double)MESC;
            }
            else if (audioFormat == MPEG2AudioFormat.STANDER)
            {
                tempTsSize = ((double)(resultSize) * ((double)max + (double)MPEG2_AUDIO_STANDER)) / (double)MESC;
            }
            else if (audioFormat == MPEG2AudioFormat.AUTO)
            {
                if (channel == CHANNEL_6)
                {
                    tempTsSize = ((double)(resultSize) * ((double)max + (double)MPEG2_AUDIO_FIVEDOTONE)) / (double)MESC;
                }
                else
                {
                    tempTsSize = ((double)(resultSize) * ((double)max + (double)MPEG2_AUDIO_STANDER)) / (double)MESC;
                }
            
            }
            
            // The margin scales only the rate-based part, 59,130,000 × 1.1 = 65,043,000 in the
            // example above. The stream share is added after the margin, so it is not scaled.
            tempTsSize = tempTsSize * ESTIMATED_PARAMETER;
            tempTsSize = tempTsSize + tempTsResult;
            return tempTsSize;
        }

        /// <summary>
        /// Separate files. Each clip is sized with its own rate and audio, and the sizes are
        /// summed. As in the joined path, each clip starts again from the calculated rate.
        /// </summary>
        static private double ConvertToMpeg2AssembledNot(JALNOTIAVideoCollection videoCollection, bool isNTSC, MPEG2AudioFormat audioFormat)
        {
            double resultSize = 0;
            ulong videoBitrate = 0;
            double millSize = 0;
            double result = 0;
            ulong tempMax = 0;
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

            bool isTimeLine = false;
            // Same gathering pass as the joined path. The first IsTimeLineEX clip fixes
            // VIDEOBITRATE_MPEG2 and stops the scan, and IsDvrms clips are left out of the wrapper
            // input.
            for (int i = 0; i < videoCollection.Count; i++)
            {
                if (videoCollection[i].IsTimeLineEX)
                {
                    videoBitrate = VIDEOBITRATE_MPEG2;
                    isTimeLine = true;
                    break;
                }
                else
                {
                    if (!(videoCollection[i].IsDvrms))
                    {
                        ExporterWrapper.VideoInfoOfUILayer videoInfo = new ExporterWrapper.VideoInfoOfUILayer();
                        videoInfo.bitrate = (uint)videoCollection[i].Bitrate;
                        videoInfo.heightSize = videoCollection[i].HeightSize;
                        videoInfo.widthSize = videoCollection[i].WidthSize;
                        videoInfo.videoCodec = videoCollection[i].VideoCodec;
                        videoInfo.mediaType = videoCollection[i].OrientationType;
                        if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFNTSC)
                        {
                            videoInfo.isNtsc = true;
                        }
                        else
                        {
                            videoInfo.isNtsc = false;
                        }
                        arrayList.Add(videoInfo);
                    }
                }
            }

            if (!isTimeLine)
            {
                videoBitrate = CFileExporterWrapper.CalculateBitrateForMpeg2Ex(arrayList, isNTSC);
            }
            // flage marks a clip whose size must not get ESTIMATED_PARAMETER. The SD stream
            // shortcut and the file-share case set it, and it is cleared at the start of each
            // clip.
            bool flage = false;
            ulong calculatedResult = videoBitrate;
            for (int i = 0; i < videoCollection.Count; i++)
            {
                flage = false;
                videoBitrate = calculatedResult;
                
                // Here resultSize is only this clip's cut duration and is overwritten on every
                // pass, unlike the running total in the joined path.
                resultSize = (double)videoCollection[i].CutSumDuration;
                
                // SD stream shortcut, priced directly at THREEEMBPS with the chosen audio. AUTO
                // looks only at this clip's Channels. Example: 60000 of a 720×480 NTSC stream with
                // STANDER gives (312500 + 32000) × 60 = 20,670,000, with no 1.1 margin.
                if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFNTSC
                    && isNTSC == true && videoCollection[i].WidthSize == NWIDTH && videoCollection[i].HeightSize == NHIGHT && videoCollection[i].OrientationType == ExDrpMediaTypeRef.EDMTSTREAM && videoBitrate < LOWBIT)
                {
                    if (audioFormat == MPEG2AudioFormat.FIVEDOTONE)
                    {
                        millSize = (double)(resultSize) * ((double)MPEG2_VIDEO_THREEEMBPS + (double)MPEG2_AUDIO_FIVEDOTONE) / MESC;
                    }
                    else if (audioFormat == MPEG2AudioFormat.STANDER)
                    {
                        millSize = (double)(resultSize) * ((double)MPEG2_VIDEO_THREEEMBPS + (double)MPEG2_AUDIO_STANDER) / MESC;
                    }
                    else if (audioFormat == MPEG2AudioFormat.AUTO)
                    {
                        if (videoCollection[i].Channels > CHANNEL_2)
                        {
                            millSize = (double)(resultSize) * ((double)MPEG2_VIDEO_THREEEMBPS + (double)MPEG2_AUDIO_FIVEDOTONE) / MESC;
                        }
                        else
                        {
                            millSize = (double)(resultSize) * ((double)MPEG2_VIDEO_THREEEMBPS + (double)MPEG2_AUDIO_STANDER) / MESC;
                        }
                    }
                    flage = true;
                }
                else if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFPAL
                    && isNTSC == false && videoCollection[i].WidthSize == PWIDTH && videoCollection[i].HeightSize == PHIGHT && videoCollection[i].OrientationType == ExDrpMediaTypeRef.EDMTSTREAM && videoBitrate < LOWBIT)
                {
                    if (audioFormat == MPEG2AudioFormat.FIVEDOTONE)
                    {
                        millSize = (double)(resultSize) * ((double)MPEG2_VIDEO_THREEEMBPS + (double)MPEG2_AUDIO_FIVEDOTONE) / MESC;
                    }
                    else if (audioFormat == MPEG2AudioFormat.STANDER)
                    {
                        millSize = (double)(resultSize) * ((double)MPEG2_VIDEO_THREEEMBPS + (double)MPEG2_AUDIO_STANDER) / MESC;
                    }
                    else if (audioFormat == MPEG2AudioFormat.AUTO)
                    {
                        if (videoCollection[i].Channels > CHANNEL_2)
                        {
                            millSize = (double)(resultSize) * ((double)MPEG2_VIDEO_THREEEMBPS + (double)MPEG2_AUDIO_FIVEDOTONE) / MESC;
                        }
                        else
                        {
                            millSize = (double)(resultSize) * ((double)MPEG2_VIDEO_THREEEMBPS + (double)MPEG2_AUDIO_STANDER) / MESC;
                        }
                    }
                    flage = true;
                }
                else
                {

                    // Same banding and small-frame adjustment as in the joined path. Each clip
                    // starts from the calculated bitrate.
                    if (videoBitrate == 0)
                    {
                        videoBitrate = videoCollection[i].Bitrate;
                    }
                    // Raw rate kept for the small-frame rule, which works exactly as in the joined
                    // path: under MPEG25 the raw value is used, otherwise the band moves up one
                    // step.
                    tempMax = videoBitrate;
                    if (videoBitrate <= MPEG25)
                    {
                        videoBitrate = MPEG2_VIDEO_THREEEMBPS;
                    }
                    else if (MPEG25 < videoBitrate && videoBitrate <= MPEG5)
                    {
                        videoBitrate = MPEG2_VIDEO_SIXMBPS;
                    }
                    else
                    {
                        videoBitrate = MPEG2_VIDEO_NINEMBPS;
                    }
                    if (isNTSC)
                    {
                        if ((videoCollection[i].WidthSize * videoCollection[i].HeightSize < (NWIDTH * NHIGHT))
                            && (0 != videoCollection[i].WidthSize) && (0 != videoCollection[i].HeightSize))
                        {
                            if (tempMax < MPEG25)
                            {
                                videoBitrate = tempMax;
                            }
                            else
                            {
                                switch (videoBitrate)
                                {
                                    case MPEG2_VIDEO_THREEEMBPS:
                                        videoBitrate = MPEG2_VIDEO_SIXMBPS;
                                        break;
                                    case MPEG2_VIDEO_SIXMBPS:
                                        videoBitrate = MPEG2_VIDEO_NINEMBPS;
                                        break;
                                    case MPEG2_VIDEO_NINEMBPS:
                                        videoBitrate = MPEG2_VIDEO_NINEMBPS;
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        if ((videoCollection[i].WidthSize * videoCollection[i].HeightSize < (PWIDTH * PHIGHT))
                            && (0 != videoCollection[i].WidthSize) && (0 != videoCollection[i].HeightSize))
                        {
                            if (tempMax < MPEG25)
                            {
                                videoBitrate = tempMax;
                            }
                            else
                            {
                                switch (videoBitrate)
                                {
                                    case MPEG2_VIDEO_THREEEMBPS:
                                        videoBitrate = MPEG2_VIDEO_SIXMBPS;
                                        break;
                                    case MPEG2_VIDEO_SIXMBPS:
                                        videoBitrate = MPEG2_VIDEO_NINEMBPS;
                                        break;
                                    case MPEG2_VIDEO_NINEMBPS:
                                        videoBitrate = MPEG2_VIDEO_NINEMBPS;
                                        break;
                                }
                            }
                        }
                    }

                    // Only non-stream clips are priced from the mapped rate. A stream clip that
                    // missed the SD shortcut is sized as its share of the existing file, and its
                    // banded rate is discarded. Example: a non-stream 60000 at raw 6000000 with
                    // STANDER gives NINEMBPS, (1000000 + 32000) × 60 = 61,920,000, then 68,112,000
                    // after the margin.
                    if (videoCollection[i].OrientationType != ExDrpMediaTypeRef.EDMTSTREAM)
                    {
                        if (audioFormat == MPEG2AudioFormat.FIVEDOTONE)
                        {
                            millSize = (double)(resultSize) * ((double)videoBitrate + (double)MPEG2_AUDIO_FIVEDOTONE) / MESC;
                        }
                        else if (audioFormat == MPEG2AudioFormat.STANDER)
                        {
                            millSize = (double)(resultSize) * ((double)videoBitrate + (double)MPEG2_AUDIO_STANDER) / MESC;
                        }
                        else if (audioFormat == MPEG2AudioFormat.AUTO)
                        {
                            // AUTO decides per clip: more than two channels on this clip selects
                            // FIVEDOTONE, otherwise STANDER.
                            if (videoCollection[i].Channels > CHANNEL_2)
                            {
                                millSize = (double)(resultSize) * ((double)videoBitrate + (double)MPEG2_AUDIO_FIVEDOTONE) / MESC;
                            }
                            else
                            { 
                                 millSize = (double)(resultSize) * ((double)videoBitrate + (double)MPEG2_AUDIO_STANDER) / MESC;
                            }
                        }  
                    }
                    else
                    {
                        // File share: CutSumDuration / FileDuration × FileSize. flage keeps this
                        // part from being scaled.
                        millSize = 0;
                        millSize = (double)videoCollection[i].CutSumDuration;
                        millSize = millSize / (double)videoCollection[i].FileDuration * (double)videoCollection[i].FileSize; 
                        flage = true;
                    }
                }
                // An audio format outside the three handled ones leaves millSize at 0 for
                // rate-priced clips, so those clips add nothing to the sum.
                if (false == flage)
                {
                    millSize = millSize * ESTIMATED_PARAMETER;
                }
                result = result + millSize;
               
                // Reset so that a clip whose branches assign nothing adds 0 instead of repeating
                // the previous clip's size.
                millSize = 0;
                
            }
            return result;
        }

        /// <summary>
        /// Calculate MPEG4 file size
        /// </summary>
        /// <param name="videoQuality"> MPEG4Videoquality</param>
        /// <returns>double</returns>
        static public double ConvertToMpeg4(MPEG4Videoquality videoQuality, MPEG4AudioFormat audioFormat, double millsec)
        {
            //Result File Size
            double resultFileSize = 0;
            // HIGHT and LOW are priced only with STANDER audio, and other pairs give 0. Example:
            // HIGHT for 1000 gives (96000 + 16000) × 1000 / 1000 = 112,000.
            switch (videoQuality)
            {
                //High
                case MPEG4Videoquality.HIGHT:
                    switch (audioFormat)
                    {
                        //STERO
                        case MPEG4AudioFormat.STANDER:
                            resultFileSize = ((double)MPEG4_VIDEO_HIGHT + (double)MPEG4_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
                //Low
                case MPEG4Videoquality.LOW:
                    switch (audioFormat)
                    {
                        //STERO
                        case MPEG4AudioFormat.STANDER:
                            resultFileSize = ((double)MPEG4_VIDEO_LOW + (double)MPEG4_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
            }
            return resultFileSize;
        }

        /// <summary>
        /// Calculate DVAVI file size
        /// </summary>
        /// <param name="videoQuality"> DVAVIVideoquality</param>
        /// <returns>double</returns>
        static public double ConvertToDVAVI(DVAVIVideoquality videoQuality, DVAVIAudioFormat audioFormat, double millsec)
        {
            //Result File Size
            double resultFileSize = 0;

            //Judge VideoQuality
            switch (videoQuality)
            {
                //Stander
                case DVAVIVideoquality.STANDER:
                    // Either audio format prices the single STANDER video rate. Example:
                    // FIVEDOTONE for 2000 gives (3600000 + 576000) × 2 = 8,352,000.
                    switch (audioFormat)
                    {
                        //FIVEDOTONE
                        case DVAVIAudioFormat.FIVEDOTONE:
                            resultFileSize = ((double)DVAVI_VIDEO_STANDER + (double)DVAVI_AUDIO_FIVEDOTONE) * millsec / MESC;
                            break;
                        //Stander
                        case DVAVIAudioFormat.STANDER:
                            resultFileSize = ((double)DVAVI_VIDEO_STANDER + (double)DVAVI_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
            }
            return resultFileSize;
        }

        /// <summary>
        /// Calculate MICROMV file size
        /// </summary>
        /// <param name="videoQuality"> MICROMVVideoquality</param>
        /// <returns>double</returns>
        static public double ConvertToMICROMV(MICROMVVideoquality videoQuality, MICROMVAudioFormat audioFormat, double millsec)
        {
            //Result File Size
            double resultFileSize = 0;

            //Judge VideoQuality
            switch (videoQuality)
            {
                //Stander
                case MICROMVVideoquality.STANDER:
                    switch (audioFormat)
                    {
                        //Stander
                        case MICROMVAudioFormat.STANDER:
                            // Only STANDER/STANDER is priced. Example: 1000 gives (1500000 +
                            // 32000) × 1 = 1,532,000.
                            resultFileSize = ((double)MICROMV_VIDEO_STANDER + (double)MICROMV_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
            }
            return resultFileSize;
        }

        /// <summary>
        /// Calculate HDV1080i file size
        /// </summary>
        /// <param name="videoQuality"> HDV1080iVideoquality</param>
        /// <returns>double</returns>
        static public double ConvertToHDV1080i(HDV1080iVideoquality videoQuality, HDV1080iAudioFormat audioFormat, double millsec)
        {
            //Result File Size
            double resultFileSize = 0;
            //Judge VideoQuality
            switch (videoQuality)
            {
                //Stander
                case HDV1080iVideoquality.STANDER:
                    //Judge AudioFileFormat
                    switch (audioFormat)
                    {
                        //Stander
                        case HDV1080iAudioFormat.STANDER:
                            // Only STANDER/STANDER is priced. Example: 1000 gives (3125000 +
                            // 48000) × 1 = 3,173,000.
                            resultFileSize = ((double)HDV1080i_VIDEO_STANDER + (double)HDV1080i_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
            }
            return resultFileSize;
        }

        /// <summary>
        /// Calculate AVCHD1080i file size
        /// </summary>
        /// <param name="videoQuality"> AVCHD1080iVideoquality</param>
        /// <returns>double</returns>
        static public double ConvertToAVCHD1080i(AVCHD1080iVideoquality videoQuality, AVCHD1080iAudioFormat audioFormat, double millsec)
        {
            //Result File Size
            double resultFileSize = 0;
            //Judge VideoQuality
            switch (videoQuality)
            {
                //HP9M
                case AVCHD1080iVideoquality.HP9:
                    //Judge AudioFileFormat
                    switch (audioFormat)
                    {
                        //FIVEDOTONE
                        case AVCHD1080iAudioFormat.FIVEDOTONE:
                            // Each quality maps to one video rate, and HP and MP variants with the
                            // same number share it (HP5/MP5, HP7/MP7, HP9/MP9). Only FIVEDOTONE
                            // and STANDER audio are priced; AUTO or a quality not listed leaves 0.
                            // Example: HP9, FIVEDOTONE, 10000 gives (1125000 + 56000) × 10 =
                            // 11,810,000.
                            resultFileSize = ((double)AVCHD1080_VIDEO_9M + (double)AVCHD1080_AUDIO_FIVEDOTONE) * millsec / MESC;
                            break;
                        //Stander
                        case AVCHD1080iAudioFormat.STANDER:
                            resultFileSize = ((double)AVCHD1080_VIDEO_9M + (double)AVCHD1080_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
                //HP5M
                case AVCHD1080iVideoquality.HP5:
                    //Judge AudioFileFormat
                    switch (audioFormat)
                    {
                        //FIVEDOTONE
                        case AVCHD1080iAudioFormat.FIVEDOTONE:
                            resultFileSize = ((double)AVCHD1080_VIDEO_5M + (double)AVCHD1080_AUDIO_FIVEDOTONE) * millsec / MESC;
                            break;
                        //Stander
                        case AVCHD1080iAudioFormat.STANDER:
                            resultFileSize = ((double)AVCHD1080_VIDEO_5M + (double)AVCHD1080_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
                //HP7M
                case AVCHD1080iVideoquality.HP7:
                    //Judge AudioFileFormat
                    switch (audioFormat)
                    {
                        //FIVEDOTONE
                        case AVCHD1080iAudioFormat.FIVEDOTONE:
                            resultFileSize = ((double)AVCHD1080_VIDEO_7M + (double)AVCHD1080_AUDIO_FIVEDOTONE) * millsec / MESC;
                            break;
                        //Stander
                        case AVCHD1080iAudioFormat.STANDER:
                            resultFileSize = ((double)AVCHD1080_VIDEO_7M + (double)AVCHD1080_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
                //HP14M
                case AVCHD1080iVideoquality.HP14:
                    //Judge AudioFileFormat
                    switch (audioFormat)
                    {
                        //FIVEDOTONE
                        case AVCHD1080iAudioFormat.FIVEDOTONE:
                            resultFileSize = ((double)AVCHD1080_VIDEO_14M + (double)AVCHD1080_AUDIO_FIVEDOTONE) * millsec / MESC;
                            break;
                        //Stander
                        case AVCHD1080iAudioFormat.STANDER:
                            resultFileSize = ((double)AVCHD1080_VIDEO_14M + (double)AVCHD1080_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
                //MP15M
                case AVCHD1080iVideoquality.MP15:
                    //Judge AudioFileFormat
                    switch (audioFormat)
                    {
                        //FIVEDOTONE
                        case AVCHD1080iAudioFormat.FIVEDOTONE:
                            // MP15 is the only preset on the 15M rate, and HP16 the only one on
                            // 16M. The collection helpers reach both rates only through banding.
                            resultFileSize = ((double)AVCHD1080_VIDEO_15M + (double)AVCHD1080_AUDIO_FIVEDOTONE) * millsec / MESC;
                            break;
                        //Stander
                        case AVCHD1080iAudioFormat.STANDER:
                            resultFileSize = ((double)AVCHD1080_VIDEO_15M + (double)AVCHD1080_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
                //HP16M
                case AVCHD1080iVideoquality.HP16:
                    //Judge AudioFileFormat
                    switch (audioFormat)
                    {
                        //FIVEDOTONE
                        case AVCHD1080iAudioFormat.FIVEDOTONE:
                            resultFileSize = ((double)AVCHD1080_VIDEO_16M + (double)AVCHD1080_AUDIO_FIVEDOTONE) * millsec / MESC;
                            break;
                        //Stander
                        case AVCHD1080iAudioFormat.STANDER:
                            resultFileSize = ((double)AVCHD1080_VIDEO_16M + (double)AVCHD1080_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
                //MP12M
                case AVCHD1080iVideoquality.MP12:
                    //Judge AudioFileFormat
                    switch (audioFormat)
                    {
                        //FIVEDOTONE
                        case AVCHD1080iAudioFormat.FIVEDOTONE:
                            resultFileSize = ((double)AVCHD1080_VIDEO_12M + (double)AVCHD1080_AUDIO_FIVEDOTONE) * millsec / MESC;
                            break;
                        //Stander
                        case AVCHD1080iAudioFormat.STANDER:
                            resultFileSize = ((double)AVCHD1080_VIDEO_12M + (double)AVCHD1080_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
                //MP5M
                case AVCHD1080iVideoquality.MP5:
                    //Judge AudioFileFormat
                    switch (audioFormat)
                    {
                        //FIVEDOTONE
                        case AVCHD1080iAudioFormat.FIVEDOTONE:
                            resultFileSize = ((double)AVCHD1080_VIDEO_5M + (double)AVCHD1080_AUDIO_FIVEDOTONE) * millsec / MESC;
                            break;
                        //Stander
                        case AVCHD1080iAudioFormat.STANDER:
                            resultFileSize = ((double)AVCHD1080_VIDEO_5M + (double)AVCHD1080_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
                //MP7M
                case AVCHD1080iVideoquality.MP7:
                    //Judge AudioFileFormat
                    switch (audioFormat)
                    {
                        //FIVEDOTONE
                        case AVCHD1080iAudioFormat.FIVEDOTONE:
                            resultFileSize = ((double)AVCHD1080_VIDEO_7M + (double)AVCHD1080_AUDIO_FIVEDOTONE) * millsec / MESC;
                            break;
                        //Stander
                        case AVCHD1080iAudioFormat.STANDER:
                            resultFileSize = ((double)AVCHD1080_VIDEO_7M + (double)AVCHD1080_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
                //MP9M
                case AVCHD1080iVideoquality.MP9:
                    //Judge AudioFileFormat
                    switch (audioFormat)
                    {
                        //FIVEDOTONE
                        case AVCHD1080iAudioFormat.FIVEDOTONE:
                            resultFileSize = ((double)AVCHD1080_VIDEO_9M + (double)AVCHD1080_AUDIO_FIVEDOTONE) * millsec / MESC;
                            break;
                        //Stander
                        case AVCHD1080iAudioFormat.STANDER:
                            resultFileSize = ((double)AVCHD1080_VIDEO_9M + (double)AVCHD1080_AUDIO_STANDER) * millsec / MESC;
                            break;
                    }
                    break;
            }
            return resultFileSize;
        }

        /// <summary>
        /// Same dispatch as the MPEG2 collection overload. The AssembleFile flag selects the joined
        /// or the per-file helper, IsNTSC supplies the mode, and an exception from a helper yields
        /// 0.
        /// </summary>
        static public double ConvertToAVCHD1080i(JALNOTIAVideoCollection videoCollection, AVCHD1080iAudioFormat audioFormat)
        {
            double resultFileSize = 0;
            try
            {
                //Assemble import status
                bool isAssembledFile = IsAssembledFile();
               
                //Video mode status
                bool isNTSC = IsNTSC();
               
                if (isAssembledFile)
                {
                    resultFileSize = ConvertToAVCHD1080iAssembled(videoCollection, isNTSC, audioFormat);
                }
                else
                {
                    resultFileSize = ConvertToAVCHD1080iAssembledNot(videoCollection, isNTSC, audioFormat);
                
                }
            }

            catch { }
            return resultFileSize;
        }

        /// <summary>
        /// Joined AVCHD estimate. Here clips of type EDMTHD1080i5994 take the place that stream
        /// clips have in MPEG2: they are sized as a share of their file. Every other clip adds its
        /// duration to one total, priced at the highest mapped rate plus audio and then scaled by
        /// the margin.
        /// </summary>
        static private double ConvertToAVCHD1080iAssembled(JALNOTIAVideoCollection videoCollection,bool isNTSC, AVCHD1080iAudioFormat audioFormat)
        {
            double result = 0;
            ulong videoBitrate = 0;

            ulong max = 0;

            double tempTSResult = 0;
            double tempTSSize = 0;
            
            double dvrTemp = 0;

            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

            bool isTimeLine = false;
            // This scan does not stop at a timeline clip. Later clips are still gathered, but once
            // isTimeLine is set the wrapper is skipped and VIDEOBITRATE_AVCHD is used. The
            // timeline clip itself is never added, because the else-if is not evaluated for it.
            for (int i = 0; i < videoCollection.Count; i++)
            {
                if (videoCollection[i].IsTimeLineEX)
                {
                    isTimeLine = true;
                    videoBitrate = VIDEOBITRATE_AVCHD;
                }
                else if (!(videoCollection[i].IsDvrms))
                    {
                    ExporterWrapper.VideoInfoOfUILayer videoInfo = new ExporterWrapper.VideoInfoOfUILayer();
                    videoInfo.bitrate = (uint)videoCollection[i].Bitrate;
                    videoInfo.heightSize = videoCollection[i].HeightSize;
                    videoInfo.widthSize = videoCollection[i].WidthSize;
                    videoInfo.videoCodec = videoCollection[i].VideoCodec;
                    videoInfo.mediaType = videoCollection[i].OrientationType;
                    if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFNTSC)
                    {
                        videoInfo.isNtsc = true;
                    }
                    else
                    {
                        videoInfo.isNtsc = false;
                    }
                    // isNeedConvert720 is set for 1280×720 clips of type EDMTHD1080i5994, and for
                    // 1280×720 or 640×480 clips of type EDMTHD1080i50DOT. Other clips do not have
                    // it assigned here.
                    if (ExDrpMediaTypeRef.EDMTHD1080i5994 == videoCollection[i].OrientationType)
                    {
                        if (WIDTH_1280 == videoCollection[i].WidthSize && HIGHT_720 == videoCollection[i].HeightSize)
                        {
                            videoInfo.isNeedConvert720 = true;
                        }    
                    }
                    else if (ExDrpMediaTypeRef.EDMTHD1080i50DOT == videoCollection[i].OrientationType)
                    {
                        if (WIDTH_1280 == videoCollection[i].WidthSize && HIGHT_720 == videoCollection[i].HeightSize)
                        {
                            videoInfo.isNeedConvert720 = true;
                        }
                        else if (WIDTH_640 == videoCollection[i].WidthSize && HIGHT_480 == videoCollection[i].HeightSize)
                        {
                            videoInfo.isNeedConvert720 = true;
                        }
                    }

                   
                    arrayList.Add(videoInfo);
                }
            }
            if (!isTimeLine)
            {
                // One shared raw AVCHD rate from the wrapper for all gathered clips.
                videoBitrate = CFileExporterWrapper.CalculateBitrateForAvchdEx(arrayList, isNTSC);
            }
            arrayList.Clear();

            int channel = CHANNEL_2;
            ulong calculatedResult = videoBitrate;
            for (int i = 0; i < videoCollection.Count; i++)
            {
                videoBitrate = calculatedResult;
                // Only types other than EDMTHD1080i5994 add their cut duration to result, and only
                // those can raise channel to CHANNEL_6. A 5994 clip adds CutSumDuration /
                // FileDuration × FileSize to tempTSResult, which is never scaled.
                if (videoCollection[i].OrientationType != ExDrpMediaTypeRef.EDMTHD1080i5994)
                {
                    result = result + (double)videoCollection[i].CutSumDuration;
                    if (CHANNEL_2 == channel && CHANNEL_2 < videoCollection[i].Channels)
                    {
                        channel = CHANNEL_6;
                    }
                }
                else 
                {
                    dvrTemp = 0;
                    dvrTemp = (double)videoCollection[i].CutSumDuration;
                    dvrTemp = dvrTemp / (double)videoCollection[i].FileDuration * (double)videoCollection[i].FileSize; 
                    tempTSResult = tempTSResult + dvrTemp;
                }

                // Shortcuts for EDMTHD1080i5994 clips while the shared rate is below HIGHTBIT,
                // checked in order. An SD frame whose format matches the mode takes 5M. After
                // that, a 1920-wide frame of matching format takes 14M at any height. These rates
                // still count toward max.
                if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFNTSC
                    && isNTSC == true && videoCollection[i].WidthSize == NWIDTH && videoCollection[i].HeightSize == NHIGHT && videoCollection[i].OrientationType == ExDrpMediaTypeRef.EDMTHD1080i5994 && videoBitrate < HIGHTBIT)
                {
                    videoBitrate = AVCHD1080_VIDEO_5M;
                }
                else if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFPAL
                    && isNTSC == false && videoCollection[i].WidthSize == PWIDTH && videoCollection[i].HeightSize == PHIGHT && videoCollection[i].OrientationType == ExDrpMediaTypeRef.EDMTHD1080i5994 && videoBitrate < HIGHTBIT)
                {
                    videoBitrate = AVCHD1080_VIDEO_5M;
                }
                else if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFNTSC
                    && isNTSC == true && videoCollection[i].WidthSize == HP_WIDTH && videoCollection[i].OrientationType == ExDrpMediaTypeRef.EDMTHD1080i5994 && videoBitrate < HIGHTBIT)
                {
                    videoBitrate = AVCHD1080_VIDEO_14M;
                }
                else if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFPAL
                    && isNTSC == false && videoCollection[i].WidthSize == HP_WIDTH && videoCollection[i].OrientationType == ExDrpMediaTypeRef.EDMTHD1080i5994 && videoBitrate < HIGHTBIT)
                {
                    videoBitrate = AVCHD1080_VIDEO_14M;
                }
                else
                {
                    // As in MPEG2, each clip starts from the calculated bitrate. A clip's own
                    // Bitrate is used only while that is 0.
                    if (videoBitrate == 0)
                    {
                        // A clip's own Bitrate is used only while the shared rate is 0. The
                        // banding below always works on this raw value.
                        videoBitrate = videoCollection[i].Bitrate;
                    }
                    // Banding by width, upper bounds inclusive. Up to MP_WIDTH: ≤5000000 gives 5M,
                    // ≤7000000 gives 7M, ≤9000000 gives 9M, ≤12000000 gives 12M, above that 15M.
                    // Wider: ≤14000000 gives 14M, above that 16M. Example: the timeline rate
                    // 15000000 gives 15M on a 1440-wide clip and 16M on a 1920-wide non-5994 clip.
                    if (videoCollection[i].WidthSize <= MP_WIDTH)
                    {
                        if (videoBitrate <= MPEG5)
                        {
                            videoBitrate = AVCHD1080_VIDEO_5M;

                        }
                        else if (MPEG5 < videoBitrate && videoBitrate <= AVCHD7)
                        {
                            videoBitrate = AVCHD1080_VIDEO_7M;

                        }
                        else if (AVCHD7 < videoBitrate && videoBitrate <= AVCHD9)
                        {
                            videoBitrate = AVCHD1080_VIDEO_9M;
                        }
                        else if (AVCHD9 < videoBitrate && videoBitrate <= AVCHD12)
                        {
                            videoBitrate = AVCHD1080_VIDEO_12M;
                        }
                        else if (AVCHD12 < videoBitrate)
                        {
                            videoBitrate = AVCHD1080_VIDEO_15M;
                        }
                    }
                    else
                    {
                        if (videoBitrate <= AVCHD14)
                        {
                            videoBitrate = AVCHD1080_VIDEO_14M;
                        }
                        else if (videoBitrate > AVCHD14)
                        {
                            videoBitrate = AVCHD1080_VIDEO_16M;
                        }
                    }
                }
               
                // max keeps the largest mapped rate across all clips, including 5994 clips whose
                // duration is not in result.
                if (videoBitrate >= max)
                {
                    max = videoBitrate;
                }
            }

            // Same final formula as the MPEG2 joined path, with AVCHD audio rates. Example: 60000
            // of non-5994 clips at 7M with FIVEDOTONE gives (875000 + 56000) × 60 = 55,860,000,
            // then 61,446,000 after the margin. An audio format outside the three leaves only
            // tempTSResult.
            if (audioFormat == AVCHD1080iAudioFormat.FIVEDOTONE)
            {
                tempTSSize = (double)(result) * ((double)max + (double)AVCHD1080_AUDIO_FIVEDOTONE) / MESC;
            }
            else if (audioFormat == AVCHD1080iAudioFormat.STANDER)
            {
                tempTSSize = (double)(result) * ((double)max + (double)AVCHD1080_AUDIO_STANDER) / MESC;
            }
            else if (audioFormat == AVCHD1080iAudioFormat.AUTO)
            {
                if (channel == CHANNEL_6)
                {
                    tempTSSize = (double)(result) * ((double)max + (double)AVCHD1080_AUDIO_FIVEDOTONE) / MESC;
                }
                else
                {
                    tempTSSize = (double)(result) * ((double)max + (double)AVCHD1080_AUDIO_STANDER) / MESC;
                }
            
            }
           
            // The margin applies to the duration-priced total only; the file share of 5994 clips
            // is added after it.
            tempTSSize = tempTSSize * ESTIMATED_PARAMETER;
            tempTSSize = tempTSSize + tempTSResult;
            return tempTSSize;
        }

        /// <summary>
        /// Per-file AVCHD estimate: each clip gets its own size and these are added into
        /// finalResult. flage keeps the shortcut and file-share sizes out of the
        /// ESTIMATED_PARAMETER margin, as in the MPEG2 per-file path.
        /// </summary>
        static private double ConvertToAVCHD1080iAssembledNot(JALNOTIAVideoCollection videoCollection, bool isNTSC, AVCHD1080iAudioFormat audioFormat)
        {
            double result = 0;
            ulong videoBitrate = 0;
            double millSize = 0;
            double finalResult = 0;
           
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            bool isTimeLine = false;
            bool flage = false;
            // Unlike the joined AVCHD scan, this one stops at the first timeline clip. The
            // gathered info is otherwise the same, including isNeedConvert720.
            for (int i = 0; i < videoCollection.Count; i++)
            {
                if (videoCollection[i].IsTimeLineEX)
                {
                    videoBitrate = VIDEOBITRATE_AVCHD;
                    isTimeLine = true;
                    break;
                }
                else
                {
                    if (!(videoCollection[i].IsDvrms))
                    {
                        ExporterWrapper.VideoInfoOfUILayer videoInfo = new ExporterWrapper.VideoInfoOfUILayer();
                        videoInfo.bitrate = (uint)videoCollection[i].Bitrate;
                        videoInfo.heightSize = videoCollection[i].HeightSize;
                        videoInfo.widthSize = videoCollection[i].WidthSize;
                        videoInfo.videoCodec = videoCollection[i].VideoCodec;
                        videoInfo.mediaType = videoCollection[i].OrientationType;
                        if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFNTSC)
                        {
                            videoInfo.isNtsc = true;
                        }
                        else
                        {
                            videoInfo.isNtsc = false;
                        }
                        if (ExDrpMediaTypeRef.EDMTHD1080i5994 == videoCollection[i].OrientationType)
                        {
                            if (WIDTH_1280 == videoCollection[i].WidthSize && HIGHT_720 == videoCollection[i].HeightSize)
                            {
                                videoInfo.isNeedConvert720 = true;
                            }
                        }
                        else if (ExDrpMediaTypeRef.EDMTHD1080i50DOT == videoCollection[i].OrientationType)
                        {
                            if (WIDTH_1280 == videoCollection[i].WidthSize && HIGHT_720 == videoCollection[i].HeightSize)
                            {
                                videoInfo.isNeedConvert720 = true;
                            }
                            else if (WIDTH_640 == videoCollection[i].WidthSize && HIGHT_480 == videoCollection[i].HeightSize)
                            {
                                videoInfo.isNeedConvert720 = true;
                            }
                        }
                        arrayList.Add(videoInfo);
                    }
                }
            }
            if (!isTimeLine)
            {
                videoBitrate = CFileExporterWrapper.CalculateBitrateForAvchdEx(arrayList, isNTSC);
            }

            arrayList.Clear();
            // calculatedResult restores the shared rate at the top of every iteration, so banding
            // for one clip never carries over to the next.
            ulong calculatedResult = videoBitrate;
            for (int i = 0; i < videoCollection.Count; i++)
            {
                flage = false;
                videoBitrate = calculatedResult;

                result = (double)videoCollection[i].CutSumDuration;

                // SD shortcut for EDMTHD1080i5994 clips below HIGHTBIT, priced with the MPEG2
                // SIXMBPS and audio constants. These have the same values as 5M and the AVCHD
                // audio rates. Example: 60000 with STANDER gives (625000 + 32000) × 60 =
                // 39,420,000, with no margin.
                if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFNTSC
                    && isNTSC == true && videoCollection[i].WidthSize == NWIDTH && videoCollection[i].HeightSize == NHIGHT && videoCollection[i].OrientationType == ExDrpMediaTypeRef.EDMTHD1080i5994 && videoBitrate < HIGHTBIT)
                {
                    if (audioFormat == AVCHD1080iAudioFormat.FIVEDOTONE)
                    {
                        millSize = (double)(result) * ((double)MPEG2_VIDEO_SIXMBPS + (double)MPEG2_AUDIO_FIVEDOTONE) / MESC;
                    }
                    else if (audioFormat == AVCHD1080iAudioFormat.STANDER)
                    {
                        millSize = (double)(result) * ((double)MPEG2_VIDEO_SIXMBPS + (double)MPEG2_AUDIO_STANDER) / MESC;
                    }
                    else if (audioFormat == AVCHD1080iAudioFormat.AUTO)
                    {
                        if (videoCollection[i].Channels > CHANNEL_2)
                        {
                            millSize = (double)(result) * ((double)MPEG2_VIDEO_SIXMBPS + (double)MPEG2_AUDIO_FIVEDOTONE) / MESC;
                        }
                        else
                        {
                            millSize = (double)(result) * ((double)MPEG2_VIDEO_SIXMBPS + (double)MPEG2_AUDIO_STANDER) / MESC;
                        }
                    }
                    flage = true;
                }
                else if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFPAL
                    && isNTSC == false && videoCollection[i].WidthSize == PWIDTH && videoCollection[i].HeightSize == PHIGHT && videoCollection[i].OrientationType == ExDrpMediaTypeRef.EDMTHD1080i5994 && videoBitrate < HIGHTBIT)
                {
                    if (audioFormat == AVCHD1080iAudioFormat.FIVEDOTONE)
                    {
                        millSize = (double)(result) * ((double)MPEG2_VIDEO_SIXMBPS + (double)MPEG2_AUDIO_FIVEDOTONE) / MESC;
                    }
                    else if (audioFormat == AVCHD1080iAudioFormat.STANDER)
                    {
                        millSize = (double)(result) * ((double)MPEG2_VIDEO_SIXMBPS + (double)MPEG2_AUDIO_STANDER) / MESC;
                    }
                    else if (audioFormat == AVCHD1080iAudioFormat.AUTO)
                    {
                        if (videoCollection[i].Channels > CHANNEL_2)
                        {
                            millSize = (double)(result) * ((double)MPEG2_VIDEO_SIXMBPS + (double)MPEG2_AUDIO_FIVEDOTONE) / MESC;
                        }
                        else
                        {
                            millSize = (double)(result) * ((double)MPEG2_VIDEO_SIXMBPS + (double)MPEG2_AUDIO_STANDER) / MESC;
                        }
                    }
                    flage = true;
                }
                else if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFNTSC
                    && isNTSC == true && videoCollection[i].WidthSize == HP_WIDTH && videoCollection[i].OrientationType == ExDrpMediaTypeRef.EDMTHD1080i5994 && videoBitrate < HIGHTBIT)
                {
                    if (audioFormat == AVCHD1080iAudioFormat.FIVEDOTONE)
                    {
                        millSize = (double)(result) * ((double)AVCHD1080_VIDEO_14M + (double)AVCHD1080_AUDIO_FIVEDOTONE) / MESC;
                    }
                    else if (audioFormat == AVCHD1080iAudioFormat.STANDER)
                    {
                        millSize = (double)(result) * ((double)AVCHD1080_VIDEO_14M + (double)AVCHD1080_AUDIO_STANDER) / MESC;
                    }
                    else if (audioFormat == AVCHD1080iAudioFormat.AUTO)
                    {
                        if (videoCollection[i].Channels > CHANNEL_2)
                        {
                            millSize = (double)(result) * ((double)AVCHD1080_VIDEO_14M + (double)AVCHD1080_AUDIO_FIVEDOTONE) / MESC;
                        }
                        else
                        {
                            millSize = (double)(result) * ((double)AVCHD1080_VIDEO_14M + (double)AVCHD1080_AUDIO_STANDER) / MESC;
                        }
                    }
                    flage = true;
                }
                else if (videoCollection[i].OrientationVideoFormat == ExDrpVideoFormatRef.EDVFPAL
                    && isNTSC == false && videoCollection[i].WidthSize == HP_WIDTH && videoCollection[i].OrientationType == ExDrpMediaTypeRef.EDMTHD1080i5994 && videoBitrate < HIGHTBIT)
                {
                    if (audioFormat == AVCHD1080iAudioFormat.FIVEDOTONE)
                    {
                        millSize = (double)(result) * ((double)AVCHD1080_VIDEO_14M + (double)AVCHD1080_AUDIO_FIVEDOTONE) / MESC;
                    }
                    else if (audioFormat == AVCHD1080iAudioFormat.STANDER)
                    {
                        millSize = (double)(result) * ((double)AVCHD1080_VIDEO_14M + (double)AVCHD1080_AUDIO_STANDER) / MESC;
                    }
                    else if (audioFormat == AVCHD1080iAudioFormat.AUTO)
                    {
                        if (videoCollection[i].Channels > CHANNEL_2)
                        {
                            millSize = (double)(result) * ((double)AVCHD1080_VIDEO_14M + (double)AVCHD1080_AUDIO_FIVEDOTONE) / MESC;
                        }
                        else
                        {
                            millSize = (double)(result) * ((double)AVCHD1080_VIDEO_14M + (double)AVCHD1080_AUDIO_STANDER) / MESC;
                        }
                    }
                    flage = true;
                }
                else
                {
                    // Same width-dependent banding as in the joined path. Each clip starts from
                    // the calculated bitrate.
                    if (videoBitrate == 0)
                    {
                        videoBitrate = videoCollection[i].Bitrate;
                    }

                    // Same width-dependent bands as the joined path; a raw rate of exactly
                    // 12000000 still maps to 12M.
                    if (videoCollection[i].WidthSize <= MP_WIDTH)
                    {
                        if (videoBitrate <= MPEG5)
                        {
                            videoBitrate = AVCHD1080_VIDEO_5M;
                        }
                        else if (MPEG5 < videoBitrate && videoBitrate <= AVCHD7)
                        {
                            videoBitrate = AVCHD1080_VIDEO_7M;
                        }
                        else if (AVCHD7 < videoBitrate && videoBitrate <= AVCHD9)
                        {
                            videoBitrate = AVCHD1080_VIDEO_9M;
                        }
                        else if (AVCHD9 < videoBitrate && videoBitrate <= AVCHD12)
                        {
                            videoBitrate = AVCHD1080_VIDEO_12M;
                        }
                        else if (AVCHD12 < videoBitrate)
                        {
                            videoBitrate = AVCHD1080_VIDEO_15M;
                        }
                    }
                    else
                    {
                        if (videoBitrate <= AVCHD14)
                        {
                            videoBitrate = AVCHD1080_VIDEO_14M;
                        }
                        else if (videoBitrate > AVCHD14)
                        {
                            videoBitrate = AVCHD1080_VIDEO_16M;
                        }
                    }
                    // Non-5994 clips are priced from the banded rate and take the margin. A 5994
                    // clip that missed both shortcuts is sized as its file share instead,
                    // unscaled, and its banded rate is discarded.
                    if (videoCollection[i].OrientationType != ExDrpMediaTypeRef.EDMTHD1080i5994)
                    {
                        if (audioFormat == AVCHD1080iAudioFormat.FIVEDOTONE)
                        {
                            millSize = (double)(result) * ((double)videoBitrate + (double)AVCHD1080_AUDIO_FIVEDOTONE) / MESC;
                        }
                        else if (audioFormat == AVCHD1080iAudioFormat.STANDER)
                        {
                            millSize = (double)(result) * ((double)videoBitrate + (double)AVCHD1080_AUDIO_STANDER) / MESC;
                        }
                        else if (audioFormat == AVCHD1080iAudioFormat.AUTO)
                        {
                            if (videoCollection[i].Channels > CHANNEL_2)
                            {
                                millSize = (double)(result) * ((double)videoBitrate + (double)AVCHD1080_AUDIO_FIVEDOTONE) / MESC;
                            }
                            else
                            {
                                millSize = (double)(result) * ((double)videoBitrate + (double)AVCHD1080_AUDIO_STANDER) / MESC;
                            }
                        }
                    }
                    else
                    {
                        millSize = 0;
                        millSize = (double)videoCollection[i].CutSumDuration;
                        millSize = millSize / (double)videoCollection[i].FileDuration * (double)videoCollection[i].FileSize; 
                        flage = true;
                    }
                }
                if (false == flage)
                {
                    millSize = millSize * ESTIMATED_PARAMETER;
                }
                finalResult = finalResult + millSize;

                // Reset so that a clip with an unhandled audio format adds 0 instead of the
                // previous clip's size.
                millSize = 0;
            }
            return finalResult;
        }

        /// <summary>
        /// Reads AssembleFile from the exporter's File registry section. A missing value is written
        /// back as 0 and reads as false. Any value other than "0" counts as true, so "1" and "2"
        /// both select the joined estimate. Exceptions from reading or writing leave the result
        /// false.
        /// </summary>
        static public bool IsAssembledFile()
        {
             bool result = false;
             try
             {
                string registerRead = RegisterEditor.Read(OnimushaType.EXPORTER,
                                                              OnimushaModule.File,
                                                              "AssembleFile");
                if (registerRead == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER,
                                         OnimushaModule.File,
                                         "AssembleFile", 0);
                }
                else if (registerRead != "0")
                {
                    result = true;
                }
            }
            catch { }
            return result;
        }
        /// <summary>
        /// Works out the NTSC/PAL mode from up to three sources, in order: the common VideoMode
        /// value, the exporter-level Common VideoMode value, and the video type from the XML disk
        /// info. Whatever value is found is mirrored into the other registry store, so later calls
        /// find the common value directly. Any value other than "0" means NTSC. Exceptions leave
        /// false.
        /// </summary>
        static private bool IsNTSC()
        {
            bool result = false;
            try
            {
                //Read registry info
                string registerReadCommon = RegisterEditor.ReadCommon("VideoMode");
                // The common value is absent, so the exporter-level value is tried next.
                if (null == registerReadCommon)
                {
                    string registerReadCurrentUser = RegisterEditor.ReadCurrentUser(OnimushaType.EXPORTER,
                                                                                    OnimushaModule.Common,
                                                                                    "VideoMode");
                    if (null == registerReadCurrentUser)
                    {
                        //Read xml info
                        int videotype = OnimushaUICommon.DiskInfoManager.GetVideoTypeFromXml();
                        int mode;
                        // A video type of 1 becomes mode 0 and every other type becomes mode 1.
                        // That mode is then written to both registry stores.
                        if (1 == videotype)
                        {
                            mode = 0;
                        }
                        else
                        {
                            mode = 1;
                        }
                        RegisterEditor.WriteCommon("VideoMode", mode);
                        RegisterEditor.Write(OnimushaType.EXPORTER,
                                             OnimushaModule.Common,
                                             "VideoMode", mode);
                    }
                    else
                    {
                        //Read registry info
                        string registerRead = RegisterEditor.Read(OnimushaType.EXPORTER,
                                                                  OnimushaModule.Common,
                                                                  "VideoMode");
                        // The value compared here comes from the separate RegisterEditor.Read
                        // call, not from registerReadCurrentUser.
                        if (registerRead != "0")
                        {
                            result = true;
                        }
                        //Set mode:NTSC or PAL
                        if (result)
                        {
                            // The common store is written as a normalised 1 or 0, so a stored
                            // value such as "2" becomes 1 there.
                            RegisterEditor.WriteCommon("VideoMode", 1);
                        }
                        else
                        {
                            RegisterEditor.WriteCommon("VideoMode", 0);
                        }
                    }
                }
                else
                {
                    //Set mode:NTSC or PAL
                    string registerRead = RegisterEditor.ReadCommon("VideoMode");
                    // The common value is read a second time here. Any value but "0" means NTSC,
                    // and the result is copied, normalised to 1 or 0, into the exporter-level
                    // store.
                    if (registerRead != "0")
                    {
                        result = true;
                    }
                    //write registry info
                    if (result)
                    {
                        RegisterEditor.Write(OnimushaType.EXPORTER,
                                         OnimushaModule.Common,
                                         "VideoMode", 1);
                    }
                    else
                    {
                        RegisterEditor.Write(OnimushaType.EXPORTER,
                                         OnimushaModule.Common,
                                         "VideoMode", 0);
                    }
                }
            }
            catch { }
            return result;
        }
    }
}
