/*
 * Exposes one Check method that calls HardwareCheck.Check with true and marshals the result as a
 * one-byte boolean.
 */
using ImporterWrapper;
using System.Runtime.InteropServices;
using SonyChecker = ImporterEngine.HardwareCheck;

namespace ImporterWrapper
{
    public class SonyCheckWrapper
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Check()
        {
            return SonyChecker.Check(true);
        }
    }
}
