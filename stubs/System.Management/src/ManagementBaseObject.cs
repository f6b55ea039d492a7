// Stand-in for System.Management.ManagementBaseObject: one WMI result row, its properties read by name.
using System.Collections.Generic;
using System.ComponentModel;

namespace System.Management
{
    public class ManagementBaseObject : Component
    {
        // WMI property names are not case-sensitive: "ProcessID" reads ProcessId.
        private readonly Dictionary<string, object> properties =
            new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementBaseObject()
        {
        }

        internal ManagementBaseObject(IDictionary<string, object> values)
        {
            foreach (KeyValuePair<string, object> pair in values)
                properties[pair.Key] = pair.Value;
        }

        /// <summary>The property's value boxed as its WMI type (uint32 as uint, string as string), null when WMI has none.</summary>
        public object this[string propertyName]
        {
            get
            {
                if (propertyName == null)
                    throw new ArgumentNullException(nameof(propertyName));
                object value;
                if (!properties.TryGetValue(propertyName, out value))
                    throw new ManagementException("Not found");
                return value;
            }
        }
    }
}
