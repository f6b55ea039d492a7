using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using MAMPCore.Model;

namespace ModuleHosts.Views
{
    /// <summary>
    /// Checks a database's box in the hosts view when the host's databases (values[1]) hold one of
    /// its GUID (values[0] the database).
    /// </summary>
    public class HostHasDatabaseConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var database = values[0] as Databases;
            var hostDatabases = values[1] as IEnumerable<Databases>;
            return database != null && hostDatabases != null && hostDatabases.Any(x => x.GUID == database.GUID);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
