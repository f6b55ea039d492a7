namespace ZENVOFEN.Utility
{
    /// <summary>
    /// Saves hosts to the cloud (Dropbox), loads, renames and deletes them there.
    /// </summary>
    public class CloudOperations
    {
    }
}
