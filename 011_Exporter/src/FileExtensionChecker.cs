/*
 * Sorts a file path into a FileCheckResult category by its extension alone, comparing in upper
 * case so "photo.jpg" and "PHOTO.JPG" match alike. The static constructor builds two synchronized
 * tables, one of image ("material") extensions and one of video extensions, and fills them once
 * before any check runs. CheckFile tries the XML, material, video and project checks in turn and
 * returns the first match, or Unknown. Each check returns false instead of throwing for null,
 * empty or unparsable paths, and the file need not exist, because only the path text is read.
 */
using System;
using System.Collections;
using System.IO;

namespace Exporter
{
    internal static class FileExtensionChecker
    {
        private const string PROJECT_FILE_EXTENDTION = ".VCE";               //video creator project file
        private const string PMBXML_FILE_EXTENDTION = ".XML";
        /// <summary>
        /// Keys and values are the same upper-case extension with its leading dot; lookups search
        /// the values.
        /// </summary>
        private static Hashtable m_MaterialFileHt = null;
        private static Hashtable m_VideoFileHt = null;
        static FileExtensionChecker()
        {
            // The synchronized wrappers make writes thread-safe, so the tables can be shared by
            // concurrent callers.
            m_MaterialFileHt = Hashtable.Synchronized(new Hashtable());
            m_VideoFileHt = Hashtable.Synchronized(new Hashtable());

            // Initialized adds fixed keys with Hashtable.Add, so a second call would throw on the
            // first duplicate key; it must run only once, which the static constructor ensures.
            Initialized();
        }

        internal static void Initialized()
        {
            //Material files
            m_MaterialFileHt.Add(".JPG", ".JPG");
            m_MaterialFileHt.Add(".JPEG", ".JPEG");
            m_MaterialFileHt.Add(".TIF", ".TIF");
            m_MaterialFileHt.Add(".TIFF", ".TIFF");
            m_MaterialFileHt.Add(".GIF", ".GIF");
            m_MaterialFileHt.Add(".PNG", ".PNG");
            m_MaterialFileHt.Add(".BMP", ".BMP");

            //Video files
            m_VideoFileHt.Add(".MPG", ".MPG");
            m_VideoFileHt.Add(".MPEG", ".MPEG");
            m_VideoFileHt.Add(".MMV", ".MMV");
            m_VideoFileHt.Add(".M2T", ".M2T");
            m_VideoFileHt.Add(".M2TS", ".M2TS");
            m_VideoFileHt.Add(".MP4", ".MP4");
            m_VideoFileHt.Add(".AVI", ".AVI");
            m_VideoFileHt.Add(".WMV", ".WMV");
            m_VideoFileHt.Add(".DVR-MS", ".DVR-MS");
        }

        /// <summary>
        /// The four extension sets do not overlap, so the order of checks decides only how many
        /// run. Example: "clip.dvr-ms" has Extension ".dvr-ms", which becomes ".DVR-MS", is found
        /// in the video table and gives VideoFile. "notes" has no extension, matches nothing and
        /// gives Unknown.
        /// </summary>
        internal static FileCheckResult CheckFile(string fileName)
        {
            try
            {
                if (CheckPMBXMLFile(fileName))
                {
                    return FileCheckResult.PMBXML;
                }
                else if (CheckMaterialFile(fileName))
                {
                    return FileCheckResult.MaterialFile;
                }
                else if (CheckVideoFile(fileName))
                {
                    return FileCheckResult.VideoFile;
                }
                else if (CheckProjectFile(fileName))
                {
                    return FileCheckResult.ProjectFile;
                }
                else
                {
                    return FileCheckResult.Unknown;
                }
            }
            catch
            {
                return FileCheckResult.Unknown;
            }
        }

        internal static bool CheckMaterialFile(string fileName)
        {
            try
            {
                FileInfo fi = null;
                // A null or empty name is rejected here because FileInfo would throw on it.
                if (!string.IsNullOrEmpty(fileName))
                {
                    fi = new FileInfo(fileName);
                }
                else
                {
                    return false;
                }

                if (fi != null)
                {
                    // FileInfo.Extension keeps only the text from the last dot, so "a.tar.gz"
                    // yields ".gz" and a name without a dot yields "", which matches no table
                    // entry.
                    string extension = fi.Extension.ToUpper();
                    // ContainsValue scans the values linearly; since each key equals its value,
                    // the result is the same as a key lookup.
                    return m_MaterialFileHt.ContainsValue(extension);
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        internal static bool CheckVideoFile(string fileName)
        {
            try
            {
                FileInfo fi = null;
                if (!string.IsNullOrEmpty(fileName))
                {
                    fi = new FileInfo(fileName);
                }
                else
                {
                    return false;
                }

                if (fi != null)
                {
                    string extension = fi.Extension.ToUpper();
                    return m_VideoFileHt.ContainsValue(extension);
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        internal static bool CheckProjectFile(string fileName)
        {
            try
            {
                FileInfo fi = null;
                if (!string.IsNullOrEmpty(fileName))
                {
                    fi = new FileInfo(fileName);
                }
                else
                {
                    return false;
                }

                if (fi != null)
                {
                    string extension = fi.Extension.ToUpper();
                    // Only the exact extension ".VCE" counts after upper-casing, so "movie.vce"
                    // matches but "movie.vcex" does not.
                    return extension == PROJECT_FILE_EXTENDTION;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        internal static bool CheckPMBXMLFile(string fileName)
        {
            try
            {
                FileInfo fi = null;
                if (!string.IsNullOrEmpty(fileName))
                {
                    fi = new FileInfo(fileName);
                }
                else
                {
                    return false;
                }

                if (fi != null)
                {
                    string extension = fi.Extension.ToUpper();
                    // Any ".xml" path is reported as PMBXML here; its content is not read.
                    return extension == PMBXML_FILE_EXTENDTION;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
