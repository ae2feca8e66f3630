/*
 * Carries both sides of an active-frame switch, so one event lets handlers restyle the frame
 * losing focus and the frame gaining it. Neither argument is checked, so either reference may be
 * null.
 */
using System;


namespace Exporter.EventHandler
{
    public class ActiveFrameChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Both fields are set only in the constructor and exposed read-only, so every handler sees
        /// the same pair.
        /// </summary>
        private JALNOTIADivisionFrame m_OldActiveFrame;
        private JALNOTIADivisionFrame m_NewActiveFrame;

        /// <param name="oldActiveFrame">旧的活动画面的信息</param>
        /// <param name="newActiveFrame">新的活动画面的信息</param>
        public ActiveFrameChangeEventArgs(JALNOTIADivisionFrame oldActiveFrame, JALNOTIADivisionFrame newActiveFrame)
        {
            m_OldActiveFrame = oldActiveFrame;
            m_NewActiveFrame = newActiveFrame;
        }

        /// <summary>
        /// 旧的活动画面的信息
        /// </summary>
        public JALNOTIADivisionFrame OldActiveFrame
        {
            get { return m_OldActiveFrame; }
        }

        /// <summary>
        /// 新的活动画面的信息
        /// </summary>
        public JALNOTIADivisionFrame NewActiveFrame
        {
            get { return m_NewActiveFrame; }
        }
    }   
}
