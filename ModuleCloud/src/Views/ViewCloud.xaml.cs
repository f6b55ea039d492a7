/*
 * WPF user control exported through MEF under its own type, so a composition container can supply
 * it.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;

namespace ModuleCloud.Views {
    /// <summary>
    /// Cloud settings.
    /// </summary>
    [Export(typeof(ViewCloud))]
    public partial class ViewCloud : UserControl {
        public ViewCloud() {
            // Builds the control's content from its XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
