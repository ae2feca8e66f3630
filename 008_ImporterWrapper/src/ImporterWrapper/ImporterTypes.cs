/*
 * Shared enums and value structs passed between the importer wrappers and their callers: the
 * progress page reads error codes, disc types and video systems from them, and fills InitInfo
 * before a DCF copy starts.
 */
using System;
using System.Collections;

namespace ImporterWrapper
{
	// Types the importer classes and their callers share (value structs and enums of the C++/CLI assembly).

	public enum powerStatus : int
	{
		ePOWER_INIT = 0,
		POWER_KEEP = 1,
		POWER_CONTINUE = 2,
		POWER_SUSPEND_QUERY = 3,
		SUSPEND = 4,
		POWER_CURRENT = 5,
		ePOWER_DISABLE = 6,
		kSetStandby = 7,
		kSetActive = 8,
		POWERSTATUS_SHUTOFF = 9,
		POWERSTATUS_AUTOPOWEROFF = 10,
		POWERSTATUS_RESETTIMER = 11
	}

	public enum videoSystem : int
	{
		/// <summary>
		/// GetNeedHDDSize treats VideoSystem_Invalid like a match with the burn system, so an
		/// unknown source video system never marks the job as needing conversion.
		/// </summary>
		VideoSystem_NTSC = 0,
		VideoSystem_PAL = 1,
		VideoSystem_Invalid = 2
	}

	public enum dvdDiscType : int
	{
		// Not 0: a 009 wizard opened for a tape or analog job holds no disc-copy info, and its
		// empty disc type must not read as the unknown camera (LoadCapturingParameter).
		Unknown = -1,
		/// <summary>
		/// Because Unknown is -1, NoDisc takes 0 and each later member is one more than the one
		/// before, so inserting or reordering members shifts every value after it.
		/// </summary>
		NoDisc,
		Unformatted,
		Recordable,
		DVDVideo,
		DVDVRMode1,
		DVDVRMode2,
		HDMV,
		AVCHD,
		BDAV,
		BDJava,
		HardDisk,
		RemovableDisk,
		DVD_TYPE_MICARD,
		DVD_TYPE_MICARD_EX,
		DVD_BDMV,
		DVD_BDRE1,
		DVD_BDRE_DS,
		DVD_BDROM,
		DVD_WHOLECD,
		DVDRAM,
		DiscTypeMRW,
		DVDRAMAvcreC,
		DVDRWVr,
		DVDRVr,
		DVDRVideo,
		BDR,
		BDRE,
		BDWhite,
		dvdM_DiscType_DVDR,
		dvdM_DiscType_DVDRW,
		dvdM_DiscType_DVDR_DL,
		dvdM_DiscType_DVDPR,
		dvdM_DiscType_BD_R_DL,
		dvdM_DiscType_BD_RE_DL
	}

	public enum ErrorCode : int
	{
		SUCCESS = 0,
		/// <summary>
		/// The later codes number on from 1 in order; InitializeDevice branches on NO_DEVICE,
		/// INUSE, CAPTURE_CANCELED and DATATRANSFER_TIMEOUT by name.
		/// </summary>
		ERROR_CWNDDEVICEIMPORT_NO_DEVICE,
		ERROR_CWNDDEVICEIMPORT_INUSE,
		ERROR_CWNDDEVICEIMPORT_CAPTURE_CANCELED,
		ERROR_CWNDDEVICEIMPORT_DATATRANSFER_TIMEOUT,
		ID_A_BUSY_PREPARE_CAPTURING,
		ID_A_CANNOT_CAPTURE_NOW,
		ID_A_TUNER_ALREADY_LAUNCHING,
		RESERVED_TIME_IS_OVER,
		RESERVE_TIME_IS_NOT_ENOUGH,
		TUNER_BE_USED_BY_HIGHER_PRIORITY,
		ERROR_ANALOG_MCE_LAUNCHING
	}

	public enum UPDATEINFOTYPE : int
	{
		FILE_PROGRESSINFO = 0,
		PERCENTAGE = 1,
		MEDIA_INSERT_INFO = 2
	}

	public enum deviceEvent : int
	{
		/// <summary>
		/// OnDeviceChange sends deviceAdded with the volume label and drive, and deviceRemoved with
		/// a single space as the label.
		/// </summary>
		deviceAdded = 0,
		deviceRemoved = 1
	}

	public enum camcorderMode : int
	{
		kUnknown = 0,
		kCamera = 1,
		kVtr = 2
	}

	public enum videoDeviceState : int
	{
		kStop = 0,
		kCamera = 1,
		kRecording = 2,
		kRecordPause = 3
	}

	public enum videoDeviceHdvMode : int
	{
		kNotHdv = 0,
		kHdv1080i = 1,
		kHdv720p = 2,
		kHdv1080p60 = 3,
		kHdv2160p30 = 4
	}

	/// <summary>
	/// Values GetVideoDeviceCapabilities returns (the callers also compare with the plain numbers 50, 66, 21, 29).
	/// </summary>
	public enum SonyCapabilities : uint
	{
		OT_AVCHD = 50,
		SR_HDD = 66
	}

	public enum VIDEO_CODEC : int
	{
		MPEG2_SD = 0
	}

	public enum CameraType : int
	{
		DV = 0
	}

	public struct recordSection
	{
		public string fileName;
		public string recordingDateTime;
	}

	public struct splitInfo
	{
		/// <summary>
		/// GetHddCamContentList copies both times unchanged into the exporter's split record.
		/// </summary>
		public long inTime;
		public long outTime;
	}

	public struct hddStillInfo
	{
		public string source;
		public string caption_title;
		public String photo_date_time;
	}

	public struct videoInput
	{
		public string Name;
		public int iIndex;
	}

	/// <summary>
	/// For HDVFile input, InitializeDevice fills every field before SetInitInfo, passing the import
	/// list itself as fileList.
	/// </summary>
	public struct InitInfo
	{
		public string sourceDrive;
		public string destDir;
		public ArrayList fileList;
		public bool importpicture;
		public bool notduplicates;
		public bool leaveContentsWhenCancel;
		public bool removeImportedContents;
	}
}
