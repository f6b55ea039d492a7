using Infrastructure.Services;
using MAMPCore.Settings;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using System.Windows.Input;

namespace ModuleDynDNS.ViewModels
{
    [Export(typeof(ViewDynDNSViewModel))]
    public class ViewDynDNSViewModel : BindableBase
    {
        /// <summary>
        /// The view binds data.dnsservicelogfile, so renaming this property breaks that binding
        /// without a compile error.
        /// </summary>
        public IModel data { get; set; }

        private ICommand _chooseDynDNSLogCommand;

        [ImportingConstructor]
        public ViewDynDNSViewModel(IModel data)
        {
            this.data = data;
            ChooseDynDNSLogCommand = new DelegateCommand(openChooseDir);
        }

        private void openChooseDir()
        {
            // filename is reused below, so picking a folder keeps the current log file name; path
            // seeds the dialog.
            MAMPCore.Utility.ConstructFilePathsAndNames filepath = new MAMPCore.Utility.ConstructFilePathsAndNames((data as Model).dnsservicelogfile, null, MAMPCore.Settings.Settings.GetBaseMampPath());

            FolderBrowserDialog folderbrowser = new FolderBrowserDialog();
            folderbrowser.SelectedPath = filepath.path;    
            DialogResult dialogresult = folderbrowser.ShowDialog();

            // Cancel leaves the stored log path unchanged.
            if (dialogresult == DialogResult.OK)
            {
                String DynDNSlogfile = MAMPCore.Utility.FileManager.CreateFullPath(folderbrowser.SelectedPath, filepath.filename, MAMPCore.Settings.Settings.GetBaseMampPath(), false);
                (data as Model).dnsservicelogfile = DynDNSlogfile;
            }
        }

        #region public props

        public ICommand ChooseDynDNSLogCommand
        {
            get { return _chooseDynDNSLogCommand; }
            set { _chooseDynDNSLogCommand = value; }
        }

        #endregion
    }
}
