using System.Collections.Generic;
using MAMPCore.Model;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>The rules of a host that the main app's host list rests on.</summary>
    public class VirtualHostsTests
    {
        [Fact]
        public void AnInvalidServerNameIsReportedUntilAValidOneIsSet()
        {
            var host = new VirtualHosts();
            var changed = new List<string>();
            host.ErrorsChanged += (s, e) => changed.Add(e.PropertyName);

            host.servername = "my site.test";
            Assert.True(host.GetError("servername"));
            Assert.True(host.HasErrors);

            host.servername = "my-site.test";
            Assert.False(host.HasErrors);
            Assert.Equal(new[] { "servername", "servername" }, changed);
        }

        [Fact]
        public void ACopyIsEqualUntilAStoredValueOrAnAliasDiffers()
        {
            VirtualHosts saved = Host(), edited = Host();
            Assert.True(new List<VirtualHosts> { saved }.Contains(edited));

            edited.VirtualHostServerAliases[0].localnameresolution = false;
            Assert.False(saved.Equals(edited));

            edited = Host();
            edited.documentroot = @"htdocs\other\";
            Assert.False(saved.Equals(edited));
        }

        static VirtualHosts Host()
        {
            var host = new VirtualHosts { id = 2, GUID = "g-2", servername = "site.test", documentroot = @"htdocs\site\" };
            host.VirtualHostServerAliases.Add(new VirtualHostServerAlias { serveralias = "www.site.test", localnameresolution = true });
            return host;
        }
    }
}
