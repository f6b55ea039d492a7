/*
 * MEF-exported code-behind for the Nginx view; its constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using Infrastructure.Services;
using System.ComponentModel.Composition;

namespace ModuleNginx.Views
{
    [Export(typeof(ViewNginx))]
    public partial class ViewNginx : UserControl
    {
        public ViewNginx()
        {
            InitializeComponent();
          
        }

    }
}
