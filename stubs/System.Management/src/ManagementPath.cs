// Stand-in for System.Management.ManagementPath: the text path of a WMI object, e.g. Win32_Service.Name='x'.
namespace System.Management
{
    public class ManagementPath
    {
        public ManagementPath(string path)
        {
            Path = path ?? string.Empty;
        }

        public string Path { get; }

        /// <summary>The class part of the path: what stands before the key list, after any namespace.</summary>
        internal string ClassName
        {
            get
            {
                string text = Path;
                int colon = text.LastIndexOf(':');
                if (colon >= 0)
                    text = text.Substring(colon + 1);
                int dot = text.IndexOf('.');
                return (dot >= 0 ? text.Substring(0, dot) : text).Trim();
            }
        }

        public override string ToString()
        {
            return Path;
        }
    }
}
