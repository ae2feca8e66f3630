using System;
using System.Runtime.InteropServices;

namespace ShellDll
{
    /// <summary>
    /// An item ID list (PIDL) of the shell namespace. A PIDL made with clone = true owns its copy and frees it when
    /// collected; otherwise it only points at memory the caller (or the shell) owns.
    /// </summary>
    public class PIDL
    {
        private IntPtr m_pidl;
        private bool m_owned;

        public PIDL(IntPtr pidl, bool clone)
        {
            m_owned = clone;
            m_pidl = clone ? ShellAPI.ILClone(pidl) : pidl;
        }

        ~PIDL()
        {
            if (m_owned && m_pidl != IntPtr.Zero)
            {
                ShellAPI.ILFree(m_pidl);
            }
        }

        public IntPtr Ptr
        {
            get { return m_pidl; }
        }

        /// <summary>
        /// True for a null pointer or an empty list (the desktop), whose first item size is zero.
        /// </summary>
        public static bool IsEmpty(IntPtr pidl)
        {
            return pidl == IntPtr.Zero || Marshal.ReadInt16(pidl) == 0;
        }

        /// <summary>
        /// The number of items in the list.
        /// </summary>
        public static int ItemCount(IntPtr pidl)
        {
            int count = 0;
            int offset = 0;
            int cb;
            while (pidl != IntPtr.Zero && (cb = Marshal.ReadInt16(pidl, offset)) != 0)
            {
                offset += cb;
                count++;
            }
            return count;
        }

        /// <summary>
        /// Splits an absolute PIDL into a copy of its parent's PIDL and a copy of its last item. A PIDL of fewer than two
        /// items has no parent to split off (its parent is the desktop): false, and both outputs stay zero.
        /// </summary>
        public static bool SplitPidl(IntPtr pidl, out IntPtr parent, out IntPtr relative)
        {
            parent = IntPtr.Zero;
            relative = IntPtr.Zero;
            if (ItemCount(pidl) < 2)
                return false;
            parent = ShellAPI.ILClone(pidl);
            ShellAPI.ILRemoveLastID(parent);
            relative = ShellAPI.ILClone(ShellAPI.ILFindLastID(pidl));
            return true;
        }

        /// <summary>
        /// A copy of the first count items of the list (count 0 gives the desktop's empty list).
        /// </summary>
        public static IntPtr Prefix(IntPtr pidl, int count)
        {
            IntPtr prefix = ShellAPI.ILClone(pidl);
            for (int i = ItemCount(pidl); i > count; i--)
                ShellAPI.ILRemoveLastID(prefix);
            return prefix;
        }
    }
}
