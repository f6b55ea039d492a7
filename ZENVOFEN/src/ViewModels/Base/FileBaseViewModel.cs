/*
 * Abstract base for file-backed pane view models; subclasses supply path, dirty state and close
 * and save commands, while IsFilePathReal defaults to false.
 */
using System.Windows.Input;

namespace ZENVOFEN.ViewModels.Base
{
    public abstract class FileBaseViewModel : PaneViewModel
    {
        private bool mIsFilePathReal = false;

        public bool IsFilePathReal
        {
            get { return this.mIsFilePathReal; }

            set { this.mIsFilePathReal = value; }
        }

        public abstract string FilePath { get; protected set; }

        public abstract bool IsDirty { get; set; }

        public abstract ICommand CloseCommand { get; }

        public abstract ICommand SaveCommand { get; }

        protected FileBaseViewModel()
        {
        }
    }
}
