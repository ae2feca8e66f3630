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
        /// Returns null for a null bitmap or on any failure. The conversion is FolderSelector's
        /// ExtractIcons.GetBitmap.
        /// </summary>
        public static BitmapImage GetBitmap(Bitmap bmp)
        {
            try
            {
                return FolderSelector.ExtractIcons.GetBitmap(bmp);
            }
            catch
            {
                return null;
            }
        }

    }
}
