/*
 * Restores and saves the editor's docking layout through two commands that the view binds to its
 * docking manager. LoadLayout lets the XML layout serializer rebuild the panes, and its callback
 * supplies the content for each element it reads. A document is matched by its ContentId, which is
 * the file path, and is reopened through the open handler. A tool is matched by its fixed
 * ContentId constant and gets the existing view model passed to the constructor. Elements with no
 * content are dropped from the layout. SaveLayout writes whatever XML the view hands it.
 */
using System.IO;
using System.Windows.Input;
using MAMPCore.Utility;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Layout.Serialization;
using ZENVOFEN.Commands;

namespace ZENVOFEN.ViewModels
{
    /// <summary>
    /// Saves and restores the editor's docking layout for a host: one XML file per host in the
    /// user's layouts folder. Restoring opens the documents the layout names again (those whose
    /// file still exists) and puts the tool panes back; when it opens no document, the host's
    /// index file is offered.
    /// </summary>
    public class AvalonDockLayoutViewModel
    {
        private readonly FileStatsViewModel fileStats;
        private readonly RecentFilesViewModel recentFiles;
        private readonly PHPOutputViewModel phpOutput;
        private readonly ApacheLogOutputViewModel apacheOutput;
        private readonly CustomBrowserViewModel customBrowser;
        private readonly MySQLLogOutputViewModel mySQLOutput;
        private readonly Workspace.OpenHandler open;
        private readonly Workspace.OpenIndexFileOnStart openIndexOnStart;
        private readonly string hostname;

        private ICommand loadLayoutCommand;
        private ICommand saveLayoutCommand;

        public AvalonDockLayoutViewModel(FileStatsViewModel fileStats, RecentFilesViewModel recentFiles, PHPOutputViewModel phpOutput,
            ApacheLogOutputViewModel apacheOutput, Workspace.OpenHandler open, string hostname, string documentRoot,
            Workspace.OpenIndexFileOnStart openIndexOnStart, CustomBrowserViewModel customBrowser, MySQLLogOutputViewModel mySQLOutput)
        {
            this.fileStats = fileStats;
            this.recentFiles = recentFiles;
            this.phpOutput = phpOutput;
            this.apacheOutput = apacheOutput;
            this.open = open;
            this.hostname = hostname;
            this.openIndexOnStart = openIndexOnStart;
            this.customBrowser = customBrowser;
            this.mySQLOutput = mySQLOutput;
        }

        /// <summary>
        /// The host's layout file.
        /// </summary>
        public string LayoutFileName
        {
            // No separator is inserted, so for the host "localhost" the file is DirAppData +
            // "localhost.xml".
            get { return Workspace.DirAppData + hostname + ".xml"; }
        }

        /// <summary>
        /// Parameter: the docking manager to restore the host's layout into.
        /// </summary>
        public ICommand LoadLayoutCommand
        {
            // The parameter is cast with as, so anything other than a DockingManager arrives as
            // null. In that case no layout is restored, but the index-file fallback still runs.
            get { return loadLayoutCommand ?? (loadLayoutCommand = new RelayCommand(p => LoadLayout(p as DockingManager))); }
        }

        /// <summary>
        /// Parameter: the layout as XML, which replaces the host's layout file.
        /// </summary>
        public ICommand SaveLayoutCommand
        {
            // A parameter that is not a string arrives as null and is ignored by SaveLayout.
            get { return saveLayoutCommand ?? (saveLayoutCommand = new RelayCommand(p => SaveLayout(p as string))); }
        }

        private void LoadLayout(DockingManager manager)
        {
            bool documentOpened = false;
            if (manager != null && FileManager.FileExists(LayoutFileName))
            {
                var serializer = new XmlLayoutSerializer(manager);
                // The serializer calls this once for each element it reads, and setting Cancel
                // removes that element from the restored layout.
                serializer.LayoutSerializationCallback += (s, e) =>
                {
                    if (e.Model is LayoutDocument)
                    {
                        // Documents whose file was deleted or moved since the layout was saved are
                        // dropped instead of opening as empty tabs.
                        if (!string.IsNullOrEmpty(e.Model.ContentId) && FileManager.FileExists(e.Model.ContentId))
                        {
                            e.Content = open(e.Model.ContentId);
                            // The lambda captures this local, and the check below reads it after
                            // Deserialize has run the callbacks.
                            documentOpened = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else
                    {
                        // A tool id with no matching case, such as a pane that no longer exists,
                        // comes back as null and is dropped.
                        e.Content = ToolForContentId(e.Model.ContentId);
                        if (e.Content == null) e.Cancel = true;
                    }
                };
                try
                {
                    using (var reader = new StringReader(FileManager.LoadTextFromFile(LayoutFileName)))
                    {
                        serializer.Deserialize(reader);
                    }
                }
                catch (System.Xml.XmlException ex)
                {
                    // A damaged layout file is left aside: the editor starts with its default layout.
                    SimpleLogger.Add2LogDirectly("Editor layout of " + hostname + " not read: " + ex.Message);
                }
            }

            // This also runs when there is no layout file, when the manager is null, or when the
            // XML was damaged before any document was opened.
            if (!documentOpened && openIndexOnStart != null)
            {
                openIndexOnStart();
            }
        }

        private void SaveLayout(string xml)
        {
            // An empty layout leaves the previous file in place rather than wiping it.
            if (string.IsNullOrEmpty(xml)) return;
            FileManager.SaveTextToFile(LayoutFileName, xml);
        }

        /// <summary>
        /// Each tool view model sets its ContentId to its ToolContentId constant, so a new tool
        /// pane needs a case here to survive a restore.
        /// </summary>
        private object ToolForContentId(string contentId)
        {
            switch (contentId)
            {
                case FileStatsViewModel.ToolContentId: return fileStats;
                case RecentFilesViewModel.ToolContentId: return recentFiles;
                case PHPOutputViewModel.ToolContentId: return phpOutput;
                case ApacheLogOutputViewModel.ToolContentId: return apacheOutput;
                case CustomBrowserViewModel.ToolContentId: return customBrowser;
                case MySQLLogOutputViewModel.ToolContentId: return mySQLOutput;
                default: return null;
            }
        }
    }
}
