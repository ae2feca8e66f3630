using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using System.Collections;
using OnimushaUICommon;

namespace AutoModeEntrance
{
    /// <summary>
    /// AboutBoxUI.xaml の相互作用ロジック
    /// </summary>
    public partial class EntranceAAboutUI : Window
    {
        /// <summary>
        /// Assigned in AboutBoxUI_Loaded; every GetString call below depends on it being set first.
        /// </summary>
        private StringLoader stringLoader;
        /// <summary>
        /// Joined to the application base directory by plain string concatenation in
        /// LoadVersionInfo.
        /// </summary>
        private string VerFile = @"Version_ctd.txt";
        /// <summary>
        /// These notice fields are filled in LoadCopyrightInfo and only used there to add items to
        /// the list box.
        /// </summary>
        private string libjpegCopyright;
        private string libtiffCopyright;
        private string zlibCopyright;
        private string GIFLIBCopyright;
        private string HDVCopyright;
        private string AVCHDCopyright;
        private string DVDBDCopyright;
        private string DolbyCopyright;
        private string xvColorCopyright;

        public EntranceAAboutUI()
        {
            InitializeComponent();
        }

        // ロード時の処理
        private void AboutBoxUI_Loaded(object sender, RoutedEventArgs e)
        {
            // StringLoader取得
            this.stringLoader = (StringLoader)(Application.Current.Resources["StringLoaderKey"] as System.Windows.Data.ObjectDataProvider).Data;

            LoadVersionInfo();
            LoadCopyrightInfo();
        }

        private void LoadVersionInfo()
        {
            // Stays null if reading fails; string.Format then fills the version placeholder with
            // empty text.
            string VersionNum = null;

            try
            {
                // バージョン情報の取得
                System.Collections.ArrayList list = new ArrayList();
                string argDir = AppDomain.CurrentDomain.BaseDirectory;
                string VerPath = argDir + VerFile;

                // When the version file is absent, the assembly version is formatted instead.
                if (File.Exists(VerPath))
                {
                    FileStream fileStream = new FileStream(VerPath, FileMode.Open, FileAccess.Read);
                    // Create an instance of StreamReader to read from a file.
                    StreamReader sr = new StreamReader(fileStream, Encoding.Default);
                    String line;
                    // Read lines from the file until an empty line or
                    // the end of the file is reached.
                    while (!string.IsNullOrEmpty(line = sr.ReadLine()))
                    {
                        list.Add(line);
                    }
                    VersionNum = list[0].ToString();
                    sr.Close();
                    fileStream.Close();
                }
                else
                {
                    string FileVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    int nIndex;
                    while (FileVer.IndexOf(".") > 0)
                    {
                        nIndex = FileVer.IndexOf(".");
                        list.Add(FileVer.Substring(0, nIndex));
                        FileVer = FileVer.Substring(nIndex + 1);
                    }

                    list.Add(FileVer);
                    // Assumes four numeric parts; a missing part or a value that does not fit
                    // UInt16 throws, and the exception lands in the empty catch.
                    UInt16 majorVersion = UInt16.Parse(list[0].ToString());
                    UInt16 minorVersion = UInt16.Parse(list[1].ToString());
                    UInt16 varyVersion = UInt16.Parse(list[2].ToString());
                    UInt16 fixedVersion = UInt16.Parse(list[3].ToString());

                    // Pads the third part to 2 digits and the fourth to 5, so 1, 0, 3, 17 becomes
                    // "1.0.03.00017".
                    VersionNum = String.Format("{0}.{1}.{2:D2}.{3:D5}", majorVersion, minorVersion, varyVersion, fixedVersion);
                }
            }
            catch
            {
                // -
            }
            finally
            {
                // Runs in finally, so the labels are always set, even when the version could not
                // be read.
                txtName.Text = this.stringLoader.GetString("IMP-ENT-03_STR_3-1-1");
                txtVersion.Text = string.Format(this.stringLoader.GetString("IMP-ENT-03_STR_3-2-1"), VersionNum);
                txtCopyright.Text = this.stringLoader.GetString("IMP-ENT-03_STR_4-1");
            }
        }

