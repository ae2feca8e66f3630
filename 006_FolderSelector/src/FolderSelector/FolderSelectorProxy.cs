using System;
using System.IO;

namespace FolderSelector
{
    /// <summary>
    /// What the export pages open the selector through: Owner and IsFileExporter are set first, ShowDialog() opens the
    /// window, and after true SelectedPath is the chosen folder.
    /// </summary>
    public class FolderSelectorProxy
    {
        private System.Windows.Window m_owner;
        private bool m_isFileExporter = false;
        private string m_selectedPath = null;

        public System.Windows.Window Owner
        {
            get { return m_owner; }
            set { m_owner = value; }
        }

        /// <summary>
        /// True for the file exporter, whose selector starts at the Videos folder when no valid start folder was given.
        /// </summary>
        public bool IsFileExporter
        {
            get { return m_isFileExporter; }
            set { m_isFileExporter = value; }
        }

        public string SelectedPath
        {
            get { return m_selectedPath; }
        }

        /// <summary>
        /// Opens the selector at InitPathContainer's folder; true when a folder was chosen with OK.
        /// </summary>
        public bool ShowDialog()
        {
            FolderSelector selector = new FolderSelector(m_isFileExporter ? StartUpModule.FileExporter : StartUpModule.Default);
            selector.Owner = m_owner;
            if (selector.ShowDialog() == true)
            {
                m_selectedPath = selector.SelectedPath;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// The folder the next selector opens at, set by the caller. A valid path (an existing, not hidden folder) is
    /// selected in the tree; an invalid one is only shown.
    /// </summary>
    public static class InitPathContainer
    {
        private static bool s_isValid = false;
        private static string s_path = string.Empty;

        public static bool IsValid
        {
            get { return s_isValid; }
            set { s_isValid = value; }
        }

        public static string Path
        {
            get { return s_path; }
            set { s_path = value; }
        }
    }

    /// <summary>
    /// The folders the selector's tree does not show: a folder with the hidden attribute, or one inside such a folder.
    /// Drive roots carry the attribute on Windows and are not counted.
    /// </summary>
    static class HiddenFolderCollection
    {
        public static bool Contains(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            while (dir != null && dir.Parent != null)
            {
                if (dir.Exists && (dir.Attributes & FileAttributes.Hidden) != 0)
                    return true;
                dir = dir.Parent;
            }
            return false;
        }
    }

    /// <summary>
    /// An entry of LoadHistoryFolders: a folder the selector loaded before, with its icon.
    /// </summary>
    class LoadHistoryFolder : FetchFolderBitmap
    {
        public LoadHistoryFolder(string path) : base(path)
        {
        }
    }
}
