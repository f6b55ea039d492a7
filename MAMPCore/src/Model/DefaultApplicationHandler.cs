using System.IO;
using System.Windows.Media.Imaging;

namespace MAMPCore.Model
{
    /// <summary>
    /// A program that opens a kind of file (text, image, PDF, movie): its display name, the path
    /// of its executable or its shell open command ("...\app.exe" "%1"), and what follows from
    /// its executable (a short name and the program's icon).
    /// </summary>
    public class DefaultApplicationHandler
    {
        // Held as object: a field of a WPF type would keep Mono from loading the core's types
        // (Entity Framework reads them all), while a property's type is only resolved on use.
        private object iconBitmapImage;
        private string iconPath;

        public string Name { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// The executable's file name without its extension ("notepad" for ...\notepad.exe).
        /// </summary>
        public string AppDerivedName
        {
            get { return string.IsNullOrEmpty(Path) ? Name : Utility.FileManager.GetFileNameWithoutExtension(Executable); }
        }

        /// <summary>
        /// The icon of the executable, read once per path; null when the file is missing or has
        /// no icon.
        /// </summary>
        public BitmapImage IconBitmapImage
        {
            get
            {
                if (iconPath != Path)
                {
                    iconPath = Path;
                    iconBitmapImage = ReadIcon(Executable);
                }
                return (BitmapImage)iconBitmapImage;
            }
        }

        /// <summary>
        /// The program of Path, which may be a whole open command.
        /// </summary>
        private string Executable
        {
            get { return Utility.FileManager.GetExecutablePathFromShellRegistryOpenPath(Path); }
        }

        private static BitmapImage ReadIcon(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            try
            {
                using (System.Drawing.Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(path))
                using (System.Drawing.Bitmap bitmap = icon.ToBitmap())
                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    stream.Position = 0;
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = stream;
                    image.EndInit();
                    image.Freeze();
                    return image;
                }
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
