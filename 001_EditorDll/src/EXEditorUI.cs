/*
 * Editor window variant that stays off the taskbar and hands minimizing to its WPF owner:
 * minimizing it activates and minimizes the owner, and any other state is recorded in
 * nonMinimizeState.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonWrapper;

namespace EditorDll
{
    public class EXEditorUI : EditorUI
    {
        public EXEditorUI(MediaMessage mediaMessageSource): base(mediaMessageSource)
        {
            try
            {
                //不在任务栏显示
                this.ShowInTaskbar = false; 
            }
            catch
            {
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        protected override void OnStateChanged(EventArgs e)
        {
            try
            {
                latestState = this.WindowState;
                // Owner must be set; if it is null the exception falls into the empty catch and
                // base.OnStateChanged is never reached.
                if (this.WindowState == WindowState.Minimized)
                {
                    this.ShowInTaskbar = false;
                    //执行定制函数，发送最小化命令
                    this.Owner.Activate();
                    this.Owner.WindowState = WindowState.Minimized;
                }
                else
                {
                    this.ShowInTaskbar = false;
                    nonMinimizeState = this.WindowState;
                }
                base.OnStateChanged(e);
            }
            catch
            {
            }
        }

    }
}
