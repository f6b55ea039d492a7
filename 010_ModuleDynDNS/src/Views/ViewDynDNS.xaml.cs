using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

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
