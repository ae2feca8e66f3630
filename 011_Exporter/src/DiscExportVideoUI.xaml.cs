/*
 * Runs a WPF page that exports the main window's videos and still images to DVD video. Drive,
 * title and one-disc choices are kept in registry values. A background worker waits on
 * InsertDataHandle and then rebuilds the videoData and stillData lists from the main window's
 * collections. It passes them to the exporter wrapper, asks the wrapper for a size estimate and
 * refreshes the capacity bar on the UI thread. UI and main-window events only disable Start and
 * set InsertDataHandle, so every change goes through the worker, and the bar decides whether Start
 * is enabled again. Start checks limits and files, then shows the space-checking dialog and then
 * the burning dialog.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Threading;
using System.IO;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

using Exporter.MainUIUitility;
using Exporter.MainUICollection;
using OnimushaUICommon;
using DiscDetailSettingDLL;
using ExporterWrapper;
using CommonWrapper;
using PoolBarDll;

using MessageBox = OnimushaUICommon.MessageBox;

namespace Exporter
{
	/// <summary>
	/// Loaded starts the worker thread and Unloaded stops it, so one instance can run several
	/// worker threads over its life, one per Loaded/Unloaded pair.
	/// </summary>
	public class DiscExportVideoUI : System.Windows.Controls.Page, IComponentConnector
	{
		#region Constructors

		/// <summary>
		/// Active subscribes to the main window's events, so m_MainWindow must be assigned before
		/// it runs.
		/// </summary>
		public DiscExportVideoUI(MainUI mainWindow)
		{
			// InitializeComponent must run first, because Connect is what assigns DocumentRoot and
			// the other controls used below.
			InitializeComponent();
			// The red bar brushes are keyed resources of the page markup; the markup gives them no
			// connection (ids 30 and 31), so they are read from the resources.
			Bar_Stroke_Red = (LinearGradientBrush)DocumentRoot.Resources["Bar_Stroke_Red"];
			Bar_Fill_Red = (LinearGradientBrush)DocumentRoot.Resources["Bar_Fill_Red"];
			m_MainWindow = mainWindow;
			Active();
			stringLoader = new StringLoader();
			// m_ApplicationTitle is the caption of every message box on this page, and
			// UpdatecboDriveItems also uses it to check whether such a box is already open.
			m_ApplicationTitle = stringLoader.GetString("EXP_DI-EXP21_RES_1");
            // m_UsingRang is the leading label of the capacity text built in OnLoaded and
            // RefreshSpaceShow.
            m_UsingRang = stringLoader.GetString("EXP_DI-EXP00_DISC_RES_4");
		}

		#endregion

		#region Member Variables

		/// <summary>
		/// Manual-reset event that wakes the worker to rebuild and re-estimate. It starts signaled,
		/// so the first wait passes at once. The worker resets it before each rebuild, so a Set
		/// that arrives during a rebuild causes one more pass. It is a named system event, so every
		/// handle opened with the same name shares its state.
		/// </summary>
		private EventWaitHandle InsertDataHandle = new EventWaitHandle(true, EventResetMode.ManualReset, INSERTDATAHANDLE);

		/// <summary>
		/// Manual-reset named event that tells the worker to leave its loop. The worker checks it
		/// after every wake and between the rebuild, estimate and refresh steps.
		/// </summary>
		private EventWaitHandle leavehandle = new EventWaitHandle(false, EventResetMode.ManualReset, LEAVEADDTHREADD);

		/// <summary>
		/// True only after UpdateUIWhenInitailEnd has copied the wrapper and dialog references from
		/// the main window. The worker skips all work while it is false.
		/// </summary>
		private bool m_UIInitialCompleted = false;
		private Thread m_ThreadAddData = null;

		// Lets only one thread at a time rebuild the video and still lists.
		private readonly object m_AddDataLock = new object();

		/// <summary>
		/// Set by CalculateRequireSpace only when the one-disc option is on and the estimate was
		/// over capacity but the wrapper reported enough room. In that case RefreshSpaceShow still
		/// allows Start with a full bar.
		/// </summary>
		private bool m_IsJustOneDisc = false;
		/// <summary>
		/// Copy of the one-disc check box that the worker thread can read, kept in step by
		/// OnLoaded, the click handler, SetDiscInfoForWrapper and On_StartTemjin.
		/// </summary>
		private bool m_OnOneDiscIsSelected = false;

        /// <summary>
        /// Video and still lists rebuilt by AddDataForExport and handed to the wrapper.
        /// RefreshSpaceShow compares their counts with the main window's collections to tell
        /// whether the last rebuild converted every item.
        /// </summary>
        private ArrayList m_VideoList = null;
		private ArrayList m_MapList = null;

		/// <summary>
		/// Index into both cboDrive.Items and driverList, which UpdatecboDriveItems fills in the
		/// same order. CalculateRequireSpace reads MediaStatusArryList at this index.
		/// </summary>
		private int m_SelectedIndexOfCombox = -1;

		private MainUI m_MainWindow = null;

		/// <summary>
		/// Drive list taken from the main window. Each entry's driver value cast to char is the
		/// drive letter saved in the "Drive" registry value.
		/// </summary>
		private ArrayList driverList = null;
		private CIDiscExporterWrapper m_DiscExporterWrapper = null;
		private DiscBurningProgressUI m_BurningWindow = null;
		private DiscSpaceCheckingUI m_DiscSpaceCheckingWindow = null;

		/// <summary>
		/// Capacity and used space of the selected medium in bytes. m_MediaRequireSpace is the
		/// scaled estimate. The worker writes these fields and RefreshSpaceShow reads them on the
		/// UI thread.
		/// </summary>
		private ulong m_MediaMaxCapacity = 0;
		private ulong m_MediaUsedSpace = 0;
		private ulong m_MediaRequireSpace = 0;
		/// <summary>
		/// Filled by the wrapper's EstimateVirtualImageSize and read only in the one-disc branch of
		/// CalculateRequireSpace.
		/// </summary>
		private bool m_RoomIsEnough = false;

		private StringLoader stringLoader = null;

		private string m_ApplicationTitle = "";

		private MainUI.ExportButtonEnableHandlder newExportButtonEnableHandlder = null;

		private string m_UsingRang = "";
        /// <summary>
        /// Factor from the selected drive's DiscDriverInfo, multiplied into the estimate. For
        /// example, 2,000,000,000 bytes with a scale of 0.5 is shown as 1,000,000,000.
        /// </summary>
        private double m_Scale = 1.0;

		/// <summary>
		/// Names of the two system events above.
		/// </summary>
		private const string INSERTDATAHANDLE = "insertdatahandlevideo";
		private const string LEAVEADDTHREADD = "VDleaveaddthreaddvideo";
        private const string TYPE_DVDVIDEO = "DVD-VIDEO";
        private const string MEDIA_FORMAT = "Format";

		/// <summary>
		/// Most still images Start accepts; ExportStart refuses a larger m_MapList.
		/// </summary>
		private const uint MAPMAXCOUNT = 495;

		/// <summary>
		/// Binary units used by ChangeFileSpaceToString.
		/// </summary>
		private const ulong ONE_GB_FILE = 1073741824;
		private const ulong ONE_MB_FILE = 1048576;
		private const ulong ONE_KB_FILE = 1024;

        private const int SIXTY_MINS = 60;
        private const int BREAK_UP_MINS = 51;
		/// <summary>
		/// Decimal units used by ChangeSpaceToString and GetOtherUnit for the capacity text.
		/// </summary>
		private const ulong ONE_GB = 1000000000;
		private const ulong ONE_MB = 1000000;
		private const ulong ONE_KB = 1000;

		/// <summary>
		/// Capacity assumed before any drive reports one. Divided by ONE_GB it gives the 4.7 in the
		/// "0.0 / 4.7 GB" text set by OnLoaded.
		/// </summary>
		private const ulong SIZE_OF_NOMEDIA = 4700000000;

		private const uint MEDIA_INFORMATION_UPDATE_TIME = 80000;

		/// <summary>
		/// Limit on the scene-point total counted in ExportStart.
		/// </summary>
		private const int MAX_VIDEO_CONTENT_NUM = 300;

		private const int HIGH_WIDTH_1920 = 1920;
        private const int HIGH_WIDTH_1440 = 1440;

		/// <summary>
		/// Multiplier applied to each eligible video's duration in EstimateTSUBAKIDecodeTime.
		/// </summary>
		private const float ESTIMATE_FACTOR = 1.2f;

		/// <summary>
		/// Registry value name that stores the one-disc option.
		/// </summary>
		private const string ADJUSTMENT = "Adjustment";

		/// <summary>
		/// Title as last typed, kept in a field because the worker thread builds discInfo and
		/// cannot read txtTitle.
		/// </summary>
		private string m_Title = "";

		private bool m_AuthoringServerIsCanBeAccessed = true;

		internal System.Windows.Media.Animation.BeginStoryboard OnLoaded_BeginStoryboard;
		internal System.Windows.Controls.Grid DocumentRoot;
		internal System.Windows.Controls.StackPanel Bottom_Stack;
		internal System.Windows.Controls.Grid Title_1;
		internal System.Windows.Controls.StackPanel Title_Stack;
		internal System.Windows.Controls.TextBox txtTitle;
		internal System.Windows.Controls.TextBlock Title_tex;
		internal System.Windows.Controls.Grid Drive;
		internal System.Windows.Controls.TextBlock TextBlock;
		internal System.Windows.Controls.StackPanel Drive_Selection;
		internal System.Windows.Controls.ComboBox cboDrive;
		internal System.Windows.Controls.Grid grdUsedSpace;
		internal System.Windows.Shapes.Rectangle Bar_Base2;
		internal System.Windows.Shapes.Rectangle Bar_Base_Inside2;
		internal System.Windows.Shapes.Rectangle Bar_Base_Inside_Fill2;
		internal System.Windows.Shapes.Rectangle Bar_Stroke;
		internal System.Windows.Media.LinearGradientBrush brushborderyellow;
		internal System.Windows.Shapes.Rectangle Bar_Fill;
		internal System.Windows.Media.LinearGradientBrush brushmainyellow;
		internal System.Windows.Controls.TextBlock txtUsedSpace;
		internal System.Windows.Controls.CheckBox ckbOnOneDisk;
		internal System.Windows.Controls.TextBlock txtTemujinComment;
		internal System.Windows.Controls.StackPanel RavelPart;
		internal System.Windows.Controls.Image btnPreview;
		internal System.Windows.Controls.Button btnDiscDone;
		internal System.Windows.Controls.Button btnStart;
		internal System.Windows.Controls.Grid gridCover;
		internal System.Windows.Controls.TextBlock txtErrorMessage;
		internal System.Windows.Media.LinearGradientBrush Bar_Stroke_Red;
		internal System.Windows.Media.LinearGradientBrush Bar_Fill_Red;

		private bool _contentLoaded;

		#endregion

		#region Properties

		public CIDiscExporterWrapper DiscExporterWrapper
		{
			get
			{
				return m_DiscExporterWrapper;
			}
			set
			{
				m_DiscExporterWrapper = value;
			}
		}

		public DiscBurningProgressUI BurningWindow
		{
			get
			{
				return m_BurningWindow;
			}
			set
			{
				m_BurningWindow = value;
			}
		}

		public bool AuthoringServerIsCanBeAccessed
		{
			get
			{
				return m_AuthoringServerIsCanBeAccessed;
			}
			set
			{
				m_AuthoringServerIsCanBeAccessed = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Each handler is removed before it is added, so calling Active again does not subscribe
		/// it twice. The removal works with a new delegate instance because delegates with the same
		/// target and method compare equal.
		/// </summary>
		public void Active()
		{
			m_MainWindow.GetDriverListEvent -= m_MainWindow_GetDriverListEvent;
			m_MainWindow.exporterMaterial -= m_MainWindow_exporterMaterial;
			newExportButtonEnableHandlder = new MainUI.ExportButtonEnableHandlder(m_MainWindow_ExportButtonEnable);
			m_MainWindow.ExportButtonEnable -= newExportButtonEnableHandlder;
			
			m_MainWindow.GetDriverListEvent += m_MainWindow_GetDriverListEvent;
			m_MainWindow.exporterMaterial += m_MainWindow_exporterMaterial;
			newExportButtonEnableHandlder = new MainUI.ExportButtonEnableHandlder(m_MainWindow_ExportButtonEnable);
			m_MainWindow.ExportButtonEnable += newExportButtonEnableHandlder;
		}

		/// <summary>
		/// Ignored until the page is visible and initialized. Enabling does not turn Start on
		/// directly; it only wakes the worker, whose RefreshSpaceShow decides that. Disabling takes
		/// effect at once.
		/// </summary>
		private void m_MainWindow_ExportButtonEnable(object sender, MainUI.ExportButtonEnableEventArgs e)
		{
			try
			{
				if (this.IsVisible && m_UIInitialCompleted)
				{
					if (e.isEnable)
					{
						InsertDataHandle.Set();
					}
					else
					{
						btnStart.IsEnabled = false;
						txtTemujinComment.Visibility = Visibility.Collapsed;
						RavelPart.Visibility = Visibility.Collapsed;
						m_MainWindow.SetMenuEnable(false);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Raised when the exported material changes. Start is disabled until the worker has
		/// rebuilt the lists and estimated again.
		/// </summary>
		private void m_MainWindow_exporterMaterial(object sender, MainUI.ExporterMatrialEventArgs e)
		{
			if (this.IsVisible)
			{
				try
				{
					btnStart.IsEnabled = false;
					txtTemujinComment.Visibility = Visibility.Collapsed;
					RavelPart.Visibility = Visibility.Collapsed;
					m_MainWindow.SetMenuEnable(false);
					InsertDataHandle.Set();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// The writer lock keeps AddDataForExport, which takes the reader lock, from running while
		/// driverList is swapped.
		/// </summary>
		private void m_MainWindow_GetDriverListEvent(object sender, EventArgs e)
		{
			MainUI.rwlock.AcquireWriterLock(-1);
			try
			{
				driverList = m_MainWindow.DiscDriverList;

				// Off the UI thread this only queues the combo box rebuild, which then runs after
				// the writer lock has been released.
				TryToUpdatecboDriveItems();
			}
			catch
			{
			}
			finally
			{
				MainUI.rwlock.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// Resets the bar, totals and controls, restores the one-disc option and starts the worker.
		/// Each later change reaches the bar only through the worker.
		/// </summary>
		private void OnLoaded(object sender, System.EventArgs e)
		{
			try
			{
				if (null != m_BurningWindow)
				{
					m_BurningWindow.WrittingMode = MEDIA_FORMAT;
				}

				btnStart.IsEnabled = false;
				m_MainWindow.SetMenuEnable(false);
				gridCover.Background = m_MainWindow.Right_Grid.Background;

				m_VideoList = new ArrayList();
				m_MapList = new ArrayList();

				// Star widths of 0 and 1 draw an empty bar.
				grdUsedSpace.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Star);
				grdUsedSpace.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);

                txtUsedSpace.Text = m_UsingRang + " 0.0 / 4.7 GB";
				m_MediaMaxCapacity = SIZE_OF_NOMEDIA;
				m_MediaUsedSpace = 0;
				m_MediaRequireSpace = 0;

				string strValue = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, ADJUSTMENT);
				// Only the exact string "1" counts as on. A missing or other value leaves the
				// option off.
				if (strValue == "1")
				{
					ckbOnOneDisk.IsChecked = true;
					m_OnOneDiscIsSelected = true;
				}
				else
				{
					ckbOnOneDisk.IsChecked = false;
					m_OnOneDiscIsSelected = false;
				}

				// Clearing the text box raises TextChanged if it held text, so OnTextChanged also
				// stores the empty title.
				txtTitle.Text = "";
				m_Title = txtTitle.Text;

				// A failed wrapper start shows the cover over the page.
				if (m_MainWindow.DiscWrapperInitialFailed)
				{
					gridCover.Visibility = Visibility.Visible;
					leavehandle.Set();
				}

				if (m_MainWindow.DiscWrapperInitialCompleted)
				{
					if (!m_UIInitialCompleted)
					{
						UpdateUIWhenInitailEnd();
					}
				}
				else
				{
					// Without a finished wrapper the totals are still zero, so RefreshSpaceShow
					// draws an empty bar and leaves Start disabled.
					RefreshSpaceShow();
					btnStart.IsEnabled = false;
					m_MainWindow.SetMenuEnable(false);
				}

				if (cboDrive.Items.Count != 0)
				{
					UpdatecboDriveItems();
				}

				// leavehandle is reset before the thread starts, so the new worker does not exit
				// on a leave signal left from an earlier unload.
				InsertDataHandle.Set();
				leavehandle.Reset();
				CreateThreadToAddData();

			}
			catch
			{
			}
		}

		private delegate void UpdateRefreshSpaceShow();
		/// <summary>
		/// Copies the wrapper and dialog references from the main window and sends the disc
		/// settings. It then marks the page initialized and wakes the worker.
		/// </summary>
		public void UpdateUIWhenInitailEnd()
		{
			try
			{
				// Cleared first so the worker skips rebuilds while the references are being
				// replaced. If the drive list result is not a success, the flag stays false and
				// the worker does nothing.
				m_UIInitialCompleted = false;

				if (m_MainWindow.MenuOutOutEnable)
				{
					if (m_VideoList.Count < 1 && m_MapList.Count < 1)
					{
						btnStart.IsEnabled = false;
						txtTemujinComment.Visibility = Visibility.Collapsed;
						RavelPart.Visibility = Visibility.Collapsed;
						m_MainWindow.SetMenuEnable(false);
					}
				}

				if (m_MainWindow.GetDriverListResult != AuthoringServerResult.ResultSucess)
				{
					TryToSetGridCover();
					return;
				}

				m_BurningWindow = m_MainWindow.BurningWindow;
				m_DiscSpaceCheckingWindow = m_MainWindow.DiscSpaceCheckingWindow;
				m_DiscExporterWrapper = m_MainWindow.DiscExporterWrapper;

				// FCT_TS_EXPORT_DVD is the default work type; SetDiscInfoForWrapper switches it
				// when the one-disc option is on.
				m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_DVD;
				m_BurningWindow.WrittingMode = MEDIA_FORMAT;

				SetDiscInfoForWrapper();

				m_UIInitialCompleted = true;
				leavehandle.Reset();
				InsertDataHandle.Set();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Dispatcher.Invoke is synchronous, so the worker waits for the bar to be redrawn before
		/// it waits for the next signal.
		/// </summary>
		private void TryToRefreshSpace()
		{
			try
			{
				if (this.Dispatcher.CheckAccess())
				{
					RefreshSpace();
				}
				else
				{
					this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new UpdateRefreshSpaceShow(RefreshSpace));
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Runs on the UI thread after each estimate. If the main window's MenuOutOutEnable is
		/// false, Start is forced off whatever RefreshSpaceShow decided.
		/// </summary>
		private void RefreshSpace()
		{
			try
			{
				RefreshSpaceShow();
				if (m_MainWindow.MenuOutOutEnable)
				{ 
					if (m_VideoList.Count < 1 && m_MapList.Count < 1)
					{
						btnStart.IsEnabled = false;
						txtTemujinComment.Visibility = Visibility.Collapsed;
						RavelPart.Visibility = Visibility.Collapsed;
						m_MainWindow.SetMenuEnable(false);
					}
				}
				else
				{
					btnStart.IsEnabled = false;
					txtTemujinComment.Visibility = Visibility.Collapsed;
					RavelPart.Visibility = Visibility.Collapsed;
					m_MainWindow.SetMenuEnable(false);
				}

			}
			catch
			{
			}
		}

		private delegate void UpdateSetGridCover();
		/// <summary>
		/// Shows the cover from any thread, marshalling synchronously when called off the UI
		/// thread.
		/// </summary>
		public void TryToSetGridCover()
		{
			if (this.Dispatcher.CheckAccess())
			{
				SetGridCover();
			}
			else
			{
				this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new UpdateSetGridCover(SetGridCover));
			}
		}

		public void SetGridCover()
		{
			try
			{
				gridCover.Visibility = Visibility.Visible;
			}
			catch
			{
			}
		}

		private delegate void UpdatecboDriveItemsInitailCompleted();
		/// <summary>
		/// Off the UI thread the method queues itself with BeginInvoke and returns at once. The
		/// queued call then takes the direct path.
		/// </summary>
		public void TryToUpdatecboDriveItems()
		{
			try
			{
				if (this.Dispatcher.CheckAccess())
				{
					UpdatecboDriveItems();
				}
				else
				{
					this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new UpdatecboDriveItemsInitailCompleted(TryToUpdatecboDriveItems));
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Rebuilds the drive combo box in driverList order and selects the drive saved in the
		/// registry, or the first one. Selecting an item raises SelectionChanged, so
		/// On_SelectChanged saves the drive and wakes the worker.
		/// </summary>
		public void UpdatecboDriveItems()
		{
			try
			{
				cboDrive.Items.Clear();

				// With no drives the page is covered. The warning appears only if the page is
				// visible, not already covered and no box with this title is open, so repeated
				// drive events do not stack boxes.
				if (driverList.Count < 1)
				{
					if (this.IsVisible && Visibility.Visible != gridCover.Visibility)
					{
						if (false == MessageBox.Existed(m_ApplicationTitle))
						{
							MessageBox.Show(stringLoader.GetString("EXP_MES_SPECIFIED_DRIVE_NOT_FOUND"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
						}
					}

					gridCover.Visibility = Visibility.Visible;
					return;
				}

				string beforeeDriveName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, "Drive");
				for (int i = 0; i < driverList.Count; i++)
				{
					string strDriveName = "";
					m_MainWindow.GetDirveDisplayName(((DriverInfoWrapper)driverList[i]).driver, ref strDriveName);
					cboDrive.Items.Add(strDriveName);

					// The driver value is cast to char to get the drive letter; for example a
					// value of 68 becomes "D".
					if (beforeeDriveName == (char)((DriverInfoWrapper)driverList[i]).driver + "")
					{
                        cboDrive.SelectedIndex = i; 
					}
				}

				// When no saved drive matches, the first drive is selected.
				if (null == cboDrive.SelectedItem)
				{
					cboDrive.SelectedIndex = 0;
				}

				gridCover.Visibility = Visibility.Hidden;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Setting leavehandle before InsertDataHandle means the worker wakes, sees the leave
		/// signal and exits its loop.
		/// </summary>
		private void OnUnloaded(object sender, EventArgs e)
		{
			try
			{
				if (null != m_ThreadAddData)
				{
					leavehandle.Set();
					InsertDataHandle.Set();

				}

				m_ThreadAddData.Abort();
				m_ThreadAddData = null;
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// A new Thread is created only when the field is null; OnUnloaded clears it, so the next
		/// Loaded gets a fresh thread. Starting a thread that has already started throws
		/// ThreadStateException, and the catch ignores it.
		/// </summary>
		private void CreateThreadToAddData()
		{
			try
			{
				if (null == m_ThreadAddData)
				{
					m_ThreadAddData = new Thread(AddDataThread);
				}
				//Set the thread as background
				m_ThreadAddData.IsBackground = true;

				m_ThreadAddData.SetApartmentState(ApartmentState.STA);
				//Set thread Normal
				m_ThreadAddData.Priority = ThreadPriority.Normal;

				//Start the new thread

				m_ThreadAddData.Start();
			}
			catch (Exception)
			{
			}
		}


		/// <summary>
		/// Worker loop: wait for a signal, then rebuild the lists, estimate the size and redraw the
		/// bar. The leave signal is checked between steps so an unload stops it early. Signals that
		/// arrive during a pass cause exactly one more pass, because the reset happens before the
		/// work.
		/// </summary>
		public void AddDataThread()
		{
			try
			{
				while (InsertDataHandle.WaitOne(-1, true))
				{
					// The leave signal is checked after waking because OnUnloaded also sets
					// InsertDataHandle to wake it.
					if (leavehandle.WaitOne(0, true))
					{
						break;
					}
					InsertDataHandle.Reset();

					if (m_UIInitialCompleted)
					{
                        // With no drives there is nothing to estimate against, so the pass is
                        // skipped.
                        if (cboDrive.Items.Count != 0)
                        {
                            AddDataForExport();

                            if (leavehandle.WaitOne(0, true))
                            {
                                break;
                            }

                            CalculateRequireSpace();

                            if (leavehandle.WaitOne(0, true))
                            {
                                break;
                            }

                            TryToRefreshSpace();
                        }
                    }
                }
            }
			catch (Exception)
			{
			}
		}

        /// <summary>
        /// Converts each main-window video into a videoData and each image into a stillData, and
        /// hands both lists to the wrapper. m_AddDataLock keeps the worker and ExportStart from
        /// rebuilding at the same time, and the reader lock keeps the drive list handler out while
        /// it runs.
        /// </summary>
        private void AddDataForExport()
        {
			lock (m_AddDataLock)
			{
			MainUI.rwlock.AcquireReaderLock(-1);

			try
			{
				//add video and map
				m_VideoList.Clear();
				m_MapList.Clear();

				for (int i = 0; i < m_MainWindow.VideoCollection.Count; i++)
				{
					JALNOTIAVideoInfo jalnotiaVideo = (JALNOTIAVideoInfo)m_MainWindow.VideoCollection[i];

					videoData vd = new videoData();

					vd.bDecodeSuccess = jalnotiaVideo.IsDecodeSuccess;

					// An empty title falls back to the name, an empty recording time to the change
					// date, and an empty channel name to "".
					if (string.IsNullOrEmpty(jalnotiaVideo.Title))
					{
						vd.title = jalnotiaVideo.Name;
					}
					else
					{
						vd.title = jalnotiaVideo.Title;
					}

					if (string.IsNullOrEmpty(jalnotiaVideo.RecordingDateTime))
					{
						vd.recordingDatetime = jalnotiaVideo.ChangeDate;
					}
					else
					{
						vd.recordingDatetime = jalnotiaVideo.RecordingDateTime;
					}

					if (string.IsNullOrEmpty(jalnotiaVideo.ChannelName))
					{
						vd.channelName = "";
					}
					else
					{
						vd.channelName = jalnotiaVideo.ChannelName;
					}

					vd.programInformation = jalnotiaVideo.ProgramInformation;

					vd.fileName = jalnotiaVideo.FileName;

					//DVD always needConvert
					vd.bNeedConvert = true;

					vd.ulFrameNum = jalnotiaVideo.FrameNumber;
					vd.ulDurationMilliSec = jalnotiaVideo.FileDuration;

					vd.Bitrate = (UInt32)jalnotiaVideo.Bitrate;
					vd.Framerate = (uint)jalnotiaVideo.FramerateEx;
					vd.FramerateBase = (uint)jalnotiaVideo.FramerateBase;
					vd.videoBitrate = (uint)jalnotiaVideo.VideoBitrate;
					vd.bDrpTimelineEx = jalnotiaVideo.IsTimeLineEX;
					vd.strDrpEditInfo = jalnotiaVideo.DrpEditInfo;
					vd.strMediaGuid = jalnotiaVideo.GUID;

					vd.dwAspectRatio = DiscExporterHelper.GetAspectRatioFromPoolBar(jalnotiaVideo.AspectVal);
					vd.mediaType = jalnotiaVideo.OrientationType;
					vd.height = jalnotiaVideo.HeightSize;
					vd.width = jalnotiaVideo.WidthSize;
					vd.bitrateType = jalnotiaVideo.BitrateType;
					vd.audioType = jalnotiaVideo.AudioType;
					vd.dwAudioBitrate = (uint)jalnotiaVideo.AudioBitrate;
					vd.channels = jalnotiaVideo.Channels;
					vd.audioCodec = jalnotiaVideo.AudioCodec;
					vd.bHasClosedCaption = jalnotiaVideo.HasClosedCaption;
					vd.bDvrms = jalnotiaVideo.IsDvrms;
					vd.videoCodec = jalnotiaVideo.VideoCodec;
					vd.videoSubType = jalnotiaVideo.VideoSubType;
					vd.videoSystemType = jalnotiaVideo.VideoSystemType;
					vd.bTvRecorded = jalnotiaVideo.TvRecorded;
					vd.extendName = jalnotiaVideo.ExtendName;
					vd.videoFormat = jalnotiaVideo.OrientationVideoFormat;
					vd.avcProfile = jalnotiaVideo.AvcProfile;
					vd.avcLevel = jalnotiaVideo.AvcLevel;
					vd.pmtIDs = (uint)jalnotiaVideo.PmtIDs;
					vd.pcrIDs = (uint)jalnotiaVideo.PcrIDs;
					vd.videoIDs = (uint)jalnotiaVideo.VideoIDs;
					vd.audioIDs = (uint)jalnotiaVideo.AudioIDs;
					vd.packetSize = (uint)jalnotiaVideo.PacketSize;

					vd.sceneInfoList = new ArrayList();

					ObservableCollection<JALNOTIADivision> omsd_list = jalnotiaVideo.DivisionCellection;

					for (int j = 0; j < omsd_list.Count; j++)
					{
						// Only marked divisions become scenes. A video with none has an empty
						// sceneInfoList, which ExportStart counts as one content item.
						if (omsd_list[j].IsMarked)
						{
							sceneInfo scene = new sceneInfo();
							scene.inPoint = omsd_list[j].IntPoint;

							// The out point is reduced by one only when OutTime differs from
							// OutPoint. For example, OutPoint 5000 with OutTime 4990 gives 4999,
							// while equal values keep 5000.
							if (omsd_list[j].OutTime != omsd_list[j].OutPoint)
							{
								scene.outPoint = omsd_list[j].OutPoint - 1;
							}
							else
							{
								scene.outPoint = omsd_list[j].OutPoint;
							}

							scene.inMsec = omsd_list[j].InTime;
							scene.outMsec = omsd_list[j].OutTime;

							scene.state = 1;

							scene.inFrameNo = omsd_list[j].InFrameNo;

							// The out frame is always one less than the division's, so OutFrameNo
							// 300 becomes 299.
							scene.outFrameNo = omsd_list[j].OutFrameNo - 1;

							vd.sceneInfoList.Add(scene);
						}
					}

					this.m_VideoList.Add(vd);
				}

				// The videos are sent before the stills are converted, so a failure in the still
				// loop leaves the wrapper with the new videos but its earlier stills.
				m_DiscExporterWrapper.SetVideoData(m_VideoList);


				for (int i = 0; i < m_MainWindow.ImageCollection.Count; i++)
				{
					JALNOTIAImage jalnotiaImage = (JALNOTIAImage)m_MainWindow.ImageCollection[i];

					stillData sd = new stillData();

					if (string.IsNullOrEmpty(jalnotiaImage.RecordDateTime))
					{
						sd.photoDateTime = jalnotiaImage.ChangeDate;
					}
					else
					{
						sd.photoDateTime = jalnotiaImage.RecordDateTime;
					}

					// The caption is the same date string as photoDateTime.
					sd.captionTitle = sd.photoDateTime;
					sd.source = jalnotiaImage.FileName;

					m_MapList.Add(sd);
				}

				m_DiscExporterWrapper.SetStillData(m_MapList);
            }
            catch (Exception )
            {
            }
            finally
            {
				MainUI.rwlock.ReleaseReaderLock();
            }
			}
        }

		/// <summary>
		/// Ignored until the wrapper has started. Otherwise it stores the choice as 1 or 0 and
		/// makes the worker estimate again, because the option changes which estimate type is used.
		/// </summary>
		private void OnClickOnOneDisk(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!m_MainWindow.DiscWrapperInitialCompleted)
				{
					return;
				}

				if (ckbOnOneDisk.IsChecked == true)
				{
					m_OnOneDiscIsSelected = true;
					RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, ADJUSTMENT, 1);
				}
				else
				{
					m_OnOneDiscIsSelected = false;
					RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, ADJUSTMENT, 0);
				}

				btnStart.IsEnabled = false;
				txtTemujinComment.Visibility = Visibility.Collapsed;
				RavelPart.Visibility = Visibility.Collapsed;
				m_MainWindow.SetMenuEnable(false);

				InsertDataHandle.Set();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Builds the discInfo and menuInfo the wrapper needs before estimating and before
		/// exporting. The one-disc option selects both the bitrate setting and the burning window's
		/// work type.
		/// </summary>
		private void SetDiscInfoForWrapper()
		{
			try
			{
				discInfo diScInfo = new discInfo();
				diScInfo.mediaForat = "Format";
				string strValue = "";

				// Off the UI thread the check box cannot be read, so the flag kept by the click
				// handler and OnLoaded is used instead.
				if (this.Dispatcher.CheckAccess() ? ckbOnOneDisk.IsChecked == true : m_OnOneDiscIsSelected)
				{
					m_OnOneDiscIsSelected = true;
				}
				else
				{
					m_OnOneDiscIsSelected = false;
				}

				if (m_OnOneDiscIsSelected)
				{
					// One-disc selects "CBR" and FCT_TS_EXPORT_DVDMINUS. Otherwise "No" and
					// FCT_TS_EXPORT_DVD are used.
					diScInfo.adjustBitrate = "CBR";
					m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_DVDMINUS;

					strValue = "1";
				}
				else
				{
					diScInfo.adjustBitrate = "No";
					m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_DVD;

					strValue = "0";
				}

				// The option is written back on every call, as the string "1" or "0".
				RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, ADJUSTMENT, strValue);

				string videoMode = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");

				// VideoMode "1" gives PAL. Any other value, including a missing one, gives NTSC.
				// ExportStart applies the same rule to SetVideoSystem.
				if (videoMode == "1")
				{
					diScInfo.systemInformation = "PAL";
				}
				else
				{
					diScInfo.systemInformation = "NTSC";
				}

				// An empty or null title is replaced by a single space in m_Title itself, so the
				// wrapper is never given an empty title.
				if (null == m_Title || "" == m_Title)
				{
					m_Title = " ";
				}
				
				diScInfo.title = m_Title;

				m_DiscExporterWrapper.SetDiscInfo(diScInfo);


				menuInfo meInfo = new menuInfo();
				meInfo.strBGM = "";
				meInfo.strThemeID = "";
				meInfo.strPlayListTitle = "";
				meInfo.strVideoContentListTitle = stringLoader.GetString("EXP_GENERAL_MOVIE");
				meInfo.strStillContentListTitle = stringLoader.GetString("EXP_GENERAL_SLIDE_SHOW");
				m_DiscExporterWrapper.SetMenuInfo(meInfo);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Every keystroke stores the title in the registry.
		/// </summary>
		private void OnTextChanged(object sender, EventArgs e)
		{
			m_Title = txtTitle.Text;
			RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, "Title", txtTitle.Text);
		}

		/// <summary>
		/// Saves the chosen drive letter, tells the main window which drive to use and makes the
		/// worker estimate against it.
		/// </summary>
		private void On_SelectChanged(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!m_MainWindow.DiscWrapperInitialCompleted)
				{
					return;
				}

				if (cboDrive.SelectedIndex < 0)
				{
					return;
				}
			
				m_SelectedIndexOfCombox = cboDrive.SelectedIndex;

				// GetDriverEventWaitHandle is reset while CalculateRequireSpace estimates. A
				// zero-timeout wait means the drive is switched only when no estimate is running.
				// Otherwise the switch is skipped, but the registry write and the new pass below
				// still happen.
				if (m_MainWindow.DiscWrapperInitialCompleted && EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne(0, false))
				{
					m_MainWindow.SelectDrive((uint)m_SelectedIndexOfCombox);
				}

				string strValue = (char)((DriverInfoWrapper)driverList[m_SelectedIndexOfCombox]).driver + "";
				RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, "Drive", strValue);

				btnStart.IsEnabled = false;
				txtTemujinComment.Visibility = Visibility.Collapsed;
				RavelPart.Visibility = Visibility.Collapsed;
				m_MainWindow.SetMenuEnable(false);

				InsertDataHandle.Set();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Reads the selected medium's capacity, used space and scale, then asks the wrapper for an
		/// estimate. GetDriverEventWaitHandle is held during the estimate so On_SelectChanged
		/// cannot switch drives under it, and the finally always sets it again, even after an early
		/// failure.
		/// </summary>
		private void CalculateRequireSpace()
		{
			try
			{
				try
				{
					// An index of -1 before any selection throws here, and the inner catch leaves
					// the previous totals in place.
					DiscDriverInfo driverInfo = (DiscDriverInfo)m_MainWindow.MediaStatusArryList[m_SelectedIndexOfCombox];

					m_MediaMaxCapacity = driverInfo.MediaMaxCapacity;
                    m_Scale = driverInfo.Scale;
					m_MediaUsedSpace = driverInfo.MediaUsedSpace;

					// An empty pair of lists zeroes the requirement even when the estimate below
					// is skipped.
					if (m_VideoList.Count < 1 && m_MapList.Count < 1)
					{
						m_MediaRequireSpace = 0;
					}

					m_BurningWindow = m_MainWindow.BurningWindow;
					
					// While the burning window is open for another disc, the estimate is skipped
					// and the last requirement is kept.
					if (!m_BurningWindow.IsVisible || !m_BurningWindow.BurnAnatherDisc)
					{
						SetDiscInfoForWrapper();

						// Waits with no timeout for any drive switch to finish, then resets the
						// handle to hold it for the estimate.
						EventWaitHandleHelper.GetDriverEventWaitHandle.WaitOne(-1, false);
						EventWaitHandleHelper.GetDriverEventWaitHandle.Reset();

						if (m_OnOneDiscIsSelected)
						{
							// A failed estimate counts as zero required, which keeps Start
							// disabled in RefreshSpaceShow.
							if (!m_DiscExporterWrapper.EstimateVirtualImageSize(discEstimateType.DVD_MINUS_R, ref m_MediaRequireSpace, ref m_RoomIsEnough))
							{
								m_MediaRequireSpace = 0;
								m_IsJustOneDisc = false;
							}
							else
							{
								// With the one-disc option, an estimate over capacity is accepted
								// only if the wrapper also reported that the room is enough. It is
								// then pinned to capacity and m_IsJustOneDisc is set, which is
								// what lets RefreshSpaceShow enable Start while the bar is full.
								if (m_MediaRequireSpace > m_MediaMaxCapacity && m_RoomIsEnough)
								{
									m_MediaRequireSpace = m_MediaMaxCapacity;

									m_IsJustOneDisc = true;
								}
								else
								{
									m_IsJustOneDisc = false;
								}
							}
						}
						else
						{
							if (!m_DiscExporterWrapper.EstimateVirtualImageSize(discEstimateType.DVD, ref m_MediaRequireSpace, ref m_RoomIsEnough))
							{
								m_MediaRequireSpace = 0;
							}

							m_IsJustOneDisc = false;
						}

                        // Scaling happens after the one-disc pinning. For example, a requirement
                        // pinned to 4,700,000,000 with a scale of 0.5 is shown as 2,350,000,000.
                        m_MediaRequireSpace = (ulong)(m_MediaRequireSpace * m_Scale);
					}
				}
				catch
				{
				}
			}
			finally
			{
				EventWaitHandleHelper.GetDriverEventWaitHandle.Set();
			}
		}

		/// <summary>
		/// Draws the bar, picks its colour and enables Start, returning false when nothing was
		/// drawn. Start needs a nonzero requirement that fits, or the one-disc case, and lists that
		/// cover every main-window item.
		/// </summary>
		private bool RefreshSpaceShow()
		{
			try
			{
				double usedRate = 0.0;
				double freeRate = 0.0;

				// When the medium already holds more than its capacity, the method returns without
				// changing the bar or Start.
				if (m_MediaUsedSpace > m_MediaMaxCapacity)
				{
					//if another disc has too much data, we need burn another disc. 
					//so we cannot export

					return false;
				}

				// A requirement over capacity, or a capacity of zero, fills the whole bar. That
				// also avoids dividing by zero below.
				if (m_MediaRequireSpace > m_MediaMaxCapacity || m_MediaMaxCapacity == 0)
				{
					usedRate = 1;

					// Start stays possible with a full bar only in the one-disc case, and only if
					// the last rebuild converted every video and image.
					if (m_IsJustOneDisc && m_VideoList.Count == m_MainWindow.VideoCollection.Count && m_MapList.Count == m_MainWindow.ImageCollection.Count)
					{
                        Bar_Fill.Fill = brushmainyellow;
                        Bar_Stroke.Fill = brushborderyellow;

						btnStart.IsEnabled = true;

						// The two controls that start the external tool are shown only when
						// TemujinGenerator.IsCanInvokeApplication() returns true.
						if (!TemujinGenerator.IsCanInvokeApplication())
						{
							txtTemujinComment.Visibility = Visibility.Collapsed;
							RavelPart.Visibility = Visibility.Collapsed;
						}
						else
						{
							txtTemujinComment.Visibility = Visibility.Visible;
							RavelPart.Visibility = Visibility.Visible;
						}

						m_MainWindow.SetMenuEnable(true);
					}
					else
					{
                        Bar_Fill.Fill = Bar_Fill_Red;
                        Bar_Stroke.Fill = Bar_Stroke_Red;

						btnStart.IsEnabled = false;
						txtTemujinComment.Visibility = Visibility.Collapsed;
						RavelPart.Visibility = Visibility.Collapsed;
						m_MainWindow.SetMenuEnable(false);
					}
				
				}
				else
				{
					// For example, a requirement of 940,000,000 on a capacity of 4,700,000,000
					// gives usedRate 0.2 and freeRate 0.8. The text reads "0.9 / 4.7 GB".
					usedRate = (double)m_MediaRequireSpace / (double)m_MediaMaxCapacity;
                    Bar_Fill.Fill = brushmainyellow;
                    Bar_Stroke.Fill = brushborderyellow;
					if (0 == m_MediaRequireSpace || m_VideoList.Count != m_MainWindow.VideoCollection.Count || m_MapList.Count != m_MainWindow.ImageCollection.Count)
					{
						btnStart.IsEnabled = false;
						txtTemujinComment.Visibility = Visibility.Collapsed;
						RavelPart.Visibility = Visibility.Collapsed;
						m_MainWindow.SetMenuEnable(false);
					}
					else
					{
						btnStart.IsEnabled = true;

						if (!TemujinGenerator.IsCanInvokeApplication())
						{
							txtTemujinComment.Visibility = Visibility.Collapsed;
							RavelPart.Visibility = Visibility.Collapsed;
						}
						else
						{
							txtTemujinComment.Visibility = Visibility.Visible;
							RavelPart.Visibility = Visibility.Visible;
						}

						m_MainWindow.SetMenuEnable(true);
					}
				}

				freeRate = 1 - usedRate;

				grdUsedSpace.ColumnDefinitions[0].Width = new GridLength(usedRate, GridUnitType.Star);
				grdUsedSpace.ColumnDefinitions[1].Width = new GridLength(freeRate, GridUnitType.Star);

				// Both numbers in the text share one unit, chosen from the larger of the two
				// values.
				string unit = GetOtherUnit();

                txtUsedSpace.Text = m_UsingRang + " " + ChangeSpaceToString(m_MediaRequireSpace, unit) + " / " + ChangeSpaceToString(m_MediaMaxCapacity, unit) + " " + unit;

                return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Formats bytes in decimal units, with one decimal for GB and MB. For example,
		/// 4,700,000,000 in GB is "4.7". KB values of at least 1000 bytes are whole numbers, so
		/// 1,499 gives "1"; smaller values keep one decimal, so 500 gives "0.5". An unknown unit
		/// gives "", and an exception gives "1.0".
		/// </summary>
		private string ChangeSpaceToString(ulong mediaSpace, string unit)
		{
			try
			{
				string strResult = "";
				double factValue = 0.00;

				if (unit == "GB")
				{
					factValue = mediaSpace / (double)ONE_GB;
					factValue = Math.Round(factValue, 1);
					strResult = string.Format("{0:f1}", factValue);
				}
				else if (unit == "MB")
				{
					factValue = mediaSpace / (double)ONE_MB;
					factValue = Math.Round(factValue, 1);
					strResult = string.Format("{0:f1}", factValue);
				}
				else if (unit == "KB")
				{
					if (mediaSpace >= ONE_KB)
					{
						factValue = mediaSpace / (double)ONE_KB;
						factValue = Math.Round(factValue, 0);
						strResult = string.Format("{0:f0}", factValue);
					}
					else
					{
						factValue = mediaSpace / (double)ONE_KB;
						factValue = Math.Round(factValue, 1);
						strResult = string.Format("{0:f1}", factValue);
					}
				}

				return strResult;
			}
			catch
			{
				return "1.0";
			}
		}

		/// <summary>
		/// Formats bytes in binary units, rounding half up with integer arithmetic. For example,
		/// 1,100,000 bytes in MB gives 11,000,000 / 1,048,576 = 10 with remainder 514,240. Twice
		/// that remainder is below 1,048,576, so the result stays 10 and prints "1.0". KB values of
		/// at least 1024 bytes print as whole numbers.
		/// </summary>
		private string ChangeFileSpaceToString(ulong mediaSpace, string unit)
		{
			try
			{
				string strResult = "";
				ulong _remainder = 0;
				ulong _fact = 0;

				if (unit == "GB")
				{
					_fact = (mediaSpace * 10) / ONE_GB_FILE;
					_remainder = (mediaSpace * 10) % ONE_GB_FILE;

					if (_remainder * 2 >= (ONE_GB_FILE))
					{
						_fact = _fact + 1;
					}

					strResult = string.Format("{0:f1}", _fact / 10.0);
				}
				else if (unit == "MB")
				{
					_fact = (mediaSpace * 10) / ONE_MB_FILE;
					_remainder = (mediaSpace * 10) % ONE_MB_FILE;

					if (_remainder * 2 >= (ONE_MB_FILE))
					{
						_fact = _fact + 1;
					}

					strResult = string.Format("{0:f1}", _fact / 10.0);
				}
				else if (unit == "KB")
				{
					if (mediaSpace >= ONE_KB_FILE)
					{
						_fact = mediaSpace / ONE_KB_FILE;
						_remainder = mediaSpace % ONE_KB_FILE;

						if (_remainder * 2 >= (ONE_KB_FILE))
						{
							_fact = _fact + 1;
						}

						strResult = string.Format("{0:D}", _fact);
					}
					else
					{
						_fact = (mediaSpace * 10) / ONE_KB_FILE;
						_remainder = (mediaSpace * 10) % ONE_KB_FILE;

						if (_remainder * 2 >= (ONE_KB_FILE))
						{
							_fact = _fact + 1;
						}

						strResult = string.Format("{0:f1}", _fact / 10.0);
					}
				}

				return strResult;
			}
			catch
			{
				return "1.0";
			}
		}

        /// <summary>
        /// Picks the largest decimal unit reached by either value. For example, a requirement of
        /// 500,000,000 with a capacity of 4,700,000,000 gives "GB", shown as "0.5 / 4.7 GB".
        /// </summary>
        private string GetOtherUnit()
        {
            if ((m_MediaRequireSpace >= ONE_GB) || (m_MediaMaxCapacity >= ONE_GB))
            {
                return "GB";
            }
            else if ((m_MediaRequireSpace >= ONE_MB) || (m_MediaMaxCapacity >= ONE_MB))
            {
                return "MB";
            }
            else
            {
                return "KB";
            }
        }

		/// <summary>
		/// Saves the current export settings and the project for the external application, releases
		/// the authoring server, shuts this application down and starts the external application
		/// with the two saved files. Projects with timeline-ex items are refused.
		/// </summary>
		private void On_StartTemjin(object sender, RoutedEventArgs e)
		{
			try
			{
				TemujinGenerator temGenerator = TemujinGenerator.GetAnGeneratorInstance();

				string exePath = string.Empty;

				if (temGenerator.IsCanInvokeApplication(ref exePath))
				{
					if (m_MainWindow.TimeLineExCount != 0)
					{
						MessageBox.Show(stringLoader.GetString("EXP_MES_CANNOT_EXPORT_TIMELINE_FILES"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
						return;
					}

					string saveXmlFileName;

					string temMediaType = TYPE_DVDVIDEO;
					string temTitle = m_Title;
					string temGuardMode = MEDIA_FORMAT;

					// The check box is read directly here because this handler always runs on the
					// UI thread.
					if (true == ckbOnOneDisk.IsChecked)
					{
						m_OnOneDiscIsSelected = true;
					}
					else
					{
						m_OnOneDiscIsSelected = false;
					}
					string temUse_Adjust = m_OnOneDiscIsSelected.ToString();
					string temDriver = DiscExporterHelper.GetDriverName(driverList, cboDrive.SelectedIndex);
					bool temIsCanContinue = false;

					saveXmlFileName = m_MainWindow.SaveXmlToFile(temMediaType, temTitle, temGuardMode, temUse_Adjust, temDriver, temIsCanContinue);

					string temSaveVceFileName = m_MainWindow.SaveVceForTemujin();

					// The authoring server is released only when this page has a wrapper.
					if (null != m_DiscExporterWrapper)
					{
						m_MainWindow.DestroyAuthoringServer();
					}

					if (null != m_BurningWindow)
					{
						m_BurningWindow.NeedClose = true;
					}

					m_MainWindow.IsStartTemjin = true;
					// Shutdown is requested before the launch; the launch call still runs once
					// Shutdown returns.
					Application.Current.Shutdown();
					temGenerator.InvokeTemujinExcuteForExporter(exePath, saveXmlFileName, temSaveVceFileName);
				}
				else
				{
					MessageBox.Show(stringLoader.GetString("EXP_MW-EXP00_RES_19_1"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Asks the user to confirm the estimated conversion time and returns true only on Yes.
		/// Under 51 minutes the minutes alone are shown. Otherwise whole hours and the remaining
		/// minutes are shown: 125 gives 2 and 5, 120 gives the hours-only message with 2, and 55
		/// gives 0 hours and 55 minutes.
		/// </summary>
		private bool IsContinueUseTSUBAKITranscode(long milliSeconds)
		{
			bool resut = true;

			long minutes = OnimushaUICommon.DiskInfoManager.SecondsToMinutesRoundedUp(milliSeconds / 1000);
			long hours = 1;

			string str = string.Empty;

			if (minutes < 51)
			{
				str = string.Format(stringLoader.GetString("EXP_MES_CONFIRM_USE__WITH_HARDWARE_ENCODE_MIN"), minutes);
				MessageBoxResult messageBoxRes = MessageBox.Show(str, m_ApplicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
				if (MessageBoxResult.Yes == messageBoxRes)
				{
					return resut;
				}
			}
			else
			{
				hours = minutes / 60;
				minutes %= 60;

				if (0 == minutes)
				{
					str = string.Format(stringLoader.GetString("EXP_MES_CONFIRM_USE__WITH_HARDWARE_ENCODE_HOUR"), hours);
					MessageBoxResult messageBoxRes = MessageBox.Show(str, m_ApplicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
					if (MessageBoxResult.Yes == messageBoxRes)
					{
						return resut;
					}
				}
				else
				{
					str = string.Format(stringLoader.GetString("EXP_MES_CONFIRM_USE__WITH_HARDWARE_ENCODE_HOUR_MIN"), hours, minutes);
					MessageBoxResult messageBoxRes = MessageBox.Show(str, m_ApplicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
					if (MessageBoxResult.Yes == messageBoxRes)
					{
						return resut;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Validates the lists and settings in order and returns after the first failure with a
		/// message. It then shows the space-checking dialog, rebuilds the lists once more and shows
		/// the burning dialog.
		/// </summary>
		public void ExportStart(object sender, RoutedEventArgs e)
		{
			try
			{
				if (ExporterAppMgr.CheckIsGuestUser())
				{
					MessageBox.Show(stringLoader.GetString("EXP_MES_LIMIT_OF_GUEST_ACCOUNT"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}

				//acquire the event wait handle before exporting
				//aviod open file to write
				EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Reset();

				if (m_VideoList.Count < 1 && m_MapList.Count < 1)
				{
					return;
				}

				#region Check TOL error

				// Each video adds its marked-scene count, or 1 when it has none. Videos with 3, 0
				// and 2 scenes give 6, and the total may not exceed MAX_VIDEO_CONTENT_NUM.
				int totalScenePointNum = 0;
				for (int checkToltalScene = 0; checkToltalScene < m_VideoList.Count; checkToltalScene++)
				{
					videoData checkVideo = (videoData)m_VideoList[checkToltalScene];
					int sceneNum = checkVideo.sceneInfoList.Count;
					if (sceneNum > 0)
					{
						totalScenePointNum = totalScenePointNum + sceneNum;
					}
					else
					{
						totalScenePointNum++;
					}
				}

				if (totalScenePointNum > MAX_VIDEO_CONTENT_NUM)
				{
					MessageBox.Show(stringLoader.GetString("EXP_MES_DVD-VIDEO_CONTENT_LIMIT"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}
				#endregion

				if (m_MainWindow.TimeLineExCount != 0 && !PoolBarGenerator.IsCanInvokeApplication())
				{
					MessageBox.Show(stringLoader.GetString("EXP_MES_CANNOT_EXPORT_MOVIESTORY_UNINSTALLED"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}

				// SelectDrive both selects the current drive and reports whether it still exists.
				if ((int)(AuthoringServerResult.ResultErrorDriveNotFound) == (int)(m_MainWindow.SelectDrive((uint)cboDrive.SelectedIndex)))
				{
					MessageBox.Show(stringLoader.GetString("EXP_MES_SPECIFIED_DRIVE_NOT_FOUND"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}

				if (m_MapList.Count > MAPMAXCOUNT)
				{
					MessageBox.Show(stringLoader.GetString("EXP_MES_CANT_BURN_SO_MANY_STILL_FILES"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}

				ulong error_video_total_time = 0;

				if (!DiscExporterHelper.CheckTotalVideoTime(m_VideoList, ref error_video_total_time))
				{
					string message = string.Format(stringLoader.GetString("EXP_MES_CANT_EXPORT_SO_LONG_FILE"), error_video_total_time);

					MessageBox.Show(message, m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}

				string strVideoMode = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "VideoMode");

				if (strVideoMode == "1")
				{
					m_DiscExporterWrapper.SetVideoSystem(false);
				}
				else
				{
					m_DiscExporterWrapper.SetVideoSystem(true);
				}

				// Sent again here because the title or option may have changed since the last
				// worker pass.
				SetDiscInfoForWrapper();

				if (!IsFileAllExist())
				{
					MessageBox.Show(stringLoader.GetString("EXP_MES_ERROR_NOT_FIND_SOURCE_FILES"), m_ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}

				bool isFreeTsubaki = false;

				if (MainUI.GetIsUseHardEncode())
				{
					isFreeTsubaki = OnimushaOptions.IsTsubakiBoardFree();
				}

				// The first flag is on only when hard encoding is enabled and
				// OnimushaOptions.IsTsubakiBoardFree() reported true.
				if (MainUI.GetIsUseHardEncode() && isFreeTsubaki != false)
				{
					m_DiscExporterWrapper.SetTsubakiFlags(true, false);
				}
				else
				{
					m_DiscExporterWrapper.SetTsubakiFlags(false, false);
				}

				bool IsCanContinueRun = true;

				if (MainUI.GetIsUseHardEncode())
				{
					if (isFreeTsubaki)
					{
						long milliSeconds = EstimateTSUBAKIDecodeTime();

						// A zero estimate, meaning no eligible video, skips the confirmation.
						if (0 != milliSeconds)
						{
							IsCanContinueRun = IsContinueUseTSUBAKITranscode(milliSeconds);
						}
					}
				}

				if (!IsCanContinueRun)
				{
					return;
				}

				// Without the one-disc case the work type is reset to plain DVD. With it, the type
				// set by SetDiscInfoForWrapper is kept.
				if (m_IsJustOneDisc == false)
				{
					m_DiscSpaceCheckingWindow.DiscExportType = discExportType.DVD;
					m_BurningWindow.WorkType = fileConvertType.FCT_TS_EXPORT_DVD;
				}
				else
				{
					m_DiscSpaceCheckingWindow.DiscExportType = discExportType.DVD;
				}

				m_DiscSpaceCheckingWindow.Owner = m_MainWindow;
				m_DiscSpaceCheckingWindow.ShowDialog();
				m_DiscSpaceCheckingWindow.Owner = null;

				// A cancelled space check ends the export before anything is burned.
				if (m_DiscSpaceCheckingWindow.IsCancelled)
				{
					return;
				}

				m_DiscExporterWrapper.SetNeedDeleteDvrmsMidFile(m_DiscSpaceCheckingWindow.IsNeedDeleteDvrMsTempFile);

				// Rebuilt just before burning so the wrapper gets the lists as they are now.
				// m_AddDataLock keeps this from overlapping a worker pass.
				AddDataForExport();

				m_BurningWindow.Owner = m_MainWindow;
				m_BurningWindow.ShowDialog();
				m_BurningWindow.Owner = null;
			}
			catch
			{
			}
			finally
			{
				EventWaitHandleHelper.GetOutPuttingWaitingWaitHandle.Set();
			}
		}

		/// <summary>
		/// Adds ESTIMATE_FACTOR times the duration of each eligible video. For example, one
		/// eligible 600,000 ms video gives 720,000 ms.
		/// </summary>
		private long EstimateTSUBAKIDecodeTime()
		{
			long result = 0;
			foreach (videoData vd in m_VideoList)
			{
				if (CanFileConvertingUseTSUBAKI(vd))
				{
					result += (long)(ESTIMATE_FACTOR * vd.ulDurationMilliSec);
				}
			}

			return result;
		}

		/// <summary>
		/// A video qualifies only if its format matches the output system, it has no marked scenes,
		/// it is HD and its width is 1920 or 1440. It must also either have
		/// TemujinGenerator.IsCanInvokeApplication() return true or have 6 audio channels.
		/// </summary>
		private bool CanFileConvertingUseTSUBAKI(videoData vData)
		{
			if (
				((MainUI.IsOutputNTSC()) && (vData.videoFormat == ExDrpVideoFormatRef.EDVFNTSC)) ||
				((!MainUI.IsOutputNTSC()) && (vData.videoFormat == ExDrpVideoFormatRef.EDVFPAL))
			   )
			{
                //support SD frame size 1440 * 1080
				if (vData.sceneInfoList.Count == 0 && vData.mediaType == ExDrpMediaTypeRef.EX_DRP_MEDIATYPE_HD)
				{
					if (vData.width == HIGH_WIDTH_1920 || vData.width == HIGH_WIDTH_1440)
					{
						if (TemujinGenerator.IsCanInvokeApplication())
						{
							return true;
						}
						else if (vData.channels == 6)
						{
							return true;
						}						
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Replaces the ejected drive's display name in the combo box and puts the saved selection
		/// back, so the combo box keeps pointing at the same drive. This relies on combo items
		/// being in driverList order.
		/// </summary>
		public void DiskEject(sbyte driver)
		{
			try
			{
				driverList = m_MainWindow.DiscDriverList;
				for (int i = 0; i < driverList.Count; i++)
				{
					if (((DriverInfoWrapper)driverList[i]).driver == driver)
					{
						int selIndex = cboDrive.SelectedIndex;

						string strDriveName = "";
						m_MainWindow.GetDirveDisplayName(driver, ref strDriveName);
						cboDrive.Items[i] = strDriveName;
						
						cboDrive.SelectedIndex = selIndex;
						break;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Same refresh as DiskEject, for a drive whose disc was inserted.
		/// </summary>
		public void DiskInsert(sbyte driver)
		{
			try
			{
				driverList = m_MainWindow.DiscDriverList;
				for (int i = 0; i < driverList.Count; i++)
				{
					if (((DriverInfoWrapper)driverList[i]).driver == driver)
					{
						int selIndex = cboDrive.SelectedIndex;

						string strDriveName = "";
						m_MainWindow.GetDirveDisplayName(driver, ref strDriveName);
						cboDrive.Items[i] = strDriveName;
						cboDrive.SelectedIndex = selIndex;
						break;
					}
				}

			}
			catch
			{
			}
		}

		/// <summary>
		/// Timeline-ex entries are not checked against the file system; every other video's file
		/// must exist.
		/// </summary>
		private bool IsFileAllExist()
		{
			for (int i = 0; i < m_VideoList.Count; i++)
			{
				if (!(m_VideoList[i] as videoData).bDrpTimelineEx && !File.Exists((m_VideoList[i] as videoData).fileName))
				{
					return false;
				}
			}

			return true;
		}

        #endregion

        #region for IComponentConnector
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/VCExporter;component/discexportvideoui.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            // Maps each markup connection id to its field and handlers. btnPreview and btnDiscDone
            // both run On_StartTemjin, and id 1 wires the page's Loaded and Unloaded.
            switch (connectionId)
            {
                case 1:
                    ((Exporter.DiscExportVideoUI)(target)).Loaded += new System.Windows.RoutedEventHandler(this.OnLoaded);
                    ((Exporter.DiscExportVideoUI)(target)).Unloaded += new System.Windows.RoutedEventHandler(this.OnUnloaded);
                    return;
                case 2:
                    this.OnLoaded_BeginStoryboard = ((System.Windows.Media.Animation.BeginStoryboard)(target));
                    return;
                case 3:
                    this.DocumentRoot = ((System.Windows.Controls.Grid)(target));
                    return;
                case 4:
                    this.Bottom_Stack = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 5:
                    this.Title_1 = ((System.Windows.Controls.Grid)(target));
                    return;
                case 6:
                    this.Title_Stack = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 7:
                    this.txtTitle = ((System.Windows.Controls.TextBox)(target));
                    this.txtTitle.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OnTextChanged);
                    return;
                case 8:
                    this.Title_tex = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 9:
                    this.Drive = ((System.Windows.Controls.Grid)(target));
                    return;
                case 10:
                    this.TextBlock = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 11:
                    this.Drive_Selection = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 12:
                    this.cboDrive = ((System.Windows.Controls.ComboBox)(target));
                    this.cboDrive.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.On_SelectChanged);
                    return;
                case 13:
                    this.grdUsedSpace = ((System.Windows.Controls.Grid)(target));
                    return;
                case 14:
                    this.Bar_Base2 = ((System.Windows.Shapes.Rectangle)(target));
                    return;
                case 15:
                    this.Bar_Base_Inside2 = ((System.Windows.Shapes.Rectangle)(target));
                    return;
                case 16:
                    this.Bar_Base_Inside_Fill2 = ((System.Windows.Shapes.Rectangle)(target));
                    return;
                case 17:
                    this.Bar_Stroke = ((System.Windows.Shapes.Rectangle)(target));
                    return;
                case 18:
                    this.brushborderyellow = ((System.Windows.Media.LinearGradientBrush)(target));
                    return;
                case 19:
                    this.Bar_Fill = ((System.Windows.Shapes.Rectangle)(target));
                    return;
                case 20:
                    this.brushmainyellow = ((System.Windows.Media.LinearGradientBrush)(target));
                    return;
                case 21:
                    this.txtUsedSpace = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 22:
                    this.ckbOnOneDisk = ((System.Windows.Controls.CheckBox)(target));
                    this.ckbOnOneDisk.Click += new System.Windows.RoutedEventHandler(this.OnClickOnOneDisk);
                    return;
                case 23:
                    this.txtTemujinComment = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 24:
                    this.RavelPart = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 25:
                    this.btnPreview = ((System.Windows.Controls.Image)(target));
                    this.btnPreview.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.On_StartTemjin);
                    return;
                case 26:
                    this.btnDiscDone = ((System.Windows.Controls.Button)(target));
                    this.btnDiscDone.Click += new System.Windows.RoutedEventHandler(this.On_StartTemjin);
                    return;
                case 27:
                    this.btnStart = ((System.Windows.Controls.Button)(target));
                    this.btnStart.Click += new System.Windows.RoutedEventHandler(this.ExportStart);
                    return;
                case 28:
                    this.gridCover = ((System.Windows.Controls.Grid)(target));
                    return;
                case 29:
                    this.txtErrorMessage = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 30:
                    this.Bar_Stroke_Red = ((System.Windows.Media.LinearGradientBrush)(target));
                    return;
                case 31:
                    this.Bar_Fill_Red = ((System.Windows.Media.LinearGradientBrush)(target));
                    return;
            }
            // Reached only for an id with no case above, and marks the content as loaded.
            this._contentLoaded = true;
        }
        #endregion    //
    }
}
