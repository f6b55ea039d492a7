using System.Windows;
using System.Windows.Controls;

namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaction logic for Ruby Page
    /// </summary>
    public partial class RubyPage : UserControl
    {
        /// <summary>
        /// Loads the XAML, which holds only an empty grid.
        /// </summary>
        public RubyPage()
        {
            InitializeComponent();
        }

    }
}
