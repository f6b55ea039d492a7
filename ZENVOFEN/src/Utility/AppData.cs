using System.Collections.Generic;
using MAMPCore.Model;

namespace ZENVOFEN.Utility
{
    /// <summary>
    /// The programs registered on the system for text, image, PDF and movie files, read at start
    /// for the open-with choices.
    /// </summary>
    public static class AppData
    {
        public static List<DefaultApplicationHandler> lstTextHandlers { get; set; }

        public static List<DefaultApplicationHandler> lstImageHandlers { get; set; }

        public static List<DefaultApplicationHandler> lstPDFHandlers { get; set; }

        public static List<DefaultApplicationHandler> lstMovieHandlers { get; set; }
    }
}
