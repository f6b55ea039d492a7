using System.Collections.Generic;
using System.IO;
using System.Linq;
using MAMPCore.Model;
using Newtonsoft.Json;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Keeps the list of recently chosen hosts, in the current user's MAMP folder
    /// (recenthosts.json) between runs.
    /// </summary>
    public static class RecentHostsManager
    {
        public static string GetRecentHostsFile()
        {
            return Settings.Settings.GetCurrentUserMAMPFolder() + "recenthosts.json";
        }

        /// <summary>
        /// Makes the host the most recent one (highest Sort) and saves the list.
        /// </summary>
        public static void AddToRecent(ICollection<RecentVirtualHost> recentHosts, VirtualHosts host)
        {
            if (host == null || string.IsNullOrEmpty(host.GUID))
                return;

            long sort = recentHosts.Count == 0 ? 1 : recentHosts.Max(x => x.Sort) + 1;
            var entry = recentHosts.FirstOrDefault(x => x.Guid == host.GUID);
            if (entry == null)
            {
                recentHosts.Add(new RecentVirtualHost { Guid = host.GUID, Sort = sort, Name = host.servername });
            }
            else
            {
                entry.Sort = sort;
                entry.Name = host.servername;
            }
            SaveToFile(recentHosts);
        }

        /// <summary>
        /// Fills the list from the file, leaving out the hosts that no longer exist, and saves
        /// what is left.
        /// </summary>
        public static void LoadFromFileClearOld(ICollection<RecentVirtualHost> recentHosts, IEnumerable<VirtualHosts> hosts)
        {
            recentHosts.Clear();
            string text = FileManager.LoadTextFromFile(GetRecentHostsFile());
            List<RecentVirtualHost> saved = null;
            try
            {
                saved = string.IsNullOrWhiteSpace(text) ? null : JsonConvert.DeserializeObject<List<RecentVirtualHost>>(text);
            }
            catch (JsonException ex)
            {
                SimpleLogger.Add2LogDirectly("Recent hosts file not readable: " + ex.Message);
            }
            var guids = new HashSet<string>(hosts.Select(h => h.GUID));
            foreach (var entry in saved ?? new List<RecentVirtualHost>())
            {
                if (guids.Contains(entry.Guid) && !recentHosts.Any(x => x.Guid == entry.Guid))
                {
                    entry.Name = hosts.First(h => h.GUID == entry.Guid).servername;
                    recentHosts.Add(entry);
                }
            }
            SaveToFile(recentHosts);
        }

        private static void SaveToFile(ICollection<RecentVirtualHost> recentHosts)
        {
            Directory.CreateDirectory(FileManager.LocalPath(Settings.Settings.GetCurrentUserMAMPFolder()));
            FileManager.SaveTextToFile(GetRecentHostsFile(), JsonConvert.SerializeObject(recentHosts.ToList()));
        }
    }
}
