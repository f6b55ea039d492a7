// Stand-in for ICSharpCode.AvalonEdit.TextEditorOptions: the editor's options, kept for the editor (no margins or rulers are drawn).
namespace ICSharpCode.AvalonEdit
{
    public class TextEditorOptions
    {
        public TextEditorOptions()
        {
            IndentationSize = 4;
            ColumnRulerPosition = 80;
            EnableTextDragDrop = true;
            EnableRectangularSelection = true;
            InheritWordWrapIndentation = true;
        }

        public bool ShowSpaces { get; set; }

        public bool ShowTabs { get; set; }

        public bool ShowEndOfLine { get; set; }

        public bool ShowColumnRuler { get; set; }

        public int ColumnRulerPosition { get; set; }

        public bool ConvertTabsToSpaces { get; set; }

        public int IndentationSize { get; set; }

        public bool InheritWordWrapIndentation { get; set; }

        public bool HighlightCurrentLine { get; set; }

        public bool EnableRectangularSelection { get; set; }

        public bool EnableTextDragDrop { get; set; }
    }
}
