/*
 * Holds one permission record: a success flag, a name, a file path and the FileSystemRights that
 * go with it.
 */
using System.Security.AccessControl;

namespace checkMAMPservers
{
    public class PermissionData
    {
        public bool success {get;set;}
        public string name {get;set;}
        public string path { get; set; }
        public FileSystemRights rights { get; set; }

        public PermissionData()
        {
        }
    }
}
