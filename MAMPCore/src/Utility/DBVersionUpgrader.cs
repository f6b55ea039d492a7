using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text.RegularExpressions;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Creates the settings database from Schema.sql and brings an older file up to the schema:
    /// the file's version is SQLite's user_version, and an upgrade adds the tables, columns and
    /// first rows the file lacks, keeping what it holds, then stores the required version.
    /// </summary>
    public class DBVersionUpgrader
    {
        /// <summary>
        /// The schema version this build writes and needs (Settings.GetDbVersion).
        /// </summary>
        public const int SchemaVersion = 1;

        private readonly int requiredVersion;
        private string dbFile;

        public DBVersionUpgrader(int requiredVersion)
        {
            this.requiredVersion = requiredVersion;
        }

        /// <summary>
        /// The version of the file that DoesNeedUpdate read.
        /// </summary>
        public int currentVersion { get; private set; }

        /// <summary>
        /// Reads the file's version; true when it is older than the required one. A file that is
        /// missing or not a database throws.
        /// </summary>
        public bool DoesNeedUpdate(string file)
        {
            dbFile = file;
            using (SQLiteConnection connection = Open(file, true))
            {
                currentVersion = ReadVersion(connection);
            }
            return currentVersion < requiredVersion;
        }

        /// <summary>
        /// Upgrades the file that DoesNeedUpdate read, all or nothing.
        /// </summary>
        public DBVersionUpgradeResult DoUpdateDb()
        {
            var result = new DBVersionUpgradeResult();
            try
            {
                using (SQLiteConnection connection = Open(dbFile, true))
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    ApplySchema(connection, requiredVersion);
                    transaction.Commit();
                    currentVersion = requiredVersion;
                }
                result.success = true;
            }
            catch (Exception ex)
            {
                result.exception = ex;
            }
            return result;
        }

        /// <summary>
        /// Makes a new settings file with the schema's tables and first rows.
        /// </summary>
        public static void CreateDb(string file, int version)
        {
            using (SQLiteConnection connection = Open(file, false))
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                ApplySchema(connection, version);
                transaction.Commit();
            }
        }

        /// <summary>
        /// The user_version of an open database.
        /// </summary>
        public static int ReadVersion(SQLiteConnection connection)
        {
            using (var command = new SQLiteCommand("PRAGMA user_version", connection))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        private static SQLiteConnection Open(string file, bool mustExist)
        {
            var builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = FileManager.LocalPath(file);
            builder.FailIfMissing = mustExist;
            var connection = new SQLiteConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Runs Schema.sql (its statements create only what is missing), adds the columns that
        /// tables made by an older schema lack, and stores the version.
        /// </summary>
        private static void ApplySchema(SQLiteConnection connection, int version)
        {
            string schema = LoadSchema();
            foreach (Match table in Regex.Matches(schema, @"CREATE TABLE IF NOT EXISTS (\w+) \((.*?)\);", RegexOptions.Singleline))
            {
                string name = table.Groups[1].Value;
                var existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                using (var command = new SQLiteCommand("PRAGMA table_info(" + name + ")", connection))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        existing.Add(reader.GetString(1));
                    }
                }
                if (existing.Count == 0)
                {
                    continue;
                }
                foreach (string column in table.Groups[2].Value.Split(','))
                {
                    string definition = column.Trim();
                    string columnName = definition.Split(' ')[0];
                    if (!existing.Contains(columnName))
                    {
                        using (var command = new SQLiteCommand("ALTER TABLE " + name + " ADD COLUMN " + definition, connection))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                }
            }
            using (var command = new SQLiteCommand(schema, connection))
            {
                command.ExecuteNonQuery();
            }
            using (var command = new SQLiteCommand("PRAGMA user_version = " + version.ToString(System.Globalization.CultureInfo.InvariantCulture), connection))
            {
                command.ExecuteNonQuery();
            }
        }

        private static string LoadSchema()
        {
            using (Stream stream = typeof(DBVersionUpgrader).Assembly.GetManifestResourceStream("MAMPCore.Model.Schema.sql"))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }

    /// <summary>
    /// The outcome of DBVersionUpgrader.DoUpdateDb: success, or the exception that stopped it.
    /// </summary>
    public class DBVersionUpgradeResult
    {
        public bool success { get; set; }

        public Exception exception { get; set; }
    }
}
