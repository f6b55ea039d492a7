/*
 * Dialog over a FindReplaceMgr, which is also its binding source; each button forwards to one of
 * its find or replace methods, and Escape closes the dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZENVOFEN.Controls;
using ZENVOFEN.Controls.Find;

namespace ZENVOFEN.Windows
{
    public partial class FindReplaceDialog : WindowBase
    {
        private FindReplaceMgr TheVM;
        public FindReplaceDialog(FindReplaceMgr theVM)
        {
            // DataContext is set before InitializeComponent so that bindings built from the markup
            // find the manager at once.
            DataContext = TheVM = theVM;
            InitializeComponent();
        }

        void FindNextClick(object sender, RoutedEventArgs e)
        {
            TheVM.FindNext(false);
        }

        void ReplaceClick(object sender, RoutedEventArgs e)
        {
            TheVM.Replace();
        }

        void ReplaceAllClick(object sender, RoutedEventArgs e)
        {
            TheVM.ReplaceAll(true);
        }

        void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Close();
        }

    }
}
