namespace EditorDll.EventHandler
{
    #region 活动画面改变

    /// <summary>活动画面改变时，委托的触发函数的定义</summary>
    public delegate void ActiveFrameChangeEventHandler(object sender,ActiveFrameChangeEventArgs e);

    #endregion

    /// <summary>A frame hands itself to the editor as the scene being worked on (marked/unmarked or made active).</summary>
    public delegate void SendDivisionFrameHandler(JALNOTIADivisionFrame frame, System.EventArgs e);
}
