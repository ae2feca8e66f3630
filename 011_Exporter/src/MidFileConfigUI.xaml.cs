/*
 * Implements a settings window for the folder that holds intermediate converted files and an
 * optional cap on that folder's size. On load it reads the folder, cap flag and gigabyte limit
 * from two registry scopes, the common one and the exporter one, writing back so both hold the
 * same values. It then asks CMidFileMgrWrapper for the files recorded for that folder and binds
 * them to the list. The gigabyte text box is guarded several times: a key filter, a text-changed
 * check, a lost-focus range check of 5 to 80, and the same check again on closing. Saving deletes
 * the files recorded for the previous folder if the folder changed, then deletes the oldest files
 * until the total fits the cap, writes the settings, and tells a wrapper instance to update.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ExporterWrapper;
using OnimushaUICommon;
using System.ComponentModel;
using FolderSelector;
using System.Text.RegularExpressions;

namespace Exporter
{
    /// <summary>
    /// MidFileConfigUI.xaml の相互作用ロジック
    /// </summary>
    public partial class MidFileConfigUI : Window
    {
        #region 静的データ

        /// <summary>
        /// Static routed commands whose handlers move keyboard focus to the path box, the size box
        /// or the file list.
        /// </summary>
        public static RoutedCommand txtFilePathGotFocusCommand = new RoutedCommand("txtFilePath", typeof(MidFileConfigUI));

        public static RoutedCommand txtMaxSpaceGotFocusCommand = new RoutedCommand("txtMaxSpace", typeof(MidFileConfigUI));
        public static RoutedCommand lvwFileGotFocusCommand = new RoutedCommand("lvwFile", typeof(MidFileConfigUI));

        /// <summary>
        /// Bytes per gigabyte, multiplied by the entered gigabyte count to get the cap in bytes.
        /// </summary>
        private const double MAXSPACE = 1073741824;
        private StringLoader stringLoader;
        private const string TEMPFOLDER = "Temp";
        private const string XP_ENVIROMENT_VARIALBLE_PUBLIC = "ALLUSERSPROFILE";
        private const string VISTA_ENVIROMENT_VARIALBLE_PUBLIC = "PUBLIC";
        private const string SONY_COROPRATION_INFOMATION = @"\Sony Corporation\PELVOVAN VP Common\ConvertedFiles";
        private const string SONYCONVERTFOLDER_ERROR = @"\Sony Corporation\PELVOVAN VP Common";
        private const string SONY = @"\Sony";
        private const string NETPATH_MARK = @"\\";
        #endregion

        private ConvertFileCollection m_ConvertFileCollection = new ConvertFileCollection();

        public ConvertFileCollection FileCollection
        {
            get { return m_ConvertFileCollection; }
            set { m_ConvertFileCollection = value; }
        }

        /// <summary>
        /// Last text in txtMaxSpace that passed the numeric and three-digit checks, used to restore
        /// the box when later input is rejected.
        /// </summary>
        private string m_startNumber = string.Empty;
        /// <summary>
        /// Set by the range checks and read by On_Closing to decide whether the close is cancelled.
        /// </summary>
        private bool m_isCanClosed = true;
        /// <summary>
        /// Value of txtMaxSpace right after load, restored by On_TextLostFocus when the entered
        /// value is out of range.
        /// </summary>
        private string m_tempStr = string.Empty;
        /// <summary>
        /// Folder currently shown and listed; m_preoutfolder keeps the value read at load so
        /// On_Save can tell whether the user changed it.
        /// </summary>
        private string m_outfolder = "";
        private string m_preoutfolder = "";
        /// <summary>
        /// Written by On_PreviewKeyDown and read by On_KeyUp, so each key-up acts only after an
        /// allowed key-down.
        /// </summary>
        private bool isNum = false;
        /// <summary>
        /// Accepts one to three decimal digits only, so signs, spaces and four-digit numbers are
        /// rejected even when they parse as a short.
        /// </summary>
        private Regex characterRegex = new Regex(@"^\d{1,3}$");
        /// <summary>
        /// Created in On_Loaded; InitFileCollection and DeleteFileInPreFolder both need it, so
        /// neither may run before the window has loaded.
        /// </summary>
        private CMidFileMgrWrapper m_MidFileMgrWrapper;

        /// <summary>
        /// Scratch list refilled by the wrapper's GetFilesFromXML in both InitFileCollection and
        /// DeleteFileInPreFolder; each call replaces it with a new ArrayList.
        /// </summary>
        private ArrayList m_fileList;

        public MidFileConfigUI()
        {
            InitializeComponent();
            // The string loader comes from the application's shared resources and is used to look
            // up localized message text by key.
            this.stringLoader = (StringLoader) ((ObjectDataProvider) System.Windows.Application.Current.Resources["StringLoaderKey"]).Data;     
        }

        private void txtFilePathGotFocusOnCommand(object sender, RoutedEventArgs e)
        {
            try
            {
                this.txtFilePath.Focus();
            }
            catch { }
        }

        private void txtMaxSpaceGotFocusOnCommand(object sender, RoutedEventArgs e)
        {
            try
            {
                this.txtMaxSpace.Focus();
            }
            catch { }
        }

        private void lvwFileGotFocusOnCommand(object sender, RoutedEventArgs e)
        {
            try
            {
                this.lvwFile.Focus();

                // When the list has items and something is already selected, the selection is
                // moved to the first item.
                if (this.lvwFile.Items.Count != 0 && this.lvwFile.SelectedIndex != -1)
                {
                    this.lvwFile.SelectedIndex = 0;
                }
            }
            catch { }
        }

        /// <summary>
        /// The order of steps matters here. LoadRegister fills m_outfolder and txtMaxSpace, and the
        /// wrapper must exist before InitFileCollection uses it. The two saved copies of the size
        /// text are taken only after the registry value has been placed in the box.
        /// </summary>
        private void On_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                this.LoadRegister();
                this.m_MidFileMgrWrapper = new CMidFileMgrWrapper();
                this.InitFileCollection(m_outfolder);
                this.m_startNumber = txtMaxSpace.Text;
                this.m_tempStr = txtMaxSpace.Text;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Whenever this window is activated, the first owned window, such as the folder selector
        /// opened in On_PathChanged, is brought forward instead.
        /// </summary>
        private void On_Active(object sender, EventArgs e)
        {
            if (this.OwnedWindows.Count != 0)
            {
                this.OwnedWindows[0].Activate();
            }
        }
        /// <summary>
        /// Accepts only whole numbers from 5 to 80. An empty or out-of-range value shows a warning,
        /// restores the load-time value, returns focus and blocks closing. Text that int.Parse
        /// cannot read throws, and the empty catch leaves everything unchanged.
        /// </summary>
        private void On_TextLostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtMaxSpace.Text) || int.Parse(txtMaxSpace.Text.Trim()) < 5 || int.Parse(txtMaxSpace.Text.Trim()) > 80)
                {
                    MessageBoxMgr.ShowWarningMessage("EXP_MES_MAXIMUM_SIZE_INVALID", "EXP_MW-EXP00_RES_1");
                    this.txtMaxSpace.Text = m_tempStr;
                    this.txtMaxSpace.Focus();
                    m_isCanClosed = false;
                }
                else
                {
                    m_isCanClosed = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// 判断键盘是否输入为数字的键.
        /// </summary>
        private void On_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Digits from the main row and the number pad pass, along with a few editing and
            // navigation keys. Every other key is marked handled, so it never reaches the text
            // box. Modifier state is not checked, so Shift plus a digit key gets through and is
            // left to On_TextChanged.
            switch (e.Key)
            {
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                case Key.Delete:
                case Key.NumLock:
                case Key.Back:
                case Key.Tab:
                case Key.End:
                case Key.Return:
                case Key.Capital:
                case Key.Escape:
                    {
                        isNum = true;
                        break;
                    }
                default:
                    {
                        e.Handled = true;
                        isNum = false;
                        break;
                    }
            }          
        }

        /// <summary>
        /// Clears the box when its text is a bare zero or a zero followed by one digit, as in "05",
        /// so the value never starts with zero.
        /// </summary>
        private void On_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (isNum)
                {                  
                        if (txtMaxSpace.Text != "")
                        {
                            // The conversion is kept only for its exception. Text that is not a
                            // number, or is beyond the short range such as "40000", throws into
                            // the empty catch and skips the clearing below.
                            short i = Convert.ToInt16(txtMaxSpace.Text);
                        }
                        switch (txtMaxSpace.Text)
                        {
                            case "0":
                            case "00":
                            case "01":
                            case "02":
                            case "03":
                            case "04":
                            case "05":
                            case "06":
                            case "07":
                            case "08":
                            case "09":
                            {
                                txtMaxSpace.Text = "";
                                break;
                            }
                        }                   
                }               
            }
            catch { }
        }

        /// <summary>
        /// Returns true only when Convert.ToInt16 succeeds. For example, "-12" gives true, while
        /// "40000" (overflow) and "" (format error) give false.
        /// </summary>
        private bool JudgeIsNum(string str)
        {
            bool isNum = false;
            string tmpStr = str;

            try
            {
                short i = Convert.ToInt16(tmpStr);
                isNum = true;
            }
            catch
            {
                isNum = false;
            }

            return isNum;
        }

        /// <summary>
        /// Any text that is not a short number is wiped. A number that is not one to three plain
        /// digits, such as "1234" or "-5", is replaced with m_startNumber. Valid text becomes the
        /// new m_startNumber, so the box always falls back to the last accepted value.
        /// </summary>
        private void On_TextChanged(object sender, RoutedEventArgs e)
        {

            TextBox txtBox = sender as TextBox;
            string content = txtBox.Text;
            if (!JudgeIsNum(content) || string.IsNullOrEmpty(content))
            {
                txtBox.Text = "";
                return;
            }
            if (!characterRegex.IsMatch(content))
            {
                txtBox.Text = (string)m_startNumber;
            }
            else
            {
                m_startNumber = txtBox.Text;
            }
        }

        /// <summary>
        /// 设置中间ファイル格纳文件夹最大容量是否被选中.
        /// </summary>
        private void On_CheckBoxClick(object sender, RoutedEventArgs e)
        {
            // Unchecking the cap box while the size text is empty puts back the last accepted
            // number, so a value is always there to save.
            if (chkSetSpace.IsChecked == false)
            {
                if (txtMaxSpace.Text == "")
                {
                    txtMaxSpace.Text = (string)m_startNumber;
                }
            }
        }

        /// <summary>
        /// The add button raises the value by one up to 80; any other sender lowers it by one down
        /// to 5. For example, 79 becomes 80, but 80 stays 80 and 5 stays 5. Nothing happens while
        /// the box is disabled or empty.
        /// </summary>
        private void On_RepeatClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtMaxSpace.IsEnabled && txtMaxSpace.Text != "")
                {
                    int number = Convert.ToInt32(txtMaxSpace.Text);
                    if (btnSpaceAdd == sender)
                    {
                        if (number <= 79)
                        {
                            txtMaxSpace.Text = Convert.ToString(number + 1);
                        }
                    }
                    else
                    {
                        if (number >= 6)
                        {
                            txtMaxSpace.Text = Convert.ToString(number - 1);
                        }
                    }
                }
            }
            catch
            { }
        }

        private void On_Cancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void On_Save(object sender, RoutedEventArgs e)
        {
            try
            {
                // m_preoutfolder is the folder read at load. If the user picked another folder,
                // the files recorded for the old one are deleted before anything is saved.
                if (m_preoutfolder != m_outfolder)
                {
                    DeleteFileInPreFolder();
                }

                //保存前清理了设置的空间内容
                if (chkSetSpace.IsChecked == true == true == true)
                {
                    // Adds up the byte length of every listed file to compare against the cap.
                    double sums = 0;
                    for (int i = 0; i < FileCollection.Count; i++)
                    {
                        sums += FileCollection[i].FileLength;
                    }

                    // The cap entered is a whole number of gigabytes from 5 to 80 (stored as
                    // ConvertedFileFolderLimitGBytes), multiplied by MAXSPACE (2^30 bytes, one GB).
                    if (sums > double.Parse(txtMaxSpace.Text) * MAXSPACE)
                    {
                        // Sorting the bound view by creation date, ascending, puts the oldest
                        // files first in lvwFile.Items, so the loop below deletes oldest-first.
                        Sort("CreateDate", ListSortDirection.Ascending);

                        for (int i = 0; i < lvwFile.Items.Count; i++)
                        {
                            // Only a successful delete lowers the running total, and the loop
                            // stops as soon as the total drops below the cap. For example, with a
                            // 10 GB cap and 12 GB of files, deleting the oldest 1.5 GB and 1 GB
                            // files leaves 9.5 GB and stops.
                            if (FileDelete(((ConvertFileInfo) lvwFile.Items[i]).FilePath))
                            {
                                sums -= ((ConvertFileInfo) lvwFile.Items[i]).FileLength;
                            }

                            if (sums < double.Parse(txtMaxSpace.Text) * MAXSPACE)
                            {
                                break;
                            }
                        }
                    }
                }
                SaveRegister();

                // A fresh wrapper instance is told to update after the settings are written.
                CMidFileMgrWrapper cmidfilemgrwrapper = new CMidFileMgrWrapper();
                cmidfilemgrwrapper.UpdatedInformation();

                // Close raises On_Closing, which checks the 5 to 80 range again and can still
                // cancel.
                this.Close();
            }
            catch
            { }
        }

        /// <summary>
        /// Runs on every close, Cancel included. An empty or out-of-range size shows a warning,
        /// restores m_startNumber and cancels the close. If int.Parse throws on unreadable text,
        /// the catch skips the cancel and the window closes.
        /// </summary>
        private void On_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtMaxSpace.Text) || int.Parse(txtMaxSpace.Text.Trim()) < 5 || int.Parse(txtMaxSpace.Text.Trim()) > 80)
                {
                    MessageBoxMgr.ShowWarningMessage("EXP_MES_MAXIMUM_SIZE_INVALID", "EXP_MW-EXP00_RES_1");
                    this.txtMaxSpace.Text = m_startNumber;
                    this.txtMaxSpace.Focus();
                    m_isCanClosed = false;
                }
                else
                {
                    m_isCanClosed = true;
                }

                if (!m_isCanClosed)
                {
                    e.Cancel = true;
                }
            }
            catch { }
        }

        private void On_Delete(object sender, RoutedEventArgs e)
        {
            bool ifDeleteSuccess = true;
            // Files are deleted only after the user confirms the warning with Yes.
            if (MessageBoxMgr.ShowYesNoWarningMessage("EXP_MES_CONFIRM_REMOVE_FILES_FROM_LIST", "EXP_MW-EXP00_RES_1") == System.Windows.Forms.DialogResult.Yes)
            {
                // Deletes each selected file from disk, and only after a successful delete removes
                // its entry from the wrapper's XML. The bound collection is untouched during the
                // loop, so SelectedItems stays the same while it is walked.
                for (int i = 0; i < lvwFile.SelectedItems.Count; i++)
                {
                    if (!FileDelete(((ConvertFileInfo)lvwFile.SelectedItems[i]).FilePath))
                    {
                        ifDeleteSuccess = false;
                    }
                    else
                    {
                        CMidFileMgrWrapper midfilemgr = new CMidFileMgrWrapper();

                        midfilemgr.DeleteFromXML(((ConvertFileInfo)lvwFile.SelectedItems[i]).FilePath);
                    }

                }

                // InitFileCollection only appends, so the collection is cleared first and then
                // rebuilt from the wrapper's record for the current folder.
                FileCollection.Clear();

                InitFileCollection(m_outfolder);
                
                if (!ifDeleteSuccess)
                {
                    OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CANT_DELETE_INTERMEDIATE_FILES"), this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }

        private void On_SelectAll(object sender, RoutedEventArgs e)
        {
            this.lvwFile.Focus();
            this.lvwFile.SelectAll();
        }

        /// <summary>
        /// 选择ファイル格纳文件夹的请求.
        /// </summary>
        private void SetFolderSelectorPath(string filePath)
        {
            // Sets the folder selector's static start path. It is marked valid only for an
            // existing folder that is not hidden; a hidden or missing folder is still set as the
            // path but marked invalid.
            if (Directory.Exists(filePath))
            {
                //修改共通文件夹的文件，当使用者点击该按钮后，Foldersel框被点到该文件夹，但是不有效了！
                if (FileOperation.IsHiddenFolder(filePath))
                {
                    FolderSelector.InitPathContainer.IsValid = false;
                    FolderSelector.InitPathContainer.Path = filePath;
                }
                else
                {
                    FolderSelector.InitPathContainer.IsValid = true;
                    FolderSelector.InitPathContainer.Path = filePath;
                }
            }
            else
            {
                FolderSelector.InitPathContainer.IsValid = false;
                FolderSelector.InitPathContainer.Path = filePath;
            }
        }

        /// <summary>
        /// 选择中间ファイル格纳文件夹.
        /// </summary>
        private void On_PathChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Owning the selector lets On_Active pass activation on to it while it is open.
                FolderSelectorProxy folderSelector = new FolderSelectorProxy();
                folderSelector.Owner = this;

                string firstStoragePath = string.Empty;
                OnimushaUICommon.DiskInfoManager.GetMiddleFilesFirstPath(ref firstStoragePath);

                // The selector opens at the current folder only when that folder is neither a UNC
                // path nor on a network drive. Otherwise it opens at the first storage path from
                // DiskInfoManager.
                if (!m_outfolder.StartsWith(NETPATH_MARK))
                {
                    System.IO.DriveInfo driverinfo = new System.IO.DriveInfo(m_outfolder);

                    if (driverinfo.DriveType != System.IO.DriveType.Network)
                    {
                         SetFolderSelectorPath(m_outfolder);
                    }
                    else
                    {
                       SetFolderSelectorPath(firstStoragePath);
                    }
                }
                else
                {
                    SetFolderSelectorPath(firstStoragePath);
                }
  
                // Does nothing when the dialog is cancelled, returns no path, or returns the
                // folder already shown.
                if (folderSelector.ShowDialog())
                {
                    if (folderSelector.SelectedPath == null)
                        return;

                    this.Activate();
                    //若所选文件夹与当前文件夹的路径不同，则
                    if (m_outfolder != folderSelector.SelectedPath)
                    {
                        {
                            // The confirmation defaults to No, and answering No leaves the folder,
                            // list and OK button as they were.
                            if (OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CONFIRM_DELETE_INTERMEDIATE_FILES"), this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No) == MessageBoxResult.Yes)
                            {
                                FileCollection.Clear();
                                // The new folder is stored and shown before it is checked. The
                                // checks below only decide whether OK is enabled and whether the
                                // list is refilled; on failure the list stays empty.
                                m_outfolder=folderSelector.SelectedPath;
                                txtFilePath.Text = m_outfolder;
                                DirectoryInfo tempInfo = new DirectoryInfo(txtFilePath.Text);
                                // UNC paths skip the drive checks and are accepted directly.
                                if (tempInfo.ToString().StartsWith(NETPATH_MARK))
                                {
                                    btnOk.IsEnabled = true;
                                    InitFileCollection(txtFilePath.Text);
                                }
                                else
                                {
                                    // A null Parent means the chosen folder is a drive root, which
                                    // disables OK.
                                    if (tempInfo.Parent != null)
                                    {
                                        DriveInfo driveInfo = new System.IO.DriveInfo(tempInfo.Root.ToString());
                                        // Only fixed, removable or network drives are accepted.
                                        // The folder must also be listable and allow a test file
                                        // to be created before OK is enabled.
                                        if (driveInfo.DriveType == System.IO.DriveType.Fixed || driveInfo.DriveType == System.IO.DriveType.Removable || driveInfo.DriveType == System.IO.DriveType.Network)
                                        {
                                            if (IsCanAccess(tempInfo))
                                            {
                                                if (IsCanCreateFile(tempInfo.FullName))
                                                {
                                                    btnOk.IsEnabled = true;

                                                    InitFileCollection(txtFilePath.Text);
                                                }
                                                else
                                                {
                                                    btnOk.IsEnabled = false;
                                                }
                                            }
                                            else
                                            {
                                                btnOk.IsEnabled = false;

                                            }

                                        }
                                        else
                                        {
                                            btnOk.IsEnabled = false;
                                        }

                                    }
                                    else
                                    {
                                        btnOk.IsEnabled = false;
                                    }
                                }
                                
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Deletes every file the wrapper has recorded for the previous folder. Individual failures
        /// are ignored through FileDelete's return value, and any other exception is swallowed.
        /// </summary>
        private void DeleteFileInPreFolder()
        {
            try
            {
                this.m_fileList = new ArrayList();

                this.m_MidFileMgrWrapper.GetFilesFromXML(this.m_preoutfolder, m_fileList);
                for (int i = 0; i < m_fileList.Count; i++)
                {
                    FileDelete(m_fileList[i].ToString());
                }
            }
            catch { }
        }

        /// <summary>
        /// Listing the folder's entries is the access test. Only UnauthorizedAccessException gives
        /// false; other exceptions reach the caller.
        /// </summary>
        private bool IsCanAccess(DirectoryInfo directoryInfo)
        {
            try
            {
                
                directoryInfo.GetFileSystemInfos();
                return true;
            }
            catch (UnauthorizedAccessException)
            {
               
                return false;
            }
        }
        /// <summary>
        /// Tests write access by creating and then deleting a file in the target folder. Any
        /// failure gives false.
        /// </summary>
        private bool IsCanCreateFile(string createPath)
        {
            try
            {              

                // GetTempFileName creates a uniquely named empty file in the system temp folder.
                // It is deleted at once, so only its name is reused.
                string tempPath = Path.GetTempFileName();//"D:\Temp\temp2794.tmp"
                string tempPath1 = Path.GetTempPath();//"D:\Temp\"

                File.Delete(tempPath);

                // Swaps the temp folder prefix for the target folder. For example, a temp name
                // ending in "tmp12.tmp" becomes createPath\tmp12.tmp.
                string path = tempPath.Replace(tempPath1, createPath + @"\");

                FileStream a = File.Create(path);
                a.Close();
                File.Delete(path);

                return true;
            }
            catch
            {
                return false;
            }
         }

        /// <summary>
        /// Returns false on any exception. File.Delete does not throw for a file that does not
        /// exist, so a missing file counts as deleted.
        /// </summary>
        private bool FileDelete(string delFilePath)
        {
            try
            {
                File.Delete(delFilePath);

                return true;

            }
            catch (System.Exception ex)
            {
                return false;
            }
        }

        #region Register Operation

        /// <summary>
        /// m_preoutfolder is set here, right after the folder is resolved, so it keeps the
        /// load-time folder for On_Save's change check.
        /// </summary>
        private void LoadRegister()
        {
            try
            {
                this.GetConvertedFolder();
                this.m_preoutfolder = m_outfolder;
                txtFilePath.Text = m_outfolder;
                chkSetSpace.IsChecked = this.GetConvertedFileFolderLimitEnabled();
                this.txtMaxSpace.Text = this.GetConvertedFileFolderLimitGBytes().ToString();
			}
			  catch { }
        }

        /// <summary>
        /// Resolves the folder in order: the common key, then the exporter key, then
        /// DiskInfoManager's first storage path whenever the stored folder is missing or no longer
        /// exists. The result is written to whichever key lacks it, so both end up the same.
        /// </summary>
        private void GetConvertedFolder()
        {
            m_outfolder = string.Empty;
            try
            {
                //通用当中没有保存过文件夹，则使用应用程序的中间ファイル格纳文件夹；若应用程序中间ファイル格纳文件夹不存在，则使用公用文件夹下的中间ファイル格纳文件夹（无法创建时用第一个固定磁碟）
                if (RegisterEditor.ReadCommon("ConvertedFileFolder") == null)
                {
                    // Neither key holds a folder, so the first storage path is used and written to
                    // both.
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolder") == null)
                    {
                        OnimushaUICommon.DiskInfoManager.GetMiddleFilesFirstPath(ref m_outfolder);

                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolder", m_outfolder);
                        RegisterEditor.WriteCommon("ConvertedFileFolder", m_outfolder);
                    }
                    else
                    {
                        // The exporter key names a folder that no longer exists, so it is replaced
                        // in both keys.
                        if (!Directory.Exists(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common,"ConvertedFileFolder")))
                        {

                            OnimushaUICommon.DiskInfoManager.GetMiddleFilesFirstPath(ref m_outfolder);

                            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolder", m_outfolder);
                            RegisterEditor.WriteCommon("ConvertedFileFolder", m_outfolder);
                        }
                        else
                        {
                            m_outfolder = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common,"ConvertedFileFolder");

                            RegisterEditor.WriteCommon("ConvertedFileFolder", m_outfolder);
                            
                        }
                    }
                }
                else
                {
                    // The common key takes priority. If its folder no longer exists, both keys are
                    // reset to the first storage path.
                    if (!Directory.Exists(RegisterEditor.ReadCommon("ConvertedFileFolder")))
                    {

                        OnimushaUICommon.DiskInfoManager.GetMiddleFilesFirstPath(ref m_outfolder);

                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolder", m_outfolder);

                        RegisterEditor.WriteCommon("ConvertedFileFolder", m_outfolder);
                    }
                    else
                    {
                        m_outfolder = RegisterEditor.ReadCommon("ConvertedFileFolder");

                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolder", m_outfolder);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the saved cap in gigabytes, defaulting to 10 when neither key holds it, and
        /// mirrors the result into both keys.
        /// </summary>
        private int GetConvertedFileFolderLimitGBytes()
        {
            int limitGB = 10;

            try
            {
                if (RegisterEditor.ReadCommon("ConvertedFileFolderLimitGBytes") == null)
                {
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common,"ConvertedFileFolderLimitGBytes") == null)
                    {
                        RegisterEditor.WriteCommon("ConvertedFileFolderLimitGBytes", limitGB);
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolderLimitGBytes", limitGB);
                    }
                    else
                    {
                        string valueOfReg = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common,"ConvertedFileFolderLimitGBytes");
                        // int.TryParse sets limitGB to 0 when the stored text is not a number, and
                        // that 0 is then written back to both keys.
                        int.TryParse(valueOfReg, out limitGB);
                        RegisterEditor.WriteCommon("ConvertedFileFolderLimitGBytes", limitGB);
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolderLimitGBytes", limitGB);

                    }
                }
                else
                {
                    string valueOfReg = RegisterEditor.ReadCommon("ConvertedFileFolderLimitGBytes");
                    int.TryParse(valueOfReg, out limitGB);
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolderLimitGBytes", limitGB);
                    RegisterEditor.WriteCommon("ConvertedFileFolderLimitGBytes", limitGB);
                }
            }
            catch { }
            
            return limitGB;

        }

        /// <summary>
        /// Returns whether the cap is enabled. It defaults to enabled when neither key exists; a
        /// stored "0" means off and any other value means on. The result is copied to the other
        /// key.
        /// </summary>
        private bool GetConvertedFileFolderLimitEnabled()
        {
            bool blCheck = false;

            try
            {
                if (RegisterEditor.ReadCommon("ConvertedFileFolderLimitEnabled") == null)
                {
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common,"ConvertedFileFolderLimitEnabled") == null)
                    {
                        blCheck = true;
                        RegisterEditor.WriteCommon("ConvertedFileFolderLimitEnabled", 1);
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolderLimitEnabled", 1);
                    }
                    else
                    {
                        string check = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common,"ConvertedFileFolderLimitEnabled");

                        if (check == "0")
                        {
                            RegisterEditor.WriteCommon("ConvertedFileFolderLimitEnabled", 0);
                            blCheck = false;
                        }
                        else
                        {
                            RegisterEditor.WriteCommon("ConvertedFileFolderLimitEnabled", 1);
                            blCheck = true;
                        }
                    }
                }
                else
                {
                    string check = RegisterEditor.ReadCommon("ConvertedFileFolderLimitEnabled");

                    if (check == "0")
                    {
                        blCheck = false;
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolderLimitEnabled", 0);
                    }
                    else
                    {
                        blCheck = true;
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolderLimitEnabled", 1);
                    }

                }
            }
            catch { }
            return blCheck;
        }

        /// <summary>
        /// Replaces all sort rules on the list's default collection view with a single property
        /// sort. lvwFile.Items follows that view, which On_Save's delete loop depends on.
        /// </summary>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            ICollectionView dataView = CollectionViewSource.GetDefaultView(this.lvwFile.ItemsSource);
            dataView.SortDescriptions.Clear();
            SortDescription sortdescription = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sortdescription);
            dataView.Refresh();
        }

        /// <summary>
        /// Writes the folder from the text box, the cap flag and the gigabyte limit to both
        /// registry scopes. If the size text cannot be converted, the exception skips both limit
        /// writes, but the folder and flag are already saved.
        /// </summary>
        private void SaveRegister()
        {
            try
            {
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolder", this.txtFilePath.Text);
                RegisterEditor.WriteCommon("ConvertedFileFolder", this.txtFilePath.Text);
                if (chkSetSpace.IsChecked == true == true)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolderLimitEnabled", 1);
                    RegisterEditor.WriteCommon("ConvertedFileFolderLimitEnabled", 1);
                }
                else
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolderLimitEnabled", 0);
                    RegisterEditor.WriteCommon("ConvertedFileFolderLimitEnabled", 0);
                }
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolderLimitGBytes", Convert.ToInt32(txtMaxSpace.Text));
                RegisterEditor.WriteCommon("ConvertedFileFolderLimitGBytes", Convert.ToInt32(txtMaxSpace.Text));
            }
			catch { }
        }
      #endregion

        #region Init filelist and filename

        /// <summary>
        /// Appends an entry for each file the wrapper has recorded for the folder, rebinds the list
        /// to FileCollection, and shows the total size. Nothing happens when the folder does not
        /// exist, and callers clear the collection first when they need a fresh list.
        /// </summary>
        private void InitFileCollection(string filePath)
        {
            try
            {
                double sums = 0;
                string outNum = "";
                string outmessage = "";

                if (Directory.Exists(filePath))
                {
                    m_fileList = new ArrayList();
                    m_MidFileMgrWrapper.GetFilesFromXML(filePath, m_fileList);

                    for (int i = 0; i < m_fileList.Count; i++)
                    {
                        ConvertFileInfo convertfileinfo = new ConvertFileInfo(m_fileList[i].ToString());
                        m_ConvertFileCollection.Add(convertfileinfo);
                    }

                    // The list's ItemsSource is bound to FileCollection in code each time, so the
                    // view sorted by Sort is the default view of this collection.
                    Binding binding = new Binding();
                    binding.Source = FileCollection;
                    this.lvwFile.SetBinding(ItemsControl.ItemsSourceProperty, binding);
                    for (int j = 0; j < m_ConvertFileCollection.Count; j++)
                    {
                        sums += m_ConvertFileCollection[j].FileLength;
                    }


                    // The unit is picked from the byte total: at least 2^40 is TB, at least 2^30
                    // is GB, at least 2^20 is MB, and at least 1024 is KB. For example, 5368709120
                    // bytes falls in the GB branch.
                    if (sums >= 1099511627776)//TB
                    {
                        sums = Exporter.MainUIUitility.JALNOTIADirectoryInfo.ConvertToTB(sums);
                        outNum = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_TB");
                        outmessage = string.Format(outNum, sums);
                    }
                    else if (sums >= 1073741824 && sums < 1099511627776)//GB
                    {

                        sums = Exporter.MainUIUitility.JALNOTIADirectoryInfo.ConvertToGBReduce(sums);

                        outNum = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_GB");

                        outmessage = string.Format(outNum, sums);
                    }
                    else if (sums >= 1048576 && sums < 1073741824)//MB
                    {
                        sums = Exporter.MainUIUitility.JALNOTIADirectoryInfo.ConvertToMB(sums);
                        outNum = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_MB");

                        outmessage = string.Format(outNum, sums);
                    }
                    else if (sums >= 1024 && sums < 1048576)//KB
                    {
                        sums = Exporter.MainUIUitility.JALNOTIADirectoryInfo.ConvertToKB(sums);
                        outNum = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_KB");

                        outmessage = string.Format(outNum, sums);
                    }
                    else
                    {
                        // Totals under 1024 bytes, including an empty list, are shown as 0 in the
                        // KB format.
                        sums = 0;
                        outNum = this.stringLoader.GetString("EXP_GENERAL_FILE_SIZE_KB");
                        outmessage = string.Format(outNum, sums);
                    }

                    // The formatted size is inserted into a localized message and shown, with a
                    // leading space, in txtBlkLeftSpace.
                    this.txtBlkLeftSpace.Text = " " + string.Format(this.stringLoader.GetString("EXP_DI-EXP03_RES_9"), outmessage);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // A folder that cannot be read disables OK; IO errors are ignored and leave the
                // button as it is.
                btnOk.IsEnabled = false;
            }
            catch (IOException)
            {
            	
            }

        }
        #endregion
    }
}
