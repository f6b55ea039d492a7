namespace MAMPCore.Model
{
    /// <summary>
    /// The licence state that xdebugCacheModel reads from the stored licence row: the trial to
    /// start (Demo), a running trial (Activated), an expired trial or refused serial
    /// (InvalidSerialWasEntered), a serial its providers refused, unreadable data, or a registered
    /// copy.
    /// </summary>
    public enum xdebugCacheModelTypes
    {
        Demo,
        InvalidSerialWasEntered,
        InvalidSerialFromProviders,
        InvalidData,
        Activated,
        RegisteredUser,
        BOUGHT
    }
}
