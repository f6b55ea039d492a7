/*
 * Shows a port-conflict message and offers two outcomes: opening FindFreePorts with the settings,
 * start callback, PHP engine and server-running flag received here, or simply closing. The yes
 * handler opens the new window before closing this one; every no handler only closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MAMPCore.Model;
using MAMPCore.Utility;

namespace MAMPCore.Windows
{
    public partial class PortsUsedWarning : WindowBase
    {
        private MAMPSettings dataContext;
        private NetworkHelper.HandleRequestInBoolOutVoid startAppsReq;
        bool isServersRunning;
        PHPEngine phpEngine;
        string message;
        /// <summary>
        /// The arguments are kept only to pass on to FindFreePorts; the message text is shown at
        /// once.
        /// </summary>
        public PortsUsedWarning(MAMPSettings dataContext, string message, NetworkHelper.HandleRequestInBoolOutVoid startAppsReq,
                                PHPEngine phpEngine, bool isServersRunning)
        {
            InitializeComponent();
            this.dataContext = dataContext;
            this.startAppsReq = startAppsReq;
            this.isServersRunning = isServersRunning;
            this.message = message;
            this.phpEngine = phpEngine;
            txtMessage.Text = this.message;
        }

        private void yesbtn_Click_1(object sender, RoutedEventArgs e)
        {
            FindFreePorts ffp = new FindFreePorts(dataContext, startAppsReq, phpEngine, isServersRunning);
            ffp.Show();
            this.Close();
        }

        private void nobtn_Click_2(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void nobtn_Click_3(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void nobtn_Click_4(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
