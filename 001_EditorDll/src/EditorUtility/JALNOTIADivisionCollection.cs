/*
 * Observable list of a video's divisions. Besides the standard collection-changed notification, it
 * raises three custom events after an item is inserted or removed or the list is cleared. Handlers
 * are stored in one EventHandlerList under private key objects. The clear event reports how many
 * items went, so a listener can adjust a running total. The insert and remove arguments carry no
 * index or item, only the fact that one change happened.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace EditorDll.EditorUtility
{
    /// <summary>
    /// 插入片段时触发的代理
    /// </summary>
    public delegate void InsertItemEventHandler(object sender, InsertItemEventArgs e);

    /// <summary>
    /// 移除片段时触发的代理
    /// </summary>
    public delegate void RemoveItemEventHandler(object sender, RemoveItemEventArgs e);

    /// <summary>
    /// 清空所有项时触发的代理
    /// </summary>
    public delegate void ClearItemEventHandler(object sender, ClearItemEventArgs e);

    /// <summary>
    /// 素材的片段列
    /// </summary>
    public class JALNOTIADivisionCollection : ObservableCollection<JALNOTIADivision>
    {
        /// <summary>
        /// 事件处理的代码
        /// </summary>
        private readonly EventHandlerList m_Events = new EventHandlerList();

        /// <summary>
        /// 片段插入事件关键字
        /// </summary>
        private readonly object m_InsertItemKey = new object();

        /// <summary>
        /// 片段删除事件关键字
        /// </summary>
        private readonly object m_RemoveItemKey = new object();

        /// <summary>
        /// 片段列清空事件关键字
        /// </summary>
        private readonly object m_ClearItemKey = new object();

        public JALNOTIADivisionCollection()
        {
        }

        /// <summary>
        /// 插入一个片段时触发的事件
        /// </summary>
        public event InsertItemEventHandler InsertItemed
        {
            add
            {
                // Handlers added under the same key are combined, so several listeners can share
                // one event; removal needs an equal delegate, meaning the same target and method.
                m_Events.AddHandler(m_InsertItemKey, value);
            }
            remove
            {
                m_Events.RemoveHandler(m_InsertItemKey, value);
            }
        }

        protected virtual void OnInsertItem(InsertItemEventArgs e)
        {
            // Fetches the combined delegate for the key when the event is raised; it is null when
            // no handler is registered, and the check then skips the call.
            InsertItemEventHandler insertItemed = (InsertItemEventHandler)m_Events[m_InsertItemKey];
            if (insertItemed != null)
            {
                insertItemed(this, e);
            }
        }

        /// <summary>
        /// 删除一个片段时触发的事件
        /// </summary>
        public event RemoveItemEventHandler RemoveItemed
        {
            add
            {
                m_Events.AddHandler(m_RemoveItemKey, value);
            }
            remove
            {
                m_Events.RemoveHandler(m_RemoveItemKey, value);
            }
        }

        protected virtual void OnRemoveItemed(RemoveItemEventArgs e)
        {
            RemoveItemEventHandler removeItemed = (RemoveItemEventHandler)m_Events[m_RemoveItemKey];

            if (removeItemed != null)
            {
                removeItemed(this, e);
            }
        }

        /// <summary>
        /// 清空所有片段时触发的事件
        /// </summary>
        public event ClearItemEventHandler ClearItemed
        {
            add
            {
                m_Events.AddHandler(m_ClearItemKey, value);
            }
            remove
            {
                m_Events.RemoveHandler(m_ClearItemKey, value);
            }
        }

        protected virtual void OnClearItem(ClearItemEventArgs e)
        {
            ClearItemEventHandler clearItemed = (ClearItemEventHandler)m_Events[m_ClearItemKey];
            if (clearItemed != null)
            {
                clearItemed(this, e);
            }
        }

        /// <summary>
        /// 当插入片段时引发的事件
        /// </summary>
        protected override void InsertItem(int index, JALNOTIADivision item)
        {
            // The base insert runs first, so handlers already see the new item in Count. Replacing
            // or moving an item goes through SetItem or MoveItem, which raise none of the three
            // custom events.
            base.InsertItem(index, item);

            InsertItemEventArgs e = new InsertItemEventArgs();
            OnInsertItem(e);
        }


        /// <summary>
        /// 当移除一个片段时引发事件
        /// </summary>
        protected override void RemoveItem(int index)
        {
            // Raised after a single removal; Clear does not pass through RemoveItem and uses the
            // clear event instead.
            base.RemoveItem(index);

            OnRemoveItemed(new RemoveItemEventArgs());

        }

        /// <summary>
        /// 当清空所有片段时引发的事件
        /// </summary>

        protected override void ClearItems()
        {
            // Count is captured before clearing because it is zero afterwards: clearing five
            // divisions reports ClearCount 5, and clearing an empty list still raises the event
            // with 0.
            int count = this.Count;
            base.ClearItems();

            OnClearItem(new ClearItemEventArgs(count));
        }
    }

    public class InsertItemEventArgs : EventArgs
    {
        public InsertItemEventArgs()
        {

        }
    }

    public class RemoveItemEventArgs : EventArgs
    {
        public RemoveItemEventArgs()
        { 
        }
    }

    /// <summary>
    /// Carries the number of divisions removed by a clear, fixed at construction.
    /// </summary>
    public class ClearItemEventArgs : EventArgs
    {
        private int m_ClearCount;

        public ClearItemEventArgs(int clearCount)
        {
            m_ClearCount = clearCount;
        }


        public int ClearCount
        {
            get 
            {
                return m_ClearCount;
            }
        }
    }
}
