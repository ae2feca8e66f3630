/*
 * Defines the handler signature and event data for a change in frame number. The event data
 * carries only the difference between frames, which is set at construction and read-only
 * afterwards.
 */
using System;

namespace EditorDll.EventHandler
{
    /// <summary>
    /// 帧数改变事件参数
    /// </summary>
    public delegate void FrameNumChangeEventHandler(object sender,FrameNumChangeEventArgs e);

    // -------------------------------------------------------------------------
    // Get the frame number change event
    // -------------------------------------------------------------------------
    public class FrameNumChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Signed, so it can hold negative differences as well as positive ones.
        /// </summary>
        private long m_FrameDiff;

        // -------------------------------------------------------------------------
        // Constructor
        // -------------------------------------------------------------------------
        public FrameNumChangeEventArgs(long FrameDiff)
        {
            m_FrameDiff = FrameDiff;
        }

        // -------------------------------------------------------------------------
        // Target Property : Frame No. Diffet
        // -------------------------------------------------------------------------
        public long FrameDiff
        {
            get
            {
                return m_FrameDiff;
            }
        }
    }
}
