/*
 * Holds the dialog text for the import side and for the launcher side, each string resolved once
 * through a StringLoader taken from the application's resources. All fields are static and filled
 * by field initializers in textual order when the type is first touched. The shared loader must
 * therefore be declared first, and the application resource must already exist by then. Each field
 * caches one lookup, so a later change of culture does not refresh any of them.
 */
using System.Windows;
using System.Windows.Controls;

using System.Text;


namespace AutoModeEntrance
{
    internal class MessageBoxManager
    {
        #region インスタンス化するとき(スタンバイ・自動)のメッセージ

        /// <summary>
        /// Pulls the StringLoader out of the ObjectDataProvider stored under StringLoaderKey in
        /// Application.Current.Resources. If that key is absent or holds another type, the as
        /// yields null and reading Data throws, so type initialization fails and every later access
        /// to any field of this class throws TypeInitializationException. Because static
        /// initializers run top to bottom, moving this line below the string fields would leave the
        /// loader null while they run.
        /// </summary>
        static StringLoader stringLoader = (StringLoader)(System.Windows.Application.Current.Resources["StringLoaderKey"] as System.Windows.Data.ObjectDataProvider).Data;

        /// <summary>
        /// Each lookup passes a literal key, and the field name is only a handle in code, so the
        /// literal and not the name must match the string table; this title shows it, since its key
        /// differs from its field name. A key found in neither table leaves its field null.
        /// </summary>
        public static string MES_TITLE = stringLoader.GetString("IMP_IM-MES5_RES_1");
        /// <summary>
        /// The fields are public and not readonly, so any code can overwrite a message, and the new
        /// text then holds for the rest of the process.
        /// </summary>
        public static string IMP_MES_IMPORT_FINISH = stringLoader.GetString("IMP_MES_IMPORT_FINISH");
        public static string IMP_MES_CAPTURE_FINISH = stringLoader.GetString("IMP_MES_CAPTURE_FINISH"); 

        /// <summary>
        /// Keys must be kept character for character, odd forms such as CONTENA, PELVOVAN and
        /// IMPOTING included; changing a literal without a matching table entry makes that field
        /// null.
        /// </summary>
        public static string IMP_MES_IMPORT_CANCEL = stringLoader.GetString("IMP_MES_IMPORT_CANCEL");
        public static string IMP_MES_CERTIFY_TO_DELETE_FROM_MEDIA = stringLoader.GetString("IMP_MES_CERTIFY_TO_DELETE_FROM_MEDIA");
        public static string IMP_MES_CERTIFY_TO_MOVE_ANOTHER_CONTENA = stringLoader.GetString("IMP_MES_CERTIFY_TO_MOVE_ANOTHER_CONTENA");
        public static string IMP_MES_FULLDISK_IMPORTING = stringLoader.GetString("IMP_MES_FULLDISK_IMPORTING");
        public static string IMP_MES_FULLDISK = stringLoader.GetString("IMP_MES_FULLDISK");
        public static string IMP_MES_CANNOT_WRITE = stringLoader.GetString("IMP_MES_CANNOT_WRITE");
        public static string IMP_MES_CANNOT_CREATE_DESTINATION_FOLDER = stringLoader.GetString("IMP_MES_CANNOT_CREATE_DESTINATION_FOLDER");
        public static string IMP_MES_CANNOT_USE_CHARACTER = stringLoader.GetString("IMP_MES_CANNOT_USE_CHARACTER");
        public static string IMP_MES_INPUT_FOLDER_NAME = stringLoader.GetString("IMP_MES_INPUT_FOLDER_NAME");
        public static string IMP_MES_NOT_EXIST_FOLDER = stringLoader.GetString("IMP_MES_NOT_EXIST_FOLDER");
        public static string IMP_MES_CANNOT_CREATE_FOLDER = stringLoader.GetString("IMP_MES_CANNOT_CREATE_FOLDER");
        public static string IMP_MES_CANNOT_IMPORT = stringLoader.GetString("IMP_MES_CANNOT_IMPORT");
        public static string IMP_MES_IMPORTING_ERROR = stringLoader.GetString("IMP_MES_IMPORTING_ERROR");
        public static string IMP_MES_UNKNOWN_ERROR = stringLoader.GetString("IMP_MES_UNKNOWN_ERROR");
        public static string IMP_MES_TOO_LONG_FILE_NAME = stringLoader.GetString("IMP_MES_TOO_LONG_FILE_NAME");
        public static string IMP_MES_NOT_PELVOVAN = stringLoader.GetString("IMP_MES_NOT_PELVOVAN");
        public static string IMP_MES_CANNOT_LAUNCH = stringLoader.GetString("IMP_MES_CANNOT_LAUNCH");
        public static string IMP_MES_CANNOT_LAUNCH_ANOTHER_USER = stringLoader.GetString("IMP_MES_CANNOT_LAUNCH_ANOTHER_USER");
        public static string IMP_MES_CANNOT_QUIT_DURING_CAPTURING = stringLoader.GetString("IMP_MES_CANNOT_QUIT_DURING_CAPTURING");
        public static string IMP_MES_CANNOT_DELETE_ORIGINAL_CONTENTS = stringLoader.GetString("IMP_MES_CANNOT_DELETE_ORIGINAL_CONTENTS");
        public static string IMP_MES_NO_CONTENTS_TO_IMPORT = stringLoader.GetString("IMP_MES_NO_CONTENTS_TO_IMPORT");


