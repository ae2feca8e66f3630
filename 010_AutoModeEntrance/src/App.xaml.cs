using System.Windows;
using OnimushaUICommon;

namespace AutoModeEntrance
{
    /// <summary>
    /// Loaded when the App is started
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Custom startup
        /// </summary>
        /// <param name="e">a structure containing information about the Application.Startup event</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                // The handler is attached in OnStartup, so unhandled exceptions on the UI
                // dispatcher show the message below. The base OnStartup is not called.
                DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(EntranceApplication_DispatcherUnhandledException);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Event of DispatcherUnhandledException
        /// </summary>
        /// <param name="sender">a referance of app</param>
        /// <param name="args">event arguments</param>
        private void EntranceApplication_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs args)
        {
            // The resource is the data provider declared in App.xaml; its Data is the loader.
            StringLoader stringLoader = (StringLoader)(Resources["StringLoaderKey"] as System.Windows.Data.ObjectDataProvider).Data;

            // args.Handled is never set, so the exception is still treated as unhandled after the
            // message is shown.
            OnimushaUICommon.MessageBox.Show(
                stringLoader.GetString("EXP_MES_UNEXPECTED_ERROR_S"),
                stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
  }
