using Infrastructure.Helpers;
using MahApps.Metro.Controls;
using MAMPCore;
using ModuleHosts.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace ModuleHosts.Views
{
    /// <summary>
    /// Interaction logic for ViewHosts.xaml
    /// </summary>
    [Export(typeof(ViewHosts))]
    public partial class ViewHosts : UserControl
    {
        /// <summary>
        /// Parameterless, so MEF can create the exported view without an importing constructor.
        /// </summary>
        public ViewHosts()
        {
            // The named XAML controls stay null until this runs.
            InitializeComponent();
        }
    }
}
