namespace MAMPCore.Model
{
    /// <summary>
    /// The MySQL versions the stack ships, read from mysql_upgrade's text; NotFound when none
    /// could be read.
    /// </summary>
    public enum MySQLVersion
    {
        NotFound,
        MySQL55,
        MySQL56,
        MySQL57
    }
}
