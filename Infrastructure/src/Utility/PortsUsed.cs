namespace Infrastructure.Utility
{
    /// <summary>
    /// A server whose port another program holds: the server's kind, its port and the free port
    /// offered instead.
    /// </summary>
    public class PortsUsed
    {
        public int typeApp { get; set; }

        public int port { get; set; }

        public int portNew { get; set; }
    }
}
