/*
 * Checks an effect that shades each pixel by the square of the ratio between its brightness and
 * that of the neighbour at a given angle and distance, scaled to 255. A step between greys is
 * tested both horizontally and vertically. Contrast and a low clip then push small ratios to
 * black.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P141ValbeBexTests
    {
        private static ColorBgra Grey(byte v, byte a = 255) => ColorBgra.FromBgra(v, v, v, a);

        [Theory]
        [InlineData(0, false)]
        [InlineData(90, true)]
        public void GreyIsTheSquaredBrightnessRatioToTheNeighbourAtTheAngle(int angle, bool vertical)
        {
            // Grey 200 then grey 100 (alpha 180) along the angle's axis; distance 1, contrast 0.
            Surface src = TestHost.Image(4, 4, (x, y) => (vertical ? y : x) < 2 ? Grey(200) : Grey(100, 180));
            Surface dst = TestHost.Run("ObbeRen", src, "Amount1=0", "Amount3=255", "Amount4=1", "Amount5=" + angle);
            // At picks along the row or the column that crosses the step, so one set of asserts
            // serves both angles.
            ColorBgra At(int along) => vertical ? dst[1, along] : dst[along, 1];
            Assert.Equal(Grey(255), At(0));        // flat: ratio 1
            Assert.Equal(Grey(63), At(1));         // (100/200)^2 * 255 = 63.75
            Assert.Equal(Grey(255, 180), At(3));   // wraps to the 200 side: ratio 2, clipped to 255
        }

        [Fact]
        public void ContrastStretchesAndClipLoBlackens()
        {
            Surface src = TestHost.Image(4, 1, (x, y) => x < 2 ? Grey(200) : Grey(100));
            // Contrast 210: 63.75 is under 210 and goes to 0; ratio 1 stays 255.
            Surface dst = TestHost.Run("ObbeRen", src, "Amount4=1", "Amount5=0");
            Assert.Equal(Grey(0), dst[1, 0]);
            Assert.Equal(Grey(255), dst[0, 0]);
            // With contrast at 0 but a low clip of 64, the value 63.75 falls just under the clip
            // and is blackened.
            Assert.Equal(Grey(0), TestHost.Run("ObbeRen", src, "Amount1=0", "Amount2=64", "Amount4=1", "Amount5=0")[1, 0]);
        }
    }
}
