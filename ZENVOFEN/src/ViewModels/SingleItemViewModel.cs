using MAMPCore.Model;
using MAMPCore.Utility;

namespace ZENVOFEN.ViewModels
{
    /// <summary>
    /// A file or folder in the editor's file tree. A folder reads its content when it is first
    /// expanded.
    /// </summary>
    public class SingleItemViewModel : TreeViewItemViewModel
    {
        private string name;
        private string fullPath;

        /// <summary>
        /// A root item: it has no parent and takes IsDir from the FileDir itself.
        /// </summary>
        public SingleItemViewModel(FileDir filedir, Workspace workspace)
            : this(filedir, null, filedir.IsDir, workspace)
        {
        }

        /// <summary>
        /// isDir is given apart from filedir.IsDir; it goes to the base and to IsDir alike.
        /// </summary>
        public SingleItemViewModel(FileDir filedir, SingleItemViewModel parent, bool isDir, Workspace workspace)
            : base(parent, isDir)
        {
            // Filedir keeps the FileDir as given; later changes to Name or FullPath do not update
            // it.
            Filedir = filedir;
            name = filedir.Name;
            fullPath = filedir.Path;
            IsDir = isDir;
            Workspace = workspace;
        }

        public FileDir Filedir { get; private set; }

        public Workspace Workspace { get; private set; }

        public bool IsDir { get; private set; }

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        public string FullPath
        {
            get { return fullPath; }
            set
            {
                if (fullPath != value)
                {
                    fullPath = value;
                    RaisePropertyChanged("FullPath");
                }
            }
        }

        protected override void LoadChildren()
        {
            // Lists the current FullPath, so a path set through the setter is what gets read; each
            // child shares this item's Workspace.
            foreach (FileDir item in FileManager.GetFilesDirsWrapped(FullPath))
            {
                Children.Add(new SingleItemViewModel(item, this, item.IsDir, Workspace));
            }
        }
    }
}
