/*
 * Holds a single schema name string behind a plain read-write property.
 */
namespace ZENVOFEN.Windows
{
    public class SQLQueryDatabases
    {
        private string _SCHEMA_NAME;
        public string SCHEMA_NAME
        {
            get { return _SCHEMA_NAME; }
            set { _SCHEMA_NAME = value; }
        }
    }
}
