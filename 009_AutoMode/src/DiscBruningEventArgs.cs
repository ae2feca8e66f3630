using System;

namespace AutoMode
{
    /// <summary>
    /// disk bruning event args
    /// </summary>
    public class DiscBruningEventArgs : EventArgs
    {
        /// <summary>
        /// True while a disc is burning, false otherwise.
        /// </summary>
        public bool isDiscBruning = false;
        public DiscBruningEventArgs(bool isBruning)
        {
            isDiscBruning = isBruning;
        }
    }
}
