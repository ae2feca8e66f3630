/*
 * Lists the video and image files found on a chosen drive, shows a thumbnail for each, lets the
 * user delete selected files and shows how full the disk is. When the content is rendered, it
 * normalises the drive path, fills in the disk-usage text and bars, and queues thread-pool scans
 * of the video folder and of the image folder. Each scan hands every matching file to the UI
 * thread through Dispatcher.Invoke, where a thumbnail is built and the item is added to a
 * collection bound to a list view. The delete handlers remove files from disk and from these
 * collections and then recompute disk usage. The column headers sort the bound default views, and
 * closing the window sets a flag that the scans check between subfolders.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using System.Collections;

using ExporterWrapper;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using Exporter.DeviceCollections;

namespace Exporter
{
	/// <summary>
	/// Interaction logic for MSContentConfigUI.xaml
	/// </summary>
	public partial class MSContentConfigUI : Window
	{
		/// <summary>
		/// Starts as the path given to the constructor. ISHasDriver overwrites it with the matching
		/// drive's root name (for example "E:\"), and every later path here is built by appending
		/// to it.
		/// </summary>
		private string m_SelectDriver = string.Empty;
		//用来显示视频文件的集合
		private DeviceCollection m_deviceVideoCollection = new DeviceCollection();
		
	    //用来显示图像文件的集合
		private DeviceImageCollection m_deviceImageCollection = new DeviceImageCollection();
		
		/// <summary>
		/// These hold raw sizes after GetDiscSpace, but CaculateUint overwrites used and total with
		/// unit-converted values. They are therefore only comparable right after a fresh
		/// GetDiscSpace call.
		/// </summary>
		private double m_totalSize = 0;
		private double m_usedSize = 0;
		private double m_freeSize = 0;

		private StringLoader stringLoader;

		/// <summary>
		/// Set when the window closes. Both scans read it once per subfolder, so a scan may still
		/// finish the folder it is working on.
		/// </summary>
		private bool m_isStop = false;

        /// <summary>
        /// Any video or image whose base name ends in "0000" is left out of the lists.
        /// </summary>
        private const string ENDWITHSTRING = "0000";

        private const string MP_ROOT = "MP_ROOT";
        /// <summary>
        /// These end in a backslash so that appending them to a drive root such as "E:\" gives a
        /// directory path.
        /// </summary>
        private const string DCIM = @"DCIM\";
        /// <summary>
        /// Compared with an upper-cased extension in the image scan. It also serves as the
        /// replacement extension when deleting the file that sits next to a video.
        /// </summary>
        private const string THM = ".THM";
        private const string PICTURE = @"PICTURE\";

        /// <summary>
        /// Chooses PICTURE instead of DCIM as the image folder. Both OnContentRendered and
        /// InitImageCollection read it, so SetIsMyloOutput must be called before the content is
        /// rendered.
        /// </summary>
        bool m_isMyloOutput = false;
		//视频文件集合
		public DeviceCollection DeviceVideo
		{
			get { return m_deviceVideoCollection; }
			set { m_deviceVideoCollection = value; }
		}

	    //图像文件集合
		public DeviceImageCollection DeviceImage
		{
			get { return m_deviceImageCollection; }
			set { m_deviceImageCollection = value; }
		}

		/// <summary>
		/// The application resources must hold an ObjectDataProvider under "StringLoaderKey" whose
		/// Data is a StringLoader, because the disk-usage text is built from its strings.
		/// </summary>
		public MSContentConfigUI(string selectDriver)
		{
			this.InitializeComponent();
			WindowStartupLocation = WindowStartupLocation.CenterScreen;
			m_SelectDriver = selectDriver;

			ObjectDataProvider dataProvider = Application.Current.Resources["StringLoaderKey"] as ObjectDataProvider;
            stringLoader = (StringLoader)dataProvider.Data;
		}

		/// <summary>
		/// Binds each list's ItemsSource directly to the current collection instance. If a
		/// different collection is assigned through DeviceVideo or DeviceImage after this runs, the
		/// list keeps showing the old one.
		/// </summary>
		private void on_Load(object sender, RoutedEventArgs e)
        {
			Binding bindingVideo = new Binding();
			bindingVideo.Source = DeviceVideo;
			BindingOperations.SetBinding(lstVideoView, ItemsControl.ItemsSourceProperty, bindingVideo);

			Binding bindingImage = new Binding();
			bindingImage.Source = DeviceImage;
			BindingOperations.SetBinding(lstImageView, ItemsControl.ItemsSourceProperty, bindingImage);
		}

        public void SetIsMyloOutput(bool isMyloOutput)
        {
            this.m_isMyloOutput = isMyloOutput;
        }

		/// <summary>
		/// Clears both lists and then runs ISHasDriver, which must come before any path is built
		/// because it rewrites m_SelectDriver. Each scan is queued only if its folder exists, and
		/// the two scans may run at the same time.
		/// </summary>
		protected override void OnContentRendered(EventArgs e)
		{
			DeviceVideo.Clear();
			DeviceImage.Clear();

			if (ISHasDriver(m_SelectDriver))
			{
				GetDiscSpace();

				// With m_SelectDriver set to "E:\", this gives "E:\MP_ROOT\".
				DirectoryInfo di = new DirectoryInfo(m_SelectDriver + MP_ROOT + @"\");
				//检查目录是否存在.
				if (di.Exists)
				{
					ThreadPool.QueueUserWorkItem(new WaitCallback(InitVideoCollection));
				}

                string sPicOrDCIMName = string.Empty;
                if (this.m_isMyloOutput)
                {
                    sPicOrDCIMName = m_SelectDriver + PICTURE;
                }
                else
                {
                    sPicOrDCIMName = m_SelectDriver + DCIM;
                }

                DirectoryInfo diImage = new DirectoryInfo(sPicOrDCIMName);
                if (diImage.Exists)
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(InitImageCollection));
                }
			}

		}

		#region Event Handlers
		//删除选择图像
		private void On_PhotoDel(object sender, RoutedEventArgs e)
		{
			// Set when any selected file is missing or cannot be deleted, so that one warning is
			// shown after the whole selection has been processed.
			bool bIsAccess = false;
			try
			{
				if (lstImageView.SelectedItems.Count != 0 && MessageBoxMgr.ShowYesNoWarningMessage("EXP_MES_CONFIRM_REMOVE_FILES_FROM_LIST", "EXP_MW-EXP00_RES_1") == System.Windows.Forms.DialogResult.Yes)
				{
					// The selection is copied first, so that removing items from the bound
					// collection inside the loop does not change the selection being walked.
					DeviceImageCollection deviceImageColl = new DeviceImageCollection();
					for (int nIndex = 0; nIndex < lstImageView.SelectedItems.Count; nIndex++)
					{
						DeviceImageFileInfo deviceImageInfo = (DeviceImageFileInfo)this.lstImageView.SelectedItems[nIndex];
						deviceImageColl.Add(deviceImageInfo);
					}
					bool isSuccess = false;
					for (int nIndex = 0; nIndex < deviceImageColl.Count; nIndex++)
					{
						System.IO.FileInfo fileInfo = new System.IO.FileInfo(deviceImageColl[nIndex].FilePath);
						try
						{
							if (fileInfo.Exists)
							{
								fileInfo.Delete();
								isSuccess = true;
							}
							else
							{
								isSuccess = false;
								if (bIsAccess == false)
									bIsAccess = true;
							}
						}
						catch
						{
							isSuccess = false;
							if (bIsAccess == false)
								bIsAccess = true;
						}

						// Only files that were actually deleted leave the list; missing or locked
						// files stay listed.
						if (isSuccess)
						{
							m_deviceImageCollection.Remove(deviceImageColl[nIndex]);
							deviceImageColl[nIndex].FilePath = "";
						}
						isSuccess = false;
					}

					deviceImageColl.Clear();
					deviceImageColl = null;

					lstImageView.UpdateLayout();

					if (lstImageView.Items.Count == 0)
					{
						btnPhotoDel.IsEnabled = false;
					}

					// Refreshes the bars and text, since deleting files freed disk space.
					GetDiscSpace();
				}
			}
			catch
			{
			}

			// Runs outside the try block, so the warning still appears even if a later step threw
			// after some files had failed.
			if(bIsAccess == true)
				MessageBoxMgr.ShowWarningMessage("EXP_MES_CANT_DELETE_A_SPECIFIED_FILE", "EXP_MW-EXP00_RES_1");

		}


		//删除选择视频
		private void On_VideoDel(object sender, RoutedEventArgs e)
		{
			bool bIsAccess = false;
			try
			{

				if (lstVideoView.SelectedItems.Count != 0 && MessageBoxMgr.ShowYesNoWarningMessage("EXP_MES_CONFIRM_REMOVE_FILES_FROM_LIST", "EXP_MW-EXP00_RES_1") == System.Windows.Forms.DialogResult.Yes)
				{
					string sExetension = string.Empty;
					string strFilePath = string.Empty;
					DeviceCollection deviceCollection = new DeviceCollection();
					for (int nIndex = 0; nIndex < lstVideoView.SelectedItems.Count; nIndex++)
					{
						DeviceFileInfo deviceInfo = (DeviceFileInfo)this.lstVideoView.SelectedItems[nIndex];
						deviceCollection.Add(deviceInfo);
					}
					bool isSuccess = false;
					for (int nIndex = 0; nIndex < deviceCollection.Count; nIndex++)
					{
						System.IO.FileInfo fileInfo = new System.IO.FileInfo(deviceCollection[nIndex].FilePath);
						// The extension and full path are kept before the delete so that the
						// matching .THM file can be found afterwards.
						sExetension = fileInfo.Extension;
						strFilePath = fileInfo.FullName;
						try
						{
							if (fileInfo.Exists)
							{

								fileInfo.Delete();
								isSuccess = true;
							}
							else
							{
								isSuccess = false;
								if (bIsAccess == false)
									bIsAccess = true;
							}
						}
						catch
						{
							isSuccess = false;
							if (bIsAccess == false)
								bIsAccess = true;
						}

						if (isSuccess)
						{
							m_deviceVideoCollection.Remove(deviceCollection[nIndex]);
							deviceCollection[nIndex].FilePath = "";

							try
							{
                                // Every occurrence of the extension text in the path is replaced.
                                // For example, "E:\MP_ROOT\101MNV01\M4V_0001.MP4" becomes
                                // "E:\MP_ROOT\101MNV01\M4V_0001.THM". A failure here is ignored
                                // and does not count as a failed delete.
                                System.IO.File.Delete(strFilePath.Replace(sExetension, THM));
							}
							catch
							{
							}
						}
						isSuccess = false;

					}

					deviceCollection.Clear();
					deviceCollection = null;

					lstVideoView.UpdateLayout();

					if (lstVideoView.Items.Count == 0)
					{
						btnVideoDel.IsEnabled = false;
					}

					GetDiscSpace();

				}
			}
			catch
			{
			}

			if (bIsAccess == true)
				MessageBoxMgr.ShowWarningMessage("EXP_MES_CANT_DELETE_A_SPECIFIED_FILE", "EXP_MW-EXP00_RES_1");

		}

		//关闭
		private void On_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		//关闭窗口
		private void On_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// Only the flag is set. A running scan notices it at the start of its next
				// subfolder.
				m_isStop = true;
			}
			catch
			{
			}

		}
		#endregion

		#region Initialize Media

		/// <summary>
		/// Runs on a thread-pool thread. It walks the subfolders of MP_ROOT, picks .mp4 files in
		/// folders whose names match one of two patterns, and passes each accepted file to
		/// InsertVideoFile.
		/// </summary>
		private void InitVideoCollection(object state)
		{
			try
			{
				// For example, folder "101MNV01" matches the first pattern and base name
				// "M4V_0001" matches the second. (\w|_) matches the same characters as \w, since
				// \w already includes the underscore.
				Regex rxPlayListFolder = new Regex(@"^[1-9]\d{2}MNV01$");
				Regex rx = new Regex(@"^M4(E|V)(\w|_)\d{4}$");

                // The same checks for the second folder family. For example, folder "205ANV01"
                // pairs with base names such as "MAQ_0001".
                Regex rxPlayListFolderForAVCHD = new Regex(@"^[1-9]\d{2}ANV01$");
                Regex rxForAVCHD = new Regex(@"^MA(Q|E|V)(\w|_)\d{4}$");


				DirectoryInfo di = new DirectoryInfo(m_SelectDriver + MP_ROOT + @"\");
				//子目录
				DirectoryInfo[] subDirs = di.GetDirectories();
				//文件扩展名
				string fileExetension = "";

				//Root not include M4E
				string fileNameWithoutExtension = "";

				for (int nIndexSubFolder = 0; nIndexSubFolder < subDirs.Length; nIndexSubFolder++)
				{

					if (m_isStop)
						break;
                    //如果是父目录
					if (rxPlayListFolder.IsMatch(subDirs[nIndexSubFolder].Name))
					{
                        //搜索子文件
                        FileInfo[] files = subDirs[nIndexSubFolder].GetFiles("*.mp4");

						for (int nIndex = 0; nIndex < files.Length; nIndex++)
						{
							fileNameWithoutExtension = files[nIndex].Name;
							fileExetension = files[nIndex].Extension;
							// Removes the extension text, so "M4V_0001.mp4" becomes "M4V_0001"
							// before the pattern test.
							fileNameWithoutExtension = fileNameWithoutExtension.Replace(fileExetension, "");

							if (rx.IsMatch(fileNameWithoutExtension))
							{
								// "M4V_0000" is skipped and "M4V_0001" is added.
								if (!fileNameWithoutExtension.EndsWith(ENDWITHSTRING))
									InsertVideoFile(files[nIndex].FullName);
							}
						}
					}

                    else if (rxPlayListFolderForAVCHD.IsMatch(subDirs[nIndexSubFolder].Name))
                    {
                        //搜索子文件
                        FileInfo[] filesForAVCHD = subDirs[nIndexSubFolder].GetFiles("*.mp4");

                        for (int nIndex = 0; nIndex < filesForAVCHD.Length; nIndex++)
                        {
                            fileNameWithoutExtension = filesForAVCHD[nIndex].Name;
                            fileExetension = filesForAVCHD[nIndex].Extension;
                            fileNameWithoutExtension = fileNameWithoutExtension.Replace(fileExetension, "");

                            if (rxForAVCHD.IsMatch(fileNameWithoutExtension))
                            {
                                if (!fileNameWithoutExtension.EndsWith(ENDWITHSTRING))
                                    InsertVideoFile(filesForAVCHD[nIndex].FullName);
                            }
                        }
                    }

					// Gives up the rest of the time slice after each subfolder.
					Thread.Sleep(0);
				}
			}
			catch
			{
				// Any exception, such as the drive being removed, ends the scan. Items already
				// handed to the UI thread stay listed.
				Thread.CurrentThread.Abort();
			}
		}

		//初始化图像
		private void InitImageCollection(object state)
		{
			try
			{
				// A folder such as "100ABCDE" matches (a digit 1–9, two digits, then five word
				// characters). A base name such as "IMG_0001" matches the file pattern.
				Regex rxPhotoFolder = new Regex(@"^[1-9]\d{2}(\w|_){5}$");
				Regex rx = new Regex(@"^(\w|_){4}\d{4}$");

                string sPicOrDCIMName = string.Empty;
                if (this.m_isMyloOutput)
                {
                    sPicOrDCIMName = m_SelectDriver + PICTURE;
                }
                else
                {
                    sPicOrDCIMName = m_SelectDriver + DCIM;
                }

                DirectoryInfo di = new DirectoryInfo(sPicOrDCIMName);

				//子目录
				DirectoryInfo[] subDirs = di.GetDirectories();

				string fileNameWithoutExtension = "";
				string fileExetension = "";

				for (int nIndexSubFolder = 0; nIndexSubFolder < subDirs.Length; nIndexSubFolder++)
				{
					if (m_isStop)
						break;
                    //如果是父目录
					if (rxPhotoFolder.IsMatch(subDirs[nIndexSubFolder].Name))
					{
                        //搜索子文件
                        FileInfo[] files = subDirs[nIndexSubFolder].GetFiles();

                        for (int nIndex = 0; nIndex < files.Length; nIndex++)
						{
							fileNameWithoutExtension = files[nIndex].Name;
							fileExetension = files[nIndex].Extension;

							// Thumbnail files are kept out of the image list whatever the case of
							// their extension, since the extension is upper-cased first.
							if (fileExetension.ToUpper() != THM)
							{
								fileNameWithoutExtension = fileNameWithoutExtension.Replace(fileExetension, "");

								if (rx.IsMatch(fileNameWithoutExtension))
								{
									if (!fileNameWithoutExtension.EndsWith(ENDWITHSTRING))
									{
                                        // The item is built on the worker thread with its path,
                                        // name, size and a creation-time string. Its thumbnail is
                                        // added later on the UI thread.
                                        DeviceImageFileInfo deviceInfo = new DeviceImageFileInfo(files[nIndex].FullName, files[nIndex].Name, files[nIndex].Length, files[nIndex].CreationTime.ToShortDateString() + " " + files[nIndex].CreationTime.ToShortTimeString());
										InsertImageFile(deviceInfo);
									}
								}
							}
						}
						files = null;
					}

					Thread.Sleep(0);
				}
				subDirs = null;
			}
			catch
			{
				Thread.CurrentThread.Abort();
			}
		}

		/// <summary>
		/// Called on the UI thread after each video is added.
		/// </summary>
		private void SetVideoDelButtonIsEnable()
		{
			try
			{
				if (DeviceVideo.Count != 0)
				{
					btnVideoDel.IsEnabled = true;
				}
				else
				{
					btnVideoDel.IsEnabled = false;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Called on the UI thread after each image is added.
		/// </summary>
		private void SetImageDelButtonIsEnable()
		{
			try
			{
				if (DeviceImage.Count != 0)
				{
					btnPhotoDel.IsEnabled = true;
				}
				else
				{
					btnPhotoDel.IsEnabled = false;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Takes the character three places from the end, so "E:\" gives "E". It then compares that
		/// character, case-sensitively, with the first character of each drive name. On a match it
		/// replaces m_SelectDriver with that drive's root. It returns false when nothing matches or
		/// the input is shorter than three characters, because the Substring exception is
		/// swallowed.
		/// </summary>
		private bool ISHasDriver(string selectDriver)
		{
			string strDriver = selectDriver;
			bool isSuccess = false;
			try
			{
				strDriver = strDriver.Substring(strDriver.Length - 3, 1);
				System.IO.DriveInfo[] srceDrive = System.IO.DriveInfo.GetDrives();
				for (int i = 0; i < srceDrive.Length; ++i)
				{
					if (strDriver == srceDrive[i].Name.Substring(0, 1))
					{
						m_SelectDriver = srceDrive[i].Name;
						isSuccess = true;
						break;
					}
				}
			}
			catch
			{
			}
			
			return isSuccess;
		}

		//获取磁盘空间
		private void GetDiscSpace()
		{
			// Gets the total and free sizes from the helper and derives used space from them. For
			// example, total 8 GiB and free 2 GiB give 6 GiB used, so both bars show 75.
			m_totalSize = MainUIUitility.JALNOTIADirectoryInfo.MGetDiskTotalSize(m_SelectDriver);
			m_freeSize =MainUIUitility.JALNOTIADirectoryInfo.MGetDiskTotalFreeSpace(m_SelectDriver);
			m_usedSize = (m_totalSize - m_freeSize);

			prgDiskSpace.Maximum = 100;
			prgDiskSapceImage.Maximum = 100;
			prgDiskSapceImage.Value = m_usedSize / m_totalSize * 100;
			prgDiskSpace.Value = prgDiskSapceImage.Value;

			CaulateDiskUseInfo();
		}


		private void CaulateDiskUseInfo()
		{
			//GB
			string strUint = "";
			try
			{
				// The thresholds are 1024^4, 1024^3, 1024^2 and 1024. For example, a 500 GiB total
				// picks "GB". A total under 1024 leaves strUint empty, which falls through to the
				// default case.
				if (m_totalSize >= 1099511627776.0)
				{
					strUint = "TB";
				}
				else if (m_totalSize >= 1024.0 * 1024 * 1024 && m_totalSize < 1099511627776.0)
				{
					strUint = "GB";
				}
				else if (m_totalSize >= 1024.0 * 1024 && m_totalSize < 1024.0 * 1024 * 1024)
				{
					strUint = "MB";
				}
				else if (m_totalSize >= 1024.0 && m_totalSize < 1024.0 * 1024)
				{
					strUint = "KB";
				}
				CaculateUint(strUint);
			}
			catch
			{
			}
		}


		/// <summary>
		/// Converts m_usedSize and m_totalSize in place. It formats them into the resource
		/// EXP_DI-EXP06_RES_4, wraps that in the unit string, and writes the same text to both
		/// tabs.
		/// </summary>
		private void CaculateUint(string strUint)
		{
			//GB
			string diskInfo = "";
			string diskSizeInfo = "";
			switch (strUint)
			{
				case "TB":
					{
						m_usedSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToTB(m_usedSize);
						m_totalSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToTB(m_totalSize);
                        diskInfo = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_TB");
                        diskSizeInfo = stringLoader.GetString("EXP_DI-EXP06_RES_4");
						diskSizeInfo = string.Format(diskSizeInfo, m_usedSize, m_totalSize);
						txtUsedSpace.Text = string.Format(diskInfo, diskSizeInfo);
						txtUsedSpaceImage.Text = string.Format(diskInfo, diskSizeInfo);
					} break;
				case "GB":
					{
						m_usedSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToGBReduce(m_usedSize);
						m_totalSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToGBReduce(m_totalSize);
                        diskInfo = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
                        diskSizeInfo = stringLoader.GetString("EXP_DI-EXP06_RES_4");
						diskSizeInfo = string.Format(diskSizeInfo, m_usedSize, m_totalSize);
						txtUsedSpace.Text = string.Format(diskInfo, diskSizeInfo);
						txtUsedSpaceImage.Text = string.Format(diskInfo, diskSizeInfo);
					} break;
				case "MB":
					{
						m_usedSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToMB(m_usedSize);
						m_totalSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToMB(m_totalSize);
                        diskInfo = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_MB");
                        diskSizeInfo = stringLoader.GetString("EXP_DI-EXP06_RES_4");
						diskSizeInfo = string.Format(diskSizeInfo,  m_usedSize,  m_totalSize);
						txtUsedSpace.Text = string.Format(diskInfo,  diskSizeInfo);
						txtUsedSpaceImage.Text = string.Format(diskInfo, diskSizeInfo);
					} break;
				case "KB":
					{
						m_usedSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToKB(m_usedSize);
						m_totalSize =MainUIUitility.JALNOTIADirectoryInfo.ConvertToKB(m_totalSize);
                        diskInfo = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_KB");
                        diskSizeInfo = stringLoader.GetString("EXP_DI-EXP06_RES_4");
						diskSizeInfo = string.Format(diskSizeInfo,  m_usedSize,  m_totalSize);
						txtUsedSpace.Text = string.Format(diskInfo,  diskSizeInfo);
						txtUsedSpaceImage.Text = string.Format(diskInfo,  diskSizeInfo);
					} break;
				// Reached only when the total is under 1024, and displays the value as GB.
				default:
					{
						m_usedSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToGBReduce(m_usedSize);
						m_totalSize = MainUIUitility.JALNOTIADirectoryInfo.ConvertToGBReduce(m_totalSize);
                        diskInfo = stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");
                        diskSizeInfo = stringLoader.GetString("EXP_DI-EXP06_RES_4");
						diskSizeInfo = string.Format(diskSizeInfo,  m_usedSize,  m_totalSize);
						txtUsedSpace.Text = string.Format(diskInfo,  diskSizeInfo);
						txtUsedSpaceImage.Text = string.Format(diskInfo,diskSizeInfo);
					} break;
			}
		}



		//初始化图象
		delegate void CallBackAddImageFile(DeviceImageFileInfo deviceImageInfo);

		//添加图象
		private void InsertImageFile(DeviceImageFileInfo deviceImageInfo)
		{
			// Invoke is synchronous. The scan thread waits until the UI thread reaches
			// ApplicationIdle priority and has added the image, so images appear in scan order.
			if (lstImageView.Dispatcher.CheckAccess())
			{
				AddImageFile(deviceImageInfo);
			}
			else
			{
                this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new CallBackAddImageFile(AddImageFile), deviceImageInfo);
			}

		}

		private void AddImageFile(DeviceImageFileInfo deviceImageInfo)
		{
			// Opens the image through the wrapper, renders frame 0 at thumbnail size into a Bgr24
			// bitmap, then adds the item. The wrapper is released in the finally block even when a
			// step fails.
			CEditorWrapper wrapper = new CEditorWrapper();
			try
			{
				wrapper.OpenFile(deviceImageInfo.FilePath);
                //获取高和宽
				uint width, height, stride;
				float wh = (float)wrapper.GetWidth();
				float hw = (float)wrapper.GetHeight();
				float scale = hw / wh;
				
				// scale is height divided by width. Images taller than 4:3 are fixed at 42 high;
				// for example, 3000×4000 gives scale 1.333, so the thumbnail is 31×42. Otherwise
				// width is fixed at 56; for example, 4000×3000 gives 56×42.
				if ((hw / wh) > 0.75)    //高>宽  (456*343)
				{
					width = (uint)(42 / scale);  
					height = (uint)(42);
				}
				else                     //高<宽
				{
					width = (uint)(56);
					height = (uint)(56.0 * scale);
				}

				// 4bytes 采用"B-G-R"三层次采用方式.应上述转换而得
				if ((width % 4) == 0)
					stride = width * 3;
				else
					stride = width * 3 + 4 - (width * 3 % 4);

				// Halves both dimensions until the buffer fits the limit. A 56×42 thumbnail needs
				// 42*168/4 = 1764 elements, so no halving happens.
				while ((height * stride) / 4 > 129600)     // If it big than this image will be tmp to big
				{
					width /= 2;                       // Hlafize
					height /= 2;

					if ((width % 4) == 0)
						stride = width * 3;
					else
						stride = width * 3 + 4 - (width * 3 % 4);

				}// end of hlafize

				// 转换图象
				System.Type type = typeof(System.UInt32);
				// The buffer is counted in UInt32 elements, so its byte size equals height*stride
				// exactly, because stride is a multiple of 4.
				System.Array ImageBuffer = System.Array.CreateInstance(type, (Int64)((height * stride) / 4));

				wrapper.GetPictureByFrame(0, width, height, ImageBuffer);


				// 构造出图像材料
				BitmapSource bitmap = BitmapSource.Create((int)width, (int)height,
					50, 50,
					PixelFormats.Bgr24, BitmapPalettes.Halftone256, ImageBuffer, (int)stride);

				deviceImageInfo.Source = bitmap;
				wrapper.CloseFile();
				// An image is added only if every step before this succeeds. Any exception drops
				// it from the list without a message.
				m_deviceImageCollection.Add(deviceImageInfo);
				SetImageDelButtonIsEnable();				
			}
			catch
			{
			}
			finally
			{
				wrapper.Release();
			}
		}

		//初始化视频
		delegate void CallBackAddVideoFile(DeviceFileInfo deviceInfo, MaterialVideoInfo videoInfo);

		//添加视频
		private void InsertVideoFile(string filePath)
		{
			// Runs on the scan thread. It reads duration, title and thumbnail data through the
			// wrapper, then hands the result to TryToAddVideoFile. cutInfo gets an empty ArrayList
			// before GetVideoInfo fills videoInfo by reference.
			CMaterialAccessorWrapper wrapper = new CMaterialAccessorWrapper();
			try
			{
				DeviceFileInfo deviceInfo = new DeviceFileInfo(filePath);
				MaterialVideoInfo videoInfo = new MaterialVideoInfo();
				videoInfo.fileName = filePath;
				ArrayList lst = new ArrayList();
				videoInfo.cutInfo = lst;	
				wrapper.GetVideoInfo(ref videoInfo);
				TryToAddVideoFile(deviceInfo, videoInfo);
			}
			catch
			{
			}
			finally
			{
				wrapper.Release();
				wrapper = null;
			}
		}

		void TryToAddVideoFile(DeviceFileInfo deviceInfo, MaterialVideoInfo videoInfo)
		{
			if (this.Dispatcher.CheckAccess())
			{
				AddVideoFile(deviceInfo, videoInfo);
			}
			else
			{
                this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new CallBackAddVideoFile(AddVideoFile), deviceInfo, videoInfo);
			}
		}

        /// <summary>
        /// Picks the thumbnail size from the aspect fields. aspectDen 4 with aspectNum 3 gives
        /// 144×108, stride 432 (144*3). Every other case gives 192×108, stride 576 (192*3). Any
        /// failure is swallowed, and then the video is not listed.
        /// </summary>
        void AddVideoFile(DeviceFileInfo deviceInfo, MaterialVideoInfo videoInfo)
		{
			try
			{
				if (videoInfo.thumbnailsPtr.Length != 0)
				{
                    //4：3
                    if (videoInfo.aspectDen == 4 && videoInfo.aspectNum == 3)
					{
						deviceInfo.Source = BitmapSource.Create(144, 108,
							50, 50,
							PixelFormats.Bgr24, BitmapPalettes.Halftone256, videoInfo.thumbnailsPtr, 432);
					}
					else  //16：9
					{
						deviceInfo.Source = BitmapSource.Create(192, 108,
							96, 96,
							PixelFormats.Bgr24, BitmapPalettes.Halftone256, videoInfo.thumbnailsPtr, 576);
					}
				}
				else //默认16：9
				{
					deviceInfo.Source = BitmapSource.Create(192, 108,
							50, 50,
							PixelFormats.Bgr24, BitmapPalettes.Halftone256, videoInfo.thumbnailsPtr, 576);
				}
				deviceInfo.Duration = videoInfo.duration;
				deviceInfo.Title = videoInfo.title;
				m_deviceVideoCollection.Add(deviceInfo);

				SetVideoDelButtonIsEnable();
			}
			catch
			{
			}
		}
		#endregion

		#region ColumnHeader SORT
		private GridViewColumnHeader ImagelastHeaderClicked = null;
		private ListSortDirection ImagelastDirection = ListSortDirection.Descending;

		/// <summary>
		/// A click on a new header sorts ascending; a second click on the same header flips the
		/// direction. The previous header's arrow is cleared first, even when the clicked header
		/// has no Column and the method returns early. Each header's Tag must hold the property
		/// name to sort by.
		/// </summary>
		void ImageGridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
		{
			GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
			if (header != null)
			{
				if (ImagelastHeaderClicked != null)
				{
					ImagelastHeaderClicked.ContentTemplate = null;
				}

				//Sort
				ListSortDirection direction;
				if (header != ImagelastHeaderClicked)
					direction = ListSortDirection.Ascending;
				else
				{
					if (ImagelastDirection == ListSortDirection.Ascending)
						direction = ListSortDirection.Descending;
					else
						direction = ListSortDirection.Ascending;
				}

				if (header.Column == null)
					return;

				string sortBy = header.Tag.ToString();
				ImageSort(sortBy, direction);

				if (direction == ListSortDirection.Ascending)
				{
					header.ContentTemplate = this.Resources["HeaderTemplateArrowUp"] as DataTemplate;
				}
				else
				{
					header.ContentTemplate = this.Resources["HeaderTemplateArrowDown"] as DataTemplate;
				}

				ImagelastHeaderClicked = header;
				ImagelastDirection = direction;

			}

			lstImageView.UpdateLayout();
		}

		
		/// <summary>
		/// The starting value never decides a direction, because the first click on any header
		/// always sorts ascending.
		/// </summary>
		private ListSortDirection VideolastDirection = ListSortDirection.Descending;
		private GridViewColumnHeader VideolastHeaderClicked = null;

		void VideoGridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
		{
			GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
			if (header != null)
			{
				if (VideolastHeaderClicked != null)
				{
					VideolastHeaderClicked.ContentTemplate = null;
				}

				//Sort
				ListSortDirection direction;
				if (header != VideolastHeaderClicked)
					direction = ListSortDirection.Ascending;
				else
				{
					if (VideolastDirection == ListSortDirection.Ascending)
						direction = ListSortDirection.Descending;
					else
						direction = ListSortDirection.Ascending;
				}

	
				if (header.Column == null)
					return;

				string sortBy = header.Tag.ToString();
				VideoSort(sortBy, direction);

				if (direction == ListSortDirection.Ascending)
				{
					header.ContentTemplate = this.Resources["HeaderTemplateArrowUp"] as DataTemplate;
				}
				else
				{
					header.ContentTemplate = this.Resources["HeaderTemplateArrowDown"] as DataTemplate;
				}

				VideolastHeaderClicked = header;
				VideolastDirection = direction;

			}

			lstVideoView.UpdateLayout();
		}

		/// <summary>
		/// Replaces all existing sort descriptions, so only one column sorts at a time. The view is
		/// the default view of the bound collection.
		/// </summary>
		private void ImageSort(string sortBy, ListSortDirection direction)
		{
			ICollectionView dataView = CollectionViewSource.GetDefaultView(lstImageView.ItemsSource);
			dataView.SortDescriptions.Clear();
			SortDescription sd = new SortDescription(sortBy, direction);
			dataView.SortDescriptions.Add(sd);
			dataView.Refresh();
		}


		/// <summary>
		/// Same as ImageSort but for the video list's default view.
		/// </summary>
		private void VideoSort(string sortBy, ListSortDirection direction)
		{
			ICollectionView dataView = CollectionViewSource.GetDefaultView(lstVideoView.ItemsSource);
			dataView.SortDescriptions.Clear();
			SortDescription sd = new SortDescription(sortBy, direction);
			dataView.SortDescriptions.Add(sd);
			dataView.Refresh();
		}
		#endregion
    }
}
