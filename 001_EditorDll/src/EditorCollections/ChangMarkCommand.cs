namespace EditorDll.EditorCollections
{
	/// <summary>
	/// 改变Mark属性操作命令类
	/// </summary>
	/// <remarks>
    /// 和SplitCommand这种需要新建的函数不同，
    /// 这种操作比较简单，所以可以直接将其余需要的东东存在这里面，
    /// 之后执行
	/// </remarks>
	public class ChangMarkCommand:ICommand
	{
		#region 属性
		/// <summary>
		/// Only the pre-change mark is stored. Redo derives the new value by negating it, so this
		/// command assumes the change was a toggle.
		/// </summary>
		private EditorUI m_UIforChangMark;//调用主调者，用于执行改变Mark函数
		private int m_FrameIndex;//改变哪一个的Mark属性
		private bool m_DivisionMarked;//Mark属性值
		#endregion

		#region 构造函数
		/// <summary>
		/// 初始化ChangMarkAction信息
		/// </summary>
		/// <param name="pointtoUI">主控制类，为了可以ingoreMarkPageValueChanged</param>
		/// <param name="frameIndex">修改的Division序号</param>
		/// <param name="marked">改动前Mark属性</param>
		public ChangMarkCommand(EditorUI pointtoUI, int frameIndex, bool marked)
		{
			m_UIforChangMark = pointtoUI;
			// Index into JALNOTIADivisionFrameCollection. It must still be valid when Undo or Redo
			// runs, or the indexer access fails.
			m_FrameIndex = frameIndex;
			// Value from before the change; for example false here means Redo sets true and Undo
			// sets false.
			m_DivisionMarked = marked;
		}
		#endregion

        #region 函数实现
        /// <summary>
        /// 接口保留
        /// </summary>
        public void Operation()
        {
        }
        /// <summary>
        /// 将Mark属性设为改动后的值，实现redo
        /// </summary>
        public void Redo()
        {
			// Cleared before Marked is assigned, in both Redo and Undo.
			m_UIforChangMark.IsChangeMarkAction = false;
			m_UIforChangMark.JALNOTIADivisionFrameCollection[m_FrameIndex].Marked = !m_DivisionMarked;
        }
        /// <summary>
        /// 恢复改动前的Mark属性，实现undo
        /// </summary>
        public void Undo()
        {
			m_UIforChangMark.IsChangeMarkAction = false;
			m_UIforChangMark.JALNOTIADivisionFrameCollection[m_FrameIndex].Marked = m_DivisionMarked;
        }
        #endregion
	}
}
