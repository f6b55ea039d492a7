/*
 * Extends the AvalonEdit text editor with bindable dependency properties, so a view model can
 * drive find, replace, replace-all, code folding, printing and scratch-pad autosave, and adds a
 * keyword completion popup. Commands run through change callbacks. The view model first sets
 * FindText, ReplaceText and the search flags, then changes DoFindText, DoReplaceText or
 * DoReplaceAllText, whose callbacks read those values and call FindNext, Replace or ReplaceAll,
 * all of which build their pattern through GetRegEx. Each typed character reaches
 * TextArea_TextEntered, which takes the last token on the caret line, filters a keyword table
 * chosen by the FileNameEx extension on a background task, and shows the popup on the UI context.
 * Setting ScrapPadFileName turns on saving the whole text to that file on each change and turns
 * off completion.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Printing;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;

using Infrastructure.Model;

using ZENVOFEN.Model;
using ZENVOFEN.ViewModels;

using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Rendering;

using MAMPCore.Utility;
using ZENVOFEN.ViewModels.Base;
using ZENVOFEN.Edit.Helper;
using ZENVOFEN.Utility;

namespace ZENVOFEN.Controls
{
    /// <summary>
    /// Implements INotifyPropertyChanged only to report Length; the view model reaches everything
    /// else through the dependency properties below.
    /// </summary>
    public class MvvmTextEditor : TextEditor, INotifyPropertyChanged
    {
        /// <summary>
        /// Search flags read by GetRegEx at the moment a search runs. None has a change callback,
        /// so setting a flag alone does nothing until one of the Do* properties changes.
        /// </summary>
        public static readonly DependencyProperty cbSearchUpProperty =
           DependencyProperty.Register("cbSearchUp", typeof(bool),
           typeof(MvvmTextEditor),new PropertyMetadata(false));

        public static readonly DependencyProperty cbCaseSensitiveProperty =
            DependencyProperty.Register("cbCaseSensitive", typeof(bool),
            typeof(MvvmTextEditor),new PropertyMetadata(false));

        public static readonly DependencyProperty cbRegexProperty =
            DependencyProperty.Register("cbRegex", typeof(bool),
            typeof(MvvmTextEditor),new PropertyMetadata(false));

        public static readonly DependencyProperty cbWildcardsProperty =
            DependencyProperty.Register("cbWildcards", typeof(bool),
            typeof(MvvmTextEditor),new PropertyMetadata(false));

        public static readonly DependencyProperty cbWholeWordProperty =
            DependencyProperty.Register("cbWholeWord", typeof(bool),
            typeof(MvvmTextEditor),new PropertyMetadata(false));

        /// <summary>
        /// Text or pattern to search for, read by the DoFindText, DoReplaceText and
        /// DoReplaceAllText callbacks.
        /// </summary>
        public static readonly DependencyProperty FindTextProperty =
            DependencyProperty.Register("FindText", typeof(string),
            typeof(MvvmTextEditor), new PropertyMetadata(null, onFindTextChanged));

        /// <summary>
        /// Replacement text, read by both the single replace and the replace-all callbacks.
        /// </summary>
        public static readonly DependencyProperty ReplaceTextProperty =
            DependencyProperty.Register("ReplaceText", typeof(string),
            typeof(MvvmTextEditor), new PropertyMetadata(null, onReplaceTextChanged));

        public static readonly DependencyProperty ReplaceAllTextProperty =
            DependencyProperty.Register("ReplaceAllText", typeof(string),
            typeof(MvvmTextEditor), new PropertyMetadata(null, onReplaceAllTextChanged));

        /// <summary>
        /// The mouse-wheel zoom casts this value to FileViewModel, so a bound object of any other
        /// FileBaseViewModel type gives null and Ctrl+wheel then has no effect.
        /// </summary>
        public static readonly DependencyProperty FileViewProperty =
            DependencyProperty.Register("FileView", typeof(FileBaseViewModel),
           typeof(MvvmTextEditor), new PropertyMetadata(null, OnFileViewModelChanged));

        /// <summary>
        /// Trigger property: its value is ignored and only a change starts a search. WPF calls the
        /// callback only when the new value differs from the old, so setting the same string twice
        /// runs the search once.
        /// </summary>
        public static readonly DependencyProperty DoFindTextProperty =
        DependencyProperty.Register("DoFindText", typeof(string),
        typeof(MvvmTextEditor), new PropertyMetadata(null, onDoFindTextChanged));

        /// <summary>
        /// Trigger for a single replace; like DoFindText, it must receive a different value each
        /// time to fire.
        /// </summary>
        public static readonly DependencyProperty DoReplaceTextProperty =
            DependencyProperty.Register("DoReplaceText", typeof(string),
            typeof(MvvmTextEditor), new PropertyMetadata(null, onDoReplaceTextChanged));

        /// <summary>
        /// Trigger for replace-all; it must also change value each time to fire.
        /// </summary>
        public static readonly DependencyProperty DoReplaceAllTextProperty =
            DependencyProperty.Register("DoReplaceAllText", typeof(string),
            typeof(MvvmTextEditor), new PropertyMetadata(null, onDoReplaceAllTextChanged));

        /// <summary>
        /// The callback copies a bound value into the caret. The CLR CaretOffset property below
        /// wraps the base editor's caret, not this dependency property, so moving the caret by
        /// typing does not change the property's value.
        /// </summary>
        public static DependencyProperty CaretOffsetProperty =
            DependencyProperty.Register("CaretOffset", typeof(int), typeof(MvvmTextEditor),
                new PropertyMetadata((obj, args) =>
                {
                    MvvmTextEditor target = (MvvmTextEditor)obj;
                    target.CaretOffset = (int)args.NewValue;
                }));

        /* Allows us to bind to AvalonEdit.TextEditor for codefolding
         * 
         * http://stackoverflow.com/questions/3377255/avalon-edit-how-do-i-bind-the-code-folding-foldingmanager-to-a-view-if-im-using
         */
        public static readonly DependencyProperty CodeFoldingProperty =
            DependencyProperty.Register("CodeFolding", typeof(bool),
            typeof(MvvmTextEditor), new PropertyMetadata(false, new PropertyChangedCallback(onSourceChanged)));

        /// <summary>
        /// The extension of this name picks the completion keyword table and whether HTML tag
        /// tokenizing is used.
        /// </summary>
        public static readonly DependencyProperty FileNameExProperty =
            DependencyProperty.Register("FileNameEx", typeof(string),
           typeof(MvvmTextEditor), new PropertyMetadata(string.Empty, new PropertyChangedCallback(onFileNameExChanged)));

        /// <summary>
        /// Trigger property: any change of value prints the current text, and the string itself is
        /// not used.
        /// </summary>
        public static readonly DependencyProperty PrintDocumentProperty =
            DependencyProperty.Register("PrintDocument", typeof(string),
            typeof(MvvmTextEditor), new PropertyMetadata(null, onPrintDocumentChanged));

        /// <summary>
        /// A change of this value marks the editor as a scratch pad and gives the file that the
        /// TextChanged handler writes to.
        /// </summary>
        public static readonly DependencyProperty ScrapPadFileNameProperty =
            DependencyProperty.Register("ScrapPadFileName", typeof(string),
            typeof(MvvmTextEditor), new PropertyMetadata(null, onScrapPadFileNameChanged));

        /// <summary>
        /// Holds the popup created by the last qualifying keystroke. TextArea_TextEntering forwards
        /// separator characters to it while it is non-null, and its Closed handler sets it back to
        /// null.
        /// </summary>
        CompletionWindow completionWindow;
        /// <summary>
        /// Set true by onScrapPadFileNameChanged; no code here sets it back to false.
        /// </summary>
        bool ScrapPadWindow { get; set; }

        /// <summary>
        /// Completion, the handling of separator characters and scratch-pad saving all depend on
        /// these three subscriptions.
        /// </summary>
        public MvvmTextEditor():base()
        {
            this.TextArea.TextEntering += TextArea_TextEntering;
            this.TextArea.TextEntered += TextArea_TextEntered;
            this.TextChanged += MvvmTextEditor_TextChanged;
        }

        /// <summary>
        /// Reads Document.Text and the file name on the UI thread, where dependency properties and
        /// the document must be read, and passes the resulting strings to a background task. Empty
        /// text is never written, so clearing the pad leaves the file's last contents. Each change
        /// starts its own task, which is not awaited, so the handler returns at once.
        /// </summary>
        private void MvvmTextEditor_TextChanged(object sender, EventArgs e)
        {
            MvvmTextEditor textedit = sender as MvvmTextEditor;

            if (textedit != null)
            {
                if (textedit.ScrapPadWindow)
                {
                    string FileFullText = textedit.Document.Text;
                    string filenametosave = textedit.GetValue(ScrapPadFileNameProperty) as string;
                    var saveTask = Task.Factory.StartNew(() =>
                    {
                        if (!string.IsNullOrEmpty(FileFullText))
                        {
                            if (filenametosave != null)
                            {
                                FileManager.SaveTextToFile(filenametosave, FileFullText);
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// The wheel handler is attached on Loaded and removed on Unloaded, so zooming is active
        /// only while the editor is loaded.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }

        private void OnLoaded(object obj, RoutedEventArgs args)
        {
            this.PreviewMouseWheel += textEditor_PreviewMouseWheel;
        }

        private void OnUnloaded(object obj, RoutedEventArgs args)
        {
            this.PreviewMouseWheel -= textEditor_PreviewMouseWheel;
        }

        /// <summary>
        /// Runs after each typed character is inserted; scratch pads get no completion.
        /// </summary>
        private void TextArea_TextEntered(object sender, TextCompositionEventArgs e)
        {
            if (ScrapPadWindow) return;

            // Caret.Line is 1-based and ElementAt is 0-based, hence the minus one. The offset is
            // the caret position just after the typed character.
            DocumentLine line = this.Document.Lines.ElementAt((sender as ICSharpCode.AvalonEdit.Editing.TextArea).Caret.Line - 1);
            int offset = this.Document.GetOffset((sender as ICSharpCode.AvalonEdit.Editing.TextArea).Caret.Position.Line, (sender as ICSharpCode.AvalonEdit.Editing.TextArea).Caret.Position.Column);
            string completelinetext = this.Document.GetText(line);
            System.Diagnostics.Debug.WriteLine("Complete line: " + completelinetext);
            string extension = FileManager.GetFileNameExtension(this.GetValue(FileNameExProperty) as string);
            string[] array;

            // Extensions are tested with EndsWith, so for example "xhtml" also takes this path.
            // The pattern matches a tag opening: "<", an optional "/", an optional "!", then a
            // name, so in "<p><ta" the tokens are "<p" and "<ta", and the search text keeps its
            // leading "<".
            if (extension.EndsWith("htm") || extension.EndsWith("html"))
            {
                array = Regex.Matches(completelinetext, @"<[\/]?([!])?([A-Z][A-Z0-9]*)?", RegexOptions.IgnoreCase)
                    .Cast<Match>()
                    .Select(m => m.Value)
                    .ToArray();

                System.Diagnostics.Debug.WriteLine("Result array len: " + array.Length);

                foreach (var rez in array)
                {
                    System.Diagnostics.Debug.WriteLine("rez:" + rez);
                }
            }
            else
            {
                // Outside HTML, tokens are runs of word characters: "echo $str" gives "echo" and
                // "str".
                array = Regex.Matches(completelinetext, @"\w+")
                    .Cast<Match>()
                    .Select(m => m.Value)
                    .ToArray();
            }

            System.Diagnostics.Debug.WriteLine("array.Length:  " + array.Length.ToString());

            if (array.Length > 0)
            {
                // Completes only when the line ends in the last token. "echo str" gives the search
                // text "str", but for "foo(" the last token "foo" is not at the end, so no popup
                // opens.
                if (completelinetext.EndsWith(array.Last()))
                {
                    string searchtext = array[array.Length - 1];

                    // A new window is created for each qualifying keystroke and replaces the
                    // reference held in the field.
                    completionWindow = new CompletionWindow(this.TextArea);
                    completionWindow.Width = 250;

                    // The background task fills this list, and the continuation reads its count to
                    // decide whether to show the window.
                    IList<ICompletionData> data = completionWindow.CompletionList.CompletionData;

                    // Filters the keyword table chosen by extension, keeping keys that begin with
                    // the search text through culture-sensitive, case-sensitive string.StartsWith.
                    // Each match becomes an EditorCompletitionData built from the key and its
                    // value.
                    var startprocessing = Task.Factory.StartNew(() =>
                    {
                        #region source code buildup
                        if (extension.EndsWith("htm") || extension.EndsWith("html"))
                        {
                            // AsParallel runs the prefix test on several threads, and ToList
                            // gathers the results before any of them is added to the list.
                            var RezultHTML = SourceMetaData.HTMLSourceBase.AsParallel()
                            .Where(pv => pv.Key.StartsWith(searchtext))
                            .Select(pv => pv).ToList();

                            foreach (var rez in RezultHTML)
                            {
                                data.Add(new EditorCompletitionData(rez.Key, rez.Value));
                            }
                        }
                        else if (extension.EndsWith("js"))
                        {
                            var RezultJS = SourceMetaData.JavaScriptSourceBase.AsParallel()
                           .Where(pv => pv.Key.StartsWith(searchtext))
                           .Select(pv => pv).ToList();
                            foreach (var rez in RezultJS)
                            {
                                data.Add(new EditorCompletitionData(rez.Key, rez.Value));
                            }
                        }
                        else if (extension.EndsWith("pl"))
                        {
                            var RezultPerl = SourceMetaData.PerlSourceBase.AsParallel()
                            .Where(pv => pv.Key.StartsWith(searchtext))
                            .Select(pv => pv).ToList();
                            foreach (var rez in RezultPerl)
                            {
                                data.Add(new EditorCompletitionData(rez.Key, rez.Value));
                            }
                        }
                        else if (extension.EndsWith("py"))
                        {
                            var RezultPython = SourceMetaData.PythonSourceBase.AsParallel()
                            .Where(pv => pv.Key.StartsWith(searchtext))
                            .Select(pv => pv).ToList();
                            foreach (var rez in RezultPython)
                            {
                                data.Add(new EditorCompletitionData(rez.Key, rez.Value));
                            }
                        }
                        else if (extension.EndsWith("rb"))
                        {
                            var RezultRuby = SourceMetaData.RubySourceBase.AsParallel()
                            .Where(pv => pv.Key.StartsWith(searchtext))
                            .Select(pv => pv).ToList();
                            foreach (var rez in RezultRuby)
                            {
                                data.Add(new EditorCompletitionData(rez.Key, rez.Value));
                            }
                        }
                        else //default to php
                        {
                            var RezultPHP = SourceMetaData.PHPSourceBase.AsParallel()
                            .Where(pv => pv.Key.StartsWith(searchtext))
                            .Select(pv => pv).ToList();
                            foreach (var rez in RezultPHP)
                            {
                                data.Add(new EditorCompletitionData(rez.Key, rez.Value));
                            }
                        }
                        #endregion
                    });

                    // FromCurrentSynchronizationContext is called on the UI thread here, so the
                    // continuation, and with it Show and the event wiring, runs on the UI thread
                    // after the filtering finishes.
                    var resultprocess = startprocessing.ContinueWith(continuaton =>
                    {
                        // With no matches the window is created but never shown.
                        if (data.Count > 0)
                        {
                            completionWindow.Show();
                        }
                        completionWindow.Closed += delegate
                        {
                            completionWindow = null;
                        };

                        // Deletes the token typed before the caret, using the offset and token
                        // captured at the keystroke: with offset 10 and token "str" it removes the
                        // characters from 7 to 10. It does nothing when no entry is selected.
                        completionWindow.CompletionList.InsertionRequested += delegate (Object sn, EventArgs args)
                        {
                            if (sn is CompletionList)
                            {
                                if (((CompletionList)sn).SelectedItem != null)
                                {
                                    string textfrombuild = array[array.Length - 1];
                                    int pos1 = offset - textfrombuild.Length;
                                    this.Document.Replace(pos1, textfrombuild.Length, string.Empty);
                                }
                            }
                        };
                    }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());

                }
            }
        }

        /// <summary>
        /// Runs before the character is inserted. Only the first character of the composed text is
        /// checked, and empty text or a null window leaves the input untouched.
        /// </summary>
        private void TextArea_TextEntering(object sender, TextCompositionEventArgs e)
        {
            if (e.Text.Length > 0 && completionWindow != null)
            {
                // A typed character that is not a letter or digit while the window is open asks
                // the list to insert its selected entry.
                if (!char.IsLetterOrDigit(e.Text[0]))
                    completionWindow.CompletionList.RequestInsertion(e);
            }
        }

        /// <summary>
        /// Zooms only when Ctrl is the sole modifier, so Ctrl+Shift+wheel does not zoom.
        /// selectedfont is used only for debug output (for example, 12 + 120/25 = 16.8). The real
        /// change is a step of exactly one on the view model's FontSizeText, up or down by the sign
        /// of Delta, whatever its size.
        /// </summary>
        private void textEditor_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                double selectedfont = this.FontSize + e.Delta / 25d;
                System.Diagnostics.Debug.WriteLine("Mousewheel font size: " + selectedfont.ToString());
                System.Diagnostics.Debug.WriteLine("Mousewheel font size: " + e.Delta);
                var fileView = this.GetValue(FileViewProperty) as ViewModels.FileViewModel;

                if (fileView != null)
                {
                    if (e.Delta > 0)
                    {
                        fileView.FontSizeText = fileView.FontSizeText + 1;
                    }
                    else
                    {
                        fileView.FontSizeText = fileView.FontSizeText - 1;
                    }
                }
            }
        }

        /// <summary>
        /// CLR wrappers for the dependency properties. WPF bindings call GetValue and SetValue
        /// directly and skip these setters, so no logic belongs in them.
        /// </summary>
        public bool cbSearchUp
        {
            get { return (bool)this.GetValue(cbSearchUpProperty); }
            set { this.SetValue(cbSearchUpProperty, value); }
        }

        public bool cbCaseSensitive
        {
            get { return (bool)this.GetValue(cbCaseSensitiveProperty); }
            set { this.SetValue(cbCaseSensitiveProperty, value); }
        }
        public bool cbRegex
        {
            get { return (bool)this.GetValue(cbRegexProperty); }
            set { this.SetValue(cbRegexProperty, value); }
        }
        public bool cbWildcards
        {
            get { return (bool)this.GetValue(cbWildcardsProperty); }
            set { this.SetValue(cbWildcardsProperty, value); }
        }

        public bool cbWholeWord
        {
            get { return (bool)this.GetValue(cbWholeWordProperty); }
            set { this.SetValue(cbWholeWordProperty, value); }
        }

        public string FindText
        {
            get { return (string)this.GetValue(FindTextProperty); }
            set { this.SetValue(FindTextProperty, value); }
        }

        private static void onFindTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }


        public string ReplaceText
        {
            get { return (string)this.GetValue(ReplaceTextProperty); }
            set { this.SetValue(ReplaceTextProperty, value); }
        }

        private static void onReplaceTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }


        public string ReplaceAllText
        {
            get { return (string)this.GetValue(ReplaceAllTextProperty); }
            set { this.SetValue(ReplaceAllTextProperty, value); }
        }

        private static void onReplaceAllTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }


        public FileBaseViewModel FileView
        {
            get { return (FileBaseViewModel)this.GetValue(FileViewProperty); }
            set { this.SetValue(FileViewProperty, value); }
        }

        private static void OnFileViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }

        public string DoFindText
        {
            get { return (string)this.GetValue(DoFindTextProperty); }
            set { this.SetValue(DoFindTextProperty, value); }
        }

        /// <summary>
        /// Reads FindText at the moment of the change. Any exception from FindNext is shown as a
        /// Search message box: no match, an invalid pattern in regex mode, or the
        /// ArgumentNullException that Regex.Escape throws when FindText is null.
        /// </summary>
        private static void onDoFindTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MvvmTextEditor editor = d as MvvmTextEditor;
            if (editor == null) return;

            string find = editor.GetValue(FindTextProperty) as string;

            try
            {
                FindNext(find, editor);
            }
            catch (Exception ex)
            {
                if (ex.Message != null)
                {
                    MessageBox.Show(ex.Message.ToString(), "Search", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }

        public string DoReplaceText
        {
            get { return (string)this.GetValue(DoReplaceTextProperty); }
            set { this.SetValue(DoReplaceTextProperty, value); }
        }

        /// <summary>
        /// Uses the same FindText and ReplaceText pair as replace-all; its errors appear under the
        /// Replace title.
        /// </summary>
        private static void onDoReplaceTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MvvmTextEditor editor = d as MvvmTextEditor;
            if (editor == null) return;

            string find = editor.GetValue(FindTextProperty) as string;
            string replace = editor.GetValue(ReplaceTextProperty) as string;

            try
            {
                Replace(find, replace, editor);
            }
            catch (Exception ex)
            {
                if (ex.Message != null)
                {
                    MessageBox.Show(ex.Message.ToString(), "Replace", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }

        public string DoReplaceAllText
        {
            get { return (string)this.GetValue(DoReplaceAllTextProperty); }
            set { this.SetValue(DoReplaceAllTextProperty, value); }
        }

        /// <summary>
        /// Reads ReplaceTextProperty for the replacement, the same property the single replace
        /// uses.
        /// </summary>
        private static void onDoReplaceAllTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MvvmTextEditor editor = d as MvvmTextEditor;
            if (editor == null) return;

            string find = editor.GetValue(FindTextProperty) as string;
            string replace = editor.GetValue(ReplaceTextProperty) as string;

            try
            {
                ReplaceAll(find, replace, editor);
            }
            catch (Exception ex)
            {
                if (ex.Message != null)
                {
                    MessageBox.Show(ex.Message.ToString(), "Replace", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }

        /// <summary>
        /// Searching forward starts after the current selection, so a match that is already
        /// selected is not found again. With RightToLeft, Match scans leftward from SelectionStart.
        /// If nothing is found, the search wraps once to the other end: in "ab ab" with 0..2
        /// selected it finds 3, and from 3..5 it wraps to 0. Failure throws, so a return always
        /// yields true.
        /// </summary>
        private static bool FindNext(string textToFind, MvvmTextEditor editor)
        {
            Regex regex = GetRegEx(textToFind, editor);

            int searchStart = regex.Options.HasFlag(RegexOptions.RightToLeft) ?
                editor.SelectionStart : editor.SelectionStart + editor.SelectionLength;

            Match m = regex.Match(editor.Text, searchStart);

            if (!m.Success)
                if (regex.Options.HasFlag(RegexOptions.RightToLeft))
                    m = regex.Match(editor.Text, editor.Text.Length);
                else
                    m = regex.Match(editor.Text, 0);

            if (m.Success)
            {
                editor.Select(m.Index, m.Length);
                TextLocation loc = editor.Document.GetLocation(m.Index);
                editor.ScrollTo(loc.Line, loc.Column);
            }
            else
            {
                throw new Exception("No matches found in current document.");
            }

            return m.Success;
        }

        /// <summary>
        /// leftToRight is true only in ReplaceAll, which needs ascending matches. In regex mode the
        /// text is used as typed and the wildcard and whole-word flags are ignored. Otherwise the
        /// text is escaped first, so with wildcards "a*c" becomes "a\*c" and then "a.*c";
        /// whole-word mode wraps the pattern in \b anchors.
        /// </summary>
        private static Regex GetRegEx(string textToFind, MvvmTextEditor editor, bool leftToRight = false)
        {
            bool cbSearchUpValue = (bool)editor.GetValue(cbSearchUpProperty);
            bool cbCaseSensitiveValue = (bool)editor.GetValue(cbCaseSensitiveProperty);
            bool cbRegexValue = (bool)editor.GetValue(cbRegexProperty);
            bool cbWildcardsValue = (bool)editor.GetValue(cbWildcardsProperty);
            bool cbWholeWordValue= (bool)editor.GetValue(cbWholeWordProperty);

            RegexOptions opt = RegexOptions.None;
            if (cbSearchUpValue && !leftToRight) opt |= RegexOptions.RightToLeft;
            if (!cbCaseSensitiveValue) opt |= RegexOptions.IgnoreCase;

            if (cbRegexValue)
            {
                return new Regex(textToFind, opt);
            }
            else
            {
                string pattern = Regex.Escape(textToFind);
                if (cbWildcardsValue) pattern = pattern.Replace("\\*", ".*").Replace("\\?", ".");
                if (cbWholeWordValue) pattern = "\\b" + pattern + "\\b";
                return new Regex(pattern, opt);
            }
        }

        /// <summary>
        /// Replaces the selection only if the pattern matches the whole selected text (index 0 and
        /// full length), so a partial or stale selection is left unchanged. The replacement is
        /// inserted as literal text through Document.Replace, so "$1" is not expanded. FindNext
        /// then selects the next match, and when none exists it throws and the caller shows the
        /// message even after a replacement.
        /// </summary>
        private static void Replace(string textToFind, string replaceText, MvvmTextEditor editor)
        {
            Regex regex = GetRegEx(textToFind, editor);

            String stringToReplace = editor.Text.Substring(editor.SelectionStart, editor.SelectionLength);

            Match m = regex.Match(stringToReplace);
            bool isReplaced = false;
            if (m.Success && m.Index == 0 && m.Length == stringToReplace.Length)
            {
                editor.Document.Replace(editor.SelectionStart, editor.SelectionLength, replaceText);
                isReplaced = true;
            }
            if (!FindNext(textToFind, editor) && !isReplaced) System.Media.SystemSounds.Beep.Play();
        }


        /// <summary>
        /// Asks for confirmation and does nothing on Cancel. The matches come from the string
        /// editor.Text returned before any edit, and that string does not change, so their indices
        /// refer to the original text. offset adds up each length difference: replacing "ab" with
        /// "xyz" in "ab ab" puts the first match at 0 (offset becomes +1), then the second,
        /// originally at 3, at 4. Ascending order is needed for this arithmetic. BeginChange and
        /// EndChange group all the edits into one undo step, and the finally block ends the group
        /// even if a replace throws.
        /// </summary>
        private static void ReplaceAll(string textToFind, string replaceText, MvvmTextEditor editor)
        {
            if (MessageBox.Show("Are you sure you want to Replace All occurences of \"" + textToFind + "\" with \"" + replaceText + "\"?",
                "Replace All",
                MessageBoxButton.OKCancel,
                MessageBoxImage.Question)
                ==
                MessageBoxResult.OK)
            {
                Regex regex = GetRegEx(textToFind, editor, true);
                int offset = 0;
                editor.BeginChange();
                try
                {
                    foreach (Match m in regex.Matches(editor.Text))
                    {
                        editor.Document.Replace(offset + m.Index, m.Length, replaceText);
                        offset += replaceText.Length - m.Length;
                    }
                }
                finally
                {
                    editor.EndChange();
                }
            }
        }

        public bool CodeFolding
        {
            get { return (bool)this.GetValue(CodeFoldingProperty); }
            set { this.SetValue(CodeFoldingProperty, value); }
        }
        public string FileNameEx
        {
            get { return (string)this.GetValue(FileNameExProperty); }
            set { this.SetValue(FileNameExProperty, value); }
        }

        private static void onFileNameExChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MvvmTextEditor editor = (MvvmTextEditor)d;
        }

        /// <summary>
        /// Looks for an installed FoldingManager among the text view's services, so turning the
        /// property on installs at most one manager and turning it off removes whatever is
        /// installed. Brace foldings are computed once, from the document as it is when the
        /// property turns true.
        /// </summary>
        private static void onSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool cf = (bool)d.GetValue(CodeFoldingProperty);
            MvvmTextEditor textEditor = (MvvmTextEditor)d;

            // Get Folding Manager
            object foldingManager =
                textEditor.TextArea.TextView.Services.GetService(typeof(
                ICSharpCode.AvalonEdit.Folding.FoldingManager));

            if ((bool)e.NewValue)
            {
                if (foldingManager == null)
                {
                    FoldingManager fm = ICSharpCode.AvalonEdit.Folding.FoldingManager.Install(textEditor.TextArea);
                    BraceFoldingStrategy folding = new BraceFoldingStrategy();
                    folding.UpdateFoldings(fm, textEditor.Document);
                }
            }
            else
            {
                if (foldingManager != null)
                {
                    var fm = foldingManager as FoldingManager;
                    if (fm != null) FoldingManager.Uninstall(fm);
                }
            }
        }

        /// <summary>
        /// Plain pass-throughs to the base editor's Text and CaretOffset that add no storage or
        /// notification.
        /// </summary>
        public string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        public int CaretOffset
        {
            get { return base.CaretOffset; }
            set { base.CaretOffset = value; }
        }

        public ICSharpCode.AvalonEdit.Editing.TextArea MvvmTextArea
        {
            get { return base.TextArea; }
        }

        /// <summary>
        /// Computed from the base text on every read; OnTextChanged keeps bindings to it current.
        /// </summary>
        public int Length
        {
            get { return base.Text.Length; }
        }

        /// <summary>
        /// Raises Length before calling the base, so Length listeners are notified before the
        /// editor's TextChanged handlers, including the scratch-pad save, run.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            RaisePropertyChanged("Length");
            base.OnTextChanged(e);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name when there is at least one subscriber.
        /// </summary>
        public void RaisePropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public string PrintDocument
        {
            get { return (string)GetValue(PrintDocumentProperty); }
            set { SetValue(PrintDocumentProperty, value); }
        }


        /// <summary>
        /// Builds a FlowDocument of the editor's content through DocumentPrinter and sends it to
        /// print at once.
        /// </summary>
        private static void onPrintDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MvvmTextEditor editor = (MvvmTextEditor)d;
            FlowDocument document = DocumentPrinter.CreateFlowDocumentForEditor(editor);
            DoThePrint(document);
        }

        /// <summary>
        /// The XAML round-trip through a MemoryStream gives an independent copy, so changing the
        /// page size and padding for print leaves the source document's layout alone.
        /// </summary>
        static void DoThePrint(System.Windows.Documents.FlowDocument document)
        {
            // Clone the source document's content into a new FlowDocument.
            // This is because the pagination for the printer needs to be
            // done differently than the pagination for the displayed page.
            // We print the copy, rather that the original FlowDocument.
            System.IO.MemoryStream s = new System.IO.MemoryStream();
            TextRange source = new TextRange(document.ContentStart, document.ContentEnd);
            source.Save(s, DataFormats.Xaml);
            FlowDocument docCopy = new System.Windows.Documents.FlowDocument();
            TextRange dest = new TextRange(docCopy.ContentStart, docCopy.ContentEnd);
            // The stream must be rewound after Save; otherwise Load would start reading at its
            // end.
            s.Position = 0;
            dest.Load(s, DataFormats.Xaml);

            // Layout the page to be the size of the printed page.
                PrintDocumentImageableArea ia = null;
                // This PrintQueue overload shows the print dialog and returns null when it is
                // cancelled, in which case nothing is printed.
                System.Windows.Xps.XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(ref ia);
                if (writer != null && ia != null)
                {
                
                    DocumentPaginator paginator = ((System.Windows.Documents.IDocumentPaginatorSource)docCopy).DocumentPaginator;

                    // Change the PageSize and PagePadding for the document to match the CanvasSize for the printer device.
                    paginator.PageSize = new Size(ia.MediaSizeWidth, ia.MediaSizeHeight);
                    // WPF units are 1/96 inch, so 72 gives a minimum margin of 0.75 inch. Each
                    // side takes the larger of this and the printer's unprintable margin: with a
                    // media width of 816, origin 18 and extent 780, the right margin is max(816 -
                    // 798, 72) = 72.
                    Thickness t = new Thickness(72);
                    docCopy.PagePadding = new Thickness(
                                     Math.Max(ia.OriginWidth, t.Left),
                                       Math.Max(ia.OriginHeight, t.Top),
                                       Math.Max(ia.MediaSizeWidth - (ia.OriginWidth + ia.ExtentWidth), t.Right),
                                       Math.Max(ia.MediaSizeHeight - (ia.OriginHeight + ia.ExtentHeight), t.Bottom));

                    // An infinite column width keeps the text in one column across the whole
                    // printable width rather than in several narrow columns.
                    docCopy.ColumnWidth = double.PositiveInfinity;

                    // Send content to the printer.
                    writer.Write(paginator);
            }
        }

        /// <summary>
        /// CLR wrapper for the scratch-pad file name that the TextChanged handler reads on each
        /// change.
        /// </summary>
        public string ScrapPadFileName
        {
            get { return (string)this.GetValue(ScrapPadFileNameProperty); }
            set { this.SetValue(ScrapPadFileNameProperty, value); }
        }

        /// <summary>
        /// Sets the scratch-pad flag on any change, null included. After that, completion stops and
        /// every text change is saved to the current ScrapPadFileName.
        /// </summary>
        private static void onScrapPadFileNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MvvmTextEditor editor = (MvvmTextEditor)d;
            editor.ScrapPadWindow = true;
        }
    }
}
