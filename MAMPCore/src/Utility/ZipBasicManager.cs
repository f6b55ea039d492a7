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
        /// names relative to the folder (a relative folder, such as localhost's root, under the
        /// install folder, as the configuration takes it); progress hears each name. A failure is
        /// thrown to the caller.
        /// </summary>
        public static void CompressDirectory(string sourceDirectory, string zipFile, Action<string> progress)
        {
            if (!FileManager.ZipAppendDirectory(zipFile, FileManager.CheckAndCreateRootedPath(sourceDirectory, Settings.Settings.GetBaseMampPath()), progress))
                throw new IOException("Could not pack " + sourceDirectory + " into " + zipFile + ".");
        }

        /// <summary>
        /// Unpacks the zip file into the folder (made when missing; a relative one under the install
        /// folder), replacing files of the same name; progress hears each name. A failure is thrown
        /// to the caller.
        /// </summary>
        public static void DecompressToDirectory(string zipFile, string destinationDirectory, Action<string> progress)
        {
            if (!FileManager.ZipExtract(zipFile, FileManager.CheckAndCreateRootedPath(destinationDirectory, Settings.Settings.GetBaseMampPath()), progress))
                throw new IOException("Could not unpack " + zipFile + " into " + destinationDirectory + ".");
        }
    }
}
