/*
 * Declares start-up module values, implicitly numbered from zero in listed order.
 */
namespace FolderSelector
{
    public enum StartUpModule
    {
        DCF,
        Disc,
        HDD,
        iLink,
        Analog,
        DLNA,
        FileExporter,
        MidFileExporter,
        /// <summary>
        /// Its underlying value is 8.
        /// </summary>
        Default              // should be last
    }
}
