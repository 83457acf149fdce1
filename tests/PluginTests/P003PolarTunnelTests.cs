using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P003PolarTunnelTests
    {
        [Fact]
        public void RemapOfAUniformImageKeepsItsColour()
        {
            // Every output pixel is a sample of the source taken through the polar remap.
            ColorBgra c = ColorBgra.FromBgra(30, 20, 10, 255);
            Surface dst = TestHost.Run("Polar Singularity", TestHost.Image(12, 10, (x, y) => c));
            for (int y = 0; y < 10; y++)
                for (int x = 0; x < 12; x++) Assert.Equal(c, dst[x, y]);
        }
    }
}
