/*
 * Declares the named values the wrapper's structs, callbacks and methods exchange with the engine:
 * media and disc kinds, conversion and export kinds, error and status codes, and the numbers kept
 * in the registry for disc, file and device types. Most members take implicit values counted up
 * from the one before, so inserting or reordering a member renumbers every member after it. The
 * enums that spell out each number keep their values whatever their order.
 */
using System;

namespace ExporterWrapper
{
    // Enums of the engine interface. Where the callers spelt one value several ways, the names
    // below are the ones kept (see /work/notes/contracts.md for the spellings folded into each).

    public enum MediaType
    {
        /// <summary>
        /// MT_UNKNOWN is 0 and each later member is one more, so MT_DVDR is 6, MT_BDRE is 15 and
        /// kMediaType_4 is 16.
        /// </summary>
        MT_UNKNOWN = 0,
        MT_NONE,
        MT_CDROM,
        MT_CDR,
        MT_CDRW,
        MT_DVDROM,
        MT_DVDR,
        MT_DVDRW,
        MT_DVDRDL,
        MT_DVDRWDL,
        MT_DVDRAM,
        MT_DVDPLUSR,
        MT_DVDPLUSRW,
        MT_BDROM,
        MT_BDR,
        MT_BDRE,
        kMediaType_4
    }

    public enum MediaStatus
    {
        /// <summary>
        /// A default MediaStatus reads as MS_UNKNOWN. MS_ERROR is 7, and kMediaRW_Overwrite_Format,
        /// the last member, is 14.
        /// </summary>
        MS_UNKNOWN = 0,
        MS_NOMEDIA,
        MS_BLANK,
        MS_APPENDABLE,
        MS_INCOMPLETE,
        MS_COMPLETE,
        MS_UNFORMATTED,
        MS_ERROR,
        MEDIASTATUS_REWRITABLE,
        SEQUENTIAL_MEDIA,
        BD_Unformatted_SRMPlus_Rewritable,
        BD_Unformatted_SRMPlus_WriteOnce,
        kMediaDiskPlusR,
        kMediaDiskPlusRW,
        kMediaRW_Overwrite_Format
    }

    public enum VideoSystem
    {
        /// <summary>
        /// Invalid is 0, so a hddVideoContentInfo whose videoFormat was never set reads as Invalid
        /// rather than NTSC.
        /// </summary>
        Invalid = 0,
        NTSC,
        PAL
    }

    public enum fileConvertType
    {
        /// <summary>
        /// The values run from 0 here to 21 for fileConvertDataCap, the last member.
        /// </summary>
        FCT_TS_EXPORT_DVD = 0,
        FCT_TS_EXPORT_DVDRW,
        FCT_TS_EXPORT_DVDMINUS,
        FCT_TS_EXPORT_BDAV,
        FCT_PS_EXPORT_BDAV,
        FCT_TS_EXPORT_BDMV,
        FCT_TS_EXPORT_AVCHD,
        FCT_MGT_COPY_XML_CONVERT,
        FCT_MGT_COPY_XML_UPDATE,
        FCT_MGT_VIDEO_MK,
        DVD_VIDEO_ANALOG,
        DVD_VIDEO_ONTHEFLY,
        DVD_VIDEO_REENCODE,
        FILECONVERT_TYPE_DISCVIDEO,
        FILE_CONVERT_SET_MENU_PARAMETER,
        MainToWide,
        SLWToMain,
        WideToMain,
        TransCode_CompatibleOrDolby,
        dvConvert_Analog,
        dvConvert_DV,
        fileConvertDataCap
    }

    public enum discExportType
    {
        DVD = 0,
        DVD_RW,
        BDAV,
        BDMV,
        BDJ_ON_THE_FLY,
        AVCHD,
        COPY_XML_CONVERT,
        COPY_XML_UPDATE,
        VIDEO_MK,
        BDVideoFolder,
        DVD_VIDEO_ANALOG,
        DVD_VIDEO_ONTHEFLY,
        DVD_VIDEO_WIDE,
        ON_THE_FLY,
        PS_WAIT_ON_THE_FLY,
        Server,
        USING_BD_ENCODER,
        burnBDAVonRETag,
        dtVideoCDR
    }

