// Stand-in for AvalonEdit's highlighter (IHighlighter, HighlightedLine, HighlightedSection, HighlightingColor): a document's lines with their coloured sections (none: the definitions colour nothing).
using System.Collections.Generic;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlighter
    {
        HighlightedLine HighlightLine(int lineNumber);
    }

    public class HighlightingColor
    {
        public Brush Foreground { get; set; }
    }

    /// <summary>A coloured range; Offset is a document offset.</summary>
    public class HighlightedSection
    {
        public int Offset { get; set; }

        public int Length { get; set; }

        public HighlightingColor Color { get; set; }
    }

    public class HighlightedLine
    {
        public HighlightedLine(TextDocument document, DocumentLine documentLine)
        {
            Document = document;
            DocumentLine = documentLine;
            Sections = new List<HighlightedSection>();
        }

        public TextDocument Document { get; private set; }

        public DocumentLine DocumentLine { get; private set; }

        public IList<HighlightedSection> Sections { get; private set; }
    }

    /// <summary>The highlighter a TextEditor gives its text area for its document and definition.</summary>
    internal sealed class DocumentHighlighter : IHighlighter
    {
        private readonly TextDocument document;

        public DocumentHighlighter(TextDocument document, IHighlightingDefinition definition)
        {
            this.document = document;
            Definition = definition;
        }

        public IHighlightingDefinition Definition { get; private set; }

        public HighlightedLine HighlightLine(int lineNumber)
        {
            return new HighlightedLine(document, document.Lines[lineNumber - 1]);
        }
    }
}
