using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Infrastructure.Services;
using ModuleDynDNS.ViewModels;

namespace ModuleDynDNS.Views
{
    /// <summary>
    /// Interaction logic for ViewDynDNS.xaml
    /// </summary>
    [Export(typeof(ViewDynDNS))]
    public partial class ViewDynDNS : UserControl
    {
        public ViewDynDNS()
        {
            InitializeComponent();
            passwords = new DynDNSPasswords(dnsomaticpassword, noippassword, dyndnspassword, easydyndnspassword);
            dnsstart = new[] { dnsstartoff, dnsstartonmamp, dnsstartonsystem };
        }

        private DynDNSPasswords passwords;

        /// <summary>
        /// The start type's radios in the order of DnsStartType: 0 off, 1 with MAMP, 2 with the system.
        /// </summary>
        private RadioButton[] dnsstart;

        private IModel data
        {
            get { return DataContext is ViewDynDNSViewModel ? ((ViewDynDNSViewModel)DataContext).data : null; }
        }

        /// <summary>
        /// The providers' passwords and the start type: each shown view gives the boxes the model's
        /// passwords and checks the radio of its DnsStartType, and Password_Changed and dnsstart_Click
        /// hand the changes back.
        /// </summary>
        private void ViewDynDNS_Loaded(object sender, RoutedEventArgs e)
        {
            passwords.Show(data);
            dnsstart[data.DnsStartType].IsChecked = true;
        }

        private void dnsstart_Click(object sender, RoutedEventArgs e)
        {
            data.DnsStartType = Array.IndexOf(dnsstart, sender);
        }

        private void Password_Changed(object sender, RoutedEventArgs e)
        {
            passwords.Store(data);
        }

        private void Hyperlink_RequestNavigate_4(object sender, RequestNavigateEventArgs e)
        {
            // This address repeats the XAML NavigateUri, which this handler ignores; keep both in
            // step.
            OpenDocumentOnSystem("http://www.dnsomatic.com");
        }

        private void Hyperlink_RequestNavigate_3(object sender, RequestNavigateEventArgs e)
        {
            OpenDocumentOnSystem("http://www.noip.com");
        }

        /// <summary>
        /// Any failure to launch the page is swallowed and reported as false, so a link click
        /// cannot throw.
        /// </summary>
        protected bool OpenDocumentOnSystem(string page)
        {
            try
            {           
                Process.Start(page);
                return true;
            }
            catch (Exception)
            { }
            return false;
        }
    }    
}
