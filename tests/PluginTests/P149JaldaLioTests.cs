/*
 * Tests for iPollock. Paint renders with a palette of one repeated colour, a given seed and Trim
 * 1. The tests check that strokes stay inside the selection and repeat with the same seed, that a
 * Blip built through reflection bends its middle point, and that the dialog gives back the values
 * it was handed.
 */
using System;
using System.Drawing;
using System.Linq;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P149JaldaLioTests
    {
        private static Surface Paint(Surface src, Rectangle? selection, Color colour, int seed, EffectConfigToken token)
        {
            Effect effect = TestHost.Loader.CreateEffect("iPollock");
            EffectHost.SetEnvironment(effect, src, selection, ColorBgra.Black, ColorBgra.White);
            // Fifty copies of one colour mean any palette pick yields that colour, so the pixel
            // checks below hold wherever a stroke lands.
            token.GetType().GetProperty("iColor").SetValue(token, Enumerable.Repeat(colour, 50).ToArray());
            EffectHost.SetValue(token, "Seed", seed.ToString());
            EffectHost.SetValue(token, "Trim", "1");
            return EffectHost.Render(effect, token, src);
        }

        [Fact]
        public void StrokesTakePaletteColoursOnlyInsideTheSelectionAndRepeatWithTheSeed()
        {
            Surface src = TestHost.Image(48, 48, (x, y) => ColorBgra.White);
            Rectangle sel = new Rectangle(8, 8, 32, 32);
            EffectConfigToken token = EffectHost.CreateDefaultToken(TestHost.Loader.CreateEffect("iPollock"));
            // The same token object is reused, and Paint sets the same palette, seed and trim each
            // time, so both renders start alike.
            Surface a = Paint(src, sel, Color.Red, 7, token);
            int painted = 0;
            for (int y = 0; y < 48; y++)
                for (int x = 0; x < 48; x++)
                {
                    ColorBgra p = a[x, y];
                    if (!sel.Contains(x, y)) { Assert.Equal(ColorBgra.White, p); continue; }
                    // Red over white, antialiased: R stays 255 and G equals B.
                    Assert.Equal(255, p.R);
                    Assert.Equal(p.G, p.B);
                    // G below 128 counts as a pixel mostly covered by red; more than 20 such
                    // pixels show that strokes were drawn.
                    if (p.G < 128) painted++;
                }
            Assert.True(painted > 20);
            Surface b = Paint(src, sel, Color.Red, 7, token);
            for (int y = 0; y < 48; y++)
                for (int x = 0; x < 48; x++) Assert.Equal(a[x, y], b[x, y]);
        }

        [Fact]
        public void BlipBendsItsMiddlePointPerpendicularScaledByCurve()
        {
            Type blipType = TestHost.Loader.CreateEffect("iPollock").GetType().Assembly.GetType("JaldaLio.Blip");
            // Activator passes Color.Red to the Blip constructor.
            dynamic blip = Activator.CreateInstance(blipType, Color.Red);
            blip.To = new PointF(10, 0);
            blip.setblip();
            Assert.Equal(5f, (float)blip.points[1].X, 3);
            // With To at (10,0) the middle point is (5, 5/√3), about (5, 2.887). Flipping and
            // halving curve gives -5/(2√3), about -1.443: half the bend on the other side.
            Assert.Equal(10 / (2 * (float)Math.Sqrt(3)), (float)blip.points[1].Y, 3);
            blip.flip = true;
            blip.curve = 0.5f;
            blip.setblip();
            Assert.Equal(-5 / (2 * (float)Math.Sqrt(3)), (float)blip.points[1].Y, 3);
        }

        [Fact]
        public void DialogGivesItsTokenBack()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("iPollock").CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                // Values go in as strings and are read back with InvariantCulture, so 3.25 and -20
                // compare as the same text.
                string[] values = { "DripsDriz=7", "Curvy=-20", "Thickness=3.25", "LineLen=4", "Trim=15", "DrizVsLine=12", "Seed=42" };
                foreach (string v in values) EffectHost.SetValue(token, v.Split('=')[0], v.Split('=')[1]);
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                foreach (string v in values)
                    Assert.Equal(v.Split('=')[1], Convert.ToString(dialog.EffectToken.GetType().GetProperty(v.Split('=')[0]).GetValue(dialog.EffectToken), System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
