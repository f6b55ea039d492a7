/*
 * Runs the install's MySQL command-line tools as root, against the stored port and password.
 * DoMySQLDumpDatabases calls mysqldump with --databases and returns the helper's result string.
 * ImportMySQLDumpDatabases feeds a dump file to mysql.exe through ProcessStartHelper.RunMySql and
 * returns true only when that call returns 0.
 */
using System.Linq;

namespace MAMPCore.Utility
{
    public class MySQLDBOperations
    {
        private int mysqlport;
        private string mysqlpassword;

        public MySQLDBOperations(int mysqlport, string mysqlpassword)
        {
            this.mysqlport = mysqlport;
            this.mysqlpassword = mysqlpassword;
        }

        public string DoMySQLDumpDatabases(string databases)
        {
            // databases is a space-separated name list. For example, password pw, port 3306 and
            // databases "a b" give "-uroot -ppw -P3306 --databases  a b  ". The password follows
            // -p with no space, as the MySQL tools expect.
            string arguments = string.Format("-uroot -p{0} -P{1} --databases {2} ", mysqlpassword, mysqlport, " " + databases + " ");
            string result = ProcessStartHelper.DoShellExecuteCommandWithResultNonThread(Settings.Settings.GetBaseMampPath(), 
                Constants.mysqlfolder + "bin\\mysqldump.exe", arguments);

            return result;
        }

        public bool ImportMySQLDumpDatabases(string databaseImportFile)
        {
            string mysqlexecutable = FileManager.LocalPath(Settings.Settings.GetBaseMampPath() + Constants.mysqlfolder + "bin\\mysql.exe");
            if (ProcessStartHelper.RunMySql("localhost", mysqlport, "root", mysqlpassword, "", databaseImportFile,
                mysqlexecutable) != 0)
            {
                SimpleLogger.Add2LogDirectly("Error - no import of databases from import file from cloud.");
                return false;
            }
            SimpleLogger.Add2LogDirectly("Imported databases from import file from cloud.");

            return true;
        }

        public bool ImportMySQLDumpDatabasesXX(string databaseImportFile)
        {
            string arguments = string.Format(" -uroot -p{0} -P{1} < \"{2}\" ",
                mysqlpassword, mysqlport, databaseImportFile);
            ProcessStartHelper.DoShellExecuteCommandNonThreadRedirInput(Settings.Settings.GetBaseMampPath(),
                Constants.mysqlfolder + "bin\\mysql.exe", arguments);

            return true;
        }
        
    }
}
