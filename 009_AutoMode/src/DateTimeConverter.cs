/*
 * One-way WPF binding converter that turns a string of the form year/month/day hour:minute into
 * short date-and-time text. Null, empty, malformed or too-short input all give an empty string
 * instead of an error.
 */
using System;

using System.Windows.Data;

namespace AutoMode
{
	internal class DateTimeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string makeTimeString = (string)value;
            try
            {
                
                if (makeTimeString != null && !(makeTimeString == String.Empty))
                {
                    // Trim runs first so outer spaces do not create empty fields. Spaces and
                    // colons then become '/', so the date and time split together into one run of
                    // fields.
                    makeTimeString = makeTimeString.Trim().Replace(' ', '/');
                    makeTimeString = makeTimeString.Replace(':', '/');

                    Array TimeArray = makeTimeString.Split('/');

                    // Only the first five fields are read, so seconds or any later fields are
                    // ignored. With fewer than five fields the result is an empty string.
                    if (TimeArray.Length >= 5)
                    {
                        int nYear = int.Parse(TimeArray.GetValue(0).ToString());
                        int nMon = int.Parse(TimeArray.GetValue(1).ToString());
                        int nDay = int.Parse(TimeArray.GetValue(2).ToString());
                        int nHour = int.Parse(TimeArray.GetValue(3).ToString());
                        int nMin = int.Parse(TimeArray.GetValue(4).ToString());

                        // A non-numeric field, an empty field from doubled spaces or an
                        // out-of-range part such as month 13 throws here and ends in the catch
                        // below.
                        DateTime signDate = new DateTime(nYear, nMon, nDay, nHour, nMin, 0);
                        // The "g" format uses the thread's current culture, not the culture
                        // argument, and the seconds are always zero.
                        return signDate.ToString("g");
                    }

                    return string.Empty;
                }

                return string.Empty;
            }
            catch (Exception)
            {
                // 時間格式顯示錯誤，回傳空值。
                return string.Empty;
            }
		}

		/// <summary>
		/// Conversion back is not supported, and every input returns null.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
