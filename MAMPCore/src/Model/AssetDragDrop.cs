namespace MAMPCore.Model
{
    /// <summary>
    /// What is being dragged into the assets library.
    /// </summary>
    public class AssetDragDrop
    {
    }
}
