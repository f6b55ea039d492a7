using System.Windows.Controls;

namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaction logic for SMTP Page
    /// </summary>
    public partial class SMTPPage : UserControl
    {
        /// <summary>
        /// Loads the XAML: the settings of its server, bound to the window's model.
        /// </summary>
        public SMTPPage()
        {
            InitializeComponent();
        }
    }
}
