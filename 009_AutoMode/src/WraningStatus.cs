/*
 * Eight status values numbered from 0, covering connection, tape, tuner and recording conditions.
 */
namespace AutoMode
{
    enum WraningStatus
    {
        iLinkUnconect = 0,
        iLinkCameraMode,
        iLinkAutoMode,
        iLinkTapeNotExist,
        iLinkCleanTape,
        StartedMediaCenter,
        TunerUsed,
        RecordTimeArrival,
    }
}
