/*
 * Code-behind for the editor settings view; its MEF export lets the region manager resolve it for
 * the content region.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;

namespace ModuleEditorSettings.Views
{
    /// <summary>
    /// Interaction logic for ViewEditorSettings.xaml
    /// </summary>
    [Export(typeof(ViewEditorSettings))]
    public partial class ViewEditorSettings : UserControl
    {
        public ViewEditorSettings()
        {
            InitializeComponent();
        }
    }
}
