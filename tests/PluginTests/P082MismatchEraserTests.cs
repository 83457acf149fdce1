/*
 * Checks that Mismatch Eraser compares the canvas with an image placed on the clipboard, and that
 * it keeps or clears pixels depending on whether they match. Each run copies the reference image
 * first and then renders a fresh canvas, because the effect reads the clipboard while it runs.
 */
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P082MismatchEraserTests
    {
        private static readonly ColorBgra Other = ColorBgra.FromBgra(3, 2, 1, 255);

        /// <summary>
        /// Every canvas pixel has blue 50, so Other, with blue 3, never matches one. Pixel (3, 1)
        /// is B 50, G 100, R 180.
        /// </summary>
        private static Surface Canvas() => TestHost.Image(4, 2, (x, y) => ColorBgra.FromBgra(50, (byte)(100 * y), (byte)(60 * x), 255));

        // The clipboard holds the canvas with its odd columns changed (or, if smaller, any image).
        private static Surface Run(Surface clip, string action)
        {
            EffectHost.CopyToClipboard(clip);
            return TestHost.Run("Mismatch Eraser", Canvas(), "Amount1=" + action);
        }

        /// <summary>
        /// Even columns copy the canvas, so they match; odd columns hold Other, so they don't.
        /// </summary>
        private static Surface HalfChanged() => TestHost.Image(4, 2, (x, y) => x % 2 == 0 ? Canvas()[x, y] : Other);

        [Fact]
        public void KeepLeavesMatchingPixelsAndClearsTheRest()
        {
            Surface src = Canvas(), dst = Run(HalfChanged(), "Amount1Option1");
            // Column 2 is even and matches, so Keep leaves it as it was; columns 1 and 3 are odd
            // and are cleared.
            Assert.Equal(src[2, 1], dst[2, 1]);
            Assert.Equal(ColorBgra.Transparent, dst[1, 0]);
            Assert.Equal(ColorBgra.Transparent, dst[3, 1]);
        }

        [Fact]
        public void EraseClearsMatchingPixelsAndLeavesTheRest()
        {
            Surface src = Canvas(), dst = Run(HalfChanged(), "Amount1Option2");
            Assert.Equal(ColorBgra.Transparent, dst[0, 1]);
            Assert.Equal(src[1, 0], dst[1, 0]);
        }

        [Fact]
        public void AClipboardImageOfAnotherSizeCountsAsAllMatching()
        {
            Surface dst = Run(TestHost.Image(3, 2, (x, y) => Other), "Amount1Option2");
            // Only alpha is checked, because erasing a size-mismatched clipboard is expected to
            // zero alpha everywhere, including at odd columns.
            Assert.Equal(0, dst[1, 0].A);
            Assert.Equal(0, dst[3, 1].A);
        }

        [Fact]
        public void HelpResourceIsALengthPrefixedGzipOfRtf()
        {
            string rtf = TestHost.HelpRtf(TestHost.Loader.CreateEffect("Mismatch Eraser"), "MismatchEraserEffect.MismatchEraser.rtz");
            Assert.StartsWith(@"{\rtf1", rtf);
            Assert.EndsWith("}", rtf);
        }
    }
}
