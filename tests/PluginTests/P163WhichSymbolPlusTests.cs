/*
 * Tests "WhichSymbolPlus". The effect should draw its symbol in the primary colour inside the
 * selection, and Render should touch only the rectangles it is given. The dialog should return the
 * values it was given. The last test stores a token in the dialog, then changes the same token
 * instance, and expects FinishTokenUpdate to write the stored values back.
 */
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P163WhichSymbolPlusTests
    {
        private const string Name = "WhichSymbolPlus";

        [Fact]
        public void TheSymbolIsDrawnInThePrimaryColourFromTheSelectionsCorner()
        {
            // (libgdiplus smooths text whatever the hint, so Anti is not seen in the pixels here.)
            Surface dst = TestHost.Run(Name, TestHost.Image(64, 64, (x, y) => ColorBgra.Black), new Rectangle(16, 16, 48, 48),
                ColorBgra.White, ColorBgra.Black, "Symbol=A", "FontSize=30", "Anti=false");
            // Set once any pixel reaches full white in red, proving something was drawn.
            bool drawn = false;
            for (int y = 0; y < 64; y++)
                for (int x = 0; x < 64; x++)
                {
                    // Every pixel stays grey (R = G = B): white on black, with smoothing only
                    // mixing the two.
                    Assert.True(dst[x, y].R == dst[x, y].G && dst[x, y].G == dst[x, y].B);
                    // Pixels left of or above the selection at (16, 16) stay black.
                    if (x < 16 || y < 16) Assert.Equal(ColorBgra.Black, dst[x, y]);
                    drawn |= dst[x, y].R == 255;
                }
            Assert.True(drawn);
        }

        [Fact]
        public void RenderDrawsOnlyTheRectanglesItIsGiven()
        {
            Effect effect = TestHost.Loader.CreateEffect(Name);
            // dst starts red so any pixel Render skips is still red afterwards.
            Surface src = TestHost.Image(8, 32, (x, y) => ColorBgra.Black), dst = TestHost.Image(8, 32, (x, y) => ColorBgra.Red);
            EffectHost.SetEnvironment(effect, src, null, ColorBgra.Black, ColorBgra.White);
            EffectConfigToken token = EffectHost.CreateDefaultToken(effect);
            using (RenderArgs dstArgs = new RenderArgs(dst))
            using (RenderArgs srcArgs = new RenderArgs(src))
            {
                // SetRenderInfo comes before Render, with the same token and surfaces.
                effect.SetRenderInfo(token, dstArgs, srcArgs);
                // Two rectangles split at row 16; start index 1 and length 1 ask for the second
                // one only.
                effect.Render(token, dstArgs, srcArgs, new[] { new Rectangle(0, 0, 8, 16), new Rectangle(0, 16, 8, 16) }, 1, 1);
            }
            // Row 15 is in the skipped rectangle and keeps its red; row 16 is rendered and ends
            // black.
            Assert.Equal(ColorBgra.Red, dst[3, 15]);
            Assert.Equal(ColorBgra.Black, dst[3, 16]);
        }

        [Fact]
        public void TheDialogGivesBackTheTokenItWasGiven()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                string[] values = { "FontFamily=Serif", "FontSize=40", "Symbol=Z", "Anti=false" };
                foreach (string v in values) EffectHost.SetValue(token, v.Split('=')[0], v.Split('=')[1]);
                dialog.EffectToken = token;
                // The same token object is changed after being handed over, so only the dialog's
                // own state can restore the first values.
                foreach (string v in new[] { "FontFamily=Sans", "FontSize=9", "Symbol=q", "Anti=true" }) EffectHost.SetValue(token, v.Split('=')[0], v.Split('=')[1]);
                dialog.FinishTokenUpdate();
                // The comparison ignores case, since bool.ToString gives "False" for "false".
                foreach (string v in values) Assert.Equal(v.Split('=')[1], token.GetType().GetField(v.Split('=')[0]).GetValue(token).ToString(), true);
            }
        }
    }
}
