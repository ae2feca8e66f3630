using System;
using System.Windows.Forms;

namespace VistaFileOpenDialog
{
    /// <summary>
    /// Save-file dialog of the editor over the Windows common file dialog (WinForms' SaveFileDialog
    /// shows the Vista-style dialog): Init, set the folder and filter, ShowDialog, GetFileName, Dispose.
    /// </summary>
    public class VistaSaveDialog : IDisposable
    {
        private SaveFileDialog m_dialog;

        public void Init()
        {
            m_dialog = new SaveFileDialog();
        }

        public void SetInitFolder(string folder)
        {
            m_dialog.InitialDirectory = folder;
        }

        /// <summary>Filter in the "description|*.ext" form.</summary>
        public void SetFileType(string filter)
        {
            m_dialog.Filter = filter;
        }

        /// <summary>True when the user chose a file name.</summary>
        public bool ShowDialog(IntPtr owner)
        {
            return m_dialog.ShowDialog(new OwnerWindow(owner)) == DialogResult.OK;
        }

        public string GetFileName()
        {
            return m_dialog.FileName;
        }

        public void Dispose()
        {
            m_dialog.Dispose();
        }

        private class OwnerWindow : IWin32Window
        {
            private readonly IntPtr m_handle;

            public OwnerWindow(IntPtr handle)
            {
                m_handle = handle;
            }

            public IntPtr Handle
            {
                get { return m_handle; }
            }
        }
    }
}
