namespace MAMPCore.Helpers
{
    /// <summary>
    /// Tasks that complete after a delay.
    /// </summary>
    public static class TaskEx
    {
    }
}
