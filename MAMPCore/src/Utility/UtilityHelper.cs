using System;
using System.Security.Cryptography;
using System.Text;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Keeps a secret of the current user (the cloud's login token) in a file: protected for this
    /// user on this computer with the system's data protection.
    /// </summary>
    public static class UtilityHelper
    {
        public static string EncryptString(string text)
        {
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Null when the text is no secret that EncryptString made for this user.
        /// </summary>
        public static string DecryptString(string text)
        {
            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(text), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
