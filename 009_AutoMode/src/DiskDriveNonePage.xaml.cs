/*
 * Page that shows an icon and a comment; the parameterless constructor sets a warning icon, while
 * the flag constructor changes the comment text and sets an error icon only when the flag is true.
 */
using System.Windows;
using System.Windows.Controls;


namespace AutoMode
{
    /// <summary>
    /// Interaction logic for DiskDriveNonePage.xaml
    /// </summary>
    public partial class DiskDriveNonePage : Page
    {
        public DiskDriveNonePage()
        {
            InitializeComponent();
            imgWarning.Source = IconsManager.GetWarningIcon();
        }

        public DiskDriveNonePage(bool isBDJRuntime)
        {
            InitializeComponent();
            // When the flag is false, this constructor assigns neither text nor icon.
            if (isBDJRuntime)
            {
                txtComment.Text = MessageBoxManager.OMK_MES_NOTFOUND_JAVA_SOFTWARE_BDJ;
                imgWarning.Source = IconsManager.GetErrorIcon();
            }
        }
    }
}
