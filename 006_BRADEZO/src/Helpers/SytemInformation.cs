using System;

namespace MAMPCore.Helpers
{
    /// <summary>
    /// Facts about the operating system the program runs on.
    /// </summary>
    public static class SytemInformation
    {
        public static OSDetails GetOSDetails()
        {
            Version version = Environment.OSVersion.Version;
            var details = new OSDetails();
            details.Major = version.Major;
            details.Minor = version.Minor;
            // Vista is version 6.0; anything before it is too old for the stack.
            details.VistaOrNewer = version.Major >= 6;
            details.tooOldOS = !details.VistaOrNewer;
            return details;
        }

        /// <summary>
        /// True when the file is a Windows program built for 64-bit processors (its PE header names
        /// the x64 machine); false for any other file or a missing one.
        /// </summary>
        public static bool CheckIfExeIs64bit(string path)
        {
            try
            {
                using (var reader = new System.IO.BinaryReader(System.IO.File.OpenRead(Utility.FileManager.LocalPath(path))))
                {
                    if (reader.ReadUInt16() != 0x5A4D)
                        return false;
                    reader.BaseStream.Seek(0x3C, System.IO.SeekOrigin.Begin);
                    reader.BaseStream.Seek(reader.ReadInt32(), System.IO.SeekOrigin.Begin);
                    return reader.ReadUInt32() == 0x00004550 && reader.ReadUInt16() == 0x8664;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class OSDetails
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public bool tooOldOS { get; set; }
        public bool VistaOrNewer { get; set; }
    }
}
