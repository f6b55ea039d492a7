using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace MAMPCore.Helpers
{
    /// <summary>
    /// Converts drawings and bitmaps into images the windows show.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// The bitmap as a WPF image, read from a PNG copy in memory (loaded at once, frozen).
        /// </summary>
        public static BitmapImage ToBitmapImage(Bitmap bitmap)
        {
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);
                memory.Position = 0;
                var image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = memory;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
