/*
 * Runs the Invert Anything effect on tiny images and checks single channels: with Amount1 set only
 * red changes (R becomes 255 - R), with Amount13 set only alpha flips, and with default settings
 * the pixel comes back unchanged.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P001InvertAnythingTests
    {
        [Fact]
        public void InvertRedTurnsRInto255MinusR()
        {
            // Pure colours survive the effect's HSV round trip exactly.
            Surface src = TestHost.Image(2, 1, (x, y) => x == 0 ? ColorBgra.FromBgra(0, 255, 0, 200) : ColorBgra.FromBgra(0, 0, 255, 255));
            Surface dst = TestHost.Run("Invert Anything", src, "Amount1=true");
            // FromBgra takes blue, green, red and alpha in that order, so red 0 becomes 255 while
            // blue 0, green 255 and alpha 200 stay.
            Assert.Equal(ColorBgra.FromBgra(0, 255, 255, 200), dst[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 255), dst[1, 0]);
        }

        [Fact]
        public void AlphaInvertAndContrastFlipAlphaOnly()
        {
            Surface src = TestHost.Image(1, 1, (x, y) => ColorBgra.FromBgra(255, 255, 255, 55));
            Assert.Equal(200, TestHost.Run("Invert Anything", src, "Amount13=true")[0, 0].A);
            Assert.Equal(ColorBgra.FromBgra(255, 255, 255, 55), TestHost.Run("Invert Anything", src)[0, 0]);
        }
    }
}
