namespace ZENVOFEN.Views
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;

    using Infrastructure.Aggregators;
    using Infrastructure.Model;

    using MAMPCore;
    using MAMPCore.Model;
    using MAMPCore.Utility;

    using ZENVOFEN.Utility;
    using ZENVOFEN.Windows;

    /// <summary>
    /// The handlers of the host jobs that the model's events name: add, remove, aliases, the
    /// document and editor roots, opening a host, its phpinfo and its extras, and the assets.
    /// </summary>
    public partial class ControlPanel : WindowBase
    {
        /// <summary>
        /// The add-host wizard for the new host the model prepared: its pages save the host and
        /// restart the servers through ApplyChangesAndRestartServers, make its certificate through
        /// CreateSSLRequestWithV3Data and hand an extra's install result to AfterInstallHandler.
        /// </summary>
        private void ShowAddNewHostWindow(VirtualHosts host)
        {
            log.Add2Log("I", "Opening window for adding virtual host.");
            var wizard = new AddVirtualHost(this.data, log, this.eventAggregator, this.mysqlDataWatcher,
                this.CreateSSLRequestWithV3Data, this.ApplyChangesAndRestartServers, this.AfterInstallHandler);
            wizard.Owner = this;
            wizard.ShowDialog();
        }

        /// <summary>
        /// After a confirmation, removes the host: its row, aliases and packages and its manual
        /// databases' and mappings' rows from the settings database, and the host and those
        /// databases from the lists. Its MySQL databases and files stay; the servers' configuration
        /// loses the host at the next save.
        /// </summary>
        private void RemoveSite(VirtualHosts host)
        {
            if (host == null)
                return;
            if (MessageBox.Show("Do you really want to remove the host '" + host.servername + "'?\nIts files and MySQL databases are kept.",
                    "Remove host", MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
                return;

            log.Add2Log("I", "Removing host " + host.servername);
            ManualDatabasesList = data.DatabasesCollection.Where(x => x.virtualhostguid == host.GUID && x.extras == false).ToList();
            MappedDatabases = data.DatabasesMapperCollection.Where(x => x.guid_virtualhost == host.GUID).ToList();
            try
            {
                using (var context = new Infrastructure.Services.Model())
                {
                    DeleteAllManualDatabases(context, host);
                    DeleteAllMappedDatabases(context, host);

                    var stored = context.VirtualHostsData.SingleOrDefault(x => x.id == host.id);
                    if (host.id != 0 && stored != null)
                    {
                        foreach (var alias in context.VirtualHostServerAliases.Where(x => x.hostid == host.id).ToList())
                            context.VirtualHostServerAliases.Remove(alias);
                        foreach (var package in context.installedPackages.Where(x => x.virtualhostid == host.id).ToList())
                            context.installedPackages.Remove(package);
                        context.VirtualHostsData.Remove(stored);
                    }
                    context.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                log.Add2Log("E", "Could not remove host " + host.servername + ": " + FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                MessageBox.Show("Could not remove the host. Please check the log for more information.", "Remove host", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            data.HostsCollection.Remove(host);
            if (data.SelectedVirtualHost == host)
                data.SelectedVirtualHost = data.HostsCollection.FirstOrDefault();
        }

        /// <summary>
        /// A new server alias for the host: www. before its name first, then aliasN.name, for the
        /// user to change in the list.
        /// </summary>
        private void AddAliasHandler(VirtualHosts host)
        {
            if (host == null)
                return;
            string name = "www." + host.servername;
            for (int n = 1; host.VirtualHostServerAliases.Any(x => x.serveralias == name); n++)
                name = "alias" + n + "." + host.servername;

            host.VirtualHostServerAliases.Add(new VirtualHostServerAlias
            {
                hostid = host.id,
                serveralias = name,
                localnameresolution = true,
                GUID = Guid.NewGuid().ToString()
            });
        }

        /// <summary>
        /// Removes the alias from the host that holds it.
        /// </summary>
        private void RemoveAliasHandler(VirtualHostServerAlias alias)
        {
            if (alias == null)
                return;
            foreach (var host in data.HostsCollection.Where(x => x.VirtualHostServerAliases.Contains(alias)).ToList())
                host.VirtualHostServerAliases.Remove(alias);
        }

        /// <summary>
        /// A folder dialog at the host's document root; OK sets it.
        /// </summary>
        private void ChooseDocumentRootForHostInDataGrid(VirtualHosts host)
        {
            string folder = ChooseFolder(host == null ? null : host.documentroot);
            if (host != null && folder != null)
                host.documentroot = folder;
        }

        /// <summary>
        /// A folder dialog at the host's editor root; OK sets it as the editor's root.
        /// </summary>
        private void ChooseEditorRootForHostInDataGrid(VirtualHosts host)
        {
            string folder = ChooseFolder(host == null ? null : (host.EditorDocumentRoot ?? host.documentroot));
            if (host != null && folder != null)
            {
                host.EditorDocumentRoot = folder;
                host.EditorDocumentRootSelected = false;
            }
        }

        /// <summary>
        /// Shows the folder the editor opens for the host: its document root when that is chosen,
        /// else its own editor root.
        /// </summary>
        private void ShowEditorRootForHostInDataGrid(VirtualHosts host)
        {
            if (host == null)
                return;
            string folder = host.EditorDocumentRootSelected || string.IsNullOrEmpty(host.EditorDocumentRoot) ? host.documentroot : host.EditorDocumentRoot;
            if (folder != null)
                FileManager.OpenFileInExplorerWinShell(folder);
        }

        private string ChooseFolder(string start)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            if (!string.IsNullOrEmpty(start) && Directory.Exists(FileManager.LocalPath(start)))
                dialog.SelectedPath = start;
            return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : null;
        }

        /// <summary>
        /// The host's site in the system's browser.
        /// </summary>
        private void ItemOpenBrowserInDataGrid(VirtualHosts host)
        {
            if (host == null)
                return;
            OpenDocumentOnSystem(NetworkHelper.GetWebUrlForSingleVirtualHost(host, data.apacheport, data.NginxPort, data.sslport, data.NginxSSLport));
        }

        /// <summary>
        /// The selected host's site in the browser chosen from the list of browsers.
        /// </summary>
        private void OpenSelectedHostInBrowser(Browser browser)
        {
            var host = data.SelectedVirtualHost;
            if (host == null)
                return;
            string url = NetworkHelper.GetWebUrlForSingleVirtualHost(host, data.apacheport, data.NginxPort, data.sslport, data.NginxSSLport);
            if (browser == null || string.IsNullOrEmpty(browser.Path))
            {
                OpenDocumentOnSystem(url);
                return;
            }
            log.Add2Log("I", "Opening " + url + " in " + browser.Name);
            try
            {
                System.Diagnostics.Process.Start(browser.Path, "\"" + url + "\"");
            }
            catch (Exception ex)
            {
                log.Add2Log("E", "Could not start browser " + browser.Path + ": " + ex.Message);
                OpenDocumentOnSystem(url);
            }
        }

        /// <summary>
        /// The host's phpinfo page: MAMP_phpinfo.php in its document root, written when missing,
        /// opened through the host's web server.
        /// </summary>
        private void OpenPHPInfoPageForVirtualHost(VirtualHosts host)
        {
            if (host == null || string.IsNullOrEmpty(host.documentroot))
                return;
            string file = FileManager.ClearExcessBackSlashes(host.documentroot + "\\" + PhpInfoFileName);
            if (!FileManager.FileExists(file) && !FileManager.SaveTextToFile(file, "<?php phpinfo();\n"))
            {
                MessageBox.Show("Could not write the phpinfo page into the host's document root.", "phpinfo", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            OpenDocumentOnSystem(NetworkHelper.GetWebUrlForSingleVirtualHost(host, data.apacheport, data.NginxPort, data.sslport, data.NginxSSLport) + PhpInfoFileName);
        }

        private const string PhpInfoFileName = "MAMP_phpinfo.php";

        /// <summary>
        /// A host chosen in the hosts overview: selected, with the hosts page shown.
        /// </summary>
        private void SelectVirtualHostInHostsPage(VirtualHosts host)
        {
            if (host == null)
                return;
            data.SelectedVirtualHost = host;
            rbHosts.IsChecked = true;
            eventAggregator.GetEvent<SelectViewAggregator>().Publish(SelectViewType.Hosts);
            Activate();
        }

        /// <summary>
        /// Installs WordPress into an existing host through ExtrasGeneral, as the add-host wizard
        /// does, with a free database name (wordpress, wordpress_1, ...) and the wizard's admin
        /// defaults; unsaved changes are to be saved first.
        /// </summary>
        private void AddExtraToVirtualHost(VirtualHosts host)
        {
            if (host == null)
                return;
            if (data.SavingIsEnabled)
            {
                MessageBox.Show("Please save before adding an extra.", "Save", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            try
            {
                data.SelectedVirtualHost = host;
                var dbHelper = new DBHelper("127.0.0.1", "root", Conversions.basicconverttodec(data.mysqlpassword), "mysql", data.mysqlport);
                data.AddHostDatabaseName = dbHelper.CreateNewNameForDBName("wordpress");
                data.AddHostWordpressAdmin = "admin";
                data.AddHostWordpressPassword = "adminx";
                log.Add2Log("I", "Installing extra into " + host.servername + " with database " + data.AddHostDatabaseName);
                new ExtrasGeneral(data, log, eventAggregator, mysqlDataWatcher, null, this.AfterInstallHandler, this.ApplyChangesAndRestartServers).StartWordpressInstall();
            }
            catch (Exception ex)
            {
                log.Add2Log("E", "Could not install extra: " + FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                MessageBox.Show(Properties.Resources.ExtrasIntall_errorinstalling, Properties.Resources.ExtrasIntall_Installererror, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// After a confirmation, removes an installed extra: the files and folders it installed
        /// (its uninstall paths), its database (dropped as a removed database is), and its row.
        /// </summary>
        private void RemoveInstalledPackage(PackageInstalled package)
        {
            if (package == null)
                return;
            if (MessageBox.Show("Do you really want to remove '" + package.packagename + "' with its files and database?\nThis can not be undone.",
                    "Remove extra", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) != MessageBoxResult.OK)
                return;

            var host = data.HostsCollection.FirstOrDefault(x => x.installedPackages.Contains(package));
            try
            {
                foreach (string path in (package.unistallPaths ?? string.Empty).Split(',').Select(x => x.Trim().Trim('"')).Where(x => x.Length > 0))
                {
                    string local = FileManager.LocalPath(path);
                    if (Directory.Exists(local))
                        Directory.Delete(local, true);
                    else if (File.Exists(local))
                        File.Delete(local);
                }
                var database = data.DatabasesCollection.FirstOrDefault(x => x.name == package.dbname && x.extras);
                if (database != null)
                    RemoveDatabaseFromLocalMySQL(database);

                using (var context = new Infrastructure.Services.Model())
                {
                    var stored = context.installedPackages.SingleOrDefault(x => x.id == package.id);
                    if (package.id != 0 && stored != null)
                    {
                        context.installedPackages.Remove(stored);
                        context.SaveChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Add2Log("E", "Could not remove extra " + package.packagename + ": " + FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                MessageBox.Show("Could not remove the extra. Please check the log for more information.", "Remove extra", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (host != null)
                host.installedPackages.Remove(package);
        }

        private void OpenExtraInBrowser(PackageInstalled package)
        {
            if (package != null && !string.IsNullOrEmpty(package.openInBrowserUrlString))
                OpenDocumentOnSystem(package.openInBrowserUrlString);
        }

        private void OpenExtraAdminInBrowser(PackageInstalled package)
        {
            if (package != null && !string.IsNullOrEmpty(package.adminUrlString))
                OpenDocumentOnSystem(package.adminUrlString);
        }

        /// <summary>
        /// A file (or, for "folder", a folder) chosen in a dialog joins the assets.
        /// </summary>
        private void AddAsset(object type)
        {
            bool folder = string.Equals(type as string, "folder", StringComparison.OrdinalIgnoreCase);
            string path;
            if (folder)
            {
                path = ChooseFolder(null);
            }
            else
            {
                var dialog = new Microsoft.Win32.OpenFileDialog();
                path = dialog.ShowDialog(this) == true ? dialog.FileName : null;
            }
            if (string.IsNullOrEmpty(path) || data.AssetsCollection.Any(x => x.Path == path))
                return;

            data.AssetsCollection.Add(new Assets
            {
                Guid = Guid.NewGuid().ToString(),
                Name = Path.GetFileName(path.TrimEnd('\\', '/')),
                Path = path,
                IsFolder = folder
            });
        }
    }
}
