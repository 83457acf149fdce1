/*
 * Tests "Paste Alpha", which reads a picture from the clipboard and turns it into the alpha
 * channel of a 4x4 red image. Paste copies the clip to the clipboard through the host right before
 * each run, so the run reads that test's picture. The tests cover grey turned into tiled alpha,
 * inverted clipboard alpha, a horizontal shift measured by the clip's width, and the packed help
 * resource.
 */
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P097PasteAlphaTests
    {
        /// <summary>
        /// Builds a grey with B = G = R = v; it is opaque unless an alpha is given.
        /// </summary>
        private static ColorBgra Grey(byte v, byte a = 255) => ColorBgra.FromBgra(v, v, v, a);

        private static Surface Paste(Surface clip, params string[] values)
        {
            EffectHost.CopyToClipboard(clip);
            return TestHost.Run("Paste Alpha", TestHost.Image(4, 4, (x, y) => ColorBgra.Red), values);
        }

        [Fact]
        public void ClipboardGreyBecomesAlphaTiledOverTheImage()
        {
            // The greys are indexed x + 2y, so the 2x2 clip is 0, 255 on top and 128, 64 below.
            // The result repeats it through x % 2 and y % 2 and keeps the image's red.
            byte[] greys = { 0, 255, 128, 64 };
            Surface dst = Paste(TestHost.Image(2, 2, (x, y) => Grey(greys[x + 2 * y])));
            for (int y = 0; y < 4; y++)
                for (int x = 0; x < 4; x++)
                    Assert.Equal(ColorBgra.FromBgra(0, 0, 255, greys[x % 2 + 2 * (y % 2)]), dst[x, y]);
        }

        [Fact]
        public void ClipboardAlphaInvertedGivesTwoFiftyFiveMinusAlpha()
        {
            byte[] alphas = { 0, 100, 255, 30 };
            // With Amount1=1 and Amount5=true the clip's alpha, inverted, becomes the result's
            // alpha. Alpha 0 at (0, 0) gives 255 and 100 gives 155. (2, 1) tiles back to clip (0,
            // 1), alpha 255, giving 0, and (3, 1) to alpha 30, giving 225.
            Surface dst = Paste(TestHost.Image(2, 2, (x, y) => Grey(0, alphas[x + 2 * y])), "Amount1=1", "Amount5=true");
            Assert.Equal(255, dst[0, 0].A);
            Assert.Equal(155, dst[1, 0].A);
            Assert.Equal(0, dst[2, 1].A);
            Assert.Equal(225, dst[3, 1].A);
        }

        [Fact]
        public void HorizontalPlacementShiftsByAFractionOfTheClipboardWidth()
        {
            // 4x1 clipboard picture: placement 0 is half its width (2 pixels), not half its height.
            Surface dst = Paste(TestHost.Image(4, 1, (x, y) => Grey((byte)(85 * x))), "Amount2=0,-1");
            // The clip's greys are 0, 85, 170 and 255; a shift of 2 px starts row 2 at 170 and
            // wraps round to 85.
            Assert.Equal(new byte[] { 170, 255, 0, 85 }, new[] { dst[0, 2].A, dst[1, 2].A, dst[2, 2].A, dst[3, 2].A });
        }

        [Fact]
        public void HelpResourceIsALengthPrefixedGzipOfRtf()
        {
            string rtf = TestHost.HelpRtf(TestHost.Loader.CreateEffect("Paste Alpha"), "PasteAlphaEffect.PasteAlphaHelp.rtz");
            Assert.StartsWith(@"{\rtf1", rtf);
            Assert.EndsWith("}", rtf);
        }
    }
}
