namespace Infrastructure.Utility
{
    /// <summary>
    /// The name shown for a server kind of PortsUsed.
    /// </summary>
    public static class GetNameBasedOnAppType
    {
    }
}
