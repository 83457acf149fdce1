using System;
using System.Linq;
using System.Reflection;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P091OffsetAlternatingStripesTests
    {
        [Fact]
        public void SupportInfoReadsTheAssemblyAttributes()
        {
            Assembly part = TestHost.Loader.Assemblies.Single(a => a.GetName().Name == "091_OffsetAlternatingStripesEffect");
            // The type is public in the plugin, but it is reachable here only through the loaded
            // assembly.
            var info = (IPluginSupportInfo)Activator.CreateInstance(part.GetType("OffsetAlternatingStripesEffect.PluginSupportInfo"));
            Assert.Equal("Offset Alternating Stripes", info.DisplayName);
            Assert.Equal("Offset Alternating Stripes author", info.Author);
            Assert.Equal("Copyright © Offset Alternating Stripes author", info.Copyright);
            Assert.Equal(new Version(1, 0, 0, 0), info.Version);
        }
    }
}
