using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace ModuleMemcached.Views
{
    /// <summary>
    /// The Memcached settings, stats and flush; the view model is attached by ViewModelLocator in
    /// the XAML.
    /// </summary>
    [Export(typeof(ViewMemcached))]
    public partial class ViewMemcached : UserControl
    {
        public ViewMemcached()
        {
            InitializeComponent();
        }
    }
}
