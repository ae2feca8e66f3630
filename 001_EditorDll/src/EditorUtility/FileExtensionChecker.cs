/*
 * Sorts a file name into image material, video, project or unknown purely by its extension. A
 * static constructor fills two synchronized Hashtables with upper-case extensions. Each check
 * method upper-cases the name's extension and looks it up. CheckFile tries image, then video, then
 * project, and returns the first match. No file is opened, so the name need not exist on disk.
 */
using System;
using System.Collections;
using System.IO;

namespace EditorDll.EditorUtility
{
    /// <summary>
    /// 検查素材／自动生成相簿的文件类型
    /// </summary>
    internal static class FileExtensionChecker
    {
        /// <summary>
        /// 相簿文件的扩展名
        /// </summary>
        private const string PROJECT_FILE_EXTENDTION = ".VCE";

        /// <summary>
        /// 素材文件的扩展名
        /// </summary>
        private  static Hashtable m_MaterialFileHt = null;

        /// <summary>
        /// 視頻文件的扩展名
        /// </summary>
        private static Hashtable m_VideoFileHt = null;

        /// <summary>
        /// 静态构造方法
        /// </summary>
        static FileExtensionChecker()
        {
            // The static constructor runs before the class is first used, so both tables are
            // filled before any check can run. The synchronized wrappers let several threads read
            // them.
            m_MaterialFileHt = Hashtable.Synchronized(new Hashtable());
            m_VideoFileHt = Hashtable.Synchronized(new Hashtable());

            // Initialized must run only once. A second call would Add keys that are already
            // present, and Hashtable.Add throws ArgumentException for those.
            Initialized();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        internal static void Initialized()
        {
            #region Material File

            // Each key and value is the same upper-case extension with its leading dot. This
            // matches what FileInfo.Extension gives after ToUpper.
            m_MaterialFileHt.Add(".JPG", ".JPG");
            m_MaterialFileHt.Add(".JPEG", ".JPEG");
            m_MaterialFileHt.Add(".TIF", ".TIF");
            m_MaterialFileHt.Add(".TIFF", ".TIFF");
            m_MaterialFileHt.Add(".GIF", ".GIF");
            m_MaterialFileHt.Add(".PNG", ".PNG");
            m_MaterialFileHt.Add(".BMP", ".BMP");

            #endregion Material File
            #region Video File

            m_VideoFileHt.Add(".MPG", ".MPG");
            m_VideoFileHt.Add(".MPEG", ".MPEG");
            m_VideoFileHt.Add(".MMV", ".MMV");
            m_VideoFileHt.Add(".M2T", ".M2T");
            m_VideoFileHt.Add(".M2TS", ".M2TS");
            m_VideoFileHt.Add(".MP4", ".MP4");
            m_VideoFileHt.Add(".AVI", ".AVI");
            m_VideoFileHt.Add(".WMV", ".WMV");
            m_VideoFileHt.Add(".DVR-MS", ".DVR-MS");
            #endregion Video File
        }

        /// <summary>
        /// 判断文件类型
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns>文件类型</returns>
        internal static FileCheckResult CheckFile(string fileName)
        {
            // The first check that matches decides the result. For example, "clip.mp4" fails the
            // image test and returns VideoFile.
            if (CheckMaterialFile(fileName))
                return FileCheckResult.MaterialFile;

            if (CheckVideoFile(fileName))
                return FileCheckResult.VideoFile;

            if (CheckProjectFile(fileName))
                return FileCheckResult.ProjectFile;

            // A name with no extension, such as "readme", gives an empty extension and ends here.
            return FileCheckResult.Unknown;
        }

        /// <summary>
        /// 文件扩展名检查（素材文件）
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns>true:素材文件</returns>
        /// <remarks>有效时返回true</remarks>
        internal static bool CheckMaterialFile(string fileName)
        {
            FileInfo tempFileInfo = null;
            // Null or empty names are rejected before FileInfo is built, because its constructor
            // throws on them.
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            else
            {
                tempFileInfo = new FileInfo(fileName);
            }

            if (tempFileInfo != null)
            {
                // 扩展名转化成大写
                String checkMfExtension = tempFileInfo.Extension.ToUpper();
                // For example, "Photo.jpeg" gives ".jpeg", which is upper-cased to ".JPEG" and
                // found in the table. ".JPE" is not in the table and returns false.
                return m_MaterialFileHt.ContainsValue(checkMfExtension);
            }
            else
                return false;
        }

        /// <summary>
        /// 文件扩展名检查（视频文件）
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns>true:视频文件</returns>
        /// <remarks>有效时返回true</remarks>
        internal static bool CheckVideoFile(string fileName)
        {
            FileInfo tempFileInfo = null;
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            else
            {
                tempFileInfo = new FileInfo(fileName);
            }

            if (tempFileInfo != null)
            {
                // 扩展名转化成大写
                String checkMfExtension = tempFileInfo.Extension.ToUpper();
                // Only the last extension counts. "show.dvr-ms" gives ".DVR-MS" and matches, while
                // "movie.mp4.txt" gives ".TXT" and does not.
                return m_VideoFileHt.ContainsValue(checkMfExtension);
            }
            else
                return false;
        }

        /// <summary>
        /// 文件扩展名检查（相簿文件）
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns>true:相簿文件</returns>
        /// <remarks>有效时返回true</remarks>
        internal static bool CheckProjectFile(string fileName)
        {
            FileInfo tempFileInfo = null;
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            else
            {
                tempFileInfo = new FileInfo(fileName);
            }

            if (tempFileInfo != null)
            {
                // 扩展名转化成大写
                String checkExtension = tempFileInfo.Extension.ToUpper();
                // This is a plain equality test against ".VCE", so "album.vce" matches after
                // upper-casing.
                return (checkExtension == PROJECT_FILE_EXTENDTION);
            }
            else
                return false;
        }
    }
}
