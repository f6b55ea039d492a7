/*
 * Lists the databases on a MySQL server using the stored connection settings and picks names based
 * on that list. Every query builds a new MySQLDBConnection and reads every name from its
 * SelectToDataTableShowDatabases table. The existence test calls that once per check, so
 * CreateNewNameForDBName queries the server once for each name it tries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MAMPCore.Utility
{
    public class DBHelper
    {
        private string mysqlhost { get; set; }
        private string mysqluser { get; set; }
        private string mysqlpass { get; set; }
        private string mysqldbname { get; set; }
        private int mysqlport { get; set; }

        public DBHelper(string mysqlhost, string mysqluser, string mysqlpass, string mysqldbname, int mysqlport)
        {
            this.mysqlhost = mysqlhost;
            this.mysqluser = mysqluser;
            this.mysqlpass = mysqlpass;
            this.mysqldbname = mysqldbname;
            this.mysqlport = mysqlport;
        }

        /// <summary>
        /// A name MySQL takes for a database without quoting: 1 to 64 letters, digits, '_' and
        /// '$', not digits only.
        /// </summary>
        public static bool IsMySQLDatabaseNameValid(string dbname)
        {
            if (string.IsNullOrEmpty(dbname))
                return false;
            // E.g. "db$1" passes, "123" fails as digits only, "my-db" fails on the hyphen, and a
            // 65-character name fails the length bound.
            return System.Text.RegularExpressions.Regex.IsMatch(dbname, @"^[0-9A-Za-z_$]{1,64}$")
                && !System.Text.RegularExpressions.Regex.IsMatch(dbname, @"^[0-9]+$");
        }

        public List<string> GetAllGeneralMySQLDatabases()
        {
            List<string> generaldbs = new List<string>();
            List<string> allDBs = this.GetAllMySQLDatabases();

            // Drops MySQL's own schemas by exact name, leaving the other databases.
            generaldbs = allDBs.Where(x => x != "information_schema" && x != "mysql" && x != "performance_schema" && x != "sys").ToList();

            return generaldbs;
        }

        public List<string> GetAllMySQLDatabases()
        {
            // MySQLDBConnection takes the database name before user and password, unlike this
            // class's constructor.
            MySQLDBConnection mysqlconn = new MySQLDBConnection(this.mysqlhost, this.mysqldbname, this.mysqluser, this.mysqlpass, this.mysqlport);
            DataTable dt = mysqlconn.SelectToDataTableShowDatabases();
            List<string> dbnames = new List<string>();

            foreach(DataRow dr in dt.Rows)
            {
                dbnames.Add(dr["Database"].ToString());
            }

            return dbnames;
        }

        public bool DoesThisDBExistInMysql(string dbname)
        {
            bool flag = false;

            // IsNullOrWhiteSpace also covers the empty case, so null, "" and "  " all throw.
            if (string.IsNullOrEmpty(dbname) || string.IsNullOrWhiteSpace(dbname))
            {
                throw new Exception("Emtpy database names are not allowed");
            }

            List<string> mysqldbexistingnames = this.GetAllMySQLDatabases();

            // Contains compares names exactly and case-sensitively, so "Shop" does not match
            // "shop".
            if (mysqldbexistingnames.Contains(dbname))
            {
                return true;
            }

            return flag;
        }

        /// <summary>
        /// Tries dbname, then dbname_1, dbname_2 and so on until a name is absent; e.g. with "shop"
        /// and "shop_1" present the result is "shop_2". An empty name throws on the first existence
        /// check.
        /// </summary>
        public string CreateNewNameForDBName(string dbname)
        {
            int counter = 0;
            string newdbname = dbname;
            bool condition = true;

            while (condition == true)
            {
                if(this.DoesThisDBExistInMysql(newdbname) == true)
                {
                    counter += 1;
                    newdbname = dbname + "_" + counter.ToString();
                }
                else
                {
                    condition = false;
                }
            }

            return newdbname;
        }
    }
}
