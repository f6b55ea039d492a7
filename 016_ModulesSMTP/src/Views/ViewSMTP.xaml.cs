using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace ModulesSMTP.Views
{
    /// <summary>
    /// Interaction logic for ViewSMTP.xaml
    /// </summary>
    [Export(typeof(ViewSMTP))]
    public partial class ViewSMTP : UserControl
    {
        /// <summary>
        /// The view model is attached by ViewModelLocator in the XAML.
        /// </summary>
        public ViewSMTP()
        {
            InitializeComponent();
        }
    }
}
