namespace MAMPCore.Model
{
    /// <summary>
    /// The MySQL table tools the control panel runs: check, repair or upgrade.
    /// </summary>
    public enum MySQLToolsCommandEnum
    {
        Check,
        Repair,
        Upgrade
    }
}
