/*
 * Code-behind for a user control exported to MEF under its own type; through
 * IInteractionRequestAware, Prism popup hosting can hand it the notification and a callback that
 * closes the popup.
 */
using System;

using System.Windows.Controls;
using Prism.Interactivity.InteractionRequest;

using System.ComponentModel.Composition;

namespace ZENVOFEN.Views
{
    /// <summary>
    /// Interaction logic for HostsOverviewView.xaml
    /// </summary>
    [Export(typeof(HostsOverviewView))]
    public partial class HostsOverviewView : UserControl, IInteractionRequestAware
    {
        public HostsOverviewView()
        {
            this.InitializeComponent();
        }

        public Action FinishInteraction { get; set; }

        public INotification Notification { get; set; }
    }
}
