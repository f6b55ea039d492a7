/*
 * An attached string property that makes a RichTextBox an append-only log. Each time the bound
 * value changes to a non-empty string, that string and a newline are added at the end of the
 * document, and the box scrolls to the bottom.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZENVOFEN.Views.Behavior
{
    public static class RichTextBoxBehavior
    {
        public static string GetTextAdded(RichTextBox richTextBox)
        {
            return (string)richTextBox.GetValue(TextAddedProperty);
        }

        public static void SetTextAdded(RichTextBox richTextBox, string value)
        {
            richTextBox.SetValue(TextAddedProperty, value);
        }

        public static readonly DependencyProperty TextAddedProperty =
            DependencyProperty.RegisterAttached("TextAdded", typeof(string), typeof(RichTextBoxBehavior),
                new UIPropertyMetadata(string.Empty, OnIsBroughtIntoViewWhenSelectedChanged2));

        /// <summary>
        /// WPF calls this only when the value actually changes, so pushing the same text twice in a
        /// row appends it just once.
        /// </summary>
        private static void OnIsBroughtIntoViewWhenSelectedChanged2(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            RichTextBox item = depObj as RichTextBox;
            if (item == null)
                return;

            string newValue = e.NewValue as string;
            // A null or empty value appends nothing, which lets the source reset the property
            // between messages.
            if (String.IsNullOrEmpty(newValue))
                return;

            // The caret is moved to the end first, so the insert appends to the document instead
            // of landing at the user's cursor.
            item.CaretPosition = item.Document.ContentEnd;
            item.CaretPosition.InsertTextInRun(newValue + "\n");
            item.ScrollToEnd();
        }
    }
}
