namespace ZENVOFEN.Windows
{
    /// <summary>
    /// The data context of the self-signed certificate window.
    /// </summary>
    public class SSLCreationParameters
    {
    }
}
