/*
 * Shows a port-conflict message supplied by the caller. The yes button opens a FindFreePorts
 * window over the same model and then closes this one, while each of the three no handlers only
 * closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using Infrastructure.Services;
using MAMPCore.Model;
using MAMPCore.Utility;
using MAMPCore.Settings;
using System.Windows.Threading;
using System.Xml.Serialization;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for PortsUsedWarning.xaml
    /// </summary>
    public partial class PortsUsedWarning : WindowBase
    {
        private IModel data;
        private string message;

        public PortsUsedWarning(IModel modeldata, string message)
        {
            InitializeComponent();

            data = modeldata;
            this.message = message;

            this.txtMessage.Text = this.message;
        }

        private void yesbtn_Click_1(object sender, RoutedEventArgs e)
        {
           
            // Show is modeless, so this window closes right away instead of waiting for
            // FindFreePorts to finish.
            FindFreePorts ffp = new FindFreePorts(this.data);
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
