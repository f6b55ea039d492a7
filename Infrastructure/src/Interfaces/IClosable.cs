namespace Infrastructure.Interfaces
{
    /// <summary>
    /// A window that a view model may close (the editor's close command).
    /// </summary>
    public interface IClosable
    {
        void Close();
    }
}
