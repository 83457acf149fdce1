/*
 * Tests the vertical and horizontal "Seam Carving" effects on noisy images that have one or two
 * flat columns or rows. The flat lines are the ones expected to be cut. The pixels after each cut
 * move over by one, and the freed last column or row becomes transparent. Amount1 sets how many
 * cuts are made. The third test also shows that a transparent column is kept.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P114SeamCarvingTests
    {
        private static readonly ColorBgra Flat = ColorBgra.FromBgra(100, 100, 100, 255);

        // Colours that change from row to row and column to column, except in the given columns.
        private static ColorBgra Noise(int x, int y) =>
            ColorBgra.FromBgra((byte)((x * 71 + y * 29) % 256), (byte)((y * 53 + x * 11) % 256), (byte)((x * 30 + y * 97) % 256), 255);

        [Fact]
        public void VerticalCutRemovesTheSmoothestColumnAndShiftsLeft()
        {
            Surface src = TestHost.Image(8, 6, (x, y) => x == 3 ? Flat : Noise(x, y));
            Surface dst = TestHost.Run("Seam Carving - Vertical", src);
            for (int y = 0; y < 6; y++)
            {
                // Column 2 lies before the cut column 3, so it stays in place. Columns 4..7 move
                // left by one.
                Assert.Equal(src[2, y], dst[2, y]);
                Assert.Equal(src[4, y], dst[3, y]);
                Assert.Equal(src[7, y], dst[6, y]);
                // The last column, freed by the cut, is left transparent.
                Assert.Equal(0, dst[7, y].A);
            }
        }

        [Fact]
        public void HorizontalCutRemovesTheSmoothestRowAndShiftsUp()
        {
            // The arguments to Noise are swapped, so the pattern is transposed and row 2 is the
            // flat one.
            Surface src = TestHost.Image(6, 8, (x, y) => y == 2 ? Flat : Noise(y, x));
            Surface dst = TestHost.Run("Seam Carving - Horizontal", src);
            for (int x = 0; x < 6; x++)
            {
                Assert.Equal(src[x, 1], dst[x, 1]);
                Assert.Equal(src[x, 3], dst[x, 2]);
                Assert.Equal(0, dst[x, 7].A);
            }
        }

        [Fact]
        public void TransparentPixelsAreNeverCutAndEachCutSeesThePreviousOne()
        {
            // Column 1 is transparent (protected); columns 3 and 6 are smooth: two cuts take both.
            Surface src = TestHost.Image(9, 6, (x, y) => x == 1 ? ColorBgra.Transparent : x == 3 || x == 6 ? Flat : Noise(x, y));
            Surface dst = TestHost.Run("Seam Carving - Vertical", src, "Amount1=2");
            for (int y = 0; y < 6; y++)
            {
                // The transparent column stays at index 1, though a column with no colour is as
                // smooth as the flat ones.
                Assert.Equal(0, dst[1, y].A);
                Assert.Equal(src[4, y], dst[3, y]);
                // The first cut takes column 3 and moves column 6 to 5, where the second cut takes
                // it. Column 7 therefore ends at 5 and column 8 at 6.
                Assert.Equal(src[7, y], dst[5, y]);
                Assert.Equal(src[8, y], dst[6, y]);
                Assert.Equal(0, dst[7, y].A);
                Assert.Equal(0, dst[8, y].A);
            }
        }
    }
}
