/*
 * Static helpers for preparing disc export data. One checks the total video time of a list against
 * a 24-hour limit, one maps an AspectValue to a ratio code of 0 or 1, and one reads a drive letter
 * as a string from a list of DriverInfoWrapper entries.
 */
using System;
using System.Linq;
using System.Collections;
using ExporterWrapper;

namespace Exporter.MainUIUitility
{
	public class DiscExporterHelper
	{
		#region private 変数宣言
		private const UInt64 ONE_HOUR_MILLISECOND 	= 3600000;
		private const UInt64 MAX_VIDEO_TIME_HOUR 	= 24;
		private const UInt32 ASPECT_RATIO_4_3 		= 0;
		private const UInt32 ASPECT_RATIO_16_9 		= 1;
		#endregion

		#region private static 関数

		/// <summary>
		/// 合計時間をチェックする
		/// </summary>
		/// <param name="videoList"></param>
		/// <param name="maxTimeHour"></param>
		/// <returns></returns>
		internal static bool CheckTotalVideoTime(ArrayList videoList, ref UInt64 maxTimeHour)
		{
			UInt64 totalVideoTimeMilliSec = 0;
			// Every element must be a videoData; otherwise the cast throws InvalidCastException.
			for (Int32 i = 0; i < videoList.Count; i++)
			{
				videoData vd = (videoData)videoList[i];
				// シーンなしファイルの場合
				if (0 == vd.sceneInfoList.Count)
				{
					// A file with no scenes counts its whole duration; a file with scenes counts
					// only the span from in to out of each scene.
					totalVideoTimeMilliSec += vd.ulDurationMilliSec;
				}
				// シーンありファイルの場合
				else
				{
					for (Int32 j = 0; j < vd.sceneInfoList.Count; j++)
					{
						ExporterWrapper.sceneInfo scd = (ExporterWrapper.sceneInfo)vd.sceneInfoList[j];
						totalVideoTimeMilliSec += (scd.outMsec - scd.inMsec);
					}
				}
			}

			// maxTimeHour is set to 24 whether the check passes or fails, so callers get the limit
			// in either case.
			maxTimeHour = MAX_VIDEO_TIME_HOUR;
			// The limit is 24 × 3,600,000 = 86,400,000 ms. Exactly 24 hours already fails, so the
			// longest accepted total is 86,399,999 ms.
			if (totalVideoTimeMilliSec >= MAX_VIDEO_TIME_HOUR * ONE_HOUR_MILLISECOND)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// アスペクト比をプールバーから取得する
		/// </summary>
		/// <param name="aspectRatio"></param>
		/// <returns></returns>
		internal static UInt32 GetAspectRatioFromPoolBar(AspectValue aspectRatio)
		{
			// Any value other than VZASPECT_16_9 gives 0.
			UInt32 result = ASPECT_RATIO_4_3;
			switch (aspectRatio)
			{
				case AspectValue.VZASPECT_16_9:
					result = ASPECT_RATIO_16_9;
					break;
				case AspectValue.VZASPECT_4_3:
					result = ASPECT_RATIO_4_3;
					break;
			}
			return result;
		}
		/// <summary>
		/// ドライブネーム文字を取得する
		/// </summary>
		/// <param name="driverList"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		internal static string GetDriverName(ArrayList driverList, Int32 index)
		{
			// index must lie within the list; the stored signed byte becomes a one-character
			// string through its character code.
			SByte driveName = ((DriverInfoWrapper)driverList[index]).driver;
			return ((char)driveName).ToString();
		}
		#endregion
	}
}
