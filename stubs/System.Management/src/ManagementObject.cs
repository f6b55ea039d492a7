// Stand-in for System.Management.ManagementObject: a WMI instance, from a query result or bound by path.
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObject : ManagementBaseObject
    {
        private readonly ManagementPath path;

        internal ManagementObject(IDictionary<string, object> values)
            : base(values)
        {
        }

        /// <summary>Binds to the object the path names when it is first used, as WMI does.</summary>
        public ManagementObject(ManagementPath path)
        {
            this.path = path ?? throw new ArgumentNullException(nameof(path));
        }

        /// <summary>
        /// This WMI knows only the class Win32_Process, whose methods it does not provide: any call
        /// fails with the ManagementException WMI raises for an unknown class or method.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            string className = path != null ? path.ClassName : Win32Process.ClassName;
            if (!string.Equals(className, Win32Process.ClassName, StringComparison.OrdinalIgnoreCase))
                throw new ManagementException("Invalid class");
            throw new ManagementException("Invalid method");
        }
    }
}
