/*
 * One-way converter that turns a millisecond count held as a string into "hh:mm:ss" text. A null
 * or empty string shows "00:00:00".
 */
using System;

using System.Windows.Data;

namespace AutoMode
{
	internal class MSecond2MinSec : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string retStr;
			if ((String)value == null || (String)value == "")
			{
				retStr = "00:00:00";
				return retStr;
			}
			int lTotal = int.Parse(value.ToString());
			// Integer division drops the sub-second part. For example, 3723999 ms becomes 3723 s,
			// which is shown as 01:02:03.
			lTotal = lTotal / 1000;//M-S -> sec
			// A negative duration is shown by its absolute value.
			if (lTotal < 0)
			{
				lTotal = lTotal * -1;
			}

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
