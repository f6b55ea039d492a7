namespace MAMPCore.Model
{
    /// <summary>
    /// A PHP version offered for download, with the MD5 sum of its archive.
    /// </summary>
    public class PHPVersionRepository
    {
        public string phpversion { get; set; }

        public string md5 { get; set; }
    }
}
