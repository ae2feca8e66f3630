/*
 * Carries a slider's new position from the sender to SliderPosChangeEventHandler handlers. The
 * value is set once in the constructor and only read afterward.
 */
using System;

namespace EditorDll.EventHandler
{
    /// <summary>定义slider位置改变的委托函数</summary>
    public delegate void SliderPosChangeEventHandler(object sender, SliderPosChangeEventArgs e);

    /// <summary>
    /// 长滑块位置改变触发事件参数定义
    /// </summary>
    public class SliderPosChangeEventArgs : EventArgs
    {
        /// <summary>
        /// No range is enforced; the value is passed through exactly as given.
        /// </summary>
        private double m_NewPos;

        /// <summary>
        /// 位置改变触发事件参数构造函数
        /// </summary>
        /// <param name="pos">新的位置值</param>
        public SliderPosChangeEventArgs(double pos)
        {
            m_NewPos = pos;
        }

        /// <summary>
        /// 新的位置值
        /// </summary>
        public double NewPos
        {
            get
            {
                return m_NewPos;
            }
        }
    }
}
