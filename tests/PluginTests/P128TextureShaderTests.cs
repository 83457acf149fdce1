/*
 * Tests the texture shader, which lights a height map held in the layer's red channel and colours
 * it from the clipboard image. Each test puts its texture on the clipboard first. The class
 * belongs to the Clipboard collection, so xunit does not run its tests in parallel with other
 * tests in that collection. Texture gives each quadrant its own colour, so an expected output
 * shows which texture pixel was sampled.
 */
using System.Threading;
using System.Windows.Forms;
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    [Collection("Clipboard")]
    public class P128TextureShaderTests
    {
        // Left half red 200, top half blue 50 (else 150); green 100.
        private static Surface Texture() => TestHost.Image(8, 8, (x, y) => ColorBgra.FromBgra((byte)(y < 4 ? 50 : 150), 100, (byte)(x < 4 ? 200 : 0), 255));
        private static Surface Flat() => TestHost.Image(8, 8, (x, y) => ColorBgra.Black);
        // Height 16x in red: a slope of 0.625 per pixel at height scale 10.
        private static Surface Slope() => TestHost.Image(8, 8, (x, y) => ColorBgra.FromBgra(0, 0, (byte)(16 * x), 255));

        [Fact]
        public void FlatMapShowsTheClipboardLitFromAbove()
        {
            EffectHost.CopyToClipboard(Texture());
            Surface dst = TestHost.Run("Texture Shader", Flat());
            // Directional white 0.8 of the colour plus a specular 0.2 * 255, rounded.
            Assert.Equal(ColorBgra.FromBgra(91, 131, 211, 255), dst[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(171, 131, 51, 255), dst[5, 5]);
        }

        [Fact]
        public void HalfScaleSamplesOutsideTheImagePerTilingMode()
        {
            EffectHost.CopyToClipboard(Texture());
            // Pixel (1, 0) at 50% reads the image at (-2, -4).
            Assert.Equal(0, TestHost.Run("Texture Shader", Flat(), "Amount2=50")[1, 0].A);
            // The default tiling gives a transparent pixel at (-2,-4), while option 2 yields the
            // top-left texture colour, option 3 the bottom-right one and option 4 a mix of red 200
            // with blue 150.
            Assert.Equal(ColorBgra.FromBgra(91, 131, 211, 255), TestHost.Run("Texture Shader", Flat(), "Amount2=50", "Amount1=Amount1Option2")[1, 0]);
            Assert.Equal(ColorBgra.FromBgra(171, 131, 51, 255), TestHost.Run("Texture Shader", Flat(), "Amount2=50", "Amount1=Amount1Option3")[1, 0]);
            Assert.Equal(ColorBgra.FromBgra(171, 131, 211, 255), TestHost.Run("Texture Shader", Flat(), "Amount2=50", "Amount1=Amount1Option4")[1, 0]);
        }

        [Fact]
        public void SlopeDimsByTheNormalAndGradientMappingShiftsBySlope()
        {
            // White on a slope of 0.625: 255 * (0.8 cos + 0.2 cos'^8) with cos = 1 / sqrt(1.390625).
            Surface lit = TestHost.Run("Texture Shader", Slope(), "Amount1=Amount1Option5");
            Assert.Equal(ColorBgra.FromBgra(173, 173, 173, 255), lit[0, 0]);
            Assert.Equal(lit[0, 0], lit[7, 7]);

            EffectHost.CopyToClipboard(TestHost.Image(8, 8, (x, y) => ColorBgra.FromBgra(0, 0, (byte)(30 * x), 255)));
            Surface still = TestHost.Run("Texture Shader", Slope(), "Amount7=Amount7Option3", "Amount9=0");
            Surface moved = TestHost.Run("Texture Shader", Slope(), "Amount7=Amount7Option3", "Amount9=1.6");
            // Gradient mapping with amount 1.6 shifts the sample by one pixel on this slope, so
            // the moved pixel at x = 2 matches the still pixel at x = 3.
            Assert.Equal(still[3, 2], moved[2, 2]);
            Assert.NotEqual(still[2, 2], moved[2, 2]);
        }

        [Fact]
        public void WithoutAClipboardImageTheLayerIsKept()
        {
            Thread t = new Thread(Clipboard.Clear);
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            Surface src = Slope();
            Assert.Equal(src[5, 3], TestHost.Run("Texture Shader", src)[5, 3]);
        }
    }
}
