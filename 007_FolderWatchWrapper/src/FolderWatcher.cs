/*
 * Wraps a FolderWatchManage structure kept in unmanaged memory and forwards each public call to
 * it. The constructor allocates sizeof(FolderWatchManage) bytes with AllocHGlobal and lets
 * Construct initialise them, and Dispose calls release before freeing that block. String arguments
 * pass through MarshalString, whose BSTR copies live only until the forwarded call returns and
 * Dispose runs. The forwarding methods dereference the pointer directly, so they must not be
 * called after Dispose.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Holds a managed string and owns at most one BSTR copy of it, created on demand by GetBSTRString.
/// </summary>
internal class MarshalString : IDisposable
{
    private String m_str;
    /// <summary>
    /// Null until GetBSTRString runs and again after the BSTR is freed; the null checks keep
    /// FreeBSTR from running twice on one pointer.
    /// </summary>
    private unsafe ushort* m_pBSTRStr;

    public unsafe MarshalString(String str)
    {
        m_str = str;
        m_pBSTRStr = null;
    }

    private unsafe void ReleaseString()
    {
        if (m_pBSTRStr != null)
        {
            Marshal.FreeBSTR((IntPtr)m_pBSTRStr);
            m_pBSTRStr = null;
        }
    }

    /// <summary>
    /// Frees the copy from any earlier call before allocating a new one, so a returned pointer
    /// becomes invalid on the next call or on Dispose.
    /// </summary>
    public unsafe ushort* GetBSTRString()
    {
        if (m_pBSTRStr != null)
        {
            Marshal.FreeBSTR((IntPtr)m_pBSTRStr);
            m_pBSTRStr = null;
        }

        IntPtr bStr = Marshal.StringToBSTR(m_str);
        m_pBSTRStr = (ushort*)bStr.ToPointer();
        return m_pBSTRStr;
    }

    private unsafe int FreeUnManagedString()
    {
        if (m_pBSTRStr != null)
        {
            Marshal.FreeBSTR((IntPtr)m_pBSTRStr);
            m_pBSTRStr = null;
        }

        return 1;
    }

    /// <summary>
    /// With disposing false nothing is released.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            ReleaseString();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

namespace FolderWatchWrapper
{
    public class FolderWatcher : IDisposable
    {
        /// <summary>
        /// Points into memory this instance allocated; it is null once ReleaseManage has run.
        /// </summary>
        private unsafe FolderWatchManage* m_pFolderWatchManage;

        public unsafe FolderWatcher()
        {
            FolderWatchManage* memory = (FolderWatchManage*)Marshal.AllocHGlobal(sizeof(FolderWatchManage));
            FolderWatchManage* manage;
            try
            {
                // If Construct throws, the raw block is freed and the exception rethrown, so a
                // failed constructor keeps no memory.
                manage = FolderWatchManage.Construct(memory);
            }
            catch
            {
                Marshal.FreeHGlobal((IntPtr)memory);
                throw;
            }
            m_pFolderWatchManage = manage;
        }

        private unsafe void ReleaseManage()
        {
            if (m_pFolderWatchManage != null)
            {
                // release runs before FreeHGlobal because it works on the structure inside the
                // block about to be freed.
                m_pFolderWatchManage->release();
                Marshal.FreeHGlobal((IntPtr)m_pFolderWatchManage);
            }
            // Clearing the pointer makes a second Dispose do nothing.
            m_pFolderWatchManage = null;
        }

        public unsafe int CreateRegisteredFolder(String ownerApplication, String path, String userID, String password)
        {
            MarshalString ownerStr = new MarshalString(ownerApplication);
            MarshalString pathStr = new MarshalString(path);
            MarshalString userStr = new MarshalString(userID);
            MarshalString pswdstr = new MarshalString(password);

            // The four BSTRs are made in argument order and stay valid until the Dispose calls
            // below; hr is returned unchanged.
            int hr = m_pFolderWatchManage->CreateRegisteredFolder(ownerStr.GetBSTRString(), pathStr.GetBSTRString(), userStr.GetBSTRString(), pswdstr.GetBSTRString());
            ownerStr.Dispose();
            pathStr.Dispose();
            userStr.Dispose();
            pswdstr.Dispose();
            return hr;
        }

        public unsafe int RegisterFolder3()
        {
            return m_pFolderWatchManage->LogonEnvironmentForRegisteredFolder();
        }

        public unsafe int RegisteredFolderRefresh()
        {
            return m_pFolderWatchManage->RegisteredFolderRefresh();
        }

        public unsafe int GetStatusCount(ref int count, ref int stoppedCount)
        {
            return m_pFolderWatchManage->GetStatusCount(ref count, ref stoppedCount);
        }

        public unsafe int GetStatus(int index, ref String path, ref String description, ref int status, ref int behavior, ref int priority)
        {
            // The ref arguments go straight to the native call, which writes its results into
            // them.
            return m_pFolderWatchManage->GetStatus(index, ref path, ref description, ref status, ref behavior, ref priority);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseManage();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
