using System.Windows.Controls;

namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaction logic for MySQL Page
    /// </summary>
    public partial class MySQLPage : UserControl
    {
        /// <summary>
        /// Loads the XAML, which holds only an empty grid.
        /// </summary>
        public MySQLPage()
        {
            InitializeComponent();
        }
    }
}
