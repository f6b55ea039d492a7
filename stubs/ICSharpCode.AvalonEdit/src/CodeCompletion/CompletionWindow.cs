// Stand-in for ICSharpCode.AvalonEdit.CodeCompletion (CompletionWindow, CompletionList, ICompletionData): a borderless window listing completions at the caret.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    /// <summary>One entry of a completion list; Complete writes it into the text area.</summary>
    public interface ICompletionData
    {
        string Text { get; }

        object Content { get; }

        object Description { get; }

        void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs);
    }

    /// <summary>
    /// The list of a completion window. CompletionData may be filled from any thread before the
    /// window is shown; the list shows it, first entry selected, when the window opens.
    /// </summary>
    public class CompletionList : Control
    {
        private readonly ListBox listBox = new ListBox();
        private readonly List<ICompletionData> completionData = new List<ICompletionData>();

        public CompletionList()
        {
            AddVisualChild(listBox);
            AddLogicalChild(listBox);
            listBox.MouseDoubleClick += (sender, e) => RequestInsertion(e);
        }

        /// <summary>Raised by RequestInsertion when an entry is selected.</summary>
        public event EventHandler InsertionRequested;

        public IList<ICompletionData> CompletionData
        {
            get { return completionData; }
        }

        public ICompletionData SelectedItem
        {
            get
            {
                var item = listBox.SelectedItem as ListBoxItem;
                return item != null ? item.Tag as ICompletionData : null;
            }
        }

        public void RequestInsertion(EventArgs e)
        {
            EventHandler handler = InsertionRequested;
            if (SelectedItem != null && handler != null) handler(this, e);
        }

        internal void ShowData()
        {
            listBox.Items.Clear();
            foreach (ICompletionData data in completionData)
                listBox.Items.Add(new ListBoxItem { Content = data.Content ?? data.Text, ToolTip = data.Description, Tag = data });
            if (listBox.Items.Count > 0) listBox.SelectedIndex = 0;
        }

        internal void MoveSelection(int step)
        {
            if (listBox.Items.Count == 0) return;
            listBox.SelectedIndex = Math.Max(0, Math.Min(listBox.Items.Count - 1, listBox.SelectedIndex + step));
            listBox.ScrollIntoView(listBox.SelectedItem);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return listBox;
        }

        protected override IEnumerator LogicalChildren
        {
            get { return new object[] { listBox }.GetEnumerator(); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            listBox.Measure(constraint);
            return listBox.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            listBox.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
    }

    /// <summary>
    /// Opens, when shown, below the caret of its text area without taking the focus. Up and Down in the text
    /// area move the selection, Enter or Tab (or a double click) insert the selected entry over
    /// StartOffset..EndOffset (the caret when the window was made), Escape closes it, and so does
    /// the text area losing the focus to anything outside the window.
    /// </summary>
    public class CompletionWindow : Window
    {
        public CompletionWindow(TextArea textArea)
        {
            TextArea = textArea;
            // These offsets do not follow typing as AvalonEdit's do, nor is the list filtered, so
            // only a caller that sets them gets typed text replaced.
            StartOffset = EndOffset = textArea.Caret.Offset;
            CompletionList = new CompletionList();
            Content = CompletionList;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            ShowActivated = false;
            SizeToContent = SizeToContent.Height;
            MaxHeight = 300;
            Owner = Window.GetWindow(textArea);
            CompletionList.InsertionRequested += OnInsertionRequested;
        }

        public TextArea TextArea { get; private set; }

        public CompletionList CompletionList { get; private set; }

        public int StartOffset { get; set; }

        public int EndOffset { get; set; }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            TextArea.PreviewKeyDown += OnTextAreaKeyDown;
            TextArea.LostKeyboardFocus += OnTextAreaLostFocus;
            CompletionList.ShowData();
            var source = PresentationSource.FromVisual(TextArea);
            if (source == null) return;
            TextBox box = TextArea.Box;
            Rect caret = box.GetRectFromCharacterIndex(Math.Min(box.CaretIndex, box.Text.Length));
            if (caret.IsEmpty) return;
            Point below = source.CompositionTarget.TransformFromDevice.Transform(box.PointToScreen(caret.BottomLeft));
            Left = below.X;
            Top = below.Y;
        }

        protected override void OnClosed(EventArgs e)
        {
            TextArea.PreviewKeyDown -= OnTextAreaKeyDown;
            TextArea.LostKeyboardFocus -= OnTextAreaLostFocus;
            base.OnClosed(e);
        }

        private void OnInsertionRequested(object sender, EventArgs e)
        {
            ICompletionData item = CompletionList.SelectedItem;
            Close();
            if (item != null) item.Complete(TextArea, new Segment(StartOffset, EndOffset - StartOffset), e);
        }

        private void OnTextAreaKeyDown(object sender, KeyEventArgs e)
        {
            // Only Up, Down, Enter, Tab and Escape are handled; AvalonEdit's list also moves on
            // PageUp, PageDown, Home and End.
            switch (e.Key)
            {
                case Key.Down:
                    CompletionList.MoveSelection(1);
                    e.Handled = true;
                    break;
                case Key.Up:
                    CompletionList.MoveSelection(-1);
                    e.Handled = true;
                    break;
                case Key.Enter:
                case Key.Tab:
                    e.Handled = CompletionList.SelectedItem != null;
                    CompletionList.RequestInsertion(e);
                    break;
                case Key.Escape:
                    e.Handled = true;
                    Close();
                    break;
            }
        }

        private void OnTextAreaLostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var focused = e.NewFocus as DependencyObject;
            if (focused == null || Window.GetWindow(focused) != this) Close();
        }

        private sealed class Segment : ISegment
        {
            public Segment(int offset, int length)
            {
                Offset = offset;
                Length = length;
            }

            public int Offset { get; private set; }

            public int Length { get; private set; }

            public int EndOffset { get { return Offset + Length; } }
        }
    }
}
