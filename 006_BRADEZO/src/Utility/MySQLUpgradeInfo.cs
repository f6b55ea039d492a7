using BRADEZO.Localizations;
using BRADEZO.Model;
using System;
using System.ServiceProcess;

namespace BRADEZO.Utility
{
    public class MySQLUpgradeInfo
    {
        public static BRADEZO.Model.MySQLVersion GetMySQLVersionFromUpgradeText(string text)
        {
            if (text.StartsWith("5.5"))
            {
                return MySQLVersion.Version55;
            }
            
            if (text.StartsWith("5.6"))
            {
                return MySQLVersion.Version56;
            }

            if(text.StartsWith("5.7"))
            {
                return MySQLVersion.Version57;
            }

            return MySQLVersion.VersionUnknown;
        }
    }
}
