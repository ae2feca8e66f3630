/*
 * Static helpers that turn a frame count or a millisecond count into H:MM:SS:FF-style text. The
 * frame version divides by a float frame rate and puts leftover frames in the last field. Both
 * millisecond versions put "--" there and differ only in how they round seconds. The cut duration
 * converters call these helpers.
 */
using System;

namespace Exporter.Converter
{
    public class CaculateClass
    {
        /// <summary>
        /// Caculate the timeline by framecount
        /// </summary>
        /// <param name="i64FrameNo">frame count</param>
        /// <param name="myframerate">framerate</param>
        /// <returns>timeline string</returns>
        public static string CaculateByFrame(UInt32 i64FrameNo, float myframerate)
        {
            UInt32 uiFrameNo = 0;
            UInt32 uiSecond = 0;
            UInt32 uiMinute = 0;
            UInt32 uiHour = 0;
            float fiFrameRate = myframerate;
            // Both leftover frames and whole seconds come from float division, so fractional rates
            // work: 100 frames at 29.97 gives 3 s and frame 10, shown as 0:00:03:10; at 30 fps,
            // 3725 frames gives 0:02:04:05.
            uiFrameNo = (UInt32)((float)i64FrameNo % fiFrameRate);
            uiSecond = (UInt32)((float)i64FrameNo / fiFrameRate);
            uiMinute = (UInt32)(uiSecond / 60);
            uiSecond %= 60;
            uiHour = (UInt32)(uiMinute / 60);
            uiMinute %= 60;
            string strCaculate = String.Format("{0:D1}:{1:D2}:{2:D2}:{3:D2}", uiHour, uiMinute, uiSecond, uiFrameNo);
            return strCaculate;
        }

        /// <summary>
        /// Caculate the duration by milliscond
        /// </summary>
        /// <param name="millSecond"></param>
        /// <returns></returns>
        public static string CaculateByMillSecond(UInt32 millSecond)
        {
            UInt32 uiLeftSecond = millSecond;

            // Hours are taken off first, then minutes, and the leftover seconds are truncated:
            // 3,723,456 ms gives 1 h, then 123,456 ms gives 2 min, then 3,456 ms gives 3 s, shown
            // as 1:02:03:--.
            UInt32 uiHour = uiLeftSecond / 3600000;
            uiLeftSecond = uiLeftSecond - uiHour * 3600000;
            UInt32 uiMinute = uiLeftSecond / 60000;
            uiLeftSecond = uiLeftSecond - uiMinute * 60000;
            UInt32 uiSecond = uiLeftSecond / 1000;

            string strCaculate = String.Format("{0:D1}:{1:D2}:{2:D2}:{3}", uiHour, uiMinute, uiSecond, "--");
            return strCaculate;
        }

        /// <summary>
        /// 计算时长
        /// </summary>
        /// <param name="millSecond"></param>
        /// <returns></returns>
        public static string NewCaculateByMillSecond(UInt32 millSecond)
        {
            UInt32 uiLeftSecond = millSecond;

            UInt32 uiHour = uiLeftSecond / 3600000;
            uiLeftSecond = uiLeftSecond - uiHour * 3600000;
            UInt32 uiMinute = uiLeftSecond / 60000;
            uiLeftSecond = uiLeftSecond - uiMinute * 60000;
            UInt32 uiSecond = 0;

            // Seconds are rounded half up here: a leftover of 3,456 ms shows 3 seconds, and 3,500
            // ms shows 4.
            if (((double)uiLeftSecond / 1000.0) - Math.Floor((double)uiLeftSecond / 1000.0) >= 0.5)
            {
                uiSecond = (UInt32)Math.Floor((double)uiLeftSecond / 1000.0) + 1;
            }
            else
            {
                uiSecond = (UInt32)Math.Floor((double)uiLeftSecond / 1000.0);
            }
            string strCaculate = String.Format("{0:D1}:{1:D2}:{2:D2}:{3}", uiHour, uiMinute, uiSecond, "--");
            return strCaculate;
        }
    }
}
