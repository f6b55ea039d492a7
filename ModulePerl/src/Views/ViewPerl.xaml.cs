/*
 * MEF-exported user control whose code-behind only loads its XAML layout.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace ModulePerl.Views
{
    [Export(typeof(ViewPerl))]
    public partial class ViewPerl : UserControl
    {
        public ViewPerl()
        {
            InitializeComponent();
        }
    }
}
