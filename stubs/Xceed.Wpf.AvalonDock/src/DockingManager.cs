// Stand-in for Xceed.Wpf.AvalonDock.DockingManager: documents as tabs above, tool panes as tabs below.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    /// <summary>
    /// The template is fixed in code, unlike AvalonDock's DockingManager, which draws its layout
    /// through its theme and lets panes be docked, dragged, floated and auto-hidden: here documents
    /// are plain tabs filling the upper two thirds of a grid, and panes are plain tabs in the lower
    /// third.
    /// </summary>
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
            grid.AppendChild(Tabs(typeof(DocumentTabs), "PART_Documents", nameof(DocumentsSource), 0));
            var anchorables = Tabs(typeof(TabControl), "PART_Anchorables", nameof(AnchorablesSource), 1);
            anchorables.SetBinding(TabControl.ContentTemplateSelectorProperty, new Binding(nameof(LayoutItemTemplateSelector)) { RelativeSource = RelativeSource.TemplatedParent });
            grid.AppendChild(anchorables);
            Template = new ControlTemplate(typeof(DockingManager)) { VisualTree = grid };
        }

        static FrameworkElementFactory Tabs(System.Type type, string name, string sourceProperty, int row)
        {
            var tabs = new FrameworkElementFactory(type, name);
            tabs.SetValue(Grid.RowProperty, row);
            // Each tab header shows the item's own Title property, whereas AvalonDock takes a
            // header from its layout item, which source items only fill through a
            // LayoutItemContainerStyle binding.
            tabs.SetValue(ItemsControl.DisplayMemberPathProperty, "Title");
            tabs.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(sourceProperty) { RelativeSource = RelativeSource.TemplatedParent });
            return tabs;
        }

        // The documents' tabs. Each document has a view of its own, kept while it is open, so that
        // the bindings of its view (its text editor's print, find and replace triggers among them)
        // act on that document alone and never on the next one shown.
        internal sealed class DocumentTabs : TabControl
        {
            readonly Dictionary<object, ContentPresenter> views = new Dictionary<object, ContentPresenter>();

            protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
            {
                base.PrepareContainerForItemOverride(element, item);
                ContentPresenter view;
                if (!views.TryGetValue(item, out view))
                {
                    view = new ContentPresenter { Content = item };
                    view.SetBinding(ContentPresenter.ContentTemplateSelectorProperty, new Binding(nameof(DockingManager.LayoutItemTemplateSelector)) { Source = TemplatedParent });
                    views[item] = view;
                }
                ((TabItem)element).Content = view;
            }

            protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
            {
                base.OnItemsChanged(e);
                foreach (object closed in views.Keys.Where(item => !Items.Contains(item)).ToList())
                    views.Remove(closed);
            }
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

        // The selected document is the active content: the tab picked, the one selected for a
        // document opened, or the one left after a close (none when the last one closes). A pane
        // becomes it when the user picks its tab, or when nothing is active yet.
        void TabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tabs = (TabControl)sender;
            if (e.OriginalSource != tabs) return;
            if (tabs.SelectedItem == null)
            {
                if (tabs == documents && tabs.Items.Count == 0 && !Contains(AnchorablesSource, ActiveContent))
                    ActiveContent = null;
                return;
            }
            if (tabs == documents || tabs.IsKeyboardFocusWithin || ActiveContent == null)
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
