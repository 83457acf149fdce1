using System.Reflection;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P171ZoomBlurDeluxeTests
    {
        private const string Name = "Zoom Blur Deluxe";

        // A white dot at (12, 8) right of the centre (8, 8) of a 16x16 image.
        private static Surface Dot(byte background) =>
            TestHost.Image(16, 16, (x, y) => x == 12 && y == 8 ? ColorBgra.White : ColorBgra.FromBgra(0, 0, 0, background));

        [Fact]
        public void PixelsAverageSamplesTowardTheCentre()
        {
            Surface dst = TestHost.Run(Name, Dot(255), "Amount=200");
            // Low: 8 samples; from x 15 they reach 15, 14, 13, 12, 12, 11, 10, 10: 2 * 255 * 255 >> 11.
            Assert.Equal(ColorBgra.FromBgra(63, 63, 63, 255), dst[15, 8]);
            Assert.Equal(ColorBgra.FromBgra(31, 31, 31, 255), dst[12, 8]);   // only its first sample is itself
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 255), dst[8, 8]);       // the centre samples itself only
        }

        [Fact]
        public void ColourIsWeightedByAlphaAndAlphaIsThePlainMean()
        {
            // From x 13, seven of eight samples fall on the dot; the transparent one adds no colour.
            Assert.Equal(ColorBgra.FromBgra(255, 255, 255, 223), TestHost.Run(Name, Dot(0))[13, 8]);
            // High: 64 samples, 63 on the dot.
            Assert.Equal(ColorBgra.FromBgra(255, 255, 255, 251), TestHost.Run(Name, Dot(0), "Quality=High")[13, 8]);
        }

        [Fact]
        public void DialogGivesItsTokenBackAndClampsADraggedCentre()
        {
            Effect effect = TestHost.Loader.CreateEffect(Name);
            EffectHost.SetEnvironment(effect, Dot(255), null, ColorBgra.Black, ColorBgra.White);
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                dialog.Effect = effect;
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                foreach (string a in new[] { "Amount=120", "Quality=Medium", "CenterX=0.3", "CenterY=0.8" })
                    EffectHost.SetValue(token, a.Split('=')[0], a.Split('=')[1]);
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                dynamic back = dialog.EffectToken;
                Assert.Equal(120, (int)back.Amount);
                Assert.Equal("Medium", back.Quality.ToString());
                Assert.Equal(0.3, (double)back.CenterX, 6);
                Assert.Equal(0.8, (double)back.CenterY, 6);

                // A drag that leaves the box keeps the centre inside 0..1.
                MethodInfo move = dialog.GetType().GetMethod("m_pictureBoxCenter_MouseMove", BindingFlags.NonPublic | BindingFlags.Instance);
                move.Invoke(dialog, new object[] { null, new MouseEventArgs(MouseButtons.Left, 0, 500, -20, 0) });
                Assert.Equal(1.0, (double)back.CenterX);
                Assert.Equal(0.0, (double)back.CenterY);
            }
        }
    }
}
