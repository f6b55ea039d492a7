/*
 * A find and replace window that binds to the supplied FileViewModel, keeps a reference to the
 * Workspace and closes itself when Escape is pressed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;
using ZENVOFEN.Controls.Find;
using ZENVOFEN.ViewModels;
using Infrastructure.Services;

namespace ZENVOFEN.Views
{
    public partial class FindReplaceDialog : MetroWindow
    {
        private FileViewModel vmFileView;
        private Workspace workspace;


        public FindReplaceDialog(FileViewModel vmFileView, Workspace workspace)
        {
            InitializeComponent();

            this.vmFileView = vmFileView;
            
            this.workspace = workspace;

            this.DataContext = this.vmFileView;

            // Hooked on the preview event so the window sees Escape before any focused child
            // control can handle it.
            this.PreviewKeyDown += new KeyEventHandler(CloseOnEscape);
        }

        private void CloseOnEscape(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) this.Close();
        }
    }
}
