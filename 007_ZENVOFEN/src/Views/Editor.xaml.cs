using System.Windows;

using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ZENVOFEN.Views
{
    /// <summary>
    /// Interaction logic for Editor.xaml
    /// </summary>
    public partial class Editor : Window
    {
        public Editor()
        {
            // Builds the window from its XAML; call first in the constructor.
            this.InitializeComponent();
        }
    }
}
