/*
 * Reads an image's size and EXIF orientation through native image objects and builds an upright,
 * scaled-down WPF thumbnail. GetImageThumbnail first calls LoadImage, which replaces the native
 * image and EXIF objects held in fields. It then sizes the decode from their dimensions and
 * rotates the result.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ExporterWrapper
{
    public partial class MediaFileManager
    {
        /// <summary>
        /// Each accessor dereferences its pointer without a check, so it must be given a loaded,
        /// non-null object.
        /// </summary>
        unsafe static int GetWidthNative(TImage* image) { return image->Width; }
        unsafe static int GetHeightNative(TImage* image) { return image->Height; }
        unsafe static int GetByteSizeNative(TImage* image) { return image->ByteSize; }
        unsafe static int GetOrientationNative(TExifFile* exif) { return exif->Orientation; }

        /// <summary>
        /// Reads the image's size and EXIF orientation for the Get* calls.
        /// </summary>
        unsafe void LoadImage(string fileName)
        {
            // The previous call's native objects are deleted before the fields are overwritten, so
            // each load replaces them instead of leaving them behind.
            if (m_pImageConverter != null)
            {
                TImage.Delete(m_pImageConverter);
            }
            if (m_exif != null)
            {
                TExifFile.Delete(m_exif);
            }
            m_pImageConverter = TImage.Load(fileName);
            m_exif = TExifFile.Load(fileName);
            m_isExifFile = m_exif != null;
        }

        /// <summary>
        /// A thumbnail fitting width x height (96 x 54 when 0), turned upright by the EXIF
        /// orientation (or the one given).
        /// </summary>
        public TransformedBitmap GetImageThumbnail(string fileName, int width, int height, int orientation)
        {
            LoadImage(fileName);
            if (width <= 0 || height <= 0)
            {
                width = Width;
                height = Height;
            }
            if (orientation <= 0)
            {
                orientation = GetOrientation();
            }
            // Taking the smaller ratio keeps both sides inside the box, and Math.Max keeps each
            // divisor at least 1. A 4000 x 3000 image in a 96 x 54 box gives min(0.024, 0.018) =
            // 0.018, so it decodes 72 pixels wide and, with the aspect kept, 54 high.
            double scale = Math.Min((double)width / Math.Max(1, GetWidth()), (double)height / Math.Max(1, GetHeight()));
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(fileName);
            // OnLoad decodes the whole file during EndInit, so the file is not kept open
            // afterwards.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.DecodePixelWidth = Math.Max(1, (int)(GetWidth() * scale));
            image.EndInit();
            image.Freeze();
            // EXIF orientation 3, 6 and 8 are stored turned by 180, 270 and 90 degrees.
            double angle = orientation == 3 ? 180 : orientation == 6 ? 90 : orientation == 8 ? 270 : 0;
            // A 90 or 270 degree turn swaps the sides, so a 72 x 54 decode comes out 54 x 72.
            TransformedBitmap thumbnail = new TransformedBitmap(image, new RotateTransform(angle));
            thumbnail.Freeze();
            return thumbnail;
        }
    }
}
