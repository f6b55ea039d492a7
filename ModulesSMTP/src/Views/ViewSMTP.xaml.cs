using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Infrastructure.Services;
using ModulesSMTP.ViewModels;

namespace ModulesSMTP.Views
{
    /// <summary>
    /// Interaction logic for ViewSMTP.xaml
    /// </summary>
    [Export(typeof(ViewSMTP))]
    public partial class ViewSMTP : UserControl
    {
        /// <summary>
        /// The view model is attached by ViewModelLocator in the XAML.
        /// </summary>
        public ViewSMTP()
        {
            InitializeComponent();
        }

        private bool filling;

        private IModel data
        {
            get { return DataContext is ViewSMTPViewModel ? ((ViewSMTPViewModel)DataContext).data : null; }
        }

        /// <summary>
        /// The password box and the SSL/TLS list have no binding: each shown view takes the model's
        /// password and choice (SmtpSSLTypes: SSL, then plain text), and their changes go back.
        /// </summary>
        private void ViewSMTP_Loaded(object sender, RoutedEventArgs e)
        {
            if (data == null)
                return;
            filling = true;
            smtppassword.Password = data.passwordsmtp ?? string.Empty;
            smtpssl.SelectedIndex = data.sslsmtp ? 0 : 1;
            filling = false;
        }

        private void smtppassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (data != null && !filling)
                data.passwordsmtp = smtppassword.Password;
        }

        private void smtpssl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (data != null && !filling && smtpssl.SelectedIndex >= 0)
                data.sslsmtp = smtpssl.SelectedIndex == 0;
        }
    }
}
