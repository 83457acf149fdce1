using System;
using System.Drawing;
using System.Linq;
using PaintDotNet.Effects;
using Xunit;

namespace PluginTests
{
    public class P152Text3DTests
    {
        [Fact]
        public void CloneCarriesEverySettingAndSharesTheFont()
        {
            Type t = TestHost.Loader.Assemblies.First(a => a.GetName().Name == "152_Text3D").GetType("Text3D.EffectPluginConfigToken");
            using (Font font = new Font(FontFamily.GenericSansSerif, 12f))
            {
                // Ints 1..10 in parameter order: light, depth, zoom, far, yaw, roll, pitch, left, top, radio.
                EffectConfigToken token = (EffectConfigToken)Activator.CreateInstance(t, true, "3D", font,
                    Color.Red, Color.Green, Color.Blue, Color.Gray, Color.Black, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
                object copy = token.Clone();
                Assert.NotSame(token, copy);
                string[] ints = { "Light", "DepthVal", "ZoomVal", "FarVal", "YawVal", "RollVal", "PitchVal", "LeftVal", "TopVal", "Radio" };
                Assert.Equal(Enumerable.Range(1, 10).Cast<object>(), ints.Select(p => t.GetProperty(p).GetValue(copy)));
                Assert.Equal(new object[] { true, "3D", Color.Red, Color.Green, Color.Blue, Color.Gray, Color.Black },
                    new[] { "Save", "Words", "Glow", "Face", "HiLite", "MidTone", "Shadow" }.Select(p => t.GetProperty(p).GetValue(copy)));
                Assert.Same(font, t.GetProperty("WordFont").GetValue(copy));
            }
        }
    }
}
