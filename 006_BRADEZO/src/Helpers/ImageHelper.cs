namespace MAMPCore.Helpers
{
    /// <summary>
    /// Converts drawings and bitmaps into images the windows show.
    /// </summary>
    public static class ImageHelper
    {
    }
}
