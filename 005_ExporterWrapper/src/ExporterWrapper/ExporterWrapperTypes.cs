/*
 * Declares the callback interfaces through which the exporter, the converter and the drive watcher
 * report back, and the data records passed to and from the engine. Most records are structs, so
 * assigning one or passing it by value copies its fields, yet the copies' ArrayList and array
 * fields still point at the same objects. videoData and tagPlayVideoInfo are classes and are
 * shared by reference. Fields that are never set keep their defaults: 0 for numbers and enums,
 * false for flags, null for strings and lists, DateTime.MinValue for dates.
 */
using System;
using System.Collections;

namespace ExporterWrapper
{
    // Callback interfaces: the caller implements one and hands it to AttachNotify; the engine
    // calls it back from its worker thread.

    public interface IDeviceChangeNotifyRef
    {
        void DiskInsert(sbyte driver);
        void DiskEject(sbyte driver);
        void DeviceAdded(sbyte driver);
        void DeviceRemoved(sbyte driver);
    }

    public interface IAuthoringServerCallbackRef
    {
        void AuthoringAborted();
        void AuthoringCompleted();
        void AuthoringFailed(AuthoringServerResult result);
        void AuthoringStopped();
        void ConvertingProgress(uint current, uint total, AuthoringProgressInfo info);
        void WritingProgress(uint current, uint total, AuthoringProgressInfo info);
        void DirectRecordingWritingProgress(long writtenSize);
        void DirectRecordingFinalizingProgress(uint current, uint total);
        void BdjOnTheFlyRecordingReady();
        void HDFileOverSize();
    }

    public interface IDiscExportConvertCallbackRef
    {
        void FileConvertCompleted();
        /// <summary>
        /// The code passed in uses fileConvertErrorCode, where 0 means a general error rather than
        /// success.
        /// </summary>
        void FileConvertFailed(fileConvertErrorCode errorCode);
        void FileConvertNotifyProcess(uint process, uint remainTime, uint index, uint totalCount, bool failed, bool useTsubaki);
        void NotifyConvertAgain(uint bitrate);
        /// <summary>
        /// The method is spNow 0, spLater 1 or STOP_PROGRAM_BY_POWER_LOW 2.
        /// </summary>
        void NotifyStopProgram(stopProgram method);
    }

    public interface IMemoryStickMgrCallbackRef
    {
        /// <summary>
        /// CMemoryStickMgrWrapper calls this from its timer thread, and only when the set of ready
        /// removable drives changes. The list holds the drive root names: "E:\;F:\;" split on ';'
        /// with empty entries removed gives "E:\" and "F:\". It is empty when no such drive is
        /// ready.
        /// </summary>
        void OnNotifyDriveStatus(ArrayList driverInfoList);
        void OnNotifyStatus(msNotifyArg arg);
    }

    public interface FileExporterCallbackRef
    {
        void OnNotifyStatus(fileOutputProgressState state);
    }

    public interface IMidFileMgrCallbackWrapper
    {
        /// <summary>
        /// CMidFileMgrWrapper.OnNotifyStatus hands each msNotifyArg to every listener added through
        /// AttachNotify, in the order they were added.
        /// </summary>
        void OnNotifyStatus(msNotifyArg arg);
        void OnNotifyDriveStatus(ArrayList driverInfoList);
    }

    // Data passed to and from the engine.

    public struct msNotifyArg
    {
        public uint ulStatus;
        public uint ulWholePercent;
        public uint ulSinglePercent;
        public uint ulRemainTime;
        /// <summary>
        /// ulErrorCode is a plain uint, not one of the error enums, so reading it against an enum
        /// needs a cast.
        /// </summary>
        public uint ulErrorCode;
        public String fileConverting;
    }

    public struct fileOutputProgressState
    {
        public fileExporterStatusCode state;
        public sectionFlag flag;
        public String filename;
        public uint totalProgress;
        public uint currentItemProgress;
        public uint remainTime;
        /// <summary>
        /// createTime is DateTime.MinValue until the engine sets it.
        /// </summary>
        public DateTime createTime;
        /// <summary>
        /// This is a bare uint. The status itself is in state, and flag is SECTION_BEGIN 0 or
        /// SECTION_END 1.
        /// </summary>
        public uint errorCode;
    }

