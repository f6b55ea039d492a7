using System.Collections.ObjectModel;
using ZENVOFEN.ViewModels.Base;

namespace ZENVOFEN.ViewModels
{
    /// <summary>
    /// A node of a tree view: its parent, its children and whether it is expanded or selected.
    /// A node made with lazy loading holds one placeholder child until it is first expanded; then
    /// LoadChildren fills the real ones.
    /// </summary>
    public class TreeViewItemViewModel : ViewModelBase
    {
        private static readonly TreeViewItemViewModel DummyChild = new TreeViewItemViewModel();

        private readonly ObservableCollection<TreeViewItemViewModel> children = new ObservableCollection<TreeViewItemViewModel>();
        private bool isExpanded;
        private bool isSelected;

        protected TreeViewItemViewModel()
        {
        }

        protected TreeViewItemViewModel(TreeViewItemViewModel parent, bool lazyLoadChildren)
        {
            Parent = parent;
            if (lazyLoadChildren)
            {
                children.Add(DummyChild);
            }
        }

        public ObservableCollection<TreeViewItemViewModel> Children
        {
            get { return children; }
        }

        public TreeViewItemViewModel Parent { get; private set; }

        /// <summary>
        /// True while the node still holds only its placeholder child.
        /// </summary>
        public bool HasDummyChild
        {
            get { return children.Count == 1 && children[0] == DummyChild; }
        }

        /// <summary>
        /// Expanding a node also expands its parent; the first expansion of a lazily loaded node
        /// replaces the placeholder with the node's real children.
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (value != isExpanded)
                {
                    isExpanded = value;
                    RaisePropertyChanged("IsExpanded");
                }
                if (isExpanded && Parent != null)
                {
                    Parent.IsExpanded = true;
                }
                if (HasDummyChild)
                {
                    children.Remove(DummyChild);
                    LoadChildren();
                }
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (value != isSelected)
                {
                    isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Fills Children when a lazily loaded node is first expanded.
        /// </summary>
        protected virtual void LoadChildren()
        {
        }
    }
}
