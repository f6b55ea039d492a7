using Infrastructure.Helpers;
using MahApps.Metro.Controls;
using MAMPCore;
using ModuleHosts.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace ModuleHosts.Views
{
    /// <summary>
    /// Interaction logic for ViewHosts.xaml
    /// </summary>
    [Export(typeof(ViewHosts))]
    public partial class ViewHosts : UserControl
    {
        /// <summary>
        /// Parameterless, so MEF can create the exported view without an importing constructor.
        /// </summary>
        public ViewHosts()
        {
            // The named XAML controls stay null until this runs.
            InitializeComponent();
        }

        private Infrastructure.Services.IModel data
        {
            get { return ((ViewHostsViewModel)DataContext).data; }
        }

        /// <summary>
        /// Turning xip.io on makes the host's xip.io address (the control panel's XioPathHandler).
        /// </summary>
        private void xipioforthisnetwork_Click(object sender, RoutedEventArgs e)
        {
            MAMPCore.Model.VirtualHosts host = data.SelectedVirtualHost;
            if (host != null && host.xipio && data.XioPathHandler != null)
                host.XipIoPath = data.XioPathHandler();
        }

        /// <summary>
        /// Entry 0 is the default version (its text the caption with the version in use): the host
        /// then names no version of its own.
        /// </summary>
        private void choosephpversionSingle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (choosephpversionSingle.SelectedIndex == 0 && data.SelectedVirtualHost != null)
                data.SelectedVirtualHost.phpversion = null;
        }

        /// <summary>
        /// The state a database's box was clicked to, which the box's command
        /// (CheckedDatabaseVirtualHostCommand) reads as the model's LastCheckBoxState right after.
        /// </summary>
        private void DatabaseCheck_Click(object sender, RoutedEventArgs e)
        {
            data.LastCheckBoxState = ((CheckBox)sender).IsChecked == true;
        }

        /// <summary>
        /// A protocol chosen in the list sets the host's remote port to that protocol's
        /// (ChangeRemoteProtocolCommand, before the choice reaches the host).
        /// </summary>
        private void RemoteProtocol_DropDownOpened(object sender, System.EventArgs e)
        {
            var model = ((FrameworkElement)sender).DataContext as Infrastructure.Services.IModel;
            if (model != null)
                model.ChangeRemoteProtocolCommand.Execute(model.SelectedVirtualHost);
        }
    }
}
