using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P136GalnoRaTests
    {
        [Fact]
        public void EndPointTakesTheStartPixelAndFarPixelsStay()
        {
            // 20x20: centre 10,10; From -0.5,0 is (5,10), To 0.5,0 is (15,10); size 0.2 gives radius 4.
            Surface src = TestHost.Gradient(20, 20);
            Surface dst = TestHost.Run("TR's Pixel Pusher", src, "Amount1=-0.5,0", "Amount2=0.5,0", "Amount3=0.2");
            Assert.Equal(src[5, 10], dst[15, 10]);
            Assert.Equal(src[0, 0], dst[0, 0]);
            Assert.Equal(src[19, 19], dst[19, 19]);
            // Off the push line the rule is symmetric about it.
            Assert.Equal(dst[13, 9].R, dst[13, 11].R);
        }

        [Fact]
        public void PointsAreImagePositionsWhenTheSelectionIsOffset()
        {
            // 40x40 with the right half selected: From 0.25,0 is (25,20) and To 0.75,0 is (35,20), as in the picker's image.
            Surface src = TestHost.Gradient(40, 40);
            Surface dst = TestHost.Run("TR's Pixel Pusher", src, new System.Drawing.Rectangle(20, 0, 20, 40), ColorBgra.Black, ColorBgra.White,
                "Amount1=0.25,0", "Amount2=0.75,0", "Amount3=0.2");
            Assert.Equal(src[25, 20], dst[35, 20]);
        }
    }
}
