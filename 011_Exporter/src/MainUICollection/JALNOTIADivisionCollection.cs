/*
 * Observable list of segments that also raises its own InsertItemed, RemoveItemed and ClearItemed
 * events after each insert, removal or clear, in addition to the standard CollectionChanged.
 * Handlers live in one EventHandlerList under three private key objects, so each event can be
 * subscribed and removed independently. Insert and remove arguments carry no data. The clear
 * argument reports how many items were dropped.
 */
using System;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Exporter.MainUIUitility;

namespace Exporter.MainUICollection
{
    public class JALNOTIADivisionCollection : ObservableCollection<JALNOTIADivision>
    {
        //利用EventHandlerList类来保存数量可变的事件 
        private readonly EventHandlerList m_Events = new EventHandlerList();

        //使用InsertItemKey来唯一标识InsertItem事件。 
        private readonly object m_InsertItemKey = new object();

        //使用RemoveItemKey来唯一标识RemoveItem事件。 
        private readonly object m_RemoveItemKey = new object();

        //使用ClearItemKey来唯一标识ClearItem事件。 
        private readonly object m_ClearItemKey = new object();

        #region Constructors
        public JALNOTIADivisionCollection()
        {
        }
        #endregion

        #region Events
        /// <summary> 
        /// 声明一个类型为InsertItemEventHandler的InsertItem事件。 
        /// 该事件（多路广播事件，可触发多个方法）可被外界动态的订阅和退订。 
        /// </summary> 
        public event InsertItemEventHandler InsertItemed
        {
            add { this.m_Events.AddHandler(this.m_InsertItemKey, value); }
            remove { this.m_Events.RemoveHandler(this.m_InsertItemKey, value); }
        }

        /// <summary> 
        /// 保护方法OnInsertItem用来触发InsertItem事件。 
        /// </summary> 
        protected virtual void OnInsertItem(InsertItemEventArgs e)
        {
            // The list returns null for a key with no handlers, and the null check turns that into
            // a no-op. The cast back to the specific handler type is needed because the list
            // stores plain delegates.
            InsertItemEventHandler handler = (InsertItemEventHandler)this.m_Events[this.m_InsertItemKey];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary> 
        /// 声明一个类型为RemoveItemEventHandler的RemoveItem事件。 
        /// 该事件（多路广播事件，可触发多个方法）可被外界动态的订阅和退订。 
        /// </summary> 
        public event RemoveItemEventHandler RemoveItemed
        {
            add { this.m_Events.AddHandler(this.m_RemoveItemKey, value); }
            remove { this.m_Events.RemoveHandler(this.m_RemoveItemKey, value); }
        }

        /// <summary> 
        /// 保护方法OnRemoveItem用来触发RemoveItem事件。 
        /// </summary> 
        protected virtual void OnRemoveItemed(RemoveItemEventArgs e)
        {
            RemoveItemEventHandler handler = (RemoveItemEventHandler)this.m_Events[this.m_RemoveItemKey];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary> 
        /// 声明一个类型为ClearItemEventHandler的ClearItem事件。 
        /// 该事件（多路广播事件，可触发多个方法）可被外界动态的订阅和退订。 
        /// </summary> 
        public event ClearItemEventHandler ClearItemed
        {
            add { this.m_Events.AddHandler(this.m_ClearItemKey, value); }
            remove { this.m_Events.RemoveHandler(this.m_ClearItemKey, value); }
        }

        /// <summary> 
        /// 保护方法OnClearItem用来触发ClearItem事件。 
        /// </summary> 
        protected virtual void OnClearItem(ClearItemEventArgs e)
        {
            ClearItemEventHandler handler = (ClearItemEventHandler)this.m_Events[this.m_ClearItemKey];
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region Overrite methods
        //重写插入项。类似重写List<T>类型的Add方法但是这里只是插入一个项目。 
        protected override void InsertItem(int index, JALNOTIADivision item)
        {
            // The base call runs first, so the item is already in the list and CollectionChanged
            // has fired before InsertItemed handlers run. Add and Insert both end up here.
            base.InsertItem(index, item);
            InsertItemEventArgs e = new InsertItemEventArgs();
            this.OnInsertItem(e);
        }

        //重写移除项 
        protected override void RemoveItem(int index)
        {
            // RemoveItemed handlers see the list without the item, and the arguments do not say
            // which index or item left.
            base.RemoveItem(index);
            RemoveItemEventArgs e = new RemoveItemEventArgs();
            this.OnRemoveItemed(e);
        }

        //重写清除方法。 
        protected override void ClearItems()
        {
            // The count must be read before base.ClearItems empties the list, because afterwards
            // it would be 0. Example: clearing five segments reports ClearCount 5.
            int clearCount = this.Count;  //拿到list中项目的数量 
            base.ClearItems();
            ClearItemEventArgs e = new ClearItemEventArgs(clearCount);
            this.OnClearItem(e);
        }
        #endregion
    }

    /// <summary>
    /// Empty argument types. Subscribers must inspect the collection itself to learn what changed.
    /// </summary>
    public class InsertItemEventArgs : EventArgs
    {
        public InsertItemEventArgs() { }
    }

    public class RemoveItemEventArgs : EventArgs
    {
        public RemoveItemEventArgs() { }
    }

    public class ClearItemEventArgs : EventArgs
    {
        private int m_ClearCount;

        public ClearItemEventArgs(int clearCount)
        {
            this.m_ClearCount = clearCount;
        }

        public int ClearCount
        {
            get { return m_ClearCount; }
        }
    }
}
