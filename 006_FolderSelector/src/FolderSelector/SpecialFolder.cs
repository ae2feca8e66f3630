/*
 * Keeps an in-memory tree of shell folders, rooted at a desktop node, in step with Windows shell
 * change notifications. ContentUpdater creates a hidden message window and registers it with
 * SHChangeNotifyRegister for a recursive watch on the desktop. WndProc then unpacks each
 * SHELLCHANGENOTIFY message and dispatches on its event code. Handlers find the affected node
 * through GetNodeByPIDL and add, remove, rename or refresh it, or clear its children. A rename
 * also raises OnRenameEventHandler with OnReNameEventArgs carrying the renamed node. The main
 * window shows a wait cursor while a notification is handled.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using System.Runtime.InteropServices;
using ShellDll;

namespace FolderSelector
{
    /// <summary>
    /// コンテンツの更新とリネームイベントの通知を行います
    /// </summary>
    class ContentUpdater : NativeWindow
    {
        public delegate void RenameEventHandler(object sender, OnReNameEventArgs e);
        private MDirectory DesktopNode;
        private uint changeNotifyID;

        /// <summary>
        /// The handle must exist before registering because the shell delivers notifications to it;
        /// the desktop PIDL with Recursively set covers every folder below it in one entry.
        /// </summary>
        public ContentUpdater(MDirectory desktopNode)
        {
            this.DesktopNode = desktopNode;
            CreateHandle(new CreateParams());

            ShellAPI.SHChangeNotifyEntry recursiveEntry = new ShellAPI.SHChangeNotifyEntry();
            recursiveEntry.pIdl = DesktopNode.PIDLRel.Ptr;
            recursiveEntry.Recursively = true;
            // The returned id is kept for deregistration in the finalizer, which treats zero as no
            // registration.
            changeNotifyID = ShellAPI.SHChangeNotifyRegister(
                Handle,
                ShellAPI.SHCNRF.InterruptLevel | ShellAPI.SHCNRF.ShellLevel,
                ShellAPI.SHCNE.RENAMEITEM | ShellAPI.SHCNE.MKDIR | ShellAPI.SHCNE.RMDIR |
                ShellAPI.SHCNE.MEDIAINSERTED | ShellAPI.SHCNE.MEDIAREMOVED |
                ShellAPI.SHCNE.NETSHARE | ShellAPI.SHCNE.NETUNSHARE | ShellAPI.SHCNE.ATTRIBUTES |
                ShellAPI.SHCNE.UPDATEDIR | ShellAPI.SHCNE.UPDATEITEM | ShellAPI.SHCNE.UPDATEIMAGE |
                ShellAPI.SHCNE.DRIVEADDGUI | ShellAPI.SHCNE.RENAMEFOLDER | ShellAPI.SHCNE.ASSOCCHANGED,
                ShellAPI.WM.SHELLCHANGENOTIFY, 1, new ShellAPI.SHChangeNotifyEntry[] { recursiveEntry });


        }

        /// <summary>
        /// Deregisters only when registration returned a nonzero id.
        /// </summary>
        ~ContentUpdater()
        {
            if (changeNotifyID > 0)
            {
                ShellAPI.SHChangeNotifyDeregister(changeNotifyID);
                GC.SuppressFinalize(this);
            }
        }

        protected override void WndProc(ref Message m)
        {
            try
            {
                // Other messages skip all handling and go straight to base.WndProc in the finally
                // block.
                if (m.Msg == (int)ShellAPI.WM.SHELLCHANGENOTIFY)
                {

                    System.Windows.Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;

# region SHELL通知時

                    // WParam points to a structure whose dwItem1 and dwItem2 hold the item PIDLs,
                    // while LParam carries the event code used by the switch.
                    ShellAPI.SHNOTIFYSTRUCT shNotify = (ShellAPI.SHNOTIFYSTRUCT)Marshal.PtrToStructure(m.WParam, typeof(ShellAPI.SHNOTIFYSTRUCT));
                    // Registered events not listed here, such as RENAMEITEM, ATTRIBUTES and
                    // DRIVEADDGUI, get no action; ASSOCCHANGED goes to OnAttributes, which has an
                    // empty body.
                    switch ((ShellAPI.SHCNE)(int)m.LParam)
                    {
                        case ShellAPI.SHCNE.MKDIR:
                            OnMKDir(shNotify);
                            break;
                        case ShellAPI.SHCNE.RMDIR:
                            OnRMDir(shNotify);
                            break;
                        case ShellAPI.SHCNE.RENAMEFOLDER:
                            OnRenameFolder(shNotify);
                            break;
                        case ShellAPI.SHCNE.ASSOCCHANGED:
                            OnAttributes(shNotify);
                            break;
                        case ShellAPI.SHCNE.NETSHARE:
                            OnNetShare(shNotify);
                            break;
                        case ShellAPI.SHCNE.NETUNSHARE:
                            OnNetUnshare(shNotify);
                            break;
                        case ShellAPI.SHCNE.MEDIAINSERTED:
                            OnMediaInserted(shNotify);
                            break;
                        case ShellAPI.SHCNE.MEDIAREMOVED:
                            OnMediaRemoved(shNotify);
                            break;
                        case ShellAPI.SHCNE.UPDATEDIR:
                            OnUpdateNode(shNotify, true);
                            break;
                        case ShellAPI.SHCNE.UPDATEIMAGE:
                            OnUpdateImage(shNotify);
                            break;
                        case ShellAPI.SHCNE.UPDATEITEM:
                            OnUpdateNode(shNotify, false);
                            break;
                    }

# endregion SHELL通知時

                    System.Windows.Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Arrow;
                }
            }
            catch
            {
            }
            finally
            {
                // Running base.WndProc in finally passes every message on to default processing,
                // including one whose handling threw into the empty catch.
                base.WndProc(ref m);
            }

        }

# region SHELL通知ごとのイベント

        /// <summary>
        /// ディレクトリが作成された時に通知
        /// </summary>
        /// <param name="shNotify"></param>
        private void OnMKDir(ShellAPI.SHNOTIFYSTRUCT shNotify)
        {
            // An empty PIDL in dwItem1 leaves nothing to add, so the event is ignored.
            if (!PIDL.IsEmpty(shNotify.dwItem1))
            {
                //addするノードとaddする嫁を探す
                //親ノードのポインタとそれを基準にしたPIDLにする
                MDirectory founded = null;
                IntPtr parentPidlPtr = IntPtr.Zero;
                IntPtr relativePidlPtr = IntPtr.Zero;
                PIDL parentPidl = null;
                // A PIDL that splits gives the parent path plus the new folder's last part; when
                // SplitPidl fails, the desktop node becomes the parent and the whole PIDL is used
                // as the child part.
                if (PIDL.SplitPidl(shNotify.dwItem1, out parentPidlPtr, out relativePidlPtr))
                {
                    parentPidl = new PIDL(parentPidlPtr, false);
                }
                else
                {
                    founded = DesktopNode;
                    relativePidlPtr = shNotify.dwItem1;
                }

                //親ノードを探してAddする
                if (founded == null) founded = DesktopNode.GetNodeByPIDL(parentPidl);
                // If no node matches the parent PIDL, no node is added.
                if (founded != null)
                {
                    // Folders created under the node this path name resolves to are not added to
                    // the tree.
                    MDirectory wt = (MDirectory)DesktopNode.GetChildByPathName("::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}");
                    if (!founded.Equals(wt))
                    {
                        founded.Add(relativePidlPtr);
                    }
                }
            }
        }

        private void OnRMDir(ShellAPI.SHNOTIFYSTRUCT shNotify)
        {
            if (!PIDL.IsEmpty(shNotify.dwItem1))
            {
                //removeするノードを探す
                MDirectory founded = null;
                IntPtr parentPidlPtr = IntPtr.Zero;

                PIDL pidl = null;
                // The full PIDL is looked up directly, because the node to remove is the deleted
                // folder's own node, not its parent.
                pidl = new PIDL(shNotify.dwItem1, false);

                if (founded == null)
                    founded = DesktopNode.GetNodeByPIDL(pidl);
                if (founded != null)
                {
                    founded.Remove();
                }

            }
        }

        public event RenameEventHandler OnRenameEventHandler;
        private void OnRenameFolder(ShellAPI.SHNOTIFYSTRUCT shNotify)
        {
            if (!PIDL.IsEmpty(shNotify.dwItem1))
            {
                //リネームするノードを探す
                //親ノードのポインタとそれを基準にしたPIDLにする
                IntPtr parentPidlPtr1, parentPidlPtr2;
                parentPidlPtr1 = parentPidlPtr2 = IntPtr.Zero;

                parentPidlPtr1 = shNotify.dwItem1;

                // dwItem1 holds the item's PIDL from before the rename, so the lookup finds the
                // node under its previous name.
                PIDL parentPidl = new PIDL(parentPidlPtr1, false);

                MDirectory founded = null;
                founded = DesktopNode.GetNodeByPIDL(parentPidl);

                if (founded != null)
                {

                    //PIDLが相対か絶対かで場合分け
                    if (!PIDL.SplitPidl(shNotify.dwItem2, out parentPidlPtr2, out parentPidlPtr1))
                    {
                        parentPidlPtr1 = shNotify.dwItem2;
                    }

                    //リネーム
                    founded.Rename(parentPidlPtr1);
                    // Subscribers receive the same node object after Rename has updated it.
                    OnRenameEventHandler(this, new OnReNameEventArgs(founded));
                }
            }
        }

        private void OnUpdateNode(ShellAPI.SHNOTIFYSTRUCT shNotify, bool isUpdateDir)
        {
            if (!PIDL.IsEmpty(shNotify.dwItem1))
            {
                //更新するノードを探す

                MDirectory founded = null;
                IntPtr relativePidlPtr = IntPtr.Zero;

                PIDL pidl = null;
                // UPDATEDIR passes true and UPDATEITEM passes false to UpdateNode for the node
                // matching the full PIDL, and PIDLs with no matching node are ignored.
                pidl = new PIDL(shNotify.dwItem1, false);

                if (founded == null)
                    founded = DesktopNode.GetNodeByPIDL(pidl);

                if (founded != null)
                {
                    //更新
                    founded.UpdateNode(isUpdateDir);
                }
            }
        }

        private void OnAttributes(ShellAPI.SHNOTIFYSTRUCT shNotify)
        {
        }

        private void OnNetShare(ShellAPI.SHNOTIFYSTRUCT shNotify)
        {
        }

        private void OnNetUnshare(ShellAPI.SHNOTIFYSTRUCT shNotify)
        {
        }

        private void OnMediaInserted(ShellAPI.SHNOTIFYSTRUCT shNotify)
        {
        }

        private void OnMediaRemoved(ShellAPI.SHNOTIFYSTRUCT shNotify)
        {
            if (!PIDL.IsEmpty(shNotify.dwItem1))
            {
                //更新するノードを探す

                IntPtr parentPidlPtr1 = shNotify.dwItem1;
                PIDL parentPidl = new PIDL(parentPidlPtr1, false);

                MDirectory founded = null;
                founded = DesktopNode.GetNodeByPIDL(parentPidl);

                if (founded != null)
                {

                    // Removing media clears the children of the matching node, for example a
                    // drive, while that node itself stays in the tree.
                    founded.RemoveSubDirectories();
                }
            }
        }

        private void OnUpdateDir(ShellAPI.SHNOTIFYSTRUCT shNotify)
        {
        }

        private void OnUpdateImage(ShellAPI.SHNOTIFYSTRUCT shNotify)
        {
        }

# endregion SHELL通知ごとのイベント
    }

    /// <summary>
    /// Carries the node that a rename notification updated; the node is set once in the constructor
    /// and exposed read-only.
    /// </summary>
    public class OnReNameEventArgs : System.EventArgs
    {
        private MDirectory m_node;

        public OnReNameEventArgs(MDirectory node)
        {
            m_node = node;
        }

        public MDirectory Node
        {
            get { return m_node; }
        }
    }
}
