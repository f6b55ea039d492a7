namespace Infrastructure.Utility
{
    /// <summary>
    /// The name shown for a server kind of PortsUsed.
    /// </summary>
    public static class GetNameBasedOnAppType
    {
        public const int Apache = 0;
        public const int ApacheSSL = 1;
        public const int MySQL = 2;
        public const int Nginx = 3;
        public const int NginxSSL = 4;
        public const int SMTP = 5;
        public const int Memcached = 6;

        /// <summary>
        /// Each constant above is an index into this array, so entries must keep the same order as
        /// the constants.
        /// </summary>
        private static readonly string[] names = { "Apache", "Apache SSL", "MySQL", "Nginx", "Nginx SSL", "SMTP", "Memcached" };

        public static string GetName(int typeApp)
        {
            // Negative or too-large values return "Unknown" instead of throwing.
            return typeApp >= 0 && typeApp < names.Length ? names[typeApp] : "Unknown";
        }
    }
}
