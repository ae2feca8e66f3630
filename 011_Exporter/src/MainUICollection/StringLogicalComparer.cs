using System.Runtime.InteropServices;

namespace Exporter.MainUICollection
{
    /// <summary>
    /// Compares strings as Windows Explorer orders file names: digit runs by their value, so
    /// "clip2" comes before "clip10". Calls shlwapi's StrCmpLogicalW.
    /// </summary>
    public static class StringLogicalComparer
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
    }
}
