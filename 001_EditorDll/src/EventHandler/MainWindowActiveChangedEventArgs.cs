using System;

namespace EditorDll.EventHandler
{
    /// <summary>
    /// Editor窗体被激活消息事件参数
    /// </summary>
    public class MainWindowActiveChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 窗体激活状态
        /// </summary>
        private bool isActive;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="isActive">窗体激活状态</param>
        public MainWindowActiveChangedEventArgs(bool isActive)
        {
            this.isActive = isActive;
        }

        /// <summary>
        /// isActive属性
        /// </summary>
        public bool IsActive
        {
            // The property exposes the stored activation state for reading and writing.
            get
            {
                return isActive;
            }
            set
            {
                if (isActive != value)
                {
                    isActive = value;
                }
            }
        }
    }
}
