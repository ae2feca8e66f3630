namespace EditorDll.EditorCollections
{
    /// <summary>命令模式的基础接口</summary>
    public interface ICommand
    {
        /// <summary>进行操作</summary>
        void Operation();

        /// <summary>ctrlY 重做</summary>
        void Redo();

        /// <summary>撤销 ctrlZ 操作</summary>
        void Undo();
    }
}
