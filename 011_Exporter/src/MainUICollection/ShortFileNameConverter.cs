/*
 * Returns the file name without its extension for a full path, but only when the file exists on
 * disk; otherwise it returns an empty string, so the comparers treat all missing files as having
 * equal names.
 */
using System.IO;

namespace Exporter.MainUICollection
{
    /// <summary>
    /// 文件名转换器 根据全路径名得到短文件名
    /// 为了比较方便
    /// </summary>
    public class ShortFileNameConverter
    {
        /// <summary>
        ///  根据文件全路径文件名，得到短文件名
        /// </summary>
        public static string GetShortFileName(string FullName)
        {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(FullName);

            if (fileInfo.Exists)
            {
                return Path.GetFileNameWithoutExtension(fileInfo.Name);
            }

            return string.Empty;
        }

    }
}
