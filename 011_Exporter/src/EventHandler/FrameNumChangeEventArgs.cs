using System;

namespace Exporter.EventHandler
{
    /// <summary>
    /// 帧数改变事件参数
    /// </summary>
    public delegate void FrameNumChangeEventHandler(object sender,FrameNumChangeEventArgs e);
}
