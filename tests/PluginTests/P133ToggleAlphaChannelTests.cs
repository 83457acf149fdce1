/*
 * Runs the alpha-toggle effect on a 6x6 shape, with orange as the primary colour, in both of its
 * modes. Without the outline, pixels with any alpha become orange at 255 minus that alpha, and
 * fully transparent ones stay as they were. With the outline, transparent pixels that touch a
 * visible one, diagonals included, become opaque orange.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P133ToggleAlphaChannelTests
    {
        private static readonly ColorBgra Orange = ColorBgra.FromBgra(0, 128, 255, 255);
        /// <summary>
        /// Clear has non-zero colour bytes at alpha 0, so the tests can tell an untouched
        /// transparent pixel from one rewritten as transparent black.
        /// </summary>
        private static readonly ColorBgra Clear = ColorBgra.FromBgra(9, 9, 9, 0);

        // An opaque 2x2 square at (2..3, 2..3) and one pixel of alpha 100 at (5, 5).
        private static Surface Shape() => TestHost.Image(6, 6, (x, y) =>
            x >= 2 && x <= 3 && y >= 2 && y <= 3 ? ColorBgra.FromBgra(30, 20, 10, 255) : x == 5 && y == 5 ? ColorBgra.FromBgra(5, 5, 5, 100) : Clear);

        private static Surface Run(params string[] values) => TestHost.Run("Toggle Alpha Channel", Shape(), null, Orange, ColorBgra.White, values);

        [Fact]
        public void VisiblePixelsTakeThePrimaryColourAndInvertedAlpha()
        {
            Surface dst = Run("Amount2=false");
            Assert.Equal(Orange.NewAlpha(0), dst[2, 2]);
            Assert.Equal(Orange.NewAlpha(155), dst[5, 5]);
            Assert.Equal(Clear, dst[1, 1]);
        }

        [Fact]
        public void OutlineMakesTransparentNeighboursOpaqueIncludingDiagonals()
        {
            Surface dst = Run("Amount2=true");
            Assert.Equal(Orange, dst[1, 1]);
            Assert.Equal(Orange, dst[4, 3]);
            Assert.Equal(Orange, dst[4, 4]); // next to both the square and the faint pixel
            Assert.Equal(Clear, dst[0, 0]);
            Assert.Equal(Clear, dst[0, 5]);
        }
    }
}
