using System;
using System.IO;
using System.Net;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Fetches files from the web.
    /// </summary>
    public static class WebHelper
    {
        /// <summary>
        /// Downloads the image, keeps a copy at storePath (its folder made when missing) and
        /// returns the image as a stream at its start.
        /// </summary>
        public static Stream DownloadImage(Uri url, string storePath)
        {
            byte[] bytes;
            using (var client = new WebClient())
            {
                bytes = client.DownloadData(url);
            }
            string local = FileManager.LocalPath(storePath);
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            File.WriteAllBytes(local, bytes);
            return new MemoryStream(bytes);
        }
    }
}
