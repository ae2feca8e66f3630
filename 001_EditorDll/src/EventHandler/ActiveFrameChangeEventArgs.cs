namespace EditorDll.EventHandler {
    using System;

    /// <summary>
    /// class for active frame change event.
    /// </summary>
    public class ActiveFrameChangeEventArgs : EventArgs {
        /// <summary>
        /// old active frame
        /// </summary>
        private JALNOTIADivisionFrame m_OldActiveFrame;
        /// <summary>
        /// new active frame
        /// </summary>
        private JALNOTIADivisionFrame m_NewActiveFrame;

        /// <summary>
        /// ctor.
        /// </summary>
        public ActiveFrameChangeEventArgs(JALNOTIADivisionFrame oldActiveFrame, JALNOTIADivisionFrame newActiveFrame) {
            m_OldActiveFrame = oldActiveFrame;
            m_NewActiveFrame = newActiveFrame;
        }

        /// <summary>
        /// Get old active frame
        /// </summary>
        public JALNOTIADivisionFrame OldActiveFrame {
            get {
                return m_OldActiveFrame;
            }
        }

        /// <summary>
        /// get new active frame
        /// </summary>
        public JALNOTIADivisionFrame NewActiveFrame {
            get {
                return m_NewActiveFrame;
            }
        }

    }
}
