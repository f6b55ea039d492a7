using System;
using System.IO;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Packs a folder into a zip file and unpacks one into a folder.
    /// </summary>
    public static class ZipBasicManager
    {
        /// <summary>
        /// Packs the folder's files and subfolders, all the way down, into the zip file under their
        /// names relative to the folder; progress hears each name. A failure is thrown to the
        /// caller.
        /// </summary>
        public static void CompressDirectory(string sourceDirectory, string zipFile, Action<string> progress)
        {
            if (!FileManager.ZipAppendDirectory(zipFile, sourceDirectory, progress))
                throw new IOException("Could not pack " + sourceDirectory + " into " + zipFile + ".");
        }

        /// <summary>
        /// Unpacks the zip file into the folder (made when missing), replacing files of the same
        /// name; progress hears each name. A failure is thrown to the caller.
        /// </summary>
        public static void DecompressToDirectory(string zipFile, string destinationDirectory, Action<string> progress)
        {
            if (!FileManager.ZipExtract(zipFile, destinationDirectory, progress))
                throw new IOException("Could not unpack " + zipFile + " into " + destinationDirectory + ".");
        }
    }
}
