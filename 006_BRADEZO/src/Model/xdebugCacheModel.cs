namespace MAMPCore.Model
{
    /// <summary>
    /// Reads the licence state from the stored licence row (phpcachesdatael, id 1).
    /// </summary>
    public class xdebugCacheModel
    {
    }
}
