/*
 * Data holder for an installer manifest: name, version, author and packager strings, a collection
 * of install parameters, and package contents.
 */
using System.Collections.Generic;

namespace ZENVOFEN.Model
{
    class InstallerManifest
    {
        public InstallerManifest()
        {
        }

        public string name;
        public string version;
        public string author;
        public string packager;
        public ICollection<InstallParameter> parameters;
        public PackageContents contents;
    }
}
