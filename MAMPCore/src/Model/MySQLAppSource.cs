using System.Collections.Generic;

namespace MAMPCore.Model
{
    /// <summary>
    /// An app whose MySQL databases can be transferred (MAMP PRO, MAMP), with the MySQL versions
    /// it ships.
    /// </summary>
    public class MySQLAppSource
    {
        private List<MySQLVersionForAppSource> _versions;

        public string appname { get; set; }

        public List<MySQLVersionForAppSource> versions
        {
            get
            {
                if (_versions == null)
                {
                    _versions = new List<MySQLVersionForAppSource>();
                }
                return _versions;
            }
            set { _versions = value; }
        }
    }
}
