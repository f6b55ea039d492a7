// Stand-in for ICSharpCode.AvalonEdit.Folding (FoldingManager, NewFolding): keeps a text area's foldings; they are not drawn.
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>A foldable range of a document.</summary>
    public class NewFolding
    {
        public NewFolding(int startOffset, int endOffset)
        {
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public int StartOffset { get; set; }

        public int EndOffset { get; set; }
    }

    /// <summary>Installed on a text area as its FoldingManager service, until uninstalled.</summary>
    public class FoldingManager
    {
        private List<NewFolding> foldings = new List<NewFolding>();
        private ServiceContainer installedIn;

        public FoldingManager(TextDocument document)
        {
            Document = document;
        }

        public TextDocument Document { get; private set; }

        public static FoldingManager Install(TextArea textArea)
        {
            var manager = new FoldingManager(textArea.Document);
            textArea.TextView.Services.AddService(typeof(FoldingManager), manager);
            manager.installedIn = textArea.TextView.Services;
            return manager;
        }

        public static void Uninstall(FoldingManager manager)
        {
            if (manager.installedIn != null) manager.installedIn.RemoveService(typeof(FoldingManager));
            manager.installedIn = null;
            manager.foldings.Clear();
        }

        /// <summary>Replaces the foldings; firstErrorOffset (-1 for none) marks where the text stopped being understood.</summary>
        public void UpdateFoldings(IEnumerable<NewFolding> newFoldings, int firstErrorOffset)
        {
            foldings = newFoldings.OrderBy(f => f.StartOffset).ToList();
        }
    }
}