        /// <summary>
        /// 取り込み中のメディアリムーブ
        /// </summary>
        public static string IMP_MES_MEMORY_CARD_REMOVED = stringLoader.GetString("IMP_MES_MEMORY_CARD_REMOVED");
        /// <summary>
        /// The summary above these lines attaches, as XML documentation, only to the field directly
        /// below it; these two share it only by position.
        /// </summary>
        public static string IMP_MES_DISC_REMOVED = stringLoader.GetString("IMP_MES_DISC_REMOVED");
        public static string IMP_MES_HDD_CAMERA_REMOVED = stringLoader.GetString("IMP_MES_HDD_CAMERA_REMOVED");

        /// <summary>
        /// キャプチャー中のメディアリムーブ
        /// </summary>
        public static string IMP_MES_CANNOT_IMPORT_BY_ILINK_CAMERA_STATE = stringLoader.GetString("IMP_MES_CANNOT_IMPORT_BY_ILINK_CAMERA_STATE");
        /// <summary>
        /// As in the group before, the summary covers only the first field in XML documentation,
        /// and every message here is still resolved through the same loader.
        /// </summary>
        public static string IMP_MES_ILINK_INVALID_IMPOTING_TIME = stringLoader.GetString("IMP_MES_ILINK_INVALID_IMPOTING_TIME");
        public static string IMP_MES_ILINK_CAMERA_REMOVED = stringLoader.GetString("IMP_MES_ILINK_CAMERA_REMOVED");
        public static string IMP_MES_ILINK_COPY_PROTECT_DETECTED = stringLoader.GetString("IMP_MES_ILINK_COPY_PROTECT_DETECTED");
        public static string IMP_MES_RECORDING_DATE_RETURN = stringLoader.GetString("IMP_MES_RECORDING_DATE_RETURN");
        public static string IMP_MES_VIDEO_STANDARD_CHANGED = stringLoader.GetString("IMP_MES_VIDEO_STANDARD_CHANGED");
        public static string IMP_MES_ILINK_CAMERA_STATE_CHANGED = stringLoader.GetString("IMP_MES_ILINK_CAMERA_STATE_CHANGED"); 
        public static string IMP_MES_ILINK_FRAME_LOST_DETECTED = stringLoader.GetString("IMP_MES_ILINK_FRAME_LOST_DETECTED");
        public static string IMP_MES_ILINK_SPLIT_DIT = stringLoader.GetString("IMP_MES_ILINK_SPLIT_DIT");
        public static string IMP_MES_TUNER_USED = stringLoader.GetString("IMP_MES_TUNER_USED");
        public static string IMP_MES_TUNER_LOST = stringLoader.GetString("IMP_MES_TUNER_LOST"); 
        public static string IMP_MES_ANALOG_INVALID_IMPOTING_TIME = stringLoader.GetString("IMP_MES_ANALOG_INVALID_IMPOTING_TIME");
        public static string IMP_MES_LOST_RESERVED = stringLoader.GetString("IMP_MES_LOST_RESERVED");
        public static string IMP_MES_ANALOG_COPY_PROTECT_DETECTED = stringLoader.GetString("IMP_MES_ANALOG_COPY_PROTECT_DETECTED"); 
        public static string IMP_MES_CONTENT_REMOVED_FROM_SERVER = stringLoader.GetString("IMP_MES_CONTENT_REMOVED_FROM_SERVER"); 
        public static string IMP_MES_SERVER_LOST_SETTING = stringLoader.GetString("IMP_MES_SERVER_LOST_SETTING");
        public static string IMP_MES_SERVER_LOST_IMPORTING = stringLoader.GetString("IMP_MES_SERVER_LOST_IMPORTING"); 
        public static string IMP_MES_CANNOT_DOWNLOAD = stringLoader.GetString("IMP_MES_CANNOT_DOWNLOAD");
        public static string IMP_MES_CANNOT_CONNECT_SERVER = stringLoader.GetString("IMP_MES_CANNOT_CONNECT_SERVER");

