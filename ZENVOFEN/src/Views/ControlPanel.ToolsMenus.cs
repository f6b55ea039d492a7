/*
 * Backs the control panel's server, language and tools menus. Most handlers either switch pages
 * through NavigationManager or open a modal window, passing the shared data object and sometimes a
 * callback for the window to run. Template editing copies a built-in resource template into the
 * per-user templates folder, opens it for editing, then asks whether to restart before calling
 * ApplyChangesAndRestartServers. Export and import pack and unpack that same folder, with archive
 * entries under a "Templates" prefix. The MySQL check, repair and upgrade items run only while the
 * MySQL service is active. Two nginx routines build host lists grouped by PHP version; one of them
 * also writes a generated nginx configuration.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Infrastructure.Model;
using Infrastructure.Services;
using Infrastructure.Aggregators;
using AutoMapper;
using Prism.Events;
using ZENVOFEN.Navigation;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Resources;
using MahApps.Metro;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Threading;
using ZENVOFEN.Model;
using Newtonsoft.Json;
using MAMPCore.Utility;


using MAMPCore.Model;

using MAMPCore;


namespace ZENVOFEN.Views
	{
	/// <summary>
	/// Interaction logic for ControlPanel.xaml
	/// </summary>
	public partial class ControlPanel : WindowBase
		{

		private void TestNginxConfiguration() 
            {
            // The result is keyed first by an int and then by a PHP version string, each holding
            // the virtual hosts for that pair. The same dictionary is later handed to
            // NginxConfigurator as portsDictionary, so the lookup and the generated file work from
            // one snapshot.
            Dictionary<int, Dictionary<string, ICollection<VirtualHosts>>> ports = MAMPCore.Utility.PHPSettings.GetNginxPortConfigurations(9100, hostController, appDataSettings);

            var result = ports.SelectMany(x => x.Value).Where(y => y.Key == "7.0.0");
            // Flattens every port group, keeps the "7.0.0" entries, and takes the first host named
            // "host-11" that has an empty host IP and SSL enabled. First throws
            // InvalidOperationException when nothing matches, so the message box and the file
            // write below run only when such a host exists.
            var res = ports.SelectMany(x => x.Value).Where(y => y.Key == "7.0.0").SelectMany(vh => vh.Value).Where(sh => sh.servername == "host-11" && String.IsNullOrEmpty(sh.hostip) == true && sh.sslenabled == true).First();
            MessageBox.Show(res.servername);

            // Both the output path and the template text come from ConfManager for "nginx" with an
            // empty second argument.
            string confSavePath = ConfManager.GetConfSavePathForApp("nginx", "");
            string confTemplateText = ConfManager.GetConfigurationTextForApp("nginx", "");
            List<string> modulesPhp = MAMPCore.Utility.PHPSettings.InitPhpSettings();


            // Both FastCGI caching flags are off. The active PHP version comes from
            // appDataSettings. The localhost document root may be null when no host with id 1
            // exists.
            NginxConfigurator nc = new MAMPCore.Utility.NginxConfigurator(appDataSettings, hostController, MAMPCore.Settings.Settings.GetBaseMampPath(), fastCgiCaching:false, FastCgiCachingSSL:false, phpmoduleslist: modulesPhp, activephpver:appDataSettings.phpversion, localHostDocumentRoot: this.GetLocalHostDocumentRoot(), portsDictionary:ports);
            
            SimpleLogger.Add2LogDirectly("Generate Server Blocks for nginx section.");
            // GenerateHostsSection takes the template text and returns it with the server blocks
            // inserted. That result is cleaned by CleanConfigFileTextFromExccess and then written
            // to confSavePath.
            confTemplateText = nc.GenerateHostsSection(confTemplateText);

            FileManager.SaveTextToFile(confSavePath, FileManager.CleanConfigFileTextFromExccess(confTemplateText));
            }

		/// <summary>
		/// Groups virtual hosts by PHP version and shows each group in a warning message box; this
		/// routine writes no files.
		/// </summary>
		private void TestNginxConfiguration_OLD()
			{
			// Only hosts with a non-empty phpversion are considered here. Hosts that follow the
			// active version are gathered separately further down.
			ICollection<VirtualHosts> virtualHosts = hostController.virtualHosts.Where(x => !String.IsNullOrEmpty(x.phpversion)).ToList();
			Dictionary<string, List<VirtualHosts>> phpVersionVirtualHostDictionary = new Dictionary<string, List<VirtualHosts>>();
			Dictionary<string, ICollection<VirtualHosts>> phpVersionByVirtualHostDictionary = new Dictionary<string, ICollection<VirtualHosts>>();

			// The active version is inserted first, so its group is listed first in the message.
			phpVersionVirtualHostDictionary.Add(appDataSettings.phpversion, new List<VirtualHosts>()); 
			foreach (VirtualHosts item in virtualHosts) 
				{
				if (!String.IsNullOrEmpty(item.phpversion) && !String.IsNullOrWhiteSpace(item.phpversion)) // active php version returns empty string
					{
					if (item.phpversion != appDataSettings.phpversion)
						{ phpVersionVirtualHostDictionary.Add(item.phpversion, new List<VirtualHosts>()); }
					}
				}
			ICollection<String> phpVersions = new List<String>();
			foreach (KeyValuePair<string, List<VirtualHosts>> item in phpVersionVirtualHostDictionary)
				{
				phpVersions.Add(item.Key);
				}
			// The double negation keeps hosts whose phpversion is null, empty or whitespace, plus
			// hosts set explicitly to the active version. Example: with active "7.0.0", hosts with
			// "" and "7.0.0" both go under "7.0.0", while a host with "5.6" is picked up by the
			// loop below.
			ICollection<VirtualHosts> activephpvirtualhosts = hostController.virtualHosts.Where(x => !(!String.IsNullOrEmpty(x.phpversion) && !String.IsNullOrWhiteSpace(x.phpversion)) || x.phpversion == appDataSettings.phpversion).ToList();
			phpVersionByVirtualHostDictionary.Add(appDataSettings.phpversion, activephpvirtualhosts);
			foreach (String phpVersionString in phpVersions)
				{
				// The active version already has its list from the query above, so it is skipped
				// here.
				if(phpVersionString != appDataSettings.phpversion)
					{
					ICollection<VirtualHosts> tmpList = hostController.virtualHosts.Where(x => x.phpversion == phpVersionString).ToList();
					phpVersionByVirtualHostDictionary.Add(phpVersionString, tmpList);
					}
				}

			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, ICollection<VirtualHosts>> hostpair in phpVersionByVirtualHostDictionary)
				{
				// Each group starts with its version wrapped in "<>", followed by one line per
				// host giving servername, hostip and phpversion separated by spaces.
				sb.AppendLine("<>" + hostpair.Key + "<>");
				foreach (VirtualHosts host in hostpair.Value)
					{
					sb.AppendLine(host.servername + " " + host.hostip + " " + host.phpversion);
					}
				}
		
			MessageBox.Show(sb.ToString(), "carmack", MessageBoxButton.OK, MessageBoxImage.Warning);
			}




		/// <summary>
		/// Callers such as TestNginxConfiguration receive null here and must accept it; the error
		/// is logged before returning.
		/// </summary>
		private string GetLocalHostDocumentRoot()
			{
			VirtualHosts localHost = GetLocalHost();
			if (localHost != null) return localHost.documentroot;
			else
				{
				MAMPCore.Utility.SimpleLogger.Add2LogDirectly("ERROR: It returns null for localhost.");
				return null;
				}
			}

		private VirtualHosts GetLocalHost()
			{
			// SingleOrDefault returns null when no host has id 1 and throws
			// InvalidOperationException when more than one does, so id 1 is expected to be unique.
			VirtualHosts localHost = hostController.virtualHosts.SingleOrDefault(x => x.id == 1);
			return localHost; // returns null if does not exists and not first or default because we can get an invalid first that did not last in database
			}


		/// <summary>
		/// These navigation handlers each map one menu item to one PageSelect value and keep no
		/// state of their own.
		/// </summary>
		private void ApacheCtl_Click(object sender, RoutedEventArgs e)
			{
					NavigationManager.NavigateToPage(PageSelect.Apache);
			}


		private void NginxCtl_Click(object sender, RoutedEventArgs e)
			{
			NavigationManager.NavigateToPage(PageSelect.Nginx);
		}

		private void MySQLCtl_Click(object sender, RoutedEventArgs e)
			{
			NavigationManager.NavigateToPage(PageSelect.MySQL);
		}

		private void DNSCtl_Click(object sender, RoutedEventArgs e)
			{
			NavigationManager.NavigateToPage(PageSelect.DynDNS);
		}

		private void SMTPCtl_Click(object sender, RoutedEventArgs e)
			{
		   NavigationManager.NavigateToPage(PageSelect.SMTP);

		}

		/// <summary>
		/// Copies the full model onto ModelSmallForJson with AutoMapper and serializes it as
		/// indented JSON to a fixed path.
		/// </summary>
		private void SaveDataToJsonExperminental(Infrastructure.Services.Model data)
			{
			ModelSmallForJson modelSmall = new ModelSmallForJson();
			// Reset clears the static Mapper configuration, and Initialize then registers only the
			// Model-to-ModelSmallForJson map, so the Map call below uses that single mapping.
			Mapper.Reset(); Mapper.Initialize(cfg => cfg.CreateMap<Infrastructure.Services.Model, ModelSmallForJson>());
			modelSmall = Mapper.Map<Infrastructure.Services.Model, ModelSmallForJson>(data);

			string json = JsonConvert.SerializeObject(modelSmall, Newtonsoft.Json.Formatting.Indented);
			//save to file
			FileManager.SaveTextToFile(@"d:\data.json", json);
			}



		private void OpenPortsPage_Click(object sender, RoutedEventArgs e)
		{

					NavigationManager.NavigateToPage(PageSelect.Ports);

		}

		private void OpenEditorPage_Click(object sender, RoutedEventArgs e)
			{
			}

		private void OpenHostsPage_Click(object sender, RoutedEventArgs e)
			{
				   // Unlike the other page handlers, the hosts view is chosen through
				   // SelectPageBasedOnType with a SelectViewType value.
				   SelectPageBasedOnType(SelectViewType.Hosts);

		}


		private void PHPCtl_Click(object sender, RoutedEventArgs e)
			{
			NavigationManager.NavigateToPage(PageSelect.PHPLang);
		}

		private void PythonCtl_Click(object sender, RoutedEventArgs e)
			{
			NavigationManager.NavigateToPage(PageSelect.PythonLang);
		}

		private void PerlCtl_Click(object sender, RoutedEventArgs e)
			{
			NavigationManager.NavigateToPage(PageSelect.PerlLang);
		}
		
		private void RubyCtl_Click(object sender, RoutedEventArgs e)
			{
			NavigationManager.NavigateToPage(PageSelect.RubyLang);
		}



		/// <summary>
		/// Opens a per-user copy of a server template in the modal editor window and offers a
		/// server restart once a save happens.
		/// </summary>
		private void MenuItem_Template_Click(object sender, RoutedEventArgs e)
			{

			Debug.WriteLine(sender.ToString());
			// The direct cast throws InvalidCastException for a sender that is not a MenuItem, so
			// the null check below only catches a null sender.
			MenuItem cmdBtn = (MenuItem)sender;

			if (cmdBtn != null)
				{
				// The warning appears while WarningTemplateEdit is set. Cancelling it ends the
				// handler, and ticking its checkbox clears the flag so later edits skip the
				// warning.
				if (this.data.WarningTemplateEdit)
					{
					Windows.MessageBoxWithCheckBox messageboxwindow = new Windows.MessageBoxWithCheckBox(this.data, Properties.Resources.ControlPanel_TemplateMessageWarning, Properties.Resources.ControlPanel_TemplateChange, Properties.Resources.MAMPPRO_Warning, Properties.Resources.Template_WarningConfirmClose, false, !this.data.WarningTemplateEdit, true, false);
					var warningResult = messageboxwindow.ShowDialog();
					if (messageboxwindow.DialogResult != true) return;
					this.data.WarningTemplateEdit = !messageboxwindow.OptionChecked;
					
					}

				string templateConfigFile = String.Empty;
				Debug.WriteLine(cmdBtn.Name.ToString());
		
				// The menu item's Name selects the template file name. A name matching no branch
				// leaves templateConfigFile empty, so the path below becomes the templates folder
				// itself.
				if (cmdBtn.Name.ToString() == "apacheConf")
					{
					templateConfigFile = "httpd.conf";
					}
				else if (cmdBtn.Name.ToString() == "apacheConfSSL")
					{
					templateConfigFile = "httpd-ssl.conf";
					}
				else if (cmdBtn.Name.ToString().StartsWith("php"))
					{
					// Every "x" in the name becomes a dot before ".ini" is appended. For example,
					// "php7x0x0" gives "php7.0.0.ini".
					String templateFile = cmdBtn.Name.ToString().Replace("x", ".") + ".ini";
					templateConfigFile = templateFile;
					}
				else if (cmdBtn.Name.ToString() == "nginxconf")
					{
					templateConfigFile = "nginx.conf";
					}
				else if (cmdBtn.Name.ToString() == "mysqlconf")
					{
					templateConfigFile = "my.ini";
					}



				string configSourcePath = MAMPCore.Settings.Settings.GetCurrentUserTemplatesFolder() + templateConfigFile;
				// The built-in template is copied only when the user has no copy yet, so earlier
				// edits survive. When no resource exists for that name, the generic
				// php.default.ini template is written instead.
				if (!File.Exists(configSourcePath))
					{
					ResourceManager resourceManager = new ResourceManager();
					String template = ResourceManager.GetResourceText("MAMPCore.Resources.Templates." + templateConfigFile);
					if (template == null) { template = ResourceManager.GetResourceText("MAMPCore.Resources.Templates.php.default.ini"); }
					FileManager.SaveTextToFile(configSourcePath, template);
					}


				// The editor also receives AfterTemplateEditSave as a callback. After the dialog
				// closes, templateSaved decides whether the restart prompt runs here as well.
				EditorTemplates edittemplateswindow = new EditorTemplates(this.data, configSourcePath, AfterTemplateEditSave);

				
				var result = edittemplateswindow.ShowDialog();


				

				if (edittemplateswindow.templateSaved)
					{
					AfterTemplateEditSave(false);
					}


				}
			}

		private void AfterTemplateEditSave(bool servers)
			{
				// Changes are applied whichever way the user answers; the answer only sets the
				// third argument of ApplyChangesAndRestartServers, true for a restart.
				if (this.ShowAlertTemplateRestartDialog())
					ApplyChangesAndRestartServers(null, null, true, null);
				else
					ApplyChangesAndRestartServers(null, null, false, null);
			
			}

		/// <summary>
		/// Shows a dialog windows for asking if user wants to restart servers after applying changes.
		/// </summary>
		private bool ShowAlertTemplateRestartDialog()
			{
			if (MessageBox.Show(Properties.Resources.ControlPanel_restartservers, Properties.Resources.ControlPanel_AlertTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
				{
				return true;
				}
			else return false;

			}



		/// <summary>
		/// Opens a template in the editor page rather than in a modal window.
		/// </summary>
		private void MenuItem_Template_Click2(object sender, RoutedEventArgs e)
			{

			Debug.WriteLine(sender.ToString());
			MenuItem cmdBtn = (MenuItem)sender;

			if (cmdBtn != null)
				{
				if (this.data.WarningTemplateEdit)
					{
					Windows.MessageBoxWithCheckBox messageboxwindow = new Windows.MessageBoxWithCheckBox(this.data, Properties.Resources.ControlPanel_TemplateMessageWarning, Properties.Resources.ControlPanel_TemplateChange, Properties.Resources.MAMPPRO_Warning, Properties.Resources.Template_WarningConfirmClose, false, !this.data.WarningTemplateEdit, true, false);
					var result = messageboxwindow.ShowDialog();
					if (messageboxwindow.DialogResult != true) return;
					this.data.WarningTemplateEdit = !messageboxwindow.OptionChecked;
					
					}
		
				Debug.WriteLine(cmdBtn.Name.ToString());
		
				bool copyTemplateFile = true;

				String templateMenuItem = null;
				if (cmdBtn.Name.ToString() == "apacheConf")
					{
					templateMenuItem = "httpd.conf";
					}
				else if (cmdBtn.Name.ToString() == "apacheConfSSL")
					{
					templateMenuItem = "httpd-ssl.conf";
					}
				else if (cmdBtn.Name.ToString().StartsWith("php"))
					{
					String templatephp = cmdBtn.Name.ToString().Replace("x", ".") + ".ini";
					templateMenuItem = templatephp;
					}
				else if (cmdBtn.Name.ToString() == "mysqlconf")
					{
					templateMenuItem = "my.ini";
					}
				else if (cmdBtn.Name.ToString() == "nginxconf")
					{
					templateMenuItem = "nginx.conf";
					}

				// Unlike MenuItem_Template_Click, an unrecognised menu name throws here instead of
				// falling through with an empty file name.
				if (templateMenuItem == null) { throw new Exception("Template file is missing command name to open template file"); }


				ResourceManager resourceManager = new ResourceManager();
				String template = ResourceManager.GetResourceText("MAMPCore.Resources.Templates." + templateMenuItem);
				if (template == null) { template = ResourceManager.GetResourceText("MAMPCore.Resources.Templates.php.default.ini"); }
				String templateInFile = MAMPCore.Settings.Settings.GetCurrentUserTemplatesFolder() + templateMenuItem;
				// The resource text is written on every call, replacing whatever the user's copy
				// held before it opens in the editor.
				FileManager.SaveTextToFile(templateInFile, template);

			
				// The tab is added before navigating, so the editor page already shows the file
				// when it appears.
				NavigationManager.pageEditor.AddTabItem(templateInFile);
				NavigationManager.NavigateToPage(PageSelect.Editor);
				

				}
			}

		


		private void MenuItem_Develeopment_Settings(object sender, RoutedEventArgs e)
			{
			// After confirmation, this deletes the user templates, sets ports 8888 for Apache,
			// 8890 for SSL and 8889 for MySQL, turns off system start, sets StopWhenMAMPStop, and
			// applies with a restart.
			Windows.MessageBoxWithCheckBox ps = new Windows.MessageBoxWithCheckBox(this.data, Properties.Resources.ControlPanel_Factorysettings, caption: Properties.Resources.ControlPanel_SettingsChanged, hasNoIcon:true);
			var result = ps.ShowDialog();
			if (ps.DialogResult == true)
				{
				log.Add2Log("I", "MAMP PRO is resetting to development settings.");


				//Delete template files
				DeleteCurrentUserTemplateFiles();

				//Set development settings
				this.data.apacheport = 8888;
				this.data.sslport = 8890;
				this.data.mysqlport = 8889;
				this.data.SystemStartApacheMySQL = false;
				this.data.StopWhenMAMPStop = true;

				ApplyChangesAndRestartServers(null, null, true, null);

				}
			}


		/// <summary>
		/// Deletes current user template files. Next time when they you open the temaplate will be overriden with template from resources.
		/// </summary>
		private void DeleteCurrentUserTemplateFiles()
			{
			// Every file matching "*.*" in the templates folder is deleted. Each result is logged
			// with "I" or "E", and a failed delete does not stop the loop. Afterwards the template
			// handlers fall back to the built-in resources.
			foreach (string filename in FileManager.GetAllFileNamesFromDirectoryWithFileMask(MAMPCore.Settings.Settings.GetCurrentUserTemplatesFolder(), "*.*"))
				{
				string pathTodelete = FileManager.ClearExcessBackSlashes(MAMPCore.Settings.Settings.GetCurrentUserTemplatesFolder() + filename);
				if (FileManager.DeleteFile(pathTodelete))
					log.Add2Log("I", "Deleted template file:" + pathTodelete);
				else log.Add2Log("E", "Could not delete template file:" + pathTodelete);
				}

			}




		private void MenuItem_Live_Settings(object sender, RoutedEventArgs e)
			{

			}

		private void menubackup_Click_1(object sender, RoutedEventArgs e)
			{
			// The backup window receives StartApps as its callback, while the restore window below
			// receives DoSaveAppDataAndStartApps.
			Windows.BackupWindow backUpWindow = new Windows.BackupWindow(this.data, this.StartApps);
			backUpWindow.Owner = this;
			
			backUpWindow.ShowDialog();



			}

		private void menurestore_Click_1(object sender, RoutedEventArgs e)
			{
			Windows.RestoreWindow restoreWindow = new Windows.RestoreWindow(this.data, this.DoSaveAppDataAndStartApps);
			restoreWindow.Owner = this;
			

			restoreWindow.ShowDialog();

			}

		private void DoSaveAppDataAndStartApps()
			{
			// Apps start only after SaveAppData reports success.
			if (!this.SaveAppData()) return; 
			this.StartApps();
			}

		private void Button_Click_7(object sender, RoutedEventArgs e)
			{


			}

		private void MenuItem_Click_7(object sender, RoutedEventArgs e)
			{
			// The preferences window receives both the shared data object and the event
			// aggregator.
			Windows.Preferences preferences = new Windows.Preferences(this.data, this.eventAggregator);
			preferences.Owner = this;
			var result = preferences.ShowDialog();
			}

		private void menuexport_Click_1(object sender, RoutedEventArgs e)
			{
			this.ExportTemplates();
			}

		private void menuimport_Click_1(object sender, RoutedEventArgs e)
			{
			// Import overwrites the user templates, so it runs only after a Yes answer.
			if (MessageBox.Show(Properties.Resources.ControlPanel_importsettings, Properties.Resources.ControlPanel_importsettingsTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
				{
				this.ImportTemplates();
				}
			}

		private void ExportTemplates()
			{

			// Suggested file name shown in the save dialog; it is replaced by the path the user
			// picks.
			String filenameOfExportFile = "templatesexport.bak";
			Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
			dlg.FileName = filenameOfExportFile; // Default file name
			dlg.Filter = Properties.Resources.ControlPanel_BackupFilterMask;
			dlg.FilterIndex = 0;
			dlg.RestoreDirectory = true;
			// ShowDialog returns false when the user cancels, so nothing is written in that case.
			if (dlg.ShowDialog().Value)
				{
				filenameOfExportFile = dlg.FileName;
				// Any file already at the chosen path is removed first, so ZipAppendDirectory
				// never finds an earlier file there.
				if (File.Exists(filenameOfExportFile)) { File.Delete(filenameOfExportFile); }

				string directory = dlg.InitialDirectory;
				string path = MAMPCore.Settings.Settings.GetCurrentUserTemplatesFolder();

				// Entries are stored under the "Templates" prefix, which matches the "Templates\"
				// subfolder that ImportTemplates expects after extraction.
				if (FileManager.ZipAppendDirectory(filenameOfExportFile, MAMPCore.Settings.Settings.GetCurrentUserTemplatesFolder(), zipPrefixID: "Templates"))
					{
					log.Add2Log("I", "ExportTemplates has finished successfully.");
					MessageBox.Show(Properties.Resources.ControlPanel_ExportFinishedOk, Properties.Resources.ControlPanel_Export, MessageBoxButton.OK, MessageBoxImage.Information);
					}
				else
					{
					log.Add2Log("E", "ExportTemplates did not finished with successs. There was problem with zip archiver. Please check user access rights for destianation folder and file and target disk file size.");
					MessageBox.Show(Properties.Resources.ControlPanel_ExportFailed, Properties.Resources.ControlPanel_Export, MessageBoxButton.OK, MessageBoxImage.Error);
					}

				}



			}

		private void ImportTemplates()
			{


			// Import extracts the archive into the templates folder, copies the files from the
			// resulting "Templates\" subfolder up one level, then deletes that subfolder.
			Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

			dlg.Filter = Properties.Resources.ControlPanel_BackupFilterMask;
			dlg.FilterIndex = 0;
			dlg.RestoreDirectory = true;
			dlg.Multiselect = false;

			bool? result = dlg.ShowDialog();

			if (result == true)
				{
				Stream openedStream;
				// The selected file is opened and closed straight away; nothing is read from the
				// stream.
				if ((openedStream = dlg.OpenFile()) != null)
					{
					openedStream.Close();
					}
				openedStream.Close();


				String path = MAMPCore.Settings.Settings.GetCurrentUserTemplatesFolder() + "Templates\\";

				FileManager.ZipExtract(dlg.FileName, MAMPCore.Settings.Settings.GetCurrentUserTemplatesFolder());

				//prepisi direktorijume
				FileManager.CopyAllFilesFromSourceToDestination(MAMPCore.Settings.Settings.GetCurrentUserTemplatesFolder() + "Templates\\", MAMPCore.Settings.Settings.GetCurrentUserTemplatesFolder());
				// The recursive delete removes the extracted subfolder once its files have been
				// copied up, leaving only the flat template files.
				Directory.Delete(path, true);



				}



			}
		


		private void OpenMySQLLogBinding_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
			{
			
			}

		private void OpenPHPLogBinding_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
			{
			
			}

		private void OpenDNSLogBinding_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
			{
				
			}






		private void ApplyCheckForChangesInSettings(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
			{
			
			}

		private void SwitchQuitApp(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
			{
			
			}

		private void ApplyCheckForChangesInSettings(object sender, RoutedEventArgs e)
			{
			}

		private void SwitchQuitApp(object sender, RoutedEventArgs e)
			{

			// Closing the window is the whole quit action for this overload.
			this.Close();
			}




		




		private void MenuItem_Click_3(object sender, RoutedEventArgs e)
			{
			}

		private void MenuItem_Click_4(object sender, RoutedEventArgs e)
			{
			}

		private void MenuItem_Click_5(object sender, RoutedEventArgs e)
			{
			}

		private void MenuItem_Click_6(object sender, RoutedEventArgs e)
			{
			}

		private void MenuItem_Click_StartAll(object sender, RoutedEventArgs e)
			{
			// Both menu items reuse the toolbar button handlers, passing null for sender and event
			// args.
			Button_Click_1(null, null);
			}

		private void MenuItem_Click_WebStart(object sender, RoutedEventArgs e)
			{
			Button_Click_3(null, null);
			}

		private void MenuItem_Click_Extras(object sender, RoutedEventArgs e)
			{
			// The Extras view is requested only when an event aggregator is present; otherwise the
			// click does nothing.
			if (eventAggregator != null)
				{
				eventAggregator.GetEvent<SelectViewAggregator>().Publish(Infrastructure.Model.SelectViewType.Extras);
				}
			}

		private void MenuItem_Click_MySQLVerify(object sender, RoutedEventArgs e)
			{
				// The check, repair and upgrade handlers differ only in the MySQLToolsCommandEnum
				// value they pass. Each stops early, after a warning, when the service is not
				// running.
				if (!CheckIfMySQLServiceisActive())
					{
					return;
					}

				// The stored MySQL password is passed through Conversions.basicconverttodec, and
				// the result goes to the command window together with the command.
				string decpassword = MAMPCore.Utility.Conversions.basicconverttodec(appDataSettings.mysqlpassword);
				ZENVOFEN.Windows.MySQLCheckCommandWindow mysqlcwindow = new Windows.MySQLCheckCommandWindow(MySQLToolsCommandEnum.Check, decpassword);
				mysqlcwindow.Owner = this;

				var result = mysqlcwindow.ShowDialog();


			}

		private void MenuItem_Click_MySQLRepair(object sender, RoutedEventArgs e)
			{
			if (!CheckIfMySQLServiceisActive())
				{
				return;
				}


			string decpassword = MAMPCore.Utility.Conversions.basicconverttodec(appDataSettings.mysqlpassword);
			ZENVOFEN.Windows.MySQLCheckCommandWindow mysqlcwindow = new Windows.MySQLCheckCommandWindow(MySQLToolsCommandEnum.Repair, decpassword);
			mysqlcwindow.Owner = this;

			var result = mysqlcwindow.ShowDialog();

			}

		private void MenuItem_Click_MySQLUpgrade(object sender, RoutedEventArgs e)
			{
			if (!CheckIfMySQLServiceisActive())
				{
				return;
				}

			string decpassword = MAMPCore.Utility.Conversions.basicconverttodec(appDataSettings.mysqlpassword);
			ZENVOFEN.Windows.MySQLCheckCommandWindow mysqlcwindow = new Windows.MySQLCheckCommandWindow(MySQLToolsCommandEnum.Upgrade, decpassword);
			mysqlcwindow.Owner = this;

			var result = mysqlcwindow.ShowDialog();

			}




		private bool CheckIfMySQLServiceisActive()
			{
			// Activity is judged by the service named in Constants.mysqlservicename. When it is
			// inactive, a warning dialog appears and false is returned.
			if (MAMPCore.Utility.ServiceHelper.IsServiceActive(Constants.mysqlservicename))
				{
				return true;
				}
			else
				{
				MessageBox.Show(Properties.Resources.ControlPanel_MessageMAMPServersNotStarted, Properties.Resources.ControlPanel_MessageMAMPServersNotStartedCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
				return false;
				}
			 
			}

		}
	}
