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
        /// The facts about the machine the logs and the support report name, a line each ("\n"
        /// between them): operating system, bitness, processors, runtime, machine, user, culture.
        /// </summary>
        public static string SysInfo()
        {
            var info = new System.Text.StringBuilder();
            info.Append("Operating system: ").Append(Environment.OSVersion.VersionString).Append('\n');
            info.Append("64-bit operating system: ").Append(Environment.Is64BitOperatingSystem).Append('\n');
            info.Append("64-bit process: ").Append(Environment.Is64BitProcess).Append('\n');
            info.Append("Processors: ").Append(Environment.ProcessorCount).Append('\n');
            info.Append("Runtime: ").Append(Type.GetType("Mono.Runtime") != null ? "Mono " : ".NET Framework ").Append(Environment.Version).Append('\n');
            info.Append("Machine: ").Append(Environment.MachineName).Append('\n');
            info.Append("User: ").Append(Environment.UserName).Append('\n');
            info.Append("Culture: ").Append(System.Globalization.CultureInfo.CurrentCulture.Name)
                .Append(", interface: ").Append(System.Globalization.CultureInfo.CurrentUICulture.Name);
            return info.ToString();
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
