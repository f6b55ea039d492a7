// Stand-in for MahApps.Metro.Controls.Dialogs: message dialogs, shown as a plain modal window over the calling window.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogResult
    {
        Negative = 0,
        Affirmative = 1,
        FirstAuxiliary
    }

    public enum MessageDialogStyle
    {
        Affirmative = 0,
        AffirmativeAndNegative = 1,
        AffirmativeAndNegativeAndSingleAuxiliary = 2
    }

    public enum MetroDialogColorScheme
    {
        Theme = 0,
        Accented = 1,
        Inverted = 2
    }

    // Button texts and colour scheme of a dialog.
    public class MetroDialogSettings
    {
        public string AffirmativeButtonText { get; set; } = "OK";
        public string NegativeButtonText { get; set; } = "Cancel";
        public string FirstAuxiliaryButtonText { get; set; } = "Cancel";
        public MetroDialogColorScheme ColorScheme { get; set; } = MetroDialogColorScheme.Theme;
    }

    public static class DialogManager
    {
        // Shows the message with the style's buttons and completes with the pressed one. Closing the
        // window (or Esc) counts as the last button: Affirmative, Negative or FirstAuxiliary.
        public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message,
            MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            settings = settings ?? window.MetroDialogOptions ?? new MetroDialogSettings();
            if (!window.Dispatcher.CheckAccess())
                return Task.FromResult(window.Dispatcher.Invoke(() => ShowMessage(window, title, message, style, settings)));
            return Task.FromResult(ShowMessage(window, title, message, style, settings));
        }

        static MessageDialogResult ShowMessage(MetroWindow owner, string title, string message, MessageDialogStyle style, MetroDialogSettings settings)
        {
            var buttons = new List<KeyValuePair<string, MessageDialogResult>>
            {
                new KeyValuePair<string, MessageDialogResult>(settings.AffirmativeButtonText, MessageDialogResult.Affirmative)
            };
            if (style != MessageDialogStyle.Affirmative)
                buttons.Add(new KeyValuePair<string, MessageDialogResult>(settings.NegativeButtonText, MessageDialogResult.Negative));
            if (style == MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary)
                buttons.Add(new KeyValuePair<string, MessageDialogResult>(settings.FirstAuxiliaryButtonText, MessageDialogResult.FirstAuxiliary));

            MessageDialogResult result = buttons[buttons.Count - 1].Value;
            var dialog = new Window
            {
                Title = title ?? string.Empty,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            if (owner.IsVisible)
            {
                dialog.Owner = owner;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            dialog.PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) dialog.Close(); };

            var buttonRow = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (var pair in buttons)
            {
                var button = new Button { Content = pair.Key, MinWidth = 80, Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(8, 2, 8, 2) };
                MessageDialogResult buttonResult = pair.Value;
                button.IsDefault = buttonResult == MessageDialogResult.Affirmative;
                button.Click += (s, e) => { result = buttonResult; dialog.Close(); };
                buttonRow.Children.Add(button);
            }
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = message ?? string.Empty, TextWrapping = TextWrapping.Wrap, MaxWidth = 480, Margin = new Thickness(0, 0, 0, 16) });
            panel.Children.Add(buttonRow);
            dialog.Content = panel;

            dialog.ShowDialog();
            return result;
        }
    }

    public interface IDialogCoordinator
    {
        Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative);
    }

    // Shows dialogs over the window that DialogParticipation registered for the given context.
    public class DialogCoordinator : IDialogCoordinator
    {
        public static readonly IDialogCoordinator Instance = new DialogCoordinator();

        public Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative)
        {
            return DialogParticipation.GetWindow(context).ShowMessageAsync(title, message, style);
        }
    }

    // Ties a view model (the context) to the window its dialogs are shown over.
    public static class DialogParticipation
    {
        static readonly ConditionalWeakTable<object, DependencyObject> registered = new ConditionalWeakTable<object, DependencyObject>();

        public static readonly DependencyProperty RegisterProperty = DependencyProperty.RegisterAttached(
            "Register", typeof(object), typeof(DialogParticipation), new PropertyMetadata(null, (d, e) =>
            {
                if (e.OldValue != null) registered.Remove(e.OldValue);
                if (e.NewValue != null)
                {
                    registered.Remove(e.NewValue);
                    registered.Add(e.NewValue, d);
                }
            }));

        public static void SetRegister(DependencyObject element, object context)
        {
            element.SetValue(RegisterProperty, context);
        }

        public static object GetRegister(DependencyObject element)
        {
            return element.GetValue(RegisterProperty);
        }

        internal static MetroWindow GetWindow(object context)
        {
            DependencyObject element;
            if (context == null || !registered.TryGetValue(context, out element))
                throw new InvalidOperationException("The context is not registered. Register it with DialogParticipation.SetRegister first.");
            var window = element as MetroWindow ?? Window.GetWindow(element) as MetroWindow;
            if (window == null)
                throw new InvalidOperationException("The registered element is not in a MetroWindow.");
            return window;
        }
    }
}
