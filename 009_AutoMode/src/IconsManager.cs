using System.IO;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AutoMode
{
    /// <summary>
    /// Converts system icons to WPF BitmapImage objects.
    /// </summary>
    public class IconsManager
    {
        public static BitmapImage GetWarningIcon()
        {
            Bitmap bmp = SystemIcons.Warning.ToBitmap();

            return GetBitmap(bmp);
        }

        public static BitmapImage GetErrorIcon()
        {
            Bitmap bmp = SystemIcons.Error.ToBitmap();

            return GetBitmap(bmp);
        }

        /// <summary>
        /// Returns null for a null bitmap or on any failure. The PNG bytes are copied into a second
        /// stream that the image keeps as its source, so that stream must stay open.
        /// </summary>
        public static BitmapImage GetBitmap(Bitmap bmp)
        {
            try
            {
                if (bmp != null)
                {
                    MemoryStream stream1 = new MemoryStream();
                    MemoryStream stream2 = new MemoryStream();
                    // Save the bitmap into memorystream 1
                    bmp.Save(stream1, System.Drawing.Imaging.ImageFormat.Png);
                    // Copy it into memorystream 2
                    stream1.WriteTo(stream2);
                    stream2.Position = 0;
                    // Initialize the bitmap.
                    BitmapImage bitmapImage = new BitmapImage();
                    // Without CacheOption.OnLoad, decoding may read StreamSource later, so stream2
                    // is not disposed here.
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = stream2;
                    bitmapImage.EndInit();
                    return bitmapImage;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

    }
}
