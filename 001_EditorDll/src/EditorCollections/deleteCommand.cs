namespace EditorDll.EditorCollections
{
    /// <summary>
    /// Mirror of InsertCommand. Redo removes the division at the stored frame and clears the active
    /// frame, and Undo re-adds it with the stored Marked state and makes it active.
    /// </summary>
    public class DeleteCommand : ICommand
    {
        private EditorUI UIforDelete;
        //information of the target position will be delete in the seekbar
        private int i64FrameNo;
        //information of the state of target position will be delete in the seekbar
        private bool Marked;

        /// <summary>
        /// To construct a Delete command with UI information
        /// </summary>
        /// <param name="pointtoUI">
        /// A <see cref="EditorUI"/>
        /// </param>
        /// <param name="targetFrameNo">
        /// The position will be delete in the seekbar
        /// </param>
        /// <seealso cref="EditorUI.CurrentFrameNo"/>
        /// <param name="targetState">
        /// The state of the target position in the seekbar
        /// </param>
        /// <seealso cref="JALNOTIADivisionFrame.Marked"/>
        public DeleteCommand(EditorUI pointtoUI, int targetFrameNo, bool targetState)
        {
            UIforDelete = pointtoUI;
            i64FrameNo = targetFrameNo;
            // targetState must be the division's Marked state at deletion time, or Undo restores
            // it with a different mark.
            Marked = targetState;
        }

        /// <summary>
        /// To be compatible with COMMAND pattern but with nothing
        /// </summary>
        public void Operation()
        {
        }

        /// <summary>
        /// To do what Delete command in redo mode means
        /// </summary>
        public void Redo()
        {
            UIforDelete.RemoveDivision(i64FrameNo);
            UIforDelete.ActiveDivisionFrame = null;
        }

        /// <summary>
        /// To Undo what Delete command did in Redo function
        /// </summary>
        public void Undo()
        {
            JALNOTIADivisionFrame frame = UIforDelete.AddDivision(i64FrameNo, Marked, false);
            UIforDelete.ActiveDivisionFrame = frame;
        }
    }

}
