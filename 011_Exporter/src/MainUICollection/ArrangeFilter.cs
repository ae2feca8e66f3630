/*
 * Two keys for ordering the file list: file name or creation date.
 */
namespace Exporter.MainUICollection
{
    /// <summary>
    /// 文件列表的整列类型
    /// </summary>
    public enum ArrangeFilter
    {
        FILE_NAME,
        FILE_CREATEDATE
    }
}
