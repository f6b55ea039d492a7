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
    }

    public class OSDetails
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public bool tooOldOS { get; set; }
        public bool VistaOrNewer { get; set; }
    }
}
