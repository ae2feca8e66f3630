/*
 * Shows the Windows Forms open and save dialogs from a FileDialogOption. A small IWin32Window
 * wrapper makes a raw window handle the dialog's owner. Callers read the option's filter, start
 * folder, title, multi-select flag and preset name. The dialog returns the chosen path or paths,
 * or null when it is not confirmed with OK.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace VistaFileOpenDialog
{
    /// <summary>
    /// What ExporterOpenFileDialog / ExporterSaveFileDialog ask of the file dialog.
    /// </summary>
    public class FileDialogOption
    {
        /// <summary>
        /// FileDialog.Filter expects "Description|pattern" pairs joined by "|" and throws
        /// ArgumentException on text of another shape.
        /// </summary>
        public string m_strFilter = string.Empty;
        public string m_strInitDir = string.Empty;
        public string Title = string.Empty;
        public IntPtr m_hWnd = IntPtr.Zero;
        public bool m_bMutiSelect;
        public string m_FileName = string.Empty;
    }

    /// <summary>
    /// The Windows open/save file dialog (the Vista-style common item dialog), owned by the window
    /// whose handle the option gives. A cancelled dialog returns null.
    /// </summary>
    public class VistaFileDialgEx
    {
        private static VistaFileDialgEx s_instance;

        /// <summary>
        /// Created on the first call and reused afterwards; it holds no state between dialogs.
        /// </summary>
        public static VistaFileDialgEx GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new VistaFileDialgEx();
            }
            return s_instance;
        }

        public IList OpenFileDialog(FileDialogOption option)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                Apply(dialog, option);
                dialog.Multiselect = option.m_bMutiSelect;
                // Blocks until the dialog closes; any result other than OK counts as cancelled.
                if (dialog.ShowDialog(new Owner(option.m_hWnd)) != DialogResult.OK)
                {
                    return null;
                }
                // FileNames holds one path when Multiselect is off; it is read before the using
                // block disposes the dialog.
                return dialog.FileNames;
            }
        }

        public string SaveFileDialog(FileDialogOption option)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                Apply(dialog, option);
                // Presets the suggested name in the save dialog's name box.
                dialog.FileName = option.m_FileName;
                if (dialog.ShowDialog(new Owner(option.m_hWnd)) != DialogResult.OK)
                {
                    return null;
                }
                return dialog.FileName;
            }
        }

        /// <summary>
        /// Holds the settings both dialogs share, so each public method adds only its own.
        /// </summary>
        private static void Apply(FileDialog dialog, FileDialogOption option)
        {
            dialog.Filter = option.m_strFilter;
            dialog.InitialDirectory = option.m_strInitDir;
            dialog.Title = option.Title;
        }

        /// <summary>
        /// Wraps a bare handle, such as a WPF window's, so a Windows Forms dialog can take it as
        /// its owner and stay modal to that window.
        /// </summary>
        private class Owner : IWin32Window
        {
            private IntPtr m_handle;

            public Owner(IntPtr handle)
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
