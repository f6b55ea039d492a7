using System.Windows.Controls;

namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaction logic for Nginx Page
    /// </summary>
    public partial class NginxPage : UserControl
    {
        /// <summary>
        /// Loads the XAML: the settings of its server, bound to the window's model.
        /// </summary>
        public NginxPage()
        {
            InitializeComponent();
        }
    }
}
