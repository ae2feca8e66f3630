/*
 * Parses text into an unsigned count and yields 0 for null, empty, non-numeric or out-of-range
 * input.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace Exporter.MainUIUitility
{
    class MaterialCheck
    {
        public static uint LoadCM(string strCMPoint)
        {
            UInt32 ret = 0;
            try
            {
                UInt32.TryParse(strCMPoint, out ret);

                return ret;
            }
            catch {
                return ret;
            }
        }
    }
}
