/*
 * Two enums with implicit values: seven module kinds, and four types numbered from 0.
 */
namespace AutoMode
{
    public enum OnimushaModule
    {
        Still,
        Disc,
        HDD,
        iLINK,
        Analog,
        DLNA,
        Common,
    }

    public enum OnimushaType
    {
        IMPORTER = 0,
        EXPORTER,
        ONIMUSHA,
        TEMUJIN
    }
}
