/*
 * Partial WPF window class whose constructor builds its XAML-declared layout; it also declares
 * click handlers for yes, no and set-database buttons.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace MAMPCore.Windows
{
    /// <summary>
    /// Interaktionslogik für CloudDatabaseWarning.xaml
    /// </summary>
    public partial class CloudDatabaseWarning : WindowBase
    {
        public CloudDatabaseWarning()
        {
            // Generated WPF call that creates the controls declared in this window's XAML; it must
            // run before any named element of the window is used.
            InitializeComponent();
        }

        private void yesbtn_Click_1(object sender, RoutedEventArgs e)
        {

        }

        private void nobtn_Click_2(object sender, RoutedEventArgs e)
        {

        }

        private void SetDatabase_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
