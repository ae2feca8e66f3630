using System;

namespace OnimushaUICommon
{
	/// <summary>
	/// Source of an import. The names double as the hand-off text (ToString) between the programs.
	/// </summary>
	public enum ImportType
	{
		Analog,
		iLink,
		Disc,
		HDD,
		DLNA,
		HDVFile,
		DCF,
		LVR_SINGLE,
		LVR_MULTI,
		DISC_DVD,
		DISC_BD,
		DISC_MEMORY
	}

	/// <summary>
	/// Disc format an AutoMode job writes.
	/// </summary>
	public enum ExportType
	{
		DVD_VIDEO,
		DVD_VR,
		DVDAVCHD,
		BDAV,
		BDMV,
		BDMV_JPEG,
		BDJ,
		BD_CREATE_FROM_HD,
		BD_RE_CREATE_FROM_HD
	}

	/// <summary>
	/// Output format chosen in the disc-to-disc format list; the values are the list's item
	/// positions (0 and 3 are the DVD and BD headers).
	/// </summary>
	public enum BurnFormat
	{
		DVD_Video = 1,
		DVD_VR = 2,
		BD_J = 4,
		HDMV = 5,
		BDAV = 6,
		AVCHD,
		AVCHD_BIS,
		DATA,
		BD_DATA,
		BluRay_ROM,
		BluRaySingleLayer,
		BluRayDoubleLayer,
		DVDVideo_PLUS_R,
		BKTSUBASA
	}

	/// <summary>
	/// The page the AutoMode window shows.
	/// </summary>
	public enum AutoModeCurrentPage
	{
		DiskIdentifyWindow,
		ILinkIdentifyWindow,
		DeviceCheckWarningWindown,
		TapeScanWindow,
		FileConvert,
		PRO_BAR,
		PLS_WAIT,
		DiskBurning,
		AutoModeFinish,
		CAPTURING,
		READY_TO_CAPTURE,
		DISK_INS_CONFIRM,
		DISK_ERR,
		SINGLE_DISK_ERR,
		TIMECODE_ERR,
		TOP_SCR,
		SINGLE_SEL_ADD_OR_FORMAT,
		SEL_ADD_OR_FORMAT,
		DV_MODE_COV_OFF,
		SINGLE_DISK_SPACE_ERR,
		ERROR10,
		SingleDriveWaitDisk,
		DiskDriveNone,
		CANCEL,
		SELECTED_DISK_NOT_RECORDABLE_PAGE_STATUS,
		AUTO_USER_POWER_OFF,
		MAIN_MENU
	}

	/// <summary>
	/// Video system; the values are the registry's VideoType codes.
	/// </summary>
	public enum VideoType
	{
		VideoType_NTSC = 0,
		VideoType_PAL = 1
	}
}
