namespace Exporter {

    #region

    using System.Windows.Controls;

    #endregion

    /// <summary>
    /// Interaction logic for DiscBuringPrepare.xaml
    /// </summary>
    public partial class DiscBuringPrepare : Page {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the DiscBuringPrepare class.
        /// </summary>
        public DiscBuringPrepare() {
            // The preparation page is markup only.
            this.InitializeComponent();
        }

        #endregion
    }
}
