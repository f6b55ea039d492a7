namespace ZENVOFEN.Windows
{
    /// <summary>
    /// A host's screenshot in the hosts overview, with the address it was taken from.
    /// </summary>
    public class BitmapUrlData
    {
    }
}
