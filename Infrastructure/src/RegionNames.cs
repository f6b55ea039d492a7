namespace Infrastructure
{
    /// <summary>
    /// Names of the Prism regions of the main window; the modules put their views into them.
    /// </summary>
    public static class RegionNames
    {
        public const string ContentRegion = "ContentRegion";
    }
}
