using System;

namespace Exporter.EventHandler
{
    /// <summary>
    /// 返回主窗口激活的事件参数
    /// </summary>
    public delegate void MainWindowActiveChangedHandler(object sender,MainWindowActiveChangedEventArgs e);
}
