/*
 * Builds today's local date as a year, month and day string joined by hyphens, padding month and
 * day to two digits by hand; the class keeps no state, so each call reads the clock again.
 */
using System;

namespace AutoModeEntrance
{
    class DateLoader
    {
        // 【説明】現在の日付を取得する。
        // * 日付表記について(YYYY-MM-DD)

        public string GetCurrentDate()
        {
            // Every local starts at zero or null and is overwritten below before it is used.
            int month = 0;
            int day = 0;

            string year = null;
            string monthToString = null;
            string monthToSet = null;
            string dayToString = null;
            string dayToSet = null;

            month = DateTime.Today.Month;
            day = DateTime.Today.Day;
            year = DateTime.Today.Year.ToString();
            monthToString = month.ToString();
            dayToString = day.ToString();

            // The four branches cover each mix of one- or two-digit month and day, and a value
            // below 10 gets a leading zero, so month 3 and day 7 become 03 and 07, while 12 and 25
            // pass through unchanged.
            if (month >= 10)
            {
                if (day >= 10)
                {
                    monthToSet = monthToString;
                    dayToSet = dayToString;
                }
                else //day <10
                {
                    monthToSet = monthToString;
                    dayToSet = "0" + dayToString;
                }
            }
            else //month<10
            {
                if (day >= 10)
                {
                    monthToSet = "0" + monthToString;
                    dayToSet = dayToString;
                }
                else //day <10
                {
                    monthToSet = "0" + monthToString;
                    dayToSet = "0" + dayToString;
                }
            }

            // 【返し値】yyyy-mm-dd 型のString型オブジェクト
            return year + "-" + monthToSet + "-" + dayToSet;
        }
    }
}
