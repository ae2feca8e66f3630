/*
 * Owns one native material accessor. The constructor creates it, Release frees it and sets
 * m_Release, and CreateDBAccessorInstance creates a new one only after such a Release. Dispose and
 * the finalizer both go through Release, and the pointer is nulled once freed, so each accessor is
 * freed at most once.
 */
using System;
using System.Runtime.InteropServices;
using ExporterWrapper;

namespace ExporterWrapper
{
    unsafe public partial class CMaterialAccessorWrapper : IDisposable
    {
        IMaterialAccessor* m_MAccessor;
        /// <summary>
        /// True from a Release until CreateDBAccessorInstance makes a new accessor.
        /// </summary>
        Boolean m_Release;

        public CMaterialAccessorWrapper()
        {
            m_MAccessor = null;
            m_Release = false;
            m_MAccessor = CreateDBAccessorInstanceAPI();
        }

        // The engine's CreateDBAccessor/ReleaseDBAccessor exports, served by the stand-in (stubs/ExporterEngine).
        unsafe private static IMaterialAccessor* CreateDBAccessorInstanceAPI() { return EXPORTERSONYPC.CreateDBAccessor(); }

        unsafe private static bool ReleaseDBAccessorAPI(IMaterialAccessor* pAccessor) { return EXPORTERSONYPC.ReleaseDBAccessor(pAccessor); }

        // Destructor, clean up unmanaged resources here
        ~CMaterialAccessorWrapper()
        {
            Release();
        }

        protected virtual void Dispose(Boolean disposing)
        {
            // As with the editor wrapper, both a direct Dispose() and the finalizer free the
            // native accessor.
            Release();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public Boolean Release()
        {
            // Set even when there is no accessor, so CreateDBAccessorInstance works after any
            // Release.
            m_Release = true;
            Boolean ret = false;
            if (m_MAccessor != null)
            {
                ret = ReleaseDBAccessorAPI(m_MAccessor);
                m_MAccessor = null;
            }
            // False when there was nothing to free; otherwise the native release result.
            return ret;
        }

        unsafe public void CreateDBAccessorInstance()
        {
            // Without a prior Release the current accessor is kept and no second one is created.
            if (m_Release)
            {
                m_MAccessor = CreateDBAccessorInstanceAPI();
                m_Release = false;
            }
        }

        // Managed string(UNICODE) to unmanaged string(UNICODE)
        unsafe private ushort* GetUnmanagedString(String s)
        {
            ushort* ptr = null;
            try
            {
                // The caller must free the returned buffer with Marshal.FreeHGlobal; null comes
                // back when conversion throws ArgumentException or OutOfMemoryException.
                ptr = (ushort*)Marshal.StringToHGlobalAuto(s).ToPointer();
            }
            catch (ArgumentException)
            {
            }
            catch (OutOfMemoryException)
            {
            }
            return ptr;
        }
    }
}
