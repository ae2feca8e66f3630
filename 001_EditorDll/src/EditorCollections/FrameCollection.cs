/*
 * Ordered list of division frames for one video, each with a start frame number and a marked flag,
 * plus the total frame count FrameNum. GetAppendIndex finds where a new start frame belongs, so
 * inserting at that index keeps FrameNo ascending. GetFrameMarkedStatus relies on that order to
 * find the division covering a frame. Every insert or remove recomputes the per-item up, down,
 * modify and general menu flags from each item's position and marking.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace EditorDll.EditorCollections
{
    public class FrameCollection : ObservableCollection<JALNOTIADivisionFrame>
    {
        public FrameCollection()
        {
            this.CollectionChanged += new NotifyCollectionChangedEventHandler(FrameCollection_CollectionChanged);
        }
        void FrameCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Upper bound for valid start frames in GetAppendIndex; adding or removing items does not
        /// change it.
        /// </summary>
        private int m_FrameNum;

        public int FrameNum
        {
            get { return m_FrameNum; }
            set { m_FrameNum = value; }
        }

        public bool GetFrameMarkedStatus(int iFrameNo)
        {
            // Scanning from the end returns the flag of the last division starting at or before
            // the frame, which is the one containing it. For starts 0, 100 and 250, frame 180
            // gives the flag of the item at 100. If every start is after the frame, or the list is
            // empty, the result is true.
            for(int nIndex = Count - 1; nIndex >= 0; nIndex--)
            {
                if (this[nIndex].FrameNo <= iFrameNo)
                {
                    return this[nIndex].Marked;
                }
            }

            return true;
        }

        /// <summary>
        /// 计算新的节点位置，插入到该位置，得到的是元素前的位置
        /// </summary>
        public int GetAppendIndex(int i64FrameNo)
        {
            // Returns -2 for a frame outside 0..FrameNum and -1 when a division already starts
            // there. Otherwise it returns the index of the first larger start, or Count to append.
            // For example, starts 0, 100 and 250 with frame 180 give 2.
            if (i64FrameNo < 0 || i64FrameNo > m_FrameNum)
            {
                return -2;
            }
            
            int nIndex = 0;
            for (; nIndex < Count; nIndex++)
            {
                if (i64FrameNo == this[nIndex].FrameNo)
                {
                    return -1;
                }

                if (i64FrameNo < this[nIndex].FrameNo)
                {
                    return nIndex;
                }
            }

            return nIndex;
        }

        protected override void InsertItem(int index, JALNOTIADivisionFrame item)
        {
            base.InsertItem(index, item);
            SetMenuState();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            SetMenuState();
        }

        /// <summary>
        /// 添加或删除夹子时刷新相关菜单的enable状态
        /// </summary>
        private void SetMenuState()
        {
            try
            {
                // A lone division is forced marked and has every menu flag turned off.
                if (Count == 1)
                {
                    Items[0].MenuItemUpEnable = false;
                    Items[0].MenuItemEnable = false;
                    Items[0].MenuItemModifyEnable = false;
                    Items[0].MenuItemDownEnable = false;
                    Items[0].Marked = true;
                    return;
                }

                int nSelectedCount = 0;
                int nLastIndex = -1;

                for (int nIndex = 0; nIndex < Count; nIndex++)
                {
                    //所有菜单都可使用
                    Items[nIndex].MenuItemUpEnable = true;
                    Items[nIndex].MenuItemModifyEnable = true;
                    Items[nIndex].MenuItemDownEnable = true;
                    Items[nIndex].MenuItemEnable = true;
                    if (Items[nIndex].Marked)
                    {
                        nSelectedCount++;
                        nLastIndex = nIndex;
                    }
                }

                //第一个元素不能和上一个交换，上移,修改列表位置没有变化
                Items[0].MenuItemModifyEnable = false;
                Items[0].MenuItemUpEnable = false;
                
                //最后一个元素不能和下一个交换
                Items[Count - 1].MenuItemDownEnable = false;

                // When exactly one division is marked, it loses its up and general flags, and the
                // item before it loses its down flag.
                if (nSelectedCount == 1)
                {
                    Items[nLastIndex].MenuItemUpEnable = false;
                    if (nLastIndex > 0)
                    {
                        Items[nLastIndex - 1].MenuItemDownEnable = false;
                    }


                    Items[nLastIndex].MenuItemEnable = false;
                }
            }
            catch
            {
            }
        }
    }
}
