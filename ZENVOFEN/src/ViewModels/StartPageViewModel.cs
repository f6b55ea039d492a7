using System.IO;
using System.Windows.Input;
using System.Windows.Media;
using ZENVOFEN.Commands;
using ZENVOFEN.ViewModels.Base;

namespace ZENVOFEN.ViewModels
{
    /// <summary>
    /// An editor tab that shows an image file, zoomed by ImageScale (1.0 is the image's size). An
    /// image is only shown, never changed, so it is never dirty and has nothing to save.
    /// </summary>
    public class StartPageViewModel : FileBaseViewModel
    {
        private static readonly ImageSourceConverter ISC = new ImageSourceConverter();

        private readonly Workspace.CloseHandler closeHandler;
        private string filePath;
        private double imageScale = 1.0;
        private ICommand closeCommand;
        private ICommand saveCommand;

        /// <summary>
        /// The save, file-location and properties handlers are those of the text tabs; an image tab
        /// uses only the close handler.
        /// </summary>
        public StartPageViewModel(string filePath, Workspace.SaveHandler saveHandler, Workspace.CloseHandler closeHandler,
            Workspace.OpenFileLocationSingleItemHandler openFileLocationHandler, Workspace.OpenFilePropertiesHandler openFilePropertiesHandler)
        {
            this.closeHandler = closeHandler;
            FilePath = filePath;
            IsFilePathReal = true;
            ContentId = filePath;
            Title = Path.GetFileName(filePath);
            IconSource = ISC.ConvertFromInvariantString(@"pack://application:,,,/Images/document.png") as ImageSource;
        }

        public override string FilePath
        {
            get { return filePath; }
            protected set
            {
                if (filePath != value)
                {
                    filePath = value;
                    RaisePropertyChanged("FilePath");
                }
            }
        }

        public override bool IsDirty
        {
            get { return false; }
            set { }
        }

        public double ImageScale
        {
            get { return imageScale; }
            set
            {
                if (imageScale != value)
                {
                    imageScale = value;
                    RaisePropertyChanged("ImageScale");
                }
            }
        }

        public override ICommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new RelayCommand(p =>
                {
                    if (closeHandler != null) closeHandler(this);
                }));
            }
        }

        public override ICommand SaveCommand
        {
            get { return saveCommand ?? (saveCommand = new RelayCommand(p => { }, p => false)); }
        }
    }
}
