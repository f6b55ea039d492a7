using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace ModuleMySQL.Views
{
    /// <summary>
    /// The MySQL settings; the view model is attached by ViewModelLocator in the XAML.
    /// </summary>
    [Export(typeof(ViewMySQL))]
    public partial class ViewMySQL : UserControl
    {
        public ViewMySQL()
        {
            InitializeComponent();
        }
    }
}
