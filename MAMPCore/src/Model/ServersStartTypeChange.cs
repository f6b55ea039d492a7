namespace MAMPCore.Model
{
    /// <summary>
    /// A change of how the servers run: from one start type to another (0 services, 1
    /// processes).
    /// </summary>
    public class ServersStartTypeChange
    {
        public ServersStartTypeChange(int from, int to)
        {
            this.from = from;
            this.to = to;
        }

        public int from { get; private set; }

        public int to { get; private set; }
    }
}
