// Stand-in for Prism.Wpf's regions: a ContentControl named by RegionManager.RegionName becomes a
// region; the views registered with its name are made by the view factory and added to it, and the
// active view is the control's content.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

[assembly: System.Windows.Markup.XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]

namespace Prism.Regions
{
    public interface IRegion
    {
        string Name { get; }
        IEnumerable<object> Views { get; }
        void Activate(object view);
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);
    }

    public class RegionManager : IRegionManager, IRegionCollection
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        public static string GetRegionName(DependencyObject element) { return (string)element.GetValue(RegionNameProperty); }
        public static void SetRegionName(DependencyObject element, string value) { element.SetValue(RegionNameProperty, value); }

        // Hosts named before the manager is made are adopted by it.
        private static readonly List<KeyValuePair<string, ContentControl>> pendingHosts = new List<KeyValuePair<string, ContentControl>>();
        private static RegionManager current;

        private readonly Func<Type, object> viewFactory;
        private readonly Dictionary<string, Region> regions = new Dictionary<string, Region>();
        private readonly Dictionary<string, List<Type>> registered = new Dictionary<string, List<Type>>();

        public RegionManager(Func<Type, object> viewFactory)
        {
            this.viewFactory = viewFactory;
            current = this;
            foreach (var host in pendingHosts) CreateRegion(host.Key, host.Value);
            pendingHosts.Clear();
        }

        public IRegionCollection Regions { get { return this; } }

        public IRegion this[string regionName]
        {
            get
            {
                Region region;
                if (!regions.TryGetValue(regionName, out region))
                    throw new KeyNotFoundException("The region manager does not contain the " + regionName + " region.");
                return region;
            }
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            if (!registered.ContainsKey(regionName)) registered[regionName] = new List<Type>();
            registered[regionName].Add(viewType);
            Region region;
            if (regions.TryGetValue(regionName, out region)) region.Add(viewFactory(viewType));
            return this;
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var host = d as ContentControl;
            if (host == null || e.NewValue == null) return;
            if (current == null) pendingHosts.Add(new KeyValuePair<string, ContentControl>((string)e.NewValue, host));
            else current.CreateRegion((string)e.NewValue, host);
        }

        private void CreateRegion(string name, ContentControl host)
        {
            var region = new Region(name, host);
            regions[name] = region;
            List<Type> views;
            if (registered.TryGetValue(name, out views))
                foreach (var viewType in views) region.Add(viewFactory(viewType));
        }

        private class Region : IRegion
        {
            private readonly ContentControl host;
            private readonly List<object> views = new List<object>();

            public Region(string name, ContentControl host) { Name = name; this.host = host; }

            public string Name { get; private set; }

            public IEnumerable<object> Views { get { return views.ToList(); } }

            public void Add(object view)
            {
                views.Add(view);
                if (host.Content == null) Activate(view);
            }

            public void Activate(object view)
            {
                if (!views.Contains(view)) throw new ArgumentException("The view is not in the " + Name + " region.");
                host.Content = view;
            }
        }
    }
}
