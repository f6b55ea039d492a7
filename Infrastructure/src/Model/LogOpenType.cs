namespace Infrastructure.Model
{
    /// <summary>
    /// Which log the control panel is asked to open (OpenLogAggregator).
    /// </summary>
    public enum LogOpenType
    {
        Apache,
        Nginx,
        MySQL,
        PHP,
        DynamicDNS,
        Email,
        Memcached,
        Cloud,
        CloudLocationConflict
    }
}
