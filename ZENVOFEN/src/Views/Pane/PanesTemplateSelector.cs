/*
 * Chooses the DataTemplate that renders each pane's view model in AvalonDock, with each template
 * supplied through a property set in XAML. The checks run in order, one per view model type, and
 * the first match returns its template. An item that matches none of them goes to the base
 * DataTemplateSelector, which returns null. A template property left unset also yields null.
 */
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace ZENVOFEN.Views.Pane
{
    class PanesTemplateSelector : DataTemplateSelector
    {
        public PanesTemplateSelector()
        {
        }

        public DataTemplate FileViewTemplate 
        { get; set; }

        public DataTemplate FileStatsViewTemplate { get; set; }

        public DataTemplate RecentFilesViewTemplate { get; set; }

        public DataTemplate StartPageViewTemplate { get; set; }

        public DataTemplate PHPOutputViewTemplate { get; set; }

        public DataTemplate ApacheLogOutputViewTemplate { get; set; }

        public DataTemplate CustomBrowserViewTemplate { get; set; }

        public DataTemplate MySQLLogOutputViewTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            var itemAsLayoutContent = item as Xceed.Wpf.AvalonDock.Layout.LayoutContent;

            // The match uses is, so a subclass of a listed view model gets that view model's
            // template unless an earlier check catches it first.
            if (item is ZENVOFEN.ViewModels.FileViewModel)
                return FileViewTemplate;

            if (item is ZENVOFEN.ViewModels.FileStatsViewModel)
                return FileStatsViewTemplate;

            if (item is ZENVOFEN.ViewModels.RecentFilesViewModel)
                return RecentFilesViewTemplate;

            if (item is ZENVOFEN.ViewModels.StartPageViewModel)
                return StartPageViewTemplate;

            if (item is ZENVOFEN.ViewModels.PHPOutputViewModel)
                return PHPOutputViewTemplate;

            if (item is ZENVOFEN.ViewModels.ApacheLogOutputViewModel)
                return ApacheLogOutputViewTemplate;

            if (item is ZENVOFEN.ViewModels.CustomBrowserViewModel)
                return CustomBrowserViewTemplate;

            if (item is ZENVOFEN.ViewModels.MySQLLogOutputViewModel)
                return MySQLLogOutputViewTemplate;

            // Items that are not one of the listed view models, such as other layout content, get
            // no template from this selector.
            return base.SelectTemplate(item, container);
        }
    }
}
