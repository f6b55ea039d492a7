using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace ModulePHP.Views
{
    /// <summary>
    /// The PHP settings; the view model is attached by ViewModelLocator in the XAML.
    /// </summary>
    [Export(typeof(ViewPHP))]
    public partial class ViewPHP : UserControl
    {
        public ViewPHP()
        {
            InitializeComponent();
        }
    }
}
