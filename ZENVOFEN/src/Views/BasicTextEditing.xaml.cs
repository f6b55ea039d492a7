/*
 * Code-behind for a WPF window that only builds its XAML-defined content on construction and adds
 * no behaviour.
 */
using System.Windows;

using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ZENVOFEN.Views
{
    /// <summary>
    /// Interaction logic for BasicTextEditing.xaml
    /// </summary>
    public partial class BasicTextEditing : Window
    {
        public BasicTextEditing()
        {
            this.InitializeComponent();
        }
    }
}
