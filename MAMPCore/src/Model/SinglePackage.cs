using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace MAMPCore.Model
{
    /// <summary>
    /// One extra (WordPress, Joomla, ...) of the extras repository: its name, version,
    /// description, icon and where its package and manifest lie.
    /// </summary>
    public class SinglePackage
    {
        // Held as object: a field of a WPF type would keep Mono from loading the core's types
        // (Entity Framework reads them all), while a property's type is only resolved on use.
        private object image;

        public string name { get; set; }

        public string version { get; set; }

        /// <summary>
        /// The description by language code ("en", "de", ...).
        /// </summary>
        public Dictionary<string, string> info { get; set; }

        public string icon { get; set; }

        public string packagePath { get; set; }

        public string manifestPath { get; set; }

        public BitmapImage Image
        {
            get { return (BitmapImage)image; }
            set { image = value; }
        }
    }
}
