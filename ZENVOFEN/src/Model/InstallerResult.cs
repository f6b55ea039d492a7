/*
 * Holds an installer outcome: a numeric code, a description, a collection of paths and a database
 * string.
 */
using System.Collections.Generic;

namespace ZENVOFEN.Model
{
    public class InstallerResult
    {
        public InstallerResult()
        {
        }

        public int code;
        public string description;
        public ICollection<string> path;
        public string database;
    }
}
