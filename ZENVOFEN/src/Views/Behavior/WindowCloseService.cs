/*
 * An attached boolean that, once set on a Window, makes the Escape key close that window. The
 * registered change callback subscribes a PreviewKeyDown handler, and the handler closes the
 * window when it sees Escape.
 */
using System.Windows;
using System.Windows.Input;

namespace ZENVOFEN.Views.Behavior
{
    public static class WindowCloseService
    {
        /// <summary>
        /// The default is false, so setting the property to true in XAML counts as a change and
        /// runs the callback.
        /// </summary>
        public static readonly DependencyProperty EscapeClosesWindowProperty =
            DependencyProperty.RegisterAttached("EscapeClosesWindow", typeof(bool), typeof(WindowCloseService), new UIPropertyMetadata(false, InitalChangeCallback));

        /// <summary>
        /// The new value is not read here: any change on a Window attaches the Escape handler, and
        /// a target that is not a Window is ignored.
        /// </summary>
        private static void InitalChangeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = d as Window;
            if ( window != null)
            {
                window.PreviewKeyDown += Window_PreviewKeyDown;
            }
        }

        public static bool GetEscapeClosesWindow(DependencyObject d)
        {
            return (bool)d.GetValue(EscapeClosesWindowProperty);
        }

        public static void SetEscapeClosesWindow(DependencyObject d, bool value)
        {
            d.SetValue(EscapeClosesWindowProperty, value);
        }

        private static void OnEscapeClosesWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (Window)d;
            if (window != null)
            {
                window.PreviewKeyDown += Window_PreviewKeyDown;
            }
        }

        /// <summary>
        /// PreviewKeyDown tunnels from the window down, so Escape is seen before the focused child
        /// control can handle it.
        /// </summary>
        private static void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var window = (Window)sender;
            if (e.Key == Key.Escape)
                window.Close();
        }
    }
}
