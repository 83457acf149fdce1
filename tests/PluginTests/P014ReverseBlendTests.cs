using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P014ReverseBlendTests
    {
        private static readonly ColorBgra Pink = ColorBgra.FromBgra(128, 128, 255, 255); // red at alpha 1/2 over white

        [Fact]
        public void UnblendsThePrimaryColorBackground()
        {
            Surface src = TestHost.Image(3, 1, (x, y) => x == 0 ? Pink : x == 1 ? ColorBgra.White : ColorBgra.Black);
            Surface dst = TestHost.Run("Reverse Blend", src, null, ColorBgra.White, ColorBgra.Black);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 127), dst[0, 0]);
            Assert.Equal(ColorBgra.TransparentBlack, dst[1, 0]);
            Assert.Equal(ColorBgra.Black, dst[2, 0]);
        }

        [Fact]
        public void ToleranceMovesTheBackgroundTowardTheBlend()
        {
            // Grey 128 over black with tolerance 51: alpha 77 / 204 -> 96, colour white.
            Surface src = TestHost.Image(1, 1, (x, y) => ColorBgra.FromBgr(128, 128, 128));
            Surface dst = TestHost.Run("Reverse Blend", src, null, ColorBgra.White, ColorBgra.Black, "Background=Secondary Color", "Tolerance=20");
            Assert.Equal(ColorBgra.FromBgra(255, 255, 255, 96), dst[0, 0]);
        }

        [Theory]
        [InlineData(37, 223, 255, 128, 0)]    // black at alpha 191 over white at alpha 128
        [InlineData(218, 223, 0, 128, 255)]   // white at alpha 191 over black at alpha 128
        [InlineData(190, 25, 0, 7, 255)]      // white at alpha 19 over black at alpha 7: solves to 257 before the bytes are rounded
        public void UnblendsAPartlyTransparentBackground(int grey, int alpha, int bgGrey, int bgAlpha, int expected)
        {
            Surface src = TestHost.Image(1, 1, (x, y) => ColorBgra.FromBgra((byte)grey, (byte)grey, (byte)grey, (byte)alpha));
            ColorBgra primary = ColorBgra.FromBgra((byte)bgGrey, (byte)bgGrey, (byte)bgGrey, (byte)bgAlpha);
            Assert.Equal(expected, TestHost.Run("Reverse Blend", src, null, primary, ColorBgra.Black)[0, 0].R);
        }

        [Fact]
        public void DominantColorDropsOutliersWhereAverageDoesNot()
        {
            // Seven white pixels and one black: the dominant colour is white, the average 223.
            Surface src = TestHost.Image(8, 1, (x, y) => x == 0 ? ColorBgra.Black : ColorBgra.White);
            Assert.Equal(0, TestHost.Run("Reverse Blend", src, "Background=Dominant Color")[5, 0].A);
            Assert.Equal(ColorBgra.White, TestHost.Run("Reverse Blend", src, "Background=Average Color")[5, 0]);
        }

        [Fact]
        public void DominantColorOfTwoEqualClustersEnds()
        {
            // Four black and four white pixels: the range stays 0..255, so the average grey 128 is taken.
            Surface src = TestHost.Image(8, 1, (x, y) => x < 4 ? ColorBgra.Black : ColorBgra.White);
            Task<Surface> render = Task.Run(() => TestHost.Run("Reverse Blend", src, "Background=Dominant Color"));
            Assert.True(render.Wait(20000));
            Assert.Equal(ColorBgra.Black, render.Result[0, 0]);
            Assert.Equal(ColorBgra.White, render.Result[7, 0]);
        }

        [Fact]
        public void ClipboardWithoutImageFallsBackToPrimaryAndBackgroundIsCopied()
        {
            // Mono's X11 clipboard hands back text only, so the clipboard source takes the primary colour.
            bool hasImage = true;
            Sta(() => Clipboard.SetText("no image"));
            Surface src = TestHost.Image(2, 1, (x, y) => Pink);
            Surface dst = TestHost.Run("Reverse Blend", src, null, ColorBgra.White, ColorBgra.Black, "Background=Clipboard Image", "CopyBackgroundToClipboard=true");
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 127), dst[1, 0]);
            Sta(() => hasImage = Clipboard.ContainsImage());
            Assert.True(hasImage);
        }

        [Fact]
        public void AverageColorIsTakenOverTheWholeSelection()
        {
            // Grey 50 in the top band, 200 in the two below: the average is 150 for every band. The host hands
            // each render only its own tile's rectangles; here each band is one tile.
            Surface src = TestHost.Image(4, 48, (x, y) => y < 16 ? ColorBgra.FromBgr(50, 50, 50) : ColorBgra.FromBgr(200, 200, 200));
            Effect effect = TestHost.Loader.CreateEffect("Reverse Blend");
            EffectHost.SetEnvironment(effect, src, null, ColorBgra.Black, ColorBgra.White);
            EffectConfigToken token = EffectHost.CreateDefaultToken(effect);
            EffectHost.SetValues(token, new[] { "Background=Average Color" });
            RenderArgs dstArgs = new RenderArgs(src.Clone()), srcArgs = new RenderArgs(src);
            effect.SetRenderInfo(token, dstArgs, srcArgs);
            foreach (Rectangle band in EffectHost.Bands(new PdnRegion(src.Bounds)))
                effect.Render(token, dstArgs, srcArgs, new[] { band });
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 170), dstArgs.Surface[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(255, 255, 255, 121), dstArgs.Surface[0, 47]);
        }

        private static void Sta(ThreadStart action)
        {
            Thread t = new Thread(action);
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
        }
    }
}
