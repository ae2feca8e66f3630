using ExporterWrapper;
using ImporterWrapper;
using System;
using System.Collections;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Threading;

namespace AutoMode
{
    /// <summary>
    /// Auto Mode progress page
    /// </summary>
    public partial class AutoModelProgressUI : System.Windows.Window, ILinkCallbackRef, IAnalogCallbackRef, IManagerCallback, IPageExchangeCallback, DiscEventObserverRef, IDeviceObserverRef, IDCFCallback, System.Windows.Forms.IWin32Window
    {
        #region private delegate

        /// <summary>
        /// delegate of notify source drive arrival
        /// </summary>
        /// <param name="drive"></param>
        private delegate void DlgtNotifySourceDriveArrival(string drive, string driveWithLabel);

        /// <summary>
        /// MakeAuthoringData invocation delegate
        /// </summary>
        /// <param name="driverInfoList"></param>
        /// <param name="result"></param>
        private delegate void DlgtStartAutoMode(ArrayList driverInfoList, AuthoringServerResult result);

        /// <summary>
        /// Delegate for scan tape complete
        /// </summary>
        /// <param name="isComplete"></param>
        private delegate void DlgtScanTapeComplete(bool isComplete);
        /// <summary>
        /// write progress for authoring
        /// </summary>
        /// <param name="progress"></param>
        /// <param name="remainTime"></param>
        /// <param name="progressInfo"></param>
        private delegate void DlgtWritingProgress(uint progress, uint remainTime, AuthoringProgressInfo progressInfo);

        /// <summary>
        /// Proceed To Finish Page
        /// </summary>
        private delegate void DlgtShowProFinish();

        /// <summary>
        /// Update Capturing Time
        /// </summary>
        private delegate void UpdateCapturingTime(uint tickTime);
        /// <summary>
        /// update file count for combined disc capture
        /// </summary>
        /// <param name="fileCount"></param>
        private delegate void DlgtNotifyFileCount(uint fileCount);

        /// <summary>
        /// Stops Tape Scan
        /// </summary>
        private delegate void DlgtStopScanTape();

        /// <summary>
        /// Capturing Completed, for combined disc capture
        /// </summary>
        private delegate void DlgtShowFileCaptureCompleted();

        /// <summary>
        /// Capturing Completed, For manual convert process
        /// </summary>
        private delegate void UpdateCaptCompleted();

        /// <summary>
        /// Capturing Completed,separated with ILinkCallback and for convert process
        /// </summary>
        private delegate void DlgtShowFileConvertCompleted();

        /// <summary>
        /// Update Progress Remained Time
        /// </summary>
        private delegate void DlgtUpdateProgressRemainedTime(ProgressInfo progressInfo);

        /// <summary>
        /// Shows other amp process existed message
        /// </summary>
        private delegate void NotifyCapturingOtherProExisted();

        /// <summary>
        /// Tuner is released
        /// </summary>
        private delegate void DlgtNotifyTunerRelease();

        #endregion
    }

    /// <summary>
    /// JALNOTIA CheckBox converter
    /// </summary>
    internal class JALNOTIAChkConvertor : IValueConverter
    {
        /// <summary>
        /// Maps the bound checkbox state to the element's visibility: true shows it, false hides
        /// it.
        /// </summary>
        public object Convert(object o, Type t, object param,
            System.Globalization.CultureInfo culture)
        {
            // The cast throws InvalidCastException if the bound value is null or not a bool, so
            // the binding source must always supply a bool.
            bool status = (bool)o;
            if (status == true)
            {
                // Visible means the element is rendered and takes part in layout.
                return Visibility.Visible;
            }
            else
            {
                // Hidden keeps the element's layout space, so surrounding controls do not shift
                // when the checkbox is cleared; Collapsed would let them move.
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// The conversion is one-way; a TwoWay binding must not rely on this method to write the
        /// visibility back to the checkbox state.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Returning null gives the binding no bool to push back to the source.
            return null;
        }
    }
}
