/*
 * Collects certificate subject details for a virtual host, asks for an output folder and starts
 * creating a certificate and key named after the host's server name. A fresh SSLCreationParameters
 * becomes the data context once content renders. The confirm handler checks the input, shows the
 * wait overlay, fixes the file paths and passes two callbacks to CreateSSLRequestWithV3Data.
 * ResultOk writes those paths into the host and closes the window. ResultExc clears the paths and
 * reports the failure, and the window stays open. Both callbacks marshal their UI work through the
 * dispatcher, so they may run off the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MAMPCore.Utility;
using MAMPCore.Model;
using MAMPCore.Settings;
using ZENVOFEN.Properties;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceProcess;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Net.NetworkInformation;
using Prism.Events;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Shell;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for SSLCreateCertificateWindow.xaml
    /// </summary>
    public partial class SSLCreateCertificateWindow : WindowBase
    {
        /// <summary>
        /// The host the certificate is for: its servername names both files, and on success it
        /// receives their full paths.
        /// </summary>
        private VirtualHosts host;
        private SSLCreationParameters modelData { get; set; }

        /// <summary>
        /// Set in confirmchange_Click before the creation call and copied into the host by
        /// ResultOk, so they must not change while creation is running.
        /// </summary>
        private String certificatepath { get; set; }
        private String keypath { get; set; }

        public SSLCreateCertificateWindow(VirtualHosts host)
        {
            InitializeComponent();

            this.host = host;

        }

        /// <summary>
        /// On content rendered set the certificate parameters as data context
        /// </summary>
        /// <param name="e"></param>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // Because the model is created here and not in the constructor, the DataContext stays
            // unset until the content first renders.
            modelData = new SSLCreationParameters();
            this.DataContext = modelData;

        }

        /// <summary>
        /// Confirm change button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void confirmchange_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The overlay is shown first, so every early return and the catch hide it again.
                // The one exception is refusing to overwrite the key, which closes the window
                // instead.
                PleaseWaitLayer.Visibility = Visibility.Visible;

                // check parameters
                if (string.IsNullOrEmpty(countrycodetext.Text))
                {
                    // Only an empty country code is rejected; whitespace or any length of text
                    // passes this check.
                    MessageBox.Show(Properties.Resources.ExtrasIntall_addressnotvalid, "Missing parameters", MessageBoxButton.OK, MessageBoxImage.Stop);
                    PleaseWaitLayer.Visibility = Visibility.Collapsed;
                    return;
                }

                if (!EMailHelper.IsEmailAddressValid(emailssltext.Text))
                {
                    MessageBox.Show(Properties.Resources.ExtrasIntall_addressnotvalid, Properties.Resources.ExtrasIntall_addressnotvalidTitle, MessageBoxButton.OK, MessageBoxImage.Stop);
                    PleaseWaitLayer.Visibility = Visibility.Collapsed;
                    return;
                }

                // Cancelling the folder dialog throws, and the catch then shows the
                // could-not-create message. The returned folder is joined directly with the file
                // name: folder certs and server name site.local give certs\site.local.crt.
                pathtosslcert = FileManager.FixPathIfNotFinishedWithSlash(OpenFolderBrowser());

                // set passphrase
                sslpassword = Conversions.CreateRandomString();

                pathToSSLCertificate = string.Empty;
                pathToSSLKey = string.Empty;

                string servername = string.Empty;
                if (host != null)
                {
                    log.Add2Log("I", "Host server name: " + host.servername);
                    servername = host.servername;
                }
                else
                {
                    // A null host is only logged here. The host.servername reads below then throw,
                    // and the catch turns that into the could-not-create message.
                    log.Add2Log("E", "Server name is not valid.");
                }

                certificatepath = pathtosslcert + host.servername + ".crt";
                keypath = pathtosslcert + host.servername + ".key";

                // check if cert is present
                if (FileManager.FileExists(certificatepath))
                {
                    // Answering No keeps the existing file, hides the overlay and leaves the
                    // window open for another try.
                    if (MessageBox.Show("Certificate file already exists for " + host.servername + " Would you like to overwrite?", "Certificate file", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
                    {
                        PleaseWaitLayer.Visibility = Visibility.Collapsed;
                        return;
                    }
                }

                // check if key is present
                if (FileManager.FileExists(keypath))
                {
                    // Unlike the certificate check, No here closes the whole window.
                    if (MessageBox.Show("Key file already exists for " + host.servername + " Would you like to overwrite?", "Key file", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
                    {
                        Close();
                        return;
                    }
                }

                log.Add2Log("I", "Creating SSL request on path:" + pathtosslcert);


                // The host's servername is passed as well as the host, and the subject fields come
                // straight from the text boxes. Creation ends in ResultOk or ResultExc.
                CreateSSLRequestWithV3Data(host, countrycodetext.Text, statetext.Text, cityssltext.Text, organisationtext.Text, emailssltext.Text, host.servername, certificatepath, keypath, ResultOk, ResultExc);


                // The output folder is recorded only if the call returns without throwing.
                ssloutdir = pathtosslcert;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                pathToSSLCertificate = string.Empty;
                pathToSSLKey = string.Empty;

                PleaseWaitLayer.Visibility = Visibility.Collapsed;
                MessageBox.Show(Properties.Resources.SSLCreate_CouldNotCreate, Properties.Resources.SSLCreate_CouldNotCreateCaption, MessageBoxButton.OK, MessageBoxImage.Stop);

                return;
            }
        }

        /// <summary>
        /// Finished preocessing
        /// </summary>
        private void ResultOk()
        {
            // Invoke blocks the caller until the host fields are updated and the window is closed
            // on the UI thread.
            this.Dispatcher.Invoke((Action)(() =>
            {
                host.certificatefilename = certificatepath;
                host.certificatekeyfilename = keypath;
                log.Add2Log("I", "Finished creating certificate ok.");
                PleaseWaitLayer.Visibility = Visibility.Collapsed;
                this.Close();
            }));
        }

        /// <summary>
        /// Finished preocessing somthing went wrong
        /// </summary>
        private void ResultExc()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                pathToSSLCertificate = string.Empty;
                pathToSSLKey = string.Empty;
                log.Add2Log("E", "Creating certificate failed.");
                PleaseWaitLayer.Visibility = Visibility.Collapsed;
            }));
            // Shown after Invoke returns, on whichever thread called ResultExc. The window stays
            // open, so the user can try again.
            MessageBox.Show(Properties.Resources.SSL_CreateFailed, Properties.Resources.SSLCreate_WindowTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Cancel button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelchange_Click_1(object sender, RoutedEventArgs e)
        {
            // Closing here leaves the host's certificate and key file names unchanged, because
            // only ResultOk sets them.
            Close();
        }

        /// <summary>
        /// Open folder browser dialog
        /// </summary>
        private string OpenFolderBrowser()
        {
            FolderBrowserDialog FolderBrowser = new FolderBrowserDialog();
            DialogResult result = FolderBrowser.ShowDialog();
            // Any result other than OK, including Cancel, throws with the could-not-create-folder
            // text, so callers never get an empty path from here.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                return FolderBrowser.SelectedPath;

            }
            else throw new Exception(Properties.Resources.SSLCreate_CouldNotCreateFolder);
        }


    }

}
