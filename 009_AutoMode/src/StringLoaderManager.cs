/*
 * Loads localized UI text into static string fields. A StringLoader is taken from the
 * ObjectDataProvider stored under "StringLoaderKey" in the application resources, and each field
 * is filled by looking up its resource key. Every field is initialized when the class is first
 * touched, so Application.Current and that resource must already exist by then, or type
 * initialization fails.
 */
using System.Text;
using System.Windows;

namespace AutoMode
{
    class StringLoaderManager
    {
        public StringLoaderManager()
        {
        }

        /// <summary>
        /// Static initializers run in text order, so this field must stay above every field that
        /// uses stringLoader. Placed lower, it would still be null when those lookups run.
        /// </summary>
        static StringLoader stringLoader = (StringLoader)((System.Windows.Data.ObjectDataProvider)Application.Current.Resources["StringLoaderKey"]).Data;
        
        /// <summary>
        /// Button captions shared by the pages.
        /// </summary>
        public static string BUTTON_TEXT_NEXT = stringLoader.GetString("IMP-DP-COM_STR_12-1");
        public static string BUTTON_TEXT_ABORT = stringLoader.GetString("IMP-DP-COM_STR_13-1");
        public static string BUTTON_TEXT_CLOSE = stringLoader.GetString("IMP-DP-COM_STR_15-1");
        public static string BUTTON_TEXT_FINISH = stringLoader.GetString("IMP-DP-COM_STR_16-1");
        
        /// <summary>
        /// Disk capacity texts in add and format variants, each with a separate HDD form.
        /// </summary>
        public static string DISK_ADD_SIZE_ABILITY = stringLoader.GetString("IMP-DP-01_STR_5-1");
        public static string DISK_FORMAT_SIZE_ABILITY = stringLoader.GetString("IMP-DP-01_STR_5-2");
        public static string DISK_ADD_SIZE_ABILITY_FOR_HDD = stringLoader.GetString("IMP-DP-01_STR_5-3");
        public static string DISK_FORMAT_SIZE_ABILITY_FOR_HDD = stringLoader.GetString("IMP-DP-01_STR_5-4");
        
        public static string DISK_ADD_SIZE_ABILITY_SP_LP_MODE = stringLoader.GetString("IMP-DP-01_STR_6-1");
        public static string DISK_ADD_ANALOG_FORM = stringLoader.GetString("IMP-DP-01_STR_7-1");
        public static string IMP_DP_01_STR_12_1 = stringLoader.GetString("IMP-DP-01_STR_12-1");
        
        /// <summary>
        /// Progress captions for capturing, file conversion, disk burning and the overall total.
        /// </summary>
        public static string CAPTURING_PROGRESS = stringLoader.GetString("IMP-DP-03_STR_2-1");
        public static string FILE_CONVERT_PROGRESS = stringLoader.GetString("IMP-DP-03_STR_5-1");
        
        public static string DISK_BURNING_PROGRESS = stringLoader.GetString("IMP-DP-04_STR_8-1"); 
        
        public static string TOTAL_PROGRESS = stringLoader.GetString("IMP-DP-05_STR_11-1");
        
        /// <summary>
        /// Remaining-time texts in three forms: minutes with seconds, minutes only and seconds
        /// only.
        /// </summary>
        public static string REMAIN_TIME_MIN_SECOND = stringLoader.GetString("IMP-DP-05_STR_13-1");
        public static string REMAIN_TIME_MIN = stringLoader.GetString("IMP-DP-05_STR_13-2");
        public static string REMAIN_TIME_SECOND = stringLoader.GetString("IMP-DP-05_STR_13-3");
        
        /// <summary>
        /// File-size unit labels from KB up to TB.
        /// </summary>
        public static string EXP_GENERAL_FILE_SIZE_KB = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_KB");
        public static string EXP_GENERAL_FILE_SIZE_MB = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_MB");
        public static string EXP_GENERAL_FILE_SIZE_GB = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
        public static string EXP_GENERAL_FILE_SIZE_TB = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_TB");
        
        public static string IMP_DP_01_STR_16_1 = stringLoader.GetString("IMP-DP-01_STR_16-1");
        
        /// <summary>
        /// Error message texts for an inaccessible file, a missing file, an unexpected error and an
        /// unsupported file.
        /// </summary>
        public static string EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE_S = stringLoader.GetString("EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE_S");
        public static string EXP_MES_SPECIFIED_FILE_NOT_FOUND_S = stringLoader.GetString("EXP_MES_SPECIFIED_FILE_NOT_FOUND_S");
        public static string EXP_MES_UNEXPECTED_ERROR_S = stringLoader.GetString("EXP_MES_UNEXPECTED_ERROR_S");
        public static string EXP_MES_UNSUPPORTED_FILE_S = stringLoader.GetString("EXP_MES_UNSUPPORTED_FILE_S");
        /// <summary>
        /// Labels for the movie, slide show and play list kinds named by these keys.
        /// </summary>
        public static string EXP_GENERAL_MOVIE = stringLoader.GetString("EXP_GENERAL_MOVIE");
        public static string EXP_GENERAL_SLIDE_SHOW = stringLoader.GetString("EXP_GENERAL_SLIDE_SHOW");
        public static string EXP_GENERAL_PLAY_LIST = stringLoader.GetString("EXP_GENERAL_PLAY_LIST");
    }
}
