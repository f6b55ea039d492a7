// Stand-in for ICSharpCode.AvalonEdit.Rendering.TextView: here only the services of a text area (folding manager, highlighter); the text is drawn by TextArea.
using System.ComponentModel.Design;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public class TextView
    {
        private readonly ServiceContainer services = new ServiceContainer();

        public ServiceContainer Services
        {
            get { return services; }
        }
    }
}
