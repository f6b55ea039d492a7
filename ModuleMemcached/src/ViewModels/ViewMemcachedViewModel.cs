/*
 * Backs the Memcached view with three commands and one response text. Querying stats and flushing
 * the cache each open a telnet connection to Memcached on localhost at the port held in the shared
 * model. A stats reply is published on the event aggregator and comes back through the
 * constructor's subscription into TelnetResponseText, which the view binds to. The log command
 * lets the user move the Memcached log file to another folder while keeping its file name.
 */
using System;
using Infrastructure.Services;
using Prism.Mvvm;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using Infrastructure.Aggregators;
using Prism.Events;
using System.Windows.Forms;
using MAMPCore.Settings;
using MAMPCore.Utility;
using Settings = MAMPCore.Settings.Settings;
using MessageBox = System.Windows.MessageBox;

namespace ModuleMemcached.ViewModels
{
    [Export(typeof(ViewMemcachedViewModel))]
    public class ViewMemcachedViewModel : BindableBase
    {
		private IEventAggregator eventAggregator;
		private string _TelnetResponseText;
		private ICommand _telnetGetResponseCommand;
		private ICommand _telnetFlushCacheCommand;
        private ICommand _chooseMemcachedLogCommand;
		
		/// <summary>
		/// Shared settings model: memcachePort is read on every telnet command, and logmemcache is
		/// rewritten by the folder picker.
		/// </summary>
		public IModel data { get; set; }

        [ImportingConstructor]
        public ViewMemcachedViewModel(IModel data, IEventAggregator eventAggregator)
        {
            this.data = data;
            this.eventAggregator = eventAggregator;
			
			TelnetGetResponseCommand = new DelegateCommand<string>(GetTelnetResponse);
			TelnetFlushCacheCommand = new DelegateCommand(FlushCacheGetResponse);
            ChooseMemcachedLogCommand = new DelegateCommand(openChooseDir);

            // The memory sizes and log levels Memcached can run with, which the view's two lists
            // offer (memcacheMemoryType and memcacheLogType hold the chosen ids).
            using (var ctx = new Model())
            {
                foreach (var memoryType in ctx.memcacheMemoryTypesData)
                    (data as Model).MemcacheMemoryTypesList.Add(memoryType);
                foreach (var logType in ctx.memcacheLogTypesData)
                    (data as Model).MemcacheLogTypesList.Add(logType);
            }

            // This subscription is what turns each published stats reply into TelnetResponseText;
            // the publishing happens in GetTelnetResponse.
            if (this.eventAggregator != null)
            {
                this.eventAggregator.GetEvent<ShowTextInViewerAgreggator>().Subscribe(x => TelnetResponseText = x);
            }
        }

        private void openChooseDir()
        {
            // Splits the current log path into folder and file name, resolved against the MAMP
            // base path, so the dialog can open at the folder in use now.
            var path = new ConstructFilePathsAndNames((data as Model).logmemcache, null, Settings.GetBaseMampPath());
            var dialog = new FolderBrowserDialog();
            dialog.SelectedPath = path.path;
            DialogResult result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Only the folder changes: the new path joins the chosen folder with the old file
                // name, and a cancelled dialog leaves logmemcache untouched.
                var logpath = FileManager.CreateFullPath(dialog.SelectedPath, path.filename, Settings.GetBaseMampPath(), false);
                (data as Model).logmemcache = logpath;
            }
        }
		
		/// <summary>
		/// Sends flush_all and treats any reply containing OK as success; a connection or send
		/// exception becomes an empty reply, so it ends in the failure message.
		/// </summary>
		private void FlushCacheGetResponse()
        {
            string response;
            try
            {
                var telnet = new TelnetClient("localhost", data.memcachePort);
                response = telnet.SendCommand("flush_all\n");
            }
			catch (Exception)
            {
                response = string.Empty;
            }

            if (response.Contains("OK"))
                MessageBox.Show("Memcached server flushed with success.", "Flush cache", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            else
                MessageBox.Show("There was an error in Memcached server flushing.", "Flush cache failed", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        
        /// <summary>
        /// The command parameter only gates the call: a null argument does nothing, and any other
        /// value runs stats.
        /// </summary>
        private void GetTelnetResponse(string response)
        {
            if (response != null)
            {
                string telnetResponse;
                try
                {
                    var telnet = new TelnetClient("localhost", data.memcachePort);
                    telnetResponse = telnet.SendCommand("stats\n");

                }
                catch (Exception)
                {
                    telnetResponse = string.Empty;
                }

                // An empty reply covers both a thrown exception and a server that sent back no
                // text.
                if (string.IsNullOrEmpty(telnetResponse))
                {
                    MessageBox.Show("There was an error in command sent to Memcached server.", "Command failed", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                else
                {
                    // Rather than setting TelnetResponseText directly, the reply goes through the
                    // aggregator, so other subscribers also see it and this view model's own
                    // subscription updates the text.
                    this.eventAggregator.GetEvent<ShowTextInViewerAgreggator>().Publish(telnetResponse);
                }

            }
        }

        public string TelnetResponseText
        {
            get { return _TelnetResponseText; }
            set
            {
                // Skipping an equal value avoids raising a redundant PropertyChanged notification.
                if (value == _TelnetResponseText) return;
                _TelnetResponseText = value;
                OnPropertyChanged("TelnetResponseText");
            }
        }		

        /// <summary>
        /// Each command is assigned once in the constructor; these setters raise no change
        /// notification, so a command replaced later would not reach bindings that already exist.
        /// </summary>
        public ICommand TelnetGetResponseCommand
        {
            get { return _telnetGetResponseCommand; }
            set { _telnetGetResponseCommand = value; }
        }

        public ICommand TelnetFlushCacheCommand
        {
            get { return _telnetFlushCacheCommand; }
            set { _telnetFlushCacheCommand = value; }
        }

        public ICommand ChooseMemcachedLogCommand
        {
            get { return _chooseMemcachedLogCommand; }
            set { _chooseMemcachedLogCommand = value; }
        }        
    }
}
