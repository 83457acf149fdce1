using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P011RectangularInversionTests
    {
        // R = 30x, G = 30y: a linear ramp, which the default 3x3 quality average leaves unchanged inside.
        private static readonly Surface Ramp = TestHost.Image(8, 8, (x, y) => ColorBgra.FromBgra(0, (byte)(30 * y), (byte)(30 * x), 255));

        [Fact]
        public void SelectionEdgeFoldsToCentreAndInsideTurnsOut()
        {
            Surface dst = TestHost.Run("Rectangular Inversion", Ramp);
            for (int i = 0; i < 8; i++)
            {
                Assert.Equal(Ramp[4, 4], dst[i, 0]);
                Assert.Equal(Ramp[4, 4], dst[0, i]);
            }
            Assert.Equal(Ramp[6, 4], dst[2, 4]); // 2 from the centre -> 4 - 2 = 2 on the other side
            Assert.Equal(Ramp[1, 4], dst[5, 4]);
        }

        [Fact]
        public void ZoomOutScalesRadiusAndMirrorsPastTheEdge()
        {
            // (3,4): radius (4 - 1) * 2 = 6 -> x 10, mirrored about 7 -> 4.
            Assert.Equal(Ramp[4, 4], TestHost.Run("Rectangular Inversion", Ramp, "Amount3=2")[3, 4]);
        }

        [Fact]
        public void QualityAveragesNineSamplesAtDistanceQualityMinusOne()
        {
            Surface dot = TestHost.Image(8, 8, (x, y) => x == 6 && y == 4 ? ColorBgra.White : ColorBgra.Black);
            Assert.Equal(255 / 9, TestHost.Run("Rectangular Inversion", dot, "Amount4=2")[2, 4].R);
            Assert.Equal(255, TestHost.Run("Rectangular Inversion", dot, "Amount4=1")[2, 4].R);
        }

        [Fact]
        public void ARightHandSelectionSamplesInsideTheImage()
        {
            // Selection 4..8: centre (6, 4), ratio 1.5, edge 4 * 1.5 = 6. (6, 0): radius 6 - 4 = 2 upwards -> (6, 2);
            // (6, 6): radius 4 downwards -> row 8, mirrored about 7 -> 6.
            Surface dst = TestHost.Run("Rectangular Inversion", Ramp, new Rectangle(4, 0, 4, 8), ColorBgra.Black, ColorBgra.White);
            Assert.Equal(Ramp[6, 2], dst[6, 0]);
            Assert.Equal(Ramp[6, 6], dst[6, 6]);
        }
    }
}
