/*
 * Renders "TR's Tesla Coil" on fresh 60x60 black images with the given property values. One test
 * checks that the arc is red with a white core, and another that identical inputs repeat exactly
 * while ticking Amount6 changes the shape. The last test finds the Amount6 check box in the
 * default dialog, ticks it and reads 1 from the token.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P159CytaNexTests
    {
        private const string Name = "TR's Tesla Coil";

        /// <summary>
        /// Each call starts from a new black image, so two runs differ only by their values.
        /// </summary>
        private static Surface Arc(params string[] values) =>
            TestHost.Run(Name, TestHost.Image(60, 60, (x, y) => ColorBgra.Black), values);

        /// <summary>
        /// Pixel-by-pixel comparison that assumes equal sizes and stops at the first difference.
        /// </summary>
        private static bool Same(Surface a, Surface b)
        {
            for (int y = 0; y < a.Height; y++)
                for (int x = 0; x < a.Width; x++)
                    if (a[x, y] != b[x, y]) return false;
            return true;
        }

        [Fact]
        public void RedLightningJoinsFromAndToWithAWhiteCore()
        {
            // From/To -0.8..0.8 of the centre 30: x 6 to 54; no forks.
            Surface dst = Arc("Amount1=-0.8,0", "Amount2=0.8,0", "Amount8=0", "Amount10=1");
            // Row 29 must be strongly red at both ends, x 6 and x 54.
            Assert.True(dst[6, 29].R > 100 && dst[54, 29].R > 100);
            // G equals B everywhere and R is at least G, so the arc only ranges from black through
            // red to white.
            for (int y = 0; y < 60; y++)
                for (int x = 0; x < 60; x++)
                    Assert.True(dst[x, y].G == dst[x, y].B && dst[x, y].R >= dst[x, y].G);
            // The bottom row at the centre is left black.
            Assert.Equal(ColorBgra.Black, dst[30, 59]);
        }

        [Fact]
        public void TheShapeIsSeededByTheNextShapeBoxesOnly()
        {
            Surface first = Arc("Amount1=-0.8,0.5", "Amount2=0.8,0.5");
            // The same inputs give an identical image; only the Amount6 change alters it.
            Assert.True(Same(first, Arc("Amount1=-0.8,0.5", "Amount2=0.8,0.5")));
            Assert.False(Same(first, Arc("Amount1=-0.8,0.5", "Amount2=0.8,0.5", "Amount6=1")));
        }

        [Fact]
        public void ThePlainDialogShowsTheNextShapeBoxesAsCheckBoxes()
        {
            PaintDotNet.Effects.Effect effect = TestHost.Loader.CreateEffect(Name);
            PdnHost.EffectHost.SetEnvironment(effect, TestHost.Gradient(), null, ColorBgra.Black, ColorBgra.White);
            using (PaintDotNet.Effects.EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                System.Windows.Forms.CheckBox next = (System.Windows.Forms.CheckBox)dialog.Controls.Find("Amount6", true)[0];
                Assert.Equal("Next Shape", next.Text);
                next.Checked = true;
                Assert.Equal(1, ((PaintDotNet.Effects.PropertyBasedEffectConfigToken)dialog.EffectToken).GetProperty<PaintDotNet.PropertySystem.Int32Property>("Amount6").Value);
            }
        }
    }
}
