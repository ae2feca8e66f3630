using System.Linq;

namespace EditorDll.EditorCollections
{
    /// <summary>
    /// Undo removes the division at the stored frame and clears the active frame. Redo re-adds it
    /// with the captured Marked state and makes it active.
    /// </summary>
    public class InsertCommand : ICommand
    {
        private EditorUI UIforInsert;
        //The place to insert IFrame
        private int i64FrameNo;
        //bool of IFrame will be marked as blue background color or not.
        private bool Marked;

        /// <summary>
        /// To construct a insert command with UI information
        /// </summary>
        /// <param name="pointtoUI">
        /// A <see cref="EditorUI"/>
        /// </param>
        /// <param name="index">
        /// The index of the division frame in the UI information,
        /// from which the frame no and the marked state are taken
        /// </param>
        public InsertCommand(EditorUI pointtoUI, int index)
        {
            UIforInsert = pointtoUI; ;
            // Frame number and Marked are copied now, so later changes to that division are not
            // reflected. index must be valid in JALNOTIADivisionFrameCollection.
            i64FrameNo = pointtoUI.JALNOTIADivisionFrameCollection[index].FrameNo;
            Marked = pointtoUI.JALNOTIADivisionFrameCollection[index].Marked;
        }

        /// <summary>
        /// To be compatible with COMMAND pattern but with nothing
        /// </summary>
        public void Operation()
        {
        }

        /// <summary>
        /// To do what Insert command means in redo mode
        /// </summary>
        public void Redo()
        {
            JALNOTIADivisionFrame frame = UIforInsert.AddDivision(i64FrameNo, Marked, false);
            UIforInsert.ActiveDivisionFrame = frame;
        }

        /// <summary>
        /// To Undo what Insert command did in Redo function
        /// </summary>
        public void Undo()
        {
            UIforInsert.RemoveDivision(i64FrameNo);
            UIforInsert.ActiveDivisionFrame = null;
        }
    }
}
