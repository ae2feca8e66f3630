namespace EditorDll.EditorCollections
{
    // -----------------------------------------------------------------------
    //   modify command (uses with command pattern) 
    // -----------------------------------------------------------------------
    public class ModifyCommand : ICommand
    {
        private EditorUI UIforModify;   //UI          
        private int OldFrameNo;         //The place of the division will be changed
        private int NewFrameNo;         //The new place of the division

        /// <summary>
        /// To construct a modify command with UI information
        /// </summary>
        /// <param name="pointtoUI">
        /// A <see cref="EditorUI"/>
        /// </param>
        /// <param name="OldNo">
        /// The original place of the division
        /// </param>
        /// <param name="NewNo">
        /// The new location of the division 
        /// </param>
        public ModifyCommand(EditorUI pointtoUI, int OldNo, int NewNo)
        {
            // Both frame numbers are fixed here, so repeated undo and redo always move between the
            // same two positions.
            UIforModify = pointtoUI;
            OldFrameNo = OldNo;
            NewFrameNo = NewNo;
        }

        /// <summary>
        /// To be compatible with COMMAND pattern but with nothing
        /// </summary>
        public void Operation()
        {
        }

        /// <summary>
        /// To do what Modify command in redo mode means
        /// </summary>
        public void Redo()
        {
            //Delete the old division then create a new one
            UIforModify.UpdateMove(OldFrameNo, NewFrameNo);
        }

        /// <summary>
        /// To Undo what Modify command in undo mode means
        /// </summary>
        public void Undo()
        {
            // Same call as Redo with the arguments swapped, moving the division from NewFrameNo
            // back to OldFrameNo.
            UIforModify.UpdateMove(NewFrameNo, OldFrameNo);
        }
    }
}
