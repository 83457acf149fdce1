using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P002LatticeTests
    {
        [Fact]
        public void RemapOfAUniformImageKeepsItsColour()
        {
            // Every output pixel is a (box-averaged) sample of the source, so a uniform source stays uniform.
            ColorBgra c = ColorBgra.FromBgra(30, 20, 10, 255);
            Surface dst = TestHost.Run("Lattice Transform", TestHost.Image(12, 10, (x, y) => c), "Amount8=3");
            for (int y = 0; y < 10; y++)
                for (int x = 0; x < 12; x++) Assert.Equal(c, dst[x, y]);
        }
    }
}
