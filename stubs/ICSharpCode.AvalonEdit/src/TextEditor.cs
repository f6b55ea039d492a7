// Stand-in for ICSharpCode.AvalonEdit.TextEditor (and TextViewPosition): a WPF control showing its TextArea, with the editor's bindable properties.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]

namespace ICSharpCode.AvalonEdit
{
    /// <summary>A 1-based line and column of the view.</summary>
    public struct TextViewPosition
    {
        public TextViewPosition(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; set; }

        public int Column { get; set; }
    }

    /// <summary>
    /// The editor: its template shows the TextArea (a border around it). It starts with an empty
    /// document; TextChanged follows every change of the document and the change of document itself.
    /// The highlighter of SyntaxHighlighting is the text area's IHighlighter service.
    /// </summary>
    public class TextEditor : Control
    {
        public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register("Document", typeof(TextDocument), typeof(TextEditor),
            new FrameworkPropertyMetadata(null, (d, e) => ((TextEditor)d).OnDocumentChanged((TextDocument)e.OldValue, (TextDocument)e.NewValue)));

        public static readonly DependencyProperty OptionsProperty = DependencyProperty.Register("Options", typeof(TextEditorOptions), typeof(TextEditor));

        public static readonly DependencyProperty SyntaxHighlightingProperty = DependencyProperty.Register("SyntaxHighlighting", typeof(IHighlightingDefinition), typeof(TextEditor),
            new FrameworkPropertyMetadata(null, (d, e) => ((TextEditor)d).UpdateHighlighter()));

        public static readonly DependencyProperty WordWrapProperty = DependencyProperty.Register("WordWrap", typeof(bool), typeof(TextEditor),
            new FrameworkPropertyMetadata(false, (d, e) => ((TextEditor)d).TextArea.Box.TextWrapping = (bool)e.NewValue ? TextWrapping.Wrap : TextWrapping.NoWrap));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(TextEditor),
            new FrameworkPropertyMetadata(false, (d, e) => ((TextEditor)d).TextArea.Box.IsReadOnly = (bool)e.NewValue));

        public static readonly DependencyProperty ShowLineNumbersProperty = DependencyProperty.Register("ShowLineNumbers", typeof(bool), typeof(TextEditor));

        public static readonly DependencyProperty IsModifiedProperty = DependencyProperty.Register("IsModified", typeof(bool), typeof(TextEditor),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public TextEditor()
        {
            TextArea = new TextArea();
            Focusable = false;
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetBinding(ContentPresenter.ContentProperty, new Binding("TextArea") { RelativeSource = RelativeSource.TemplatedParent });
            border.AppendChild(presenter);
            Template = new ControlTemplate(typeof(TextEditor)) { VisualTree = border };
            SetCurrentValue(OptionsProperty, new TextEditorOptions());
            SetCurrentValue(DocumentProperty, new TextDocument());
        }

        public event EventHandler TextChanged;

        public TextArea TextArea { get; private set; }

        public TextDocument Document
        {
            get { return (TextDocument)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        public TextEditorOptions Options
        {
            get { return (TextEditorOptions)GetValue(OptionsProperty); }
            set { SetValue(OptionsProperty, value); }
        }

        public IHighlightingDefinition SyntaxHighlighting
        {
            get { return (IHighlightingDefinition)GetValue(SyntaxHighlightingProperty); }
            set { SetValue(SyntaxHighlightingProperty, value); }
        }

        public bool WordWrap
        {
            get { return (bool)GetValue(WordWrapProperty); }
            set { SetValue(WordWrapProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>Kept for bindings; no line number margin is drawn.</summary>
        public bool ShowLineNumbers
        {
            get { return (bool)GetValue(ShowLineNumbersProperty); }
            set { SetValue(ShowLineNumbersProperty, value); }
        }

        /// <summary>Set when the text of the document changes; the owner clears it once the text is saved.</summary>
        public bool IsModified
        {
            get { return (bool)GetValue(IsModifiedProperty); }
            set { SetValue(IsModifiedProperty, value); }
        }

        /// <summary>The document's text; setting it replaces the text and puts the caret at the start.</summary>
        public string Text
        {
            get { return Document != null ? Document.Text : string.Empty; }
            set
            {
                // With no document this stub makes a new one, where AvalonEdit throws because none
                // is assigned; it also keeps the undo history, which AvalonEdit clears when Text
                // is set.
                if (Document == null) Document = new TextDocument();
                Document.Text = value;
                CaretOffset = 0;
            }
        }

        public int CaretOffset
        {
            get { return TextArea.Caret.Offset; }
            set { TextArea.Caret.Offset = value; }
        }

        public int SelectionStart
        {
            get { return TextArea.Box.SelectionStart; }
            set { Select(value, 0); }
        }

        public int SelectionLength
        {
            get { return TextArea.Box.SelectionLength; }
            set { Select(SelectionStart, value); }
        }

        public void Select(int start, int length)
        {
            int textLength = Document != null ? Document.TextLength : 0;
            if (start < 0 || start > textLength) throw new ArgumentOutOfRangeException("start", start, "Between 0 and " + textLength);
            if (length < 0 || start + length > textLength) throw new ArgumentOutOfRangeException("length", length, "Between 0 and " + (textLength - start));
            TextArea.Box.Select(start, length);
        }

        /// <summary>Scrolls the 1-based line into view.</summary>
        public void ScrollTo(int line, int column)
        {
            // The column argument is ignored here, and the text box only brings the line into
            // view; AvalonEdit also scrolls horizontally to the column.
            if (TextArea.Box.LineCount > 0)
                TextArea.Box.ScrollToLine(Math.Max(0, Math.Min(line - 1, TextArea.Box.LineCount - 1)));
        }

        /// <summary>Changes until EndChange reach the view and TextChanged once, at the end.</summary>
        public void BeginChange()
        {
            Document.BeginUpdate();
        }

        public void EndChange()
        {
            Document.EndUpdate();
        }

        protected virtual void OnTextChanged(EventArgs e)
        {
            EventHandler handler = TextChanged;
            if (handler != null) handler(this, e);
        }

        private void OnDocumentChanged(TextDocument oldDocument, TextDocument newDocument)
        {
            if (oldDocument != null) oldDocument.TextChanged -= OnDocumentTextChanged;
            TextArea.Document = newDocument;
            if (newDocument != null) newDocument.TextChanged += OnDocumentTextChanged;
            UpdateHighlighter();
            OnTextChanged(EventArgs.Empty);
        }

        private void OnDocumentTextChanged(object sender, EventArgs e)
        {
            // Every text change sets IsModified in this stub and nothing clears it but the owner,
            // whereas AvalonEdit ties it to the undo stack, so undoing back to the saved text
            // clears it again.
            SetCurrentValue(IsModifiedProperty, true);
            OnTextChanged(e);
        }

        private void UpdateHighlighter()
        {
            var services = TextArea.TextView.Services;
            services.RemoveService(typeof(IHighlighter));
            if (SyntaxHighlighting != null && Document != null)
                services.AddService(typeof(IHighlighter), new DocumentHighlighter(Document, SyntaxHighlighting));
        }
    }
}
