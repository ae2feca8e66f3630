using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections;

namespace Exporter
{
    /// <remarks>
    /// Represents the common item dialog interface
    /// </remarks>
    public interface IVistaFileDialog
    {
        /// <remarks>
        /// Gets or sets the dialog title.
        /// </remarks>
        string Title { get; set; }

        /// <remarks>
        /// Gets or sets the owner window handle.
        /// </remarks>
        IntPtr HWnd { get; set; }

        /// <remarks>
        /// Shows the dialog.
        /// </remarks>
        VistaFileDialogResualt Show();
    }

    /// <remarks>
    /// Represents the common item dialog interface for the open files functionality
    /// </remarks>
    public interface IOpenFileDialog : IVistaFileDialog
    {
        /// <remarks>
        /// Gets an array containing the file names of all selected files in the dialog box.
        /// </remarks>
        ArrayList FileNames { get; }
    }
}
