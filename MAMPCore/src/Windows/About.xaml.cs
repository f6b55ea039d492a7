/*
 * Shows the About window: after the content renders it fills in the build version read from the
 * running assembly and shows the x64 caption for a 64-bit distribution. OK closes the window, and
 * hyperlinks pass their target to the inherited OpenDocumentOnSystem.
 */
using System;
using System.Windows;
using MahApps.Metro.Controls;
using MAMPCore.Utility;
using System.Reflection;

namespace MAMPCore.Windows
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : WindowBase
    {
        public About()
        {
            InitializeComponent();
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            this.buildNumber.Text = FileManager.GetMAMPBuildVersion(Assembly.GetExecutingAssembly());

            bool is64 = Settings.IsThis64BitBinariesDistro();
            // Hidden rather than Collapsed keeps the caption's space in the layout, so the rest of
            // the window does not shift.
            if (is64)
                lblX64Caption.Visibility = Visibility.Visible;
            else
                lblX64Caption.Visibility = Visibility.Hidden;
        }

        private void OK_ButtonClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            OpenDocumentOnSystem(e.Uri.ToString());
        }
    }
}
