using Microsoft.Win32;

namespace Exporter.MainUIUitility
{
    /// <summary>
    /// AVCHD1080i AudioFormat
    /// </summary>
    enum AVCHD1080iAudioFormat
    {
        /// <summary>
        /// FIVEDOTONE is 1 and AUTO is 2; DVAVI and MPEG2 audio format use the same numbering.
        /// </summary>
        STANDER = 0,
        FIVEDOTONE,
        AUTO,
    }

    /// <summary>
    /// AVCHD 1080i VideoQuality
    /// </summary>
    enum AVCHD1080iVideoquality
    {
        HP16 = 0,
        HP14,
        HP9,
        HP7,
        HP5,
        MP15,
        MP12,
        MP9,
        MP7,
        MP5,
        AUTO,
        /// <summary>
        /// The 720 entries come after AUTO, so AUTO keeps the value 10 and these take 11 and 12;
        /// inserting a member earlier would renumber everything after it.
        /// </summary>
        HP9_720,
        HP6_720,
    }

    /// <summary>
    /// VZANALOG Aspect
    /// </summary>
    public enum AspectValue
    {
        /// <summary>
        /// Numbering starts at 1, so default(AspectValue) is 0 and matches no member; the rest
        /// follow as 1_1 = 2 up to 15_16 = 7.
        /// </summary>
        VZASPECT_UNKNOWN = 1,
        VZASPECT_1_1,
        VZASPECT_4_3,
        VZASPECT_16_9,
        VZASPECT_221_1,
        VZASPECT_9_8,
        VZASPECT_15_16,
    }

    /// <summary>
    /// DVAVI AudioFormat
    /// </summary>
    enum DVAVIAudioFormat
    {
        STANDER = 0,
        FIVEDOTONE,
        AUTO,
    }

    /// <summary>
    /// DVAVI VideoQuality
    /// </summary>
    enum DVAVIVideoquality
    {
        STANDER = 0,
    }

    /// <summary>
    /// all file output
    /// </summary>
    enum FieldOrder
    {
        /// <summary>
        /// Keep Source
        /// </summary>
        KeepSource,
        /// <summary>
        /// field order top
        /// </summary>
        Top,
        /// <summary>
        /// field order bottom
        /// </summary>
        Bottom,
    }

    /// <summary>
    /// HDV 1080i AudioFormat
    /// </summary>
    enum HDV1080iAudioFormat
    {
        STANDER = 0,
    }

    /// <summary>
    /// HDV 1080i VideoQuality
    /// </summary>
    enum HDV1080iVideoquality
    {
        STANDER = 0,
    }

    /// <summary>
    /// MICROMV AudioFormat
    /// </summary>
    enum MICROMVAudioFormat
    {
        STANDER = 0,
    }

    /// <summary>
    /// MICROMV VideoQuality
    /// </summary>
    enum MICROMVVideoquality
    {
        STANDER = 0,
    }

    /// <summary>
    /// MPEG1 AudioFormat
    /// </summary>
    enum MPEG1AudioFormat
    {
        STANDER = 0,
    }

    /// <summary>
    /// MPEG1 VideoQuality
    /// </summary>
    enum MPEG1Videoquality
    {
        STANDER = 0,
    }

    /// <summary>
    /// MPEG2 AudioCodec
    /// </summary>
    enum MPEG2AudioCodec
    {
        /// <summary>
        /// Here AUTO is 0 and is the default, unlike the audio format enums where AUTO is 2.
        /// </summary>
        AUTO = 0,
        MP2,
        AC3_2CH,
        AC3_5_1CH,
       

    }

    /// <summary>
    /// MPEG2 AudioFormat
    /// </summary>
    enum MPEG2AudioFormat
    {
        STANDER = 0,
        FIVEDOTONE,
        AUTO,
    }

    /// <summary>
    /// MPEG2 VideoQuality
    /// </summary>
    enum MPEG2Videoquality
    {
        /// <summary>
        /// The members are not in bitrate order, so the numeric value cannot be used to rank
        /// quality; AUTO is 5.
        /// </summary>
        NINEMBPS = 0,
        SIXMBPS,
        THREEEMBPS,
        EIGHTMBPS,
        FOUREMBPS,
        AUTO,
    }

    /// <summary>
    /// MPEG4 AudioFormat
    /// </summary>
    enum MPEG4AudioFormat
    {
        STANDER = 0,
    }

    /// <summary>
    /// MPEG4 VideoQuality
    /// </summary>
    enum MPEG4Videoquality
    {
        HIGHT = 0,
        LOW,
    }

    /// <summary>
    /// Mode of getting size
    /// </summary>
    public enum SpaceType
    {
        TotolSize = 0,
        UseSize,
        FreeSize,

    }

    /// <summary>
    /// SpecialFeatures Style
    /// </summary>
    public enum SpecialFeatures
    {
        /// <summary>
        /// Implicit values run from 0 to 7, and reordering the members changes them.
        /// </summary>
        DiscHeader,
        DiscItem,
        DiscButton,
        FileHeader,
        FileItem,
        FileButton,
        DeviceItem,
        DeviceButton,
    }

}
