using System.Windows;
using System.Windows.Controls;

namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaction logic for Perl Page
    /// </summary>
    public partial class PerlPage : UserControl
    {
        /// <summary>
        /// Loads the XAML, which holds only an empty grid.
        /// </summary>
        public PerlPage()
        {
            InitializeComponent();
        }
    }
}
