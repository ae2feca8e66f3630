/*
 * Runs a short count-up animation on the page's progress bar each time the page loads. A Windows
 * Forms timer ticks every 20 ms and writes 401 through 500 into proMain, one value per tick, then
 * stops itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace Exporter
{
    /// <summary>
    /// DiscBuringDispose.xaml 的交互逻辑
    /// </summary>
    public partial class DiscBuringDispose : Page
    {
        System.Windows.Forms.Timer m_AnimationTimer;
        int m_UIIndex;
        public DiscBuringDispose()
        {
            InitializeComponent();
        }

        private void On_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_AnimationTimer != null)
            {
                m_AnimationTimer = null;
            }
            m_AnimationTimer = new System.Windows.Forms.Timer();
            m_AnimationTimer.Interval = 20;
            // 跟踪timer 事件
            m_AnimationTimer.Tick += new System.EventHandler(OnTimer);
            m_AnimationTimer.Start();
            // The first tick shows 401 and the tick that shows 500 stops the timer, so 100 ticks
            // run, about two seconds at 20 ms.
            m_UIIndex = 401;
        }
        /// <summary>
        /// 数字跳动
        /// </summary>
        private void OnTimer(Object target, EventArgs args)
        {
            proMain.Value = m_UIIndex;
            if (m_UIIndex == 500)
            {
                m_AnimationTimer.Stop();
            }
            m_UIIndex++;
        }
    }
}
