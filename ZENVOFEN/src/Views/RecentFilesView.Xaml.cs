/*
 * A WPF user control exported through MEF under its own type. It exposes a DocumentRoot string as
 * a dependency property and attaches a handler to its Loaded event once the XAML is initialised.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using ZENVOFEN.ViewModels;
using MAMPCore.Utility;
using Prism.Regions;

namespace ZENVOFEN.Views
{
    [Export(typeof(RecentFilesView))]
    public partial class RecentFilesView : UserControl
    {
        string[] LogicalDrives { get; set; }
        public string SelectedImagePath { get; set; }
        RecentFilesViewModel vm { get; set; }
        string originalText { get; set; }

        
        public string DocumentRoot
        {
            get { return (string)GetValue(DocumentRootProperty); }
            set { SetValue(DocumentRootProperty, value); }
        }
        /// <summary>
        /// Registered with a null default, so DocumentRoot reads null until it is set or bound; the
        /// CLR wrapper above goes only through GetValue and SetValue, which lets bindings and
        /// styles supply the value.
        /// </summary>
        public static readonly DependencyProperty DocumentRootProperty
            = DependencyProperty.Register("DocumentRoot", typeof(string), typeof(RecentFilesView), new PropertyMetadata(null));


        private object dummyNode = null;

        public RecentFilesView()
        {
            
            this.InitializeComponent();
            this.Loaded += RecentFilesView_Loaded;
        }


        private void RecentFilesView_Loaded(object sender, RoutedEventArgs e)
        {
            throw new Exception("Old initialization of RecentFilesViewModel is DISABLED!!!");            
        }

        private void foldersItem_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }
    }
}
