namespace MAMPCore.Model
{
    /// <summary>
    /// A MySQL version ("5.7.11") offered for a database transfer.
    /// </summary>
    public class MySQLVersionForAppSource
    {
        public int id { get; set; }

        public string name { get; set; }
    }
}
