/*
 * Adapts the native file-open dialog library to the IOpenFileDialog interface. Callers set the
 * filter, initial folder, title, owner window and multiselect flag, then call Show. On OK they
 * read the chosen paths from FileNames.
 */
using System;
using System.IO;
using System.Collections;
using VistaFileOpenDialog;

namespace Exporter
{
    class ExporterOpenFileDialog : IOpenFileDialog, IVistaFileDialog
    {
        private ArrayList m_fileNames;
        public ArrayList FileNames { get { return m_fileNames; } }

        private string m_title = string.Empty;
        public string Title { get { return m_title; } set { m_title = value; } }

        private IntPtr m_hwnd = IntPtr.Zero;
        public IntPtr HWnd { get { return m_hwnd; } set { m_hwnd = value; } }

        /// <summary>
        /// Copies the current property values into a fresh FileDialogOption on each call, so
        /// changes made between calls take effect. A null result from the dialog means Cancel and
        /// leaves FileNames as it was, which is null if no call has ever succeeded.
        /// </summary>
        public VistaFileDialogResualt Show()
        {
            FileDialogOption option = new FileDialogOption();
            option.m_strFilter = Filter;
            option.m_strInitDir = InitialDirectory;
            option.Title = Title;
            option.m_hWnd = HWnd;            
            option.m_bMutiSelect = Multiselect;

            IList list = VistaFileDialgEx.GetInstance().OpenFileDialog(option);
            if (list != null)
            {
                BuildFileName(list);

                return VistaFileDialogResualt.OK;
            }

            return VistaFileDialogResualt.Cancel;
        }

        /// <summary>
        /// Replaces FileNames with a new list. Path.GetFullPath turns any relative entry into an
        /// absolute path resolved against the current directory.
        /// </summary>
        private void BuildFileName(IList fileList)
        {
            m_fileNames = new ArrayList();
            for (int i = 0; i < fileList.Count; i++)
            {
                m_fileNames.Add(Path.GetFullPath(fileList[i].ToString()));
            }
        }


        private string m_InitialDirectory = string.Empty;
        public string InitialDirectory
        {
            get { return m_InitialDirectory; }
            set { m_InitialDirectory = value; }
        }

        private string m_Filter = string.Empty;
        public string Filter
        {
            get { return m_Filter; }
            set { m_Filter = value; }
        }

        private bool m_Multiselect;
        public bool Multiselect
        {
            get { return m_Multiselect; }
            set { m_Multiselect = value; }
        }
    }
}
