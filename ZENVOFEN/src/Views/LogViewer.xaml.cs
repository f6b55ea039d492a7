/*
 * Shows a log file in a window through a FileViewModel that gets no save callback and has replace
 * disallowed; the view model's close callback shuts the window.
 */
using MahApps.Metro.Controls;
using ZENVOFEN.ViewModels;
using ZENVOFEN.ViewModels.Base;
using Infrastructure.Services;


namespace ZENVOFEN.Views
{
    public partial class LogViewer : MetroWindow
        {
        private IModel data { get; set; }
        private FileViewModel vmData { get; set; }
        private string filepath { get; set; }
        private bool overrideFileShare { get; set; }

        public LogViewer(IModel data, string filepath, bool overrideFileShare)
        {
            InitializeComponent();
            this.data = data;

            this.filepath = filepath;
            this.overrideFileShare = overrideFileShare;

            this.vmData = new FileViewModel(null, CloseDocument, null, null, null);
            // overrideFileShare is handed unchanged to the view model's load of the path.
            this.vmData.SetFilePathOut(this.filepath, this.overrideFileShare);

            this.vmData.IsReplaceDisAllowed = true;

            this.DataContext = this.vmData;


            

        }

        private void CloseDocument(FileBaseViewModel fileToCloseArg)
        {
            
            // Closes without asking about unsaved changes, since the view model was given no save
            // callback.
            this.Close();
        }



    }
}
