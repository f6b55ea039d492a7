using System;
using System.Windows;
using System.Windows.Documents;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Printing;

namespace ZENVOFEN.Utility
{
    public static class DocumentPrinter
    {
        /// <summary>
        /// Creates a flow document from the text editor. Used for printing.
        /// </summary>
        /// <returns></returns>
        // to: convert all avalonedit to flowdocument for printing purposes
        public static FlowDocument CreateFlowDocumentForEditor(TextEditor editor) {
            // The editor may have no highlighter service. A null here yields plain, unstyled runs
            // below.
            var highlighter = editor.TextArea.GetService(typeof(IHighlighter)) as IHighlighter;
            // Font family and size come from the editor so the printed text keeps the same metrics
            // as on screen.
            FlowDocument doc = new FlowDocument(ConvertTextDocumentToBlock(editor.Document, highlighter));
            doc.FontFamily = editor.FontFamily;
            doc.FontSize = editor.FontSize;

            return doc;
        }

        /// <summary>
        /// Converts a textdocument with syntax highlighting into a Block.
        /// </summary>
        /// <param name="document">Document to be converted.</param>
        /// <param name="highlighter">Optional highlighter to use for syntax highlighting.</param>
        /// <returns>The resulting Block.</returns>
        public static Block ConvertTextDocumentToBlock(TextDocument document, IHighlighter highlighter) {
            if (document == null)
                throw new ArgumentNullException("document");
            // The whole document becomes one Paragraph, with a LineBreak after every line,
            // including the last.
            var paragraph = new Paragraph();

            foreach (DocumentLine line in document.Lines) {
                int lineNumber = line.LineNumber;
                var builder = new HighlightedInlineBuilder(document.GetText(line));
                if (highlighter != null) {
                    HighlightedLine highlightedLine = highlighter.HighlightLine(lineNumber);
                    int lineStartOffset = line.Offset;
                    // Section offsets count from the start of the document, and the builder wants
                    // offsets within this line. A section at 105 on a line starting at 100 becomes
                    // 5.
                    foreach (HighlightedSection section in highlightedLine.Sections)
                        builder.SetHighlighting(section.Offset - lineStartOffset, section.Length, section.Color);
                }
                paragraph.Inlines.AddRange(builder.CreateRuns());
                paragraph.Inlines.Add(new LineBreak());
            }
            return paragraph;
        }
    }
}
