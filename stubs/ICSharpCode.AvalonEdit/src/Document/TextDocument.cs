// Stand-in for AvalonEdit's text model (ICSharpCode.AvalonEdit.Document): TextDocument with its lines, offsets and locations; no WPF types.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>Read access to a text.</summary>
    public interface ITextSource
    {
        string Text { get; }

        int TextLength { get; }

        char GetCharAt(int offset);

        string GetText(int offset, int length);
    }

    /// <summary>A range of a text.</summary>
    public interface ISegment
    {
        int Offset { get; }

        int Length { get; }

        int EndOffset { get; }
    }

    /// <summary>A 1-based line and column.</summary>
    public struct TextLocation
    {
        public TextLocation(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; private set; }

        public int Column { get; private set; }

        public override string ToString()
        {
            return string.Format("(Line {0} Col {1})", Line, Column);
        }
    }

    /// <summary>One line of a document, without its line break (\r\n, \n or \r).</summary>
    public sealed class DocumentLine : ISegment
    {
        internal DocumentLine(int lineNumber, int offset, int length)
        {
            LineNumber = lineNumber;
            Offset = offset;
            Length = length;
        }

        public int LineNumber { get; private set; }

        public int Offset { get; private set; }

        public int Length { get; private set; }

        public int EndOffset { get { return Offset + Length; } }
    }

    /// <summary>
    /// The editor's text. Each change raises TextChanged, except between BeginUpdate and EndUpdate,
    /// which raise it once at the end. Lines are built again from the text after a change.
    /// </summary>
    public sealed class TextDocument : ITextSource
    {
        private string text;
        private IList<DocumentLine> lines;
        private int updateDepth;
        private bool changedInUpdate;

        public TextDocument() : this(string.Empty)
        {
        }

        public TextDocument(string initialText)
        {
            text = initialText ?? string.Empty;
        }

        public event EventHandler TextChanged;

        public string Text
        {
            get { return text; }
            set { Replace(0, text.Length, value ?? string.Empty); }
        }

        public int TextLength
        {
            get { return text.Length; }
        }

        public IList<DocumentLine> Lines
        {
            get { return lines ?? (lines = BuildLines(text)); }
        }

        public char GetCharAt(int offset)
        {
            return text[offset];
        }

        public string GetText(int offset, int length)
        {
            return text.Substring(offset, length);
        }

        public string GetText(ISegment segment)
        {
            return GetText(segment.Offset, segment.Length);
        }

        /// <summary>The offset of a 1-based line and column; the column is kept within the line.</summary>
        public int GetOffset(int line, int column)
        {
            if (line < 1 || line > Lines.Count) throw new ArgumentOutOfRangeException("line", line, "Between 1 and " + Lines.Count);
            DocumentLine documentLine = Lines[line - 1];
            if (column <= 0) return documentLine.Offset;
            if (column > documentLine.Length) return documentLine.EndOffset;
            return documentLine.Offset + column - 1;
        }

        public TextLocation GetLocation(int offset)
        {
            if (offset < 0 || offset > text.Length) throw new ArgumentOutOfRangeException("offset", offset, "Between 0 and " + text.Length);
            int low = 0, high = Lines.Count - 1;
            while (low < high)
            {
                int middle = (low + high + 1) / 2;
                if (Lines[middle].Offset <= offset) low = middle; else high = middle - 1;
            }
            return new TextLocation(low + 1, offset - Lines[low].Offset + 1);
        }

        public void Replace(int offset, int length, string newText)
        {
            if (offset < 0 || offset > text.Length) throw new ArgumentOutOfRangeException("offset", offset, "Between 0 and " + text.Length);
            if (length < 0 || offset + length > text.Length) throw new ArgumentOutOfRangeException("length", length, "Between 0 and " + (text.Length - offset));
            text = text.Substring(0, offset) + (newText ?? string.Empty) + text.Substring(offset + length);
            lines = null;
            if (updateDepth > 0)
                changedInUpdate = true;
            else
                OnTextChanged();
        }

        public void Replace(ISegment segment, string newText)
        {
            Replace(segment.Offset, segment.Length, newText);
        }

        public void BeginUpdate()
        {
            updateDepth++;
        }

        public void EndUpdate()
        {
            if (updateDepth == 0) throw new InvalidOperationException("EndUpdate without BeginUpdate.");
            if (--updateDepth == 0 && changedInUpdate)
            {
                changedInUpdate = false;
                OnTextChanged();
            }
        }

        private void OnTextChanged()
        {
            EventHandler handler = TextChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private static IList<DocumentLine> BuildLines(string text)
        {
            var result = new List<DocumentLine>();
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c != '\n' && c != '\r') continue;
                result.Add(new DocumentLine(result.Count + 1, start, i - start));
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                start = i + 1;
            }
            result.Add(new DocumentLine(result.Count + 1, start, text.Length - start));
            return new ReadOnlyCollection<DocumentLine>(result);
        }
    }
}