        /// <summary>
        /// From here the group mixes launch and device messages with labels for file-size units.
        /// </summary>
        public static string IMP_MES_GUEST_CANNOT_LAUNCH = stringLoader.GetString("IMP_MES_GUEST_CANNOT_LAUNCH");
        /// <summary>
        /// The EXP_ keys are looked up like all the others, with the Importer table tried first;
        /// they come from the Exporter table only when the Importer table has no non-empty entry
        /// for them, through the fallback in StringLoader.GetString.
        /// </summary>
        public static string EXP_GENERAL_FILE_SIZE_KB = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_KB");
        public static string EXP_GENERAL_FILE_SIZE_MB = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_MB");
        public static string EXP_GENERAL_FILE_SIZE_GB = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
        public static string EXP_GENERAL_FILE_SIZE_TB = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_TB");
        public static string IMP_MES_CANNOT_DEAL_DEVICE = stringLoader.GetString("IMP_MES_CANNOT_DEAL_DEVICE");



        #endregion

        #region オムニキックのメッセージ

        /// <summary>
        /// Launcher messages are resolved after all the import fields, since initializers run in
        /// declaration order; OMK_TITLE uses a key that does not follow the OMK_ prefix.
        /// </summary>
        public static string OMK_TITLE = stringLoader.GetString("IMP-ENT-00_STR_1-1"); 
        public static string OMK_CANNOT_LAUNCH_ALREADY_IMP_LAUNCHING = stringLoader.GetString("OMK_CANNOT_LAUNCH_ALREADY_IMP_LAUNCHING");
        public static string OMK_CANNOT_LAUNCH_ALREADY_EXP_LAUNCHING = stringLoader.GetString("OMK_CANNOT_LAUNCH_ALREADY_EXP_LAUNCHING");
        public static string OMK_CANNOT_LAUNCH_ALREADY_DISC_AUTHOR_LAUNCHING = stringLoader.GetString("OMK_CANNOT_LAUNCH_ALREADY_DISC_AUTHOR_LAUNCHING");
        public static string OMK_MES_CANNOT_LAUNCH_ANOTHER_PROGRAM_USING = stringLoader.GetString("OMK_MES_CANNOT_LAUNCH_ANOTHER_PROGRAM_USING");
        public static string OMK_CANNOT_LAUNCH_ALREADY_MCE_LAUNCHING = stringLoader.GetString("OMK_CANNOT_LAUNCH_ALREADY_MCE_LAUNCHING");
        public static string OMK_CANNOT_LAUNCH_ALREADY_TUNER_LAUNCHING = stringLoader.GetString("OMK_CANNOT_LAUNCH_ALREADY_TUNER_LAUNCHING");
        public static string OMK_NOT_PELVOVAN = stringLoader.GetString("OMK_NOT_PELVOVAN");
        public static string OMK_CANNOT_LAUNCH_WITHOUT_FILES = stringLoader.GetString("OMK_CANNOT_LAUNCH_WITHOUT_FILES");
        public static string OMK_CANNOT_LAUNCH_ANOTHER_USER = stringLoader.GetString("OMK_CANNOT_LAUNCH_ANOTHER_USER");
        public static string OMK_GUEST_CANNOT_LAUNCH = stringLoader.GetString("OMK_GUEST_CANNOT_LAUNCH");
        public static string OMK_CANNOT_DEAL_DEVICE = stringLoader.GetString("OMK_CANNOT_DEAL_DEVICE");

        /// <summary>
        /// As with every field here, the text is captured when the class is first used, and the
        /// value does not change afterwards unless code assigns it.
        /// </summary>
        public static string OMK_CANNOT_LAUNCH_WITHOUT_LICENSE = stringLoader.GetString("OMK_CANNOT_LAUNCH_WITHOUT_LICENSE"); 
        public static string OMK_AUTHORING_SERVER_NOT_FOUND = stringLoader.GetString("OMK_AUTHORING_SERVER_NOT_FOUND"); 

        /// <summary>
        /// The DVD and BD variants are separate keys, so each needs its own entry in the tables.
        /// </summary>
        public static string OMK_CANNOT_START_OVER_TIME_DVD = stringLoader.GetString("OMK_CANNOT_START_OVER_TIME_DVD");
        public static string OMK_CANNOT_START_OVER_TIME_BD = stringLoader.GetString("OMK_CANNOT_START_OVER_TIME_BD");
        public static string OMK_MES_VER_CHECK_CLICK_TO_DISC_EDITOR = stringLoader.GetString("OMK_MES_VER_CHECK_CLICK_TO_DISC_EDITOR");


        #endregion


    }
}
