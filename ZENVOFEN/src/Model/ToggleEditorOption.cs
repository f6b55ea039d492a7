namespace ZENVOFEN.Model
{
    /// <summary>
    /// An editor option that the editor settings switch on every open document.
    /// </summary>
    public enum ToggleEditorOption
    {
        WordWrap,
        LineNumbers,
        ShowSpaces,
        ShowTabs,
        ShowEndOfLine,
        CodeFold,
        PageGuide,
        PageGuideColumn,
        IndentSpaces,
        IndentWidth,
        IndentSpaceWidth,
        HighlightCurrentLine,
        EnableRectangularSelection,
        EnableTextDragDrop
    }
}
