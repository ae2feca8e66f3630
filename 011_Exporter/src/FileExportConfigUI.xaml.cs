/*
 * Shows a dialog where the user sets how exported video files are named, where they go, and a few
 * per-format options. Values are loaded from the RegisterEditor settings store when the window
 * loads and written back when OK passes validation. The caller picks the format with
 * SetSelectFileTypeIndex and may preset DestinationBaseName before showing the window. On_Loaded
 * then runs GetCommonSetting for the shared naming and output-folder values, and GetRelateSetting
 * for the format's audio list, aspect-ratio radios and field-order list. On OK, CheckFileName
 * validates the active name box against m_outputPath; SaveCommonSetting and SaveRelateSetting then
 * store the values and update DestinationBaseName for the caller to read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;
using FolderSelector;
using OnimushaUICommon;

namespace Exporter
{
    /// <summary>
    /// FileExportConfigUI.xaml の相互作用ロジック
    /// </summary>
    public partial class FileExportConfigUI : System.Windows.Window, INotifyPropertyChanged
    {
        #region 定数

        /// <summary>
        /// ファイルの最大長は
        /// </summary>
        private const int MAXPATHLENGHT = 259;

        #endregion
        #region メンバ変数

        /// <summary>
        /// リソースファイルに格納されている文字列を使用するために保持しています 
        /// </summary>
        private StringLoader stringLoader;



        /// <summary>
        /// ファイルタイプのインデックス
        /// </summary>
        private int m_fileTypeIndex;

        /// <summary>
        /// ファイルの開始番号
        /// </summary>
        private string m_startNumber = string.Empty;

        /// <summary>
        /// 出力先のパスを保持する
        /// </summary>
        private string m_outputPath = string.Empty;

        /// <summary>
        /// 数値チェック
        /// </summary>
        private Regex characterRegex = new Regex(@"^\d{1,3}$");




        /// <summary>
        /// 最終出力ファイルの名前
        /// </summary>
        private string destinationBaseName = string.Empty;

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FileExportConfigUI()
        {
            // InitializeComponent must run first so the named controls exist. The string loader is
            // then taken from the application resource "StringLoaderKey"; every message box text
            // and list label in this window is fetched through it.
            InitializeComponent();
            // Places the window in the middle of the screen rather than relative to an owner
            // window.
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.stringLoader = (StringLoader)((ObjectDataProvider)Application.Current.Resources["StringLoaderKey"]).Data;


        }

        #endregion

        #region RoutedCommand
        //RoutedCommand
        /// <summary>
        /// コントロールにフォーカス処理
        /// </summary>
        public static RoutedCommand txtFileNamePrefixGotFocusCommand = new RoutedCommand("txtFileNamePrefix", typeof(FileExportConfigUI));

        /// <summary>
        /// コントロールにフォーカス処理
        /// </summary>
        public static RoutedCommand txtFileNameStartNumberGotFocusCommand = new RoutedCommand("txtFileNameStartNumber", typeof(FileExportConfigUI));

        /// <summary>
        /// コントロールにフォーカス処理
        /// </summary>
        public static RoutedCommand txtAssembledFileNameGotFocusCommand = new RoutedCommand("txtAssembledFileName", typeof(FileExportConfigUI));


        /// <summary>
        /// コントロールにフォーカス処理
        /// </summary>
        public static RoutedCommand cboRadioStyleGotFocusCommand = new RoutedCommand("cboRadioStyle", typeof(FileExportConfigUI));

        /// <summary>
        /// コントロールにフォーカス処理
        /// </summary>
        public static RoutedCommand cboFileOrderGotFocusCommand = new RoutedCommand("cboFileOrder", typeof(FileExportConfigUI));
        #endregion

        #region 各フォームのイベント
        /// <summary>
        /// コントロールにフォーカス処理
        /// </summary>
        /// <param name="e"></param>
        private void txtFileNamePrefixGotFocusOnCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Runs when this routed command executes and moves keyboard focus to the prefix
                // box. Any exception from Focus is swallowed, so the command never surfaces an
                // error.
                txtFileNamePrefix.Focus();
            }
            catch
            {
            }
        }

        /// <summary>
        /// コントロールにフォーカス処理
        /// </summary>
        /// <param name="e"></param>
        private void txtFileNameStartNumberGotFocusOnCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same pattern for the start-number box: focus is moved and any exception is
                // swallowed.
                txtFileNameStartNumber.Focus();
            }
            catch
            {
            }
        }

        /// <summary>
        /// コントロールにフォーカス処理
        /// </summary>
        /// <param name="e"></param>
        private void txtAssembledFileNameGotFocusOnCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same pattern for the combined file name box.
                txtAssembledFileName.Focus();
            }
            catch
            {
            }
        }

        /// <summary>
        /// コントロールにフォーカス処理
        /// </summary>
        /// <param name="e"></param>
        private void cboRadioStyleGotFocusOnCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same pattern for the audio list.
                cboRadioStyle.Focus();
            }
            catch
            {
            }
        }

        /// <summary>
        /// コントロールにフォーカス処理
        /// </summary>
        /// <param name="e"></param>
        private void cboFileOrderGotFocusOnCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same pattern for the field-order list, which is hidden and disabled for every
                // format except MPEG2, so focusing it may have no visible effect.
                cboFileOrder.Focus();

            }
            catch
            {
            }
        }

        /// <summary>
        /// ウィンドウが読み込まれているときに発生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_Loaded(object sender, RoutedEventArgs e)
        {
            // Common settings load before the per-format ones. m_fileTypeIndex must already be set
            // through SetSelectFileTypeIndex; otherwise it is 0 and the default MPEG2 branch
            // loads. Any exception ends the load silently and leaves the remaining controls
            // untouched.
            try
            {

                // This is done in Loaded rather than in the constructor because ActualWidth is
                // only known after layout. Both name boxes take the width of the field-order combo
                // so that they line up with it.
                this.txtFileNamePrefix.Width = cboFileOrder.ActualWidth;
                this.txtAssembledFileName.Width = cboFileOrder.ActualWidth;

                //get commom seting
                GetCommonSetting();

                //get relate seting 
                GetRelateSetting(m_fileTypeIndex);


            }
            catch
            {

            }
        }


        /// <summary>
        /// コンバインのラジオボタンの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_rdoCombineClick(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// ファイル名に対してのチェック処理
        /// </summary>
        /// <returns></returns>
        private bool CheckFileName()
        {
            // Returns true only when the name that will be used passes every check. The enabled
            // text box decides which name is checked: the combined-name box wins over the prefix
            // box, and when neither is enabled only the output folder length is tested. Each
            // failure shows a warning message box, and any exception also yields false.
            bool ret = true;
            try
            {
                string filename = string.Empty;

                if (this.txtAssembledFileName.IsEnabled == true)
                {
                    filename = this.txtAssembledFileName.Text;

                    // A blank name sets the result to false but does not return. The character and
                    // length checks still run, can show a second message, and the result stays
                    // false.
                    if (string.IsNullOrEmpty(filename.Trim()))
                    {
                        OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_PLEASE_INPUT_A_FILE_NAME"),
                                 this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        ret = false;
                    }
                    // Rejects a name containing a backslash, slash, colon, asterisk, question
                    // mark, less-than, greater-than, pipe or double quote.
                    if (Regex.IsMatch(filename, @"[\\/:*?<>|""]"))
                    {
                        OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_INVALID_FILE_NAME_CHAR"),
                            this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        ret = false;
                        return ret;
                    }

                    // The folder length, plus one extra character, plus the name length must not
                    // exceed MAXPATHLENGHT (259). Example: a 250-character folder allows an
                    // 8-character name (250+1+8=259) but rejects a 9-character one (260).
                    if (this.m_outputPath.Length + 1 + filename.Length > MAXPATHLENGHT)
                    {
                        OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_MAX_PATH_OVER"),
                                this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        ret = false;
                        return ret;

                    }
                }
                else if (this.txtFileNamePrefix.IsEnabled == true)
                {
                    // Applies the same three checks to the prefix text when the combined-name box
                    // is disabled.
                    filename = this.txtFileNamePrefix.Text;
                    if (string.IsNullOrEmpty(filename.Trim()))
                    {
                        OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_PLEASE_INPUT_A_FILE_NAME"),
                            this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        ret = false;
                    }
                    if (Regex.IsMatch(filename, @"[\\/:*?<>|""]"))
                    {
                        OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_INVALID_FILE_NAME_CHAR"),
                                this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        ret = false;
                        return ret;
                    }

                    if (this.m_outputPath.Length + 1 + filename.Length  > MAXPATHLENGHT)
                    {
                        OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_MAX_PATH_OVER"),
                                this.stringLoader.GetString("EXP_MW-EXP00_RES_1"),  MessageBoxButton.OK,MessageBoxImage.Exclamation);
                        ret = false;
                        return ret;

                    }
                }
                else
                {

                    // With no editable name, only the folder plus one character is measured. A
                    // folder of 258 characters passes (259), while one of 259 or more is refused.
                    if (this.m_outputPath.Length + 1 > MAXPATHLENGHT)
                    {
                        OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_MAX_PATH_OVER"),
                             this.stringLoader.GetString("EXP_MW-EXP00_RES_1"),  MessageBoxButton.OK,MessageBoxImage.Exclamation);
                        ret = false;
                        return ret;

                    }
                }

            }
            catch
            {
                // An exception anywhere in the checks counts as a failed validation, which keeps
                // the dialog open.
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// OKとキャンセルのボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // OK validates first and saves only if the name passes; a failed check returns
                // without closing, so the user can correct the input. Common settings are saved
                // before the format settings, and an exception in either skips the rest of the
                // sequence, including Close.
                if (sender == btnOK)
                {
                    if (!CheckFileName())
                    {
                        return;
                    }

                    //save commom setting
                    SaveCommonSetting();

                    //save relate seting 
                    SaveRelateSetting(m_fileTypeIndex);

                    this.Close();
                }
                else
                {
                    // Any other sender closes the window without writing any settings.
                    this.Close();
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// +.-のボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_RepeatClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Steps the start number by one and keeps it within 0 to 999, matching the
                // one-to-three-digit pattern used in On_TextChanged. Example: at 999 the add
                // button does nothing, because only values of 998 or less are incremented; at 0
                // the subtract button does nothing. Text that is not a number makes
                // Convert.ToInt32 throw, and the empty catch absorbs it.
                if (txtFileNameStartNumber.IsEnabled && txtFileNameStartNumber.Text.Length > 0)
                {
                    int value = Convert.ToInt32(txtFileNameStartNumber.Text);
                    if (this.btnStartNumberAdd == sender)
                    {
                        if (value <= 998)
                        {
                            this.txtFileNameStartNumber.Text = Convert.ToString(value + 1);
                        }
                    }
                    else
                    {
                        if (value >= 1)
                        {
                            this.txtFileNameStartNumber.Text = Convert.ToString(value - 1);
                        }
                    }
                }
            }
            catch
            {
            }
        }



        /// <summary>
        /// ウィンドウが閉じられたときに発生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_Closed(object sender, EventArgs e)
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 現在選択してるファイルタイプを設定
        /// </summary>
        /// <param name="fileTypeIndex"></param>
        public void SetSelectFileTypeIndex(int fileTypeIndex)
        {
            // Stores the format index that On_Loaded passes to GetRelateSetting and On_Click
            // passes to SaveRelateSetting. Call it before the window loads so that the format's
            // controls are set up.
            this.m_fileTypeIndex = fileTypeIndex;
        }

        /// <summary>
        /// NSettingから共通のパラメータを取得して、画面に反映する
        /// </summary>
        private void GetCommonSetting()
        {
            try
            {
                // The output folder falls back to the user's video folder, as reported by
                // FetchSpecialFolder, when no value is stored. The fallback is written back so
                // later reads find it.
                string outputFolder = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "OutputFolder");
                if (outputFolder == null)
                {
                    //get current user select Movie Folder 
                    FolderSelector.FetchSpecialFolder fetchSpecialFolder = new FolderSelector.FetchSpecialFolder();

                    fetchSpecialFolder.FetchSpecialFolderInfo();
                    m_outputPath = fetchSpecialFolder.VIDEOFOLDERPATH;

                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "OutputFolder", m_outputPath);
                }
                else
                {
                    //フォルダの存在しなかった場合
                    if (System.IO.Directory.Exists(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "OutputFolder")) == false)
                    {
                        //get current user select Movie Folder 
                        FolderSelector.FetchSpecialFolder fetchSpecialFolder = new FolderSelector.FetchSpecialFolder();

                        fetchSpecialFolder.FetchSpecialFolderInfo();
                        m_outputPath = fetchSpecialFolder.VIDEOFOLDERPATH;

                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "OutputFolder", m_outputPath);

                    }
                    else
                    {
                        // A stored folder is kept as m_outputPath only if it still exists;
                        // otherwise the same video-folder fallback is used and written back.
                        // CheckFileName later uses this path for its length limit.
                        m_outputPath = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "OutputFolder");
                    }

                }

                //ファイルプレフィックスを取得する
                string filePrefix = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNamePrefix");

                //デフォルト日付を設定する
                if (string.IsNullOrEmpty(filePrefix))
                {
                    // A missing or empty prefix defaults to the current date in yyyy-MM-dd form.
                    // SaveCommonSetting removes the stored key when the saved text equals that
                    // day's date, so the default moves with the calendar.
                    DateTime date = DateTime.Today;
                    filePrefix = date.ToString("yyyy-MM-dd");
                }

                this.txtFileNamePrefix.Text = filePrefix;


                //ファイル開始番号を取得する
                this.m_startNumber = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameStartNumber");
                // m_startNumber also holds the last accepted value, which On_TextChanged restores
                // when invalid text is typed into the start-number box.
                this.txtFileNameStartNumber.Text = this.m_startNumber;

                //アセンブル　ファイルを取得する
                string assembledFileName = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembledFileName");

                //デフォルト日付を設定する
                if (string.IsNullOrEmpty(assembledFileName))
                {
                    // Uses the same date default for the combined file name when none is stored.
                    assembledFileName = DateTime.Today.ToString("yyyy-MM-dd");
                }
                this.txtAssembledFileName.Text = assembledFileName;

                // A DestinationBaseName set by the caller before loading replaces both stored
                // names. It only reaches a text box in the branches below that assign it: the
                // prefix box for individual files using the shared name, and the combined-name box
                // when combining.
                if (!string.IsNullOrEmpty(this.DestinationBaseName))
                {
                    filePrefix = this.DestinationBaseName;
                    assembledFileName = this.DestinationBaseName;
                }

                //ファイルは個別化するか、アセンブルするかは判別する
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AssembleFile") == "0")
                {
                    // AssembleFile "0" means individual files. Any other value, including a
                    // missing one, selects combining into a single file.
                    this.rdoIndividual.IsChecked = true;

                    //オリジナルのイベントのファイルは使われます
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameEnabled") == "0")
                    {
                        rdoUseTitle.IsChecked = true;
                    }
                    else
                    {
                        rdoUseSame.IsChecked = true;
                        this.txtFileNamePrefix.Text = filePrefix;
                    }
                }
                else
                {
                    this.rdoCombine.IsChecked = true;
                    // Rewrites the combined-name box so that a caller-provided base name replaces
                    // the stored one.
                    this.txtAssembledFileName.Text = assembledFileName;

                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameEnabled") == "0")
                    {
                        rdoUseTitle.IsChecked = true;
                    }
                    else
                    {
                        rdoUseSame.IsChecked = true;
                    }

                }
            }

            catch
            {
            }

        }

        /// <summary>
        /// ファイルのタイプによって、別の設定を設定する
        /// </summary>
        /// <param name="fileTypeIndex"></param>
        private void GetRelateSetting(int fileTypeIndex)
        {
            try
            {

                // Maps the format index to its loader: 1 MPEG1, 2 MPEG2, 3 MP4, 4 DV-AVI, 5
                // MICROMV, 7 HDV, 8 AVCHD. Index 6 and any other unlisted value fall through to
                // the MPEG2 loader.
                switch (fileTypeIndex)
                {
                    //  Mpeg1  
                    case 1:
                        LoadMpeg1Setting();
                        break;
                    //  Mpeg2 
                    case 2:
                        LoadMpeg2Setting();
                        break;
                    // Mp4   
                    case 3:
                        LoadMp4Setting();
                        break;
                    //DV-AVI  
                    case 4:
                        LoadDVAVISetting();
                        break;
                    //MICROMV 
                    case 5:
                        LoadMICROMVSetting();
                        break;
                    //HDV 
                    case 7:
                        LoadHDVSetting();
                        break;
                    //AVCHD 
                    case 8:
                        LoadAVCHDSetting();
                        break;
                    default:
                        LoadMpeg2Setting();
                        break;
                };

            }
            catch
            {
            }
        }


        #region ファイルタイプイベントの処理
        /// <summary>
        /// Mpeg1のセッティングのロード処理
        /// </summary>
        private void LoadMpeg1Setting()
        {
            try
            {
                // Each loader clears and refills the audio list before selecting an entry, so no
                // entries remain from another format. MPEG1 offers one entry, selected by the
                // stored MPEG1AudioType read as an integer; a missing value converts to 0.
                cboRadioStyle.Items.Clear();
                cboRadioStyle.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_17_1"));
                cboRadioStyle.SelectedIndex = Convert.ToInt32(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG1AudioType"));


                //ファイルのアスペクト比を格納する
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG1AspectRatio") == "0")
                {
                    // A stored ratio of "0" checks rdo1, and anything else checks rdo2. The other
                    // radio is disabled, so MPEG1 keeps the ratio it was saved with.
                    rdo1.IsChecked = true;
                    rdo2.IsEnabled = false;
                }
                else
                {
                    rdo2.IsChecked = true;
                    rdo1.IsEnabled = false;
                }


                //ファイルオーダー
                cboFileOrder.Items.Clear();
                // MPEG1 has no field order. The list is emptied, and both the label and the combo
                // are hidden and disabled; Hidden still reserves their layout space.
                lblFileOrder.Visibility = Visibility.Hidden;
                cboFileOrder.Visibility = Visibility.Hidden;
                cboFileOrder.IsEnabled = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mpeg1のセッティングのセーブ処理
        /// </summary>
        private void SaveMpeg1Setting()
        {
            // Writes the selected audio index as is. The aspect ratio is written as 0 when rdo1 is
            // checked, and as 1 when rdo1 is unchecked or indeterminate.
            try
            {
                //AudioTypeを書き込む
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG1AudioType", cboRadioStyle.SelectedIndex);
                if (rdo1.IsChecked == false || rdo1.IsChecked == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG1AspectRatio", 1);
                }
                else
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG1AspectRatio", 0);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mpeg2のセッティングのロード処理
        /// </summary>
        private void LoadMpeg2Setting()
        {
            try
            {
                int index = 0;

                cboRadioStyle.Items.Clear();
                cboRadioStyle.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_17_0"));
                cboRadioStyle.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_17_2"));
                cboRadioStyle.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_17_3"));
                cboRadioStyle.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_17_4"));


                index = Convert.ToInt32(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2AudioType"));
                // MPEG2's four audio entries are ordered differently from the stored codes. Stored
                // 0, 1, 2 and 3 select entries 1, 2, 3 and 0, and any other value selects entry 1.
                // Example: stored 2 selects entry 3, and SaveMpeg2Setting maps entry 3 back to 2.
                switch (index)
                {
                    case 0:
                        cboRadioStyle.SelectedIndex = 1;
                        break;

                    case 1:
                        cboRadioStyle.SelectedIndex = 2;
                        break;

                    case 2:
                        cboRadioStyle.SelectedIndex = 3;
                        break;

                    case 3:
                        cboRadioStyle.SelectedIndex = 0;
                        break;
                    default:
                        cboRadioStyle.SelectedIndex = 1;
                        break;
                }



                //ファイルのアスペクト比を格納する
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2AspectRatio") == "0")
                {
                    // Unlike MPEG1, neither aspect-ratio radio is disabled here, so the user can
                    // change the MPEG2 ratio.
                    rdo1.IsChecked = true;
                }
                else
                {
                    rdo2.IsChecked = true;
                }

                //ファイルオーダー
                cboFileOrder.Items.Clear();
                // MPEG2 is the only format that fills the field-order list. It gets three entries,
                // and the selection comes from the stored MPEG2FieldOrder index.
                cboFileOrder.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_22-1"));
                cboFileOrder.Items.Add(this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-25-2"));
                cboFileOrder.Items.Add(this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_7-25-3"));
                cboFileOrder.SelectedIndex = Convert.ToInt32(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2FieldOrder"));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mpeg2のセッティングのセーブ処理
        /// </summary>
        private void SaveMpeg2Setting()
        {
            try
            {

                // index starts at 0, so a selection outside 0 to 3, such as -1 when nothing is
                // selected, is written as audio code 0.
                int index = 0;
                // Reverses the load mapping: entry 0 writes 3, and entries 1, 2 and 3 write 0, 1
                // and 2. The field order is saved as the raw selected index.
                switch (cboRadioStyle.SelectedIndex)
                {
                    case 0:
                        index = 3;
                        break;

                    case 1:
                        index = 0;
                        break;

                    case 2:
                        index = 1;
                        break;

                    case 3:
                        index = 2;
                        break;

                }
                //オーディオ
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2AudioType",index);

                //ファイルオーダーを書き込む
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2FieldOrder", cboFileOrder.SelectedIndex);


                //アスペクト比を書き込む
                if (rdo1.IsChecked == false || rdo1.IsChecked == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2AspectRatio", 1);
                }
                else
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MPEG2AspectRatio", 0);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mp4のセッティングのロード処理
        /// </summary>
        private void LoadMp4Setting()
        {
            try
            {
                // MP4 offers one audio entry, selected by the stored MP4AudioType.
                cboRadioStyle.Items.Clear();
                cboRadioStyle.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_17_5"));
                cboRadioStyle.SelectedIndex = Convert.ToInt32(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MP4AudioType"));

                //ファイルのアスペクト比を格納する
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MP4Bitrate") == "5" ||
                    RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MP4Bitrate") == "6")
                {
                    // When the stored MP4Bitrate is "5" or "6", the ratio is forced to rdo1 and
                    // rdo2 is disabled, and MP4AspectRatio is ignored. Other bitrates restore the
                    // stored ratio and leave both radios usable.
                    rdo2.IsEnabled = false;
                    rdo1.IsChecked = true;

                }
                else
                {
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MP4AspectRatio") == "0")
                    {
                        rdo1.IsChecked = true;
                    }
                    else
                    {
                        rdo2.IsChecked = true;
                    }
                }

                //ファイルオーダー
                cboFileOrder.Items.Clear();
                lblFileOrder.Visibility = Visibility.Hidden;
                cboFileOrder.Visibility = Visibility.Hidden;
                cboFileOrder.IsEnabled = false;

            }
            catch
            {
            }
        }

        /// <summary>
        /// Mp4のセッティングのセーブ処理
        /// </summary>
        private void SaveMp4Setting()
        {
            try
            {
                //AudioTypeを書き込む
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MP4AudioType", cboRadioStyle.SelectedIndex);
                // The written ratio follows rdo1. With bitrate 5 or 6, the forced rdo1 choice is
                // therefore saved as 0.
                if (rdo1.IsChecked == false || rdo1.IsChecked == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MP4AspectRatio", 1);
                }
                else
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MP4AspectRatio", 0);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Dv aviのセッティングのロード処理
        /// </summary>
        private void LoadDVAVISetting()
        {
            try
            {
                int index = 0;

                cboRadioStyle.Items.Clear();
                cboRadioStyle.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_17_0"));
                cboRadioStyle.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_17_6"));
                cboRadioStyle.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_17_7"));

                index = Convert.ToInt32(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AVIAudioType"));
                // DV-AVI has three audio entries. Stored codes 0, 1 and 2 select entries 1, 2 and
                // 0, and any other value selects entry 1. Example: stored 2 selects entry 0, which
                // SaveDVAVISetting writes back as 2.
                switch (index)
                {
                    case 0:
                        cboRadioStyle.SelectedIndex = 1;
                        break;

                    case 1:
                        cboRadioStyle.SelectedIndex = 2;
                        break;

                    case 2:
                        cboRadioStyle.SelectedIndex = 0;
                        break;
                    default:
                        cboRadioStyle.SelectedIndex = 1;
                        break;

                }

                //ファイルのアスペクト比を格納する
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AVIAspectRatio") == "0")
                {
                    rdo1.IsChecked = true;
                }
                else
                {
                    rdo2.IsChecked = true;
                }

                //ファイルオーダー
                cboFileOrder.Items.Clear();
                lblFileOrder.Visibility = Visibility.Hidden;
                cboFileOrder.Visibility = Visibility.Hidden;
                cboFileOrder.IsEnabled = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Dv aviのセッティングのセーブ処理
        /// </summary>
        private void SaveDVAVISetting()
        {
            try
            {
                // Entry 0 writes 2, entry 1 writes 0 and entry 2 writes 1; with no selection, the
                // code stays 0. The field-order list is hidden for DV-AVI, and no field order is
                // saved here.
                int index = 0;
                //オーディオ
                switch (cboRadioStyle.SelectedIndex)
                {
                    case 0:
                        index = 2;
                        break;
                    case 1:
                        index = 0;
                        break;
                    case 2:
                        index = 1;
                        break;
                }
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "AVIAudioType",index);


                //アスペクト比を書き込む
                if (rdo1.IsChecked == false || rdo1.IsChecked == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "AVIAspectRatio", 1);
                }
                else
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "AVIAspectRatio", 0);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// MICROMVのセッティングのロード処理
        /// </summary>
        private void LoadMICROMVSetting()
        {
            try
            {
                // MICROMV offers one audio entry and a ratio the user can change. Like MP4 and
                // DV-AVI, it hides the field-order controls.
                cboRadioStyle.Items.Clear();
                cboRadioStyle.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_17_8"));
                cboRadioStyle.SelectedIndex = Convert.ToInt32(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MICROMVAudioType"));



                //ファイルのアスペクト比を格納する
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "MICROMVAspectRatio") == "0")
                {
                    rdo1.IsChecked = true;
                }
                else
                {
                    rdo2.IsChecked = true;
                }

                //ファイルオーダー
                cboFileOrder.Items.Clear();
                lblFileOrder.Visibility = Visibility.Hidden;
                cboFileOrder.Visibility = Visibility.Hidden;
                cboFileOrder.IsEnabled = false;

            }
            catch
            {
            }
        }

        /// <summary>
        /// MICROMVのセッティングのセーブ処理
        /// </summary>
        private void SaveMICROMVSetting()
        {
            try
            {
                // Saves the audio index and the ratio based on rdo1, the same way the other
                // single-entry formats do.
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MICROMVAudioType", cboRadioStyle.SelectedIndex);
                if (rdo1.IsChecked == false || rdo1.IsChecked == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MICROMVAspectRatio", 1);
                }
                else
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "MICROMVAspectRatio", 0);
                }
            }
            catch
            {
            }

        }


        /// <summary>
        /// HDVのセッティングのロード処理
        /// </summary>
        private void LoadHDVSetting()
        {
            try
            {
                // HDV mirrors MPEG1: it offers one audio entry and locks the stored ratio by
                // disabling the other radio.
                cboRadioStyle.Items.Clear();
                cboRadioStyle.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_17_9"));
                cboRadioStyle.SelectedIndex = Convert.ToInt32(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "HDVAudioType"));


                //ファイルのアスペクト比を格納する
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "HDVAspectRatio") == "0")
                {
                    rdo1.IsChecked = true;
                    rdo2.IsEnabled = false;
                }
                else
                {
                    rdo2.IsChecked = true;
                    rdo1.IsEnabled = false;
                }

                //ファイルオーダー
                cboFileOrder.Items.Clear();
                lblFileOrder.Visibility = Visibility.Hidden;
                cboFileOrder.Visibility = Visibility.Hidden;
                cboFileOrder.IsEnabled = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// HDVのセッティングのセーブ処理
        /// </summary>
        private void SaveHDVSetting()
        {
            try
            {
                //AudioTypeを書き込む
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "HDVAudioType", cboRadioStyle.SelectedIndex);
                if (rdo1.IsChecked == false || rdo1.IsChecked == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "HDVAspectRatio", 1);
                }
                else
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "HDVAspectRatio", 0);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// AVCHDのセッティングのロード処理
        /// </summary>
        private void LoadAVCHDSetting()
        {
            try
            {
                int avchdType = 0;

                cboRadioStyle.Items.Clear();

                cboRadioStyle.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_17_0"));
                cboRadioStyle.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_17_10"));
                cboRadioStyle.Items.Add(this.stringLoader.GetString("EXP_DI-EXP04_RES_17_11"));


                avchdType = Convert.ToInt32(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AVCHDAudioType"));

                // AVCHD's three entries are in reverse order of the stored codes: 0, 1 and 2
                // select entries 2, 1 and 0, and any other value selects entry 2. The mapping is
                // its own inverse, so SaveAVCHDSetting applies the same reversal.
                switch (avchdType)
                {
                    case 0:
                        cboRadioStyle.SelectedIndex = 2;
                        break;
                    case 1:
                        cboRadioStyle.SelectedIndex = 1;
                        break;
                    case 2:
                        cboRadioStyle.SelectedIndex = 0;
                        break;
                    default:
                        cboRadioStyle.SelectedIndex = 2;
                        break;
                }



                //ファイルのアスペクト比を格納する
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, "AVCHDAspectRatio") == "0")
                {
                    // As with MPEG1 and HDV, the stored ratio is locked by disabling the other
                    // radio.
                    rdo1.IsChecked = true;
                    rdo2.IsEnabled = false;
                }
                else
                {
                    rdo2.IsChecked = true;
                    rdo1.IsEnabled = false;
                }

                //ファイルオーダー
                cboFileOrder.Items.Clear();
                lblFileOrder.Visibility = Visibility.Hidden;
                cboFileOrder.Visibility = Visibility.Hidden;
                cboFileOrder.IsEnabled = false;

            }
            catch
            {
            }
        }

        /// <summary>
        /// AVCHDのセッティングのセーブ処理
        /// </summary>
        private void SaveAVCHDSetting()
        {
            try
            {
                // Entry 0 writes 2, entry 1 writes 1 and entry 2 writes 0. With no selection,
                // avchdType stays 0, the same code as entry 2.
                int avchdType = 0;
                //オーディオ
                switch (cboRadioStyle.SelectedIndex)
                {
                    case 0:
                        avchdType = 2;
                        break;
                    case 1:
                        avchdType = 1;
                        break;
                    case 2:
                        avchdType = 0;
                        break;

                }
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "AVCHDAudioType", avchdType);


                //アスペクト比を書き込む
                if (rdo1.IsChecked == false || rdo1.IsChecked == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "AVCHDAspectRatio", 1);
                }
                else
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "AVCHDAspectRatio", 0);
                }
            }
            catch
            {
            }
        }



        #endregion

        /// <summary>
        /// ファイルのタイプによって、設定を保存する
        /// </summary>
        /// <param name="selectIndex"></param>
        private void SaveRelateSetting(int selectIndex)
        {
            // Uses the same index-to-format mapping as GetRelateSetting. Index 6 and other
            // unlisted values save nothing here, while the loader shows MPEG2 controls for them.
            switch (selectIndex)
            {
                //  Mpeg1  
                case 1:
                    SaveMpeg1Setting();
                    break;
                //  Mpeg2  
                case 2:
                    SaveMpeg2Setting();
                    break;
                // Mp4   
                case 3:
                    SaveMp4Setting();
                    break;
                //DV-AVI  
                case 4:
                    SaveDVAVISetting();
                    break;
                //MICROMV 
                case 5:
                    SaveMICROMVSetting();
                    break;
                //HDV 
                case 7:
                    SaveHDVSetting();
                    break;
                //AVCHD 
                case 8:
                    SaveAVCHDSetting();
                    break;
            }
        }

        /// <summary>
        /// NSettingに共通のパラメータを保存する
        /// </summary>
        private void SaveCommonSetting()
        {
            // Has no try block of its own. An exception here, such as Convert.ToInt32 failing on
            // start-number text that is not a number, propagates to On_Click, which then skips the
            // format save and Close.
            string dateStr = "^\\d{4}-\\d{2}-\\d{2}$";
            //ファイルプレフィックスを格拾う


            string outPutName = this.txtFileNamePrefix.Text.Trim();

            // A prefix that is exactly today's date in yyyy-MM-dd deletes the stored key instead
            // of saving it, so the next load falls back to the date of that later day. Any other
            // text, including an older date, is stored as typed after trimming.
            if (Regex.IsMatch(outPutName, dateStr) && outPutName == DateTime.Now.ToString("yyyy-MM-dd"))
            {
                //今日の日付の時、レジストリから削除する
                RegisterEditor.Delete(OnimushaType.EXPORTER, OnimushaModule.File, "FileNamePrefix");

            }
            else
            {
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "FileNamePrefix", outPutName);
            }


            //ファイル開始番号を格拾う
            RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameStartNumber", Convert.ToInt32(this.txtFileNameStartNumber.Text.Trim()));

            //アセンブルファイル
            string strassembledFileName = this.txtAssembledFileName.Text.Trim();

            // Applies the same rule to the combined file name: today's date removes the key, and
            // anything else is stored trimmed.
            if (Regex.IsMatch(strassembledFileName, dateStr) && strassembledFileName == DateTime.Now.ToString("yyyy-MM-dd"))
            {
                //今日の日付の時、レジストリから削除する
                RegisterEditor.Delete(OnimushaType.EXPORTER, OnimushaModule.File, "AssembledFileName");

            }
            else
            {
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "AssembledFileName", strassembledFileName);
            }

            //アセンブルする　ファイル 	   
            //AssembleFile == 0：各ファイルを個別に保存する
            //AssembleFile == 1：クリップをアセンブルして単一のファイルに保存する
            if (rdoIndividual.IsChecked == true)
            {
                // destinationBaseName is updated only for individual files using the shared name,
                // or for a combined file. For individual files named by title, it keeps its
                // earlier value, such as one preset by the caller.
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "AssembleFile", 0);
                if (rdoUseSame.IsChecked.Value)
                {
                    destinationBaseName = this.txtFileNamePrefix.Text.Trim();
                }
            }
            else
            {
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "AssembleFile", 1);
                destinationBaseName = this.txtAssembledFileName.Text.Trim();
            }


            //ファイルアスェン度を書き込む
            if (rdoUseTitle.IsChecked == true)
            {
                // FileNameEnabled is 0 only when rdoUseTitle is checked. GetCommonSetting reads it
                // back to choose between the title radio and the shared-name radio.
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameEnabled", 0);
            }
            else
            {
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, "FileNameEnabled", 1);
            }

        }

        /// <summary>
        /// 日付用の関数
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string StringFormat(string input)
        {
            return "";
        }


        /// <summary>
        /// Textが変更する時、イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_TextChanged(object sender, RoutedEventArgs e)
        {
            // Keeps the start-number text to one to three digits. Valid text becomes the new
            // m_startNumber, and any other non-empty text is replaced by the last accepted value.
            // Example: with "12" accepted, typing "12a" or a fourth digit making "1234" restores
            // "12".
            TextBox textBox = sender as TextBox;
            string s = textBox.Text;
            if (string.IsNullOrEmpty(s) == false)
            {
                if (characterRegex.IsMatch(s))
                {
                    m_startNumber = textBox.Text;
                }
                else
                {
                    textBox.Text = m_startNumber;
                }
            }
            else
            {
                // An emptied box is set to "0". This line does not itself update m_startNumber.
                textBox.Text = "0";
            }

        }

        #endregion


        #region public変数

        /// <summary>
        /// 出力ファイルのベース名のプロパティ 
        /// </summary>
        public string DestinationBaseName
        {
            // The caller reads this after the dialog closes to get the chosen base name. Setting
            // it before loading overrides the stored names in GetCommonSetting.
            get { return destinationBaseName; }
            set { this.destinationBaseName = value; }
        }

        #endregion

        #region Public event
        /// <summary>
        /// UIに反映するイベント 
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region メソッド
        /// <summary>
        /// data bindingを発生させるメソッド
        /// </summary>
        /// <param name="info"></param>
        private void NotifyPropertyChanged(string info)
        {
            // Raises PropertyChanged only when at least one handler is attached, since invoking a
            // null event delegate would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }

        }
        #endregion



    }//end of class
}
