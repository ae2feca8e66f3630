using Exporter.MainUIUitility;
using System.Windows;
using System.Windows.Controls;

namespace Exporter.MainUICollection
{
    /// <summary>
    /// Represents a method for handling the ClearItem event
    /// </summary>
    /// <param name="sender">which fires this event</param>
    /// <param name="e">arguments which contains information about ClearItem event</param>
    public delegate void ClearItemEventHandler(object sender, ClearItemEventArgs e);

    /// <summary>
    /// Crate a interface for comparing two material
    /// </summary>
    interface IMaterialComparer
    {
        /// <summary>
        /// return the index &lt; &gt; to ==  depend on return -1,0,1 
        /// </summary>
        /// <param name="leftMaterial">a JALNOTIAImage instance</param>
        /// <param name="rightMaterial">another JALNOTIAImage instance</param>
        /// <returns>the value indicate the compare result</returns>
        int Compare(JALNOTIAImage leftMaterial, JALNOTIAImage rightMaterial);
    }

    /// <summary>
    /// Represents a method for handling the InsertItem event
    /// </summary>
    /// <param name="sender">which fires this event</param>
    /// <param name="e">arguments which contains information about InsertItem event</param>
    public delegate void InsertItemEventHandler(object sender, InsertItemEventArgs e);

    /// <summary>
    /// Represents a method for handling the Maximumed event
    /// </summary>
    /// <param name="sender">which fires this event</param>
    /// <param name="e">arguments which contains information about Maximumed event</param>
    public delegate void MaximumedEventHandler(object sender, MaximumedEventArgs e);

    /// <summary>
    /// Represents a method for handling the RemoveItem event
    /// </summary>
    /// <param name="sender">which fires this event</param>
    /// <param name="e">arguments which contains information about RemoveItem event</param>
    public delegate void RemoveItemEventHandler(object sender, RemoveItemEventArgs e);
}