    public enum discEstimateType
    {
        /// <summary>
        /// The names DVD, DVD_RW, BDAV and BDMV are shared with discExportType, but the numbers
        /// differ because DVD_MINUS_R is inserted here. discExportType.BDAV is 2, while here BDAV
        /// is 3 and 2 is DVD_MINUS_R. Converting between the two enums must therefore go by name,
        /// not by casting the number.
        /// </summary>
        DVD = 0,
        DVD_RW,
        DVD_MINUS_R,
        BDAV,
        BDMV,
        BDJ_ON_THE_FLY,
        AVCHD
    }

    public enum discOnTheFlyType
    {
        DISC_ON_THE_FLY_NONE = 0,
        OnTheFly,
        DISC_ON_THE_FLY_DIRECT_COPY,
        OnTheFlyExtension
    }

    /// <summary>
    /// Bit flags: the themes installed for each disc format.
    /// </summary>
    public enum discThemeType
    {
        /// <summary>
        /// The values are single bits, so several can be OR'd together. Video plus BDJ is 5, which
        /// has no member of its own, and a bit is tested with (value &amp; kType_BDJ) != 0.
        /// </summary>
        kType_None = 0,
        kType_Video = 1,
        kType_BDHDMV = 2,
        kType_BDJ = 4
    }

    public enum fileConvertErrorCode
    {
        /// <summary>
        /// Here 0 is FCEC_GENERAL_ERROR, not a success value, so an unset fileConvertErrorCode
        /// reads as a general error. In discExporterErrorCode, fileExporterInitErrorCode and
        /// materialAddFileError, 0 is the success value instead.
        /// </summary>
        FCEC_GENERAL_ERROR = 0,
        FCEC_NOT_FIND_SOURCE_FILES,
        FCEC_INCLUDE_COPYPROTECTED_FILES,
        FCEC_INCLUDE_UNSPORTED_VIDEO_FILES,
        AVCHD_CREATE_TEMP_FAILED,
        AVCHD_DEVICE_NOT_FOUND,
        AVCHD_DEVICE_SPACE_NOT_ENOUGH
    }

    public enum discExporterErrorCode
    {
        DER_NO_ERR = 0,
        DER_PLAYLIST_LIMIT_EXCEED,
        UNKNOWN
    }

    public enum fileExporterInitErrorCode
    {
        FileExporterInitOK = 0,
        FileExporterInitInvalidAudio,
        FileExporterInitDolbyDownmix
    }

    public enum fileExporterStatusCode
    {
        START = 0,
        COMPLETE,
        ERROR,
        STATUS_PAUSE,
        POWER_MGR_STOP,
        POWER_MGR_STOP_ALL,
        STATUS_AFTER_USE_TSUBAKI
    }

    public enum materialAddFileError
    {
        /// <summary>
        /// CMaterialAccessorWrapper's GetVideoInfo and GetImageInfo return these values.
        /// MA_ERROR_NONE is 0, MA_ERROR_NOT_MYFILE is 7 and MA_ERROR_UNEXPECTED is 8.
        /// </summary>
        MA_ERROR_NONE = 0,
        MA_ERROR_FILE_NOT_FOUND,
        MA_ERROR_FILE_ACCESS_DENIED,
        MA_ERROR_FILE_NOT_SUPPORTED,
        MA_ERROR_IMAGE_NOT_SUPPORTED,
        MA_ERROR_SHORT_DURATION,
        MA_ERROR_NG_DISKISFULL,
        MA_ERROR_NOT_MYFILE,
        MA_ERROR_UNEXPECTED
    }

