using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace MAMPCore.Model
{
    /// <summary>
    /// The current user's settings database (Settings.GetCurrentUserSqliteDBSettingsFile). Each
    /// table is named as its entity class, as the app's own SQL names them ("delete from Assets").
    /// ModelConfiguration supplies the connection, so DataDirectory must be set, and the file
    /// made, before the first context is used.
    /// </summary>
    [DbConfigurationType(typeof(ModelConfiguration))]
    public class Model : DbContext
    {
        public DbSet<AppSettings> AppSettingsData { get; set; }
        public DbSet<ActiveConfiguration> ActiveConfigurationData { get; set; }
        public DbSet<AppPredefinedDefault> AppPredefinedDefaultData { get; set; }
        public DbSet<VirtualHosts> VirtualHostsData { get; set; }
        public DbSet<VirtualHostServerAlias> VirtualHostServerAliases { get; set; }
        public DbSet<PackageInstalled> installedPackages { get; set; }
        public DbSet<Databases> DatabasesData { get; set; }
        public DbSet<DatabasesMapper> DatabasesMapperData { get; set; }
        public DbSet<Tables> TablesData { get; set; }
        public DbSet<Assets> AssetsData { get; set; }
        public DbSet<phpcachesdatael> phpDataCaches { get; set; }
        public DbSet<PHPCacheVersions> PHPCacheVersionsData { get; set; }
        public DbSet<PHPVersion> PHPVersionData { get; set; }
        public DbSet<DNSProviders> DNSProvidersData { get; set; }
        public DbSet<IPNetworkAddress> IPNetworkAddressData { get; set; }
        public DbSet<memcacheMemoryTypes> memcacheMemoryTypesData { get; set; }
        public DbSet<memcacheLogTypes> memcacheLogTypesData { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            Map(modelBuilder);
        }

        /// <summary>
        /// The mapping onto the tables of Schema.sql; a context of the main app over the same file
        /// calls it from its own OnModelCreating.
        /// </summary>
        public static void Map(DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            modelBuilder.Entity<VirtualHosts>().HasMany(h => h.VirtualHostServerAliases).WithRequired().HasForeignKey(a => a.hostid);
            modelBuilder.Entity<VirtualHosts>().HasMany(h => h.installedPackages).WithRequired().HasForeignKey(p => p.virtualhostid);
            modelBuilder.Entity<AppSettings>().HasMany(s => s.ApacheModuleList).WithRequired().HasForeignKey(m => m.appsettingsid);
        }
    }
}
