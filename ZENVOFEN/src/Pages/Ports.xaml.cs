/*
 * Code-behind for a WPF page whose constructor loads its XAML; the markup's Loaded and click
 * events reach these handlers by name.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaction logic for Ports.xaml
    /// </summary>
    public partial class Ports
    {
        public Ports()
        {
            // Must run first, so the named elements exist and their events reach the handlers
            // below.
            InitializeComponent();
        }

        private void gridPortsPanel_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void butSetDefaultPorts_Click(object sender, RoutedEventArgs e)
        {
        }

        private void butSetMAMPDefaultPorts_Click_1(object sender, RoutedEventArgs e)
        {
        }

        private void ApacheLogChooseDir_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// This handler is public, unlike the others, so code outside this class can also call it.
        /// </summary>
        public void ApacheLogOpen_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
