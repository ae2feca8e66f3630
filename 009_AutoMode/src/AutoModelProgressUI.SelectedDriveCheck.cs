/*
 * Selects a drive by index and reports whether it can be used. It returns true for a blank disc or
 * for a status that will be waited on, and false for the source drive, unknown media, a disc
 * error, an error status or any exception. Along the way it sets the selected index and letter and
 * the media status and type that later steps read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ExporterWrapper;
using ImporterWrapper;
using System.Resources;
using System.Windows.Threading;
using OnimushaUICommon;

namespace AutoMode
{
    public partial class AutoModelProgressUI : Window, ILinkCallbackRef, IAnalogCallbackRef, IDeviceObserverRef, DiscEventObserverRef, IManagerCallback, IDCFCallback, IPageExchangeCallback, System.Windows.Forms.IWin32Window
    {
        #region Driver oprate
        public bool SelectedDriverCheck(sbyte driverIndex)
        {
            try
            {
                selectedDriverIndex = driverIndex;
                selectedDriver = (char)((DriverInfoWrapper)driverList[selectedDriverIndex]).driver;

                if (inputType == ImportType.HDVFile ||
                    inputType == ImportType.Disc)
                {
                    // For disc and HDV file imports, the first character of sourceDriveName is
                    // compared with the drive letter, so writing to the source drive is refused;
                    // while capturing, the error screen is not shown.
                    string driver = discImportInfo.sourceDriveName;
                    driver = driver.Substring(0, 1);
                    string selectedDrive = selectedDriver.ToString();
                    if (selectedDrive.Equals(driver))
                    {
                        if (currentPage != AutoModeCurrentPage.CAPTURING)
                        {
                            MultDriveDiskErrorStatus();
                        }

                        return false;
                    }
                }

                if (selectedMediaType == ExportType.BDJ ||
                    selectedMediaType == ExportType.BDMV ||
                    selectedMediaType == ExportType.BDAV)
                {
                    // For BD types the drive-info timer is paused during drive selection and the
                    // media queries, then restarted after them.
                    getBDJDriveInfoTimer.Stop();
                    IsBDJGetDriveInfo = true;
                }

                selectDriveResult = authoringServerManager.SelectDrive((uint)selectedDriverIndex);
                // The result of SelectDrive is overwritten by the result of
                // UpdateMediaInformation.
                selectDriveResult = UpdateMediaInformation();


                getMediaStatusResult = authoringServerManager.GetMediaStatus(ref mediaStatus, ref capability);
                getMediaTypeResult = authoringServerManager.GetMediaType(ref mediaType);

                if (selectedMediaType == ExportType.BDJ ||
                    selectedMediaType == ExportType.BDMV ||
                    selectedMediaType == ExportType.BDAV)
                {
                    getBDJDriveInfoTimer.Start();
                }

                // unknown media type, continue to process the next drive
                if (mediaType == MediaType.MT_UNKNOWN)
                {
                    return false;
                }

                discError = DiskErrorCheck();

                if (discError == true)
                {
                    return false;
                }

                switch (mediaStatus)
                {
                    case MediaStatus.MS_BLANK:
                        return true;
                    case MediaStatus.MS_ERROR:
                        return false;
                    // Any other status counts as usable: the wait-disk screen is shown unless the
                    // current page is DV_MODE_COV_OFF or DISK_ERR.
                    default:
                        if (currentPage != AutoModeCurrentPage.DV_MODE_COV_OFF &&
                            currentPage != AutoModeCurrentPage.DISK_ERR)
                        {
                            MultDriveWaitDiskStatus();
                        }

                        return true;
                }
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
