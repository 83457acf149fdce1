using System;
using System.Linq;
using PaintDotNet.Effects;
using Xunit;

namespace PluginTests
{
    public class P153MelriTixTests
    {
        private static Type Part(string name) => TestHost.Loader.Assemblies.First(a => a.GetName().Name == "153_MelriTix").GetType("MelriTix." + name);

        [Fact]
        public void CloneKeepsSaveAndSharesTheStoredGrid()
        {
            Type t = Part("EffectPluginConfigToken");
            Array grid = Array.CreateInstance(Part("Origins"), 2);
            grid.SetValue(Activator.CreateInstance(Part("Origins")), 0);
            EffectConfigToken token = (EffectConfigToken)Activator.CreateInstance(t, true, grid);
            object copy = token.Clone();
            Assert.NotSame(token, copy);
            Assert.Equal(true, t.GetProperty("Save").GetValue(copy));
            Assert.Same(grid, t.GetProperty("LastGrid").GetValue(copy));
        }
    }
}
