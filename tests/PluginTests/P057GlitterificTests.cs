/*
 * Runs Glitterific over a flat grey 16 by 16 image. It checks that no channel gets darker, alpha
 * stays opaque, and enough pixels brighten, and that with Amount3 at 0 the source comes back
 * unchanged.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P057GlitterificTests
    {
        private static readonly Surface Grey = TestHost.Image(16, 16, (x, y) => ColorBgra.FromBgr(100, 100, 100));

        [Fact]
        public void NoiseIsLightenedOverTheSourceSoNoChannelGetsDarker()
        {
            Surface dst = TestHost.Run("Glitterific", Grey);
            int brighter = 0;
            for (int y = 0; y < 16; y++)
                for (int x = 0; x < 16; x++)
                {
                    ColorBgra c = dst[x, y];
                    // Every channel starting at 100 must end at 100 or more, which is what
                    // lightening over the source gives.
                    Assert.True(c.R >= 100 && c.G >= 100 && c.B >= 100 && c.A == 255);
                    if (c.R > 100 || c.G > 100 || c.B > 100) brighter++;
                }
            // More than 64 of the 256 pixels, a quarter, must have changed, so a run that leaves
            // the image as it was fails here.
            Assert.True(brighter > 64);
        }

        [Fact]
        public void NoCoverageLeavesTheSourceAsItIs()
        {
            Surface dst = TestHost.Run("Glitterific", Grey, "Amount3=0");
            for (int y = 0; y < 16; y++)
                for (int x = 0; x < 16; x++) Assert.Equal(Grey[x, y], dst[x, y]);
        }
    }
}
