/*
 * Code-behind for the ports user control, exported through MEF so the container can supply it; the
 * constructor only loads the XAML-defined content.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Prism.Regions;
using ModulePorts.ViewModels;

namespace ModulePorts.Views
{
    /// <summary>
    /// Interaction logic for ViewPorts.xaml
    /// </summary>
    [Export(typeof(ViewPorts))]
    public partial class ViewPorts : UserControl
    {
        public ViewPorts()
        {
            InitializeComponent();
        }
    }
}
