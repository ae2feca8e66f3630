/*
 * Records a merge of two divisions so it can be undone and redone; the merge itself happens before
 * construction, so Operation is empty. Redo gives the surviving division the kept mark and removes
 * the other one. Undo adds it back and restores the survivor's earlier mark.
 */
using System.Windows;

namespace EditorDll.EditorCollections
{
	/// <summary>
	/// 联合操作类
	/// </summary>
	public class UniteCommand:ICommand
	{
		#region 属性

		private EditorUI UIforUnite;//用于调用主UI函数
		private int MainFrameNo;//合并后剩下的，被Unite的Division的序号
		private int MinorFrameIndex;//被合并的Division的序号
		private bool MainFrameMark;//最终剩下的Division的Mark
		private bool MinorFrameMark;//被合并的Division的Mark

		#endregion

		#region 构造函数
		/// <summary>
		/// 构件UniteCommand,保存Unite入栈信息
		/// </summary>
		/// <param name="pointtoUI">所保存的实施类所在类，这样才能执行操作</param>
		/// <param name="MainNo">被合并之后剩下的Division的序号</param>
		/// <param name="MainMark">被合并之后剩下的Division的Mark标记</param>
		/// <param name="MinorIndex">被合并的Division的序号</param>
		/// <param name="MinorMark">被合并的Division的Mark标记</param>
		public UniteCommand(EditorUI pointtoUI, int MainNo, bool MainMark, int MinorIndex, bool MinorMark)
		{
			//保存所有属性
			this.UIforUnite = pointtoUI;
			this.MainFrameNo = MainNo;
			this.MainFrameMark = MainMark;
			this.MinorFrameIndex = MinorIndex;
			this.MinorFrameMark = MinorMark;
		}
		#endregion
		#region 函数实现
		/// <summary>
		/// 对UniteDivision的操作者，但是为了统一接口，所以由构造函数实现。
		/// </summary>
		public void Operation()
		{
		}

		/// <summary>
		/// 由Undo()直接进行Unite的Redo，因为Unite的Redo其实只是单纯的Unite操作
		/// </summary>
		public void Redo()
		{
			UIforUnite.IsChangeMarkAction = false;
			// The mark is set before RemoveDivision so that MinorFrameIndex still points into the
			// collection as it was with both divisions present. Removing first could shift that
			// index.
			UIforUnite.JALNOTIADivisionFrameCollection[MinorFrameIndex].Marked = MainFrameMark;
			UIforUnite.RemoveDivision(MainFrameNo);
			UIforUnite.ActiveDivisionFrame = null;
		}

		/// <summary>
		/// 由Undo()实现Unite本来就没有进行操作所以我们要将其增添回来，
		/// 但是因为拆除之后作用到undo中所以其mark记录是真实的
		/// </summary>
		public void Undo()
		{
			//再次添加Division
			UIforUnite.AddDivision(MainFrameNo, MainFrameMark, false);
			// The division is re-added first, so the collection again has the layout
			// MinorFrameIndex refers to. The flag is then cleared just before the Marked
			// assignment, as in Redo.
			UIforUnite.IsChangeMarkAction = false;
			//添加完成之后回复预先保持的Mark信息
			UIforUnite.JALNOTIADivisionFrameCollection[MinorFrameIndex].Marked = MinorFrameMark;
		}
		#endregion
	}
}
