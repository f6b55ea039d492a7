using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using MAMPCore.Helpers;
using MAMPCore.Model;
using MAMPCore.Utility;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>
    /// Core pieces the main app's model stands on: its host and domain name check (the SMTP
    /// domain's validation) and the collections that report edits inside their items.
    /// </summary>
    public sealed class CoreCollectionsAndHostsTests
    {
        sealed class Item : INotifyPropertyChanged
        {
            string name;

            public event PropertyChangedEventHandler PropertyChanged;

            public string Name
            {
                get { return name; }
                set
                {
                    name = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
                }
            }
        }

        [Theory]
        [InlineData("localhost", true)]
        [InlineData("mail.example.com", true)]
        [InlineData("my-site.test", true)]
        [InlineData("a1.b2", true)]
        [InlineData("", false)]
        [InlineData(null, false)]
        [InlineData("-site.test", false)]
        [InlineData("site-.test", false)]
        [InlineData("site..test", false)]
        [InlineData(".site.test", false)]
        [InlineData("site.test.", false)]
        [InlineData("my site.test", false)]
        [InlineData("my_site.test", false)]
        public void IsValidDomainNameTakesHostNamesOnly(string name, bool valid)
        {
            Assert.Equal(valid, HostsFileManager.IsValidDomainName(name));
        }

        [Fact]
        public void IsValidDomainNameLimitsLabelsAndLength()
        {
            Assert.True(HostsFileManager.IsValidDomainName(new string('a', 63) + ".test"));
            Assert.False(HostsFileManager.IsValidDomainName(new string('a', 64) + ".test"));
            string longName = string.Join(".", new[] { new string('a', 63), new string('b', 63), new string('c', 63), new string('d', 61) });
            Assert.Equal(253, longName.Length);
            Assert.True(HostsFileManager.IsValidDomainName(longName));
            Assert.False(HostsFileManager.IsValidDomainName(longName + "d"));
        }

        [Fact]
        public void ObservableCollectionExReportsAnEditedItemAsReplacedUntilItIsRemoved()
        {
            var first = new Item();
            var second = new Item();
            var list = new ObservableCollectionEx<Item> { first, second };
            var changes = new List<NotifyCollectionChangedEventArgs>();
            list.CollectionChanged += (s, e) => changes.Add(e);

            second.Name = "edited";
            Assert.Single(changes);
            Assert.Equal(NotifyCollectionChangedAction.Replace, changes[0].Action);
            Assert.Equal(1, changes[0].NewStartingIndex);
            Assert.Same(second, changes[0].NewItems[0]);

            list.Remove(second);
            changes.Clear();
            second.Name = "after removal";
            Assert.Empty(changes);

            list.Clear();
            first.Name = "after clear";
            Assert.Single(changes);
            Assert.Equal(NotifyCollectionChangedAction.Reset, changes[0].Action);
        }

        [Fact]
        public void ItemsChangeObservableCollectionReportsAnEditedItemAsReset()
        {
            var item = new Item();
            var list = new ItemsChangeObservableCollection<Item>();
            var changes = new List<NotifyCollectionChangedAction>();
            list.CollectionChanged += (s, e) => changes.Add(e.Action);

            list.Add(item);
            item.Name = "edited";
            list[0] = new Item();

            Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Reset, NotifyCollectionChangedAction.Replace }, changes.ToArray());
        }

        /// <summary>
        /// As the main app's HostsCollection marks the model changed on an edited host, and its
        /// compare then finds the host unlike its saved copy.
        /// </summary>
        [Fact]
        public void AnAliasAddedEditedOrRemovedIsAChangeOfItsHost()
        {
            var host = new VirtualHosts { GUID = "g", servername = "site.test" };
            var saved = new VirtualHosts { GUID = "g", servername = "site.test" };
            saved.VirtualHostServerAliases.Add(new VirtualHostServerAlias { serveralias = "www.site.test" });
            var hosts = new SortableBindingList<VirtualHosts> { host };
            int changes = 0;
            hosts.ListChanged += (s, e) => { if (e.ListChangedType == ListChangedType.ItemChanged) changes++; };

            host.VirtualHostServerAliases.Add(new VirtualHostServerAlias { serveralias = "www.site.test" });
            Assert.Equal(1, changes);
            Assert.Equal(saved, host);

            host.VirtualHostServerAliases[0].serveralias = "blog.site.test";
            Assert.Equal(2, changes);
            Assert.NotEqual(saved, host);

            host.VirtualHostServerAliases.RemoveAt(0);
            Assert.Equal(3, changes);
        }
    }
}
