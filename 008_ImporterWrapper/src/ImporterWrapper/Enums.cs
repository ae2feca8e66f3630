/*
 * Defines the integer-coded enumerations the importer shares: device kinds, disc update events,
 * error and status kinds, and a stop scope. Each member has an explicit value. When a value is
 * stored or passed as an int, the number identifies the case, not the name. Several ranges have
 * gaps, so not every int in a range maps to a named member.
 */
namespace ImporterWrapper
{
    /// <summary>
    /// No member has value 0, so default(deviceType) or an unset field of this type names no
    /// member.
    /// </summary>
    public enum deviceType : int
    {
        Dvd_Video = 1,
        DvdDashVr = 2,
        DvdPlusVr = 3,
        DvdAVCHD = 4,
        DvdBDAV = 5,
        DvdBDMV = 6,
        HdDisc = 7,
        HddCam = 8,
        /// <summary>
        /// Value 9 is skipped here; the only member holding 9 is Count below.
        /// </summary>
        HddNoSupport = 10,
        checkDcf = 11,
        checkIlink = 12,
        DEVTYPE_TV = 13,
        DEVTYPE_LD_PLAYER = 14,
        DEVTYPE_VHS_PLAYER = 15,
        DEVTYPE_CD_PLAYER = 16,
        DEVTYPE_DVD_PLAYER = 17,
        DEVTYPE_DTV_PLAYER = 18,
        DEVTYPE_BD_PLAYER = 19,
        /// <summary>
        /// Count holds 9, a value no device member uses, so casting 9 to deviceType gives Count.
        /// </summary>
        Count = 9
    }

    public enum discEventCode : int
    {
        DiscUpdateUnknown = 0,
        DiscUpdateGetListStart = 1,
        DiscUpdateGetListProgress = 2,
        DiscUpdateGetListError = 3,
        DiscUpdateGetListFinish = 4,
        DiscUpdateGetListComplete = 5,
        DiscUpdateCopyStart = 6,
        DiscUpdateCopyProgress = 7,
        DiscUpdateCopyError = 8,
        DiscUpdateCopyFinish = 9,
        DiscUpdateUIGetContent = 10,
        DiscUpdateUICopyStart = 11,
        DiscUpdateUICopyProgress = 12,
        DiscUpdateUICopyComplete = 13,
        DiscUpdate_UICopyCancel = 14,
        DiscUpdateImportNext = 15,
        DiscUpdatePlayNext = 16,
        DiscUpdateCreateThumb = 17,
        DiscUpdateDiskFull = 18,
        DiscUpdate_TooLongName = 19,
        DiscUpdate_ChangeDestName = 20,
        DiscUpdate_NotExistDestinationPath = 21,
        DISC_EVENT_ON_GROUP_PROCESS = 22,
        /// <summary>
        /// Values jump from 22 to 50 here and from 52 to 79 below; ints in those gaps name no
        /// event.
        /// </summary>
        DiscUpdatePowerCurrent = 50,
        DiscUpdatePowerProgram = 51,
        DiscUpdatePowerResume = 52,
        DiscUpdateCannotDelFile = 79,
        DiscUpdateNASReadOnly = 80,
        DiscUpdateDestinationLost = 81,
    }

    /// <summary>
    /// Progress and success codes such as OK, Percentage and COMPLETED share this enum with errors;
    /// the zero and default value is InsufficiencyDiskFreeSpace, not OK.
    /// </summary>
    public enum ERRORTYPE : int
    {
        InsufficiencyDiskFreeSpace = 0,
        NotExistDestinationPath = 1,
        Unknown = 2,
        FileAlreadyExist = 3,
        SourceFileIsNotExist = 4,
        DirNotExist = 5,
        copyCancel = 6,
        driveLost = 7,
        driveAdd = 8,
        OK = 9,
        Percentage = 10,
        ExtractThumbnail = 11,
        OneFileCopied = 12,
        TooLongName = 13,
        FolderReadOnly = 14,
        DestinationLost = 15,
        COMPLETED = 16,
        ERROR_READ_HDD = 17,
        ERROR_WRITE_HDD = 18,
        ERROR_WRITE_VALIDATE_EXCEPTION = 19,
        EXCEPT_STOP_ERR = 20,
        MOC_FILE_CHANGE_ERR = 21,
        RTIMPORT_FAILED = 22
    }

    /// <summary>
    /// Zero, and so the default value, is stopCurrent.
    /// </summary>
    public enum stopProgram : int
    {
        stopCurrent = 0,
        stopProgram = 1
    }
}
