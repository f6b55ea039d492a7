using System.Linq;
using System.Windows.Controls;
using Logger;
using MAMPCore.Model;
using Infrastructure.Services;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using MAMPCore.Utility;
using ZENVOFEN.Utility;
using ZENVOFEN.ViewModels;

namespace ZENVOFEN.Views
{
    public partial class ControlPanel : WindowBase
    {
        private List<Databases> ManualDatabasesList { get; set; }
        private List<DatabasesMapper> MappedDatabases { get; set; }

        /// <summary>
        /// Removes this host's manual databases both from the in-memory collection and from the
        /// context.
        /// </summary>
        private void DeleteAllManualDatabases(Infrastructure.Services.Model context, VirtualHosts host)
        {
            // delete all manual databases from virtual host
            foreach (var db in ManualDatabasesList)
            {
                data.DatabasesCollection.Remove(db);
            }

            // delete from mysql dbs table too 
            var removeManualSQLDB = context.DatabasesData.Where(x => x.virtualhostguid == host.GUID && x.extras == false).ToList();

            // Only this host's rows with extras set to false count as manual. ToList builds the
            // list first, so removing rows doesn't change the sequence being looped over.
            foreach (var db in removeManualSQLDB)
            {
                context.DatabasesData.Remove(db);
            }
        }

        private void DeleteAllMappedDatabases(Infrastructure.Services.Model context, VirtualHosts host)
        {
            // delete mapped databases as well from the host
            foreach (var db in MappedDatabases)
            {
                data.DatabasesMapperCollection.Remove(db);
            }

            // Mapper rows are matched by the host they link a database to.
            var removeMapperDb = context.DatabasesMapperData.Where(x => x.guid_virtualhost == host.GUID).ToList();

            foreach (var db in removeMapperDb)
            {
                context.DatabasesMapperData.Remove(db);
            }
        }
    }
}
