using System.Windows.Controls;

namespace AutoMode
{
    /// <summary>
    /// Description for ILinkTapeScanPage.
    /// </summary>
    public partial class ILinkTapeScanPage : System.Windows.Controls.Page
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ILinkTapeScanPage()
        {
            // Loads the XAML and assigns the named fields txtTitle and txtTapScan; they are null
            // until this call returns.
            InitializeComponent();
        }
    }
}
