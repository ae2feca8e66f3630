/*
 * Keeps up to ten undo or redo commands in a list used as a stack. Push appends at the end, Pop
 * takes from the end, and m_count is kept equal to the list length.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace EditorDll.EditorCollections
{
	/// <summary>
	/// 限制回退次数的撤销重做类
	/// </summary>
	public class limitedstack
	{
		#region 属性
		private Collection<ICommand> limitecollection = new Collection<ICommand>();/* 用于存放动作(撤销、重做)*/
		private int m_count;/*计数器*/
		/// <summary>
		/// 计数器
		/// </summary>
		public int Count
		{
			get { return m_count; }
		}
		#endregion

		#region 实际功能函数
		/// <summary>
		/// 将操作入栈
		/// </summary>
        /// <param name="newcommand">要存的操作</param>
		public void Push(ICommand newcommand)
		{
            // When the stack is full, the oldest entry at index 0 is dropped. Nine items then
            // remain, so Insert at 9 appends the new command and the count stays at 10.
            if (m_count >= 10)
			{
				limitecollection.RemoveAt(0);
				limitecollection.Insert(9, newcommand);
			}
			else
			{
				limitecollection.Add(newcommand);
				m_count++;
			}
		}
		/// <summary>
		/// 得到最近的有效操作并将其从栈内去掉
		/// </summary>
		/// <returns>从池子中得到的信息</returns>
		public ICommand Pop()
		{
			// An empty stack returns null instead of throwing.
			if (m_count < 1)
			{
				m_count = 0;
				return null;
			}
			else
			{
				ICommand tempCommand = limitecollection[m_count - 1];
				limitecollection.RemoveAt(m_count - 1);
				m_count--;
				return tempCommand;
			}
		}
		/// <summary>
		/// 清空池子函数
		/// </summary>
		public void Clear()
		{
			limitecollection.Clear();
			m_count = 0;
		}
		#endregion
	}
}
