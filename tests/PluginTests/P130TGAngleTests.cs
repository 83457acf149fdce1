using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P130TGAngleTests
    {
        // Grey ramp 20x: the gradient points right (angle 0) everywhere.
        private static Surface Ramp(bool mirrored) => TestHost.Image(8, 4, (x, y) => { byte v = (byte)(20 * (mirrored ? 7 - x : x)); return ColorBgra.FromBgra(v, v, v, 255); });

        [Fact]
        public void LightAlongTheGradientKeepsToneAndAgainstItGoesBlack()
        {
            // Grey 255 * uval under the colour uval * 60 at 50% (Normal).
            Assert.Equal(ColorBgra.FromBgra(158, 158, 158, 255), TestHost.Run("TGAngle", Ramp(false), "Angle=0", "AAlevel=1")[3, 1]);
            Assert.Equal(ColorBgra.FromBgra(79, 79, 79, 255), TestHost.Run("TGAngle", Ramp(false), "Angle=90", "AAlevel=1")[3, 1]);
            // Rake 1 takes the cosine curve alone: uval = cos(pi/4).
            Assert.Equal(ColorBgra.FromBgra(111, 111, 111, 255), TestHost.Run("TGAngle", Ramp(false), "Angle=90", "Rake=1", "AAlevel=1")[3, 1]);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 255), TestHost.Run("TGAngle", Ramp(false), "Angle=180", "AAlevel=1")[3, 1]);
        }

        [Fact]
        public void MirroredImageUnderMirroredLightGivesTheMirroredResult()
        {
            Surface a = TestHost.Run("TGAngle", Ramp(false), "Angle=60", "Blendtype=Gold");
            Surface b = TestHost.Run("TGAngle", Ramp(true), "Angle=120", "Blendtype=Gold");
            for (int x = 0; x < 8; x++) Assert.Equal(a[x, 2], b[7 - x, 2]);
        }

        [Fact]
        public void TransparentPixelsStayTransparent()
        {
            Surface src = TestHost.Image(4, 4, (x, y) => x < 2 ? ColorBgra.FromBgra(50, 50, 50, 255) : ColorBgra.TransparentBlack);
            Surface dst = TestHost.Run("TGAngle", src, "AAlevel=1");
            Assert.Equal(0, dst[3, 1].A);
            // The transparent side adds no slope: the edge pixel is shaded as the flat one.
            Assert.Equal(dst[0, 1], dst[1, 1]);
        }
    }
}
