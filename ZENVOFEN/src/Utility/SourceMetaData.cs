using System.Collections.Generic;

namespace ZENVOFEN.Utility
{
    /// <summary>
    /// The keywords of each language the editor completes, with their descriptions, read from the
    /// install folder's source lists at start.
    /// </summary>
    public static class SourceMetaData
    {
        public static Dictionary<string, string> PHPSourceBase { get; } = new Dictionary<string, string>();

        public static Dictionary<string, string> HTMLSourceBase { get; } = new Dictionary<string, string>();

        public static Dictionary<string, string> JavaScriptSourceBase { get; } = new Dictionary<string, string>();

        public static Dictionary<string, string> PerlSourceBase { get; } = new Dictionary<string, string>();

        public static Dictionary<string, string> PythonSourceBase { get; } = new Dictionary<string, string>();

        public static Dictionary<string, string> RubySourceBase { get; } = new Dictionary<string, string>();
    }
}
