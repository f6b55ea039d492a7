using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace ModuleApache.Views
{
    /// <summary>
    /// The Apache settings; the view model is attached by ViewModelLocator in the XAML.
    /// </summary>
    [Export(typeof(ViewApache))]
    public partial class ViewApache : UserControl
    {
        public ViewApache()
        {
            InitializeComponent();
        }
    }
}
