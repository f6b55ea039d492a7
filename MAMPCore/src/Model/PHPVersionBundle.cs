namespace MAMPCore.Model
{
    /// <summary>
    /// An installed PHP version, as offered in the version lists of the settings and the hosts.
    /// </summary>
    public class PHPVersionBundle
    {
        public string phpversion { get; set; }
    }
}
