namespace MAMPCore.Utility
{
    /// <summary>
    /// Text helpers for the log and the conversions.
    /// </summary>
    public static class TextHelper
    {
        /// <summary>
        /// The first length characters of the text, all of it when shorter, empty for null.
        /// </summary>
        public static string GetTextIfAvailable(string text, int length)
        {
            if (text == null)
            {
                return string.Empty;
            }
            return text.Length > length ? text.Substring(0, length) : text;
        }

        /// <summary>
        /// The salt of the product's own encoded strings is not part of this code base: the
        /// conversions that need it find none and fail as on a wrong key.
        /// </summary>
        public static string textpolycalc()
        {
            return string.Empty;
        }
    }
}
