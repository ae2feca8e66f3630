using System.Linq;

namespace EditorDll.EditorCollections
{
    /// <summary>
    /// OperationCommand only records the command and runs nothing. It also empties the redo stack,
    /// so any new operation drops the redo history. Undo and redo move one command between the
    /// stacks and do nothing when the source stack is empty.
    /// </summary>
    public class CommandManager
    {
        /// <summary>
        /// Undo Pool
        /// </summary>
        private limitedstack m_UndoStack = new limitedstack();

        /// <summary>
        /// Redo Pool
        /// </summary>
        private limitedstack m_RedoStack = new limitedstack();

        /// <summary>
        /// Execute the command and push to undo stack. 
        /// </summary>
        /// <param name="command">
        /// A <see cref="ICommand"/>
        /// </param>
        public void OperationCommand(ICommand command)
        {
            // Push current command to undostack
            m_UndoStack.Push(command);
            // Clear the redo stack
            m_RedoStack.Clear();
        }

        /// <summary>
        /// Redo the command from redo stack and push to undo stack.
        /// </summary>
        public void RedoCommand()
        {
            
            if (this.RedoStack.Count > 0)
            {
                // The command leaves the redo stack before Redo runs. If Redo throws, it ends up
                // on neither stack.
                ICommand cmd = m_RedoStack.Pop();
                cmd.Redo();
                m_UndoStack.Push(cmd);
            }
        }

        /// <summary>
        /// Undo the operation and push to redo stack.
        /// If the Count of Undo stack is 0, then this function has no effect.
        /// </summary>
        public void UndoCommand()
        {
            if (this.UndoStack.Count > 0)
            {
                // The command leaves the undo stack before Undo runs. If Undo throws, it ends up
                // on neither stack.
                ICommand cmd = m_UndoStack.Pop();
                cmd.Undo();
                m_RedoStack.Push(cmd);
            }
        }

        /// <summary>
        /// The undo pool
        /// </summary>
        public limitedstack UndoStack
        {
            get
            {
                return m_UndoStack;
            }
        }

        /// <summary>
        /// The redo pool
        /// </summary>
        public limitedstack RedoStack
        {
            get
            {
                return m_RedoStack;
            }
        }
    }
}
