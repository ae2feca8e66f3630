using System;

namespace AutoMode
{
    class DateLoader
    {
        /// <summary>
        /// load create date time
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentDate()
        {
            // Uses local time with a fixed pattern, for example 2024-03-05. The format string is
            // culture independent, so there are no localized month names.
            return DateTime.Now.ToString("yyyy-MM-dd");
        }
    }
}
