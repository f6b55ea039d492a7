namespace ZENVOFEN.Model
{
    /// <summary>
    /// What follows the check of the chosen PHP version: nothing, or a new configuration.
    /// </summary>
    public enum PostPHPSetActions
    {
        noaction,
        startreconfigure
    }
}
