using System;
using System.Net.Mail;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Checks e-mail addresses.
    /// </summary>
    public static class EMailHelper
    {
        /// <summary>
        /// True for a plain address (name@domain, no display name), as a certificate's
        /// emailAddress takes it.
        /// </summary>
        public static bool IsEmailAddressValid(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
                return false;
            try
            {
                var parsed = new MailAddress(address);
                return parsed.Address == address.Trim() && parsed.Host.Contains(".");
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
