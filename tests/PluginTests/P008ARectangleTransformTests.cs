using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P008ARectangleTransformTests
    {
        [Fact]
        public void RemapOfAUniformImageKeepsItsColour()
        {
            // The radial warp (convex here) only moves where pixels are read from.
            ColorBgra c = ColorBgra.FromBgra(30, 20, 10, 255);
            Surface dst = TestHost.Run("Cubic Transformation", TestHost.Image(12, 10, (x, y) => c), "Amount2=1");
            for (int y = 0; y < 10; y++)
                for (int x = 0; x < 12; x++) Assert.Equal(c, dst[x, y]);
        }
    }
}