    public enum ExDrpMediaTypeRef
    {
        DrpMediaTypeDV25 = 0,
        DrpMediaTypeDV50,
        DrpMediaTypeHDV,
        DrpMediaTypeMmv,
        DrpMediaTypeMpeg2SD,
        DrpMediaTypeMpeg2HD720,
        DrpMediaTypeMpeg2HD1080,
        DrpMediaTypeMpeg2HD1080i24,
        DrpMediaTypeAVCHD,
        DrpMediaTypeAVI148,
        DrpMediaTypeWmv,
        DrpMediaTypeEx,
        DrpMediaTypeDvrms = 30,   // the media type the main window compares as PLAY_RATE_NTSC (30): the clips that take intermediate files
        /// <summary>
        /// Counting resumes after the explicit 30, so this member is 31 and mediaNetworkXAVC is 44.
        /// The numbers 12 to 29 have no member.
        /// </summary>
        EDMTHD1080i50DOT,
        EDMTHD1080i5994,
        EDMTSTREAM,
        EX_DRP_MEDIATYPE_HD,
        EXDRP_MXF_HD_1080I,
        high,
        mediaAVI,
        mediaDV24,
        mediaDVCAM,
        mediaHD,
        mediaHDCAM,
        mediaMPEG,
        mediaMotionJpeg,
        mediaNetworkXAVC
    }

    public enum ExDrpVideoFormatRef
    {
        EDVFNTSC = 0,
        EDVFPAL,
        EX_DRP_VIDEO_FORMAT_DV,
        VideoFormat_1080_24p,
        VideoFormat_720_60p,
        VideoFormat_None_Transcode
    }

    public enum ExDrpBitrateType
    {
        /// <summary>
        /// The only member is 0, so a struct field of this type that was never set already reads as
        /// VZBRTYPE_VBR. The same holds for ts below.
        /// </summary>
        VZBRTYPE_VBR
    }

    public enum ExDrpMpegSystemType
    {
        ts
    }

    /// <summary>
    /// These three enums have no members. Their default 0 has no name, and a field of these types
    /// holds whatever number is cast into it and prints as that number.
    /// </summary>
    public enum ExDrpMpegAudioStreamType
    {
    }

    public enum ExDrpMpegSubType
    {
    }

    public enum ExDrpMpegVideoCodec
    {
    }

    public enum OutputType
    {
        /// <summary>
        /// The numbers are written out, so reordering these members does not change their values.
        /// </summary>
        eDisc = 0,
        eFile = 1,
        eDevice = 2
    }

    /// <summary>
    /// The numbers stored under the DiscType registry value.
    /// </summary>
    public enum TDiscType
    {
        /// <summary>
        /// These numbers are what the registry holds, so a new member needs an unused number rather
        /// than shifting these ones.
        /// </summary>
        eDVD_Video = 0,
        eDVD_VR = 1,
        eBD_J = 2,
        eBDMV = 3,
        eBDAV = 4,
        eClickToDVD = 5
    }

    /// <summary>
    /// The numbers stored under the file type registry value.
    /// </summary>
    public enum TFileType
    {
        eDV_AVI = 0,
        eMPEG_1SystemStream_VCD_SVCD = 1,
        eMPEG_2TransportStream = 2,
        eMICROMV = 3,
        eHDV = 4,
        eAVCHD = 5,
        eMPEG_4 = 6,
        eMPEG_4_DV_SP = 7
    }

    public enum TDeviceType
    {
        ePSP = 0,
        eMemoryStick = 1,
        eMylo = 2
    }

    public enum sectionFlag
    {
        /// <summary>
        /// A uint field holding one of these values needs a cast, e.g.
        /// (uint)SCENE_STATE_WRAPPER.SCENE_MARKED is 1.
        /// </summary>
        SECTION_BEGIN = 0,
        SECTION_END = 1
    }

    public enum SCENE_STATE_WRAPPER
    {
        SCENE_NORMAL = 0,
        SCENE_MARKED = 1
    }
}
