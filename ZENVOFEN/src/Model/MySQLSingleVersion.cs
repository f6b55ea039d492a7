namespace ZENVOFEN.Model
{
    /// <summary>
    /// One MySQL version taking part in a database transfer.
    /// </summary>
    public class MySQLSingleVersion
    {
    }
}
