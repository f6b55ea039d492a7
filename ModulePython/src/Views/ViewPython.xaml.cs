/*
 * MEF-exported user control for the Python view. Its code-behind only loads the XAML, and no view
 * model is assigned here.
 */
using ModulePython.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace ModulePython.Views
{
    /// <summary>
    /// Lógica de interacción para ViewPython.xaml
    /// </summary>
    [Export(typeof(ViewPython))]
    public partial class ViewPython : UserControl
    {
        public ViewPython()
        {
            InitializeComponent();
        }
    }
}
