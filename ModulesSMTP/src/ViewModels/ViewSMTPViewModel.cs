/*
 * Exposes the shared settings model to the SMTP view, plus one command that picks the SMTP log
 * file's folder with a folder dialog. The existing file name is kept, and the new path is written
 * back to the model.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using System.Windows.Forms;
using MAMPCore.Utility;
using Infrastructure.Services;
using MAMPCore.Settings;

namespace ModulesSMTP.ViewModels
{
    /// <summary>
    /// Represents the SMTP settings ViewModel
    /// </summary>
    [Export(typeof(ViewSMTPViewModel))]
    public class ViewSMTPViewModel : BindableBase
    {
        public IModel data { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data"></param>
        [ImportingConstructor]
        public ViewSMTPViewModel(IModel data)
        {
            this.data = data;

            ChooseEmailLogCommand = new DelegateCommand(openChooseDir);
        }

        private void openChooseDir()
        {
            // The dialog opens at the folder of the stored log path, and the file name taken from
            // that path is kept for rebuilding it.
            ConstructFilePathsAndNames filepath = new ConstructFilePathsAndNames((data as Model).smtplogfile, null, Settings.GetBaseMampPath());
            FolderBrowserDialog filedialog = new FolderBrowserDialog();
            filedialog.SelectedPath = filepath.path;
            DialogResult dlgResult;
            dlgResult = filedialog.ShowDialog();

            // On cancel or close the model keeps its old smtplogfile. Otherwise the old file name
            // is joined to the picked folder.
            if (dlgResult == DialogResult.OK)
            {
                string path = FileManager.CreateFullPath(filedialog.SelectedPath, filepath.filename, Settings.GetBaseMampPath());
                (data as Model).smtplogfile = path;
            }
        }

        private ICommand _chooseEmailLogCommand;
        public ICommand ChooseEmailLogCommand
        {
            get { return _chooseEmailLogCommand; }
            set
            {
                _chooseEmailLogCommand = value;
            }
        }
    }
}
