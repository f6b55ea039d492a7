using System.Windows;
using System.Windows.Controls;

namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaction logic for Python Page
    /// </summary>
    public partial class PythonPage : UserControl
    {
        /// <summary>
        /// Loads the XAML, which holds only an empty grid.
        /// </summary>
        public PythonPage()
        {
            InitializeComponent();
        }
    }
}
