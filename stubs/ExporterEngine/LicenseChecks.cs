// Stand-in for the native licence and hardware checks (not the real thing). These checks stay in
// force: without the real check there is no licence and no qualifying hardware, so both refuse.
internal static class HardwareCheck
{
    public static bool Check(bool showMessage)
    {
        return false;
    }
}

internal static class DolbyDigitalLicense
{
    public static bool IsLicenseOK()
    {
        return false;
    }
}
