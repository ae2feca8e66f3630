using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Collections;
using System.Windows.Interop;
using System.Reflection;
using System.IO;

namespace Exporter
{
    /// <summary>
    /// Interaction logic for AboutBoxUI.xaml
    /// </summary>
    public partial class AboutBoxUI : Window
    {
        /// <summary>
        /// Assigned in the Loaded handler and null until then, so neither loader may run before it.
        /// </summary>
        private StringLoader stringLoader;
        /// <summary>
        /// The file name is appended to the application base directory, and only the first line of
        /// that file is shown as the version.
        /// </summary>
        private String VerFile = "Version.txt";
        /// <summary>
        /// These localized notice texts are filled in LoadCopyrightInfo and added to the list in
        /// the same order as they are declared here.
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

        public AboutBoxUI()
        {
            this.InitializeComponent();

            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        private void AboutBoxUI_Loaded(object sender, RoutedEventArgs e)
        {
            // This lookup must come before both loaders, because each of them reads its text
            // through this loader.
            stringLoader = (StringLoader)((ObjectDataProvider)
            Application.Current.Resources["StringLoaderKey"]).Data;

            LoadVersionInfo();
            LoadCopyrightInfo();
        }

        private void LoadVersionInfo()
        {
            String strVersion = null;
            try
            {
                ArrayList acontent = new ArrayList();
                String strPath = AppDomain.CurrentDomain.BaseDirectory;
                String strVerfilePath = strPath + VerFile;

                if (File.Exists(strVerfilePath))
                {
                    string line;
                    // Within this block, this local stream hides the VerFile field of the same
                    // name.
                    FileStream VerFile = new FileStream(strVerfilePath, FileMode.Open, FileAccess.Read);
                    StreamReader sr = new StreamReader(VerFile, Encoding.Default);
                    while ((line = sr.ReadLine()) != null)
                    {
                        acontent.Add(line);

                    }
                    // An empty file makes this index throw, and the catch then leaves the version
                    // blank.
                    strVersion = acontent[0].ToString();
                    sr.Close();
                    VerFile.Close();
                }
                else
                {

                    String Verstr = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();


                    while (Verstr.IndexOf(".") > 0)
                    {
                        Int32 n = Verstr.IndexOf(".");

                        acontent.Add(Verstr.Substring(0, n));
                        Verstr = Verstr.Substring(n + 1);

                    }
                    acontent.Add(Verstr);
                    strVersion = string.Format("{0}.{1}.{2:D2}.{3:D5}",
                    UInt16.Parse(acontent[0].ToString()), UInt16.Parse(acontent[1].ToString()),
                    UInt16.Parse(acontent[2].ToString()), UInt16.Parse(acontent[3].ToString()));
                }
            }
            catch {

            }
            finally {
                txtName.Text = stringLoader.GetString("EXP_DI-EXP12_RES_4_1");
                txtVersion.Text = string.Format(stringLoader.GetString("EXP_DI-EXP12_RES_4_2"), strVersion ?? string.Empty);
                txtCopyright.Text = stringLoader.GetString("EXP_DI-EXP12_RES_5");
            }  
        }

        private void LoadCopyrightInfo()
        {
            //Read copyright file
            try
            {
                String copyrightFileFullName = OnimushaUICommon.CurrentCultureManager.GetCopyrightFilePath();
                if (!String.IsNullOrEmpty(copyrightFileFullName))
                {
                    FileStream Copyright = new FileStream(copyrightFileFullName, FileMode.Open, FileAccess.Read);
                    StreamReader sr = new StreamReader(Copyright, Encoding.Default);
                    string copyright;
                    while ((copyright = sr.ReadLine()) != null)
                    {
                        // Each line of the file becomes its own list entry, placed ahead of the
                        // library notices.
                        lbxCopyrightInfo.Items.Add(copyright);
                    }
                    sr.Close();
                    Copyright.Close();
                }

                //LIBJpeg
                libjpegCopyright = stringLoader.GetString("IMP-ENT-02_RES_7");
                //LIBTiff
                libtiffCopyright = stringLoader.GetString("IMP-ENT-02_RES_8");
                //ZLIB
                zlibCopyright = stringLoader.GetString("IMP-ENT-02_RES_9");
                //GIFLIB
                GIFLIBCopyright = stringLoader.GetString("IMP-ENT-02_RES_10");
                //HDVSPDifferentiate
                HDVCopyright = stringLoader.GetString("IMP-ENT-02_RES_11");
                //AVCHD
                AVCHDCopyright = stringLoader.GetString("IMP-ENT-02_RES_12");
                //DVD-BD
                DVDBDCopyright = stringLoader.GetString("IMP-ENT-02_RES_13");


                //Dolby logo
                Image dolbyLogo = new Image();
                BitmapImage imageSource = new BitmapImage();
                dolbyLogo.Margin = new Thickness(26, 17, 0, 17);
                dolbyLogo.Width = 95;
                dolbyLogo.Height = 50;
                dolbyLogo.HorizontalAlignment = HorizontalAlignment.Left;
                dolbyLogo.VerticalAlignment = VerticalAlignment.Top;
                imageSource.BeginInit();
                imageSource.UriSource = new Uri("pack://application:,,,/icons/DolbyDigitalLogo.bmp");
                imageSource.EndInit();
                dolbyLogo.Source = imageSource;

                DolbyCopyright = stringLoader.GetString("IMP-ENT-02_RES_15");

                //xvColor logo
                Image ExpLogo = new Image();
                BitmapImage xvColorlogo = new BitmapImage();
                xvColorlogo.BeginInit();
                Uri xvColorUri = new Uri("pack://application:,,,/icons/xvColor_logo.png");
                xvColorlogo.UriSource = xvColorUri;
                xvColorlogo.EndInit();
                ExpLogo.Source = xvColorlogo;
                ExpLogo.Margin = new Thickness(5, 0, 0, 0);
                xvColorCopyright = stringLoader.GetString("EXP_DI-EXP12_STR_19-1");

                // Entries are added only after every string and image above is prepared, so a
                // failure in any of those steps adds none of them. Each logo is placed directly
                // before its own notice.
                lbxCopyrightInfo.Items.Add(libjpegCopyright);
                lbxCopyrightInfo.Items.Add(libtiffCopyright);
                lbxCopyrightInfo.Items.Add(zlibCopyright);
                lbxCopyrightInfo.Items.Add(GIFLIBCopyright);
                lbxCopyrightInfo.Items.Add(HDVCopyright);
                lbxCopyrightInfo.Items.Add(AVCHDCopyright);
                lbxCopyrightInfo.Items.Add(DVDBDCopyright);
                lbxCopyrightInfo.Items.Add(dolbyLogo);
                lbxCopyrightInfo.Items.Add(DolbyCopyright);
                lbxCopyrightInfo.Items.Add(ExpLogo);
                lbxCopyrightInfo.Items.Add(xvColorCopyright);
            }
            catch { }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
