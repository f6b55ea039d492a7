namespace ZENVOFEN.Model
{
    /// <summary>
    /// The part of the app's model that is written out as JSON.
    /// </summary>
    public class ModelSmallForJson
    {
    }
}
