namespace ZENVOFEN.ViewModels.Base
{
    /// <summary>
    /// A docked tool pane of the editor (file manager, web preview, logs); its name is its title.
    /// </summary>
    public class ToolViewModel : PaneViewModel
    {
        public ToolViewModel(string name)
        {
            Name = name;
            Title = name;
        }

        public string Name { get; private set; }
    }
}
