namespace MAMPCore.Model
{
    /// <summary>
    /// A web browser found on the system, offered for opening a host.
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// The name the browser registers itself under.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The browser's program.
        /// </summary>
        public string Path { get; set; }
    }
}