    public struct MaterialVideoInfo
    {
        /// <summary>
        /// CMaterialAccessorWrapper.GetVideoInfo takes this struct by ref, so the engine's writes
        /// land in the caller's variable. A copy made beforehand does not see them.
        /// </summary>
        public String fileName;
        public uint duration;
        public ulong frameNum;
        public float frameRate;
        public uint framerate;
        public uint framerateBase;
        public uint widthSize;
        public uint heightSize;
        public uint aspectNum;
        public uint aspectDen;
        public ExDrpMediaTypeRef mediaType;
        public ExDrpVideoFormatRef videoFormat;
        public ExDrpMpegSystemType videoSystemType;
        /// <summary>
        /// videoCodec, videoSubType and audioCodec use enums with no members, so only their numbers
        /// carry meaning.
        /// </summary>
        public ExDrpMpegVideoCodec videoCodec;
        public ExDrpMpegSubType videoSubType;
        public uint videoBitrate;
        public uint Bitrate;
        public ExDrpBitrateType bitrateType;
        public ExDrpMpegAudioStreamType audioCodec;
        public uint audioStreamType;
        public uint audioBitrate;
        public uint audioIDs;
        public uint videoIDs;
        public uint pcrIDs;
        public uint pmtIDs;
        public uint packetSize;
        public uint channels;
        public uint samplingRate;
        public uint bitsPerSample;
        public ExDrpAvcLevel avcLevel;
        public ExDrpAvcProfile avcProfile;
        /// <summary>
        /// Copying the struct copies only the references to cutInfo and thumbnailsPtr. Changing the
        /// list or the bytes through one copy changes them for every copy.
        /// </summary>
        public ArrayList cutInfo;
        public byte[] thumbnailsPtr;
        public String title;
        public String ChannelName;
        public String ProgramInformation;
        public String RecordingDateTime;
        public String createDate;
        public String changeDate;
        public String fileType;
        public bool bDvrms;
        public bool bTvRecorded;
        public bool bHasClosedCaption;
        public bool bDecodeSuccess;
    }

    public struct MaterialImageInfo
    {
        /// <summary>
        /// GetImageInfo takes the file name as its own argument and this struct by ref, so the
        /// engine fills in the caller's variable.
        /// </summary>
        public String fileName;
        public uint width;
        public uint height;
        public String fileFormat;
        public String recordDate;
        public String createDate;
        public String changeDate;
    }

    public struct sceneInfo
    {
        public uint inPoint;
        public uint outPoint;
        public uint inFrameNo;
        public uint outFrameNo;
        public uint inMsec;
        public uint outMsec;
        /// <summary>
        /// state is a uint. Storing a SCENE_STATE_WRAPPER here needs a cast, with SCENE_MARKED as
        /// 1.
        /// </summary>
        public uint state;
    }

    public class videoData
    {
        /// <summary>
        /// This is a class, not a struct, so assigning it or adding it to a list shares one object.
        /// In a new instance, sceneInfoList and the strings are null until they are set.
        /// </summary>
        public String fileName;
        public String title;
        public ArrayList sceneInfoList;
        public ExDrpVideoFormatRef videoFormat;
        public String recordingDatetime;
        public String channelName;
        public String programInformation;
        public ulong ulDurationMilliSec;
        public ulong ulFrameNum;
        public uint width;
        public uint height;
        public uint dwAspectRatio;
        public ExDrpMediaTypeRef mediaType;
        public ExDrpMpegVideoCodec videoCodec;
        public ExDrpMpegSubType videoSubType;
        public ExDrpMpegSystemType videoSystemType;
        public uint videoBitrate;
        public uint Bitrate;
        public ExDrpBitrateType bitrateType;
        public uint Framerate;
        public uint FramerateBase;
        public ExDrpMpegAudioStreamType audioCodec;
        public uint audioType;
        public uint dwAudioBitrate;
        public uint channels;
        public uint audioIDs;
        public uint videoIDs;
        public uint pcrIDs;
        public uint pmtIDs;
        public uint packetSize;
        public ExDrpAvcLevel avcLevel;
        public ExDrpAvcProfile avcProfile;
        public String extendName;
        public String strDrpEditInfo;
        public String strMediaGuid;
        public bool bDrpTimelineEx;
        public bool bNeedConvert;
        public bool bOmitNoUseCut;
        public bool bDvrms;
        public bool bTvRecorded;
        public bool bHasClosedCaption;
        public bool bDecodeSuccess;
    }

