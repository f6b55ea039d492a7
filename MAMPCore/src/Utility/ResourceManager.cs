using System.IO;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Texts embedded in the core (the configuration and editor templates), by their logical name.
    /// </summary>
    public class ResourceManager
    {
        /// <summary>
        /// The embedded text of that name, null when the core has none.
        /// </summary>
        public static string GetResourceText(string name)
        {
            using (Stream stream = typeof(ResourceManager).Assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                {
                    return null;
                }
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
