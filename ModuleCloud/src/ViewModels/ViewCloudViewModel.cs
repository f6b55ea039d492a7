/*
 * Backs the cloud settings screen with three bindable commands: two open web pages through the
 * system's default handler, and one lets the user pick the folder for the cloud log file. The log
 * path lives on the shared model that MEF injects, so a confirmed choice is written straight back
 * to that model instead of being kept here.
 */
using Prism.Commands;
using Prism.Mvvm;
using Infrastructure.Services;
using Infrastructure.Utility;
using MAMPCore.Utility;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using System.Windows;
using MAMPCore.Settings;
using System.Windows.Input;

namespace ModuleCloud.ViewModels {
    [Export(typeof(ViewCloudViewModel))]
    public class ViewCloudViewModel : BindableBase {
        public IModel data { get; set; }

        ICommand _openDropBoxAccountCommand;
        public ICommand OpenDropBoxAccountCommand {
            get {
                return _openDropBoxAccountCommand;
            } set {
                _openDropBoxAccountCommand = value;
            }
        }

        ICommand _learnMoreDropBoxAccountCommand;
        public ICommand LearnMoreDropBoxAccountCommand {
            get {
                return _learnMoreDropBoxAccountCommand;
            }
            set {
                _learnMoreDropBoxAccountCommand = value;
            }
        }

        ICommand _chooseCloudLogCommand;
        public ICommand ChooseCloudLogCommand{
            get {
                return _chooseCloudLogCommand;
            } set {
                _chooseCloudLogCommand = value;
            }
        }

        [ImportingConstructorAttribute]        
        public ViewCloudViewModel(IModel data) {
            this.data = data;
            OpenDropBoxAccountCommand = new DelegateCommand(OpenDropBoxAccount);
            LearnMoreDropBoxAccountCommand = new DelegateCommand(LearnMoreDropBoxAccount);
            ChooseCloudLogCommand = new DelegateCommand(this.openChooseDir);
        }

        private void LearnMoreDropBoxAccount() {
            NetworkHelper.OpenDocumentOnSystem(MAMPCore.Constants.MAMPROCloudLearnMore);
        }

        private void OpenDropBoxAccount() {
            NetworkHelper.OpenDocumentOnSystem("https://www.dropbox.com");
        }

        private void openChooseDir() {
            // Derives the folder (info.path) and file name (info.filename) of the current
            // CloudLogFile against the MAMP base path; the cast throws if the injected IModel is
            // not Infrastructure.Services.Model.
            ConstructFilePathsAndNames info = new ConstructFilePathsAndNames(((Infrastructure.Services.Model)(data)).CloudLogFile, null, Settings.GetBaseMampPath());
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.SelectedPath = info.path;
            DialogResult result = dialog.ShowDialog();
            // Cancelling or closing the dialog leaves CloudLogFile unchanged; on OK only the
            // folder changes and the previous file name is kept.
            if (result == System.Windows.Forms.DialogResult.OK) {
                string path = FileManager.CreateFullPath(dialog.SelectedPath, info.filename, Settings.GetBaseMampPath(), false);
                ((Infrastructure.Services.Model)(data)).CloudLogFile = path;
            }
        }
    }
}
