namespace ZENVOFEN.ViewModels
{
    /// <summary>
    /// The editor workspace of one host, as MEF exports it.
    /// </summary>
    public interface IWorkspace
    {
    }
}
