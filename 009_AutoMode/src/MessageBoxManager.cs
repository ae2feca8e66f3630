/*
 * Supplies the localized texts the program shows in message boxes and dialog titles, each held in
 * a public static string field. The first access to any member runs all field initializers once,
 * in the order written. The StringLoader is fetched from the application resources first, then
 * every field calls its GetString with a fixed key. Callers read the fields directly, so the texts
 * are fixed from that first access onward and are not looked up again. Changing a text means
 * changing the resource entry, and adding one means adding a field whose initializer names the
 * key.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Resources;

namespace AutoMode
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to this assembly; all its
    /// members are static, so callers use it without creating an instance.
    /// </summary>
    class MessageBoxManager
    {
        /// <summary>
        /// Must stay the first static field, because C# runs static initializers top to bottom and
        /// every field below calls GetString on this one; placed lower, those calls would hit a
        /// null reference. It needs Application.Current to exist and its resources to hold an
        /// ObjectDataProvider under "StringLoaderKey" whose Data is a StringLoader. If the resource
        /// is another type, the as cast yields null and .Data throws; a wrong Data type fails the
        /// cast. Either way the failure surfaces as a TypeInitializationException, and every later
        /// access to the class throws it again for the rest of the process.
        /// </summary>
        private static StringLoader stringLoader = (StringLoader)(System.Windows.Application.Current.Resources["StringLoaderKey"] as System.Windows.Data.ObjectDataProvider).Data;

        /// <summary>
        /// The key here differs from the field name, so searching the resources for the field name
        /// will not find the entry; the same holds for the key of MES_OMK_TITLE and for the two
        /// hyphenated keys further down.
        /// </summary>
        public static String MES_TITLE = stringLoader.GetString("GENERAL_APP_NAME_CONVERTER");
        /// <summary>
        /// This key contains hyphens, which a C# identifier cannot, so the field name cannot mirror
        /// it.
        /// </summary>
        public static String MES_OMK_TITLE = stringLoader.GetString("IMP-ENT-00_STR_1-1");
        // メッセージボックスダイアログで表示される内容をリソースから各変数に代入
        public static String IMP_MES_IMPORT_FINISH = stringLoader.GetString("IMP_MES_IMPORT_FINISH");
        /// <summary>
        /// Each field from here on is read once and stored; the fields are not readonly, so any
        /// code in the assembly can overwrite a text, and every later reader then sees the new
        /// value.
        /// </summary>
        public static String IMP_MES_CAPTURE_FINISH = stringLoader.GetString("IMP_MES_CAPTURE_FINISH");
        public static String IMP_MES_IMPORT_CANCEL = stringLoader.GetString("IMP_MES_IMPORT_CANCEL");
        public static String IMP_MES_CERTIFY_TO_DELETE_FROM_MEDIA = stringLoader.GetString("IMP_MES_CERTIFY_TO_DELETE_FROM_MEDIA");
        public static String IMP_MES_CERTIFY_TO_MOVE_ANOTHER_CONTENA = stringLoader.GetString("IMP_MES_CERTIFY_TO_MOVE_ANOTHER_CONTENA");
        public static String IMP_MES_FULLDISK_IMPORTING = stringLoader.GetString("IMP_MES_FULLDISK_IMPORTING");
        public static String IMP_MES_FULLDISK = stringLoader.GetString("IMP_MES_FULLDISK");
        public static String IMP_MES_CANNOT_WRITE = stringLoader.GetString("IMP_MES_CANNOT_WRITE");
        public static String IMP_MES_CANNOT_CREATE_DESTINATION_FOLDER = stringLoader.GetString("IMP_MES_CANNOT_CREATE_DESTINATION_FOLDER");
        public static String IMP_MES_CANNOT_USE_CHARACTER = stringLoader.GetString("IMP_MES_CANNOT_USE_CHARACTER");
        public static String IMP_MES_INPUT_FOLDER_NAME = stringLoader.GetString("IMP_MES_INPUT_FOLDER_NAME");
        public static String IMP_MES_NOT_EXIST_FOLDER = stringLoader.GetString("IMP_MES_NOT_EXIST_FOLDER");
        /// <summary>
        /// Reading a field after the first access performs no lookup, since the value was stored by
        /// the type initializer; a resource edited while the program runs does not show up here
        /// until the next start.
        /// </summary>
        public static String IMP_MES_CANNOT_CREATE_FOLDER = stringLoader.GetString("IMP_MES_CANNOT_CREATE_FOLDER");
        public static String IMP_MES_CANNOT_IMPORT = stringLoader.GetString("IMP_MES_CANNOT_IMPORT");
        public static String IMP_MES_IMPORTING_ERROR = stringLoader.GetString("IMP_MES_IMPORTING_ERROR");
        public static String IMP_MES_UNKNOWN_ERROR = stringLoader.GetString("IMP_MES_UNKNOWN_ERROR");
        public static String IMP_MES_TOO_LONG_FILE_NAME = stringLoader.GetString("IMP_MES_TOO_LONG_FILE_NAME");
        public static String IMP_MES_NOT_VAIO = stringLoader.GetString("IMP_MES_NOT_VAIO");
        public static String IMP_MES_CANNOT_LAUNCH = stringLoader.GetString("IMP_MES_CANNOT_LAUNCH");
        public static String IMP_MES_CANNOT_LAUNCH_ANOTHER_USER = stringLoader.GetString("IMP_MES_CANNOT_LAUNCH_ANOTHER_USER");
        public static String IMP_MES_CANNOT_QUIT_DURING_CAPTURING = stringLoader.GetString("IMP_MES_CANNOT_QUIT_DURING_CAPTURING");
        public static String IMP_MES_CANNOT_DELETE_ORIGINAL_CONTENTS = stringLoader.GetString("IMP_MES_CANNOT_DELETE_ORIGINAL_CONTENTS");
        public static String IMP_MES_NO_CONTENTS_TO_IMPORT = stringLoader.GetString("IMP_MES_NO_CONTENTS_TO_IMPORT");
        public static String IMP_MES_MEMORY_CARD_REMOVED = stringLoader.GetString("IMP_MES_MEMORY_CARD_REMOVED");
        public static String IMP_MES_DISC_REMOVED = stringLoader.GetString("IMP_MES_DISC_REMOVED");
        public static String IMP_MES_HDD_CAMERA_REMOVED = stringLoader.GetString("IMP_MES_HDD_CAMERA_REMOVED");
        public static String IMP_MES_CANNOT_IMPORT_BY_ILINK_CAMERA_STATE = stringLoader.GetString("IMP_MES_CANNOT_IMPORT_BY_ILINK_CAMERA_STATE");
        /// <summary>
        /// GetString receives the literal exactly as written, so the key must match the resource
        /// entry character for character; renaming the field alone is harmless, but editing the
        /// literal is not.
        /// </summary>
        public static String IMP_MES_ILINK_INVALID_IMPOTING_TIME = stringLoader.GetString("IMP_MES_ILINK_INVALID_IMPOTING_TIME");
        public static String IMP_MES_ILINK_CAMERA_REMOVED = stringLoader.GetString("IMP_MES_ILINK_CAMERA_REMOVED");
        public static String IMP_MES_ILINK_COPY_PROTECT_DETECTED = stringLoader.GetString("IMP_MES_ILINK_COPY_PROTECT_DETECTED");
        public static String IMP_MES_RECORDING_DATE_RETURN = stringLoader.GetString("IMP_MES_RECORDING_DATE_RETURN");
        public static String IMP_MES_VIDEO_STANDARD_CHANGED = stringLoader.GetString("IMP_MES_VIDEO_STANDARD_CHANGED");
        public static String IMP_MES_ILINK_CAMERA_STATE_CHANGED = stringLoader.GetString("IMP_MES_ILINK_CAMERA_STATE_CHANGED");
        public static String IMP_MES_ILINK_FRAME_LOST_DETECTED = stringLoader.GetString("IMP_MES_ILINK_FRAME_LOST_DETECTED");
        public static String IMP_MES_ILINK_SPLIT_DIT = stringLoader.GetString("IMP_MES_ILINK_SPLIT_DIT");
        public static String IMP_MES_TUNER_USED = stringLoader.GetString("IMP_MES_TUNER_USED");
        public static String IMP_MES_TUNER_LOST = stringLoader.GetString("IMP_MES_TUNER_LOST");
        public static String IMP_MES_ANALOG_INVALID_IMPOTING_TIME = stringLoader.GetString("IMP_MES_ANALOG_INVALID_IMPOTING_TIME");
        public static String IMP_MES_LOST_RESERVED = stringLoader.GetString("IMP_MES_LOST_RESERVED");
        public static String IMP_MES_ANALOG_COPY_PROTECT_DETECTED = stringLoader.GetString("IMP_MES_ANALOG_COPY_PROTECT_DETECTED");
        public static String IMP_MES_CONTENT_REMOVED_FROM_SERVER = stringLoader.GetString("IMP_MES_CONTENT_REMOVED_FROM_SERVER");
        public static String IMP_MES_SERVER_LOST_SETTING = stringLoader.GetString("IMP_MES_SERVER_LOST_SETTING");
        public static String IMP_MES_SERVER_LOST_IMPORTING = stringLoader.GetString("IMP_MES_SERVER_LOST_IMPORTING");
        public static String IMP_MES_CANNOT_DOWNLOAD = stringLoader.GetString("IMP_MES_CANNOT_DOWNLOAD");
        public static String IMP_MES_CANNOT_CONNECT_SERVER = stringLoader.GetString("IMP_MES_CANNOT_CONNECT_SERVER");
        public static String IMP_MES_GUEST_CANNOT_LAUNCH = stringLoader.GetString("IMP_MES_GUEST_CANNOT_LAUNCH");
        /// <summary>
        /// These four unit texts are looked up as separate entries; nothing in this class picks one
        /// by size, so code formatting a byte count has to choose the unit itself.
        /// </summary>
        public static String EXP_GENERAL_FILE_SIZE_KB = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_KB");
        public static String EXP_GENERAL_FILE_SIZE_MB = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_MB");
        public static String EXP_GENERAL_FILE_SIZE_GB = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
        public static String EXP_GENERAL_FILE_SIZE_TB = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_TB");

        /// <summary>
        /// The order of these fields carries no meaning beyond stringLoader having to come before
        /// all of them, since each lookup is independent of the others.
        /// </summary>
        public static String IMP_MES_CANNOT_DEAL_DEVICE = stringLoader.GetString("IMP_MES_CANNOT_DEAL_DEVICE");
        public static String OMK_STOP_IMP_WITHOUT_DEVICE = stringLoader.GetString("OMK_STOP_IMP_WITHOUT_DEVICE");
        public static String OMK_STOP_IMP_WITH_COPY_PROTECT = stringLoader.GetString("OMK_STOP_IMP_WITH_COPY_PROTECT");
        public static String OMK_STOP_IMP_FOR_EARLIER_DATE = stringLoader.GetString("OMK_STOP_IMP_FOR_EARLIER_DATE");
        public static String OMK_STOP_IMP_FOR_VIDEO_MODE = stringLoader.GetString("OMK_STOP_IMP_FOR_VIDEO_MODE");
        public static String OMK_STOP_IMP_CHANGE_STATE = stringLoader.GetString("OMK_STOP_IMP_CHANGE_STATE");
        public static String OMK_STOP_IMP_FOR_DROP_PACKET = stringLoader.GetString("OMK_STOP_IMP_FOR_DROP_PACKET");
        public static String OMK_STOP_IMP_FOR_DISCONTINUOUS_VIDEO = stringLoader.GetString("OMK_STOP_IMP_FOR_DISCONTINUOUS_VIDEO");
        public static String OMK_MES_CAPTURING_ERROR = stringLoader.GetString("OMK_MES_CAPTURING_ERROR");
        public static String OMK_STOP_ANALOG_CAPT_FOR_COPY_PROTECT = stringLoader.GetString("OMK_STOP_ANALOG_CAPT_FOR_COPY_PROTECT");
        public static String OMK_STOP_DISC_NOT_FOUND = stringLoader.GetString("OMK_STOP_DISC_NOT_FOUND");
        public static String OMK_STOP_DEVICE_NOT_FOUND = stringLoader.GetString("OMK_STOP_DEVICE_NOT_FOUND");
        public static String OMK_CANNOT_CREATE_TEMP_FOLDER = stringLoader.GetString("OMK_CANNOT_CREATE_TEMP_FOLDER");
        public static String OMK_STOP_IMP_NOT_ENOUGH_SPACE = stringLoader.GetString("OMK_STOP_IMP_NOT_ENOUGH_SPACE");
        /// <summary>
        /// The REWRITABLE and WRITE_ONCE variants are separate keys stored side by side; no choice
        /// between them is made in this class.
        /// </summary>
        public static String OMK_CONFIRM_TO_STOP_REWRITABLE = stringLoader.GetString("OMK_CONFIRM_TO_STOP_REWRITABLE");
        public static String OMK_CONFIRM_TO_STOP_WRITE_ONCE = stringLoader.GetString("OMK_CONFIRM_TO_STOP_WRITE_ONCE");
        public static String OMK_STOPPED_FOR_UNKNOWN_ERROR_REWITABLE = stringLoader.GetString("OMK_STOPPED_FOR_UNKNOWN_ERROR_REWITABLE");
        public static String OMK_STOPPED_FOR_UNKNOWN_ERROR_WRITE_ONCE = stringLoader.GetString("OMK_STOPPED_FOR_UNKNOWN_ERROR_WRITE_ONCE");
        /// <summary>
        /// This key and the one on the next line spell the word for writable differently, so each
        /// literal has to be kept exactly as written to keep finding its own entry.
        /// </summary>
        public static String OMK_NEED_PLURAL_DRIVE = stringLoader.GetString("OMK_NEED_PLURAL_DRIVE");
        public static String OMK_NEED_WRITABEL_DRIVE = stringLoader.GetString("OMK_NEED_WRITABEL_DRIVE");
        public static String OMK_NEED_WRITABLE_DRIVE_FOR_BURNING = stringLoader.GetString("OMK_NEED_WRITABLE_DRIVE_FOR_BURNING");
        public static String OMK_CANNOT_ADD_FILE_NOT_ACCESIBLE = stringLoader.GetString("OMK_CANNOT_ADD_FILE_NOT_ACCESIBLE");
        public static String OMK_CANNOT_ADD_FILES_NOT_FOUND = stringLoader.GetString("OMK_CANNOT_ADD_FILES_NOT_FOUND");
        public static String OMK_CANNOT_DEAL_NONSUPPORTED_FILE = stringLoader.GetString("OMK_CANNOT_DEAL_NONSUPPORTED_FILE");
        public static String OMK_CANNOT_ADD_FOR_PARENTAL_CONTROL = stringLoader.GetString("OMK_CANNOT_ADD_FOR_PARENTAL_CONTROL");
        public static String OMK_CANNOT_ADD_FOR_COPY_PROTECT = stringLoader.GetString("OMK_CANNOT_ADD_FOR_COPY_PROTECT");
        public static String OMK_CANNOT_ADD_LESS_THAN_ONE_SECOND = stringLoader.GetString("OMK_CANNOT_ADD_LESS_THAN_ONE_SECOND");
        public static String OMK_CANNOT_PLAY_DEVICE = stringLoader.GetString("OMK_CANNOT_PLAY_DEVICE");
        public static String OMK_CANNOT_START_TOO_MUCH_PICTURES = stringLoader.GetString("OMK_CANNOT_START_TOO_MUCH_PICTURES");
        public static String OMK_NEED_ANOTHER_DRIVE_SELECTED = stringLoader.GetString("OMK_NEED_ANOTHER_DRIVE_SELECTED");
        public static String OMK_STOP_INITIALIZATION_ERROR = stringLoader.GetString("OMK_STOP_INITIALIZATION_ERROR"); 
        public static String OMK_STOP_BURNING_ERROR_REWRITABLE = stringLoader.GetString("OMK_STOP_BURNING_ERROR_REWRITABLE");
        public static String OMK_STOP_BURNING_ERROR_WRITE_ONCE = stringLoader.GetString("OMK_STOP_BURNING_ERROR_WRITE_ONCE");
        public static String OMK_CONFIRM_TO_STOP_BURNING_REWRITABLE = stringLoader.GetString("OMK_CONFIRM_TO_STOP_BURNING_REWRITABLE");
        public static String OMK_CONFIRM_TO_STOP_BURNING_WRITE_ONCE = stringLoader.GetString("OMK_CONFIRM_TO_STOP_BURNING_WRITE_ONCE");
        public static String OMK_CANNOT_BURN_TOO_LONG = stringLoader.GetString("OMK_CANNOT_BURN_TOO_LONG");
        public static String OMK_CONFIRM_TO_OUTPUT_HD_VIDEO = stringLoader.GetString("OMK_CONFIRM_TO_OUTPUT_HD_VIDEO");
        public static String OMK_DOWNMIX_STEREO = stringLoader.GetString("OMK_DOWNMIX_STEREO");
        public static String OMK_DROP_CAPTURE = stringLoader.GetString("OMK_DROP_CAPTURE");
        public static String OMK_UKNOWN_ERROR_OCCUR = stringLoader.GetString("OMK_UKNOWN_ERROR_OCCUR");
        public static String OMK_UNKNOWN_ERROR_OCCUR_BACK_TO_ENT = stringLoader.GetString("OMK_UNKNOWN_ERROR_OCCUR_BACK_TO_ENT");
        public static String SHUT_DOWN_BLOCK_DISC_BURNING = stringLoader.GetString("SHUT_DOWN_BLOCK_DISC_BURNING");
        // 空き容量不足によるディスク作成不可ダイアログ
        public static String OMK_MES_NOT_ENOUGH_DISK_SPACE_FOR_DISC_BURNING = stringLoader.GetString("OMK_MES_NOT_ENOUGH_DISK_SPACE_FOR_DISC_BURNING");
        /// <summary>
        /// The single, double and triple drive texts are separate entries; no selection among them
        /// happens in this class.
        /// </summary>
        public static String OMK_MES_NOT_ENOUGH_DISK_SPACE_FOR_DISC_BURNING_DOUBLE_DRIVE = stringLoader.GetString("OMK_MES_NOT_ENOUGH_DISK_SPACE_FOR_DISC_BURNING_DOUBLE_DRIVE");
        public static String OMK_MES_NOT_ENOUGH_DISK_SPACE_FOR_DISC_BURNING_TRIPLE_DRIVE = stringLoader.GetString("OMK_MES_NOT_ENOUGH_DISK_SPACE_FOR_DISC_BURNING_TRIPLE_DRIVE");

        public static String EXP_MES_DISK_WRITING_ERROR = stringLoader.GetString("EXP_MES_DISK_WRITING_ERROR");
        public static String EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED = stringLoader.GetString("EXP_MES_ERROR_AUTHORING_SERVER_INITIALIZE_FAILED");
        /// <summary>
        /// The _S suffix is part of both the field and the key; the returned text is stored as is,
        /// with no formatting applied here.
        /// </summary>
        public static String EXP_MES_SOURCE_FILE_NOT_FOUND_S = stringLoader.GetString("EXP_MES_SOURCE_FILE_NOT_FOUND_S");
        public static String EXP_MES_FILE_CONVERSION_FAILED_S = stringLoader.GetString("EXP_MES_FILE_CONVERSION_FAILED_S");
        public static String EXP_MES_SPECIFIED_DRIVE_NOT_FOUND = stringLoader.GetString("EXP_MES_SPECIFIED_DRIVE_NOT_FOUND");
        public static String EXP_MES_UNSUPPORTED_FILE = stringLoader.GetString("EXP_MES_UNSUPPORTED_FILE");

        // 2MB未満は不可
        public static String OMK_SKIP_BURNING_LESS_THAN_TWO_MB = stringLoader.GetString("OMK_SKIP_BURNING_LESS_THAN_TWO_MB");

        public static String OMK_CANNOT_START_FOR_LONG_TITLE = stringLoader.GetString("OMK_CANNOT_START_FOR_LONG_TITLE");
        public static String EXP_MES_PLEASE_INPUT_A_FILE_NAME = stringLoader.GetString("EXP_MES_PLEASE_INPUT_A_FILE_NAME");
        public static String OMK_CANNOT_START_FOR_MULTIBYTE = stringLoader.GetString("OMK_CANNOT_START_FOR_MULTIBYTE");
        public static String OMK_CANNOT_START_FOR_LONG_TITLE_BDJ = stringLoader.GetString("OMK_CANNOT_START_FOR_LONG_TITLE_BDJ");
        public static String OMK_NOT_ENOUGH_DISC_SPACE = stringLoader.GetString("OMK_NOT_ENOUGH_DISC_SPACE");
        /// <summary>
        /// The resource key ends in DVD-DR with a hyphen while the field ends in DVD_DR, since a
        /// hyphen cannot appear in an identifier; the literal, not the field name, has to match the
        /// resource.
        /// </summary>
        public static String EXP_MES_CANNOT_BURN_LESS_THAN_TWO_MB_DVD_DR = stringLoader.GetString("EXP_MES_CANNOT_BURN_LESS_THAN_TWO_MB_DVD-DR");

        public static String OMK_MES_CANCELED_OMK_PROCESS_OVER_UPPER_LIMIT = stringLoader.GetString("OMK_MES_CANCELED_OMK_PROCESS_OVER_UPPER_LIMIT");
        public static String OMK_MES_DISC_BURNING_ERROR_OVER_UPPER_LIMIT = stringLoader.GetString("OMK_MES_DISC_BURNING_ERROR_OVER_UPPER_LIMIT");
        public static String OMK_MES_DISC_BURNING_ERROR_CAPACITY_OVER_UPPER_LIMIT = stringLoader.GetString("OMK_MES_DISC_BURNING_ERROR_CAPACITY_OVER_UPPER_LIMIT");
        public static String OMK_MES_NOTFOUND_JAVA_SOFTWARE_BDJ = stringLoader.GetString("OMK_MES_NOTFOUND_JAVA_SOFTWARE_BDJ");
        /// <summary>
        /// Same pattern as above: the key reads DVD-VIDEO while the field reads DVD_VIDEO.
        /// </summary>
        public static String EXP_MES_DVD_VIDEO_CONTENT_LIMIT = stringLoader.GetString("EXP_MES_DVD-VIDEO_CONTENT_LIMIT");

        /// <summary>
        /// The GPD and NONGPD texts are two distinct entries held side by side rather than one text
        /// with a switch.
        /// </summary>
        public static String OMK_MES_WARNING_HARDWARE_ENCODE_GPD = stringLoader.GetString("OMK_MES_WARNING_HARDWARE_ENCODE_GPD");
        public static String OMK_MES_WARNING_HARDWARE_ENCODE_NONGPD = stringLoader.GetString("OMK_MES_WARNING_HARDWARE_ENCODE_NONGPD");
        public static String OMK_MES_NOT_FOUND_RECORDING_PART = stringLoader.GetString("OMK_MES_NOT_FOUND_RECORDING_PART");
        public static String OMK_MES_DIFFERENT_MODE_AND_ON_THE_FLY = stringLoader.GetString("OMK_MES_DIFFERENT_MODE_AND_ON_THE_FLY");
        /// <summary>
        /// The three cases in the trailing comments are separate resource entries; this class
        /// stores each one unformatted and does no choosing between them.
        /// </summary>
        public static String OMK_MES_CONFIRM_USE_HARDWARE_ENCODE_MIN = stringLoader.GetString("OMK_MES_CONFIRM_USE_HARDWARE_ENCODE_MIN");// 0時間X分
        public static String OMK_MES_CONFIRM_USE_HARDWARE_ENCODE_HOUR_MIN = stringLoader.GetString("OMK_MES_CONFIRM_USE_HARDWARE_ENCODE_HOUR_MIN");//X時間Y分
        public static String OMK_MES_CONFIRM_USE_HARDWARE_ENCODE_HOUR = stringLoader.GetString("OMK_MES_CONFIRM_USE_HARDWARE_ENCODE_HOUR");//X時間 or X時間0分

    }
}
