// Stand-in for System.Management.ManagementException: the error WMI raises for a bad query, class or property.
namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException(string message)
            : base(message)
        {
        }
    }
}
