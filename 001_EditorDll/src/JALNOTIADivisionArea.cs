/*
 * A Grid subclass whose content comes from its markup, loaded by InitializeComponent in the
 * constructor.
 */
namespace EditorDll {
    using System.Windows.Controls;
    using System.Windows;
    
    /// <summary>
    /// JALNOTIADivisionArea
    /// </summary>
	public partial class JALNOTIADivisionArea : Grid{
		/// <summary>
        /// ctor
        /// </summary>
		public JALNOTIADivisionArea() {
			this.InitializeComponent();
		}
	}
}
