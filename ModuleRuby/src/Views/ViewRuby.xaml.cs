/*
 * MEF-exported code-behind for the Ruby view; its constructor only loads the XAML markup.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace ModuleRuby.Views
{
    /// <summary>
    /// Interaction logic for ViewRuby.xaml
    /// </summary>
    [Export(typeof(ViewRuby))]
    public partial class ViewRuby : UserControl
    {
        public ViewRuby()
        {
            InitializeComponent();
        }
    }
}
