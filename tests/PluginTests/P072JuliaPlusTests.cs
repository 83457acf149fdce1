/*
 * Checks the Julia Plus effect on a white 32 x 32 image with Heat 40. It covers point symmetry
 * about the centre, exact colours at sample pixels, the effect of EffectB on red, and that Quality
 * 1 averages neighbouring samples.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P072JuliaPlusTests
    {
        private static Surface Src() => TestHost.Image(32, 32, (x, y) => ColorBgra.White);

        [Fact]
        public void JuliaSetIsPointSymmetricAboutTheImageCentre()
        {
            Surface dst = TestHost.Run("Julia Plus", Src(), "Heat=40");
            // Pixel (x, y) maps to -(32 - x, 32 - y) in the plane, and the orbit of -z equals that of z.
            Assert.Equal(dst[10, 20], dst[22, 12]);
            Assert.Equal(dst[4, 4], dst[28, 28]);
            // With Heat 40, pixel (10, 20) is pure red at 171. The next test raises EffectB to
            // 356, and the same pixel drops to 71.
            Assert.Equal(ColorBgra.FromBgra(0, 0, 171, 255), dst[10, 20]);
            Assert.Equal(ColorBgra.White, dst[16, 16]); // the centre never escapes: 256 iterations
        }

        [Fact]
        public void EffectBlueIsSubtractedFromTheRedChannel()
        {
            Surface dst = TestHost.Run("Julia Plus", Src(), "Heat=40", "EffectB=356");
            Assert.Equal(ColorBgra.FromBgra(0, 0, 71, 255), dst[10, 20]);
        }

        [Fact]
        public void QualityOneAveragesTheSampleAndItsDiagonalNeighbour()
        {
            Surface one = TestHost.Run("Julia Plus", Src(), "Heat=40"), two = TestHost.Run("Julia Plus", Src(), "Heat=40", "Quality=1");
            foreach (int[] p in new[] { new[] { 10, 20 }, new[] { 5, 7 } })
            {
                ColorBgra a = one[p[0], p[1]], b = one[p[0] + 1, p[1] + 1];
                // The Quality 1 pixel at (x, y) must equal the per-channel mean of the Quality 0
                // pixels at (x, y) and (x + 1, y + 1), truncated by integer division.
                Assert.Equal(ColorBgra.FromBgra((byte)((a.B + b.B) / 2), (byte)((a.G + b.G) / 2), (byte)((a.R + b.R) / 2), (byte)((a.A + b.A) / 2)), two[p[0], p[1]]);
            }
        }
    }
}
