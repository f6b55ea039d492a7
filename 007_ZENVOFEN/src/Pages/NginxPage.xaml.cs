using System.Windows.Controls;

namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaction logic for Nginx Page
    /// </summary>
    public partial class NginxPage : UserControl
    {
        /// <summary>
        /// Loads the XAML, which holds only an empty grid.
        /// </summary>
        public NginxPage()
        {
            InitializeComponent();
        }
    }
}
