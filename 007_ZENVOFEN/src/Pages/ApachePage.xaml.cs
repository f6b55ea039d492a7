using System.Windows.Controls;

namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaction logic for Apache Page
    /// </summary>
    public partial class ApachePage : UserControl
    {
        /// <summary>
        /// Loads the XAML, which holds only an empty grid.
        /// </summary>
        public ApachePage()
        {
            InitializeComponent();
        }
    }
}
