// Stand-in for MahApps.Metro.Controls.MetroWindow: a plain WPF window with the members the code sets.
using System.Windows;
using MahApps.Metro.Controls.Dialogs;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        public static readonly DependencyProperty ShowTitleBarProperty = DependencyProperty.Register(
            nameof(ShowTitleBar), typeof(bool), typeof(MetroWindow),
            new PropertyMetadata(true, (d, e) => ((Window)d).WindowStyle = (bool)e.NewValue ? WindowStyle.SingleBorderWindow : WindowStyle.None));

        // Without a title bar the window has no caption and no close button.
        public bool ShowTitleBar
        {
            get { return (bool)GetValue(ShowTitleBarProperty); }
            set { SetValue(ShowTitleBarProperty, value); }
        }

        // The settings that dialogs shown over this window start from.
        public MetroDialogSettings MetroDialogOptions { get; set; } = new MetroDialogSettings();
    }
}
