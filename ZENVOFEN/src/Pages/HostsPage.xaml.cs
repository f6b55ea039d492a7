/*
 * Code-behind for a WPF UserControl page. The constructor loads its XAML, and the markup's
 * selection, click and mouse events reach the handlers here by name. The only handler with a body
 * reports a failed browser launch in a warning box whose text comes from localized resource
 * strings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaction logic for HostsPage.xaml
    /// </summary>
    public partial class HostsPage : UserControl
    {
        public HostsPage()
        {
            // Builds the element tree from the compiled XAML, fills the named fields and attaches
            // the handlers below. Until this runs, no element exists and no event can reach this
            // class.
            InitializeComponent();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void addSite_Click(object sender, RoutedEventArgs e)
        {

        }

        private void removeSite_Click(object sender, RoutedEventArgs e)
        {

        }

        
        private void _splitButtonBrowsers_Click_1(object sender, RoutedEventArgs e)
        {
        }

        private void browserList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {

        }

        private void phpinfocall_Click_1(object sender, RoutedEventArgs e)
        {
        }

        private void xipioforthisnetwork_Click(object sender, RoutedEventArgs e)
        {
        }

        private void browseropenxipio_Click(object sender, RoutedEventArgs e)
        {
        }

        private void openxipio_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void showlocation_Click(object sender, RoutedEventArgs e)
        {  
        }

        private void chooseserverdisklocation_Click(object sender, RoutedEventArgs e)
        {
        }

        private void lstAliases_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
       
        private void addalias_Click_1(object sender, RoutedEventArgs e)
        {

        }

        private void removeAlias_Click_1(object sender, RoutedEventArgs e)
        {
        }

        private void Apachealloptions_Click(object sender, RoutedEventArgs e)
        {
        } 

        /// SSL/////////

        private void selectcertificatefile_Click(object sender, RoutedEventArgs e)
        {

        }

        private void selectcertificatekeyfile_Click(object sender, RoutedEventArgs e)
        {

        }

        private void createselfsignedkeycertificate_Click(object sender, RoutedEventArgs e)
        {

        }

        private void addNewPackage_Click(object sender, RoutedEventArgs e)
        {

        }

        private void removeInstalledPackage_Click(object sender, RoutedEventArgs e)
        {

        }
        private void lstInstalledPackages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void lstInstalledPackages_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }


        /// <summary>
        /// Preview events tunnel from the root down, so this runs before the list's own left-button
        /// handling; setting Handled on the arguments would stop that handling.
        /// </summary>
        private void ListViewBrowsers_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
        }

        private void OpenBrowserWasNotSuccessfull(Exception e)
        {
            // Shows a modal dialog with a single OK button and blocks the calling thread until the
            // user closes it. The text and caption come from the resource file, so they follow the
            // current UI culture.
            MessageBox.Show(Properties.Resources.ControlPanel_ErrorBrowserOpen, Properties.Resources.ControlPanel_OpenSite, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
