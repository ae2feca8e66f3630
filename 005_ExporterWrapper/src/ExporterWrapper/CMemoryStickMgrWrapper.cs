/*
 * Holds a native callback pointer and turns managed strings into unmanaged UTF-16 buffers for
 * native calls.
 */
using System;
using System.Runtime.InteropServices;

namespace ExporterWrapper
{
    unsafe public partial class CMemoryStickMgrWrapper
    {
        CMemoryStickMgrCallbackImpl* m_callback;

        public CMemoryStickMgrWrapper()
        {   
        }

        //Managed string(UNICODE) to unmanaged string(UNICODE)
        private ushort* GetUnmanagedString(String s)
        {
            ushort* ptr = null;
            try
            {
                // Only ArgumentException yields null here; an OutOfMemoryException propagates to
                // the caller.
                ptr = (ushort*)Marshal.StringToHGlobalAuto(s).ToPointer();
            }
            catch (ArgumentException)
            {
            }
            return ptr;
        }
    };
}
