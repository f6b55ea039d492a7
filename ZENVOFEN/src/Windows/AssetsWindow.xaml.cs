/*
 * Shows the model's assets in a grid that can be narrowed by a prefix typed in a filter box. Once
 * the content is drawn, UserFilter is attached to the default view of the grid's items, and each
 * change to the filter text refreshes that view.
 */
namespace ZENVOFEN.Windows
{
    #region Using Directives

    using MAMPCore.Model;
    using Prism.Events;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Logger;

    #endregion

    /// <summary>
    /// Interaction logic for AssetsWindow.xaml
    /// </summary>
    public partial class AssetsWindow : WindowBase
    {
        #region  == CONSTRUCTOR ==

        private Infrastructure.Services.IModel  data;
        private Logger.ILogger     log;
        private IEventAggregator   eventAggregator;

        public AssetsWindow(Infrastructure.Services.IModel data, Logger.ILogger logIn, IEventAggregator eventAggr)
        {
            InitializeComponent();
            this.data = data;
            eventAggregator = eventAggr;
            log = logIn;
            this.DataContext = this.data;
        }

        #endregion
        #region == EVENT HANDLERS ==
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // The default view is shared by every control bound to the same collection, so they
            // are filtered too. The filter is attached only when the view supports filtering.
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(dgAssets.ItemsSource);
            if (view.CanFilter)
              view.Filter = UserFilter;
        }
      
        private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {        
            // Refreshing makes the view run UserFilter again on every item with the new text.
            CollectionViewSource.GetDefaultView(this.dgAssets.ItemsSource).Refresh();
        }

        /// <summary>
        /// Matching is a case-insensitive prefix test: the filter "ma" keeps "Main.css" but drops
        /// "Email". An empty filter keeps every item.
        /// </summary>
        public bool UserFilter(object item)
        {
            if (String.IsNullOrEmpty(txtFilter.Text))
                return true;
            else
                return ((item as Assets).Name.ToLower().StartsWith(txtFilter.Text.ToLower()));
        }

        #endregion
       
    }
}
