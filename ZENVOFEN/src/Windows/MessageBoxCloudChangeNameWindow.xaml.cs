/*
 * Asks the user how to resolve a host whose server name differs from the name of its cloud data
 * file, and the constructor puts both names in the message. The file button publishes the host
 * through the event aggregator so that a subscriber can act on the file. The host button renames
 * the host in place to the file name without its extension and clears its CloudNameChange flag.
 * The no button just closes.
 */
namespace ZENVOFEN.Windows
{
    using Infrastructure;
    using Infrastructure.Aggregators;
    using MAMPCore.Model;
    using MAMPCore.Utility;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel.Composition;
    using Infrastructure.Model;
    using Prism.Events;

    /// <summary>
    /// Interaction logic for MessageBoxCloudChangeNameWindow.xaml
    /// </summary>
    public partial class MessageBoxCloudChangeNameWindow : WindowBase
    {
        #region Public and Private members

        private VirtualHosts host { get; set; }
        private IEventAggregator eventAggregator { get; set; }

        #endregion
    
        #region Initilization and Loading

        public MessageBoxCloudChangeNameWindow(VirtualHosts host, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.host = host;
            this.eventAggregator = eventAggregator;

            string message = string.Format("The name of host '{0}' does not match the name of its data file('{1}') on Dropbox. Which name do you want to change?",
                host.servername, FileManager.GetFileNameWithoutExtension (host.CloudNameForChangedHost));
            this.txtMessage.Text = message;
        }

        #endregion      

        #region Handle cancel ok areas

        /// <summary>
        /// No button Click handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void nobtn_Click(object sender, RoutedEventArgs e)
        {
            // Leaves the host untouched and publishes nothing.
            this.Close();           
        }

        #endregion

        private void file_Click(object sender, RoutedEventArgs e)
        {
            this.eventAggregator.GetEvent<ChangeFileNameOnCloudAggregator>().Publish(this.host);
            this.Close();
        }

        private void host_Click(object sender, RoutedEventArgs e)
        {
            // Assigning through the host property compiles only if VirtualHosts is a class, so the
            // caller's object gets the new servername and still has it after the window closes.
            this.host.servername = FileManager.GetFileNameWithoutExtension(this.host.CloudNameForChangedHost);
            this.host.CloudNameChange = false;
            this.Close();
        }

    }
}