        /// <summary>
        /// Any exception stops the method at that point, and the list box keeps whatever items were
        /// already added.
        /// </summary>
        private void LoadCopyrightInfo()
        {
            try
            {
                // Copyright情報をCopyright.txtから読み取る
                string copyrightFilePath = CurrentCultureManager.GetCopyrightFilePath();
                // A null or empty path skips the file, but the localized notices are still added.
                if (!string.IsNullOrEmpty(copyrightFilePath))
                {
                    FileStream fileStream = new FileStream(copyrightFilePath, FileMode.Open, FileAccess.Read);
                    StreamReader sr = new StreamReader(fileStream, System.Text.Encoding.Default);
                    String line;
                    // Unlike the version reader, this loop keeps empty lines and reads to end of
                    // file.
                    while ((line = sr.ReadLine()) != null)
                    {
                        this.lbxCopyrightInfo.Items.Add(line);
                    }
                    sr.Close();
                    fileStream.Close();
                }

                this.libjpegCopyright = this.stringLoader.GetString("IMP-ENT-03_STR_9-1");
                this.libtiffCopyright = this.stringLoader.GetString("IMP-ENT-03_STR_10-1");
                this.zlibCopyright = this.stringLoader.GetString("IMP-ENT-03_STR_11-1");
                this.GIFLIBCopyright = this.stringLoader.GetString("IMP-ENT-03_STR_12-1");

                // HDV コピーライト情報  
                this.HDVCopyright = this.stringLoader.GetString("IMP-ENT-03_STR_13-1");

                // 2008 extension
                //8.13 AVCHDコピーライト情報
                this.AVCHDCopyright = this.stringLoader.GetString("IMP-ENT-03_STR_14-1");

                //8.14 DVD_BLU-RAYのコピーライト情報
                this.DVDBDCopyright = this.stringLoader.GetString("IMP-ENT-03_STR_15-1");

                // 8.16 Dolby Ditital Logo表示
                Image imgDolby = new Image();
                BitmapImage bi5 = new BitmapImage();
                // Properties set between BeginInit and EndInit are applied together at EndInit;
                // the pack URI points to a resource in the application assembly.
                bi5.BeginInit();
                bi5.UriSource = new Uri(@"pack://application:,,,/icons/DolbyDigitalLogo.bmp");
                bi5.EndInit();
                imgDolby.Source = bi5;
                // Only this first logo gets a fixed 95 by 50 size and a vertical margin; the
                // second keeps its natural size.
                imgDolby.Margin = new Thickness(26, 17, 0, 17);
                imgDolby.Width = 95;
                imgDolby.Height = 50;

                // 8.17 Dolby Ditital コピーライト情報 
                this.DolbyCopyright = this.stringLoader.GetString("IMP-ENT-03_STR_17-1");

                // 8.18 xvcolor Logoの表示
                Image imgXvColor = new Image();
                BitmapImage bi6 = new BitmapImage();
                bi6.BeginInit();
                bi6.UriSource = new Uri(@"pack://application:,,,/icons/xvColor_logo.png");
                bi6.EndInit();
                imgXvColor.Source = bi6;
                imgXvColor.Margin = new Thickness(5, 0, 0, 0);

                // 8.19 xvcolor コピーライト情報 
                this.xvColorCopyright = this.stringLoader.GetString("IMP-ENT-03_STR_19-1");



                // The order of adds is the display order: the file lines, then the text notices,
                // then each logo placed directly before its own notice.
                this.lbxCopyrightInfo.Items.Add(this.libjpegCopyright);
                this.lbxCopyrightInfo.Items.Add(this.libtiffCopyright);
                this.lbxCopyrightInfo.Items.Add(this.zlibCopyright);
                this.lbxCopyrightInfo.Items.Add(this.GIFLIBCopyright);

                this.lbxCopyrightInfo.Items.Add(this.HDVCopyright);
                this.lbxCopyrightInfo.Items.Add(this.AVCHDCopyright);
                this.lbxCopyrightInfo.Items.Add(this.DVDBDCopyright);

                this.lbxCopyrightInfo.Items.Add(imgDolby);
                this.lbxCopyrightInfo.Items.Add(this.DolbyCopyright);
                this.lbxCopyrightInfo.Items.Add(imgXvColor);
                this.lbxCopyrightInfo.Items.Add(this.xvColorCopyright);
            }
            catch
            {
                // -
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
