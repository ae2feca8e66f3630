using System;

namespace AutoMode
{
    /// <summary>
    /// disc init event args
    /// </summary>
    public class DiskInitEventArgs : EventArgs
    {
        /// <summary>
        /// True when disc initialization is being reported, false otherwise.
        /// </summary>
        public bool isDiskInit = false;
        public DiskInitEventArgs(bool isInit)
        {
            isDiskInit = isInit;
        }
    }
}
