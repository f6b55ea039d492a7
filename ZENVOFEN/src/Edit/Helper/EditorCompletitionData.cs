using System;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ZENVOFEN.Edit.Helper
{
    /// <summary>
    /// An entry of the editor's completion list: a keyword of the document's language and its
    /// description. Choosing it puts the keyword in place of the typed part.
    /// </summary>
    public class EditorCompletitionData : ICompletionData
    {
        public EditorCompletitionData(string text, string description)
        {
            Text = text;
            Description = description;
        }

        public string Text { get; private set; }

        public object Content
        {
            get { return Text; }
        }

        public object Description { get; private set; }

        public void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs)
        {
            textArea.Document.Replace(completionSegment, Text);
        }
    }
}
