/*
 * Tests "Replace Colors + Palette" through option strings. It checks exact colour rules, which
 * match only the first rule and never feed one result into another. It also checks palette
 * stepping, the zero-alpha fill, and that an alpha change happens before the zero-alpha test.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P042FileEffectTests
    {
        /// <summary>
        /// Takes arguments in r, g, b, a order and passes them to FromBgra in blue-first order.
        /// </summary>
        private static ColorBgra Rgba(byte r, byte g, byte b, byte a) => ColorBgra.FromBgra(b, g, r, a);

        [Fact]
        public void FirstExactRuleWinsAndRulesDoNotChain()
        {
            // The two pixels differ only in alpha, 255 against 254.
            Surface src = TestHost.Image(2, 1, (x, y) => x == 0 ? Rgba(10, 20, 30, 255) : Rgba(10, 20, 30, 254));
            // Two rules on separate lines, one written with commas and one with spaces. The first
            // rule's result equals the second rule's input.
            Surface dst = TestHost.Run("Replace Colors + Palette", src, "ReplaceColors=10,20,30,255=1,2,3,4\n1 2 3 4 = 9 9 9 9");
            Assert.Equal(Rgba(1, 2, 3, 4), dst[0, 0]);
            // Alpha 254 does not match the exact rule, so the pixel is unchanged.
            Assert.Equal(Rgba(10, 20, 30, 254), dst[1, 0]);
        }

        [Fact]
        public void PaletteStepRoundsDownAfterOffsetAndZeroAlphaGetsFill()
        {
            Surface src = TestHost.Image(2, 1, (x, y) => x == 0 ? Rgba(100, 250, 10, 255) : Rgba(1, 2, 3, 0));
            Surface dst = TestHost.Run("Replace Colors + Palette", src, "Incremental=32", "Increment=16", "ZeroAlphaSet=true", "ZeroAlpha=#FF0000FF");
            // Each channel lands on a multiple of 32 at or below its value: 100 becomes 96, 250
            // becomes 224 and 10 becomes 0.
            Assert.Equal(Rgba(96, 224, 0, 255), dst[0, 0]);
            // The zero-alpha pixel is replaced by the ZeroAlpha colour, opaque blue here.
            Assert.Equal(Rgba(0, 0, 255, 255), dst[1, 0]);
        }

        [Fact]
        public void ChangedAlphaComesFirstSoTheZeroAlphaFillNeverFires()
        {
            Surface src = TestHost.Image(1, 1, (x, y) => Rgba(1, 2, 3, 0));
            Surface dst = TestHost.Run("Replace Colors + Palette", src, "ChangeAlphaSet=true", "ChangeAlpha=200", "ZeroAlphaSet=true", "ZeroAlpha=#FF0000FF");
            // Alpha becomes 200 first, so the pixel no longer has zero alpha and keeps its RGB.
            Assert.Equal(Rgba(1, 2, 3, 200), dst[0, 0]);
        }
    }
}
