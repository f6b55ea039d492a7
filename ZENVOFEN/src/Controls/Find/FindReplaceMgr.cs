using System.Text.RegularExpressions;
using System.Windows;
using ICSharpCode.AvalonEdit;

namespace ZENVOFEN.Controls.Find
{
    /// <summary>
    /// Finds and replaces text in the editor's documents for the find and replace window: the text,
    /// the replacement and the options the window binds to, applied to CurrentEditor.
    /// </summary>
    public class FindReplaceMgr
    {
        public TextEditor CurrentEditor { get; set; }

        public string TextToFind { get; set; }

        public string ReplacementText { get; set; }

        public bool CaseSensitive { get; set; }

        public bool WholeWord { get; set; }

        public bool UseRegEx { get; set; }

        public bool UseWildcards { get; set; }

        public bool SearchUp { get; set; }

        /// <summary>
        /// Selects the next match after the selection (before it when searching up), wrapping once
        /// around the text. Unless silent, a search with no match says so.
        /// </summary>
        public bool FindNext(bool silent)
        {
            TextEditor editor = CurrentEditor;
            if (editor == null || string.IsNullOrEmpty(TextToFind)) return false;

            Regex regex = GetRegEx(false);
            int start = SearchUp ? editor.SelectionStart : editor.SelectionStart + editor.SelectionLength;
            Match m = regex.Match(editor.Text, start);
            if (!m.Success)
                m = regex.Match(editor.Text, SearchUp ? editor.Text.Length : 0);

            if (m.Success)
            {
                editor.Select(m.Index, m.Length);
                var location = editor.Document.GetLocation(m.Index);
                editor.ScrollTo(location.Line, location.Column);
            }
            else if (!silent)
            {
                MessageBox.Show("No matches found in current document.", "Find", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            return m.Success;
        }

        /// <summary>
        /// Replaces the selection when it is one whole match, then selects the next match.
        /// </summary>
        public void Replace()
        {
            TextEditor editor = CurrentEditor;
            if (editor == null || string.IsNullOrEmpty(TextToFind)) return;

            string selected = editor.Text.Substring(editor.SelectionStart, editor.SelectionLength);
            Match m = GetRegEx(true).Match(selected);
            if (m.Success && m.Index == 0 && m.Length == selected.Length)
            {
                editor.Document.Replace(editor.SelectionStart, editor.SelectionLength, ReplacementText ?? string.Empty);
            }
            FindNext(false);
        }

        /// <summary>
        /// Replaces every match in one undo step; with askBefore the user confirms first.
        /// </summary>
        public void ReplaceAll(bool askBefore)
        {
            TextEditor editor = CurrentEditor;
            if (editor == null || string.IsNullOrEmpty(TextToFind)) return;
            if (askBefore && MessageBox.Show("Are you sure you want to Replace All occurences of \"" + TextToFind + "\" with \"" + ReplacementText + "\"?",
                "Replace All", MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
            {
                return;
            }

            string replacement = ReplacementText ?? string.Empty;
            int offset = 0;
            editor.BeginChange();
            foreach (Match m in GetRegEx(true).Matches(editor.Text))
            {
                editor.Document.Replace(offset + m.Index, m.Length, replacement);
                offset += replacement.Length - m.Length;
            }
            editor.EndChange();
        }

        private Regex GetRegEx(bool leftToRight)
        {
            RegexOptions options = RegexOptions.None;
            if (SearchUp && !leftToRight) options |= RegexOptions.RightToLeft;
            if (!CaseSensitive) options |= RegexOptions.IgnoreCase;

            if (UseRegEx) return new Regex(TextToFind, options);

            string pattern = Regex.Escape(TextToFind);
            if (UseWildcards) pattern = pattern.Replace("\\*", ".*").Replace("\\?", ".");
            if (WholeWord) pattern = "\\b" + pattern + "\\b";
            return new Regex(pattern, options);
        }
    }
}
