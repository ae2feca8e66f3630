using System;

namespace AutoMode
{
    public partial class AutoModelProgressUI
    {
        #region Methods
        /// <summary>
        /// 计算刻录时间
        /// </summary>
        /// <param name="duration">时间长度</param>
        /// <param name="bitrate">码率</param>
        /// <param name="bps">允许位数（是8）</param>
        /// <returns>刻录时间</returns>
        private uint CalculateBrunTime(uint duration, uint bitrate, uint bps)
        {
            // Returns dura × rate / (bps × 8). The product is computed in ulong, so a large
            // product does not wrap around.
            uint size = 0;
            uint dura = 0;
            uint rate = 0;

            try
            {
                rate = bitrate;
                dura = duration;
                size = (uint)(((ulong)dura * rate) / (bps * 8));
            }
            catch
            {
                return size;
            }

            return size;
        }

        /// <summary>
        /// transform size to duration
        /// </summary>
        /// <param name="size">file size</param>
        /// <param name="bitrate">bitrate</param>
        /// <returns>duration</returns>
        private ulong SizeConvertDuration(double size, uint bitrate)
        {
            // Converts a size in bytes and a rate in Mbps to seconds, rounded. For example,
            // 9,000,000 bytes at 8 Mbps gives 72,000,000 / 8,000,000 = 9 s. bitrate × 1,000,000 is
            // computed in uint before the conversion to double.
            ulong duration = 0;
            double sizes = 0;
            double rate = 0;

            try
            {
                sizes = size;
                rate = bitrate * 1000000;
                duration = (ulong)Math.Round((sizes *8 ) / rate);
            }
            catch
            {
                return duration;
            }

            return duration;
        }
        #endregion
    }
}
