using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P002LatticeTests
    {
        [Fact]
        public void ThePointsBesideTheCentreReadTheTriangleTurnedBy60Degrees()
        {
            // 40x40: centre (20, 20), radius 0.25 * 39 = 9. (±3, 0) from the centre folds to (3, 0), at 180 degrees
            // around the vertex (0, 0); the 60-degree mirror makes it 60: source (20 + (int)1.5, 20 + (int)2.6).
            // On a linear gradient the 3x3 box average of quality 2 is the centre pixel.
            Surface src = TestHost.Image(40, 40, (x, y) => ColorBgra.FromBgra(0, (byte)(5 * y), (byte)(5 * x), 255));
            Surface dst = TestHost.Run("Lattice Transform", src);
            Assert.Equal(src[21, 22], dst[23, 20]);
            Assert.Equal(src[21, 22], dst[17, 20]);
        }

        [Fact]
        public void ARightHandSelectionSamplesInsideTheImage()
        {
            // Selection 20..40 of 40: centre (30, 20), radius 0.25 * 59 = 14; (±3, 0) reads (30 + (int)1.5, 20 + (int)2.6).
            Surface src = TestHost.Image(40, 40, (x, y) => ColorBgra.FromBgra(0, (byte)(5 * y), (byte)(5 * x), 255));
            Surface dst = TestHost.Run("Lattice Transform", src, new Rectangle(20, 0, 20, 40), ColorBgra.Black, ColorBgra.White);
            Assert.Equal(src[31, 22], dst[33, 20]);
            Assert.Equal(src[31, 22], dst[27, 20]);
        }
    }
}
