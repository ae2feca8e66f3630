/*
 * Declares the shared types of the wrapper layer. These are the callback interface for status and
 * drive notifications, enums for AVC levels and profiles, DVD and writing types, disc languages,
 * and authoring results and phases. Small structs hold cut points, drives and authoring progress.
 * CallbackFunc is the delegate CPreviewHwndHost calls for player notifications.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace ExporterWrapper
{
	/// <summary>
	/// Implementers receive status arguments and lists of drive information.
	/// </summary>
	public interface CExporterCallback
	{
		void OnNotifyStatus(msNotifyArg arg);
		void OnNotifyDriveStatus(ArrayList driverInfoList);
	}

	/// <summary>
	/// Level 1 is 0 and values rise with the level up to 15 for 5.1, with 1b placed at 1, between
	/// levels 1 and 1.1; -1 means unknown.
	/// </summary>
	public enum ExDrpAvcLevel
	{
		ExDrpAvcLevelUnknown = -1,
		ExDrpAvcLevelLV51 = 15,
		ExDrpAvcLevelLV5 = 14,
		ExDrpAvcLevelLV42 = 13,
		ExDrpAvcLevelLV41 = 12,
		ExDrpAvcLevelLV4 = 11,
		ExDrpAvcLevelLV32 = 10,
		ExDrpAvcLevelLV31 = 9,
		ExDrpAvcLevelLV3 = 8,
		ExDrpAvcLevelLV22 = 7,
		ExDrpAvcLevelLV21 = 6,
		ExDrpAvcLevelLV2 = 5,
		ExDrpAvcLevelLV13 = 4,
		ExDrpAvcLevelLV12 = 3,
		ExDrpAvcLevelLV11 = 2,
		ExDrpAvcLevelLV1B = 1,
		ExDrpAvcLevelLV1 = 0
	}

	/// <summary>
	/// Values rise from Baseline at 0 to High444 at 6; -1 means unknown.
	/// </summary>
	public enum ExDrpAvcProfile
	{
		ExDrpAvcProfileUnknown = -1,
		ExDrpAvcProfileHigh444 = 6,
		ExDrpAvcProfileHigh422 = 5,
		ExDrpAvcProfileHigh10 = 4,
		ExDrpAvcProfileHigh = 3,
		ExDrpAvcProfileExtended = 2,
		ExDrpAvcProfileMain = 1,
		ExDrpAvcProfileBaseline = 0
	}

  /// <summary>
  /// Each known value is a single bit from 1 to 32, and Unknown is 32768.
  /// </summary>
  public enum DvdType
  {
    DvdTypeUnknown = 32768,
    DvdTypeAuthoringServerBdj = 32,
    DvdtTypeGenericVideoDvd = 8,
    DvdTypeTVDirectRecording = 4,
    DvdTypeMusicDvd = 2,
    DvdTypeTvDvd = 1
  }

  /// <summary>
  /// Values run from JPN at 0 to SWE at 11, with op_DiscLangType at 12.
  /// </summary>
  public enum DiscLangType
	{
		op_DiscLangType = 12,
		DiscLangTypeSWE = 11,
		DiscLangTypeNLD = 10,
		DiscLangTypeRUS = 9,
		DiscLangTypeESP = 8,
		DiscLangTypeKOR = 7,
		DiscLangTypeCHT = 6,
		DiscLangTypeCHS = 5,
		DiscLangTypeITA = 4,
		DiscLangTypeDEU = 3,
		DiscLangTypeFRA = 2,
		DiscLangTypeENG = 1,
		DiscLangTypeJPN = 0
	}

  /// <summary>
  /// Sequential layout keeps the fields in declared order; thumbnail is a managed array reference.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct CutInfoRef
	{
		public uint				inPoint;
		public uint				inTime;
		public uint				outPoint;
		public uint				outTime;
		public uint				state;
		public Array thumbnail;
	}

  /// <summary>
  /// Takes a message id and two parameters and returns a result; CPreviewHwndHost passes wParam and
  /// lParam as the two parameters.
  /// </summary>
  public delegate ulong CallbackFunc(uint msgid, ulong param1, ulong param2);

  /// <summary>
  /// Implicit values, from 0 for Unknown to 6 for Data.
  /// </summary>
  public enum DvdWritingMode
	{
		WritingModeUnknown,
		WritingModeDvdVideo,
		WritingModeDvdDashVr,
		WritingModeDvdPlusVr,
		WritingModeBdBdav,
		WritingModeAvchd,
		WritingModeData
	}

  [StructLayout(LayoutKind.Sequential)]
  public struct DriverInfoWrapper
  {
	  public sbyte driver;
	  public MediaType mediaType;
      public String dispName;
  }

  /// <summary>
  /// 0 is success. Errors are grouped by their second hex digit, e.g. 0x2xx for drive and media,
  /// 0x3xx for XML, 0x4xx for VR writing, and 0x6xx for unknown or not implemented.
  /// </summary>
  public enum AuthoringServerResult :int
  {
	ResultSucess						= 0x00000000,
	ResultErrorNotInitialized		= 0x00000100,
	ResultErrorSequence				= 0x00000101,
	ResultErrorInvalidArg				= 0x00000102,
	ResultErrorModuleNotInstalled		= 0x00000105,
	ResultErrorModuleVersion			= 0x00000106,
	ResultErrorAlreadyUsingAuthoringServer	= 0x00000107,
	ResultErrorAlreadyCreatingDvd		= 0x00000108,
	ResultErrorInitializeTimeout		= 0x00000109,
	ResultErrorTimeout					= 0x0000010A,
	ResultErrorCommunication			= 0x0000010B,
	ResultErrorCreateProcess			= 0x0000010C,
	ResultErrorDriveNotFound		= 0x0000010D,
	ResultErrorSystemDiskFull			= 0x00000110,
	RusultErrorJavaMoudleNotInstalled	= 0x00000120,
	ResultErrorNoDvdDrive				= 0x00000200,
	ResultErrorNoMedia					= 0x00000201,
	ResultErrorMediaTypeDvdRWDataExist			= 0x00000202,
	ResultErrorMediaNotWritable		= 0x00000203,
	ResultErrorMediaUnknown				= 0x00000209,
	ResultErrorCannotAddData			= 0x0000020A,
	ResultErrorCannotcontinueAuthoring	= 0x0000020B,
	ResultErrorMediaTypeNotDvd			= 0x0000020D,
	ResultErrorDriveStateUnknown		= 0x0000020E,
	ResultErrorInEjecting				= 0x00000210,
	ResultErrorInFormating				= 0x00000211,
	ResultErrorInWriting			= 0x00000212,
	ResultErrorWritingButCouldRetry		= 0x00000220,
	ResultErrorFailedConverting			= 0x00000221,
	ResultErrorFailedCreatingMenu		= 0x00000222,
	ResultErrorFailedFormatMedia		= 0x00000223,
	ResultErrorFailedReadingXml		= 0x00000300,
	ResultErrorInvalidXml			= 0x00000301,
	ResultErrorInVrWriting				= 0x00000400,
	ResultErrorVrMediaFull				= 0x00000401,
	ResultErrorUnknown					= 0x00000600,
	ResultErrorNotImpl					= 0x00000601,
	// Results the callers test for that have no held name above.
	ResultDriveNotChange				= 0x00000700,
	ResultErrorOverUpperLimit			= 0x00000701,
	ResultErrorCapacityOverUpperLimit	= 0x00000702,
	ResultErrorMidUOperate				= 0x00000703,
	ResultErrorBdNeedAacs				= 0x00000704,
	ResultErrorUdf						= 0x00000705,
	ResultErrorBadInputLocation			= 0x00000706
  }

  /// <summary>
  /// The phases are listed in the order they run, numbered 0 to 4.
  /// </summary>
  public enum AuthoringPhase :int
  {
	InitializingDiscPhase,		//0
	ConvertingDataPhase,			//1
	CreatingMenuPhase,			//2
	CreatingDiscImagePhase,		//3
	WritingDiscPhase				//4
  }

  public struct AuthoringProgressInfo
  {
	public uint remainingTimeSec;
	public double remainingProgress;
	public AuthoringPhase curAuthoringPhase;
	public double currentRemainingProgress;
  }

  public struct AuthoringDriveInfo
  {
	  public String strName;
	  public uint dwDriveLetter;
  }

  /// <summary>
  /// Cbr is 0 and TwoPassVbr is 2; no member has the value 1.
  /// </summary>
  public enum BitrateConversionFlag
  {
	Cbr,
	TwoPassVbr = 2
  }

}
