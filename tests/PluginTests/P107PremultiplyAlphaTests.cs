/*
 * Tests the "PreMultiply Alpha" effect in both directions and checks its embedded help text. The
 * default run premultiplies. Amount1=1 divides by alpha instead, and Amount2=false makes the
 * output equal the input.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P107PremultiplyAlphaTests
    {
        private const string Name = "PreMultiply Alpha";

        [Fact]
        public void PremultiplyScalesColourByAlphaWithTheEffectsFactor()
        {
            // 200 * 0.00392925 * 128 = 100.59 -> 101; alpha kept; opaque stays, transparent goes black.
            Surface src = TestHost.Image(3, 1, (x, y) => new[] { ColorBgra.FromBgra(50, 100, 200, 128), ColorBgra.White, ColorBgra.FromBgra(30, 20, 10, 0) }[x]);
            Surface dst = TestHost.Run(Name, src);
            // The other channels use the same factor: blue 50 * 0.00392925 * 128 = 25.1 -> 25 and
            // green 100.59 / 2 -> 50.
            Assert.Equal(ColorBgra.FromBgra(25, 50, 101, 128), dst[0, 0]);
            Assert.Equal(ColorBgra.White, dst[1, 0]);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 0), dst[2, 0]);
        }

        [Fact]
        public void UnpremultiplyDividesByAlphaAndPreviewOffLeavesThePixel()
        {
            Surface src = TestHost.Image(1, 1, (x, y) => ColorBgra.FromBgra(25, 50, 101, 128));
            // Unpremultiplying the premultiplied pixel from the first test does not give back the
            // original exactly: green comes back 99 and red 201.
            Assert.Equal(ColorBgra.FromBgra(50, 99, 201, 128), TestHost.Run(Name, src, "Amount1=1")[0, 0]);
            // With Amount2=false the pixel equals the source pixel, even though Amount1 asks for
            // unpremultiply.
            Assert.Equal(src[0, 0], TestHost.Run(Name, src, "Amount1=1", "Amount2=false")[0, 0]);
        }

        [Fact]
        public void HelpResourceIsALengthPrefixedGzipOfRtf()
        {
            // HelpRtf reads the named resource from the effect. The test only checks that the text
            // starts like RTF and ends with a closing brace.
            string rtf = TestHost.HelpRtf(TestHost.Loader.CreateEffect(Name), "PremultiplyAlphaEffect.PremultiplyAlpha.rtz");
            Assert.StartsWith(@"{\rtf1", rtf);
            Assert.EndsWith("}", rtf);
        }
    }
}
