/*
 * User control built only from its XAML, loaded by the constructor, with no further code-behind
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZENVOFEN.UserControls
{
    /// <summary>
    /// Interaktionslogik für FileManagerUserControl.xaml
    /// </summary>
    public partial class FileManagerUserControl : UserControl
    {
        public FileManagerUserControl()
        {
            InitializeComponent();
        }
    }
}
