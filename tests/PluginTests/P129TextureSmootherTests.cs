using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P129TextureSmootherTests
    {
        // One height-80 peak in the middle of a flat height-0 map.
        private static Surface Peak() => TestHost.Image(5, 5, (x, y) => ColorBgra.FromBgra((byte)(x == 2 && y == 2 ? 80 : 0), 0, 0, 255));

        // One red pixel of 200 in the middle of a black picture.
        private static Surface RedPeak() => TestHost.Image(5, 5, (x, y) => ColorBgra.FromBgra(0, 0, (byte)(x == 2 && y == 2 ? 200 : 0), 255));

        // Renders twice on one instance, as the host's preview does: the button's value before and after a press.
        private static Surface Press(params string[] values)
        {
            Effect effect = TestHost.Loader.CreateEffect("Texture Smoother");
            Surface src = Peak();
            EffectHost.SetEnvironment(effect, src, null, ColorBgra.Black, ColorBgra.White);
            EffectHost.Render(effect, EffectHost.CreateDefaultToken(effect), src);
            EffectConfigToken token = EffectHost.CreateDefaultToken(effect);
            EffectHost.SetValue(token, "SmoothTexture", "1");
            foreach (string v in values) EffectHost.SetValue(token, v.Split('=')[0], v.Split('=')[1]);
            return EffectHost.Render(effect, token, src);
        }

        [Fact]
        public void SmoothRunsOnAButtonPressNotOnTheFirstRender()
        {
            Assert.Equal(80, TestHost.Run("Texture Smoother", Peak(), "SmoothTexture=1")[2, 2].B);
            Surface dst = Press();
            // Centre weight 4 of 8: 80 -> 40; each neighbour gets 80/8 = 10; the height sum is kept.
            Assert.Equal(ColorBgra.FromBgra(40, 0, 0, 255), dst[2, 2]);
            Assert.Equal(10, dst[1, 2].B);
            Assert.Equal(10, dst[2, 3].B);
            Assert.Equal(0, dst[1, 1].B);
        }

        [Fact]
        public void FarPixelsDoNotMoveWhenAsked()
        {
            Assert.Equal(80, Press("DoNotMoveFar=true")[2, 2].B);
        }

        [Fact]
        public void ShadingIsSymmetricAboutAPeak()
        {
            Surface src = RedPeak();
            Surface dst = TestHost.Run("Texture Smoother", src, "ShowShading=true");
            Assert.Equal(ColorBgra.White, dst[2, 2]);
            Assert.Equal(dst[1, 2], dst[3, 2]);
            Assert.Equal(dst[1, 2], dst[2, 1]);
            Assert.True(dst[1, 2].R < 128);
        }

        [Fact]
        public void ALightFromTheSideShadesOneFlankOfAPeakBrighter()
        {
            Surface src = RedPeak();
            Surface dst = TestHost.Run("Texture Smoother", src, "ShowShading=true", "DirectionalLightDirection=0,0,60");
            // Longitude 0, 60 degrees from the vertical: the +x flank faces the light, the -x flank turns away.
            Assert.True(dst[3, 2].R > dst[1, 2].R + 100);
            Assert.Equal(dst[2, 1], dst[2, 3]);
        }

        [Fact]
        public void ClickingSmoothTextureInTheDialogSmooths()
        {
            // The host renders when the dialog opens (the button's value is recorded) and again on the click (a press).
            Surface dst = TestHost.Dialog("Texture Smoother", Peak(), dialog =>
            {
                dialog.Show();
                System.Windows.Forms.Application.DoEvents();
                System.Windows.Forms.Button smooth = (System.Windows.Forms.Button)dialog.Controls.Find("SmoothTexture", true)[0];
                Assert.Equal("Smooth Texture", smooth.Text);
                smooth.PerformClick();
                dialog.Close();
                return true;
            });
            Assert.Equal(ColorBgra.FromBgra(40, 0, 0, 255), dst[2, 2]);
        }

        [Fact]
        public void TheLightDirectionSetInTheDialogShadesAsRunDoes()
        {
            Surface src = RedPeak();
            Surface dst = TestHost.Dialog("Texture Smoother", src, dialog =>
            {
                ((System.Windows.Forms.CheckBox)dialog.Controls.Find("ShowShading", true)[0]).Checked = true;
                ((System.Windows.Forms.NumericUpDown)dialog.Controls.Find("DirectionalLightDirection.Z", true)[0]).Value = 60;
                return true;
            });
            Surface run = TestHost.Run("Texture Smoother", src, "ShowShading=true", "DirectionalLightDirection=0,0,60");
            for (int y = 0; y < 5; y++)
                for (int x = 0; x < 5; x++) Assert.Equal(run[x, y], dst[x, y]);
            Assert.True(dst[3, 2].R > dst[1, 2].R + 100);
        }
    }
}
