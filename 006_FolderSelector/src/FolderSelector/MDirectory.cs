using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

using ShellDll;

namespace FolderSelector
{
    /// <summary>
    /// A folder of the shell namespace in the selector's tree, from the desktop down. Its sub folders are read from the
    /// shell (IShellFolder.EnumObjects, folders only, hidden ones left out) when it is first expanded; until then a
    /// folder that has sub folders holds one empty placeholder so the tree shows it as expandable.
    /// </summary>
    public class MDirectory : INotifyPropertyChanged
    {
        private static readonly MDirectory PLACEHOLDER = new MDirectory();

        private MDirectory m_parent;
        private PIDL m_pidlRel;
        private PIDL m_pidlFull;
        private IShellFolder m_shellFolder;
        private string m_displayName = string.Empty;
        private string m_path = string.Empty;
        private string m_parsingName = string.Empty;
        private bool m_isLoaded;
        private bool m_isExpanded;
        private bool m_isSelected;
        private ObservableCollection<MDirectory> m_subDirectories = new ObservableCollection<MDirectory>();

        public event PropertyChangedEventHandler PropertyChanged;

        private MDirectory()
        {
        }

        /// <summary>
        /// pidlRel is the folder's item relative to its parent; the node keeps its own copy.
        /// </summary>
        private MDirectory(MDirectory parent, IntPtr pidlRel)
        {
            m_parent = parent;
            SetPidl(pidlRel);
            if ((GetAttributes() & ShellAPI.SFGAO.HASSUBFOLDER) != 0)
            {
                m_subDirectories.Add(PLACEHOLDER);
            }
        }

        /// <summary>
        /// The root of the tree: the desktop, whose PIDL is the empty list.
        /// </summary>
        public static MDirectory CreateDesktop()
        {
            IntPtr pidl;
            ShellAPI.SHGetSpecialFolderLocation(IntPtr.Zero, (int)ShellFolder.Desktop, out pidl);
            MDirectory desktop = new MDirectory(null, pidl);
            ShellAPI.ILFree(pidl);
            return desktop;
        }

        public PIDL PIDLRel
        {
            get { return m_pidlRel; }
        }

        public PIDL PIDLFull
        {
            get { return m_pidlFull; }
        }

        public string DisplayName
        {
            get { return m_displayName; }
        }

        /// <summary>
        /// The file system path, or empty for a virtual folder (e.g. the computer or the network).
        /// </summary>
        public string Path
        {
            get { return m_path; }
        }

        public System.Windows.Media.Imaging.BitmapImage Icon
        {
            get
            {
                if (m_pidlFull == null)
                    return null;
                if (m_path.Length > 0)
                {
                    System.Drawing.Icon icon = ExtractIcons.GetIcon(m_path, m_isSelected);
                    return icon == null ? null : ExtractIcons.GetBitmap(icon.ToBitmap());
                }
                if (m_parent == null)
                    return ExtractIcons.GetBitmap(ExtractIcons.GetDesktopIcon().ToBitmap());
                return ExtractIcons.GetStandardFolderIcon(!m_isSelected);
            }
        }

        public ObservableCollection<MDirectory> SubDirectories
        {
            get { return m_subDirectories; }
        }

