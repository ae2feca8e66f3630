/*
 * Reads drive sizes through System.IO.DriveInfo and turns byte counts into display values. The
 * Get...Size and Get...Space methods return formatted strings, the MGet... methods return the bare
 * number, and the Get...Byte methods return raw bytes as a double. Each treats a drive that is not
 * ready as 0 bytes, and gives null or 0 on an exception. The converters move up from KB to MB to
 * GB while the truncated count in the next unit is over 1000, then keep one decimal up to 100 and
 * drop it above. Variants differ in base, 1024 or 1000, and in truncating, rounding or rounding
 * up.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.IO;

namespace AutoMode
{
    class DiskInfoGetter
    {
        private StringLoader stringLoader;
        
        public DiskInfoGetter()
        {
            // A missing StringLoaderKey resource makes the as-cast null, so reading .Data throws
            // NullReferenceException.
            stringLoader = (StringLoader)(Application.Current.Resources["StringLoaderKey"] as ObjectDataProvider).Data;
        }

        /// <summary>
        /// The DriveInfo constructor throws for a path that is not a drive letter or root; that is
        /// caught and the result is null.
        /// </summary>
        public static string GetDiskTotalSize(string path)
        {
            double total = 0;
            string retStr = null;

            try
            {
                System.IO.DriveInfo driveOne = new DriveInfo(path);
                if (driveOne.IsReady)
                {
                    total = driveOne.TotalSize;
                }

                // Runs even when the drive is not ready, so the result is the formatted zero, not
                // null.
                retStr = DiskSpaceFormatConvert_Truncate(total);
            }
            catch { }

            return retStr;
        }

        /// <summary>
        /// Same pattern as GetDiskTotalSize, reading TotalFreeSpace, which counts all free bytes
        /// without regard to per-user quotas.
        /// </summary>
        public static string GetDiskTotalFreeSpace(string path)
        {
            double free = 0;
            string retStr = null;

            try
            {
                System.IO.DriveInfo driveTwo = new DriveInfo(path);
                if (driveTwo.IsReady)
                {
                    free = driveTwo.TotalFreeSpace;
                }

                retStr = DiskSpaceFormatConvert_Truncate(free);
            }
            catch { }

            return retStr;
        }

        public static string GetDiskAvailableFreeSpace(string path)
        {
            double available = 0;
            string retStr = null;

            try
            {
                System.IO.DriveInfo driveTwo = new DriveInfo(path);
                if (driveTwo.IsReady)
                {
                    available = driveTwo.TotalFreeSpace;
                }

                retStr = DiskSpaceFormatConvert_Truncate(available);
            }
            catch { }

            return retStr;
        }

        /// <summary>
        /// Binary units, truncated. 50,000 bytes is 48.83 KB, which rounds to 48.8 and is not over
        /// 100, so it shows 48.8 KB. 150,000 bytes is 146.48 KB and shows 146 KB. 1,048,000 bytes
        /// is 1023 KB, over 1000, so it moves to MB as 0.99945 and shows 0.9 MB.
        /// </summary>
        public static string DiskSpaceFormatConvert_Truncate(double dByte)
        {
            double sizeVal = 0;
            string sizeStr = null;

            sizeVal = dByte;

            // Only a truncated count of 1001 or more moves up a unit, so 1,024,000 bytes stays at
            // 1000 KB.
            if (Math.Truncate(sizeVal / 1024) > 1000)
            {
                if (Math.Truncate(sizeVal / (1024 * 1024)) > 1000)
                {
                    // There is no unit above GB, so larger values stay in whole GB; for example, 2
                    // TiB shows as 2048 GB.
                    if (Math.Truncate(sizeVal / (1024 * 1024 * 1024)) > 1000)
                    {
                        // 1024 * 1024 * 1024 is the int 1,073,741,824, still inside Int32, and is
                        // widened to double for the division.
                        sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_GB, Math.Truncate(sizeVal / (1024 * 1024 * 1024)));
                    }
                    else
                    {
                        // A size over 100 is shown with no decimal (BD export in zh.exe)
                        if (Math.Round((sizeVal / (1024 * 1024 * 1024)), 1) > 100)
                        {
                            sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_GB, Math.Truncate(sizeVal / (1024 * 1024 * 1024)));
                        }
                        else
                        {
                            // Multiplying by 10, truncating and dividing by 10 cuts to one decimal
                            // without rounding, so 1.99 GB gives 1.9.
                            double lastVal = Math.Truncate(sizeVal / (1024 * 1024 * 1024) * 10) / 10;
                            sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_GB, lastVal);
                        }
                    }
                }
                else
                {
                    // A size over 100 is shown with no decimal (BD export in zh.exe)
                    if (Math.Round((sizeVal / (1024 * 1024)), 1) > 100)
                    {
                        sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_MB, Math.Truncate(sizeVal / (1024 * 1024)));
                    }
                    else
                    {
                        double lastVal = Math.Truncate(sizeVal / (1024 * 1024) * 10) / 10;
                        sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_MB, lastVal);
                    }
                }
            }
            else
            {
                // A size over 100 is shown with no decimal (BD export in zh.exe)
                if (Math.Round((sizeVal / (1024)), 1) > 100)
                {
                    sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_KB, Math.Truncate(sizeVal / (1024)));
                }
                else
                {
                    double lastVal = Math.Truncate(sizeVal / (1024) * 10) / 10;
                    sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_KB, lastVal);
                }
            }

            return sizeStr;
        }

        /// <summary>
        /// Decimal 1000-based units with Math.Ceiling, so shown values round up. 1,234 bytes gives
        /// 12.34 times 10, raised to 13, which shows 1.3 KB; 150,001 bytes shows 151 KB.
        /// </summary>
        public static string SizeFormatConvertForUI(double dByte)
        {
            double sizeVal = 0;
            string sizeStr = null;

            sizeVal = dByte;

            if (Math.Truncate(sizeVal / 1000) > 1000)
            {
                if (Math.Truncate(sizeVal / (1000 * 1000)) > 1000)
                {
                    if (Math.Truncate(sizeVal / (1000 * 1000 * 1000)) > 1000)
                    {
                        sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_GB, Math.Ceiling(sizeVal / (1000 * 1000 * 1000)));
                    }
                    else
                    {
                        if (Math.Round((sizeVal / (1000 * 1000 * 1000)), 1) > 100)
                        {
                            sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_GB, Math.Ceiling(sizeVal / (1000 * 1000 * 1000)));
                        }
                        else
                        {
                            double lastVal = Math.Ceiling(sizeVal / (1000 * 1000 * 1000) * 10) / 10;
                            sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_GB, lastVal);
                        }
                    }
                }
                else
                {
                    if (Math.Round((sizeVal / (1000 * 1000)), 1) > 100)
                    {
                        sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_MB, Math.Ceiling(sizeVal / (1000 * 1000)));
                    }
                    else
                    {
                        double lastVal = Math.Ceiling(sizeVal / (1000 * 1000) * 10) / 10;
                        sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_MB, lastVal);
                    }
                }
            }
            else
            {
                if (Math.Round((sizeVal / (1000)), 1) > 100)
                {
                    sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_KB, Math.Ceiling(sizeVal / (1000)));
                }
                else
                {
                    double lastVal = Math.Ceiling(sizeVal / (1000) * 10) / 10;
                    sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_KB, lastVal);
                }

            }

            return sizeStr;
        }

        /// <summary>
        /// Same unit choice as DiskSpaceFormatConvert_Truncate, but with Math.Round, whose default
        /// midpoint rule rounds to even. 1,048,000 bytes still moves to MB and gives the value 1.0
        /// instead of 0.9.
        /// </summary>
        public static string DiskSpaceFormatConvert_Round(double dByte)
        {
            double sizeVal = 0;
            string sizeStr = null;

            sizeVal = dByte;
            if (Math.Truncate(sizeVal / 1024) > 1000)
            {
                if (Math.Truncate(sizeVal / (1024 * 1024)) > 1000)
                {
                    if (Math.Truncate(sizeVal / (1024 * 1024 * 1024)) > 1000)
                    {
                        sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_GB, Math.Truncate(sizeVal / (1024 * 1024 * 1024)));
                    }
                    else
                    {
                        // A size over 100 is shown with no decimal (BD export in zh.exe)
                        if (Math.Round((sizeVal / (1024 * 1024 * 1024)), 1) > 100)
                        {
                            sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_GB, Math.Round((sizeVal / (1024 * 1024 * 1024)),0));
                        }
                        else
                        {
                            sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_GB, Math.Round((sizeVal / (1024 * 1024 * 1024)), 1));
                        }
                    }
                }
                else
                {
                    // A size over 100 is shown with no decimal (BD export in zh.exe)
                    if (Math.Round((sizeVal / (1024 * 1024)), 1) > 100)
                    {
                        sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_MB, Math.Round((sizeVal / (1024 * 1024)),0));
                    }
                    else
                    {
                        sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_MB, Math.Round((sizeVal / (1024 * 1024)), 1));
                    }
                }
            }
            else
            {
                // A size over 100 is shown with no decimal (BD export in zh.exe)
                if (Math.Round((sizeVal / (1024)), 1) > 100)
                {
                    sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_KB, Math.Round((sizeVal / (1024)),0));
                }
                else
                {
                    sizeStr = string.Format(MessageBoxManager.EXP_GENERAL_FILE_SIZE_KB, Math.Round((sizeVal / (1024)), 1));
                }
            }

            return sizeStr;
        }

        /// <summary>
        /// Numeric form of GetDiskTotalSize. The number carries no unit; KB, MB or GB follows from
        /// MDiskSpaceFormatConvert's thresholds, so the caller cannot tell which from the result
        /// alone. Gives 0 on any exception.
        /// </summary>
        public static double MGetDiskTotalSize(string path)
        {
            double total = 0;
            double lastSize = 0;

            try
            {
                System.IO.DriveInfo driveOne = new DriveInfo(path);
                if (driveOne.IsReady)
                {
                    total = driveOne.TotalSize;
                }

                lastSize = MDiskSpaceFormatConvert(total);
            }
            catch { }

            return lastSize;
        }

        public static double MGetDiskTotalFreeSpace(string path)
        {
            double free = 0;
            double lastSize = 0;

            try
            {
                System.IO.DriveInfo driveTwo = new DriveInfo(path);
                if (driveTwo.IsReady)
                {
                    free = driveTwo.TotalFreeSpace;
                }

                lastSize = MDiskSpaceFormatConvert(free);
            }
            catch { }

            return lastSize;
        }

        public static double MGetDiskAvailableFreeSpace(string path)
        {
            double available = 0;
            double lastSize = 0;

            try
            {
                System.IO.DriveInfo driveTwo = new DriveInfo(path);
                if (driveTwo.IsReady)
                {
                    available = driveTwo.TotalFreeSpace;
                }

                lastSize = MDiskSpaceFormatConvert(available);
            }
            catch { }

            return lastSize;
        }

        /// <summary>
        /// Always in GB, rounded up to one decimal. 524,288,000 bytes is 0.488 GB; times 10 that is
        /// 4.88, raised to 5, which gives 0.5. An input of 0 gives 0.
        /// </summary>
        public static double MDiskSpaceFormatConvert_Round(double dByte)
        {
            double sizeVal = 0;
            double lastString = 0;

            sizeVal = dByte;

            lastString = sizeVal / (1024 * 1024 * 1024) * 10;
            lastString = Math.Ceiling(lastString);
            lastString = lastString / 10;

            return lastString;
        }

        /// <summary>
        /// Gives the same number that DiskSpaceFormatConvert_Truncate formats, through identical
        /// branches, without the unit text.
        /// </summary>
        public static double MDiskSpaceFormatConvert(double dByte)
        {
            double sizeVal = 0;
            double lastString = 0;

            sizeVal = dByte;

            if (Math.Truncate(sizeVal / 1024) > 1000)
            {
                if (Math.Truncate(sizeVal / (1024 * 1024)) > 1000)
                {
                    if (Math.Truncate(sizeVal / (1024 * 1024 * 1024)) > 1000)
                    {
                        lastString = Math.Truncate(sizeVal / (1024 * 1024 * 1024));
                    }
                    else
                    {
                        // A size over 100 is shown with no decimal (BD export in zh.exe)
                        if (Math.Round((sizeVal / (1024 * 1024 * 1024)), 1) > 100)
                        {
                            lastString = Math.Truncate(sizeVal / (1024 * 1024 * 1024));
                        }
                        else
                        {
                            lastString = Math.Truncate(sizeVal / (1024 * 1024 * 1024) * 10) / 10;
                        }
                    }
                }
                else
                {
                    // A size over 100 is shown with no decimal (BD export in zh.exe)
                    if (Math.Round((sizeVal / (1024 * 1024)), 1) > 100)
                    {
                        lastString = Math.Truncate(sizeVal / (1024 * 1024));
                    }
                    else
                    {
                        lastString = Math.Truncate(sizeVal / (1024 * 1024) * 10) / 10;
                    }
                }
            }
            else
            {
                // A size over 100 is shown with no decimal (BD export in zh.exe)
                if (Math.Round((sizeVal / (1024)), 1) > 100)
                {
                    lastString = Math.Truncate(sizeVal / (1024));
                }
                else
                {
                    lastString = Math.Truncate(sizeVal / (1024) * 10) / 10;
                }
            }

            return lastString;
        }

        /// <summary>
        /// Raw byte count. A double holds integers up to 2^53 exactly, so drive sizes are not
        /// rounded. Gives 0 when the drive is not ready or the path is rejected.
        /// </summary>
        public static double GetDiskTotalByte(string path)
        {
            double total = 0;
            double retByte = 0;

            try
            {
                System.IO.DriveInfo driveOne = new DriveInfo(path);
                if (driveOne.IsReady)
                {
                    total = driveOne.TotalSize;
                }
                retByte = total;
            }
            catch { }

            return retByte;
        }

        public static double GetDiskTotalFreeByte(string path)
        {
            double free = 0;
            double retByte = 0;

            try
            {
                System.IO.DriveInfo driveTwo = new DriveInfo(path);
                if (driveTwo.IsReady)
                {
                    free = driveTwo.TotalFreeSpace;
                }
                retByte = free;
            }
            catch { }

            return retByte;
        }

        public static double GetDiskAvailableFreeByte(string path)
        {
            double available = 0;
            double retByte = 0;

            try
            {
                System.IO.DriveInfo driveTwo = new DriveInfo(path);
                if (driveTwo.IsReady)
                {
                    available = driveTwo.TotalFreeSpace;
                }
                retByte = available;
            }
            catch { }

            return retByte;
        }

    }
}
