using System.Collections;

namespace Exporter
{
    /// <summary>
    /// play list interface
    /// </summary>
    public interface IPlayList
    {
        /// <summary>
        /// Returns the files in the play list as an untyped ArrayList.
        /// </summary>
        ArrayList ReadFiles();
    }
}
