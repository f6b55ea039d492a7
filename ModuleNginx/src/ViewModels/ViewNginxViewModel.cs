/*
 * Lets the user pick a new folder for the Nginx log file while keeping its file name. MEF injects
 * the shared model, and the constructor wires the command to openChooseDir. When the command runs,
 * the current log path is split into a folder and a file name, a folder dialog opens at that
 * folder, and on OK the rebuilt path is written back to the model.
 */
using Prism.Mvvm;
using Infrastructure;
using System.ComponentModel.Composition;
using Infrastructure.Services;
using System.Windows.Forms;
using MAMPCore.Utility;
using MAMPCore.Settings;
using Prism.Commands;

namespace ModuleNginx.ViewModels
{
    [Export(typeof(ViewNginxViewModel))]
    public class ViewNginxViewModel : BindableBase
    {
        private System.Windows.Input.ICommand _chooseNginxLogCommand;
        public IModel data { get; set; }
        [ImportingConstructor]
        public ViewNginxViewModel(IModel data)
        {
            this.data = data;
            ChooseNginxLogCommand = new DelegateCommand(this.openChooseDir);
        }


        private void openChooseDir()
        {
            // The cast assumes the injected IModel is a Model; any other type yields null and
            // throws here.
            ConstructFilePathsAndNames FilePath = new ConstructFilePathsAndNames((data as Model).NginxLogFile, null, Settings.GetBaseMampPath());
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            folderDialog.SelectedPath = FilePath.path;
            DialogResult result = folderDialog.ShowDialog();
            // Cancelling the dialog leaves NginxLogFile unchanged.
            if (result == DialogResult.OK)
            {
                string newPath = FileManager.CreateFullPath(folderDialog.SelectedPath, FilePath.filename, Settings.GetBaseMampPath(), false);
                (data as Model).NginxLogFile = newPath;

            }
        }

        public System.Windows.Input.ICommand ChooseNginxLogCommand
        {
            get { return _chooseNginxLogCommand; }
            set { _chooseNginxLogCommand = value; }
        }
    }

}
