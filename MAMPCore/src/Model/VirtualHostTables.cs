namespace MAMPCore.Model
{
    /// <summary>
    /// A table of a host's database, by its name and the GUID of its database.
    /// </summary>
    public class VirtualHostTables
    {
        public VirtualHostTables(string tableName, string guidDatabase)
        {
            TableName = tableName;
            this.guidDatabase = guidDatabase;
        }

        public string TableName { get; private set; }

        public string guidDatabase { get; private set; }
    }
}
