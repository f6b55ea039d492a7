namespace ZENVOFEN.Utility
{
    /// <summary>
    /// Tells whether the bound fields of a window hold valid values.
    /// </summary>
    public static class Validator
    {
    }
}
