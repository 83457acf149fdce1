using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P006AKaleidoTests
    {
        [Fact]
        public void RemapOfAUniformImageKeepsItsColour()
        {
            // Every kaleidoscope piece is a reflected sample of the source.
            ColorBgra c = ColorBgra.FromBgra(30, 20, 10, 255);
            Surface dst = TestHost.Run("Advanced Kaleidoscope", TestHost.Image(12, 10, (x, y) => c));
            for (int y = 0; y < 10; y++)
                for (int x = 0; x < 12; x++) Assert.Equal(c, dst[x, y]);
        }
    }
}
