// Stand-in for Xceed.Wpf.AvalonDock.DockingManager: documents as tabs above, tool panes as tabs below.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    public class DockingManager : Control
    {
        public static readonly DependencyProperty DocumentsSourceProperty = DependencyProperty.Register(
            nameof(DocumentsSource), typeof(IEnumerable), typeof(DockingManager), new PropertyMetadata(null));

        public static readonly DependencyProperty AnchorablesSourceProperty = DependencyProperty.Register(
            nameof(AnchorablesSource), typeof(IEnumerable), typeof(DockingManager), new PropertyMetadata(null));

        public static readonly DependencyProperty ActiveContentProperty = DependencyProperty.Register(
            nameof(ActiveContent), typeof(object), typeof(DockingManager),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((DockingManager)d).SelectInTabs(e.NewValue)));

        public static readonly DependencyProperty LayoutItemTemplateSelectorProperty = DependencyProperty.Register(
            nameof(LayoutItemTemplateSelector), typeof(DataTemplateSelector), typeof(DockingManager), new PropertyMetadata(null));

        TabControl documents;
        TabControl anchorables;

        public DockingManager()
        {
            var grid = new FrameworkElementFactory(typeof(Grid));
            var top = new FrameworkElementFactory(typeof(RowDefinition));
            top.SetValue(RowDefinition.HeightProperty, new GridLength(2, GridUnitType.Star));
            var bottom = new FrameworkElementFactory(typeof(RowDefinition));
            bottom.SetValue(RowDefinition.HeightProperty, new GridLength(1, GridUnitType.Star));
            grid.AppendChild(top);
            grid.AppendChild(bottom);
            grid.AppendChild(Tabs("PART_Documents", nameof(DocumentsSource), 0));
            grid.AppendChild(Tabs("PART_Anchorables", nameof(AnchorablesSource), 1));
            Template = new ControlTemplate(typeof(DockingManager)) { VisualTree = grid };
        }

        static FrameworkElementFactory Tabs(string name, string sourceProperty, int row)
        {
            var tabs = new FrameworkElementFactory(typeof(TabControl), name);
            tabs.SetValue(Grid.RowProperty, row);
            tabs.SetValue(ItemsControl.DisplayMemberPathProperty, "Title");
            tabs.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(sourceProperty) { RelativeSource = RelativeSource.TemplatedParent });
            tabs.SetBinding(TabControl.ContentTemplateSelectorProperty, new Binding(nameof(LayoutItemTemplateSelector)) { RelativeSource = RelativeSource.TemplatedParent });
            return tabs;
        }

        public IEnumerable DocumentsSource
        {
            get { return (IEnumerable)GetValue(DocumentsSourceProperty); }
            set { SetValue(DocumentsSourceProperty, value); }
        }

        public IEnumerable AnchorablesSource
        {
            get { return (IEnumerable)GetValue(AnchorablesSourceProperty); }
            set { SetValue(AnchorablesSourceProperty, value); }
        }

        // The document or pane last chosen, by the user or by setting this.
        public object ActiveContent
        {
            get { return GetValue(ActiveContentProperty); }
            set { SetValue(ActiveContentProperty, value); }
        }

        // Picks the view of each document's or pane's content.
        public DataTemplateSelector LayoutItemTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(LayoutItemTemplateSelectorProperty); }
            set { SetValue(LayoutItemTemplateSelectorProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            documents = GetTemplateChild("PART_Documents") as TabControl;
            anchorables = GetTemplateChild("PART_Anchorables") as TabControl;
            if (documents != null) documents.SelectionChanged += TabSelectionChanged;
            if (anchorables != null) anchorables.SelectionChanged += TabSelectionChanged;
            SelectInTabs(ActiveContent);
        }

        // A tab the user picks becomes the active content; the tab a tab control selects by itself
        // when its items change does not, unless nothing is active yet.
        void TabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tabs = (TabControl)sender;
            if (e.OriginalSource != tabs || tabs.SelectedItem == null) return;
            if (tabs.IsKeyboardFocusWithin || ActiveContent == null)
                ActiveContent = tabs.SelectedItem;
        }

        void SelectInTabs(object content)
        {
            if (content == null) return;
            if (Contains(DocumentsSource, content) && documents != null) documents.SelectedItem = content;
            else if (Contains(AnchorablesSource, content) && anchorables != null) anchorables.SelectedItem = content;
        }

        static bool Contains(IEnumerable source, object item)
        {
            return source != null && source.Cast<object>().Contains(item);
        }

        // The layout as it stands: one document per item of DocumentsSource, one pane per item of
        // AnchorablesSource, with the items' own Title and ContentId.
        internal List<LayoutContent> LayoutContents()
        {
            var contents = new List<LayoutContent>();
            Add(contents, DocumentsSource, documents, () => new LayoutDocument());
            Add(contents, AnchorablesSource, anchorables, () => new LayoutAnchorable());
            return contents;
        }

        void Add(List<LayoutContent> contents, IEnumerable source, TabControl tabs, System.Func<LayoutContent> create)
        {
            if (source == null) return;
            foreach (object item in source)
            {
                var content = create();
                content.Content = item;
                content.Title = Read(item, "Title");
                content.ContentId = Read(item, "ContentId");
                content.IsSelected = tabs != null && Equals(tabs.SelectedItem, item);
                content.IsActive = Equals(ActiveContent, item);
                contents.Add(content);
            }
        }

        static string Read(object item, string property)
        {
            return TypeDescriptor.GetProperties(item)[property]?.GetValue(item)?.ToString();
        }

        // Selects again the current content with the saved one's kind and ContentId, as it was saved.
        internal void Select(LayoutContent saved)
        {
            var match = LayoutContents().FirstOrDefault(c => c.GetType() == saved.GetType() && c.ContentId != null && c.ContentId == saved.ContentId);
            if (match == null) return;
            if (saved.IsActive) ActiveContent = match.Content;
            else if (saved.IsSelected)
            {
                var tabs = match is LayoutDocument ? documents : anchorables;
                if (tabs != null) tabs.SelectedItem = match.Content;
            }
        }
    }
}
