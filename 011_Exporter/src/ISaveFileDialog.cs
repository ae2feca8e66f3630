namespace Exporter
{
    /// <remarks>
    /// Represents the common item dialog interface for the save file functionality
    /// </remarks>
    public interface ISaveFileDialog : IVistaFileDialog
    {
        /// <remarks>
        /// Gets the path and name of the file chosen in the file dialog.
        /// </remarks>
        string SaveFileName { get; }

        /// <remarks>
        /// Gets or sets the suggested file name chosen in the dialog.
        /// </remarks>
        string DefaultSaveFileName { set; }
    }
}
