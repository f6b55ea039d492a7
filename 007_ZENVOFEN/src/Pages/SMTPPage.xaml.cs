using System.Windows.Controls;

namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaction logic for SMTP Page
    /// </summary>
    public partial class SMTPPage : UserControl
    {
        /// <summary>
        /// Loads the XAML, which holds only an empty grid.
        /// </summary>
        public SMTPPage()
        {
            InitializeComponent();
        }
    }
}
