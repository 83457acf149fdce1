using System;
using System.Linq;
using PaintDotNet.Effects;
using Xunit;

namespace PluginTests
{
    public class P132TileWorldTests
    {
        [Fact]
        public void CloneCarriesEveryFieldOfAChangedToken()
        {
            Type t = TestHost.Loader.Assemblies.First(a => a.GetName().Name == "132_TileWorld").GetType("TileWorld.EffectPluginConfigToken");
            EffectConfigToken token = (EffectConfigToken)Activator.CreateInstance(t);
            Assert.Equal(new object[] { 32, true, true }, new[] { "storedTileSize", "soundStatus", "sourceLayerOverwrite" }.Select(f => t.GetField(f).GetValue(token)));
            t.GetField("storedTileSize").SetValue(token, 8);
            t.GetField("soundStatus").SetValue(token, false);
            t.GetField("sourceLayerOverwrite").SetValue(token, false);
            object copy = token.Clone();
            Assert.NotSame(token, copy);
            Assert.Equal(new object[] { 8, false, false }, new[] { "storedTileSize", "soundStatus", "sourceLayerOverwrite" }.Select(f => t.GetField(f).GetValue(copy)));
        }
    }
}
