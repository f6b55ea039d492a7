/*
 * Maps a version text to a MySQLVersion by its leading major.minor: "5.6.51" gives MySQL56, and
 * any text not starting with 5.5, 5.6 or 5.7 gives NotFound; a null text throws on StartsWith.
 */
using MAMPCore.Model;
using System;
using System.ServiceProcess;

namespace MAMPCore.Utility
{
    public class MySQLUpgradeInfo
    {
        public static MAMPCore.Model.MySQLVersion GetMySQLVersionFromUpgradeText(string text)
        {
            if (text.StartsWith("5.5"))
            {
                return MySQLVersion.MySQL55;
            }
            
            if (text.StartsWith("5.6"))
            {
                return MySQLVersion.MySQL56;
            }

            if(text.StartsWith("5.7"))
            {
                return MySQLVersion.MySQL57;
            }

            return MySQLVersion.NotFound;
        }
    }
}
