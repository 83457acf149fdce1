using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P058GradualStripesTests
    {
        private static Surface Run(params string[] values) =>
            TestHost.Run("Gradual Stripes", TestHost.Gradient(50, 4), null, ColorBgra.Black, ColorBgra.White, values);

        private static ColorBgra Grey(int v) => ColorBgra.FromBgr((byte)v, (byte)v, (byte)v);

        [Fact]
        public void FiveStripesStepFromPrimaryToSecondaryInTruncatedSteps()
        {
            // 50 px / 5 stripes = 10 px each; step 255 / 4 = 63, so the last stripe is 252.
            Surface dst = Run();
            int[] levels = { 0, 63, 126, 189, 252 };
            for (int x = 0; x < 50; x++)
                for (int y = 0; y < 4; y++) Assert.Equal(Grey(levels[x / 10]), dst[x, y]);
        }

        [Fact]
        public void InvertedCentredAndRepeatedStripesShiftByHalfTheWidth()
        {
            // Stripes 5 px wide, stripe index (x + 25) / 5 % 5, from white down in steps of 63.
            Surface dst = Run("Amount5=true", "Amount6=true", "Amount2=2");
            Assert.Equal(Grey(255), dst[0, 0]);
            Assert.Equal(Grey(192), dst[5, 0]);
            Assert.Equal(Grey(129), dst[10, 0]);
            Assert.Equal(Grey(3), dst[49, 3]);
        }
    }
}
