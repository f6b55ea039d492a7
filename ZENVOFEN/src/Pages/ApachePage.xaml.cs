using System.Windows.Controls;

namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaction logic for Apache Page
    /// </summary>
    public partial class ApachePage : UserControl
    {
        /// <summary>
        /// Loads the XAML: the settings of its server, bound to the window's model.
        /// </summary>
        public ApachePage()
        {
            InitializeComponent();
        }
    }
}
