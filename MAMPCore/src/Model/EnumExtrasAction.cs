namespace MAMPCore.Model
{
    /// <summary>
    /// What the extras installer is asked to do with a package.
    /// </summary>
    public enum EnumExtrasAction
    {
    }
}
