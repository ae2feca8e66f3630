using System;

namespace Exporter.EventHandler
{
    /// <summary>定义slider位置改变的委托函数</summary>
    public delegate void SliderPosChangeEventHandler(object sender, SliderPosChangeEventArgs e);
}
