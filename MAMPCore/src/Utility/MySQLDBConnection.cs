/*
 * Runs MySQL queries without a client library: each query is put into a mysqli PHP script and run
 * by the install's php.exe, and whatever the script prints is parsed. The constructors store the
 * port, password and database name, then Initialize takes the PHP version and php.ini from a
 * PHPSettings, and every query uses them. Row-returning queries go through ExecutePHPCommandOnFly
 * (php -r) and come back as JSON, which becomes MySQLDatabase lists or DataTables. Statements
 * without rows are written to a temporary .php file and run with php -f.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Newtonsoft.Json;
using MAMPCore.Model;
using MAMPCore.Utility.MySQLModel;

namespace MAMPCore.Utility
{
    public class MySQLDBConnection
    {
        private string server;
        private string database;
        private string uid;
        private string password;
        private string phpversion { get; set; }
        private string phpIniPath { get; set; }
        private PHPSettings phpExec { get; set; }

        private string inisuffix = "";
        private int port;

        public MySQLDBConnection(string host, string database, string user, string password, int mysqlport)
        {
            server = host;
            this.database = database;
            uid = user;
            this.password = password;
            this.port = mysqlport;

            Initialize();
        }

        public MySQLDBConnection()
        {
            AppSettings apps = new AppSettings();
            // Defaults for a local server on MySQL's standard port 3306, as root with an empty
            // password, on the mysql system database.
            server = "127.0.0.1";
            port = 3306;
            database = "mysql";
            uid = "root";
            password = "";

            Initialize();
        }

        //Initialize values
        private void Initialize()
        {
            SimpleLogger.Add2LogDirectly("Initialize PHP command MySQL interface.");
            // The parameterless PHPSettings picks the newest installed PHP below 5.6 and throws
            // when there is none, so both constructors fail in that case.
            phpExec = new PHPSettings();
            this.phpversion = phpExec.GetExecPHPVersion();
            this.phpIniPath = phpExec.GetExecPHPIni();
        }

        /// <summary>
        /// Writes phpinline as is to a .php file with a GUID name in the user's PHP folder, then
        /// runs it with php -f under the given version and ini and waits. The script's output is
        /// not returned, so true only means the file was written and run; a failed write throws.
        /// </summary>
        public bool ExecuteSQLonPHPInlineCommand(string phpVer, string phpinline, string phpini)
        {
            SimpleLogger.Add2LogDirectly("Executing PHP file command .");

            //get temp folder inside user/Local Settings
            string tempfolder = Settings.Settings.GetCurrentUserExecutePHPFolder();
            string tempfilenamephp = tempfolder + "file-" + Guid.NewGuid().ToString() + ".php";


            //save inline command as file to php-temp user folder
            if (FileManager.SaveTextToFile(tempfilenamephp, phpinline))
            {
                SimpleLogger.Add2LogDirectly("PHP command file execution from file.");
                ProcessStartHelper.DoShellExecuteCommandBlockingUIAsString(Settings.Settings.GetBaseMampPath(),
                    "bin\\php\\" + phpVer + "\\php.exe",
                    " -f \"" + tempfilenamephp + "\"" + " -c \"" + phpini + "\"");
            }
            else
            {
                SimpleLogger.Add2LogDirectly("Could not create php file for inline execution!");
                throw new Exception("Could not create php file for inline execution!");
            }
            return true;            
        }

        /// <summary>
        /// phpcommands goes in as one double-quoted -r argument, so it needs no &lt;?php tag and
        /// writes its own double quotes doubled, as the select templates do. Returns what the
        /// process printed.
        /// </summary>
        public string ExecutePHPCommandOnFly(string phpVer, string phpcommands, string phpini)
        {
            SimpleLogger.Add2LogDirectly("Executing php command on the fly.");

            //get result list is string for this execution
            string result = null;
            result = ProcessStartHelper.DoShellExecuteCommandBlockingUIAsString(Settings.Settings.GetBaseMampPath(), "bin\\php\\" + phpVer + "\\php.exe",
                    " -r \"" + phpcommands + "\"" + " -c \"" + phpini + "\"");

            return result;

        }

        public bool TestConnection()
        {
            return true;            
        }

        private bool OpenConnection()
        {
            return true;
        }

        public bool CloseConnection()
        {
            return true;
        }

        /// <summary>
        /// Runs one statement that returns no rows (CREATE DATABASE, DROP DATABASE, ...) as a PHP
        /// file through the install's PHP; what the script prints is the server's error, which is
        /// thrown.
        /// </summary>
        public bool ExecuteSQLOnPHPInline(string query)
        {
            SimpleLogger.Add2LogDirectly("Executing query in script enviroment.");
            // Password and query become PHP single-quoted literals, so a quote inside them can't
            // end the string. They fill {0} and {2} of executePHPNoDatabase, and the port fills
            // {1}.
            string script = String.Format(MySQLiPHPConstants.executePHPNoDatabase, PHPSingleQuoted(password), port.ToString(), PHPSingleQuoted(query));

            string tempfilenamephp = Settings.Settings.GetCurrentUserExecutePHPFolder() + "file-" + Guid.NewGuid().ToString() + ".php";
            if (!FileManager.SaveTextToFile(tempfilenamephp, script))
            {
                SimpleLogger.Add2LogDirectly("Could not create php file for inline execution!");
                throw new Exception("Could not create php file for inline execution!");
            }
            string result;
            try
            {
                result = ProcessStartHelper.DoShellExecuteCommandBlockingUIAsString(Settings.Settings.GetBaseMampPath(),
                    "bin\\php\\" + this.phpversion + "\\php.exe",
                    " -f \"" + tempfilenamephp + "\"" + " -c \"" + this.phpIniPath + "\"");
            }
            finally
            {
                // Removes the temp file even when running PHP throws.
                FileManager.DeleteFile(tempfilenamephp);
            }
            // The script prints nothing on success, so any visible output is the connect message
            // or the mysqli_error text, and it becomes the exception message.
            if (!string.IsNullOrWhiteSpace(result))
            {
                SimpleLogger.Add2LogDirectly("Query failed: " + result);
                throw new Exception(result.Trim());
            }
            return true;
        }

        /// <summary>
        /// A PHP single-quoted literal of the text: backslashes and quotes escaped.
        /// </summary>
        private static string PHPSingleQuoted(string text)
        {
            // Backslashes are doubled before quotes are escaped, so the backslash added for a
            // quote is not doubled again. For example a\'b becomes 'a\\\'b', which PHP reads back
            // as a\'b. Null gives ''.
            return "'" + (text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'") + "'";
        }

        /// <summary>
        /// The server's databases, as its "show databases" lists them.
        /// </summary>
        public List<MySQLDatabase> SelectToDataTableShowDatabasesAsList()
        {
            string tempdb = MySQLiPHPConstants.selectPHPNoDatabaseAsString;
            // The password goes in raw between the template's doubled quotes. Each row of show
            // databases is an object keyed Database, which maps onto MySQLDatabase.Database.
            string sqlselectwithdb = String.Format(tempdb, password, port.ToString(), "show databases;");
            string jsondata = ExecutePHPCommandOnFly(this.phpversion, sqlselectwithdb, this.phpIniPath);

            List<MySQLDatabase> listmysqldatabases = JsonConvert.DeserializeObject<List<MySQLDatabase>>(jsondata);
            // Empty output or the JSON null deserializes to null and is thrown with the raw
            // output. Output that is not a JSON array makes DeserializeObject throw first.
            if (listmysqldatabases == null)
            {
                SimpleLogger.Add2LogDirectly("Databse list is null? MySQL not working?");
                throw new Exception("No list of databases from MySQL: " + jsondata);
            }
            return listmysqldatabases;
        }

        /// <summary>
        /// The names of the server's databases.
        /// </summary>
        public List<string> GetAllDatabasesOnServer()
        {
            return SelectToDataTableShowDatabasesAsList().Select(x => x.Database).ToList();
        }

        /// <summary>
        /// The tables of this connection's database, one row each, the name in the first column.
        /// </summary>
        public DataTable SelectToDataTableShowTables()
        {
            string tempdb = MySQLiPHPConstants.selectPHPWithDatabaseAsString;
            string sqlselectwithdb = String.Format(tempdb, password, database, port.ToString(), "show tables;");
            string jsondata = ExecutePHPCommandOnFly(this.phpversion, sqlselectwithdb, this.phpIniPath);

            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("Table");
            // show tables names its column Tables_in_ plus the database name, so the first value
            // of each row is taken instead of a fixed key. For example {"Tables_in_shop":"orders"}
            // gives a row holding orders.
            List<Dictionary<string, string>> rows = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(jsondata);
            if (rows == null)
            {
                throw new Exception("No list of tables from MySQL: " + jsondata);
            }
            foreach (var row in rows)
            {
                DataRow dr = dataTable.NewRow();
                dr[0] = row.Values.FirstOrDefault();
                dataTable.Rows.Add(dr);
            }
            return dataTable;
        }

        //change user password 
        public bool ExecuteSQLOnPHPInlineForUserPasswordChange(string query)
        {
            SimpleLogger.Add2LogDirectly("Executing query password change.");
            //select it on script interpretation
            //can be done only from no-database page!
            string tempdb = MySQLiPHPConstants.selectPHPNoDatabaseChangeUserPassword;
            // The template carries its own <?php tag, so it runs as a file. It puts the raw
            // password and query inside PHP double quotes as they are, then runs FLUSH PRIVILEGES
            // after the query.
            string sqlselectwithdb = String.Format(tempdb, password, port.ToString(), query);

            //execute command file-password
            if (ExecuteSQLonPHPInlineCommand(this.phpversion, sqlselectwithdb, this.phpIniPath) == true)
                return true;
            return false;
                
        }

        //show databases, by default at setup
        //root user.
        public DataTable SelectToDataTableShowDatabases()
        {
            string query = "show databases;";
            SimpleLogger.Add2LogDirectly("Executing show databases in script enviroment.");

            DataTable dataTable = new DataTable();

            string tempdb = MySQLiPHPConstants.selectPHPNoDatabaseAsString;
            string sqlselectwithdb = String.Format(tempdb, password, port.ToString(), query);

            //execute command inline query
            string jsondata = ExecutePHPCommandOnFly(this.phpversion, sqlselectwithdb, this.phpIniPath);

            List<MySQLDatabase> listmysqldatabases = JsonConvert.DeserializeObject<List<MySQLDatabase>>(jsondata);

            // Unlike SelectToDataTableShowDatabasesAsList, a null list is only logged, and the
            // caller gets an empty table with no columns.
            if(listmysqldatabases != null)
            {
                SimpleLogger.Add2LogDirectly("Databse list count: " + listmysqldatabases.Count);
                dataTable.Columns.Add("Database");

                DataRow row;
                foreach(var item in listmysqldatabases)
                {
                    row = dataTable.NewRow();
                    row["Database"] = item.Database;
                    dataTable.Rows.Add(row);
                }
                
            }else
            {
                SimpleLogger.Add2LogDirectly("Databse list is null? MySQL not working?");
            }
            return dataTable;            
        }

    }
}
