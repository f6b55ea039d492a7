namespace MAMPCore.Utility
{
    /// <summary>
    /// Checks a serial number that the user enters.
    /// </summary>
    public class TextUIValidator
    {
        /// <summary>
        /// The result of checking the serial as the given type ("A", "C", or a second-stage type):
        /// "ok" for a valid serial. This build holds no key to check a serial with, so no serial
        /// is valid and the result is always "invalid".
        /// </summary>
        public string checktextcodewithres(string serial, string type)
        {
            return "invalid";
        }
    }
}
