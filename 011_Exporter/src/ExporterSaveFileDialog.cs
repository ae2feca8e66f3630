/*
 * Adapts the shared Vista-style file dialog to the ISaveFileDialog contract. Callers set the
 * title, owner handle, start folder, filter and a default name, then call Show. Show copies these
 * into a FileDialogOption and opens the save dialog through the VistaFileDialgEx singleton. The
 * returned path is kept in SaveFileName, and whether it is empty decides what Show reports.
 */
using System;
using VistaFileOpenDialog;

namespace Exporter
{
    class ExporterSaveFileDialog : ISaveFileDialog
    {
        /// <summary>
        /// Empty until Show runs; after that it holds whatever path the last Show returned.
        /// </summary>
        private string m_saveFileName = string.Empty;
        private string m_defaultSaveFileName = string.Empty;
        private bool m_Multiselect = false;
        private string m_title = string.Empty;
        private IntPtr m_hwnd = IntPtr.Zero;
        private string m_InitialDirectory = string.Empty;
        private string m_Filter = string.Empty;

        public string SaveFileName
        {
            get { return m_saveFileName; }
        }

        /// <summary>
        /// Write-only; the value becomes the dialog's initial file name on the next Show.
        /// </summary>
        public string DefaultSaveFileName
        {
            set
            {
                m_defaultSaveFileName = value;
            }
        }

        #region IVistaFileDialog Members
        public string Title
        {
            get
            {
                return m_title;
            }
            set
            {
                m_title = value;
            }
        }

        /// <summary>
        /// Owner window handle copied into the dialog options; it stays IntPtr.Zero unless the
        /// caller sets it.
        /// </summary>
        public IntPtr HWnd
        {
            get
            {
                return m_hwnd;
            }
            set
            {
                m_hwnd = value;
            }
        }

        public VistaFileDialogResualt Show()
        {
            FileDialogOption option = new FileDialogOption();
            option.m_strFilter = Filter;
            option.m_strInitDir = InitialDirectory;
            option.Title = Title;
            option.m_hWnd = HWnd;
            option.m_bMutiSelect = Multiselect;
            option.m_FileName = m_defaultSaveFileName;

            // The returned path is the only signal used: any non-empty path yields OK, and null or
            // empty yields Cancel.
            m_saveFileName = VistaFileDialgEx.GetInstance().SaveFileDialog(option);

            if (!string.IsNullOrEmpty(m_saveFileName))
            {
                return VistaFileDialogResualt.OK;
            }
            return VistaFileDialogResualt.Cancel;
        }

        public string InitialDirectory
        {
            get
            {
                return m_InitialDirectory;
            }
            set
            {
                m_InitialDirectory = value;
            }
        }

        public string Filter
        {
            get
            {
                return m_Filter;
            }
            set
            {
                m_Filter = value;
            }
        }

        public bool Multiselect
        {
            get
            {
                return m_Multiselect;
            }
            set
            {
                m_Multiselect = value;
            }
        }

        #endregion
    }
}
