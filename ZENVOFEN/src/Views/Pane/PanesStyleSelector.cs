/*
 * Chooses the AvalonDock pane style for each view model by its type. The styles themselves come
 * from the public properties, which are set in XAML. The type checks run in order and the first
 * match wins. An item that matches none of them falls through to the base StyleSelector. A
 * matching type whose style property was never set gets null.
 */
using ZENVOFEN.ViewModels;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace ZENVOFEN.Views.Pane
{
    class PanesStyleSelector : StyleSelector
    {
        public Style ToolStyle
        {
            get;
            set;
        }

        public Style ManagerStyle
        {
            get;
            set;
        }

        public Style FileStyle
        {
            get;
            set;
        }

        public Style RecentFilesStyle
        {
            get;
            set;
        }

        public Style StartPageStyle
        {
            get;
            set;
        }

        public Style PHPOutputStyle
        {
            get;
            set;
        }

        public Style ApacheLogOutputStyle
        {
            get;
            set;
        }

        public Style CustomBrowserStyle
        {
            get;
            set;
        }

        public Style MySQLLogOutputStyle
        {
            get;
            set;
        }

        public override System.Windows.Style SelectStyle(object item, System.Windows.DependencyObject container)
        {
            // Order matters: ToolViewModel and ManagerViewModel are base-class checks. If any type
            // listed later derives from one of them, it gets the earlier branch's style and its
            // own style is never reached.
            if (item is ViewModels.Base.ToolViewModel)
                return ToolStyle;
            else if (item is FileViewModel)
                return FileStyle;
            else if (item is RecentFilesViewModel)
                return RecentFilesStyle;
            else if (item is ViewModels.Base.ManagerViewModel)
                return ManagerStyle;
            else if (item is StartPageViewModel)
                return StartPageStyle;
            else if (item is PHPOutputViewModel)
                return PHPOutputStyle;
            else if (item is ApacheLogOutputViewModel)
                return ApacheLogOutputStyle;
            else if (item is CustomBrowserViewModel)
                return CustomBrowserStyle;
            else if (item is MySQLLogOutputViewModel)
                return MySQLLogOutputStyle;
            else
                return base.SelectStyle(item, container);
        }
    }
}
