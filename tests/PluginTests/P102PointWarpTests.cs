/*
 * Runs "Point Warp" on a source whose red and green follow each pixel's column and row, so the
 * source of a moved pixel can be read from its colour. The tests check the shift at the warp
 * point, untouched pixels far from it, direction 90, radial influence 0, point width 0, and moving
 * the point with Center.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P102PointWarpTests
    {
        // R = 8x, G = 20y; the warp point is the selection's middle (16, 4), its falloff radius about 7 px at Point Width 2.
        private static readonly Surface Source = TestHost.Image(32, 9, (x, y) => ColorBgra.FromBgra(0, (byte)(20 * y), (byte)(8 * x), 255));

        [Fact]
        public void ThePointTakesThePixelDistanceAwayOppositeTheDirectionAndFarPixelsStay()
        {
            Surface dst = TestHost.Run("Point Warp", Source, "Amount1=2", "Amount2=4", "Amount4=0");
            // Amount 4 at direction 0 fills (16, 4) from 4 px to its left, while the corners lie
            // past the falloff and keep their own pixels.
            Assert.Equal(Source[12, 4], dst[16, 4]);
            Assert.Equal(Source[0, 4], dst[0, 4]);
            Assert.Equal(Source[31, 8], dst[31, 8]);
        }

        [Fact]
        public void DirectionNinetyPullsFromTheRowsAbove()
        {
            // At direction 90 the point takes the pixel 3 rows above it.
            Surface dst = TestHost.Run("Point Warp", Source, "Amount1=2", "Amount2=3", "Amount4=90");
            Assert.Equal(Source[16, 1], dst[16, 4]);
        }

        [Fact]
        public void RadialInfluenceZeroFallsOffAsOneAndPointWidthZeroMovesNothing()
        {
            Surface dst = TestHost.Run("Point Warp", Source, "Amount1=2", "Amount2=4", "Amount4=0", "Amount5=0");
            Assert.Equal(Source[12, 4], dst[16, 4]);
            Assert.Equal(Source[0, 4], dst[0, 4]);
            Assert.Equal(Source[16, 4], TestHost.Run("Point Warp", Source, "Amount1=0", "Amount2=4")[16, 4]);
        }

        [Fact]
        public void CenterMovesThePointByHalfTheSelectionPerUnitRightAndDown()
        {
            Surface dst = TestHost.Run("Point Warp", Source, "Amount1=2", "Amount2=4", "Amount4=0", "Amount3=0.5,0.5");
            // Center 0.5,0.5 moves the point by half of half the 32x9 selection, 8 px right and
            // about 2 down, to (24, 6), which again reads from 4 px left.
            Assert.Equal(Source[20, 6], dst[24, 6]);
            Assert.Equal(Source[16, 4].R, dst[16, 4].R);
        }
    }
}
