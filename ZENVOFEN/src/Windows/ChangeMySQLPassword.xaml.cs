/*
 * Dialog that validates a new MySQL password and writes it, converted by basicconverttoenc, into
 * the AppSettings it was given. It exposes changePassword and newPassword for the caller to read
 * after it closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MAMPCore.Model;
using MAMPCore;
using MAMPCore.Utility;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for ChangeMySQLPassword.xaml
    /// </summary>
    public partial class ChangeMySQLPassword : WindowBase
    {

        private AppSettings data { get; set; }
        public Boolean changePassword { get; set; }
        public String newPassword { get;  set; }

        public ChangeMySQLPassword(AppSettings data)
        {
            this.InitializeComponent();
            this.DataContext = data;

            this.data = data;
            changePassword = false;
        }

        /// <summary>
        /// changePassword is reset first, so any failed attempt leaves it false. A password needs
        /// at least 4 characters and must equal the confirmation box; only then is the setting
        /// updated and the window closed.
        /// </summary>
        private void confirmchange_Click(object sender, RoutedEventArgs e)
        {
            changePassword = false;

            if (newpasswordtext.Password.Length  < 4)
            {
                MessageBox.Show(ZENVOFEN.Properties.Resources.ChangeMySQL_PassLen, ZENVOFEN.Properties.Resources.ChangeMySQL_ErrorCaption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (newpasswordtext.Password != confirmpasswordtext.Password)
            {
                MessageBox.Show(ZENVOFEN.Properties.Resources.ChangeMySQL_NewNotMatch, ZENVOFEN.Properties.Resources.ChangeMySQL_ErrorCaption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                this.changePassword = true;
                this.newPassword = newpasswordtext.Password;

                // The converted value is written straight into the shared settings object, while
                // the plain text stays only in newPassword.
                this.data.mysqlpassword = this.newPassword.basicconverttoenc();
                this.Close();

            }
        }

        private void cancelchange_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
