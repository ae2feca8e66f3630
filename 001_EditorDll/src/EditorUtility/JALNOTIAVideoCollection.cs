/*
 * Observable list of source videos that caps a combined total at 500, where each video counts one
 * plus its number of divisions. It subscribes to each added video's division events, so the total
 * follows later division inserts, removals and clears, and it unsubscribes on removal. A video
 * that would push the total past the cap is not inserted. Instead, a localized message with its
 * file name goes into an error collection that BeginInsert creates or empties and EndInsert
 * clears.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Exporter.FileExportCollections;

namespace EditorDll.EditorUtility
{
    /// <summary>
    /// 最大画像数超过制限值时引发事件的代理
    /// </summary>
    public delegate void MaximumedEventHandler(object sender, MaximumedEventArgs e);

    public class JALNOTIAVideoCollection : ObservableCollection<JALNOTIAVideoInfo>, INotifyPropertyChanged
    {
        /// <summary>
        /// 最大帧数的规定值
        /// </summary>
        public const int MAX_VALUE = 500;
        /// <summary>
        /// 最大素材数为一指定值时引发的事件
        /// </summary>
        public event MaximumedEventHandler Maximumed
        {
            add
            {
                m_maximumed += value;
            }
            remove
            {
                m_maximumed -= value;
            }   
        }

        /// <summary>
        /// Invokes the handlers added through Maximumed, if there are any.
        /// </summary>
        protected virtual void OnMaximumed(MaximumedEventArgs e)
        {
            if (m_maximumed != null)
            {
                m_maximumed(this, e);
            }
        }

        /// <summary>
        /// 目前帧数
        /// </summary>
        public int AllCount
        {
            // Combined count of videos and their divisions, not the number of videos; InsertItem
            // shows how each video adds to it.
            get { return m_AllCount; }
        }

        public JALNOTIAVideoCollection()
        {
            
        }

        /// <summary>
        /// 插入一个元素到OMSVideoCollection时进行判断和处理
        /// </summary>
        protected override void InsertItem(int index, JALNOTIAVideoInfo item)
        {
            int tmpCount = 0;
           
            // Later division inserts are not checked against the cap, so the total can already
            // exceed 500, in which case this test rejects every further video.
            if (m_AllCount <= MAX_VALUE)
            {
                // A null item is ignored silently while the total is within the cap.
                if (item != null)
                {
                    // With 495 counted, a video holding 4 divisions adds 5 and reaches 500, which
                    // is accepted; one holding 5 divisions would reach 501 and is rejected.
                    tmpCount = item.DivisionCellection.Count + 1;
                    if ((m_AllCount + tmpCount) <= MAX_VALUE)
                    {

                        m_AllCount += tmpCount;

                        // These subscriptions keep the total in step with later division edits.
                        // They are removed when a video is taken out by RemoveItem.
                        item.DivisionCellection.InsertItemed 
                            += new InsertItemEventHandler(DivisionCellection_InsertItemed);

                        item.DivisionCellection.RemoveItemed
                            += new RemoveItemEventHandler(DivisionCellection_RemoveItemed);

                        item.DivisionCellection.ClearItemed
                            += new ClearItemEventHandler(DivisionCellection_ClearItemed);

                        base.InsertItem(index, item);
                    }
                    else
                    {
                        // Recording the rejection needs the error collection, so BeginInsert must
                        // run before inserting.
                        fileExporterCollection.Add(FileExporterInfoFactory.GetFileInfo("EXP_MES_TOO_MUCH_SCENES_S", System.IO.Path.GetFileName(item.FileName)));
                    }
                }
            }
            else
            {
                fileExporterCollection.Add(FileExporterInfoFactory.GetFileInfo("EXP_MES_TOO_MUCH_SCENES_S", System.IO.Path.GetFileName(item.FileName)));
            }
        }

        /// <summary>
        /// 清除所有项时，清除所有片段数
        /// </summary>
        void DivisionCellection_ClearItemed(object sender, ClearItemEventArgs e)
        {
            // Subtracts the size reported by the division collection's clear; the video itself
            // stays counted.
            m_AllCount -= e.ClearCount;
        }
        /// <summary>
        /// 移除一个元素时，片段数-1并且剩余帧数+
        /// </summary>
        protected override void RemoveItem(int index)
        {
            JALNOTIAVideoInfo jalnotiaVideoInfo = this[index];

            // The size is read before the base removal. The handlers are detached with new
            // delegate instances, which still works because delegates compare equal by target and
            // method.
            int tmpCount = jalnotiaVideoInfo.DivisionCellection.Count + 1;
            jalnotiaVideoInfo.DivisionCellection.InsertItemed
                -= new InsertItemEventHandler(DivisionCellection_InsertItemed);
            jalnotiaVideoInfo.DivisionCellection.RemoveItemed
                -= new RemoveItemEventHandler(DivisionCellection_RemoveItemed);
            jalnotiaVideoInfo.DivisionCellection.ClearItemed
                -= new ClearItemEventHandler(DivisionCellection_ClearItemed);
            base.RemoveItem(index);

            m_AllCount -= tmpCount;
        }

        protected override void ClearItems()
        {
            // Resets the total, since no video remains.
            m_AllCount = 0;
            base.ClearItems();
        }

        /// <summary>
        /// 移除一个片段时，总片段数-1
        /// </summary>
        void DivisionCellection_RemoveItemed(object sender, RemoveItemEventArgs e)
        {
            m_AllCount--;
        }

        /// <summary>
        /// 插入一个片段时，总片段数+
        /// </summary>
        void DivisionCellection_InsertItemed(object sender, InsertItemEventArgs e)
        {
            m_AllCount++;
        }

        #region Inner Method/Variable
        private event MaximumedEventHandler m_maximumed;

        /// <summary>
        /// 总片段数
        /// </summary>
        private int m_AllCount;

        FileExporterCollection fileExporterCollection;

        #endregion

        /// <summary>
        /// 帧数上限开始统计信息
        /// </summary>
        public void BeginInsert()
        {
            if (fileExporterCollection == null)
            {
                fileExporterCollection = new FileExporterCollection();
            }
            else
            {
                fileExporterCollection.Clear();
            }
        }

        /// <summary>
        /// 帧数到达上限，结束统计信息
        /// </summary>
        public void EndInsert()
        {
            // Empties the collected messages, so ErrorCollection must be read before this call.
            fileExporterCollection.Clear();
        }

        public FileExporterCollection ErrorCollection
        {
            get { return fileExporterCollection; }
        }
    }

    /// <summary>
    /// Hands an error collection to Maximumed handlers.
    /// </summary>
    public class MaximumedEventArgs : EventArgs
    {
        private FileExporterCollection m_fileExporterCollection;

        public MaximumedEventArgs(FileExporterCollection fileExporterCollection)
        {
            m_fileExporterCollection = fileExporterCollection;
        }

        public FileExporterCollection FileExporterCollection
        {
            get { return m_fileExporterCollection; }
        }
    }
}
