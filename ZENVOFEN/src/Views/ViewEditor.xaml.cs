/*
 * Runs an editor window for one virtual host around a Workspace that serves as its data context.
 * The constructor picks the editor's root folder and builds the Workspace. Window events then
 * drive it: Loaded registers dialogs and restores the saved docking layout, and first render
 * initializes the editor options. Closing saves the current layout and, while the window is
 * visible, only hides it. Chromium browser events copy the loading state and the main frame's HTML
 * into the workspace.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using CefSharp.Wpf;
using Infrastructure.Interfaces;
using Infrastructure.Services;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MAMPCore.Model;
using ZENVOFEN.ViewModels;
using Prism.Events;
using Xceed.Wpf.AvalonDock.Layout.Serialization;
using System.IO;
using CefSharp;
using System.Windows.Threading;
using ZENVOFEN.ViewModels.Base;

namespace ZENVOFEN.Views
{
    /// <summary>
    /// Interaction logic for ViewEditor.xaml
    /// </summary>
    [Export(typeof(ViewEditor))]
    public partial class ViewEditor : MetroWindow, IClosable
    {
        [Import]
        private IModel modeldata;
        private int defaultPort;
        private Workspace workspace;
        [Import]
        private IEventAggregator eventAggregator;
        public ViewEditor(IModel modeldata, VirtualHosts host, string selectedHostCoded, int defaultPort, IEventAggregator eventAgg)
        {
            InitializeComponent();
            this.modeldata = modeldata;
            eventAggregator = eventAgg;
            string dir = host.documentroot;
            // The editor's own root replaces the host document root only when
            // EditorDocumentRootSelected is false and a root is set; when true the host
            // documentroot is used.
            if (!host.EditorDocumentRootSelected && !string.IsNullOrEmpty(host.EditorDocumentRoot))
                dir = host.EditorDocumentRoot;

            // The Workspace gets both the host's documentroot and the chosen dir, so picking the
            // editor root above changes only the dir argument.
            workspace = new Workspace(modeldata, eventAggregator, host.servername, host.documentroot, host.hostip, host.sslenabled, defaultPort, DialogCoordinator.Instance, dir, host);
            // DataContext must be set here because the Loaded handler registers it with
            // DialogParticipation.
            DataContext = this.workspace;

            this.Closing += ViewEditor_Closing;


            Loaded += ViewEditor_Loaded;

            Activated += ViewEditor_Activated;
        }

        /// <summary>
        /// A message queued on the workspace is shown once, under the title "File is not saved",
        /// when the window next comes to the front.
        /// </summary>
        private void ViewEditor_Activated(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(workspace.MessageOnActivate))
            {
                workspace.ShowMessageActivated(workspace.MessageOnActivate, "File is not saved");
                // Clearing the message means later activations don't show it again, and the first
                // file with IsDirty true becomes the active document.
                workspace.MessageOnActivate = null;
                FileBaseViewModel f = workspace.Files.Select(x => x).Where(x => x.IsDirty == true).ToList().First();
                workspace.ActiveDocument = f;
            }
        }

        /// <summary>
        /// Window loaded event to register dialog coordinator
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewEditor_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

            // Registering the workspace as this window's dialog context lets its
            // DialogCoordinator.Instance calls open their dialogs over this window.
            DialogParticipation.SetRegister(this, this.DataContext);

            // The host's saved layout opens its documents again; with none, the index file is
            // offered.
            workspace.ADLayout.LoadLayoutCommand.Execute(this.mydockingmanager);

        }
        /// <summary>
        /// This runs after the first render, so editor options are set up after the Loaded handler
        /// has restored the layout.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            workspace.InitilizeEditorOptions();
        }

        /// <summary>
        /// Before window "X" closes, call save layout command and hide window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewEditor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The docking manager's current layout is written to an XML string in memory, then
            // passed to the workspace's save command.
            string curLayout = string.Empty;
            using (StringWriter writer = new StringWriter())
            {
                XmlLayoutSerializer layoutSerializer = new XmlLayoutSerializer(this.mydockingmanager);
                layoutSerializer.Serialize(writer);
                curLayout = writer.ToString();

            }

            workspace.ADLayout.SaveLayoutCommand.Execute(curLayout);


            // While the window is visible the close is cancelled and the window hidden, so the
            // same instance and workspace can be shown again. When the window is already hidden
            // the close goes ahead, but the layout above has still been saved.
            if (this.IsVisible)
            {
                e.Cancel = true;
                this.Hide();
            }

        }

        private void browser_LoadingStateChanged(object sender, CefSharp.LoadingStateChangedEventArgs e)
        {
            var chromiumBrowser = sender as ChromiumWebBrowser;
            if (chromiumBrowser != null)
            {
                // CefSharp raises loading events off the UI thread, so the browser is read inside
                // Dispatcher.Invoke.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    Debug.WriteLine(chromiumBrowser.WebBrowser.ToString());

                    IBrowser browser = chromiumBrowser.WebBrowser.GetBrowser();
                    int identifier = chromiumBrowser.WebBrowser.GetBrowser().GetHashCode();
                    IBrowserHost host = chromiumBrowser.WebBrowser.GetBrowser().GetHost();
                }));
            }
            // The loading flag mirrors e.IsLoading; it is true while a load is in progress.
            if (e.IsLoading)
            {
                workspace.FileStats.IsBrowserLoading = true;
            }


            else
            {
                workspace.FileStats.IsBrowserLoading = false;
            }

        }
        /// <summary>
        /// Works like the main browser handler but sets the flag on the workspace's CustomBrowser
        /// instead of FileStats.
        /// </summary>
        private void browsercustom_LoadingStateChanged(object sender, CefSharp.LoadingStateChangedEventArgs e)
        {
            if (e.IsLoading)
            {
                workspace.CustomBrowser.IsBrowserLoading = true;
            }


            else
            {
                workspace.CustomBrowser.IsBrowserLoading = false;
            }
        }


        private void browser_FrameLoadEnd(object sender, CefSharp.FrameLoadEndEventArgs e)
        {
            // Only the top-level document is read; subframe loads are ignored.
            if (e.Frame.IsMain)
            {
                // Get the page source and hand it to the file statistics
                Debug.WriteLine(e.Frame.Identifier.ToString());

                e.Frame.GetSourceAsync()
                    .ContinueWith(taskHtml =>
                    {
                        var html = taskHtml.Result;
                        if (workspace != null)
                        {

                            // The continuation runs off the UI thread, so the HTML is marshalled
                            // back before PageHTML is set.
                            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {

                                workspace.FileStats.PageHTML = html;
                            }));
                        }


                    });


            }
        }
    }
}
