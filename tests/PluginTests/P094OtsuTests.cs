using System.Drawing;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P094OtsuTests
    {
        private static ColorBgra Grey(byte v, byte a = 255) => ColorBgra.FromBgra(v, v, v, a);

        [Fact]
        public void TwoToneImageSplitsAtTheLowestBestLevelAndKeepsAlpha()
        {
            // Greys 60 and 200: every level 61..200 separates them equally; the first, 61, wins.
            // The transparent pixels stay out of the histogram but are split at that level too.
            Surface src = TestHost.Image(4, 1, (x, y) => new[] { Grey(60), Grey(200), Grey(61, 0), Grey(60, 0) }[x]);
            Surface dst = TestHost.Run("Otsu Threshold", src);
            Assert.Equal(Grey(0), dst[0, 0]);
            Assert.Equal(Grey(255), dst[1, 0]);
            Assert.Equal(Grey(255, 0), dst[2, 0]);
            Assert.Equal(Grey(0, 0), dst[3, 0]);
        }

        [Fact]
        public void ThresholdIsTakenOverTheSelectionOnly()
        {
            // Whole image 50,50,120,200: the level is 51, so 120 is white; over 120,200 alone it is 121.
            Surface src = TestHost.Image(4, 1, (x, y) => Grey(new byte[] { 50, 50, 120, 200 }[x]));
            Assert.Equal(Grey(255), TestHost.Run("Otsu Threshold", src)[2, 0]);
            Surface part = TestHost.Run("Otsu Threshold", src, new Rectangle(2, 0, 2, 1), ColorBgra.Black, ColorBgra.White);
            Assert.Equal(Grey(0), part[2, 0]);
            Assert.Equal(Grey(50), part[0, 0]);
        }
    }
}
