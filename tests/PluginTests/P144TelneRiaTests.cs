using System.Linq;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    // Drawing needs Ctrl held (Control.ModifierKeys), which a test can't press: these cover the
    // passes without it.
    public class P144TelneRiaTests
    {
        private static Surface Square() => TestHost.Image(40, 40, (x, y) => x >= 12 && x < 28 && y >= 12 && y < 28 ? ColorBgra.FromBgr(0, 0, 255) : ColorBgra.FromBgr(0, 128, 0));

        [Fact]
        public void FirstPassClearsToPaperAndRingsThePadPoint()
        {
            // Pad (0.5, -0.5) on 40x40 is (30, 10); the cursor is 10 wide: yellow ring outside a blue one.
            Surface dst = TestHost.Run("TR's DoodleMatic", Square(), null, ColorBgra.Black, ColorBgra.FromBgr(200, 100, 50), "Amount3=0.5,-0.5");
            ColorBgra paper = ColorBgra.FromBgr(200, 100, 50), yellow = ColorBgra.FromBgr(0, 255, 255), blue = ColorBgra.FromBgr(255, 0, 0);
            Assert.Equal(paper, dst[5, 5]);
            Assert.Equal(paper, dst[20, 20]);
            Assert.Equal(paper, dst[30, 10]);
            Assert.Equal(yellow, dst[26, 10]);
            Assert.Equal(blue, dst[28, 10]);
            Assert.Equal(yellow, dst[35, 10]);
        }

        [Fact]
        public void TransparentPaperWithHiddenCursorLeavesNothing()
        {
            Surface dst = TestHost.Run("TR's DoodleMatic", Square(), "Amount7=true", "Amount9=true");
            Assert.True(Enumerable.Range(0, 1600).All(i => dst[i % 40, i / 40] == ColorBgra.FromBgra(0, 0, 0, 0)));
        }
    }
}
