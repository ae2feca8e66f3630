using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

using ShellDll;

namespace FolderSelector
{
    /// <summary>
    /// The folder selector: a tree of the shell's folders from the desktop down, kept in step with the shell by
    /// ContentUpdater. OK closes it with the selected folder's path in SelectedPath.
    /// </summary>
    public partial class FolderSelector : System.Windows.Window
    {
        private const string TITLE = "EXP_GENERAL_APP_SERIES_NAME";
        private const string NETPATH_MARK = @"\\";

        private StartUpModule m_startUpModule;
        private MDirectory m_desktop;
        private ContentUpdater m_contentUpdater;
        private string m_selectedPath = string.Empty;

        public FolderSelector(StartUpModule startUpModule)
        {
            this.InitializeComponent();

            m_startUpModule = startUpModule;
            this.Title = new StringLoader().GetString(TITLE);

            Loaded += new RoutedEventHandler(FolderSelector_Loaded);
            Closed += new EventHandler(FolderSelector_Closed);
        }

        public string SelectedPath
        {
            get { return m_selectedPath; }
        }

        /// <summary>
        /// Builds the tree and opens it at InitPathContainer's folder when that is valid, else (file exporter only) at
        /// the Videos folder. An invalid start folder is shown in the path box but not selected, and OK stays disabled
        /// until a folder is chosen.
        /// </summary>
        void FolderSelector_Loaded(object sender, RoutedEventArgs e)
        {
            btnOK.IsEnabled = false;
            btnOK.Click += new RoutedEventHandler(OnBtnOKClick);
            btnCancel.Click += new RoutedEventHandler(OnBtnCancelClick);
            treeFolders.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(OnSelectedItemChanged);

            m_desktop = MDirectory.CreateDesktop();
            treeFolders.ItemsSource = new MDirectory[] { m_desktop };
            m_desktop.IsExpanded = true;
            m_contentUpdater = new ContentUpdater(m_desktop);
            m_contentUpdater.OnRenameEventHandler += new ContentUpdater.RenameEventHandler(OnRename);

            string startPath = null;
            if (InitPathContainer.IsValid)
            {
                startPath = InitPathContainer.Path;
            }
            else if (m_startUpModule == StartUpModule.FileExporter)
            {
                FetchSpecialFolder fetchSpecialFolder = new FetchSpecialFolder();
                if (fetchSpecialFolder.FetchSpecialFolderInfo())
                    startPath = fetchSpecialFolder.VIDEOFOLDERPATH;
            }
            txtPath.Text = InitPathContainer.Path;

            if (!string.IsNullOrEmpty(startPath))
            {
                // The folder counts as chosen even where the tree cannot reach it.
                m_selectedPath = startPath;
                txtPath.Text = startPath;
                btnOK.IsEnabled = true;
                MDirectory node = ExpandTo(startPath);
                if (node != null)
                    node.IsSelected = true;
            }
        }

        void FolderSelector_Closed(object sender, EventArgs e)
        {
            // Ends the shell notifications to this window.
            if (m_contentUpdater != null)
                m_contentUpdater.DestroyHandle();
        }

        /// <summary>
        /// Expands the tree down to path, item by item of its PIDL; the node of path, or null where a step is not found.
        /// </summary>
        private MDirectory ExpandTo(string path)
        {
            IntPtr pidl;
            uint attributes;
            if (ShellAPI.SHParseDisplayName(path, IntPtr.Zero, out pidl, 0, out attributes) != 0)
                return null;
            MDirectory node = m_desktop;
            int count = PIDL.ItemCount(pidl);
            for (int i = 1; i <= count && node != null; i++)
            {
                node.IsExpanded = true;
                IntPtr prefix = PIDL.Prefix(pidl, i);
                node = node.GetNodeByPIDL(new PIDL(prefix, false));
                ShellAPI.ILFree(prefix);
            }
            ShellAPI.ILFree(pidl);
            return node;
        }

        /// <summary>
        /// Only folders with a file system path can be chosen; a virtual folder (e.g. the computer) shows its name.
        /// </summary>
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            MDirectory node = e.NewValue as MDirectory;
            if (node != null)
            {
                m_selectedPath = node.Path;
                txtPath.Text = node.Path.Length > 0 ? node.Path : node.DisplayName;
                btnOK.IsEnabled = node.Path.Length > 0;
            }
        }

        private void OnRename(object sender, OnReNameEventArgs e)
        {
            if (e.Node.IsSelected)
            {
                m_selectedPath = e.Node.Path;
                txtPath.Text = e.Node.Path;
            }
        }

        /// <summary>
        /// A network folder that cannot be reached is first logged on to (and registered with the folder watcher); the
        /// selector stays open if the log-on is cancelled.
        /// </summary>
        private void OnBtnOKClick(object sender, RoutedEventArgs e)
        {
            if (m_selectedPath.StartsWith(NETPATH_MARK) && !Directory.Exists(m_selectedPath))
            {
                LogonInWindow logon = new LogonInWindow();
                logon.Owner = this;
                logon.FolderWatcher = FolderWatcherMananger.GetInstance();
                logon.AppName = this.Title;
                logon.Path = m_selectedPath;
                if (logon.ShowDialog() != true)
                    return;
            }
            this.DialogResult = true;
            this.Close();
        }

        private void OnBtnCancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
