namespace MAMPCore.Utility
{
    /// <summary>
    /// Lists the modules that the stack's servers have loaded.
    /// </summary>
    public class ProcessModules
    {
    }
}
