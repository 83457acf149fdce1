/*
 * Drives the "SnowFlake Incubator" effect by reflecting into its config dialog and token, then
 * renders with the token that comes out. The first test paints a square into the dialog's private
 * bmp, sets PBPoint and calls the private OK handler, then checks where the square lands in the
 * output. The second test runs with a default token and expects no change. The third calls the
 * private colormix directly, and the last sends token values through FinishTokenUpdate. Effect and
 * the edited token must be on the dialog before OK is invoked, and the token is read back only
 * afterwards.
 */
using System;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P157ZenviTroTests
    {
        private const string Name = "SnowFlake Incubator";
        /// <summary>
        /// Private instance members such as bmp, buttonOK_Click and colormix are reached with these
        /// flags.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Opaque background, so every pixel the flake leaves alone compares equal to it.
        /// </summary>
        private static readonly ColorBgra Grey = ColorBgra.FromBgra(200, 200, 200, 255);

        [Fact]
        public void OkDrawsTheFlakeCentredOnThePickedPointInsideTheSelection()
        {
            // A 40x20 grey image whose selection (next step) covers only columns 0..11, so column
            // 12 must stay grey.
            Surface src = TestHost.Image(40, 20, (x, y) => Grey);
            Effect effect = TestHost.Loader.CreateEffect(Name);
            EffectHost.SetEnvironment(effect, src, new Rectangle(0, 0, 12, 20), ColorBgra.Black, ColorBgra.White);
            EffectConfigToken token;
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                dialog.Effect = effect;
                // A red 10x10 square round the centre (250,250) of the 500x500 flake canvas.
                Bitmap bmp = (Bitmap)dialog.GetType().GetField("bmp", Private).GetValue(dialog);
                using (Graphics g = Graphics.FromImage(bmp)) g.FillRectangle(Brushes.Red, 245, 245, 10, 10);
                // The clone is edited and then handed back to the dialog, so the dialog sees the
                // changed PBPoint.
                token = (EffectConfigToken)dialog.EffectToken.Clone();
                // PBPoint (0.25, 0.5) of 40x20 is (10, 10), and the square's centre lands there.
                // The 10x10 square covers x 5..14 and y 5..14, cut at x 11 by the selection, which
                // the asserts below check corner by corner.
                token.GetType().GetProperty("PBPoint").SetValue(token, new PointF(0.25f, 0.5f));
                dialog.EffectToken = token;
                // The OK handler is called with a null sender, and the token it leaves behind is
                // read straight after.
                dialog.GetType().GetMethod("buttonOK_Click", Private).Invoke(dialog, new object[] { null, EventArgs.Empty });
                token = dialog.EffectToken;
            }
            // Save must come out true. The next test shows that a default token draws nothing.
            Assert.Equal(true, token.GetType().GetProperty("Save").GetValue(token));
            Surface dst = EffectHost.Render(effect, token, src);
            ColorBgra red = ColorBgra.FromBgra(0, 0, 255, 255);
            Assert.Equal(red, dst[5, 5]);
            Assert.Equal(red, dst[11, 14]);
            Assert.Equal(Grey, dst[4, 5]);
            Assert.Equal(Grey, dst[5, 15]);
            Assert.Equal(Grey, dst[12, 10]);
        }

        [Fact]
        public void WithoutOkNothingIsDrawn()
        {
            Surface src = TestHost.Gradient();
            // Default run; only the top-left 8x8 block is compared.
            Surface dst = TestHost.Run(Name, src);
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++) Assert.Equal(src[x, y], dst[x, y]);
        }

        [Fact]
        public void ColourMixWeighsTheEndColourByTheSquareOfTheFade()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                MethodInfo mix = dialog.GetType().GetMethod("colormix", Private);
                // colormix(start, end, 0.5) gives B 150, G 25, R 50, which is end times 0.5² =
                // 0.25 plus start times 0.75. For example, R = 200 * 0.25 + 0 * 0.75 = 50 and B =
                // 0 * 0.25 + 200 * 0.75 = 150.
                ColorBgra c = (ColorBgra)mix.Invoke(dialog, new object[] { Color.FromArgb(255, 0, 0, 200), Color.FromArgb(255, 200, 100, 0), 0.5 });
                Assert.Equal(ColorBgra.FromBgra(150, 25, 50, 255), c);
            }
        }

        [Fact]
        public void DialogGivesItsTokenBack()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                token.GetType().GetProperty("PBPoint").SetValue(token, new PointF(0.1f, 0.9f));
                // Colours are set as hex strings and compared through ToArgb, so the Color kind
                // does not matter.
                EffectHost.SetValue(token, "StartColor", "#102030");
                EffectHost.SetValue(token, "EndColor", "#405060");
                EffectHost.SetValue(token, "Save", "true");
                dialog.EffectToken = token;
                // FinishTokenUpdate rebuilds the token from the dialog; point and colours survive
                // but Save is set true going in and false coming out.
                dialog.FinishTokenUpdate();
                token = dialog.EffectToken;
                Assert.Equal(new PointF(0.1f, 0.9f), token.GetType().GetProperty("PBPoint").GetValue(token));
                Assert.Equal(Color.FromArgb(0x10, 0x20, 0x30).ToArgb(), ((Color)token.GetType().GetProperty("StartColor").GetValue(token)).ToArgb());
                Assert.Equal(Color.FromArgb(0x40, 0x50, 0x60).ToArgb(), ((Color)token.GetType().GetProperty("EndColor").GetValue(token)).ToArgb());
                // Only OK saves: a token read back into the dialog comes out unsaved.
                Assert.Equal(false, token.GetType().GetProperty("Save").GetValue(token));
            }
        }
    }
}