    public struct stillData
    {
        public String source;
        public String captionTitle;
        public String photoDateTime;
    }

    public struct discInfo
    {
        public String title;
        public String mediaForat;
        public String systemInformation;
        public String adjustBitrate;
    }

    public struct menuInfo
    {
        public String strThemeID;
        public String strBGM;
        public String strPlayListTitle;
        public String strVideoContentListTitle;
        public String strStillContentListTitle;
    }

    public struct dvdInformation
    {
        public String contentTitle;
        public String topMenuStart;
        public String systemInformation;
        public String cutListName;
        public String stillListName;
    }

    public struct diskSpaceCheckErrorInfo
    {
        public sbyte driveId;
        public ulong requiredDiskSpace;
    }

    public struct VideoInfoOfUILayer
    {
        public bool isNtsc;
        public bool isNeedConvert720;
        public uint bitrate;
        public uint widthSize;
        public uint heightSize;
        public ExDrpMpegVideoCodec videoCodec;
        public ExDrpMediaTypeRef mediaType;
    }

    public struct tagPlayCutInfo
    {
        public uint inPoint;
        public uint outPoint;
        /// <summary>
        /// state is a bool here, while sceneInfo and SCENE_INFO_WRAPPER keep it as a uint. Moving a
        /// cut between them needs an explicit conversion.
        /// </summary>
        public bool state;
    }

    public class tagPlayVideoInfo
    {
        /// <summary>
        /// This is a class, so every holder of a reference sees changes to filePath, cutInfo and
        /// isDVRMS.
        /// </summary>
        public String filePath;
        public ArrayList cutInfo;
        public bool isDVRMS;
    }

    public struct SCENE_INFO_WRAPPER
    {
        public uint inPoint;
        public uint outPoint;
        public uint state;
    }

    public struct ONI_INPUT_WRAPPER
    {
        /// <summary>
        /// CMSExporterWrapper.SetVideoSource adds these to the engine's source list from an
        /// ArrayList. Each element is boxed, so changing the caller's variable afterwards does not
        /// change the boxed copy already in the list.
        /// </summary>
        public String fileName;
        public ulong duration;
        public ulong frameNum;
        public ExDrpMediaTypeRef mediaType;
        public ExDrpVideoFormatRef videoFormat;
        public DateTime createTime;
        public ArrayList sceneListPtr;
        public bool bIsEdited;
        public bool isDrpTimelineEx;
        public uint ulWidth;
        public uint ulHeight;
        public uint aspectRatio;
        public ExDrpMpegAudioStreamType audioCodec;
        public uint audioType;
        public uint audioChannel;
        public uint audioBitrates;
        public uint videoBitrates;
        public uint samplingRate;
        public ExDrpBitrateType bitrateType;
        public uint packetSize;
        public uint audioIDs;
        public uint videoIDs;
        public uint pcrIDs;
        public uint pmtIDs;
        public String drpEditInfo;
        public String mediaGuid;
        public String ThumbnailPath;
        public bool bCanUseTSUBAKI;
    }

    public struct recordSection
    {
        public String fileName;
        public String recordingDateTime;
    }

    public struct splitInfo
    {
        public long inTime;
        public long outTime;
    }

    public struct hddVideoContentInfo
    {
        /// <summary>
        /// Both lists are null until assigned, and videoFormat defaults to VideoSystem.Invalid.
        /// </summary>
        public ArrayList filePaths;
        public ArrayList splitInfos;
        public long duration;
        public String recordingDateTime;
        public VideoSystem videoFormat;
    }
}
