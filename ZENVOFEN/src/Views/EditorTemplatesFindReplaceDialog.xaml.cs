/*
 * A find and replace window bound to the FileViewModel it is given, so its controls act on that
 * file's document; pressing Escape closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;
using ZENVOFEN.Controls.Find;
using ZENVOFEN.ViewModels;
using Infrastructure.Services;
using ZENVOFEN.ViewModels.Base;

namespace ZENVOFEN.Views
{
    public partial class EditorTemplatesFindReplaceDialog : MetroWindow
    {
        private FileViewModel vmFileView;


        public EditorTemplatesFindReplaceDialog(FileViewModel vmFileView)
        {
            InitializeComponent();

            this.vmFileView = vmFileView;

            this.DataContext = this.vmFileView;

            // PreviewKeyDown tunnels down from the window, so Escape is seen even while a text box
            // inside has focus.
            this.PreviewKeyDown += new KeyEventHandler(CloseOnEscape);
        }

        private void CloseOnEscape(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) this.Close();
        }
    }
}
