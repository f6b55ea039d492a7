/*
 * Holds the result of a file-system permission lookup (success flag, name, path and rights), each
 * behind a plain read-write property.
 */
using System.Security.Principal;
using System.Security.AccessControl;
using System.Windows.Forms;


namespace stopProcessesMAMP
{
    public class PermissionData
    {

        private bool successValue;
        private string nameValue;
        private string pathValue;
        private FileSystemRights rightsValue;


        public bool success { get => successValue; set => successValue = value; }
        public string name { get => nameValue; set => nameValue = value; }
        public string path { get => pathValue; set => pathValue = value; }
        /// <summary>
        /// FileSystemRights is a flags enum, so this value can combine several rights, and it stays
        /// zero until it is set.
        /// </summary>
        public FileSystemRights rights { get => rightsValue; set => rightsValue = value; }
    }
}
