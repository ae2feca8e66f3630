/*
 * Static helpers that read disk capacity and free space for a path and turn byte counts into TB,
 * GB, MB or KB values to one decimal place. Local paths use DriveInfo and UNC paths go through
 * DiskInfoManager.GetDiskFreeSpaceEx; any exception, or a drive that is not ready, yields 0. The
 * conversions divide by the binary units below, then round, round up or round down to a tenth, and
 * drop the decimal once the result is above 100.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Principal;
using OnimushaUICommon;

namespace Exporter.MainUIUitility
{
	/// <summary>
	/// ドライブサイズを格納
	/// </summary>
	class JALNOTIADirectoryInfo
	{
		/// <summary>
		/// Binary units: 1 KB is 1024 bytes, so 1 GB is 1,073,741,824 bytes.
		/// </summary>
		public const double KB = 1024.0;
		public const double MB = KB*1024.0;
		public const double GB = MB*1024.0;
		public const double TB = GB*1024.0;
        /// <summary>
        /// Converted results above this value are reduced to whole numbers.
        /// </summary>
        private const double Flag = 100;


		public static double MGetDiskTotalSize(string path)
		{
            double retSize = 0;
            try
            {
                //UNCパスは判定しない　判断する必要なし
                if (!DiskInfoManager.IsUNCPath(path))
                {
                    DriveInfo di = new DriveInfo(path);

                    // A drive that is not ready, such as an empty optical drive, reports 0.
                    if (di.IsReady)
                    {
                        retSize = (double)di.TotalSize;
                    }
                    else
                    {
                        retSize = 0;
                    }
                }
                else
                {
                    long lpFreeBytesAvailable = 0;
                    long lpTotalNumberOfBytes = 0;
                    long lpTotalNumberOfFreeBytes = 0;

                    // For UNC paths, the total is read from lpTotalNumberOfBytes, which starts at
                    // 0.
                    DiskInfoManager.GetDiskFreeSpaceEx(path, ref lpFreeBytesAvailable, ref lpTotalNumberOfBytes, ref lpTotalNumberOfFreeBytes);
                    retSize = (double)lpTotalNumberOfBytes;
                }
			}
			catch
			{
				retSize = 0;
			}
			return retSize;
		}

		public static double MGetDiskTotalFreeSpace(string path)
		{
            double availSize = 0;
            try
            {
                // There is no UNC branch here, so every path goes through DriveInfo. DriveInfo
                // rejects UNC paths with an exception, which the catch turns into 0.
                DriveInfo di = new DriveInfo(path);

                if (di.IsReady)
                {
                    // TotalFreeSpace is all free space on the volume and is not reduced by
                    // per-user quotas, unlike AvailableFreeSpace.
                    availSize = (double)di.TotalFreeSpace;
                }
                else
                {
                    availSize = 0;
                }
            }
            catch
            {
                availSize = 0;
            }
            return availSize;
		}

        /// <summary>
        /// Both branches report total free bytes: TotalFreeSpace for local paths and
        /// lpTotalNumberOfFreeBytes for UNC paths.
        /// </summary>
        public static double MGetDiskAvailableFreeSpace(string path)
        {
            double availSize = 0;
            try
            {
                if (!DiskInfoManager.IsUNCPath(path))
                {
                    DriveInfo di = new DriveInfo(path);

                    if (di.IsReady)
                    {
                        availSize = (double)di.TotalFreeSpace;
                    }
                }
                else
                {
                    long lpFreeBytesAvailable = 0;
                    long lpTotalNumberOfBytes = 0;
                    long lpTotalNumberOfFreeBytes = 0;

                    DiskInfoManager.GetDiskFreeSpaceEx(path, ref lpFreeBytesAvailable, ref lpTotalNumberOfBytes, ref lpTotalNumberOfFreeBytes);
                    availSize = (double)lpTotalNumberOfFreeBytes;
 
                }
            }
            catch
            {
            }
            return availSize;
        }

        public static double ConvertToTB(double dByte)
        {
            double d = dByte / TB;
            double returnSize = 0D;
            try
            {
                // Example: 1.5e12 bytes divided by TB is 1.364, which rounds to 1.4. Math.Round
                // sends exact midpoints to the even digit.
                returnSize = Math.Round(d, 1);
                if (Flag < returnSize)
                    returnSize = Math.Round(returnSize);
                return returnSize;
            }
            catch
            {
                return returnSize;
            }
        }

        public static double ConvertToGB(double dByte)
        {
            double d = dByte / GB;
            double returnSize = 0D;
            try
            {
                // Rounds up to a tenth: 1,100,000,000 bytes is 1.0245 GB; ×10 gives 10.245, the
                // ceiling is 11, and the result is 1.1.
                d *= 10.0;
                returnSize = Math.Ceiling(d);
                returnSize /= 10.0;
                // Example: 108,000,000,000 bytes is 100.58 GB, which rounds up to 100.6; because
                // that is above 100, it rises to 101.
                if (Flag < returnSize)
                    returnSize = Math.Ceiling(returnSize);
                return returnSize;
            }
            catch
            {
                return returnSize;
            }
        }

        public static double ConvertToGBReduce(double dByte)
        {
            double d = dByte / GB;
            double returnSize = 0D;
            try
            {
                d *= 10.0;
                // Same as ConvertToGB but rounding down: 1.0245 GB gives 1.0, and 100.58 GB gives
                // 100.5 and then 100.
                returnSize = Math.Floor(d);
                returnSize /= 10.0;
                if (Flag < returnSize)
                    returnSize = Math.Floor(returnSize);
                return returnSize;
            }
            catch
            {
                return returnSize;
            }
        }

        public static double ConvertToMB(double dByte)
        {
            double d = dByte / MB;
            double returnSize = 0D;
            try
            {
                // Example: 1,572,864 bytes is 1.5 MB. 105,381,888 bytes is 100.5 MB, which is
                // above 100 and rounds to 100 because midpoints go to the even number.
                returnSize = Math.Round(d, 1);
                if (Flag < returnSize)
                    returnSize = Math.Round(returnSize);
                return returnSize;
            }
            catch
            {
                return returnSize;
            }
        }

        public static double ConvertToKB(double dByte)
        {
            double d = dByte / KB;
            double returnSize = 0D;
            try
            {
                // Example: 1536 bytes gives 1.5 KB.
                returnSize = Math.Round(d, 1);
                if (Flag < returnSize)
                    returnSize = Math.Round(returnSize);
                return returnSize;
            }
            catch
            {
                return returnSize;
            }
        }

	}
}
