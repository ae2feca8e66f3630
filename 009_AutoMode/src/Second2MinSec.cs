/*
 * One-way converter that turns a whole-second count held as a string into "hh:mm:ss". Null or
 * empty input shows "00:00:00", and a negative count is shown by its absolute value.
 */
using System;

using System.Windows.Data;

namespace AutoMode
{
	internal class Second2MinSec : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string retStr;
			if ((String)value == null || (String)value == "")
			{
				retStr = "00:00:00";
				return retStr;
			}
			// Non-numeric text makes int.Parse throw, because nothing in this method catches the
			// exception.
			int lTotal = int.Parse(value.ToString());
			if (lTotal < 0)
			{
				lTotal = lTotal * -1;
			}

			// For example, 3725 gives 1 hour with 125 left, then 2 minutes with 5 left, so the
			// result is "01:02:05". Hours are not capped at 24.
			int lHour = lTotal / 3600;
			lTotal = lTotal - (lHour * 3600);

			int lMin = lTotal / 60;
			lTotal = lTotal - (lMin * 60);

			retStr = lHour.ToString("00") + ":" + lMin.ToString("00") + ":" + lTotal.ToString("00");


			return retStr;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