        public bool IsExpanded
        {
            get { return m_isExpanded; }
            set
            {
                m_isExpanded = value;
                if (value && !m_isLoaded)
                {
                    LoadSubDirectories();
                }
                OnPropertyChanged("IsExpanded");
            }
        }

        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                m_isSelected = value;
                OnPropertyChanged("IsSelected");
                OnPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// This node or the loaded node below it whose absolute PIDL equals pidl; null if none is loaded.
        /// </summary>
        public MDirectory GetNodeByPIDL(PIDL pidl)
        {
            if (ShellAPI.ILIsEqual(m_pidlFull.Ptr, pidl.Ptr))
                return this;
            foreach (MDirectory child in m_subDirectories)
            {
                if (child == PLACEHOLDER)
                    continue;
                MDirectory found = child.GetNodeByPIDL(pidl);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The loaded child whose parsing name (its path, or "::{CLSID}" for a virtual folder) is pathName.
        /// </summary>
        public MDirectory GetChildByPathName(string pathName)
        {
            foreach (MDirectory child in m_subDirectories)
            {
                if (child != PLACEHOLDER && string.Equals(child.m_parsingName, pathName, StringComparison.OrdinalIgnoreCase))
                    return child;
            }
            return null;
        }

        /// <summary>
        /// Adds the folder pidlRel (relative to this node) as a child, if the children are loaded and it is not there yet.
        /// </summary>
        public void Add(IntPtr pidlRel)
        {
            if (!m_isLoaded)
            {
                if (m_subDirectories.Count == 0)
                    m_subDirectories.Add(PLACEHOLDER);
                return;
            }
            IntPtr full = ShellAPI.ILCombine(m_pidlFull.Ptr, pidlRel);
            bool exists = false;
            foreach (MDirectory child in m_subDirectories)
                exists |= ShellAPI.ILIsEqual(child.m_pidlFull.Ptr, full);
            ShellAPI.ILFree(full);
            if (!exists)
                m_subDirectories.Add(new MDirectory(this, pidlRel));
        }

        public void Remove()
        {
            if (m_parent != null)
                m_parent.m_subDirectories.Remove(this);
        }

        /// <summary>
        /// Gives the node its new item (relative to its parent). Its sub folders are read again when next expanded.
        /// </summary>
        public void Rename(IntPtr pidlRel)
        {
            SetPidl(pidlRel);
            RemoveSubDirectories();
            OnPropertyChanged("DisplayName");
            OnPropertyChanged("Icon");
        }

        /// <summary>
        /// Reads the node's name again; with isUpdateDir its loaded sub folders are matched to the shell's: gone ones
        /// are removed, new ones added.
        /// </summary>
        public void UpdateNode(bool isUpdateDir)
        {
            SetPidl(m_pidlRel.Ptr);
            OnPropertyChanged("DisplayName");
            OnPropertyChanged("Icon");
            if (isUpdateDir && m_isLoaded)
            {
                IntPtr[] items = EnumSubFolders();
                IntPtr[] fulls = new IntPtr[items.Length];
                for (int i = 0; i < items.Length; i++)
                    fulls[i] = ShellAPI.ILCombine(m_pidlFull.Ptr, items[i]);
                for (int i = m_subDirectories.Count - 1; i >= 0; i--)
                {
                    bool found = false;
                    foreach (IntPtr full in fulls)
                        found |= ShellAPI.ILIsEqual(m_subDirectories[i].m_pidlFull.Ptr, full);
                    if (!found)
                        m_subDirectories.RemoveAt(i);
                }
                for (int i = 0; i < items.Length; i++)
                {
                    Add(items[i]);
                    ShellAPI.ILFree(items[i]);
                    ShellAPI.ILFree(fulls[i]);
                }
            }
        }

        /// <summary>
        /// Drops the sub folders (e.g. when the media is removed); they are read again when the node is next expanded.
        /// </summary>
        public void RemoveSubDirectories()
        {
            m_subDirectories.Clear();
            m_subDirectories.Add(PLACEHOLDER);
            m_isLoaded = false;
            m_isExpanded = false;
            OnPropertyChanged("IsExpanded");
        }

        private IShellFolder ShellFolderObject
        {
            get
            {
                if (m_shellFolder == null)
                {
                    IntPtr ppv;
                    if (m_parent == null)
                    {
                        ShellAPI.SHGetDesktopFolder(out ppv);
                    }
                    else
                    {
                        Guid iid = ShellAPI.IID_IShellFolder;
                        if (m_parent.ShellFolderObject.BindToObject(m_pidlRel.Ptr, IntPtr.Zero, ref iid, out ppv) != 0)
                            return null;
                    }
                    m_shellFolder = (IShellFolder)Marshal.GetObjectForIUnknown(ppv);
                    Marshal.Release(ppv);
                }
                return m_shellFolder;
            }
        }

        private void LoadSubDirectories()
        {
            m_subDirectories.Clear();
            foreach (IntPtr item in EnumSubFolders())
            {
                m_subDirectories.Add(new MDirectory(this, item));
                ShellAPI.ILFree(item);
            }
            m_isLoaded = true;
        }

        /// <summary>
        /// The items of the folder's visible sub folders, each relative to this folder; the caller frees them.
        /// </summary>
        private IntPtr[] EnumSubFolders()
        {
            System.Collections.Generic.List<IntPtr> items = new System.Collections.Generic.List<IntPtr>();
            IShellFolder folder = ShellFolderObject;
            IntPtr enumPtr;
            if (folder != null && folder.EnumObjects(IntPtr.Zero, ShellAPI.SHCONTF.FOLDERS, out enumPtr) >= 0 && enumPtr != IntPtr.Zero)
            {
                IEnumIDList list = (IEnumIDList)Marshal.GetObjectForIUnknown(enumPtr);
                Marshal.Release(enumPtr);
                IntPtr item;
                int fetched;
                while (list.Next(1, out item, out fetched) == 0 && fetched == 1)
                {
                    items.Add(item);
                }
            }
            return items.ToArray();
        }

        private void SetPidl(IntPtr pidlRel)
        {
            PIDL rel = new PIDL(pidlRel, true);
            m_pidlRel = rel;
            if (m_parent == null)
            {
                m_pidlFull = rel;
            }
            else
            {
                IntPtr full = ShellAPI.ILCombine(m_parent.m_pidlFull.Ptr, rel.Ptr);
                m_pidlFull = new PIDL(full, true);
                ShellAPI.ILFree(full);
            }
            m_shellFolder = null;

            IShellFolder parentFolder = m_parent == null ? ShellFolderObject : m_parent.ShellFolderObject;
            m_displayName = GetName(parentFolder, ShellAPI.SHGNO.INFOLDER);
            m_parsingName = GetName(parentFolder, ShellAPI.SHGNO.FORPARSING);
            StringBuilder path = new StringBuilder(260);
            m_path = ShellAPI.SHGetPathFromIDListW(m_pidlFull.Ptr, path) ? path.ToString() : string.Empty;
        }

        private string GetName(IShellFolder parentFolder, ShellAPI.SHGNO flags)
        {
            // STRRET: a type word and a union of at most 260 bytes (with padding on 64-bit).
            IntPtr strret = Marshal.AllocCoTaskMem(280);
            try
            {
                StringBuilder name = new StringBuilder(260);
                if (parentFolder.GetDisplayNameOf(m_pidlRel.Ptr, flags, strret) == 0
                    && ShellAPI.StrRetToBuf(strret, m_pidlRel.Ptr, name, name.Capacity) == 0)
                    return name.ToString();
                return string.Empty;
            }
            finally
            {
                Marshal.FreeCoTaskMem(strret);
            }
        }

        private ShellAPI.SFGAO GetAttributes()
        {
            ShellAPI.SFGAO attributes = ShellAPI.SFGAO.HASSUBFOLDER;
            if (m_parent != null)
                m_parent.ShellFolderObject.GetAttributesOf(1, new IntPtr[] { m_pidlRel.Ptr }, ref attributes);
            return attributes;
        }

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
