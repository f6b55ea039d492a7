using System.Windows.Controls;

namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaction logic for MySQL Page
    /// </summary>
    public partial class MySQLPage : UserControl
    {
        /// <summary>
        /// Loads the XAML: the settings of its server, bound to the window's model.
        /// </summary>
        public MySQLPage()
        {
            InitializeComponent();
        }
    }
}
