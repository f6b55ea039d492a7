using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using ModuleDynDNS.Views;
using System.Windows.Forms;
using ZENVOFEN.Properties;
using MAMPCore.Utility;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaktionslogik für DynDNSPage.xaml
    /// </summary>
    public partial class DynDNSPage : UserControl
    {
        /// <summary>
        /// InitializeComponent wires the Click and RequestNavigate handlers named in the XAML, so
        /// those methods must keep their names and signatures for the page to build.
        /// </summary>
        public DynDNSPage()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate_4(object sender, RequestNavigateEventArgs e)
        {
        }
        

        private void dnsservicelogChooseDir_Click(object sender, RoutedEventArgs e)
        {
        }

        private void dnsservicelogOpen_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Hyperlink_RequestNavigate_3(object sender, RequestNavigateEventArgs e)
        {
        }

        private void phpVersion_Check(object sender, RoutedEventArgs e)
        {
        }
    }
}
