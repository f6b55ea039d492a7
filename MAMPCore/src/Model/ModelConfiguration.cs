using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace MAMPCore.Model
{
    /// <summary>
    /// Entity Framework's setup for the settings database, in code so that the programs need no
    /// config file: the SQLite provider, and a connection factory that opens the current user's
    /// settings file for every context that names no connection string of its own.
    /// </summary>
    public class ModelConfiguration : DbConfiguration
    {
        /// <summary>
        /// The connection every context gets: the user's settings file under the folder that
        /// DataDirectory names (the programs set it to Settings.GetCurrentUserMAMPFolder()).
        /// </summary>
        public const string ConnectionString = @"data source=|DataDirectory|\userdb\mamp.db";

        public ModelConfiguration()
        {
            DbProviderServices services = (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", services);
            SetProviderServices("System.Data.SQLite.EF6", services);
            SetDefaultConnectionFactory(new SettingsConnectionFactory());
            // Without a machine-wide provider registration EF cannot tell which provider a
            // connection belongs to; this answers for SQLite connections and EF's own, and keeps
            // EF from creating or checking the schema of any context.
            AddDependencyResolver(new ProviderResolver());
        }

        /// <summary>
        /// Opens the settings file named by <see cref="ConnectionString"/>. The file must exist:
        /// Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate makes it, and a missing file is an
        /// error here rather than a new empty database without tables.
        /// </summary>
        public class SettingsConnectionFactory : IDbConnectionFactory
        {
            public DbConnection CreateConnection(string nameOrConnectionString)
            {
                var builder = new SQLiteConnectionStringBuilder(ConnectionString);
                builder.DataSource = ExpandDataDirectory(builder.DataSource);
                builder.FailIfMissing = true;
                return new SQLiteConnection(builder.ConnectionString);
            }
        }

        /// <summary>
        /// Puts the DataDirectory folder in place of |DataDirectory| and turns backslashes into
        /// the system's folder separator (SQLite leaves both to the caller on Linux). Without a
        /// DataDirectory the user's MAMP folder is taken.
        /// </summary>
        public static string ExpandDataDirectory(string path)
        {
            const string token = "|DataDirectory|";
            if (path.StartsWith(token, StringComparison.OrdinalIgnoreCase))
            {
                string folder = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Settings.Settings.GetCurrentUserMAMPFolder();
                }
                path = folder.TrimEnd('\\', '/') + "\\" + path.Substring(token.Length).TrimStart('\\', '/');
            }
            return Utility.FileManager.LocalPath(path);
        }

        private class ProviderResolver : IDbDependencyResolver
        {
            public object GetService(Type type, object key)
            {
                if (type == typeof(IProviderInvariantName))
                {
                    if (key is SQLiteFactory)
                    {
                        return new InvariantName("System.Data.SQLite");
                    }
                    if (key is SQLiteProviderFactory)
                    {
                        return new InvariantName("System.Data.SQLite.EF6");
                    }
                }
                else if (type == typeof(IDbProviderFactoryResolver))
                {
                    return new FactoryResolver();
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDatabaseInitializer<>))
                {
                    // The schema comes from Schema.sql through Settings; EF neither creates nor
                    // checks it.
                    return Activator.CreateInstance(typeof(NullDatabaseInitializer<>).MakeGenericType(type.GetGenericArguments()));
                }
                return null;
            }

            public IEnumerable<object> GetServices(Type type, object key)
            {
                object service = GetService(type, key);
                return service == null ? new object[0] : new[] { service };
            }
        }

        private class InvariantName : IProviderInvariantName
        {
            public InvariantName(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }
        }

        private class FactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                if (connection is SQLiteConnection)
                {
                    return SQLiteFactory.Instance;
                }
                if (connection is EntityConnection)
                {
                    return EntityProviderFactory.Instance;
                }
                return DbProviderFactories.GetFactory(connection);
            }
        }
    }
}
