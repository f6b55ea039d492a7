/*
 * Holds display state shared by pane view models: title, icon, content id, selection and activity.
 * Title, ContentId, IsSelected and IsActive raise a change notification only when the new value
 * differs, so reassigning the same value is silent.
 */
using Prism.Mvvm;
using System.Windows.Media;

namespace ZENVOFEN.ViewModels
{
    public class PaneViewModel : ZENVOFEN.ViewModels.Base.ViewModelBase
    {

        #region Title

        private string _title = null;
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }

        #endregion

        #region IconSource

        /// <summary>
        /// A plain auto-property with no change notification, so an icon set after the view has
        /// read it is not announced. Only subclasses can assign it.
        /// </summary>
        public virtual ImageSource IconSource
        { get; protected set; }

        #endregion

        #region ContentId
        private string _contentId = null;

        public string ContentId
        {
            get { return _contentId; }
            set
            {
                if (_contentId != value)
                {
                    _contentId = value;
                    RaisePropertyChanged("ContentId");
                }
            }
        }

        #endregion

        #region IsSelected

        private bool _isSelected = false;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        private bool _isActive = false;
        /// <summary>
        /// Kept separate from IsSelected. Each flag changes and notifies independently.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    RaisePropertyChanged("IsActive");
                }
            }
        }

        #endregion
    }
}
