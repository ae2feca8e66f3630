/*
 * Code-behind that only loads the page's XAML markup and adds no logic of its own.
 */
namespace Exporter {

    #region

    using System.Windows.Controls;

    #endregion

    /// <summary>
    /// MidFileCreatingUI.xaml
    /// </summary>
    public partial class MidFileCreatingUI : Page {
        #region Constructors and Destructors

        public MidFileCreatingUI() {
            this.InitializeComponent();
        }

        #endregion
    }
}
