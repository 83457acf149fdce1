using System.Threading;
using System.Windows.Forms;
using PaintDotNet;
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
            // G and B fall from 255 to 128, so alpha is 127 and the colour is pure red.
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 127), dst[0, 0]);
            // A pixel equal to the background becomes fully transparent.
            Assert.Equal(ColorBgra.TransparentBlack, dst[1, 0]);
            // Black differs most from white, so it stays black at full alpha.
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

        [Fact]
        public void DominantColorDropsOutliersWhereAverageDoesNot()
        {
            // Seven white pixels and one black: the dominant colour is white, the average 223.
            Surface src = TestHost.Image(8, 1, (x, y) => x == 0 ? ColorBgra.Black : ColorBgra.White);
            Assert.Equal(0, TestHost.Run("Reverse Blend", src, "Background=Dominant Color")[5, 0].A);
            // Against the average of 223, a white pixel stays opaque white.
            Assert.Equal(ColorBgra.White, TestHost.Run("Reverse Blend", src, "Background=Average Color")[5, 0]);
        }

        [Fact]
        public void ClipboardWithoutImageFallsBackToPrimaryAndBackgroundIsCopied()
        {
            // Mono's X11 clipboard hands back text only, so the clipboard source takes the primary colour.
            bool hasImage = true;
            // Only text on the clipboard, so there is no image for the effect to use as
            // background.
            Sta(() => Clipboard.SetText("no image"));
            Surface src = TestHost.Image(2, 1, (x, y) => Pink);
            Surface dst = TestHost.Run("Reverse Blend", src, null, ColorBgra.White, ColorBgra.Black, "Background=Clipboard Image", "CopyBackgroundToClipboard=true");
            // Same result as unblending against the primary white.
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 127), dst[1, 0]);
            // The clipboard held only text before the run, so an image here comes from the effect
            // copying its background.
            Sta(() => hasImage = Clipboard.ContainsImage());
            Assert.True(hasImage);
        }

        /// <summary>
        /// Windows Forms clipboard calls need a single-threaded apartment, so each runs on its own
        /// STA thread and is joined before the test goes on.
        /// </summary>
        private static void Sta(ThreadStart action)
        {
            Thread t = new Thread(action);
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
        }
    }
}
