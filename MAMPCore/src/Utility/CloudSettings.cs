/*
 * Holds the cloud access token, user id and target folder in static fields, so all code in the
 * process shares one set of values. Reset clears the token and id but leaves targetFolder as it
 * was: after Reset, a folder that was set still reads back while AccessToken is null.
 */
namespace MAMPCore.Utility
{
    public class CloudSettings
    {
        private static string _accessToken = null;
        private static string _uid = null;
        private static string _targetFolder = null;

        public static void Reset()
        {
            AccessToken = null;
            Uid = null;
        }

        public static void Save()
        {
        }

        public static string AccessToken
        {
            get
            {
                return _accessToken;
            }
            set
            {
                _accessToken = value;
            }
        }

        public static string Uid
        {
            get
            {
                return _uid;
            }
            set
            {
                _uid = value;
            }
        }

        public static string targetFolder
        {
            get
            {
                return _targetFolder;
            }
            set
            {
                _targetFolder = value;
            }
        }
    }
}
