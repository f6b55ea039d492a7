/*
 * Code-behind for a window derived from WindowBase; its constructor builds the XAML-defined
 * content, and it declares handlers for a reload click, a license-confirmation click and an
 * open-in-browser mouse-down.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZENVOFEN.Views
{
    /// <summary>
    /// Interaction logic for StoreOnline.xaml
    /// </summary>
    public partial class StoreOnline : WindowBase
    {
        public StoreOnline()
        {
            this.InitializeComponent();
        }

        private void reloadButton_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void confirmationShowLicenseButton_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void openInBrowserButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            
        }

    }
}
