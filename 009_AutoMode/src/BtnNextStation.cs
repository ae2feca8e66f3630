/*
 * Enum with three members numbered explicitly from 0 to 2, separating single-drive and
 * multiple-drive page states.
 */
namespace AutoMode
{
    enum BtnNextStation
    {
        SingleDriveAppendDiscPage = 0,
        MultDriveAppendDicsPage = 1,
        MultDriveWaitDiskPage = 2,
    }
}
