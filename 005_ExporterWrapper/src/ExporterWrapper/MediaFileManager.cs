/*
 * Keeps one lazily created instance holding native image-converter and EXIF pointers, and forwards
 * width, height, byte-size and orientation queries to native functions.
 */
using System.Runtime.InteropServices;

namespace ExporterWrapper
{
    public partial class MediaFileManager
    {
        private const int Width = 96;
        private const int Height = 54;
        private const string JPG = "jpg";
        private const string JPEG = "jpeg";

        private static MediaFileManager m_instance;
        unsafe private TImage* m_pImageConverter;
        
        private unsafe TExifFile* m_exif;
        /// <summary>
        /// Decides whether GetOrientation asks the EXIF object or returns the default.
        /// </summary>
        private bool m_isExifFile;

        /// <summary>
        /// Get singleton instance.
        /// </summary>
        public static MediaFileManager GetInstance()
        {
            // The first call creates the instance, and every later call returns that same
            // instance.
            if (m_instance == null)
            {
                m_instance = new MediaFileManager();
            }
            return m_instance;
        }

        unsafe public int GetWidth()
        {
            return GetWidthNative(m_pImageConverter);
        }

        unsafe public int GetHeight()
        {
            return GetHeightNative(m_pImageConverter);
        }

        unsafe public int GetSize()
        {
            return GetByteSizeNative(m_pImageConverter);
        }

        unsafe public int GetOrientation()
        {
            // 1 is returned when the file is not EXIF; in the EXIF orientation tag, 1 means the
            // image is stored upright.
            int orientation = 1;
            if (m_isExifFile)
            {
                orientation = GetOrientationNative(m_exif);
            }
            return orientation;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsExif()
        {
            return m_isExifFile;
        }
    }
}
