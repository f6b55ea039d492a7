using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using ModuleDynDNS.Views;
using System.Windows.Forms;
using ZENVOFEN.Properties;
using MAMPCore.Utility;
using Infrastructure.Aggregators;
using Infrastructure.Model;
using Infrastructure.Services;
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
            passwords = new DynDNSPasswords(dnsomaticpassword, noippassword, dyndnspassword, easydyndnspassword);
            dnsstart = new[] { dnsstartoff, dnsstartonmamp, dnsstartonsystem };
        }

        private DynDNSPasswords passwords;

        /// <summary>
        /// The start type's radios in the order of DnsStartType: 0 off, 1 with MAMP, 2 with the system.
        /// </summary>
        private System.Windows.Controls.RadioButton[] dnsstart;

        private IModel data
        {
            get { return DataContext as IModel; }
        }

        /// <summary>
        /// The providers' passwords and the start type: each box takes the model's password and the
        /// radio of its DnsStartType is checked, and Password_Changed and phpVersion_Check hand the
        /// changes back.
        /// </summary>
        private void DynDNSPage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            passwords.Show(data);
            // The page leaves the window's tree, and its DataContext, when another page is shown.
            if (data != null)
                dnsstart[data.DnsStartType].IsChecked = true;
        }

        private void Password_Changed(object sender, RoutedEventArgs e)
        {
            passwords.Store(data);
        }

        private void Hyperlink_RequestNavigate_4(object sender, RequestNavigateEventArgs e)
        {
            NetworkHelper.OpenDocumentOnSystem(e.Uri.ToString());
        }
        

        /// <summary>
        /// Keeps the log's file name and puts it into the chosen folder.
        /// </summary>
        private void dnsservicelogChooseDir_Click(object sender, RoutedEventArgs e)
        {
            ConstructFilePathsAndNames filepath = new ConstructFilePathsAndNames(data.dnsservicelogfile, null, MAMPCore.Settings.Settings.GetBaseMampPath());
            FolderBrowserDialog folderbrowser = new FolderBrowserDialog();
            folderbrowser.SelectedPath = filepath.path;
            if (folderbrowser.ShowDialog() == DialogResult.OK)
            {
                data.dnsservicelogfile = FileManager.CreateFullPath(folderbrowser.SelectedPath, filepath.filename, MAMPCore.Settings.Settings.GetBaseMampPath(), false);
            }
        }

        private void dnsservicelogOpen_Click(object sender, RoutedEventArgs e)
        {
            data.eventAggregator.GetEvent<OpenLogAggregator>().Publish(LogOpenType.DynamicDNS);
        }

        private void Hyperlink_RequestNavigate_3(object sender, RequestNavigateEventArgs e)
        {
            NetworkHelper.OpenDocumentOnSystem(e.Uri.ToString());
        }

        private void phpVersion_Check(object sender, RoutedEventArgs e)
        {
            data.DnsStartType = System.Array.IndexOf(dnsstart, sender);
        }
    }
}
