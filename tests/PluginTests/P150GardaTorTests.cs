/*
 * Tests run TR's Color Waves on an 8 x 8 grey square over blue. They check the rings drawn around
 * flood-filled regions from the epicentre, the hue shift under RealColor, the background colour of
 * border rings, the half-size preview pass, and that the config dialog gives its token back. The
 * dialog tests set fields on a dynamic token, assign it back and call FinishTokenUpdate before
 * they read or render anything.
 */
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P150GardaTorTests
    {
        private const string Name = "TR's Color Waves";
        /// <summary>
        /// FromBgra takes blue first, so this is opaque pure blue.
        /// </summary>
        private static readonly ColorBgra Blue = ColorBgra.FromBgra(255, 0, 0, 255);

        // A grey square (4..11) on blue; the epicentre falls on its corner (4,4): half the size times 0.5.
        private static Surface Square() => TestHost.Image(16, 16, (x, y) => x >= 4 && x < 12 && y >= 4 && y < 12 ? ColorBgra.FromBgra(200, 200, 200, 255) : Blue);

        [Fact]
        public void EachRingDotsTheEdgeOfItsFloodFillInTheMixedColour()
        {
            Surface dst = TestHost.Run(Name, Square(), "Magnitude=100", "Frequency=50", "RealColor=false", "Smooth=false");
            ColorBgra half = ColorBgra.FromBgra(0, 127, 255, 255);   // yellow to red at 0.5
            // The ring runs just outside the square: rows 3 and 12 and columns 3 and 12, over
            // 4..11, all take the mixed colour, whose green is half of 255, cut down to 127.
            for (int i = 4; i < 12; i++)
            {
                Assert.Equal(half, dst[i, 3]);
                Assert.Equal(half, dst[i, 12]);
                Assert.Equal(half, dst[3, i]);
                Assert.Equal(half, dst[12, i]);
            }
            // Pixels off the ring, the corner (3, 3) and the inside point (6, 6), come out black.
            Assert.Equal(ColorBgra.Black, dst[3, 3]);
            Assert.Equal(ColorBgra.Black, dst[6, 6]);
            // Tolerance 0 fills nothing: the epicentre itself is the first ring, in the start colour.
            Assert.Equal(ColorBgra.FromBgra(0, 255, 255, 255), dst[4, 4]);
        }

        [Fact]
        public void RealColorShiftsTheEdgeHueWhileBorderRingsTakeTheEndColour()
        {
            Surface shifted = TestHost.Run(Name, Square(), "Magnitude=100", "Frequency=50", "Hue=-0.3333", "Smooth=false");
            Assert.Equal(ColorBgra.FromBgra(0, 255, 0, 255), shifted[5, 3]);              // blue turned green
            Assert.Equal(ColorBgra.FromBgra(200, 200, 200, 255), shifted[4, 4]);          // grey keeps its colour
            // BGColor #102030 is read as red 16, green 32 and blue 48, and FromBgra lists these
            // with blue first: 48, 32, 16.
            Surface bordered = TestHost.Run(Name, Square(), "Magnitude=100", "Frequency=95", "Hue=-0.3333", "Smooth=false", "BGColor=#102030");
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), bordered[5, 3]);
            Assert.Equal(ColorBgra.FromBgra(48, 32, 16, 255), bordered[0, 0]);
        }

        [Fact]
        public void PreviewStartsTheFillAtTheEpicentreOfTheShrunkenCopy()
        {
            // 800 px wide halves to 400 in preview; the epicentre (200,4) is in the blue half, so the ring edges the grey half at x 400.
            Surface src = TestHost.Image(800, 16, (x, y) => x >= 400 ? ColorBgra.FromBgra(200, 200, 200, 255) : Blue);
            Surface dst = TestHost.Run(Name, src, "Preview=true", "Magnitude=100", "Frequency=50", "RealColor=false", "Smooth=false");
            Assert.NotEqual(ColorBgra.Black, dst[400, 2]);   // the ring, stretched back, runs down the whole edge
            Assert.Equal(dst[400, 2], dst[400, 10]);
        }

        [Fact]
        public void DialogEpicenterReachesPastTheCentre()
        {
            // The effect places the epicentre at (W/2)X, (H/2)Y: 1.75,1.75 is (14,14), in the blue.
            Effect effect = TestHost.Loader.CreateEffect(Name);
            // SetEnvironment gives the effect the 16 x 16 square before the dialog is created and
            // before Render is called.
            EffectHost.SetEnvironment(effect, Square(), null, ColorBgra.Black, ColorBgra.White);
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                dynamic token = dialog.EffectToken;
                token.Epicenter = new PointF(1.75f, 1.75f); token.Magnitude = 100; token.Frequency = 50; token.RealColor = false; token.Smooth = false;
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                Surface dst = EffectHost.Render(effect, dialog.EffectToken, Square());
                Assert.Equal(ColorBgra.FromBgra(0, 255, 255, 255), dst[14, 14]);   // the start colour
            }
        }

        [Fact]
        public void DialogGivesItsTokenBack()
        {
            // Each token field is set, passed through the dialog and read back, and BGColor is
            // compared by its A, R, G and B parts.
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                dynamic token = dialog.EffectToken;
                token.Epicenter = new PointF(0.25f, 0.75f);
                token.Magnitude = 300; token.Offset = 10; token.Frequency = 7; token.LineWidth = 2.5;
                token.Keep = true; token.BGColor = Color.FromArgb(255, 1, 2, 3); token.RealColor = false;
                token.Border = false; token.Hue = 0.5; token.Sat = -0.25; token.Val = 0.1; token.Preview = true; token.Smooth = false;
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                dynamic back = dialog.EffectToken;
                Assert.Equal(new PointF(0.25f, 0.75f), (PointF)back.Epicenter);
                // The expected list follows the order of the actual one: Magnitude, Offset,
                // Frequency, LineWidth, Keep, the four colour parts, and then RealColor through
                // Smooth.
                Assert.Equal(new object[] { 300, 10, 7, 2.5, true, 255, 1, 2, 3, false, false, 0.5, -0.25, 0.1, true, false },
                    new object[] { back.Magnitude, back.Offset, back.Frequency, back.LineWidth, back.Keep, (int)back.BGColor.A, (int)back.BGColor.R, (int)back.BGColor.G, (int)back.BGColor.B,
                                   back.RealColor, back.Border, back.Hue, back.Sat, back.Val, back.Preview, back.Smooth });
            }
        }
    }
}
