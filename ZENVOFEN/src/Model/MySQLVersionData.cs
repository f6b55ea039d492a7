namespace ZENVOFEN.Model
{
    /// <summary>
    /// The data of a MySQL installation that a database transfer reads from or writes to.
    /// </summary>
    public class MySQLVersionData
    {
    }
}
