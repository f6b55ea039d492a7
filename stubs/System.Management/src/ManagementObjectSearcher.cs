// Stand-in for System.Management.ManagementObjectSearcher: runs a WQL query over Win32_Process, answered from /proc.
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace System.Management
{
    public class ManagementObjectSearcher : Component
    {
        private const string DefaultScope = @"root\cimv2";

        private readonly string scope;
        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
            : this(DefaultScope, queryString)
        {
        }

        public ManagementObjectSearcher(string scope, string queryString)
        {
            this.scope = scope ?? DefaultScope;
            this.queryString = queryString;
        }

        /// <summary>
        /// Runs the query now and returns the matching rows, each holding the selected properties
        /// (all of them for SELECT *) as they were at this moment. Raises ManagementException for
        /// another namespace, class or property, or a query outside the supported WQL shape.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            // A path that names the machine, such as \\.\root\cimv2, fails here; WMI accepts it.
            if (!string.Equals(scope.Replace('/', '\\').TrimStart('\\'), DefaultScope, StringComparison.OrdinalIgnoreCase))
                throw new ManagementException("Invalid namespace");

            WqlQuery query = WqlQuery.Parse(queryString);
            if (!string.Equals(query.ClassName, Win32Process.ClassName, StringComparison.OrdinalIgnoreCase))
                throw new ManagementException("Invalid class");

            var selected = new List<string>();
            foreach (string name in query.Properties)
                selected.Add(Canonical(name));
            if (selected.Count == 0)
                selected.AddRange(Win32Process.PropertyNames);

            var conditions = new List<KeyValuePair<string, object>>();
            uint? onlyId = null;
            foreach (WqlQuery.Condition condition in query.Conditions)
            {
                string property = Canonical(condition.Property);
                conditions.Add(new KeyValuePair<string, object>(property, condition.Value));
                if (property == "ProcessId" && condition.Value is uint)
                    onlyId = (uint)condition.Value;
            }

            var rows = new List<ManagementBaseObject>();
            IEnumerable<Win32Process> candidates = onlyId.HasValue ? Win32Process.WithId(onlyId.Value) : Win32Process.All();
            foreach (Win32Process process in candidates)
            {
                // A process that cannot be read is left out here, while WMI still lists it, with
                // the properties it could not read left null.
                try
                {
                    if (process.HasExited() || !Matches(process, conditions))
                        continue;
                    var values = new Dictionary<string, object>();
                    foreach (string property in selected)
                        values[property] = process.Get(property);
                    rows.Add(new ManagementObject(values));
                }
                catch (IOException)
                {
                    // The process ended while it was read: it is no longer a row.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            return new ManagementObjectCollection(rows);
        }

        private static string Canonical(string property)
        {
            string name = Win32Process.CanonicalName(property);
            if (name == null)
                throw new ManagementException("Invalid query");
            return name;
        }

        /// <summary>WQL equality: numbers compare as numbers, strings without regard to case.</summary>
        private static bool Matches(Win32Process process, List<KeyValuePair<string, object>> conditions)
        {
            foreach (KeyValuePair<string, object> condition in conditions)
            {
                object actual = process.Get(condition.Key);
                if (actual == null)
                    return false;
                bool equal;
                if (actual is uint && condition.Value is uint)
                    equal = (uint)actual == (uint)condition.Value;
                else if (actual is uint)
                    equal = uint.TryParse((string)condition.Value, out uint number) && number == (uint)actual;
                else
                    equal = string.Equals(actual.ToString(), condition.Value.ToString(), StringComparison.OrdinalIgnoreCase);
                if (!equal)
                    return false;
            }
            return true;
        }
    }
}
