using System.Runtime.InteropServices;

namespace CommonWrapper
{
    /// <summary>
    /// The maker's hardware check, done by the native checker.
    /// </summary>
    public class CSonyCheckWrapper
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Check()
        {
            return HardwareCheck.Check(true);
        }
    }

    /// <summary>
    /// The Dolby Digital licence check, done by the native licence library.
    /// </summary>
    public class CDolbyDigitalLicenseWrapper
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsLicenseOK()
        {
            return DolbyDigitalLicense.IsLicenseOK();
        }
    }
}
