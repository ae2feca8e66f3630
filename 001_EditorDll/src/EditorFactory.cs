namespace EditorDll
{
	/// <summary>
	/// EditorUI产生器
	/// </summary>
	public static class EditorFactory
	{
		/// <summary>
		/// 编辑类型
		/// </summary>
		public const string EXEDITOR = "EXEDITOR";
		/// <summary>
		/// 提交类型
		/// </summary>
		public const string TJEDITOR = "TJEDITOR";

		/// <summary>
		/// 产生相应类型的EditorUI
		/// </summary>
		/// <param name="editorType">编辑类型</param>
		/// <param name="outPut">输出路径</param>
		/// <param name="filePath">VCE路径</param>
		/// <param name="mediaMessageSource">素材集</param>
		/// <returns>产生的EditorUI</returns>
		public static EditorUI EditorGenerator(string editorType, string outPut, string filePath, MediaMessage mediaMessageSource)
		{
			// outPut and filePath are used only by the TJ editor.
			switch (editorType)
			{
				case EXEDITOR:
					{
						return new EXEditorUI(mediaMessageSource);
					}
				case TJEDITOR:
					{
						return new TJEditorUI(mediaMessageSource,outPut,filePath);
					}
			}
			// Any unrecognised type, including null, falls back to the EX editor.
			return new EXEditorUI(mediaMessageSource);
		}
	}
}
